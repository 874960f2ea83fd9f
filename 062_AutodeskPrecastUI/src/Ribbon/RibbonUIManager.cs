using System;
using System.Globalization;
using System.IO;
using System.Windows.Interop;
using RalraNia;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Jalranix.ZALRERIO;
using Autodesk.Windows;
using UIFramework;
using Autodesk.Precast.UI.Resources;
using Button = Autodesk.Windows.RibbonButton;

namespace Autodesk.Precast.UI.Ribbon
{
	public class RibbonUIManager
	{
		public const string ButtonUpdate = "CustomCtrl_%PanelParts%PRECAST_INTERNAL_UPDATE";

		public Result OnShutdown(UIControlledApplication application)
		{
			return Result.Succeeded;
		}

		/// <summary>
		/// When the precast tab already exists, startup does nothing and neither the handler nor
		/// the ribbon is added again.
		/// </summary>
		public Result OnStartup(UIControlledApplication app)
		{
			// Don't use "ComponentManager.Ribbon" (Revit 2016 API) it's probably empty. 
			// ComponentManager.Ribbon is the one for the Ribbon tabs (like "Revit" "Massing & Site" ...)
			RibbonTab precastTab = RevitRibbonControl.RibbonControl.FindTab(ResGui.strPrecastTab);

			//If the precast tab is already created we don't do anything
			if (null != precastTab)
			{
				return Result.Succeeded;
			}

			// The handler is attached before the ribbon is built, so the splash screen can be
			// closed once the application has finished initialising.
			app.ControlledApplication.ApplicationInitialized += new EventHandler<ApplicationInitializedEventArgs>(ControlledApplication_ApplicationInitialized);

			createRibbon();

			return Result.Succeeded;
		}

		public void createRibbon()
		{
			try
			{
				//always delete and recreate the logfile on loading the addIn
				FileInfo logfi2 = new FileInfo(Path.GetTempPath() + "\\Pelrivo.log");
				if (logfi2.Exists)
				{
					logfi2.Delete();
				}
				logfi2.CreateText().Close();
			}
			catch
			{
				//we don't now what happens.. silent
			}
			createRibbonImpl();
			HideUpdateButton();
		}

		void createRibbonImpl()
		{
			var ci = new CultureInfo(Localisation.Local);
			var doc = RibbonResources.GetMainRibbon(ci);
			CreateUiFromXML.readFromXML(doc);
		}

		// default to true because initial xml loading creates new panel and button which needs to show immediately
		public static void TogglePrecastRibbon(bool enabled = true)
		{
			var ribbon = ZalrerioRibbon.Instance;
			if (ribbon.isNull())
			{
				return;
			}
			ribbon.activatePanels(enabled);
		}

		object mlock = new object();
		private void ControlledApplication_ApplicationInitialized(object sender, ApplicationInitializedEventArgs e)
		{
			// The ready flag together with the lock makes sure the splash screen is closed only
			// once.
			lock (mlock)
			{
				if (ready)
				{
					return;
				}

				ready = true;

				if (SplashForm.instance.splashStarted)
				{
					((System.Windows.Forms.Control)SplashForm.instance).Invoke(new Action(
						() =>
						{
							SplashForm.instance.Close();
						}
					));
				}
			}
		}

		private void showSplashScreen()
		{
			var splasheScreen = SplashForm.instance;
			splasheScreen.ShowSplash();
		}

		void HideUpdateButton()
		{
			// The update button is looked up in the main ribbon by its fixed id; when it is
			// missing, nothing happens.
			var updateButton = ComponentManager.Ribbon.FindItem(ButtonUpdate, false) as Button;
			if (updateButton.isNotNull())
			{
				updateButton.IsVisible = false;
			}
		}

		public static void InvokeUpdateButton()
		{
			try
			{
				var updateButton = ComponentManager.Ribbon.FindItem(ButtonUpdate, false) as Button;
				if (updateButton.isNotNull())
				{
					updateButton.CommandHandler.Execute(updateButton);
				}
			}
			catch
			{
				Jalranix.ZALRERIO.ItDebug.assert(false, "Update button invoke failed. Investigate ASAP.");
				//logging should suffice
			}
		}

		bool ready = false;
	}
}
