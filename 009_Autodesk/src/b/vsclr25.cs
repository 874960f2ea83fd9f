/*
 * Declares opaque value types that represent native structures only by their byte size. Each type
 * has one private field, while StructLayout's Size sets the full number of bytes reserved, so
 * these sizes must match the native definitions exactly. NativeCppClass marks them as native C++
 * classes, and UnsafeValueType marks the ones that hold a buffer that can overrun.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 33)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock33
{
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock36
{
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 37)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock37
{
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 47)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock47
{
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 49)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock49
{
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 79)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock79
{
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 88)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock88
{
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct NativeBlock20
{
    private int data;
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct NativeBlock28
{
    private int data;
}
[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct NativeBlock12
{
    private int data;
}
/// <summary>
/// ASSettings and ASSettingsMgd reserve the same 1160 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1160)]
[NativeCppClass]
[UnsafeValueType]
internal struct ASSettings
{
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 1160)]
[NativeCppClass]
[UnsafeValueType]
internal struct ASSettingsMgd
{
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct AstAssertImpl
{
    private long data;

    /// <summary>
    /// These values mirror AssertProxy.eOperationMode, which SetOperationMode casts to this enum by
    /// number, so both enums must change together.
    /// </summary>
    internal enum eOperationMode
    {
        kAssertDisabled = 0,
        kAssertToVSOutput = 1,
        kAssertToExtHandler = 2
    }
}
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct AstFileFunctionalitiesBase
{
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct IAssertHandler
{
    private long data;
}
/// <summary>
/// 8 bytes, which is one pointer on a 64-bit target.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct IUnknown
{
    private long data;
}
/// <summary>
/// 16 bytes, which is two pointers on a 64-bit target.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct _EXCEPTION_POINTERS
{
    private long data;
}
/// <summary>
/// A GUID is 16 bytes; the int field covers only the first 4.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
internal struct _GUID
{
    private int data;
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
internal struct __s_GUID
{
    private int data;
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct __std_exception_data
{
    private long data;
}
/// <summary>
/// The RTTI descriptors are declared with int fields; 36 bytes equals nine 4-byte values.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
[UnsafeValueType]
internal struct _s__RTTIBaseClassDescriptor
{
    private int data;
}
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct _s__RTTIClassHierarchyDescriptor
{
    private int data;
}
[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
internal struct _s__RTTICompleteObjectLocator2
{
    private int data;
}
/// <summary>
/// The three 8-byte blocks share one layout but are distinct types, so one cannot be passed in
/// place of another.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct NativeBlock8A
{
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct NativeBlock8B
{
    private long data;
}
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct NativeBlock8C
{
    private long data;
}

namespace b
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct LanguageSupport
    {
        private long data;
    }
}

namespace std
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// bad_alloc and bad_array_new_length have the same 24 bytes as std::exception because they
    /// derive from it without adding data.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct bad_alloc
    {
        private long data;
    }
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct bad_array_new_length
    {
        private long data;
    }
    /// <summary>
    /// 24 bytes: a vtable pointer plus the 16-byte __std_exception_data.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct exception
    {
        private long data;
    }
}
