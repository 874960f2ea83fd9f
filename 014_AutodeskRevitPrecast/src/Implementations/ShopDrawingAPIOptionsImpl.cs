/*
 * Builds a snapshot of shop drawing and dimensioning options from a caller's IShopDrawingOptions.
 * Copy reads each source property as an (isDefined, value) pair. A defined value is checked
 * against the document or against range rules; an undefined one skips the checks. Either way the
 * pair is stored in a matching field. The Get methods hand back the stored value through an out
 * parameter and return its isDefined flag. Validation runs inside Copy before it returns, so any
 * invalid option throws, and the caller never receives a partly filled instance.
 */
using Autodesk.RevitPrecast.ShopDrawing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Jalranix.ZALRERIO;
using Autodesk.Revit.DB;
using Api = Autodesk.Revit;
using Jalranix.ZALRERIO.Dimensioning;
using Jalranix.ZALRERIO.ShopDrawing;

namespace Autodesk.RevitPrecast.Implementations
{
  internal sealed partial class ShopDrawingAPIOptionsImpl : IShopDrawingAPIOptions
  {
    /// <summary>
    /// Private, so Copy is the only way to get an instance.
    /// </summary>
    private ShopDrawingAPIOptionsImpl() { }

    /// <summary>
    /// The document is used to resolve element IDs during validation and to copy tag symbols. Only
    /// source is null-checked here.
    /// </summary>
    public static ShopDrawingAPIOptionsImpl Copy(Autodesk.RevitPrecast.ShopDrawing.IShopDrawingOptions source, Document document)
    {
      if(source == null) throw new ArgumentNullException(nameof(source));

      var optionsImpl = new ShopDrawingAPIOptionsImpl();

      // Shop drawing options are checked and copied first, then dimension options. An exception in
      // either aborts the whole Copy.
      InitShopDrawingOptions(source, optionsImpl, document);
      
      InitDimensionOptions(source, optionsImpl, document);

      return optionsImpl;
    }

    private static void InitShopDrawingOptions(Autodesk.RevitPrecast.ShopDrawing.IShopDrawingOptions source, ShopDrawingAPIOptionsImpl optionsImpl, Document document)
    {
      var templateId = source.TemplateId;
      ValidateTemplateId(templateId.isDefined, templateId.value, document);
      optionsImpl._templateId = templateId;

      var ecs = source.AssemblyEcs;
      ValidateAssemblyEcs(ecs.isDefined, ecs.value);
      optionsImpl._ecs = ecs;

      var overwriteMode = source.OverwriteMode;
      ValidateOverwriteMode(overwriteMode);
      // The overwrite mode has no isDefined flag. It is always validated and then converted to the
      // internal enum.
      optionsImpl._overwriteMode = EnumUtils.ShopDrawingOverwriteModeToJalranix(overwriteMode);

      var centerOfGravitySymbolId = source.CenterOfGravitySymbolId;
      ValidateCenterOfGravitySymbol(centerOfGravitySymbolId.isDefined, centerOfGravitySymbolId.value, document);
      optionsImpl._centerOfGravitySymbolId = centerOfGravitySymbolId;

      var tagSymbols = source.TagSymbols;
      ValidateTagSymbols(tagSymbols.isDefined, tagSymbols.value);

      IEnumerable<ITagSymbolOption> optionsInfo;
      // ToList copies every tag symbol now, so later changes to the source sequence do not reach
      // the snapshot. When undefined, an empty sequence is stored instead of null, so
      // GetTagSymbols never hands out null.
      if (tagSymbols.isDefined)
        optionsInfo = tagSymbols.value.Select(symbol => TagSymbolOptionImpl.Copy(symbol, document)).ToList();
      else
        optionsInfo = Enumerable.Empty<ITagSymbolOption>();
      optionsImpl._tagSymbolOptions = (tagSymbols.isDefined, optionsInfo);

      var shopDrawingName = source.ShopDrawingName;
      ValidateShopDrawingName(shopDrawingName.isDefined, shopDrawingName.value);
      optionsImpl._shopDrawingName = shopDrawingName;
    }

