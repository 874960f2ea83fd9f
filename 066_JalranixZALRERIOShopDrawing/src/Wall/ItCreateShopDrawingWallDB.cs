/*
 * Builds shop drawings for double-wall precast assemblies by overriding hooks of the wall base
 * pipeline. Each sheet gets an ItShopDrawingWallDB record, and every plain viewport that asks for
 * dimensions gets them. Left and right second-shell section views are shifted to the outer shell's
 * local mid y. When they are not the main view they are also turned 180°, as is the double-wall
 * top view. A missing second-shell or top-view template is rebuilt from a copied template view.
 * The second-shell template gets lifter and girder hiding filters, found by localised name or
 * created from the precast type parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Dimensioning;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using RalraNia;

namespace Jalranix.ZALRERIO.ShopDrawing.Wall
{
  using Autodesk.Revit.DB.Structure;

  internal class ItCreateShopDrawingWallDB : ItCreateShopDrawingWallML
  {
    /// <summary>
    /// Localise key prefix; with an enum name it gives keys such as PrecastElementType.Girder, or
    /// PrecastElementType.Lifter.Filter when _strFilter is appended.
    /// </summary>
    private const string _strPrecastElemType = "PrecastElementType.";
    private const string _strFilter = ".Filter";

    /// <summary>
    /// Localised names used as the equals-rule value of the girder and lifter filters.
    /// </summary>
    private static readonly string _girderTypeName = Localisation.Localise(_strPrecastElemType + PrecastElementType.Girder);
    private static readonly string _lifterTypeName = Localisation.Localise(_strPrecastElemType + PrecastElementType.Lifter);
    /// <summary>
    /// Compared with mTemplate in handleMissingTemplate to choose which template to rebuild.
    /// </summary>
    private static readonly string _secondShellViewTemplate = Localisation.Localise("standardTemplateNameSecondShellView");
    private static readonly string _doubleWallTopViewTemplate = Localisation.Localise("standardTemplateNameDoubleWallTopView");

    /// <summary>
    /// Fixes the product type to DoubleWall.
    /// </summary>
    public ItCreateShopDrawingWallDB(AssemblyInstance instance) : base(instance, ProductType.DoubleWall) { }

    /// <summary>
    /// A null sheet is ignored. The record holds the sheet's UniqueId and the Deep type, and is
    /// stored on the sheet under ItBase.guid before its parameters are written to doc.
    /// </summary>
    protected override void saveSheetData(ViewSheet? sheet)
    {
      if (sheet is null) return;

      var sheetData = new ItShopDrawingWallDB
      {
        shopDwgId = sheet.UniqueId,
        sheetType = ItShopDrawing.SheetType.Deep
      };

      sheet.save(sheetData, ItBase.guid);

      sheetData.writeParametersToShopDwg(doc);
    }

    /// <summary>
    /// Options are not consulted; TemplateNotFoundShopDwgSWW is always returned.
    /// </summary>
    protected override FailureDefinitionId GetTemplateNotFoundFailure(IShopDrawingOptions options)
    {
      return ItFailures.TemplateNotFoundShopDwgSWW;
    }

    /// <summary>
    /// Returns false only when part or solids is null. Otherwise it dimensions each viewport that
    /// has a view, is neither 3D nor a schedule and asks for dimensions, and returns true even if
    /// none qualifies.
    /// </summary>
    protected override bool createDimensionsInViews(IEnumerable<ItSolid> solids,
      IEnumerable<ItMountingPartDimensionData> listOfMountPartDimData, double left, double right, double top,
      double bottom,
      IShopDrawingAPIOptions options, bool isFinalRun)
    {
      if (part.isNull() || solids.isNull()) return false;

      IEnumerable<ViewportData> dimViews = mapViewLinkedData.Values
        .Where(n => n.mView.isNotNull() && !n.mIs3DView && !n.mIsSchedule && n.mCreateDimensions);

      foreach (var dimView in dimViews)
      {
        CreateDimensionsInSingleView(solids, listOfMountPartDimData, left, right, top, bottom, options, isFinalRun,
          dimView, true);
      }

      return true;
    }

    /// <summary>
    /// Only left or right second-shell sections move; a viewport without an orientation posts
    /// DoubleWallNoViewDirectionDefined on the assembly instead.
    /// </summary>
    protected override void moveViewer(ItShopDrawingView viewData, string key, ViewportData viewportData)
    {
      if (viewportData == null || viewportData.mIs3DView || viewportData.mIsSchedule)
      {
        return;
      }

      if (!viewportData.mViewOrientation.HasValue)
      {
        ItFailures.PostFailure(ItFailures.DoubleWallNoViewDirectionDefined, idAssembly);
        return;
      }

      var viewOrient = viewportData.mViewOrientation.Value;
      if (viewOrient != AssemblyDetailViewOrientation.SecondShellSectionLeft &&
          viewOrient != AssemblyDetailViewOrientation.SecondShellSectionRight)
      {
        return;
      }

      var part = assembly.getPartOfShellType(ShellType.Outer);

      if (part.isNull())
      {
        return;
      }

      var ecs = part.ecsInverse();

      // The view origin is taken into the part's local frame through ecsInverse before its y is
      // compared.
      var locZPoint = viewportData.mView.Origin.asPoint().transformBy(ecs);

      var extents = part.getLocalExtents();
      // Example: a local origin y of 120 and an extents mid y of 100 give transY 20. The offset
      // (0, -20, 0) is converted with ecs.inverse(), and moving by it brings the origin's local y
      // to 100.
      var transY = locZPoint.y - extents.midPoint.y;
      var offsetVector = new ItGeVector3d(0, -transY, 0);
      offsetVector = offsetVector.transformBy(ecs.inverse());
      viewportData.mView.move(offsetVector);
    }

    /// <summary>
    /// The base rotation runs first; the 180° turns below apply only when an orientation is set.
    /// </summary>
    protected override void rotateView(ViewportData data)
    {
      base.rotateView(data);

      if (data?.mViewOrientation == null)
      {
        return;
      }

      rotateSecondShellView(data);

      rotateTopView(data);
    }

    /// <summary>
    /// Any other template name, or null data, yields null.
    /// </summary>
    protected override View handleMissingTemplate(ViewportData data)
    {
      if (data?.mTemplate == _secondShellViewTemplate)
      {
        var secondShellView = getNewTemplate(data);
        setSecondShellTemplateRules(secondShellView);
        return secondShellView;
      }

      if (data?.mTemplate == _doubleWallTopViewTemplate)
      {
        var topView = getNewTemplate(data);
        setTopViewTemplateRules(topView);
        return topView;
      }

      return null;
    }

    /// <summary>
    /// Adds π to the base angle and wraps once below 2π, keeping the base axis. Example: 3π/2
    /// becomes 5π/2, which reaches 2π and ends as π/2; 0 becomes π.
    /// </summary>
    protected override Tuple<double, ItGeVector3d> getFacingSideRotation(AssemblyInstance assemblyInstance)
    {
      var theta0AndAxis = base.getFacingSideRotation(assemblyInstance);
      var correctTheta = theta0AndAxis.Item1 + Math.PI;
      if (correctTheta.Ge(Math.PI * 2))
      {
        correctTheta -= (Math.PI * 2);
      }

      return Tuple.Create(correctTheta, theta0AndAxis.Item2);
    }

    private void rotateTopView(ViewportData data)
    {
      if (data.mViewOrientation.Value == AssemblyDetailViewOrientation.DoubleWallTopView)
      {
        rotateView180Degree(data);
      }
    }

    /// <summary>
    /// Pivots on the midpoint of the part field's world extents, about the view's own direction;
    /// viewports without a view are skipped.
    /// </summary>
    private void rotateView180Degree(ViewportData data)
    {
      if (data.mView is null)
      {
        return;
      }

      var extents = part.getWorldExtents();
      var rotationCenter = extents.midPoint;
      var rotationAxis = data.mView.ViewDirection.asVector();
      data.mView.rotate(rotationCenter, rotationAxis, Math.PI);
    }

    /// <summary>
    /// Main views are not turned, even with a second-shell orientation.
    /// </summary>
    private void rotateSecondShellView(ViewportData data)
    {
      if (!data.mIsMainView)
      {
        if (data.mViewOrientation.Value == AssemblyDetailViewOrientation.SecondShellSectionLeft ||
            data.mViewOrientation.Value == AssemblyDetailViewOrientation.SecondShellSectionRight)
        {
          rotateView180Degree(data);
        }
      }
    }

    private void setSecondShellTemplateRules(View? view)
    {
      if (view is null)
      {
        return;
      }

      var lifterFilter = getPrecastTypeFilter(PrecastElementType.Lifter);
      var girderFilter = getPrecastTypeFilter(PrecastElementType.Girder);
      setFilterRule(view, lifterFilter);
      setFilterRule(view, girderFilter);
      view.DisplayStyle = DisplayStyle.Wireframe;

      // Merging template and non-controlled ids marks every parameter as non-controlled; removing
      // the two ids then leaves only those under template control.
      var templateParamIds = view.GetTemplateParameterIds();
      var notIncludedTemplateParamIds = view.GetNonControlledTemplateParameterIds();
      ISet<ElementId> handleParamIds = new HashSet<ElementId>(templateParamIds);
      foreach (var nonControlled in notIncludedTemplateParamIds)
      {
        handleParamIds.Add(nonControlled);
      }

      handleParamIds.Remove(new ElementId(-1005131L));
      handleParamIds.Remove(new ElementId(-1006964L));
      view.SetNonControlledTemplateParameterIds(handleParamIds);
    }

    /// <summary>
    /// Works like the second-shell rules, but with fine detail, no filters and another id pair kept
    /// under template control.
    /// </summary>
    private static void setTopViewTemplateRules(View view)
    {
      if (view is null)
      {
        return;
      }

      view.DetailLevel = ViewDetailLevel.Fine;
      view.DisplayStyle = DisplayStyle.Wireframe;

      var templateParamIds = view.GetTemplateParameterIds();
      var notIncludedTemplateParamIds = view.GetNonControlledTemplateParameterIds();
      ISet<ElementId> handleParamIds = new HashSet<ElementId>(templateParamIds);
      foreach (var nonControlled in notIncludedTemplateParamIds)
      {
        handleParamIds.Add(nonControlled);
      }

      handleParamIds.Remove(new ElementId(-1011002L));
      handleParamIds.Remove(new ElementId(-1005131L));
      view.SetNonControlledTemplateParameterIds(handleParamIds);
    }

    /// <summary>
    /// Skips the null returned when no element carries the precast type parameter; otherwise hides
    /// the filter's matches in the view.
    /// </summary>
    private static void setFilterRule(View view, ParameterFilterElement filter)
    {
      if (filter == null)
      {
        return;
      }

      view.AddFilter(filter.Id);
      view.SetFilterVisibility(filter.Id, false);
    }

    /// <summary>
    /// Copies in place the first template of the class from getViewType and names the copy
    /// data.mTemplate. Returns null when no such template exists or the copy holds none.
    /// </summary>
    private View getNewTemplate(ViewportData data)
    {
      var tempType = getViewType(data);
      var filter = new FilteredElementCollector(doc);
      var allTemplates = filter.OfClass(tempType).ToElementIds();
      var v = allTemplates.Select(doc.GetElement).OfType<View>()
        .FirstOrDefault(v => v.IsTemplate);
      View newView = null;
      if (v is not null)
      {
        var cpids = ElementTransformUtils.CopyElement(doc, v.Id, XYZ.Zero);
        newView = cpids.Select(doc.GetElement).OfType<View>()
          .FirstOrDefault(v => v.IsTemplate);
        if (newView is not null)
        {
          newView.Name = data.mTemplate;
        }
      }

      return newView;
    }

    private static Type getViewType(ViewportData data)
    {
      Type tempType;
      if (data.mIs3DView)
      {
        tempType = typeof(View3D);
      }
      else
      {
        tempType = typeof(ViewSection);
      }

      return tempType;
    }

    /// <summary>
    /// Gets or creates a parameter filter based on type.
    /// </summary>
    /// <param name="type">Girder or Lifter</param>
    /// <returns>The filter of the element</returns>
    private ParameterFilterElement getPrecastTypeFilter(PrecastElementType type)
    {
      // Example: Lifter looks up the localised PrecastElementType.Lifter.Filter name; the created
      // fallback can itself be null.
      var fec = new FilteredElementCollector(doc);
      var filters = fec.OfClass(typeof(ParameterFilterElement)).OfType<ParameterFilterElement>();
      var filterName = Localisation.Localise(_strPrecastElemType + type + _strFilter);
      ParameterFilterElement value = filters.FirstOrDefault(f => f.Name == filterName) ??
                                     createPrecastTypeFilter(type, filterName);

      return value;
    }

    private ParameterFilterElement createPrecastTypeFilter(PrecastElementType type, string filterName)
    {
      ICollection<ElementId> categories = new List<ElementId> { new(-2009030L), new(BuiltInCategory.OST_GenericModel) };
      // The filter element is created only after the parameter is found, so nothing is left in the
      // document when null is returned.
      // The parameter id comes from the first element in these categories that carries the precast
      // element type parameter; with no such element, no rule can be built.
      var paramId = getPrecastElementTypeParamId(categories, ItGlobals.PRECASTELEMENTTYPE);
      if (paramId == ElementId.InvalidElementId)
      {
        return null;
      }

      var filterElem = ParameterFilterElement.Create(doc, filterName, categories);

      IList<FilterRule> filterRules = new List<FilterRule>();
      // Any type other than Girder uses the lifter name.
      var filterValue = type == PrecastElementType.Girder ? _girderTypeName : _lifterTypeName;

      FilterRule filterRule = ParameterFilterRuleFactory.CreateEqualsRule(paramId, filterValue);
      filterRules.Add(filterRule);
      filterElem.SetElementFilter(new ElementParameterFilter(filterRules));

      return filterElem;
    }

    /// <summary>
    /// Returns the Id of the first parameter with this GUID on any element in the categories, or
    /// InvalidElementId when none has it.
    /// </summary>
    private ElementId getPrecastElementTypeParamId(ICollection<ElementId> categories, Guid paramGuid)
    {
      var fec = new FilteredElementCollector(doc);
      ElementFilter filter = new ElementMulticategoryFilter(categories);
      var ids = fec.WherePasses(filter).ToElementIds();
      var findParam = ids.Select(doc.GetElement).Select(elem => elem.get_Parameter(paramGuid)).FirstOrDefault(p => p != null);
      if (findParam != null)
      {
        return findParam.Id;
      }

      return ElementId.InvalidElementId;
    }
  }
}
