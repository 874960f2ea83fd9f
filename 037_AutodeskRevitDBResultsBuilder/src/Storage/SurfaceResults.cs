using System;
using System.Collections.Generic;
using Autodesk.Revit.DB.ResultsBuilder.Storage;

namespace Autodesk.Revit.DB.ResultsBuilder.Storage
{
    public class SurfaceResults
    {
        /// <summary>
        /// Both hold XYZ.Zero when no direction was supplied.
        /// </summary>
        XYZ directionX;
        XYZ directionZ;

	    internal System.Collections.Generic.IList<SurfacePointResults> Values
		{
            get { return values; }
		}

        internal XYZ DirectionX
        {
            get { return directionX; }
        }

        internal XYZ DirectionZ
        {
            get { return directionZ; }
        }

        /// <summary>
        /// Each constructor replaces this list with its own copy of the input.
        /// </summary>
        List<SurfacePointResults> values = new List<SurfacePointResults>();

        [System.Obsolete("Use SurfaceResults that defines the local coordinate system")]
        public SurfaceResults(ICollection<SurfacePointResults> values, XYZ directionX)
        {
            // A copy, so later changes to the passed collection aren't seen here.
            this.values = new List<SurfacePointResults>(values);
            this.directionX = directionX;
            // With no normal given, Z stays zero.
            this.directionZ = XYZ.Zero;
        }

        /// <summary>
        /// Constructor defines surface properties
        /// </summary>
        /// <param name="values">Results values for the surface</param>
        /// <param name="localCoordinateSystem">UVN local coordinate system of the surface</param>
        public SurfaceResults(ICollection<SurfacePointResults> values, Transform localCoordinateSystem)
        {
            this.values = new List<SurfacePointResults>(values);
            // Only the X and Z axes are kept; a null transform throws NullReferenceException.
            this.directionX = localCoordinateSystem.BasisX;
            this.directionZ = localCoordinateSystem.BasisZ;
        }

        /// <summary>
        /// Constructor defines surface properties where local coordinates are zeros
        /// </summary>
        /// <param name="values">Results values for the surface</param>
        public SurfaceResults(ICollection<SurfacePointResults> values)
        {
            this.values = new List<SurfacePointResults>(values);
            this.directionX = XYZ.Zero;
            this.directionZ = XYZ.Zero;
        } 

    }

}
