using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.Proxy.DB.Analysis;
using Autodesk.Revit.Proxy.DB.Structure;
using Autodesk.Revit.Proxy.UI;
using Autodesk.Revit.Proxy.Exceptions;

internal partial class Module1
{
#if REPEATED // built from Module1.DimensionsGridsAndExternalData.cs, which holds these functions too
    /// <summary>
    /// A null proxy is written out as a null native pointer only when convParam carries
    /// ManagedProxyToNativeOption.AllowNull. Otherwise it throws ArgumentNullExceptionProxy naming
    /// convParam.ArgName. A non-null proxy always yields the native object it wraps.
    /// </summary>
    internal static unsafe void ConvertDimensionGeometryOptionsToNative([AllowNull] DimensionGeometryOptionsProxy managedObj, [AllowNull] DimensionGeometryOptions** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        // This null test happens before the proxy is touched, because the native getter below
        // needs a live proxy.
        if(managedObj == null)
        {
            // AllowNull is the only option that lets a missing value through as a null native
            // pointer.
            if(convParam is not null && convParam.Option is ManagedProxyToNativeOption.AllowNull)
            {
                *nativeObj = default;
            }
            else if(convParam is not null)
            {
                // The FunctionIdProxy tags the exception with the converter that rejected the
                // value, and ArgName reports which argument was missing.
                throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIDimensionGeometryOptionsProxyTypeConverter.h", 76, "APIDimensionGeometryOptionsProxyTypeConverter::ManagedToNative"), convParam?.ArgName, convParam?.ToString());
            }
        }
        else
        {
            *nativeObj = managedObj.getNativeObjectAsDimensionGeometryOptions();
        }
    }

    /// <summary>
    /// The owned flag is passed straight to the proxy, which decides whether the proxy holds the
    /// native object or only refers to it. MarshalAs U1 makes the flag a single byte, so native
    /// callers must pass a one-byte bool.
    /// </summary>
    internal static unsafe object DimensionGeometryOptionsProxy_DimensionGeometryOptions_Creator(DimensionGeometryOptions* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new DimensionGeometryOptionsProxy(pNativeObj, owned);
    }

    /// <summary>
    /// Same pattern as the other creators: one managed proxy per native pointer, with ownership
    /// chosen by the caller.
    /// </summary>
    internal static unsafe object DimensionProxy_Dimension_Creator(global::Native.Dimension* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new DimensionProxy(pNativeObj, owned);
    }

    /// <summary>
    /// Converts to the native OrdinateDimSetting. The null handling is the same as in the other
    /// converters: a null is written only under AllowNull, and a rejected null throws with the
    /// argument name.
    /// </summary>
    internal static unsafe void ConvertOrdinateDimensionSettingToNative([AllowNull] OrdinateDimensionSettingProxy managedObj, [AllowNull] OrdinateDimSetting** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if(managedObj == null)
        {
            if(convParam is not null && convParam.Option is ManagedProxyToNativeOption.AllowNull)
            {
                *nativeObj = default;
            }
            else if(convParam is not null)
            {
                throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIOrdinateDimSettingProxyTypeConverter.h", 80, "APIOrdinateDimSettingProxyTypeConverter::ManagedToNative"), convParam?.ArgName, convParam?.ToString());
            }
        }
        else
        {
            *nativeObj = managedObj.getNativeObjectAsOrdinateDimSetting();
        }
    }
#endif

    /// <summary>
    /// Zeroes only the first pointer-sized field of the handle, for example 8 bytes on a 64-bit
    /// process. It returns the same pointer so the call can be used inline where the handle is
    /// initialised.
    /// </summary>
    internal static unsafe NativeDimensionHandle* ClearDimensionHandle(NativeDimensionHandle* h)
    {
        *((nint*)(h)) = default;
        return (NativeDimensionHandle*) h;
    }

#if REPEATED // built from Module1.DimensionsGridsAndExternalData.cs, which holds these functions too
    /// <summary>
    /// The managed DimensionTypeProxy wraps the native DimensionStyle. The two type names differ,
    /// so they must be matched by this creator rather than by name.
    /// </summary>
    internal static unsafe object DimensionTypeProxy_DimensionStyle_Creator(DimensionStyle* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new DimensionTypeProxy(pNativeObj, owned);
    }

