/*
 * Exposes native parameter values to WPF data binding and wraps a set of native services for
 * managed callers. Parameter accessors listen to a shared dispatcher, act only on events whose
 * provider id and parameter id match their own, and answer with PropertyChanged notifications
 * chosen by the parameter's storage type. The collection variant also rebuilds its items and feeds
 * a ListCollectionView that groups them when nested parameters exist. Nested lookups cache one
 * accessor per parameter id and sever them together. Dispose runs severConnections, which detaches
 * an accessor from the dispatcher and from CommandManager. Most remaining types are plain data
 * holders or static methods that forward to native calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace UIFrameworkServices
{
public partial class WPFParameterAccessBase : INotifyPropertyChanged, IDisposable
{
	/// <summary>
	/// Compared with args.ParamId in both change handlers; only events carrying exactly this id
	/// lead to notifications.
	/// </summary>
	protected long m_paramId;

	/// <summary>
	/// The change handler checks isValid before dereferencing, so events that arrive after the
	/// provider has gone are ignored. It is disposed in the finally block of Dispose(true), so it
	/// is released even if severing connections throws.
	/// </summary>
	private readonly WeakPointerHolder m_wpProvider;

	/// <summary>
	/// Backing delegate for PropertyChanged; it is null while nobody has subscribed, and then
	/// NotifyPropertyChanged raises nothing.
	/// </summary>
	private PropertyChangedEventHandler m_propertyChanged;

	/// <summary>
	/// Reached only through Dispose(true); because severConnections is virtual, a subclass override
	/// runs here as well.
	/// </summary>
	private void disposeManaged()
	{
		severConnections();
	}

	private void disposeUnmanaged()
	{
	}

	/// <summary>
	/// GC.KeepAlive keeps this instance reachable until the native call has returned, so a
	/// finalizer cannot run partway through; the same pattern recurs throughout these types.
	/// </summary>
	protected unsafe ADocument* getADocument()
	{
		ADocument* result = Module1.desktopGetADocument();
		GC.KeepAlive(this);
		return result;
	}

	/// <summary>
	/// Subscription hook for subclasses; empty here, with severConnections as its counterpart.
	/// </summary>
	public virtual void forgeConnectionsImpl()
	{
	}

	/// <summary>
	/// Both removals build a fresh delegate from this instance and method; delegates compare equal
	/// by target and method, so each matches the one added earlier.
	/// </summary>
	public virtual void severConnections()
	{
		ParametersProviderParameterChangedNETEvent dispatcher = ParametersProviderParameterChangedNETEvent.Dispatcher;
		ParametersProviderParameterChangedNETEvent.ParameterChangedEventHandler handler = providerParameterChanged;
		dispatcher.ParameterChanged -= handler;
		CommandManager.RequerySuggested -= new EventHandler(requerySuggested);
		GC.KeepAlive(this);
	}

	/// <summary>
	/// The base version reports success and changes nothing; the collection subclass calls it to
	/// rebuild its state before re-notifying.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	protected virtual bool initialize()
	{
		return true;
	}

	/// <summary>
	/// Filters the shared broadcast: the held provider's id is compared with args.ProviderId using
	/// string.Compare, which is case-sensitive and culture-aware, and the parameter id must also
	/// equal m_paramId. Only when both match are bindings told to re-read.
	/// </summary>
	public unsafe void providerParameterChanged(ProviderParameterChangedEventArgs args)
	{
		if (m_wpProvider.isValid())
		{
			string strB = new string(Module1.cho(Module1.cpc(m_wpProvider.getValidPtr())));
			if (string.Compare(args.ProviderId, strB) == 0 && args.ParamId == m_paramId)
			{
				sendPropertyChangedNotifications();
			}
		}
	}

	/// <summary>
	/// WPF raises RequerySuggested when command availability may have changed; turning that into an
	/// Enabled change makes bound controls read Enabled again.
	/// </summary>
	public void requerySuggested(object sender, EventArgs e)
	{
		NotifyPropertyChanged("Enabled");
	}

	/// <summary>
	/// If there is no current document or no definition for this parameter, nothing is raised.
	/// Otherwise one typed value name is raised for Integer, Double or ElementId storage, none for
	/// any other storage type, and then Text and Enabled. Example: a Double parameter raises
	/// DoubleValue, Text and Enabled, in that order.
	/// </summary>
	public virtual unsafe void sendPropertyChangedNotifications()
	{
		ADocument* aDocument = Module1.desktopGetADocument();
		GC.KeepAlive(this);
		if (aDocument != null)
		{
			ParamDef* paramDef = getParamDef(aDocument);
			if (paramDef != null)
			{
				switch (Module1.cpe(paramDef))
				{
				case StorageTypeEnum.Integer:
					NotifyPropertyChanged("IntegerValue");
					break;
				case StorageTypeEnum.Double:
					NotifyPropertyChanged("DoubleValue");
					break;
				case StorageTypeEnum.ElementId:
					NotifyPropertyChanged("ElementIdValue");
					break;
				}
				NotifyPropertyChanged("Text");
				NotifyPropertyChanged("Enabled");
			}
		}
	}

	/// <summary>
	/// Calls every subscriber synchronously on the calling thread.
	/// </summary>
	public virtual void NotifyPropertyChanged(string info)
	{
		if (m_propertyChanged != null)
		{
			m_propertyChanged(this, new PropertyChangedEventArgs(info));
		}
	}

	/// <summary>
	/// Delegate.Remove of a handler that was never added leaves the invocation list unchanged.
	/// </summary>
	public virtual event PropertyChangedEventHandler PropertyChanged
	{
		add
		{
			m_propertyChanged = (PropertyChangedEventHandler)Delegate.Combine(m_propertyChanged, value);
			GC.KeepAlive(this);
		}
		remove
		{
			m_propertyChanged = (PropertyChangedEventHandler)Delegate.Remove(m_propertyChanged, value);
			GC.KeepAlive(this);
		}
	}

	/// <summary>
	/// With disposing true, connections are severed and the provider holder is then disposed in the
	/// finally block; with false, only the empty unmanaged step runs and the holder is left alone.
	/// </summary>
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			try
			{
				disposeManaged();
			}
			finally
			{
				m_wpProvider.Dispose();
			}
			return;
		}
		disposeUnmanaged();
	}

	/// <summary>
	/// SuppressFinalize follows Dispose(true) so that the same cleanup is not repeated from a
	/// finalizer.
	/// </summary>
	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}
public class WPFCollectionParameterAccess : WPFParameterAccessBase
{
	/// <summary>
	/// Constructing the scope sets m_bSettingText on the owning access, and disposing it clears the
	/// flag, so a using block keeps the flag set for exactly that block, even when the block
	/// throws.
	/// </summary>
	private class SettingTextPropertyScope : IDisposable
	{
		private WPFCollectionParameterAccess m_pAccess;

		public SettingTextPropertyScope(WPFCollectionParameterAccess pAccess)
		{
			m_pAccess = pAccess;
			m_pAccess.m_bSettingText = true;
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				m_pAccess.m_bSettingText = false;
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}

	/// <summary>
	/// Readonly, so the same collection serves Items and the cached ItemsView for the whole life of
	/// the access; it is only cleared or severed.
	/// </summary>
	private readonly WPFCollectionParameterItemCollection m_items;

	private ListCollectionView m_itemsView;

	/// <summary>
	/// Text, ElementIdValue and IntegerValue read from this item and return null while it is null;
	/// severConnections resets it.
	/// </summary>
	private WPFCollectionParameterItem m_current;

	private bool m_bSettingText;

	public WPFCollectionParameterAccess(string key, string paramIdStr)
		: base(key, paramIdStr)
	{
		m_items = new WPFCollectionParameterItemCollection();
		m_itemsView = null;
		m_current = null;
		m_bSettingText = false;
	}

	private void disposeManaged()
	{
		m_items.Clear();
	}

	/// <summary>
	/// Adds only the item-list subscription; severConnections removes this handler together with
	/// the base subscriptions.
	/// </summary>
	public override void forgeConnectionsImpl()
	{
		ParametersProviderParameterChangedNETEvent dispatcher = ParametersProviderParameterChangedNETEvent.Dispatcher;
		ParametersProviderParameterChangedNETEvent.ParameterChangedEventHandler handler = providerParameterItemsChanged;
		dispatcher.ParameterItemsChanged += handler;
		GC.KeepAlive(this);
	}

	/// <summary>
	/// The base detaches first; then the current item is dropped and the item collection severs its
	/// own links. Dispose reaches this method through the base's disposeManaged.
	/// </summary>
	public override void severConnections()
	{
		base.severConnections();
		m_current = null;
		ParametersProviderParameterChangedNETEvent dispatcher = ParametersProviderParameterChangedNETEvent.Dispatcher;
		ParametersProviderParameterChangedNETEvent.ParameterChangedEventHandler handler = providerParameterItemsChanged;
		dispatcher.ParameterItemsChanged -= handler;
		m_items.severConnections();
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Unlike providerParameterChanged, this resolves the provider through getProvider rather than
	/// the weak holder, and a null provider means the event is ignored. On a match it calls
	/// initialize before raising notifications, so bindings read the rebuilt state.
	/// </summary>
	public unsafe void providerParameterItemsChanged(ProviderParameterChangedEventArgs args)
	{
		ParametersProvider* provider = getProvider();
		if (provider != null)
		{
			string strB = new string(Module1.cho(Module1.cpc(provider)));
			if (string.Compare(args.ProviderId, strB) == 0 && args.ParamId == m_paramId)
			{
				initialize();
				sendPropertyChangedNotifications();
			}
		}
	}

	public WPFCollectionParameterItem Current => m_current;

	public WPFCollectionParameterItemCollection Items => m_items;

	/// <summary>
	/// Built on first read and cached, so later reads return the same view and its group
	/// descriptions persist.
	/// </summary>
	public ListCollectionView ItemsView
	{
		get
		{
			if (m_itemsView == null)
			{
				WPFCollectionParameterItemCollection items = m_items;
				m_itemsView = new WPFCollectionParameterItemCollectionView(items);
			}
			return m_itemsView;
		}
	}

	public override string Text
	{
		get
		{
			string text = m_current?.Text;
			GC.KeepAlive(this);
			return text;
		}
	}

	public override ValueType ElementIdValue
	{
		get
		{
			ValueType value = m_current?.Value;
			GC.KeepAlive(this);
			return value;
		}
	}

	/// <summary>
	/// The stored value is unboxed as long and truncated to int; for example, 4294967297 becomes 1,
	/// because only the low 32 bits survive. If Value is not a boxed long, the unboxing throws
	/// InvalidCastException.
	/// </summary>
	public override ValueType IntegerValue
	{
		get
		{
			if (m_current == null)
			{
				return null;
			}
			ValueType value = (int)(long)m_current.Value;
			GC.KeepAlive(this);
			return value;
		}
		set
		{
			// The incoming value must be a boxed int; it is widened to long (7 becomes 7L) and
			// stored through ElementIdValue.
			ElementIdValue = (long)(int)value;
		}
	}

	/// <summary>
	/// Items and Current are raised even when the base found no document or definition and raised
	/// nothing.
	/// </summary>
	public override void sendPropertyChangedNotifications()
	{
		base.sendPropertyChangedNotifications();
		NotifyPropertyChanged("Items");
		NotifyPropertyChanged("Current");
	}

	/// <summary>
	/// Items are cleared first; base disposal then severs connections through the virtual override
	/// and releases the provider holder.
	/// </summary>
	protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			try
			{
				disposeManaged();
			}
			finally
			{
				base.Dispose(disposing: true);
			}
		}
		else
		{
			base.Dispose(disposing: false);
		}
	}
}
/// <summary>
/// Groups items by their GroupName property only while the collection reports nested parameters;
/// otherwise the view is flat.
/// </summary>
internal class WPFCollectionParameterItemCollectionView : ListCollectionView
{
	private WPFCollectionParameterItemCollection m_collection;

	private const string GroupNamePropertyName = "GroupName";

	public WPFCollectionParameterItemCollectionView(WPFCollectionParameterItemCollection collection)
		: base(collection)
	{
		m_collection = collection;
		setGrouping();
	}

	/// <summary>
	/// A Reset can change whether nested parameters exist, so grouping is re-evaluated before the
	/// base view processes the change.
	/// </summary>
	protected override void ProcessCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
	{
		if (args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
		{
			setGrouping();
		}
		base.ProcessCollectionChanged(args);
	}

	private void setGrouping()
	{
		// DeferRefresh holds back view refreshes until the guard is disposed, so clearing and
		// re-adding group descriptions cause a single refresh. The early return for a flat list
		// still disposes the guard and ends the deferral.
		using (new msclr.DisposeGuard(((CollectionView)this).DeferRefresh()))
		{
			if (GroupDescriptions.Count != 0)
			{
				GroupDescriptions.Clear();
			}
			if (!m_collection.hasNestedParameters())
			{
				return;
			}
			PropertyGroupDescription item = new PropertyGroupDescription(GroupNamePropertyName);
			GroupDescriptions.Add(item);
		}
		GC.KeepAlive(this);
	}
}
public class WPFParameterAccess : WPFParameterAccessBase
{
	/// <summary>
	/// May be null; severConnections checks for null before using it.
	/// </summary>
	protected NestedParameterLookUp m_nestedParams;

	protected WPFParameterAccess()
	{
	}

	public WPFParameterAccess(string key, string paramIdStr)
		: base(key, paramIdStr)
	{
	}

	/// <summary>
	/// On Dispose(true), severConnections runs here and again from the base's disposeManaged; the
	/// second pass finds the nested accessors already cleared.
	/// </summary>
	private void disposeManaged()
	{
		severConnections();
	}

	private void disposeUnmanaged()
	{
	}

	/// <summary>
	/// Nested accessors are severed and then dropped from the lookup; they are not disposed.
	/// </summary>
	public override void severConnections()
	{
		base.severConnections();
		NestedParameterLookUp nestedParams = m_nestedParams;
		if (nestedParams != null)
		{
			nestedParams.severConnections();
			nestedParams.clearAccessors();
		}
		GC.KeepAlive(this);
	}

	public NestedParameterLookUp NestedParameters => m_nestedParams;

	protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			try
			{
				disposeManaged();
			}
			finally
			{
				base.Dispose(disposing: true);
			}
		}
		else
		{
			try
			{
				disposeUnmanaged();
			}
			finally
			{
				base.Dispose(disposing: false);
			}
		}
	}
}
/// <summary>
/// Built with the protected parameterless constructor, so it has no provider key or parameter id.
/// It returns fixed values: empty text, -1 for the integer and element ids, 0.0 for the double, and
/// Enabled true.
/// </summary>
public class FakeWPFParameterAccess : WPFParameterAccess
{
	public override string Text => "";

	public override ValueType IntegerValue => -1;

	public ValueType DoubleValue => 0.0;

	public override bool Enabled
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			return true;
		}
	}

	public override ValueType ElementIdValue => -1L;
}
/// <summary>
/// Caches one WPFParameterAccess per parameter id string under a single provider key, creating each
/// on its first lookup.
/// </summary>
public class NestedParameterLookUp : IDisposable
{
	protected string m_providerKey;

	protected System.Collections.Generic.Dictionary<string, WPFParameterAccess> m_paramAccessors;

	public NestedParameterLookUp(string providerKey)
	{
		m_providerKey = providerKey;
		m_paramAccessors = new System.Collections.Generic.Dictionary<string, WPFParameterAccess>();
	}

	private void disposeManaged()
	{
		severConnections();
		m_paramAccessors.Clear();
		GC.KeepAlive(this);
	}

	private void disposeUnmanaged()
	{
	}

	/// <summary>
	/// Drops the references only; the accessors are neither severed nor disposed here.
	/// </summary>
	public void clearAccessors()
	{
		m_paramAccessors.Clear();
		GC.KeepAlive(this);
	}

	/// <summary>
	/// The manual enumerator loop behaves like foreach and does nothing for an empty dictionary.
	/// </summary>
	public void severConnections()
	{
		System.Collections.Generic.Dictionary<string, WPFParameterAccess>.ValueCollection.Enumerator enumerator = m_paramAccessors.Values.GetEnumerator();
		if (enumerator.MoveNext())
		{
			do
			{
				enumerator.Current.severConnections();
			}
			while (enumerator.MoveNext());
		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Keys are matched exactly with the dictionary's default comparer, so "12" and "012" yield two
	/// separate accessors. A null key makes TryGetValue throw ArgumentNullException.
	/// </summary>
	public virtual WPFParameterAccess this[string paramIdStr]
	{
		get
		{
			if (!m_paramAccessors.TryGetValue(paramIdStr, out var value))
			{
				value = new WPFParameterAccess(m_providerKey, paramIdStr);
				m_paramAccessors.Add(paramIdStr, value);
			}
			GC.KeepAlive(this);
			return value;
		}
	}

	/// <summary>
	/// Managed disposal calls severConnections on every cached accessor before the dictionary drops
	/// them.
	/// </summary>
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			disposeManaged();
			return;
		}
		disposeUnmanaged();
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}
}
/// <summary>
/// Same caching as the base, with an empty provider key, but it hands out FakeWPFParameterAccess
/// instances.
/// </summary>
public class FakeNestedParameterLookUp : NestedParameterLookUp
{
	public FakeNestedParameterLookUp()
		: base("")
	{
	}

	private void disposeManaged()
	{
		severConnections();
		clearAccessors();
	}

	private void disposeUnmanaged()
	{
	}

	public override WPFParameterAccess this[string paramIdStr]
	{
		get
		{
			if (!m_paramAccessors.TryGetValue(paramIdStr, out var value))
			{
				value = new FakeWPFParameterAccess();
				m_paramAccessors.Add(paramIdStr, value);
			}
			GC.KeepAlive(this);
			return value;
		}
	}

	/// <summary>
	/// The derived step severs and clears; the base step then severs and clears again over the
	/// now-empty dictionary.
	/// </summary>
	protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			try
			{
				disposeManaged();
			}
			finally
			{
				base.Dispose(disposing: true);
			}
		}
		else
		{
			try
			{
				disposeUnmanaged();
			}
			finally
			{
				base.Dispose(disposing: false);
			}
		}
	}
}
}
namespace msclr
{
	/// <summary>
	/// Disposes the wrapped object when the guard itself is disposed, and skips a null handle, so
	/// any IDisposable, such as the one DeferRefresh returns, can sit in a using block.
	/// </summary>
	internal class DisposeGuard : IDisposable
	{
		private IDisposable m_handle;

		public DisposeGuard(IDisposable _ptr)
		{
			m_handle = _ptr;
		}

		private void disposeHandle()
		{
			IDisposable disposable = m_handle;
			if (disposable != null)
			{
				disposable.Dispose();
			}
			GC.KeepAlive(this);
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				disposeHandle();
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
}
namespace UIFrameworkServices
{
	public class ViewSwitchingService
	{
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool getIsHistoryOrderEnabled()
		{
			// cpv is called before cpw is read; keep this order.
			Module1.cpv();
			return Module1.cpw();
		}
	}
	public class StairsAlignOptionService
	{
	}
	public class ProviderRegistrationEventArgs
	{
		private string m_providerId;

		private bool m_bRegistered;

		/// <summary>
		/// The provider id is copied into a managed string and the flag into a field here, so the
		/// args never read the native event later.
		/// </summary>
		public unsafe ProviderRegistrationEventArgs(ParametersProviderRegistrationEvent* @event)
		{
			m_providerId = new string(Module1.cho(Module1.cqb(@event)));
			m_bRegistered = Module1.cqc(@event);
		}

		public string ProviderId => m_providerId;

		public bool ProviderIsRegistered
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_bRegistered;
			}
		}
	}
	public class ParametersProviderRegistrationNETEvent
	{
		public delegate void RegistrationChangedEventHandler(ProviderRegistrationEventArgs args);

		private RegistrationChangedEventHandler m_registrationChanged;

		/// <summary>
		/// A process-wide singleton; the static notifyRegistrationChanged forwards native
		/// notifications to it.
		/// </summary>
		private static ParametersProviderRegistrationNETEvent m_dispatcher = new ParametersProviderRegistrationNETEvent();

		public static ParametersProviderRegistrationNETEvent Dispatcher => m_dispatcher;

		/// <summary>
		/// The args object is built only when at least one handler is subscribed, and the delegate
		/// is copied to a local before it is invoked.
		/// </summary>
		public virtual unsafe void NotifyRegistrationChanged(ParametersProviderRegistrationEvent* @event)
		{
			if (m_registrationChanged != null)
			{
				RegistrationChangedEventHandler registrationChanged = m_registrationChanged;
				ProviderRegistrationEventArgs args = new ProviderRegistrationEventArgs(@event);
				registrationChanged(args);
			}
			GC.KeepAlive(this);
		}

		public virtual event RegistrationChangedEventHandler RegistrationChanged
		{
			add
			{
				m_registrationChanged = (RegistrationChangedEventHandler)Delegate.Combine(m_registrationChanged, value);
				GC.KeepAlive(this);
			}
			remove
			{
				m_registrationChanged = (RegistrationChangedEventHandler)Delegate.Remove(m_registrationChanged, value);
				GC.KeepAlive(this);
			}
		}

		public static unsafe void notifyRegistrationChanged(ParametersProviderRegistrationEvent* @event)
		{
			m_dispatcher.NotifyRegistrationChanged(@event);
		}
	}
	/// <summary>
	/// Plain settings holder for an open dialog; none of its properties validate their input.
	/// </summary>
	public class AFileNavOpenDialog
	{
		private string m_fileName;

		private string m_filter;

		private string m_title;

		/// <summary>
		/// Stored as nint and exposed as IntPtr; these are the same type, so no conversion takes
		/// place.
		/// </summary>
		private nint m_parent;

		private string m_helpId;

		private bool m_needJournal;

		private bool m_needPreview;

		public string FileName
		{
			get
			{
				return m_fileName;
			}
			set
			{
				m_fileName = value;
			}
		}

		public string Filter
		{
			get
			{
				return m_filter;
			}
			set
			{
				m_filter = value;
			}
		}

		public string Title
		{
			get
			{
				return m_title;
			}
			set
			{
				m_title = value;
			}
		}

		public IntPtr Parent
		{
			get
			{
				return m_parent;
			}
			set
			{
				m_parent = value;
			}
		}

		public string HelpId
		{
			get
			{
				return m_helpId;
			}
			set
			{
				m_helpId = value;
			}
		}

		public bool NeedJournal
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_needJournal;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_needJournal = value;
			}
		}

		public bool NeedPreview
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_needPreview;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_needPreview = value;
			}
		}
	}
	/// <summary>
	/// Same settings as the open dialog, without the preview flag.
	/// </summary>
	public class AFileNavSaveDialog
	{
		private string m_fileName;

		private string m_filter;

		private string m_title;

		private nint m_parent;

		private string m_helpId;

		private bool m_needJournal;

		public string FileName
		{
			get
			{
				return m_fileName;
			}
			set
			{
				m_fileName = value;
			}
		}

		public string Filter
		{
			get
			{
				return m_filter;
			}
			set
			{
				m_filter = value;
			}
		}

		public string Title
		{
			get
			{
				return m_title;
			}
			set
			{
				m_title = value;
			}
		}

		public IntPtr Parent
		{
			get
			{
				return m_parent;
			}
			set
			{
				m_parent = value;
			}
		}

		public string HelpId
		{
			get
			{
				return m_helpId;
			}
			set
			{
				m_helpId = value;
			}
		}

		public bool NeedJournal
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_needJournal;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_needJournal = value;
			}
		}
	}
	/// <summary>
	/// Sealed holder for a frame title, a native frame pointer and two document paths, with no
	/// validation.
	/// </summary>
	public sealed class TitlePtrPathTriple
	{
		private string m_frameTitle;

		private nint m_framePtr;

		private string m_frameDocVisiblePath;

		private string m_frameDocPath;

		public string FrameTitle
		{
			get
			{
				return m_frameTitle;
			}
			set
			{
				m_frameTitle = value;
			}
		}

		public IntPtr FramePtr
		{
			get
			{
				return m_framePtr;
			}
			set
			{
				m_framePtr = value;
			}
		}

		public string FrameDocVisiblePath
		{
			get
			{
				return m_frameDocVisiblePath;
			}
			set
			{
				m_frameDocVisiblePath = value;
			}
		}

		public string FrameDocPath
		{
			get
			{
				return m_frameDocPath;
			}
			set
			{
				m_frameDocPath = value;
			}
		}
	}
	public class AppMenuService
	{
	}
	public class CommandHandlerService
	{
		public static void invokeCommandHandler(string commandId)
		{
			Module1.invokeCommandHandler(commandId);
		}
	}
	/// <summary>
	/// The default value has both Enabled and Visible false.
	/// </summary>
	public struct CanExecuteReturn
	{
		private bool m_bEnabled;

		private bool m_bVisible;

		public bool Enabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_bEnabled;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_bEnabled = value;
			}
		}

		public bool Visible
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_bVisible;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				m_bVisible = value;
			}
		}
	}
	public partial class DialogBarService
	{
		public static string getBarIdList()
		{
			return Module1.bxh();
		}

		/// <summary>
		/// Ids that match no dialog bar are skipped; each bar that is found is resized with the
		/// force flag and two zero arguments.
		/// </summary>
		public static unsafe void resizeDBar(System.Collections.Generic.List<string> arrDBars, [MarshalAs(UnmanagedType.U1)] bool bForceResize)
		{
			foreach (string arrDBar in arrDBars)
			{
				ADialogBarWrapper* ptr = findDialogBar(arrDBar);
				if (ptr != null)
				{
					Module1.ctb((ADialogBar*)ptr, bForceResize, 0L, 0L);
					*(sbyte*)Module1.bcu = 1;
				}
			}
		}

		/// <summary>
		/// The control id string is converted first. One fixed dialog id is routed to the view
		/// frame bar, and every other id is looked up as a dialog bar; if either lookup fails, the
		/// result is null.
		/// </summary>
		protected static unsafe CWnd* findControl(string strDialogId, string strControlId)
		{
			CWnd* result = null;
			uint controlId = getControlId(strControlId);
			if (strDialogId == "Dialog_Revit_ViewFrameBar")
			{
				ViewFrameBarWrapper* ptr = findViewFrameBar();
				if (ptr != null)
				{
					result = Module1.ctk((CWnd*)ptr, (int)controlId);
				}
			}
			else
			{
				ADialogBarWrapper* dialogBar = findDialogBar(strDialogId);
				if (dialogBar != null)
				{
					result = Module1.ctk((CWnd*)dialogBar, (int)controlId);
				}
			}
			return result;
		}
	}
	public class JournalService
	{
		public static void outputAppButton([MarshalAs(UnmanagedType.U1)] bool menuOpening)
		{
			Module1.cvj(menuOpening);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool isVerboseFyi()
		{
			return Module1.cvf();
		}

		/// <summary>
		/// The window handle is passed as a 64-bit integer through ToInt64; closeFloatingWindow
		/// does the same.
		/// </summary>
		public static unsafe void openFloatingWindow(nint hWnd)
		{
			Module1.cvc(((IntPtr)hWnd).ToInt64());
		}

		public static unsafe void closeFloatingWindow(nint hWnd)
		{
			Module1.cvb(((IntPtr)hWnd).ToInt64());
		}

		public static void outputComment(string comment)
		{
			Module1.journalOutputComment(comment);
		}
	}
	/// <summary>
	/// Owns a native mute object. release runs at most once, guarded by m_bDisposed, and frees the
	/// object only if the pointer is non-null; both disposal paths go through it.
	/// </summary>
	public class JournalCommandMuted : IDisposable
	{
		private bool m_bDisposed;

		private unsafe JournalCommand.MuteCommand* m_pMuted;

		private void disposeManaged()
		{
			release();
		}

		private unsafe void release()
		{
			if (!m_bDisposed)
			{
				m_bDisposed = true;
				JournalCommand.MuteCommand* pMuted = m_pMuted;
				if (pMuted != null)
				{
					Module1.cva(pMuted);
					Module1.delete(pMuted, 4uL);
				}
				GC.KeepAlive(this);
			}
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				disposeManaged();
			}
			else
			{
				release();
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
	}
	public class CommandHistoryService
	{
	}
	public class DebugModeService
	{
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool allowInHouseFunctions()
		{
			return Module1.csp();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool forceOldStartupPage()
		{
			return Module1.ForceOldStartUpPage();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool isDebugModeEnabled(string debugMode)
		{
			return Module1.isDebugModeEnabled(debugMode);
		}
	}
	public class DebugWarnService
	{
	}
	public sealed class DesignOptionData
	{
		private string m_designOptionSet;

		private string m_designOption;

		private string m_optionId;

		private string m_cmdId;

		public string DesignOptionSet
		{
			get
			{
				return m_designOptionSet;
			}
			set
			{
				m_designOptionSet = value;
			}
		}

		public string DesignOption
		{
			get
			{
				return m_designOption;
			}
			set
			{
				m_designOption = value;
			}
		}

		public string OptionId
		{
			get
			{
				return m_optionId;
			}
			set
			{
				m_optionId = value;
			}
		}

		public string CmdId
		{
			get
			{
				return m_cmdId;
			}
			set
			{
				m_cmdId = value;
			}
		}
	}
	public class DesignOptionService
	{
		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool isDesignOptionsEnabled()
		{
			return Module1.csx(Module1.getOptions());
		}
	}
	public class RevitApplicationException : Exception
	{
		/// <summary>
		/// The exception message is taken from the native exception at construction.
		/// </summary>
		public unsafe RevitApplicationException(Native.ApplicationException* nativeException)
			: base(Module1.applicationExceptionMessage(nativeException))
		{
		}
	}
	public class ExceptionService
	{
		/// <summary>
		/// Shows the error for the current desktop document and then always throws, so a call never
		/// returns normally.
		/// </summary>
		public static unsafe void displayExceptionErrorAndRethrowAsManaged(Native.ApplicationException* e)
		{
			Module1.displayExceptionError(Module1.desktopGetADocument());
			throw new RevitApplicationException(e);
		}
	}
	public class ExternalCommandHelper
	{
		/// <summary>
		/// Static and mutable, so every caller shares a single value.
		/// </summary>
		public static string ExecuteExternalCommandJournalString;

		public static string getCommandId(string journalStr)
		{
			// Returns the text strictly between the first and the last ':'. For "a:b:c" the first
			// colon is at 1 and the last at 3, so start = 2, end = 2, and the result is "b". With
			// exactly one colon at index 1, start = 2 and end = 0, so the length is -1 and
			// Substring throws. With no colon, start = 0 and end = -2, and Substring throws as
			// well.
			int start = journalStr.IndexOf(':') + 1;
			int end = journalStr.LastIndexOf(':') - 1;
			return journalStr.Substring(start, end - start + 1);
		}
	}
	public class FloatingService
	{
	}
	public class HelpService
	{
	}
	public class InfoCenterService
	{
	}
	public class ManageViewsService
	{
		public static unsafe void MDIActivate(IntPtr pChild)
		{
			Module1.desktopActivateChildFrm((CWnd*)pChild.ToPointer());
		}

		/// <summary>
		/// If the window's style (GWL_STYLE, index -16) has WS_CHILD (0x40000000), the walk follows
		/// GetParent; otherwise it follows the owner (GW_OWNER, 4). It stops when the next step is
		/// null and returns the last window reached. Example: a child control inside a dialog owned
		/// by a main frame goes control, then dialog, then frame, and returns the frame.
		/// </summary>
		private static unsafe HWND__* GetTopLevelParent(HWND__* hWnd)
		{
			HWND__* ptr = hWnd;
			HWND__* next;
			while (true)
			{
				if ((Module1.GetWindowLongW(ptr, -16) & 0x40000000) != 0)
				{
					next = Module1.GetParent(ptr);
				}
				else
				{
					next = Module1.GetWindow(ptr, 4u);
				}
				if (next == null)
				{
					break;
				}
				ptr = next;
			}
			return ptr;
		}
	}
	public sealed class PanelScheduleParamData
	{
		private string m_paramName;

		private string m_paramId;

		private string m_paramGroupName;

		public string ParamName
		{
			get
			{
				return m_paramName;
			}
			set
			{
				m_paramName = value;
			}
		}

		public string ParamId
		{
			get
			{
				return m_paramId;
			}
			set
			{
				m_paramId = value;
			}
		}

		public string ParamGroupName
		{
			get
			{
				return m_paramGroupName;
			}
			set
			{
				m_paramGroupName = value;
			}
		}
	}
	public sealed class PanelScheduleParamCategoryData
	{
		private string m_categoryName;

		private string m_categoryId;

		public string CategoryName
		{
			get
			{
				return m_categoryName;
			}
			set
			{
				m_categoryName = value;
			}
		}

		public string CategoryId
		{
			get
			{
				return m_categoryId;
			}
			set
			{
				m_categoryId = value;
			}
		}
	}
	/// <summary>
	/// Keeps ids as long values, whereas PanelScheduleParamData keeps them as strings.
	/// </summary>
	public sealed class PanelScheduleParamAndCategory
	{
		private string m_paramName;

		private long m_paramId;

		private long m_catId;

		public string ParamName
		{
			get
			{
				return m_paramName;
			}
			set
			{
				m_paramName = value;
			}
		}

		public long ParamId
		{
			get
			{
				return m_paramId;
			}
			set
			{
				m_paramId = value;
			}
		}

		public long CatId
		{
			get
			{
				return m_catId;
			}
			set
			{
				m_catId = value;
			}
		}
	}
	public class PanelScheduleParamService
	{
		/// <summary>
		/// Starts at -1 and is overwritten on each call to changeParamCategory.
		/// </summary>
		private static long m_categoryId = -1L;

		public static unsafe void changeParamCategory(long categoryId)
		{
			// If a section comes back, cwg is called on it; the category is stored whether or not
			// a section exists.
			ATableGridSection* ptr = Module1.cou(-1);
			if (ptr != null)
			{
				Module1.cwg((CWnd*)ptr);
			}
			PanelScheduleParamService.m_categoryId = categoryId;
		}
	}
	public class NameIdPair
	{
		private string m_name;

		private long m_id;

		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}

		public long Id
		{
			get
			{
				return m_id;
			}
			set
			{
				m_id = value;
			}
		}
	}
	public class PseudoSymbolPredicateService
	{
	}
	public class QuickAccessToolBarService
	{
	}
	public sealed class RecentType
	{
		private string m_familyName;

		private string m_name;

		private long m_symbolId;

		public string FamilyName
		{
			get
			{
				return m_familyName;
			}
			set
			{
				m_familyName = value;
			}
		}

		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}

		public long SymbolId
		{
			get
			{
				return m_symbolId;
			}
			set
			{
				m_symbolId = value;
			}
		}
	}
	public class RecentTypesService
	{
	}
	public class RibbonControlService
	{
	}
}
