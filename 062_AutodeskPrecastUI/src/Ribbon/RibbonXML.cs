/*
 * Builds the Precast ribbon from an XML document: readFromXML finds the "commands" section,
 * optionally clears ZalrerioRibbon, then walks every "panel", whose "Group" elements become
 * slide-outs, buttons, pulldowns, split buttons, stacks, combo boxes or toggle buttons. Buttons
 * inside groups are only references by buttonId; loadSimpleButtonRef resolves each to its full
 * definition under the first "commands" element. Panels and groups carrying a "requires" attribute
 * are skipped unless the named DLLs exist next to the install path. Images are loaded from the
 * ResGui resources with a dark or light suffix matching the current theme. Problems are appended
 * to the Pelrivo.log file in the temp folder.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using RalraNia;
using Autodesk.Revit.UI;
using Jalranix.ZALRERIO;
using System.Diagnostics.CodeAnalysis;

namespace Autodesk.Precast.UI.Ribbon
{
	/// <summary>
	/// Extension helpers for reading XML text and appending to the temp-folder log file.
	/// </summary>
	static class Thisext
	{
		/// <summary>
		/// Null, empty and whitespace-only strings all become null and anything else is trimmed,
		/// e.g. "  Wall " gives "Wall" and "   " gives null, so callers can test for null alone.
		/// </summary>
		public static string trimToNull(this string _this)
		{
			if (_this == null)
			{
				return null;
			}

			if (string.IsNullOrWhiteSpace(_this))
				return null;
			return _this.Trim();
		}

		public static XElement getElement(this XElement _this, String name)
		{
			XElement retVal = null;
			try
			{
				// Descendants searches at any depth, so a nested element with the same name can be
				// found before or instead of a direct child.
				var elements = _this
				.Descendants(name)
				.Select(element => element)
				;
				retVal = elements.FirstOrDefault();
			}
			catch (Exception e)
			{
				e.printException();
			}
			return retVal;
		}

		public static void printException(this Exception e)
		{
			// Appends to the same log file that RibbonUIManager.createRibbon recreates when the
			// add-in loads.
			FileInfo logfi = new FileInfo(Path.GetTempPath() + "\\Pelrivo.log");
			StreamWriter logWriter = logfi.AppendText();
			logWriter.WriteLine(e.Message);
			logWriter.WriteLine(e.StackTrace);
			logWriter.Close();
		}

		public static void printMessage(this String s)
		{
			FileInfo logfi = new FileInfo(Path.GetTempPath() + "\\Pelrivo.log");
			StreamWriter logWriter = logfi.AppendText();
			logWriter.WriteLine(s);
			logWriter.Close();
		}

		public static string getElementString(this XElement _this, String name)
		{
			//try to find it as child element of node
			var element = _this.getElement(name);
			if (element == null)
			{
				return null;
			}
			else
			{
				// The explicit string cast returns the element's text content, including the text
				// of any nested elements.
				return (string)element;
			}
		}
	}


	public static class CreateUiFromXML
	{
		public static string ActivePath { get; set; }

		/// <summary>
		/// Fully qualified command class names that ignoreCmdsUnderDebug compares against a
		/// definition's classname.
		/// </summary>
		const String swapCmd = "Jalranix.ZALRERIO.Commands.CmdSwapElements";
		const String alongLineCmd = "Jalranix.ZALRERIO.Commands.CmdPlaceOnLine";
		const String verticalConnCmd = "Jalranix.ZALRERIO.Commands.CmdDowelsAndTubes";
		const String openingReinfCmd = "Jalranix.ZALRERIO.Commands.CmdOpeningReinforcement";
		const String positioningCmd = "Jalranix.ZALRERIO.Commands.CmdPositioning";

		[System.Runtime.InteropServices.DllImport("gdi32.dll")]
		private static extern bool DeleteObject(IntPtr hObject);

		public static bool readFromXML(XDocument xDoc, bool clear = true)
		{
			try
			{
				// A null document gives false without touching the ribbon.
				if (xDoc == null)
					return false;

				// First() throws when there is no "commands" element, which lands in the catch
				// below and makes the method return false before the ribbon is cleared.
				var elements = xDoc
				.Descendants("commands")
				.First()
				;

				var zalrerioRibbon = ZalrerioRibbon.Instance;
				// With clear set to false, the panels are added to those already on the ribbon.
				if (clear)
				{
					zalrerioRibbon.clear();
				}

				var panels = xDoc
				.Descendants("panel")
				.Select(element => element)
				;
				foreach (var panel in panels)
				{
					loadPanel(panel);
				}

				//final state is visible and non-contextual
				zalrerioRibbon.IsVisible = true;
				zalrerioRibbon.IsContextualTab = false;
				zalrerioRibbon.IsMergedContextualTab = false;

				return true;
			}
			catch (Exception e)
			{
				FileInfo logfi = new FileInfo(Path.GetTempPath() + "\\Pelrivo.log");
				StreamWriter logWriter = logfi.AppendText();
				logWriter.WriteLine(e.Message);
				logWriter.WriteLine(e.StackTrace);
				logWriter.Close();
			}
			// Only reached when an exception was caught and logged.
			return false;
		}

		public static void loadPanel(XElement panel)
		{
			var zalrerioRibbon = ZalrerioRibbon.Instance;

			// Precondition: every panel carries a panelId attribute, since its Value is read
			// without a null check.
			var panelId = panel.Attribute("panelId").Value.trimToNull();
			var uiNameElement = panel.getElementString("UIName");
			var uiName = uiNameElement.trimToNull();
			var descriptionNode = panel.getElementString("Description");
			var description = descriptionNode.trimToNull();
			var isVersion = panel.Attribute("isVersion");
			if (isVersion != null && isVersion.Value.Equals("true", StringComparison.OrdinalIgnoreCase))
			{
				uiName += " (Precast Tools " + typeof(CreateUiFromXML).Assembly.GetName().Version.ToString() + ")";
			}

			// The requirements test follows the name reads, so a panel with no panelId fails even
			// when it would be skipped.
			if (!checkRequirements(panel))
			{
				return;
			}

			ZalrerioPanel itPanel = new ZalrerioPanel(zalrerioRibbon, panelId, uiName, description);
			// The panel is registered before its groups are loaded because the group loaders add
			// their items straight into it.
			zalrerioRibbon.addPanel(itPanel);

			var groups = panel.Descendants("Group");
			foreach (var group in groups)
			{
				loadGroup(itPanel, group);
			}

			// A panel that ends up empty, for example because every group failed its requirements
			// or every button was filtered out, is taken off the ribbon again.
			if (itPanel.UIPanel.GetItems().none())
			{
				zalrerioRibbon.removePanel(itPanel);
			}
		}

		private static bool checkRequirements(XElement panel)
		{
			var requires = panel.Attribute("requires");
			if (requires != null)
			{
				var rs = requires.Value;
				// The list is split on commas only and the parts are not trimmed, so "A,B" checks
				// A.dll and B.dll while "A, B" checks a file name beginning with a space.
				String[] requiredAssemblies = rs.Split(',');
				String insP = getInstallPath();
				foreach (String rassemblyName in requiredAssemblies)
				{
					var fullPath = insP + rassemblyName + ".dll";
					// The first missing DLL makes the whole element be skipped.
					if (!File.Exists(fullPath))
					{
						return false;
					}
				}
			}
			return true;
		}

		private static String getInstallPath()
		{
			var insP = typeof(CreateUiFromXML).Assembly.Location;

			// When the assembly location is not an existing directory, the folder containing the
			// assembly file is used instead.
			if (!Directory.Exists(insP))
			{
				insP = AssemblyDirectory;
			}

			// A trailing backslash is guaranteed so callers can append a file name directly.
			if (!insP.EndsWith("\\"))
				insP += "\\";
			return insP;
		}

		/// <summary>
		/// Conditional("DEBUG") removes every call to this method from builds without the DEBUG
		/// symbol.
		/// </summary>
		[SuppressMessage("CodeQuality", "IDE0051:Remove unused private members", Justification = "<Pending>")]
		[System.Diagnostics.Conditional("DEBUG")]
		private static void loadProjectDataDisplay(ZalrerioPanel itPanel)
		{
			itPanel.addSlideOut();

			var insP = getInstallPath();
			insP += "ItGui.dll";
			var ddButton = new ZalrerioRibbonButton(
				"itprojectdatadisplay",
				"project data",
				insP,
				"ItCmdLoadPDFFile",
				"http://www.vendor.example");
			itPanel.addItem(ddButton);
			ddButton.Enabled = false;
			// The disabled button is also stored on the ribbon as its infoField.
			ZalrerioRibbon.Instance.infoField = ddButton;
		}


		public static void loadGroup(ZalrerioPanel panel, XElement group)
		{
			if (!checkRequirements(group))
			{
				return;
			}

			// The first groupType element found at any depth decides the group's kind, and First()
			// throws when there is none.
			String groupType = (string)group.Descendants("groupType").Select(element => element).First();
			switch (groupType)
			{
				case "SlideOut": panel.addSlideOut(); break;

				case "SimpleButton":
					// A SimpleButton group uses only its first Button reference.
					var button = group.Descendants("Button")
						.Select(element => element)
						.First();
					loadSimpleButtonRef(panel, button);
					break;

				case "PulldownButton":
					loadPulldownButton(panel, group);
					break;

				case "SplitButton":
					loadSplitButton(panel, group);
					break;

				case "StackedButtons":
					loadStackedButton(panel, group);
					break;

				case "ComboBox":
					loadCombobox(panel, group);
					break;

				case "ToggleButton":
					loadToggleButton(panel, group);
					break;

				// Unknown group types are logged and add nothing to the panel.
				default:
					FileInfo logfi = new FileInfo(Path.GetTempPath() + "\\Pelrivo.log");
					StreamWriter logWriter = logfi.AppendText();
					logWriter.WriteLine("unknown grouptype: " + groupType);
					logWriter.Close();
					break;
			}
		}

		private static void loadToggleButton(ZalrerioPanel panel, XElement group)
		{
			string buttonId = ((string)group.Attribute("buttonId")).trimToNull();
			// Missing required values are only logged, and construction carries on with null in
			// their place.
			if (buttonId == null)
			{
				"Error: Button-Definition must have an ID (Element 'buttonId' not found)".printMessage();
			}

			var name = group.getElementString("Name").trimToNull();
			if (name == null)
			{
				("Error: Button-Definition " + buttonId + " must have a name (Element 'name' not found)").printMessage();
			}

			var uiname = group.getElementString("UIName").trimToNull();
			if (uiname == null)
			{
				("Error: Button-Definition " + buttonId + " must have an uiname (Element 'uiname' not found)").printMessage();
			}

			var uiname2 = group.getElementString("UIName2").trimToNull();
			if (uiname2 == null)
			{
				("Error: ToggleButton-Definition " + buttonId + " must have a name2 (Element 'UIName2' not found)").printMessage();
			}

			var assemblyName = group.getElementString("assemblyname").trimToNull();
			if (assemblyName == null)
			{
				("Error: Button-Definition " + buttonId + " must have an assembly name (Element 'assemblyname' not found)").printMessage();
			}

			var className = group.getElementString("classname").trimToNull();
			if (className == null)
			{
				("Error: Button-Definition " + buttonId + " must have a class name (Element 'classname' not found)").printMessage();
			}

			var availabilityClassName = group.getElementString("availabilityClassname").trimToNull();
			var description = group.getElementString("description").trimToNull();
			var tooltip = group.getElementString("tooltip").trimToNull();
			var tooltipImageName = group.getElementString("tooltipImageName").trimToNull();
			var helpLink = group.getElementString("helpLink").trimToNull();


			// A leading "@" marks a path to use as written, e.g. "@C:\Tools\Cmd.dll" becomes
			// "C:\Tools\Cmd.dll". Any other value is tried after the assembly location first, then
			// under AssemblyDirectory, which becomes the result even when that file does not exist
			// either.
			if (assemblyName.StartsWith("@"))
				assemblyName = assemblyName.Substring(1);
			else
			{
				var insP = typeof(CreateUiFromXML).Assembly.Location;
				if (!insP.EndsWith("\\"))
					insP += "\\";
				var path2 = insP + assemblyName;
				if (!File.Exists(path2))
				{
					path2 = AssemblyDirectory + "\\" + assemblyName;
				}
				assemblyName = path2;
			}

			var imageNameBig = group.getElementString("imageNameBig").trimToNull();
			var imageNameSmall = group.getElementString("imageNameSmall").trimToNull();
			// The second pair of images goes with UIName2, so the toggle button's other state has
			// its own text and icons.
			var imageNameBig2 = group.getElementString("imageNameBig2").trimToNull();
			var imageNameSmall2 = group.getElementString("imageNameSmall2").trimToNull();

			var bmBig = GetImage(imageNameBig);
			var bmSmall = GetImage(imageNameSmall);
			var bmBig2 = GetImage(imageNameBig2);
			var bmSmall2 = GetImage(imageNameSmall2);
			var bmTooltip = GetImage(tooltipImageName);

			var toggleButton = new ItRibbonToggleButton(
				name,
				uiname,
				description,
				tooltip,
				assemblyName,
				className,
				availabilityClassName,
				bmBig, bmSmall,
				bmTooltip,
				uiname2,
				bmBig2, bmSmall2,
				helpLink
				);

			// The resource names are kept so ZalrerioImageItem can reload the theme-specific
			// images when the theme changes.
			toggleButton.LargeImageName = imageNameBig;
			toggleButton.SmallImageName = imageNameSmall;
			toggleButton.ToolTipImageName = tooltipImageName;
			panel.addItem(toggleButton);
		}

		/// <summary>
		/// ZalrerioItemStack keeps at most three items, so a fourth Button replaces the third.
		/// </summary>
		public static void loadStackedButton(ZalrerioPanel panel, XElement group)
		{
			// Each Button in the group is a reference resolved through loadSimpleButtonRef, in
			// document order, and the stack reaches the panel only after it has been filled.
			ZalrerioItemStack stackedButton = new ZalrerioItemStack();
			var buttons = group.Descendants("Button");
			foreach (var button in buttons)
			{
				loadSimpleButtonRef(stackedButton, button);
			}
			panel.addItem(stackedButton);
		}

		public static void loadSplitButton(ZalrerioPanel panel, XElement group)
		{
			var name = group.getElementString("Name").trimToNull();
			var uiname = group.getElementString("UIName").trimToNull();
			var rememberLast = group.getElementString("RememberLastButton").trimToNull();
			var button = new ItRibbonSplitButton(name, uiname);
			// Only the exact lowercase text "true" turns this on, so "True" leaves it off, unlike
			// the case-insensitive isVersion check.
			button.RememberLastClickedButton = ("true" == rememberLast);
			// The split button is added to the panel before its buttons, which are then added to
			// the split button itself.
			panel.addItem(button);

			var buttons = group.Descendants("Button");
			foreach (var singleButton in buttons)
			{
				loadSimpleButtonRef(button, singleButton);
			}
		}

		public static void loadPulldownButton(ZalrerioPanel panel, XElement group)
		{
			var name = group.getElementString("Name").trimToNull();
			var uiname = group.getElementString("UIName").trimToNull();
			var description = group.getElementString("description").trimToNull();
			var tooltip = group.getElementString("tooltip").trimToNull();
			var imageNameBig = group.getElementString("imageNameBig").trimToNull();
			var imageNameSmall = group.getElementString("imageNameSmall").trimToNull();
			var tooltipImageName = group.getElementString("tooltipImageName").trimToNull();
			var bmBig = GetImage(imageNameBig);
			var bmSmall = GetImage(imageNameSmall);
			var bmTooltip = GetImage(tooltipImageName);
			var pulldownButton = new ZalrerioPulldownButton(name, uiname, description, tooltip, bmBig, bmSmall, bmTooltip);
			pulldownButton.LargeImageName = imageNameBig;
			pulldownButton.SmallImageName = imageNameSmall;
			pulldownButton.ToolTipImageName = tooltipImageName;
			// The pulldown is placed on the panel first, then filled with its referenced buttons.
			panel.addItem(pulldownButton);

			var buttons = group.Descendants("Button");
			foreach (var button in buttons)
			{
				loadSimpleButtonRef(pulldownButton, button);
			}
		}

		public static System.Windows.Media.ImageSource GetImage(string filename)
		{
			// Returns null for a null name and for a name that has neither a themed nor a plain
			// resource, so callers must accept null images.
			if (filename.isNull())
			{
				return null;
			}
			var testfilename = filename;
			System.Drawing.Bitmap bm = null;

			// Both dark themes are detected by comparing the active tab background colour.
			// Example: "wall" in a dark theme tries "wall_dark" first, then falls back to "wall".
			if (UIFramework.ApplicationTheme.CurrentTheme.ActiveTabBackgroundColor == UIFramework.ApplicationTheme.DarkTheme.ActiveTabBackgroundColor ||
				UIFramework.ApplicationTheme.CurrentTheme.ActiveTabBackgroundColor == UIFramework.ApplicationTheme.FullDarkTheme.ActiveTabBackgroundColor)
			{
				testfilename += "_dark";
			}
			else
			{
				testfilename += "_light";
			}
			bm = Autodesk.Precast.UI.Resources.ResGui.ResourceManager.GetObject(testfilename, Autodesk.Precast.UI.Resources.ResGui.Culture) as System.Drawing.Bitmap;
			if (bm.isNull())
			{
				bm = Autodesk.Precast.UI.Resources.ResGui.ResourceManager.GetObject(filename, Autodesk.Precast.UI.Resources.ResGui.Culture) as System.Drawing.Bitmap;
			}
			if (bm.isNull())
			{
				return null;
			}
			// GetHbitmap creates a GDI bitmap handle that is not freed by the garbage collector,
			// so the finally block deletes it and disposes the Bitmap after WPF has made its copy.
			var hBitmap = bm.GetHbitmap();
			try
			{
				return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
						hBitmap,
						System.IntPtr.Zero,
						System.Windows.Int32Rect.Empty,
						System.Windows.Media.Imaging.BitmapSizeOptions.FromWidthAndHeight(bm.Width, bm.Height)
					);
			}
			finally
			{
				DeleteObject(hBitmap);
				bm.Dispose();
			}
		}

		public static void loadSimpleButtonRef(IItemGroup buttonContainer, XElement button)
		{
			if (button == null)
			{
				FileInfo logfi = new FileInfo(Path.GetTempPath() + "\\Pelrivo.log");
				StreamWriter logWriter = logfi.AppendText();
				logWriter.WriteLine("no button def found");
				logWriter.Close();
				return;
			}
			// The definition lookup searches the whole document the reference belongs to.
			XDocument xDoc = button.Document;

			var buttonId = ((string)button.Attribute("buttonId")).trimToNull();
			if (buttonId == null)
			{
				"Error: Button-Referenz must have an ID (Element 'buttonId' not found)".printMessage();
			}

			var elements = xDoc
				.Descendants("commands")
					;
			var def = elements.First();

			var buttons = def
				.Descendants("Button")
				;

			// Both sides are trimmed before comparing, and a reference without an id matches
			// definitions that also have none, because null equals null.
			var buttonsWithId = buttons.Where(element => ((string)element.Attribute("buttonId")).trimToNull() == buttonId);
			// First() throws when no definition carries the referenced id.
			var buttonDefinition = buttonsWithId.First();
			loadSimpleButtonDef(buttonContainer, buttonDefinition);
		}

		public static void loadSimpleButtonDef(IItemGroup buttonContainer, XElement buttonDefinition)
		{
			string buttonId = ((string)buttonDefinition.Attribute("buttonId")).trimToNull();
			if (buttonId == null)
			{
				"Error: Button-Definition must have an ID (Element 'buttonId' not found)".printMessage();
			}


			// Definitions use lowercase element names such as "name" and "uiname", while toggle
			// button groups use "Name" and "UIName"; XML names are case-sensitive.
			var name = buttonDefinition.getElementString("name").trimToNull();
			if (name == null)
			{
				("Error: Button definition " + buttonId + " must have a name (Element 'name' not found)").printMessage();
			}

			var uiname = buttonDefinition.getElementString("uiname").trimToNull();
			if (uiname == null)
			{
				("Error: Button definition " + buttonId + " must have a name (Element 'uiname' not found)").printMessage();
			}

			var assemblyName = buttonDefinition.getElementString("assemblyname").trimToNull();
			if (assemblyName == null)
			{
				("Error: Button definition " + buttonId + " must have an assembly (Element 'assemblyname' not found)").printMessage();
			}

			var className = buttonDefinition.getElementString("classname").trimToNull();
			if (className == null)
			{
				("Error: Button-Definition " + buttonId + " must have a class name (Element 'classname' not found)").printMessage();
			}

			// A command switched off in DbgModesContainer adds no button at all, which can leave a
			// panel empty and get it removed in loadPanel.
			if (ignoreCmdsUnderDebug(className))
			{
				return;
			}
			var availabilityClassName = buttonDefinition.getElementString("availabilityClassname").trimToNull();
			var imageNameBig = buttonDefinition.getElementString("imageNameBig").trimToNull();
			var imageNameSmall = buttonDefinition.getElementString("imageNameSmall").trimToNull();
			var description = buttonDefinition.getElementString("description").trimToNull();
			var tooltip = buttonDefinition.getElementString("tooltip").trimToNull();
			var tooltipImageName = buttonDefinition.getElementString("tooltipImageName").trimToNull();
			var helpLink = buttonDefinition.getElementString("helpLink").trimToNull();
			var keytip = buttonDefinition.getElementString("keytip").trimToNull();

			// Same "@" and fallback path resolution as in loadToggleButton.
			if (assemblyName.StartsWith("@"))
				assemblyName = assemblyName.Substring(1);
			else
			{
				var insP = typeof(CreateUiFromXML).Assembly.Location;
				if (!insP.EndsWith("\\"))
					insP += "\\";
				var path2 = insP + assemblyName;
				if (!File.Exists(path2))
				{
					path2 = AssemblyDirectory + "\\" + assemblyName;
				}
				assemblyName = path2;
			}

			var bmBig = GetImage(imageNameBig);
			var bmSmall = GetImage(imageNameSmall);
			var bmTooltip = GetImage(tooltipImageName);
			var button = new ZalrerioRibbonButton(
				name,
				uiname,
				description,
				tooltip,
				assemblyName,
				className,
				availabilityClassName,
				bmBig,
				bmSmall,
				bmTooltip,
				helpLink
				);
			buttonContainer.addItem(button);
			button.LargeImageName = imageNameBig;
			button.SmallImageName = imageNameSmall;
			button.ToolTipImageName = tooltipImageName;
			// Key tips are only set when the container is a panel; buttons in stacks, pulldowns
			// and split buttons get none.
			var panel = buttonContainer as ZalrerioPanel;
			if (panel != null)
			{
				var items = panel.Panel.Source.Items;
				if (items.any())
				{
					// The button added just above is expected to be the last item of the panel
					// source, so the key tip is set on that item.
					items.Last().KeyTip = keytip;
				}
			}
		}

		public static void loadCombobox(ZalrerioPanel panel, XElement comboDef)
		{
			String name = comboDef.getElementString("Name").trimToNull();
			if (name == null)
			{
				"error: Combobox must have a name (Element 'Name' not found)".printMessage();
			}
			var combo = new ZalrerioRibbonComboBox(name, null);
			panel.addItem(combo);

			// Elements reads only direct "item" children, unlike the Descendants searches used
			// elsewhere.
			var items = comboDef.Elements("item");
			foreach (var item in items)
			{
				addItem(combo, item);
			}
		}

		public static string AssemblyDirectory
		{
			get
			{
				// The directory that holds this assembly's file, without a trailing separator.
				FileInfo fi = new FileInfo(typeof(CreateUiFromXML).Assembly.Location);
				DirectoryInfo di = fi.Directory;
				return di.FullName;
			}
		}
		private static void addItem(ZalrerioRibbonComboBox box, XElement item)
		{
			var sepAtt = item.Attribute("separate");
			// A separate="true" item, compared without case, becomes a separator entry and its
			// other content is ignored.
			if ((sepAtt != null) && (sepAtt.Value.Equals("true", StringComparison.OrdinalIgnoreCase)))
			{
				var separator = new ZalrerioRibbonComboboxItem(true);
				box.addItem(separator);
				return;
			}
			var comboItem = new ZalrerioRibbonComboboxItem();
			var name = item.getElementString("name").trimToNull();
			if (name == null)
			{
				"Error: ComboboxItem must have a name (Element 'name' not found)".printMessage();
			}
			// Without a uiname the internal name is shown, e.g. name "C30" alone displays "C30".
			var uiname = item.getElementString("uiname").trimToNull() ?? name;
			var itemData = new ComboBoxMemberData(name, uiname);
			comboItem.ItemData = itemData;
			box.addItem(comboItem);
		}

		private static bool ignoreCmdsUnderDebug(string cmdName)
		{
			// Returns true only when the class name matches one of the five command constants and
			// that command's flag in DbgModesContainer is off; every other command is kept.
			if (!DbgModesContainer.Instance().CmdSwapParts &&
				cmdName == swapCmd)
			{
				return true;
			}
			if (!DbgModesContainer.Instance().CmdComponentAlongLine &&
				cmdName == alongLineCmd)
			{
				return true;
			}
			if (!DbgModesContainer.Instance().CmdVerticalConnections &&
				cmdName == verticalConnCmd)
			{
				return true;
			}
			if (!DbgModesContainer.Instance().CmdOpeningReinforcement &&
				cmdName == openingReinfCmd)
			{
				return true;
			}
			if (!DbgModesContainer.Instance().AssemblyNumbering &&
				cmdName == positioningCmd)
			{
				return true;
			}
			return false;
		}
	}
}
