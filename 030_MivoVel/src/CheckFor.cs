using System;

namespace MivoVel
{
    /// <summary>
    /// Flags for additional Selection filtering based on <see cref="Autodesk.Revit.DB.Part"/> and
    /// <see cref="Autodesk.Revit.DB.AssemblyInstance"/>.
    /// </summary>
    /// <remarks>
    /// Designer decided to just add these flags to filter instead of calling extra methods for filtering.
    /// </remarks>
    [Flags]
    public enum CheckFor
    {
        /// <summary>
        /// Allow only typed elements to be selected
        /// </summary>
        kElementsOnly = 0,
        /// <summary>
        /// Check if current selection is a Revit <see cref="Autodesk.Revit.DB.AssemblyInstance"/>
        /// and if that assembly contains of selected type.
        /// </summary>
        kElementsWithAssemblies = 1,
        /// <summary>
        /// Check if current selection is a Revit <see cref="Autodesk.Revit.DB.Part"/> and if that part
        /// is created from selected type.
        /// </summary>
        kElementsWithParts = 2,
        /// <summary>
        /// Shortcut for kElementsWithAssemblies | kElementsWithParts
        /// </summary>
        kElementsWithAssembliesAndParts = kElementsWithAssemblies | kElementsWithParts,
        /// <summary>
        /// Shortcut for kElementsWithAssemblies.
        /// </summary>
        Assembly = kElementsWithAssemblies,
        /// <summary>
        /// Shortcut for kElementsWithAssembliesAndParts: elements of the type, reached directly,
        /// through an assembly or through a part.
        /// </summary>
        Any = kElementsWithAssembliesAndParts,
        /// <summary>
        /// The commands ask for at least one element; the selection itself does not act on it.
        /// </summary>
        MustHaveOne = 4,
        /// <summary>
        /// The commands ask for walls; the selection itself does not act on it.
        /// </summary>
        Wall = 8,
        /// <summary>
        /// The commands ask for floors; the selection itself does not act on it.
        /// </summary>
        Floor = 16,
        /// <summary>
        /// The commands ask for valid elements; the selection itself does not act on it.
        /// </summary>
        Validity = 32
    };
}
