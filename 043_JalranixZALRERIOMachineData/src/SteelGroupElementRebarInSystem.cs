using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Reinforcement;
using Element = Autodesk.Revit.DB.Element;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// Describes the single steel reinforcement element that is placed in the palette.
    /// </summary>
    public abstract class SteelGroupElementRebarInSystem : SteelGroupElementRebarBase
    {
        #region revit elements and properties

        /// <summary>
        /// Revit rebarInSystem.
        /// </summary>
        protected RevitElement<RebarInSystem> RebarInSystem { get; set; }

        /// <summary>
        /// Revit rebarInSystem as element.
        /// </summary>
        protected override RevitElement<Element> RebarElement => RebarInSystem.To<Element>();

        #endregion revit elements and properties

        #region constructors

        internal SteelGroupElementRebarInSystem(CamGeomData camGeomData, ItGeMatrix3d matWcsToPalette) :
            base(camGeomData, matWcsToPalette)
        {
        }

        protected SteelGroupElementRebarInSystem()
        {
        }

        #endregion constructors

        /// <summary>
        /// The reinforcement consists of straight bars. We can either add them as either rodstock or as one single rebar.
        /// </summary>
        internal override void WriteToUnitechnik(ICollection<ExportReinfData>? exportedElements)
        {
            // The assert only stops debug runs. In release the code falls back to a local list so
            // the Add at the end cannot throw, but that record then stays local.
            ItDebug.assert(exportedElements is not null, "exportedElements can not be null");
            if (exportedElements == null) exportedElements = new List<ExportReinfData>();
            // On the main axis all sets go out in one call. Otherwise each set is added on its own
            // as rodstock.
            if (IsMainAxis())
            {
                UnitechnikAddStraightBars(IronSetsSchematic, RebarElementId);
            }
            else
            {
                // If normal reinforcement (not shear):
                // Add all bars as rodstock. For 3D components this MUST be rodstock to avoid collisions 
                // between reinforcement of different components (shape intersections).
                foreach (List<ItGeCurve3d> listOfCurve3ds in IronSetsSchematic)
                {
                    // UnitechnikAddStraightBars takes a list of sets, so the single set is wrapped
                    // in a one-item list.
                    List<List<ItGeCurve3d>> singleListOfSteel = new() { listOfCurve3ds };
                    UnitechnikAddStraightBars(singleListOfSteel, RebarElementId);
                }
            }
            // Both branches report the element as rodstock.
            exportedElements.Add(new ExportReinfData
            {
                Id = RebarInSystem!.Id,
                ExportedAs = ExportReinfData.ExportType.AsRodstock
            });
        }

        /// <summary>
        /// Returns the normal of the (straight) steel.
        /// </summary>
        /// <returns>Normal.</returns>
        protected override ItGeVector3d GetRebarElementNormal()
        {
            ItGeVector3d normal = RebarInSystem!.Element.Normal.asVector();
            // Moves the normal from world coordinates into the palette system, the same frame the
            // exported bars use.
            normal.transformBy(MatWcsToPalette);
            return normal;
        }

        /// <summary>
        /// Sets the type of reinforcement for the set in the z dir. This is for floors doors.
        /// </summary>
        protected override void SetReinforcementTypeForFloor(int layerIndexInZDir)
        {
            // Layers are counted from the bottom. Index 0 and 1 get the first and second layer
            // types, and any higher index gets Other.
            if (Data.LayerPosition == PosReinfLayer.rlpBottomAndTop)
            {
                if (layerIndexInZDir == 0)
                    CNCReinfType = CNCReinforcementType.FirstRebarLayer;
                else if (layerIndexInZDir == 1)
                    CNCReinfType = CNCReinforcementType.SecondRebarLayer;
                else
                    CNCReinfType = CNCReinforcementType.Other;
            }
            else if (Data.LayerPosition == PosReinfLayer.rlpTopAndBottom)
            {
                // This is the same mapping as the bottom-and-top case, but it uses the Upper
                // types.
                if (layerIndexInZDir == 0)
                    CNCReinfType = CNCReinforcementType.UpperFirstRebarLayer;
                else if (layerIndexInZDir == 1)
                    CNCReinfType = CNCReinforcementType.UpperSecondRebarLayer;
                else
                    CNCReinfType = CNCReinforcementType.UpperOther;
            }
            else
            {
                // For any other layer position, the type comes from the bar's Z position.
                SetReinforcementTypeFromZ();
            }
        }

        /// <summary>
        /// Sets the type of reinforcement for the set in the z dir. This is for wall doors.
        /// </summary>
        protected override void SetReinforcementTypeForWall(int layerIndexInZDir)
        {
            // Walls decide lower or upper through the wall checks, not through the layer position
            // setting.
            if (IsLowerReinfInWall())
            {
                if (layerIndexInZDir == 0)
                    CNCReinfType = CNCReinforcementType.FirstRebarLayer;
                else if (layerIndexInZDir == 1)
                    CNCReinfType = CNCReinforcementType.SecondRebarLayer;
                else
                    CNCReinfType = CNCReinforcementType.Other;
            }
            else if (IsUpperReinfInWall())
            {
                if (layerIndexInZDir == 0)
                    CNCReinfType = CNCReinforcementType.UpperFirstRebarLayer;
                else if (layerIndexInZDir == 1)
                    CNCReinfType = CNCReinforcementType.UpperSecondRebarLayer;
                else
                    CNCReinfType = CNCReinforcementType.UpperOther;
            }
            else if (Data.LayerPosition == PosReinfLayer.rlpCenter)
            {
                // A center position has no fixed type. Debug builds flag it, then it falls back to
                // the Z position like the other cases.
                ItDebug.assert(false,
                    "Reinforcement in center position. Fabrikam must make a decision how this should be handled. For now, geometrically added to lower or upper reinforcement.");
                SetReinforcementTypeFromZ();
            }
            else
            {
                SetReinforcementTypeFromZ();
            }
        }

        /// <summary>
        /// For CNC reinf: Get the number of rebar bars and the spacing of the rebar bars as seen by unitechnik (corrected regarding the outer shell).
        /// </summary>
        internal override void GetSpacingAndCountForUnitechnik(short angle, out int ironCount, out double ironSpacing)
        {
            // For custom rebars, the bar spacing might be variable. We want to take into account the actual spacing
            ironCount = RebarInSystem!.Element.Quantity;
            // The spacing is measured from the real bar positions, so variable spacing is
            // reflected in the export.
            ironSpacing = GetActualSpacingForUnitechnik(RebarInSystem, angle);
        }

        /// <summary>
        /// For CNC reinf: Get the actual spacing in mm 
        /// </summary>
        /// <param name="rebar">Rebar.</param>
        /// <returns>Spacing.</returns>
        protected double GetActualSpacingForUnitechnik(RevitElement<RebarInSystem> rebar, short angle)
        {
            ItDebug.assert(rebar is not null, "rebar can not be null");
            if (rebar == null) return double.NaN;

            // Get the first spacing (we assume that the spacing between the first and second bars are the same
            // as between the others
            int numberOfBarPositions = rebar.Element.NumberOfBarPositions;
            // With fewer than two positions there is no spacing, so 0 is returned.
            if (numberOfBarPositions < 2) return 0;

            // ensures that the first or third bar exists
            bool doesBarExistAtPosition1 = rebar.Element.DoesBarExistAtPosition(0); // The index is starting to zero
            // If the first bar is hidden, the spacing is taken between positions 1 and 2. For
            // example, with 5 positions and index 0 hidden, indices 1 and 2 are used.
            if (!doesBarExistAtPosition1)
            {
                // That fallback needs a third position and needs a bar at index 2. Otherwise the
                // result is 0.
                if (numberOfBarPositions < 3) return 0;
                bool doesBarExistAtPosition3 = rebar.Element.DoesBarExistAtPosition(2);
                if (!doesBarExistAtPosition3) return 0;
            }

            // get the transforms of bar 1 and 2
            Transform firstBarTransform = rebar.Element.GetBarPositionTransform(!doesBarExistAtPosition1 ? 1 : 0);
            Transform secondBarTransform = rebar.Element.GetBarPositionTransform(doesBarExistAtPosition1 ? 1 : 2);

            return GetActualSpacingForUnitechnik(firstBarTransform, secondBarTransform, angle);
        }

        /// <summary>
        /// Get the steel volume in a concrete part.
        /// Returns the volume of the rebar if it is hosted by the given part, otherwise 0.
        /// </summary>
        public override double GetSteelVolumeInPart(RevitElement<Part> part, ItSolid partSolid)
        {
            ItDebug.assert(part is not null, "part can not be null");
            ItDebug.assert(partSolid is not null, "partSolid can not be null");
            // Returns NaN rather than 0, so a missing argument is not mistaken for a part without
            // steel.
            if (part == null || partSolid == null) return double.NaN;

            Part? hostPart = RebarInSystem!.Element.getHostingPart();
            // The whole rebar volume counts only toward its hosting part. Every other part gets 0,
            // and so does every part when there is no host.
            return part.Id == hostPart?.Id ? RebarInSystem!.Element.Volume : 0;
        }

        /// <summary>
        /// Copies the base state, then assigns the same RebarInSystem to the clone.
        /// </summary>
        protected SteelGroupElement DeepClone(SteelGroupElementRebarInSystem element)
        {
            DeepCloneRebarBase(element);
            element.RebarInSystem = RebarInSystem;
            return element;
        }

        /// <summary>
        /// Groups RebarInSystem elements for CNC export.
        /// SteelGroupElementRebarInSystem are not supposed to be grouped, thus implementing this
        /// function in empty state.
        /// SetGroup only contains one single element for this kind of steel group element.
        /// </summary>
        public override void GroupElements(List<SteelGroupElement> steelGroupElements)
        {
            // marks steelGroupElements as used to avoid an unused parameter warning
            ItBaseExtensions.unused(steelGroupElements);
            // The other elements are ignored, so each element becomes a group of its own.
            SetGroup();
        }
    }
}
