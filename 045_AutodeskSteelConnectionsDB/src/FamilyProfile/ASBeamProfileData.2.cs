/*
 * Builds a BeamData snapshot from an Advance Steel beam once, in the constructor, and
 * GetObjectData hands that same object back on every call. It copies the profile type and section
 * names, placement offsets, reference axis, end points, role and material. Cut-back lengths are
 * filled only for concrete beams.
 */
using System;
using System.Linq;
using Autodesk.AdvanceSteel.Geometry;
using ASDataObjects.AstorBase;

namespace Autodesk.SteelConnectionsDB.FamilyProfile
{
  internal class ASBeamProfileData : IFamilyProfileDataProvider
  {
    public ASBeamProfileData(Autodesk.AdvanceSteel.Modelling.Beam beam)
    {
      _data = new BeamData();

      Autodesk.AdvanceSteel.Geometry.Point3d pointStart;
      Autodesk.AdvanceSteel.Geometry.Vector3d ex;
      Autodesk.AdvanceSteel.Geometry.Vector3d ey;
      Autodesk.AdvanceSteel.Geometry.Vector3d ez;
      beam.PhysCSStart.GetCoordSystem(out pointStart, out ex, out ey, out ez);

      Autodesk.AdvanceSteel.Profiles.ProfileType beamProfType = beam.GetProfType();

      string profClass;
      string profSize;
      // The out arguments come in the order size, then class; only the class is stored, and
      // SectionSize is taken from RunName below.
      beamProfType.GetSectionClass(out profSize, out profClass);

      _data.ProfTypeInternalName = beamProfType.InternalName;
      _data.ProfType = beamProfType;

      _data.IsMirrored = beam.IsCrossSectionMirrored;
      // The z axis of the physical start coordinate system is stored as the beam normal.
      _data.Normal = ez;

      _data.RefAxis = (int)beam.RefAxis;

      _data.StartPoint = beam.GetPointAtStart();
      _data.EndPoint = beam.GetPointAtEnd();

      // Offsets.x is stored as the Y offset and Offsets.y as the Z offset.
      _data.OffsetOnY = beam.Offsets.x;
      _data.OffsetOnZ = beam.Offsets.y;
      // This is a case-sensitive substring test: a role of "Column" matches, but "column" does
      // not.
      _data.IsColumn = beam.Role.Contains("Column");

      _data.SectionClass = profClass;
      _data.SectionSize = beamProfType.RunName;
      // For example, class "HEA" with run name "HEA200" gives "HEA#@§@#HEA200".
      _data.FullSectionName = profClass + "#@§@#" + beamProfType.RunName;

      _data.Material = beam.Material;

      Autodesk.AdvanceSteel.Modelling.ConcreteBeam conBeam = beam as Autodesk.AdvanceSteel.Modelling.ConcreteBeam;
      // For any beam that is not a ConcreteBeam, the cut-back fields keep their BeamData defaults.
      if (null != conBeam)
      {
        double start = 0;
        double end = 0;
        beam.GetLengthOffset(out start, out end);

        _data.StartCutBack = start;
        _data.EndCutBack = end;
      }
    }

    public ObjectData GetObjectData()
    {
      return _data;
    }

    BeamData _data;
  }
}
