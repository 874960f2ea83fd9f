/*
 * Places lifter family instances on a precast wall part. The constructor reads lifter settings
 * from the product configuration and records the part's local frame, extents, front, back and
 * top-view contours, and weight; create() then chooses two or four lifters from that weight. Each
 * placement pass (Center along the wall's local X, then Bottom along Z when the wall is tall
 * enough) computes start positions from the solid's centroid and extents and widens them step by
 * step until contour cuts show enough material. Each valid pair is then projected onto a solid
 * face and inserted as a family instance hosted on the part. m_leftLimit and m_rightLimit are
 * shared state that create() sets before each pass, and new lifter ids are collected in the wall
 * assembly data, which is saved after placement.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Geometry;

using Jalranix.ZALRERIO.Events;


namespace Jalranix.ZALRERIO.PrecastWall
{
  /// <summary>
  /// Overrides create() from ItLifters; subclasses can change weighting, face insert points, search
  /// stepping and position tests through the virtual members.
  /// </summary>
  public class ItLiftersWall : ItLifters
  {
    /// <summary>
    /// Family name used when the configuration has no Lifters node or no FamilyName entry.
    /// </summary>
    private const string _lifterDefaultName = "Lifter";
    /// <summary>
    /// Type used when FamilyType is absent; an empty configured type falls back to the family name
    /// instead.
    /// </summary>
    private const string _lifterDefaultType = "6000-2.5-0120";
    /// <summary>
    /// Search step for widening a lifter window in each iteration: 0.05 m converted to feet,
    /// Revit's internal length unit.
    /// </summary>
    private readonly double m_Step = ItBaseExtensions.MeterToFeet(0.05);

    /// <summary>
    /// Lower bound on the absolute cosine between a candidate face normal and the probe direction;
    /// it is applied only in the Center pass, so faces nearly parallel to the vertical probe are
    /// rejected there.
    /// </summary>
    private const double _limitAngle = 0.1;

    protected readonly Document m_doc = null;
    protected readonly RevitElement<Part> m_part = null;
    private AssemblyInstance m_Assembly = null;

    /// <summary>
    /// Resolved lazily from the part's AssemblyInstanceId on first access and cached; stays null
    /// when the part has no assembly or the element is not an AssemblyInstance.
    /// </summary>
    protected AssemblyInstance PartAssembly
    {
      get
      {
        if (m_Assembly == null && m_part != null)
        {
          m_Assembly = m_part.Document.GetElement(m_part.AssemblyInstanceId) as AssemblyInstance;
        }
        return m_Assembly;
      }
    }

    protected readonly ItWallAssembly m_elementData = null;

    /// <summary>
    /// Initial values only; getLifterData overwrites both from configuration or its own defaults.
    /// </summary>
    private double m_minDistanceHorizontal = ItBaseExtensions.MeterToFeet(0.2);
    private double m_minDistanceVertical = ItBaseExtensions.MeterToFeet(0.5);

    //=====================================
    // Local member variables
    private ItGeMatrix3d m_ecsToWcs;
    /// <summary>
    /// Inverse of the part's ECS, passed to getContours so contour points come back in the part's
    /// local coordinates.
    /// </summary>
    private ItGeMatrix3d m_wcsToEcs;
    /// <summary>
    /// Outer outlines seen along the wall's local +Y, with holes split off into
    /// m_frontalOpeningsContour.
    /// </summary>
    private List<ItGePolyline2d> m_frontalContour;
    private List<ItGePolyline2d> m_frontalOpeningsContour;
    /// <summary>
    /// The same split as the frontal lists, taken from the opposite side (-Y).
    /// </summary>
    private List<ItGePolyline2d> m_backContour;
    private List<ItGePolyline2d> m_backOpeningsContour;
    /// <summary>
    /// Outline seen along Z, used by the Bottom pass to find the X at which the side lines run.
    /// </summary>
    private List<ItGePolyline2d> m_topViewContour;
    private View3D m_3dView;

    /// <summary>
    /// Local extents, NaN until getGeometry finds a solid; min and max are ordered there regardless
    /// of how the extents report them.
    /// </summary>
    private double m_minX = Double.NaN;
    private double m_maxX = Double.NaN;
    private double m_minY = Double.NaN;
    private double m_maxY = Double.NaN;
    /// <summary>
    /// Bounds of the current search axis, set by create() before each pass: local X for Center,
    /// local Z for Bottom.
    /// </summary>
    private double m_leftLimit = Double.NaN;
    private double m_rightLimit = Double.NaN;
    /// <summary>
    /// Int32.MinValue until getLifterData runs; create() sets 2 or 4 before any positions are
    /// computed.
    /// </summary>
    private int m_numberOfLifters = Int32.MinValue;

    private double m_maxWeightProLifter;
    private double m_maxDistanceLifterLifter;
    private double m_minHeight4SideLifters;
    private string m_familyName;
    private string m_familyType;
    protected double m_weightTotal = 0;
    private double m_height = 0;
    private double m_minZ = 0;
    private double m_maxZ = 0;
    /// <summary>
    /// Percentages read from configuration and used as fractions of the centroid-to-border distance
    /// in getStandardPositions and getStandardPositions4Lifters.
    /// </summary>
    private double m_StandardPosition2Lifters;
    private double m_StandardPosition4LiftersFirst;
    private double m_StandardPosition4LiftersSecond;

    public string FamilyName { get => m_familyName; }

    /// <summary>
    /// A null part returns at once, leaving m_ecsToWcs null, so create() returns Failed unless the
    /// family name is blank.
    /// </summary>
    public ItLiftersWall(Part part, ItWallAssembly elemData)
    {
      if (part == null)
        return;

      m_doc = part.Document;
      m_part = part;

      if (elemData.isNotNull())
        m_elementData = elemData;
      else
        ItDebug.assert(false, "parameter elemData is null!");

      // The lifter node is looked up under the product type's base path; if it is missing, the
      // indexer result is null and getLifterData uses its built-in defaults.
      var cfg = new ItConfig(m_doc);
      var xmlConfig = cfg.GetOrCreate();

      ItCfgNode nodeLifter = xmlConfig.rootNode[ItConfig.getBasePathForProduct(m_part.productType())
                                                + ItConfig.formatConfigNodePath("Element", "Lifters")];

      // Configuration must be read first; getGeometry ends with CalculateWeight, and create()
      // later combines that weight with m_maxWeightProLifter.
      getLifterData(nodeLifter);
      getGeometry();
    }

    /// <summary>
    /// Either fills every setting with fixed defaults (null node) or reads them from the node.
    /// MinDistanceLifterEdge, MinDistanceLifterOpening and the three StandardPosition entries are
    /// read without a null check, while the other entries fall back to defaults.
    /// </summary>
    private void getLifterData(ItCfgNode nodeLifter)
    {
      if (nodeLifter == null)
      {
        m_numberOfLifters = 2;
        m_minDistanceHorizontal = ItBaseExtensions.MeterToFeet(0.2);
        m_minDistanceVertical = ItBaseExtensions.MeterToFeet(0.5);
        m_maxWeightProLifter = 4000;
        m_maxDistanceLifterLifter = ItBaseExtensions.MeterToFeet(0.8);
        m_minHeight4SideLifters = ItBaseExtensions.MeterToFeet(5);
        m_familyName = _lifterDefaultName;
        m_familyType = _lifterDefaultType;

        m_StandardPosition2Lifters = 25;
        m_StandardPosition4LiftersFirst = 10;
        m_StandardPosition4LiftersSecond = 26;

        return;
      }

      // Marks the count as not yet decided; create() replaces it from the weight.
      m_numberOfLifters = -1;

      m_minDistanceHorizontal = nodeLifter["MinDistanceLifterEdge"].value.asDoubleCfg();
      m_minDistanceVertical = nodeLifter["MinDistanceLifterOpening"].value.asDoubleCfg();

      ItCfgNode node = nodeLifter["MaxWeightPerLifter"];
      m_maxWeightProLifter = node.isNotNull() ? node.value.asDoubleCfg() : 4000;

      node = nodeLifter["MaxDistanceLifterLifter"];
      m_maxDistanceLifterLifter = node.isNotNull() ? node.value.asDoubleCfg() : ItBaseExtensions.MeterToFeet(0.8);

      node = nodeLifter["SideLiftersMinimumHeight"];
      m_minHeight4SideLifters = node.isNotNull() ? node.value.asDoubleCfg() : ItBaseExtensions.MeterToFeet(5);

      node = nodeLifter[ItConfig.formatConfigNodePath("Lifters", "FamilyName")];
      m_familyName = node.isNotNull() ? node.value : _lifterDefaultName;

      node = nodeLifter[ItConfig.formatConfigNodePath("Lifters", "FamilyType")];
      m_familyType = node.isNotNull() ? node.value : _lifterDefaultType;

      // An empty or missing type makes the type equal to the family name.
      if (String.IsNullOrEmpty(m_familyType))
        m_familyType = m_familyName;

      // Read as integers, so fractional percentages in the configuration are not carried over.
      m_StandardPosition2Lifters = nodeLifter["StandardPosition2Lifters"].valueAsInt;
      m_StandardPosition4LiftersFirst = nodeLifter["StandardPosition4LiftersFirst"].valueAsInt;
      m_StandardPosition4LiftersSecond = nodeLifter["StandardPosition4LiftersSecond"].valueAsInt;
    }

    /// <summary>
    /// Builds the frame, extents, contours and height that the search methods rely on, then
    /// computes the weight.
    /// </summary>
    private void getGeometry()
    {
      m_ecsToWcs = m_part.ecs(true);
      m_wcsToEcs = m_ecsToWcs.inverse();

      var solid = ItSolid.getSolid(m_part, m_ecsToWcs);
      // Without a solid the ECS is cleared; create() checks m_ecsToWcs for null and returns
      // Failed.
      if (solid == null)
      {
        m_ecsToWcs = null;
        return;
      }

      // Min and max are taken per axis because the reported corner points need not be ordered.
      var extents = m_part.getLocalExtents(true);
      m_minX = Math.Min(extents.minPoint.x, extents.maxPoint.x);
      m_maxX = Math.Max(extents.minPoint.x, extents.maxPoint.x);
      m_minY = Math.Min(extents.minPoint.y, extents.maxPoint.y);
      m_maxY = Math.Max(extents.minPoint.y, extents.maxPoint.y);
      m_minZ = Math.Min(extents.minPoint.z, extents.maxPoint.z);
      m_maxZ = Math.Max(extents.minPoint.z, extents.maxPoint.z);

      // The wall's local Y (its thickness direction) in world coordinates; contours viewed along
      // it and its opposite give the front and back elevations.
      var wideSide = ItGeVector3d.kYAxis.transformBy(m_ecsToWcs);

      m_topViewContour = m_part.getContours(ItGeVector3d.kZAxis,
                                            true,
                                            false,
                                            false,
                                            m_wcsToEcs, false);

      var polylines = m_part.getContours(wideSide,
                                         true,
                                         false,
                                         true,
                                         m_wcsToEcs, false);

      // markHoles flags inner loops; flagged loops are the openings, and the others are the wall
      // outline used for cuts.
      ItGeometryExtensions.markHoles(polylines);

      var polyHoles = from polyline in polylines where !polyline.isHole select polyline;
      m_frontalContour = polyHoles.ToList();

      var polyOpenings = from polyline in polylines where polyline.isHole select polyline;
      m_frontalOpeningsContour = polyOpenings.ToList();

      polylines = m_part.getContours(-1 * wideSide,
                                     true,
                                     false,
                                     true,
                                     m_wcsToEcs, false);

      ItGeometryExtensions.markHoles(polylines);

      polyHoles = from polyline in polylines where !polyline.isHole select polyline;
      m_backContour = polyHoles.ToList();

      polyOpenings = from polyline in polylines where polyline.isHole select polyline;
      m_backOpeningsContour = polyOpenings.ToList();

      // Height along local Z decides whether the Bottom pass runs in create().
      m_height = Math.Abs(m_maxZ - m_minZ);

      CalculateWeight();
    }

    /// <summary>
    /// Virtual so that derived classes can supply another weight; it runs inside the constructor,
    /// before a derived constructor body.
    /// </summary>
    public virtual void CalculateWeight()
    {
      m_weightTotal = m_part.GetWeight();
    }

    /// <summary>
    /// A blank family name counts as success with nothing placed; a missing frame fails. Otherwise
    /// the Center pass runs first, and the Bottom pass follows when the first pass did not hit an
    /// error and the wall is at least m_minHeight4SideLifters tall. The second pass's result
    /// replaces the first, so only the final result decides the failure posting and the assembly
    /// save.
    /// </summary>
    public override Result create()
    {
      if (String.IsNullOrWhiteSpace(m_familyName))
        return Result.Success;

      if (m_ecsToWcs == null)
        return Result.Failed;

      // Minimum lifter count is the weight divided by the per-lifter capacity, rounded up.
      // Example: 9000 / 4000 gives floor 2, the remainder 1000 is non-zero, so 3, which selects 4
      // lifters; 8000 / 4000 gives exactly 2 and keeps 2 lifters.
      int minNo = (int)Math.Floor(m_weightTotal / m_maxWeightProLifter);

      if ((m_weightTotal % m_maxWeightProLifter).Ne(0.0, 0.001))
        minNo += 1;

      if(minNo <= 2)
      {
        m_numberOfLifters = 2;
      }
      else if(minNo > 2)
      {
        m_numberOfLifters = 4;
      }

      // More than four would be needed, but placement still goes ahead with four and only a
      // failure is posted.
      if (minNo > 4)
        ItFailures.PostFailure(ItFailures.WeightSupportsMoreThan4Lifters, m_part.Id);

      Position position = Position.Center;

      // Center pass searches along local X, keeping the edge distance from both ends.
      m_leftLimit = m_minX + m_minDistanceHorizontal;
      m_rightLimit = m_maxX - m_minDistanceHorizontal;

      var result = createLiftersAtPosition(position);

      // NoValidPosition still allows the Bottom pass; LifterError and other results stop here.
      if (result == Result.Success || result == Result.NoValidPosition)
      {
        if (m_height.Ge(m_minHeight4SideLifters)) 
        {
          position = Position.Bottom;
          m_leftLimit = m_minZ + m_minDistanceHorizontal;
          m_rightLimit = m_maxZ - m_minDistanceHorizontal;
          result = createLiftersAtPosition(position);
        }
      }

      // Posted once for the final pass's result, so an earlier pass that ended with
      // NoValidPosition is not reported when the Bottom pass succeeds.
      if (result == Result.NoValidPosition)
        ItFailures.PostFailure(ItFailures.LiftersNoValidPositions, m_part.Id);

      // Assembly data, including lifter ids gathered in placeLifter, is saved even when some
      // positions were not found.
      if(result == Result.Success || result == Result.NoValidPosition)
      {
        if (PartAssembly != null)
          PartAssembly.save(m_elementData, ItBase.guid);
      }

      return result;
    }

    /// <summary>
    /// Computes start positions, searches for valid coordinates, then inserts each found pair in a
    /// 3D view; the first insertion that does not succeed stops the loop and is returned.
    /// </summary>
    private Result createLiftersAtPosition(Position position) 
    {
      //----place----
      ItSolid partSolid = m_part.getSolid(false, null, true, true);
      var startPositions = getStartPositions(partSolid, position);

      Tuple<ItGePoint3d, ItGePoint3d>[] validPositions;
      // NoValidPosition still inserts the pairs found before the search stopped.
      var result = moveToValidPositions(startPositions, out validPositions, position);

      if (result == Result.Success || result == Result.NoValidPosition)
      {
        // Lifters are invisible if we try to place them in the current view.
        //  --> We use an other view to place lifters. 
        m_3dView = m_doc.find3DView(true);
        m_3dView.setPartsVisible(CategoryExtensions.getCategory(BuiltInCategory.OST_Parts, m_doc), visible: true);

        // Find FamilySymbol and place lifters 

        foreach (var position2place in validPositions)
        {
          // Unfilled entries stay null, including the extra slot at the end of the array, and are
          // skipped.
          if (position2place != null)
          {
            result = insertPairOfLifters(position2place, position);
            if (result != Result.Success)
              break;
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Each position is a window (outer, inner): testPosition tries Item1, then Item2, and
    /// movePositions widens both by m_Step. Pair no joins entry no with its mirror
    /// m_numberOfLifters - no - 1, so four positions form pairs (0,3) and (1,2). Pairs are retested
    /// each round until all are valid, or until a window leaves the limits or overlaps a
    /// neighbour's window, which ends the search with NoValidPosition.
    /// </summary>
    private Result moveToValidPositions(List<Tuple<double, double>> positions, out Tuple<ItGePoint3d, ItGePoint3d>[] validPositions, Position position)
    {
      // Number of mirrored pairs: 2 positions give 1 and 4 give 2; the small addend keeps exact
      // halves from rounding down.
      int noPairs = (int)Math.Floor( (positions.Count+0.00001)/2.0);
      // One slot per pair plus one extra, which the middle-lifter branch indexes for an odd count.
      validPositions = new Tuple<ItGePoint3d, ItGePoint3d>[noPairs + 1];
      bool testValid = false;

      bool breakLoop = false;
      while (!testValid)
      {
        testValid = true;

        // Pairs already found keep their coordinates; only unresolved pairs are retested and
        // moved.
        for (int no = 0; no < noPairs; no++)
        {
          if (validPositions[no] == null)
          {
            Tuple<double, double> left = positions[no];
            // Mirror index: with four lifters, pair 1 uses positions[1] and positions[2].
            Tuple<double, double> right = positions[m_numberOfLifters - no - 1];

            testValid &= testPositionsPair(left, right, out var newValidPosition, position);
            validPositions[no] = newValidPosition;

            if (newValidPosition == null)
            {
              movePositions(ref left, ref right, position);
              positions[no] = left;
              positions[m_numberOfLifters - no - 1] = right;

              // Stops when the left window's outer edge passes m_leftLimit or the right one passes
              // m_rightLimit.
              breakLoop = left.Item1.Lt(m_leftLimit) || right.Item1.Gt(m_rightLimit);

              // Inner pairs must not reach past the inner edge of the pair outside them.
              if (no > 0)
              {
                Tuple<double, double> prevLeft = positions[no - 1];
                Tuple<double, double> prevRight = positions[m_numberOfLifters - no];

                breakLoop = breakLoop || left.Item1.Lt(prevLeft.Item2) || right.Item1.Gt(prevRight.Item2);
              }
              // The outermost pair must not meet the next pair inward; with two lifters the next
              // pair is the same pair mirrored, so this stops when the two windows cross.
              if (no == 0)
              {
                Tuple<double, double> followLeft = positions[no + 1];
                Tuple<double, double> followRight = positions[m_numberOfLifters - no - 2];

                breakLoop = breakLoop || left.Item2.Ge(followLeft.Item1) || right.Item2.Le(followRight.Item1);
              }
              if (breakLoop)
              {
                break;
              }

            }
          }
        }
        // Leaves the while loop as well, since the inner break only ends the for loop.
        if(breakLoop)
        {
          break;
        }
        // move/test middle position
        if (m_numberOfLifters % 2 == 1 && validPositions[noPairs+1] == null)
        {
          // Runs only for an odd lifter count; the single middle position is tested alone and
          // widened with a null partner.
          ItGePoint3d middleCoord = null;
          var middle = positions[noPairs + 1];
          testValid &= testPosition(middle, out middleCoord, position);

          if(middleCoord != null)
          {
            validPositions[noPairs + 1] = new Tuple<ItGePoint3d, ItGePoint3d>(middleCoord, null);
          }
          else
          {
            Tuple<double, double> nullCoord = null;
            var newMiddle = positions[noPairs + 1];
            movePositions(ref newMiddle, ref nullCoord, position);
            positions[noPairs + 1] = newMiddle;
          }
        }
      }

      if (breakLoop)
        return Result.NoValidPosition;

      return Result.Success;
    }

    /// <summary>
    /// Falls back to m_numberOfLifters when no count is given; more than two lifters use the
    /// four-lifter layout, otherwise two symmetric positions. Each result entry starts as a
    /// zero-width window (v, v).
    /// </summary>
    private List<Tuple<double, double>> getStartPositions(ItSolid solid, Position position, Int32 minNo = -1)
    {
      if (minNo < 1)
        minNo = m_numberOfLifters;

      List<Tuple<double, double>> result = new List<Tuple<double, double>>();

      if (minNo > 2)
      {
        // a) more than two lifters 
        // left starts at border, others according to configuration values
        getStandardPositions4Lifters(solid, result, position);
      }
      else
      {
        // b) two lifters
        //   one standard lifter position

        //  Standard positioning starting from the edges of the wall and moving towards its center.

        // We want to shorten this distance by a configurable percentage.
        // The remaining distance is divided by 2 for getting the value of the offset
        // which will be added/substract to/from the middle of the main axis for getting
        // the standard positions of the lifters.
        // Especial attention in cases where the left/right locations are outside the wall limits
        // or outside the locations where we can put the lifters (taking in account the limit values:
        // m_leftLimit and m_rightLimit)

        getStandardPositions(solid, result, position);
      }

      return result;
    }
    
    /// <summary>
    /// Determine standard lifter placing on wall (two lifters)
    /// </summary>
    /// <param name="solid"></param>
    /// <param name="result"></param>
    /// <param name="position"></param>
    private void getStandardPositions(ItSolid solid, List<Tuple<double, double>> result, Position position)
    {
      // Centroid and extents come from the solid, while the clamping limits come from the part
      // extents set in create().
      ItGeBoundBlock3d bound = solid.getLocalExtents();
      ItGePoint3d cog = solid.LocalCentroid;

      // left/right depends on position (coordinates for position variable)
      double center = position == Position.Center ? cog.x : cog.z;
      // left     
      double leftVal = position == Position.Center ? bound.minPoint.x : (position == Position.Bottom ? bound.minPoint.z : bound.maxPoint.z);
      // right     
      double rightVal = position == Position.Center ? bound.maxPoint.x : (position == Position.Bottom ? bound.maxPoint.z : bound.minPoint.z);

      // The shorter centroid-to-border distance keeps the layout symmetric about the centroid.
      double mininumDistance = Math.Min(Math.Abs(center - leftVal), Math.Abs(center - rightVal));

      // Example: centroid at 3, borders at 0 and 7, so the distance is 3; with 25 percent the
      // factor is 1 - 0.5 = 0.5 and the offset 1.5, giving 1.5 and 4.5 before clamping.
      double positionPercentageFromBorder2Center = mininumDistance * (1 - (2 * m_StandardPosition2Lifters / 100));

      // Clamped into [m_leftLimit, m_rightLimit] so no start position lies inside the edge
      // distance.
      var left = Math.Max(center - positionPercentageFromBorder2Center, m_leftLimit);
      var right = Math.Min(center + positionPercentageFromBorder2Center, m_rightLimit); 

      result.Add(new Tuple<double, double>(left, left));
      result.Add(new Tuple<double, double>(right, right));
    }

    /// <summary>
    /// Determine standard lifters placing on wall (four lifters)
    /// </summary>
    /// <param name="result"></param>
    /// <param name="position"></param>
    private void getStandardPositions4Lifters(ItSolid solid, List<Tuple<double, double>> result, Position position)
    {
      // Returns four windows in order: outer left, middle left, middle right, outer right,
      // matching the mirrored pairing in moveToValidPositions.
      ItGeBoundBlock3d bound = solid.getLocalExtents();
      ItGePoint3d cog = solid.LocalCentroid;

      // left/right depends on position (coordinates for position variable)
      double center = position == Position.Center ? cog.x : cog.z;
      // left     
      double leftVal4Ext = position == Position.Center ? bound.minPoint.x : (position == Position.Bottom ? bound.minPoint.z : bound.maxPoint.z);
      // right     
      double rightVal4Ext = position == Position.Center ? bound.maxPoint.x : (position == Position.Bottom ? bound.maxPoint.z : bound.minPoint.z);

      // The shorter centroid-to-border distance again sets the scale for the offsets.
      double minimumDistance = Math.Min(Math.Abs(center - leftVal4Ext), Math.Abs(center - rightVal4Ext));

      // Same bounds as m_leftLimit and m_rightLimit for the pass, recomputed from the stored
      // extents.
      double leftBorder = position == Position.Center ? m_minX + m_minDistanceHorizontal : m_minZ + m_minDistanceHorizontal;
      double rightBorder = position == Position.Center ? m_maxX - m_minDistanceHorizontal : m_maxZ - m_minDistanceHorizontal;

      // first lifters
      double left = center - minimumDistance * (1 - (2 * m_StandardPosition4LiftersFirst / 100));
      double right = center + minimumDistance * (1 - (2 * m_StandardPosition4LiftersFirst / 100));

      // Example: distance 3 and first percentage 10 give a factor of 0.8, so the outer lifters
      // start at centroid -2.4 and +2.4, then are clamped to the borders.
      if (left.Lt(leftBorder))
      {
        left = leftBorder;
      }
      if (right.Gt(rightBorder))
      {
        right = rightBorder;
      }

      result.Add(new Tuple<double, double>(left, left));

      // middle lifters
      double positionPercentageFromBorder2Center = (100 - 2 * (m_StandardPosition4LiftersFirst + m_StandardPosition4LiftersSecond)) / 100;

      // Middle pair factor is (100 - 2 * (first + second)) / 100; with 10 and 26 that is 0.28, so
      // with distance 3 the middle lifters sit at centroid -0.84 and +0.84. These are not clamped.
      result.Add(new Tuple<double, double>(center - minimumDistance * positionPercentageFromBorder2Center, center - minimumDistance * positionPercentageFromBorder2Center));
      result.Add(new Tuple<double, double>(center + minimumDistance * positionPercentageFromBorder2Center, center + minimumDistance * positionPercentageFromBorder2Center));

      // last lifters
      result.Add(new Tuple<double, double>(right, right));
    }

    /// <summary>
    /// Both lifters of a pair use the same family symbol and the left-to-right vector as
    /// orientation; the right lifter is not placed when the left one fails.
    /// </summary>
    private Result insertPairOfLifters(Tuple<ItGePoint3d, ItGePoint3d> pair, Position position)
    {
      ItGePoint3d left = pair.Item1;
      ItGePoint3d right = pair.Item2;

      var symbol = getFamilySymbol();
      if (symbol == null)
        return Result.LifterError;

      // Direction is normalised later in placeLifter.
      ItGeVector3d direction = right - left;

      Result placeResult = placeLifter(symbol, left, direction, position);

      if (placeResult != Result.Success)
        return placeResult;

      placeResult = placeLifter(symbol, right, direction, position);

      return placeResult;
    }

    /// <summary>
    /// Casts a line from just beyond the point back along the probe direction against the solid's
    /// contours. Of the closest hits whose reference resolves to a PlanarFace, it takes the one
    /// whose normal is most aligned with the probe, then centres the point across that face with
    /// getInsertPoint. Returns null with LifterError when nothing is hit or no candidate is found;
    /// when no candidate is aligned enough it posts a failure and returns null.
    /// </summary>
    private ItGePoint3d CalculatePointForPlannarFaces(ItGePoint3d pointIn, Position position, ItSolid solid, out Result result, out Reference? reference)
    {
      reference = null;
      result = Result.Success;
      // Contours of the whole solid; each polyline carries a stable face reference used below.
      List<ItGePolyline2d> contours = solid.asPolyList(m_doc);

      ItGeVector3d planeNormal;
      switch (position)
      {
        case Position.Center:
          planeNormal = ItGeVector3d.kZAxis;
          break;
        default:
          planeNormal = ItGeVector3d.kXAxis.transformBy(m_ecsToWcs);
          break;
      }

      // Starts 0.01 ft outside along the probe so the backward line meets the face the point lies
      // on.
      var point = pointIn + (planeNormal * 0.01);
      var line = new ItGeLine3d(point, -planeNormal);

      // LifterError and a null point tell placeLifter to return without placing.
      if (!line.intersectWith(contours, out List<Tuple<ItGePoint3d, ItGePolyline2d>> intersectoins))
      {
        result = Result.LifterError;
        return null;
      }
           
      double lengthMin = Double.MaxValue;
      var intersectoinsMin = new List<Tuple<Tuple<ItGePoint3d, ItGePolyline2d>, double>>();
      //find min distance
      foreach (Tuple<ItGePoint3d, ItGePolyline2d> intersection in intersectoins)
      {
        var lengthNew = Math.Abs((intersection.Item1 - point).length());
        // Only hits strictly closer than the current minimum are considered, so lengthMin tracks
        // the nearest hit found so far.
        if (lengthNew.Lt(lengthMin))
        {
                var faceReference =
                    Reference.ParseFromStableRepresentation(m_doc, intersection.Item2.reference);
          if (faceReference is null) continue;

          var pFace =
                  m_part.Element.GetGeometryObjectFromReference(faceReference) as PlanarFace;
          if (pFace is null) continue;

          // Absolute cosine between the face normal at UV zero and the probe; 1 means the face is
          // square to the probe.
          var product = Math.Abs(pFace.ComputeNormal(UV.Zero).DotProduct((XYZ)planeNormal));

          if (intersectoinsMin.Any())
          {
            var currentMinLength = Math.Abs((intersectoinsMin.First().Item1.Item1 - point).length());
            if (currentMinLength.Gt(lengthNew))
            {
              intersectoinsMin.Clear();
            }
          }
          intersectoinsMin.Add(Tuple.Create(intersection,product));
          
          lengthMin = lengthNew;
        }
      }

      if (intersectoinsMin.none())
      {
        ItDebug.assert(false, "No suitable ReferenceWithContext found in 'ItLiftersWall.placeLifter'!");
        result = Result.LifterError;
        return null;
      }
      
      Tuple<ItGePoint3d, ItGePolyline2d> maximumIntersectionPoint = null;

      var max = Double.MinValue;
      // Center pass uses a vertical probe, so this flag is true for Center.
      var isBottom = position == Position.Center;

      foreach (var tuple in intersectoinsMin)
      {
        var product = tuple.Item2;
        // Center candidates must exceed _limitAngle as well as the current best; other passes
        // accept any larger value.
        if ((isBottom && product.Gt(Math.Max(max,_limitAngle))) || (!isBottom && product.Gt(max)))
        {
          maximumIntersectionPoint = tuple.Item1;
          max = tuple.Item2;
        }
      }

      // Result stays Success here, so placeLifter returns Success without placing this lifter.
      if (maximumIntersectionPoint == null)
      {
        ItFailures.PostFailure(ItFailures.LiftersNoValidPositions, m_part.Id);
        return null;
      }

      // The reference is parsed again from the winner's stable representation and becomes the host
      // reference in placeLifter.
      reference = Reference.ParseFromStableRepresentation(m_doc, maximumIntersectionPoint.Item2.reference);
      point = getInsertPoint(pointIn, reference);
      return point;
    }

    /// <summary>
    /// Used when a face crossed by the probe is curved. The point is first centred across the wall
    /// thickness, then moved to the nearest solid face crossed by an unbound line along the probe
    /// direction. That face's reference is returned.
    /// </summary>
    private ItGePoint3d CalculatePointForNONPlannarFaces(ItGePoint3d pointIn, Position position, ItSolid itSolid, out Result result, out  Reference? reference)
    {
      // Centring across the thickness first places the probe line inside the wall's footprint.
      var point = getInsertPointNonPlannarFace(pointIn, itSolid.Solid);
      result = Result.Success;
      reference = null;

      //intersect with solid to relocate nonplanar to solid (points are outside of solid)
      ItGeVector3d planeNormal;
      switch (position)
      {
        case Position.Center:
          planeNormal = ItGeVector3d.kZAxis;
          break;
        default:
          planeNormal = ItGeVector3d.kXAxis.transformBy(m_ecsToWcs);
          break;
      }

      var p = point + (planeNormal * 0.01);
      // The line is unbound, so hits on both sides of the shifted point are considered and the
      // nearest one wins.
      var l = Line.CreateUnbound(p.asXYZ(), planeNormal.asXYZ());
      var solid = itSolid.Solid;
      // A null intersected face marks that no hit was recorded.
      var t = (Point: XYZ.Zero, Length: Double.MaxValue);
      Face? inteserctedFace = null;
      // Every face of the solid is tested; each overlap point closer than the best so far replaces
      // it along with its face.
      foreach (Face face in solid.Faces)
      {
        IntersectionResultArray intersections = new IntersectionResultArray();
        if (face.Intersect(l, out intersections) == SetComparisonResult.Overlap)
        {
          foreach (IntersectionResult ir in intersections)
          {
            var distance = ir.XYZPoint.DistanceTo(point.asXYZ());
            if(distance < t.Length)
            {
              t = (Point: ir.XYZPoint, Length: distance);
              inteserctedFace = face;
            }
          }
        }
      }
      // LifterError here makes placeLifter stop this pair.
      if (inteserctedFace == null)
      {
        ItFailures.PostFailure(ItFailures.LiftersNoValidPositions, m_part.Id);
        result = Result.LifterError;
        return null;
      }
      reference = inteserctedFace.Reference;
      return t.Point.asPoint();
    }

    /// <summary>
    /// Chooses the planar or non-planar projection, creates a face-hosted family instance with the
    /// part as host, tags it and stores lifter data, adds it to the assembly and fires the creation
    /// event. Returns LifterError when no reference is found or the instance is not created.
    /// </summary>
    private Result placeLifter(FamilySymbol symbol, ItGePoint3d point, ItGeVector3d direction, Position position)
    {
      //----place----
      direction = direction.normal();
      ItSolid solid = m_part.getSolid(false, null, true, true);
      Result result;

      Reference? reference = null;

      // The choice only asks whether every face crossed by the probe is planar or revolved; any
      // other crossed face selects the non-planar path.
      if (AreIntersectingFacesPlannar(point, position, solid))
      {
          point = CalculatePointForPlannarFaces(point, position, solid, out result, out reference);
          if (point.isNull()) return result;
          if (reference.isNull()) return Result.LifterError;
      }
      else
      {
          point = CalculatePointForNONPlannarFaces(point, position, solid, out result, out reference);
          if(point.isNull()) return result;
          if (reference.isNull()) return Result.LifterError;
      }

      FamilyInstance lifter = null;

      try
      {
        // Exceptions from creation are swallowed; a null lifter then returns LifterError below.
        lifter = m_doc.createNewFamilyInstance(reference, point, direction, symbol, m_part.Id);
      }
      catch (Exception e)
      {
        e.unused();
      }

      if (lifter.isNotNull())
      {
        lifter.setPrecastElementType(PrecastElementType.Lifter);

        ItLiftersWallData lifterData = new ItLiftersWallData();
        lifterData.hostMayNotBeNull = true;
        lifterData.isIdatCreated = true;

        // A lifter may now be resetted, if his part 
        // was resetted.
        lifterData.resetWithPart = true;

        // Insert point is stored in the part's local coordinates through the inverse ECS.
        lifterData.insertPoint = point.transformBy(m_part.ecsInverse());
        lifterData.position = position;
        lifterData.uniqueOwner = m_part.UniqueId;
        lifter.save(lifterData, ItBase.guid);

        if (m_elementData != null)
          m_elementData.liftersIds.Add(lifter.UniqueId);

        //-----------------------------------------------------
        //b) add lifter to assembly instance
        //The new part has to be added to the same assembly instance
        //where the original element is a part of
        if (m_part.AssemblyInstanceId.isValid())
        {
          // The lifter joins the part's assembly so it stays grouped with the wall.
          var assembly = m_doc.GetElement(m_part.AssemblyInstanceId) as AssemblyInstance;
          assembly.AddMemberIds(new[] { lifter.Id });
        }

        lifter.setShellType(m_part);
        lifter.setMountingPartSide();

        SplitIntEvents.OnInternalLifterBracingCreated(lifter.Id);
      }
      else
      {
        return Result.LifterError;
      }
      return Result.Success;
    }

    /// <summary>
    /// Centres the point across the chosen face: the face is found in a fresh solid by its stable
    /// reference, its outline is cut with a line through the point, and with at least two hits the
    /// point becomes the midpoint of their extents. Otherwise the point is kept.
    /// </summary>
    protected virtual ItGePoint3d getInsertPoint(ItGePoint3d point, Reference reference)
    {
      //get all vertexpoints from planarface           
      ItGeTol tol = new ItGeTol { equalPoint = ItConstants.EpsilonForEdgeArray };

      ItSolid solid = m_part.getSolid(false, null, true, true);
      var face = solid.findFace(reference.ConvertToStableRepresentation(m_doc));
      var contour = face.asPolyList(m_doc, tol);

      //intersect line from startposition
      var vector = ItGeVector3d.kYAxis;
      vector.transformBy(m_ecsToWcs);
      contour.intersectWith(new ItGeLine3d(point, vector), out var intersections);

      //ergebnis halbieren
      if (intersections.isNotNull() && intersections.Count > 1
          && intersections.extents(out var min, out var max))
        point = min + (max - min) / 2.0;

      return point;
    }
    /// <summary>
    /// Cuts every solid face with an unbound line along the wall's Y direction through the point.
    /// With two or more hits the point moves to the midpoint of their extents, for example hits at
    /// y 0 and y 0.8 give y 0.4; otherwise it is returned unchanged.
    /// </summary>
    private ItGePoint3d getInsertPointNonPlannarFace(ItGePoint3d point, Solid solid)
    {
      ItGeTol tol = new ItGeTol { equalPoint = ItConstants.EpsilonForEdgeArray };

      var vector = ItGeVector3d.kYAxis.transformBy(m_ecsToWcs);
      var p = point + vector * 0.01;
      Curve l = Line.CreateUnbound(p.asXYZ(), vector.asXYZ());
      List<ItGePoint3d> intersections = new List<ItGePoint3d>();
      foreach (Face face in solid.Faces)
      {
        IntersectionResultArray inter = new IntersectionResultArray();
        if (face.Intersect(l, out inter) == SetComparisonResult.Overlap)
        {
          foreach (IntersectionResult ir in inter)
          {
            intersections.Add(ir.XYZPoint.asPoint());
          }
        }
      }
      //ergebnis halbieren
      if (intersections.isNotNull() && intersections.Count > 1
          && intersections.extents(out var min, out var max))
        point = min + (max - min) / 2.0;

      return point;
    }

    /// <summary>
    /// Widens a window by one step in each direction: the left window's Item1 goes down and Item2
    /// goes up, the right window's Item1 goes up and Item2 goes down. Null windows are left
    /// untouched.
    /// </summary>
    protected virtual void movePositions(ref Tuple<double, double> left, ref Tuple<double, double> right, Position position)
    {
      if (left is not null)
        left = new Tuple<double, double>(left.Item1 - m_Step, left.Item2 + m_Step);

      if (right is not null)
        right = new Tuple<double, double>(right.Item1 + m_Step, right.Item2 - m_Step);
    }

    /// <summary>
    /// A pair is valid only when both windows yield a coordinate; otherwise coordinates is null and
    /// the pair is widened again.
    /// </summary>
    private bool testPositionsPair(Tuple<double, double> left, Tuple<double, double> right, out Tuple<ItGePoint3d, ItGePoint3d> coordinates, Position position)
    {
      coordinates = null;
      bool result = false;

      var newRanges0 = testPosition(left, out var coordinate0, position);
      var newRanges1 = testPosition(right, out var coordinate1, position);

      if (newRanges0 && newRanges1)
      {
        result = true;
        coordinates = new Tuple<ItGePoint3d, ItGePoint3d>(coordinate0, coordinate1);
      }

      return result;
    }

    /// <summary>
    /// Tries the window's outer value first and uses the inner value only when the outer one fails.
    /// </summary>
    private bool testPosition(Tuple<double, double> pos, out ItGePoint3d coordinate, Position position)
    {
      var result = testPositionValue(pos.Item1, out coordinate, position);
      if (!result)
        result = testPositionValue(pos.Item2, out coordinate, position);

      return result;
    }

    /// <summary>
    /// Asks getIntersections for two wall points at this position. Center requires the first point
    /// to lie at least m_minDistanceVertical above the second in z and builds the coordinate at x =
    /// pos on the first point. Other passes require the same clearance along x and build the
    /// coordinate at mid thickness with z = pos. Coordinates are built in local space and then
    /// passed through transformBy with the ECS-to-WCS matrix.
    /// </summary>
    protected virtual bool testPositionValue(double pos, out ItGePoint3d coordinate, Position position)
    {
      coordinate = null;

      var intersections = getIntersections(pos, position);
      if (!intersections.Any()) return false;

      var result = false;
      
        if (position == Position.Center)
        {
            // Example: first point at z 3.0 over an opening edge at z 2.3 gives 0.7, which passes
            // the default clearance of 0.5 m.
            result = intersections.isNotNull()
                     && intersections.Count > 1
                     && (intersections[0].z - intersections[1].z).Ge(m_minDistanceVertical);
            if (result)
            {
                coordinate = new ItGePoint3d(pos, intersections[0].y, intersections[0].z);
                coordinate.transformBy(m_ecsToWcs);
            }
        }
        else
        {
            // other positions: wall-axis in y-Direction
            result = intersections.Count > 1 && (intersections[0].x - intersections[1].x).Ge(m_minDistanceVertical);

            if (result)
            {
                coordinate = new ItGePoint3d(intersections[0].x, (m_minY + m_maxY) / 2, pos);
                coordinate.transformBy(m_ecsToWcs);
            }
        }

      return result;
    }

    /// <summary>
    /// Center casts a vertical line at x = pos on the front plane (y = m_minY) and on the back
    /// plane (y = m_maxY). Other passes first take an X from the top-view contour and cast lines
    /// along X at height z = pos. Each side yields up to two points, the side with the smaller span
    /// is kept, and every point is moved to mid thickness.
    /// </summary>
    private List<ItGePoint3d> getIntersections(double pos, Position position)
    {
      var lineDirection = position == Position.Center ? ItGeVector3d.kZAxis : ItGeVector3d.kXAxis;
      var lineX = position == Position.Center ? 0 : pos;
      
      var posY = pos;
      if (position != Position.Center)
      {
        // The cut runs along X through the top-view outline, and the first hit after sorting
        // supplies the X used for the side lines.
        var cuttingLine = new ItGeLine3d(new ItGePoint3d(posY, 0, m_topViewContour.First().origin.z), ItGeVector3d.kXAxis);
        var bSuccess = m_topViewContour.intersectWith(cuttingLine, out var hits);
        if(!bSuccess || hits.Count < 1)
        {
          ItDebug.assert(false, "Check why there is no intersection between top contour and center line of wall");
          return new List<ItGePoint3d>();
        }
          
        hits.Sort(GeometryComparer.cmpPoint3dXMaxMin);
        posY = hits.First().x;
      }

      // Front line starts on the minimum-Y face and back line on the maximum-Y face, both along
      // the pass direction.
      var start = new ItGePoint3d(posY, m_minY, lineX);
      var end = new ItGePoint3d(posY, m_maxY, lineX);

      ItGeLine3d lineInError = new ItGeLine3d(start, lineDirection);
      ItGeLine3d lineAfterError = new ItGeLine3d(end, lineDirection);

      var comparer = position == Position.Center ? GeometryComparer.cmpPoint3dZMaxMin : GeometryComparer.cmpPoint3dXMaxMin;
      var innerPoints = getIntersectionsOnFace(true, lineInError, comparer, position);
      var outerPoints = getIntersectionsOnFace(false, lineAfterError, comparer, position);

      List<ItGePoint3d> result = null;
      // The front pair is required; back hits alone leave result null and an empty list is
      // returned.
      if (innerPoints.Count > 1)
      {
          result = new List<ItGePoint3d> { innerPoints[0], innerPoints[1] };
      }
      
        if (position == Position.Center)
        {
            // Center keeps the back pair when its z span is smaller, so the clearance test uses
            // the tighter side.
            if (outerPoints.Count > 1 && result.isNotNull() && (innerPoints[0].z - innerPoints[1].z).Gt(outerPoints[0].z - outerPoints[1].z))
                result = new List<ItGePoint3d> { outerPoints[0], outerPoints[1] };
        }
        else
        {
            if (innerPoints.Count > 1 && outerPoints.Count > 1 && result.isNotNull())
            {
                outerPoints[0].x = posY;
                innerPoints[0].x = posY;
                if ((Math.Abs(innerPoints[0].x - innerPoints[1].x)).Gt(Math.Abs(outerPoints[0].x - outerPoints[1].x)))
                    result = new List<ItGePoint3d> { outerPoints[0], outerPoints[1] };
            }
        }

        if (result.isNotNull())
      {
        // Points are set to mid thickness so the later coordinate lies inside the wall.
        result.ForEach(pt => pt.y = ((m_minY + m_maxY) * 0.5));
        return result;
      }
      return new List<ItGePoint3d>();
    }

    /// <summary>
    /// Intersects the line with the front or back outline, keeps only points on the line, removes
    /// duplicates and sorts them. When the line also crosses openings, it returns the last outline
    /// point beyond the first opening point together with that opening point, so the span measures
    /// material above the opening. Without openings it returns the first two outline points, or
    /// nothing when Center gets an odd or zero count.
    /// </summary>
    private List<ItGePoint3d> getIntersectionsOnFace(bool bFront, ItGeLine3d line, IComparer<ItGePoint3d> comparer, Position position = Position.Center)
    {
      var hitsFront = bFront ? line.intersectWith(m_frontalContour, out List<ItGePoint3d> intersections) : line.intersectWith(m_backContour, out intersections);
      var result = new List<ItGePoint3d>();

      if (!hitsFront)
        return result;

      List<ItGePoint3d> intersectionsFace = new List<ItGePoint3d>();
      intersections.ForEach(intPt =>
      {
        if (line.distanceTo(intPt).Eq(0.0))
          intersectionsFace.Add(intPt);
      });

      // Equal points from shared edges of adjacent outline segments are removed so the count
      // parity check below is meaningful.
      intersectionsFace = intersectionsFace.Distinct(ItComparerFactory.getEqualComparer<ItGePoint3d>((t1, t2) => t1.Equals(t2), t1 => t1.GetHashCode())).ToList();

      intersectionsFace.Sort(comparer);

      //can intersection lead to ambigous results because of non coplanar contours or wall-openings
      var hitsOpen = bFront ? line.intersectWith(m_frontalOpeningsContour, out List<ItGePoint3d> intersectionsOpen) : line.intersectWith(m_backOpeningsContour, out intersectionsOpen);

      if (hitsOpen) // filter outside of contour
      {
        intersectionsOpen.Sort(comparer);

        // Center compares z and other passes compare x with the first sorted opening point.
        var hitPoint = position == Position.Center ? intersectionsFace.LastOrDefault(pointCmp => pointCmp.z > intersectionsOpen[0].z) : intersectionsFace.LastOrDefault(pointCmp => pointCmp.x > intersectionsOpen[0].x);

        if (hitPoint.isNotNull())
        {
          result.Add(hitPoint);
          result.Add(intersectionsOpen[0]);
        }
      }
      else if (position == Position.Center)
      {
        // An even count means the line enters and leaves the outline; odd counts are rejected for
        // Center.
        if (intersectionsFace.Count > 0 && intersectionsFace.Count % 2 == 0)
        {
          result.Add(intersectionsFace[0]);
          result.Add(intersectionsFace[1]);
        }
        else
        {
          ItDebug.assert(intersectionsFace.Count != 0, "Intersection line doesn't intersect the wall contour");
          ItDebug.assert(intersectionsFace.Count != 2, "Concave wall contours are not 'yet' supported!");
        }
      }
      else // if we're on top or bottom, we're always supposed to get 2 intersections

      {
        // Side passes accept any count of at least two and use the first two sorted points.
        if (intersectionsFace.Count >= 2)
        {
          result.Add(intersectionsFace[0]);
          result.Add(intersectionsFace[1]);
        }
      }

      return result;
    }

    /// <summary>
    /// Symbol is looked up by product type, family name and type with ForceLoad; it is fetched
    /// again for every pair placed.
    /// </summary>
    private FamilySymbol getFamilySymbol()
    {
      FamilySymbol symbol = m_doc.getSymbol(m_part.productType(), FamilyGroup.Double, m_familyName,
                                            m_familyType, LoadBehaviour.ForceLoad);

      return symbol;
    }

    /// <summary>
    /// Removal of this part's lifters is handed to ElementsRemoval with the Lifter data type.
    /// </summary>
    public void delete()
    {
      ElementsRemoval removal = new ElementsRemoval(m_part);
      removal.execute(ProcessType.Delete, XDataType.Lifter);
    }
    /// <summary>
    /// Centres the point across the thickness and casts an unbound line along the probe direction
    /// through the solid. Returns false as soon as a crossed face is neither planar nor a
    /// RevolvedFace, and true otherwise, including when no face is crossed.
    /// </summary>
    public bool AreIntersectingFacesPlannar(ItGePoint3d point, Position position, ItSolid solid)
    {
      var pointIn = getInsertPointNonPlannarFace(point, solid.Solid);
      
      ItGeVector3d planeNormal;
      switch (position)
      {
        case Position.Center:
          planeNormal = ItGeVector3d.kZAxis;
          break;
        default:
          planeNormal = ItGeVector3d.kXAxis.transformBy(m_ecsToWcs);
          break;
      }
      var shiftedPoint = pointIn + (planeNormal * 0.01);
      var line = Line.CreateUnbound(shiftedPoint.asXYZ(), planeNormal.asXYZ());
      var t = (Point: XYZ.Zero, Length: Double.MaxValue);

      foreach (var face in solid.Faces)
      {
        var intersections = new IntersectionResultArray();
        if (face.Face.Intersect(line, out intersections) == SetComparisonResult.Overlap)
        {
          if (!(face.IsPlanar || face.Face is RevolvedFace))
            return false;
        }
      }
      return true;
    }
  }
}
