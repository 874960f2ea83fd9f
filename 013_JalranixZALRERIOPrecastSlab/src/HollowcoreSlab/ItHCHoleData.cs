using System;
using System.Diagnostics.CodeAnalysis;

using System.Collections.Generic;

using System.Runtime.Serialization;

using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab
{
    /// <summary>
    /// statefull class
    /// contains data about one hole with its size and position
    /// </summary>
    [DataContract]
    public class ItHCHoleData : ItBase, IComparable<ItHCHoleData>
    {
        [DataMember]
        public string symbolName { get; set; }

        [DataMember]
        public string familyName { get; set; }

        /// <summary>
        /// insert point
        /// X and Z
        /// </summary>
        [DataMember]
        public ItGePoint2d insertPoint { get; set; }

        /// <summary>
        /// boundingblock
        /// </summary>
        [DataMember]
        public ItGeBoundBlock3d box { get; set; }


        /// <summary>
        /// Methode for Datamodeicon.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(ItHCHoleData other)
        {
            // Holes are ordered only by the x of their insert point, so two holes with equal x
            // compare as equal. A SortedSet such as ItHCType.holes keeps just one of them.
            IComparer<ItHCHoleData> holeComparer = ItComparerFactory.getComparer<ItHCHoleData>(
                (leftSide, rightSide) => leftSide.insertPoint.x.CompareTo(rightSide.insertPoint.x));
            // The comparer is rebuilt on every call, and the ordering depends only on the lambda
            // above.
            return holeComparer.Compare(this, other);
        }
    }
}
