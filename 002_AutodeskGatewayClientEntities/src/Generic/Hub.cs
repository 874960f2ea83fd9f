namespace Autodesk.Gateway.Client.Entities.Generic
{
    public class Hub : UrnEntity
    {
        public string Name { get; set; }
        public string Region { get; set; }
    }
}
