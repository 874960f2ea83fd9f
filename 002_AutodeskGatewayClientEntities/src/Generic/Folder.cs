namespace Autodesk.Gateway.Client.Entities.Generic
{
    public class Folder : UrnEntity
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
    }
}
