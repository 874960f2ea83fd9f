/*
 * Abstract base for exporters that turn one element's data into machine data. Export rejects null
 * input, checks the element's parts, then hands off to the subclass through ExportImpl, and the
 * subclass also implements WriteToFile. The protected helpers compute values that exporters need:
 * thickness from Z ranges, a translation that moves drawn content to the origin,
 * bounding-rectangle area, net concrete volume, unit weight, per-part layer data, production
 * numbers, girder grouping and clamping of millimetre values. Thickness and translation share one
 * pattern: they gather Z ranges or points from Revit solids, mounting parts, girders and
 * ReinfSorter points, then take the overall minimum and maximum.
 */
using System;
using System.Collections.Generic;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using System.IO;
using System.Linq;
using static Jalranix.ZALRERIO.Geometry.XYZExtension;

namespace Jalranix.ZALRERIO.MachineData
{
    abstract class ExporterBase
    {
        /// <summary>
        /// Fallback unit weight used by GetLayerUnitWeightInKgPerCubeFeet when the material is null
        /// or its density is zero or negative.
        /// </summary>
        protected const double DefaultConreteUnitWeightInFeet = 67.96043182080001;
        /// <summary>
        /// Message for the part-type assertion in GetLayerData.
        /// </summary>
        protected const string _strErrorUnsupportedPartType = "Unsupported part type";


        /// <summary>
        /// Subclass hook. Export calls it only after both arguments are non-null and
        /// CheckPartsAreValid has run on the element data.
        /// </summary>
        protected abstract bool ExportImpl(IElementData typeData, CamProjectData projectData);

        /// <summary>
        /// Returns false when either argument is null. Otherwise it returns whatever ExportImpl
        /// returns, so a subclass decides what success means.
        /// </summary>
        public bool Export(IElementData typeData, CamProjectData projectData)
        {
            ItDebug.assert(typeData != null, "typeData can not be null!");
            ItDebug.assert(projectData != null, "projectData can not be null!");

            if (typeData == null || projectData == null)
            {
                return false;
            }

            // Part validation runs before ExportImpl, so the subclass always receives element data
            // whose parts have been checked.
            VerifyValidElement(typeData);
            return ExportImpl(typeData, projectData);
        }

        private void VerifyValidElement(IElementData typeData)
        {
            if (typeData != null)
            {
                typeData.CheckPartsAreValid();
            }
        }

        /// <summary>
        /// Thickness comes from the Z ranges of every assembly member in first-shell palette
        /// coordinates, plus the schematic reinforcement points, as the largest upper Z minus the
        /// smallest lower Z. For example, members spanning 0.0 to 0.5 and rebar spanning 0.1 to 0.6
        /// give 0.6 - 0.0 = 0.6 feet. Min and Max need at least one range, so at least one member
        /// must produce a solid or the sorter must return points.
        /// </summary>
        protected double GetTotalThicknessFeet(IElementData elementData)
        {
            ItDebug.assert(elementData != null, "elementData can not be null");
            if (elementData == null)
            {
                return 0;
            }

            var assembly = elementData.AssemblyInstance;
            var matWcsToPalette = elementData.MatWcsToPalette1stShell;
            var document = assembly.Document;

            // Member ids are turned back into elements through the assembly's own document.
            var assemblyElements = assembly.GetMemberIds().Select(document.GetElement).ToList();

            // Members for which no solid is found produce null and are dropped here.
            var minMaxCoordinates = assemblyElements.Select(element => GetMinMaxZCoordinates(element, matWcsToPalette)).Where(t => t != null).ToList();

            // A separate sorter is built with an empty CamGeomData and a predicate that accepts
            // every element. Its points are read only after SortElements has run for the first
            // shell.
            ReinfSorter reinfSorter = new ReinfSorter(assembly, new CamGeomData(), matWcsToPalette, element => true);
            reinfSorter.SortElements(ShellType.First);
            var points = reinfSorter.GetPoints(onlySchematic: true).ToList();
            if (points.any())
            {
                // The smaller Z goes into Item1 and the larger into Item2, the same order
                // GetMinMaxZCoordinates returns, so the tuple fits the aggregation below despite
                // the names topZ and bottomZ.
                var topZ = points.Min(p => p.z);
                var bottomZ = points.Max(p => p.z);
                minMaxCoordinates.Add(new Tuple<double, double>(topZ, bottomZ));
            }

            // Item1 holds the low Z and Item2 the high Z, so the difference is the full extent
            // along palette Z.
            var topCoordinate = minMaxCoordinates.Min(t => t.Item1);
            var bottomCoordinate = minMaxCoordinates.Max(t => t.Item2);
            var thicknessInFeet = bottomCoordinate - topCoordinate;

            return thicknessInFeet;
        }


