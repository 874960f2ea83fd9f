namespace Autodesk.Gateway.Client.Entities
{
    public enum PublishStatus
    {
        Unknown,
        Published,
        NotPublished,
    }
}
