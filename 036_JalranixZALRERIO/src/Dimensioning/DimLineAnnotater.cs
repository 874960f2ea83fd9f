/*
 * Places a text note carrying a dimension's description next to that dimension's line in a view.
 * Annotate first measures the dimension's box in a rolled-back transaction, with the type's
 * prefix, suffix, tick, leader and width settings cleared. It then creates the note at the start
 * of the dimension curve, rotates it to follow the line, and moves it beside the box on the
 * requested side. Placement builds two planes the same way: one through a corner of the dimension
 * box, the other through the opposite corner of the note's box. Both are normal to the view's
 * right or up direction, and the move vector joins points projected onto them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Extensions;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Dimensioning;
using ElementType = Autodesk.Revit.DB.ElementType;

internal class DimLineAnnotater
{
  private readonly View _view;
  /// <summary>
  /// Spacing between dimension lines; GetDimLineRefPoint uses a tenth of it as the gap between the
  /// dimension box and the note.
  /// </summary>
  private readonly double _distanceDimLineToDimLine;
  private readonly Document _doc;

  public DimLineAnnotater(View view, double distanceDimLineToDimLine)
  {
    _view = view ?? throw new ArgumentNullException("view");
    _distanceDimLineToDimLine = distanceDimLineToDimLine;
    _doc = view.Document;
  }

  public void Annotate(Dimension dimension, ItLineToDimension dimensionData, IDimensioningOptions options)
  {
    // Nothing is placed when the description data is null or empty, or when no bounding box was
    // obtained for the dimension in this view.
    bool includeCommentary = !String.IsNullOrEmpty(dimensionData?.description);
    var
      dimLineBoundingBox
        = GetDimLineBoundingBox(dimension);
    if (includeCommentary && dimLineBoundingBox is not null)
    {
      ItGePoint3d insertPoint = GetTempInsertPoint(dimension);
      ElementId textNoteTypeId = GetTextNoteTypeId(options);
      // When neither the options nor the document yield a text type, a failure is posted against
      // the dimension and no note is created.
      if (textNoteTypeId.isInvalid())
      {
        ItFailures.PostFailure(ItFailures.TextNoteTypeNotFound, dimension.Id);
        return;
      }

      TextNote text = TextNote.Create(_doc, _view.Id, insertPoint, dimensionData.description, textNoteTypeId);
      // Regeneration comes before rotating and moving so the new note's center and view box are
      // current. Rotation comes before the move because the move is computed from the rotated
      // note's box.
      _doc.Regenerate();
      RotateToDimLine(text, dimension);
      MoveToCorrectPosition(text, (dimension, dimLineBoundingBox), dimensionData, _distanceDimLineToDimLine);
      // The note is saved with a description built from the dimension's UniqueId, tying the note
      // back to its dimension.
      var desc = new ItDescription(dimension.UniqueId);
      text?.save(desc, ItBase.guid, false);
    }
  }

  private ElementId GetTextNoteTypeId(IDimensioningOptions options)
  {
    // A type from the options takes priority; the document lookup runs only when options are null
    // or report no type.
    if (options is null || !options.GetTextNoteTypeId(out ElementId textNoteTypeId))
    {
      ElementType et = GetTextNoteType();
      textNoteTypeId = et?.Id ?? ElementId.InvalidElementId;
    }

    return textNoteTypeId;
  }

  private void RotateToDimLine(TextNote text, Dimension dimension)
  {
    if (text.isNull())
    {
      return;
    }

    ItGeVector3d dimLineDir = GetDimLineDirection(dimension);
    // A note is rotated only when the dimension line is not parallel to the view's right
    // direction, by the angle between them, about an axis through the note center along the view
    // direction.
    if (!dimLineDir.isParallelTo(_view.RightDirection.asVector()))
    {
      XYZ textCenter = text.GetCenter();
      Line axis = Line.CreateUnbound(textCenter, _view.ViewDirection);
      var angle = dimLineDir.angleTo(_view.RightDirection.asVector());
      ElementTransformUtils.RotateElement(_doc, text.Id, axis, angle);
    }
  }

  /// <summary>
  /// Localised style name, used both to find an existing text type and to name a duplicated one.
  /// </summary>
  private static readonly String
    _lclCfgTextStyle = RalraNia.Localisation.Localise("cfgPrecastTextStyle");

  private ItGePoint3d GetTempInsertPoint(Dimension dimension)
  {
    var curve = dimension.Curve;
    // Start of the dimension curve at raw parameter 0; only a temporary spot, since the note is
    // rotated and moved afterwards.
    var point = curve.Evaluate(0, false);
    var insertPoint = point.asPoint();
    return insertPoint;
  }

  private ElementType GetTextNoteType()
  {
    FilteredElementCollector col = new FilteredElementCollector(_doc);
    var textTypesList = col.OfClass(typeof(TextNoteType)).OfType<TextNoteType>().ToList();
    // Matching is by exact type name; without a match a new type is duplicated from an existing
    // one.
    var textType = textTypesList.FirstOrDefault(e => e.Name == _lclCfgTextStyle);
    if (textType is null)
      textType = CreateDefaultTextNoteType(textTypesList);

    return textType;
  }

  private static TextNoteType CreateDefaultTextNoteType(List<TextNoteType> textTypes)
  {
    // Duplicates the first text type in the document under the localised name. With no text types
    // at all the result is null, which GetTextNoteTypeId turns into an invalid id.
    TextNoteType textType = textTypes?.FirstOrDefault();
    TextNoteType tt = textType?.Duplicate(_lclCfgTextStyle) as TextNoteType;
    if (tt is not null)
    {
      // Each parameter is set only when the type has it, and the tab setting only when it is
      // writable.
      var tabWidthParam = tt.get_Parameter(BuiltInParameter.LEADER_TEXT_ELBOW_BEHIND_HORIZ);
      if (tabWidthParam.isNotNull() && !tabWidthParam.IsReadOnly)
        tabWidthParam.Set((int)TabStopPosition.Tap);

      var widthParam = tt.get_Parameter(BuiltInParameter.TEXT_WIDTH_SCALE);
      if (widthParam.isNotNull())
        widthParam.Set(2.0);
    }
    return tt;
  }

  private void MoveToCorrectPosition(
    TextNote text,
    (Dimension Dimension, BoundingBoxXYZ DimBox) dimensionContainer,
    ItLineToDimension dimData,
    double distanceDimLineToDimLine)
  {
    if (text.isNull())
    {
      return;
    }

    // Along the plane normal, the shift puts the chosen edge of the note's box on the chosen edge
    // of the dimension box plus the gap. Across the normal, it lines the note's center up with the
    // projected start of the dimension curve.
    var refDimLinePoint = GetDimLineRefPoint(dimensionContainer, dimData.position, distanceDimLineToDimLine);
    var refTextPoint = GetTextRefPoint(text, dimData.position);
    ItGeVector3d shift = refDimLinePoint - refTextPoint;
    ElementTransformUtils.MoveElement(_doc, text.Id, shift);
  }

  private ItGePoint3d GetDimLineRefPoint(
    (Dimension Dimension, BoundingBoxXYZ DimBox) dimensionContainer,
    ItLineToDimension.Position position,
    double distanceDimLineToDimLine)
  {
    ItGePlane refPlane = GetDimLineRefPlane(dimensionContainer, position);
    Curve curve = dimensionContainer.Dimension.Curve;
    var dimP = curve.Evaluate(0, false).asPoint();
    ItGePoint3d refPoint = dimP.orthoProject(refPlane);
    ItGeVector3d shift = (refPoint - dimP).normalize();
    // Pushes the point further along the direction from the curve start toward the plane; a
    // spacing of 5 adds 0.5.
    ItGePoint3d projRefPoint = refPoint + shift * distanceDimLineToDimLine / 10.0;
    return projRefPoint;
  }

  private ItGePlane
    GetDimLineRefPlane(
      (Dimension Dimension, BoundingBoxXYZ DimBox) dimensionContainer,
      ItLineToDimension.Position position)
  {
    ItGeVector3d basevector = GetPlaneNormal(position);
    ItGePoint3d point = GetDimLinePlaneBasePoint(dimensionContainer, position);
    ItGePlane plane = new(point, basevector);
    return plane;
  }

  private ItGeVector3d GetPlaneNormal(ItLineToDimension.Position position)
  {
    // Above, below and any other value use the view's right direction as the plane normal; left
    // and right use the up direction.
    var refDir = _view.RightDirection.Normalize().asVector();
    if (position is ItLineToDimension.Position.left or ItLineToDimension.Position.right)
      refDir
        =
        _view.UpDirection.Normalize()
          .asVector(); // view dependency, right dir for top-bottom pos and up as for right/left

    return refDir;
  }

  private ItGePoint3d GetDimLinePlaneBasePoint(
    (Dimension Dimension, BoundingBoxXYZ DimBox) dimensionContainer,
    ItLineToDimension.Position position)
  {
    ItGePoint3d point = GetPlaneBasePoint(position, dimensionContainer.DimBox, false);
    return point;
  }

  private ItGePoint3d GetPlaneBasePoint(ItLineToDimension.Position position, BoundingBoxXYZ box, bool isTextBox)
  {
    var viewRightDir = _view.RightDirection.asVector();
    var viewUpDir = _view.UpDirection.asVector();
    var viewZDir = _view.ViewDirection.asVector();
    ItGeBoundBlock3d boundBlock = new ItGeBoundBlock3d(box.Min.asPoint(), box.Max.asPoint());
    XYZ minBox = boundBlock.minPoint;

    XYZ maxBox = boundBlock.maxPoint;
    ItGePoint3d pt;
    // The dimension box and the note's box take opposite corners for each side, and XOR with an
    // inverted view swaps both. For example, for above in an uninverted view the dimension box
    // gives its min corner and the note's box its max; inversion reverses that.
    switch (position)
    {
      case ItLineToDimension.Position.above:
        var toInvert = IsViewRotated(viewRightDir, viewUpDir, viewZDir);
        pt = toInvert ^ isTextBox ? maxBox.asPoint() : minBox.asPoint();
        break;
      case ItLineToDimension.Position.left:
        toInvert = IsViewRotated(viewUpDir, viewRightDir, viewZDir);
        pt = toInvert ^ isTextBox ? maxBox.asPoint() : minBox.asPoint();
        break;
      case ItLineToDimension.Position.right:
        toInvert = IsViewRotated(viewUpDir, viewRightDir, viewZDir);
        pt = toInvert ^ isTextBox
          ? minBox.asPoint()
          : maxBox.asPoint(); // invert TextNote box and Dimension line box for right position
        break;
      case ItLineToDimension.Position.below:
        toInvert = IsViewRotated(viewRightDir, viewUpDir, viewZDir);
        pt = toInvert ^ isTextBox ? minBox.asPoint() : maxBox.asPoint();
        break;
      // An unknown position falls back to the min corner after a debug assertion.
      default:
        pt = minBox.asPoint();
        ItDebug.assert(false, "Invalid position value");
        break;
    }

    return pt;
  }

  private bool IsViewRotated(ItGeVector3d baseVector, ItGeVector3d projDir1, ItGeVector3d projDir2)
  {
    // Passes the diagonal (1,1,1) through project with each of the other two view directions, and
    // reports inversion when the result is not codirectional with baseVector.
    ItGeVector3d ort1 = new ItGeVector3d(1.0, 1.0, 1.0);
    var ort2 = ort1.project(projDir1, projDir1);
    ort2 = ort2.project(projDir2, projDir2);
    var isInvert = !ort2.isCodirectionalTo(baseVector);
    return isInvert;
  }

  private ItGeVector3d GetDimLineDirection(Dimension dimension)
  {
    var dimensionCurve = dimension.Curve;
    // Normalized vector from raw parameter 0 to 1, so its sign follows the curve's parameter
    // direction.
    var startDimPoint = dimensionCurve.Evaluate(0, false);
    var endDimPoint = dimensionCurve.Evaluate(1, false);
    var dimLineDir = (endDimPoint - startDimPoint).Normalize().asVector();
    return dimLineDir;
  }

  private BoundingBoxXYZ GetDimLineBoundingBox(Dimension dimension)
  {
    DimensionType dimensionType = dimension.DimensionType;

    Parameter prefixParam = dimensionType.get_Parameter(BuiltInParameter.DIM_PREFIX);
    Parameter tickMarkParam = dimensionType.get_Parameter(BuiltInParameter.TICK_MARK_DISPLAY_STYLE);
    Parameter leaderOffsetParam = dimensionType.get_Parameter(BuiltInParameter.DIM_LEADER_OFFSET);
    Parameter tickSizeParam = dimensionType.get_Parameter(BuiltInParameter.DIM_TEXT_TICK_SIZE);
    Parameter witoffsetHeaderParam = dimensionType.get_Parameter(BuiltInParameter.DIM_SNAP_EXTENSION);
    Parameter dimWidthParam = dimensionType.get_Parameter(BuiltInParameter.TEXT_WIDTH_SCALE);
    Parameter dimSuffixParam = dimensionType.get_Parameter(BuiltInParameter.DIM_SUFFIX);

    BoundingBoxXYZ box = null;
    // The type settings are cleared only inside this transaction and rolled back afterwards, so
    // the type keeps its values and only the measured box is kept; the box may be null, which
    // Annotate checks.
    using (var t = ItTransactionManager.Instance.start(_doc, "rollbackTransaction"))
    {
      witoffsetHeaderParam.Set(1);
      leaderOffsetParam.Set(0.0);
      tickSizeParam.Set(0.0);
      prefixParam.Set(ElementId.InvalidElementId);
      tickMarkParam.Set(ElementId.InvalidElementId);
      dimWidthParam.Set(0.0);
      dimSuffixParam.Set(0.0);

      box = dimension.get_BoundingBox(_view);

      t.rollback();
    }

    return box;
  }

  private ItGePoint3d GetTextRefPoint(TextNote text,
    ItLineToDimension.Position position)
  {
    // The note's view block is copied into a BoundingBoxXYZ so GetPlaneBasePoint can treat it
    // exactly like the dimension box.
    var x1y1 = text.GetBoundBlock(_view);
    var box = new BoundingBoxXYZ();
    box.Min = x1y1.minPoint;
    box.Max = x1y1.maxPoint;
    ItGePlane refPlane = GetTextRefPlane(box, position);
    var offsetP = x1y1.midPoint;
    var refPoint = offsetP.orthoProject(refPlane);
    return refPoint;
  }

  private ItGePlane GetTextRefPlane(BoundingBoxXYZ textBox, ItLineToDimension.Position position)
  {
    ItGePoint3d textPoint = GetPlaneBasePoint(position, textBox, true);
    ItGeVector3d baseVector = GetPlaneNormal(position);
    ItGePlane refPlane = new ItGePlane(textPoint, baseVector);
    return refPlane;
  }
}
