// Stand-in for the native parameter values (a string, integer or element id value). Their names
// are also host API types, so they live in Native.Layouts.
using System.Runtime.CompilerServices;

namespace Native.Layouts
{
    [NativeCppClass] internal struct ParameterValue { internal int Kind; }
    [NativeCppClass] internal unsafe struct StringParameterValue { internal ParameterValue Base; internal char* Value; }
    [NativeCppClass] internal struct IntegerParameterValue { internal ParameterValue Base; internal int Value; }
    [NativeCppClass] internal struct ElementIdParameterValue { internal ParameterValue Base; internal ElementId Value; }
}