    private static void InitDimensionOptions(Autodesk.RevitPrecast.ShopDrawing.IShopDrawingOptions source, ShopDrawingAPIOptionsImpl optionsImpl, Document document)
    {
      var dimensionTypeId = source.DimensionTypeId;
      ValidateDimensionTypeId(dimensionTypeId.isDefined, dimensionTypeId.value, document);
      optionsImpl._dimensionTypeId = dimensionTypeId;

      var distanceDimensionDimension = source.DimensionToDimensionDistance;
      ValidateDistanceDimensionDimension(distanceDimensionDimension.isDefined, distanceDimensionDimension.value);
      optionsImpl._distanceDimensionDimension = distanceDimensionDimension;

      var distanceDimensionReference = source.DimensionToElementDistance;
      ValidateDinstanceDimensionReference(distanceDimensionReference.isDefined, distanceDimensionReference.value);
      optionsImpl._distanceDimensionReference = distanceDimensionReference;

      var outlineName = source.OutlineName;
      ValidateOutlineName(outlineName.isDefined, outlineName.value);
      optionsImpl._outlineName = outlineName;

      var extentsName = source.ExtentsName;
      ValidateExtentsName(extentsName.isDefined, extentsName.value);
      optionsImpl._extentsName = extentsName;

      var textNoteTypeId = source.TextNoteTypeId;
      ValidateTextNoteTypeId(textNoteTypeId.isDefined, textNoteTypeId.value, document);
      optionsImpl._textNoteTypeId = textNoteTypeId; ;

      var dimLineNames = source.DimLineNames;
      ValidateDimensionLineNames(dimLineNames.isDefined, dimLineNames.value);

      IEnumerable<IDimLineNameOption> dimLineNameOptions;
      if (dimLineNames.isDefined)
        dimLineNameOptions = dimLineNames.value.Select(DimLineNameOptionImpl.Copy).ToList();
      else
        dimLineNameOptions = Enumerable.Empty<IDimLineNameOption>();
      optionsImpl._dimLineNameOptions = (dimLineNames.isDefined, dimLineNameOptions);
    }

    /// <summary>
    /// The ID is tested for null first, then rejected if it is InvalidElementId. Finally it must
    /// resolve to a FamilySymbol in the OST_TitleBlocks category.
    /// </summary>
    private static void ValidateTemplateId(bool isDefined, ElementId templateId, Document document)
    {
      if (!isDefined)
        return;

      if (templateId.isNull())
        throw new ArgumentNullException(nameof(templateId));
      if (templateId == ElementId.InvalidElementId)
        throw new ArgumentException("TemplateId can not be InvalidElementId", nameof(templateId));

      var templateSymbol = document.GetElement(templateId) as FamilySymbol;

      // A missing element, an element that is not a FamilySymbol, and a symbol of the wrong
      // category all throw the same message.
      if (templateSymbol.isNull())
        throw new ArgumentException("TemplateId must be ElementId of a valid TitleBlock", nameof(templateId));

      else if(templateSymbol.Category.toBuiltIn() != BuiltInCategory.OST_TitleBlocks)
        throw new ArgumentException("TemplateId must be ElementId of a valid TitleBlock", nameof(templateId));
    }

    /// <summary>
    /// Rejects a null transform and any transform whose Transform.IsConformal is false.
    /// </summary>
    private static void ValidateAssemblyEcs(bool isDefined, Api.DB.Transform assemblyEcs)
    {
      if (!isDefined)
        return;

      if (assemblyEcs == null)
        throw new ArgumentNullException(nameof(assemblyEcs));
      if (!assemblyEcs.IsConformal)
        throw new ArgumentException("The assemblyEcs must be conformal (see Transform.IsConformal).", nameof(assemblyEcs));
    }


