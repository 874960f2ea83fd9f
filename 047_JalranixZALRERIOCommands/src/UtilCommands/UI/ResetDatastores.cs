/*
 * Shows a modal dialog of checkboxes and turns the user's picks into a list of datastore guids to
 * reset. GetDatastoreGuidToRemove is the public entry point: it calls GetDatastoresToRemove, which
 * builds the form, waits on ShowDialog and folds the checked boxes into a Datastores flag set. It
 * then maps each set flag to a guid.
 */
using System.Collections.Generic;
using System;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.ProjectData;

namespace Jalranix.ZALRERIO.Commands.UtilCommands.UI;


/// <summary>
/// Each member is its own bit, so choices combine with |. For example, Config and Strands give 1 |
/// 8 = 9.
/// </summary>
[Flags] public enum Datastores
{
    None = 0,
    Config = 1 << 0,
    Project = 1 << 1,
    Element = 1 << 2,
    Strands = 1 << 3,
    HollowCore = 1 << 4
}

public partial class ResetDatastores : System.Windows.Forms.Form
{
    /// <summary>
    /// Private, so the form is only created inside GetDatastoresToRemove.
    /// </summary>
    private ResetDatastores()
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Runs on every CheckedChanged of ckAll. Checking it ticks and locks the other five boxes;
    /// unchecking clears and unlocks them.
    /// </summary>
    private void ckAll_Clicked(object sender, EventArgs e)
    {
        void BulkModify(System.Windows.Forms.CheckBox checkBox, bool state)
        {
            checkBox.Checked = state;
            checkBox.Enabled = !state;
        }

        BulkModify(ckConfig, ckAll.Checked);
        BulkModify(ckProject, ckAll.Checked);
        BulkModify(ckElement, ckAll.Checked);
        BulkModify(ckHC, ckAll.Checked);
        BulkModify(ckStrands, ckAll.Checked);
    }

    private static Datastores GetDatastoresToRemove()
    {
        var form = new ResetDatastores();
        var res = form.ShowDialog();
        // A Cancel result returns None, the same result as leaving every box unchecked.
        if (res == System.Windows.Forms.DialogResult.Cancel)
        {
            return Datastores.None;
        }

        var choice = Datastores.None;
        choice |= form.ckConfig.Checked ? Datastores.Config : Datastores.None;
        choice |= form.ckProject.Checked ? Datastores.Project : Datastores.None;
        choice |= form.ckElement.Checked ? Datastores.Element : Datastores.None;
        choice |= form.ckHC.Checked ? Datastores.HollowCore : Datastores.None;
        choice |= form.ckStrands.Checked ? Datastores.Strands : Datastores.None;
        return choice;
    }
    
    public static List<Guid> GetDatastoreGuidToRemove()
    {
        var ds = GetDatastoresToRemove();
        // Null, not an empty list, is returned when the dialog is cancelled or nothing was picked.
        if (ds == Datastores.None)
        {
            return null;
        }

        var res = new List<Guid>();

        if (ds.HasFlag(Datastores.Config))
            res.Add(ItConfigData.guid);

        if (ds.HasFlag(Datastores.Project))
            res.Add(ItProjectData.guid);

        // Element, HollowCore and Strands all map to ItBase.guid, so the list can hold that guid
        // up to three times.
        if (ds.HasFlag(Datastores.Element))
            res.Add(ItBase.guid);

        if (ds.HasFlag(Datastores.HollowCore))
            res.Add(ItBase.guid);

        if (ds.HasFlag(Datastores.Strands))
            res.Add(ItBase.guid);
        
        return res;
    }
    
    private void bnOk_Click(object sender, EventArgs e)
    {
        this.Close();
        this.DialogResult = System.Windows.Forms.DialogResult.OK;
    }

    private void bnCancel_Click(object sender, EventArgs e)
    {
        this.Close();
        this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
    }
}
