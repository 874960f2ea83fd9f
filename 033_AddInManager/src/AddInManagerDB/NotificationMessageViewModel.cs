namespace AddInManagerDB.ViewModel
{
    /// <summary>What a notification message box shows: its title and message.</summary>
    public class NotificationMessageViewModel
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
