// Stand-in for the native core's memory and validity functions that the native modules (Module1)
// call: operator new and delete, and the checks that a pointer a proxy holds is a live native object.
using Autodesk.Revit.Proxy.Exceptions;

internal unsafe partial class Module1
{
    internal static void* @new(ulong size) => Native.NativeHeap.Allocate(size);

    internal static void delete(void* pointer, ulong size) => Native.NativeHeap.Free(pointer);

    internal static void delete(void* pointer, long size) => Native.NativeHeap.Free(pointer);

    /// <summary>Throws when a non-null pointer held on the managed side is no longer a live native block.</summary>
    internal static void validateManagedInstance(void* pointer) => validate(pointer, "validateManagedInstance");

    /// <summary>Throws when a non-null native object pointer is no longer a live native block.</summary>
    internal static void validateNativeInstance(void* pointer) => validate(pointer, "validateNativeInstance");

    private static void validate(void* pointer, string function)
    {
        if (pointer != null && !Native.NativeHeap.IsLive(pointer))
            throw new InvalidObjectExceptionProxy(new FunctionIdProxy("Module1", 0, function), "The referenced object is not valid, possibly because it has been deleted from the database, or its creation was undone.");
    }
}