    /// <summary>
    /// Needed because a cast integer can carry a value that is not a declared member. The
    /// conversion in InitShopDrawingOptions runs only after this check passes.
    /// </summary>
    private static void ValidateOverwriteMode(ShopDrawingOverwriteMode overwriteMode)
    {
      if (!Enum.IsDefined(typeof(ShopDrawingOverwriteMode), overwriteMode))
        throw new InvalidEnumArgumentException(nameof(overwriteMode), (int)overwriteMode, typeof(ShopDrawingOverwriteMode));
    }

    /// <summary>
    /// Unlike the template ID, InvalidElementId is accepted here as a defined value and returns
    /// before any document lookup. Any other ID must resolve to a FamilySymbol in
    /// OST_GenericAnnotation.
    /// </summary>
    private static void ValidateCenterOfGravitySymbol(bool isDefined, ElementId centerOfGravitySymbolId, Document document)
    {
      if (!isDefined)
        return;

      if (centerOfGravitySymbolId == ElementId.InvalidElementId)
        return;

      if (centerOfGravitySymbolId == null)
        throw new ArgumentNullException(nameof(centerOfGravitySymbolId));

      var centerOfGravitySymbol = document.GetElement(centerOfGravitySymbolId) as FamilySymbol;


      if (centerOfGravitySymbol.isNull())
        throw new ArgumentException("CenterOfGravitySymbolId must be ElementId of a valid Generic Annotation Symbol", nameof(centerOfGravitySymbolId));

      if (centerOfGravitySymbol.Category.toBuiltIn() != BuiltInCategory.OST_GenericAnnotation)
        throw new ArgumentException("CenterOfGravitySymbolId must be ElementId of a valid Generic Annotation Symbol", nameof(centerOfGravitySymbolId));
    }


    private static void ValidateTagSymbols(bool isDefined, IEnumerable<ITagFamilySymbolOption> tagSymbols)
    {
      if (!isDefined)
        return;

      if (tagSymbols.isNull())
        throw new ArgumentNullException(nameof(tagSymbols));
    }

    /// <summary>
    /// Null throws ArgumentNullException. An empty or whitespace name such as "  " throws
    /// ArgumentException.
    /// </summary>
    private static void ValidateShopDrawingName(bool isDefined, string shopDrawingName)
    {
      if (!isDefined)
        return;

      if (shopDrawingName.isNull())
        throw new ArgumentNullException(nameof(shopDrawingName));

      if (string.IsNullOrWhiteSpace(shopDrawingName))
        throw new ArgumentException("The name of the shop drawing can not be empty or only white spaces", nameof(shopDrawingName));
    }

    /// <summary>
    /// Any finite number passes, including zero and negative values. Only NaN and positive or
    /// negative infinity are rejected.
    /// </summary>
    private static void ValidateDistanceDimensionDimension(bool isDefined, double distanceDimensionDimension)
    {
      if (!isDefined)
        return;
      
      if (double.IsNaN(distanceDimensionDimension) || double.IsInfinity(distanceDimensionDimension))
        throw new ArgumentOutOfRangeException(nameof(distanceDimensionDimension));
    }

    private static void ValidateDinstanceDimensionReference(bool isDefined, double distanceDimensionReference)
    {
      if (!isDefined)
        return;

      if (double.IsNaN(distanceDimensionReference) || double.IsInfinity(distanceDimensionReference))
        throw new ArgumentOutOfRangeException(nameof(distanceDimensionReference));
    }

    /// <summary>
    /// Only null is rejected, so an empty outline name is accepted, unlike the shop drawing name.
    /// </summary>
    private static void ValidateOutlineName(bool isDefined, string outlineName)
    {
      if (!isDefined)
        return;

      if (outlineName.isNull())
        throw new ArgumentNullException(nameof(outlineName));
    }

    private static void ValidateExtentsName(bool isDefined, string extentsName)
    {
      if (!isDefined)
        return;

      if (extentsName == null)
        throw new ArgumentNullException(nameof(extentsName));
    }
    
