using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace MivoVel
{
    /// <summary>
    /// Lets a pick take elements of type <typeparamref name="T"/>; with the <see cref="CheckFor"/>
    /// flags an assembly counts by its main member and a part by the element it was made from.
    /// </summary>
    public class GenericElementSelectionFilter<T> : ISelectionFilter where T : Element
    {
        private readonly CheckFor mCheckFor;

        public GenericElementSelectionFilter(CheckFor checkFor)
        {
            mCheckFor = checkFor;
        }

        public bool AllowElement(Element elem)
        {
            if (mCheckFor.HasFlag(CheckFor.kElementsWithAssemblies) && elem is AssemblyInstance instance)
                elem = elem.Document.GetElement(DbUtils.GetMainMemberId(instance));

            if (mCheckFor.HasFlag(CheckFor.kElementsWithParts) && elem is Part part)
                elem = DbUtils.GetMainElement(part);

            return elem is T;
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }
}
