using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using UIFramework;

namespace Autodesk.Precast.UI.Ribbon
{
	/// <summary>
	/// Implements a Revit PowerPack Ribbon for the RevitUI
	/// </summary>
	public class ZalrerioRibbon
	{

		private const string steelTab = "steel";
		/// <summary>
		/// Localised strings are read once, when the class is first used.
		/// </summary>
		private static readonly string _lclTabName = RalraNia.Localisation.Localise("tabName");
		private static readonly string _lclButtonOn = RalraNia.Localisation.Localise("strRibbonButtonOn");
		private static readonly string _lclButtonOff = RalraNia.Localisation.Localise("strRibbonButtonOff");

		private static ZalrerioRibbon _theInstance = null;
		private RvtRibbonTab rvtTabPrecast;

		public bool Initialized { get; private set; }

		private List<ZalrerioPanel> _thePanels = new List<ZalrerioPanel>();

		/// <summary>
		/// Instantiate the zalrerioRibbon.
		/// </summary>
		private ZalrerioRibbon()
		{
			// Empty handlers ensure the events are never null, so they can be raised without a
			// null check.
			TabDeactivated += dummyEvent;
			TabActivated += dummyEvent;
			TabPropertyChanged += dummyEvent;
			ThemeChanged += dummyEvent;
		}

		/// <summary>
		/// The ZalrerioRibbon singleton instance.
		/// </summary>
		public static ZalrerioRibbon Instance
		{
			get
			{
				// Reading the instance always creates and initialises the singleton, so its first
				// use must be on the UI thread once the ribbon exists.
				if (_theInstance == null)
					_theInstance = new ZalrerioRibbon();
				if (!_theInstance.Initialized)
					_theInstance.init();
				return _theInstance;
			}
		}

		/// <summary>
		/// This event is triggered when the ribbon is changed and one of the tabs are changed.
		/// </summary>
		public event PropertyChangedEventHandler TabPropertyChanged;

		/// <summary>
		/// This event is triggered when the ZalrerioTab is selected.
		/// </summary>
		public event EventHandler TabActivated;

		/// <summary>
		/// This event is triggered when the application ribbon theme is changed
		/// </summary>
		public event PropertyChangedEventHandler ThemeChanged;

		/// <summary>
		/// This event is triggered when the ZalrerioTab is deselected.
		/// </summary>
		public event EventHandler TabDeactivated;

		/// <summary>
		/// Initializes the ZalrerioRibbon singleton instance.
		/// </summary>
		public void init()
		{
			if (Initialized)
				return;
			// Set first so a second call does nothing even if the steps below fail.
			Initialized = true;
			rvtTabPrecast = new RvtRibbonTab();

			// some properties to only show the tab within the Structural disciplin and not irrelevant
			rvtTabPrecast.Id = Resources.ResGui.strPrecastTab;
			rvtTabPrecast.Name = _lclTabName;
			rvtTabPrecast.Title = _lclTabName;
			// Starts hidden; the filter in the tag decides when the application shows it.
			rvtTabPrecast.IsVisible = false;
			rvtTabPrecast.KeyTip = "PR";
			rvtTabPrecast.Tag = new ControlHelperExtension { VisibleFilter = "Family:Project & DisciplineOption:DisplayStructureTab" };

			rvtTabPrecast.PropertyChanged += theTab_PropertyChanged;
			rvtTabPrecast.Activated += theTab_Activated;
			rvtTabPrecast.Deactivated += theTab_Deactivated;
			// This subscription is never removed, so the singleton stays alive as long as the
			// application theme does.
			ApplicationTheme.CurrentTheme.PropertyChanged += onThemeChanged;

			RevitRibbonControl ribbon = RevitRibbonControl.RibbonControl;
			foreach (var item in ribbon.Tabs)
			{
				// The match ignores case. If no steel tab exists, the tab is added at the end of
				// the ribbon.
				if (item.Id.ToLower() == steelTab.ToLower())
				{
					var index = ribbon.Tabs.IndexOf(item);
					ribbon.Tabs.Insert(index + 1, rvtTabPrecast);
					return;
				}
			}
			ribbon.Tabs.Add(rvtTabPrecast);
		}

		public void addPanel(ZalrerioPanel panel)
		{
			_thePanels.Add(panel);
			// The panel converts to its Windows panel; both lists are changed together so indexes
			// stay aligned.
			rvtTabPrecast.Panels.Add(panel);
		}

		public void addPanel(ZalrerioPanel panel, int index)
		{
			// The index must be valid for both lists, from 0 to the panel count.
			_thePanels.Insert(index, panel);
			rvtTabPrecast.Panels.Insert(index, panel);
		}

