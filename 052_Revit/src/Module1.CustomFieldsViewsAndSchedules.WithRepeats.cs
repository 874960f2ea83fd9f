using System.Runtime.InteropServices;
using Autodesk.Revit.Proxy;
using Autodesk.Revit.Proxy.Exceptions;

internal partial class Module1 {
#if REPEATED // built from Module1.cs, which holds these functions too
  /// <summary>
  /// Forwards the pointer and the caller's reference unchanged, so whatever the helper assigns
  /// becomes the caller's wrapper.
  /// </summary>
  internal static unsafe void ForgeTypeIdNativeToManaged(global::Native.ForgeTypeId* nativeObj, ref global::Autodesk.Revit.Proxy.DB.ForgeTypeIdProxy managedObj) {
    Module1.ocr(nativeObj, ref managedObj);
  }

  /// <summary>
  /// Rule shared by every ManagedToNative converter here: a null wrapper with no conversion
  /// parameter leaves the target slot untouched, SetToNull writes a null pointer, and any other
  /// option throws with the argument name.
  /// </summary>
  internal static unsafe void ForgeTypeIdManagedToNative(global::Autodesk.Revit.Proxy.DB.ForgeTypeIdProxy managedObj, global::Native.ForgeTypeId** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam) {
    // The cast to object makes this a plain reference test, so an equality operator defined on the
    // wrapper type cannot affect the null check.
    if ((object) managedObj == null) {
      // With no conversion parameter there is no option to consult and no argument name to report,
      // so the existing value in the slot is kept.
      if (convParam == null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetToNull) {
        *nativeObj = null;
        return;
      }
      // The exception carries the converter's identity and the caller's argument name, so the
      // message points at the argument that was null.
      throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Foundation\\UtilityAPI\\inc\\APIForgeTypeIdProxyTypeConverter.h", 67, "APIForgeTypeIdProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    *nativeObj = managedObj.getNativeObjectAsForgeTypeId();
  }

  /// <summary>
  /// The handle is read as a single 64-bit value and passed on by value, so the helper only sees
  /// the stored pointer and cannot alter the slot itself.
  /// </summary>
  internal static unsafe void CustomFieldPropertiesNativeToManaged(NativeSlot063* nativeObj, ref global::Autodesk.Revit.Proxy.DB.ICustomFieldPropertiesBase managedObj) {
    Module1.ocw(*(long*) nativeObj, ref managedObj);
  }
#endif

  /// <summary>
  /// Release pattern: the teardown call always runs first, and bit 1 of flags also returns the
  /// memory, passing the object's size of 56 bytes. The same pointer is returned whether or not it
  /// was freed, so the caller must not use it after bit 1 was set.
  /// </summary>
  internal static unsafe void* ReleaseScheduleItem(ScheduleItem* h, uint flags) {
    Module1.uoy(h);
    // Freeing only after the teardown is required: reversing the order would tear down an object
    // whose memory is already gone.
    if ((flags & 1U) != 0U)
      Module1.delete((void*) h, 56UL);
    return (void*) h;
  }

  /// <summary>
  /// Like the other release helpers, but when bit 1 is set, bit 4 chooses between a sized delete of
  /// 152 bytes and a separate release call. For example, flags 1 goes through the separate call and
  /// flags 5 through the sized delete.
  /// </summary>
  internal static unsafe void* ReleaseCustomFieldData(CustomFieldData* h, uint flags) {
    Module1.srg(h);
    if ((flags & 1U) != 0U) {
      if ((flags & 4U) == 0U)
        Module1.srf((void*) h);
      else
        Module1.delete((void*) h, 152UL);
    }
    return (void*) h;
  }

#if REPEATED // built from Module1.cs, which holds these functions too
  /// <summary>
  /// Takes ownership: the returned wrapper is created as owner and the source handle is cleared, so
  /// exactly one side ends up responsible for the native object.
  /// </summary>
  internal static unsafe void CustomFieldDataNativeToManaged(NativeCustomFieldDataHandle* nativeObj, ref global::Autodesk.Revit.Proxy.DB.CustomFieldDataProxy managedObj) {
    // The stored pointer is copied out before the slot is zeroed, otherwise the wrapper would
    // receive null.
    CustomFieldData* native = *(CustomFieldData**) nativeObj;
    // An empty handle gives a null wrapper and is left as it is.
    if (native == null) {
      managedObj = null;
    }
    else {
      *(long*) nativeObj = 0L;
      managedObj = new global::Autodesk.Revit.Proxy.DB.CustomFieldDataProxy(native, true);
    }
  }

  internal static unsafe void CustomFieldGraphicsManagedToNative(global::Autodesk.Revit.Proxy.DB.CustomFieldGraphicsProxy managedObj, CustomFieldGraphics** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam) {
    if (managedObj == null) {
      if (convParam == null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetToNull) {
        *nativeObj = null;
        return;
      }
      throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APICustomFieldGraphicsProxyTypeConverter.h", 67, "APICustomFieldGraphicsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    *nativeObj = managedObj.getNativeObjectAsCustomFieldGraphics();
  }

  internal static unsafe void CustomFieldInformationManagedToNative(global::Autodesk.Revit.Proxy.DB.CustomFieldInformationProxy managedObj, CustomFieldInformation** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam) {
    if (managedObj == null) {
      if (convParam == null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetToNull) {
        *nativeObj = null;
        return;
      }
      throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APICustomFieldInformationProxyTypeConverter.h", 67, "APICustomFieldInformationProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    *nativeObj = managedObj.getNativeObjectAsCustomFieldInformation();
  }

  internal static unsafe void CustomFieldNecessaryDataManagedToNative(global::Autodesk.Revit.Proxy.DB.CustomFieldNecessaryDataProxy managedObj, CustomFieldNecessaryData** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam) {
    if (managedObj == null) {
      if (convParam == null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetToNull) {
        *nativeObj = null;
        return;
      }
      throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APICustomFieldNecessaryDataProxyTypeConverter.h", 67, "APICustomFieldNecessaryDataProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    *nativeObj = managedObj.getNativeObjectAsCustomFieldNecessaryData();
  }

  /// <summary>
  /// Like the other owning conversions, the handle slot is zeroed and the wrapper becomes owner.
  /// </summary>
  internal static unsafe void CustomFieldOneRowDataNativeToManaged(NativeOneRowDataHandle* nativeObj, ref global::Autodesk.Revit.Proxy.DB.CustomFieldOneRowDataProxy managedObj) {
    CustomFieldOneRowData* native = *(CustomFieldOneRowData**) nativeObj;
    if (native == null) {
      managedObj = null;
    }
    else {
      *(long*) nativeObj = 0L;
      managedObj = new global::Autodesk.Revit.Proxy.DB.CustomFieldOneRowDataProxy(native, true);
    }
  }

  internal static unsafe void CustomFieldOneRowDataManagedToNative(global::Autodesk.Revit.Proxy.DB.CustomFieldOneRowDataProxy managedObj, CustomFieldOneRowData** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam) {
    if (managedObj == null) {
      if (convParam == null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetToNull) {
        *nativeObj = null;
        return;
      }
      // This converter reports a different position inside its identifier than most of the others,
      // so these numbers are not interchangeable between converters.
      throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APICustomFieldOneRowDataProxyTypeConverter.h", 72, "APICustomFieldOneRowDataProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    *nativeObj = managedObj.getNativeObjectAsCustomFieldOneRowData();
  }
#endif

  /// <summary>
  /// Gives out the const view of the geometry. GeometryToGNode below is the mutable counterpart,
  /// and the two report different positions in their exceptions so each failure can be told apart.
  /// </summary>
  internal static unsafe void GeometryToConstGNode(global::Autodesk.Revit.Proxy.DB.GeometryObjectProxy managedObj, GNode** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam) {
    if (managedObj == null) {
      if (convParam == null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetToNull) {
        *nativeObj = null;
        return;
      }
      throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Foundation\\GeomUtilAPI\\inc\\APIGNodeProxyTypeConverter.h", 96, "APIGNodeProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    *nativeObj = managedObj.getNativeObjectAsConstGNode();
  }

  internal static unsafe void GeometryToGNode(global::Autodesk.Revit.Proxy.DB.GeometryObjectProxy managedObj, GNode** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam) {
    if (managedObj == null) {
      if (convParam == null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetToNull) {
        *nativeObj = null;
        return;
      }
      throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Foundation\\GeomUtilAPI\\inc\\APIGNodeProxyTypeConverter.h", 115, "APIGNodeProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    *nativeObj = managedObj.getNativeObjectAsGNode();
  }

  /// <summary>
  /// Teardown always runs; bit 1 of flags also frees the 64 bytes.
  /// </summary>
  internal static unsafe void* ReleaseCustomFieldInformation(CustomFieldInformation* h, uint flags) {
    Module1.srh(h);
    if ((flags & 1U) != 0U)
      Module1.delete((void*) h, 64UL);
    return (void*) h;
  }

  /// <summary>
  /// Teardown always runs; bit 1 of flags also frees the 24 bytes.
  /// </summary>
  internal static unsafe void* ReleaseCustomFieldNecessaryData(CustomFieldNecessaryData* h, uint flags) {
    Module1.sri(h);
    if ((flags & 1U) != 0U)
      Module1.delete((void*) h, 24UL);
    return (void*) h;
  }

  /// <summary>
  /// Clears only the first 8 bytes, the pointer slot, so the holder no longer refers to an object.
  /// It returns the same address so the call can be chained.
  /// </summary>
  internal static unsafe NativeCustomFieldHandle* ZeroCustomFieldHandle(NativeCustomFieldHandle* h) {
    *(long*) h = 0L;
    return h;
  }

  /// <summary>
  /// Teardown always runs; bit 1 of flags also frees the 24 bytes.
  /// </summary>
  internal static unsafe void* ReleaseCustomFieldValue(CustomFieldValue* h, uint flags) {
    Module1.srj(h);
    if ((flags & 1U) != 0U)
      Module1.delete((void*) h, 24UL);
    return (void*) h;
  }

  /// <summary>
  /// Teardown always runs; bit 1 of flags also frees the 232 bytes.
  /// </summary>
  internal static unsafe void* ReleaseCustomFieldOneRowData(CustomFieldOneRowData* h, uint flags) {
    Module1.srk(h);
    if ((flags & 1U) != 0U)
      Module1.delete((void*) h, 232UL);
    return (void*) h;
  }

  /// <summary>
  /// Teardown always runs; bit 1 of flags also frees the 16 bytes.
  /// </summary>
  internal static unsafe void* ReleaseCustomFieldGraphics(CustomFieldGraphics* h, uint flags) {
    Module1.srl(h);
    if ((flags & 1U) != 0U)
      Module1.delete((void*) h, 16UL);
    return (void*) h;
  }

  /// <summary>
  /// Clears the 8-byte pointer slot and returns the same address.
  /// </summary>
  internal static unsafe NativeValueHandle2* ZeroValueHandle(NativeValueHandle2* h) {
    *(long*) h = 0L;
    return h;
  }

#if REPEATED // built from Module1.cs, which holds these functions too
  internal static unsafe void CustomFieldValueManagedToNative(global::Autodesk.Revit.Proxy.DB.CustomFieldValueProxy managedObj, CustomFieldValue** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam) {
    if (managedObj == null) {
      if (convParam == null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetToNull) {
        *nativeObj = null;
        return;
      }
      throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APICustomFieldValueProxyTypeConverter.h", 67, "APICustomFieldValueProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    *nativeObj = managedObj.getNativeObjectAsCustomFieldValue();
  }

  /// <summary>
  /// Creator callbacks pass the owned flag through unchanged. When owned is true the wrapper takes
  /// responsibility for the native object, and when it is false the caller keeps it.
  /// </summary>
  internal static unsafe object CustomInitialColorProxy_CustomInitialColor_Creator(CustomInitialColor* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned) {
    return new global::Autodesk.Revit.Proxy.DB.Lighting.CustomInitialColorProxy(pNativeObj, owned);
  }

  /// <summary>
  /// The null check goes through object because the box wrapper may define its own equality.
  /// </summary>
  internal static unsafe void BoundedSpaceManagedToNative(global::Autodesk.Revit.Proxy.DB.BoundingBoxXYZProxy managedObj, BoundedSpace** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam) {
    if ((object) managedObj == null) {
      if (convParam == null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetToNull) {
        *nativeObj = null;
        return;
      }
      throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Foundation\\UtilityAPI\\inc\\APIBoundedSpaceProxyTypeConverter.h", 72, "APIBoundedSpaceProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    *nativeObj = managedObj.getNativeObjectAsBoundedSpace();
  }
#endif

  internal static unsafe void RenderSettingsManagedToNative(global::Autodesk.Revit.Proxy.DB.RenderingSettingsProxy managedObj, GRenderSettings** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam) {
    if ((object) managedObj == null) {
      if (convParam == null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetToNull) {
        *nativeObj = null;
        return;
      }
      throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Foundation\\GraphicsAPI\\inc\\APIGRenderSettingsProxyTypeConverter.h", 80, "APIGRenderSettingsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    *nativeObj = managedObj.getNativeObjectAsGRenderSettings();
  }

#if REPEATED // built from Module1.cs, which holds these functions too
  internal static unsafe void ViewOrientation3DManagedToNative(global::Autodesk.Revit.Proxy.DB.ViewOrientation3DProxy managedObj, global::Native.ViewOrientation3D** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam) {
    if (managedObj == null) {
      if (convParam == null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetToNull) {
        *nativeObj = null;
        return;
      }
      throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIViewOrientation3DProxyTypeConverter.h", 67, "APIViewOrientation3DProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    *nativeObj = managedObj.getNativeObjectAsViewOrientation3D();
  }

  /// <summary>
  /// Wraps a native 3D view in its proxy, keeping the caller's ownership choice.
  /// </summary>
  internal static unsafe object View3DProxy_DBView3d_Creator(DBView3d* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned) {
    return new global::Autodesk.Revit.Proxy.DB.View3DProxy(pNativeObj, owned);
  }

  internal static unsafe object ViewDraftingProxy_DBViewAnonDrafting_Creator(DBViewAnonDrafting* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned) {
    return new global::Autodesk.Revit.Proxy.DB.ViewDraftingProxy(pNativeObj, owned);
  }

  internal static unsafe void ViewportManagedToNative(global::Autodesk.Revit.Proxy.DB.ViewportProxy managedObj, global::Native.Viewport** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam) {
    if ((object) managedObj == null) {
      if (convParam == null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetToNull) {
        *nativeObj = null;
        return;
      }
      throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Revit\\RevitDBAPI\\inc\\APIViewportProxyTypeConverter.h", 76, "APIViewportProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    *nativeObj = managedObj.getNativeObjectAsViewport();
  }

  /// <summary>
  /// The wrapper type and the native type carry different names here. The pairing is fixed by this
  /// creator, not by the names.
  /// </summary>
  internal static unsafe object ViewSheetProxy_DBViewDrafting_Creator(DBViewDrafting* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned) {
    return new global::Autodesk.Revit.Proxy.DB.ViewSheetProxy(pNativeObj, owned);
  }

  internal static unsafe void PlanViewRangeManagedToNative(global::Autodesk.Revit.Proxy.DB.PlanViewRangeProxy managedObj, PlanViewRange** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam) {
    if (managedObj == null) {
      if (convParam == null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetToNull) {
        *nativeObj = null;
        return;
      }
      throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIPlanViewRangeProxyTypeConverter.h", 67, "APIPlanViewRangeProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    *nativeObj = managedObj.getNativeObjectAsPlanViewRange();
  }

  internal static unsafe object ViewPlanProxy_DBViewPlan_Creator(DBViewPlan* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned) {
    return new global::Autodesk.Revit.Proxy.DB.ViewPlanProxy(pNativeObj, owned);
  }

  internal static unsafe void ImageTypeOptionsManagedToNative(global::Autodesk.Revit.Proxy.DB.ImageTypeOptionsProxy managedObj, ImageTypeOptions** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam) {
    if (managedObj == null) {
      if (convParam == null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetToNull) {
        *nativeObj = null;
        return;
      }
      throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIImageTypeOptionsProxyTypeConverter.h", 72, "APIImageTypeOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    *nativeObj = managedObj.getNativeObjectAsImageTypeOptions();
  }

  internal static unsafe object ImageViewProxy_DBViewRendering_Creator(DBViewRendering* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned) {
    return new global::Autodesk.Revit.Proxy.DB.ImageViewProxy(pNativeObj, owned);
  }

  /// <summary>
  /// Colour crosses the boundary as a packed 32-bit value, so a new wrapper is always built and no
  /// null case exists on the native side.
  /// </summary>
  internal static unsafe void ColorNativeToManaged(uint* nativeObj, ref global::Autodesk.Revit.Proxy.DB.ColorProxy managedObj) {
    managedObj = new global::Autodesk.Revit.Proxy.DB.ColorProxy(*nativeObj);
  }

  /// <summary>
  /// The target is a value slot, so SetToNull cannot write a null pointer. It returns and leaves
  /// the existing colour in place.
  /// </summary>
  internal static unsafe void ColorManagedToNative(global::Autodesk.Revit.Proxy.DB.ColorProxy managedObj, uint* nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam) {
    if ((object) managedObj == null) {
      if (convParam == null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetToNull)
        return;
      throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Foundation\\UtilityAPI\\Source\\APIAColorProxyTypeConverter.h", 40, "APIAColorProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    *nativeObj = managedObj.getAColor();
  }
#endif

  /// <summary>
  /// Owning conversion: the wrapper becomes owner and the source slot is zeroed first, so only the
  /// wrapper releases the object. An empty slot yields null.
  /// </summary>
  internal static unsafe void ScheduleHeightsNativeToManaged(NativeBlock039* nativeObj, ref global::Autodesk.Revit.Proxy.DB.ScheduleHeightsOnSheetProxy managedObj) {
    ScheduleHeightsOnSheet* native = *(ScheduleHeightsOnSheet**) nativeObj;
    if (native == null) {
      managedObj = null;
    }
    else {
      *(long*) nativeObj = 0L;
      managedObj = new global::Autodesk.Revit.Proxy.DB.ScheduleHeightsOnSheetProxy(native, true);
    }
  }

  /// <summary>
  /// The element count is turned into bytes, for example 3 values become 12 bytes. The same size is
  /// passed as both the destination capacity and the copy length, so the destination must hold at
  /// least count values.
  /// </summary>
  internal static unsafe void CopyUintBuffer(void* toObj, void* fromObj, ulong count) {
    ulong byteCount = count * 4UL;
    Module1.sec(toObj, byteCount, fromObj, byteCount);
  }

#if REPEATED // built from Module1.cs, which holds these functions too
  internal static unsafe void ReservedNoOp(ulong count, void* obj) {
  }
#endif

  /// <summary>
  /// Here the pointer itself is tested rather than a slot it points to. The wrapper never owns the
  /// object, so the native side keeps it alive.
  /// </summary>
  internal static unsafe void ScheduleDefinitionNativeToManaged(ScheduleSchema* nativeObj, ref global::Autodesk.Revit.Proxy.DB.ScheduleDefinitionProxy managedObj) {
    if (nativeObj == null) {
      managedObj = null;
    }
    else {
      managedObj = new global::Autodesk.Revit.Proxy.DB.ScheduleDefinitionProxy(nativeObj, false);
    }
  }

#if REPEATED // built from Module1.cs, which holds these functions too
  internal static unsafe void ViewScheduleExportOptionsManagedToNative(global::Autodesk.Revit.Proxy.DB.ViewScheduleExportOptionsProxy managedObj, ViewScheduleExportOptions** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam) {
    if (managedObj == null) {
      if (convParam == null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetToNull) {
        *nativeObj = null;
        return;
      }
      throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIViewScheduleExportOptionsProxyTypeConverter.h", 67, "APIViewScheduleExportOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    *nativeObj = managedObj.getNativeObjectAsViewScheduleExportOptions();
  }
#endif

  /// <summary>
  /// Teardown always runs; bit 1 of flags also frees the 40 bytes.
  /// </summary>
  internal static unsafe void* ReleaseScheduleHeightsOnSheet(ScheduleHeightsOnSheet* h, uint flags) {
    Module1.ssq(h);
    if ((flags & 1U) != 0U)
      Module1.delete((void*) h, 40UL);
    return (void*) h;
  }

#if REPEATED // built from Module1.cs, which holds these functions too
  internal static unsafe object ViewScheduleProxy_DBViewSchedule_Creator(DBViewSchedule* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned) {
    return new global::Autodesk.Revit.Proxy.DB.ViewScheduleProxy(pNativeObj, owned);
  }

  internal static unsafe object ViewSectionProxy_DBViewSection_Creator(DBViewSection* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned) {
    return new global::Autodesk.Revit.Proxy.DB.ViewSectionProxy(pNativeObj, owned);
  }
#endif

  /// <summary>
  /// Teardown always runs; bit 1 of flags also frees the 40 bytes.
  /// </summary>
  internal static unsafe void* ReleaseDatasmithExporterOptions(DatasmithRevitExporterOptions* h, uint flags) {
    Module1.ssr(h);
    if ((flags & 1U) != 0U)
      Module1.delete((void*) h, 40UL);
    return (void*) h;
  }

#if REPEATED // built from Module1.cs, which holds these functions too
  internal static unsafe object DatasmithRevitExporterOptionsProxy_DatasmithRevitExporterOptions_Creator(DatasmithRevitExporterOptions* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned) {
    return new global::Autodesk.Revit.Proxy.DB.DatasmithRevitExporterOptionsProxy(pNativeObj, owned);
  }

  internal static unsafe void LeaderManagedToNative(global::Autodesk.Revit.Proxy.DB.LeaderProxy managedObj, global::Native.Leader** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam) {
    if ((object) managedObj == null) {
      if (convParam == null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetToNull) {
        *nativeObj = null;
        return;
      }
      throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APILeaderProxyTypeConverter.h", 76, "APILeaderProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    *nativeObj = managedObj.getNativeObjectAsLeader();
  }

  internal static unsafe object DatumPlaneProxy_DatumPlane_Creator(global::Native.DatumPlane* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned) {
    return new global::Autodesk.Revit.Proxy.DB.DatumPlaneProxy(pNativeObj, owned);
  }

  internal static unsafe object DiameterDimensionGeometryOptionsProxy_DiameterDimensionGeometryOptions_Creator(DiameterDimensionGeometryOptions* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned) {
    return new global::Autodesk.Revit.Proxy.DB.DiameterDimensionGeometryOptionsProxy(pNativeObj, owned);
  }

  internal static unsafe void FormatOptionsManagedToNative(global::Autodesk.Revit.Proxy.DB.FormatOptionsProxy managedObj, global::Native.FormatOptions** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam) {
    if ((object) managedObj == null) {
      if (convParam == null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetToNull) {
        *nativeObj = null;
        return;
      }
      throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Foundation\\UtilityAPI\\inc\\APIFormatOptionsProxyTypeConverter.h", 67, "APIFormatOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    *nativeObj = managedObj.getNativeObjectAsFormatOptions();
  }
#endif

  /// <summary>
  /// When bit 1 is set, bit 4 selects the sized delete of 80 bytes; without bit 4, the other
  /// release call is used instead.
  /// </summary>
  internal static unsafe void* ReleaseDimensionEqualityLabelFormatting(DimensionEqualityLabelFormatting* h, uint flags) {
    Module1.ufu(h);
    if ((flags & 1U) != 0U) {
      if ((flags & 4U) == 0U)
        Module1.spz((void*) h);
      else
        Module1.delete((void*) h, 80UL);
    }
    return (void*) h;
  }

#if REPEATED // built from Module1.cs, which holds these functions too
  /// <summary>
  /// Forwards to a helper that may assign the caller's wrapper through the reference.
  /// </summary>
  internal static unsafe void DimensionEqualityLabelFormattingNativeToManaged(DimensionEqualityLabelFormatting* nativeObj, ref global::Autodesk.Revit.Proxy.DB.DimensionEqualityLabelFormattingProxy managedObj) {
    Module1.ohc(nativeObj, ref managedObj);
  }

  internal static unsafe void DimensionEqualityLabelFormattingManagedToNative(global::Autodesk.Revit.Proxy.DB.DimensionEqualityLabelFormattingProxy managedObj, DimensionEqualityLabelFormatting** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam) {
    if (managedObj == null) {
      if (convParam == null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetToNull) {
        *nativeObj = null;
        return;
      }
      throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIDimensionEqualityLabelFormattingProxyTypeConverter.h", 80, "APIDimensionEqualityLabelFormattingProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    *nativeObj = managedObj.getNativeObjectAsDimensionEqualityLabelFormatting();
  }
#endif

  /// <summary>
  /// The wrapper is cast to its geometry base type on both sides, so the base type's equality
  /// decides whether it is treated as null.
  /// </summary>
  internal static unsafe void LineToConstGLine(global::Autodesk.Revit.Proxy.DB.LineProxy managedObj, GLine** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam) {
    if ((global::Autodesk.Revit.Proxy.DB.GeometryObjectProxy) managedObj == (global::Autodesk.Revit.Proxy.DB.GeometryObjectProxy) null) {
      if (convParam == null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetToNull) {
        *nativeObj = null;
        return;
      }
      throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Foundation\\GeomUtilAPI\\inc\\APIGLineProxyTypeConverter.h", 96, "APIGLineProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    *nativeObj = managedObj.getNativeObjectAsConstGLine();
  }

  /// <summary>
  /// Mutable counterpart of LineToConstGLine; it applies the same null rules and reports a
  /// different position when it throws.
  /// </summary>
  internal static unsafe void LineToGLine(global::Autodesk.Revit.Proxy.DB.LineProxy managedObj, GLine** nativeObj, global::Autodesk.Revit.Proxy.ManagedProxyToNativeParameter convParam) {
    if ((global::Autodesk.Revit.Proxy.DB.GeometryObjectProxy) managedObj == (global::Autodesk.Revit.Proxy.DB.GeometryObjectProxy) null) {
      if (convParam == null)
        return;
      if (convParam.Option == global::Autodesk.Revit.Proxy.ManagedProxyToNativeOption.SetToNull) {
        *nativeObj = null;
        return;
      }
      throw new global::Autodesk.Revit.Proxy.Exceptions.ArgumentNullExceptionProxy(new global::Autodesk.Revit.Proxy.Exceptions.FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Foundation\\GeomUtilAPI\\inc\\APIGLineProxyTypeConverter.h", 115, "APIGLineProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
    }
    *nativeObj = managedObj.getNativeObjectAsGLine();
  }

  /// <summary>
  /// Each Zero helper clears the pointer slot and returns the same address; none of them releases
  /// what the slot referred to.
  /// </summary>
  internal static unsafe NativeBlock129* ZeroGraphicsHandle(NativeBlock129* h) {
    *(long*) h = 0L;
    return h;
  }

  internal static unsafe NativeSlot029* ZeroImageHandle(NativeSlot029* h) {
    *(long*) h = 0L;
    return h;
  }

  internal static unsafe NativeBlock125* ZeroSettingsHandle(NativeBlock125* h) {
    *(long*) h = 0L;
    return h;
  }

  internal static unsafe NativeBlock128* ZeroRenderHandle(NativeBlock128* h) {
    *(long*) h = 0L;
    return h;
  }

  internal static unsafe NativeSlot016* ZeroAhyHandle(NativeSlot016* h) {
    *(long*) h = 0L;
    return h;
  }
}
