namespace Autodesk.SteelConnectionsDB
{
    internal class TasksQueue
    {
    }
}