		public int removePanel(ZalrerioPanel panel)
		{
			_thePanels.Remove(panel);
			// The index is read before removal so callers learn where the panel was; it is -1 if
			// it was not on the tab.
			var index = rvtTabPrecast.Panels.IndexOf(panel);
			rvtTabPrecast.Panels.Remove(panel);
			return index;
		}

		public int removePanel(string panelId)
		{
			ZalrerioPanel panel = findPanel(panelId);
			// -1 means no panel with that id was found.
			int result = -1;
			if (panel != null)
			{
				result = removePanel(panel);
			}
			return result;
		}

		/// <summary>
		/// Find a ribbonpanel with a supplied panel id.
		/// </summary>
		/// <param name="panelId">The panel id to search for</param>
		/// <returns>The found panel or null if not found.</returns>
		public ZalrerioPanel findPanel(string panelId)
		{
			// Returns the first panel if ids repeat.
			return _thePanels.FirstOrDefault(item => item.Id == panelId);
		}

		/// <summary>
		/// An event handler for rpcaribbontab deactivated.
		/// </summary>
		/// <param name="sender">The event sender</param>
		/// <param name="e">The event data</param>
		private void theTab_Deactivated(object sender, EventArgs e)
		{
			// Only real tab events with arguments are passed on.
			if (sender == null
				|| e == null
				|| !(sender is Autodesk.Windows.RibbonTab)
				)
				return;
			TabDeactivated(sender, e);
		}

		/// <summary>
		/// An event handler for rpcaribbontab activated.
		/// </summary>
		/// <param name="sender">The event sender</param>
		/// <param name="e">The event data</param>
		private void theTab_Activated(object sender, EventArgs e)
		{
			if (sender == null
				|| e == null
				|| !(sender is Autodesk.Windows.RibbonTab)
				)
				return;
			TabActivated(sender, e);
		}

		/// <summary>
		/// An event handler for rpcaribbontab property changed.
		/// </summary>
		/// <param name="sender">The event sender</param>
		/// <param name="e">The event data</param>
		private void theTab_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (sender == null
				|| e == null
				|| !(sender is Autodesk.Windows.RibbonTab)
				|| string.IsNullOrEmpty(e.PropertyName)
				)
				return;
			TabPropertyChanged(sender, e);
		}

		/// <summary>
		/// Handles the application theme changed event
		/// </summary>
		/// <remarks>
		/// Translates the event into a .Net system event.
		/// </remarks>
		/// <param name="sender"></param>
		/// <param name="e">the .Net event arguments where property name indicates
		/// the theme settings that changed</param>
		private void onThemeChanged(
			object sender, PropertyChangedEventArgs e)
		{
			// Other theme property changes are ignored.
			if (e.PropertyName == "ApplicationCurrentThemeChanged")
				ThemeChanged(sender, e);
		}

		public static void dummyEvent(object sender, object e) { }

		internal void clear()
		{
			rvtTabPrecast.Panels.Clear();
			_thePanels.Clear();
		}

		public ZalrerioRibbonButton infoField
		{ get; set; }

		public void activatePanels(bool active)
		{
			// Disables or enables every panel on the tab, not just the ones recorded here.
			foreach (var panel in rvtTabPrecast.Panels)
			{
				panel.IsEnabled = active;
			}
		}

		/// <summary>
		/// Gets the Zalrerio ribbontab identifier
		/// </summary>
		public string Id
		{
			// Throws if init has not run, because the tab does not exist yet.
			get { return rvtTabPrecast.Id; }
		}

		/// <summary>
		/// Gets or sets if the ribbon tab is visible
		/// </summary>
		public bool IsVisible
		{
			get
			{
				if (rvtTabPrecast == null)
					return false;
				return rvtTabPrecast.IsVisible;
			}
			set
			{
				if (rvtTabPrecast == null)
					return;
				rvtTabPrecast.IsVisible = value;
			}
		}

		/// <summary>
		/// Gets or sets if the tab is contextual
		/// </summary>
		public Boolean IsContextualTab
		{
			get
			{
				if (rvtTabPrecast == null)
					return false;
				return rvtTabPrecast.IsContextualTab;
			}
			set
			{
				if (rvtTabPrecast == null)
					return;
				rvtTabPrecast.IsContextualTab = value;
			}
		}

		/// <summary>
		/// Gets or sets if the tab is a merged contextual tab
		/// </summary>
		public Boolean IsMergedContextualTab
		{
			get
			{
				if (rvtTabPrecast == null)
					return false;
				return rvtTabPrecast.IsMergedContextualTab;
			}
			set
			{
				if (rvtTabPrecast == null)
					return;
				rvtTabPrecast.IsMergedContextualTab = value;
			}
		}
	}
}
