/*
 * Adds HookProc to a WPF HwndSource's window-message hook chain on construction and removes it in
 * detach, which then clears both held references.
 */
using System;
using System.Windows.Interop;

internal partial class DockablePaneMsgHook
{
    private HwndSource m_source;
    private HwndSourceHook m_hook;

    public DockablePaneMsgHook(HwndSource source)
    {
        m_source = source; // keeping source referenced prevents GC.
        m_hook = new HwndSourceHook(HookProc); // keeping hook referenced prevents GC.
        m_source.AddHook(m_hook);
        GC.KeepAlive(this);
    }

    public void detach()
    {
        m_source.RemoveHook(m_hook);
        m_hook = null;
        m_source = null;
    }
}
