/*
 * Builds Revit rebar around an opening in a wall in three layouts: parallel bars framing the
 * opening, diagonal bars across its corners, and horizontal transport bars stacked above its
 * bottom edge. The settings persist either through a config node tree or through data contract
 * serialization. Each public create method looks up the bar type and the host wall, fills a
 * private data bundle with the wall-to-world transform, and picks the inner or outer shell part
 * for each layer depth: one layer at mid-thickness, or two at the wall's minimum and maximum y.
 * Positions are worked out in the wall's local frame, where x is horizontal, y selects the layer
 * depth and z is vertical. Every bar goes through CreateSingleIron, which clips it to the wall
 * contour, moves it to world coordinates and creates it; failed bars are skipped, so the returned
 * id list can be shorter than the layout.
 */
using Jalranix.ZALRERIO.Reinforcement.HostStrategy;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Reinforcement
{
    /// <summary>
    /// Only members marked DataMember are serialized; IExtensibleDataObject lets the serializer
    /// keep members it does not recognise in ExtensionData, so they survive a round trip.
    /// </summary>
    [DataContract]
    public class ItOpeningEdgeIron : IExtensibleDataObject
    {
        /// <summary>
        /// Child node names shared by readFromConfig and writeToConfig; renaming one makes configs
        /// written under the old name unreadable.
        /// </summary>
        const string _NodeRebarBarType = "RebarBarType";
        const string _NodeNumberLayers = "NumberLayers";
        const string _NodeNumberIrons = "NumberIrons";
        const string _NodeDistanceToOpening = "DistanceToOpening";
        const string _NodeTypeEdgeIron = "TypeEdgeIron";
        const string _NodeExcess = "Excess";

        /// <summary>
        /// The aliases share numeric values with the first two members, so parsing either name
        /// gives the same value and comparisons treat them as equal.
        /// </summary>
        public enum TypeEdgeIron
        {
            ParallelEdgeIron,
            DiagonalEdgeIron,
            TransportIron,

            // Names the precast UI (062) uses.
            SystemOne = ParallelEdgeIron,
            SystemTwo = DiagonalEdgeIron
        }

        [DataMember]
        public string ironType { get; set; }
        [DataMember]
        public int numberLayers { get; set; }
        [DataMember]
        public int numberIrons { get; set; }
        [DataMember]
        public double distanceToOpening { get; set; }
        [DataMember]
        public double excess { get; set; }
        [DataMember]
        public TypeEdgeIron typeEdgeIron { get; set; }

        #region Constructors

        public ItOpeningEdgeIron()
        {
            // Every constructor calls init first, so any member it does not set keeps the default
            // values.
            init();
        }
        public ItOpeningEdgeIron(Document doc)
        {
            init();
            this.doc = doc;
        }
        public ItOpeningEdgeIron(ItOpeningEdgeIron edgeIron)
        {
            init();
            // Passing null here leaves the defaults from init in place, because copyFrom resets
            // and returns false.
            copyFrom(edgeIron);
        }
        public ItOpeningEdgeIron(Document doc, string sIronType, int iNumberLayers, int iNumberIrons, double dDistanceToOpening, double dExcess, TypeEdgeIron typeEdgeIron)
        {
            init();
            this.ironType = sIronType;
            this.numberLayers = iNumberLayers;
            this.numberIrons = iNumberIrons;
            this.distanceToOpening = dDistanceToOpening;
            this.excess = dExcess;
            this.typeEdgeIron = typeEdgeIron;
            this.doc = doc;
        }
        /// <summary>
        /// Copies every setting, including the document reference itself; a null source resets this
        /// object to defaults and returns false, so callers can tell that nothing was copied.
        /// </summary>
        public bool copyFrom(ItOpeningEdgeIron edgeIron)
        {
            if (edgeIron == null)
            {
                init();
                return false;
            }
            ironType = edgeIron.ironType;
            numberLayers = edgeIron.numberLayers;
            numberIrons = edgeIron.numberIrons;
            distanceToOpening = edgeIron.distanceToOpening;
            excess = edgeIron.excess;
            typeEdgeIron = edgeIron.typeEdgeIron;
            doc = edgeIron.doc;
            return true;
        }

        #endregion

        #region Config

        /// <summary>
        /// Expects all six child nodes to be present; int.Parse and Enum.Parse throw on malformed
        /// text rather than returning false. Enum.Parse accepts either alias name of the layout
        /// type.
        /// </summary>
        public bool readFromConfig(ItCfgNode node)
        {
            ironType = node[_NodeRebarBarType].value;
            numberLayers = int.Parse(node[_NodeNumberLayers].value);
            numberIrons = int.Parse(node[_NodeNumberIrons].value);
            distanceToOpening = node[_NodeDistanceToOpening].value.asDoubleCfg();
            typeEdgeIron = (TypeEdgeIron)Enum.Parse(typeof(TypeEdgeIron), node[_NodeTypeEdgeIron].value);
            excess = node[_NodeExcess].value.asDoubleCfg();
            return true;
        }
        public bool writeToConfig(ItCfgNode node)
        {
            // Returns false only for a null node; each value is written with the formatter that
            // readFromConfig parses, so a written node reads back to the same settings.
            if (node == null) return false;
            node.appendChild(_NodeRebarBarType).value = ironType.ToString();
            node.appendChild(_NodeNumberLayers).value = numberLayers.ToString();
            node.appendChild(_NodeNumberIrons).value = numberIrons.ToString();
            node.appendChild(_NodeDistanceToOpening).value = distanceToOpening.toStringCfg();
            node.appendChild(_NodeTypeEdgeIron).value = typeEdgeIron.ToString();
            node.appendChild(_NodeExcess).value = excess.toStringCfg();
            return true;
        }

        #endregion

        /// <summary>
        /// Returns an empty sequence when the bar type cannot be found or the opening's host is not
        /// a Wall. For door openings the bottom overhang becomes the negative cover, so vertical
        /// bars start cover above the opening bottom, and the horizontal bar below the opening is
        /// left out.
        /// </summary>
        public IEnumerable<ElementId> CreateParallelRebars(ReinfHost reinfHost, Element opening, ItGeBoundBlock3d openingExtents, ItGeBoundBlock3d wallExtents,
            ItGePolyline2d wallContour, double dCover, ReinforcementType reinforcementType, AssemblyInstance assembly = null)
        {
            RebarBarType type = opening.Document.getBarType(ironType);
            if (type == null) return Enumerable.Empty<ElementId>();
            double dRadius = type.BarModelDiameter / 2;
            // NOTE: This implementation is dependent on revit concept of wall and is not checking document.isWall() which includes Curtain Wall for a reason 
            // BUT the issue is the following. The member ecs that is use to transfor the ob space parameters is not correct
            Wall wall = opening.getHost() as Wall;
            if (wall == null) return Enumerable.Empty<ElementId>();
            ItGeMatrix3d transformWallToWCS = wall.ecs(false);

            // Example: opening z from 0 to 2.1, cover 0.03, excess 0.5; a door gets vertical bars
            // from 0.03 to 2.6, any other type from -0.5 to 2.6.
            double dExcessBottom = excess;
            if (reinforcementType == ReinforcementType.DoorReinf)
                dExcessBottom = -dCover;

            // Example: distanceToOpening 0.05 with a 0.012 bar gives 0.05 + 0.006 = 0.056, which
            // beats a cover of 0.03; with distanceToOpening 0 the cover 0.03 wins.
            double dDistanceToOpening = Math.Max(distanceToOpening + dRadius, dCover);
            GetYCoordinates(wallExtents, out double minYPos, out double maxYPos, out double midYPos);
            var createIrons = new ItCreateIron(opening, reinforcementType);
            var reinfData = new OpeningReinforcementData
            {
                Assembly = assembly,
                WallContour = wallContour,
                OpeningExtents = openingExtents,
                TransformWallToWCS = transformWallToWCS,
                CreateIrons = createIrons,
                BarType = type,
                ReinforcementType = reinforcementType,
                DistanceToOpening = dDistanceToOpening,
                Excess = excess,
                ExcessBottom = dExcessBottom
            };

            // Shell part extents are taken in the wall frame, so their y ranges can be compared
            // directly with the layer positions.
            ItGeMatrix3d transformWCSToWall = transformWallToWCS.inverse();
            GetPartAndExtents(reinfHost, transformWCSToWall, ShellType.InnerShell, out var firstPart, out var firstPartExtents);
            GetPartAndExtents(reinfHost, transformWCSToWall, ShellType.OuterShell, out var secondPart, out var secondPartExtents);

            List<ElementId> lIrons = new List<ElementId>();
            // One layer sits at mid-thickness; two layers sit at the minimum and maximum y of the
            // wall extents, each in whichever shell part contains that depth.
            if (numberLayers == 1)
            {
                Part part = GetPartForCoordinate(midYPos, firstPart, firstPartExtents, secondPart, secondPartExtents);
                IEnumerable<ElementId> midLayer = CreateParallelIronsAtPosition(midYPos, part, reinfData);
                lIrons.AddRange(midLayer);
            }
            else if (numberLayers == 2)
            {
                Part topPart = GetPartForCoordinate(minYPos, firstPart, firstPartExtents, secondPart, secondPartExtents);
                Part botPart = GetPartForCoordinate(maxYPos, firstPart, firstPartExtents, secondPart, secondPartExtents);
                IEnumerable<ElementId> minLayer = CreateParallelIronsAtPosition(minYPos, topPart, reinfData);
                lIrons.AddRange(minLayer);
                minLayer = CreateParallelIronsAtPosition(maxYPos, botPart, reinfData);
                lIrons.AddRange(minLayer);
            }

            return lIrons;
        }
        /// <summary>
        /// Example: wall extents y from 0 to 0.3 give min 0, max 0.3 and mid 0.15.
        /// </summary>
        void GetYCoordinates(ItGeBoundBlock3d wallExtents, out double minYPos, out double maxYPos, out double midYPos)
        {
            minYPos = wallExtents.minPoint.y;
            maxYPos = wallExtents.maxPoint.y;
            midYPos = (minYPos + maxYPos) / 2;
        }
        /// <summary>
        /// Builds up to four bars in one layer: vertical bars left and right of the opening,
        /// spanning its height plus the overhangs, and horizontal bars above and, except for doors,
        /// below it, spanning its width plus excess.
        /// </summary>
        IEnumerable<ElementId> CreateParallelIronsAtPosition(double yPos, Part part, OpeningReinforcementData reinfData)
        {
            ItGeVector3d vecHorizontal = ItGeVector3d.kXAxis;
            // The axes are moved to world coordinates because CreateSingleIron hands world-space
            // points to the creator; vertical bars take the wall's x axis as their normal and
            // horizontal bars take the z axis.
            vecHorizontal.transformBy(reinfData.TransformWallToWCS);
            ItGeVector3d vecVertical = ItGeVector3d.kZAxis;
            vecVertical.transformBy(reinfData.TransformWallToWCS);

            // Example: opening x from 1 to 2 with a distance of 0.056 puts the vertical bars at
            // 0.944 and 2.056.
            double dLeft = reinfData.OpeningExtents.minPoint.x - reinfData.DistanceToOpening;
            double dRight = reinfData.OpeningExtents.maxPoint.x + reinfData.DistanceToOpening;
            double dBottom = reinfData.OpeningExtents.minPoint.z - reinfData.DistanceToOpening;
            double dTop = reinfData.OpeningExtents.maxPoint.z + reinfData.DistanceToOpening;

            // Example: opening x from 1 to 2 with excess 0.5 makes horizontal bars run from 0.5 to
            // 2.5.
            double dLeftExcess = reinfData.OpeningExtents.minPoint.x - reinfData.Excess;
            double dRightExcess = reinfData.OpeningExtents.maxPoint.x + reinfData.Excess;
            double dBottomExcess = reinfData.OpeningExtents.minPoint.z - reinfData.ExcessBottom;
            double dTopExcess = reinfData.OpeningExtents.maxPoint.z + reinfData.Excess;

            var lIrons = new List<ElementId>();

            //create Iron in left position
            var pntStart = new ItGePoint3d(dLeft, yPos, dBottomExcess);
            var pntEnd = new ItGePoint3d(dLeft, yPos, dTopExcess);
            Rebar rebar = CreateSingleIron(part, reinfData, pntStart, pntEnd, vecHorizontal);
            if (rebar.isNotNull()) lIrons.Add(rebar.Id);

            // create Iron in right position
            pntStart = new ItGePoint3d(dRight, yPos, dBottomExcess);
            pntEnd = new ItGePoint3d(dRight, yPos, dTopExcess);
            rebar = CreateSingleIron(part, reinfData, pntStart, pntEnd, vecHorizontal);
            if (rebar.isNotNull()) lIrons.Add(rebar.Id);

            // create Iron in upper position
            pntStart = new ItGePoint3d(dLeftExcess, yPos, dTop);
            pntEnd = new ItGePoint3d(dRightExcess, yPos, dTop);
            rebar = CreateSingleIron(part, reinfData, pntStart, pntEnd, vecVertical);
            if (rebar.isNotNull()) lIrons.Add(rebar.Id);

            //create Iron in lower position
            if (reinfData.ReinforcementType != ReinforcementType.DoorReinf)
            {
                pntStart = new ItGePoint3d(dLeftExcess, yPos, dBottom);
                pntEnd = new ItGePoint3d(dRightExcess, yPos, dBottom);
                rebar = CreateSingleIron(part, reinfData, pntStart, pntEnd, vecVertical);
                if (rebar.isNotNull()) lIrons.Add(rebar.Id);
            }

            return lIrons;
        }
        /// <summary>
        /// Clipping has to come before the transform, because the contour and the points are both
        /// in the wall frame. Returns null when creation fails; only created bars are added to the
        /// assembly.
        /// </summary>
        Rebar CreateSingleIron(Part part, OpeningReinforcementData reinfData, ItGePoint3d pntStart, ItGePoint3d pntEnd, ItGeVector3d normal)
        {
            ClipLineAtContour(reinfData.WallContour, ref pntStart, ref pntEnd);
            pntStart.transformBy(reinfData.TransformWallToWCS);
            pntEnd.transformBy(reinfData.TransformWallToWCS);
            Rebar rebar = reinfData.CreateIrons.createSingleIron(part, pntStart, pntEnd, normal, reinfData.BarType);
            if (reinfData.Assembly != null && rebar != null)
                reinfData.Assembly.AddMemberIds(new List<ElementId>() { rebar.Id });
            return rebar;
        }

        /// <summary>
        /// A missing shell part gives null extents; GetPartForCoordinate checks for null parts
        /// before it reads any extents.
        /// </summary>
        static void GetPartAndExtents(ReinfHost reinfHost, ItGeMatrix3d wcsToWall, ShellType shellType, out RevitElement<Part> part, out ItGeBoundBlock3d extents)
        {
            part = reinfHost.GetRebarHost(shellType);
            extents = part != null ? part.getLocalExtents(wcsToWall) : null;
        }
        /// <summary>
        /// Resolution order: both parts null gives null, one null gives the other, then the first
        /// part whose y range contains yPos, then the second, otherwise the first part again after
        /// a debug assertion.
        /// </summary>
        static Part GetPartForCoordinate(double yPos, Part firstPart, ItGeBoundBlock3d firstExtents, Part secondPart, ItGeBoundBlock3d secondExtents)
        {
            ItDebug.assert(firstPart != null, "First Shell Part is null, this should not be possible. Something went very wrong.");
            if (firstPart == null && secondPart == null)
                return null;
            if (secondPart == null)
                return firstPart;
            if (firstPart == null)
                return secondPart;

            // Le and Ge include both ends, so a yPos on a face shared by the two parts goes to the
            // first part.
            if (firstExtents.minPoint.y.Le(yPos) && firstExtents.maxPoint.y.Ge(yPos))
                return firstPart;
            if (secondExtents.minPoint.y.Le(yPos) && secondExtents.maxPoint.y.Ge(yPos))
                return secondPart;
            // The assertion reports the failure in debug builds, but execution goes on with the
            // first part, so a bar is still placed.
            ItDebug.assert(false, "unable to identify correct part for reinforcement placement, with yPos=" + yPos +
                " and parts: " + firstPart.Id.Value + ", " + secondPart.Id.Value + ".\r\nFalling back to first shell part");
            return firstPart;
        }

        /// <summary>
        /// Same lookup and empty-result cases as CreateParallelRebars; no bottom overhang is set
        /// because diagonal bars use excess symmetrically around their corner point. Door openings
        /// get only the two upper corner bars.
        /// </summary>
        public IEnumerable<ElementId> CreateDiagonalRebars(ReinfHost reinfHost, Element open, ItGeBoundBlock3d openExtents, ItGeBoundBlock3d wallExtents,
            ItGePolyline2d wallContour, double dCover, ReinforcementType reinforcementType, AssemblyInstance assembly = null)
        {
            RebarBarType type = open.Document.getBarType(ironType);
            if (type == null) return Enumerable.Empty<ElementId>();
            double dRadius = type.BarModelDiameter / 2;
            // NOTE: This implementation is dependent on revit concept of wall and is not checking document.isWall() which includes Curtain Wall for a reason 
            // BUT the issue is the following. The member ecs that is use to transfor the ob space parameters is not correct
            Wall wall = open.getHost() as Wall;
            if (wall == null) return Enumerable.Empty<ElementId>();
            ItGeMatrix3d transformWallToWCS = wall.ecs(false);

            // Same clamp as in the parallel layout: bar radius added, raised to at least the
            // cover.
            double dDistanceToOpening = Math.Max(distanceToOpening + dRadius, dCover);
            GetYCoordinates(wallExtents, out double minYPos, out double maxYPos, out double midYPos);
            var createIrons = new ItCreateIron(open, reinforcementType);
            var reinfData = new OpeningReinforcementData
            {
                Assembly = assembly,
                WallContour = wallContour,
                OpeningExtents = openExtents,
                TransformWallToWCS = transformWallToWCS,
                CreateIrons = createIrons,
                BarType = type,
                ReinforcementType = reinforcementType,
                DistanceToOpening = dDistanceToOpening,
                Excess = excess
            };

            ItGeMatrix3d transformWCSToWall = transformWallToWCS.inverse();
            GetPartAndExtents(reinfHost, transformWCSToWall, ShellType.InnerShell, out var firstPart, out var firstPartExtents);
            GetPartAndExtents(reinfHost, transformWCSToWall, ShellType.OuterShell, out var secondPart, out var secondPartExtents);

            List<ElementId> lIrons = new List<ElementId>();
            if (numberLayers == 1)
            {
                var part = GetPartForCoordinate(midYPos, firstPart, firstPartExtents, secondPart, secondPartExtents);
                var lIronsMidLayer = CreateDiagonalIronsAtPosition(midYPos, part, reinfData);
                lIrons.AddRange(lIronsMidLayer);
            }
            else if (numberLayers == 2)
            {
                var topPart = GetPartForCoordinate(minYPos, firstPart, firstPartExtents, secondPart, secondPartExtents);
                var botPart = GetPartForCoordinate(maxYPos, firstPart, firstPartExtents, secondPart, secondPartExtents);
                var lIronsTopLayer = CreateDiagonalIronsAtPosition(minYPos, topPart, reinfData);
                lIrons.AddRange(lIronsTopLayer);
                lIronsTopLayer = CreateDiagonalIronsAtPosition(maxYPos, botPart, reinfData);
                lIrons.AddRange(lIronsTopLayer);
            }

            return lIrons;
        }
        /// <summary>
        /// Offsets the opening corner outward along the normal, then extends excess both ways along
        /// the bar direction. Example: corner (0, y, 2), distance 0.1, normal (-1,0,1)/√2 gives
        /// (-0.071, y, 2.071); with excess 0.5 along (1,0,1)/√2 the ends are (0.283, y, 2.424) and
        /// (-0.424, y, 1.717).
        /// </summary>
        void GetDiagonalPoints(ItGePoint3d ptOpen, double dDistance, ItGeVector3d dirNormal, ItGeVector3d dirIron, out ItGePoint3d pntStart, out ItGePoint3d pntEnd)
        {
            var pntAtIron = new ItGePoint3d(ptOpen + dDistance * dirNormal);
            pntStart = new ItGePoint3d(pntAtIron + excess * dirIron);
            pntEnd = new ItGePoint3d(pntAtIron - excess * dirIron);
        }
        /// <summary>
        /// At each corner the normal points diagonally away from the opening and the bar direction
        /// is perpendicular to it, so every bar crosses its corner at 45 degrees, clear of the
        /// opening. Only the normal is moved to world coordinates; the points are moved inside
        /// CreateSingleIron.
        /// </summary>
        ICollection<ElementId> CreateDiagonalIronsAtPosition(double yPos, Part part, OpeningReinforcementData reinfData)
        {
            double openXMin = reinfData.OpeningExtents.minPoint.x;
            double openXMax = reinfData.OpeningExtents.maxPoint.x;
            double openZMin = reinfData.OpeningExtents.minPoint.z;
            double openZMax = reinfData.OpeningExtents.maxPoint.z;

            // Each direction and normal pair is perpendicular, e.g. (1,0,1)·(-1,0,1) = 0.
            var vecLeftTopDown = new ItGeVector3d(1, 0, 1).normalize();
            var vecLeftTopDownNormal = new ItGeVector3d(-1, 0, 1).normalize();
            var vecLeftTopDownNormWCS = reinfData.TransformWallToWCS * vecLeftTopDownNormal;

            //create Iron top left
            var lIrons = new List<ElementId>();
            var ptOpen = new ItGePoint3d(openXMin, yPos, openZMax);
            GetDiagonalPoints(ptOpen, reinfData.DistanceToOpening, vecLeftTopDownNormal, vecLeftTopDown, out var pntStart, out var pntEnd);
            Rebar rebar = CreateSingleIron(part, reinfData, pntStart, pntEnd, vecLeftTopDownNormWCS);
            if (rebar.isNotNull()) lIrons.Add(rebar.Id);

            var vecRigthTopDown = new ItGeVector3d(-1, 0, 1).normalize();
            var vecRigthTopDownNormal = new ItGeVector3d(1, 0, 1).normalize();
            var vecRigthTopDownNormWCS = reinfData.TransformWallToWCS * vecRigthTopDownNormal;

            //create Iron top right
            ptOpen = new ItGePoint3d(openXMax, yPos, openZMax);
            GetDiagonalPoints(ptOpen, reinfData.DistanceToOpening, vecRigthTopDownNormal, vecRigthTopDown, out pntStart, out pntEnd);
            rebar = CreateSingleIron(part, reinfData, pntStart, pntEnd, vecRigthTopDownNormWCS);
            if (rebar.isNotNull()) lIrons.Add(rebar.Id);

            //create Iron in lower position
            if (reinfData.ReinforcementType != ReinforcementType.DoorReinf)
            {
                // The bottom corners use normals with negative z so these bars sit below the
                // opening, mirroring the top corners.
                var vecLeftBottomUp = new ItGeVector3d(-1, 0, 1).normalize();
                var vecLeftBottomUpNormal = new ItGeVector3d(-1, 0, -1).normalize();
                var vecLeftBottomUpNormWCS = reinfData.TransformWallToWCS * vecLeftBottomUpNormal;

                ptOpen = new ItGePoint3d(openXMin, yPos, openZMin);
                GetDiagonalPoints(ptOpen, reinfData.DistanceToOpening, vecLeftBottomUpNormal, vecLeftBottomUp, out pntStart, out pntEnd);
                rebar = CreateSingleIron(part, reinfData, pntStart, pntEnd, vecLeftBottomUpNormWCS);
                if (rebar.isNotNull()) lIrons.Add(rebar.Id);

                var vecRightBottomUp = new ItGeVector3d(1, 0, 1).normalize();
                var vecRigthBottomUpNormal = new ItGeVector3d(1, 0, -1).normalize();
                var vecRigthBottomUpNormalWCS = reinfData.TransformWallToWCS * vecRigthBottomUpNormal;

                ptOpen = new ItGePoint3d(openXMax, yPos, openZMin);
                GetDiagonalPoints(ptOpen, reinfData.DistanceToOpening, vecRigthBottomUpNormal, vecRightBottomUp, out pntStart, out pntEnd);
                rebar = CreateSingleIron(part, reinfData, pntStart, pntEnd, vecRigthBottomUpNormalWCS);
                if (rebar.isNotNull()) lIrons.Add(rebar.Id);
            }
            return lIrons;
        }
        /// <summary>
        /// Builds horizontal bars that span the opening width plus excess on each side, stacked
        /// upward from the opening bottom, for every reinforcement type. The bar creator is always
        /// built as DoorReinf. OpeningExtents stays unset because only CreateSingleIron reads the
        /// data bundle here.
        /// </summary>
        public IEnumerable<ElementId> createTransportRebars(ReinfHost reinfHost, Element open, ItGeBoundBlock3d openExtents, ItGeBoundBlock3d wallExtents,
            ItGePolyline2d wallContour, double dCover, AssemblyInstance assembly = null)
        {
            RebarBarType type = open.Document.getBarType(ironType);
            if (type == null) return Enumerable.Empty<ElementId>();
            // NOTE: This implementation is dependent on revit concept of wall and is not checking document.isWall() which includes Curtain Wall for a reason 
            // BUT the issue is the following. The member ecs that is use to transfor the ob space parameters is not correct
            Wall wall = open.getHost() as Wall;
            if (wall == null) return Enumerable.Empty<ElementId>();
            ItGeMatrix3d transformWallToWCS = wall.ecs(false);

            GetYCoordinates(wallExtents, out double minYPos, out double maxYPos, out double midYPos);
            var createIrons = new ItCreateIron(open, ReinforcementType.DoorReinf);
            var reinfData = new OpeningReinforcementData
            {
                Assembly = assembly,
                WallContour = wallContour,
                TransformWallToWCS = transformWallToWCS,
                CreateIrons = createIrons,
                BarType = type
            };

            ItGeMatrix3d transformWCSToWall = transformWallToWCS.inverse();
            GetPartAndExtents(reinfHost, transformWCSToWall, ShellType.InnerShell, out var firstPart, out var firstPartExtents);
            GetPartAndExtents(reinfHost, transformWCSToWall, ShellType.OuterShell, out var secondPart, out var secondPartExtents);

            // The parts for both faces are resolved for every layer count; the mid-thickness part
            // is resolved only for a single layer.
            Part innerLayerIronsPart = GetPartForCoordinate(minYPos, firstPart, firstPartExtents, secondPart, secondPartExtents);
            Part midLayerPart = null;
            if (numberLayers == 1)
                midLayerPart = GetPartForCoordinate(midYPos, firstPart, firstPartExtents, secondPart, secondPartExtents);
            Part outerLayerIronsPart = GetPartForCoordinate(maxYPos, firstPart, firstPartExtents, secondPart, secondPartExtents);

            var vecX = new ItGeVector3d(1, 0, 0);
            var vecZ = new ItGeVector3d(0, 0, 1);
            double dLeft = openExtents.minPoint.x;
            double dRight = openExtents.maxPoint.x;

            var lIrons = new List<ElementId>();
            for (int i = 0; i < numberIrons; i++)
            {
                // Example: bottom z 0, cover 0.03 and a 0.012 bar give heights 0.06, 0.096 and
                // 0.132 for three irons, i.e. spaced three bar diameters apart.
                var dHeight = openExtents.minPoint.z + 2 * dCover + 3 * i * type.BarModelDiameter;
                if (numberLayers == 1)
                {
                    var pntStart = new ItGePoint3d(new ItGePoint3d(dLeft, midYPos, dHeight) - excess * vecX);
                    var pntEnd = new ItGePoint3d(new ItGePoint3d(dRight, midYPos, dHeight) + excess * vecX);
                    var rebar2 = CreateSingleIron(midLayerPart, reinfData, pntStart, pntEnd, vecZ);
                    if (rebar2.isNotNull()) lIrons.Add(rebar2.Id);
                }
                else if (numberLayers == 2)
                {
                    var pntStart = new ItGePoint3d(new ItGePoint3d(dLeft, minYPos, dHeight) - excess * vecX);
                    var pntEnd = new ItGePoint3d(new ItGePoint3d(dRight, minYPos, dHeight) + excess * vecX);
                    var rebar2 = CreateSingleIron(innerLayerIronsPart, reinfData, pntStart, pntEnd, vecZ);
                    if (rebar2.isNotNull()) lIrons.Add(rebar2.Id);

                    pntStart = new ItGePoint3d(new ItGePoint3d(dLeft, maxYPos, dHeight) - excess * vecX);
                    pntEnd = new ItGePoint3d(new ItGePoint3d(dRight, maxYPos, dHeight) + excess * vecX);
                    rebar2 = CreateSingleIron(outerLayerIronsPart, reinfData, pntStart, pntEnd, vecZ);
                    if (rebar2.isNotNull()) lIrons.Add(rebar2.Id);
                }
            }
            return lIrons;
        }

        /// <summary>
        /// Leaves both points unchanged when there is no contour, no intersection, or anything
        /// other than exactly one line segment.
        /// </summary>
        void ClipLineAtContour(ItGePolyline2d wallContour, ref ItGePoint3d pntStart, ref ItGePoint3d pntEnd)
        {
            if (wallContour == null) return;
            var lineRebar = new ItGeLineSeg3d(pntStart, pntEnd);
            List<ItGeCurve3d> listIntercept = null;
            if (wallContour.getInterSegments(lineRebar, out listIntercept, true))
            {
                if (listIntercept != null && listIntercept.Count == 1)
                {
                    var lineClipped = listIntercept[0] as ItGeLineSeg3d;
                    if (lineClipped != null)
                    {
                        pntStart = lineClipped.startPoint;
                        // y is copied back from the unclipped line so the bar stays at its layer
                        // depth; only x and z are taken from the clipped result.
                        pntStart.y = lineRebar.startPoint.y;
                        pntEnd = lineClipped.endPoint;
                        pntEnd.y = lineRebar.endPoint.y;
                    }
                }
            }
        }

        #region Serialization

        /// <summary>
        /// Not serialized, so it is null after deserialization until a caller sets it.
        /// </summary>
        [IgnoreDataMember]
        public Document doc { get; set; }
        public ExtensionDataObject ExtensionData { get; set; }
        /// <summary>
        /// DataContractSerializer does not run constructors, so this sets defaults for any member
        /// missing from the stream.
        /// </summary>
        [OnDeserializing()]
        void onDeserializing(StreamingContext context)
        {
            init();
        }
        /// <summary>
        /// Reset state shared by the constructors, copyFrom(null) and deserialization; with zero
        /// layers no create method produces bars.
        /// </summary>
        void init()
        {
            ironType = string.Empty;
            numberLayers = 0;
            numberIrons = 0;
            distanceToOpening = 0;
            excess = 0;
            typeEdgeIron = TypeEdgeIron.ParallelEdgeIron;
            doc = null;
        }

        #endregion

        /// <summary>
        /// Per-call values shared by the helper methods; each create method fills only what its
        /// helpers read.
        /// </summary>
        private class OpeningReinforcementData
        {
            public AssemblyInstance Assembly { get; set; }
            public ItGePolyline2d WallContour { get; set; }
            public ItGeBoundBlock3d OpeningExtents { get; set; } = null;
            public ItGeMatrix3d TransformWallToWCS { get; set; }

            public ItCreateIron CreateIrons { get; set; }

            public double DistanceToOpening { get; set; }
            public double Excess { get; set; }
            /// <summary>
            /// Set only by CreateParallelRebars and read only for the lower end of the vertical
            /// bars.
            /// </summary>
            public double ExcessBottom { get; set; }
            public RebarBarType BarType { get; set; }
            public ReinforcementType ReinforcementType { get; set; }
        }
    }
}
