/*
 * Turns an Advance Steel straight beam into a BeamData descriptor holding its handle, its start
 * and end points, and three unit axes. The axes all come from the beam's start coordinate system
 * (SysCSStart). BuildBaseDescriptor calls getAxis once per axis, and each call reads the whole
 * coordinate system from the matrix again.
 */
using System;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using AdvanceSteel.ConnectionAutomation.Nodes;
using AdvanceSteel.ConnectionAutomation.Nodes.Properties;
using AdvanceSteel.Nodes;
using Autodesk.DesignScript.Runtime;
using AdvSteelDef = Autodesk.AdvanceSteel.CADAccess;

namespace AdvanceSteel.ConnectionAutomation
{
    [IsVisibleInDynamoLibrary(false)]
    public static class DescUtils
    {
        /// <summary>
        /// Get a line-Vector from a matrix by extracting its 1st, 2nd or 3rd column.
        /// </summary>
        private static Vector3d getAxis(Matrix3d mat, string strAxis)
        {
            Point3d origin;
            Vector3d xVec, yVec, zVec;

            // GetCoordSystem splits the matrix into an origin and three axis vectors. Each axis is
            // normalized when returned, so a scaled matrix still gives unit vectors.
            mat.GetCoordSystem(out origin, out xVec, out yVec, out zVec);

            switch (strAxis)
            {
                case "x":
                    return xVec.Normalize();
                case "y":
                    return yVec.Normalize();
                case "z":
                    return zVec.Normalize();
                default:
                    // Matching is exact and case-sensitive, so "X", an empty string or null all
                    // fall through to this exception.
                    throw new Exception(Resources.InvalidAxis_Exception);
            }
        }

        /// <summary>
        /// Create a new <see cref="BeamData"/> struct from a <see cref="StraightBeam"/> instance.
        /// </summary>
        public static BeamData BuildBaseDescriptor(StraightBeam beam)
        {
            var beamDescriptor = new BeamData
            {
                Handle = beam.Handle,
                Start = beam.GetPointAtStart().ToDynPoint(true),
                End = beam.GetPointAtEnd().ToDynPoint(true),
            };

            // The three axes are converted with the flag false, while the start and end points
            // above use true.
            var xVec = getAxis(beam.SysCSStart, "x");
            beamDescriptor.XAxis = xVec.ToDynVector(false);

            var yVec = getAxis(beam.SysCSStart, "y");
            beamDescriptor.YAxis = yVec.ToDynVector(false);

            var zVec = getAxis(beam.SysCSStart, "z");
            beamDescriptor.ZAxis = zVec.ToDynVector(false);

            return beamDescriptor;
        }
    }
}