    internal static unsafe object ElementIntersectsElementFilterProxy_ElementIntersectsElementFilter_Creator(ElementIntersectsElementFilter* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new ElementIntersectsElementFilterProxy(pNativeObj, owned);
    }
#endif

    /// <summary>
    /// Casting null to GeometryObjectProxy makes the comparison bind to the equality defined for
    /// GeometryObjectProxy, not to any operator declared on SolidProxy.
    /// </summary>
    internal static unsafe void ConvertSolidToNativeGBRep([AllowNull] SolidProxy managedObj, [AllowNull] GBRep** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        // The result is written from the proxy's const GBRep accessor. The native side receives
        // the shape for reading through this conversion.
        if(managedObj == (GeometryObjectProxy) null)
        {
            if(convParam is not null && convParam.Option is ManagedProxyToNativeOption.AllowNull)
            {
                *nativeObj = default;
            }
            else if(convParam is not null)
            {
                // The exception is tagged with the GBRep converter, not a Solid one, because the
                // native target type is GBRep.
                throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Foundation\\GeomUtilAPI\\inc\\APIGBRepProxyTypeConverter.h", 96, "APIGBRepProxyTypeConverter::ManagedToNative"), convParam?.ArgName, convParam?.ToString());
            }
        }
        else
        {
            *nativeObj = managedObj.getNativeObjectAsConstGBRep();
        }
    }

#if REPEATED // built from Module1.DimensionsGridsAndExternalData.cs, which holds these functions too
    internal static unsafe object ElementIntersectsFilterProxy_ElementIntersectsFilter_Creator(ElementIntersectsFilter* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new ElementIntersectsFilterProxy(pNativeObj, owned);
    }

    internal static unsafe object ElementIntersectsSolidFilterProxy_ElementIntersectsSolidFilter_Creator(global::Native.ElementIntersectsSolidFilter* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new ElementIntersectsSolidFilterProxy(pNativeObj, owned);
    }

    /// <summary>
    /// Same AllowNull rule as the other converters, applied to CopyPasteOptions.
    /// </summary>
    internal static unsafe void ConvertCopyPasteOptionsToNative([AllowNull] CopyPasteOptionsProxy managedObj, [AllowNull] global::Native.CopyPasteOptions** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if(managedObj is null)
        {
            if(convParam is not null && convParam.Option is ManagedProxyToNativeOption.AllowNull)
            {
                *nativeObj = default;
            }
            else if(convParam is not null)
            {
                throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Revit\\RevitDBAPI\\inc\\APICopyPasteOptionsProxyTypeConverter.h", 72, "APICopyPasteOptionsProxyTypeConverter::ManagedToNative"), convParam?.ArgName, convParam?.ToString());
            }
        }
        else
        {
            *nativeObj = managedObj.getNativeObjectAsCopyPasteOptions();
        }
    }

    /// <summary>
    /// Same AllowNull rule, applied to Plane.
    /// </summary>
    internal static unsafe void ConvertPlaneToNative([AllowNull] PlaneProxy managedObj, [AllowNull] global::Native.Plane** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if(managedObj is null)
        {
            if(convParam is not null && convParam.Option is ManagedProxyToNativeOption.AllowNull)
            {
                *nativeObj = default;
            }
            else if(convParam is not null)
            {
                throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Foundation\\GeomUtilAPI\\inc\\APIPlaneProxyTypeConverter.h", 70, "APIPlaneProxyTypeConverter::ManagedToNative"), convParam?.ArgName, convParam?.ToString());
            }
        }
        else
        {
            *nativeObj = managedObj.getNativeObjectAsPlane();
        }
    }

    /// <summary>
    /// The managed TransformProxy maps to the native Trf type. A null transform is accepted only
    /// under AllowNull.
    /// </summary>
    internal static unsafe void ConvertTransformToNative([AllowNull] TransformProxy managedObj, [AllowNull] Trf** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if(managedObj is null)
        {
            if(convParam is not null && convParam.Option is ManagedProxyToNativeOption.AllowNull)
            {
                *nativeObj = default;
            }
            else if(convParam is not null)
            {
                throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Foundation\\UtilityAPI\\inc\\APITrfProxyTypeConverter.h", 67, "APITrfProxyTypeConverter::ManagedToNative"), convParam?.ArgName, convParam?.ToString());
            }
        }
        else
        {
            *nativeObj = managedObj.getNativeObjectAsTrf();
        }
    }

