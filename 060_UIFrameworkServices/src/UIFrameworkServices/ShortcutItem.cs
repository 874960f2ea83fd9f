/*
 * Describes one command and its keyboard shortcuts: display name, id, path, scope, type, reserved
 * flag and an observable list of shortcut strings. Every constructor creates the list and nothing
 * replaces it, so anything bound to Shortcuts stays attached; ShortcutsRep converts the list to
 * and from one '#'-separated string. The copy constructor rebuilds the list through that string
 * form, giving the copy its own collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using Native.Layouts;

namespace UIFrameworkServices;

public class ShortcutItem
{
    private string m_name;

    private string m_unlocalizedCmdID;

    private string m_commandPath;

    private int m_commandScope;

    private StType m_shortcutType;

    private bool m_isReserved;

    private ObservableCollection<string> m_shortcuts;

    public string CommandName
    {
        get
        {
            return m_name;
        }
        set
        {
            m_name = value;
        }
    }

    public string CommandId
    {
        get
        {
            return m_unlocalizedCmdID;
        }
        set
        {
            m_unlocalizedCmdID = value;
        }
    }

    public string CommandPaths
    {
        get
        {
            return m_commandPath;
        }
        set
        {
            m_commandPath = value;
        }
    }

    public int CommandScope
    {
        get
        {
            return m_commandScope;
        }
        set
        {
            m_commandScope = value;
        }
    }

    public StType ShortcutType
    {
        get
        {
            return m_shortcutType;
        }
        set
        {
            m_shortcutType = value;
        }
    }

    public bool IsReserved
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return m_isReserved;
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            m_isReserved = value;
        }
    }

    public ObservableCollection<string> Shortcuts => m_shortcuts;

    public string ShortcutsRep
    {
        get
        {
            // Every shortcut is appended with a leading '#', then leading '#' characters are
            // trimmed: ["Ctrl+C", "F5"] gives "#Ctrl+C#F5" and then "Ctrl+C#F5"; an empty list
            // returns null rather than an empty string.
            string shortcutsRep = null;
            if (0 < m_shortcuts.Count)
            {
                int index = 0;
                do
                {
                    string shortcut = m_shortcuts[index];
                    shortcutsRep = shortcutsRep + "#" + shortcut;
                    index++;
                }
                while (index < m_shortcuts.Count);
            }

            if (shortcutsRep != null)
            {
                shortcutsRep = shortcutsRep.TrimStart('#');
            }

            GC.KeepAlive(this);
            return shortcutsRep;
        }
        set
        {
            // Clearing first means null or empty input leaves no shortcuts, and each assignment
            // replaces the whole list in place.
            m_shortcuts.Clear();
            if (string.IsNullOrEmpty(value))
            {
                GC.KeepAlive(this);
                return;
            }

            // Empty pieces are dropped and the rest trimmed: "A# B##C" yields A, B and C; a piece
            // of only spaces is kept as an empty string.
            string[] pieces = value.Split('#');
            int index = 0;
            if (0 < pieces.Length)
            {
                do
                {
                    string piece = pieces[index];
                    if (!string.IsNullOrEmpty(piece))
                    {
                        ObservableCollection<string> shortcuts = m_shortcuts;
                        string shortcut = piece.Trim();
                        shortcuts.Add(shortcut);
                    }

                    index++;
                }
                while (index < pieces.Length);
            }

            GC.KeepAlive(this);
        }
    }

    public ShortcutItem(string cmdName, string cmdId, string shortcutsRep, string cmdPaths)
    {
        // The list must exist before the ShortcutsRep setter runs, since that setter clears and
        // fills it.
        m_shortcuts = new ObservableCollection<string>();
        m_name = cmdName;
        m_unlocalizedCmdID = cmdId;
        m_commandPath = cmdPaths;
        ShortcutsRep = shortcutsRep;
    }

    public ShortcutItem(ShortcutItem item)
    {
        m_shortcuts = new ObservableCollection<string>();
        // Newlines are stripped from the copied name; scope, type and reserved flag are copied as
        // they are.
        m_name = item.m_name.Replace("\n", "");
        m_unlocalizedCmdID = item.m_unlocalizedCmdID;
        m_commandPath = item.m_commandPath;
        ShortcutsRep = item.ShortcutsRep;
        m_commandScope = item.m_commandScope;
        m_shortcutType = item.m_shortcutType;
        m_isReserved = item.m_isReserved;
        GC.KeepAlive(this);
    }

    /// <summary>
    /// Leaves name, id and path null and the shortcut list empty.
    /// </summary>
    public ShortcutItem()
    {
        m_shortcuts = new ObservableCollection<string>();
        m_isReserved = false;
    }
}
