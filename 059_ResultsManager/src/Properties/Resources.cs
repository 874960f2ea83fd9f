using System.Drawing;
using System.Globalization;
using System.Resources;

namespace ResultsManager.Properties
{
	/// <summary>
	/// The Results Manager's texts (Properties/Resources.resx) and images; the images are blank
	/// placeholders of the size the dialog shows them at.
	/// </summary>
	internal class Resources
	{
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;
		/// <summary>
		/// Each image is built on first use and cached, so every caller shares one instance and
		/// none should dispose it.
		/// </summary>
		private static Bitmap available, outOfDate, unknown, markerMaximizeDialog;

		internal static ResourceManager ResourceManager
		{
			get
			{
				// The base name must match the embedded resource's name, or lookups throw
				// MissingManifestResourceException.
				if (resourceMan == null)
					resourceMan = new ResourceManager("ResultsManager.Properties.Resources", typeof(Resources).Assembly);
				return resourceMan;
			}
		}

		/// <summary>
		/// Null means the thread's current UI culture; setting it changes every string below at
		/// once.
		/// </summary>
		internal static CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		/// <summary>
		/// Each text getter returns null when its name is absent from the resources.
		/// </summary>
		internal static string Text_Btn_Download
		{
			get { return ResourceManager.GetString("Text_Btn_Download", resourceCulture); }
		}

		internal static string Text_Btn_StopDownload
		{
			get { return ResourceManager.GetString("Text_Btn_StopDownload", resourceCulture); }
		}

		internal static string Text_Downloading
		{
			get { return ResourceManager.GetString("Text_Downloading", resourceCulture); }
		}

		internal static string Text_DownloadingFailed
		{
			get { return ResourceManager.GetString("Text_DownloadingFailed", resourceCulture); }
		}

		internal static string Text_Gravity
		{
			get { return ResourceManager.GetString("Text_Gravity", resourceCulture); }
		}

		internal static string Text_InProject
		{
			get { return ResourceManager.GetString("Text_InProject", resourceCulture); }
		}

		internal static string Text_InProjectAndRemote
		{
			get { return ResourceManager.GetString("Text_InProjectAndRemote", resourceCulture); }
		}

		internal static string Text_OutOfDate
		{
			get { return ResourceManager.GetString("Text_OutOfDate", resourceCulture); }
		}

		internal static string Text_Remote
		{
			get { return ResourceManager.GetString("Text_Remote", resourceCulture); }
		}

		internal static string Text_RequiredReinforcement
		{
			get { return ResourceManager.GetString("Text_RequiredReinforcement", resourceCulture); }
		}

		internal static string Text_Static
		{
			get { return ResourceManager.GetString("Text_Static", resourceCulture); }
		}

		internal static string Text_UnitOfSizeInGB
		{
			get { return ResourceManager.GetString("Text_UnitOfSizeInGB", resourceCulture); }
		}

		internal static string Text_UnitOfSizeInKB
		{
			get { return ResourceManager.GetString("Text_UnitOfSizeInKB", resourceCulture); }
		}

		internal static string Text_UnitOfSizeInMB
		{
			get { return ResourceManager.GetString("Text_UnitOfSizeInMB", resourceCulture); }
		}

		internal static string Text_Unknown
		{
			get { return ResourceManager.GetString("Text_Unknown", resourceCulture); }
		}

		internal static string Text_UpToDate
		{
			get { return ResourceManager.GetString("Text_UpToDate", resourceCulture); }
		}

		internal static string Text_Warning_OnCloseContent
		{
			get { return ResourceManager.GetString("Text_Warning_OnCloseContent", resourceCulture); }
		}

		internal static string Text_Warning_OnCloseMessage
		{
			get { return ResourceManager.GetString("Text_Warning_OnCloseMessage", resourceCulture); }
		}

		internal static string Text_Warning_OnRemoveLocalPackageContent
		{
			get { return ResourceManager.GetString("Text_Warning_OnRemoveLocalPackageContent", resourceCulture); }
		}

		internal static string Text_Warning_OnRemovePackageMessage
		{
			get { return ResourceManager.GetString("Text_Warning_OnRemovePackageMessage", resourceCulture); }
		}

		internal static string Text_Warning_OnRemoveRemotePackageContent
		{
			get { return ResourceManager.GetString("Text_Warning_OnRemoveRemotePackageContent", resourceCulture); }
		}

		internal static string Text_Warning_OnStopDownloadMessage
		{
			get { return ResourceManager.GetString("Text_Warning_OnStopDownloadMessage", resourceCulture); }
		}

		internal static string Text_Warning_Title
		{
			get { return ResourceManager.GetString("Text_Warning_Title", resourceCulture); }
		}

		internal static Bitmap Available
		{
			// A new Bitmap of this size starts with every pixel transparent.
			get { return available ?? (available = new Bitmap(16, 16)); }
		}

		internal static Bitmap OutOfDate
		{
			get { return outOfDate ?? (outOfDate = new Bitmap(16, 16)); }
		}

		internal static Bitmap Unknown
		{
			get { return unknown ?? (unknown = new Bitmap(16, 16)); }
		}

		internal static Bitmap MarkerMaximizeDialog
		{
			// The marker is 8 by 8 pixels, unlike the 16 by 16 status images.
			get { return markerMaximizeDialog ?? (markerMaximizeDialog = new Bitmap(8, 8)); }
		}
	}
}
