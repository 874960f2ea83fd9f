/*
 * Hands the given list of file names unchanged to Module1.openFiles.
 */
using Native.Layouts;

namespace UIFrameworkServices;

public class DragDropService
{
    public static void openFiles(System.Collections.Generic.List<string> files)
    {
        Module1.openFiles(files);
    }
}