        /// <summary>
        /// Production variant of the thickness calculation. It uses the given parts together with
        /// the mounting parts and girders from camGeomData, plus every reinforcement point (not
        /// only schematic ones) from the caller's sorter and matrix. It returns 0 when any argument
        /// is null.
        /// </summary>
        protected double getSlabProductionThickness(IElementData elementData, IEnumerable<RevitElement<Autodesk.Revit.DB.Part>> partsList, CamGeomData camGeomData, ItGeMatrix3d matWcsToPalette, ReinfSorter reinfSorter)
        {
            if (elementData == null || partsList == null || camGeomData == null || matWcsToPalette == null || reinfSorter == null)
            {
                return 0;
            }

            var doc = elementData.AssemblyInstance.Document;
            var elements = new List<Autodesk.Revit.DB.Element>();

            elements.AddRange(partsList.Select(p => p.Element));
            elements.AddRange(camGeomData.MountingParts.Select(mp => doc.GetElement(mp.ElementId)));
            elements.AddRange(camGeomData.Girders.Select(g => g.famInst.Element));

            // Null entries, such as a mounting part whose id resolves to no element, are removed
            // before geometry is read, because GetMinMaxZCoordinates asserts on null.
            elements.RemoveAll(el => el == null);

            var minMaxCoordinates = elements.Select(el => GetMinMaxZCoordinates(el, matWcsToPalette)).ToList();
            // Elements without a solid give null tuples, and those are filtered out here.
            minMaxCoordinates = minMaxCoordinates.Where(ItBaseExtensions.isNotNull).ToList();

            var points = reinfSorter.GetPoints(onlySchematic: false).ToList();
            if (points.any())
            {
                var topZ = points.Min(p => p.z);
                var bottomZ = points.Max(p => p.z);
                minMaxCoordinates.Add(new Tuple<double, double>(topZ, bottomZ));
            }

            var topCoordinate = minMaxCoordinates.Min(t => t.Item1);
            var bottomCoordinate = minMaxCoordinates.Max(t => t.Item2);
            var thicknessInFeet = bottomCoordinate - topCoordinate;

            return thicknessInFeet;
        }


