/*
 * Converts between native structural records and their managed proxy objects, and holds the small
 * native helpers that such conversions use. ToProxy methods wrap a native pointer in a new proxy,
 * or give null. ProxyToNative methods write a proxy's native pointer into a slot the caller
 * supplies, with one shared null rule decided by ManagedProxyToNativeParameter. Delete methods
 * call a per-type routine and then free the storage only when flags asks for it. Creator methods
 * build proxies from a pointer and an owned flag, Reset methods zero a handle's first eight bytes,
 * and Init/Keep pairs call a bridge creator's create.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.Proxy.DB.Steel;
using Autodesk.Revit.Proxy.DB.Structure;
using Autodesk.Revit.Proxy.Exceptions;

internal partial class Module1
{
    /// <summary>
    /// Tears down a framing profile record, running the teardown always and freeing its storage
    /// only when bit 1 of flags is set. The returned pointer equals h even after it is freed, so
    /// callers may compare it but must not dereference it when bit 1 was set.
    /// </summary>
    internal static unsafe void* DeleteFramingProfileServiceData(FramingProfileServiceData* h, uint flags)
    {
        jfz(h);
        // Only the low bit of flags matters here. For example, flags = 3 has it set, so the
        // 56-byte delete follows the jfz call. With flags = 2 it is clear, so only jfz runs and h
        // stays allocated.
        if ((flags & 1u) != 0u)
        {
            delete(h, 56uL);
        }
        return h;
    }

    /// <summary>
    /// Zeroes the first eight bytes of the handle as one long and returns the same pointer, so a
    /// caller can chain the call. Nothing that the handle pointed to before is released here.
    /// </summary>
    internal static unsafe NativeLinkHandle* ResetNativeLinkHandle(NativeLinkHandle* h)
    {
        *(long*)h = 0L;
        return h;
    }

    /// <summary>
    /// A null native pointer gives a null proxy rather than a throw. Any other pointer is wrapped
    /// in a new proxy, with false as the second constructor argument. Every call makes a fresh
    /// proxy, so two calls with the same pointer give two distinct managed objects.
    /// </summary>
    internal static unsafe void FramingProfileServiceDataToProxy(FramingProfileServiceData* nativeObj, ref FramingProfileServiceDataProxy managedObj)
    {
        if (nativeObj == null)
            managedObj = null;
        else
            managedObj = new FramingProfileServiceDataProxy(nativeObj, false);
    }

    /// <summary>
    /// Writes the proxy's native pointer through nativeObj as a 64-bit value. A null proxy has
    /// three outcomes. With no convParam, the slot is left exactly as the caller set it. If
    /// convParam.Option is ArgumentNullAllowed, the slot becomes 0. For any other option,
    /// ArgumentNullExceptionProxy is thrown before anything is written.
    /// </summary>
    internal static unsafe void FramingProfileProxyToNative(FramingProfileServiceDataProxy managedObj, FramingProfileServiceData** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if (managedObj == null)
        {
            // A null convParam skips both the throw and the zeroing. A caller that passes no
            // convParam must therefore set *nativeObj itself beforehand if it will read the slot
            // afterward.
            if (!(convParam == null))
            {
                // The exception carries convParam.ArgName and convParam.ToString(), so the message
                // can name the offending argument. The FunctionIdProxy names the converter that
                // raised it.
                if (convParam.Option != ManagedProxyToNativeOption.ArgumentNullAllowed)
                    throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Structural\\StructuralDBAPI\\inc\\APIFramingProfileServiceDataProxyTypeConverter.h", 72, "APIFramingProfileServiceDataProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
                *(long*)nativeObj = 0L;
            }
        }
        else
            *(long*)nativeObj = managedObj.getNativeObjectAsFramingProfileServiceData();
    }

    /// <summary>
    /// Always calls jgb on h, then frees 48 bytes when the low bit of flags is set. For example,
    /// flags = 1 runs jgb followed by delete(h, 48), and flags = 0 runs jgb only. The pointer is
    /// returned either way, so after a freeing call it may be compared but not dereferenced.
    /// </summary>
    internal static unsafe void* DeleteHoleDefinitionServiceData(HoleDefinitionServiceData* h, uint flags)
    {
        jgb(h);
        if ((flags & 1u) != 0u)
        {
            delete(h, 48uL);
        }
        return h;
    }

    /// <summary>
    /// Follows the same rule as the other ToProxy methods. Null maps to null, and a non-null
    /// pointer gets a new HoleDefinitionServiceDataProxy built with false as its second argument.
    /// </summary>
    internal static unsafe void HoleDefinitionServiceDataToProxy(HoleDefinitionServiceData* nativeObj, ref HoleDefinitionServiceDataProxy managedObj)
    {
        if (nativeObj == null)
            managedObj = null;
        else
            managedObj = new HoleDefinitionServiceDataProxy(nativeObj, false);
    }

    /// <summary>
    /// Uses the same null rule as FramingProfileProxyToNative. A null proxy throws unless convParam
    /// allows null, writes 0 when it does, and leaves the slot untouched when convParam is null.
    /// </summary>
    internal static unsafe void HoleDefinitionProxyToNative(HoleDefinitionServiceDataProxy managedObj, HoleDefinitionServiceData** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if (managedObj == null)
        {
            if (!(convParam == null))
            {
                if (convParam.Option != ManagedProxyToNativeOption.ArgumentNullAllowed)
                    throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Structural\\StructuralDBAPI\\inc\\APIHoleDefinitionServiceDataProxyTypeConverter.h", 72, "APIHoleDefinitionServiceDataProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
                *(long*)nativeObj = 0L;
            }
        }
        else
            *(long*)nativeObj = managedObj.getNativeObjectAsHoleDefinitionServiceData();
    }

    /// <summary>
    /// Clears the handle's leading eight bytes and returns h unchanged, like the other Reset
    /// methods in this class.
    /// </summary>
    internal static unsafe NativeResultHandle* ResetNativeResultHandle(NativeResultHandle* h)
    {
        *(long*)h = 0L;
        return h;
    }

    /// <summary>
    /// Wraps the native hub pointer in a new HubProxy and passes owned straight through. The result
    /// is typed as object, so a caller must cast it back to HubProxy.
    /// </summary>
    internal static unsafe object HubProxy_Hub_Creator(global::Native.Hub* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new HubProxy(pNativeObj, owned);
    }

    /// <summary>
    /// Overwrites managedObj with a new managed string built from what kka returns for nativeObj.
    /// Any earlier value of managedObj is discarded, not appended to.
    /// </summary>
    internal static unsafe void StringFromNativeAString(AString* nativeObj, ref string managedObj)
    {
        managedObj = new string(kka(nativeObj));
    }

    /// <summary>
    /// Reinterprets the wrapper pointer as a NativeBuffer layout before handing it to hvz. This
    /// relies on the wrapper's storage starting with that layout.
    /// </summary>
    internal static unsafe void ReleaseNativeBufferWrapper(NativeBufferWrapper* h)
    {
        hvz((global::Native.Layouts.NativeBuffer*)h);
    }

    /// <summary>
    /// Calls create on the code-checking parameter bridge creator and discards any result. It takes
    /// no input and returns nothing.
    /// </summary>
    internal static void InitCodeCheckingParameterBridge()
    {
        Autodesk.Revit.Proxy.DB.Structure.ICodeCheckingParameterServerBridgeCreator.create();
    }

    /// <summary>
    /// Makes the same create call as InitCodeCheckingParameterBridge, then returns the constructor
    /// pointer h untouched so it can stand where a constructor result is expected.
    /// </summary>
    internal static unsafe NativeBridge.ICodeCheckingParameterServerBridgeCreatorConstructor* KeepCodeCheckingParameterBridgeConstructor(NativeBridge.ICodeCheckingParameterServerBridgeCreatorConstructor* h)
    {
        Autodesk.Revit.Proxy.DB.Structure.ICodeCheckingParameterServerBridgeCreator.create();
        return h;
    }

    /// <summary>
    /// Calls create on the connection-type-changed bridge creator. Its Keep counterpart below makes
    /// the same call and also returns its pointer.
    /// </summary>
    internal static void InitConnectionTypeChangedBridge()
    {
        Autodesk.Revit.Proxy.DB.Structure.IConnectionTypeChangedServerBridgeCreator.create();
    }

    /// <summary>
    /// Runs the connection-type-changed create call, then returns h unchanged. h itself is neither
    /// read nor written.
    /// </summary>
    internal static unsafe NativeBridge.IConnectionTypeChangedServerBridgeCreatorConstructor* KeepConnectionTypeChangedBridgeConstructor(NativeBridge.IConnectionTypeChangedServerBridgeCreatorConstructor* h)
    {
        Autodesk.Revit.Proxy.DB.Structure.IConnectionTypeChangedServerBridgeCreator.create();
        return h;
    }

    /// <summary>
    /// Calls create on the beam-section-change bridge creator, with no inputs and no result.
    /// </summary>
    internal static void InitExtElemChangeBeamSectionBridge()
    {
        Autodesk.Revit.Proxy.DB.Structure.IExtElemChangeBeamSectionBridgeCreator.create();
    }

    /// <summary>
    /// Repeats the beam-section-change create call and hands back h as received.
    /// </summary>
    internal static unsafe NativeBridge.IExtElemChangeBeamSectionBridgeCreatorConstructor* KeepExtElemChangeBeamSectionBridgeConstructor(NativeBridge.IExtElemChangeBeamSectionBridgeCreatorConstructor* h)
    {
        Autodesk.Revit.Proxy.DB.Structure.IExtElemChangeBeamSectionBridgeCreator.create();
        return h;
    }

    /// <summary>
    /// Calls create on the framing profile server bridge creator from the Steel namespace, unlike
    /// its neighbours, which use Structure.
    /// </summary>
    internal static void InitFramingProfileServerBridge()
    {
        Autodesk.Revit.Proxy.DB.Steel.IFramingProfileServerBridgeCreator.create();
    }

    /// <summary>
    /// Runs the framing profile create call and returns h without touching it.
    /// </summary>
    internal static unsafe NativeBridge.IFramingProfileServerBridgeCreatorConstructor* KeepFramingProfileServerBridgeConstructor(NativeBridge.IFramingProfileServerBridgeCreatorConstructor* h)
    {
        Autodesk.Revit.Proxy.DB.Steel.IFramingProfileServerBridgeCreator.create();
        return h;
    }

    /// <summary>
    /// Calls create on the hole definition server bridge creator.
    /// </summary>
    internal static void InitHoleDefinitionServerBridge()
    {
        Autodesk.Revit.Proxy.DB.Structure.IHoleDefinitionServerBridgeCreator.create();
    }

    /// <summary>
    /// Runs the hole definition create call and returns h as passed in.
    /// </summary>
    internal static unsafe NativeBridge.IHoleDefinitionServerBridgeCreatorConstructor* KeepHoleDefinitionServerBridgeConstructor(NativeBridge.IHoleDefinitionServerBridgeCreatorConstructor* h)
    {
        Autodesk.Revit.Proxy.DB.Structure.IHoleDefinitionServerBridgeCreator.create();
        return h;
    }

    /// <summary>
    /// Null in gives null out. Otherwise a new ModifyConnectionParametersServiceDataProxy wraps the
    /// pointer, with false as the second argument.
    /// </summary>
    internal static unsafe void ModifyConnectionParametersServiceDataToProxy(ModifyConnectionParametersServiceData* nativeObj, ref ModifyConnectionParametersServiceDataProxy managedObj)
    {
        if (nativeObj == null)
            managedObj = null;
        else
            managedObj = new ModifyConnectionParametersServiceDataProxy(nativeObj, false);
    }

    /// <summary>
    /// Shares the null rule of the other ProxyToNative methods. The non-null branch stores the
    /// result of getNativeObjectAsModifyConnectionParametersServiceData into the slot.
    /// </summary>
    internal static unsafe void ModifyConnectionParametersProxyToNative(ModifyConnectionParametersServiceDataProxy managedObj, ModifyConnectionParametersServiceData** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if (managedObj == null)
        {
            if (!(convParam == null))
            {
                if (convParam.Option != ManagedProxyToNativeOption.ArgumentNullAllowed)
                    throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Structural\\StructuralDBAPI\\inc\\APIModifyConnectionParametersServiceDataProxyTypeConverter.h", 72, "APIModifyConnectionParametersServiceDataProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
                *(long*)nativeObj = 0L;
            }
        }
        else
            *(long*)nativeObj = managedObj.getNativeObjectAsModifyConnectionParametersServiceData();
    }

    /// <summary>
    /// Calls create on the modify-connection-parameters bridge creator.
    /// </summary>
    internal static void InitModifyConnectionParametersServerBridge()
    {
        Autodesk.Revit.Proxy.DB.Structure.IModifyConnectionParametersServerBridgeCreator.create();
    }

    /// <summary>
    /// Makes the same create call as the Init method above and returns h unchanged.
    /// </summary>
    internal static unsafe NativeBridge.IModifyConnectionParametersServerBridgeCreatorConstructor* KeepModifyConnectionParametersServerBridgeConstructor(NativeBridge.IModifyConnectionParametersServerBridgeCreatorConstructor* h)
    {
        Autodesk.Revit.Proxy.DB.Structure.IModifyConnectionParametersServerBridgeCreator.create();
        return h;
    }

    /// <summary>
    /// Maps a null pointer to a null proxy. Any other pointer becomes a new
    /// ModifyConnectionRangesServiceDataProxy, with false as the second argument.
    /// </summary>
    internal static unsafe void ModifyConnectionRangesServiceDataToProxy(ModifyConnectionRangesServiceData* nativeObj, ref ModifyConnectionRangesServiceDataProxy managedObj)
    {
        if (nativeObj == null)
            managedObj = null;
        else
            managedObj = new ModifyConnectionRangesServiceDataProxy(nativeObj, false);
    }

    /// <summary>
    /// Uses the same three-way null handling as the other ProxyToNative methods before storing the
    /// ranges record's native pointer.
    /// </summary>
    internal static unsafe void ModifyConnectionRangesProxyToNative(ModifyConnectionRangesServiceDataProxy managedObj, ModifyConnectionRangesServiceData** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if (managedObj == null)
        {
            if (!(convParam == null))
            {
                if (convParam.Option != ManagedProxyToNativeOption.ArgumentNullAllowed)
                    throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Structural\\StructuralDBAPI\\inc\\APIModifyConnectionRangesServiceDataProxyTypeConverter.h", 72, "APIModifyConnectionRangesServiceDataProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
                *(long*)nativeObj = 0L;
            }
        }
        else
            *(long*)nativeObj = managedObj.getNativeObjectAsModifyConnectionRangesServiceData();
    }

    /// <summary>
    /// Calls create on the modify-connection-ranges bridge creator.
    /// </summary>
    internal static void InitModifyConnectionRangesServerBridge()
    {
        Autodesk.Revit.Proxy.DB.Structure.IModifyConnectionRangesServerBridgeCreator.create();
    }

    /// <summary>
    /// Makes the ranges create call again and returns the constructor pointer as given.
    /// </summary>
    internal static unsafe NativeBridge.IModifyConnectionRangesServerBridgeCreatorConstructor* KeepModifyConnectionRangesServerBridgeConstructor(NativeBridge.IModifyConnectionRangesServerBridgeCreatorConstructor* h)
    {
        Autodesk.Revit.Proxy.DB.Structure.IModifyConnectionRangesServerBridgeCreator.create();
        return h;
    }

    /// <summary>
    /// Null stays null. A non-null provider record is wrapped in a new proxy with false as the
    /// second argument.
    /// </summary>
    internal static unsafe void StructuralConnectionsProviderDataToProxy(StructuralConnectionsProviderData* nativeObj, ref StructuralConnectionsProviderDataProxy managedObj)
    {
        if (nativeObj == null)
            managedObj = null;
        else
            managedObj = new StructuralConnectionsProviderDataProxy(nativeObj, false);
    }

    /// <summary>
    /// Writes the provider record's pointer, or applies the shared null rule when the proxy is
    /// null.
    /// </summary>
    internal static unsafe void StructuralConnectionsProviderProxyToNative(StructuralConnectionsProviderDataProxy managedObj, StructuralConnectionsProviderData** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if (managedObj == null)
        {
            if (!(convParam == null))
            {
                if (convParam.Option != ManagedProxyToNativeOption.ArgumentNullAllowed)
                    throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Structural\\StructuralDBAPI\\inc\\APIStructuralConnectionsProviderDataProxyTypeConverter.h", 72, "APIStructuralConnectionsProviderDataProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
                *(long*)nativeObj = 0L;
            }
        }
        else
            *(long*)nativeObj = managedObj.getNativeObjectAsStructuralConnectionsProviderData();
    }

    /// <summary>
    /// Same pattern as the other ToProxy methods, applied to connection type info records.
    /// </summary>
    internal static unsafe void StructuralConnectionTypeInfoDataToProxy(StructuralConnectionTypeInfoData* nativeObj, ref StructuralConnectionTypeInfoDataProxy managedObj)
    {
        if (nativeObj == null)
            managedObj = null;
        else
            managedObj = new StructuralConnectionTypeInfoDataProxy(nativeObj, false);
    }

    /// <summary>
    /// Stores the type info record's native pointer, following the same null rule.
    /// </summary>
    internal static unsafe void StructuralConnectionTypeInfoProxyToNative(StructuralConnectionTypeInfoDataProxy managedObj, StructuralConnectionTypeInfoData** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if (managedObj == null)
        {
            if (!(convParam == null))
            {
                if (convParam.Option != ManagedProxyToNativeOption.ArgumentNullAllowed)
                    throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Structural\\StructuralDBAPI\\inc\\APIStructuralConnectionTypeInfoDataProxyTypeConverter.h", 72, "APIStructuralConnectionTypeInfoDataProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
                *(long*)nativeObj = 0L;
            }
        }
        else
            *(long*)nativeObj = managedObj.getNativeObjectAsStructuralConnectionTypeInfoData();
    }

    /// <summary>
    /// Calls create on the structural connections provider bridge creator.
    /// </summary>
    internal static void InitStructuralConnectionsProviderBridge()
    {
        Autodesk.Revit.Proxy.DB.Structure.IStructuralConnectionsProviderBridgeCreator.create();
    }

    /// <summary>
    /// Makes the provider create call and returns h untouched.
    /// </summary>
    internal static unsafe NativeBridge.IStructuralConnectionsProviderBridgeCreatorConstructor* KeepStructuralConnectionsProviderBridgeConstructor(NativeBridge.IStructuralConnectionsProviderBridgeCreatorConstructor* h)
    {
        Autodesk.Revit.Proxy.DB.Structure.IStructuralConnectionsProviderBridgeCreator.create();
        return h;
    }

    /// <summary>
    /// Null maps to null. Otherwise a new StructuralSectionsServiceDataProxy is made with false as
    /// the second argument.
    /// </summary>
    internal static unsafe void StructuralSectionsServiceDataToProxy(StructuralSectionsServiceData* nativeObj, ref StructuralSectionsServiceDataProxy managedObj)
    {
        if (nativeObj == null)
            managedObj = null;
        else
            managedObj = new StructuralSectionsServiceDataProxy(nativeObj, false);
    }

    /// <summary>
    /// Writes the sections record's pointer into the slot, or zeroes it, throws, or leaves it alone
    /// by the shared null rule.
    /// </summary>
    internal static unsafe void StructuralSectionsServiceProxyToNative(StructuralSectionsServiceDataProxy managedObj, StructuralSectionsServiceData** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if (managedObj == null)
        {
            if (!(convParam == null))
            {
                if (convParam.Option != ManagedProxyToNativeOption.ArgumentNullAllowed)
                    throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Structural\\StructuralDBAPI\\inc\\APIStructuralSectionsServiceDataProxyTypeConverter.h", 72, "APIStructuralSectionsServiceDataProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
                *(long*)nativeObj = 0L;
            }
        }
        else
            *(long*)nativeObj = managedObj.getNativeObjectAsStructuralSectionsServiceData();
    }

    /// <summary>
    /// Calls create on the structural sections server bridge creator.
    /// </summary>
    internal static void InitStructuralSectionsServerBridge()
    {
        Autodesk.Revit.Proxy.DB.Structure.IStructuralSectionsServerBridgeCreator.create();
    }

    /// <summary>
    /// Makes the sections create call and returns h as received.
    /// </summary>
    internal static unsafe NativeBridge.IStructuralSectionsServerBridgeCreatorConstructor* KeepStructuralSectionsServerBridgeConstructor(NativeBridge.IStructuralSectionsServerBridgeCreatorConstructor* h)
    {
        Autodesk.Revit.Proxy.DB.Structure.IStructuralSectionsServerBridgeCreator.create();
        return h;
    }

    /// <summary>
    /// Builds a BeamSystemTypeProxy around a JoistSystemAttr pointer and forwards owned unchanged.
    /// The pointer is not checked for null here.
    /// </summary>
    internal static unsafe object BeamSystemTypeProxy_JoistSystemAttr_Creator(JoistSystemAttr* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new BeamSystemTypeProxy(pNativeObj, owned);
    }

    /// <summary>
    /// Converts a curve proxy into a GCurve pointer slot using getNativeObjectAsConstGCurve. The
    /// null handling matches the other ProxyToNative methods.
    /// </summary>
    internal static unsafe void CurveProxyToNative(CurveProxy managedObj, GCurve** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if (managedObj == null)
        {
            if (!(convParam == null))
            {
                if (convParam.Option != ManagedProxyToNativeOption.ArgumentNullAllowed)
                    throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Foundation\\GeomUtilAPI\\inc\\APIGCurveProxyTypeConverter.h", 96, "APIGCurveProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
                *(long*)nativeObj = 0L;
            }
        }
        else
            *(long*)nativeObj = managedObj.getNativeObjectAsConstGCurve();
    }

    /// <summary>
    /// Takes no arguments and has an empty body, so calling it has no effect.
    /// </summary>
    internal static void DoNothing()
    {
    }

    /// <summary>
    /// Returns null for any argument, without reading A_0.
    /// </summary>
    internal static unsafe sbyte* ReturnNullPointer(void* A_0)
    {
        return null;
    }

    /// <summary>
    /// Forwards nSize to kkg, with 1 as the first argument and null as the third. The result is
    /// returned without a null check, so callers must test it themselves.
    /// </summary>
    internal static unsafe void* AllocateUnmanagedMemory(ulong nSize)
    {
        return kkg(1uL, nSize, null);
    }

    /// <summary>
    /// Hands p to kkf. The same kkf call also serves FreeUnmanagedMemoryWithFile and
    /// FreeUnmanagedWithFill.
    /// </summary>
    internal static unsafe void FreeUnmanagedMemory(void* p)
    {
        kkf(p);
    }

    /// <summary>
    /// Like AllocateUnmanagedMemory, but calls kke and also passes the file name and line number
    /// that the caller supplied.
    /// </summary>
    internal static unsafe void* AllocateUnmanagedMemoryWithFile(ulong nSize, sbyte* lpszFileName, int nLine)
    {
        return kke(1uL, nSize, null, lpszFileName, nLine);
    }

    /// <summary>
    /// Frees through kkf exactly as FreeUnmanagedMemory does. lpszFileName and nLine are accepted
    /// but not read.
    /// </summary>
    internal static unsafe void FreeUnmanagedMemoryWithFile(void* p, sbyte* lpszFileName, int nLine)
    {
        kkf(p);
    }

    /// <summary>
    /// Returns p as given and ignores nSize. No memory is allocated or touched.
    /// </summary>
    internal static unsafe void* PassThroughPointer(ulong nSize, void* p)
    {
        return p;
    }

    /// <summary>
    /// Empty body: neither pointer is read or released.
    /// </summary>
    internal static unsafe void ReleaseNothing(void* A_0, void* A_1)
    {
    }

    /// <summary>
    /// Frees p through kkf. The fill argument is not read.
    /// </summary>
    internal static unsafe void FreeUnmanagedWithFill(void* p, WithFill* fill)
    {
        kkf(p);
    }

    /// <summary>
    /// Returns false for every h, without reading the joist system.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasNoJoistSystemContent(JoistSystemBase* h)
    {
        return false;
    }

    /// <summary>
    /// Copies only the first four bytes of rhs into h, as one int, and returns h. This allows
    /// chained assignment. Anything past those four bytes is left as it was.
    /// </summary>
    [SpecialName]
    internal static unsafe ElementIterationOptions* CopyElementIterationOptions(ElementIterationOptions* h, ElementIterationOptions* rhs)
    {
        *(int*)h = *(int*)rhs;
        return h;
    }

    /// <summary>
    /// Reinterprets the handle as a ProxyLink and passes it to kkd. The Second variant below does
    /// the same.
    /// </summary>
    internal static unsafe void ReleaseNativeProxyLinkFirst(NativeProxyLinkFirst* h)
    {
        kkd((ProxyLink*)h);
    }

    /// <summary>
    /// Same kkd call as ReleaseNativeProxyLinkFirst, after the same cast to ProxyLink.
    /// </summary>
    internal static unsafe void ReleaseNativeProxyLinkSecond(NativeProxyLinkSecond* h)
    {
        kkd((ProxyLink*)h);
    }

    /// <summary>
    /// Treats both handles as NativeProxyLinkFirst so that hrl can copy source into h. It then
    /// returns h for chaining.
    /// </summary>
    internal static unsafe NativeProxyLinkSecond* CopyNativeProxyLinkSecond(NativeProxyLinkSecond* h, NativeProxyLinkSecond* source)
    {
        hrl((NativeProxyLinkFirst*)h, (NativeProxyLinkFirst*)source);
        return h;
    }

    /// <summary>
    /// Stores a level's native pointer using getNativeObjectAsLevel, with the shared null rule for
    /// a null proxy.
    /// </summary>
    internal static unsafe void LevelProxyToNative(LevelProxy managedObj, global::Native.Level** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if (managedObj == null)
        {
            if (!(convParam == null))
            {
                if (convParam.Option != ManagedProxyToNativeOption.ArgumentNullAllowed)
                    throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APILevelProxyTypeConverter.h", 76, "APILevelProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
                *(long*)nativeObj = 0L;
            }
        }
        else
            *(long*)nativeObj = managedObj.getNativeObjectAsLevel();
    }

    /// <summary>
    /// Same flow as LevelProxyToNative, but the getter's result goes through an explicit cast to
    /// long before it is written.
    /// </summary>
    internal static unsafe void SketchPlaneProxyToNative(SketchPlaneProxy managedObj, global::Native.SketchPlane** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if (managedObj == null)
        {
            if (!(convParam == null))
            {
                if (convParam.Option != ManagedProxyToNativeOption.ArgumentNullAllowed)
                    throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Essentials\\EssentialsDBAPI\\inc\\APISketchPlaneProxyTypeConverter.h", 76, "APISketchPlaneProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
                *(long*)nativeObj = 0L;
            }
        }
        else
            *(long*)nativeObj = (long)managedObj.getNativeObjectAsSketchPlane();
    }

    /// <summary>
    /// Zeroes the level handle's leading eight bytes and returns h.
    /// </summary>
    internal static unsafe NativeLevelHandle* ResetNativeLevelHandle(NativeLevelHandle* h)
    {
        *(long*)h = 0L;
        return h;
    }

    /// <summary>
    /// Wraps a JoistSystem pointer in a new BeamSystemProxy and passes owned through.
    /// </summary>
    internal static unsafe object BeamSystemProxy_JoistSystem_Creator(JoistSystem* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new BeamSystemProxy(pNativeObj, owned);
    }

    /// <summary>
    /// Calls jhh, then, when the low bit of flags is set, a 64-byte sized delete. For example,
    /// flags = 1 frees the record and flags = 0 keeps it. h is returned in both cases.
    /// </summary>
    internal static unsafe void* DeleteModifyConnectionParametersData(ModifyConnectionParametersServiceData* h, uint flags)
    {
        jhh(h);
        if ((flags & 1u) != 0u)
        {
            delete(h, 64uL);
        }
        return h;
    }

    /// <summary>
    /// Calls jhi, then frees 56 bytes only when the low bit of flags is set. The pointer is
    /// returned whether or not it was freed.
    /// </summary>
    internal static unsafe void* DeleteModifyConnectionRangesData(ModifyConnectionRangesServiceData* h, uint flags)
    {
        jhi(h);
        if ((flags & 1u) != 0u)
        {
            delete(h, 56uL);
        }
        return h;
    }

    /// <summary>
    /// Returns h without reading source, so no bytes are copied from source into h.
    /// </summary>
    [SpecialName]
    internal static unsafe FriendOfDimInfoCollection* CopyFriendOfDimInfoCollection(FriendOfDimInfoCollection* h, FriendOfDimInfoCollection* source)
    {
        return h;
    }

    /// <summary>
    /// Builds a SpanDirectionSymbolProxy from the native symbol and forwards owned.
    /// </summary>
    internal static unsafe object SpanDirectionSymbolProxy_SpanDirectionSymbol_Creator(SpanDirectionSymbol* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new SpanDirectionSymbolProxy(pNativeObj, owned);
    }

    /// <summary>
    /// Fills a Pick slot from getNativeObjectAsConstPick. The null branch matches the other
    /// ProxyToNative methods.
    /// </summary>
    internal static unsafe void ReferenceToConstPickProxy(ReferenceProxy managedObj, global::Native.Pick** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if ((ReferenceProxy)managedObj == null)
        {
            if (!(convParam == null))
            {
                if (convParam.Option != ManagedProxyToNativeOption.ArgumentNullAllowed)
                    throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Foundation\\GeomUtilAPI\\inc\\APIPickProxyTypeConverter.h", 72, "APIPickProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
                *(long*)nativeObj = 0L;
            }
        }
        else
            *(long*)nativeObj = managedObj.getNativeObjectAsConstPick();
    }

    /// <summary>
    /// Same as ReferenceToConstPickProxy, except that the non-null branch uses
    /// getNativeObjectAsPick instead of the const getter.
    /// </summary>
    internal static unsafe void ReferenceToPickProxy(ReferenceProxy managedObj, global::Native.Pick** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if ((ReferenceProxy)managedObj == null)
        {
            if (!(convParam == null))
            {
                if (convParam.Option != ManagedProxyToNativeOption.ArgumentNullAllowed)
                    throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Foundation\\GeomUtilAPI\\inc\\APIPickProxyTypeConverter.h", 91, "APIPickProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
                *(long*)nativeObj = 0L;
            }
        }
        else
            *(long*)nativeObj = managedObj.getNativeObjectAsPick();
    }

    /// <summary>
    /// Writes the connection handler's native pointer, or applies the shared null rule when the
    /// proxy is null.
    /// </summary>
    internal static unsafe void StructuralConnectionHandlerProxyToNative(StructuralConnectionHandlerProxy managedObj, global::Native.StructuralConnectionHandler** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if (managedObj == null)
        {
            if (!(convParam == null))
            {
                if (convParam.Option != ManagedProxyToNativeOption.ArgumentNullAllowed)
                    throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Structural\\StructuralDBAPI\\inc\\APIStructuralConnectionHandlerProxyTypeConverter.h", 76, "APIStructuralConnectionHandlerProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
                *(long*)nativeObj = 0L;
            }
        }
        else
            *(long*)nativeObj = managedObj.getNativeObjectAsStructuralConnectionHandler();
    }

    /// <summary>
    /// Clears the sketch handle's first eight bytes and returns h.
    /// </summary>
    internal static unsafe NativeSketchHandle* ResetNativeSketchHandle(NativeSketchHandle* h)
    {
        *(long*)h = 0L;
        return h;
    }

    /// <summary>
    /// Clears the element handle's first eight bytes and returns h.
    /// </summary>
    internal static unsafe NativeElementHandle* ResetNativeElementHandle(NativeElementHandle* h)
    {
        *(long*)h = 0L;
        return h;
    }

    /// <summary>
    /// Stores an element's native pointer through getNativeObjectAsElement. The null case behaves
    /// as in the other ProxyToNative methods.
    /// </summary>
    internal static unsafe void ElementProxyToNative(ElementProxy managedObj, global::Native.Element** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if (managedObj == null)
        {
            if (!(convParam == null))
            {
                if (convParam.Option != ManagedProxyToNativeOption.ArgumentNullAllowed)
                    throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Revit\\RevitDBAPI\\inc\\APIElementProxyTypeConverter.h", 76, "APIElementProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
                *(long*)nativeObj = 0L;
            }
        }
        else
            *(long*)nativeObj = managedObj.getNativeObjectAsElement();
    }

    /// <summary>
    /// The teardown runs on every call. When bit 1 of flags is set, bit 4 chooses how the storage
    /// goes back. With bit 4 clear, jhk releases it. With bit 4 set, it is a sized delete of 56
    /// bytes. Example: flags = 1 calls jhk, flags = 5 calls delete, and flags = 0 or 4 frees nothing.
    /// </summary>
    internal static unsafe void* DeleteSteelElementCell(SteelElementCell* h, uint flags)
    {
        // kgq runs before the flags are tested, so it runs for every flags value.
        kgq(h);
        if ((flags & 1u) != 0u)
        {
            if ((flags & 4u) == 0u)
                jhk(h);
            else
                delete(h, 56uL);
        }
        return h;
    }

    /// <summary>
    /// Zeroes the steel cell handle as one long and returns h.
    /// </summary>
    internal static unsafe NativeSteelCellHandle* ResetNativeSteelCellHandle(NativeSteelCellHandle* h)
    {
        *(long*)h = 0L;
        return h;
    }

    /// <summary>
    /// Zeroes the steel properties handle's first eight bytes and returns h.
    /// </summary>
    internal static unsafe NativeSteelPropsHandle* ResetNativeSteelPropsHandle(NativeSteelPropsHandle* h)
    {
        *(long*)h = 0L;
        return h;
    }

    /// <summary>
    /// Wraps a SteelElementCell in a SteelElementPropertiesProxy and forwards owned. This is the
    /// same native type that DeleteSteelElementCell releases.
    /// </summary>
    internal static unsafe object SteelElementPropertiesProxy_SteelElementCell_Creator(SteelElementCell* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new SteelElementPropertiesProxy(pNativeObj, owned);
    }

    /// <summary>
    /// Clears the steel element handle's leading long and returns h.
    /// </summary>
    internal static unsafe NativeSteelElementHandle* ResetNativeSteelElementHandle(NativeSteelElementHandle* h)
    {
        *(long*)h = 0L;
        return h;
    }

    /// <summary>
    /// Builds a SteelProxyElementProxy around the native element and passes owned through
    /// unchanged.
    /// </summary>
    internal static unsafe object SteelProxyElementProxy_SteelProxyElement_Creator(SteelProxyElement* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new SteelProxyElementProxy(pNativeObj, owned);
    }

    /// <summary>
    /// Calls jhn, then, when the low bit of flags is set, a 104-byte delete. flags = 1 frees the
    /// record, and flags = 0 or 2 keeps it.
    /// </summary>
    internal static unsafe void* DeleteStructuralConnectionTypeInfoData(StructuralConnectionTypeInfoData* h, uint flags)
    {
        jhn(h);
        if ((flags & 1u) != 0u)
        {
            delete(h, 104uL);
        }
        return h;
    }

    /// <summary>
    /// Zeroes the connection info handle's first eight bytes and returns h.
    /// </summary>
    internal static unsafe NativeConnectionInfoHandle* ResetNativeConnectionInfoHandle(NativeConnectionInfoHandle* h)
    {
        *(long*)h = 0L;
        return h;
    }

    /// <summary>
    /// Unlike the other ToProxy methods, this one has no null check of its own. It passes both
    /// arguments to hjb, so the result depends entirely on hjb.
    /// </summary>
    internal static unsafe void StructuralConnectionMatchTypeToProxy(StructuralConnectionMatchType* nativeObj, ref StructuralConnectionMatchTypeProxy managedObj)
    {
        hjb(nativeObj, ref managedObj);
    }

    /// <summary>
    /// Writes the match type's native pointer, using the shared null rule when the proxy is null.
    /// </summary>
    internal static unsafe void StructuralConnectionMatchTypeProxyToNative(StructuralConnectionMatchTypeProxy managedObj, StructuralConnectionMatchType** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if (managedObj == null)
        {
            if (!(convParam == null))
            {
                if (convParam.Option != ManagedProxyToNativeOption.ArgumentNullAllowed)
                    throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Structural\\StructuralDBAPI\\inc\\APIStructuralConnectionMatchTypeProxyTypeConverter.h", 67, "APIStructuralConnectionMatchTypeProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
                *(long*)nativeObj = 0L;
            }
        }
        else
            *(long*)nativeObj = managedObj.getNativeObjectAsStructuralConnectionMatchType();
    }

    /// <summary>
    /// Calls jho, then frees 24 bytes only when the low bit of flags is set. h is returned either
    /// way.
    /// </summary>
    internal static unsafe void* DeleteStructuralConnectionMatchType(StructuralConnectionMatchType* h, uint flags)
    {
        jho(h);
        if ((flags & 1u) != 0u)
        {
            delete(h, 24uL);
        }
        return h;
    }

    /// <summary>
    /// Clears the match type handle's first eight bytes and returns h.
    /// </summary>
    internal static unsafe NativeMatchTypeHandle* ResetNativeMatchTypeHandle(NativeMatchTypeHandle* h)
    {
        *(long*)h = 0L;
        return h;
    }

    /// <summary>
    /// Calls jhp, then frees 40 bytes when the low bit of flags is set. flags = 1 frees the record,
    /// and flags = 0 leaves it allocated.
    /// </summary>
    internal static unsafe void* DeleteStructuralConnectionsProviderData(StructuralConnectionsProviderData* h, uint flags)
    {
        jhp(h);
        if ((flags & 1u) != 0u)
        {
            delete(h, 40uL);
        }
        return h;
    }

    /// <summary>
    /// Calls kdx, then frees 32 bytes only when the low bit of flags is set. The pointer is
    /// returned unchanged.
    /// </summary>
    internal static unsafe void* DeleteStructuralConnectionsProviderRegistry(StructuralConnectionsProviderRegistry* h, uint flags)
    {
        kdx(h);
        if ((flags & 1u) != 0u)
        {
            delete(h, 32uL);
        }
        return h;
    }

    /// <summary>
    /// Zeroes the provider handle's leading eight bytes and returns h.
    /// </summary>
    internal static unsafe NativeProviderHandle* ResetNativeProviderHandle(NativeProviderHandle* h)
    {
        *(long*)h = 0L;
        return h;
    }

    /// <summary>
    /// Takes a DocumentProxy but writes the pointer from getNativeObjectAsControlledConstDocAccess,
    /// cast to long. A null proxy follows the shared null rule.
    /// </summary>
    internal static unsafe void ControlledConstDocAccessProxyToNative(DocumentProxy managedObj, ControlledConstDocAccess** nativeObj, ManagedProxyToNativeParameter convParam)
    {
        if (managedObj == null)
        {
            if (!(convParam == null))
            {
                if (convParam.Option != ManagedProxyToNativeOption.ArgumentNullAllowed)
                    throw new ArgumentNullExceptionProxy(new FunctionIdProxy("F:\\Ship_5_1\\2026_px64\\Source\\Revit\\RevitDBAPI\\inc\\APIControlledConstDocAccessProxyTypeConverter.h", 37, "APIControlledConstDocAccessProxyTypeConverter::ManagedToNative"), convParam.ArgName, convParam.ToString());
                *(long*)nativeObj = 0L;
            }
        }
        else
            *(long*)nativeObj = (long)managedObj.getNativeObjectAsControlledConstDocAccess();
    }

    /// <summary>
    /// Builds a StructuralConnectionApprovalTypeProxy from the native approval type and forwards
    /// owned.
    /// </summary>
    internal static unsafe object StructuralConnectionApprovalTypeProxy_StructuralConnectionApprovalType_Creator(StructuralConnectionApprovalType* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new StructuralConnectionApprovalTypeProxy(pNativeObj, owned);
    }

    /// <summary>
    /// Clears the approval handle's first eight bytes and returns h.
    /// </summary>
    internal static unsafe NativeApprovalHandle* ResetNativeApprovalHandle(NativeApprovalHandle* h)
    {
        *(long*)h = 0L;
        return h;
    }

    /// <summary>
    /// Wraps a native connection handler in a new StructuralConnectionHandlerProxy with the given
    /// owned flag. This is the reverse direction of StructuralConnectionHandlerProxyToNative.
    /// </summary>
    internal static unsafe object StructuralConnectionHandlerProxy_StructuralConnectionHandler_Creator(global::Native.StructuralConnectionHandler* pNativeObj, [MarshalAs(UnmanagedType.U1)] bool owned)
    {
        return new StructuralConnectionHandlerProxy(pNativeObj, owned);
    }
}
