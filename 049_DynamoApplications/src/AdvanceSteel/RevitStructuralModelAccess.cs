using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.DesignScript.Geometry;

using Autodesk.SteelConnectionsDB;

using AdvanceSteel.ConnectionAutomation;
using AdvanceSteel.ConnectionAutomation.Nodes;

using RevitAnalysisResultsAddIn;
using RevitServices.Persistence;

namespace Dynamo.Applications.AdvanceSteel
{
  internal class RevitStructuralModelAccess : IStructuralModelAccess
  {
    #region Public methods 

    /// <summary>
    /// Method that reads the requested analysis result value at the given zone.
    /// </summary>
    /// <param name="zone"></param>
    /// <param name="resultType"></param>
    /// <param name="analysisResult"></param>
    /// <param name="val"></param>
    /// <returns></returns>
    public bool GetAnalysisResult(Zone zone, ResultType resultType, string analysisResult, out double val)
    {
      // The cache must be active before any force provider call below.
      RevitStructuralModelAccessCacheManager.EnsureCacheActivated();

      val = 0.0;
      var steelBeam = zone.Parent as StructureData;

      Document rvtDoc = RevitDocumentManager.GetDocument(null);  // get document from current session
      Element beam = RevitAppInteraction.GetRvtElement(rvtDoc, steelBeam.Handle);
      if( beam == null)
      {
        return false;
      }

      // Body zones are read as end values, since only Start sets bAtStart.
      bool bAtStart = (zone.Type == Zone.Zone_Type.Start);


      // Check need for sign inversion.
      if (IsSteelBeamInversed(steelBeam))
      {
        // Invert normal orintation?
        bAtStart = !bAtStart;
      }

      // Request the data to be read from corresponding provider
      var forceId = GetForceId(bAtStart, resultType);
      var provider = GetForceProvider(analysisResult);
      var bRetCode = provider.GetForce(analysisResult, rvtDoc, beam.Id, forceId, ref val);
      // val is converted only on success; on failure it keeps whatever the provider left in it.
      if (bRetCode)
      {
        // Set proper unit for Revit result display.
        var revitUnit = rvtDoc.GetUnits().GetFormatOptions(GetRevitUnitTypeForResult(forceId)).GetUnitTypeId();
        // Converts from the provider's internal unit into the unit set in the document for force
        // or moment display.
        val = UnitUtils.Convert(val, RobotForceProviderManager.GetInternalUnit(forceId), revitUnit);
      }

      return bRetCode;
    }

    /// <summary>
    /// Method that returns all the valable analysis results.
    /// </summary>
    /// <param name="analysisResults"></param>
    /// <returns></returns>
    public bool GetAnalysisResults(out IEnumerable<AnalysisResult> analysisResults)
    {
      Document doc = RevitDocumentManager.GetDocument(null);

      // Member end forces are always offered first, even if reading the other results fails.
      var list = new List<AnalysisResult>() { new MemberEndForces() };
      try
      {
        // Any failure reading result paths is swallowed, so the list may hold only the default
        // entry and the method still returns true.
        var revitResults = GetRobotForceProvider().GetForcePaths(doc).Select(path => AnalysysResultBuilder.Build(path)).OrderBy(x => x.InternalName).ToList();
        list.AddRange(revitResults);
      }
      catch (Exception)
      {
      }

      analysisResults = list;
      return true;
    }

    #endregion

    #region Private – IStructuralModelAccess methods 

    internal static IForceProviderAddIn GetForceProvider(string analysisResult)
    {
      // Only the member end forces identifier uses the built-in provider; every other name is
      // routed to the other provider.
      if (analysisResult == MemberEndForces.Identifier)
      {
        return GetRevitForceProvider();
      }
      else
      {
        return GetRobotForceProvider();
      }
    }

    internal static IForceProviderAddIn GetRevitForceProvider()
    {
      return ForceProviderAddInManager.GetInstance().GetAddIn("Revit");
    }

    internal static IForceProviderAddIn GetRobotForceProvider()
    {
      return ForceProviderAddInManager.GetInstance().GetAddIn("Robot");
    }

