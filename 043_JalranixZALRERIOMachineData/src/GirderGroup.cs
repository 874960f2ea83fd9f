using System;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// Equal girders laid side by side at one pitch, written as one record.
    /// </summary>
    public class GirderGroup
    {
        public GirderData FirstGirder { get; private set; }

        private GirderData _lastGirder;

        public uint Count { get; private set; }

        /// <summary>Pitch between neighbouring girders (0 while the group holds one girder).</summary>
        public double Distance { get; private set; }

        public static GirderGroup Get(GirderData girder)
        {
            if (girder == null)
            {
                return null;
            }
            return new GirderGroup { FirstGirder = girder, _lastGirder = girder, Count = 1 };
        }

        /// <summary>
        /// Adds a girder of the same type, length and angle that lies at the group's pitch beside
        /// the last one.
        /// </summary>
        public bool TryAdd(GirderData girder)
        {
            if (girder?.midline == null || FirstGirder.midline == null)
            {
                return false;
            }

            if (girder.Name != FirstGirder.Name
                || !ItBaseExtensions.Eq(girder.Length, FirstGirder.Length)
                || !ItBaseExtensions.Eq(girder.Angle, FirstGirder.Angle)
                || !ItBaseExtensions.Eq(girder.InstallationHeight, FirstGirder.InstallationHeight))
            {
                return false;
            }

            var distance = _lastGirder.midline.startPoint.distanceTo(girder.midline.startPoint);
            if (Count > 1 && !ItBaseExtensions.Eq(distance, Distance))
            {
                return false;
            }

            Distance = distance;
            _lastGirder = girder;
            Count++;
            return true;
        }

        public ItGePoint3d StartPoint => FirstGirder?.midline?.startPoint;

        public string Name => FirstGirder?.Name;

        public double Length => FirstGirder?.Length ?? 0.0;

        public double Angle => FirstGirder?.Angle ?? 0.0;

        public double Height => FirstGirder?.Height ?? 0.0;

        public double InstallationHeight => FirstGirder?.InstallationHeight ?? 0.0;

        public double TopFlangeDiameter => FirstGirder?.TopFlangeDiameter ?? 0.0;

        public double Weight => FirstGirder?.Weight ?? 0.0;
    }
}