    /// <summary>
    /// The native-to-managed direction is delegated entirely to ojv, which fills managedObj by
    /// reference.
    /// </summary>
    internal static unsafe void ExternalDataManagerCommandFromNative(ExternalDataManagerCommand* nativeObj, ref ExternalDataManagerCommandProxy managedObj)
    {
        ojv(nativeObj, ref managedObj);
    }

    /// <summary>
    /// Same AllowNull rule, applied to ExternalDataManagerCommand.
    /// </summary>
    internal static unsafe void ConvertExternalDataManagerCommandToNative([AllowNull] ExternalDataManagerCommandProxy managedObj, [AllowNull] ExternalDataManagerCommand** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if(managedObj == null)
        {
            if(convParam is not null && convParam.Option is ManagedProxyToNativeOption.AllowNull)
            {
                *nativeObj = default;
            }
            else if(convParam is not null)
            {
                throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIExternalDataManagerCommandProxyTypeConverter.h", 67, "APIExternalDataManagerCommandProxyTypeConverter::ManagedToNative"), convParam?.ArgName, convParam?.ToString());
            }
        }
        else
        {
            *nativeObj = managedObj.getNativeObjectAsExternalDataManagerCommand();
        }
    }

    /// <summary>
    /// Delegates to ojy, which receives managedObj by reference so it can replace the caller's
    /// proxy.
    /// </summary>
    internal static unsafe void ExternalDataManagerDataItemIdFromNative(ExternalDataManagerDataItemId* nativeObj, ref ExternalDataManagerDataItemIdProxy managedObj)
    {
        ojy(nativeObj, ref managedObj);
    }

    internal static unsafe void ConvertExternalDataManagerDataItemIdToNative([AllowNull] ExternalDataManagerDataItemIdProxy managedObj, [AllowNull] ExternalDataManagerDataItemId** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if(managedObj == null)
        {
            if(convParam is not null && convParam.Option is ManagedProxyToNativeOption.AllowNull)
            {
                *nativeObj = default;
            }
            else if(convParam is not null)
            {
                throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIExternalDataManagerDataItemIdProxyTypeConverter.h", 67, "APIExternalDataManagerDataItemIdProxyTypeConverter::ManagedToNative"), convParam?.ArgName, convParam?.ToString());
            }
        }
        else
        {
            *nativeObj = managedObj.getNativeObjectAsExternalDataManagerDataItemId();
        }
    }

    /// <summary>
    /// Delegates to okb, which receives managedObj by reference.
    /// </summary>
    internal static unsafe void ExternalDataManagerDataItemFromNative(ExternalDataManagerDataItem* nativeObj, ref ExternalDataManagerDataItemProxy managedObj)
    {
        okb(nativeObj, ref managedObj);
    }

    internal static unsafe void ConvertExternalDataManagerDataItemToNative([AllowNull] ExternalDataManagerDataItemProxy managedObj, [AllowNull] ExternalDataManagerDataItem** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if(managedObj == null)
        {
            if(convParam is not null && convParam.Option is ManagedProxyToNativeOption.AllowNull)
            {
                *nativeObj = default;
            }
            else if(convParam is not null)
            {
                throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIExternalDataManagerDataItemProxyTypeConverter.h", 67, "APIExternalDataManagerDataItemProxyTypeConverter::ManagedToNative"), convParam?.ArgName, convParam?.ToString());
            }
        }
        else
        {
            *nativeObj = managedObj.getNativeObjectAsExternalDataManagerDataItem();
        }
    }

    /// <summary>
    /// Delegates to oke, which receives managedObj by reference.
    /// </summary>
    internal static unsafe void ExternalDataManagerToolFromNative(ExternalDataManagerTool* nativeObj, ref ExternalDataManagerToolProxy managedObj)
    {
        oke(nativeObj, ref managedObj);
    }

    internal static unsafe void ConvertExternalDataManagerToolToNative([AllowNull] ExternalDataManagerToolProxy managedObj, [AllowNull] ExternalDataManagerTool** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if(managedObj == null)
        {
            if(convParam is not null && convParam.Option is ManagedProxyToNativeOption.AllowNull)
            {
                *nativeObj = default;
            }
            else if(convParam is not null)
            {
                throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIExternalDataManagerToolProxyTypeConverter.h", 67, "APIExternalDataManagerToolProxyTypeConverter::ManagedToNative"), convParam?.ArgName, convParam?.ToString());
            }
        }
        else
        {
            *nativeObj = managedObj.getNativeObjectAsExternalDataManagerTool();
        }
    }
#endif