        /// <summary>
        /// Gets the element's solid through ItSolid.getSolid using the inverse of matWcsToPalette.
        /// It then collects the local points of every edge of every face and returns (minimum Z,
        /// maximum Z). It returns null when the element is null or has no solid, and callers filter
        /// out those results.
        /// </summary>
        protected Tuple<double, double> GetMinMaxZCoordinates(Autodesk.Revit.DB.Element element, ItGeMatrix3d matWcsToPalette)
        {
            ItDebug.assert(element != null, "element can not be null");
            if (element == null)
            {
                return null;
            }

            var mtxFromWcsToItem = matWcsToPalette.inverse();
            var revitSolid = ItSolid.getSolid(element, mtxFromWcsToItem, false);
            if (revitSolid == null)
            {
                return null;
            }

            var allPoints = revitSolid.Faces.SelectMany(face => face.EdgeArrays.SelectMany(
                edgeArray => edgeArray.Edges.SelectMany(
                    edge => edge.LocalPoints))).ToList();
            double minZ = allPoints.Min(p => p.z);
            double maxZ = allPoints.Max(p => p.z);
            var result = new Tuple<double, double>(minZ, maxZ);
            return result;
        }
        /// <summary>
        /// Unions the model bounding boxes of all wall, floor and part instances in the document,
        /// skipping element types. If nothing matches, the block from the ItGeBoundBlock3d
        /// constructor is returned unchanged.
        /// </summary>
        protected ItGeBoundBlock3d GetBuildingExtents(Document document)
        {
            ItDebug.assert(document != null, "document can not be null");
            if (document == null)
            {
                return null;
            }

            var wallFilter = new ElementClassFilter(typeof(Wall));
            var floorFilter = new ElementClassFilter(typeof(Floor));
            var partFilter = new ElementClassFilter(typeof(Autodesk.Revit.DB.Part));
            var combinedFilter = new LogicalOrFilter(new[] { wallFilter, floorFilter, partFilter });
            var collector = new FilteredElementCollector(document);
            var allElements = collector.WherePasses(combinedFilter).WhereElementIsNotElementType().ToElements();

            // The first box replaces the initial block through set, so the union starts from real
            // geometry. Later boxes only extend it by their min and max corners.
            bool bFirstTime = true;
            var extBuilding = new ItGeBoundBlock3d();
            foreach (var el in allElements)
            {
                var outline = el.get_BoundingBox(null);
                if (bFirstTime)
                {
                    bFirstTime = false;
                    extBuilding.set(outline.Min.asPoint(), outline.Max.asPoint(), true);
                }
                else
                {
                    extBuilding.extend(outline.Min.asPoint());
                    extBuilding.extend(outline.Max.asPoint());
                }
            }

            return extBuilding;
        }

        /// <summary>
        /// Builds a translation that moves the lowest X, Y and Z of all drawn content to the
        /// origin. The content is the assembly's extents in first-shell palette coordinates,
        /// mounting-part contours, reinforcement points and girder midline points. For example,
        /// minimums (-2, 1, 0.3) give the vector (2, -1, -0.3). It returns identity when the
        /// assembly has no extents.
        /// </summary>
        private ItGeMatrix3d GetTranslateToOrigin(IElementData elementData, CamGeomData data, ReinfSorter reinfSorter, bool schematic)
        {
            ItDebug.assert(elementData != null, "elementData can not be null");
            ItDebug.assert(data != null, "data can not be null");
            ItDebug.assert(reinfSorter != null, "reinfSorter can not be null");
            if (elementData == null || data == null || reinfSorter == null)
            {
                return null;
            }

            var coordinatesShift = ItGeMatrix3d.kIdentity;

            var assemblyInstance = elementData.AssemblyInstance;
            var extBuilding = assemblyInstance.getLocalExtents();
            ItDebug.assert(extBuilding != null, "assembly has no extents");
            if (extBuilding == null)
            {
                return coordinatesShift;
            }

            extBuilding.setToBox(false);
            var matAssemblyToPalette1 = elementData.MatAssemblyToPalette1stShell;
            extBuilding.transformBy(matAssemblyToPalette1);

            //start point and its extention
            var startPoint = extBuilding.minPoint;

            var ptsToConsider = new List<ItGePoint3d>() { startPoint };

            //take all the types that are drawn into drw file and consider their extents (correction because mounting parts on the most bottom)
            ptsToConsider.AddRange(data.MountingParts.SelectMany(mp => mp.Contour));
            ptsToConsider.AddRange(reinfSorter.GetPoints(schematic));
            ptsToConsider.AddRange(data.Girders.SelectMany(girder => girder.midline.Points));

            double minX = ptsToConsider.Min(p => p.x);
            double minY = ptsToConsider.Min(p => p.y);
            double minZ = ptsToConsider.Min(p => p.z);

            // Content below Z 0 posts a failure, and Z is then left unshifted. For example, minZ
            // -0.1 becomes 0, giving a vector (-minX, -minY, 0).
            if (ItBaseExtensions.Lt(minZ, 0.0))
            {
                ItFailures.PostFailure(ItFailures.CAMMountPartBelowElementOnTable, assemblyInstance.Id);
                minZ = 0;
            }

            var translateToOrigin = new ItGeVector3d(-minX, -minY, -minZ);
            coordinatesShift.setToTranslation(translateToOrigin);
            return coordinatesShift;
        }

