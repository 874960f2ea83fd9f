// Stand-in for the host API's TaskDialog (Autodesk.Revit.UI) with its icons, common buttons and
// results. Nobody sits at the stand-in host: a shown dialog is recorded, and the answer comes from
// Answer (which a test may set as the user); by default the dialog's default button, else the
// safest of its buttons (Cancel, Close, No, Ok).
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.UI
{
    public enum TaskDialogIcon { TaskDialogIconNone, TaskDialogIconWarning, TaskDialogIconError, TaskDialogIconInformation, TaskDialogIconShield }

    [Flags]
    public enum TaskDialogCommonButtons { None = 0, Ok = 1, Yes = 2, No = 4, Cancel = 8, Retry = 16, Close = 32 }

    public enum TaskDialogResult { None = 0, Ok = 1, Cancel = 2, Retry = 4, Yes = 6, No = 7, Close = 8, CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }

    public class TaskDialog : IDisposable
    {
        /// <summary>The dialogs shown in this session, in order.</summary>
        internal static readonly List<TaskDialog> Shown = new List<TaskDialog>();
        /// <summary>The user's answer to a shown dialog.</summary>
        internal static Func<TaskDialog, TaskDialogResult> Answer = DefaultAnswer;

        public TaskDialog(string title) { Title = title; }

        public string Title { get; set; }
        public bool TitleAutoPrefix { get; set; } = true;
        public string MainInstruction { get; set; } = string.Empty;
        public string MainContent { get; set; } = string.Empty;
        public string FooterText { get; set; } = string.Empty;
        public string ExpandedContent { get; set; } = string.Empty;
        public string VerificationText { get; set; } = string.Empty;
        public TaskDialogIcon MainIcon { get; set; }
        public TaskDialogCommonButtons CommonButtons { get; set; } = TaskDialogCommonButtons.Close;
        public TaskDialogResult DefaultButton { get; set; }
        public bool AllowCancellation { get; set; } = true;

        public TaskDialogResult Show()
        {
            Shown.Add(this);
            return Answer(this);
        }

        public static TaskDialogResult Show(string title, string mainInstruction) => Show(title, mainInstruction, TaskDialogCommonButtons.Close);

        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons) =>
            new TaskDialog(title) { MainInstruction = mainInstruction, CommonButtons = buttons }.Show();

        private static TaskDialogResult DefaultAnswer(TaskDialog dialog)
        {
            if (dialog.DefaultButton != TaskDialogResult.None)
                return dialog.DefaultButton;
            foreach (var (button, result) in new[] { (TaskDialogCommonButtons.Cancel, TaskDialogResult.Cancel), (TaskDialogCommonButtons.Close, TaskDialogResult.Close), (TaskDialogCommonButtons.No, TaskDialogResult.No), (TaskDialogCommonButtons.Ok, TaskDialogResult.Ok) })
                if ((dialog.CommonButtons & button) != 0)
                    return result;
            return TaskDialogResult.Cancel;
        }

        public void Dispose() { }
    }
}