    /// <summary>
    /// Clears the first pointer-sized field and returns h, so the call can be chained inline.
    /// </summary>
    internal static unsafe NativeOrdinateHandle* ClearOrdinateHandle(NativeOrdinateHandle* h)
    {
        *((nint*)(h)) = default;
        return (NativeOrdinateHandle*) h;
    }

    internal static unsafe NativeExternalResourceHandle* ClearExternalResourceHandle(NativeExternalResourceHandle* h)
    {
        *((nint*)(h)) = default;
        return (NativeExternalResourceHandle*) h;
    }

#if REPEATED // built from Module1.DimensionsGridsAndExternalData.cs, which holds these functions too
    /// <summary>
    /// ExtrusionProxy wraps the native ExtrusionElem, and ownership follows the owned flag.
    /// </summary>
    internal static unsafe object ExtrusionProxy_ExtrusionElem_Creator(ExtrusionElem* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new ExtrusionProxy(pNativeObj, owned);
    }

    internal static unsafe object FaceSplitterProxy_FaceSplitter_Creator(FaceSplitter* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new FaceSplitterProxy(pNativeObj, owned);
    }

    /// <summary>
    /// GeomCombinationProxy wraps the native FamilyGeomCombination.
    /// </summary>
    internal static unsafe object GeomCombinationProxy_FamilyGeomCombination_Creator(FamilyGeomCombination* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new GeomCombinationProxy(pNativeObj, owned);
    }

    /// <summary>
    /// FilledRegionTypeProxy wraps the native FilledRegionAttributes.
    /// </summary>
    internal static unsafe object FilledRegionTypeProxy_FilledRegionAttributes_Creator(FilledRegionAttributes* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new FilledRegionTypeProxy(pNativeObj, owned);
    }

    internal static unsafe object FilledRegionProxy_FilledRegion_Creator(FilledRegion* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new FilledRegionProxy(pNativeObj, owned);
    }

    /// <summary>
    /// GenericFormProxy wraps the native GenSweep.
    /// </summary>
    internal static unsafe object GenericFormProxy_GenSweep_Creator(GenSweep* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new GenericFormProxy(pNativeObj, owned);
    }

    /// <summary>
    /// The managed SiteLocationProxy maps to the native GeoSite. A null is accepted only under
    /// AllowNull.
    /// </summary>
    internal static unsafe void ConvertSiteLocationToNative([AllowNull] SiteLocationProxy managedObj, [AllowNull] GeoSite** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if(managedObj is null)
        {
            if(convParam is not null && convParam.Option is ManagedProxyToNativeOption.AllowNull)
            {
                *nativeObj = default;
            }
            else if(convParam is not null)
            {
                throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIGeoSiteProxyTypeConverter.h", 76, "APIGeoSiteProxyTypeConverter::ManagedToNative"), convParam?.ArgName, convParam?.ToString());
            }
        }
        else
        {
            *nativeObj = managedObj.getNativeObjectAsGeoSite();
        }
    }

    internal static unsafe void ConvertProjectPositionToNative([AllowNull] ProjectPositionProxy managedObj, [AllowNull] global::Native.ProjectPosition** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if(managedObj == null)
        {
            if(convParam is not null && convParam.Option is ManagedProxyToNativeOption.AllowNull)
            {
                *nativeObj = default;
            }
            else if(convParam is not null)
            {
                throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIProjectPositionProxyTypeConverter.h", 67, "APIProjectPositionProxyTypeConverter::ManagedToNative"), convParam?.ArgName, convParam?.ToString());
            }
        }
        else
        {
            *nativeObj = managedObj.getNativeObjectAsProjectPosition();
        }
    }

    /// <summary>
    /// ProjectLocationProxy wraps the native GeoLocation, which is a different native type from the
    /// GeoSite used for SiteLocationProxy.
    /// </summary>
    internal static unsafe object ProjectLocationProxy_GeoLocation_Creator(GeoLocation* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new ProjectLocationProxy(pNativeObj, owned);
    }

