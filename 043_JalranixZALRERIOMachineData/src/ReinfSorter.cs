using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// Collects the reinforcement of an assembly (bars, path reinforcement bars, fabric sheets,
    /// girders) that passes a filter, places it in the palette and sorts it into steel groups.
    /// </summary>
    public class ReinfSorter
    {
        private readonly AssemblyInstance _assembly;
        private readonly CamGeomData _camGeomData;
        private readonly ItGeMatrix3d _matWcsToPalette;
        private readonly Func<Element, bool> _filter;
        private readonly List<SteelGroupElement> _elements = new List<SteelGroupElement>();

        public ReinfSorter(AssemblyInstance assembly, CamGeomData camGeomData, ItGeMatrix3d matWcsToPalette, Func<Element, bool> filter)
        {
            _assembly = assembly;
            _camGeomData = camGeomData;
            _matWcsToPalette = matWcsToPalette;
            // A null filter accepts every element.
            _filter = filter ?? (element => true);
        }

        /// <summary>
        /// Both shells' sorted elements in one sorter (copies, so moving them leaves the shells'
        /// own sorters as they are).
        /// </summary>
        public ReinfSorter(ReinfSorter first, ReinfSorter second)
        {
            // Null sorters are skipped, and the first sorter's elements come before the second's.
            // This instance has a null _assembly, so calling SortElements on it clears the merged
            // list and returns.
            foreach (var sorter in new[] { first, second })
            {
                if (sorter != null)
                {
                    _elements.AddRange(sorter._elements.Select(element => element.DeepClone()));
                }
            }
        }

        public void SortElements(ShellType shellType)
        {
            // Cleared first, so sorting again does not add duplicates. With no assembly the list
            // stays empty.
            _elements.Clear();
            if (_assembly == null)
            {
                return;
            }

            var doc = _assembly.Document;
            // Member ids that no longer resolve to an element are dropped.
            var members = _assembly.GetMemberIds().Select(doc.GetElement).Where(element => element != null).ToList();
            var candidates = new List<Element>();
            foreach (var member in members)
            {
                // A path reinforcement is replaced by its bars in system. The filter is then
                // applied to those bars, never to the path element itself.
                if (member is PathReinforcement path)
                {
                    candidates.AddRange(path.GetRebarInSystemIds().Select(doc.GetElement).Where(element => element != null));
                }
                else
                {
                    candidates.Add(member);
                }
            }

            foreach (var element in candidates.Where(_filter))
            {
                // The guarded custom-sheet arm must stay above the plain FabricSheet arm, or
                // custom sheets would be taken as standard ones. Any other element, including a
                // family instance without girderHeight, is skipped.
                SteelGroupElement steel = element switch
                {
                    Rebar rebar => SteelGroupElementRebar.GetInstance(rebar, _camGeomData, _matWcsToPalette),
                    RebarInSystem rebarInSystem => SteelGroupElementPathReinf.GetInstance(rebarInSystem, _camGeomData, _matWcsToPalette),
                    FabricSheet sheet when IsCustom(sheet) => SteelGroupElementMeshCFS.GetInstance(sheet, _camGeomData, _matWcsToPalette),
                    FabricSheet sheet => SteelGroupElementMeshSFS.GetInstance(sheet, _camGeomData, _matWcsToPalette),
                    FamilyInstance instance when IsGirder(instance) => SteelGroupElementGirder.GetInstance(instance, _camGeomData, _matWcsToPalette),
                    _ => null,
                };
                if (steel != null)
                {
                    _elements.Add(steel);
                }
            }

            // Runs before the grouping loop, so every bar set has its layer type when
            // GroupElements is called.
            SetLayerTypes();

            foreach (var element in _elements)
            {
                // Each element is given the whole list.
                element.GroupElements(_elements);
            }
        }

        private static bool IsCustom(FabricSheet sheet)
        {
            var type = sheet.Document.GetElement(sheet.GetTypeId()) as FabricSheetType;
            // A sheet whose type cannot be found counts as standard, not custom.
            return type?.IsCustom() ?? false;
        }

        private static bool IsGirder(FamilyInstance instance)
        {
            // A girder is recognised only by a parameter named "girderHeight" on the instance or
            // on its type.
            return instance.LookupParameter("girderHeight") != null || instance.Symbol?.LookupParameter("girderHeight") != null;
        }

        /// <summary>
        /// Numbers the bar layers of each host part from the palette upwards and lets each bar
        /// set take its layer type.
        /// </summary>
        private void SetLayerTypes()
        {
            // Grouped by host part id. Bars without a host share the null key and are numbered
            // together.
            foreach (var byHost in _elements.OfType<SteelGroupElementRebarBase>().GroupBy(element => element.Host?.Id))
            {
                // A bar set without a start point counts as height 0.
                var heights = byHost.Select(element => SteelGroupElementRebarBase.GetStartPoint(element.IronSetsSchematic)?.z ?? 0.0)
                                    .OrderBy(z => z).ToList();
                var levels = new List<double>();
                foreach (var z in heights)
                {
                    // Heights are ascending, and a new level starts only when a height is not
                    // equal under Eq to the previous level. For example, heights 0.10, 0.10, 0.25
                    // give levels [0.10, 0.25], so the layer indices are 0 and 1.
                    if (levels.none() || !ItBaseExtensions.Eq(levels.Last(), z))
                    {
                        levels.Add(z);
                    }
                }

                foreach (var element in byHost)
                {
                    var z = SteelGroupElementRebarBase.GetStartPoint(element.IronSetsSchematic)?.z ?? 0.0;
                    var index = levels.FindIndex(level => ItBaseExtensions.Eq(level, z));
                    var isWall = element.Host != null && new RevitElement<Part>(element.Host).getMainElement() is Wall;
                    // A height that matches no level gets layer 0 through Math.Max.
                    element.SetReinforcementType(Math.Max(index, 0), isWall);
                }
            }
        }

        public ILookup<SteelGroup, SteelGroupElement> GetSteelGroups()
        {
            // Elements without a group are left out of the lookup.
            return _elements.Where(element => element.Group != null).ToLookup(element => element.Group);
        }

        public IEnumerable<ItGePoint3d> GetPoints(bool onlySchematic)
        {
            return _elements.SelectMany(element => element.GetPoints(onlySchematic)).ToList();
        }

        public double GetSteelVolumeInPart(RevitElement<Part> part)
        {
            if (part == null)
            {
                // NaN for a missing part, kept apart from 0, which means no steel in the part.
                return double.NaN;
            }
            var solid = part.getSolid();
            return _elements.Sum(element => element.GetSteelVolumeInPart(part, solid));
        }

        public void TransformBy(ItGeMatrix3d mat)
        {
            // A null matrix leaves everything unchanged.
            if (mat == null)
            {
                return;
            }
            foreach (var element in _elements)
            {
                element.TransformBy(mat);
            }
        }
    }
}
