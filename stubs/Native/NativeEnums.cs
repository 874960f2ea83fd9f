// Stand-in for native enums of the UI framework module: the error code a recent-item click
// returns, and the kind of a keyboard shortcut.
public enum Err
{
    Ok = 0,
    Failed = 1
}

public enum StType
{
    Command = 0,
    ContextualTab = 1,
    RevitAPI = 2
}
