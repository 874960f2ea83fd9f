namespace MivoVel
{
    /// <summary>
    ///     ModalDialogCommandLinkId shows command link buttons that are displayed with ModalDialog.
    /// </summary>
    public enum ModalDialogCommandLinkId
    {
        /// <summary>
        ///     Customizable CommandLink1 button. Once it has been pressed, ModalDialogResult shows current state.
        /// </summary>
        CommandLink1 = 1001,
        /// <summary>
        ///     Customizable CommandLink2 button. Once it has been pressed, ModalDialogResult shows current state.
        /// </summary>
        CommandLink2,
        /// <summary>
        ///     Customizable CommandLink3 button. Once it has been pressed, ModalDialogResult shows current state.
        /// </summary>
        CommandLink3,
        /// <summary>
        ///     Customizable CommandLink4 button. Once it has been pressed, ModalDialogResult shows current state.
        /// </summary>
        CommandLink4
    }
}
