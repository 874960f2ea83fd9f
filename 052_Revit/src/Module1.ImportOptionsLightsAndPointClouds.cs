/*
 * Provides static glue between managed proxy objects and native pointers for import options,
 * lighting, point clouds, levels and annotations. The ManagedToNative converters write a proxy's
 * native pointer into a caller's slot; for a null proxy they write zero when convParam is marked
 * Optional and throw ArgumentNullExceptionProxy for any other option. The NativeToManaged
 * converters read a pointer from an 8-byte slot, zero the slot and wrap the pointer in a proxy
 * created with owned set to true, so the proxy becomes the holder. The Creator functions wrap a
 * pointer and pass the caller's ownership flag through unchanged. The DeletingDestructor functions
 * always run the type's destructor first, then release storage according to bits of flags, and the
 * Init functions zero a handle before use.
 */
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.Proxy.DB.Lighting;
using Autodesk.Revit.Proxy.DB.PointClouds;
using Autodesk.Revit.Proxy.Exceptions;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Runs the destructor, then frees 136 bytes only when bit 0 of flags is set. There is no bit-2
	/// branch, so flags = 4 only destroys and flags = 5 destroys and deletes. The size must match the
	/// native object.
	/// </summary>
	internal unsafe static void* ImageTypeOptions_DeletingDestructor(ImageTypeOptions* h, uint flags)
	{
		// Teardown has to come before the sized delete below, because running the destructor after
		// the delete would touch freed memory.
		ImageTypeOptions_Destructor(h);
		// Only bit 0 is tested here, so any flags value with that bit clear, such as 0 or 2,
		// leaves the storage allocated after destruction.
		if ((flags & 1) != 0)
		{
			delete(h, 136uL);
		}
		// The same address is returned whether or not it was freed, so when bit 0 was set the
		// returned pointer must not be dereferenced.
		return h;
	}

	/// <summary>
	/// Zeroes the first 8 bytes of the handle, leaving it holding a null value, and returns the
	/// same pointer so the call can be nested inside an expression.
	/// </summary>
	internal unsafe static NativeValueHandle* NativeValueHandle_Init(NativeValueHandle* h)
	{
		*(long*)h = 0L;
		return h;
	}

	/// <summary>
	/// Same 8-byte zeroing, applied to an object handle; only the first eight bytes are written, so
	/// any bytes beyond them keep their previous contents.
	/// </summary>
	internal unsafe static NativeObjectHandle* NativeObjectHandle_Init(NativeObjectHandle* h)
	{
		*(long*)h = 0L;
		return h;
	}

	/// <summary>
	/// Result handles get the same zeroing; the pointer comes back unchanged for chaining.
	/// </summary>
	internal unsafe static NativeResultHandle* NativeResultHandle_Init(NativeResultHandle* h)
	{
		*(long*)h = 0L;
		return h;
	}

	/// <summary>
	/// Stores the native DGN options pointer of a proxy into the caller's slot. A non-null proxy
	/// always writes its pointer. A null proxy writes zero when convParam.Option is Optional and
	/// throws for any other option. When convParam is also null, nothing is written at all.
	/// </summary>
	internal unsafe static void DGNImportOptionsProxy_ManagedToNative(DGNImportOptionsProxy managedObj, DGNImportOptions** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null)
		{
			// With no convParam there is no option to check and no argument name to report, so the
			// slot is left exactly as the caller passed it.
			if (convParam != null)
			{
				// An Optional argument may be absent, so the native side receives a null pointer
				// (0) instead of an error.
				if (convParam.Option == ManagedProxyToNativeOption.Optional)
				{
					*(long*)nativeObj = 0L;
				}
				else
				{
					// Every non-Optional option reaches this throw. The exception carries the
					// converter's identity through FunctionIdProxy, plus the argument name and the
					// text form of convParam, so the failing parameter can be traced.
					throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Revit\\RevitDBAPI\\inc\\APIDGNImportOptionsProxyTypeConverter.h", 76, "APIDGNImportOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
				}
			}
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsDGNImportOptions();
		}
	}

	/// <summary>
	/// Same rules as the DGN converter, applied to DWG options; only the getter and the converter
	/// identity in the exception differ.
	/// </summary>
	internal unsafe static void DWGImportOptionsProxy_ManagedToNative(DWGImportOptionsProxy managedObj, DWGImportOptions** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null)
		{
			if (convParam != null)
			{
				if (convParam.Option == ManagedProxyToNativeOption.Optional)
				{
					*(long*)nativeObj = 0L;
				}
				else
				{
					throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Revit\\RevitDBAPI\\inc\\APIDWGImportOptionsProxyTypeConverter.h", 76, "APIDWGImportOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
				}
			}
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsDWGImportOptions();
		}
	}

	/// <summary>
	/// 3DM options follow the same rules. For example, a null proxy with an Optional convParam
	/// leaves 0 in *nativeObj, while a null proxy with a null convParam leaves the slot untouched.
	/// </summary>
	internal unsafe static void ImportOptions3DMProxy_ManagedToNative(ImportOptions3DMProxy managedObj, ImportOptions3DM** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null)
		{
			if (convParam != null)
			{
				if (convParam.Option == ManagedProxyToNativeOption.Optional)
				{
					*(long*)nativeObj = 0L;
				}
				else
				{
					throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Revit\\RevitDBAPI\\inc\\APIImportOptions3DMProxyTypeConverter.h", 76, "APIImportOptions3DMProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
				}
			}
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsImportOptions3DM();
		}
	}

	/// <summary>
	/// OBJ options follow the same rules, using getNativeObjectAsOBJImportOptions for a live proxy.
	/// </summary>
	internal unsafe static void OBJImportOptionsProxy_ManagedToNative(OBJImportOptionsProxy managedObj, OBJImportOptions** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null)
		{
			if (convParam != null)
			{
				if (convParam.Option == ManagedProxyToNativeOption.Optional)
				{
					*(long*)nativeObj = 0L;
				}
				else
				{
					throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Revit\\RevitDBAPI\\inc\\APIOBJImportOptionsProxyTypeConverter.h", 76, "APIOBJImportOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
				}
			}
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsOBJImportOptions();
		}
	}

	/// <summary>
	/// SAT options follow the same rules, using getNativeObjectAsSATImportOptions for a live proxy.
	/// </summary>
	internal unsafe static void SATImportOptionsProxy_ManagedToNative(SATImportOptionsProxy managedObj, SATImportOptions** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null)
		{
			if (convParam != null)
			{
				if (convParam.Option == ManagedProxyToNativeOption.Optional)
				{
					*(long*)nativeObj = 0L;
				}
				else
				{
					throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Revit\\RevitDBAPI\\inc\\APISATImportOptionsProxyTypeConverter.h", 76, "APISATImportOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
				}
			}
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsSATImportOptions();
		}
	}

	/// <summary>
	/// SKP options follow the same rules, using getNativeObjectAsSKPImportOptions for a live proxy.
	/// </summary>
	internal unsafe static void SKPImportOptionsProxy_ManagedToNative(SKPImportOptionsProxy managedObj, SKPImportOptions** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null)
		{
			if (convParam != null)
			{
				if (convParam.Option == ManagedProxyToNativeOption.Optional)
				{
					*(long*)nativeObj = 0L;
				}
				else
				{
					throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Revit\\RevitDBAPI\\inc\\APISKPImportOptionsProxyTypeConverter.h", 76, "APISKPImportOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
				}
			}
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsSKPImportOptions();
		}
	}

	/// <summary>
	/// STEP options follow the same rules, using getNativeObjectAsSTEPImportOptions for a live
	/// proxy.
	/// </summary>
	internal unsafe static void STEPImportOptionsProxy_ManagedToNative(STEPImportOptionsProxy managedObj, STEPImportOptions** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null)
		{
			if (convParam != null)
			{
				if (convParam.Option == ManagedProxyToNativeOption.Optional)
				{
					*(long*)nativeObj = 0L;
				}
				else
				{
					throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Revit\\RevitDBAPI\\inc\\APISTEPImportOptionsProxyTypeConverter.h", 76, "APISTEPImportOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
				}
			}
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsSTEPImportOptions();
		}
	}

	/// <summary>
	/// STL options follow the same rules, using getNativeObjectAsSTLImportOptions for a live proxy.
	/// </summary>
	internal unsafe static void STLImportOptionsProxy_ManagedToNative(STLImportOptionsProxy managedObj, STLImportOptions** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null)
		{
			if (convParam != null)
			{
				if (convParam.Option == ManagedProxyToNativeOption.Optional)
				{
					*(long*)nativeObj = 0L;
				}
				else
				{
					throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Revit\\RevitDBAPI\\inc\\APISTLImportOptionsProxyTypeConverter.h", 76, "APISTLImportOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
				}
			}
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsSTLImportOptions();
		}
	}

	/// <summary>
	/// Runs the destructor first and only then decides about memory, so the object is always torn
	/// down even when its storage is not released. Bit 0 of flags asks for the storage to be freed.
	/// Bit 2 then picks how: clear means LinkLoadResult_Free, set means a sized delete of 256
	/// bytes. For example, flags = 1 calls LinkLoadResult_Free, flags = 5 deletes 256 bytes, and flags =
	/// 0 or 4 frees nothing.
	/// </summary>
	internal unsafe static void* LinkLoadResult_DeletingDestructor(LinkLoadResult* h, uint flags)
	{
		LinkLoadResult_Destructor(h);
		if ((flags & 1) != 0)
		{
			// Bit 2 is read only after bit 0 has been seen; when bit 0 is clear, bit 2 is never
			// consulted.
			if ((flags & 4) == 0)
			{
				LinkLoadResult_Free(h);
			}
			else
			{
				delete(h, 256uL);
			}
		}
		// After either release path the returned address no longer refers to live memory.
		return h;
	}

	/// <summary>
	/// Wraps a native import instance pointer in a new proxy. The owned flag is forwarded
	/// unchanged, so the caller decides whether the proxy is responsible for the native object.
	/// MarshalAs U1 makes the flag cross the native boundary as a single byte.
	/// </summary>
	internal unsafe static object ImportInstanceProxy_ImportInstance_Creator(ImportInstance* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new ImportInstanceProxy(pNativeObj, owned);
	}

	/// <summary>
	/// The global::Native qualifier selects the native IndependentTag type rather than any type of
	/// that name made visible by the using directives.
	/// </summary>
	internal unsafe static object IndependentTagProxy_IndependentTag_Creator(global::Native.IndependentTag* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new IndependentTagProxy(pNativeObj, owned);
	}

	/// <summary>
	/// Same null rules as the import option converters, but here the getter's result is converted
	/// with an explicit (long) cast before it is written into the slot.
	/// </summary>
	internal unsafe static void InitialColorProxy_ManagedToNative(InitialColorProxy managedObj, InitialColor** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null)
		{
			if (convParam != null)
			{
				if (convParam.Option == ManagedProxyToNativeOption.Optional)
				{
					*(long*)nativeObj = 0L;
				}
				else
				{
					throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIInitialColorProxyTypeConverter.h", 76, "APIInitialColorProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
				}
			}
		}
		else
		{
			*(long*)nativeObj = (long)managedObj.getNativeObjectAsInitialColor();
		}
	}

	/// <summary>
	/// This is the reverse of the converter above: that one reads a pointer out of a proxy, while
	/// this one builds a proxy around a pointer.
	/// </summary>
	internal unsafe static object InitialColorProxy_InitialColor_Creator(InitialColor* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new InitialColorProxy(pNativeObj, owned);
	}

	/// <summary>
	/// Each intensity variant has its own creator, so a pointer of that exact native type produces
	/// the matching proxy class.
	/// </summary>
	internal unsafe static object InitialFluxIntensityProxy_InitialFluxIntensity_Creator(InitialFluxIntensity* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new InitialFluxIntensityProxy(pNativeObj, owned);
	}

	internal unsafe static object InitialIlluminanceIntensityProxy_InitialIlluminanceIntensity_Creator(InitialIlluminanceIntensity* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new InitialIlluminanceIntensityProxy(pNativeObj, owned);
	}

	/// <summary>
	/// The InitialIntensity converter applies the same null rules and stores the getter's result
	/// without an extra cast.
	/// </summary>
	internal unsafe static void InitialIntensityProxy_ManagedToNative(InitialIntensityProxy managedObj, InitialIntensity** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null)
		{
			if (convParam != null)
			{
				if (convParam.Option == ManagedProxyToNativeOption.Optional)
				{
					*(long*)nativeObj = 0L;
				}
				else
				{
					throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIInitialIntensityProxyTypeConverter.h", 76, "APIInitialIntensityProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
				}
			}
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsInitialIntensity();
		}
	}

	/// <summary>
	/// Wraps a pointer of the InitialIntensity type itself, as opposed to the specific intensity
	/// variants that have their own creators.
	/// </summary>
	internal unsafe static object InitialIntensityProxy_InitialIntensity_Creator(InitialIntensity* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new InitialIntensityProxy(pNativeObj, owned);
	}

	internal unsafe static object InitialLuminousIntensityProxy_InitialLuminousIntensity_Creator(InitialLuminousIntensity* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new InitialLuminousIntensityProxy(pNativeObj, owned);
	}

	internal unsafe static object InitialWattageIntensityProxy_InitialWattageIntensity_Creator(InitialWattageIntensity* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new InitialWattageIntensityProxy(pNativeObj, owned);
	}

	/// <summary>
	/// The pointer is reinterpreted as an ElementType pointer before it reaches the constructor;
	/// only the pointer's static type changes, not the data it points to.
	/// </summary>
	internal unsafe static object InsertableObjectProxy_InsertableObj_Creator(InsertableObj* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new InsertableObjectProxy((global::Native.ElementType*)pNativeObj, owned);
	}

	internal unsafe static object InstanceProxy_Instance_Creator(global::Native.Instance* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new InstanceProxy(pNativeObj, owned);
	}

	/// <summary>
	/// Destroys the leader and, when bit 0 is set, releases it with Leader_Free if bit 2 is clear
	/// or with a 144-byte sized delete if bit 2 is set. For example, flags = 1 calls Leader_Free,
	/// flags = 5 calls delete(h, 144), and flags = 0 or 4 only destroys.
	/// </summary>
	internal unsafe static void* Leader_DeletingDestructor(global::Native.Leader* h, uint flags)
	{
		Leader_Destructor(h);
		if ((flags & 1) != 0)
		{
			if ((flags & 4) == 0)
			{
				Leader_Free(h);
			}
			else
			{
				delete(h, 144uL);
			}
		}
		return h;
	}

	/// <summary>
	/// Wraps a native Leader pointer, passing the caller's ownership flag through unchanged.
	/// </summary>
	internal unsafe static object LeaderProxy_Leader_Creator(global::Native.Leader* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new LeaderProxy(pNativeObj, owned);
	}

	/// <summary>
	/// The native type is LevelAssociationCell while the proxy class is LevelAssociationDataProxy;
	/// the pointer is passed through with no conversion.
	/// </summary>
	internal unsafe static object LevelAssociationDataProxy_LevelAssociationCell_Creator(LevelAssociationCell* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new LevelAssociationDataProxy(pNativeObj, owned);
	}

	/// <summary>
	/// In the same way, LevelAttributes pointers are wrapped as LevelTypeProxy.
	/// </summary>
	internal unsafe static object LevelTypeProxy_LevelAttributes_Creator(LevelAttributes* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new LevelTypeProxy(pNativeObj, owned);
	}

	internal unsafe static object LevelProxy_Level_Creator(global::Native.Level* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new LevelProxy(pNativeObj, owned);
	}

	/// <summary>
	/// Applies the same null rules to LightDistribution, using an explicit (long) cast on the
	/// getter's result.
	/// </summary>
	internal unsafe static void LightDistributionProxy_ManagedToNative(LightDistributionProxy managedObj, LightDistribution** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null)
		{
			if (convParam != null)
			{
				if (convParam.Option == ManagedProxyToNativeOption.Optional)
				{
					*(long*)nativeObj = 0L;
				}
				else
				{
					throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APILightDistributionProxyTypeConverter.h", 76, "APILightDistributionProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
				}
			}
		}
		else
		{
			*(long*)nativeObj = (long)managedObj.getNativeObjectAsLightDistribution();
		}
	}

	internal unsafe static object LightDistributionProxy_LightDistribution_Creator(LightDistribution* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new LightDistributionProxy(pNativeObj, owned);
	}

	/// <summary>
	/// Moves a native LightFamily pointer out of an 8-byte slot and into a new owning proxy. For
	/// example, if the slot holds a nonzero address A, the slot becomes 0 and the proxy wraps A
	/// with owned set to true. If the slot holds 0, managedObj becomes null and the slot stays 0.
	/// </summary>
	internal unsafe static void LightFamilyProxy_NativeToManaged(NativeSlot098* nativeObj, ref LightFamilyProxy managedObj)
	{
		// The slot is read as a raw 64-bit value and reinterpreted as the pointer.
		LightFamily* value = (LightFamily*)(*(long*)nativeObj);
		if ((ulong)value == 0L)
		{
			managedObj = null;
			return;
		}
		*(long*)nativeObj = 0L;
		// Because the slot is cleared before this line, the pointer is no longer reachable through
		// the slot once the proxy owns it.
		managedObj = new LightFamilyProxy(value, owned: true);
	}

	/// <summary>
	/// Moves a LightType pointer with the same clear-then-own steps, or yields null for an empty
	/// slot.
	/// </summary>
	internal unsafe static void LightTypeProxy_NativeToManaged(NativeSlot103* nativeObj, ref LightTypeProxy managedObj)
	{
		LightType* value = (LightType*)(*(long*)nativeObj);
		if ((ulong)value == 0L)
		{
			managedObj = null;
			return;
		}
		*(long*)nativeObj = 0L;
		managedObj = new LightTypeProxy(value, owned: true);
	}

	/// <summary>
	/// Destroys the object and, when bit 0 of flags is set, deletes it as 32 bytes. Any other bits
	/// have no effect here.
	/// </summary>
	internal unsafe static void* LightFamily_DeletingDestructor(LightFamily* h, uint flags)
	{
		// The destructor runs before the delete for the same reason as in the other deleting
		// destructors: the storage must still be valid while the destructor runs.
		LightFamily_Destructor(h);
		if ((flags & 1) != 0)
		{
			delete(h, 32uL);
		}
		return h;
	}

	/// <summary>
	/// Moves a LightGroupManager pointer with the same clear-then-own steps.
	/// </summary>
	internal unsafe static void LightGroupManagerProxy_NativeToManaged(NativeSlot099* nativeObj, ref LightGroupManagerProxy managedObj)
	{
		LightGroupManager* value = (LightGroupManager*)(*(long*)nativeObj);
		if ((ulong)value == 0L)
		{
			managedObj = null;
			return;
		}
		*(long*)nativeObj = 0L;
		managedObj = new LightGroupManagerProxy(value, owned: true);
	}

	/// <summary>
	/// The pointer type is the unqualified LightGroupProxy, while the object created is the fully
	/// qualified managed LightGroupProxy; these two names resolve to different types.
	/// </summary>
	internal unsafe static void LightGroupProxy_NativeToManaged(NativeSlot100* nativeObj, ref Autodesk.Revit.Proxy.DB.Lighting.LightGroupProxy managedObj)
	{
		LightGroupProxy* value = (LightGroupProxy*)(*(long*)nativeObj);
		if ((ulong)value == 0L)
		{
			managedObj = null;
			return;
		}
		*(long*)nativeObj = 0L;
		managedObj = new Autodesk.Revit.Proxy.DB.Lighting.LightGroupProxy(value, owned: true);
	}

	/// <summary>
	/// Destroys the object and, when bit 0 of flags is set, deletes it as 24 bytes.
	/// </summary>
	internal unsafe static void* LightGroupManager_DeletingDestructor(LightGroupManager* h, uint flags)
	{
		LightGroupManager_Destructor(h);
		if ((flags & 1) != 0)
		{
			delete(h, 24uL);
		}
		return h;
	}

	/// <summary>
	/// Destroys the object and, when bit 0 of flags is set, deletes it as 32 bytes.
	/// </summary>
	internal unsafe static void* LightGroup_DeletingDestructor(LightGroupProxy* h, uint flags)
	{
		// Takes the same unqualified LightGroupProxy pointer type that
		// LightGroupProxy_NativeToManaged reads from its slot.
		LightGroup_Destructor(h);
		if ((flags & 1) != 0)
		{
			delete(h, 32uL);
		}
		return h;
	}

	/// <summary>
	/// The global::Native qualifier names the native LightShape type; the null rules are the same
	/// as in the other converters.
	/// </summary>
	internal unsafe static void LightShapeProxy_ManagedToNative(LightShapeProxy managedObj, global::Native.LightShape** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null)
		{
			if (convParam != null)
			{
				if (convParam.Option == ManagedProxyToNativeOption.Optional)
				{
					*(long*)nativeObj = 0L;
				}
				else
				{
					throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APILightShapeProxyTypeConverter.h", 76, "APILightShapeProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
				}
			}
		}
		else
		{
			*(long*)nativeObj = (long)managedObj.getNativeObjectAsLightShape();
		}
	}

	/// <summary>
	/// Wraps a native LightShape pointer, passing the caller's ownership flag through unchanged.
	/// </summary>
	internal unsafe static object LightShapeProxy_LightShape_Creator(global::Native.LightShape* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new LightShapeProxy(pNativeObj, owned);
	}

	/// <summary>
	/// Applies the same null rules to LossFactor, storing the getter's result without a cast.
	/// </summary>
	internal unsafe static void LossFactorProxy_ManagedToNative(LossFactorProxy managedObj, LossFactor** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null)
		{
			if (convParam != null)
			{
				if (convParam.Option == ManagedProxyToNativeOption.Optional)
				{
					*(long*)nativeObj = 0L;
				}
				else
				{
					throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APILossFactorProxyTypeConverter.h", 76, "APILossFactorProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
				}
			}
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsLossFactor();
		}
	}

	/// <summary>
	/// Destroys the object and, when bit 0 of flags is set, deletes it as 24 bytes.
	/// </summary>
	internal unsafe static void* LightType_DeletingDestructor(LightType* h, uint flags)
	{
		// LightType is deleted with a size of 24 bytes, the same as LightGroupManager, while
		// LightFamily and LightGroup use 32 bytes.
		LightType_Destructor(h);
		if ((flags & 1) != 0)
		{
			delete(h, 24uL);
		}
		return h;
	}

	internal unsafe static object LineAndTextAttrSymbolProxy_LineAndTextAttrSymbol_Creator(LineAndTextAttrSymbol* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new LineAndTextAttrSymbolProxy(pNativeObj, owned);
	}

	internal unsafe static object LineLightShapeProxy_LineLightShape_Creator(LineLightShape* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new LineLightShapeProxy(pNativeObj, owned);
	}

	/// <summary>
	/// The native LinearDimString type is wrapped as LinearDimensionProxy.
	/// </summary>
	internal unsafe static object LinearDimensionProxy_LinearDimString_Creator(LinearDimString* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new LinearDimensionProxy(pNativeObj, owned);
	}

	internal unsafe static object LinearDimensionGeometryOptionsProxy_LinearDimensionGeometryOptions_Creator(LinearDimensionGeometryOptions* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new LinearDimensionGeometryOptionsProxy(pNativeObj, owned);
	}

	internal unsafe static object LossFactorProxy_LossFactor_Creator(LossFactor* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new LossFactorProxy(pNativeObj, owned);
	}

	/// <summary>
	/// Applies the same null rules to MultiReferenceAnnotationType.
	/// </summary>
	internal unsafe static void MultiReferenceAnnotationTypeProxy_ManagedToNative(MultiReferenceAnnotationTypeProxy managedObj, MultiReferenceAnnotationType** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null)
		{
			if (convParam != null)
			{
				if (convParam.Option == ManagedProxyToNativeOption.Optional)
				{
					*(long*)nativeObj = 0L;
				}
				else
				{
					throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIMultiReferenceAnnotationTypeProxyTypeConverter.h", 76, "APIMultiReferenceAnnotationTypeProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
				}
			}
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsMultiReferenceAnnotationType();
		}
	}

	/// <summary>
	/// Destroys the object and, when bit 0 of flags is set, deletes it as 136 bytes.
	/// </summary>
	internal unsafe static void* MultiReferenceAnnotationOptions_DeletingDestructor(MultiReferenceAnnotationOptions* h, uint flags)
	{
		// This type uses the same 136-byte delete size as ImageTypeOptions.
		MultiReferenceAnnotationOptions_Destructor(h);
		if ((flags & 1) != 0)
		{
			delete(h, 136uL);
		}
		return h;
	}

	/// <summary>
	/// Applies the same null rules to MultiReferenceAnnotationOptions, whose pointer is also the
	/// one released by the deleting destructor above.
	/// </summary>
	internal unsafe static void MultiReferenceAnnotationOptionsProxy_ManagedToNative(MultiReferenceAnnotationOptionsProxy managedObj, MultiReferenceAnnotationOptions** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null)
		{
			if (convParam != null)
			{
				if (convParam.Option == ManagedProxyToNativeOption.Optional)
				{
					*(long*)nativeObj = 0L;
				}
				else
				{
					throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIMultiReferenceAnnotationOptionsProxyTypeConverter.h", 80, "APIMultiReferenceAnnotationOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
				}
			}
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsMultiReferenceAnnotationOptions();
		}
	}

	internal unsafe static object MultiReferenceAnnotationProxy_MultiReferenceAnnotation_Creator(MultiReferenceAnnotation* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new MultiReferenceAnnotationProxy(pNativeObj, owned);
	}

	internal unsafe static object MultiReferenceAnnotationTypeProxy_MultiReferenceAnnotationType_Creator(MultiReferenceAnnotationType* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new MultiReferenceAnnotationTypeProxy(pNativeObj, owned);
	}

	/// <summary>
	/// Same scheme with a 32-byte sized delete or OrdinateDimSetting_Free. flags = 1 gives the Free
	/// call and flags = 5 gives the sized delete.
	/// </summary>
	internal unsafe static void* OrdinateDimSetting_DeletingDestructor(OrdinateDimSetting* h, uint flags)
	{
		OrdinateDimSetting_Destructor(h);
		if ((flags & 1) != 0)
		{
			if ((flags & 4) == 0)
			{
				OrdinateDimSetting_Free(h);
			}
			else
			{
				delete(h, 32uL);
			}
		}
		return h;
	}

	/// <summary>
	/// Wraps a native Path3d pointer, passing the caller's ownership flag through unchanged.
	/// </summary>
	internal unsafe static object Path3dProxy_Path3d_Creator(Path3d* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new Path3dProxy(pNativeObj, owned);
	}

	internal unsafe static object PhotometricWebLightDistributionProxy_PhotometricWebLightDistribution_Creator(PhotometricWebLightDistribution* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new PhotometricWebLightDistributionProxy(pNativeObj, owned);
	}

	/// <summary>
	/// Applies the same null rules to PointCloudFilter, storing the getter's result without a cast.
	/// </summary>
	internal unsafe static void PointCloudFilterProxy_ManagedToNative(PointCloudFilterProxy managedObj, PointCloudFilter** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null)
		{
			if (convParam != null)
			{
				if (convParam.Option == ManagedProxyToNativeOption.Optional)
				{
					*(long*)nativeObj = 0L;
				}
				else
				{
					throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_0\\2026_px64\\Source\\Foundation\\PointCloudAccessAPI\\inc\\APIPointCloudFilterProxyTypeConverter.h", 76, "APIPointCloudFilterProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
				}
			}
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsPointCloudFilter();
		}
	}

	/// <summary>
	/// Wraps a point cloud instance pointer, passing the caller's ownership flag through unchanged.
	/// </summary>
	internal unsafe static object PointCloudInstanceProxy_PointCloudInstance_Creator(PointCloudInstance* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new PointCloudInstanceProxy(pNativeObj, owned);
	}

	internal unsafe static object PointCloudTypeProxy_PointCloudType_Creator(PointCloudType* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new PointCloudTypeProxy(pNativeObj, owned);
	}

	internal unsafe static object PointLightShapeProxy_PointLightShape_Creator(PointLightShape* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new PointLightShapeProxy(pNativeObj, owned);
	}

	/// <summary>
	/// Destroys the object, then releases it when bit 0 is set: PointLocationOnCurve_Free if bit 2
	/// is clear, or a 48-byte sized delete if bit 2 is set. For example, flags = 1 calls Free,
	/// flags = 5 calls delete(h, 48), and flags = 0 or 4 only destroys.
	/// </summary>
	internal unsafe static void* PointLocationOnCurve_DeletingDestructor(PointLocationOnCurve* h, uint flags)
	{
		PointLocationOnCurve_Destructor(h);
		if ((flags & 1) != 0)
		{
			if ((flags & 4) == 0)
			{
				PointLocationOnCurve_Free(h);
			}
			else
			{
				delete(h, 48uL);
			}
		}
		// When either release path ran, the returned address refers to freed memory.
		return h;
	}

	/// <summary>
	/// Wraps a PointLocationOnCurve pointer; whether the proxy owns it is decided entirely by the
	/// owned argument.
	/// </summary>
	internal unsafe static object PointLocationOnCurveProxy_PointLocationOnCurve_Creator(PointLocationOnCurve* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new PointLocationOnCurveProxy(pNativeObj, owned);
	}

	/// <summary>
	/// Wraps a PresetInitialColor pointer, passing the caller's ownership flag through unchanged.
	/// </summary>
	internal unsafe static object PresetInitialColorProxy_PresetInitialColor_Creator(PresetInitialColor* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new PresetInitialColorProxy(pNativeObj, owned);
	}
}
