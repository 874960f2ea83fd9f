/*
 * Holds the exception types for module load failures and a shutdown-handler registry.
 * ModuleLoadException reports a load failure, and its subclass also carries a second, nested
 * exception that survives serialization and appears in ToString. ModuleUninitializer is a
 * lock-guarded stack of cleanup handlers, created once in its static constructor, that subscribes
 * to AppDomain.DomainUnload and ProcessExit and runs every pushed handler when either fires. The
 * remaining structs give native objects fixed byte sizes so they can be used through pointers.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Threading;

namespace ModuleLoading
{
    [Serializable]
    internal class ModuleLoadException : Exception
    {
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        /// <summary>
        /// Serialization constructor, needed so the [Serializable] exception can be rebuilt from
        /// SerializationInfo.
        /// </summary>
        protected ModuleLoadException(System.Runtime.Serialization.SerializationInfo info,
                System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public ModuleLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public ModuleLoadException(string message)
            : base(message)
        {
        }
    }

    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        protected ModuleLoadExceptionHandlerException(System.Runtime.Serialization.SerializationInfo info,
                System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // Restores the value stored under the same key by GetObjectData; the key and type must
            // stay in step with that method.
            nestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
            GC.KeepAlive(this);
        }

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
        {
            this.nestedException = nestedException;
        }

        public Exception NestedException
        {
            get
            {
                return nestedException;
            }
            set
            {
                nestedException = value;
            }
        }

        /// <summary>
        /// Builds the text from formatString: {0} is the runtime type, {1} the message, {2} the
        /// inner exception's ToString and {3} the nested one's, each null replaced by an empty
        /// string. For example, message "load failed" with no inner or nested exception gives a
        /// line reading "ModuleLoading.ModuleLoadExceptionHandlerException: load failed", followed
        /// by an empty primary section and an empty nested section.
        /// </summary>
        public override string ToString()
        {
            string nestedExceptionText;
            string innerExceptionText;
            if (base.InnerException != null)
            {
                innerExceptionText = base.InnerException.ToString();
            }
            else
            {
                innerExceptionText = string.Empty;
            }
            if (nestedException != null)
            {
                nestedExceptionText = nestedException.ToString();
            }
            else
            {
                nestedExceptionText = string.Empty;
            }
            object[] formatArgs = new object[4];
            formatArgs[0] = GetType();
            string messageArg;
            if (base.Message != null)
            {
               messageArg = base.Message;
            }
            else
            {
               messageArg = string.Empty;
            }
            formatArgs[1] = messageArg;
            string innerExceptionArg;
            if (innerExceptionText != null)
            {
               innerExceptionArg = innerExceptionText;
            }
            else
            {
               innerExceptionArg = string.Empty;
            }
            formatArgs[2] = innerExceptionArg;
            string nestedExceptionArg;
            if (nestedExceptionText != null)
            {
               nestedExceptionArg = nestedExceptionText;
            }
            else
            {
               nestedExceptionArg = string.Empty;
            }
            formatArgs[3] = nestedExceptionArg;
            string result = string.Format(formatString, formatArgs);
            GC.KeepAlive(this);
            return result;
        }

        [System.Security.SecurityCritical]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
                System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Stores the nested exception under the key the serialization constructor reads, so a
            // round trip keeps it.
            info.AddValue("NestedException", nestedException, typeof(Exception));
            GC.KeepAlive(this);
        }

        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        private Exception nestedException;
    }

    /// <summary>
    /// Stack of EventHandler delegates run at domain unload or process exit; the single instance
    /// lives in _ModuleUninitializer.
    /// </summary>
    internal class ModuleUninitializer : System.Collections.Stack
    {
        [System.Security.SecuritySafeCritical]
        internal void AddHandler(System.EventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(@lock, ref lockTaken);
                // Prepares the delegate for a constrained execution region before it is stored.
                RuntimeHelpers.PrepareDelegate(handler);
                // Handlers are pushed, so they later run newest first.
                Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        internal static ModuleUninitializer _ModuleUninitializer;

        [System.Security.SecurityCritical]
        static ModuleUninitializer()
        {
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [System.Security.SecuritySafeCritical]

        ModuleUninitializer()
        {
            // One delegate is attached to both events, so every pushed handler runs each time
            // either event is raised.
            System.EventHandler handler = new System.EventHandler(SingletonDomainUnload);
            System.AppDomain.CurrentDomain.DomainUnload += handler;
            System.AppDomain.CurrentDomain.ProcessExit += handler;
        }

        /// <summary>
        /// Enumerating a System.Collections.Stack yields items from the top, so the last added
        /// handler runs first. An exception from a handler stops the loop and skips the rest, while
        /// finally still releases the lock. A handler that calls AddHandler on this thread
        /// re-enters the lock but changes the stack mid-enumeration, which makes the enumerator
        /// throw.
        /// </summary>
        [System.Security.SecurityCritical, PrePrepareMethod]
        void SingletonDomainUnload(object source, System.EventArgs arguments)
        {
            bool lockTaken = false;
            try
            {
                Monitor.Enter(@lock, ref lockTaken);
                foreach (System.EventHandler handler in this)
                {
                    handler(source, arguments);
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        /// <summary>
        /// Shared by AddHandler and SingletonDomainUnload so pushes and the handler run never
        /// overlap across threads.
        /// </summary>
        static object @lock;
    }

}

/// <summary>
/// Sequential layout padded to 32 bytes; the struct never reads its one declared field and frees
/// itself through ModuleFunctions.ReleaseBlock32.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct NativeBlock32
{
    private long data;

    public unsafe static void ReleaseNative(NativeBlock32* pThis)
    {
        ModuleFunctions.ReleaseBlock32(pThis);
    }
}

/// <summary>
/// Public 64-byte string block used by pointer; ReleaseNative hands it to
/// ModuleFunctions.ReleaseString.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 64)]
[NativeCppClass]
[UnsafeValueType]
public struct AstString
{
    private long data;

    public unsafe static void ReleaseNative(AstString* pThis)
    {
        ModuleFunctions.ReleaseString(pThis);
    }
}

/// <summary>
/// This and the following NativeRecord structs up to NativeRecord50 differ only in the byte size
/// fixed by StructLayout; each declares one long field and no members, so they act as sized memory
/// behind pointers.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 30)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeRecord30
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 36)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeRecord36
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 38)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeRecord38
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeRecord40
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 42)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeRecord42
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 44)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeRecord44
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 46)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeRecord46
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 47)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeRecord47
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeRecord48
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 49)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeRecord49
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 50)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeRecord50
{
    private long data;
}

/// <summary>
/// These three declare an int instead of a long, so their alignment follows a 4-byte field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct NativeRecord20
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct NativeRecord28
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct NativeRecord12
{
    private int data;
}

/// <summary>
/// NativeBlock32Two through NativeBlock32Ten share NativeBlock32's 32-byte layout but have no
/// ReleaseNative member.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct NativeBlock32Two
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct NativeBlock32Three
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct NativeBlock32Four
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct NativeBlock32Five
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct NativeBlock32Six
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct NativeBlock32Seven
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct NativeBlock32Eight
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct NativeBlock32Nine
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
internal struct NativeBlock32Ten
{
    private long data;
}

/// <summary>
/// Native object referenced by AutoConnection.m_pNative; its 168 bytes are opaque to managed code.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 168)]
[NativeCppClass]
public struct AstAutoConnection
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 944)]
[UnsafeValueType]
[NativeCppClass]
internal struct AstBeamConnGeomDesc
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 544)]
[NativeCppClass]
[UnsafeValueType]
internal struct AstConcreteBeamConnGeomDesc
{
    private long data;
}

/// <summary>
/// Base layout behind AutoConnectionDescriptor.m_pNative; derived descriptors cast pointers of this
/// type to the larger beam, concrete-beam, linear-element and surface-element structs below.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 320)]
[UnsafeValueType]
[NativeCppClass]
public struct AstConnGeomDesc
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 128)]
[NativeCppClass]
public partial struct AstConnectionZone
{
    /// <summary>
    /// Backs ConnectionZone.m_pNative; declared partial, and ConnectionZone's Key setter uses its
    /// nested eZoneId type.
    /// </summary>
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct AstDbHandle
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
internal struct AstDbObjectId
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 656)]
[NativeCppClass]
internal struct AstFilerObject
{
    private long data;
}

/// <summary>
/// Layout behind the pointer that ConnectionZone.GeomExtents passes to native code.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 56)]
[NativeCppClass]
internal struct AstGeomExtents
{
    private long data;
}

/// <summary>
/// Target of the cast in the descriptors' SetLine methods.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 96)]
[NativeCppClass]
internal struct AstGeomLineSeg3d
{
    private long data;
}

/// <summary>
/// Unlike most of these, this struct and AstGeomPoint3d declare a double field; their sizes are
/// still fixed by StructLayout.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 128)]
[NativeCppClass]
[UnsafeValueType]
internal struct AstGeomMatrix3d
{
    private double data;
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct AstGeomPoint3d
{
    private double data;
}

/// <summary>
/// Target of the cast in SurfaceElemAutoConnectionDescriptor.SetPolyline.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 144)]
[NativeCppClass]
internal struct AstGeomPolyline3d
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 1992)]
[UnsafeValueType]
[NativeCppClass]
internal struct AstGroupedAutoConObj
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 544)]
[UnsafeValueType]
[NativeCppClass]
internal struct AstLinearElemConnGeomDesc
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 240)]
[NativeCppClass]
internal struct AstProfTypeDSTVValues
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 592)]
[NativeCppClass]
[UnsafeValueType]
internal struct AstSurfaceElemConnGeomDesc
{
    private long data;
}

/// <summary>
/// Backs ZonesGroup.m_pNative and is what ConnectionZone.AddGroup and RemoveGroup pass to native
/// code.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
public struct AstZonesGroup
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 64)]
[NativeCppClass]
internal struct EHExceptionRecord
{
    private long data;
}

/// <summary>
/// ICLRRuntimeHost and ICorRuntimeHost are each sized as a single 8-byte field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ICLRRuntimeHost
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ICorRuntimeHost
{
    private long data;
}
