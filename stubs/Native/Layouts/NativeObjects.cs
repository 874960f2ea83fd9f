// Stand-in for the native core's object classes that the UI framework module (026) tests and
// casts: AObject with its run-time class (ARuntimeClass, linked to its base class, as MFC-style
// IsKindOf works), and the element, view, design-option, parameter-definition, schedule and
// recent-file classes it names. They live in Native.Layouts because several names (Element,
// ElementType, PanelScheduleView, DesignOptionSet) are also host API types.
using System.Runtime.CompilerServices;

namespace Native.Layouts
{
    [NativeCppClass]
    internal unsafe struct ARuntimeClass
    {
        internal ARuntimeClass* Base;
    }

    [NativeCppClass]
    internal unsafe struct AObject
    {
        internal ARuntimeClass* RuntimeClass;
    }

    [NativeCppClass] internal struct Element { internal AObject Object; }
    [NativeCppClass] internal struct ElementType { internal AObject Object; }
    [NativeCppClass] internal struct MEPAnalyticalDistributionNode { internal AObject Object; }
    [NativeCppClass] internal struct RbsSystem { internal AObject Object; }
    [NativeCppClass] internal struct RbsElectricalSystem { internal AObject Object; }
    [NativeCppClass] internal struct DBViewSchedule { internal AObject Object; }
    [NativeCppClass] internal struct DBViewType { internal AObject Object; }
    [NativeCppClass] internal struct PanelScheduleView { internal AObject Object; }
    [NativeCppClass] internal struct DesignOptionSet { internal AObject Object; }
    [NativeCppClass] internal struct DesignOptionMgr { internal AObject Object; }
    [NativeCppClass] internal struct ParamDefCombo { internal AObject Object; }
    [NativeCppClass] internal struct ParamDefYesNo { internal AObject Object; }

    [NativeCppClass] internal struct ParamDefComboNestedParams { private long m_data; }
    [NativeCppClass] internal struct ParamStorage { private long m_data; }
    [NativeCppClass] internal struct ScheduleFieldGroup { private long m_data; }
    [NativeCppClass] internal struct FilterOperatorAndTextString { private long m_data; }
    [NativeCppClass] internal struct ResourceSelector { private long m_data; }
    [NativeCppClass] internal struct RecentFilePresenter { private long m_data; }
}
