/*
 * Proxy objects that the filters work on. StructureData holds a member's end points, local axes
 * and section names, and Zone marks the start, end or body of such a member. Filters reach a
 * member through Zone.Parent, read the zone kind through Type or the ZoneType string, and compare
 * zones by parent handle and kind. StructureData disposes the geometry assigned to it, and Zone
 * can fetch analysis results and draw the part of the member it covers.
 */
using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Interfaces;
using Autodesk.DesignScript.Runtime;
using Dynamo.Applications.AdvanceSteel.Services;
using AdvanceSteel.Nodes;
using System;

namespace AdvanceSteel.ConnectionAutomation.Nodes
{
    /// <summary>
    /// Proxy class wrapping the required data of AST structural data
    /// </summary>
    [IsVisibleInDynamoLibrary(true)]
    public class StructureData : ModelObject
    {
        /// <summary>
        /// Geometry assigned through the properties is held by reference and disposed in Dispose,
        /// so it must not also be disposed by another owner.
        /// </summary>
        private Point startPt;
        private Point endPt;
        private Vector xAxis;
        private Vector yAxis;
        private Vector zAxis;

        internal StructureData()
        { }

        /// <summary>
        /// Each field is disposed and then nulled before base.Dispose runs, so the null-conditional
        /// calls skip fields already cleared by an earlier Dispose.
        /// </summary>
        public override void Dispose()
        {
            startPt?.Dispose();
            endPt?.Dispose();
            xAxis?.Dispose();
            yAxis?.Dispose();
            zAxis?.Dispose();
            startPt = null;
            endPt = null;
            xAxis = null;
            yAxis = null;
            zAxis = null;
            base.Dispose();
        }

        public string RevitHandle
        {
            get => RvtHandle;
            set => RvtHandle = value;
        }

        public Point Start
        {
            get => startPt;
            set => startPt = value;
        }

        public Point End
        {
            get => endPt;
            set => endPt = value;
        }

        public string SectionProfile { get; set; }

        public string SectionType { get; set; }

        public string SectionShape { get; set; }

        public Vector XAxis
        {
            get => xAxis;
            set => xAxis = value;
        }

        public Vector YAxis
        {
            get => yAxis;
            set => yAxis = value;
        }

        public Vector ZAxis
        {
            get => zAxis;
            set => zAxis = value;
        }

        /// <summary>
        /// The origin is the member's midpoint, Start plus half the Start-to-End vector. For
        /// example, start (0,0,0) and end (4,0,0) give origin (2,0,0). The stored axes are used as
        /// they are.
        /// </summary>
        public CoordinateSystem GetCoordinateSystem()
        {
            var dirVec = Vector.ByTwoPoints(Start, End).Scale(0.5);
            return CoordinateSystem.ByOriginVectors(Start.Add(dirVec), XAxis, YAxis, ZAxis);

        }
    }
    /// <summary>
    /// Proxy class wrapping a part of a part for the sake of better targeting of corresponding object
    /// </summary>
    [IsVisibleInDynamoLibrary(true)]
    public class Zone : BaseObject
    {
        [IsVisibleInDynamoLibrary(false)]
        internal enum Zone_Type
        {
            Start,
            End,
            Body
        }

        /// <summary>
        /// Typed as ModelObject, but the filters and Tessellate expect a StructureData here.
        /// </summary>
        protected ModelObject myParent;
        internal Zone_Type myType;

        [IsVisibleInDynamoLibrary(false)]
        internal Zone()
        {
        }

        public ModelObject Parent
        {
            get => myParent;
            set => myParent = value;
        }

        internal Zone_Type Type
        {
            get => myType;
            set => myType = value;
        }

        [IsVisibleInDynamoLibrary(true)]
        public string ZoneType
        {
            get
            {
                // Maps the internal kind to the strings that Filter.ByZoneType compares against;
                // "invalid" appears only for a value outside the three defined kinds.
                if (myType == Zone_Type.Body)
                {
                    return "Body";
                }
                else if (myType == Zone_Type.End)
                {
                    return "End";
                }
                else if (myType == Zone_Type.Start)
                {
                    return "Start";
                }

                return "invalid";
            }
        }


        public static double GetAnalysisResults(Zone zone, string resultType, string analysisResult)
        {
            // Both the result type and the zone kind are checked before the structural model
            // service is called.
            if (!Enum.TryParse(resultType.ToUpper(), out ResultType outResultType))
            {
                throw new ArgumentException(Properties.Resources.InvalidResultType_Exception);
            }

            // Unlike Filter.ByAnalysisResults, Body zones are refused here, so results are read
            // only for Start and End zones.
            if (zone.Type == Zone_Type.Body)
            {
                throw new Exception(Properties.Resources.InvalidZone_Exception);
            }

            AnalysysResultBuilder.AssertInvalidAnalysisResult(analysisResult);
            if (AppResolver.Resolve<IStructuralModelAccess>().GetAnalysisResult(zone, 
                outResultType, analysisResult, out double result))
            {
                return result;
            }

            // A false return from the service becomes an exception, so callers get either a number
            // or a throw.
            throw new Exception(Properties.Resources.NoResultsFoundForElement_Exception);
        }

        public override void Tessellate(IRenderPackage package, TessellationParameters parameters)
        {
            // Zones whose parent is not a StructureData draw nothing.
            if(Parent is StructureData)
            {
                var dynStart = ((StructureData)Parent).Start;
                var dynEnd = ((StructureData)Parent).End;
                var start = Utils.ToAstPoint(dynStart, false);
                var end = Utils.ToAstPoint(dynEnd, false);

                // Shortens the member segment to the part this zone covers: the first 15% for
                // Start, the last 15% for End, and the middle 60% for Body after trimming 20% from
                // each end. For example, on a 10-unit member Start spans 0 to 1.5, End 8.5 to 10
                // and Body 2 to 8.
                switch (myType)
                {
                    case Zone_Type.Start:
                        var vecToEnd = end - start;
                        vecToEnd *= 0.15;
                        end = start + vecToEnd;
                        break;
                    case Zone_Type.End:
                        var vecFromEnd = start - end;
                        vecFromEnd *= 0.15;
                        start = end + vecFromEnd;
                        break;
                    case Zone_Type.Body:
                        var vecToEnd2 = end - start;
                        vecToEnd2 *= 0.2;
                        var vecFromEnd2 = start - end;
                        vecFromEnd2 *= 0.2;
                        start = start.Add(vecToEnd2);
                        end = end.Add(vecFromEnd2);
                        break;
                }

                using (var geometry = Line.ByStartPointEndPoint(Utils.ToDynPoint(start, false), Utils.ToDynPoint(end, false)))
                {
                    geometry.Tessellate(package, parameters);
                }
            }
        }

        /// <summary>
        /// Equivalence goes by ZoneType, so only zones of the same type on equivalent members count
        /// as equivalent.
        /// </summary>
        internal bool IsEquivalent(Zone other)
        {
            // Parent must be set on this zone because it is dereferenced; the parent comparison is
            // handle equality through ModelObject.IsEquivalent.
            return Parent.IsEquivalent(other.Parent) &&
                ZoneType == other.ZoneType;
        }
    }
}
