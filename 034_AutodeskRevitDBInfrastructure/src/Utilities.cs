/*
 * Helpers for a Revit alignment add-in that read the stationing unit, map points between alignment
 * coordinates and Revit coordinates through the active project location's total transform, and
 * query alignments stored as JSON on an element. Each alignment query rebuilds a scaled alignment
 * from that JSON, answers one question and disposes it, so no alignment object is shared between
 * calls. Native status codes pass through Succeeded, which also writes errors and warnings to the
 * journal. Unpinner lets callers edit a pinned element inside a using block.
 */
using System;
using Autodesk.Revit.DB;

using Aec.AlignmentCLR;

using AlignmentException = Autodesk.Revit.Exceptions.InvalidOperationException;

namespace Autodesk.Revit.DB.Infrastructure
{
  internal class Utilities
  {
    /// <summary>
    /// Throws ArgumentNullException on a null document, and InvalidOperationException when the
    /// units, the Stationing format options or their unit type id are missing.
    /// </summary>
    internal static ForgeTypeId GetStationingUnitsType(Document document)
    {
      if (document == null)
        throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
      var units = document.GetUnits();
      var utid = units?.GetFormatOptions(SpecTypeId.Stationing)?.GetUnitTypeId();
      if (utid == null)
        throw new Autodesk.Revit.Exceptions.InvalidOperationException("Can't get unit type");
      return utid;
    }

    internal static XYZ PointTransformedIntoRevitCoordinates(Document doc, Vec3d point)
    {
      // OfPoint applies the full transform, rotation and translation, while the vector variant
      // below uses OfVector, so only rotation affects directions.
      var transform = doc.ActiveProjectLocation.GetTotalTransform();
      return transform.OfPoint(new XYZ(point.X, point.Y, point.Z));
    }

    internal static XYZ VecTransformedIntoRevitCoordinates(Document doc, Vec3d vec)
    {
      var transform = doc.ActiveProjectLocation.GetTotalTransform();
      return transform.OfVector(new XYZ(vec.X, vec.Y, vec.Z));
    }

    internal static XYZ PointTransformedIntoIWXCoordinates(Document doc, XYZ point)
    {
      // The inverse transform undoes PointTransformedIntoRevitCoordinates, mapping a Revit point
      // back into the IWX frame.
      var transform = doc.ActiveProjectLocation.GetTotalTransform().Inverse;
      return transform.OfPoint(point);
    }

    internal static double GetDistanceAtStation(Element alignment, double station)
    {
      var sData = AlignmentSchema.GetJSON(alignment);
      // The using block disposes the native alignment even when the station lookup throws.
      using (var align3d = RevitAlignmentData.GetScaledAlignment(sData))
      {
        if (align3d == null)
          throw new AlignmentException("Internal error getting alignment.");

        return align3d.GetDistanceAtStation(station);
      }
    }

    internal static double GetStationAtDistance(Element alignment, double distance)
    {
      var sData = AlignmentSchema.GetJSON(alignment);
      using (var align3d = RevitAlignmentData.GetScaledAlignment(sData))
      {
        if (align3d == null)
          throw new AlignmentException("Internal error getting alignment.");

        return align3d.GetStationAtDistance(distance);
      }
    }

    internal static double GetAlignmentStartStation(Element alignmentElement)
    {
      // The start station is the station found at distance zero along the alignment.
      return GetStationAtDistance(alignmentElement, 0.0);
    }

    internal static double GetAlignmentEndStation(Element alignmentElement)
    {
      var sData = AlignmentSchema.GetJSON(alignmentElement);
      using (var align = RevitAlignmentData.GetScaledAlignment(sData))
      {
        if (align == null)
          throw new AlignmentException("Internal error getting alignment.");
        // The end station is the station found at the alignment's full Length.
        return align.GetStationAtDistance(align.Length);
      }
    }

