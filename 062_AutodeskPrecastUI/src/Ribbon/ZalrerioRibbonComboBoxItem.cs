/*
 * Wraps one Revit combo box entry, pairing its creation data (ItemData) with the live
 * ComboBoxMember (UIItem) and adding per-entry Selected and Unselected events. Name and GroupName
 * read through ItemData and return null until it is set. The internal select and unselect methods
 * raise those events. The implicit conversions let the wrapper be passed wherever Revit expects
 * the data or the member.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Precast.UI.Ribbon
{
    public class ZalrerioRibbonComboboxItem
    {
        public ComboBoxMember UIItem { get; internal set; }
        public ComboBoxMemberData ItemData { get; internal set; }
        public bool IsSeperator { get; internal set; }

        public String Name { get { return ItemData == null ? null : ItemData.Name; } }
        public String GroupName { get { return ItemData == null ? null : ItemData.GroupName; } }

        public event EventHandler<ComboBoxCurrentChangedEventArgs> Selected;
        public event EventHandler<ComboBoxCurrentChangedEventArgs> Unselected;

        /// <summary>
        /// Chains to the separator constructor with false, then subscribes
        /// ZalrerioRibbon.dummyEvent to both events so select and unselect always have a handler to
        /// invoke.
        /// </summary>
        public ZalrerioRibbonComboboxItem() : this(false)
        {
            Selected += ZalrerioRibbon.dummyEvent;
            Unselected += ZalrerioRibbon.dummyEvent;
        }
        public ZalrerioRibbonComboboxItem(Boolean isSeperator)
        {
            IsSeperator = isSeperator;
        }

        /// <summary>
        /// Returns ItemData as-is, so the result is null until the data has been assigned.
        /// </summary>
        public static implicit operator ComboBoxMemberData(ZalrerioRibbonComboboxItem _this)
        {
            return _this.ItemData;
        }

        public static implicit operator ComboBoxMember(ZalrerioRibbonComboboxItem _this)
        {
            return _this.UIItem;
        }


        /// <summary>
        /// Invokes every subscriber of Selected with the sender and arguments unchanged.
        /// </summary>
        internal void select(Object sender, ComboBoxCurrentChangedEventArgs e)
        {
            Selected(sender, e);
        }

        internal void unselect(Object sender, ComboBoxCurrentChangedEventArgs e)
        {
            Unselected(sender, e);
        }
    }
}
