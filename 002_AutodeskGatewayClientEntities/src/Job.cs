namespace Autodesk.Gateway.Client.Entities
{
    public class Job : Generic.UrnEntity
    {
        public string Status { get; set; }
    }
}