    internal static double GetAlignmentLength(string json)
    {
      using (var align = RevitAlignmentData.GetScaledAlignment(json))
      {
        if (align == null)
          throw new AlignmentException("Internal error getting alignment.");
        return align.Length;
      }
    }

    internal static XYZ GetAlignmentStart(string json)
    {
      using (var align = RevitAlignmentData.GetScaledAlignment(json))
      {
        if (align == null)
          throw new AlignmentException("Internal error getting alignment.");

        var p = new Vec3d();
        var sc = align.GetPointAtDistance(0, p);
        // A failing status raises an exception; a status that succeeds with a warning is only
        // journaled, and the point is still returned.
        if (!Utilities.Succeeded(sc, @"GetAlignmentStart"))
          throw new AlignmentException("Internal error getting alignment data.");

        return new XYZ(p.X, p.Y, p.Z);
      }
    }

    internal static void SetProjectPositionAndSurveyPoint(Document document, XYZ position)
    {
      position = new XYZ(position.X, position.Y, position.Z);
      var trf = document.ActiveProjectLocation.GetTotalTransform();
      // The position is applied only while the project location is untransformed; once any
      // transform exists, the call changes nothing.
      if (trf.IsIdentity)
      {
        var projectPosition = document.Application.Create.NewProjectPosition(position.X, position.Y, position.Z, 0);
        if (projectPosition != null)
        {
          var surveyPoint = Autodesk.Revit.DB.BasePoint.GetSurveyPoint(document);
          surveyPoint.Clipped = false;
          var dummyLocation = XYZ.Zero;
          // The survey point is unclipped first, and the new position is applied at the origin
          // with zero angle.
          document.ActiveProjectLocation.SetProjectPosition(dummyLocation, projectPosition);
        }
      }
    }

    internal static bool IsSupportedDocument(Document document)
    {
      // Returns false for a null document, because null compared with false is false.
      return document?.IsFamilyDocument == false;
    }

    internal static ElementId GetAlignmentStationLabelHostId(SpotDimension label)
    {
      if (label == null)
        return ElementId.InvalidElementId;
      var references = label.References;
      // A label counts as hosted only when it references exactly one element; otherwise
      // InvalidElementId is returned.
      if (references.Size != 1)
        return ElementId.InvalidElementId;
      var ret = references[0];
      return ret.ElementId;
    }

    internal static FilteredElementCollector AlignmentFilter(Document document, ElementId viewId = null)
    {
      // With a view id, the collector is limited to elements visible in that view.
      var collector = viewId == null
        ? new FilteredElementCollector(document)
        : new FilteredElementCollector(document, viewId);

      return collector
        .OfClass(typeof(Autodesk.Revit.DB.DirectShape))
        .WherePasses(new ElementCategoryFilter(Autodesk.Revit.DB.BuiltInCategory.OST_Alignments));
    }

    internal static bool Succeeded(Aec.AlignmentCLR.StatusCode sc, string tag)
    {
      var ret = Aec.AlignmentCLR.Alignment3d.succeeded(sc);
      // Hard errors and successful statuses with warnings are both journaled, tagged with the
      // caller's name; only the success flag is returned.
      if (!ret || Aec.AlignmentCLR.Alignment3d.warning(sc))
      {
        var s = ret ? "warning" : "error";
        AlignmentsDBApplication.JournalComment($"CivilAlignments plugin: {s} in {tag}, status code {sc}");
      }

      return ret;
    }
  }

  /// <summary>
  /// Stores the element's Pinned state and unpins it on construction; Dispose restores the stored
  /// state, so a using block restores it even if the edit throws.
  /// </summary>
  class Unpinner : IDisposable
  {
    private readonly bool m_oldValue;
    private readonly Element m_element;

    public Unpinner(Element element)
    {
      m_oldValue = element.Pinned;
      m_element = element;
      m_element.Pinned = false;
    }

    public void Dispose()
    {
      m_element.Pinned = m_oldValue;
    }
  }
}
