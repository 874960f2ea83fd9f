/*
 * Generic contract that filters a list of elements into a list of the same type.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.FilterElements
{
    public interface IElementsFilter<T>
    {
        IList<T> Filter(IList<T> elements);
    }
}
