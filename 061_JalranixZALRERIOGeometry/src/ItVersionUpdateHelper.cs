using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO
{
    /// <summary>
    /// Reads values whose place differs between host versions.
    /// </summary>
    public static class ItVersionUpdateHelper
    {
        /// <summary>
        /// The level of an element: its own level, else the level its family level parameter
        /// names; null when it has none.
        /// </summary>
        public static Level getLevel(Element element)
        {
            if (element == null || element.Document == null)
                return null;

            Level level = element.Document.GetElement(element.LevelId) as Level;
            if (level != null)
                return level;

            Parameter param = element.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM);
            return param == null ? null : element.Document.GetElement(param.AsElementId()) as Level;
        }
    }
}
