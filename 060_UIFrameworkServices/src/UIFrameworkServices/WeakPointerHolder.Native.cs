using System.Runtime.InteropServices;

namespace UIFrameworkServices;

internal partial class WeakPointerHolder
{
    /// <summary>
    /// Holds a weak pointer to the provider; it goes invalid when the provider is deleted.
    /// </summary>
    internal unsafe WeakPointerHolder(ParametersProvider* provider)
    {
        m_weakPtr = provider == null ? null : Module1.makeWeakPointer(provider);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe bool isValid()
    {
        return m_weakPtr != null && Module1.weakPointerTarget(m_weakPtr) != null;
    }

    internal unsafe ParametersProvider* getValidPtr()
    {
        return m_weakPtr == null ? null : Module1.weakPointerTarget(m_weakPtr);
    }
}
