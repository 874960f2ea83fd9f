namespace Autodesk.Precast.UI.Ribbon
{
    using Autodesk.Revit.UI;

    /// <summary>
    /// Interface to simplify the addition of items to a ribbon panel.
    /// </summary>
    public interface IItemGroup
    {
        /// <summary>
        /// Adds an item to the ribbon panel.
        /// </summary>
        /// <param name="item">The item to add.</param>
        void addItem(ZalrerioItem item);
    }
}