        /// <summary>
        /// Merges both shells into one CamGeomData and one ReinfSorter, then computes a single
        /// translation for them. With a second shell, the first-shell matrix times the inverse of
        /// the second-shell matrix is passed with the second-shell data. With one shell, the
        /// second-shell values and the matrix all stay null.
        /// </summary>
        protected ItGeMatrix3d GetTranslateToOrigin(IElementData elementData, CamShellData shellData, bool schematic)
        {
            ItDebug.assert(elementData != null, "elementData can not be null");
            ItDebug.assert(shellData != null, "shellData can not be null");
            if (elementData == null || shellData == null)
            {
                return null;
            }

            ItGeMatrix3d matWcsToPaletteThisShell = null;
            var geomDataFirstShell = shellData.FirstShell.GeomData;
            var reinfSorterFirstShell = shellData.FirstShell.ReinfSorter;

            CamGeomData geomDataSecondShell = null;
            ReinfSorter reinfSorterSecondShell = null;

            if (shellData.SecondShell != null)
            {
                geomDataSecondShell = shellData.SecondShell.GeomData;
                reinfSorterSecondShell = shellData.SecondShell.ReinfSorter;
                matWcsToPaletteThisShell = shellData.FirstShell.MatWcsToPaletteThisShell * shellData.SecondShell.MatWcsToPaletteThisShell.inverse();
            }

            var unitedGeomData = new CamGeomData(geomDataFirstShell, geomDataSecondShell, matWcsToPaletteThisShell);
            var unitedReinfSorter = new ReinfSorter(reinfSorterFirstShell, reinfSorterSecondShell);
            var translation = GetTranslateToOrigin(elementData, unitedGeomData, unitedReinfSorter, schematic);
            return translation;
        }


        /// <summary>
        /// Reads the material density, using 0 when the material is null. A non-positive result
        /// posts a failure against the id, or against InvalidElementId when the id is null, and the
        /// default weight is used instead.
        /// </summary>
        protected static double GetLayerUnitWeightInKgPerCubeFeet(Material material, ElementId id)
        {
            var weightInKgToCubeFeet = (material != null) ? material.density() : 0;
            if (ItBaseExtensions.Le(weightInKgToCubeFeet, 0.0))
            {
                ItFailures.PostFailure(ItFailures.CAMMaterialWithoutDensitySet, id ?? ElementId.InvalidElementId);
                weightInKgToCubeFeet = DefaultConreteUnitWeightInFeet;
            }
            return weightInKgToCubeFeet;
        }

        /// <summary>
        /// Net concrete volume is the part's volume minus the steel volume the sorter reports
        /// inside that part. For example, 2.0 - 0.05 = 1.95. A null argument gives NaN.
        /// </summary>
        protected static double GetNetConcreteVolume(RevitElement<Autodesk.Revit.DB.Part> part, ReinfSorter reinfSorter)
        {
            ItDebug.assert(part != default(RevitElement<Autodesk.Revit.DB.Part>), "part can not be null");
            ItDebug.assert(reinfSorter != null, "reinfSorter can not be null");
            if (part == null || reinfSorter == null)
            {
                return double.NaN;
            }

            var netElementVolume = GetElementVolume(part);
            var insertVolumeInPart = reinfSorter.GetSteelVolumeInPart(part);
            var netConcreteVolume = netElementVolume - insertVolumeInPart;
            return netConcreteVolume;
        }

        private static double GetElementVolume(RevitElement<Autodesk.Revit.DB.Part> part)
        {
            ItDebug.assert(part != default(RevitElement<Autodesk.Revit.DB.Part>), "part can not be null");
            if (part == null)
            {
                return double.NaN;
            }

            return part.volumeInFeet();
        }

