namespace Autodesk.Gateway.Client.Entities.Generic
{
    public class Project : UrnEntity
    {
        public string Name { get; set; }
    }
}
