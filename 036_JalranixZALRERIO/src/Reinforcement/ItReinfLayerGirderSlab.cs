using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Reinforcement
{
  /// <summary>
  /// Reinforcment.Wire to create Girder at Top. Corresponding Lib name ItReinfLayerGirderSlab
  /// </summary>
  [DataContract]
  public class ItReinfLayerGirderSlab : ItReinfLayerGirder
  {
    /// <summary>
    /// Newly added as part of Visibility of PassThrough
    /// </summary>
    [DataMember]
    public bool OpeningPassthrough { get; set; }

    /// <summary>
    /// OffsetA towards end for hammer head girder
    /// </summary>
    [DataMember]
    public double OpeningOffsetA { get; set; }

    /// <summary>
    /// OffsetB towards start for hammer head girder
    /// </summary>
    [DataMember]
    public double OpeningOffsetB { get; set; }

    /// <summary>
    /// Empty Ctor in ReinfLayerGirderSlab
    /// </summary>
    public ItReinfLayerGirderSlab() : base()
    {
      init();
    }
    /// <summary>
    /// Ctor in ReinfLayerGirderSlab
    /// </summary>
    /// <param name="doc"></param>
    public ItReinfLayerGirderSlab(Document doc) : base(doc)
    {
      init();
    }
    /// <summary>
    /// Init used in ReinfLayerGirderSlab
    /// </summary>
    private void init()
    {
    }

    public ItReinfLayerGirderSlab(ItReinfLayerGirderSlab other) : base(other)
    {
      // The opening settings are copied here because the base copy does not know about them.
      OpeningPassthrough = other.OpeningPassthrough;
      OpeningOffsetA = other.OpeningOffsetA;
      OpeningOffsetB = other.OpeningOffsetB;
      init();
    }

    /// <summary>
    /// Ctor in ReinfLayerGirderSlab
    /// </summary>
    /// <param name="posLayer"></param>
    /// <param name="sGirderFamilyName"></param>
    /// <param name="sGirderFamilyType"></param>
    /// <param name="dirIrons"></param>
    /// <param name="numberOrDistance"></param>
    /// <param name="iNumber"></param>
    /// <param name="dDistance"></param>
    /// <param name="doc"></param>
    /// <param name="offset"></param>
    /// <param name="girderPassThrough"></param>
    public ItReinfLayerGirderSlab(PosReinfLayer posLayer, string sGirderFamilyName, string sGirderFamilyType,
      IronDirection dirIrons, NumberOrDistance numberOrDistance, int iNumber, double dDistance, double dMaxDistance, Document doc,
      ItOffsetArea offset = null, bool girderPassThrough = false, double openingOffsetA = 0.0, double openingOffsetB = 0.0)
      : base(posLayer, sGirderFamilyName, sGirderFamilyType, dirIrons, numberOrDistance, iNumber, dDistance, dMaxDistance, doc, offset)
    {
      OpeningPassthrough = girderPassThrough;
      OpeningOffsetA = openingOffsetA;
      OpeningOffsetB = openingOffsetB;
      init();
    }

    /// <summary>
    /// Specified how the slab and girder will relate to each other
    /// </summary>
    /// <param name="node"></param>
    /// <param name="reinfType"></param>
    /// <returns></returns>
    public override bool readFromConfig(ItCfgNode node, ReinforcementType reinfType = ReinforcementType.NotDefined)
    {
      // These values are read before the base class reads its own settings, so the base result
      // alone decides the return value.
      OpeningPassthrough = node["OpeningPassthrough"].value.asBool();
      OpeningOffsetA = node["OpeningOffsetA"].value.asDoubleCfg();
      OpeningOffsetB = node["OpeningOffsetB"].value.asDoubleCfg();

      return base.readFromConfig(node, reinfType);
    }

    /// <summary>
    /// Specified how the slab and girder will relate to each other
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    public override bool writeToConfig(ItCfgNode node)
    {
      // The key names must match the ones read in readFromConfig.
      node.appendChild("OpeningPassthrough").value = OpeningPassthrough.ToString();
      node.appendChild("OpeningOffsetA").value = OpeningOffsetA.toStringCfg();
      node.appendChild("OpeningOffsetB").value = OpeningOffsetB.toStringCfg();

      return base.writeToConfig(node);
    }

    /// <summary>
    /// Compiling Contour
    /// </summary>
    /// <param name="host"></param>
    /// <param name="solids"></param>
    /// <param name="positionReinfLayer"></param>
    /// <param name="dConcreteCover"></param>
    /// <param name="offset"></param>
    /// <param name="contours"></param>
    /// <param name="matPartToWcs"></param>
    /// <param name="horizontalSpDiam"></param>
    /// <param name="verticalSpDiam"></param>
    /// <param name="bIronHorizontal"></param>
    /// <param name="sideFaces"></param>
    /// <param name="bIgnoreHoles"></param>
    /// <returns></returns>
    public override ItReinfType.Result reinfContour(HostObject host, List<ItSolid> solids,
      PosReinfLayer positionReinfLayer, double dConcreteCover, ReinfOffset offset, out List<List<Curve>> contours,
      ItGeMatrix3d matPartToWcs, SpacingAndDiameter horizontalSpDiam, SpacingAndDiameter verticalSpDiam,
      bool bIronHorizontal = true, IList<Reference> sideFaces = null, bool bIgnoreHoles = false)
    {
      // Any side faces passed in are replaced. Bottom layers use the host's bottom faces and all
      // other positions use its top faces.
      sideFaces = positionReinfLayer == PosReinfLayer.Bottom ? HostObjectUtils.GetBottomFaces(host) : HostObjectUtils.GetTopFaces(host);

      //Set Opening
      offset.OpeningOffsets.OffsetA = OpeningOffsetA;
      // The opening offsets are written into the caller's offset object before the base call, so
      // the base calculation sees them. This also changes that object for the caller.
      offset.OpeningOffsets.OffsetB = OpeningOffsetB;

      // The opening passthrough setting is passed in the position of the ignore-holes flag, so the
      // caller's own flag is never used.
      return base.reinfContour(host, solids, positionReinfLayer, dConcreteCover, offset, out contours,
        matPartToWcs, horizontalSpDiam, verticalSpDiam, bIronHorizontal, sideFaces, OpeningPassthrough);
    }

    /// <summary>
    /// Compiling Contour
    /// </summary>
    /// <param name="host"></param>
    /// <param name="solids"></param>
    /// <param name="positionReinfLayer"></param>
    /// <param name="dConcreteCover"></param>
    /// <param name="offset"></param>
    /// <param name="contours"></param>
    /// <param name="matPartToWcs"></param>
    /// <param name="horizontalSpDiam"></param>
    /// <param name="verticalSpDiam"></param>
    /// <param name="bIronHorizontal"></param>
    /// <param name="sideFaces"></param>
    /// <param name="bIgnoreHoles"></param>
    /// <returns></returns>
    public override ItReinfType.Result reinfContour(HostObject host, List<ItSolid> solids,
      PosReinfLayer positionReinfLayer, double dConcreteCover, ReinfOffset offset, out List<ItGePolyline2d> contours,
      ItGeMatrix3d matPartToWcs, SpacingAndDiameter horizontalSpDiam, SpacingAndDiameter verticalSpDiam,
      bool bIronHorizontal = true, IList<Reference> sideFaces = null, bool bIgnoreHoles = false)
    {
      sideFaces = positionReinfLayer == PosReinfLayer.Bottom ? HostObjectUtils.GetBottomFaces(host) : HostObjectUtils.GetTopFaces(host);

      //Set Opening
      offset.OpeningOffsets.OffsetA = OpeningOffsetA;
      // Same opening offset and face selection as the curve-based overload above, here for
      // polyline contours.
      offset.OpeningOffsets.OffsetB = OpeningOffsetB;

      return base.reinfContour(host,
                                solids,
                                positionReinfLayer,
                                dConcreteCover,
                                offset,
                                out contours,
                                matPartToWcs,
                                horizontalSpDiam,
                                verticalSpDiam,
                                bIronHorizontal,
                                sideFaces,
                                OpeningPassthrough);
    }
    /// <summary>
    /// get ReinforcementType.AreaReinSlab
    /// </summary>
    /// <returns></returns>
    public override ReinforcementType getReinforcementType()
    {
      return ReinforcementType.AreaReinfSlab;
    }
    /// <summary>
    /// init runs before data members are restored, since deserialization does not call the
    /// constructors.
    /// </summary>
    [OnDeserializing]
    private void onDeserializing(StreamingContext context)
    {
      init();
    }
    /// <summary>
    /// Obtaining offsets
    /// </summary>
    /// <param name="dIntCover"></param>
    /// <param name="dExtCover"></param>
    /// <param name="dOtherCover"></param>
    /// <param name="dCover"></param>
    /// <param name="dOffset"></param>
    /// <param name="dOffsetStart"></param>
    /// <param name="dOffsetTop"></param>
    /// <param name="dOffsetBottom"></param>
    /// <param name="dOffsetEnd"></param>
    public override void getOffsets(double dIntCover, double dExtCover, double dOtherCover, out double dCover,
        out double dOffset, out double dOffsetStart, out double dOffsetTop, out double dOffsetBottom, out double dOffsetEnd)
    {
      // A slab girder never takes cover along the chord; only the side offset applies normal to
      // it.
      dCover = 0.0;                                     // concrete cover parallel to the chord
      dOffset = offset.getOffset(OffsetArea.Side, dIntCover); // concrete cover normal to the chord
      // Each offset counts as set only when it differs from zero within the comparison tolerance;
      // an unset offset falls back to the other cover.
      dOffsetStart = offset[OffsetArea.Start].Ne(0.0, -1.0) ? offset[OffsetArea.Start] : dOtherCover;
      // When the layer is laid out by Distance, any configured end offset is ignored and the other
      // cover is used instead, because the girder count is derived from the spacing rather than
      // fitted between both ends.
      dOffsetEnd = offset[OffsetArea.End].Ne(0.0, -1.0) && numberOrDistance != NumberOrDistance.Distance ? offset[OffsetArea.End] : dOtherCover;
      dOffsetBottom = offset[OffsetArea.Bottom].Ne(0.0, -1.0) ? offset[OffsetArea.Bottom] : dOtherCover;
      dOffsetTop = offset[OffsetArea.Top].Ne(0.0, -1.0) ? offset[OffsetArea.Top] : dOtherCover;
    }
    /// <summary>
    /// Vertical position
    /// </summary>
    /// <param name="part"></param>
    /// <param name="dOffset"></param>
    /// <returns></returns>
    public override double zPosition(RevitElement<Part> part, double dOffset)
    {
      double dZPos = -part.thickness() / 2 + dOffset;
      if (posReinfLayer == PosReinfLayer.Top)
      {
        // Top layers are measured down from the upper face and all others up from the lower face,
        // both relative to mid-thickness. For example, with a thickness of 0.2 and an offset of
        // 0.03, a top layer sits at 0.07 and a bottom layer at -0.07.
        dZPos = part.thickness() / 2 - dOffset;
      }
      return dZPos;
    }
    /// <summary>
    /// Postion
    /// </summary>
    /// <param name="dOffset"></param>
    /// <returns></returns>
    public override ItGeMatrix3d translation(double dOffset)
    {
      ItGeMatrix3d trans = new ItGeMatrix3d();
      // The translation follows the same sign rule as zPosition: upward for Top, downward
      // otherwise.
      trans.setToTranslation(new ItGeVector3d(0.0, 0.0, posReinfLayer == PosReinfLayer.Top ? dOffset : -dOffset));
      return trans;
    }
    /// <summary>
    /// Normal in all cases for Top and Bottom reinforcement pointing down
    /// </summary>
    /// <param name="part"></param>
    /// <returns></returns>
    public override ItGeVector3d normal(RevitElement<Part> part)
    {
      // Top and bottom layers share one downward normal, so the layer position affects only z and
      // the translation.
      return -ItGeVector3d.kZAxis;
    }
    /// <summary>
    /// Determines the XPositions for a slab girder based on the extents and offsets, if any - if there is nothing left to drawn, returns an empty list
    /// </summary>
    /// <param name="extents">the maximum bound box for this part</param>
    /// <param name="part">the part to use for obtaining data</param>
    /// <param name="contours">(out) the cleaned up list of contours</param>
    /// <param name="offsetStart">the start offset</param>
    /// <param name="offsetEnd">the end offset</param>
    /// <returns>a list of x positions</returns>
    public override List<double> determineXPositions(ItGeBoundBlock3d extents, Part part,
    ref List<ItGePolyline2d> contours, double offsetStart = 0.0, double offsetEnd = 0.0)
    {
      double dWidth = extents.maxPoint.x - extents.minPoint.x - (offsetStart + offsetEnd);
      // Start and end offsets that together reach or exceed the part width leave no room for any
      // girder. This is reported as a failure rather than returning an empty list.
      if (dWidth.Le(0.0, -1.0))
      {
        throw new ReinforcementFailureException("Verify offsets.");
      }

      int numberBoundaries = -1;
      double dDistanceBoundaries = -1.0;
      double dAdditionalOffset = 0.0;
      calculateNoAndDistance(dWidth, out numberBoundaries, out dDistanceBoundaries, out dAdditionalOffset);

      List<double> toReturn_XPositions = new List<double>();
      // A count or spacing that was never calculated (still -1) yields an empty list, meaning
      // there is nothing to draw.
      if (numberBoundaries <= 0 || dDistanceBoundaries.Le(0.0, -1.0))
        return toReturn_XPositions;


      // Positions run from the minimum x of the extents, shifted by the start offset plus any
      // additional offset from the count calculation.
      double dXPos = extents.minPoint.x + dAdditionalOffset + offsetStart;
      for (int i = 0; i < numberBoundaries; ++i)
      {
        toReturn_XPositions.Add(dXPos + i * dDistanceBoundaries);
      }
      return toReturn_XPositions;
    }
    /// <summary>
    /// Determines the iNumber, dDistance and dAdditionalOffset
    /// </summary>
    /// <param name="dWidth"></param>
    /// <returns></returns>
    protected override bool calculateNoAndDistance(double dWidth, out int iNumber, out double dDistance, out double dAdditionalOffset)
    {
      bool valueCalculated = false;
      iNumber = -1;
      dDistance = -1.0;
      dAdditionalOffset = 0.0;

      switch (numberOrDistance)
      {
        case NumberOrDistance.Number:
          return base.calculateNoAndDistance(dWidth, out iNumber, out dDistance, out dAdditionalOffset);
        case NumberOrDistance.Distance:
          // A zero or negative distance leaves the outputs at -1, so no girders are produced.
          if (distance.Gt(0.0, -1.0))
          {
            dDistance = distance;

            double dQuotient = dWidth / distance;
            // One girder more than the whole number of spacings that fit, so both ends are
            // covered. For example, a width of 2.5 at a distance of 0.6 gives a quotient of 4.16,
            // so 5 girders at 0, 0.6, 1.2, 1.8 and 2.4. The leftover 0.1 stays at the end and no
            // additional offset is applied.
            iNumber = (int)Math.Truncate(dQuotient) + 1;
            return true;
          }
          break;
        case NumberOrDistance.MaxDistance:
          return base.calculateNoAndDistance(dWidth, out iNumber, out dDistance, out dAdditionalOffset);
      }
      // This is reached only for Distance with no usable spacing, or for a mode not handled above;
      // the result is then false with a count of -1.
      return valueCalculated;
    }
    /// <summary>
    /// Calculates the point where the girder positioned at dPos hits the bounding volume
    /// </summary>
    /// <param name="dPos">the xPos of the girder</param>
    /// <param name="extents">the max bounding volume</param>
    /// <param name="dYPos">the yPos of the host</param>
    /// <returns>the segment of the girder inside the host</returns>
    public override ItGeLineSeg3d girderSegmentAt(double dPos, ItGeBoundBlock3d extents, double dYPos)
    {
      // The segment is extended by one unit past the extents in y on both sides, so that later
      // intersections with the contour are found at the real boundary rather than missed at the
      // edge. It lies at the minimum z of the extents.
      return new ItGeLineSeg3d(new ItGePoint3d(dPos, extents.minPoint.y - 1.0, extents.minPoint.z),
        new ItGePoint3d(dPos, extents.maxPoint.y + 1.0, extents.minPoint.z));
    }
    /// <summary>
    /// Copies the data from the interface to the current object
    /// </summary>
    /// <param name="reinfLayer">the source reinfLayer</param>
    /// <returns>true if the data was through (deep) copy</returns>
    public override bool copyFrom(ItReinfLayer reinfLayer)
    {
      // When the base copy fails, this returns false before the null check, leaving this object's
      // opening fields unchanged.
      if (!base.copyFrom(reinfLayer)) return false;

      if (reinfLayer.isNull())
      {
        init();
        return false;
      }

      ItReinfLayerGirderSlab girderSlab = reinfLayer as ItReinfLayerGirderSlab;
      // A source of another layer type copies only the base data and then reports false.
      if (girderSlab.isNull())
        return false;

      OpeningPassthrough = girderSlab.OpeningPassthrough;
      OpeningOffsetA = girderSlab.OpeningOffsetA;
      OpeningOffsetB = girderSlab.OpeningOffsetB;

      return true;
    }
    public override bool Equals(ItReinfLayer other)
    {
      if (other == null) return false;
      if (ReferenceEquals(this, other))
        return true;
      if (!base.Equals(other))
        return false;
      var sother = other as ItReinfLayerGirderSlab;
      if (sother.isNull())
        return false;
      // Offsets are compared exactly, with no tolerance, unlike the offset checks in getOffsets.
      if (OpeningPassthrough != sother.OpeningPassthrough ||
          OpeningOffsetA != sother.OpeningOffsetA ||
          OpeningOffsetB != sother.OpeningOffsetB)
        return false;

      return true;
    }

    protected override void ModifySegmentsByInLengthOffset(IList<ItGeLineSeg3d> segments,
      List<ItGePolyline2d> contours, double offsetStart, double offsetEnd)
    {
      // An empty or null list of segments or contours leaves the segments untouched.
      if (segments.isNull() || segments.Count < 1) return;

      if (contours.isNull() || contours.Count < 1) return;
      ItGeLineSeg3d segFirst, segLast;
      GetFirstAndLastSegment(segments, out segFirst, out segLast);

      //since the contours have been altered earlier by a offset - they need to be adjusted

      List<ItGePolyline2d> workingContours = copyContours(contours);
      int i = -1;
      foreach (var contour in workingContours)
      {
        //found 2 points are on curve - need to see if they are closed segments or need additional Point3d check
        i = contour.isOnCurveIndex(segLast.endPoint);
        // The contours were shifted earlier by the in-length offsets, so the edges touching the
        // outer segment ends are moved back by those offsets. A copy is modified so the caller's
        // contours stay unchanged.
        contour.move(i, -offsetEnd);
        i = contour.isOnCurveIndex(segFirst.startPoint);
        contour.move(i, -offsetStart);
      }

      //to get segFirst.Start always positive
      List<ItGePoint3d> intersections;
      // The ray runs backwards from the end of the first segment through its start. The
      // intersection with the smallest y becomes the new start, which extends the segment to the
      // contour edge.
      ItGeRay3d ray = new ItGeRay3d(segFirst.endPoint, segFirst.startPoint);

      if (workingContours.intersectWith(ray, out intersections))
      {
        segFirst.startPoint = intersections.Min(GeometryComparer.cmpPoint3dOnVector(ItGeVector3d.kYAxis, -1));
      }

      //to get segLast.End always positive
      ray = new ItGeRay3d(segLast.startPoint, segLast.endPoint);
      // The ray runs forward along the last segment. The intersection with the largest y becomes
      // the new end.
      if (workingContours.intersectWith(ray, out intersections))
      {
        segLast.endPoint = intersections.Max(GeometryComparer.cmpPoint3dOnVector(ItGeVector3d.kYAxis, -1));
      }
    }
  }
}
