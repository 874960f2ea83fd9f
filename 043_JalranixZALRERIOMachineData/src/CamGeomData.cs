using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// The geometry of one shell in palette coordinates: outer contour, mounting parts (with
    /// openings) and girders.
    /// </summary>
    public class CamGeomData
    {
        public List<ItGePoint3d> Contour { get; set; } = new List<ItGePoint3d>();

        public List<MountingPartData> MountingParts { get; set; } = new List<MountingPartData>();

        public List<GirderData> Girders { get; set; } = new List<GirderData>();

        public CamGeomData()
        {
        }

        /// <summary>
        /// Unites two shells: the first is taken as it is; the second's contour, mounting parts and
        /// girders are copied and mapped by <paramref name="matSecondToFirst"/> (none when null).
        /// </summary>
        public CamGeomData(CamGeomData first, CamGeomData second, ItGeMatrix3d matSecondToFirst)
        {
            if (first != null)
            {
                Contour.AddRange(first.Contour.Select(p => new ItGePoint3d(p)));
                MountingParts.AddRange(first.MountingParts.Select(Copy));
                Girders.AddRange(first.Girders.Select(g => g.Copy()));
            }

            if (second != null)
            {
                var mat = matSecondToFirst ?? ItGeMatrix3d.kIdentity;
                Contour.AddRange(second.Contour.Select(p => new ItGePoint3d(p).transformBy(mat)));
                MountingParts.AddRange(second.MountingParts.Select(Copy).ToList().transformBy(mat));
                Girders.AddRange(second.Girders.Select(g => g.Copy()).ToList().transformBy(mat));
            }
        }

        private static MountingPartData Copy(MountingPartData mp)
        {
            return new MountingPartData
            {
                Type = mp.Type,
                XData = mp.XData,
                Name = mp.Name,
                ElementId = mp.ElementId,
                UniqueId = mp.UniqueId,
                Contour = mp.Contour?.Select(p => new ItGePoint3d(p)).ToList(),
                Height = mp.Height,
                Area = mp.Area,
                InstallationPoint = mp.InstallationPoint,
                IsOpeningWithoutGeometry = mp.IsOpeningWithoutGeometry,
            };
        }
    }
}
