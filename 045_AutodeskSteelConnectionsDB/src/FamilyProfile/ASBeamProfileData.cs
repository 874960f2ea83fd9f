using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.Profiles;
using System;

namespace Autodesk.SteelConnectionsDB.FamilyProfile
{
    /// <summary>
    /// This class will abstract the access to AS data for the initialization of the Rolled Shape Profile wrapper.
    /// </summary>
    class ASBeamProfileData : IFamilyProfileDataProvider
    {
        /// <summary>
        /// The data is filled once in the constructor and then only read.
        /// </summary>
        BeamData _data;
        public ASBeamProfileData(Beam beam)
        {
            _data = new BeamData();

            Autodesk.AdvanceSteel.Geometry.Point3d org;
            Autodesk.AdvanceSteel.Geometry.Vector3d vecX, vecY, vecZ;
            // Only the Z axis of the start coordinate system is kept, as the centerline direction.
            beam.PhysCSStart.GetCoordSystem(out org, out vecX, out vecY, out vecZ);

            ProfileType profType = beam.GetProfType();
            //- Beam section class and name

            string sectionClass, sectionSize;
            // the beam has a section class like "W - Shapes" or "Errecta tube shapes"
            profType.GetSectionClass(out sectionSize, out sectionClass);

            _data.ProfTypeInternalName = profType.InternalName;
            _data.ProfType = profType;
            

            //- the flipping of the beam in the world (?WCS? is it the physical CS). x on beam is forced in the direction we read it. of course revit will use x to extrude along x. 
            // z and y flipping ocurr here.
            _data.IsMirrored = beam.IsCrossSectionMirrored;

            //- the beam centerline direction
            _data.Normal = vecZ;
            // this is important as it reveals us in witch of the 6 possible directions the material is being over extruded. revit doesn't know that...
            _data.RefAxis = (int)beam.RefAxis;

            //- intersection points for beam clipping / offsets: XY intersect of beam with Beam centerline
            _data.StartPoint = beam.GetPointAtStart();
            _data.EndPoint = beam.GetPointAtEnd();

            // The offsets lie in the cross-section plane: x maps to the beam's Y and y to its Z.
            _data.OffsetOnY = beam.Offsets.x;
            _data.OffsetOnZ = beam.Offsets.y;

            // at least the type of the beam (column or a beam)
            _data.IsColumn = beam.Role.Contains("Column");

            // protype name to revit one
            _data.SectionClass = sectionClass;		// we need this for gettin the size along XY. it will form the name of a flat type
            _data.SectionSize = profType.RunName;			// term taken from Advance but this is confusing - meaning size of the rolled profile
            // The full name is the class, a fixed separator, then RunName, e.g. "W - Shapes#@§@#"
            // followed by the size.
            _data.FullSectionName = sectionClass + "#@§@#" + profType.RunName;

            _data.Material = beam.Material;	// this will scan eventually the default materio							// library

            // there is no direct access to Cut Ends in AS,
            // so we suppose the cut end is because of the concrete being applied on that end.
            if (beam is ConcreteBeam)
            {
                // Cut-backs are set only for concrete beams. For all other beams they keep the
                // BeamData defaults.
                double startProlong, endProlong;
                beam.GetLengthOffset(out startProlong, out endProlong);
                _data.StartCutBack = startProlong;
                _data.EndCutBack = endProlong;
            }
        }

        /// <summary>
        /// Every call returns the same instance, so all callers share it.
        /// </summary>
        public ObjectData GetObjectData()
        {
            return _data;
        }

    }
}
