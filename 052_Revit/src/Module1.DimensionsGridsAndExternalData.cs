internal partial class Module1
{
  /// <summary>
  /// Converts a DimensionGeometryOptionsProxy into the native pointer written through nativeObj. A
  /// non-null proxy yields whatever getNativeObjectAsDimensionGeometryOptions returns. A null proxy
  /// is settled by convParam, as traced in the branches below. The method only writes the slot and
  /// never reads it.
  /// </summary>
  unsafe internal static void ConvertDimensionGeometryOptionsToNative(global::Autodesk.Revit.Proxy.DB.DimensionGeometryOptionsProxy managedObj, DimensionGeometryOptions** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam)
  {
    // Only the null case branches further. Any non-null proxy goes straight to the getter in the
    // else branch whatever convParam holds, so convParam may itself be null when a proxy is given.
    if (managedObj is null)
    {
      // With no conversion parameter the method returns without writing, so *nativeObj keeps
      // whatever the caller stored there. A caller passing null for both arguments must have
      // initialized the slot itself.
      if (convParam is null)
        return;
      // SetNativeObjAsNull is the one option that accepts a missing proxy and turns it into a
      // native null. Every other option falls through to the throw, which carries
      // convParam.ArgName and the text of convParam.
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetNativeObjAsNull)
      {
        *nativeObj = null;
        // Returning here skips the throw. For example, managedObj null with Option
        // SetNativeObjAsNull ends with *nativeObj == null and no exception.
        return;
      }
      else
        throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("DimensionGeometryOptionsProxyTypeConverter.cs", 76, "DimensionGeometryOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    else
      *nativeObj = managedObj.getNativeObjectAsDimensionGeometryOptions();
  }

  /// <summary>
  /// Wraps a native DimensionGeometryOptions pointer in a new proxy, passing pNativeObj and owned
  /// to the constructor unchanged. The MarshalAs U1 attribute makes owned cross the native boundary
  /// as a single byte. The result is typed as object, so callers cast it to the proxy type they
  /// expect.
  /// </summary>
  unsafe internal static object DimensionGeometryOptionsProxy_DimensionGeometryOptions_Creator(DimensionGeometryOptions* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.DimensionGeometryOptionsProxy(pNativeObj, owned);

  /// <summary>
  /// Same factory shape, for a Native.Dimension pointer wrapped as a DimensionProxy. No null check
  /// is made here, so a null pointer reaches the constructor as is.
  /// </summary>
  unsafe internal static object DimensionProxy_Dimension_Creator(global::Native.Dimension* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.DimensionProxy(pNativeObj, owned);

  /// <summary>
  /// OrdinateDimensionSettingProxy to OrdinateDimSetting, with the same three-way null handling: a
  /// null convParam leaves the slot alone, SetNativeObjAsNull writes null, and any other option
  /// throws.
  /// </summary>
  unsafe internal static void ConvertOrdinateDimensionSettingToNative(global::Autodesk.Revit.Proxy.DB.OrdinateDimensionSettingProxy managedObj, OrdinateDimSetting** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam)
  {
    if (managedObj is null)
    {
      if (convParam is null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetNativeObjAsNull)
      {
        *nativeObj = null;
        return;
      }
      else
        throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("OrdinateDimensionSettingProxyTypeConverter.cs", 80, "OrdinateDimensionSettingProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    else
      *nativeObj = managedObj.getNativeObjectAsOrdinateDimSetting();
  }

  /// <summary>
  /// Writes a 64-bit zero over the first eight bytes at h and returns h itself, so the call can be
  /// used inside an expression. Bytes past the first eight are untouched. h must point at no fewer
  /// than eight writable bytes.
  /// </summary>
  unsafe internal static akj* ZeroInitNativeHandleA(akj* h)
  {
    *(long*)h = 0L;
    return h;
  }

  /// <summary>
  /// The native type here is DimensionStyle while the proxy built is a DimensionTypeProxy. The
  /// pointer and the owned flag still pass straight through.
  /// </summary>
  unsafe internal static object DimensionTypeProxy_DimensionStyle_Creator(DimensionStyle* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.DimensionTypeProxy(pNativeObj, owned);

  /// <summary>
  /// Creator for ElementIntersectsElementFilterProxy. Like the other creators, it performs no
  /// validation of its own.
  /// </summary>
  unsafe internal static object ElementIntersectsElementFilterProxy_ElementIntersectsElementFilter_Creator(ElementIntersectsElementFilter* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.ElementIntersectsElementFilterProxy(pNativeObj, owned);

  /// <summary>
  /// Converts a SolidProxy to a GBRep pointer. The non-null path reads it through
  /// getNativeObjectAsConstGBRep, while the null path follows the same convParam rules as the other
  /// converters.
  /// </summary>
  unsafe internal static void ConvertSolidToNative(global::Autodesk.Revit.Proxy.DB.SolidProxy managedObj, GBRep** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam)
  {
    if (managedObj is null)
    {
      if (convParam is null)
        return;
      // This option check is reached only when managedObj is null and convParam is present.
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetNativeObjAsNull)
      {
        *nativeObj = null;
        return;
      }
      else
        throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("GBRepProxyTypeConverter.cs", 96, "GBRepProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    else
      *nativeObj = managedObj.getNativeObjectAsConstGBRep();
  }

  /// <summary>
  /// Creator for ElementIntersectsFilterProxy over an ElementIntersectsFilter pointer.
  /// </summary>
  unsafe internal static object ElementIntersectsFilterProxy_ElementIntersectsFilter_Creator(ElementIntersectsFilter* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.ElementIntersectsFilterProxy(pNativeObj, owned);

  /// <summary>
  /// Creator for ElementIntersectsSolidFilterProxy, taking the Native-namespace filter type.
  /// </summary>
  unsafe internal static object ElementIntersectsSolidFilterProxy_ElementIntersectsSolidFilter_Creator(global::Native.ElementIntersectsSolidFilter* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.ElementIntersectsSolidFilterProxy(pNativeObj, owned);

  /// <summary>
  /// CopyPasteOptionsProxy to Native.CopyPasteOptions. A null proxy with a null convParam returns
  /// silently, leaving the slot unwritten.
  /// </summary>
  unsafe internal static void ConvertCopyPasteOptionsToNative(global::Autodesk.Revit.Proxy.DB.CopyPasteOptionsProxy managedObj, global::Native.CopyPasteOptions** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam)
  {
    if (managedObj is null)
    {
      if (convParam is null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetNativeObjAsNull)
      {
        *nativeObj = null;
        return;
      }
      else
        throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("CopyPasteOptionsProxyTypeConverter.cs", 72, "CopyPasteOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    else
      *nativeObj = managedObj.getNativeObjectAsCopyPasteOptions();
  }

  /// <summary>
  /// Tears down a native Plane. sle runs on h in every case, then flags decides whether and how the
  /// memory is released. Only flags &amp; 1 enables release. Within that, flags &amp; 4 picks
  /// delete with 216, and otherwise sta is called.
  /// </summary>
  unsafe internal static void* DestroyPlaneHandle(global::Native.Plane* h, uint flags)
  {
    // sle runs before either release call, so it always receives h while the memory is still
    // allocated.
    sle(h);
    // Worked cases: flags 5 passes both tests and reaches delete; flags 1 reaches sta; flags 0 or
    // 4 frees nothing, because this outer test fails first.
    if ((flags & 1) != 0)
    {
      if ((flags & 4) != 0)
        delete((void*)h, 216ul);
      else
        sta((void*)h);
    }
    // The returned pointer equals the input even after a release, so it must not be dereferenced
    // when flags & 1 was set.
    return (void*)h;
  }

  /// <summary>
  /// PlaneProxy to Native.Plane. Its native counterpart is torn down by DestroyPlaneHandle, though
  /// this converter only hands out the pointer and never frees it.
  /// </summary>
  unsafe internal static void ConvertPlaneToNative(global::Autodesk.Revit.Proxy.DB.PlaneProxy managedObj, global::Native.Plane** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam)
  {
    if (managedObj is null)
    {
      if (convParam is null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetNativeObjAsNull)
      {
        *nativeObj = null;
        return;
      }
      else
        throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("PlaneProxyTypeConverter.cs", 70, "PlaneProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    else
      *nativeObj = managedObj.getNativeObjectAsPlane();
  }

  /// <summary>
  /// TransformProxy to Trf, reading the pointer through getNativeObjectAsTrf when a proxy is
  /// present.
  /// </summary>
  unsafe internal static void ConvertTransformToNative(global::Autodesk.Revit.Proxy.DB.TransformProxy managedObj, Trf** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam)
  {
    if (managedObj is null)
    {
      if (convParam is null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetNativeObjAsNull)
      {
        *nativeObj = null;
        return;
      }
      else
        throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("TrfProxyTypeConverter.cs", 67, "TrfProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    else
      *nativeObj = managedObj.getNativeObjectAsTrf();
  }

  /// <summary>
  /// Native-to-managed direction for ExternalDataManagerCommand. Both the native pointer and the
  /// ref slot are forwarded to oje, which alone decides what managedObj becomes; nothing is checked
  /// here.
  /// </summary>
  unsafe internal static void ExternalDataManagerCommandFromNative(ExternalDataManagerCommand* nativeObj, ref global::Autodesk.Revit.Proxy.UI.ExternalDataManagerCommandProxy managedObj) => oje(nativeObj, ref managedObj);

  /// <summary>
  /// Reverse direction of the method above. A null proxy is either written as null or rejected,
  /// depending on convParam.Option.
  /// </summary>
  unsafe internal static void ConvertExternalDataManagerCommandToNative(global::Autodesk.Revit.Proxy.UI.ExternalDataManagerCommandProxy managedObj, ExternalDataManagerCommand** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam)
  {
    if (managedObj is null)
    {
      if (convParam is null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetNativeObjAsNull)
      {
        *nativeObj = null;
        return;
      }
      else
        throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("ExternalDataManagerCommandProxyTypeConverter.cs", 67, "ExternalDataManagerCommandProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    else
      *nativeObj = managedObj.getNativeObjectAsExternalDataManagerCommand();
  }

  /// <summary>
  /// Forwards the native item id and the ref slot to ojh without any checks of its own.
  /// </summary>
  unsafe internal static void ExternalDataManagerDataItemIdFromNative(ExternalDataManagerDataItemId* nativeObj, ref global::Autodesk.Revit.Proxy.UI.ExternalDataManagerDataItemIdProxy managedObj) => ojh(nativeObj, ref managedObj);

  /// <summary>
  /// ExternalDataManagerDataItemIdProxy to its native type, under the shared null rules.
  /// </summary>
  unsafe internal static void ConvertExternalDataManagerDataItemIdToNative(global::Autodesk.Revit.Proxy.UI.ExternalDataManagerDataItemIdProxy managedObj, ExternalDataManagerDataItemId** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam)
  {
    if (managedObj is null)
    {
      if (convParam is null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetNativeObjAsNull)
      {
        *nativeObj = null;
        return;
      }
      else
        throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("ExternalDataManagerDataItemIdProxyTypeConverter.cs", 67, "ExternalDataManagerDataItemIdProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    else
      *nativeObj = managedObj.getNativeObjectAsExternalDataManagerDataItemId();
  }

  /// <summary>
  /// Forwards to ojk. Any null handling for the native pointer happens there, not here.
  /// </summary>
  unsafe internal static void ExternalDataManagerDataItemFromNative(ExternalDataManagerDataItem* nativeObj, ref global::Autodesk.Revit.Proxy.UI.ExternalDataManagerDataItemProxy managedObj) => ojk(nativeObj, ref managedObj);

  /// <summary>
  /// ExternalDataManagerDataItemProxy to native. Its teardown partner is
  /// DestroyExternalDataManagerDataItem further down.
  /// </summary>
  unsafe internal static void ConvertExternalDataManagerDataItemToNative(global::Autodesk.Revit.Proxy.UI.ExternalDataManagerDataItemProxy managedObj, ExternalDataManagerDataItem** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam)
  {
    if (managedObj is null)
    {
      if (convParam is null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetNativeObjAsNull)
      {
        *nativeObj = null;
        return;
      }
      else
        throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("ExternalDataManagerDataItemProxyTypeConverter.cs", 67, "ExternalDataManagerDataItemProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    else
      *nativeObj = managedObj.getNativeObjectAsExternalDataManagerDataItem();
  }

  /// <summary>
  /// Forwards the native tool pointer and the ref slot to ojn.
  /// </summary>
  unsafe internal static void ExternalDataManagerToolFromNative(ExternalDataManagerTool* nativeObj, ref global::Autodesk.Revit.Proxy.UI.ExternalDataManagerToolProxy managedObj) => ojn(nativeObj, ref managedObj);

  /// <summary>
  /// ExternalDataManagerToolProxy to native, using getNativeObjectAsExternalDataManagerTool on the
  /// non-null path.
  /// </summary>
  unsafe internal static void ConvertExternalDataManagerToolToNative(global::Autodesk.Revit.Proxy.UI.ExternalDataManagerToolProxy managedObj, ExternalDataManagerTool** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam)
  {
    if (managedObj is null)
    {
      if (convParam is null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetNativeObjAsNull)
      {
        *nativeObj = null;
        return;
      }
      else
        throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("ExternalDataManagerToolProxyTypeConverter.cs", 67, "ExternalDataManagerToolProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    else
      *nativeObj = managedObj.getNativeObjectAsExternalDataManagerTool();
  }

  /// <summary>
  /// stk always runs on h. Memory is released only when flags &amp; 1 is set. Unlike the Plane
  /// teardown there is no second bit, so delete is the only release path. Example: flags 1 gives
  /// stk then delete with 40; flags 0 gives stk only.
  /// </summary>
  unsafe internal static void* DestroyExternalDataManagerCommand(ExternalDataManagerCommand* h, uint flags)
  {
    stk(h);
    if ((flags & 1) != 0)
    {
      delete((void*)h, 40ul);
    }
    return (void*)h;
  }

  /// <summary>
  /// Same pattern with stl, then delete with 96 when flags &amp; 1 is set. Any other bits in flags
  /// are ignored.
  /// </summary>
  unsafe internal static void* DestroyExternalDataManagerDataItem(ExternalDataManagerDataItem* h, uint flags)
  {
    stl(h);
    if ((flags & 1) != 0)
    {
      delete((void*)h, 96ul);
    }
    return (void*)h;
  }

  /// <summary>
  /// Same pattern with stm and 24. The pointer is returned whether or not it was freed.
  /// </summary>
  unsafe internal static void* DestroyExternalDataManagerTool(ExternalDataManagerTool* h, uint flags)
  {
    stm(h);
    if ((flags & 1) != 0)
    {
      delete((void*)h, 24ul);
    }
    return (void*)h;
  }

  /// <summary>
  /// Zeroes the leading eight bytes of a cgo and returns the same pointer.
  /// </summary>
  unsafe internal static cgo* ZeroInitNativeHandleB(cgo* h)
  {
    *(long*)h = 0L;
    return h;
  }

  /// <summary>
  /// str always runs first. A flags value with its lowest bit clear leaves the memory allocated,
  /// and an odd value passes it to delete with 16.
  /// </summary>
  unsafe internal static void* DestroyExternalDataManagerUtils(ExternalDataManagerUtils* h, uint flags)
  {
    str(h);
    if ((flags & 1) != 0)
    {
      delete((void*)h, 16ul);
    }
    return (void*)h;
  }

  /// <summary>
  /// Same eight-byte zeroing as the other ZeroInit helpers, typed for cgr.
  /// </summary>
  unsafe internal static cgr* ZeroInitNativeHandleC(cgr* h)
  {
    *(long*)h = 0L;
    return h;
  }

  /// <summary>
  /// Creator wrapping an ExtrusionElem pointer as an ExtrusionProxy.
  /// </summary>
  unsafe internal static object ExtrusionProxy_ExtrusionElem_Creator(ExtrusionElem* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.ExtrusionProxy(pNativeObj, owned);

  /// <summary>
  /// Creator for FaceSplitterProxy.
  /// </summary>
  unsafe internal static object FaceSplitterProxy_FaceSplitter_Creator(FaceSplitter* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.FaceSplitterProxy(pNativeObj, owned);

  /// <summary>
  /// The native FamilyGeomCombination is exposed as a GeomCombinationProxy.
  /// </summary>
  unsafe internal static object GeomCombinationProxy_FamilyGeomCombination_Creator(FamilyGeomCombination* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.GeomCombinationProxy(pNativeObj, owned);

  /// <summary>
  /// The native FilledRegionAttributes is exposed as a FilledRegionTypeProxy.
  /// </summary>
  unsafe internal static object FilledRegionTypeProxy_FilledRegionAttributes_Creator(FilledRegionAttributes* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.FilledRegionTypeProxy(pNativeObj, owned);

  /// <summary>
  /// Creator for FilledRegionProxy over a FilledRegion pointer.
  /// </summary>
  unsafe internal static object FilledRegionProxy_FilledRegion_Creator(FilledRegion* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.FilledRegionProxy(pNativeObj, owned);

  /// <summary>
  /// The native GenSweep is exposed as a GenericFormProxy.
  /// </summary>
  unsafe internal static object GenericFormProxy_GenSweep_Creator(GenSweep* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.GenericFormProxy(pNativeObj, owned);

  /// <summary>
  /// SiteLocationProxy to GeoSite, the reverse of SiteLocationProxy_GeoSite_Creator below.
  /// </summary>
  unsafe internal static void ConvertSiteLocationToNative(global::Autodesk.Revit.Proxy.DB.SiteLocationProxy managedObj, GeoSite** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam)
  {
    if (managedObj is null)
    {
      if (convParam is null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetNativeObjAsNull)
      {
        *nativeObj = null;
        return;
      }
      else
        throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("GeoSiteProxyTypeConverter.cs", 76, "GeoSiteProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    else
      *nativeObj = managedObj.getNativeObjectAsGeoSite();
  }

  /// <summary>
  /// ProjectPositionProxy to Native.ProjectPosition under the shared rules.
  /// </summary>
  unsafe internal static void ConvertProjectPositionToNative(global::Autodesk.Revit.Proxy.DB.ProjectPositionProxy managedObj, global::Native.ProjectPosition** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam)
  {
    if (managedObj is null)
    {
      if (convParam is null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetNativeObjAsNull)
      {
        *nativeObj = null;
        return;
      }
      else
        throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("ProjectPositionProxyTypeConverter.cs", 67, "ProjectPositionProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    else
      *nativeObj = managedObj.getNativeObjectAsProjectPosition();
  }

  /// <summary>
  /// The native GeoLocation is exposed as a ProjectLocationProxy.
  /// </summary>
  unsafe internal static object ProjectLocationProxy_GeoLocation_Creator(GeoLocation* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.ProjectLocationProxy(pNativeObj, owned);

  /// <summary>
  /// Builds a SiteLocationProxy from a GeoSite pointer, pairing with ConvertSiteLocationToNative
  /// above.
  /// </summary>
  unsafe internal static object SiteLocationProxy_GeoSite_Creator(GeoSite* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.SiteLocationProxy(pNativeObj, owned);

  /// <summary>
  /// The native GridAttributes is exposed as a GridTypeProxy.
  /// </summary>
  unsafe internal static object GridTypeProxy_GridAttributes_Creator(GridAttributes* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.GridTypeProxy(pNativeObj, owned);

  /// <summary>
  /// GridProxy to Native.Grid, the reverse of GridProxy_Grid_Creator.
  /// </summary>
  unsafe internal static void ConvertGridToNative(global::Autodesk.Revit.Proxy.DB.GridProxy managedObj, global::Native.Grid** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam)
  {
    if (managedObj is null)
    {
      if (convParam is null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetNativeObjAsNull)
      {
        *nativeObj = null;
        return;
      }
      else
        throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("GridProxyTypeConverter.cs", 76, "GridProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    else
      *nativeObj = managedObj.getNativeObjectAsGrid();
  }

  /// <summary>
  /// The native GridChain is exposed as a MultiSegmentGridProxy.
  /// </summary>
  unsafe internal static object MultiSegmentGridProxy_GridChain_Creator(GridChain* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.MultiSegmentGridProxy(pNativeObj, owned);

  /// <summary>
  /// Builds a GridProxy from a Native.Grid pointer.
  /// </summary>
  unsafe internal static object GridProxy_Grid_Creator(global::Native.Grid* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.GridProxy(pNativeObj, owned);

  /// <summary>
  /// HVACLoadBuildingTypeElem wrapped as the Analysis-namespace HVACLoadBuildingTypeProxy.
  /// </summary>
  unsafe internal static object HVACLoadBuildingTypeProxy_HVACLoadBuildingTypeElem_Creator(HVACLoadBuildingTypeElem* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.Analysis.HVACLoadBuildingTypeProxy(pNativeObj, owned);

  /// <summary>
  /// The native HVACLoadScheduleElem is exposed as a BuildingOperatingDayScheduleProxy.
  /// </summary>
  unsafe internal static object BuildingOperatingDayScheduleProxy_HVACLoadScheduleElem_Creator(HVACLoadScheduleElem* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.Analysis.BuildingOperatingDayScheduleProxy(pNativeObj, owned);

  /// <summary>
  /// Creator for HVACLoadSpaceTypeProxy.
  /// </summary>
  unsafe internal static object HVACLoadSpaceTypeProxy_HVACLoadSpaceTypeElem_Creator(HVACLoadSpaceTypeElem* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.Analysis.HVACLoadSpaceTypeProxy(pNativeObj, owned);

  /// <summary>
  /// Creator for HVACLoadTypeProxy.
  /// </summary>
  unsafe internal static object HVACLoadTypeProxy_HVACLoadTypeElem_Creator(HVACLoadTypeElem* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.Analysis.HVACLoadTypeProxy(pNativeObj, owned);

  /// <summary>
  /// Creator for the Lighting-namespace HemisphericalLightDistributionProxy.
  /// </summary>
  unsafe internal static object HemisphericalLightDistributionProxy_HemisphericalLightDistribution_Creator(HemisphericalLightDistribution* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.Lighting.HemisphericalLightDistributionProxy(pNativeObj, owned);

  /// <summary>
  /// ToleranceParamProxy from the Structure namespace to native ToleranceParam, with the shared
  /// null rules.
  /// </summary>
  unsafe internal static void ConvertToleranceParamToNative(global::Autodesk.Revit.Proxy.DB.Structure.ToleranceParamProxy managedObj, ToleranceParam** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam)
  {
    if (managedObj is null)
    {
      if (convParam is null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetNativeObjAsNull)
      {
        *nativeObj = null;
        return;
      }
      else
        throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("ToleranceParamProxyTypeConverter.cs", 80, "ToleranceParamProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    else
      *nativeObj = managedObj.getNativeObjectAsToleranceParam();
  }

  /// <summary>
  /// Reinterprets the std.cha pointer as std.clg* and hands it to pnw. The cast changes only the
  /// pointer's static type, not the address.
  /// </summary>
  unsafe internal static void DisposeStdCharHandle(std.cha* h) => pnw((std.clg*)h);

  /// <summary>
  /// Eight-byte zeroing for chc, returning h.
  /// </summary>
  unsafe internal static chc* ZeroInitNativeHandleD(chc* h)
  {
    *(long*)h = 0L;
    return h;
  }

  /// <summary>
  /// Calls create on IAnalyticalAutomationCallbackBridgeCreator. It takes and returns nothing, so
  /// any effect lies inside create.
  /// </summary>
  unsafe internal static void EnsureAnalyticalCallbackBridgeCreated() => global::Autodesk.Revit.Proxy.DB.Structure.IAnalyticalAutomationCallbackBridgeCreator.create();

  /// <summary>
  /// Runs the same create call and returns h unchanged. h is neither read nor written, so the
  /// caller gets back exactly the pointer it passed.
  /// </summary>
  unsafe internal static global::bm.IAnalyticalAutomationCallbackBridgeCreatorConstructor* InitAnalyticalCallbackBridgeCreatorHandle(global::bm.IAnalyticalAutomationCallbackBridgeCreatorConstructor* h)
  {
    // create runs before the return, so it has been invoked by the time the caller receives h.
    global::Autodesk.Revit.Proxy.DB.Structure.IAnalyticalAutomationCallbackBridgeCreator.create();
    return h;
  }

  /// <summary>
  /// Parameterless call to ICustomFieldPropertiesBridgeCreator.create.
  /// </summary>
  unsafe internal static void EnsureCustomFieldPropertiesBridgeCreated() => global::Autodesk.Revit.Proxy.DB.ICustomFieldPropertiesBridgeCreator.create();

  /// <summary>
  /// Pointer-taking variant of the custom-field-properties call above. The handle passes through
  /// untouched.
  /// </summary>
  unsafe internal static global::bm.ICustomFieldPropertiesBridgeCreatorConstructor* InitCustomFieldPropertiesBridgeCreatorHandle(global::bm.ICustomFieldPropertiesBridgeCreatorConstructor* h)
  {
    global::Autodesk.Revit.Proxy.DB.ICustomFieldPropertiesBridgeCreator.create();
    return h;
  }

  /// <summary>
  /// This FromNative converter has logic of its own. A null native pointer gives a null proxy.
  /// Otherwise a new ScheduleFieldProxy is built with owned false, so each call makes a separate
  /// proxy over the same address.
  /// </summary>
  unsafe internal static void ScheduleFieldFromNative(global::Native.ScheduleField* nativeObj, ref global::Autodesk.Revit.Proxy.DB.ScheduleFieldProxy managedObj)
  {
    // Testing for null first ensures no proxy is ever constructed around a null pointer.
    if (nativeObj == null)
      managedObj = null;
    else
      managedObj = new global::Autodesk.Revit.Proxy.DB.ScheduleFieldProxy(nativeObj, false);
  }

  /// <summary>
  /// ScheduleFieldProxy to Native.ScheduleField, the opposite direction of ScheduleFieldFromNative.
  /// </summary>
  unsafe internal static void ConvertScheduleFieldToNative(global::Autodesk.Revit.Proxy.DB.ScheduleFieldProxy managedObj, global::Native.ScheduleField** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam)
  {
    if (managedObj is null)
    {
      if (convParam is null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetNativeObjAsNull)
      {
        *nativeObj = null;
        return;
      }
      else
        throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("ScheduleFieldProxyTypeConverter.cs", 72, "ScheduleFieldProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    else
      *nativeObj = managedObj.getNativeObjectAsScheduleField();
  }

  /// <summary>
  /// Zeroes the leading eight bytes of a chd.
  /// </summary>
  unsafe internal static chd* ZeroInitNativeHandleE(chd* h)
  {
    *(long*)h = 0L;
    return h;
  }

  /// <summary>
  /// Zeroes the leading eight bytes of a chf.
  /// </summary>
  unsafe internal static chf* ZeroInitNativeHandleF(chf* h)
  {
    *(long*)h = 0L;
    return h;
  }

  /// <summary>
  /// Same zeroing for NativeSlot063. The write is a single long store, whatever the struct's size.
  /// </summary>
  unsafe internal static NativeSlot063* ZeroInitNativeHandleG(NativeSlot063* h)
  {
    *(long*)h = 0L;
    return h;
  }

  /// <summary>
  /// Parameterless call to ICustomFieldServerBridgeCreator.create.
  /// </summary>
  unsafe internal static void EnsureCustomFieldServerBridgeCreated() => global::Autodesk.Revit.Proxy.DB.ICustomFieldServerBridgeCreator.create();

  /// <summary>
  /// Calls the same create and returns h as given.
  /// </summary>
  unsafe internal static global::bm.ICustomFieldServerBridgeCreatorConstructor* InitCustomFieldServerBridgeCreatorHandle(global::bm.ICustomFieldServerBridgeCreatorConstructor* h)
  {
    global::Autodesk.Revit.Proxy.DB.ICustomFieldServerBridgeCreator.create();
    return h;
  }

  /// <summary>
  /// Same eight-byte zeroing for NativeBlock123.
  /// </summary>
  unsafe internal static NativeBlock123* ZeroInitNativeHandleH(NativeBlock123* h)
  {
    *(long*)h = 0L;
    return h;
  }

  /// <summary>
  /// Zeroing helper for chh.
  /// </summary>
  unsafe internal static chh* ZeroInitNativeHandleI(chh* h)
  {
    *(long*)h = 0L;
    return h;
  }

  /// <summary>
  /// Zeroing helper for chj.
  /// </summary>
  unsafe internal static chj* ZeroInitNativeHandleJ(chj* h)
  {
    *(long*)h = 0L;
    return h;
  }

  /// <summary>
  /// Parameterless call to IExternalDataManagerServerBridgeCreator.create in the UI namespace.
  /// </summary>
  unsafe internal static void EnsureExternalDataManagerServerBridgeCreated() => global::Autodesk.Revit.Proxy.UI.IExternalDataManagerServerBridgeCreator.create();

  /// <summary>
  /// Same create call as the method above, with the handle h returned unchanged.
  /// </summary>
  unsafe internal static global::bm.IExternalDataManagerServerBridgeCreatorConstructor* InitExternalDataManagerServerBridgeCreatorHandle(global::bm.IExternalDataManagerServerBridgeCreatorConstructor* h)
  {
    global::Autodesk.Revit.Proxy.UI.IExternalDataManagerServerBridgeCreator.create();
    return h;
  }

  /// <summary>
  /// Zeroing helper for chi.
  /// </summary>
  unsafe internal static chi* ZeroInitNativeHandleK(chi* h)
  {
    *(long*)h = 0L;
    return h;
  }

  /// <summary>
  /// Parameterless call to IManageLinkServerBaseBridgeCreator.create.
  /// </summary>
  unsafe internal static void EnsureManageLinkServerBaseBridgeCreated() => global::Autodesk.Revit.Proxy.UI.IManageLinkServerBaseBridgeCreator.create();

  /// <summary>
  /// Calls the same create and passes h back unmodified.
  /// </summary>
  unsafe internal static global::bm.IManageLinkServerBaseBridgeCreatorConstructor* InitManageLinkServerBaseBridgeCreatorHandle(global::bm.IManageLinkServerBaseBridgeCreatorConstructor* h)
  {
    global::Autodesk.Revit.Proxy.UI.IManageLinkServerBaseBridgeCreator.create();
    return h;
  }

  /// <summary>
  /// ImagePlacementOptionsProxy to native ImagePlacementOptions. A null proxy is accepted only
  /// under SetNativeObjAsNull or with a null convParam.
  /// </summary>
  unsafe internal static void ConvertImagePlacementOptionsToNative(global::Autodesk.Revit.Proxy.DB.ImagePlacementOptionsProxy managedObj, ImagePlacementOptions** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam)
  {
    if (managedObj is null)
    {
      if (convParam is null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetNativeObjAsNull)
      {
        *nativeObj = null;
        return;
      }
      else
        throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("ImagePlacementOptionsProxyTypeConverter.cs", 80, "ImagePlacementOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    else
      *nativeObj = managedObj.getNativeObjectAsImagePlacementOptions();
  }

  /// <summary>
  /// Creator for ImageInstanceProxy.
  /// </summary>
  unsafe internal static object ImageInstanceProxy_ImageInstance_Creator(ImageInstance* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.ImageInstanceProxy(pNativeObj, owned);

  /// <summary>
  /// The native ImageSymbol is exposed as an ImageTypeProxy.
  /// </summary>
  unsafe internal static object ImageTypeProxy_ImageSymbol_Creator(ImageSymbol* pNativeObj, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool owned) => new global::Autodesk.Revit.Proxy.DB.ImageTypeProxy(pNativeObj, owned);

  /// <summary>
  /// ExternalResourceReferenceProxy to native ExternalResourceReference. A null proxy with any
  /// option other than SetNativeObjAsNull throws ArgumentNullExceptionProxy.
  /// </summary>
  unsafe internal static void ConvertExternalResourceReferenceToNative(global::Autodesk.Revit.Proxy.DB.ExternalResourceReferenceProxy managedObj, ExternalResourceReference** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam)
  {
    if (managedObj is null)
    {
      if (convParam is null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetNativeObjAsNull)
      {
        *nativeObj = null;
        return;
      }
      else
        throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("ExternalResourceReferenceProxyTypeConverter.cs", 80, "ExternalResourceReferenceProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    else
      *nativeObj = managedObj.getNativeObjectAsExternalResourceReference();
  }
}