        /// <summary>
        /// Returns width times length of the bound block of the parts' merged contours, which is a
        /// bounding-rectangle area rather than an exact polygon area. The view direction is palette
        /// -Z mapped back through the inverse first-shell matrix. Contours are merged on a plane
        /// through the assembly location, normal to that direction. It returns NaN for null input
        /// and 0 when no contour or bound block results.
        /// </summary>
        protected double GetTotalArea(IElementData elementData, IEnumerable<RevitElement<Autodesk.Revit.DB.Part>> parts)
        {
            if (elementData == null || parts == null)
            {
                return double.NaN;
            }

            var diraction = ItGeVector3d.kZAxis.negate();
            var viewDirection = elementData.MatWcsToPalette1stShell.inverse() * diraction;
            ItGeMatrix3d transform = ItGeMatrix3d.kIdentity;
            var contours = parts.SelectMany(part => part.getContours(viewDirection, forceCalculate: true, openingIsPositive: true, combineTrimOpenings: false, transform: transform)).ToList();

            var firstPointOnBaseElevation = elementData.AssemblyInstance.getLocation();
            var baseElevationPlane = new ItGePlane(firstPointOnBaseElevation, viewDirection);
            contours = contours.merge(baseElevationPlane);
            if (contours.none())
            {
                return 0;
            }
            var contour = contours[0];
            foreach (var polyline2d in contours)
            {
                // Every polyline is moved relative to contours[0] before the bound block is taken
                // from the combined set.
                polyline2d.MovePolylineToBaseElevation(contour);
            }
            var cpy = contours.First() + contours;
            var bbox = cpy.getBoundBlock();
            if (bbox == null)
            {
                return 0;
            }
            // For example, a bound block 3 wide and 2 long gives 6.
            return (bbox.width * bbox.length);
        }

        //sets the origin of coordinate system to the "start" point and its heading to the span direction and transversal directions
        protected void SetProjectCoordinates(ProjectCoordinates projectCoordinates, ItGePoint3d startPoint, ItGeBoundBlock3d extBuilding, ItGeVector3d spanDirection, ItGeVector3d shiftingDirection)
        {
            ItDebug.assert(projectCoordinates != null, "projectCoordinates can not be null");
            ItDebug.assert(startPoint != default(ItGePoint3d), "startPoint can not be null");
            ItDebug.assert(extBuilding != null, "extBuilding can not be null");
            ItDebug.assert(shiftingDirection != default(ItGeVector3d), "shiftingDirection can not be null");
            ItDebug.assert(spanDirection != default(ItGeVector3d), "spanDirection can not be null");
            if (projectCoordinates == null || startPoint == default(ItGePoint3d) || extBuilding == null | shiftingDirection == default(ItGeVector3d) || spanDirection == default(ItGeVector3d))
            {
                return;
            }

            // Set the project coordinates
            projectCoordinates.Origin = (startPoint - extBuilding.minPoint).asPoint();
            // The origin is the start point expressed relative to the building's minimum corner.
            // The axis points are one unit-vector step from it. For example, start (10, 5, 0) with
            // minimum (2, 1, 0) gives origin (8, 4, 0), and span (1, 0, 0) then gives XPoint (9,
            // 4, 0).
            projectCoordinates.YPoint = projectCoordinates.Origin + shiftingDirection;
            projectCoordinates.XPoint = projectCoordinates.Origin + spanDirection;
        }

        /// <summary>
        /// Parses the assembly's production number as an integer. For example, "0123" gives 123.
        /// Unparsable text or null, such as "A12", posts a failure and returns 0.
        /// </summary>
        protected static int GetProductionNumber(IElementData elementData)
        {
            ItDebug.assert(elementData != null, "elementData can not be null");
            if (elementData == null)
            {
                return 0;
            }

            var prodNo = elementData.AssemblyInstance.prodNo();
            if (int.TryParse(prodNo, out int prodNumber))
            {
                return prodNumber;
            }

            ItFailures.PostFailure(ItFailures.CamNoProductionNumber, elementData.AssemblyInstance.Id);
            return 0;
        }

