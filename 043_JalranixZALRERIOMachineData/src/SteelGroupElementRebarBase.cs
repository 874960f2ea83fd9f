using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Reinforcement;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// Bar sets (single rebars and rebars of an area or path system): their irons in palette
    /// coordinates and how they are written as rodstock.
    /// </summary>
    public abstract class SteelGroupElementRebarBase : SteelGroupElement
    {
        /// <summary>
        /// Both lists start empty, and the setters turn null into an empty list, so readers never
        /// see null.
        /// </summary>
        private List<List<ItGeCurve3d>> _ironSetsSchematic = new List<List<ItGeCurve3d>>();
        private List<List<ItGeCurve3d>> _ironSetsRealistic = new List<List<ItGeCurve3d>>();

        /// <summary>Irons as schematic lines; set in world coordinates, kept in palette coordinates.</summary>
        public List<List<ItGeCurve3d>> IronSetsSchematic
        {
            get => _ironSetsSchematic;
            // The given curves are transformed in place and the same list is stored. Assigning the
            // same curves twice moves them twice.
            protected internal set => _ironSetsSchematic = ToPalette(value);
        }

        /// <summary>Irons as built; set in world coordinates, kept in palette coordinates.</summary>
        public List<List<ItGeCurve3d>> IronSetsRealistic
        {
            get => _ironSetsRealistic;
            protected internal set => _ironSetsRealistic = ToPalette(value);
        }

        public RebarBarType RebarBarType { get; set; }

        protected abstract RevitElement<Element> RebarElement { get; }

        internal virtual ElementId RebarElementId => RebarElement?.Id;

        internal override ElementId ElementId => RebarElementId;

        /// <summary>
        /// For clones, which fill the fields directly.
        /// </summary>
        protected SteelGroupElementRebarBase()
        {
        }

        protected SteelGroupElementRebarBase(CamGeomData camGeomData, ItGeMatrix3d matWcsToPalette)
            : base(camGeomData, matWcsToPalette)
        {
        }

        private List<List<ItGeCurve3d>> ToPalette(List<List<ItGeCurve3d>> sets)
        {
            if (sets == null)
            {
                return new List<List<ItGeCurve3d>>();
            }
            // Without a matrix the curves are kept as given.
            if (MatWcsToPalette != null)
            {
                foreach (var curve in sets.SelectMany(set => set))
                {
                    curve.transformBy(MatWcsToPalette);
                }
            }
            return sets;
        }

        protected abstract ItGeVector3d GetRebarElementNormal();

        protected abstract void SetReinforcementTypeForFloor(int layerIndexInZDir);

        protected abstract void SetReinforcementTypeForWall(int layerIndexInZDir);

        /// <summary>Count and spacing (mm) of the bars as the machine sees them.</summary>
        internal abstract void GetSpacingAndCountForUnitechnik(short angle, out int ironCount, out double ironSpacing);

        /// <summary>Sets the layer type from the layer's index counted from the palette upwards.</summary>
        internal void SetReinforcementType(int layerIndexInZDir, bool isWall)
        {
            if (isWall)
            {
                SetReinforcementTypeForWall(layerIndexInZDir);
            }
            else
            {
                SetReinforcementTypeForFloor(layerIndexInZDir);
            }
        }

        protected void DeepCloneRebarBase(SteelGroupElementRebarBase element)
        {
            DeepCloneBase(element);
            // The clone shares these lists and their curves. TransformBy on either object moves
            // the irons of both.
            element._ironSetsSchematic = _ironSetsSchematic;
            element._ironSetsRealistic = _ironSetsRealistic;
            element.RebarBarType = RebarBarType;
        }

        private static ItGeVector3d Direction(ItGeCurve3d curve)
        {
            curve.hasStartPoint(out ItGePoint3d start);
            curve.hasEndPoint(out ItGePoint3d end);
            // A curve lacking a start or end point has no direction, and the callers then fall
            // back to defaults.
            if (start == null || end == null)
            {
                return null;
            }
            return new ItGeVector3d(end.x - start.x, end.y - start.y, end.z - start.z);
        }

        internal static double CurveLength(ItGeCurve3d curve)
        {
            // Sums the chords between sample points. This is exact for lines and, for curved
            // pieces, never longer than the true length.
            var points = curve?.getSamplePoints(16);
            if (points == null || points.Count < 2)
            {
                return 0.0;
            }
            double length = 0;
            for (var i = 1; i < points.Count; ++i)
            {
                length += points[i - 1].distanceTo(points[i]);
            }
            return length;
        }

        /// <summary>True when the bars run along the palette's X or Y axis.</summary>
        internal bool IsMainAxis()
        {
            // Only the first curve of the first set decides. Its Z part is not checked.
            var curve = IronSetsSchematic.FirstOrDefault()?.FirstOrDefault();
            var direction = curve == null ? null : Direction(curve);
            if (direction == null)
            {
                return false;
            }
            return ItBaseExtensions.Eq(direction.x, 0.0) || ItBaseExtensions.Eq(direction.y, 0.0);
        }

        /// <summary>
        /// Angle of the bar to the palette's X axis in whole degrees (0..359); the plane normal
        /// perpendicular to the bar and to the palette's Z axis is returned too.
        /// </summary>
        internal static short GetUnitechnikAngleOfFreeForm(ItGeCurve3d curve, out ItGeVector3d perpendicularSlabPlane)
        {
            var direction = curve == null ? null : Direction(curve);
            if (direction == null)
            {
                // Without a direction the angle is 0 and the plane normal is the Y axis.
                perpendicularSlabPlane = new ItGeVector3d(ItGeVector3d.kYAxis);
                return 0;
            }

            var angle = (int)Math.Round(Math.Atan2(direction.y, direction.x) * 180 / Math.PI);
            // Atan2 gives -180..180 degrees; this maps them to 0..359. For example, -90 gives 270
            // and -180 gives 180.
            angle = ((angle % 360) + 360) % 360;
            // The direction is rotated +90° in XY. For a vertical bar this is the zero vector and
            // is left unnormalized.
            perpendicularSlabPlane = new ItGeVector3d(-direction.y, direction.x, 0);
            if (perpendicularSlabPlane.length() > 0)
            {
                perpendicularSlabPlane = perpendicularSlabPlane * (1.0 / perpendicularSlabPlane.length());
            }
            return (short)angle;
        }

        internal static ItGePoint3d GetStartPoint(List<List<ItGeCurve3d>> ironSets)
        {
            var curve = ironSets?.FirstOrDefault()?.FirstOrDefault();
            if (curve == null)
            {
                return null;
            }
            curve.hasStartPoint(out ItGePoint3d start);
            return start;
        }

        /// <summary>Rodstock record of a bar set: first bar's start, length and angle.</summary>
        internal ItUniWrapperImpl.RodstockData GetRodstockData(ItGeCurve3d firstCurve, short angle, ItGePoint3d startPoint, double distanceMM, int count)
        {
            // A missing start point writes the record at the palette origin.
            startPoint ??= ItGePoint3d.kOrigin;
            return new ItUniWrapperImpl.RodstockData
            {
                reinfType = (int)CNCReinfType,
                steelQuality = RebarBarType?.Name ?? string.Empty,
                number = (ushort)Math.Max(0, count),
                diameter = (ushort)CamDataBase.convertToMM(RebarBarType?.BarNominalDiameter ?? 0.0),
                length = CamDataBase.convertToMM(CurveLength(firstCurve)),
                xcoord = CamDataBase.convertToMM(startPoint.x),
                ycoord = CamDataBase.convertToMM(startPoint.y),
                installationHeight = CamDataBase.convertToMM(startPoint.z),
                pitch = (int)Math.Round(distanceMM),
                startAngle = angle,
                artNr = string.Empty,
            };
        }

        /// <summary>Writes the given sets as one rodstock record.</summary>
        protected void UnitechnikAddStraightBars(List<List<ItGeCurve3d>> ironSets, ElementId id)
        {
            var firstCurve = ironSets?.FirstOrDefault()?.FirstOrDefault();
            if (firstCurve == null)
            {
                // A null or empty first set posts a failure and writes no record.
                ItFailures.PostFailure(ItFailures.CAMObjectWithoutValidGeometry, id);
                return;
            }

            short angle = GetUnitechnikAngleOfFreeForm(firstCurve, out _);
            int count = 1;
            double distance = 0;
            // A single set is one bar with spacing 0. For several sets the count and spacing come
            // from the whole element, not from the sets passed in.
            if (ironSets.Count > 1)
            {
                GetSpacingAndCountForUnitechnik(angle, out count, out distance);
            }
            firstCurve.hasStartPoint(out ItGePoint3d start);
            ItUniWrapperImpl.AddRodstock(GetRodstockData(firstCurve, angle, start, distance, count));
        }

        /// <summary>
        /// Spacing in mm between two bars: the offset of their positions in the palette, measured
        /// across the bar direction given by the angle.
        /// </summary>
        protected double GetActualSpacingForUnitechnik(Transform first, Transform second, short angle)
        {
            if (first == null || second == null)
            {
                // NaN when either bar position is missing.
                return double.NaN;
            }
            // The offset is taken between origins in world coordinates, then moved into palette
            // coordinates.
            var offset = (second.Origin - first.Origin).asVector();
            if (MatWcsToPalette != null)
            {
                offset.transformBy(MatWcsToPalette);
            }
            var radians = angle * Math.PI / 180;
            // This is the offset component across the bar direction (cos, sin) of the angle: at 0°
            // it is |y|, at 90° it is |x|.
            var across = Math.Abs(-offset.x * Math.Sin(radians) + offset.y * Math.Cos(radians));
            // 304.8 mm per foot, for example an offset of 0.5 gives 152.4 mm.
            return across * 304.8;
        }

        private ItGeBoundBlock3d HostExtentsInPalette()
        {
            if (Host == null || MatWcsToPalette == null)
            {
                return null;
            }
            return new RevitElement<Part>(Host).getLocalExtents(MatWcsToPalette);
        }

        /// <summary>Bars below the host's middle are lower layers, the others upper ones.</summary>
        protected void SetReinforcementTypeFromZ()
        {
            var start = GetStartPoint(IronSetsSchematic);
            var box = HostExtentsInPalette();
            if (start == null || box == null)
            {
                // Without a start point or host extents the type falls back to Other.
                CNCReinfType = CNCReinforcementType.Other;
                return;
            }
            // For example, host Z from 0 to 0.6 gives a middle of 0.3. A bar at 0.1 is the lower
            // layer, and a bar exactly at the middle counts as upper.
            var middle = (box.minPoint.z + box.maxPoint.z) / 2;
            CNCReinfType = start.z < middle ? CNCReinforcementType.FirstRebarLayer : CNCReinforcementType.UpperFirstRebarLayer;
        }

        protected bool IsLowerReinfInWall()
        {
            return Data?.LayerPosition == PosReinfLayer.Outside;
        }

        protected bool IsUpperReinfInWall()
        {
            return Data?.LayerPosition == PosReinfLayer.Inside;
        }

        internal override IEnumerable<ItGePoint3d> GetPoints(bool onlySchematic)
        {
            // With false, realistic curves are added. Shared endpoints of joined curves appear
            // more than once.
            var sets = onlySchematic ? IronSetsSchematic : IronSetsSchematic.Concat(IronSetsRealistic);
            foreach (var curve in sets.SelectMany(set => set))
            {
                // Curves without a start or end point contribute only the points they have.
                if (curve.hasStartPoint(out ItGePoint3d start)) yield return start;
                if (curve.hasEndPoint(out ItGePoint3d end)) yield return end;
            }
        }

        internal override void TransformBy(ItGeMatrix3d mat)
        {
            // Moves the curves in place, so any clone sharing these lists moves as well.
            foreach (var curve in IronSetsSchematic.Concat(IronSetsRealistic).SelectMany(set => set))
            {
                curve.transformBy(mat);
            }
        }
    }
}
