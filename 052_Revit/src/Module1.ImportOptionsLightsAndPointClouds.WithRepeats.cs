using System.Runtime.InteropServices;
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.Proxy.DB.Lighting;
using Autodesk.Revit.Proxy.DB.PointClouds;
using Autodesk.Revit.Proxy.Exceptions;

internal unsafe partial class Module1
{
	/// <summary>
	/// Only the first 8 bytes are zeroed, so this block must begin with a single 64-bit pointer or
	/// handle field. The same pointer is returned so the call can be used inline.
	/// </summary>
	internal static NativeHandleBlock* ClearNativeHandleBlock(NativeHandleBlock* h)
	{
		*(long*)h = 0L;
		return h;
	}

	/// <summary>
	/// Same contract as ClearNativeHandleBlock: only the leading 8 bytes are zeroed, and the
	/// pointer is returned unchanged.
	/// </summary>
	internal static NativePointerBlock* ClearNativePointerBlock(NativePointerBlock* h)
	{
		*(long*)h = 0L;
		return h;
	}

	/// <summary>
	/// Same contract as ClearNativeHandleBlock: only the leading 8 bytes are zeroed, and the
	/// pointer is returned unchanged.
	/// </summary>
	internal static NativeValueBlock* ClearNativeValueBlock(NativeValueBlock* h)
	{
		*(long*)h = 0L;
		return h;
	}

	/// <summary>
	/// Writes the native pointer held by the wrapper into *nativeObj. No ownership passes to the
	/// caller, because the wrapper keeps the native object. All the ConvertXxxToNative methods
	/// below follow the same null rules.
	/// </summary>
	internal unsafe static void ConvertDgnImportOptionsToNative(DGNImportOptionsProxy managedObj, DGNImportOptions** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if ((object)managedObj == null)
		{
			// With no conversion parameter, a null wrapper leaves *nativeObj exactly as the caller
			// set it. The caller must initialize the slot if it reads it afterwards.
			if ((object)convParam == null)
			{
				return;
			}
			// A null wrapper becomes a zero native pointer only when the caller opts in with
			// AllowNull.
			if (convParam.Option == ManagedProxyToNativeOption.AllowNull)
			{
				*(long*)nativeObj = 0L;
				return;
			}
			// Any other option rejects null. The parameter's ArgName is passed along so the error
			// names the offending argument.
			throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Revit\\RevitDBAPI\\inc\\APIDGNImportOptionsProxyTypeConverter.h", 76, "APIDGNImportOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsDGNImportOptions();
		}
	}

