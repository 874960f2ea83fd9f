// Stand-in for the steel engine's model objects (Autodesk.AdvanceSteel.Modelling): beams, plates,
// bolt and weld patterns and the other parts of a steel model, holding their data.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Profiles;

namespace Autodesk.AdvanceSteel.Modelling
{
    [Serializable]
    public class Beam : ConstructionTypes.AtomicElement
    {
        public enum eEnd { kUnknown = 0, kStart = 1, kEnd = 2, kBoth = 3 }
        /// <summary>Where the system line runs through the section.</summary>
        public enum eRefAxis { kUpperLeft = 0, kUpperSys, kUpperRight, kMidLeft, kMidSys, kMidRight, kLowerLeft, kLowerSys, kLowerRight }

        private Point3d m_start, m_end;
        private ProfileType m_profile;

        public Beam() : this(new Point3d(), new Point3d(1, 0, 0), new ProfileType()) { }

        public Beam(Point3d start, Point3d end, ProfileType profile)
        {
            m_start = start; m_end = end; m_profile = profile;
            Role = "Beam";
        }

        public override eObjectType Type() => eObjectType.kStraightBeam;

        public string Role { get => GetData("Role", ""); set => SetData("Role", value); }
        public string ProfSectionType => m_profile?.SectionClass ?? "";
        public string ProfSectionName => m_profile?.RunName ?? "";
        public bool IsCrossSectionMirrored { get => GetData("Mirrored", false); set => SetData("Mirrored", value); }
        public eRefAxis RefAxis { get => GetData("RefAxis", eRefAxis.kMidSys); set => SetData("RefAxis", value); }
        public Vector2d Offsets { get => GetData("Offsets", new Vector2d()); set => SetData("Offsets", value); }

        public ProfileType GetProfType() => m_profile;
        public void SetProfType(ProfileType profile) { m_profile = profile; OwnerDatabase?.NoteChanged(this); }
        public Point3d GetPointAtStart() => m_start;

        /// <summary>The system-line coordinate system at the start (the system line runs along the beam).</summary>
        public Matrix3d SysCSStart => PhysCSStart;

        /// <summary>The joints that take the beam as input.</summary>
        private List<ConstructionTypes.AutoConstructionObject> DrivenJoints =>
            OwnerDatabase?.Objects.OfType<ConstructionTypes.AutoConstructionObject>().Where(j => j.InputHandles.Contains(Handle)).ToList() ?? new List<ConstructionTypes.AutoConstructionObject>();

        public int NumberOfDrivenConObj => DrivenJoints.Count;
        public ConstructionTypes.PassiveConstructionObject GetDrivenConObj(int index) => DrivenJoints[index];
        public Point3d GetPointAtEnd() => m_end;

        public void SetSysStart(Point3d p) { m_start = p; OwnerDatabase?.NoteChanged(this); }
        public void SetSysEnd(Point3d p) { m_end = p; OwnerDatabase?.NoteChanged(this); }

        public void GetLengthOffset(out double startOffset, out double endOffset)
        {
            startOffset = GetData("StartOffset", 0.0);
            endOffset = GetData("EndOffset", 0.0);
        }

        /// <summary>The physical system at the start: X along the beam, Y up the section, Z across.</summary>
        public Matrix3d PhysCSStart
        {
            get
            {
                Vector3d x = m_end.Subtract(m_start).Normalize();
                Vector3d up = Math.Abs(x.z) > 0.999999 ? new Vector3d(1, 0, 0) : new Vector3d(0, 0, 1);
                Vector3d z = x.CrossProduct(up).Normalize();
                Vector3d y = z.CrossProduct(x).Normalize();
                return new Matrix3d().SetCoordSystem(m_start, x, y, z);
            }
        }
    }

    [Serializable]
    public class StraightBeam : Beam
    {
        public StraightBeam(Point3d start, Point3d end, ProfileType profile) : base(start, end, profile) { }
    }

    [Serializable]
    public class UnfoldedStraightBeam : Beam
    {
        public double Thickness { get => GetData("Thickness", 0.0); set => SetData("Thickness", value); }
    }

    [Serializable]
    public class ConcreteBeam : Beam
    {
        public override eObjectType Type() => eObjectType.kConcreteBeam;
    }

    [Serializable]
    public class Plate : ConstructionTypes.AtomicElement
    {
        public override eObjectType Type() => eObjectType.kPlate;
    }

    [Serializable]
    public class FoldedPlate : Plate
    {
        public List<string> FoldRelationHandles = new List<string>();
        public IEnumerable<PlateFoldRelation> GetAllFoldRelations() => FoldRelationHandles.Select(h => GetFilerObjectByHandle(h)).OfType<PlateFoldRelation>().ToList();
    }

    [Serializable]
    public class PlateFoldRelation : ConstructionTypes.PassiveConstructionObject
    {
        public string ParentHandle;
        public FoldedPlate FoldedPlateParent => GetFilerObjectByHandle(ParentHandle) as FoldedPlate;
    }

    [Serializable]
    public class ScrewBoltPattern : ConstructionTypes.AtomicElement
    {
        /// <summary>The handles of the parts the bolts join.</summary>
        public List<string> ConnectedHandles = new List<string>();
        public override eObjectType Type() => eObjectType.kBolt;
    }

    [Serializable]
    public class WeldPattern : ConstructionTypes.AtomicElement
    {
        /// <summary>The handles of the parts the weld joins.</summary>
        public List<string> ConnectedHandles = new List<string>();
        public override eObjectType Type() => eObjectType.kWeld;
    }

    [Serializable]
    public class UserDefinedPoint : ConstructionTypes.PassiveConstructionObject { }

    [Serializable]
    public class Connector : ConstructionTypes.PassiveConstructionObject { }
}
