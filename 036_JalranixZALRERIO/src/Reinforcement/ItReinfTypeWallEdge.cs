/*
 * Holds the settings for wall edge reinforcement: edge kind, layer count, overlap, bar type name
 * and cut-out length. It reads and writes them as config child nodes and copies them as data
 * contract members. createReinforcement first finds a host part and solid for every layer. For
 * each layer it then cuts the solid at a computed depth, reduces the section to one outer contour,
 * cleans that contour in place with the Remove helpers, and hands it to the bar layout class
 * chosen by the edge kind. getYPosByLayer sets each layer's depth between the two covers.
 */
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Reinforcement.HostStrategy;
using MivoVel;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Reinforcement
{
    [DataContract]
    public class ItReinfTypeWallEdge : ItReinfType
    {
        /// <summary>
        /// Names of the child nodes under this type's config node; readFromConfig and writeToConfig
        /// look entries up by these names, and the cut-out entry uses the literal CutOutDimension
        /// in both.
        /// </summary>
        private const string _nodeReinfTypeWallEdge = "ReinfTypeWallEdge";
        private const string _nodeNumberLayers = "NumberLayers";
        private const string _nodeOverlapping = "Overlapping";
        private const string _nodeRebarBarType = "RebarBarType";

        [DataMember]
        public string ironType { get; set; } = string.Empty;
        [DataMember]
        public ReinfTypeWallEdge edgeWallReinfType { get; set; }
        [DataMember]
        public int numberLayers { get; set; }
        [DataMember]
        public double overlapping { get; set; }
        /// <summary>
        /// Marked obsolete and used by no method here, yet still serialized as a data member.
        /// </summary>
        [Obsolete]
        [DataMember]
        public string? bendingShape { get; set; }
        [Obsolete]
        [DataMember]
        public string[]? bendingShapeParam { get; set; }

        /// <summary>
        /// Minimum length in feet (0.2 m converted) below which SimplifyContour drops contour
        /// curves; it is raised to at least ItConstants.RebarMinLength there and when
        /// deserializing.
        /// </summary>
        [DataMember]
        public double cutOutDimension { get; set; } = ItBaseExtensions.MeterToFeet(0.2);

        public ItReinfTypeWallEdge() : base() { }
        public ItReinfTypeWallEdge(ItCfgNode node, Document doc) : base(node, doc) { }
        public ItReinfTypeWallEdge(string sReinfTypeName, Document doc, ReinfTypeWallEdge reinfTypeWallEdge,
            int iNumberLayers, double dOverlapping, string rebarType, double cutOutValue) : base(sReinfTypeName, doc)
        {
            this.edgeWallReinfType = reinfTypeWallEdge;
            this.numberLayers = iNumberLayers;
            this.overlapping = dOverlapping;
            this.ironType = rebarType;
            this.cutOutDimension = cutOutValue;
        }

        /// <summary>
        /// Equal only when other is also an edge type and all five edge settings match; the two
        /// doubles are compared through Ne, and fields held by the base type are not compared here.
        /// </summary>
        public override bool Equals(ItReinfType other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;

            ItReinfTypeWallEdge? item = other as ItReinfTypeWallEdge;
            if (item == null) return false;
            if (this.numberLayers != item.numberLayers ||
                this.overlapping.Ne(item.overlapping) ||
                this.ironType != item.ironType ||
                this.edgeWallReinfType != item.edgeWallReinfType ||
                this.cutOutDimension.Ne(item.cutOutDimension))
            {
                return false;
            }
            return true;
        }

        public override bool copyFrom(ItReinfType? reinfType)
        {
			// Base fields are copied first; if that fails, none of this class's settings are
			// copied.
			if (!base.copyFrom(reinfType))
				return false;
			if (reinfType == null) return false;

            ItReinfTypeWallEdge? item = reinfType as ItReinfTypeWallEdge;
            if (item == null) return false;
            this.edgeWallReinfType = item.edgeWallReinfType;
            this.numberLayers = item.numberLayers;
            this.overlapping = item.overlapping;
            this.ironType = item.ironType;
            this.cutOutDimension = item.cutOutDimension;
            return true;
        }

        public override bool readFromConfig(ItCfgNode? node, ReinforcementType reinfType = ReinforcementType.NotDefined)
        {
            if (!base.readFromConfig(node, reinfType))
                return false;

            // A node with one child or none is rejected; Enum.Parse and int.Parse below throw
            // rather than return false when an entry holds text that is not a valid enum name or
            // integer.
            if (node == null || node.childCount <= 1) return false;

			edgeWallReinfType = (ReinfTypeWallEdge)Enum.Parse(typeof(ReinfTypeWallEdge), node[_nodeReinfTypeWallEdge].value);
			numberLayers = int.Parse(node[_nodeNumberLayers].value);
            overlapping = node[_nodeOverlapping].value.asDoubleCfg();
            ironType = node[_nodeRebarBarType].value;

            // A node without a cut-out entry gets one appended with the current value, so the node
            // is complete afterwards; otherwise the stored value replaces the default.
            if (node["CutOutDimension"].isNull())
            {
                ItCfgNode cutOut = node.appendChild("CutOutDimension");
                cutOut.value = cutOutDimension.toStringCfg();
            }
            else
            {
                cutOutDimension = node["CutOutDimension"].value.asDoubleCfg();
            }
            return true;
        }
        public override ItCfgNode? writeToConfig(ItCfgNode? nodeReinfTypes)
        {
            if (nodeReinfTypes == null) return null;

            ItCfgNode? nodeReinfType = base.writeToConfig(nodeReinfTypes);
            if (nodeReinfType == null) return null;

            // Each setting becomes a named child of the node the base call created; doubles go
            // through toStringCfg so that asDoubleCfg can read them back.
            nodeReinfType.appendChild(_nodeReinfTypeWallEdge).value = edgeWallReinfType.ToString();
            nodeReinfType.appendChild(_nodeNumberLayers).value = numberLayers.ToString();
            nodeReinfType.appendChild(_nodeOverlapping).value = overlapping.toStringCfg();
            nodeReinfType.appendChild(_nodeRebarBarType).value = ironType;
            nodeReinfType.appendChild("CutOutDimension").value = cutOutDimension.toStringCfg();

            return nodeReinfType;
        }

        public override IEnumerable<ElementId> createReinforcement(Element elem, Element parent, AssemblyInstance? assembly = null,
            Element? elem2 = null, List<ItReinfLayer>? forLayers = null)
        {
            // An undefined edge kind yields no rebars before any host setup runs.
            if (edgeWallReinfType == ReinfTypeWallEdge.NotDefined) return Enumerable.Empty<ElementId>();

            try
            {
                // Host setup runs in the base call; an InvalidOperationException from it ends this
                // call with an empty result.
                base.createReinforcement(elem, parent, assembly, elem2, forLayers);
            }
            catch (InvalidOperationException)
            {
                return Enumerable.Empty<ElementId>();
            }

            Wall? pWall = parent as Wall;
            Part? pPart = elem as Part;
            if (pWall == null || pPart == null)
                return Enumerable.Empty<ElementId>();
            
            Part? partSecond = null;
            if (elem2 != null)
                partSecond = elem2 as Part;

            // Layer 0 uses the exterior host. When a second part is passed, layer 1 and every
            // later layer use the interior host, because t is never set back to Exterior.
            ShellType t = ShellType.Exterior;
            // Collect contours
            Tuple<Part, ItSolid>[] partSolids = new Tuple<Part, ItSolid>[numberLayers];
            // First pass: find a host part and solid for every layer before any rebar is made, so
            // a missing host or solid in any layer returns nothing at all.
            for (int iLayer = 0; iLayer < numberLayers; iLayer++)
            {
                if (iLayer == 1 && partSecond != null)
                    t = ShellType.Interior;

                RevitElement<Part>? part = (RevitElement<Part>)reinfHost.GetRebarHost(t);
                if (part.isNull())
                    return Enumerable.Empty<ElementId>();

                // Uses the solid without rebar-tagged family instances when it exists, otherwise
                // the full part solid.
                var solid = part.getSolidWithoutSpecificFamilies(null, true, XDataType.REBAR);
                if (solid.isNull())
                    solid = part.getSolid();

                if (solid.isNull())
                    return Enumerable.Empty<ElementId>();

                partSolids[iLayer] = Tuple.Create(part.Element, solid);
            }

            // The bar type is found by its stored name; an unknown name gives no rebars for any
            // layer.
            RebarBarType? rebarType = pWall.Document.getBarType(ironType);
            if (rebarType == null)
                return Enumerable.Empty<ElementId>();

            double barModelDiameter = rebarType.BarModelDiameter;
            List<ElementId> ids = new List<ElementId>();
            for (int iLayer = 0; iLayer < numberLayers; iLayer++)
            {
                var part = (RevitElement<Part>)partSolids[iLayer].Item1;
                var solid = partSolids[iLayer].Item2; 
                if (part.isNull() || solid.isNull())
                    return Enumerable.Empty<ElementId>();

                ItRebarCover rebarCovers = new ItRebarCover();
                part.getWallPartRebarCovers(rebarCovers);

                // Covers are chosen by the wall's exterior side: min starts from the interior
                // cover unless that side is External. Example: local y from 0 to 0.8 ft, interior
                // cover 0.1, exterior cover 0.15, not External, gives min 0.1 and max 0.65.
                Position posOut = pWall.exteriorSide();
                double distToRebarMin = rebarCovers.dIntCover;
                double maxDist = rebarCovers.dExtCover;
                if (posOut == Position.External)
                {
                    distToRebarMin = rebarCovers.dExtCover;
                    maxDist = rebarCovers.dIntCover;
                }

                ItGeBoundBlock3d bBox = part.getLocalExtents();
                double min = bBox.minPoint.y + distToRebarMin;
                double max = bBox.maxPoint.y - maxDist;
                double yPos = getYPosByLayer(numberLayers, iLayer, min, max, barModelDiameter, posOut);

                // Create Solid to Split for Longitudinal Bar Edge
                // YAxis at Ecs for WallPart
                var ecsWall = pWall.ecs();
                // The cut plane passes through depth yPos in the part's local system, with the
                // wall's Y axis as its normal, so CutWithHalfSpace keeps the part of the solid on
                // the side that axis points to.
                var orgLocal = new ItGePoint3d(0.0, yPos).transformBy(part.ecs());
                var yVector = new ItGeVector3d(ItGeVector3d.kYAxis).transformBy(ecsWall);
                Plane cutPlane = Plane.CreateByNormalAndOrigin(yVector.asXYZ(), orgLocal.asXYZ());
                var splitSolid = BooleanOperationsUtils.CutWithHalfSpace(solid.Solid, cutPlane);
                // A failed cut posts a failure on the part and returns an empty sequence for the
                // whole call.
                if (splitSolid == null)
                {
                    ItFailures.PostFailure(ItFailures.EdgeReinfCanNotBeCreated, part.Id);
                    return Enumerable.Empty<ElementId>();
                }
                
                var sSplitArea = new ItSolid(splitSolid, Autodesk.Revit.DB.Transform.Identity, Autodesk.Revit.DB.Transform.Identity, this.doc, ElementId.InvalidElementId);
                var normal = pWall.yAxis();
                // The cut solid is turned into planar polygons, which getContour reduces to
                // contours with respect to the wall's Y axis.
                var planarPolygons = sSplitArea.asPolyList();
                var contour = planarPolygons.getContour(normal);
                ItGePolyline2d? pContourLongitudinalEdge = null;
                // When there are several contours, holes are marked and removed from the back so
                // that indices stay valid; the largest remaining contour by area becomes the edge
                // path.
                if (contour.Count > 1)
                {
                    contour.markHoles();
                    for (int i = contour.Count - 1; i >= 0; i--)
                    {
                        if (contour[i].isHole)
                            contour.RemoveAt(i);
                    }
                }
                pContourLongitudinalEdge = contour[0];

                var maxArea = pContourLongitudinalEdge.area;
                for (int i = 1; i < contour.Count; i++)
                { 
                    if (contour[i].area > maxArea)
                    {
                        pContourLongitudinalEdge = contour[i];
                        maxArea = contour[i].area;
                    }
                }

                // Drops curves shorter than cutOutDimension and rejoins the remaining ones in
                // place.
                SimplifyContour(pContourLongitudinalEdge, cutOutDimension);
                // Example: a side cover of 0.1 ft and a bar diameter of 0.04 ft move the contour
                // by -0.12 ft.
                pContourLongitudinalEdge.move(-(rebarCovers.dOtherCover + barModelDiameter / 2.0)); // Half Diameter of Reinforcement
                
                // A contour left with fewer than three curves gives no rebars for the whole call.
                if (pContourLongitudinalEdge.numCurves < 3)
                {
                    ItDebug.assert(false, "The contour is incorrect");
                    return Enumerable.Empty<ElementId>();
                }

                // Create Edges in LongitudinalEdge
                ReinfEdgeBase? edgeType = null;
                // Each edge kind maps to its own bar layout class, and each one gets the overlap
                // length; an unmapped kind shows a dialog and leaves edgeType null, so that layer
                // makes no rebars.
                switch (edgeWallReinfType)
                {
                    case ReinfTypeWallEdge.BendingShapeAngle:
                        edgeType = new ReinfEdgeCorner(overlapping);
                        break;
                    case ReinfTypeWallEdge.BendingShapeSlipIn:
                        edgeType = new ReinfEdgeUBars(overlapping);
                        break;
                    case ReinfTypeWallEdge.BendingShapeLForm:
                        edgeType = new ReinfEdgeLBars(overlapping);
                        break;
                    case ReinfTypeWallEdge.RebarStraight:
                        edgeType = new ReinfEdgeStraightBars(overlapping);
                        break;
                    default:
                        ModalDialog.Show("Not Implemented ReinfTypeWallEdge", "Not Implemented ReinfTypeWallEdge");
                        break;
                }

                IEnumerable<ElementId>? ids1 = null;
                bool error = false;
                if (edgeType.isNotNull())
                {
                    ids1 = edgeType.CreateEdgeReinfOnContour(part, assembly, pContourLongitudinalEdge, rebarType, out error);
                }

                // IDs from every layer are collected. An error flag posts a failure on the part,
                // but the remaining layers still run.
                if (ids1.any())
                    ids.AddRange(ids1);

                if (error)
                    ItFailures.PostFailure(ItFailures.EdgeReinfCanNotBeCreated, part.Id);
            }

            return ids;
        }

        /// <summary>
        /// Calculate the Y coordinate of the iLayer in the Part from the minimun and maximun Y layer coordinates 
        /// </summary>
        /// <param name="numLayer">Total number of layers</param>
        /// <param name="iLayer">Current layer being processed of the total number of layers (numLayer)</param>
        /// <param name="min">Minimun limit of the layer</param>
        /// <param name="max">Maximum limit of the layer</param>
        /// <param name="barDiam"> Rebar diameter [units: foot]</param>
        /// <returns>Coordinate Y</returns>
        private double getYPosByLayer(int numLayer, int iLayer, double min, double max, double barDiam, Position posOutside)
        {
            double yPos = 0.0;

            // Branches on the field numberLayers. Example with min 0.1, max 0.5 and bar diameter
            // 0.04 ft: one layer sits at 0.3. With two layers, one bar sits at 0.12 and the other
            // at 0.48, and layer 0 takes 0.48 when the outside is External.
            if (numberLayers == 1)                  // If there is only 1 layer
            { yPos = (min + max) / 2.0; }
            else if (numberLayers == 2)
            {
                yPos = min + barDiam / 2.0;
                if ((posOutside == Position.External && iLayer == 0) ||
                    (posOutside != Position.External && iLayer == 1))
                { yPos = max - barDiam / 2.0; }
            }
            else
            {
                // With three or more layers, layer 1 sits midway (0.3 in the example). The outer
                // layer (layer 0 when External, otherwise layer 2) sits at max minus half a bar,
                // and every other layer, including all from index 3 on, sits at min plus half a
                // bar.
                yPos = min + barDiam / 2.0;
                if (iLayer == 1)                        // If it is the second layer                
                { yPos = (min + max) / 2.0; }

                if ((posOutside == Position.External && iLayer == 0) ||
                    (posOutside != Position.External && iLayer == 2))
                { yPos = max - barDiam / 2.0; }
            }

            return yPos;
        }

        /// <summary>
        /// Simplify Countour with respect of calling part
        /// 1) Remove small curves
        /// 2) Remove equal curves
        /// 3) projection of nodes 
        /// 4) Remove equal curves
        /// </summary>
        private void SimplifyContour(ItGePolyline2d contour, double minLen)
        {
            minLen = Math.Max(minLen, ItConstants.RebarMinLength); // to avoid: "Start and end points of the curve are too close to each other" exceptipon
            RemoveSmallCurves(contour, minLen);
            RemoveEdgesFromEnd(contour);

            // The walk starts with prev as the last curve, so the joint between the last and the
            // first curve is handled like any other.
            ItGeCurve2d? prev = contour.lastCurve;
            int j = 0;
            while (j < contour.numCurves)
            {
                ItGeCurve2d curr = contour.curves[j];
                // Curves that already meet are left unchanged.
                if (prev.endPoint == curr.startPoint)
                {
                    prev = curr;
                    ++j;
                    continue;
                }
                // A run of curves pointing the same way as prev is merged into prev: prev is
                // stretched to the run's last end point and the run is removed. j is then not
                // advanced, so the curve now at j is checked against the stretched prev. Example:
                // curves j and j+1 codirectional with prev and j+2 not gives k = j+2 and two
                // removals at j.
                if (prev.direction.isCodirectionalTo(curr.direction))
                {
                    {
                        int k = j + 1;
                        if (k < contour.numCurves)
                        {
                            var c = contour.curves[k];
                            while (prev.direction.isCodirectionalTo(c.direction) && k < contour.numCurves)
                            {
                                ++k;
                                if (k < contour.numCurves)
                                    c = contour.curves[k];
                            }
                            var last = contour.curves[k - 1];
                            prev.endPoint = last.endPoint;
                            for (int i = j; i <= k - 1; i++)
                                contour.removeCurveAt(j);
                        }
                        else
                        {
                            prev.endPoint = curr.endPoint;
                            contour.removeCurveAt(j);
                        }
                        continue;
                    }
                }
                else
                {
                    // Otherwise the gap between two non-parallel neighbours is closed by moving
                    // prev's end and curr's start to where the lines through them cross; nothing
                    // changes when they do not intersect.
                    ItGeLine2d ll = new ItGeLine2d(prev.startPoint, prev.endPoint);
                    ItGeLine2d curLine = new ItGeLine2d(curr.startPoint, curr.endPoint);
                    ItGePoint2d IntPoint = new ItGePoint2d();
                    bool intersect = ll.intersectWith(curLine, out IntPoint);
                    if (intersect && IntPoint.isNotNull())
                    {
                        prev.endPoint = IntPoint;
                        curr.startPoint = IntPoint;
                    }
                }
                prev = curr;
                ++j;
            }
            // Joining can shrink a curve to a point, so zero-length curves are removed last.
            RemoveEmptyEdges(contour);
        }

        /// <summary>
        /// When the first and last curves point the same way, the trailing run of curves
        /// codirectional with the last one is cut back to its first member. Contours with fewer
        /// than three curves are skipped. Example: six curves where curves 3, 4 and 5 match: k goes
        /// 4, 3, 2 and stops at curve 2, so removeCurve runs twice and four curves remain.
        /// </summary>
        private void RemoveEdgesFromEnd(ItGePolyline2d contour)
        {
            if (contour == null)
                return;
            int nNumCurves = contour.numCurves;
            if (nNumCurves < 3)
                return;
            var FirstEdge = contour.curves[0];
            var LastEdge = contour.curves[nNumCurves - 1];
            if (FirstEdge.direction.isCodirectionalTo(LastEdge.direction))
            {
                int k = contour.numCurves - 2;
                var c = contour.curves[k];
                while (LastEdge.direction.isCodirectionalTo(c.direction) && k > 0)
                {
                    --k;
                    if (k > 0)
                        c = contour.curves[k];
                }
                for (int i = k + 2; i < nNumCurves; i++)
                    contour.removeCurve();
            }
        }

        /// <summary>
        /// Drops curves whose type ItCreateIron.isValidCurveType rejects or that are shorter than
        /// minLen; i steps back after each removal so the curve that moved into slot i is checked
        /// as well.
        /// </summary>
        private void RemoveSmallCurves(ItGePolyline2d contour, double minLen)
        {
            for (int i = 0; i < contour.numCurves; i++)
            {
                var crv = contour.curves[i];
                if (crv.isNull())
                    continue;

                if (!ItCreateIron.isValidCurveType(crv.type()) || crv.len.Lt(minLen))
                {
                    contour.removeCurveAt(i);
                    --i;
                }
            }
        }
        /// <summary>
        /// Uses the same in-place removal pattern for curves whose start and end points are equal.
        /// </summary>
        private void RemoveEmptyEdges(ItGePolyline2d contour)
        {
            for (int i = 0; i < contour.numCurves; i++)
            {
                var crv = contour.curves[i];
                if (crv.isNull())
                    continue;

                if (crv.startPoint == crv.endPoint)
                {
                    contour.removeCurveAt(i);
                    --i;
                }
            }
        }

        /// <summary>
        /// Called before any deserialization code is called
        /// </summary>
        [OnDeserializing]
        void onDeserializing(StreamingContext context)
        {
            // With a data contract serializer no constructor or field initializer has run at this
            // point, so cutOutDimension starts at 0 and is set to RebarMinLength. A stored value
            // read afterwards replaces it, so this only fills in data that lacks the member.
            if (cutOutDimension.Le(ItConstants.RebarMinLength))
                cutOutDimension = ItConstants.RebarMinLength;
        }
    }
}
