/*
 * Decides whether a group of rebar descriptors can be turned into a CFS layout by running an
 * ordered list of checks that stops at the first failure. The checks require a single host with a
 * fitting orientation, one straight segment per bar, a split into two parallel sets that are
 * orthogonal to each other, and at least one crossing for every bar. Before testing, each check
 * writes its localized message into _lastErr, and Execute shows that message in a dialog when the
 * check fails. The split check stores the two sets, which the later checks and GetSplittedSets
 * read. The order of the list therefore matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.FilterElements;
using Autodesk.Revit.DB;
using RalraNia;
using MivoVel;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.RebarConversion.CompareElements
{
   public class CFSRebarValidations
   {
      // localized strings
      static readonly string _errErrorTitle = Localisation.Localise("error");
      static readonly string _errorHappened = Localisation.Localise("errorHappened");
      static readonly string _errCFSLayoutValidation = Localisation.Localise("errCFSLayoutValidation");
      static readonly string _errCFSShapeValidation = Localisation.Localise("errCFSShapeValidation");
      static readonly string _errCFSShapeDrivenValidation = Localisation.Localise("errCFSShapeDrivenValidation");
      static readonly string _errCFSPlanarityValidation = Localisation.Localise("errCFSPlanarityValidation");
      static readonly string _errCFSRebarHostValidation = Localisation.Localise("errCFSRebarHostValidation");
      static readonly string _errCFSMultipleSketchPlanes = Localisation.Localise("errCFSMultipleSketchPlanes");
      static readonly string _errNonParallelRebars = Localisation.Localise("errorCFSNonParallelRebars");
      static readonly string _errNotOrthogonalRebarSets = Localisation.Localise("ruleCFSAllBarsOrthogonal");
      static readonly string _errMin1WeldingPoint = Localisation.Localise("CFSMin1WeldingPtValidation");

      /// <summary>
      /// Message of the check now running; it is cleared after each passing check, so a check that
      /// fails before setting it falls back to the generic error.
      /// </summary>
      string _lastErr = string.Empty;
      readonly IList<Func<bool>> _validationPool;
      Geometry.ItGeVector3d _normal;
      readonly IList<RebarDescriptor> _rebarDescriptors;
      IList<RebarDescriptor> _firstSet;
      IList<RebarDescriptor> _secondSet;
      readonly Document _doc;

      public CFSRebarValidations(Document doc, IList<RebarDescriptor> rebarDescriptors, Geometry.ItGeVector3d normal)
      {
         _doc = doc;
         _normal = normal;
         _rebarDescriptors = rebarDescriptors;
         // Order matters: VerifyLayout ensures each bar has exactly one curve list before later
         // checks call First() on it, and CanBeSplitInTwoParallelSets fills _firstSet and
         // _secondSet before AreSetsOrthogonal and CheckForIntersections use them.
         _validationPool = new List<Func<bool>>
         {
            VerifyHostHomogenity,
            VerifySketchPlane,
            VerifyLayout,
            VerifyRebarContainsOneStraightSegment,
            CanBeSplitInTwoParallelSets,
            AreSetsOrthogonal,
            CheckForIntersections,
         };
      }

      public bool Execute()
      {
         // A null or empty input fails quietly, without a dialog.
         if (_rebarDescriptors.isNull() || _rebarDescriptors.none()) return false;

         foreach (var rule in _validationPool)
         {
            if (!rule())
            {
               // AreSetsOrthogonal can return false before it assigns its own message, so this
               // fallback is what the user sees in that case.
               if (string.IsNullOrEmpty(_lastErr))
                  _lastErr = _errorHappened;

               ModalDialog.Show(_errErrorTitle, _lastErr, ModalDialogButtons.Ok, ModalDialogResult.Ok);
               return false;
            }
            _lastErr = string.Empty;
         }

         _lastErr = string.Empty;
         return true;
      }

      /// <summary>
      /// Both sets stay null until Execute has passed the split check; they are only meaningful
      /// after Execute returned true.
      /// </summary>
      public void GetSplittedSets(out IList<RebarDescriptor> firstSet, out IList<RebarDescriptor> secondSet)
      {
         firstSet = _firstSet;
         secondSet = _secondSet;
      }

      /// <summary>
      /// Takes the host of the thickest bar; because the comparison is strict, the first of several
      /// equally thick bars wins, and descriptors whose element is not a Rebar are ignored.
      /// </summary>
      private bool VerifySketchPlane()
      {
         _lastErr = _errCFSMultipleSketchPlanes;
         Element hostElem = null;
         double maxDiam = double.MinValue;

         foreach (var rebarDesc in _rebarDescriptors)
         {
            if (rebarDesc.RebarDiameter.Gt(maxDiam))
            {
               if (_doc.GetElement(rebarDesc.RebarId) is Autodesk.Revit.DB.Structure.Rebar rebar)
               {
                  hostElem = rebar.getHost();
                  maxDiam = rebarDesc.RebarDiameter;
               }
            }
         }

         if (hostElem.isNull())
            return false;

         // if it is part get original slab or wall
         if (hostElem is Part part && part.isNotNull())
            hostElem = MivoVel.DbUtils.GetMainElement(part);

         // sloped floor
         if (hostElem is Floor floor && floor.isNotNull())
         {
            if (!_normal.isParallelTo(Geometry.ItGeVector3d.kZAxis))
               return false;
         }

         // A wall host needs a horizontal normal; any other host category passes without an
         // orientation test.
         if (!(hostElem is Floor))
         {
            if (hostElem is Wall wall && wall.isNotNull())
            {
               if (!_normal.isPerpendicularTo(Geometry.ItGeVector3d.kZAxis))
                  return false;
            }
         }

         return true;
      }

      private bool VerifyLayout()
      {
         _lastErr = _errCFSLayoutValidation;
         // Check if all rebars have the same number of layers and only one segment
         if (!_rebarDescriptors.All(rebarDesc => rebarDesc.RebarCurves.Count == 1 && rebarDesc.RebarCurves.Count == _rebarDescriptors.First().RebarCurves.Count))
            return false;

         return true;
      }

      private bool VerifyRebarContainsOneStraightSegment()
      {
         _lastErr = _errCFSShapeValidation;
         foreach (var rebarDesc in _rebarDescriptors)
         {
            // The single list must contain exactly one curve, and that curve must be a Line, so
            // arcs and bent shapes fail.
            if (rebarDesc.RebarCurves.First().Count != 1 || rebarDesc.RebarCurves.First().First() as Line == null)
               return false;
         }

         return true;
      }

      /// <summary>
      /// The first bar's host must be a wall, floor, part or structural foundation, and every bar
      /// must share that host id; an element that is not a Rebar yields InvalidElementId and fails
      /// the check.
      /// </summary>
      private bool VerifyHostHomogenity()
      {
         _lastErr = _errCFSRebarHostValidation;
         var rebarDesc = _rebarDescriptors.First();
         if (rebarDesc.isNull())
            return false;

         Func<RebarDescriptor, ElementId> GetRebarHostId = rebarDesc =>
         {
            if (_doc.GetElement(rebarDesc.RebarId) is Autodesk.Revit.DB.Structure.Rebar rebar)
               return rebar.GetHostId();
            return ElementId.InvalidElementId;
         };

         ElementId firstRebarHostId = GetRebarHostId(rebarDesc);
         if (firstRebarHostId == ElementId.InvalidElementId)
            return false;

         var host = _doc.GetElement(firstRebarHostId);
         if (host == null)
            return false;

         var cat = host.Category;
         bool isOnStructuralCat = cat.isBuiltInCategory(BuiltInCategory.OST_Walls) ||
                                  cat.isBuiltInCategory(BuiltInCategory.OST_Floors) ||
                                  cat.isBuiltInCategory(BuiltInCategory.OST_Parts) ||
                                  cat.isBuiltInCategory(BuiltInCategory.OST_StructuralFoundation);

         if (!isOnStructuralCat)
            return false;

         if (!_rebarDescriptors.All(rebarDesc => GetRebarHostId(rebarDesc) == firstRebarHostId))
            return false;

         return true;
      }

      /// <summary>
      /// Example: with 10 bars, 6 along X and 4 along Y, the filter gives 6, the remainder of 4 is
      /// filtered again, and 6 + 4 = 10 passes; if the second filtering drops any bar, the sum
      /// falls short and the split fails.
      /// </summary>
      private bool CanBeSplitInTwoParallelSets()
      {
         _lastErr = _errNonParallelRebars;

         // the bars could be split in two sets only by two directions - one of the sets is parallel
         FilterRebarDescriptorsParallel filterParallel = new FilterRebarDescriptorsParallel();
         _firstSet = filterParallel.Filter(_rebarDescriptors);
         if (_firstSet.none())
            return false;

         // Except matches by rebar id, so descriptors for the same rebar are removed even when
         // they are different objects.
         _secondSet = new List<RebarDescriptor>(_rebarDescriptors.Except(_firstSet, RevitElementComparers.GetRebarDescIdEqualityComparer()));
         if (_secondSet.none())
            return false;

         _secondSet = filterParallel.Filter(_secondSet);

         if (_secondSet.none())
            return false;

         // all bars should be splitted in two groups
         if (_firstSet.Count + _secondSet.Count != _rebarDescriptors.Count)
            return false;

         return true;
      }

      private bool AreSetsOrthogonal()
      {
         if (_firstSet.none() || _secondSet.none())
            return false;

         _lastErr = _errNotOrthogonalRebarSets;

         // verify all rebar are orhogonal
         foreach (var rebarDescA in _firstSet)
         {
            var line1 = rebarDescA.RebarCurves.First().First() as Line;
            foreach (var rebarDescB in _secondSet)
            {
               var line2 = rebarDescB.RebarCurves.First().First() as Line;
               // Line.Direction is a unit vector, so a dot product near zero within
               // CFSGenerator.Epsilon means a right angle; every pair across the sets is tested.
               if (!line1.Direction.DotProduct(line2.Direction).Eq(0, CFSGenerator.Epsilon))
                  return false;
            }
         }

         return true;
      }

      /// <summary>
      /// Runs in both directions, so every bar of each set must cross at least one bar of the other
      /// set; bars whose curve does not convert to a line segment are skipped.
      /// </summary>
      private bool CheckForIntersections()
      {
         _lastErr = _errMin1WeldingPoint;

         // The function checks if curva (rebarDescA) still lies on a plane created by rebarDescB and vice versa
         Func<IList<RebarDescriptor>, IList<RebarDescriptor>, bool> VerifyIntersections = (IList<RebarDescriptor> firstSet, IList<RebarDescriptor> secondSet) =>
         {
            if (firstSet.none() || secondSet.none())
               return false;
            foreach (var rebarDescA in firstSet)
            {
               Geometry.ItGePlane slabPlane = null;

               var line1 = (rebarDescA.RebarCurves.First().First().ConvertToPrecastCurve()) as Geometry.ItGeLineSeg3d;
               if (line1 == null)
                  continue;

               bool onPlane = false;
               foreach (var rebarDescB in secondSet)
               {
                  var line2 = (rebarDescB.RebarCurves.First().First().ConvertToPrecastCurve()) as Geometry.ItGeLineSeg3d;
                  if (line2 == null)
                     continue;

                  // WeldingPoint could be created on the same geometry - Geometry.ProjectPoint is not working
                  if (slabPlane == null)
                     slabPlane = new Geometry.ItGePlane(line1.startPoint, line1.direction().crossProduct(line2.direction()));

                  line2 = line2.orthoProject(slabPlane) as Geometry.ItGeLineSeg3d;
                  if (line1.intersectWith(line2, out Geometry.ItGePoint3d intersectPt))
                  {
                     onPlane = true;
                     break;
                  }
               }
               // A single bar with no crossing fails the whole check.
               if (!onPlane)
                  return false;
            }

            return true;
         };

         if (!VerifyIntersections(_firstSet, _secondSet))
            return false;
         if (!VerifyIntersections(_secondSet, _firstSet))
            return false;

         return true;
      }

   }
}
