// Stand-in for the other halves of the host's weak references that 052 holds the first halves of
// (external data manager utilities, light distribution, schedule field): the link to the native
// object, whether it is still there, and the object itself (null once it is freed).
namespace Autodesk.Revit
{
    internal partial class ExternalDataManagerUtilsWeakRef
    {
        internal unsafe bool isValid() => m_weakPtr != null && global::Module1.sgi((global::ProxyLink*)m_weakPtr) != null;
    }

    internal partial class ScheduleFieldWeakRef
    {
        internal unsafe ScheduleFieldWeakRef(global::Native.ScheduleField* pObject)
        {
            m_weakPtr = (global::ScheduleFieldWeakPointer*)global::Module1.@new((ulong)sizeof(global::ProxyLink));
            global::Module1.med((global::ProxyLink*)m_weakPtr, (global::ReferenceableClass*)pObject);
        }

        internal unsafe bool isValid() => m_weakPtr != null && global::Module1.sgi((global::ProxyLink*)m_weakPtr) != null;
    }

    internal partial class LightDistributionWeakRef
    {
        internal unsafe LightDistributionWeakRef(global::LightDistribution* pObject)
        {
            m_weakPtr = (global::LightDistributionWeakPointer*)global::Module1.@new((ulong)sizeof(global::ProxyLink));
            global::Module1.med((global::ProxyLink*)m_weakPtr, (global::ReferenceableClass*)pObject);
        }

        internal unsafe bool isValid() => m_weakPtr != null && global::Module1.sgi((global::ProxyLink*)m_weakPtr) != null;

        internal unsafe global::LightDistribution* getValidPtr()
        {
            global::Module1.validateManagedInstance((void*)m_weakPtr);
            global::LightDistribution* p = (global::LightDistribution*)global::Module1.sgi((global::ProxyLink*)m_weakPtr);
            global::Module1.validateNativeInstance((void*)p);
            System.GC.KeepAlive(this);
            return p;
        }
    }
}
