using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastWall
{
    /// <summary>
    /// A joint line in plan between a part and its neighbour part, with the 3D edges on both sides
    /// and the ids of the elements created for it.
    /// </summary>
    public class ItConnectionEdge : ItGeLineSeg2d
    {
        public enum ConnPartCompare
        {
            NoCommonParts,
            OneCommonPart,
            IdenticalParts
        };

        public string? m_uniqueIdConnection;
        public string? m_uniqueIdMountingPart;
        public string? m_uniqueIdConnectionNeighbor;
        public string? m_uniqueIdMountingPartNeighbor;

        /// <summary>
        /// das zu verbindende Part
        /// </summary>
        public RevitElement<Part>? part { get; set; }

        /// <summary>
        /// Startpunkt der Kante auf dem Part
        /// höhe ist 0.0
        /// </summary>
        public double heightStart { get; set; }

        /// <summary>
        /// Endpunkt der Kante auf dem Part
        /// höhe ist 0.0
        /// </summary>
        public double heightEnd { get; set; }

        /// <summary>
        /// Face auf welcher ein (oder mehrere) Mountingpart(s) stehen kann/können
        /// </summary>
        public ItFace? face { get; set; }

        /// <summary>
        /// das Solid zum Part
        /// </summary>
        public ItSolid? solid { get; set; }

        /// <summary>
        /// Kante des Parts 
        /// wodurch die Verbindung ausgeht
        /// -------> this
        /// </summary>
        public ItGeLineSeg3d? edge { get; set; }

        /// <value>
        /// gibt die Eigenschaft des Private-Data IDAT-Identifier des Connection-Parts (m_uniqueIdConnection) an. Nützlich um Connection-Parts zu löschen falls der CHpv nicht vorhanden ist.
        /// Gibt string.empty zurück falls m_uniqueIdConnection null ist
        /// </value>
        public string uniqueIdConnection
        {
            // Null reads as empty, so callers can test with string.IsNullOrEmpty and never see
            // null.
            get => this.m_uniqueIdConnection ?? string.Empty;
            set => this.m_uniqueIdConnection = value;
        }


        /// <value>
        /// gibt die Eigenschaft des Private-Data IDAT-Identifier des MountingParts (m_uniqueIdMountingPart) an. Nützlich um Connection-Parts zu löschen falls der CHpv nicht vorhanden ist.
        /// Gibt string.empty zurück falls m_uniqueIdMountingPart null ist
        /// </value>
        public string uniqueIdMountingPart
        {
            get => this.m_uniqueIdMountingPart ?? string.Empty;
            set => this.m_uniqueIdMountingPart = value;
        }


        /// <summary>
        /// das benachbarte Part
        /// keine gemeinsames Shared-Face
        /// <--------------------------- this
        /// </summary>
        public RevitElement<Part>? neighborPart { get; set; }


        /// <summary>
        /// Startpunkt der Kante auf dem Part
        /// Höhe ist  0.0
        /// </summary>
        public double heightStartNeighbor { get; set; }

        /// <summary>
        /// Endpunkt der Kante auf dem Part
        /// Höhe ist 0.0
        /// </summary>
        public double heigthEndNeighbor { get; set; }

        /// <summary>
        /// Face auf welcher ein (oder mehrere) Mountingpart(s) stehen kann/können
        /// </summary>
        public ItFace? faceNeighbor { get; set; }

        /// <summary>
        /// das Solid zum Part
        /// </summary>
        public ItSolid? solidNeighbor { get; set; }

        /// <summary>
        /// Kante des Neighbor-Parts 
        /// wodurch die Verbindung durchgeht
        /// this --------->
        /// </summary>
        public ItGeLineSeg3d? edgeNeighbor { get; set; }

        /// <value>
        /// gibt die Eigenschaft des Private-Data IDAT-Identifier des neighbor Connection-Parts (uniqueIdConnectionNeighbor) an. Nützlich um Connection-Parts zu löschen falls der CHpv nicht vorhanden ist.
        /// Gibt string.empty zurück falls uniqueIdConnectionNeighbor null ist
        /// </value>
        public string uniqueIdConnectionNeighbor
        {
            get => this.m_uniqueIdConnectionNeighbor ?? string.Empty;
            set => this.m_uniqueIdConnectionNeighbor = value;
        }

        /// <value>
        /// gibt die Eigenschaft des Private-Data IDAT-Identifier des neighbor MountingParts (uniqueIdMountingPartNeighbor) an. Nützlich um Connection-Parts zu löschen falls der CHpv nicht vorhanden ist.
        /// Gibt string.empty zurück falls uniqueIdMountingPartNeighbor null ist
        /// </value>
        public string uniqueIdMountingPartNeighbor
        {
            get => this.m_uniqueIdMountingPartNeighbor ?? string.Empty;
            set => this.m_uniqueIdMountingPartNeighbor = value;
        }

        /// <summary>
        /// der Verbindungstype
        /// </summary>
        public ConnectionType connectionType { get; set; }

        /// <summary>
        /// Set to false by both constructors; nothing in this class ever sets it to true.
        /// </summary>
        public bool connectionCreated { get; set; }

        /// <summary>
        /// All heights start at 0.0 and the type starts as Unset, so an edge built here counts as a
        /// plain part-to-part joint.
        /// </summary>
        public ItConnectionEdge() : base()
        {
            part = null;
            heightStart = 0.0;
            heightEnd = 0.0;
            face = null;
            edge = null;
            neighborPart = null;
            heightStartNeighbor = 0.0;
            heigthEndNeighbor = 0.0;
            faceNeighbor = null;
            edgeNeighbor = null;
            connectionType = ConnectionType.Unset;
            connectionCreated = false;
        }

        /// <summary>
        /// Liegen denn Startpunkt und Endpunkt der Verbindung parallel zur Shifting-Vektor des Parts ?
        /// selbes Part: Part1 = Part2
        /// </summary>
        public bool lateral
        {
            get
            {
                // Only x and y are compared, so a sloping edge still counts as lateral when its
                // plan projection is parallel to the shifting direction. Throws if edge or part is
                // null.
                ItGeVector2d edgeDirection = new ItGeVector2d(this.edge!.direction().x, this.edge.direction().y);
                ItGeVector2d partShiftingDirection = new ItGeVector2d(this.part!.shiftingDirection().x, this.part.shiftingDirection().y);
                return edgeDirection.isParallelTo(partShiftingDirection);
            }
        }

        /// <summary>
        /// Liegen denn Startpunkt und Endpunkt der Verbindung parallel zur Shifting-Vektor des NeighborParts ?
        /// selbes Part: Part1 = Part2
        /// </summary>
        public bool lateralNeighbor
        {
            get
            {
                // Connection to a connection Element
                if (this.connectionType != ConnectionType.Unset || this.edgeNeighbor == null || this.neighborPart == null)
                {
                    return false;
                }

                ItGeVector2d neighborEdgeDirection = new ItGeVector2d(this.edgeNeighbor!.direction().x, this.edgeNeighbor.direction().y);
                ItGeVector2d neighborShiftingDirection = new ItGeVector2d(this.neighborPart!.shiftingDirection().x, this.neighborPart.shiftingDirection().y);
                return neighborEdgeDirection.isParallelTo(neighborShiftingDirection);
            }
        }

        /// <summary>
        /// Only x and y of line are kept, so the joint is flat; connectionType keeps its default
        /// from the field initialisation here.
        /// </summary>
        public ItConnectionEdge(ItGeLineSeg3d line, Part elem, Part elemNeighbor) : base()
        {
            this.startPoint = new ItGePoint2d(line.startPoint.x, line.startPoint.y, null);
            this.endPoint = new ItGePoint2d(line.endPoint.x, line.endPoint.y, null);
            this.part = elem;
            this.heightStart = 0.0;
            this.heightEnd = 0.0;
            this.face = null;
            this.edge = null;

            this.neighborPart = elemNeighbor;
            this.heightStartNeighbor = 0.0;
            this.heigthEndNeighbor = 0.0;
            this.faceNeighbor = null;
            this.edgeNeighbor = null;


            this.connectionCreated = false;
        }

        /// <summary>
        /// vergleicht die Parts zweier Verbindungen ob Sie gemeinsame Bauteile haben
        /// </summary>
        /// <param name="edge1"></param>
        /// <param name="edge2"></param>
        /// <returns></returns>
        public static ConnPartCompare compareConnectionParts(ItConnectionEdge edge1, ItConnectionEdge edge2)
        {
            ElementId part1Edge1 = edge1.part.isNull() ? ElementId.InvalidElementId : edge1.part!.Id;
            ElementId part2Edge1 = edge1.neighborPart.isNull() ? ElementId.InvalidElementId : edge1.neighborPart!.Id;

            ElementId part1Edge2 = edge2.part.isNull() ? ElementId.InvalidElementId : edge2.part!.Id;
            ElementId part2Edge2 = edge2.neighborPart.isNull() ? ElementId.InvalidElementId : edge2.neighborPart!.Id;

            if ((part1Edge1 == part1Edge2 && part2Edge1 == part2Edge2) || (part1Edge1 == part2Edge2 && part2Edge1 == part1Edge2))
            {
                return ConnPartCompare.IdenticalParts;
            }
            else if ((part1Edge1 != ElementId.InvalidElementId && (part1Edge1 == part1Edge2 || part1Edge1 == part2Edge2)) || (part2Edge1 != ElementId.InvalidElementId && (part2Edge1 == part1Edge2 || part2Edge1 == part2Edge2)))
            {
                return ConnPartCompare.OneCommonPart;
            }

            return ConnPartCompare.NoCommonParts;
        }

        /// <summary>
        /// Missing or invalid parts are left out, so the result may hold zero, one or two ids.
        /// </summary>
        internal IEnumerable<ElementId> GetPartIds()
        {
            var ids = new List<ElementId>();

            if (this.part != null && this.part.IsValid())
                ids.Add(this.part.Id);

            if (this.neighborPart != null && this.neighborPart.IsValid())
                ids.Add(this.neighborPart.Id);

            return ids;
        }

        /// <summary>
        /// The other segment lies on this one, both its end points within this segment.
        /// </summary>
        public bool contains(ItGeLineSeg2d other)
        {
            return isOn(other.startPoint) && isOn(other.endPoint);
        }
    }
}
