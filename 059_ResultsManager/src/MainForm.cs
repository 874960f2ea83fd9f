/*
 * Lists the results packages of one Revit document in a grid, with one row per package GUID,
 * merging local packages stored in the document with remote descriptors offered by results
 * providers. Initialize binds the document and subscribes to static results and provider events.
 * AddItemsInfo fills the grid. The event handlers marshal to the UI thread with Invoke and then
 * add, refill or remove rows. Selecting a row updates the description and the buttons, and queues
 * work on Executor that hides and unhides elements in a shared preview 3D view and exports it to a
 * cached temporary JPEG. Downloads run on background threads tracked in theThreads and report
 * progress as percentage text in the location column, which the cell painter draws as a bar;
 * closing cancels them and cleans up views and images.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ResultsBuilder;
using Autodesk.Revit.DB.ResultsBuilder.RemoteResults;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using ResultsExploration.Common;
using Form = System.Windows.Forms.Form;
using Panel = System.Windows.Forms.Panel;
using Color = System.Drawing.Color;
using Timer = System.Windows.Forms.Timer;
using TaskDialog = Autodesk.Revit.UI.TaskDialog;
using TaskDialogIcon = Autodesk.Revit.UI.TaskDialogIcon;

namespace ResultsManager
{
	public class MainForm : Form
	{
		/// <summary>
		/// Scales row and header heights by the vertical DPI factor, then splits the grid's client
		/// width so that model, analysis, created and provider each get 17%, status gets a fixed
		/// 100 DPI-scaled pixels, and location gets the rest. The type column is not part of this
		/// subtraction.
		/// </summary>
		public MainForm()
		{
			// Kept true until construction ends so the SelectionChanged handler ignores selection
			// events raised while the grid is being built.
			initializing = true;
			InitializeComponent();
			var rowHeight = mainDataGridView.RowTemplate.Height;
			mainDataGridView.RowTemplate.Height = (int)(rowHeight * ScreenResolution.GetDpiFactor(ScreenResolution.DIR.DIR_Y));
			rowHeight = mainDataGridView.ColumnHeadersHeight;
			mainDataGridView.ColumnHeadersHeight = (int)(rowHeight * ScreenResolution.GetDpiFactor(ScreenResolution.DIR.DIR_Y));
			var downloadStatusWidth = (int)(100 * ScreenResolution.GetDpiFactor(ScreenResolution.DIR.DIR_Y));
			var colWidth = mainDataGridView.ClientSize.Width;
			ColModel.Width = (int)(0.17 * colWidth);
			ColAnalysis.Width = (int)(0.17 * colWidth);
			ColCreated.Width = (int)(0.17 * colWidth);
			ColStatus.Width = downloadStatusWidth;
			ColProvider.Width = (int)(0.17 * colWidth);
			// Worked example: client width 1000 at factor 1 gives 170 for each of the four
			// percentage columns (680), 100 for status and 5 of free space, so location = 1000 -
			// 785 = 215, which also becomes the lower bound FitColumnLocation keeps.
			ColLocation.Width = colWidth - (ColModel.Width + ColAnalysis.Width + ColCreated.Width + ColStatus.Width + ColProvider.Width + CLIENT_COLUMN_FREE_SPACE);
			colLocationMinWidth = ColLocation.Width;
			// The minimum width keeps the window chrome plus the model, analysis and created
			// columns; the minimum height removes the description box and its label plus 5 scaled
			// pixels.
			MinimumSize = new Size(Size.Width - mainDataGridView.Width + ColModel.Width + ColAnalysis.Width + ColCreated.Width, Size.Height - packageDescription.Size.Height - packageDescriptionLabel.Size.Height - (int)(5 * ScreenResolution.GetDpiFactor(ScreenResolution.DIR.DIR_Y)));
			// Automatic sort mode lets header clicks sort every column, and the ordering itself
			// comes from mainDataGridView_SortCompare.
			foreach (DataGridViewColumn col in mainDataGridView.Columns)
				mainDataGridView.Columns[col.Name].SortMode = DataGridViewColumnSortMode.Automatic;
			exploreCurrent = new KeyValuePair<bool, Guid>(false, Guid.Empty);
			theThreads = new List<KeyValuePair<Guid, System.Threading.Thread>>();
			viewsImages = new List<KeyValuePair<Guid, string>>();
			elementsImages = new List<KeyValuePair<List<ElementId>, string>>();
			initializing = false;
		}

		/// <summary>
		/// Can be called again to rebind the form to another document or to null. With null,
		/// remoteResultsAccess is cleared but the events are still subscribed, and every handler
		/// returns early because currentDocument is null.
		/// </summary>
		public void Initialize(Document revitDocument)
		{
			initializing = true;
			// The caption seen on the first call is stored, so repeated calls reset it before
			// appending the document name instead of stacking names.
			if (initialCaption == "")
				initialCaption = Text;
			Text = initialCaption;
			// currentDocument is nulled before Rows.Clear so the SelectionChanged raised by
			// clearing returns at its null-document check.
			currentDocument = null;
            mainDataGridView.Rows.Clear();
			currentDocument = revitDocument;
			// Removing each handler before adding it keeps exactly one subscription per form,
			// however often Initialize runs.
			ResultsAccess.PackagesStatusChanged -= RemoteResultsAccess_PackagesStatusChanged;
			ResultsAccess.PackagesAdded -= RemoteResultsAccess_PackagesAdded;
			ResultsAccess.PackagesDeleted -= RemoteResultsAccess_PackagesDeleted;
			ResultsProvidersEventsManager.ProviderEvent -= ResultsProvidersEventsManager_ProviderEvent;
			removeSelectedButton.Enabled = false;
			exploreButton.Enabled = false;
			if (revitDocument == null)
				remoteResultsAccess = null;
			else
			{
				Text += " - " + Path.GetFileNameWithoutExtension(currentDocument.PathName);
				remoteResultsAccess = RemoteResultsAccess.CreateRemoteResultsAccess(revitDocument);
				// Downloads already counted by the provider manager mean descriptors may still
				// arrive, so the pending indicator is shown.
				if (ResultsProvidersEventsManager.GetAsyncOperationCounter(ResultsProviderOperationType.Download) > 0)
					DownloadDescriptorsProgress();
			}
			ResultsAccess.PackagesStatusChanged += new EventHandler<PackagesStatusChangedEventArgs>(RemoteResultsAccess_PackagesStatusChanged);
			ResultsAccess.PackagesAdded += new EventHandler<PackagesAddedEventArgs>(RemoteResultsAccess_PackagesAdded);
			ResultsAccess.PackagesDeleted += new EventHandler<PackagesDeletedEventArgs>(RemoteResultsAccess_PackagesDeleted);
			ResultsProvidersEventsManager.ProviderEvent += ResultsProvidersEventsManager_ProviderEvent;
			previewPictureBox.Image = null;
			PreviewInitialize();
			initializing = false;
		}

		/// <summary>
		/// Needs Initialize first and does nothing without a document. Local packages are added
		/// before descriptors, and AddRemotePackageInfo skips GUIDs already present, so a package
		/// that is both local and remote shows its local information. The descriptor-changed event
		/// is subscribed here rather than in Initialize.
		/// </summary>
		public void AddItemsInfo()
		{
			if (currentDocument == null || remoteResultsAccess == null)
				return;
			foreach (ResultsPackage package in remoteResultsAccess.ResultsPackages)
				AddStaticPackageInfo(package);
            RemoteResultsAccess.ResultsDescriptorsChanged -= RemoteResultsAccess_ResultsDescriptorsChanged;
			RemoteResultsAccess.ResultsDescriptorsChanged += RemoteResultsAccess_ResultsDescriptorsChanged;
			foreach (ResultsPackageDescriptor descriptor in remoteResultsAccess.ResultsDescriptors)
				AddRemotePackageInfo(descriptor);
			SortByActualColumnAndOrder();
			EnableExploreButton();
			// Rows whose package still has a download thread in theThreads are reset to the 10%
			// starting progress text.
			foreach (DataGridViewRow row in mainDataGridView.Rows)
			{
				if (row.Cells[ColumnGUID].Value != null)
					foreach (KeyValuePair<Guid, System.Threading.Thread> threadInfo in theThreads)
						if (threadInfo.Key == (Guid)row.Cells[ColumnGUID].Value)
						{
							DownloadPackageProgress((Guid)row.Cells[ColumnGUID].Value, ProgressStartValue);
							break;
						}
			}
			// An empty grid after loading hides the pending-descriptors indicator.
			if (mainDataGridView.Rows.Count < 1)
				DownloadDescriptorsProgress(false);
		}

		/// <summary>
		/// An unknown GUID falls back to the first row; an empty grid leaves the selection
		/// unchanged.
		/// </summary>
		public void SelectItem(Guid itemGUID)
		{
			int indx = TheItemsIndexOf(itemGUID);
			if (indx < 0 && mainDataGridView.Rows.Count > 0)
				indx = 0;
			if (indx >= 0)
			{
				// itemSelecting makes SelectionChanged and ViewElementsExecute read this row
				// instead of CurrentRow while CurrentCell is being moved; it is reset to -1
				// afterwards.
				itemSelecting = indx;
				// Clearing and resetting Selected forces a selection change even when the row was
				// already selected.
				mainDataGridView.Rows[indx].Selected = false;
				mainDataGridView.Rows[indx].Selected = true;
				mainDataGridView.CurrentCell = mainDataGridView.Rows[indx].Cells[1];
				itemSelecting = -1;
			}
		}

		/// <summary>
		/// initializing stays true until OnShown clears it, so selection events raised while the
		/// window appears are ignored.
		/// </summary>
		public void ShowManager(IWin32Window owner)
		{
			initializing = true;
			Show(owner);
		}

		public void SwitchToThisDialog()
		{
			// On the first call only, the pending-descriptors indicator is hidden; later calls
			// just bring the window to the front.
			if (initAsyncOperations)
			{
				initAsyncOperations = false;
				DownloadDescriptorsProgress(false);
			}
			SwitchToThisWindow(Handle, true);
		}

		/// <summary>
		/// Insets, scaled by DPI, used by the cell painter for the progress bar, the status icon
		/// and the text offset.
		/// </summary>
		private int marginX = (int)(2 * ScreenResolution.GetDpiFactor(ScreenResolution.DIR.DIR_X));
		private int marginY = (int)(2 * ScreenResolution.GetDpiFactor(ScreenResolution.DIR.DIR_Y));

		/// <summary>
		/// Provider events can arrive on any thread, so the handler re-enters itself through Invoke
		/// on the UI thread.
		/// </summary>
		public void ResultsProvidersEventsManager_ProviderEvent(object sender, ResultsProviderEventArgs e)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<object, ResultsProviderEventArgs>(ResultsProvidersEventsManager_ProviderEvent), sender, e);
				return;
			}
			switch (e.Type)
			{
				case ResultsProviderEventType.DescriptorsSynchronized:
					// The pending indicator is hidden only once no provider download is still
					// counted.
					if (ResultsProvidersEventsManager.GetAsyncOperationCounter(ResultsProviderOperationType.Download) == 0)
						DownloadDescriptorsProgress(false);
					break;
				case ResultsProviderEventType.Progress:
					// Progress below the 10% shown when a download starts is ignored. Example:
					// Progress 0.35 becomes 35, which passes, and the row reads the downloading
					// text followed by 35%.
					if (ProgressStartValue <= e.Progress.Progress * 100)
					{
						Guid guid = new Guid();
						if (e.Progress.Package != null)
							guid = e.Progress.Package.GUID;
						// When both are set, the descriptor's package GUID wins over the package
						// GUID.
						if (e.Progress.Descriptor != null)
							guid = e.Progress.Descriptor.PackageGuid;
						// Only rows downloaded from this form, which have an entry in theThreads,
						// get progress updates.
						foreach (KeyValuePair<Guid, Thread> threadInfo in theThreads)
							if (threadInfo.Key == guid)
							{
								DownloadPackageProgress(guid, e.Progress.Progress * 100f);
								break;
							}
					}
					break;
			}
		}

		public void RemoteResultsAccess_PackagesStatusChanged(object sender, PackagesStatusChangedEventArgs e)
		{
			// Events for other documents are dropped on the raising thread by comparing document
			// unique ids, before any marshalling.
			if (currentDocument == null || e.Document == null || ResultsAccess.GetDocumentUniqueId(currentDocument) != ResultsAccess.GetDocumentUniqueId(e.Document))
				return;
			if (InvokeRequired)
			{
				Invoke(new Action<Object, PackagesStatusChangedEventArgs>(RemoteResultsAccess_PackagesStatusChanged), sender, e);
				return;
			}
			Executor.Localize();
			// A fresh access object is built from the event's document for each event rather than
			// reusing remoteResultsAccess.
			var rrAccess = RemoteResultsAccess.CreateRemoteResultsAccess(e.Document);
			foreach (Guid itemGuid in e.ChangedPackages)
				foreach (ResultsPackage package in rrAccess.ResultsPackages)
				{
					// The row lookup runs only for the package whose GUID matches the changed
					// GUID; changed GUIDs without a row are ignored.
					int rowNo = package.GUID == itemGuid ? TheItemsIndexOf(package.GUID) : -1;
					if (rowNo >= 0)
					{
						FillStaticPackageInfo(rowNo, package);
						break;
					}
				}
		}

		private void RemoteResultsAccess_PackagesAdded(object sender, PackagesAddedEventArgs e)
		{
			if (currentDocument == null || e.Document == null || ResultsAccess.GetDocumentUniqueId(currentDocument) != ResultsAccess.GetDocumentUniqueId(e.Document))
				return;
			if (InvokeRequired)
			{
				Invoke(new Action<Object, PackagesAddedEventArgs>(RemoteResultsAccess_PackagesAdded), sender, e);
				return;
			}

			Executor.Localize();
			ResultsPackage selectedPackage = null;
			var rrAccess = RemoteResultsAccess.CreateRemoteResultsAccess(e.Document);
			// For each added GUID the inner loop adds the first package of the document that has
			// no row yet, so the number of added GUIDs bounds how many rows can appear.
			foreach (Guid packageGuid in e.AddedPackages)
				foreach (ResultsPackage package in rrAccess.ResultsPackages)
					if (TheItemsIndexOf(package.GUID) < 0)
					{
						AddStaticPackageInfo(package);
						selectedPackage = package;
						break;
					}
			// With several rows the grid is re-sorted; when the new package is the only row it is
			// selected directly, and zoomInited is reset so the preview repeats its first-view
			// step.
			if (selectedPackage != null)
				if (mainDataGridView.RowCount > 1)
					SortByActualColumnAndOrder();
				else
				{
					OnSelection(selectedPackage.GUID);
					zoomInited = false;
					ViewElementsExecute(selectedPackage.ElementIds);
				}
		}

		private void RemoteResultsAccess_PackagesDeleted(object sender, PackagesDeletedEventArgs e)
		{
			if (currentDocument == null || e.Document == null || ResultsAccess.GetDocumentUniqueId(currentDocument) != ResultsAccess.GetDocumentUniqueId(e.Document))
				return;
			// Set by removeSelectedButton_Click while it deletes a package and updates that row
			// itself.
			if (syncPackagesDeleting)
				return;
			if (InvokeRequired)
			{
				Invoke(new Action<Object, PackagesDeletedEventArgs>(RemoteResultsAccess_PackagesDeleted), sender, e);
				return;
			}
			Executor.Localize();
			var rrAccess = RemoteResultsAccess.CreateRemoteResultsAccess(e.Document);
			foreach (Guid packageGuid in e.DeletedPackages)
			{
				int rowNo = TheItemsIndexOf(packageGuid);
				if (rowNo >= 0)
				{
					bool hasDescriptor = false;
					foreach (ResultsPackageDescriptor descriptor in rrAccess.ResultsDescriptors)
					{
						if (packageGuid == descriptor.PackageGuid)
						{
							hasDescriptor = true;
							break;
						}
					}
					// A row whose local package was deleted stays while a remote descriptor for
					// the same GUID still exists.
					if (!hasDescriptor)
						mainDataGridView.Rows.RemoveAt(rowNo);
				}
			}
		}

		private void RemoteResultsAccess_ResultsDescriptorsChanged(object sender, ResultsDescriptorsChangedEventArgs e)
		{
			if (currentDocument == null || e.Document == null || ResultsAccess.GetDocumentUniqueId(currentDocument) != ResultsAccess.GetDocumentUniqueId(e.Document))
				return;
			if (InvokeRequired)
			{
				Invoke(new Action<object, ResultsDescriptorsChangedEventArgs>(RemoteResultsAccess_ResultsDescriptorsChanged), sender, e);
				return;
			}
			Executor.Localize();
				// Records before any change whether the grid already had more than one row; this
				// decides below whether the current row's selection must be refreshed.
				bool selected = mainDataGridView.RowCount > 1;
				ResultsPackageDescriptor selectedDescriptor = null;
				// Added descriptors get new rows (duplicates are skipped); removed ones fall back
				// to local package info or lose their row; changed ones are refilled. Added and
				// Changed remember the last descriptor handled.
				if (e.Action == ResultsDescriptorsChangedAction.Added)
				{
					foreach (ResultsPackageDescriptor descriptor in e.Descriptors)
					{
						AddRemotePackageInfo(descriptor);
						selectedDescriptor = descriptor;
					}
				}
				else if (e.Action == ResultsDescriptorsChangedAction.Removed)
				{
					var rrAccess = RemoteResultsAccess.CreateRemoteResultsAccess(e.Document);
					foreach (ResultsPackageDescriptor descriptor in e.Descriptors)
						RemoveRemotePackageInfo(descriptor, rrAccess);
				}
				else if (e.Action == ResultsDescriptorsChangedAction.Changed)
				{
					var rrAccess = RemoteResultsAccess.CreateRemoteResultsAccess(e.Document);
					foreach (ResultsPackageDescriptor descriptor in e.Descriptors)
					{
						ChangeInfo(descriptor.PackageGuid, rrAccess);
						selectedDescriptor = descriptor;
					}
				}
				// Once several rows exist, a grid that had at most one before gets OnSelection
				// re-run for its current row before sorting; a single row is selected and
				// previewed directly.
				if (selectedDescriptor != null)
					if (mainDataGridView.RowCount > 1)
					{
						if (!selected)
						{
							var row = mainDataGridView.CurrentRow;
							if (row != null && row.Index >= 0 && row.Cells[ColumnGUID].Value != null)
							{
								var id = (Guid)row.Cells[ColumnGUID].Value;
								OnSelection(id);
							}
						}
						SortByActualColumnAndOrder();
					}
					else
					{
						OnSelection(selectedDescriptor.PackageGuid);
						zoomInited = false;
						ViewElementsExecute(selectedDescriptor.Elements);
					}
				EnableExploreButton();
			
		}

		/// <summary>
		/// Linear scan that returns the index of the last row whose GUID cell matches, or -1. Rows
		/// with a null GUID cell are skipped. Callers use it inside loops, so cost grows with rows
		/// times items.
		/// </summary>
		private int TheItemsIndexOf(Guid itemGuid)
		{
			int indx = -1;
			foreach (DataGridViewRow row in mainDataGridView.Rows)
			{
				if (row.Cells[ColumnGUID].Value != null)
					if ((Guid)row.Cells[ColumnGUID].Value == itemGuid)
						indx = row.Index;
			}
			return indx;
		}

		private void AddStaticPackageInfo(ResultsPackage package)
		{
			// A GUID already in the grid is never added twice.
			if (TheItemsIndexOf(package.GUID) >= 0)
				return;
			var selIndex = mainDataGridView.Rows.Add();
			FillStaticPackageInfo(selIndex, package);
		}

		private void FillStaticPackageInfo(int rowNo, ResultsPackage package)
		{
			mainDataGridView.Rows[rowNo].Cells[ColumnGUID].Value = package.GUID;
			// ValueType is set to Guid so the value can be read back with a (Guid) cast everywhere
			// else.
			mainDataGridView.Rows[rowNo].Cells[ColumnGUID].ValueType = package.GUID.GetType();
			mainDataGridView.Rows[rowNo].Cells[ColumnMODEL].Value = package.ModelName;
			mainDataGridView.Rows[rowNo].Cells[ColumnANALYSIS].Value = package.AnalysisName;
			mainDataGridView.Rows[rowNo].Cells[ColumnTYPE].Value = GetResultsType(package.ResultsPackageType);
			// Stored as culture-formatted text; SortCompare parses it back with DateTime.TryParse
			// to order the created column by date.
			mainDataGridView.Rows[rowNo].Cells[ColumnCREATED].Value = package.CreationTime.DateTime.ToString();
			mainDataGridView.Rows[rowNo].Cells[ColumnSTATUS].Value = GetResultsStatusText(package.GetResultsStatus());
			mainDataGridView.Rows[rowNo].Cells[ColumnPROVIDER].Value = package.ProviderName;
			mainDataGridView.Rows[rowNo].Cells[ColumnLOCATION].Value = GetLocationText(package);
		}

		private void AddRemotePackageInfo(ResultsPackageDescriptor descriptor)
		{
			// Called after local packages are listed, so a descriptor for a package that is
			// already shown locally leaves that row untouched.
			if (TheItemsIndexOf(descriptor.PackageGuid) >= 0)
				return;
			var selIndex = mainDataGridView.Rows.Add();
			FillRemotePackageInfo(selIndex, descriptor);
		}

		private void FillRemotePackageInfo(int rowNo, ResultsPackageDescriptor descriptor)
		{
			mainDataGridView.Rows[rowNo].Cells[ColumnGUID].Value = descriptor.PackageGuid;
			mainDataGridView.Rows[rowNo].Cells[ColumnGUID].ValueType = descriptor.PackageGuid.GetType();
			mainDataGridView.Rows[rowNo].Cells[ColumnMODEL].Value = descriptor.ModelName;
			mainDataGridView.Rows[rowNo].Cells[ColumnANALYSIS].Value = descriptor.AnalysisName;
			mainDataGridView.Rows[rowNo].Cells[ColumnTYPE].Value = GetResultsType(descriptor.ResultsPackageTypes);
			mainDataGridView.Rows[rowNo].Cells[ColumnCREATED].Value = descriptor.CreationTime.DateTime.ToString();
			mainDataGridView.Rows[rowNo].Cells[ColumnSTATUS].Value = GetResultsStatusText(descriptor.ResultsStatus);
			mainDataGridView.Rows[rowNo].Cells[ColumnPROVIDER].Value = descriptor.ProviderName;
			mainDataGridView.Rows[rowNo].Cells[ColumnLOCATION].Value = GetLocationText(descriptor);
		}

		/// <summary>
		/// The row falls back to local package info when the document still holds the package, and
		/// is removed otherwise.
		/// </summary>
		private void RemoveRemotePackageInfo(ResultsPackageDescriptor descriptor, RemoteResultsAccess rrAccess)
		{
			var indx = TheItemsIndexOf(descriptor.PackageGuid);
			if (indx >= 0)
			{
				var hasPackage = false;
				foreach (ResultsPackage package in rrAccess.ResultsPackages)
				{
					if (descriptor.PackageGuid == package.GUID)
					{
						hasPackage = true;
						FillStaticPackageInfo(indx, package);
						break;
					}
				}
				if (!hasPackage)
					mainDataGridView.Rows.RemoveAt(indx);
			}
		}

		/// <summary>
		/// Local package data takes precedence over descriptor data; a GUID with no row or no match
		/// in either collection changes nothing.
		/// </summary>
		private void ChangeInfo(Guid itemGuid, RemoteResultsAccess rrAccess)
		{
			var indx = TheItemsIndexOf(itemGuid);
			if (indx >= 0)
			{
				foreach (ResultsPackage package in rrAccess.ResultsPackages)
					if (itemGuid == package.GUID)
					{
						FillStaticPackageInfo(indx, package);
						return;
					}
				foreach (ResultsPackageDescriptor descriptor in rrAccess.ResultsDescriptors)
					if (itemGuid == descriptor.PackageGuid)
					{
						FillRemotePackageInfo(indx, descriptor);
						return;
					}
			}
		}

		/// <summary>
		/// Three types get localized names; any other value shows its enum name.
		/// </summary>
		private string GetResultsType(ResultsPackageTypes type)
		{
			var resultsType = "";
			switch (type)
			{
				case ResultsPackageTypes.RequiredReinforcement:
					resultsType = Properties.Resources.Text_RequiredReinforcement;
					break;
				case ResultsPackageTypes.Static:
					resultsType = Properties.Resources.Text_Static;
					break;
				case ResultsPackageTypes.Gravity:
					resultsType = Properties.Resources.Text_Gravity;
					break;
				default:
					resultsType = type.ToString();
					break;
			}
			return resultsType;
		}

		/// <summary>
		/// Both up-to-date values share one text. Statuses not listed yield an empty string, which
		/// the cell painter shows with the unknown icon.
		/// </summary>
		private string GetResultsStatusText(ResultsStatus status)
		{
			var resultsStatus = "";
			switch (status)
			{
				case ResultsStatus.LocalUpToDate:
				case ResultsStatus.StoreUpToDate:
					resultsStatus = Properties.Resources.Text_UpToDate;
					break;
				case ResultsStatus.OutOfDate:
					resultsStatus = Properties.Resources.Text_OutOfDate;
					break;
				case ResultsStatus.Unknown:
					resultsStatus = Properties.Resources.Text_Unknown;
					break;
			}
			return resultsStatus;
		}

		/// <summary>
		/// Accepts either a ResultsPackage or a ResultsPackageDescriptor; anything else yields an
		/// empty string. Sizes are appended in parentheses with a trailing space.
		/// </summary>
		private string GetLocationText(object packageInfo)
		{
			var result = "";
			ResultsPackage package = packageInfo as ResultsPackage;
			if (package != null)
			{
				// A local package that still references a provider descriptor counts as both in
				// the project and remote.
				if (package.ProviderDescriptorReference != null)
					result = Properties.Resources.Text_InProjectAndRemote;
				else
					result = Properties.Resources.Text_InProject;
				result = result + " (" + GetPackageSizeText(package.PackageSize) + ") ";
				return result;
			}
			ResultsPackageDescriptor descriptor = packageInfo as ResultsPackageDescriptor;
			if (descriptor != null)
				switch (descriptor.State)
				{
					// The downloading state carries no size. A downloaded descriptor prefers the
					// size of the local package; descriptor states not listed leave the text
					// empty.
					case ResultsPackageState.Downloading:
						result = Properties.Resources.Text_Downloading;
						break;
					case ResultsPackageState.Downloaded:
						package = GetItemPackage(descriptor.PackageGuid);
						if (package != null)
						{
							result = Properties.Resources.Text_InProjectAndRemote;
							result = result + " (" + GetPackageSizeText(package.PackageSize) + ") ";
						}
						else
						{
							result = Properties.Resources.Text_Remote;
							result = result + " (" + GetPackageSizeText(descriptor.PackageSize) + ") ";
						}
						break;
					case ResultsPackageState.Remote:
						result = Properties.Resources.Text_Remote;
						result = result + " (" + GetPackageSizeText(descriptor.PackageSize) + ") ";
						break;
				}
			return result;
		}

		/// <summary>
		/// Starts from the KB unit and divides by 1000 at most twice with integer division.
		/// Examples: 999 gives 999 KB, 2500 gives 2 MB, 1,500,000 gives 1 GB.
		/// </summary>
		private string GetPackageSizeText(long size)
		{
			string strUnit = Properties.Resources.Text_UnitOfSizeInKB;
			if (size >= 1000)
			{
				size /= 1000;
				strUnit = Properties.Resources.Text_UnitOfSizeInMB;
			}
			if (size >= 1000)
			{
				size /= 1000;
				strUnit = Properties.Resources.Text_UnitOfSizeInGB;
			}
			return size.ToString() + " " + strUnit;
		}

		/// <summary>
		/// Executor.DocView3Ds is a shared list of (document unique id, preview view) pairs, with
		/// index 0 as the entry in use. An existing entry for this document is moved to the front;
		/// otherwise a placeholder with a null view is inserted there.
		/// </summary>
		private void PreviewInitialize()
		{
			if (currentDocument == null)
				return;
			foreach (KeyValuePair<string, View3D> docView in Executor.DocView3Ds)
				if (docView.Key == ResultsAccess.GetDocumentUniqueId(currentDocument))
				{
					// The list is changed inside the foreach, so the method returns right after
					// queuing the work to avoid continuing the enumeration.
					Executor.DocView3Ds.Remove(docView);
					Executor.DocView3Ds.Insert(0, new KeyValuePair<string, View3D>(docView.Key, docView.Value));
					Executor.Instance.TotalEventsExecute("OnPreviewReinitialize",
						() => { PreviewInitialize_Finally(); },
						null,
						false);
					return;
				}
			Executor.DocView3Ds.Insert(0, new KeyValuePair<string, View3D>(ResultsAccess.GetDocumentUniqueId(currentDocument), null));
			// With a single entry the view is created at once; otherwise creation is queued
			// through Executor.
			if (Executor.DocView3Ds.Count() == 1)
			{
				PreviewInitialize_Finally();
				return;
			}
			Executor.Instance.TotalEventsExecute("OnPreviewInitialize",
				() => { PreviewInitialize_Finally(); },
				null,
				false);
		}

		/// <summary>
		/// Acts only when the front entry has no view yet. It takes the first 3D ViewFamilyType and
		/// creates an isometric view named "Results package" that replaces the placeholder. Any
		/// failure is swallowed and leaves the null view, which makes ViewElements return false.
		/// </summary>
		private void PreviewInitialize_Finally()
		{
			if (Executor.DocView3Ds.Count() < 1)
				return;
			Document doc = ResultsAccess.GetDocument(Executor.DocView3Ds[0].Key);
			if (Executor.DocView3Ds[0].Value == null)
			{
				var views = new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType)).ToElements();
				ElementId typeId = null;
				foreach (Element view in views)
				{
					ViewFamilyType viewFamilyType = view as ViewFamilyType;
					if (viewFamilyType != null)
						if (viewFamilyType.ViewFamily == ViewFamily.ThreeDimensional)
						{
							typeId = viewFamilyType.Id;
							break;
						}
				}
				try
				{
					if (typeId != null)
					{
						var view3d = View3D.CreateIsometric(Executor.Instance.Document, typeId);
						if (view3d != null)
						{
							view3d.Name = "Results package";
							var docView = new KeyValuePair<string, View3D>(Executor.DocView3Ds[0].Key, view3d);
							Executor.DocView3Ds.Remove(Executor.DocView3Ds[0]);
							Executor.DocView3Ds.Insert(0, docView);
						}
					}
				}
				catch (Exception) { }
			}
		}

		/// <summary>
		/// Signature used to marshal OnSelection(Guid) through Invoke from Download_Finally.
		/// </summary>
		private delegate object delegateOnSelection(Guid guid);

		/// <summary>
		/// State for no selected row: empty description and Download and Remove both disabled.
		/// </summary>
		private void OnSelection() 
		{
			packageDescription.Text = "";
			downloadButton.Text = Properties.Resources.Text_Btn_Download;
			downloadButton.Enabled = false;
			removeSelectedButton.Enabled = false;
			removeSelectedButton.Enabled = false;
		}

		/// <summary>
		/// Checks the local package first: the description is shown, Remove is enabled, and
		/// Download is enabled only as a Stop button while a download thread exists. Otherwise a
		/// descriptor enables Download, labelled Stop while downloading, and disables Remove.
		/// Returns the package, the descriptor or null; SelectionChanged uses the type to choose
		/// the element ids.
		/// </summary>
		private object OnSelection(Guid guid)
		{
			packageDescription.Text = "";
			downloadButton.Text = Properties.Resources.Text_Btn_Download;
			downloadButton.Enabled = false;
			var package = GetItemPackage(guid);
			if (package != null)
			{
				packageDescription.Text += package.Description;
				removeSelectedButton.Enabled = true;
				foreach (KeyValuePair<Guid, Thread> threadInfo in theThreads)
					if (threadInfo.Key == guid)
					{
						downloadButton.Text = Properties.Resources.Text_Btn_StopDownload;
						downloadButton.Enabled = true;
						break;
					}
				return package;
			}
			var descriptor = GetItemDescriptor(guid);
			if (descriptor != null)
			{
				downloadButton.Enabled = true;
				packageDescription.Text += descriptor.PackageDescription;
				foreach (KeyValuePair<Guid, Thread> threadInfo in theThreads)
					if (threadInfo.Key == guid)
					{
						downloadButton.Text = Properties.Resources.Text_Btn_StopDownload;
						break;
					}
			}
			else
				downloadButton.Enabled = false;
			removeSelectedButton.Enabled = false;
			return descriptor;
		}

		/// <summary>
		/// False until ViewElements has once unhidden the elements of its fixed category set;
		/// resetting it makes the next preview repeat that step.
		/// </summary>
		private bool zoomInited = false;

		/// <summary>
		/// Returns early without a document or a registered preview view. The GUID comes from the
		/// row being selected programmatically, or else from the current row.
		/// </summary>
		private void ViewElementsExecute(ICollection<ElementId> elementIds = null)
		{
			if (currentDocument == null || Executor.DocView3Ds.Count() < 1)
				return;
			Guid curGuid = Guid.Empty;
			var row = itemSelecting < 0 ? mainDataGridView.CurrentRow : mainDataGridView.Rows[itemSelecting];
			if (row != null && (row.Index >= 0))
				curGuid = (Guid)row.Cells[ColumnGUID].Value;
			// The first action runs ViewElements and cancels the active local action when it
			// fails; the second loads previewFilePath into the picture box. If ViewElements
			// returned early, that path still names the previous image.
			Executor.Instance.TotalEventsExecute("OnViewElements",
				() =>
				{
					if (!ViewElements(curGuid, elementIds))
						Executor.Instance.CancelActiveLocalAction();
				},
				() =>
				{
					if (previewFilePath.Length > 0)
						if (File.Exists(previewFilePath))
								previewPictureBox.Load(previewFilePath);
				},
				true);
		}

		/// <summary>
		/// Works only when the front preview entry belongs to the current document and has a view.
		/// </summary>
		private bool ViewElements(Guid curGuid, ICollection<ElementId> elementIds = null)
		{
			if (Executor.DocView3Ds[0].Value == null || ResultsAccess.GetDocumentUniqueId(currentDocument) != Executor.DocView3Ds[0].Key)
				return false;
			var preview = Executor.DocView3Ds[0].Value;
			// A preview view that was deleted is replaced by a placeholder, recreated and
			// re-queued; this pass reports false.
			if (!preview.IsValidObject)
			{
				Executor.DocView3Ds.RemoveAt(0);
				Executor.DocView3Ds.Insert(0, new KeyValuePair<string, View3D>(ResultsAccess.GetDocumentUniqueId(currentDocument), null));
				PreviewInitialize_Finally();
				ViewElementsExecute(elementIds);
				return false;
			}
			var hiddenElements = new List<ElementId>();
			var visibleElements = new List<ElementId>();
			var complexElements = new List<ElementId>();
			var elements = new FilteredElementCollector(currentDocument).WhereElementIsNotElementType().ToElements();
			foreach (Element element in elements)
			{
				// Collects every non-type element that can be hidden, is shown in the preview and
				// has geometry, plus all boundary conditions; all of them are hidden below.
				if (((element.CanBeHidden(preview) && !element.IsHidden(preview)) && element.get_Geometry(new Options()) != null)
					|| element is BoundaryConditions)
				{
					if (!zoomInited && element.Category != null)
					{
						// Before the first view, elements whose category id is one of the eight
						// fixed values are also gathered to be shown once.
						BuiltInCategory builtInCategory = (BuiltInCategory)element.Category.Id.Value;
						if (((long)builtInCategory == -2009640 ||
							(long)builtInCategory == -2009639 ||
							(long)builtInCategory == -2009636 ||
							(long)builtInCategory == -2009630 ||
							(long)builtInCategory == -2001332 ||
							(long)builtInCategory == -2001331 ||
							(long)builtInCategory == -2000546 ||
							(long)builtInCategory == -2000545))
							visibleElements.Add(element.Id);
					}
					hiddenElements.Add(element.Id);
				}
			}
			var idsForView = new List<ElementId>();
			// Only requested ids that resolve to analytical elements or boundary conditions are
			// shown for the package.
			if (elementIds != null)
				foreach (ElementId elId in elementIds)
				{
					Element el = currentDocument.GetElement(elId);
					if (el != null)
						if (el is AnalyticalElement || el is BoundaryConditions)
						{
							idsForView.Add(elId);
						}
				}
			try
			{
				// Order: hide everything; on the first pass unhide the fixed-category elements
				// and, when package elements exist, hide them again; then unhide the package
				// elements and export. Any API exception reports false.
				if (hiddenElements.Count > 0)
					preview.HideElements(hiddenElements);
				if (!zoomInited && visibleElements.Count > 0)
				{
					preview.UnhideElements(visibleElements);
					if (idsForView.Count > 0)
						preview.HideElements(visibleElements);
					zoomInited = true;
				}
				if (idsForView.Count > 0)
					preview.UnhideElements(idsForView);
				previewFilePath = ExportImage(preview, curGuid, idsForView);
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Runs on a background thread with the descriptor as its argument; ConvertToLocalPackage
		/// blocks until the package is local or throws, and a throw only sets failed.
		/// </summary>
		private void Download(object obj)
		{
			bool failed = false;
			var descriptor = obj as ResultsPackageDescriptor;
			Executor.AddExternalEventsTrigger();
			try
			{
				remoteResultsAccess.ConvertToLocalPackage(descriptor);
			}
			catch (Exception) { failed = true; }
			finally
			{
				Executor.ReleaseExternalEventsTrigger(false);
				// The thread entry is removed under syncDownload so the Stop label and progress
				// updates end for this package.
				lock (syncDownload)
				{
					foreach (KeyValuePair<Guid, Thread> threadInfo in theThreads)
						if (threadInfo.Key == descriptor.PackageGuid)
						{
							theThreads.Remove(threadInfo);
							break;
						}
				}
                // The 100% text must be written on the UI thread, hence Invoke from the worker.
                if (InvokeRequired)
                    Invoke(new Action<Guid, float>(DownloadPackageProgress), descriptor.PackageGuid, 100f);
                else
                    DownloadPackageProgress(descriptor.PackageGuid, 100);
				// Leaves the 100% text in place for a second before the location text is replaced.
				Thread.Sleep(1000);
				if (Executor.Instance != null)
				    Executor.Instance.TotalEventsExecute("OnDownloadFinaly",
				        () =>
				        {
				            // The access object is rebuilt from the document so the new local
				            // package becomes visible before Download_Finally refreshes the row.
				            remoteResultsAccess = RemoteResultsAccess.CreateRemoteResultsAccess(Executor.Instance.Document);
				        },
				        () => { Download_Finally(descriptor, failed); },
				        true);
			}
		}

		/// <summary>
		/// Writes the failure text or the recomputed location into the package's row, and refreshes
		/// the buttons when that row is the current one.
		/// </summary>
		private void Download_Finally(ResultsPackageDescriptor descriptor, bool failed)
		{
			int rowNo = TheItemsIndexOf(descriptor.PackageGuid);
			if (rowNo >= 0)
				mainDataGridView.Rows[rowNo].Cells[ColumnLOCATION].Value = failed? Properties.Resources.Text_DownloadingFailed : GetLocationText(descriptor);
			var row = mainDataGridView.CurrentRow;
			if (row != null && row.Index >= 0 && row.Cells[ColumnGUID].Value != null)
			{
				var curGuid = (Guid)row.Cells[ColumnGUID].Value;
				if (descriptor.PackageGuid == curGuid)
				{
					if (InvokeRequired)
						Invoke(new delegateOnSelection(OnSelection), descriptor.PackageGuid);
					else
						OnSelection(descriptor.PackageGuid);
				}
			}
		}

		/// <summary>
		/// Percentage shown as soon as a download starts; provider progress below it is ignored.
		/// </summary>
		private const float ProgressStartValue = 10.0f;

		/// <summary>
		/// Truncates to an integer and ignores values outside 0–100 and GUIDs without a row.
		/// Example: 42.7 is written as the downloading text followed by 42%, which CellPainting
		/// parses back for the bar.
		/// </summary>
		private void DownloadPackageProgress(Guid guid, float progress)
		{
			int rowNo = TheItemsIndexOf(guid);
            var intProgress = (int)progress;
			if (rowNo >= 0 && intProgress >= 0 && intProgress <= 100)
                mainDataGridView.Rows[rowNo].Cells[ColumnLOCATION].Value = Properties.Resources.Text_Downloading + intProgress + "%";
		}

		private void DownloadDescriptorsProgress(bool pending = true)
		{
			// Only the label reflects the pending state; the picture box is always hidden and its
			// image cleared.
			downloadLabel.Enabled = pending;
			downloadLabel.Visible = pending;
			downloadPictureBox.Enabled = false;
			downloadPictureBox.Visible = false;
			downloadPictureBox.Image = null;
		}

		/// <summary>
		/// Linear search over the current descriptors; returns null when none matches and needs
		/// remoteResultsAccess to be set.
		/// </summary>
		private ResultsPackageDescriptor GetItemDescriptor(Guid itemGuid)
		{
			ResultsPackageDescriptor result = null;
			foreach (ResultsPackageDescriptor descriptor in remoteResultsAccess.ResultsDescriptors)
				if (itemGuid == descriptor.PackageGuid)
				{
					result = descriptor;
					break;
				}
			return result;
		}

		/// <summary>
		/// Same lookup over the local packages; null when the document has no package with that
		/// GUID.
		/// </summary>
		private ResultsPackage GetItemPackage(Guid itemGuid)
		{
			ResultsPackage result = null;
			foreach (ResultsPackage package in remoteResultsAccess.ResultsPackages)
				if (itemGuid == package.GUID)
				{
					result = package;
					break;
				}
			return result;
		}

		/// <summary>
		/// Pair of (explore pending, package GUID); OnClosed runs the selection command if it is
		/// still pending.
		/// </summary>
		private KeyValuePair<bool, Guid> exploreCurrent = new KeyValuePair<bool, Guid>(false, Guid.Empty);

		private static Random random = new Random();

		/// <summary>
		/// Marks the explore as pending, passes the GUID to Command.OnSelectedResults, swallows any
		/// exception and clears the pending flag again.
		/// </summary>
		private void OnExplore(Guid guid)
		{
			exploreCurrent = new KeyValuePair<bool, Guid>(true, guid);
			if (exploreCurrent.Key)
			{
				try
				{
					Command.OnSelectedResults(this, exploreCurrent.Value);
				}
				catch { }
				exploreCurrent = new KeyValuePair<bool, Guid>(false, Guid.Empty);
			}
		}

		private void EnableExploreButton()
		{
			// Enabled whenever any local package or descriptor exists; needs remoteResultsAccess
			// to be set.
			exploreButton.Enabled = remoteResultsAccess.ResultsPackages.Count + remoteResultsAccess.ResultsDescriptors.Count > 0;
		}

		/// <summary>
		/// One entry per download started from this form, keyed by package GUID. Its presence
		/// drives the Stop label, progress updates and the close warning.
		/// </summary>
		private List<KeyValuePair<Guid, System.Threading.Thread>> theThreads =
			new List<KeyValuePair<Guid, System.Threading.Thread>>();

		/// <summary>
		/// Cache from package GUID to exported preview image path; the files are deleted in
		/// OnClosed.
		/// </summary>
		private List<KeyValuePair<Guid, string>> viewsImages;

		/// <summary>
		/// Cache from a sorted element id list to an image path, so packages showing the same
		/// elements reuse one export.
		/// </summary>
		private List<KeyValuePair<List<ElementId>, string>> elementsImages;

		private RemoteResultsAccess remoteResultsAccess;

		private Document currentDocument;

		/// <summary>
		/// First asks each download's provider to cancel and resets the descriptor state to Remote,
		/// ignoring errors. It then aborts the first thread still alive and clears the list.
		/// </summary>
		private void AbortThreads()
		{
			foreach (KeyValuePair<Guid, System.Threading.Thread> threadInfo in theThreads)
			{
				var descriptor = GetItemDescriptor(threadInfo.Key);
				if (descriptor != null)
					try
					{
						remoteResultsAccess.InvokeProviderAction(descriptor.Provider, ProviderAction.Cancel, descriptor);
						descriptor.State = ResultsPackageState.Remote;
					}
					catch (Exception) { }
			}
			foreach (KeyValuePair<Guid, System.Threading.Thread> threadInfo in theThreads)
				{
					if (threadInfo.Value.IsAlive)
					{
						threadInfo.Value.Abort();
						break;
					}
				}
			theThreads.Clear();
		}

		/// <summary>
		/// The static sortedColumn and sortOrder remember the last sort across instances and are
		/// saved in OnClosed. With nothing saved, the default is the created column descending.
		/// When the grid has no sorted column yet, the saved one is applied; the final Sort repeats
		/// the grid's current column and order, so newly added rows take their place.
		/// </summary>
		private void SortByActualColumnAndOrder()
		{
			bool noActualSort = sortOrder == SortOrder.None || "" == sortedColumn;
			if (noActualSort || mainDataGridView.SortedColumn == null)
            {
                if (noActualSort)
                {
                    sortedColumn = ColumnCREATED;
                    sortOrder = SortOrder.Descending;
                }
				mainDataGridView.Sort(mainDataGridView.Columns[sortedColumn],
                    SortOrder.Ascending == sortOrder ? ListSortDirection.Ascending : ListSortDirection.Descending);
            }
            mainDataGridView.Sort(mainDataGridView.Columns[mainDataGridView.SortedColumn.Name], 
                SortOrder.Ascending == mainDataGridView.SortOrder ? ListSortDirection.Ascending : ListSortDirection.Descending);
		}

		/// <summary>
		/// Pixels left unused to the right of the location column.
		/// </summary>
		private const int CLIENT_COLUMN_FREE_SPACE = 5;
		private int colLocationMinWidth;

		/// <summary>
		/// The location column takes the width left after all other columns but never drops below
		/// the constructor's width. Example: client width 1200 with 1000 used elsewhere gives 195,
		/// raised to 215 if that was the minimum.
		/// </summary>
		private void FitColumnLocation()
		{
			var colLocationWidth = mainDataGridView.ClientSize.Width - 
								  (ColModel.Width + ColAnalysis.Width + ColType.Width + ColCreated.Width + ColStatus.Width + ColProvider.Width) - 
								  CLIENT_COLUMN_FREE_SPACE;
			ColLocation.Width = colLocationMinWidth > colLocationWidth ? colLocationMinWidth : colLocationWidth;
		}

		/// <summary>
		/// Native call used by SwitchToThisDialog to bring the form's window to the front.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		private static extern void SwitchToThisWindow(IntPtr hWnd, bool turnOn);

		/// <summary>
		/// Static, so the sort chosen in one dialog instance is reused by the next.
		/// </summary>
		private static string sortedColumn = "";
		private static SortOrder sortOrder = SortOrder.None;

        /// <summary>
        /// Returns the path of a preview image for curGuid, reusing a cached file when it still
        /// exists. The export is given FilePath with a .jpg extension, but the path returned and
        /// cached adds " - ", the view title up to its first colon, " - " and the view name before
        /// .jpg; callers check File.Exists on it. An export failure returns an empty string.
        /// </summary>
        string ExportImage(View3D view3D, Guid curGuid, List<ElementId> elementIds = null)
		{
			var imageFilePath = System.IO.Path.GetTempPath() + System.IO.Path.GetRandomFileName();
            string viewName = (view3D == null ? Executor.Instance.Document.ActiveView : view3D).Title;
			int rightIndex = viewName.IndexOf(":", 0);
			if (rightIndex > 0)
				viewName = viewName.Substring(0, rightIndex);
			var previewFileName = imageFilePath + " - " + viewName + " - " + 
				(view3D == null ? Executor.Instance.Document.ActiveView : view3D).Name + ".jpg";
			imageFilePath += ".jpg";
			// A cached image for this GUID is reused; if its file is gone, every entry pointing at
			// that path is purged from both caches.
			foreach (KeyValuePair<Guid, string> viewImage in viewsImages)
				if (viewImage.Key == curGuid)
				{
					if (File.Exists(viewImage.Value))
						return viewImage.Value;
					viewsImages.RemoveAll(v => v.Value.CompareTo(viewImage.Value) == 0);
					elementsImages.RemoveAll(e => e.Value.CompareTo(viewImage.Value) == 0);
					break;
				}
			if (elementIds != null)
			{
				// Sorting in place lets lists of equal ids compare element by element regardless
				// of their original order.
				elementIds.Sort((e1, e2) => e1.Compare(e2));
				foreach (KeyValuePair<List<ElementId>, string> elementsImage in elementsImages)
					if (elementsImage.Key.Count == elementIds.Count)
					{
						var neEq = false;
						for (int indx = 0; indx < elementIds.Count; indx++)
							if (elementsImage.Key[indx].Compare(elementIds[indx]) != 0)
							{
								neEq = true;
								break;
							}
						if (!neEq)
						{
							// A matching element list maps this GUID to the shared image; when
							// that file is gone, both caches drop the path and a fresh export
							// follows.
							viewsImages.Add(new KeyValuePair<Guid, string>(curGuid, elementsImage.Value));
							if (File.Exists(elementsImage.Value))
								return elementsImage.Value;
							viewsImages.RemoveAll(v => v.Value.CompareTo(elementsImage.Value) == 0);
							elementsImages.RemoveAll(e => e.Value.CompareTo(elementsImage.Value) == 0);
							break;
						}
					}
			}
			// Example: a picture box 250 pixels high gives PixelSize 205, fitted vertically at 300
			// DPI over the visible region.
			var options = new ImageExportOptions()
			{
				ExportRange = ExportRange.VisibleRegionOfCurrentView,
				ImageResolution = ImageResolution.DPI_300,
				ZoomType = ZoomFitType.Zoom,
				FitDirection = FitDirectionType.Vertical,
				PixelSize = (int)(0.82 * previewPictureBox.Height),
				FilePath = imageFilePath
			};
			var viewIds = new List<ElementId>();
			// The preview view is exported only for a real package GUID with a view; otherwise the
			// document's active view is used.
			viewIds.Add((curGuid != Guid.Empty && view3D != null) ? view3D.Id : Executor.Instance.Document.ActiveView.Id);
			options.SetViewsAndSheets(viewIds);
			try
			{
				Executor.Instance.Document.ExportImage(options);
			}
			catch (Exception) { return ""; }
			viewsImages.Add(new KeyValuePair<Guid, string>(curGuid, previewFileName));
			if (elementIds != null)
				elementsImages.Add(new KeyValuePair<List<ElementId>, string>(elementIds, previewFileName));
			return previewFileName;
		}

		private void closeButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Asks for confirmation, with a different message when the local package has a remote
		/// descriptor. A package with no descriptor anywhere loses its row at once. Deleting a
		/// local package is queued on Executor with syncPackagesDeleting set, so PackagesDeleted
		/// does not touch this row meanwhile.
		/// </summary>
		private void removeSelectedButton_Click(object sender, EventArgs e)
		{
			var row = mainDataGridView.CurrentRow;
			var package = GetItemPackage((Guid)row.Cells[ColumnGUID].Value);
			ResultsPackageDescriptor rpd = null;
			if (package != null)
				rpd = package.ProviderDescriptorReference;
			var dlg = new TaskDialog(Properties.Resources.Text_Warning_Title);
			dlg.TitleAutoPrefix = false;
			dlg.MainIcon = TaskDialogIcon.TaskDialogIconWarning;
			dlg.CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No;
			dlg.MainInstruction = Properties.Resources.Text_Warning_OnRemovePackageMessage;
			if (rpd != null && rpd != null)
				dlg.MainContent = Properties.Resources.Text_Warning_OnRemoveRemotePackageContent;
			else
				dlg.MainContent = Properties.Resources.Text_Warning_OnRemoveLocalPackageContent;
			dlg.TitleAutoPrefix = false;
			if (dlg.Show() != TaskDialogResult.Yes)
				return;
			if (rpd == null)
				rpd = GetItemDescriptor((Guid)row.Cells[ColumnGUID].Value);
			var okRemove = false;
			var refresh = false;
			try
			{
				if (rpd == null)
					mainDataGridView.Rows.RemoveAt(row.Index);
				if (package != null)
					okRemove = true;
				if (rpd != null)
					refresh = true;
			}
			catch (Exception) { }
            if (okRemove)
			    Executor.Instance.TotalEventsExecute("OnRemoveResultsPackage",
				    () =>
				    {
						syncPackagesDeleting = true;
						try
						{
						    remoteResultsAccess.DeleteResultsPackage(package.GUID);
						}
						catch (Exception)
						{
							refresh = false;
							syncPackagesDeleting = false;
						}
						finally
						{
							// Without a remaining remote descriptor the local action is cancelled
							// and the flag cleared here; otherwise the second action turns the row
							// into a remote entry and clears the flag.
							if (!refresh)
							{
								Executor.Instance.CancelActiveLocalAction();
								syncPackagesDeleting = false;
								EnableExploreButton();
							}
						}
				    },
				    () =>
					{
						row.Cells[ColumnLOCATION].Value = GetLocationText(rpd);
						OnSelection((Guid)row.Cells[ColumnGUID].Value);
						downloadButton.Enabled = true;
						EnableExploreButton();
						syncPackagesDeleting = false;
					},
				    true);
			else
				EnableExploreButton();
		}

		/// <summary>
		/// Explores the package of the current row; a row index below zero does nothing.
		/// </summary>
		private void exploreButton_Click(object sender, EventArgs e)
		{
			var curRow = mainDataGridView.CurrentRow;
			if (curRow.Index < 0)
				return;
			var curGUID = (Guid)curRow.Cells[ColumnGUID].Value;
			OnExplore(curGUID);
		}

		private string previewFilePath = "";

		/// <summary>
		/// Toggles the download of the current row's descriptor. With a running thread it confirms
		/// stopping, removes the entry, asks the provider to cancel, aborts the thread and shows
		/// the package as remote again. Otherwise it shows 10% progress and starts a background
		/// thread running Download, tracked in theThreads.
		/// </summary>
		private void downloadButton_Click(object sender, EventArgs e)
		{
			var row = mainDataGridView.CurrentRow;
			if (row.Index >= 0)
			{
				var descriptor = GetItemDescriptor((Guid)row.Cells[ColumnGUID].Value);
				if (descriptor == null)
					return;
				foreach (KeyValuePair<Guid, Thread> threadInfo in theThreads)
				{
					if (threadInfo.Key == descriptor.PackageGuid)
					{
						var dlg = new TaskDialog(Properties.Resources.Text_Warning_Title);
						dlg.TitleAutoPrefix = false;
						dlg.MainIcon = TaskDialogIcon.TaskDialogIconWarning;
						dlg.CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No;
						dlg.MainInstruction = Properties.Resources.Text_Warning_OnStopDownloadMessage;
						dlg.TitleAutoPrefix = false;
						if (dlg.Show() != TaskDialogResult.Yes)
							return;
						Thread taskThread = threadInfo.Value;
						theThreads.Remove(threadInfo);
						try
						{
							remoteResultsAccess.InvokeProviderAction(descriptor.Provider, ProviderAction.Cancel, descriptor);
						}
						catch (Exception) { }
						try
						{
							if (taskThread.IsAlive)
								taskThread.Abort();
						}
						catch (Exception) { }
						descriptor.State = ResultsPackageState.Remote;
						mainDataGridView.Rows[row.Index].Cells[ColumnLOCATION].Value = GetLocationText(descriptor);
						OnSelection(descriptor.PackageGuid);
						return;
					}
				}
				downloadButton.Text = Properties.Resources.Text_Btn_StopDownload;
				DownloadPackageProgress(descriptor.PackageGuid, ProgressStartValue);
				var thread = new Thread(Download);
				// A background thread does not keep the process alive on exit.
				thread.IsBackground = true;
				theThreads.Add(new KeyValuePair<Guid, System.Threading.Thread>(descriptor.PackageGuid, thread));
				thread.Start(descriptor);
			}
		}

		/// <summary>
		/// Draws every data cell itself: default painting first, then its own background with every
		/// odd row light grey, bottom and right grid lines, an optional progress bar, the text and,
		/// in the status column, an icon matched by the status text.
		/// </summary>
		private void mainDataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			if (e.RowIndex >= 0)
			{
				bool isStatus = (mainDataGridView.Columns[ColumnSTATUS].Index == e.ColumnIndex);
				string val = string.Empty;
				if (e.Value != null)
					val = (string)e.Value;
				Image img = Properties.Resources.Available;
				e.Paint(e.CellBounds, DataGridViewPaintParts.All);
				if (isStatus)
				{
					if (val == Properties.Resources.Text_UpToDate)
						img = Properties.Resources.Available;
					else if (val == Properties.Resources.Text_OutOfDate)
						img = Properties.Resources.OutOfDate;
					else
						img = Properties.Resources.Unknown;
				}
				bool isSelected = (e.State & DataGridViewElementStates.Selected) > 0;
				Color backColor = e.RowIndex % 2 == 0 ? e.CellStyle.BackColor : Color.FromArgb(242, 242, 242);
				using (Brush gridBrush = new SolidBrush(mainDataGridView.GridColor), 
						backColorBrush = new SolidBrush(isSelected ? e.CellStyle.SelectionBackColor : backColor),
						foreColorBrush = new SolidBrush(isSelected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor))
				{
					using (Pen gridLinePen = new Pen(gridBrush))
					{
						e.Graphics.FillRectangle(backColorBrush, e.CellBounds);
						e.Graphics.DrawLine(gridLinePen, e.CellBounds.Left,
							e.CellBounds.Bottom - 1,
							e.CellBounds.Right - 1,
							e.CellBounds.Bottom - 1);
						e.Graphics.DrawLine(gridLinePen, e.CellBounds.Right - 1,
							e.CellBounds.Top,
							e.CellBounds.Right - 1,
							e.CellBounds.Bottom);
						int percent = 0;
						// Progress comes from the location text. Example: the downloading text
						// followed by 42% leaves "42" after both replacements, giving a bar 42% of
						// the cell width minus the side margins. Unparsable text counts as 10, and
						// values outside 1–100 draw no bar.
						if (val.Contains(Properties.Resources.Text_Downloading))
						{
							int prs = 1;
							try
							{
								prs = Int32.Parse(val.Replace(Properties.Resources.Text_Downloading, "").Replace("%", ""));
							}
							catch (Exception) { prs = 10; }
							if (prs > 0 && prs <= 100)
								percent = prs;
						}
						var progress = percent / 100f;
						if (progress > 0)
						{
							e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(163, 189, 242)),
								e.CellBounds.X + marginX,
								e.CellBounds.Y + marginY,
								Convert.ToInt32((progress * e.CellBounds.Width) - (2 * marginX)),
								e.CellBounds.Height - (2 * marginY));
						}
						if (e.Value != null)
						{
							// The status icon is square, with the cell height minus the vertical
							// margins as its side, and the text is shifted right past it.
							int imagePartWidth = e.CellBounds.Bottom - e.CellBounds.Top - (2 * marginY);
							e.Graphics.DrawString((string)e.Value, e.CellStyle.Font, foreColorBrush, e.CellBounds.X + marginX + (isStatus ? imagePartWidth + marginX : 0),
								e.CellBounds.Y + (int)(0.5 * (e.CellBounds.Height - e.CellStyle.Font.Height)),
								StringFormat.GenericDefault);
							if (isStatus)
								e.Graphics.DrawImage(img, e.CellBounds.Left + marginX, e.CellBounds.Top + marginY, imagePartWidth, imagePartWidth);
						}
						// Handled stops the grid from painting over the custom drawing.
						e.Handled = true;
						return;
					}
				}
			}
		}

		private void mainDataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0)
				return;
			Guid curGuid = (Guid)mainDataGridView.Rows[e.RowIndex].Cells[ColumnGUID].Value;
			OnExplore(curGuid);
		}

		/// <summary>
		/// Ignored while initializing or without a document. With no usable row the panel is
		/// cleared and the preview shows no package elements, but only while the form is visible.
		/// Otherwise the package's or descriptor's element ids are previewed.
		/// </summary>
		private void mainDataGridView_SelectionChanged(object sender, EventArgs e)
		{
			if (initializing || currentDocument == null)
				return;
			if (itemSelecting < 0 && mainDataGridView.CurrentRow == null)
			{
				OnSelection();
				if (Visible)
					ViewElementsExecute();
			}
			else
			{
				var row = itemSelecting < 0 ? mainDataGridView.CurrentRow : mainDataGridView.Rows[itemSelecting];
				if (row.Index < 0)
				{
					OnSelection();
					if (Visible)
						ViewElementsExecute();
				}
				else if (row.Cells[ColumnGUID].Value != null)
				{
					var selObject = OnSelection((Guid)row.Cells[ColumnGUID].Value);
					ResultsPackage package = selObject as ResultsPackage;
					if (package != null)
					{
						ViewElementsExecute(package.ElementIds);
					}
					else
					{
						ResultsPackageDescriptor descriptor = selObject as ResultsPackageDescriptor;
						if (descriptor != null)
							ViewElementsExecute(descriptor.Elements);
					}
				}
			}
		}

		/// <summary>
		/// Starts from a string comparison of the cell texts. In the created column, parsed dates
		/// decide; on equal dates a RequiredReinforcement package sorts after another type.
		/// Remaining ties are broken by row index in the direction shown by the sort glyph, so
		/// equal rows keep their relative order both ways.
		/// </summary>
		private void mainDataGridView_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
		{
			e.SortResult = String.Compare(e.CellValue1.ToString(), e.CellValue2.ToString());
			DateTime date1, date2;
			if (e.Column.Name == ColumnCREATED && DateTime.TryParse(e.CellValue1.ToString(), out date1) && 
				DateTime.TryParse(e.CellValue2.ToString(), out date2))
			{
				if (date1 < date2)
					e.SortResult = -1;
				else if (date1 == date2)
				{
					e.SortResult = 0;
					ResultsPackageTypes resPackageType1 = ResultsPackageTypes.None;
					ResultsPackageTypes resPackageType2 = ResultsPackageTypes.None;
					// The loop reads both rows' types through resPackageType2 and copies the first
					// into resPackageType1; rows with no package or descriptor keep None.
					for (int indx = 1; indx <= 2; indx++)
					{
						var guid = (Guid)(mainDataGridView.Rows[indx == 1 ? e.RowIndex1 : e.RowIndex2].Cells[ColumnGUID].Value);
						var package = GetItemPackage(guid);
						if (package != null)
							resPackageType2 = package.ResultsPackageType;
						else
						{
							var descriptor = GetItemDescriptor(guid);
							if (descriptor != null)
								resPackageType2 = descriptor.ResultsPackageTypes;
						}
						if (indx == 1)
							resPackageType1 = resPackageType2;
					}
					if (resPackageType1 != resPackageType2)
					{
						if (resPackageType1 == ResultsPackageTypes.RequiredReinforcement)
							e.SortResult = 1;
						else if (resPackageType2 == ResultsPackageTypes.RequiredReinforcement)
							e.SortResult = -1;
					}
				}
				else if (date1 > date2)
					e.SortResult = 1;
			}
			if (SortOrder.Ascending == e.Column.HeaderCell.SortGlyphDirection &&
				e.SortResult == 0)
				e.SortResult = e.RowIndex1 < e.RowIndex2 ? -1 : 1;
			if (SortOrder.Descending == e.Column.HeaderCell.SortGlyphDirection &&
				e.SortResult == 0)
				e.SortResult = e.RowIndex1 < e.RowIndex2 ? 1 : -1;
			e.Handled = true;
		}

		private void mainDataGridView_ClientSizeChanged(object sender, EventArgs e)
		{
			FitColumnLocation();
		}

		private void mainDataGridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
		{
			FitColumnLocation();
		}

		/// <summary>
		/// Opens contextual help using a context id.
		/// </summary>
		private void HelpButton_Click(object sender, EventArgs e)
		{
			ContextualHelp contextHelp = new ContextualHelp(ContextualHelpType.ContextId, "CONC_RESULTS_MANAGER_DIALOG");
			contextHelp.Launch();
		}

		/// <summary>
		/// Ends the initializing phase begun by ShowManager and runs the selection logic once for
		/// the current row.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			initializing = false;
			if (mainDataGridView.Rows.Count > 0)
				mainDataGridView_SelectionChanged(null, null);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// The warning is shown only when a live download thread's package is not already
			// local.
			bool isDownloading = false;
			if (remoteResultsAccess != null)
				foreach (KeyValuePair<Guid, Thread> threadInfo in theThreads)
					if (threadInfo.Value.IsAlive)
					{
						bool obtained = false;
						foreach (ResultsPackage package in remoteResultsAccess.ResultsPackages)
						{
							if (package.GUID == threadInfo.Key)
							{
								obtained = true;
								break;
							}
						}
						if (!obtained)
						{
							isDownloading = true;
							break;
						}
					}
			if (isDownloading)
			{
				var dlg = new TaskDialog(Properties.Resources.Text_Warning_Title);
				dlg.TitleAutoPrefix = false;
				dlg.MainIcon = TaskDialogIcon.TaskDialogIconWarning;
				dlg.CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No;
				dlg.MainInstruction = Properties.Resources.Text_Warning_OnCloseMessage;
				dlg.MainContent = Properties.Resources.Text_Warning_OnCloseContent;
				dlg.TitleAutoPrefix = false;
				if (dlg.Show() != TaskDialogResult.Yes)
				{
					// Declining keeps the form open and the downloads running.
					DialogResult = DialogResult.None;
					e.Cancel = true;
					return;
				}
			}
			// Downloads are cancelled and all five event subscriptions removed before closing.
			AbortThreads();
			ResultsAccess.PackagesStatusChanged -= RemoteResultsAccess_PackagesStatusChanged;
			ResultsAccess.PackagesAdded -= RemoteResultsAccess_PackagesAdded;
			ResultsAccess.PackagesDeleted -= RemoteResultsAccess_PackagesDeleted;
			ResultsProvidersEventsManager.ProviderEvent -= ResultsProvidersEventsManager_ProviderEvent;
			RemoteResultsAccess.ResultsDescriptorsChanged -= RemoteResultsAccess_ResultsDescriptorsChanged;
			DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Saves the grid's sort in the static fields for the next instance and runs a
		/// still-pending explore. For each valid document it queues deletion of its preview view
		/// and removes the entry when the document is modifiable. It then deletes the cached images
		/// and disposes Executor.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			if (mainDataGridView.SortedColumn != null)
				sortedColumn = mainDataGridView.SortedColumn.Name;
			sortOrder = mainDataGridView.SortOrder;
			if (exploreCurrent.Key)
			{
				try
				{
					Command.OnSelectedResults(this, exploreCurrent.Value);
				}
				catch { }
				exploreCurrent = new KeyValuePair<bool, Guid>(false, Guid.Empty);
			}
			foreach (KeyValuePair<string, View3D> docView in Executor.DocView3Ds)
			{
				var doc = ResultsAccess.GetDocument(docView.Key);
				if (doc != null && doc.IsValidObject && docView.Value != null)
					Executor.Instance.TotalEventsExecute("OnClosed",
					() =>
					{
						try
						{
							if (doc.IsModifiable)
							{
								doc.Delete(docView.Value.Id);
								Executor.DocView3Ds.Remove(docView);
							}
						}
						catch { }
					},
					null,
					true);
			}
			// Each element-cache path was added to viewsImages at the same time, so this one loop
			// covers both caches; IO errors are ignored.
			foreach (KeyValuePair<Guid, string> viewImage in viewsImages)
				try
				{
					if (File.Exists(viewImage.Value))
						File.Delete(viewImage.Value);
				}
				catch (IOException) { }
			Executor.Dispose();
			Executor.ReleaseExternalEventsTrigger(true);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout; sizes, positions and texts come from the form's resources, and the grid
		/// and button events are wired here.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.TopPanel = new System.Windows.Forms.Panel();
            this.projectNameLabel = new System.Windows.Forms.Label();
            this.mainDataGridView = new System.Windows.Forms.DataGridView();
            this.ColGuid = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColModel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColAnalysis = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColCreated = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColProvider = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColLocation = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.previewModelPanel = new System.Windows.Forms.Panel();
            this.previewPictureBox = new System.Windows.Forms.PictureBox();
            this.packageDescription = new System.Windows.Forms.Label();
            this.packageDescriptionLabel = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.closeButton = new System.Windows.Forms.Button();
            this.removeSelectedButton = new System.Windows.Forms.Button();
            this.exploreButton = new System.Windows.Forms.Button();
            this.downloadButton = new System.Windows.Forms.Button();
            this.HelpButton = new System.Windows.Forms.Button();
            this.downloadPictureBox = new System.Windows.Forms.PictureBox();
            this.downloadLabel = new System.Windows.Forms.Label();
            this.markerPictureBox = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.TopPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainDataGridView)).BeginInit();
            this.previewModelPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.previewPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.downloadPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.markerPictureBox)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // TopPanel
            // 
            this.TopPanel.BackColor = System.Drawing.SystemColors.Control;
            this.TopPanel.Controls.Add(this.projectNameLabel);
            resources.ApplyResources(this.TopPanel, "TopPanel");
            this.TopPanel.Name = "TopPanel";
            // 
            // projectNameLabel
            // 
            resources.ApplyResources(this.projectNameLabel, "projectNameLabel");
            this.projectNameLabel.Name = "projectNameLabel";
            // 
            // mainDataGridView
            // 
            this.mainDataGridView.AllowUserToAddRows = false;
            this.mainDataGridView.AllowUserToDeleteRows = false;
            this.mainDataGridView.AllowUserToResizeRows = false;
            resources.ApplyResources(this.mainDataGridView, "mainDataGridView");
            this.mainDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.mainDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.mainDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColGuid,
            this.ColModel,
            this.ColAnalysis,
            this.ColType,
            this.ColCreated,
            this.ColStatus,
            this.ColProvider,
            this.ColLocation});
            this.mainDataGridView.MultiSelect = false;
            this.mainDataGridView.Name = "mainDataGridView";
            this.mainDataGridView.RowHeadersVisible = false;
            this.mainDataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.mainDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.mainDataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.mainDataGridView_CellDoubleClick);
            this.mainDataGridView.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.mainDataGridView_CellPainting);
            this.mainDataGridView.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.mainDataGridView_ColumnWidthChanged);
            this.mainDataGridView.SelectionChanged += new System.EventHandler(this.mainDataGridView_SelectionChanged);
            this.mainDataGridView.SortCompare += new System.Windows.Forms.DataGridViewSortCompareEventHandler(this.mainDataGridView_SortCompare);
            this.mainDataGridView.ClientSizeChanged += new System.EventHandler(this.mainDataGridView_ClientSizeChanged);
            // 
            // ColGuid
            // 
            resources.ApplyResources(this.ColGuid, "ColGuid");
            this.ColGuid.Name = "ColGuid";
            this.ColGuid.ReadOnly = true;
            this.ColGuid.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // ColModel
            // 
            resources.ApplyResources(this.ColModel, "ColModel");
            this.ColModel.Name = "ColModel";
            this.ColModel.ReadOnly = true;
            this.ColModel.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // ColAnalysis
            // 
            resources.ApplyResources(this.ColAnalysis, "ColAnalysis");
            this.ColAnalysis.Name = "ColAnalysis";
            this.ColAnalysis.ReadOnly = true;
            this.ColAnalysis.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // ColType
            // 
            resources.ApplyResources(this.ColType, "ColType");
            this.ColType.Name = "ColType";
            this.ColType.ReadOnly = true;
            // 
            // ColCreated
            // 
            resources.ApplyResources(this.ColCreated, "ColCreated");
            this.ColCreated.Name = "ColCreated";
            this.ColCreated.ReadOnly = true;
            this.ColCreated.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // ColStatus
            // 
            resources.ApplyResources(this.ColStatus, "ColStatus");
            this.ColStatus.Name = "ColStatus";
            this.ColStatus.ReadOnly = true;
            this.ColStatus.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // ColProvider
            // 
            resources.ApplyResources(this.ColProvider, "ColProvider");
            this.ColProvider.Name = "ColProvider";
            this.ColProvider.ReadOnly = true;
            this.ColProvider.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // ColLocation
            // 
            resources.ApplyResources(this.ColLocation, "ColLocation");
            this.ColLocation.Name = "ColLocation";
            this.ColLocation.ReadOnly = true;
            this.ColLocation.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // previewModelPanel
            // 
            this.previewModelPanel.BackColor = System.Drawing.SystemColors.Control;
            this.previewModelPanel.Controls.Add(this.previewPictureBox);
            this.previewModelPanel.Controls.Add(this.packageDescription);
            this.previewModelPanel.Controls.Add(this.packageDescriptionLabel);
            resources.ApplyResources(this.previewModelPanel, "previewModelPanel");
            this.previewModelPanel.Name = "previewModelPanel";
            // 
            // previewPictureBox
            // 
            this.previewPictureBox.BackColor = System.Drawing.SystemColors.Window;
            this.previewPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.previewPictureBox, "previewPictureBox");
            this.previewPictureBox.Name = "previewPictureBox";
            this.previewPictureBox.TabStop = false;
            // 
            // packageDescription
            // 
            resources.ApplyResources(this.packageDescription, "packageDescription");
            this.packageDescription.BackColor = System.Drawing.SystemColors.Window;
            this.packageDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.packageDescription.Name = "packageDescription";
            // 
            // packageDescriptionLabel
            // 
            this.packageDescriptionLabel.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.packageDescriptionLabel, "packageDescriptionLabel");
            this.packageDescriptionLabel.Name = "packageDescriptionLabel";
            // 
            // closeButton
            // 
            resources.ApplyResources(this.closeButton, "closeButton");
            this.closeButton.Name = "closeButton";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // removeSelectedButton
            // 
            resources.ApplyResources(this.removeSelectedButton, "removeSelectedButton");
            this.removeSelectedButton.Name = "removeSelectedButton";
            this.removeSelectedButton.UseVisualStyleBackColor = true;
            this.removeSelectedButton.Click += new System.EventHandler(this.removeSelectedButton_Click);
            // 
            // exploreButton
            // 
            resources.ApplyResources(this.exploreButton, "exploreButton");
            this.exploreButton.Name = "exploreButton";
            this.exploreButton.UseVisualStyleBackColor = true;
            this.exploreButton.Click += new System.EventHandler(this.exploreButton_Click);
            // 
            // downloadButton
            // 
            resources.ApplyResources(this.downloadButton, "downloadButton");
            this.downloadButton.Name = "downloadButton";
            this.downloadButton.UseVisualStyleBackColor = true;
            this.downloadButton.Click += new System.EventHandler(this.downloadButton_Click);
            // 
            // HelpButton
            // 
            resources.ApplyResources(this.HelpButton, "HelpButton");
            this.HelpButton.Name = "HelpButton";
            this.HelpButton.UseVisualStyleBackColor = true;
            this.HelpButton.Click += new System.EventHandler(this.HelpButton_Click);
            // 
            // downloadPictureBox
            // 
            resources.ApplyResources(this.downloadPictureBox, "downloadPictureBox");
            this.downloadPictureBox.Name = "downloadPictureBox";
            this.downloadPictureBox.TabStop = false;
            // 
            // downloadLabel
            // 
            resources.ApplyResources(this.downloadLabel, "downloadLabel");
            this.downloadLabel.Name = "downloadLabel";
            // 
            // markerPictureBox
            // 
            resources.ApplyResources(this.markerPictureBox, "markerPictureBox");
            this.markerPictureBox.Image = global::ResultsManager.Properties.Resources.MarkerMaximizeDialog;
            this.markerPictureBox.Name = "markerPictureBox";
            this.markerPictureBox.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.HelpButton);
            this.panel1.Controls.Add(this.markerPictureBox);
            this.panel1.Controls.Add(this.downloadLabel);
            this.panel1.Controls.Add(this.downloadPictureBox);
            this.panel1.Controls.Add(this.downloadButton);
            this.panel1.Controls.Add(this.exploreButton);
            this.panel1.Controls.Add(this.removeSelectedButton);
            this.panel1.Controls.Add(this.closeButton);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.previewModelPanel);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.TopPanel);
            this.Controls.Add(this.mainDataGridView);
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TopPanel.ResumeLayout(false);
            this.TopPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainDataGridView)).EndInit();
            this.previewModelPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.previewPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.downloadPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.markerPictureBox)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

		}

		private System.ComponentModel.IContainer components;
		private Panel TopPanel;
		private Label projectNameLabel;
		private DataGridView mainDataGridView;
		private Panel previewModelPanel;
		private Timer timer1;
		private Label packageDescriptionLabel;
		private Label packageDescription;
		private Button closeButton;
		private Button removeSelectedButton;
		private Button exploreButton;
		private Button downloadButton;
		private Button HelpButton;
		private PictureBox downloadPictureBox;
		private Label downloadLabel;
		private PictureBox markerPictureBox;
		private Panel panel1;
		private PictureBox previewPictureBox;
        private DataGridViewTextBoxColumn ColGuid;
        private DataGridViewTextBoxColumn ColModel;
		private DataGridViewTextBoxColumn ColAnalysis;
		private DataGridViewTextBoxColumn ColType;
		private DataGridViewTextBoxColumn ColCreated;
		private DataGridViewTextBoxColumn ColStatus;
		private DataGridViewTextBoxColumn ColProvider;
		private DataGridViewTextBoxColumn ColLocation;


		/// <summary>
		/// True while the form is being built, bound or shown, so SelectionChanged is ignored.
		/// </summary>
		private bool initializing;
		/// <summary>
		/// Lets only the first SwitchToThisDialog call hide the pending-descriptors indicator.
		/// </summary>
		private bool initAsyncOperations = true;
		/// <summary>
		/// Row index set by SelectItem during a programmatic selection; -1 means use CurrentRow.
		/// </summary>
		private int itemSelecting = -1;
		/// <summary>
		/// Set while removeSelectedButton_Click deletes a package so PackagesDeleted leaves the
		/// grid alone.
		/// </summary>
		private bool syncPackagesDeleting = false;

		private string initialCaption = "";

		/// <summary>
		/// Lock guarding removal of finished downloads from theThreads in Download.
		/// </summary>
		private Object syncDownload = new Object();

		/// <summary>
		/// Column names used for cell access; they must match the Name values set in
		/// InitializeComponent.
		/// </summary>
		private const string ColumnGUID = "ColGuid";
		private const string ColumnMODEL = "ColModel";
		private const string ColumnANALYSIS = "ColAnalysis";
		private const string ColumnTYPE = "ColType";
		private const string ColumnCREATED = "ColCreated";
		private const string ColumnSTATUS = "ColStatus";
		private const string ColumnPROVIDER = "ColProvider";
		private const string ColumnLOCATION = "ColLocation";
	}
}
