using System.Linq;

namespace MivoVel
{
    /// <summary>
    ///     ModalDialogResult specifies a value contains each button pushed by the user.
    /// </summary>
    public enum ModalDialogResult
    {
        /// <summary>
        ///     Nothing returned from a dialog box, which means the modal dialog continues running.
        /// </summary>
        None = 0,
        /// <summary>
        ///     The result value of the dialog box is OK.
        /// </summary>
        Ok = 1,
        /// <summary>
        ///     The result value of the dialog box is Cancel.
        /// </summary>
        Cancel = 2,
        /// <summary>
        ///     The result value of the dialog box is Retry.
        /// </summary>
        Retry = 4,
        /// <summary>
        ///     The result value of the dialog box is Yes.
        /// </summary>
        Yes = 6,
        /// <summary>
        ///     The result value of the dialog box is No.
        /// </summary>
        No = 7,
        /// <summary>
        ///     The result value of the dialog box is Close.
        /// </summary>
        Close = 8,
        /// <summary>
        ///     CommandLink1 has been selected.
        /// </summary>
        CommandLink1 = 1001,
        /// <summary>
        ///     CommandLink2 has been selected.
        /// </summary>
        CommandLink2 = 1002,
        /// <summary>
        ///     CommandLink3 has been selected.
        /// </summary>
        CommandLink3 = 1003,
        /// <summary>
        ///     CommandLink4 has been selected.
        /// </summary>
        CommandLink4 = 1004,
        /// <summary>
        ///     No answer chosen yet; the same as None.
        /// </summary>
        NotSet = None,
        /// <summary>
        ///     The existing shop-drawing sheets are replaced: the first command link of that question.
        /// </summary>
        OverwriteExisting = CommandLink1,
        /// <summary>
        ///     The new shop-drawing sheets are made beside the existing ones: the second command link of that question.
        /// </summary>
        CreateAdditional = CommandLink2,
    }
}
