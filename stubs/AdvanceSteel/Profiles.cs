// Stand-in for the steel engine's profiles (Autodesk.AdvanceSteel.Profiles): profile types with
// their section dimensions and section values, their registry, and the profile data handed to the
// host to build a family.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.Profiles
{
    [Serializable]
    public class ProfileType : IDisposable
    {
        /// <summary>The kinds of profile shapes (rolled, welded, tubes, bars and the DSTV classes).</summary>
        public enum eProfType
        {
            ekUnknown = -1,
            ekAngleWithChord,
            ekArc,
            ekBeamDeck,
            ekCEx,
            ekCircular,
            ekContour,
            ekDTA0,
            ekDTA1,
            ekDTA2,
            ekDTA3,
            ekDTA4,
            ekDTA5,
            ekDTA6,
            ekDTA7,
            ekDTB1,
            ekDTB2,
            ekDTB3,
            ekDTC1,
            ekDTC2,
            ekDTC3,
            ekDTC4,
            ekDTE1,
            ekDTE2,
            ekDTE3,
            ekDTE4,
            ekDTE5,
            ekDTE6,
            ekDTE7,
            ekDTE8,
            ekDTG1,
            ekDTG3,
            ekDTG4,
            ekDTG5,
            ekDTG6,
            ekDTG7,
            ekDTG8,
            ekDTG9,
            ekDTH1,
            ekDTH2,
            ekDTI1,
            ekDTI2,
            ekDTI3,
            ekDTI4,
            ekDTI5,
            ekDTI6,
            ekDTI7,
            ekDTL1,
            ekDTL2,
            ekDTL3,
            ekDTP1,
            ekDTP2,
            ekDTPI1,
            ekDTPI2,
            ekDTPI3,
            ekDTPI4,
            ekDTPI5,
            ekDTS1,
            ekDTU1,
            ekDTU2,
            ekDTU3,
            ekDTU4,
            ekDTV1,
            ekDTV2,
            ekDTV3,
            ekDTV4,
            ekDTV5,
            ekDTV6,
            ekDTW1,
            ekDTW2,
            ekDTW3,
            ekDTW4,
            ekDTW5,
            ekDTW6,
            ekDTZ1,
            ekExtTube,
            ekExtraRect,
            ekH,
            ekHyperRectangular,
            ekI,
            ekIAsym,
            ekIFB,
            ekLA,
            ekLAF,
            ekLAI,
            ekLZ,
            ekNPAR,
            ekNPI,
            ekNPU,
            ekNPZ,
            ekPFC,
            ekParallelLE,
            ekParallelR,
            ekPolyCurve,
            ekPolyStraight,
            ekReg,
            ekRoundEdge,
            ekSplittedTShape,
            ekSquare,
            ekT,
            ekTRI1,
            ekTRI2,
            ekTRU,
            ekTangentR,
            ekTubeF,
            ekU,
            ekW,
        }

        public eProfType Type = eProfType.ekUnknown;
        public string SectionClass = "", SectionSize = "", SectionShape = "", RunName = "", InternalName = "";
        public bool IsDynamic;
        /// <summary>The outline of the section in its own plane (x across, y up).</summary>
        public List<Point3d> Outline = new List<Point3d>();
        public ProfileCalcValues CalcValues = new ProfileCalcValues();
        public ProfileSectionValues SectionValues = new ProfileSectionValues();
        public ProfileDSTVValues DSTVValues = new ProfileDSTVValues();

        public void GetSectionClass(out string sectionSize, out string sectionClass) { sectionSize = SectionSize; sectionClass = SectionClass; }
        public string GetSectionShape() => SectionShape;
        public ProfileDSTVValues GetDSTVValues() => DSTVValues;
        public void GetCalcValues(out ProfileCalcValues values) { values = CalcValues; }
        public ProfileSectionValues GetStructuralData() => SectionValues;

        public void GetOuterAugPolygon(bool withRadius, double tolerance, bool closed, out Polyline3d polyline) { polyline = new Polyline3d(Outline); }

        public void SaveTo(Stream stream) => new BinaryFormatter().Serialize(stream, this);

        public static ProfileType LoadFrom(Stream stream, out int shift)
        {
            long start = stream.Position;
            var p = (ProfileType)new BinaryFormatter().Deserialize(stream);
            shift = (int)(stream.Position - start);
            return p;
        }

        public void Dispose() { }
    }

    [Serializable] public class ProfileTypeI : ProfileType { public double B, H, H3, R1, R2, Tf, Tw, W1, W2, W3; }
    [Serializable] public class ProfileTypeIAsym : ProfileType { public double B1, B2, E, H, Tf1, Tf2, Tw; }
    [Serializable] public class ProfileTypeU : ProfileType { public double B, E, H, H3, R1, R2, Tf, Tw, W1; }
    [Serializable] public class ProfileTypeC : ProfileType { public double B, E, H, H1, R, Tf; }
    [Serializable] public class ProfileTypeCEx : ProfileType { public double B, B1, E, H, H1, R1, Tf; }
    [Serializable] public class ProfileTypeF : ProfileType { public double B, H; }
    [Serializable] public class ProfileTypeH : ProfileType { public double B, H, R1, R2, S; }
    [Serializable] public class ProfileTypeW : ProfileType { public double B, Ey, Ez, H, R1, R2, R3, Tf, Tw, W1, W2, W3; }
    [Serializable] public class ProfileTypeLA : ProfileType { public double B, Ex, Ey, H, H1, R, Tf; }
    [Serializable] public class ProfileTypeLZ : ProfileType { public double Bf1, Bf2, Dy, H, R, Tf; }
    [Serializable] public class ProfileTypeT : ProfileType { public double B, E, H, H3, R1, R2, Tf, Tw; }
    [Serializable] public class ProfileTypeR : ProfileType { public double D, T; }
    [Serializable] public class ProfileTypeS : ProfileType { public double H; }

    /// <summary>Section values: area, shear areas, second moments and elastic/plastic moduli.</summary>
    [Serializable]
    public class ProfileCalcValues
    {
        public double A, Avy, Avz, Iy, Iz, Wy, Wypl, Wz, Wzpl;
    }

    /// <summary>Structural data: area, weight per length, painted surface per length.</summary>
    [Serializable]
    public class ProfileSectionValues
    {
        public double A, G, U;
    }

    /// <summary>The profile's registry of dynamic (parametric) profiles.</summary>
    public static class ProfilesManager
    {
        private static readonly Dictionary<string, ProfileType> s_dynamic = new Dictionary<string, ProfileType>();
        public static void RegisterDynamic(ProfileType profile) => s_dynamic[profile.InternalName] = profile;
        public static ProfileType GetDynamic(string internalName) => s_dynamic.TryGetValue(internalName, out ProfileType p) ? p : null;
    }

    /// <summary>Profile data the host builds a profile family from.</summary>
    public class ObjectData { }

    public class BeamData : ObjectData
    {
        public string ProfTypeInternalName, SectionClass, SectionSize, FullSectionName, Material;
        public ProfileType ProfType;
        public bool IsMirrored, IsColumn;
        public Vector3d Normal;
        public int RefAxis;
        public Point3d StartPoint, EndPoint;
        public double OffsetOnY, OffsetOnZ, StartCutBack, EndCutBack;
    }

    public interface IFamilyProfileDataProvider
    {
        ObjectData GetObjectData();
    }
}
