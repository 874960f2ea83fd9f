/*
 * Property bag for the inputs of a split: the split type, whether slabs are split too, and the
 * main, referenced and selected Revit elements.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO
{
    class SplitInfo
    {
        public SplitElementType SplitType { get; set; }
        public bool SplitSlabs { get; set; }
        public Autodesk.Revit.DB.Element MainElement { get; set; }
        public List<Autodesk.Revit.DB.Element> References { get; set; }
        public Autodesk.Revit.DB.Element SelectedElement { get; set; }
    }
}
