// Stand-in for the native core's handle and slot blocks that 052's native functions pass proxies
// and native objects through (each begins with one pointer-sized field).
internal struct FlushLatch
{
    private long m_data;
}

internal struct HandleSlotA
{
    private long m_data;
}

internal struct HandleSlotB
{
    private long m_data;
}

internal struct HandleSlotC
{
    private long m_data;
}

internal struct HandleSlotE
{
    private long m_data;
}

internal struct HandleSlotF
{
    private long m_data;
}

internal struct LoggerFlag
{
    private long m_data;
}

internal struct NativeApprovalHandle
{
    private long m_data;
}

internal struct NativeBlock039
{
    private long m_data;
}

internal struct NativeBlock123
{
    private long m_data;
}

internal struct NativeBlock125
{
    private long m_data;
}

internal struct NativeBlock128
{
    private long m_data;
}

internal struct NativeBlock129
{
    private long m_data;
}

internal struct NativeBoundaryValidation
{
    private long m_data;
}

internal struct NativeBufferWrapper
{
    private long m_data;
}

internal struct NativeConnectionInfoHandle
{
    private long m_data;
}

internal struct NativeCurveLoopsOptions
{
    private long m_data;
}

internal struct NativeCustomFieldHandle
{
    private long m_data;
}

internal struct NativeDimensionHandle
{
    private long m_data;
}

internal struct NativeElementHandle
{
    private long m_data;
}

internal struct NativeExternalDataHandle
{
    private long m_data;
}

internal struct NativeExternalManagerHandle
{
    private long m_data;
}

internal struct NativeExternalResourceHandle
{
    private long m_data;
}

internal struct NativeGridHandle
{
    private long m_data;
}

internal struct NativeHandleBlock
{
    private long m_data;
}

internal struct NativeImageHandle
{
    private long m_data;
}

internal struct NativeInitialColor
{
    private long m_data;
}

internal struct NativeLevelHandle
{
    private long m_data;
}

internal struct NativeLightShape
{
    private long m_data;
}

internal struct NativeManageLinkHandle
{
    private long m_data;
}

internal struct NativeMatchTypeHandle
{
    private long m_data;
}

internal struct NativeObjectHandle
{
    private long m_data;
}

internal struct NativeOrdinateHandle
{
    private long m_data;
}

internal struct NativePointerBlock
{
    private long m_data;
}

internal struct NativeProviderHandle
{
    private long m_data;
}

internal struct NativeProxyLinkFirst
{
    private long m_data;
}

internal struct NativeProxyLinkSecond
{
    private long m_data;
}

internal struct NativeResultHandle
{
    private long m_data;
}

internal struct NativeSketchHandle
{
    private long m_data;
}

internal struct NativeSlot016
{
    private long m_data;
}

internal struct NativeSlot029
{
    private long m_data;
}

internal struct NativeSlot063
{
    private long m_data;
}

internal struct NativeSlot098
{
    private long m_data;
}

internal struct NativeSlot099
{
    private long m_data;
}

internal struct NativeSlot100
{
    private long m_data;
}

internal struct NativeSlot103
{
    private long m_data;
}

internal struct NativeSteelCellHandle
{
    private long m_data;
}

internal struct NativeSteelElementHandle
{
    private long m_data;
}

internal struct NativeSteelPropsHandle
{
    private long m_data;
}

internal struct NativeToleranceHandle
{
    private long m_data;
}

internal struct NativeValueBlock
{
    private long m_data;
}

internal struct NativeValueHandle
{
    private long m_data;
}

internal struct NativeValueHandle2
{
    private long m_data;
}

internal struct NativeWeakPointer
{
    private long m_data;
}

internal struct ProxyStub
{
    private long m_data;
}

internal struct ResultStub
{
    private long m_data;
}

internal struct ShaderSlot
{
    private long m_data;
}

internal struct akj
{
    private long m_data;
}

internal struct cgo
{
    private long m_data;
}

internal struct cgr
{
    private long m_data;
}

internal struct cha
{
    private long m_data;
}

internal struct chc
{
    private long m_data;
}

internal struct chd
{
    private long m_data;
}

internal struct chf
{
    private long m_data;
}

internal struct chh
{
    private long m_data;
}

internal struct chi
{
    private long m_data;
}

internal struct chj
{
    private long m_data;
}
