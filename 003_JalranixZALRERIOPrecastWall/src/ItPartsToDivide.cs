/*
 * Collects Revit parts that make up one wall piece and computes their combined extents and a
 * weight over a range. The constructor picks one of three builders from the PartCreationType, and
 * addAssociatedPart hands each input element to that builder to fill associatedParts. Two builders
 * expect a Part, while the command builder expects a Wall and adds its load-bearing part before
 * the others. Both extents and weight express the parts in the coordinate system of a reference
 * part chosen from associatedParts. dividedParts only stores child instances passed to
 * addDividedPart.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.PrecastWall
{
    public class ItPartsToDivide
    {
        public List<RevitElement<Part>> associatedParts { get; private set; }
        public List<ItPartsToDivide> dividedParts { get; private set; }
        /// <summary>
        /// Strategy chosen once in the constructor; it decides what input addAssociatedPart accepts
        /// and which parts it adds.
        /// </summary>
        IPartsBuilder partsBuilder;

        public ItPartsToDivide(PartCreationType type)
        {
            associatedParts = new List<RevitElement<Part>>();
            dividedParts = new List<ItPartsToDivide>();
            // Any type value other than the three listed cases leaves partsBuilder null.
            switch (type)
            {
                case PartCreationType.ML_Manually:
                    partsBuilder = new MLPartsDividedManuallyBuilder();
                    break;
                case PartCreationType.ML_Command:
                    partsBuilder = new MLPartsDividedInCommandBuilder();
                    break;
                case PartCreationType.OneLayer:
                    partsBuilder = new OneLayerPartsBuilder();
                    break;
            }
        }

        public void addAssociatedPart(Element elem)
        {
            partsBuilder.addAssociatedPart(
                new RevitElement<Element>(elem),
                associatedParts);
        }

        public void addDividedPart(ItPartsToDivide dividedPart)
        {
            dividedParts.Add(dividedPart);
        }

        /**
        * Coordinates in wall coordinate system
        * 
        */
        public ItGeBoundBlock3d extents
        {
            get
            {
                // The inverse ECS of the first non-null outer-shell part defines the wall frame.
                // If no such part exists, the property returns null.
                ItGeMatrix3d shellCs = null;
                foreach (RevitElement<Part> elem in associatedParts)
                {
                    if (!elem.isNotNull() || elem.shellType() != ShellType.Shell_Outer) continue;
                    shellCs = elem.ecsInverse();
                    break;
                }
                if (shellCs == null) return null;
                ItGeBoundBlock3d res = null;
                foreach (RevitElement<Part> elem in associatedParts)
                {
                    if (elem == null) continue;
                    ItGeBoundBlock3d partExtents = elem.getLocalExtents();

                    ItGeMatrix3d partCs = elem.ecs();
                    // shellCs * partCs maps points from part-local coordinates into the shell's
                    // local frame, so every box ends up in the same frame.
                    partExtents.transformBy(shellCs * partCs);
                    // The first transformed box seeds the result, and each later box grows it
                    // through its min and max corners.
                    if (res == null)
                    {
                        res = partExtents;
                        continue;
                    }
                    res.extend(partExtents.minPoint);
                    res.extend(partExtents.maxPoint);
                }
                return res;
            }
        }

        public double weight(Part partToDivide, double dStart, double dEnd)
        {
            double weight = 0;
            ItGeMatrix3d csInverse = null;
            // The part whose Id matches partToDivide supplies the inverse frame. If no part
            // matches, the method skips the sum and returns 0.
            foreach (RevitElement<Part> part in associatedParts)
            {
                if (part.Id != partToDivide.Id) continue;
                csInverse = part.ecsInverse();
                break;
            }
            if (csInverse != null)
                foreach (RevitElement<Part> part in associatedParts)
                {
                    // Sums every associated part's portion between dStart and dEnd, with each
                    // portion measured in the frame of partToDivide.
                    weight += part.calculateWeightPortion(dStart, dEnd, csInverse);
                }
            return weight;
        }
    }

    class MLPartsDividedManuallyBuilder : IPartsBuilder
    {
        /// <summary>
        /// The input must be a Part, otherwise ArgumentException is thrown. The method adds the
        /// part, then adds its neighbor layer parts.
        /// </summary>
        public void addAssociatedPart(RevitElement<Element> inputElement, List<RevitElement<Part>> associatedParts)
        {
            RevitElement<Part> part = inputElement.Element as Part;
            if (part == null) throw new System.ArgumentException("Argument is not a part");
            Element mainElem = part.getMainElement();
            Wall wall = mainElem as Wall;
            associatedParts.Add(part);
            System.Collections.Generic.ICollection<ElementId> neighborParts = part.NeighborLayerParts();

            foreach (ElementId pId in neighborParts)
            {
                RevitElement<Part> p = wall.Document.GetElement(pId) as Part;
                // Excluded parts are skipped, and so is the input part itself, which keeps it from
                // being added twice.
                if (p.Element.Excluded || p.Id == part.Id) continue;
                associatedParts.Add(p);
            }
        }
    }

    class MLPartsDividedInCommandBuilder : IPartsBuilder
    {
        public void addAssociatedPart(RevitElement<Element> inputElement, List<RevitElement<Part>> associatedParts)
        {
            RevitElement<Wall> wall = inputElement.Element as Wall;
            if (wall == null) throw new System.ArgumentException("Argument is not a wall");
            // Collects the wall's associated parts, including parts that have associated parts,
            // but not all child parts.
            System.Collections.Generic.ICollection<ElementId> partsId = PartUtils.GetAssociatedParts(wall.Document, wall.Id, true, false);

            // The query is lazy: the volume > 0 filter only runs when the loop below enumerates
            // it.
            System.Collections.Generic.IEnumerable<RevitElement<Part>> parts = from id in partsId
                                                                               select new RevitElement<Part>(wall.Document.GetElement(id) as Part) into p
                                                                               where p.volume().Gt(0)
                                                                               select p;

            Part loadBearing = wall.Element.loadBearingPart();
            // A wall without a load-bearing part adds nothing.
            if (loadBearing == null) return;
            associatedParts.Add(loadBearing);
            foreach (Part p in parts)
            {
                // The load-bearing part is skipped here because it was already added first.
                if (p.isInvalid() || p.Id == loadBearing.Id) continue;
                associatedParts.Add(p);
            }
        }

    }

    class OneLayerPartsBuilder : IPartsBuilder
    {
        public void addAssociatedPart(RevitElement<Element> inputElement, List<RevitElement<Part>> associatedParts)
        {
            // A null input is ignored without error, while a non-Part input throws.
            if (inputElement.isNull()) return;
            RevitElement<Part> part = inputElement.Element as Part;
            if (part == null) throw new System.ArgumentException("Argument is not a part");
            associatedParts.Add(part);
        }

    }
}