        /// <summary>
        /// The failure is posted for null, empty or whitespace text, but non-null whitespace is
        /// still returned unchanged and null becomes an empty string.
        /// </summary>
        protected static string GetProductionNumberString(AssemblyInstance assemblyInstance)
        {
            ItDebug.assert(assemblyInstance != null, "assemblyInstance can not be null");
            if (assemblyInstance == null)
            {
                return string.Empty;
            }

            var prodNo = assemblyInstance.prodNo();
            if (string.IsNullOrWhiteSpace(prodNo))
            {
                ItFailures.PostFailure(ItFailures.CamNoProductionNumber, assemblyInstance.Id);
            }
            return prodNo ?? string.Empty;
        }

        /// <summary>
        /// Each part's local extents are moved into palette coordinates by wcsToPalette times the
        /// part's ecs. The first box becomes the seed and later boxes extend it, so that first box
        /// object itself is returned. An empty list gives null.
        /// </summary>
        protected static ItGeBoundBlock3d GetPartsExtent(IEnumerable<RevitElement<Autodesk.Revit.DB.Part>> partsList, ItGeMatrix3d wcsToPalette)
        {
            ItDebug.assert(partsList != null, "partsList can not be null");
            ItDebug.assert(wcsToPalette != default(ItGeMatrix3d), "wcsToPalette can not be null");
            if (partsList == null || wcsToPalette == default(ItGeMatrix3d))
            {
                return null;
            }

            var allBoxes = partsList.Select(part => part.getLocalExtents().transformBy(wcsToPalette * part.ecs()));
            var allPartsExtent = allBoxes.Aggregate((ItGeBoundBlock3d)null, (seed, box) =>
            {
                if (seed == null)
                {
                    return box;
                }
                seed.extend(box.minPoint);
                seed.extend(box.maxPoint);
                return seed;
            });
            return allPartsExtent;
        }

        /// <summary>
        /// Builds one LayerData per supported part: thickness converted from feet with FeetToMeter,
        /// material, net volume through ConvertToCubeDecimeters, and unit weight. Precast parts get
        /// PartType 2, while InsideConcealed and OutsideConcealed parts get 0. Parts of type Other
        /// are kept with IsInvalid set and PartType 0. Hybrid and any other type are skipped. It
        /// returns null when any argument is null.
        /// </summary>
        protected List<LayerData> GetLayerData(IElementData elementData, IEnumerable<RevitElement<Autodesk.Revit.DB.Part>> partsList, ReinfSorter reinfSorter)
        {
            ItDebug.assert(elementData != null, "elementData can not be null");
            ItDebug.assert(partsList != null, "partsList can not be null");
            ItDebug.assert(reinfSorter != null, "reinfSorter can not be null");
            if (elementData == null || partsList == null || reinfSorter == null)
            {
                return null;
            }

            var layersData = new List<LayerData>();
            foreach (var part in partsList)
            {
                var layerData = new LayerData();
                layerData.Part = part;
                layerData.Thickness = elementData.GetBoxThickness(part.getLocalExtents()) * ItConstants.FeetToMeter;

                var material = part.material();
                layerData.Material = material;

                var netConcreteVolume = GetNetConcreteVolume(part, reinfSorter);
                layerData.Volume = CamDataBase.ConvertToCubeDecimeters(netConcreteVolume, 1);
                layerData.UnitWeight = GetLayerUnitWeight(material, part.Id);
                var partType = part.getType();
                // Other is not among the asserted types, so it triggers this assertion before
                // being marked invalid below.
                ItDebug.assert(partType == PartType.Precast || partType == PartType.Hybrid || partType == PartType.InsideConcealed || partType == PartType.OutsideConcealed, _strErrorUnsupportedPartType);
                if (partType == PartType.Other)
                {
                    layerData.IsInvalid = true;
                }
                else if ((partType != PartType.Precast) && (partType != PartType.InsideConcealed) && (partType != PartType.OutsideConcealed))
                {
                    continue;
                }
                if (partType == PartType.Precast)
                {
                    layerData.PartType = 2;
                }
                else
                {
                    layerData.PartType = 0;
                }
                layersData.Add(layerData);
            }
            return layersData;
        }

