using Autodesk.Revit.DB;

namespace MivoVel
{
    internal partial class Selection
    {
        /// <summary>
        /// Lets the user pick one element of type <typeparamref name="TFilterFor"/>, directly or,
        /// as <paramref name="checkFor"/> allows, through an assembly or a part, and returns that
        /// element: an assembly's member or a part's original element of the type.
        /// </summary>
        public SelectionStatus get<TFilterFor>(string display_text, out TFilterFor selected, CheckFor checkFor) where TFilterFor : Element
        {
            selected = null;
            SelectionStatus status = getElement<TFilterFor>(display_text, out Element picked, checkFor);
            if (status != SelectionStatus.Ok)
            {
                return status;
            }

            if (picked is TFilterFor element)
            {
                selected = element;
                return SelectionStatus.Ok;
            }

            if (picked is AssemblyInstance instance)
            {
                return getFromAssembly(instance, out selected);
            }

            if (picked is Part part)
            {
                return getFromPart(part, out selected);
            }

            return SelectionStatus.InvalidStatus;
        }
    }
}