    internal static unsafe object SiteLocationProxy_GeoSite_Creator(GeoSite* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new SiteLocationProxy(pNativeObj, owned);
    }

    /// <summary>
    /// GridTypeProxy wraps the native GridAttributes.
    /// </summary>
    internal static unsafe object GridTypeProxy_GridAttributes_Creator(GridAttributes* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new GridTypeProxy(pNativeObj, owned);
    }

    internal static unsafe void ConvertGridToNative([AllowNull] GridProxy managedObj, [AllowNull] global::Native.Grid** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if(managedObj is null)
        {
            if(convParam is not null && convParam.Option is ManagedProxyToNativeOption.AllowNull)
            {
                *nativeObj = default;
            }
            else if(convParam is not null)
            {
                throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIGridProxyTypeConverter.h", 76, "APIGridProxyTypeConverter::ManagedToNative"), convParam?.ArgName, convParam?.ToString());
            }
        }
        else
        {
            *nativeObj = managedObj.getNativeObjectAsGrid();
        }
    }

    /// <summary>
    /// MultiSegmentGridProxy wraps the native GridChain, not Grid.
    /// </summary>
    internal static unsafe object MultiSegmentGridProxy_GridChain_Creator(GridChain* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new MultiSegmentGridProxy(pNativeObj, owned);
    }

    internal static unsafe object GridProxy_Grid_Creator(global::Native.Grid* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new GridProxy(pNativeObj, owned);
    }

    internal static unsafe object HVACLoadBuildingTypeProxy_HVACLoadBuildingTypeElem_Creator(HVACLoadBuildingTypeElem* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new HVACLoadBuildingTypeProxy(pNativeObj, owned);
    }

    /// <summary>
    /// BuildingOperatingDayScheduleProxy wraps the native HVACLoadScheduleElem.
    /// </summary>
    internal static unsafe object BuildingOperatingDayScheduleProxy_HVACLoadScheduleElem_Creator(HVACLoadScheduleElem* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new BuildingOperatingDayScheduleProxy(pNativeObj, owned);
    }

    internal static unsafe object HVACLoadSpaceTypeProxy_HVACLoadSpaceTypeElem_Creator(HVACLoadSpaceTypeElem* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new HVACLoadSpaceTypeProxy(pNativeObj, owned);
    }

    internal static unsafe object HVACLoadTypeProxy_HVACLoadTypeElem_Creator(HVACLoadTypeElem* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new HVACLoadTypeProxy(pNativeObj, owned);
    }

    /// <summary>
    /// The proxy type is written with its full name because its Lighting namespace is not among the
    /// file's using directives.
    /// </summary>
    internal static unsafe object HemisphericalLightDistributionProxy_HemisphericalLightDistribution_Creator(HemisphericalLightDistribution* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        // The full namespace is needed here for the same reason.
        return new Autodesk.Revit.Proxy.DB.Lighting.HemisphericalLightDistributionProxy(pNativeObj, owned);
    }

    /// <summary>
    /// Same AllowNull rule, applied to ToleranceParam.
    /// </summary>
    internal static unsafe void ConvertToleranceParamToNative([AllowNull] ToleranceParamProxy managedObj, [AllowNull] ToleranceParam** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if(managedObj == null)
        {
            if(convParam is not null && convParam.Option is ManagedProxyToNativeOption.AllowNull)
            {
                *nativeObj = default;
            }
            else if(convParam is not null)
            {
                throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIToleranceParamProxyTypeConverter.h", 80, "APIToleranceParamProxyTypeConverter::ManagedToNative"), convParam?.ArgName, convParam?.ToString());
            }
        }
        else
        {
            *nativeObj = managedObj.getNativeObjectAsToleranceParam();
        }
    }
#endif

    internal static unsafe NativeToleranceHandle* ClearToleranceHandle(NativeToleranceHandle* h)
    {
        *((nint*)(h)) = default;
        return (NativeToleranceHandle*) h;
    }

    /// <summary>
    /// Calls the bridge creator's create() each time it is invoked. Nothing here stops repeated
    /// calls.
    /// </summary>
    internal static void CreateAnalyticalAutomationCallbackBridge()
    {
        Autodesk.Revit.Proxy.DB.Structure.IAnalyticalAutomationCallbackBridgeCreator.create();
    }

