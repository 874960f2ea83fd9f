// Stand-in for the host API's user-interface theme (Autodesk.Revit.UI.UITheme, UIThemeManager): the
// session's theme, light or dark, and the frame background colour that goes with it.
namespace Autodesk.Revit.UI
{
    public enum UITheme { Light, Dark }

    public static class UIThemeManager
    {
        public static UITheme CurrentTheme { get; set; } = UITheme.Light;

        public static Autodesk.Revit.DB.Color GetCurrentFrameBackgroundColor() =>
            CurrentTheme == UITheme.Dark ? new Autodesk.Revit.DB.Color(59, 68, 83) : new Autodesk.Revit.DB.Color(238, 238, 238);
    }
}
