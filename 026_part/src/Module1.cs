/*
 * Bridges native objects and managed code through small static helpers. Most helpers treat the
 * first eight bytes of a holder struct as a single pointer-sized slot: release helpers read the
 * object there, tear it down and free it, then write zero so a later release finds nothing to do.
 * Checked downcasts return an AObject pointer only when clh accepts it for a runtime class.
 * Move-assign helpers empty a source slot before handing its value on. GCHandle slots give native
 * holders access to WPF, ribbon and timer objects, in the order create, set, get and finally free.
 * The web-service balloon handlers share the static azp flag and azq instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Threading;
using Autodesk.Internal.InfoCenter;
using Autodesk.Windows;
using UIFrameworkServices;
using Native.Layouts;

internal partial class Module1
{
  /// <summary>
  /// The queued event argument is ignored; every call fires the display on the shared ClicUi
  /// instance.
  /// </summary>
  internal static unsafe void RaiseDisplayClicUi(QueuedClicUiEvent* queuedEvent) => ClicUi.Instance().FireDisplayClicUi();

  /// <summary>
  /// Returns src as a byte when it fits and 0 otherwise, reporting the overflow through
  /// limit_cast_warning with the target name, file and line it was given. For example, 200 comes
  /// back as 200, while 300 triggers the warning with the flag true and returns 0.
  /// </summary>
  internal static unsafe byte CastUintToByteChecked(uint src, sbyte* szTarget, sbyte* file, int line)
  {
    // The value is widened to double so that the same comparisons and the warning call work on a
    // floating value.
    double value = (double) src;
    if (value > (double) byte.MaxValue)
    {
      Module1.limit_cast_warning(value, true, szTarget, file, line);
      return 0;
    }
    if (value >= 0.0)
      return (byte) src;
    Module1.limit_cast_warning(value, false, szTarget, file, line);
    return 0;
  }

  /// <summary>
  /// Hands the whole holder to bkv.
  /// </summary>
  internal static unsafe void ReleaseBsBuffer(NativeStandard.bs* self) => Module1.bkv(self);

  /// <summary>
  /// Frees the 16-byte block only when _Dealloc is true; with false the call leaves the memory
  /// alone.
  /// </summary>
  internal static unsafe void DeallocateBuBlock(NativeStandard.bu* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
  {
    if (!_Dealloc)
      return;
    Module1.@delete((void*) self, 16UL);
  }

  /// <summary>
  /// This placement-delete overload does nothing, so memory passed to it stays allocated and
  /// untouched.
  /// </summary>
  internal static unsafe void @delete(void* memory, void* place, f.__clr_placement_new_t tag) {}

  /// <summary>
  /// Copies count elements of eight bytes each, so count 3 moves 24 bytes. Because memmove is used,
  /// source and target may overlap. The bool argument is ignored.
  /// </summary>
  internal static unsafe void CopyBlockEightBytes(
    void* toObj,
    void* fromObj,
    ulong count,
    [MarshalAs(UnmanagedType.U1)] bool unused)
  {
    // The multiplication is unchecked, so a count of 2^61 or more wraps around instead of
    // throwing.
    Module1.memmove(toObj, fromObj, unchecked (count * 8UL));
  }

  /// <summary>
  /// Destructor-style helper. It destroys the object held in the slot, clears the slot, and also
  /// frees the holder itself when bit 0 of flags is set. It returns self either way, so callers get
  /// the same address back whether or not it was freed.
  /// </summary>
  internal static unsafe void* DestroyDfValue(df* self, uint flags)
  {
    // The slot may be null; in that case only the zeroing and the optional self-delete happen.
    FilterOperatorAndTextString* value = *(FilterOperatorAndTextString**) self;
    if (value != null)
    {
      // ckc runs on the object before its 32 bytes are freed, so teardown always comes before the
      // memory is returned.
      Module1.ckc(value);
      Module1.@delete((void*) value, 32UL);
    }
    *(long*) self = 0L;
    // Only bit 0 is tested, so flags 1 and 3 both free the 8-byte holder, while flags 0 and 2
    // leave it.
    if ((flags & 1U) != 0U)
      Module1.@delete((void*) self, 8UL);
    return (void*) self;
  }

  /// <summary>
  /// Same eight-byte-element copy as CopyBlockEightBytes, with the bool argument ignored here too.
  /// </summary>
  internal static unsafe void CopyBlockEightBytesMa(
    void* toObj,
    void* fromObj,
    ulong count,
    [MarshalAs(UnmanagedType.U1)] bool unused)
  {
    Module1.memmove(toObj, fromObj, unchecked (count * 8UL));
  }

  /// <summary>
  /// Compares with a relative tolerance of about 1e-9 times the sum of the magnitudes, so large
  /// values get a proportionally wider window.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool almostEqual(double d1, double d2)
  {
    double abs1 = d1 < 0.0 ? -d1 : d1;
    double abs2 = d2 < 0.0 ? -d2 : d2;
    // For d1 = 1.0 and d2 = 1.0000000005 the sum is about 2, so differences up to about 2e-9 count
    // as equal and this pair passes.
    double magnitudeSum = abs2 + abs1;
    // When both values are tiny the relative test would be meaningless, so any pair whose
    // magnitudes sum below about 1e-9 counts as equal. For example, 3e-10 and -4e-10 are equal
    // here even though their signs differ.
    if (magnitudeSum < 9.9999997473787516E-10)
      return true;
    double difference = d1 - d2;
    // The boolean result is routed through a double and back, but the outcome is simply whether
    // the absolute difference is at most the tolerance.
    double equal = ((difference < 0.0 ? -difference : difference) <= magnitudeSum * 9.9999997473787516E-10 ? 1 : 0) != 0 ? 1.0 : 0.0;
    return (equal != 0.0 ? 1 : 0) != 0;
  }

  /// <summary>
  /// Same eight-byte-element memmove copy; the bool argument is ignored.
  /// </summary>
  internal static unsafe void CopyBlockEightBytesMx(
    void* toObj,
    void* fromObj,
    ulong count,
    [MarshalAs(UnmanagedType.U1)] bool unused)
  {
    Module1.memmove(toObj, fromObj, unchecked (count * 8UL));
  }

  internal static unsafe void NoOpElDestructor(crs.el* self) {}

  /// <summary>
  /// Reads the stored value and, when it is non-zero, passes it to bns and then to cmc. Afterwards
  /// the slot is zeroed so that a repeated call does nothing.
  /// </summary>
  internal static unsafe void ReleaseEfBuffer(crs.ef* self)
  {
    IntPtr buffer = new IntPtr(*(long*) self);
    if (buffer != IntPtr.Zero)
    {
      Module1.bns((long) buffer);
      Module1.cmc(*(long*) self);
      *(long*) self = 0L;
    }
  }

  /// <summary>
  /// Checked downcast: a null input returns null without calling clf. Otherwise the pointer comes
  /// back unchanged only when clh accepts it for the runtime class from clf, and null comes back
  /// when it does not.
  /// </summary>
  internal static unsafe MEPAnalyticalDistributionNode* AsAnalyticalDistributionNode(AObject* pObject)
  {
    if (pObject == null)
      return (MEPAnalyticalDistributionNode*) null;
    ARuntimeClass* runtimeClass = Module1.clf();
    return !Module1.clh(pObject, runtimeClass) ? (MEPAnalyticalDistributionNode*) null : (MEPAnalyticalDistributionNode*) pObject;
  }

  /// <summary>
  /// Same checked-downcast pattern, tested against the runtime class from cle.
  /// </summary>
  internal static unsafe Element* AsElement(AObject* pObject)
  {
    if (pObject == null)
      return (Element*) null;
    ARuntimeClass* runtimeClass = Module1.cle();
    return !Module1.clh(pObject, runtimeClass) ? (Element*) null : (Element*) pObject;
  }

  /// <summary>
  /// Frees the 16-byte block only when _Dealloc is true.
  /// </summary>
  internal static unsafe void DeallocateEqBlock(NativeStandard.eq* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
  {
    if (!_Dealloc)
      return;
    Module1.@delete((void*) self, 16UL);
  }

  internal static unsafe void NoOpBnu(ulong count, void* buffer) {}

  /// <summary>
  /// Converts count into bytes once and passes that figure to bob as both the destination size and
  /// the copy length. For example, count 4 gives 32 for each.
  /// </summary>
  internal static unsafe void CopyBlockByCount(void* toObj, void* fromObj, ulong count)
  {
    ulong byteCount = unchecked (count * 8UL);
    Module1.bob(toObj, byteCount, fromObj, byteCount);
  }

  internal static unsafe void @delete(void* memory, void* place, i.__clr_placement_new_t tag) {}

  /// <summary>
  /// Checked downcast against the runtime class returned by cmj; null in gives null out.
  /// </summary>
  internal static unsafe RbsElectricalSystem* AsElectricalSystem(AObject* pObject)
  {
    if (pObject == null)
      return (RbsElectricalSystem*) null;
    ARuntimeClass* runtimeClass = Module1.cmj();
    return !Module1.clh(pObject, runtimeClass) ? (RbsElectricalSystem*) null : (RbsElectricalSystem*) pObject;
  }

  /// <summary>
  /// Checked downcast against the runtime class returned by cmi.
  /// </summary>
  internal static unsafe RbsSystem* AsSystem(AObject* pObject)
  {
    if (pObject == null)
      return (RbsSystem*) null;
    ARuntimeClass* runtimeClass = Module1.cmi();
    return !Module1.clh(pObject, runtimeClass) ? (RbsSystem*) null : (RbsSystem*) pObject;
  }

  internal static unsafe void NoOpFvDestructor(crs.fv* self) {}

  internal static unsafe void NoOpFtDestructor(crs.ft* self) {}

  internal static unsafe void NoOpGjDestructor(crs.gj* self) {}

  /// <summary>
  /// Same release pattern as ReleaseEfBuffer but uses brm. Zeroing the slot makes a second call a
  /// no-op.
  /// </summary>
  internal static unsafe void ReleaseFzBuffer(crs.fz* self)
  {
    ulong buffer = (ulong) *(long*) self;
    if (buffer != 0UL)
    {
      Module1.brm((long) buffer);
      Module1.cmc(*(long*) self);
      *(long*) self = 0L;
    }
  }

  internal static unsafe void NoOpGkDestructor(crs.gk* self) {}

  /// <summary>
  /// Same release pattern as ReleaseEfBuffer, using brn before cmc.
  /// </summary>
  internal static unsafe void ReleaseGcBuffer(crs.gc* self)
  {
    ulong buffer = (ulong) *(long*) self;
    if (buffer != 0UL)
    {
      Module1.brn((long) buffer);
      Module1.cmc(*(long*) self);
      *(long*) self = 0L;
    }
  }

  /// <summary>
  /// Frees the block through cmc; the allocator argument and _Count are not used.
  /// </summary>
  internal static unsafe void DeallocateGlBlock(crs.gl* _Al, NativeStandard.gd* _Ptr, ulong _Count) => Module1.cmc((void*) _Ptr);

  internal static unsafe void DeallocateGmBlock(crs.gm* _Al, NativeStandard.ge* _Ptr, ulong _Count) => Module1.cmc((void*) _Ptr);

  /// <summary>
  /// Reinterprets the same address as the other type; no data is converted or copied.
  /// </summary>
  internal static unsafe crs.gm* CastFzToGm(crs.fz* self) => (crs.gm*) self;

  internal static unsafe crs.gl* CastGcToGl(crs.gc* self) => (crs.gl*) self;

  /// <summary>
  /// Copies only the pointer value; the pointed-to object is shared, not duplicated.
  /// </summary>
  internal static unsafe void AssignGnPointer(NativeStandard.gn** _Obj, NativeStandard.gn** _Right)
  {
    *_Obj = *_Right;
  }

  internal static unsafe void AssignGhPointer(NativeStandard.gh** _Obj, NativeStandard.gh** _Right)
  {
    *_Obj = *_Right;
  }

  /// <summary>
  /// Stores the result of brz, called on the same memory, into the first eight bytes, overwriting
  /// whatever the slot held.
  /// </summary>
  internal static unsafe void InitGfFromGp(NativeStandard.gf* self) => *(long*) self = Module1.brz((gp*) self);

  /// <summary>
  /// Same initialization pattern, using bsa for the slot value.
  /// </summary>
  internal static unsafe void InitGgFromGq(NativeStandard.gg* self) => *(long*) self = Module1.bsa((gq*) self);

  internal static unsafe void CopyGnPointer(NativeStandard.gn** _Obj, NativeStandard.gn** _Right)
  {
    *_Obj = *_Right;
  }

  internal static unsafe void CopyGhPointer(NativeStandard.gh** _Obj, NativeStandard.gh** _Right)
  {
    *_Obj = *_Right;
  }

  internal static unsafe void NoOpHlDestructor(NativeStandard.hl* self) {}

  internal static unsafe void NoOpHmDestructor(crs.hm* self) {}

  internal static unsafe void NoOpHoDestructor(crs.ho* self) {}

  /// <summary>
  /// Mirrors DestroyDfValue for the field group: it calls com, frees 32 bytes, zeroes the slot, and
  /// frees the 8-byte holder when bit 0 of flags is set.
  /// </summary>
  internal static unsafe void* DestroyHnFieldGroup(hn* self, uint flags)
  {
    ScheduleFieldGroup* fieldGroup = *(ScheduleFieldGroup**) self;
    if (fieldGroup != null)
    {
      Module1.com(fieldGroup);
      Module1.@delete((void*) fieldGroup, 32UL);
    }
    *(long*) self = 0L;
    if ((flags & 1U) != 0U)
      Module1.@delete((void*) self, 8UL);
    return (void*) self;
  }

  internal static unsafe void NoOpHwDestructor(crs.hw* self) {}

  /// <summary>
  /// Same release pattern, using btl before cmc and then clearing the slot.
  /// </summary>
  internal static unsafe void ReleaseHqBuffer(crs.hq* self)
  {
    ulong buffer = (ulong) *(long*) self;
    if (buffer != 0UL)
    {
      Module1.btl((long) buffer);
      Module1.cmc(*(long*) self);
      *(long*) self = 0L;
    }
  }

  /// <summary>
  /// Frees through cmc; the allocator and count are not used.
  /// </summary>
  internal static unsafe void DeallocateHxBlock(crs.hx* _Al, NativeStandard.WideBlock* _Ptr, ulong _Count) => Module1.cmc((void*) _Ptr);

  internal static unsafe crs.hx* CastHqToHx(crs.hq* self) => (crs.hx*) self;

  /// <summary>
  /// Checked downcast against the runtime class returned by col.
  /// </summary>
  internal static unsafe DBViewSchedule* AsDbViewSchedule(AObject* pObject)
  {
    if (pObject == null)
      return (DBViewSchedule*) null;
    ARuntimeClass* runtimeClass = Module1.col();
    return !Module1.clh(pObject, runtimeClass) ? (DBViewSchedule*) null : (DBViewSchedule*) pObject;
  }

  /// <summary>
  /// Fills the slot with the value bua computes from the same memory.
  /// </summary>
  internal static unsafe void InitHtFromIc(NativeStandard.ht* self) => *(long*) self = Module1.bua((ic*) self);

  internal static unsafe void AssignHuPointer(NativeStandard.hu** _Obj, NativeStandard.hu** _Right)
  {
    *_Obj = *_Right;
  }

  internal static unsafe void CopyHuPointer(NativeStandard.hu** _Obj, NativeStandard.hu** _Right)
  {
    *_Obj = *_Right;
  }

  internal static unsafe void @delete(void* memory, void* place, g.__clr_placement_new_t tag) {}

  /// <summary>
  /// Releases the string value held in the slot only when the slot is non-zero. After
  /// MoveAssignStringParameter has emptied the slot, this call therefore does nothing.
  /// </summary>
  internal static unsafe void ReleaseImString(NativeStandard.SlotIota* self)
  {
    ulong parameterValue = (ulong) *(long*) self;
    if (parameterValue != 0UL)
      Module1.DestroyStringParameterValue((NativeStandard.iq*) self, (StringParameterValue*) parameterValue);
  }

  /// <summary>
  /// Same conditional release for the element-id value, through DestroyElementIdParameterValue.
  /// </summary>
  internal static unsafe void ReleaseIoElementId(NativeStandard.SlotEpsilon* self)
  {
    ulong parameterValue = (ulong) *(long*) self;
    if (parameterValue != 0UL)
      Module1.DestroyElementIdParameterValue((NativeStandard.ir*) self, (ElementIdParameterValue*) parameterValue);
  }

  /// <summary>
  /// Same conditional release for the integer value, through DestroyIntegerParameterValue.
  /// </summary>
  internal static unsafe void ReleaseIpInteger(NativeStandard.SlotZeta* self)
  {
    ulong parameterValue = (ulong) *(long*) self;
    if (parameterValue != 0UL)
      Module1.DestroyIntegerParameterValue((NativeStandard.it*) self, (IntegerParameterValue*) parameterValue);
  }

  /// <summary>
  /// Null-tolerant: a null _Ptr returns at once. Otherwise cqc tears the value down before cpp
  /// releases its memory, and that order must be kept. The self argument is not used.
  /// </summary>
  internal static unsafe void DestroyStringParameterValue(NativeStandard.iq* self, StringParameterValue* _Ptr)
  {
    if (_Ptr == null)
      return;
    Module1.cqc(_Ptr);
    Module1.cpp((void*) _Ptr);
  }

  /// <summary>
  /// Same two-step teardown for element-id values: cqb first, then cpl.
  /// </summary>
  internal static unsafe void DestroyElementIdParameterValue(NativeStandard.ir* self, ElementIdParameterValue* _Ptr)
  {
    if (_Ptr == null)
      return;
    Module1.cqb(_Ptr);
    Module1.cpl((void*) _Ptr);
  }

  /// <summary>
  /// Same two-step teardown for integer values: cqa first, then cpn.
  /// </summary>
  internal static unsafe void DestroyIntegerParameterValue(NativeStandard.it* self, IntegerParameterValue* _Ptr)
  {
    if (_Ptr == null)
      return;
    Module1.cqa(_Ptr);
    Module1.cpn((void*) _Ptr);
  }

  /// <summary>
  /// Runs cmb on the holder seen as a ProxyLink, then frees the 8-byte holder only when bit 0 of
  /// flags is set. It returns self in both cases.
  /// </summary>
  internal static unsafe void* DestroyProxyLink(ii* self, uint flags)
  {
    Module1.cmb((ProxyLink*) self);
    if ((flags & 1U) != 0U)
      Module1.@delete((void*) self, 8UL);
    return (void*) self;
  }

  /// <summary>
  /// Checked downcast against the class from getParamDefComboRuntimeClass.
  /// </summary>
  internal static unsafe ParamDefCombo* AsParamDefCombo(AObject* pObject)
  {
    if (pObject == null)
      return (ParamDefCombo*) null;
    ARuntimeClass* runtimeClass = Module1.getParamDefComboRuntimeClass();
    return !Module1.clh(pObject, runtimeClass) ? (ParamDefCombo*) null : (ParamDefCombo*) pObject;
  }

  /// <summary>
  /// Move-assign: the pointer is taken from _Right and its slot is zeroed before but receives it,
  /// so only self ends up referring to the value. A later ReleaseIpInteger on _Right then sees zero
  /// and frees nothing.
  /// </summary>
  internal static unsafe NativeStandard.SlotEta* MoveAssignIntegerParameter(NativeStandard.SlotEta* self, NativeStandard.SlotZeta* _Right)
  {
    IntegerParameterValue* integerParameterValuePtr = *(IntegerParameterValue**) _Right;
    *(long*) _Right = 0L;
    Module1.but(self, (ParameterValue*) integerParameterValuePtr);
    return self;
  }

  /// <summary>
  /// Same move pattern for element-id values, with _Right emptied before but is called.
  /// </summary>
  internal static unsafe NativeStandard.SlotEta* MoveAssignElementIdParameter(NativeStandard.SlotEta* self, NativeStandard.SlotEpsilon* _Right)
  {
    ElementIdParameterValue* elementIdParameterValuePtr = *(ElementIdParameterValue**) _Right;
    *(long*) _Right = 0L;
    Module1.but(self, (ParameterValue*) elementIdParameterValuePtr);
    return self;
  }

  /// <summary>
  /// Same move pattern for string values.
  /// </summary>
  internal static unsafe NativeStandard.SlotEta* MoveAssignStringParameter(NativeStandard.SlotEta* self, NativeStandard.SlotIota* _Right)
  {
    StringParameterValue* stringParameterValuePtr = *(StringParameterValue**) _Right;
    *(long*) _Right = 0L;
    Module1.but(self, (ParameterValue*) stringParameterValuePtr);
    return self;
  }

  /// <summary>
  /// Another eight-byte-element memmove copy; the bool argument is ignored.
  /// </summary>
  internal static unsafe void CopyBlockEightBytesBuz(
    void* toObj,
    void* fromObj,
    ulong count,
    [MarshalAs(UnmanagedType.U1)] bool unused)
  {
    Module1.memmove(toObj, fromObj, unchecked (count * 8UL));
  }

  /// <summary>
  /// The slot holds a GCHandle stored as a 64-bit value. The handle's target is returned cast to
  /// the collection type, so a target of another type would make the cast throw.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe WPFCollectionParameterItemCollection GetWpfCollectionParameterItems(iy* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    return (WPFCollectionParameterItemCollection) ((GCHandle) target).Target;
  }

  /// <summary>
  /// Frees the GCHandle and then zeroes the slot, so the slot no longer names a released handle.
  /// Getters must not be used on this holder after this call.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void FreeGcHandleIy(iy* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    ((GCHandle) target).Free();
    *(long*) self = 0L;
  }

  /// <summary>
  /// Calls cqi on the nested-params object, frees its 64 bytes, and clears the slot; a null slot
  /// just gets zeroed.
  /// </summary>
  internal static unsafe void DestroyParamDefComboNestedParams(iz* self)
  {
    ParamDefComboNestedParams* comboNestedParamsPtr = *(ParamDefComboNestedParams**) self;
    if (comboNestedParamsPtr != null)
    {
      Module1.cqi(comboNestedParamsPtr);
      Module1.@delete((void*) comboNestedParamsPtr, 64UL);
    }
    *(long*) self = 0L;
  }

  /// <summary>
  /// Frees the 16-byte block only when _Dealloc is true.
  /// </summary>
  internal static unsafe void DeallocateJcBlock(NativeStandard.jc* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
  {
    if (!_Dealloc)
      return;
    Module1.@delete((void*) self, 16UL);
  }

  /// <summary>
  /// Returns the result of getBuiltInParamIdNameFromValue unchanged; the marshal attribute makes
  /// the bool cross as a single byte.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool TryGetBuiltInParamIdName(ElementId* id, AString* name)
  {
    return Module1.getBuiltInParamIdNameFromValue(id, name);
  }

  /// <summary>
  /// Passes the observer, reinterpreted, to bph.
  /// </summary>
  internal static unsafe void DestroyParameterChangedObserver(ParametersProviderParameterChangedNativeObserver* self)
  {
    Module1.bph((ed*) self);
  }

  /// <summary>
  /// The observer itself is not consulted; every event goes straight to the static .NET notifier.
  /// </summary>
  internal static unsafe void ForwardParameterChangedEvent(
    ParametersProviderParameterChangedNativeObserver* self,
    ParametersProviderParameterChangedEvent* @event)
  {
    ParametersProviderParameterChangedNETEvent.notifyParameterEvent(@event);
  }

  /// <summary>
  /// Passes the observer, reinterpreted, to bwi.
  /// </summary>
  internal static unsafe void DestroyRegistrationObserver(ParametersProviderRegistrationNativeObserver* self)
  {
    Module1.bwi((jf*) self);
  }

  /// <summary>
  /// Forwards every registration event to the static .NET notifier, ignoring self.
  /// </summary>
  internal static unsafe void ForwardRegistrationChangedEvent(
    ParametersProviderRegistrationNativeObserver* self,
    ParametersProviderRegistrationEvent* @event)
  {
    ParametersProviderRegistrationNETEvent.notifyRegistrationChanged(@event);
  }

  /// <summary>
  /// A zero slot returns at once. Otherwise the presenter is torn down with crp and its 16 bytes
  /// are freed, but the slot keeps its old value.
  /// </summary>
  internal static unsafe void ReleaseRecentFileJm(NativeStandard.SlotTheta* self)
  {
    ulong presenter = (ulong) *(long*) self;
    if (presenter == 0UL)
      return;
    Module1.crp((RecentFilePresenter*) presenter);
    Module1.@delete((void*) (RecentFilePresenter*) presenter, 16UL);
  }

  /// <summary>
  /// Same teardown as ReleaseRecentFileJm, followed by zeroing the slot.
  /// </summary>
  internal static unsafe void DestroyRecentFilePresenter(jl* self)
  {
    RecentFilePresenter* recentFilePresenterPtr = *(RecentFilePresenter**) self;
    if (recentFilePresenterPtr != null)
    {
      Module1.crp(recentFilePresenterPtr);
      Module1.@delete((void*) recentFilePresenterPtr, 16UL);
    }
    *(long*) self = 0L;
  }

  internal static unsafe ulong GetMaxAllocationSize(NativeStandard.fb* self) => 9223372036854775806 /*0x7FFFFFFFFFFFFFFE*/;

  internal static unsafe void* AllocateRawBytes(ulong _Bytes)
  {
    return _Bytes == 0UL ? (void*) null : (_Bytes >= 4096UL /*0x1000*/ ? Module1.bxb(_Bytes) : Module1.@new(_Bytes));
  }

  /// <summary>
  /// The capacity is raised by one before allocating two bytes per char, then lowered again, so the
  /// caller sees its original capacity. For example, capacity 10 allocates 22 bytes and stays 10
  /// afterwards.
  /// </summary>
  internal static unsafe char* GrowCharCapacity(NativeStandard.fd* _Al, ulong* _Capacity)
  {
    ++*_Capacity;
    ulong _Count = *_Capacity;
    // Counts above half of ulong.MaxValue are sent to bxe, because doubling them for the byte size
    // would overflow.
    if (_Count > (ulong.MaxValue >> 1))
      Module1.bxe();
    void* _Ptr = Module1.AllocateRawBytes(_Count * 2UL);
    --*(long*) _Capacity;
    return (char*) _Ptr;
  }

  internal static unsafe void AssignCharPointer(char** _Obj, char** _Right)
  {
    *_Obj = *_Right;
  }

  internal static unsafe void NoOpBxtyDestructor(NativeStandard.fc._Bxty* self) {}

  internal static unsafe void NoOpFeDestructor(NativeStandard.fe* self) {}

  /// <summary>
  /// Copies one 16-bit char value.
  /// </summary>
  internal static unsafe void CopyCharValue(char* _Left, char* _Right) => *(ushort*) _Left = *(ushort*) _Right;

  /// <summary>
  /// Checked downcast against the runtime class from ctg.
  /// </summary>
  internal static unsafe DesignOptionSet* AsDesignOptionSet(AObject* pObject)
  {
    if (pObject == null)
      return (DesignOptionSet*) null;
    ARuntimeClass* runtimeClass = Module1.ctg();
    return !Module1.clh(pObject, runtimeClass) ? (DesignOptionSet*) null : (DesignOptionSet*) pObject;
  }

  /// <summary>
  /// Checked downcast against the runtime class from ctf.
  /// </summary>
  internal static unsafe DesignOptionMgr* AsDesignOptionMgr(AObject* pObject)
  {
    if (pObject == null)
      return (DesignOptionMgr*) null;
    ARuntimeClass* runtimeClass = Module1.ctf();
    return !Module1.clh(pObject, runtimeClass) ? (DesignOptionMgr*) null : (DesignOptionMgr*) pObject;
  }

  /// <summary>
  /// Identical logic to AsDesignOptionMgr, using the same runtime class.
  /// </summary>
  internal static unsafe DesignOptionMgr* AsDesignOptionMgrAlt(AObject* pObject)
  {
    if (pObject == null)
      return (DesignOptionMgr*) null;
    ARuntimeClass* runtimeClass = Module1.ctf();
    return !Module1.clh(pObject, runtimeClass) ? (DesignOptionMgr*) null : (DesignOptionMgr*) pObject;
  }

  /// <summary>
  /// Calls csl on the selector, frees its 64 bytes, and zeroes the slot.
  /// </summary>
  internal static unsafe void DestroyResourceSelector(jp* self)
  {
    ResourceSelector* resourceSelectorPtr = *(ResourceSelector**) self;
    if (resourceSelectorPtr != null)
    {
      Module1.csl(resourceSelectorPtr);
      Module1.@delete((void*) resourceSelectorPtr, 64UL);
    }
    *(long*) self = 0L;
  }

  /// <summary>
  /// Checked downcast against the runtime class from cvt.
  /// </summary>
  internal static unsafe DBViewType* AsDbViewType(AObject* pObject)
  {
    if (pObject == null)
      return (DBViewType*) null;
    ARuntimeClass* runtimeClass = Module1.cvt();
    return !Module1.clh(pObject, runtimeClass) ? (DBViewType*) null : (DBViewType*) pObject;
  }

  /// <summary>
  /// Checked downcast against the runtime class from cwn.
  /// </summary>
  internal static unsafe PanelScheduleView* AsPanelScheduleView(AObject* pObject)
  {
    if (pObject == null)
      return (PanelScheduleView*) null;
    ARuntimeClass* runtimeClass = Module1.cwn();
    return !Module1.clh(pObject, runtimeClass) ? (PanelScheduleView*) null : (PanelScheduleView*) pObject;
  }

  /// <summary>
  /// Checked downcast against the runtime class from cxn.
  /// </summary>
  internal static unsafe ElementType* AsElementType(AObject* pObject)
  {
    if (pObject == null)
      return (ElementType*) null;
    ARuntimeClass* runtimeClass = Module1.cxn();
    return !Module1.clh(pObject, runtimeClass) ? (ElementType*) null : (ElementType*) pObject;
  }

  internal static unsafe void NoOpBzdBuffer(ulong count, void* buffer) {}

  /// <summary>
  /// Registers bzh with _atexit_m so that it is called during shutdown.
  /// </summary>
  internal static unsafe void RegisterAtExitHandler() => Module1._atexit_m(&Module1.bzh);

  /// <summary>
  /// The slot is zeroed before bzj runs, so bzj starts from an empty value rather than from
  /// whatever was in memory. Returns self for chaining.
  /// </summary>
  internal static unsafe AString* InitAStringFromText(AString* self, string pString)
  {
    *(long*) self = 0L;
    Module1.bzj((ATL.bm*) self, pString);
    return self;
  }

  /// <summary>
  /// Calls cys on the mute object, frees its 4 bytes, and clears the slot.
  /// </summary>
  internal static unsafe void DestroyJournalMute(kb* self)
  {
    JournalMgrBase.Mute* muteWrapperPtr = *(JournalMgrBase.Mute**) self;
    if (muteWrapperPtr != null)
    {
      Module1.cys(muteWrapperPtr);
      Module1.@delete((void*) muteWrapperPtr, 4UL);
    }
    *(long*) self = 0L;
  }

  internal static unsafe void NoOpKfDestructor(crs.kf* self) {}

  /// <summary>
  /// Same release pattern, using cae before cmc and then zeroing the slot.
  /// </summary>
  internal static unsafe void ReleaseKdBuffer(crs.kd* self)
  {
    ulong buffer = (ulong) *(long*) self;
    if (buffer != 0UL)
    {
      Module1.cae((long) buffer);
      Module1.cmc(*(long*) self);
      *(long*) self = 0L;
    }
  }

  internal static unsafe void DeallocateKgBlock(crs.kg* _Al, NativeStandard.ke* _Ptr, ulong _Count) => Module1.cmc((void*) _Ptr);

  internal static unsafe crs.kg* CastKdToKg(crs.kd* self) => (crs.kg*) self;

  /// <summary>
  /// Passes the same address to cai as both of its arguments.
  /// </summary>
  internal static unsafe void ResetKkState(NativeStandard.kk* self) => Module1.cai((NativeStandard.bv*) self, (bw*) self);

  internal static unsafe void AssignBxPointer(NativeStandard.bx** _Obj, NativeStandard.bx** _Right)
  {
    *_Obj = *_Right;
  }

  /// <summary>
  /// Stores the value cam computes from the same memory into the first eight bytes.
  /// </summary>
  internal static unsafe void InitKkFromBw(NativeStandard.kk* self) => *(long*) self = Module1.cam((bw*) self);

  internal static unsafe void CopyBxPointer(NativeStandard.bx** _Obj, NativeStandard.bx** _Right)
  {
    *_Obj = *_Right;
  }

  internal static unsafe void NoOpEiDestructor(crs.ei* self) {}

  internal static unsafe void NoOpEeDestructor(crs.ee* self) {}

  internal static unsafe void NoOpCbhBuffer(ulong count, void* buffer) {}

  /// <summary>
  /// Same logic as AsElementType, with the same runtime class.
  /// </summary>
  internal static unsafe ElementType* AsElementTypeAlt(AObject* pObject)
  {
    if (pObject == null)
      return (ElementType*) null;
    ARuntimeClass* runtimeClass = Module1.cxn();
    return !Module1.clh(pObject, runtimeClass) ? (ElementType*) null : (ElementType*) pObject;
  }

  /// <summary>
  /// Calls daa and then releases through czz rather than the sized delete; the slot is zeroed in
  /// all cases.
  /// </summary>
  internal static unsafe void DestroyParamStorage(ff* self)
  {
    ParamStorage* paramStoragePtr = *(ParamStorage**) self;
    if (paramStoragePtr != null)
    {
      Module1.daa(paramStoragePtr);
      Module1.czz((void*) paramStoragePtr);
    }
    *(long*) self = 0L;
  }

  /// <summary>
  /// Checked downcast against the runtime class from dab.
  /// </summary>
  internal static unsafe ParamDefYesNo* AsParamDefYesNo(AObject* pObject)
  {
    if (pObject == null)
      return (ParamDefYesNo*) null;
    ARuntimeClass* runtimeClass = Module1.dab();
    return !Module1.clh(pObject, runtimeClass) ? (ParamDefYesNo*) null : (ParamDefYesNo*) pObject;
  }

  internal static unsafe ulong GetMaxElementCount(NativeStandard.ld* self) => 384307168202282325;

  internal static unsafe void CopyLbPointer(NativeStandard.lb** _Obj, NativeStandard.lb** _Right)
  {
    *_Obj = *_Right;
  }

  /// <summary>
  /// Reports the shared static azp flag; the instance passed in is ignored.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsWebServiceEnabled(WebServiceWrapperImp* self)
  {
    return Module1.azp;
  }

  /// <summary>
  /// Timer handler that does nothing until azq is set. When azp is false it first calls cco; after
  /// that, cde and then cdf run on every tick.
  /// </summary>
  internal static unsafe void OnWebServiceTimerTick(object sender, EventArgs args)
  {
    if (Module1.azq != null)
    {
      if (!Module1.azp)
        Module1.cco(Module1.azq);
      Module1.cde(Module1.azq);
      Module1.cdf(Module1.azq);
    }
  }

  /// <summary>
  /// Calls ccs and then ccw on the same instance, in that order.
  /// </summary>
  internal static unsafe void RefreshBalloonState(WebServiceWrapperImp* self)
  {
    Module1.ccs(self);
    Module1.ccw(self);
  }

  internal static unsafe void HideBalloonState(WebServiceWrapperImp* self)
  {
    Module1.ccx(self);
  }

  /// <summary>
  /// When ccz returns true, shows a notification balloon with a null argument and then calls ccw.
  /// Otherwise it takes the same ccx path as HideBalloonState.
  /// </summary>
  internal static unsafe void ShowBalloonIfReady(WebServiceWrapperImp* self)
  {
    if (Module1.ccz(self))
    {
      Module1.cdl(self, WebServiceWrapperImp.BalloonType.Notification, null);
      Module1.ccw(self);
    }
    else
      Module1.ccx(self);
  }

  /// <summary>
  /// Ignores the sender and arguments and acts on the shared azq instance.
  /// </summary>
  internal static unsafe void OnBalloonRequested(object sender, EventArgs e)
  {
    Module1.ShowBalloonIfReady(Module1.azq);
  }

  /// <summary>
  /// Returns the handle's target as a RibbonItem; the slot must still hold a live handle.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe RibbonItem GetRibbonItem(lm* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    return (RibbonItem) ((GCHandle) target).Target;
  }

  /// <summary>
  /// Frees the handle and clears the slot so that the released handle value is not kept.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe void FreeRibbonItemHandle(lm* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    ((GCHandle) target).Free();
    *(long*) self = 0L;
  }

  /// <summary>
  /// Reads the handle target as a RibbonItemCollection.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe RibbonItemCollection GetRibbonItemCollection(ll* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    return (RibbonItemCollection) ((GCHandle) target).Target;
  }

  /// <summary>
  /// Same as GetRibbonItemCollection.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe RibbonItemCollection GetRibbonItemCollectionAlt(ll* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    return (RibbonItemCollection) ((GCHandle) target).Target;
  }

  /// <summary>
  /// Frees the collection handle and zeroes the slot.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void FreeRibbonItemCollectionHandle(ll* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    ((GCHandle) target).Free();
    *(long*) self = 0L;
  }

  /// <summary>
  /// Copy constructor: allocates a new handle to the same collection, so the two holders own
  /// separate handles. Each one must be freed on its own, and freeing one leaves the other valid.
  /// </summary>
  [SpecialName]
  internal static unsafe ll* CopyRibbonItemCollectionHandle(ll* self, ll* other)
  {
    IntPtr otherHandle = new IntPtr(*(long*) other);
    GCHandle gchandle = (GCHandle) otherHandle;
    IntPtr newHandle = (IntPtr) GCHandle.Alloc(gchandle.Target);
    *(void**) self = newHandle.ToPointer();
    return self;
  }

  /// <summary>
  /// Reads the handle target as a RibbonCommandItem.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe RibbonCommandItem GetRibbonCommandItem(ln* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    return (RibbonCommandItem) ((GCHandle) target).Target;
  }

  /// <summary>
  /// Same as GetRibbonCommandItem.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe RibbonCommandItem GetRibbonCommandItemAlt(ln* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    return (RibbonCommandItem) ((GCHandle) target).Target;
  }

  /// <summary>
  /// Frees the command-item handle and clears the slot.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe void FreeRibbonCommandItemHandle(ln* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    ((GCHandle) target).Free();
    *(long*) self = 0L;
  }

  /// <summary>
  /// Reads the handle target as a RibbonMenuItem.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe RibbonMenuItem GetRibbonMenuItem(lo* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    return (RibbonMenuItem) ((GCHandle) target).Target;
  }

  /// <summary>
  /// Same as GetRibbonMenuItem.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe RibbonMenuItem GetRibbonMenuItemAlt(lo* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    return (RibbonMenuItem) ((GCHandle) target).Target;
  }

  /// <summary>
  /// Frees the menu-item handle and clears the slot.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe void FreeRibbonMenuItemHandle(lo* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    ((GCHandle) target).Free();
    *(long*) self = 0L;
  }

  /// <summary>
  /// Reads the handle target as an InfoToolbar.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe InfoToolbar GetInfoToolbar(lp* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    return (InfoToolbar) ((GCHandle) target).Target;
  }

  /// <summary>
  /// Same as GetInfoToolbar.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe InfoToolbar GetInfoToolbarAlt(lp* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    return (InfoToolbar) ((GCHandle) target).Target;
  }

  /// <summary>
  /// Frees the toolbar handle and clears the slot.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe void FreeInfoToolbarHandle(lp* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    ((GCHandle) target).Free();
    *(long*) self = 0L;
  }

  /// <summary>
  /// Returns null until SetRibbonItemDictionary has stored a dictionary, because the handle is
  /// created with a null target.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe Dictionary<string, RibbonItem> GetRibbonItemDictionary(lq* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    return (Dictionary<string, RibbonItem>) ((GCHandle) target).Target;
  }

  /// <summary>
  /// Replaces the target inside the existing handle instead of allocating a new one, so
  /// CreateEmptyRibbonItemDictionaryHandle must have run first.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe lq* SetRibbonItemDictionary(lq* self, Dictionary<string, RibbonItem> value)
  {
    IntPtr target = new IntPtr(*(long*) self);
    GCHandle handle = (GCHandle) target;
    handle.Target = (object) value;
    return self;
  }

  /// <summary>
  /// Frees the dictionary handle and zeroes the slot.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void FreeRibbonItemDictionaryHandle(lq* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    ((GCHandle) target).Free();
    *(long*) self = 0L;
  }

  /// <summary>
  /// Allocates a handle whose target is null. This gives the setter a live handle to update, and it
  /// must be paired with FreeRibbonItemDictionaryHandle.
  /// </summary>
  [DebuggerStepThrough]
  [SecuritySafeCritical]
  internal static unsafe lq* CreateEmptyRibbonItemDictionaryHandle(lq* self)
  {
    IntPtr target = (IntPtr) GCHandle.Alloc((object) null);
    *(void**) self = target.ToPointer();
    return self;
  }

  /// <summary>
  /// Reads the handle target as a DispatcherTimer; this is null until SetDispatcherTimer runs.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe DispatcherTimer GetDispatcherTimer(lr* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    return (DispatcherTimer) ((GCHandle) target).Target;
  }

  /// <summary>
  /// Same as GetDispatcherTimer.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe DispatcherTimer GetDispatcherTimerAlt(lr* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    return (DispatcherTimer) ((GCHandle) target).Target;
  }

  /// <summary>
  /// Updates the target of the existing handle; the slot must come from
  /// CreateEmptyDispatcherTimerHandle.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe lr* SetDispatcherTimer(lr* self, DispatcherTimer value)
  {
    IntPtr target = new IntPtr(*(long*) self);
    GCHandle handle = (GCHandle) target;
    handle.Target = (object) value;
    return self;
  }

  /// <summary>
  /// Frees the timer handle and zeroes the slot.
  /// </summary>
  [DebuggerStepThrough]
  [SecurityCritical]
  internal static unsafe void FreeDispatcherTimerHandle(lr* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    ((GCHandle) target).Free();
    *(long*) self = 0L;
  }

  /// <summary>
  /// Starts the holder with a null-target handle, which SetDispatcherTimer later fills.
  /// </summary>
  [DebuggerStepThrough]
  [SecuritySafeCritical]
  internal static unsafe lr* CreateEmptyDispatcherTimerHandle(lr* self)
  {
    IntPtr target = (IntPtr) GCHandle.Alloc((object) null);
    *(void**) self = target.ToPointer();
    return self;
  }

  /// <summary>
  /// Returns the handle target as a ValueType, which is a boxed value when one is stored.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe ValueType GetValueTypeObject(ls* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    return (ValueType) ((GCHandle) target).Target;
  }

  /// <summary>
  /// Same as GetValueTypeObject.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe ValueType GetValueTypeObjectAlt(ls* self)
  {
    IntPtr target = new IntPtr(*(long*) self);
    return (ValueType) ((GCHandle) target).Target;
  }
}