    /// <summary>
    /// Runs the same create() as the method above, then returns h unchanged. The handle itself is
    /// neither read nor written.
    /// </summary>
    internal static unsafe af.IAnalyticalAutomationCallbackBridgeCreatorConstructor* InitAnalyticalAutomationCallbackBridge(af.IAnalyticalAutomationCallbackBridgeCreatorConstructor* h)
    {
        Autodesk.Revit.Proxy.DB.Structure.IAnalyticalAutomationCallbackBridgeCreator.create();
        return (af.IAnalyticalAutomationCallbackBridgeCreatorConstructor*) h;
    }

    internal static void CreateCustomFieldPropertiesBridge()
    {
        Autodesk.Revit.Proxy.DB.ICustomFieldPropertiesBridgeCreator.create();
    }

    internal static unsafe af.ICustomFieldPropertiesBridgeCreatorConstructor* InitCustomFieldPropertiesBridge(af.ICustomFieldPropertiesBridgeCreatorConstructor* h)
    {
        Autodesk.Revit.Proxy.DB.ICustomFieldPropertiesBridgeCreator.create();
        return (af.ICustomFieldPropertiesBridgeCreatorConstructor*) h;
    }

#if REPEATED // built from Module1.DimensionsGridsAndExternalData.cs, which holds these functions too
    /// <summary>
    /// A null native pointer becomes a null proxy. Otherwise a new proxy is built with owned set to
    /// false, so the proxy wraps the native ScheduleField but is not given ownership of it.
    /// </summary>
    internal static unsafe void ScheduleFieldFromNative(global::Native.ScheduleField* nativeObj, ref ScheduleFieldProxy managedObj)
    {
        if (nativeObj == null)
        {
            managedObj = null;
        }
        else
        {
            // A new proxy is created on every call, so two calls on one native field give two
            // distinct proxies.
            managedObj = new ScheduleFieldProxy(nativeObj, false);
        }
    }
#endif

    /// <summary>
    /// The name differs from the Convert...ToNative pattern, but the null rule is the same: a null
    /// is written only under AllowNull.
    /// </summary>
    internal static unsafe void ScheduleFieldToNative([AllowNull] ScheduleFieldProxy managedObj, [AllowNull] global::Native.ScheduleField** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if(managedObj == null)
        {
            if(convParam is not null && convParam.Option is ManagedProxyToNativeOption.AllowNull)
            {
                *nativeObj = default;
            }
            else if(convParam is not null)
            {
                throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIScheduleFieldProxyTypeConverter.h", 72, "APIScheduleFieldProxyTypeConverter::ManagedToNative"), convParam?.ArgName, convParam?.ToString());
            }
        }
        else
        {
            *nativeObj = managedObj.getNativeObjectAsScheduleField();
        }
    }

    internal static unsafe NativeGridHandle* ClearGridHandle(NativeGridHandle* h)
    {
        *((nint*)(h)) = default;
        return (NativeGridHandle*) h;
    }

    internal static unsafe NativeImageHandle* ClearImageHandle(NativeImageHandle* h)
    {
        *((nint*)(h)) = default;
        return (NativeImageHandle*) h;
    }

    /// <summary>
    /// This clear method takes and returns a ProxyStub pointer rather than a dedicated handle type.
    /// It still zeroes only the first pointer-sized field.
    /// </summary>
    internal static unsafe ProxyStub* ClearScheduleHandle(ProxyStub* h)
    {
        *((nint*)(h)) = default;
        return (ProxyStub*) h;
    }

    internal static void CreateCustomFieldServerBridge()
    {
        Autodesk.Revit.Proxy.DB.ICustomFieldServerBridgeCreator.create();
    }

    /// <summary>
    /// Calls create() and returns h untouched, as the other Init...Bridge methods do.
    /// </summary>
    internal static unsafe af.ICustomFieldServerBridgeCreatorConstructor* InitCustomFieldServerBridge(af.ICustomFieldServerBridgeCreatorConstructor* h)
    {
        Autodesk.Revit.Proxy.DB.ICustomFieldServerBridgeCreator.create();
        return (af.ICustomFieldServerBridgeCreatorConstructor*) h;
    }

    internal static unsafe NativeCustomFieldHandle* ClearCustomFieldHandle(NativeCustomFieldHandle* h)
    {
        *((nint*)(h)) = default;
        return (NativeCustomFieldHandle*) h;
    }

