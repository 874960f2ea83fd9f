using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MivoVel
{
    /// <summary>
    /// A task dialog: a title, a main instruction, content, command links and common buttons.
    /// <see cref="Show()"/> shows it modally and returns what the user pressed.
    /// </summary>
    public class ModalDialog
    {
        private readonly List<KeyValuePair<ModalDialogCommandLinkId, string>> mCommandLinks = new List<KeyValuePair<ModalDialogCommandLinkId, string>>();

        // The common buttons in the order they are shown, with the result each gives.
        private static readonly KeyValuePair<ModalDialogButtons, ModalDialogResult>[] sButtons =
        {
            new KeyValuePair<ModalDialogButtons, ModalDialogResult>(ModalDialogButtons.Ok, ModalDialogResult.Ok),
            new KeyValuePair<ModalDialogButtons, ModalDialogResult>(ModalDialogButtons.Yes, ModalDialogResult.Yes),
            new KeyValuePair<ModalDialogButtons, ModalDialogResult>(ModalDialogButtons.No, ModalDialogResult.No),
            new KeyValuePair<ModalDialogButtons, ModalDialogResult>(ModalDialogButtons.Retry, ModalDialogResult.Retry),
            new KeyValuePair<ModalDialogButtons, ModalDialogResult>(ModalDialogButtons.Cancel, ModalDialogResult.Cancel),
            new KeyValuePair<ModalDialogButtons, ModalDialogResult>(ModalDialogButtons.Close, ModalDialogResult.Close),
        };

        public ModalDialog(string title)
        {
            Title = title;
        }

        public string Title { get; }

        /// <summary>
        /// Names the dialog (e.g. for journals); not shown.
        /// </summary>
        public string Id { get; set; }

        public string MainInstruction { get; set; }

        public string MainContent { get; set; }

        public ModalDialogButtons CommonButtons { get; set; } = ModalDialogButtons.None;

        /// <summary>
        /// The button that Enter presses; None leaves the first button.
        /// </summary>
        public ModalDialogResult DefaultButton { get; set; } = ModalDialogResult.None;

        /// <summary>
        /// Whether Escape and the close box end the dialog (with Cancel) when it has no Cancel
        /// button.
        /// </summary>
        public bool AllowCancellation { get; set; } = true;

        /// <summary>
        /// Whether the title starts with the name of the running program.
        /// </summary>
        public bool TitleAutoPrefix { get; set; } = true;

        public void AddCommandLink(ModalDialogCommandLinkId id, string mainContent)
        {
            mCommandLinks.RemoveAll(link => link.Key == id);
            mCommandLinks.Add(new KeyValuePair<ModalDialogCommandLinkId, string>(id, mainContent));
        }

        public static ModalDialogResult Show(string title, string mainInstruction)
        {
            return Show(title, mainInstruction, ModalDialogButtons.Close);
        }

        public static ModalDialogResult Show(string title, string mainInstruction, ModalDialogButtons buttons)
        {
            return Show(title, mainInstruction, buttons, ModalDialogResult.None);
        }

        public static ModalDialogResult Show(string title, string mainInstruction, ModalDialogButtons buttons, ModalDialogResult defaultButton)
        {
            return new ModalDialog(title) { MainInstruction = mainInstruction, CommonButtons = buttons, DefaultButton = defaultButton }.Show();
        }

        /// <summary>
        /// Shows the dialog and waits for the user. A dialog without command links and common
        /// buttons gets a Close button.
        /// </summary>
        public ModalDialogResult Show()
        {
            ModalDialogResult result = ModalDialogResult.None;
            ModalDialogButtons buttons = CommonButtons;
            if (buttons == ModalDialogButtons.None && mCommandLinks.Count == 0)
                buttons = ModalDialogButtons.Close;
            bool cancellable = AllowCancellation || buttons.HasFlag(ModalDialogButtons.Cancel);

            using (var form = new Form())
            {
                form.Text = TitleAutoPrefix ? Application.ProductName + " - " + Title : Title;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.MinimizeBox = form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.AutoSize = true;
                form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                form.KeyPreview = true;

                var layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(12), WrapContents = false };
                form.Controls.Add(layout);
                if (!string.IsNullOrEmpty(MainInstruction))
                    layout.Controls.Add(new Label { Name = "mainInstruction", Text = MainInstruction, AutoSize = true, MaximumSize = new Size(420, 0), Font = new Font(form.Font, FontStyle.Bold) });
                if (!string.IsNullOrEmpty(MainContent))
                    layout.Controls.Add(new Label { Name = "mainContent", Text = MainContent, AutoSize = true, MaximumSize = new Size(420, 0) });

                Action<Button, ModalDialogResult> close = (button, value) => button.Click += (s, e) => { result = value; form.Close(); };
                foreach (var link in mCommandLinks)
                {
                    var button = new Button { Name = link.Key.ToString(), Text = link.Value, AutoSize = true, MinimumSize = new Size(300, 0), TextAlign = ContentAlignment.MiddleLeft };
                    close(button, (ModalDialogResult)link.Key);
                    layout.Controls.Add(button);
                }

                var buttonRow = new FlowLayoutPanel { FlowDirection = FlowDirection.LeftToRight, AutoSize = true };
                var shown = new List<Button>();
                foreach (var pair in sButtons.Where(b => buttons.HasFlag(b.Key)))
                {
                    var button = new Button { Name = pair.Value.ToString(), Text = pair.Value == ModalDialogResult.Ok ? "OK" : pair.Value.ToString(), AutoSize = true };
                    close(button, pair.Value);
                    buttonRow.Controls.Add(button);
                    shown.Add(button);
                    if (pair.Value == DefaultButton)
                        form.AcceptButton = button;
                }
                if (shown.Count > 0)
                    layout.Controls.Add(buttonRow);

                form.KeyDown += (s, e) =>
                {
                    if (e.KeyCode == Keys.Escape && cancellable)
                    {
                        result = ModalDialogResult.Cancel;
                        form.Close();
                    }
                };
                // The close box ends the dialog only when it may be cancelled.
                form.FormClosing += (s, e) =>
                {
                    if (result == ModalDialogResult.None)
                    {
                        if (cancellable)
                            result = ModalDialogResult.Cancel;
                        else
                            e.Cancel = true;
                    }
                };

                form.ShowDialog();
            }

            return result;
        }
    }
}
