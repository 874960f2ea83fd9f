using System.Runtime.InteropServices;

namespace ASControls.Source
{
    /// <summary>
    /// The COM interface of the token-text editor, through which a native host sets and reads its
    /// text, fills its token menu and enables it.
    /// </summary>
    [ComVisible(true)]
    [Guid("3A5C1F0E-6B7D-4C2A-9E11-0B6D2F4A7C31")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStringControl
    {
        void GetText(out string strCurrText);
        void SetText(string strNewText);
        void SetParent(IStringControlParent parent);
        void RefreshControl();
        void EnableControl(bool bValue);
        void AddToken(string strToken, string strTokenRunName, string strTokenCategory);
        void ResetTokenList();
        void SetID(int id);
    }

    /// <summary>The host of the editor, told when the text changes and when the editor loses focus.</summary>
    [ComVisible(true)]
    [Guid("8E2B4D61-0F3A-4B7C-A5D9-6C1E3F2B8A47")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStringControlParent
    {
        void TextChanged(string strNewText, int id);
        void ControlLostFocus();
    }
}
