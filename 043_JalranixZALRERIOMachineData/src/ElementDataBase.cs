using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// Shared part of the assembly handlers: the matrices from the assembly / world system to the
    /// palette, the directions on the palette and the collection of part and mounting part
    /// geometry.
    /// </summary>
    public abstract class ElementDataBase : IElementData
    {
        public AssemblyInstance AssemblyInstance { get; private set; }

        public ItGeMatrix3d MatAssemblyToPalette1stShell { get; protected set; } = ItGeMatrix3d.kIdentity;

        public ItGeMatrix3d MatAssemblyToPalette2ndShell { get; protected set; } = ItGeMatrix3d.kIdentity;

        public ItGeMatrix3d MatWcsToPalette1stShell { get; private set; } = ItGeMatrix3d.kIdentity;

        public ItGeMatrix3d MatWcsToPalette2ndShell { get; private set; } = ItGeMatrix3d.kIdentity;

        public abstract int GetProductType(ShellType shellType);

        /// <summary>
        /// Derived handlers set the assembly-to-palette matrices first; this stores the assembly
        /// and derives the world-to-palette matrices from them.
        /// </summary>
        protected internal virtual void InitializeFromAssembly(AssemblyInstance? assemblyInstance)
        {
            AssemblyInstance = assemblyInstance;
            if (assemblyInstance == null)
            {
                return;
            }

            var matWcsToAssembly = assemblyInstance.ecsInverse();
            MatWcsToPalette1stShell = MatAssemblyToPalette1stShell * matWcsToAssembly;
            MatWcsToPalette2ndShell = MatAssemblyToPalette2ndShell * matWcsToAssembly;
        }

        /// <summary>Number of parts the assembly must consist of.</summary>
        public virtual int ValidNumberOfParts => 1;

        public virtual Func<FamilyInstance, bool> GetFilterForValidMountingParts(ShellType shellType)
        {
            return instance => instance != null && !(instance.Category?.Id?.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming);
        }

        public virtual Func<Element, bool> GetReinforcementFilter(ShellType shellType)
        {
            return element => element is Rebar || element is RebarInSystem || element is FabricSheet || element is FamilyInstance;
        }

        public virtual List<string> GetSlabInfoFields()
        {
            return new List<string>();
        }

        public virtual double GetDoubleWallGap()
        {
            return 0.0;
        }

        public virtual double GetZPositionOfContour(RevitElement<Part> part)
        {
            return 0.0;
        }

        /// <summary>The span runs along the palette's X axis (in palette coordinates).</summary>
        public virtual ItGeVector3d GetSpanDirection()
        {
            return new ItGeVector3d(ItGeVector3d.kXAxis);
        }

        /// <summary>Elements are shifted along the palette's Y axis (in palette coordinates).</summary>
        public virtual ItGeVector3d GetShiftingDirection()
        {
            return new ItGeVector3d(ItGeVector3d.kYAxis);
        }

        /// <summary>Looking down onto the palette, in assembly coordinates (the assembly's ECS takes it into world coordinates).</summary>
        public virtual ItGeVector3d GetViewDirection(ShellType shellType)
        {
            var mat = shellType == ShellType.SecondShell ? MatAssemblyToPalette2ndShell : MatAssemblyToPalette1stShell;
            var viewDirection = ItGeVector3d.kZAxis.negate();
            viewDirection.transformBy(mat.inverse());
            return viewDirection;
        }

        /// <summary>Extent of the box across the element (local Z).</summary>
        public virtual double GetBoxThickness(ItGeBoundBlock3d bb)
        {
            if (bb == null)
            {
                return 0.0;
            }
            return Math.Abs(bb.maxPoint.z - bb.minPoint.z);
        }

        /// <summary>
        /// Stores the outer contour of the shell's parts, seen along the view direction (in assembly
        /// coordinates), in palette coordinates. False when no part yields a contour.
        /// </summary>
        public virtual bool GetPartData(IEnumerable<RevitElement<Part>> parts, ItGeVector3d viewDirection, CamGeomData data, ShellType shellType)
        {
            if (parts == null || viewDirection == null || data == null)
            {
                return false;
            }

            var matWcsToPalette = shellType == ShellType.SecondShell ? MatWcsToPalette2ndShell : MatWcsToPalette1stShell;
            data.Contour.Clear();
            var contours = new List<ItGePolyline2d>();
            foreach (var part in parts)
            {
                // Unmerged, so the contour is moved into the palette by the transform.
                var contour = part.getSingleContour(AssemblyInstance.ecs() * viewDirection, false, false, matWcsToPalette);
                if (contour != null)
                {
                    contours.Add(contour);
                }
            }
            if (contours.none())
            {
                return false;
            }

            // The layers of a shell lie above each other on the palette: their outlines are united
            // in the plane of the first one.
            var outline = contours[0];
            if (contours.Count > 1)
            {
                outline = contours.merge(new ItGePlane(contours[0].startPoint3d, ItGeVector3d.kZAxis)).OrderByDescending(c => c.area).First();
            }
            outline.getPoints(out List<ItGePoint3d> points);
            data.Contour.AddRange(points);
            return data.Contour.Count >= 3;
        }

        /// <summary>
        /// Collects the assembly's family instances that pass the mounting part filter and the
        /// openings, doors and windows of the shell's parts (those their wall hosts where they cut
        /// the parts, needing the shell's contour); their contours (in palette coordinates) are
        /// added to the geometry data.
        /// </summary>
        public virtual VoidsAndMountParts GetAllMountingPartData(IEnumerable<RevitElement<Part>> parts, CamGeomData data, ShellType shellType)
        {
            var result = new VoidsAndMountParts();
            if (AssemblyInstance == null || parts == null || data == null)
            {
                return result;
            }

            var doc = AssemblyInstance.Document;
            var matWcsToPalette = shellType == ShellType.SecondShell ? MatWcsToPalette2ndShell : MatWcsToPalette1stShell;
            var filter = GetFilterForValidMountingParts(shellType);
            var partList = parts.ToList();

            // The assembly's family instances, and the doors and windows that the wall of the shell's parts hosts
            // where they cut the parts: their box reaches over the shell's contour on the palette.
            var members = AssemblyInstance.getMountingParts() ?? new List<ElementId>();
            var hosted = partList.Select(part => part.getMainElement()).OfType<Wall>().Distinct().SelectMany(wall => wall.getOpenings(false)).OfType<FamilyInstance>().Select(instance => instance.Id);
            foreach (var id in members.Union(hosted).ToList())
            {
                var instance = doc.GetElement(id) as FamilyInstance;
                if (instance == null || !filter(instance) || !members.Contains(id) && !ReachesOver(instance, matWcsToPalette, data.Contour))
                {
                    continue;
                }

                var isDoorWindow = instance.Category?.Id?.IntegerValue == (int)BuiltInCategory.OST_Doors
                                   || instance.Category?.Id?.IntegerValue == (int)BuiltInCategory.OST_Windows;
                if (isDoorWindow)
                {
                    result.doorsAndWindows.Add(instance);
                }
                else
                {
                    result.mountingParts.Add(instance);
                }

                var box = instance.getLocalExtents();
                if (box == null)
                {
                    continue;
                }
                box.transformBy(matWcsToPalette * instance.ecs());
                var min = box.minPoint;
                var max = box.maxPoint;
                var contour = new List<ItGePoint3d>
                {
                    new ItGePoint3d(min.x, min.y, min.z),
                    new ItGePoint3d(max.x, min.y, min.z),
                    new ItGePoint3d(max.x, max.y, min.z),
                    new ItGePoint3d(min.x, max.y, min.z),
                };
                data.MountingParts.Add(new MountingPartData
                {
                    Type = isDoorWindow ? MountingPartData.Types.DoorWindow : MountingPartData.Types.MountingPart,
                    Name = instance.Symbol?.Name ?? instance.Name,
                    ElementId = instance.Id,
                    UniqueId = instance.UniqueId,
                    Contour = contour,
                    Height = Math.Abs(max.z - min.z),
                    Area = Math.Abs((max.x - min.x) * (max.y - min.y)),
                    InstallationPoint = new ItGePoint2d(min.x, min.y),
                    IsOpeningWithoutGeometry = isDoorWindow,
                });
            }

            var viewDirection = AssemblyInstance.ecs() * GetViewDirection(shellType);
            foreach (var opening in new FilteredElementCollector(doc).OfClass(typeof(Opening)).Cast<Opening>())
            {
                var revitOpening = new RevitElement<Opening>(opening);
                foreach (var part in partList)
                {
                    var contour = revitOpening.GetContourBy(viewDirection, part);
                    if (contour.none())
                    {
                        continue;
                    }

                    if (!result.openings.Contains(revitOpening))
                    {
                        result.openings.Add(revitOpening);
                    }
                    contour.transformBy(matWcsToPalette);
                    contour.extents(out ItGePoint3d min, out ItGePoint3d max);
                    data.MountingParts.Add(new MountingPartData
                    {
                        Type = MountingPartData.Types.OtherOpenings,
                        Name = opening.Name,
                        ElementId = opening.Id,
                        UniqueId = opening.UniqueId,
                        Contour = contour,
                        Height = Math.Abs(max.z - min.z),
                        Area = Math.Abs((max.x - min.x) * (max.y - min.y)),
                        InstallationPoint = new ItGePoint2d(min.x, min.y),
                        IsOpeningWithoutGeometry = true,
                    });
                    break;
                }
            }

            return result;
        }

        /// <summary>Whether the instance's box, on the palette, reaches over the contour.</summary>
        private static bool ReachesOver(FamilyInstance instance, ItGeMatrix3d matWcsToPalette, List<ItGePoint3d> contour)
        {
            var box = instance.getLocalExtents();
            if (box == null || contour.Count == 0)
            {
                return false;
            }
            box.transformBy(matWcsToPalette * instance.ecs());
            var (min, max) = (box.minPoint, box.maxPoint);
            return Math.Min(min.x, max.x).Lt(contour.Max(p => p.x)) && Math.Max(min.x, max.x).Gt(contour.Min(p => p.x))
                && Math.Min(min.y, max.y).Lt(contour.Max(p => p.y)) && Math.Max(min.y, max.y).Gt(contour.Min(p => p.y));
        }

        /// <summary>
        /// Posts a failure on the assembly when it does not consist of the valid number of parts.
        /// </summary>
        public virtual void CheckPartsAreValid()
        {
            var parts = AssemblyInstance?.getParts();
            if (parts == null || parts.Count != ValidNumberOfParts)
            {
                ItFailures.PostFailure(ItFailures.CAMCantExportInvalidLayerStructure, AssemblyInstance?.Id ?? ElementId.InvalidElementId);
            }
        }
    }

    /// <summary>Wall handlers: the thickness runs along the wall's local Y axis.</summary>
    internal abstract class ElementDataWall : ElementDataBase
    {
        public override double GetBoxThickness(ItGeBoundBlock3d bb)
        {
            if (bb == null)
            {
                return 0.0;
            }
            return Math.Abs(bb.maxPoint.y - bb.minPoint.y);
        }
    }

    /// <summary>
    /// Slab handlers: the assembly lies in plan already; it is only lifted so its lowest point
    /// sits on the palette.
    /// </summary>
    internal abstract class ElementDataSlab : ElementDataBase
    {
        protected internal override void InitializeFromAssembly(AssemblyInstance? assemblyInstance)
        {
            if (assemblyInstance == null) return;

            var extents = assemblyInstance.getLocalExtents();
            var lift = extents == null ? 0.0 : -extents.minPoint.z;
            MatAssemblyToPalette1stShell = ItGeMatrix3d.translation(new ItGeVector3d(0, 0, lift));
            MatAssemblyToPalette2ndShell = ItGeMatrix3d.kIdentity;
            base.InitializeFromAssembly(assemblyInstance);
        }
    }
}
