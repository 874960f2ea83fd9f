using System;
using Autodesk.Windows;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// Represents a toggle button for a ribbon bar in the user interface.
    /// </summary>
    public class ToggleButton : PushButton
    {
        /// <summary>
        /// Runs after the PushButton constructor, so it replaces the item type set there.
        /// </summary>
        internal ToggleButton(RibbonToggleButton item, String parentId) : base(item, parentId)
        {
            m_ItemType = RibbonItemType.ToggleButton;
        }

        /// <summary>
        /// Gives null if the underlying ribbon item is not a RibbonToggleButton.
        /// </summary>
        internal RibbonToggleButton getToggleButton()
        {
            return getRibbonItem() as RibbonToggleButton;
        }

        /// <summary>
        /// Set the assembly name string for the toggle button.
        /// </summary>
        /// <param name="assemblyName"> Assembly name to set. </param> 
        protected override void setAssemblyName(String assemblyName)
        {
            // The test looks at the values already held, not at the argument. A toggle button
            // built without an external command, with both values empty, can never have them set.
            if ((!String.IsNullOrEmpty(AssemblyName)) &&
                (!String.IsNullOrEmpty(ClassName)))
            {
                base.setAssemblyName(assemblyName);
            }
            else
            {
                throw new Autodesk.Revit.Exceptions.InvalidOperationException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonToggleButton.cpp", 44, "Autodesk::Revit::UI::ToggleButton::setAssemblyName"), "Cannot set assembly name. The toggle button is not initialized with an external command.");
            }
        }

        /// <summary>
        /// Set the class name string for the toggle button.
        /// </summary>
        /// <param name="className"> Class name to set. </param> 
        protected override void setClassName(String className)
        {
            // Same rule as setAssemblyName: both current values must already be non-empty.
            if ((!String.IsNullOrEmpty(AssemblyName)) &&
                (!String.IsNullOrEmpty(ClassName)))
            {
                base.setClassName(className);
            }
            else
            {
                throw new Autodesk.Revit.Exceptions.InvalidOperationException(new Autodesk.Revit.Exceptions.FunctionId("F:\\Ship_5_1\\2026_px64\\Source\\API\\RevitAPIUI\\Objects\\APIRibbonToggleButton.cpp", 52, "Autodesk::Revit::UI::ToggleButton::setClassName"), "Cannot set class name. The toggle button is not initialized with an external command.");
            }    
        }

    }
    /// <summary>
    /// The ToggleButtonData is used to describe the RibbonItemData
    /// for a creation of a Toggle button.
    /// </summary>
    /// 
    /// <exception cref="T:Autodesk.Revit.Exceptions.ArgumentNullException">Thrown when the argument name is nullptr.</exception> 
    /// <exception cref="T:Autodesk.Revit.Exceptions.InvalidOperationException">Thrown when an invalid operation is detected.</exception>
    /// <exception cref="T:Autodesk.Revit.Exceptions.ArgumentOutOfRangeException">Thrown when the defined argument has an invalid value.</exception>
    /// 
    public class ToggleButtonData : PushButtonData
    {

      /// <summary>
      /// Constructs a ToggleButtonData object for an internal command.
      /// </summary>
      /// 
      /// <param name="name">The name of the toggle button.</param> 
      /// <param name="text">The text selected for the button.</param> 
      /// 
      /// <exception cref="T:Autodesk.Revit.Exceptions.ArgumentNullException">Thrown when a supplied object is null.</exception>
      /// <exception cref="T:Autodesk.Revit.Exceptions.ArgumentOutOfRangeException">Thrown when argument name or tex is empty.</exception>
      /// 
        public ToggleButtonData(String name, String text) : base(name, text) 
        {
        } 

      /// <summary>
      /// Constructs a ToggleButtonData object for an external command.
      /// </summary>
      /// 
      /// <param name="name">The name of the toggle button.</param> 
      /// <param name="text">The text selected for the button.</param> 
      /// <param name="assemblyName">The path to the assembly.</param> 
      /// <param name="className">The name of the class.</param> 
      /// 
      /// <exception cref="T:Autodesk.Revit.Exceptions.ArgumentNullException">Thrown when a supplied object is null.</exception>
      /// <exception cref="T:Autodesk.Revit.Exceptions.ArgumentOutOfRangeException">Thrown when argument name, text, assemlyName or className is empty.</exception>
      /// 
        public ToggleButtonData(String name, String text, String assemblyName, String className) : base(name, text, assemblyName, className)
        {
            // The base constructor has already run. If a check below throws, the finally block
            // disposes the base part, and the exception still propagates.
            bool bdidconstruct = false;
            try 
            {
              // className is checked first, so when both are empty the error names className.
              ArgumentValidation.checkNotNullOrEmpty(className, "className");
              ArgumentValidation.checkNotNullOrEmpty(assemblyName, "assemblyName");
              // Keeps this object reachable until the checks have passed.
              GC.KeepAlive(this);
              bdidconstruct = true;
            }
               finally 
            {
              if (!bdidconstruct) {
                base.Dispose(true);
              }
            }
        }

      /// <summary>
      /// Creates a ToggleButton from the given data.
      /// </summary>
      /// 
      /// <param name="toggleButtonData">The data describing the toggle button.</param> 
      /// <param name="parentId">The id of the parent item.</param> 
      /// 
        internal static ToggleButton createToggleButton(ToggleButtonData toggleButtonData, String parentId)
        {
            // Always built at large size. The as-cast gives null rather than throwing if the
            // created button is not a ToggleButton.
            return PushButtonData.createButton(toggleButtonData, false, parentId) as ToggleButton;
        }
    }
}