        /// <summary>
        /// Divides the weight from GetLayerUnitWeightInKgPerCubeFeet by
        /// ItConstants.CubicFeetToLiter, so the density fallback and failure posting apply here
        /// too.
        /// </summary>
        protected static double GetLayerUnitWeight(Material material, ElementId id)
        {
            var unitWeightInKgPerM3 = GetLayerUnitWeightInKgPerCubeFeet(material, id) / ItConstants.CubicFeetToLiter;
            return unitWeightInKgPerM3;
        }


        /// <summary>
        /// Sorts the caller's list in place, then groups greedily. Each girder is offered only to
        /// the most recent group, and a new group is started whenever TryAdd refuses or no group
        /// exists yet. Groups are therefore consecutive runs of the sorted order.
        /// </summary>
        protected static List<GirderGroup> GroupGirders(List<GirderData> girders)
        {
            girders.Sort(CompareGirderPositions);

            var groups = new List<GirderGroup>();
            foreach (var girder in girders)
            {
                GirderGroup lastGroup = groups.LastOrDefault();
                bool isAdded = lastGroup?.TryAdd(girder) ?? false;
                if (isAdded)
                {
                    // girder was successfully added to the group
                    continue;
                }

                // no appropriate group was found, create a new one
                lastGroup = GirderGroup.Get(girder);
                groups.Add(lastGroup);
            }
            return groups;
        }

        /// <summary>
        /// Orders girders by the X of their midline start, where values within EpsilonForPoints
        /// count as equal. Ties are broken by an exact Y comparison. For example, X values equal
        /// within epsilon with Y 2 and 3 make left sort first.
        /// </summary>
        private static int CompareGirderPositions(GirderData left, GirderData right)
        {
            ItDebug.assert(left != null, "left can not be null");
            ItDebug.assert(right != null, "right can not be null");
            if (left == null || right == null)
            {
                return 0;
            }

            var teX = left.midline.startPoint.x;
            var ohX = right.midline.startPoint.x;
            var teY = left.midline.startPoint.y;
            var ohY = right.midline.startPoint.y;

            var pos = teX.CompareTo(ohX, ItConstants.EpsilonForPoints);
            if (pos == 0)
            {
                pos = teY.CompareTo(ohY);
            }
            return pos;
        }

        /// <summary>
        /// Clamps a millimetre value to the range -max to max, posting a failure whenever it
        /// changes the value. Without withSign, any negative value becomes 0. For example, with max
        /// 500: 620 gives 500, -3 gives 0, and -700 with withSign gives -500.
        /// </summary>
        protected static int TrimValueToMaxAllowed(int valueInMM, int maxAllowedValue, ElementId id, bool withSign = false)
        {
            if (!withSign && valueInMM < 0)
            {
                ItFailures.PostFailure(ItFailures.CAMValueOutsideAllowedLimits, id ?? ElementId.InvalidElementId);
                return 0;
            }

            if (valueInMM > maxAllowedValue)
            {
                valueInMM = maxAllowedValue;
                ItFailures.PostFailure(ItFailures.CAMValueOutsideAllowedLimits, id ?? ElementId.InvalidElementId);
            }
            else if (valueInMM < -1 * maxAllowedValue)
            {
                valueInMM = -maxAllowedValue;
                ItFailures.PostFailure(ItFailures.CAMValueOutsideAllowedLimits, id ?? ElementId.InvalidElementId);
            }


            return valueInMM;
        }

        /// <summary>
        /// Subclass writes its exported data to the given file and reports success as a bool.
        /// </summary>
        public abstract bool WriteToFile(FileInfo outputFile);
    }
}
