// Stand-in for the host UI framework's control tag (UIFramework.ControlHelperExtension): the
// filter naming when the host shows a ribbon tab.
namespace UIFramework
{
    public class ControlHelperExtension
    {
        public string VisibleFilter { get; set; }
    }
}
