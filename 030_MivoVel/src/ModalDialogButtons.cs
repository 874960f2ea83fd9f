using System;

namespace MivoVel
{
        /// <summary>
        ///     Specifies button combinations in ModalDialog.
        /// </summary>
        [Flags]
        public enum ModalDialogButtons
        {
            /// <summary>
            ///     Nothing will show on the ModalDialog.
            /// </summary>
            None = 0,
            /// <summary>
            ///     A ModalDialog shows an OK button.
            /// </summary>
            Ok = 1,
            /// <summary>
            ///     A ModalDialog shows a Yes button.
            /// </summary>
            Yes = 2,
            /// <summary>
            ///     A ModalDialog shows a No button.
            /// </summary>
            No = 4,
            /// <summary>
            ///     A ModalDialog shows a Cancel button.
            /// </summary>
            Cancel = 8,
            /// <summary>
            ///     A ModalDialog shows a Retry button.
            /// </summary>
            Retry = 16,
            /// <summary>
            ///     A ModalDialog shows a Close button.
            /// </summary>
            Close = 32,
            /// <summary>
            ///     A ModalDialog shows Yes and No buttons.
            /// </summary>
            YesNo = Yes | No,
            /// <summary>
            ///     A ModalDialog shows OK and Cancel buttons.
            /// </summary>
            OkCancel = Ok | Cancel
        }
}
