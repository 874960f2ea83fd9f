namespace Autodesk.Revit
{
    /// <summary>
    /// Helpers of the proxy layer that the UI classes call: the native modification scope of a
    /// selection, and the checks and weak links of native objects.
    /// </summary>
    internal static unsafe class ProxyUtil
    {
        internal static ModScope* getNativeModScope(ModScope* scope) => scope;

        internal static void validateManagedInstance(void* pointer) => Module1.validateManagedInstance(pointer);

        internal static void validateNativeInstance(void* pointer) => Module1.validateNativeInstance(pointer);

        internal static void* getLinkedObject(ProxyLink* link) => global::Native.NativeHeap.Target(link);

        internal static void destroyWeakPointer(NativeWeakRef* weakPointer, uint flags)
        {
            global::Native.NativeHeap.Link(&weakPointer->Link, null);
            global::Native.NativeHeap.Free(weakPointer);
        }
    }
}
