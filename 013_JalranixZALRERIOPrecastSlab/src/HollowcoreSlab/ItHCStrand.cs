using System;
using System.Diagnostics.CodeAnalysis;

using System.Collections.Generic;

using System.Runtime.Serialization;

using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab
{
    /// <summary>
    /// statefull class
    /// contains data about one strand with its position
    /// </summary>
    public class ItHCStrand : ItBase, IComparable<ItHCStrand>
    {
        /// <summary>
        /// Position is relative to the minimum corner of the strand family's bounding box, measured
        /// in X and Z.
        /// </summary>
        [DataMember]
        public ItGePoint2d position { get; set; }


        /// <summary>
        /// Spezialmethode fuer Datamodelicon.
        /// Die Reihenfolge innerhalb 2 Poitionen wurde umgestellt.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(ItHCStrand other)
        {
            // Strands are ordered by x first and then by y, so strands stacked at the same x still
            // get a stable order and are not treated as equal.
            IComparer<ItHCStrand> strandsComparer = ItComparerFactory.getComparer<ItHCStrand>(
                (links, rechts) =>
                {
                    // The same x comparison is evaluated twice, once to detect a tie and once to
                    // return it.
                    if (links.position.x.CompareTo(rechts.position.x) == 0)
                        return links.position.y.CompareTo(rechts.position.y);
                    else
                        return links.position.x.CompareTo(rechts.position.x);
                });
            return strandsComparer.Compare(this, other);
        }
    }
}
