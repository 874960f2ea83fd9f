using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO
{
    /// <summary>
    /// Two failure definition ids are equal when they hold the same guid.
    /// </summary>
    public class FailureDefinitionIdComparer : IEqualityComparer<FailureDefinitionId>
    {
        public bool Equals(FailureDefinitionId x, FailureDefinitionId y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            return x.Guid == y.Guid;
        }

        public int GetHashCode(FailureDefinitionId obj)
        {
            return obj?.Guid.GetHashCode() ?? 0;
        }
    }
}