    private static void ValidateDimensionLineNames(bool isDefined, IEnumerable<IDimensionLineNameOption> dimLineNames)
    {
      if (!isDefined)
        return;

      if (dimLineNames.isNull())
        throw new ArgumentNullException(nameof(dimLineNames));
    }

    /// <summary>
    /// Each getter returns whatever Copy stored. When the flag is false, the out value is the
    /// source's unvalidated value from copy time, so callers should check the return value first.
    /// </summary>
    public bool GetTemplateId(out ElementId templateId)
    {
      templateId = _templateId.value;
      return _templateId.isDefined;
    }

    public bool GetDimensionTypeId(out ElementId dimensionTypeId)
    {
      dimensionTypeId = _dimensionTypeId.value;
      return _dimensionTypeId.isDefined;
    }

    public bool GetDimensionToDimensionDistance(out double distanceDimensionDimension)
    {
      distanceDimensionDimension = _distanceDimensionDimension.value;
      return _distanceDimensionDimension.isDefined;
    }

    public bool GetDimensionToElementDistance(out double distanceDimensionReference)
    {
      distanceDimensionReference = _distanceDimensionReference.value;
      return _distanceDimensionReference.isDefined;
    }

    public bool GetOutlineName(out string outlineName)
    {
      outlineName = _outlineName.value;
      return _outlineName.isDefined;
    }

    public bool GetExtentsName(out string extentsName)
    {
      extentsName = _extentsName.value;
      return _extentsName.isDefined;
    }

    public bool GetTextNoteTypeId(out ElementId textNoteTypeId)
    {
      textNoteTypeId = _textNoteTypeId.value;
      return _textNoteTypeId.isDefined;
    }

    public bool GetAssemblyEcs(out Api.DB.Transform ecs)
    {
      ecs = _ecs.value;
      return _ecs.isDefined;
    }

    /// <summary>
    /// The only option with no isDefined flag. It always holds the converted, validated mode.
    /// </summary>
    public OverwriteMode OverwriteMode => _overwriteMode;

    public bool GetCenterOfGravitySymbolId(out ElementId centerOfGravitySymbolId)
    {
      centerOfGravitySymbolId = _centerOfGravitySymbolId.value;
      return _centerOfGravitySymbolId.isDefined;
    }

    /// <summary>
    /// When the source left tag symbols undefined, this returns false with an empty sequence.
    /// </summary>
    public bool GetTagSymbols(out IEnumerable<ITagSymbolOption> tagSymbolOptions)
    {
      tagSymbolOptions = _tagSymbolOptions.value;
      return _tagSymbolOptions.isDefined;
    }

    public bool GetDimLineNames(out IEnumerable<IDimLineNameOption> dimLineNameOptions)
    {
      dimLineNameOptions = _dimLineNameOptions.value;
      return _dimLineNameOptions.isDefined;
    }

    public bool GetShopDrawingName(out string shopDrawingName)
    {
      shopDrawingName = _shopDrawingName.value;
      return _shopDrawingName.isDefined;
    }

    (bool isDefined, ElementId value) _templateId;
    (bool isDefined, ElementId value) _dimensionTypeId;
    (bool isDefined, double value) _distanceDimensionDimension;
    (bool isDefined, double value) _distanceDimensionReference;
    (bool isDefined, string value) _outlineName;
    (bool isDefined, string value) _extentsName;
    (bool isDefined, ElementId value) _textNoteTypeId;
    (bool isDefined, Api.DB.Transform value) _ecs;
    /// <summary>
    /// Holds the internal enum produced by EnumUtils.ShopDrawingOverwriteModeToJalranix, not the
    /// public ShopDrawingOverwriteMode.
    /// </summary>
    OverwriteMode _overwriteMode;
    (bool isDefined, ElementId value) _centerOfGravitySymbolId;
    (bool isDefined, IEnumerable<ITagSymbolOption> value) _tagSymbolOptions;
    (bool isDefined, IEnumerable<IDimLineNameOption> value) _dimLineNameOptions;
    (bool isDefined, string value) _shopDrawingName;
  }
}
