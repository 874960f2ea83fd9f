// Stand-in for the host API's arguments of the events around opening models (Autodesk.Revit.DB.Events):
// a document and its links opening and opened, and the progress of a worksharing operation such as
// creating the local copy of a cloud model.
namespace Autodesk.Revit.DB.Events
{
    public class DocumentOpeningEventArgs : RevitAPIPreEventArgs
    {
        internal DocumentOpeningEventArgs(string pathName) { PathName = pathName; }
        public string PathName { get; }
    }

    public class DocumentOpenedEventArgs : RevitAPIPostDocEventArgs
    {
        internal DocumentOpenedEventArgs(Document document, RevitAPIEventStatus status) : base(document, status) { }
    }

    public class LinkedResourceOpeningEventArgs : RevitAPIPreEventArgs
    {
        internal LinkedResourceOpeningEventArgs(string pathName) { LinkedResourcePathName = pathName; }
        public string LinkedResourcePathName { get; }
    }

    public class LinkedResourceOpenedEventArgs : RevitAPIPostEventArgs
    {
        internal LinkedResourceOpenedEventArgs(string pathName, RevitAPIEventStatus status) { LinkedResourcePathName = pathName; Status = status; }
        public string LinkedResourcePathName { get; }
    }

    public class WorksharedOperationProgressChangedEventArgs : RevitAPIEventArgs
    {
        public RevitAPIEventStatus Status { get; internal set; }
        public string Location { get; internal set; }
    }

    public class CreateRelatedFileProgressChangedEventArgs : WorksharedOperationProgressChangedEventArgs
    {
        public bool CreatingCloudSharedLocal { get; internal set; }
        public bool FullDownload { get; internal set; }
        public double Speed { get; internal set; }
        public double FinishedSize { get; internal set; }
        public double TotalSize { get; internal set; }
    }

    public enum ProgressStage { Started, RangeChanged, PositionChanged, Finished }

    public class ProgressChangedEventArgs : RevitAPIEventArgs
    {
        internal ProgressChangedEventArgs(string caption, ProgressStage stage, int position, int upperRange) { Caption = caption; Stage = stage; Position = position; UpperRange = upperRange; }
        public string Caption { get; }
        public ProgressStage Stage { get; }
        public int Position { get; }
        public int UpperRange { get; }
    }
}
