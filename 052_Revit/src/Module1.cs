/*
 * Converts native objects to managed proxy wrappers and back, and tears native objects down.
 * Creator methods wrap a native pointer and an ownership flag in a new proxy. NativeToManaged
 * methods build a proxy from a native value; the handle-based ones move ownership into the proxy
 * by zeroing the handle. ManagedToNative methods write a proxy's native pointer into a
 * caller-supplied slot, and a ManagedProxyToNativeParameter decides what a null proxy does.
 * Destroy methods run a per-type call on the object, release its storage only when flag bit value
 * 1 is set, and return the pointer either way.
 */
using System;
using System.Runtime.InteropServices;

using ARDB = Autodesk.Revit.Proxy.DB;
using ARDBL = Autodesk.Revit.Proxy.DB.Lighting;
using ARBak = Autodesk.Revit.Proxy;

internal partial class Module1
{
	/// <summary>
	/// Wraps pNativeObj in a new proxy and passes owned through unchanged, returning the proxy
	/// typed as object; the U1 attribute marshals owned as a one-byte boolean.
	/// </summary>
	internal static unsafe object CurveElementFilterProxy_CurveElementFilter_Creator(CurveElementFilter* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new ARDB.CurveElementFilterProxy(pNativeObj, owned);
	}

	internal static unsafe void ForgeTypeIdNativeToManaged(global::Native.ForgeTypeId* nativeObj, ref ARDB.ForgeTypeIdProxy managedObj)
	{
		// Delegates the whole conversion to odi; managedObj is passed by reference, so odi may
		// replace the caller's proxy.
		odi(nativeObj, ref managedObj);
	}