	internal unsafe static void ConvertDwgImportOptionsToNative(DWGImportOptionsProxy managedObj, DWGImportOptions** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if ((object)managedObj == null)
		{
			if ((object)convParam == null)
			{
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.AllowNull)
			{
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Revit\\RevitDBAPI\\inc\\APIDWGImportOptionsProxyTypeConverter.h", 76, "APIDWGImportOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsDWGImportOptions();
		}
	}

	internal unsafe static void ConvertImportOptions3DMToNative(ImportOptions3DMProxy managedObj, ImportOptions3DM** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if ((object)managedObj == null)
		{
			if ((object)convParam == null)
			{
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.AllowNull)
			{
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Revit\\RevitDBAPI\\inc\\APIImportOptions3DMProxyTypeConverter.h", 76, "APIImportOptions3DMProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsImportOptions3DM();
		}
	}

	internal unsafe static void ConvertObjImportOptionsToNative(OBJImportOptionsProxy managedObj, OBJImportOptions** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if ((object)managedObj == null)
		{
			if ((object)convParam == null)
			{
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.AllowNull)
			{
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Revit\\RevitDBAPI\\inc\\APIOBJImportOptionsProxyTypeConverter.h", 76, "APIOBJImportOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsOBJImportOptions();
		}
	}

	internal unsafe static void ConvertSatImportOptionsToNative(SATImportOptionsProxy managedObj, SATImportOptions** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if ((object)managedObj == null)
		{
			if ((object)convParam == null)
			{
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.AllowNull)
			{
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Revit\\RevitDBAPI\\inc\\APISATImportOptionsProxyTypeConverter.h", 76, "APISATImportOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsSATImportOptions();
		}
	}

	internal unsafe static void ConvertSkpImportOptionsToNative(SKPImportOptionsProxy managedObj, SKPImportOptions** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if ((object)managedObj == null)
		{
			if ((object)convParam == null)
			{
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.AllowNull)
			{
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Revit\\RevitDBAPI\\inc\\APISKPImportOptionsProxyTypeConverter.h", 76, "APISKPImportOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsSKPImportOptions();
		}
	}

	internal unsafe static void ConvertStepImportOptionsToNative(STEPImportOptionsProxy managedObj, STEPImportOptions** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if ((object)managedObj == null)
		{
			if ((object)convParam == null)
			{
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.AllowNull)
			{
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Revit\\RevitDBAPI\\inc\\APISTEPImportOptionsProxyTypeConverter.h", 76, "APISTEPImportOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsSTEPImportOptions();
		}
	}

	internal unsafe static void ConvertStlImportOptionsToNative(STLImportOptionsProxy managedObj, STLImportOptions** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if ((object)managedObj == null)
		{
			if ((object)convParam == null)
			{
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.AllowNull)
			{
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Revit\\RevitDBAPI\\inc\\APISTLImportOptionsProxyTypeConverter.h", 76, "APISTLImportOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsSTLImportOptions();
		}
	}

	/// <summary>
	/// Runs the cleanup step on the object in every case. Flag bit 1 then asks for its memory to be
	/// released, and bit 4 picks how. The same pointer is returned whether or not it was freed, so
	/// the caller must not touch it after a call with bit 1 set.
	/// </summary>
	internal unsafe static void* DestroyLinkLoadResult(LinkLoadResult* h, uint flags)
	{
		tss(h);
		// Without bit 1 the object is only cleaned up. This path is for objects whose storage the
		// caller still owns, such as embedded or stack instances.
		if ((flags & 1U) != 0U)
		{
			// Bit 4 clear means the memory goes to the routine called below. Bit 4 set uses the
			// sized delete. The size passed there must match the object's allocated size, or the
			// allocator's bookkeeping breaks.
			if ((flags & 4U) == 0U)
			{
				svb((void*)h);
			}
			else
			{
				delete((void*)h, 256UL);
			}
		}
		return (void*)h;
	}

#if REPEATED // built from Module1.ImportOptionsLightsAndPointClouds.cs, which holds these functions too
	/// <summary>
	/// Wraps an existing native pointer. The owned flag passes straight through and decides whether
	/// the wrapper is responsible for the native object's lifetime. Passing true for an object
	/// something else frees would free it twice. Every *_Creator method below has this contract.
	/// </summary>
	internal unsafe static object ImportInstanceProxy_ImportInstance_Creator(ImportInstance* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new ImportInstanceProxy(pNativeObj, owned);
	}

	internal unsafe static object IndependentTagProxy_IndependentTag_Creator(global::Native.IndependentTag* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new IndependentTagProxy(pNativeObj, owned);
	}
#endif

	internal unsafe static void ConvertInitialColorToNative(InitialColorProxy managedObj, InitialColor** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null)
		{
			if ((object)convParam == null)
			{
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.AllowNull)
			{
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIInitialColorProxyTypeConverter.h", 76, "APIInitialColorProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		else
		{
			*(long*)nativeObj = (long)managedObj.getNativeObjectAsInitialColor();
		}
	}

#if REPEATED // built from Module1.ImportOptionsLightsAndPointClouds.cs, which holds these functions too
	internal unsafe static object InitialColorProxy_InitialColor_Creator(InitialColor* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new InitialColorProxy(pNativeObj, owned);
	}

	internal unsafe static object InitialFluxIntensityProxy_InitialFluxIntensity_Creator(InitialFluxIntensity* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new InitialFluxIntensityProxy(pNativeObj, owned);
	}

	internal unsafe static object InitialIlluminanceIntensityProxy_InitialIlluminanceIntensity_Creator(InitialIlluminanceIntensity* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new InitialIlluminanceIntensityProxy(pNativeObj, owned);
	}
#endif

	internal unsafe static void ConvertInitialIntensityToNative(InitialIntensityProxy managedObj, InitialIntensity** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null)
		{
			if ((object)convParam == null)
			{
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.AllowNull)
			{
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIInitialIntensityProxyTypeConverter.h", 76, "APIInitialIntensityProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsInitialIntensity();
		}
	}

#if REPEATED // built from Module1.ImportOptionsLightsAndPointClouds.cs, which holds these functions too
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
	/// The native pointer is reinterpreted as ElementType* because this wrapper's constructor takes
	/// that type. This is only valid while InsertableObj can be used at that address as an
	/// ElementType.
	/// </summary>
	internal unsafe static object InsertableObjectProxy_InsertableObj_Creator(InsertableObj* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new InsertableObjectProxy((global::Native.ElementType*)pNativeObj, owned);
	}

	internal unsafe static object InstanceProxy_Instance_Creator(global::Native.Instance* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new InstanceProxy(pNativeObj, owned);
	}
#endif

	/// <summary>
	/// Same flag scheme as DestroyLinkLoadResult: always clean up, bit 1 releases the memory, and
	/// bit 4 chooses the sized delete over the other release routine.
	/// </summary>
	internal unsafe static void* DestroyLeader(global::Native.Leader* h, uint flags)
	{
		sve(h);
		if ((flags & 1U) != 0U)
		{
			if ((flags & 4U) == 0U)
			{
				stk((void*)h);
			}
			else
			{
				delete((void*)h, 144UL);
			}
		}
		return (void*)h;
	}

#if REPEATED // built from Module1.ImportOptionsLightsAndPointClouds.cs, which holds these functions too
	internal unsafe static object LeaderProxy_Leader_Creator(global::Native.Leader* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new LeaderProxy(pNativeObj, owned);
	}

	internal unsafe static object LevelAssociationDataProxy_LevelAssociationCell_Creator(LevelAssociationCell* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new LevelAssociationDataProxy(pNativeObj, owned);
	}

	internal unsafe static object LevelTypeProxy_LevelAttributes_Creator(LevelAttributes* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new LevelTypeProxy(pNativeObj, owned);
	}

	internal unsafe static object LevelProxy_Level_Creator(global::Native.Level* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new LevelProxy(pNativeObj, owned);
	}
#endif

	internal unsafe static void ConvertLightDistributionToNative(LightDistributionProxy managedObj, LightDistribution** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null)
		{
			if ((object)convParam == null)
			{
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.AllowNull)
			{
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APILightDistributionProxyTypeConverter.h", 76, "APILightDistributionProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		else
		{
			*(long*)nativeObj = (long)managedObj.getNativeObjectAsLightDistribution();
		}
	}

#if REPEATED // built from Module1.ImportOptionsLightsAndPointClouds.cs, which holds these functions too
	internal unsafe static object LightDistributionProxy_LightDistribution_Creator(LightDistribution* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new LightDistributionProxy(pNativeObj, owned);
	}
#endif

	/// <summary>
	/// Moves ownership out of a native slot into a new wrapper. A zero slot yields a null wrapper
	/// and leaves the slot alone.
	/// </summary>
	internal unsafe static void ConvertLightFamilyToManaged(ShaderSlot* nativeObj, ref LightFamilyProxy managedObj)
	{
		ulong address = (ulong)(*(long*)nativeObj);
		if (address == 0UL)
		{
			managedObj = null;
			return;
		}
		// The slot is zeroed before the wrapper is built with owned set to true. The native holder
		// then no longer refers to the object, so only the wrapper frees it and there is no double
		// free.
		LightFamily* ptr = (LightFamily*)address;
		*(long*)nativeObj = 0L;
		managedObj = new LightFamilyProxy(ptr, true);
	}

	/// <summary>
	/// Same ownership transfer as ConvertLightFamilyToManaged: read the pointer, zero the slot, and
	/// wrap it with owned set to true.
	/// </summary>
	internal unsafe static void ConvertLightTypeToManaged(LoggerFlag* nativeObj, ref LightTypeProxy managedObj)
	{
		ulong address = (ulong)(*(long*)nativeObj);
		if (address == 0UL)
		{
			managedObj = null;
			return;
		}
		LightType* ptr = (LightType*)address;
		*(long*)nativeObj = 0L;
		managedObj = new LightTypeProxy(ptr, true);
	}

	/// <summary>
	/// Always runs the cleanup step. Bit 1 then releases the memory with a sized delete. There is
	/// no bit-4 branch, so this object always uses the sized delete.
	/// </summary>
	internal unsafe static void* DestroyLightFamily(LightFamily* h, uint flags)
	{
		tow(h);
		if ((flags & 1U) != 0U)
		{
			delete((void*)h, 32UL);
		}
		return (void*)h;
	}

	/// <summary>
	/// Ownership transfer: a non-zero slot is cleared and its object handed to an owning wrapper. A
	/// zero slot gives null.
	/// </summary>
	internal unsafe static void ConvertLightGroupManagerToManaged(ResultStub* nativeObj, ref LightGroupManagerProxy managedObj)
	{
		ulong address = (ulong)(*(long*)nativeObj);
		if (address == 0UL)
		{
			managedObj = null;
			return;
		}
		LightGroupManager* ptr = (LightGroupManager*)address;
		*(long*)nativeObj = 0L;
		managedObj = new LightGroupManagerProxy(ptr, true);
	}

	/// <summary>
	/// The native type and the managed wrapper share the name LightGroupProxy. global:: selects the
	/// native one, and the full namespace selects the managed one. Dropping either qualifier would
	/// bind to the wrong type.
	/// </summary>
	internal unsafe static void ConvertLightGroupToManaged(FlushLatch* nativeObj, ref Autodesk.Revit.Proxy.DB.Lighting.LightGroupProxy managedObj)
	{
		ulong address = (ulong)(*(long*)nativeObj);
		if (address == 0UL)
		{
			managedObj = null;
			return;
		}
		// Clear the slot before wrapping, so that the new owning wrapper is the only holder of the
		// pointer.
		global::LightGroupProxy* ptr = (global::LightGroupProxy*)address;
		*(long*)nativeObj = 0L;
		managedObj = new Autodesk.Revit.Proxy.DB.Lighting.LightGroupProxy(ptr, true);
	}

	/// <summary>
	/// Cleanup always runs, and bit 1 additionally frees the memory with a sized delete.
	/// </summary>
	internal unsafe static void* DestroyLightGroupManager(LightGroupManager* h, uint flags)
	{
		svf(h);
		if ((flags & 1U) != 0U)
		{
			delete((void*)h, 24UL);
		}
		return (void*)h;
	}

	/// <summary>
	/// Takes the native LightGroupProxy, selected through global::, not the managed wrapper.
	/// Cleanup always runs, and bit 1 additionally frees the memory.
	/// </summary>
	internal unsafe static void* DestroyLightGroup(global::LightGroupProxy* h, uint flags)
	{
		svg(h);
		if ((flags & 1U) != 0U)
		{
			delete((void*)h, 32UL);
		}
		return (void*)h;
	}

	internal unsafe static void ConvertLightShapeToNative(LightShapeProxy managedObj, global::Native.LightShape** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null)
		{
			if ((object)convParam == null)
			{
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.AllowNull)
			{
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APILightShapeProxyTypeConverter.h", 76, "APILightShapeProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		else
		{
			*(long*)nativeObj = (long)managedObj.getNativeObjectAsLightShape();
		}
	}

#if REPEATED // built from Module1.ImportOptionsLightsAndPointClouds.cs, which holds these functions too
	internal unsafe static object LightShapeProxy_LightShape_Creator(global::Native.LightShape* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new LightShapeProxy(pNativeObj, owned);
	}
#endif

	internal unsafe static void ConvertLossFactorToNative(LossFactorProxy managedObj, LossFactor** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null)
		{
			if ((object)convParam == null)
			{
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.AllowNull)
			{
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APILossFactorProxyTypeConverter.h", 76, "APILossFactorProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsLossFactor();
		}
	}

	/// <summary>
	/// Cleanup always runs, and bit 1 additionally frees the memory with a sized delete.
	/// </summary>
	internal unsafe static void* DestroyLightType(LightType* h, uint flags)
	{
		tnt(h);
		if ((flags & 1U) != 0U)
		{
			delete((void*)h, 24UL);
		}
		return (void*)h;
	}

#if REPEATED // built from Module1.ImportOptionsLightsAndPointClouds.cs, which holds these functions too
	internal unsafe static object LineAndTextAttrSymbolProxy_LineAndTextAttrSymbol_Creator(LineAndTextAttrSymbol* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new LineAndTextAttrSymbolProxy(pNativeObj, owned);
	}

	internal unsafe static object LineLightShapeProxy_LineLightShape_Creator(LineLightShape* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new LineLightShapeProxy(pNativeObj, owned);
	}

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
#endif

	internal unsafe static void ConvertMultiReferenceAnnotationTypeToNative(MultiReferenceAnnotationTypeProxy managedObj, MultiReferenceAnnotationType** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if ((object)managedObj == null)
		{
			if ((object)convParam == null)
			{
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.AllowNull)
			{
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIMultiReferenceAnnotationTypeProxyTypeConverter.h", 76, "APIMultiReferenceAnnotationTypeProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsMultiReferenceAnnotationType();
		}
	}

	/// <summary>
	/// Cleanup always runs, and bit 1 additionally frees the memory with a sized delete.
	/// </summary>
	internal unsafe static void* DestroyMultiReferenceAnnotationOptions(MultiReferenceAnnotationOptions* h, uint flags)
	{
		svm(h);
		if ((flags & 1U) != 0U)
		{
			delete((void*)h, 136UL);
		}
		return (void*)h;
	}

	/// <summary>
	/// Same null rules as the other converters, but the error reports its own location identifier.
	/// </summary>
	internal unsafe static void ConvertMultiReferenceAnnotationOptionsToNative(MultiReferenceAnnotationOptionsProxy managedObj, MultiReferenceAnnotationOptions** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if (managedObj == null)
		{
			if ((object)convParam == null)
			{
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.AllowNull)
			{
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APIMultiReferenceAnnotationOptionsProxyTypeConverter.h", 80, "APIMultiReferenceAnnotationOptionsProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsMultiReferenceAnnotationOptions();
		}
	}

#if REPEATED // built from Module1.ImportOptionsLightsAndPointClouds.cs, which holds these functions too
	internal unsafe static object MultiReferenceAnnotationProxy_MultiReferenceAnnotation_Creator(MultiReferenceAnnotation* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new MultiReferenceAnnotationProxy(pNativeObj, owned);
	}

	internal unsafe static object MultiReferenceAnnotationTypeProxy_MultiReferenceAnnotationType_Creator(MultiReferenceAnnotationType* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new MultiReferenceAnnotationTypeProxy(pNativeObj, owned);
	}
#endif

	/// <summary>
	/// Same scheme as DestroyLinkLoadResult. Bit 1 releases the memory, and bit 4 chooses between
	/// the sized delete and the other release routine.
	/// </summary>
	internal unsafe static void* DestroyOrdinateDimSetting(OrdinateDimSetting* h, uint flags)
	{
		uej(h);
		if ((flags & 1U) != 0U)
		{
			if ((flags & 4U) == 0U)
			{
				stm((void*)h);
			}
			else
			{
				delete((void*)h, 32UL);
			}
		}
		return (void*)h;
	}

#if REPEATED // built from Module1.ImportOptionsLightsAndPointClouds.cs, which holds these functions too
	internal unsafe static object Path3dProxy_Path3d_Creator(Path3d* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new Path3dProxy(pNativeObj, owned);
	}

	internal unsafe static object PhotometricWebLightDistributionProxy_PhotometricWebLightDistribution_Creator(PhotometricWebLightDistribution* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new PhotometricWebLightDistributionProxy(pNativeObj, owned);
	}
#endif

	internal unsafe static void ConvertPointCloudFilterToNative(PointCloudFilterProxy managedObj, PointCloudFilter** nativeObj, ManagedProxyToNativeParameter convParam)
	{
		if ((object)managedObj == null)
		{
			if ((object)convParam == null)
			{
				return;
			}
			if (convParam.Option == ManagedProxyToNativeOption.AllowNull)
			{
				*(long*)nativeObj = 0L;
				return;
			}
			throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Foundation\\PointCloudAccessAPI\\inc\\APIPointCloudFilterProxyTypeConverter.h", 76, "APIPointCloudFilterProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
		}
		else
		{
			*(long*)nativeObj = managedObj.getNativeObjectAsPointCloudFilter();
		}
	}

#if REPEATED // built from Module1.ImportOptionsLightsAndPointClouds.cs, which holds these functions too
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
#endif

	/// <summary>
	/// Same scheme as DestroyLinkLoadResult. Cleanup always runs first, and the memory is released
	/// only when bit 1 is set.
	/// </summary>
	internal unsafe static void* DestroyPointLocationOnCurve(PointLocationOnCurve* h, uint flags)
	{
		tjh(h);
		if ((flags & 1U) != 0U)
		{
			if ((flags & 4U) == 0U)
			{
				svr((void*)h);
			}
			else
			{
				delete((void*)h, 48UL);
			}
		}
		return (void*)h;
	}

#if REPEATED // built from Module1.ImportOptionsLightsAndPointClouds.cs, which holds these functions too
	internal unsafe static object PointLocationOnCurveProxy_PointLocationOnCurve_Creator(PointLocationOnCurve* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new PointLocationOnCurveProxy(pNativeObj, owned);
	}

	internal unsafe static object PresetInitialColorProxy_PresetInitialColor_Creator(PresetInitialColor* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
	{
		return new PresetInitialColorProxy(pNativeObj, owned);
	}
#endif
}
