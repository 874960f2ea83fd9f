using Native.Layouts;

namespace UIFrameworkServices;

/// <summary>
/// Declares no members, so it carries no state and no behavior.
/// </summary>
public class DragDropService
{
}
