/*
 * Wraps MessageBox.Show so every box shows the same resource title and an icon chosen by the kind
 * of message. Each kind has a one-argument overload that supplies default buttons, OK for
 * information, warning and error and Yes/No for questions, and every method returns the user's
 * DialogResult.
 */
using System.Windows.Forms;

namespace Revit.PrintHarness.PHUtility
{
    public static class PHMessageBox
    {
        public static DialogResult ShowInformation(string info)
        {
            return ShowInformation(info, MessageBoxButtons.OK);
        }

        public static DialogResult ShowInformation(string info, MessageBoxButtons buttons)
        {
            // The title is read from PHUtilityResource at call time, so it follows that resource's
            // current culture.
            return MessageBox.Show(info, PHUtilityResource.MessageBoxTitle, buttons, MessageBoxIcon.Information);
        }

        public static DialogResult ShowWarning(string warning)
        {
            return ShowWarning(warning, MessageBoxButtons.OK);
        }

        public static DialogResult ShowWarning(string warning, MessageBoxButtons buttons)
        {
            return MessageBox.Show(warning, PHUtilityResource.MessageBoxTitle, buttons, MessageBoxIcon.Warning);
        }

        public static DialogResult ShowError(string error)
        {
            return ShowError(error, MessageBoxButtons.OK);
        }

        public static DialogResult ShowError(string error, MessageBoxButtons buttons)
        {
            return MessageBox.Show(error, PHUtilityResource.MessageBoxTitle, buttons, MessageBoxIcon.Error);
        }

        public static DialogResult ShowQuestion(string question)
        {
            // With YesNo the result is Yes or No, so callers should compare against those values
            // rather than OK.
            return ShowQuestion(question, MessageBoxButtons.YesNo);
        }

        public static DialogResult ShowQuestion(string question, MessageBoxButtons buttons)
        {
            return MessageBox.Show(question, PHUtilityResource.MessageBoxTitle, buttons, MessageBoxIcon.Question);
        }
    }
}