	/// <summary>
	/// Stores the proxy's native ForgeTypeId pointer in *nativeObj, an 8-byte slot. Every
	/// ManagedToNative method in this class except ColorManagedToNative handles a null proxy the
	/// way traced below.
	/// </summary>
	internal static unsafe void ForgeTypeIdManagedToNative(ARDB.ForgeTypeIdProxy managedObj, global::Native.ForgeTypeId** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		// The cast to object forces a reference comparison, so no == operator defined on the proxy
		// type takes part in the null test.
		if ((object)managedObj == null) {
			// With no conversion parameter a null proxy is ignored: nothing is written, so
			// *nativeObj keeps whatever value the caller left there.
			if (convParam == null) {
				return;
			}
			// NULL_IS_ACCEPTED turns a null proxy into a zero pointer in the slot.
			if (convParam.Option == ManagedProxyToNativeOption.NULL_IS_ACCEPTED) {
				*(long*)nativeObj = 0L;
				return;
			}
			// Any other option rejects the null. The exception carries convParam.ArgName and
			// convParam's text so the failing argument can be identified.
			throw new ARBak.Exceptions.ArgumentNullExceptionProxy(new ARBak.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Foundation\\UtilityAPI\\inc\\APIForgeTypeIdProxyTypeConverter.h", 67, "APIForgeTypeIdProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		*(long*)nativeObj = managedObj.getNativeObjectAsForgeTypeId();
	}

	/// <summary>
	/// Unlike ForgeTypeIdNativeToManaged, this reads the 8-byte value stored at nativeObj and hands
	/// that value, not the pointer, to odn along with managedObj by reference.
	/// </summary>
	internal static unsafe void CustomFieldPropertiesNativeToManaged(ProxyStub* nativeObj, ref ARDB.ICustomFieldPropertiesBase managedObj)
	{
		odn(*(long*)nativeObj, ref managedObj);
	}

	/// <summary>
	/// Calls upp on h, then frees h through delete only if flags has bit value 1. For example,
	/// flags 1 runs upp then delete(h, 56), while flags 0 runs upp alone and leaves the storage to
	/// the caller. h is returned in both cases, so after a release it must not be dereferenced.
	/// </summary>
	internal static unsafe void* DestroyScheduleItem(ScheduleItem* h, uint flags)
	{
		upp(h);
		if ((flags & 1u) != 0u) {
			delete((void*)h, 56UL);
		}
		return (void*)h;
	}

	/// <summary>
	/// Bit value 4 chooses how storage is released. Flags 1 runs srx then srw(h). Flags 5 runs srx
	/// then delete(h, 152). Flags 0 or 4 runs srx alone, because bit value 1 is clear.
	/// </summary>
	internal static unsafe void* DestroyCustomFieldData(CustomFieldData* h, uint flags)
	{
		srx(h);
		if ((flags & 1u) != 0u) {
			if ((flags & 4u) == 0u) {
				srw((void*)h);
			}
			else {
				delete((void*)h, 152UL);
			}
		}
		return (void*)h;
	}

	/// <summary>
	/// Reads the pointer held in the handle and hands it to a new proxy created with owned set to
	/// true. A zero handle gives a null proxy and leaves the handle untouched.
	/// </summary>
	internal static unsafe void CustomFieldDataNativeToManaged(CustomFieldDataHandle* nativeObj, ref ARDB.CustomFieldDataProxy managedObj)
	{
		IntPtr currNativeObj = *((IntPtr*)nativeObj);
		bool isNull = currNativeObj == IntPtr.Zero;
		if(isNull)  {
			managedObj = null;
		}
		else {
			// The handle is zeroed before the proxy is built. Without this step, the handle and
			// the owning proxy would both still refer to the same native object.
			CustomFieldData* pNativeObj = (CustomFieldData*)currNativeObj;
			*((IntPtr*)nativeObj) = IntPtr.Zero;
			managedObj = new ARDB.CustomFieldDataProxy(pNativeObj, true);
		}
	}

	/// <summary>
	/// Tests managedObj == null without the object cast used in ForgeTypeIdManagedToNative, so an
	/// == operator defined on the proxy type, if there is one, would take part in this check.
	/// </summary>
	internal static unsafe void CustomFieldGraphicsManagedToNative(ARDB.CustomFieldGraphicsProxy managedObj, CustomFieldGraphics** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if(managedObj == null) {
			if (convParam == null) {
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.NULL_IS_ACCEPTED) {
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ARBak.Exceptions.ArgumentNullExceptionProxy(new ARBak.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APICustomFieldGraphicsProxyTypeConverter.h", 67, "APICustomFieldGraphicsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		*(long*)nativeObj = managedObj.getNativeObjectAsCustomFieldGraphics();
	}

	/// <summary>
	/// Writes getNativeObjectAsCustomFieldInformation's result into the slot. A null proxy follows
	/// the same three cases: no convParam writes nothing, NULL_IS_ACCEPTED writes zero, and any
	/// other option throws.
	/// </summary>
	internal static unsafe void CustomFieldInformationManagedToNative(ARDB.CustomFieldInformationProxy managedObj, CustomFieldInformation** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if(managedObj == null) {
			if (convParam == null) {
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.NULL_IS_ACCEPTED) {
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ARBak.Exceptions.ArgumentNullExceptionProxy(new ARBak.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APICustomFieldInformationProxyTypeConverter.h", 67, "APICustomFieldInformationProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		*(long*)nativeObj = managedObj.getNativeObjectAsCustomFieldInformation();
	}

	/// <summary>
	/// Same conversion for CustomFieldNecessaryData; only the getter and the exception's function
	/// identifier differ from the neighbouring converters.
	/// </summary>
	internal static unsafe void CustomFieldNecessaryDataManagedToNative(ARDB.CustomFieldNecessaryDataProxy managedObj, CustomFieldNecessaryData** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if(managedObj == null) {
			if (convParam == null) {
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.NULL_IS_ACCEPTED) {
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ARBak.Exceptions.ArgumentNullExceptionProxy(new ARBak.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APICustomFieldNecessaryDataProxyTypeConverter.h", 67, "APICustomFieldNecessaryDataProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		*(long*)nativeObj = managedObj.getNativeObjectAsCustomFieldNecessaryData();
	}

	internal static unsafe void CustomFieldOneRowDataNativeToManaged(CustomFieldOneRowDataHandle* nativeObj, ref ARDB.CustomFieldOneRowDataProxy managedObj)
	{
		IntPtr currNativeObj = *((IntPtr*)nativeObj);
		bool isNull = currNativeObj == IntPtr.Zero;
		// A zero handle maps to a null proxy and nothing is written back to the handle.
		if(isNull)  {
			managedObj = null;
		}
		else {
			CustomFieldOneRowData* pNativeObj = (CustomFieldOneRowData*)currNativeObj;
			// As in the CustomFieldData and ScheduleHeightsOnSheet conversions, the handle slot
			// is cleared and the proxy is built with owned set to true, so the proxy takes
			// ownership of the object it wraps.
			*((IntPtr*)nativeObj) = IntPtr.Zero;
			managedObj = new ARDB.CustomFieldOneRowDataProxy(pNativeObj, true);
		}
	}

	/// <summary>
	/// Reverse of CustomFieldOneRowDataNativeToManaged, but nothing here transfers ownership. The
	/// proxy keeps existing and only its pointer is copied into the slot.
	/// </summary>
	internal static unsafe void CustomFieldOneRowDataManagedToNative(ARDB.CustomFieldOneRowDataProxy managedObj, CustomFieldOneRowData** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if(managedObj == null) {
			if (convParam == null) {
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.NULL_IS_ACCEPTED) {
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ARBak.Exceptions.ArgumentNullExceptionProxy(new ARBak.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APICustomFieldOneRowDataProxyTypeConverter.h", 72, "APICustomFieldOneRowDataProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		*(long*)nativeObj = managedObj.getNativeObjectAsCustomFieldOneRowData();
	}

	/// <summary>
	/// The const and non-const GNode conversions take the same GeometryObjectProxy and apply the
	/// same null rules. They differ only in the getter that supplies the pointer,
	/// getNativeObjectAsConstGNode here and getNativeObjectAsGNode below, and in the function
	/// identifier reported on failure.
	/// </summary>
	internal static unsafe void ConstGNodeManagedToNative(ARDB.GeometryObjectProxy managedObj, GNode** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null) {
			if (convParam == null) {
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.NULL_IS_ACCEPTED) {
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ARBak.Exceptions.ArgumentNullExceptionProxy(new ARBak.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Foundation\\GeomUtilAPI\\inc\\APIGNodeProxyTypeConverter.h", 96, "APIGNodeProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		*(long*)nativeObj = managedObj.getNativeObjectAsConstGNode();
	}

	internal static unsafe void GNodeManagedToNative(ARDB.GeometryObjectProxy managedObj, GNode** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null) {
			if (convParam == null) {
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.NULL_IS_ACCEPTED) {
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ARBak.Exceptions.ArgumentNullExceptionProxy(new ARBak.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Foundation\\GeomUtilAPI\\inc\\APIGNodeProxyTypeConverter.h", 115, "APIGNodeProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		*(long*)nativeObj = managedObj.getNativeObjectAsGNode();
	}

	/// <summary>
	/// Same shape as DestroyScheduleItem: sry runs unconditionally, and delete(h, 64) runs only
	/// when flags has bit value 1.
	/// </summary>
	internal static unsafe void* DestroyCustomFieldInformation(CustomFieldInformation* h, uint flags)
	{
		sry(h);
		if ((flags & 1u) != 0u) {
			delete((void*)h, 64UL);
		}
		return (void*)h;
	}

	/// <summary>
	/// srz always runs; with flag bit value 1 set, storage is released via delete(h, 24).
	/// </summary>
	internal static unsafe void* DestroyCustomFieldNecessaryData(CustomFieldNecessaryData* h, uint flags)
	{
		srz(h);
		if ((flags & 1u) != 0u) {
			delete((void*)h, 24UL);
		}
		return (void*)h;
	}

	/// <summary>
	/// Zeroes the pointer-sized value at h and returns h unchanged, so the reset can sit inside the
	/// expression that uses the slot.
	/// </summary>
	internal static unsafe HandleSlotA* ResetNativeHandle(HandleSlotA* h)
	{
		*((IntPtr*)h) = IntPtr.Zero;
		return h;
	}

	/// <summary>
	/// ssa always runs; delete(h, 24) follows only for flags with bit value 1, such as 1 or 3.
	/// </summary>
	internal static unsafe void* DestroyCustomFieldValue(CustomFieldValue* h, uint flags)
	{
		ssa(h);
		if ((flags & 1u) != 0u) {
			delete((void*)h, 24UL);
		}
		return (void*)h;
	}

	/// <summary>
	/// ssb always runs; delete(h, 232) only when bit value 1 of flags is set.
	/// </summary>
	internal static unsafe void* DestroyCustomFieldOneRowData(CustomFieldOneRowData* h, uint flags)
	{
		ssb(h);
		if ((flags & 1u) != 0u) {
			delete((void*)h, 232UL);
		}
		return (void*)h;
	}

	/// <summary>
	/// ssc always runs; delete(h, 16) only when bit value 1 of flags is set.
	/// </summary>
	internal static unsafe void* DestroyCustomFieldGraphics(CustomFieldGraphics* h, uint flags)
	{
		ssc(h);
		if ((flags & 1u) != 0u) {
			delete((void*)h, 16UL);
		}
		return (void*)h;
	}

	/// <summary>
	/// Same reset as the HandleSlotA overload, applied to a HandleSlotB slot.
	/// </summary>
	internal static unsafe HandleSlotB* ResetNativeHandle(HandleSlotB* h)
	{
		*((IntPtr*)h) = IntPtr.Zero;
		return h;
	}

	/// <summary>
	/// Writes the CustomFieldValue pointer from the proxy. The null rules match the other pointer
	/// converters.
	/// </summary>
	internal static unsafe void CustomFieldValueManagedToNative(ARDB.CustomFieldValueProxy managedObj, CustomFieldValue** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if(managedObj == null) {
			if (convParam == null) {
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.NULL_IS_ACCEPTED) {
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ARBak.Exceptions.ArgumentNullExceptionProxy(new ARBak.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APICustomFieldValueProxyTypeConverter.h", 67, "APICustomFieldValueProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		*(long*)nativeObj = managedObj.getNativeObjectAsCustomFieldValue();
	}

	/// <summary>
	/// Creator for CustomInitialColorProxy; the proxy comes from the Lighting namespace alias, not
	/// the main DB alias.
	/// </summary>
	internal static unsafe object CustomInitialColorProxy_CustomInitialColor_Creator(CustomInitialColor* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new ARDBL.CustomInitialColorProxy(pNativeObj, owned);
	}

	/// <summary>
	/// The proxy type is BoundingBoxXYZProxy while the slot receives a BoundedSpace pointer, taken
	/// from getNativeObjectAsBoundedSpace.
	/// </summary>
	internal static unsafe void BoundedSpaceManagedToNative(ARDB.BoundingBoxXYZProxy managedObj, BoundedSpace** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if ((object)managedObj == null) {
			if (convParam == null) {
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.NULL_IS_ACCEPTED) {
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ARBak.Exceptions.ArgumentNullExceptionProxy(new ARBak.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Foundation\\UtilityAPI\\inc\\APIBoundedSpaceProxyTypeConverter.h", 72, "APIBoundedSpaceProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		*(long*)nativeObj = managedObj.getNativeObjectAsBoundedSpace();
	}

	/// <summary>
	/// RenderingSettingsProxy maps to a GRenderSettings pointer; the null check uses the object
	/// cast, so it is a pure reference test.
	/// </summary>
	internal static unsafe void RenderingSettingsManagedToNative(ARDB.RenderingSettingsProxy managedObj, GRenderSettings** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if ((object)managedObj == null) {
			if (convParam == null) {
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.NULL_IS_ACCEPTED) {
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ARBak.Exceptions.ArgumentNullExceptionProxy(new ARBak.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Foundation\\GraphicsAPI\\inc\\APIGRenderSettingsProxyTypeConverter.h", 80, "APIGRenderSettingsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		*(long*)nativeObj = managedObj.getNativeObjectAsGRenderSettings();
	}

	/// <summary>
	/// Writes the ViewOrientation3D pointer under the shared null rules.
	/// </summary>
	internal static unsafe void ViewOrientation3DManagedToNative(ARDB.ViewOrientation3DProxy managedObj, global::Native.ViewOrientation3D** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if(managedObj == null) {
			if (convParam == null) {
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.NULL_IS_ACCEPTED) {
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ARBak.Exceptions.ArgumentNullExceptionProxy(new ARBak.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIViewOrientation3DProxyTypeConverter.h", 67, "APIViewOrientation3DProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		*(long*)nativeObj = managedObj.getNativeObjectAsViewOrientation3D();
	}

	/// <summary>
	/// The view creators that follow each pair one native view type with one proxy type and pass
	/// owned through unchanged.
	/// </summary>
	internal static unsafe object View3DProxy_DBView3d_Creator(DBView3d* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new ARDB.View3DProxy(pNativeObj, owned);
	}

	internal static unsafe object ViewDraftingProxy_DBViewAnonDrafting_Creator(DBViewAnonDrafting* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new ARDB.ViewDraftingProxy(pNativeObj, owned);
	}

	/// <summary>
	/// Viewport conversion with a reference-only null test; a non-null proxy yields
	/// getNativeObjectAsViewport's pointer.
	/// </summary>
	internal static unsafe void ViewportManagedToNative(ARDB.ViewportProxy managedObj, global::Native.Viewport** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if ((object)managedObj == null) {
			if (convParam == null) {
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.NULL_IS_ACCEPTED) {
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ARBak.Exceptions.ArgumentNullExceptionProxy(new ARBak.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Revit\\RevitDBAPI\\inc\\APIViewportProxyTypeConverter.h", 76, "APIViewportProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		*(long*)nativeObj = managedObj.getNativeObjectAsViewport();
	}

	/// <summary>
	/// Builds a ViewSheetProxy over a DBViewDrafting pointer, keeping the caller's owned flag.
	/// </summary>
	internal static unsafe object ViewSheetProxy_DBViewDrafting_Creator(DBViewDrafting* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new ARDB.ViewSheetProxy(pNativeObj, owned);
	}

	/// <summary>
	/// PlanViewRange conversion; a null proxy with NULL_IS_ACCEPTED becomes a zero pointer.
	/// </summary>
	internal static unsafe void PlanViewRangeManagedToNative(ARDB.PlanViewRangeProxy managedObj, PlanViewRange** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if(managedObj == null) {
			if (convParam == null) {
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.NULL_IS_ACCEPTED) {
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ARBak.Exceptions.ArgumentNullExceptionProxy(new ARBak.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIPlanViewRangeProxyTypeConverter.h", 67, "APIPlanViewRangeProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		*(long*)nativeObj = managedObj.getNativeObjectAsPlanViewRange();
	}

	internal static unsafe object ViewPlanProxy_DBViewPlan_Creator(DBViewPlan* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new ARDB.ViewPlanProxy(pNativeObj, owned);
	}

	/// <summary>
	/// ImageTypeOptions conversion under the same three-way null handling as the other pointer
	/// converters.
	/// </summary>
	internal static unsafe void ImageTypeOptionsManagedToNative(ARDB.ImageTypeOptionsProxy managedObj, ImageTypeOptions** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if(managedObj == null) {
			if (convParam == null) {
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.NULL_IS_ACCEPTED) {
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ARBak.Exceptions.ArgumentNullExceptionProxy(new ARBak.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIImageTypeOptionsProxyTypeConverter.h", 72, "APIImageTypeOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		*(long*)nativeObj = managedObj.getNativeObjectAsImageTypeOptions();
	}

	internal static unsafe object ImageViewProxy_DBViewRendering_Creator(DBViewRendering* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new ARDB.ImageViewProxy(pNativeObj, owned);
	}

	/// <summary>
	/// Builds a ColorProxy from the 32-bit word at nativeObj. The word is passed by value, and
	/// nativeObj is dereferenced without a null check, so it must point to readable memory.
	/// </summary>
	internal static unsafe void ColorNativeToManaged(uint* nativeObj, ref ARDB.ColorProxy managedObj)
	{
		managedObj = new ARDB.ColorProxy(*((uint*)nativeObj));
	}

	/// <summary>
	/// Color is passed by value as a 32-bit word, not through a pointer slot. A null proxy with
	/// NULL_IS_ACCEPTED, or with no convParam, leaves *nativeObj unchanged rather than writing
	/// zero.
	/// </summary>
	internal static unsafe void ColorManagedToNative(ARDB.ColorProxy managedObj, uint* nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if ((object)managedObj == null) {
			if (convParam == null) {
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.NULL_IS_ACCEPTED) {
				return;
			}
			// Any other option throws. A non-null proxy writes getAColor's value as an int into
			// the same 4-byte word that ColorNativeToManaged reads as uint.
			throw new ARBak.Exceptions.ArgumentNullExceptionProxy(new ARBak.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Foundation\\UtilityAPI\\Source\\APIAColorProxyTypeConverter.h", 40, "APIAColorProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		*(int*)nativeObj = (int)managedObj.getAColor();
	}

	/// <summary>
	/// Ownership-transferring conversion: a non-zero handle is zeroed and its object goes to a
	/// proxy built with owned true.
	/// </summary>
	internal static unsafe void ScheduleHeightsOnSheetNativeToManaged(ScheduleHeightsOnSheetHandle* nativeObj, ref ARDB.ScheduleHeightsOnSheetProxy managedObj)
	{
		IntPtr currNativeObj = *((IntPtr*)nativeObj);
		bool isNull = currNativeObj == IntPtr.Zero;
		if(isNull)  {
			managedObj = null;
		}
		else {
			ScheduleHeightsOnSheet* pNativeObj = (ScheduleHeightsOnSheet*)currNativeObj;
			*((IntPtr*)nativeObj) = IntPtr.Zero;
			managedObj = new ARDB.ScheduleHeightsOnSheetProxy(pNativeObj, true);
		}
	}

	/// <summary>
	/// The byte length is count times 4 and is passed to seu as both the destination and the source
	/// size; for example, count 10 gives 40 and 40. toObj must have room for that many bytes.
	/// </summary>
	internal static unsafe void CopyFourByteElements(void* toObj, void* fromObj, ulong count)
	{
		ulong sizInBytes = count * 4UL;
		seu(toObj, sizInBytes, fromObj, sizInBytes);
	}

	internal static unsafe void ReservedNoOp(ulong sizeInBytes, void* nativeReturn)
	{
	}

	/// <summary>
	/// Wraps the pointer directly rather than reading a handle, and passes owned as false. Nothing
	/// is cleared, unlike the handle-based conversions that zero the handle and pass true. A null
	/// pointer gives a null proxy.
	/// </summary>
	internal static unsafe void ScheduleSchemaNativeToManaged(ScheduleSchema* nativeObj, ref ARDB.ScheduleDefinitionProxy managedObj)
	{
		if(nativeObj == null) {
			managedObj = null;
		}
		else {
			managedObj = new ARDB.ScheduleDefinitionProxy(nativeObj, false);
		}
	}

	/// <summary>
	/// ViewScheduleExportOptions conversion; the null test here does not cast to object.
	/// </summary>
	internal static unsafe void ViewScheduleExportOptionsManagedToNative(ARDB.ViewScheduleExportOptionsProxy managedObj, ViewScheduleExportOptions** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null) {
			if (convParam == null) {
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.NULL_IS_ACCEPTED) {
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ARBak.Exceptions.ArgumentNullExceptionProxy(new ARBak.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIViewScheduleExportOptionsProxyTypeConverter.h", 67, "APIViewScheduleExportOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		*(long*)nativeObj = managedObj.getNativeObjectAsViewScheduleExportOptions();
	}

	/// <summary>
	/// sti always runs; delete(h, 40) only when flags has bit value 1.
	/// </summary>
	internal static unsafe void* DestroyScheduleHeightsOnSheet(ScheduleHeightsOnSheet* h, uint flags)
	{
		sti(h);
		if ((flags & 1u) != 0u) {
			delete((void*)h, 40UL);
		}
		return (void*)h;
	}

	internal static unsafe object ViewScheduleProxy_DBViewSchedule_Creator(DBViewSchedule* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new ARDB.ViewScheduleProxy(pNativeObj, owned);
	}

	internal static unsafe object ViewSectionProxy_DBViewSection_Creator(DBViewSection* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new ARDB.ViewSectionProxy(pNativeObj, owned);
	}

	/// <summary>
	/// stj always runs; delete(h, 40) only when bit value 1 of flags is set, and h is returned
	/// regardless.
	/// </summary>
	internal static unsafe void* DestroyDatasmithRevitExporterOptions(DatasmithRevitExporterOptions* h, uint flags)
	{
		stj(h);
		if ((flags & 1u) != 0u) {
			delete((void*)h, 40UL);
		}
		return (void*)h;
	}

	/// <summary>
	/// Wraps a DatasmithRevitExporterOptions pointer; DestroyDatasmithRevitExporterOptions above
	/// handles the same native type.
	/// </summary>
	internal static unsafe object DatasmithRevitExporterOptionsProxy_DatasmithRevitExporterOptions_Creator(DatasmithRevitExporterOptions* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new ARDB.DatasmithRevitExporterOptionsProxy(pNativeObj, owned);
	}

	/// <summary>
	/// Same null rules; the getter's result is explicitly cast to long before it is stored in the
	/// 8-byte slot.
	/// </summary>
	internal static unsafe void LeaderManagedToNative(ARDB.LeaderProxy managedObj, global::Native.Leader** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if ((object)managedObj == null) {
			if (convParam == null) {
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.NULL_IS_ACCEPTED) {
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ARBak.Exceptions.ArgumentNullExceptionProxy(new ARBak.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APILeaderProxyTypeConverter.h", 76, "APILeaderProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		*(long*)nativeObj = (long)managedObj.getNativeObjectAsLeader();
	}

	/// <summary>
	/// Creator for DatumPlaneProxy; the native type is qualified with global::Native.
	/// </summary>
	internal static unsafe object DatumPlaneProxy_DatumPlane_Creator(global::Native.DatumPlane* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new ARDB.DatumPlaneProxy(pNativeObj, owned);
	}

	/// <summary>
	/// Creator for DiameterDimensionGeometryOptionsProxy, passing pointer and owned flag unchanged.
	/// </summary>
	internal static unsafe object DiameterDimensionGeometryOptionsProxy_DiameterDimensionGeometryOptions_Creator(DiameterDimensionGeometryOptions* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new ARDB.DiameterDimensionGeometryOptionsProxy(pNativeObj, owned);
	}

	/// <summary>
	/// FormatOptions conversion with a reference-only null test.
	/// </summary>
	internal static unsafe void FormatOptionsManagedToNative(ARDB.FormatOptionsProxy managedObj, global::Native.FormatOptions** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if ((object)managedObj == null) {
			if (convParam == null) {
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.NULL_IS_ACCEPTED) {
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ARBak.Exceptions.ArgumentNullExceptionProxy(new ARBak.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Foundation\\UtilityAPI\\inc\\APIFormatOptionsProxyTypeConverter.h", 67, "APIFormatOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		*(long*)nativeObj = managedObj.getNativeObjectAsFormatOptions();
	}

	/// <summary>
	/// Follows the DestroyCustomFieldData pattern. ugl always runs. With bit value 1 set, flags 1
	/// calls sqq(h), while flags 5 calls delete(h, 80).
	/// </summary>
	internal static unsafe void* DestroyDimensionEqualityLabelFormatting(DimensionEqualityLabelFormatting* h, uint flags)
	{
		ugl(h);
		if ((flags & 1u) != 0u) {
			if ((flags & 4u) == 0u) {
				sqq((void*)h);
			}
			else {
				delete((void*)h, 80UL);
			}
		}
		return (void*)h;
	}

	/// <summary>
	/// Passes nativeObj itself to oht, unlike CustomFieldPropertiesNativeToManaged, which first
	/// reads the value stored at its pointer.
	/// </summary>
	internal static unsafe void DimensionEqualityLabelFormattingNativeToManaged(DimensionEqualityLabelFormatting* nativeObj, ref ARDB.DimensionEqualityLabelFormattingProxy managedObj)
	{
		oht(nativeObj, ref managedObj);
	}

	/// <summary>
	/// The getter result is cast to long before it is written into the slot; the null handling
	/// matches the other converters.
	/// </summary>
	internal static unsafe void DimensionEqualityLabelFormattingManagedToNative(ARDB.DimensionEqualityLabelFormattingProxy managedObj, DimensionEqualityLabelFormatting** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if(managedObj == null) {
			if (convParam == null) {
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.NULL_IS_ACCEPTED) {
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ARBak.Exceptions.ArgumentNullExceptionProxy(new ARBak.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIDimensionEqualityLabelFormattingProxyTypeConverter.h", 80, "APIDimensionEqualityLabelFormattingProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		*(long*)nativeObj = (long)managedObj.getNativeObjectAsDimensionEqualityLabelFormatting();
	}

	/// <summary>
	/// Const and non-const GLine conversions share the LineProxy input and the null rules, and
	/// differ only in the getter and in the reported function identifier.
	/// </summary>
	internal static unsafe void ConstGLineManagedToNative(ARDB.LineProxy managedObj, GLine** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null) {
			if (convParam == null) {
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.NULL_IS_ACCEPTED) {
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ARBak.Exceptions.ArgumentNullExceptionProxy(new ARBak.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Foundation\\GeomUtilAPI\\inc\\APIGLineProxyTypeConverter.h", 96, "APIGLineProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		*(long*)nativeObj = managedObj.getNativeObjectAsConstGLine();
	}

	internal static unsafe void GLineManagedToNative(ARDB.LineProxy managedObj, GLine** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null) {
			if (convParam == null) {
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.NULL_IS_ACCEPTED) {
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ARBak.Exceptions.ArgumentNullExceptionProxy(new ARBak.Exceptions.FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Foundation\\GeomUtilAPI\\inc\\APIGLineProxyTypeConverter.h", 115, "APIGLineProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		*(long*)nativeObj = managedObj.getNativeObjectAsGLine();
	}

	/// <summary>
	/// Each remaining overload zeroes the pointer-sized value at h and returns h, like the
	/// HandleSlotA version.
	/// </summary>
	internal static unsafe HandleSlotC* ResetNativeHandle(HandleSlotC* h)
	{
		*((IntPtr*)h) = IntPtr.Zero;
		return h;
	}

	/// <summary>
	/// RoutePin slots are reset the same way as the HandleSlot types.
	/// </summary>
	internal static unsafe RoutePin* ResetNativeHandle(RoutePin* h)
	{
		*((IntPtr*)h) = IntPtr.Zero;
		return h;
	}

	internal static unsafe HandleSlotE* ResetNativeHandle(HandleSlotE* h)
	{
		*((IntPtr*)h) = IntPtr.Zero;
		return h;
	}

	internal static unsafe HandleSlotF* ResetNativeHandle(HandleSlotF* h)
	{
		*((IntPtr*)h) = IntPtr.Zero;
		return h;
	}

	/// <summary>
	/// PortCode slots are reset identically: the value at h becomes zero and h is returned.
	/// </summary>
	internal static unsafe PortCode* ResetNativeHandle(PortCode* h)
	{
		*((IntPtr*)h) = IntPtr.Zero;
		return h;
	}
}
