// Stand-in for the host UI framework's global ribbon command handler (UIFramework.RibbonGlobalHandler):
// the command that runs ribbon command items; the host installs it (the stand-in host installs none).
using System.Windows.Input;

namespace UIFramework
{
    public static class RibbonGlobalHandler
    {
        public static ICommand Command { get; set; }
    }
}
