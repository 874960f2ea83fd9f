// Stand-in for the native registry of parameters providers (the objects behind the UI framework's
// WPF parameter bindings): providers registered under a key, the values of their parameters, and
// which parameters are enabled. No native module of the stand-in registers one.
using System;
using System.Collections.Generic;

internal static unsafe class NativeParametersProviders
{
    internal static readonly Dictionary<string, IntPtr> Providers = new Dictionary<string, IntPtr>();
    internal static readonly Dictionary<(IntPtr, long), object> Values = new Dictionary<(IntPtr, long), object>();
    internal static readonly HashSet<(IntPtr, long)> Enabled = new HashSet<(IntPtr, long)>();
}
