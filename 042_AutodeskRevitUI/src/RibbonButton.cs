using System;
using UIFramework;
using System.Windows.Media;

namespace Autodesk.Revit.UI
{
	/// <summary>
	/// A Ribbon button is similar to a regular windows button but is optimized for the user interface of Revit.
	/// </summary>
	public class RibbonButton : RibbonItem
	{
		/// <summary>
		/// Protected constructor.
		/// </summary>
		protected RibbonButton(Autodesk.Windows.RibbonButton item, string parentId)
			: base(item, parentId)
		{
		}

		/// <summary>
		/// Large image of the button (show image by default).
		/// </summary>
		public System.Windows.Media.ImageSource LargeImage
		{
			get {
                System.Windows.Media.ImageSource largeImage = getRibbonItem().LargeImage;
				GC.KeepAlive(this);
				return largeImage;
			}
			set {
				getRibbonItem().LargeImage = value;
				GC.KeepAlive(this); }
		}

		/// <summary>
		/// Image of the button (no show image by default).
		/// </summary>
		public System.Windows.Media.ImageSource Image
		{
			get {
                System.Windows.Media.ImageSource image = getRibbonItem().Image;
                GC.KeepAlive(this);
                return image;
            }
			set {
				getRibbonItem().Image = value;
				GC.KeepAlive(this); }
		}

		/// <summary>
		/// Check if the ribbon item is enabled with the current application context.
		/// </summary>
		public bool IsEnabledByContext
		{
			[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get {
				// Items that are not command items cannot be executed, so they report disabled.
				Autodesk.Windows.RibbonCommandItem commandItem = getRibbonItem() as Autodesk.Windows.RibbonCommandItem;
                if (null == commandItem) {
                    return false;
                }
                // With no global command handler installed there is nothing to ask, so the button
                // counts as disabled.
                if (null == RibbonGlobalHandler.Command) {
                    GC.KeepAlive(this);
                    return false;
                }
                bool bCanExecute = RibbonGlobalHandler.Command.CanExecute(commandItem);
				GC.KeepAlive(this);
				return bCanExecute;
			}
		}
	} // class
}
