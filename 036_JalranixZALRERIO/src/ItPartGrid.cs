using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO;

namespace Jalranix.ZALRERIO
{
    /// <summary>
    /// Informationsklasse zu Part-Positionen für Raster
    /// Klasse enthält keine Steuerelemente, Elementmanipulationen sind möglich
    /// </summary>
    public class ItPartGrid
    {
        /// <summary>
        /// Rasterbreite in mm
        /// </summary>
        public double breite
        { get { return endsAt - startsAt; } }
        /// <summary>
        /// Startpunkt des Rasterteils in mm
        /// </summary>
        public double startsAt { get; set; }
        /// <summary>
        /// Endpunkt des Rasterteils in mm
        /// </summary>
        public double endsAt { get; set; }
        /// <summary>
        /// Id des Revit-Part-Elements. Kann InvalidElementId sein.
        /// </summary>
        public ElementId idPart { get; set; }

        public ItPartGrid()
        {
            startsAt = 0;
            endsAt = 0;
            idPart = ElementId.InvalidElementId;
        }
    }

    /// <summary>
    /// Definiert in Raster (in X-Richtung) angeordnete Part Elemente
    /// </summary>
    public static class ItListGridExtensions
    {
        /// <summary>
        /// Swaps the part ids of two grid entries and resizes every entry between them, so each
        /// part keeps its own width. The entries outside the range do not move. For example widths
        /// 100, 50, 200 over 0–350: swapping the first and the last gives a diff of 100, so the
        /// boundaries become 0–200, 200–250, 250–350.
        /// </summary>
        public static bool swapParts(this List<ItPartGrid> listGrid, ElementId idPart1, ElementId idPart2)
        {
            int ipos1 = -1;
            int ipos2 = -1;

            for (int i = 0; i < listGrid.Count; i++)
            {
                if (listGrid[i].idPart == idPart1) ipos1 = i;
                if (listGrid[i].idPart == idPart2) ipos2 = i;
            }
            // Nothing is done when either id is missing or both ids point to the same entry.
            if (ipos1 < 0 || ipos2 < 0 || ipos1 == ipos2) return false;
            if (ipos1 > ipos2)
            {
                int i = ipos1;
                ipos1 = ipos2;
                ipos2 = i;
            }
            // Ids are swapped before the widths are read, because the widths come from the start
            // and end values, which have not changed yet.
            ElementId idTmp = listGrid[ipos1].idPart;
            listGrid[ipos1].idPart = listGrid[ipos2].idPart;
            listGrid[ipos2].idPart = idTmp;

            double diff = listGrid[ipos2].breite - listGrid[ipos1].breite;
            for (int i = ipos1; i <= ipos2; i++)
            {
                if (i > ipos1)
                    listGrid[i].startsAt += diff;
                if (i < ipos2)
                    listGrid[i].endsAt += diff;
            }
            return true;
        }
        /// <summary>
        /// Erzeugt die Raster infos für alle Kinder des übergebenen Parent part
        /// die im Revit Associated Families definiert sind
        /// </summary>
        /// <param name="listRaster">An diese liste wird das Ergebnis angehängt</param>
        /// <param name="parentPart">Part, dessen "associated kinder unteristen" Teilstücke zu einem Raster zusammen gefasst werden</param>
        public static bool addParts(this List<ItPartGrid> listRaster, RevitElement<Part> parentPart)
        {
            if (parentPart == null) return false;
            // Only parts with a positive volume and an ItBase attribute are added. The result is
            // false only when the parent is null or has no associated parts, even if none of them
            // pass the checks.
            ICollection<ElementId> listParts = PartUtils.GetAssociatedParts(parentPart.Document, parentPart.Id, true, true);
            if (listParts.Count <= 0) return false;

            // Each child's extents are brought into the parent's coordinate system, so the x
            // values measure along the parent's local x axis.
            ItGeMatrix3d matWcsToParent = parentPart.ecsInverse(false);
            foreach (ElementId idPart in listParts)
            {
                RevitElement<Part> part = (RevitElement<Part>)(parentPart.Document.GetElement(idPart) as Part);
                if (part == null) continue;
                if (ItBaseExtensions.Le(part.volume(), 0, -1)) continue;
                ItBase attrib = part.load<ItBase>(ItBase.guid, false);
                if (attrib == null) continue;

                addPart(listRaster, part, matWcsToParent);
            }
            return true;
        }
        /// <summary>
        /// Erzeugt die Raster infos für alle Kinder des übergebenen Parent part
        /// die im Revit Associated Families definiert sind
        /// </summary>
        /// <param name="listRaster">An diese liste wird das Ergebnis angehängt</param>
        /// <param name="part">Part das als Raster eisngehängt werden soll</param>
        /// <param name="matWcsToParent">Transformation zur Part-Ecs in die Absolut Ecs des Parent-Parts</param>
        public static void addPart(this List<ItPartGrid> listRaster, RevitElement<Part> part, ItGeMatrix3d matWcsToParent)
        {
            ItGeBoundBlock3d extents = part.getLocalExtents(false);
            ItGeMatrix3d matOwnEcs = part.ecs(false);

            extents.transformBy(matWcsToParent * matOwnEcs);

            ItPartGrid infoGrid = new();
            infoGrid.startsAt = extents.minPoint.x;
            infoGrid.endsAt = extents.maxPoint.x;
            infoGrid.idPart = part.Id;

            // Inserts before the first entry that starts at or after this part's end, within the
            // tolerance. A list filled only through this method is therefore in ascending x order
            // for parts that do not overlap. A part overlapping the existing entries goes after
            // the entries it overlaps, or at the end.
            int ipos = -1;
            for (int i = 0; i < listRaster.Count; i++)
            {
                if (ItBaseExtensions.Le(infoGrid.endsAt, listRaster[i].startsAt, -1))
                {
                    ipos = i;
                    break;
                }
            }
            if (ipos >= 0)
                listRaster.Insert(ipos, infoGrid);
            else
                listRaster.Add(infoGrid);

        }

    }
}
