#pragma warning disable 1591

using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.AutoConnection
{
    public partial class AutoConnectionDescriptor
    {
        protected unsafe void DeleteNative()
        {
            ModuleFunctions.Free(m_pNative);
            m_pNative = null;
        }
    }

    public partial class BeamAutoConnectionDescriptor
    {
        /// <summary>
        /// Describes a straight beam along the given segment (the native descriptor is made on first
        /// use).
        /// </summary>
        public unsafe void SetFromGeometry(LineSeg3d line)
        {
            if (m_pNative == null)
                m_pNative = ModuleFunctions.NewDescriptor(CADAccess.FilerObject.eObjectType.kStraightBeam);
            ObjectType = CADAccess.FilerObject.eObjectType.kStraightBeam;
            SetLine(line);
        }
    }

    public partial class ConnectionZone
    {
        /// <summary>A zone with the given key over the given box.</summary>
        internal unsafe ConnectionZone(ZoneId key, Extents extents, double limits)
        {
            m_pNative = ModuleFunctions.NewZone(false);
            Key = key;
            Limits = limits;
            GeomExtents = extents;
        }

        protected unsafe void DeleteNative()
        {
            ModuleFunctions.Free(m_pNative);
            m_pNative = null;
        }
    }

    /// <summary>A zone that is a volume (the body of a concrete beam or of a surface element).</summary>
    public class ConnectionZoneVolume : ConnectionZone
    {
        public unsafe ConnectionZoneVolume()
        {
            m_pNative = ModuleFunctions.NewZone(true);
        }
    }

    public partial class ZonesGroup
    {
        public unsafe ZonesGroup()
        {
            m_pNative = ModuleFunctions.NewGroup();
        }

        protected unsafe void DeleteNative()
        {
            ModuleFunctions.Free(m_pNative);
            m_pNative = null;
        }
    }

    public partial class AutoConnection
    {
        protected unsafe void DeleteNative()
        {
            ModuleFunctions.Free(m_pNative);
            m_pNative = null;
        }
    }
}

#pragma warning restore 1591