    internal static unsafe NativeExternalDataHandle* ClearExternalDataHandle(NativeExternalDataHandle* h)
    {
        *((nint*)(h)) = default;
        return (NativeExternalDataHandle*) h;
    }

    internal static unsafe NativeManageLinkHandle* ClearManageLinkHandle(NativeManageLinkHandle* h)
    {
        *((nint*)(h)) = default;
        return (NativeManageLinkHandle*) h;
    }

    internal static void CreateExternalDataManagerServerBridge()
    {
        Autodesk.Revit.Proxy.UI.IExternalDataManagerServerBridgeCreator.create();
    }

    /// <summary>
    /// The creator here comes from the UI proxy namespace, not DB, but the pattern is the same:
    /// create(), then return h.
    /// </summary>
    internal static unsafe af.IExternalDataManagerServerBridgeCreatorConstructor* InitExternalDataManagerServerBridge(af.IExternalDataManagerServerBridgeCreatorConstructor* h)
    {
        Autodesk.Revit.Proxy.UI.IExternalDataManagerServerBridgeCreator.create();
        return (af.IExternalDataManagerServerBridgeCreatorConstructor*) h;
    }

    internal static unsafe NativeExternalManagerHandle* ClearExternalDataManagerHandle(NativeExternalManagerHandle* h)
    {
        *((nint*)(h)) = default;
        return (NativeExternalManagerHandle*) h;
    }

    internal static void CreateManageLinkServerBaseBridge()
    {
        Autodesk.Revit.Proxy.UI.IManageLinkServerBaseBridgeCreator.create();
    }

    /// <summary>
    /// Same pattern: create() is called, then h is returned untouched.
    /// </summary>
    internal static unsafe af.IManageLinkServerBaseBridgeCreatorConstructor* InitManageLinkServerBaseBridge(af.IManageLinkServerBaseBridgeCreatorConstructor* h)
    {
        Autodesk.Revit.Proxy.UI.IManageLinkServerBaseBridgeCreator.create();
        return (af.IManageLinkServerBaseBridgeCreatorConstructor*) h;
    }

#if REPEATED // built from Module1.DimensionsGridsAndExternalData.cs, which holds these functions too
    /// <summary>
    /// Same AllowNull rule, applied to ImagePlacementOptions.
    /// </summary>
    internal static unsafe void ConvertImagePlacementOptionsToNative([AllowNull] ImagePlacementOptionsProxy managedObj, [AllowNull] ImagePlacementOptions** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if(managedObj == null)
        {
            if(convParam is not null && convParam.Option is ManagedProxyToNativeOption.AllowNull)
            {
                *nativeObj = default;
            }
            else if(convParam is not null)
            {
                throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIImagePlacementOptionsProxyTypeConverter.h", 80, "APIImagePlacementOptionsProxyTypeConverter::ManagedToNative"), convParam?.ArgName, convParam?.ToString());
            }
        }
        else
        {
            *nativeObj = managedObj.getNativeObjectAsImagePlacementOptions();
        }
    }

    internal static unsafe object ImageInstanceProxy_ImageInstance_Creator(ImageInstance* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new ImageInstanceProxy(pNativeObj, owned);
    }

    /// <summary>
    /// ImageTypeProxy wraps the native ImageSymbol.
    /// </summary>
    internal static unsafe object ImageTypeProxy_ImageSymbol_Creator(ImageSymbol* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new ImageTypeProxy(pNativeObj, owned);
    }

    /// <summary>
    /// Same AllowNull rule, applied to ExternalResourceReference.
    /// </summary>
    internal static unsafe void ConvertExternalResourceReferenceToNative([AllowNull] ExternalResourceReferenceProxy managedObj, [AllowNull] ExternalResourceReference** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if(managedObj is null)
        {
            if(convParam is not null && convParam.Option is ManagedProxyToNativeOption.AllowNull)
            {
                *nativeObj = default;
            }
            else if(convParam is not null)
            {
                throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Revit\\RevitDBAPI\\inc\\APIExternalResourceReferenceProxyTypeConverter.h", 80, "APIExternalResourceReferenceProxyTypeConverter::ManagedToNative"), convParam?.ArgName, convParam?.ToString());
            }
        }
        else
        {
            *nativeObj = managedObj.getNativeObjectAsExternalResourceReference();
        }
    }
#endif
}