    /// <summary>
    /// Check if the input member needs sign inversion to be compatible with analysis calculation.
    /// </summary>
    /// <param name="steelBeam">Input member.</param>
    /// <returns>True if needs sign inversion.</returns>
    internal bool IsSteelBeamInversed(StructureData steelBeam)
    {
      // get Revit/SAFE data
      Document rvtDoc = RevitDocumentManager.GetDocument(null);
      Element rvtBeam = RevitAppInteraction.GetRvtElement(rvtDoc, steelBeam.Handle);
      if (rvtBeam == null)
      {
        return false;
      }

      bool bCounterFlipped = false;
      // Members without an analytical counterpart or without a straight analytical curve are never
      // reported as inverted.
      var part = AnalyticalToPhysicalRelationship.GetCounterpart(rvtDoc, rvtBeam.Id) as AnalyticalElement;
      if (part != null)
      {
        Autodesk.Revit.DB.Curve curve = part.GetCurve();
        Autodesk.Revit.DB.Line rvtLine = curve as Autodesk.Revit.DB.Line;
        if (rvtLine != null)
        {
          XYZ rvtStart = rvtLine.GetEndPoint(0);
          XYZ rvtEnd = rvtLine.GetEndPoint(1);
          Autodesk.DesignScript.Geometry.Point p0 = Autodesk.DesignScript.Geometry.Point.ByCoordinates(rvtStart.X, rvtStart.Y, rvtStart.Z);
          Autodesk.DesignScript.Geometry.Vector v0 = Autodesk.DesignScript.Geometry.Point.ByCoordinates(rvtEnd.X, rvtEnd.Y, rvtEnd.Z).Subtract(p0.AsVector()).AsVector();
          Autodesk.DesignScript.Geometry.Point p1 = steelBeam.Start;
          Autodesk.DesignScript.Geometry.Vector v1 = steelBeam.End.Subtract(p1.AsVector()).AsVector();

          // Angle > 90 deg?
          double dAngle = v0.AngleWithVector(v1);
          // Angles above 90 degrees mean the two directions are opposed; for example, an angle of
          // 180 marks a fully reversed member.
          if (dAngle > 90.0) // Robot reports reactions in opposite of AS solver reference sense ... also set counter flip approach for matching sizes.
          {
            bCounterFlipped = true;
          }
        }
      }
      return bCounterFlipped;
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Convert zode type and result type to ForceId in the enum from Revit API.
    /// </summary>
    /// <param name="atStart">True if zone is start.</param>
    /// <param name="resType">Result type.</param>
    /// <returns>ForceId type.</returns>
    private static ForceId GetForceId(bool atStart, ResultType resType)
    {
      switch (resType)
      {
        case ResultType.FX:
          // The _I ids belong to the start end and the _E ids to the end end of the member.
          return atStart ? ForceId.eForceX_I : ForceId.eForceX_E;
        case ResultType.FY:
          return atStart ? ForceId.eForceY_I : ForceId.eForceY_E;
        case ResultType.FZ:
          return atStart ? ForceId.eForceZ_I : ForceId.eForceZ_E;
        case ResultType.MX:
          return atStart ? ForceId.eMomentX_I : ForceId.eMomentX_E;
        case ResultType.MY:
          return atStart ? ForceId.eMomentY_I : ForceId.eMomentY_E;
        case ResultType.MZ:
          return atStart ? ForceId.eMomentZ_I : ForceId.eMomentZ_E;
        default:
          throw new Exception("unsupported");
      }
    }

    private static ForgeTypeId GetRevitUnitTypeForResult(ForceId forceId)
    {
      switch  (forceId)
      {
        case ForceId.eForceX_I:
        case ForceId.eForceY_I:
        case ForceId.eForceZ_I:
        case ForceId.eForceX_E:
        case ForceId.eForceY_E:
        case ForceId.eForceZ_E:
          return SpecTypeId.Force;

        case ForceId.eMomentX_I:
        case ForceId.eMomentY_I:
        case ForceId.eMomentZ_I:
        case ForceId.eMomentX_E:
        case ForceId.eMomentY_E:
        case ForceId.eMomentZ_E:
          return SpecTypeId.Moment;

        default:
          throw new Exception("invalid ForceId");
      }
    }

    #endregion
  }
}
