using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Reinforcement;

namespace Autodesk.Precast.UI.Config
{
    /// <summary>
    /// Edits an area reinforcement type: one page per layer, each holding the control of its kind
    /// (bars, fabric, girders). OK writes every page back into its layer.
    /// </summary>
    public class ItDlgReinfTypeArea2 : Form
    {
        private readonly ItReinfTypeArea reinfType;
        private readonly List<Action> writeBack = new List<Action>();
        private readonly TabControl tabLayers = new TabControl { Dock = DockStyle.Fill, Name = "tabLayers" };
        /// <summary>
        /// DialogResult stays None so a click does not close the dialog before cmdOk_Click has
        /// written every page back.
        /// </summary>
        private readonly Button cmdOk = new Button { Name = "cmdOk", Text = RalraNia.Localisation.Localise("OK"), DialogResult = DialogResult.None };
        private readonly Button cmdCancel = new Button { Name = "cmdCancel", Text = RalraNia.Localisation.Localise("Cancel"), DialogResult = DialogResult.Cancel };

        public ItDlgReinfTypeArea2(ItReinfTypeArea reinfType, ProductType productType)
        {
            this.reinfType = reinfType;
            Name = "ItDlgReinfTypeArea2";
            Text = reinfType?.nameReinfType ?? string.Empty;
            Width = 640;
            Height = 520;
            StartPosition = FormStartPosition.CenterParent;

            bool isWall = reinfType is ItReinfTypeAreaWall;
            int i = 0;
            // A null reinfType gives a dialog with no pages and an empty title.
            foreach (var layer in reinfType?.layers ?? new List<ItReinfLayer>())
            {
                // The number counts every layer, including one of an unknown kind that gets no
                // page, so tab numbers follow the layers' positions in the list.
                var page = new TabPage(RalraNia.Localisation.Localise("Layer") + " " + (++i)) { Name = "pageLayer" + i };
                Control control = null;
                switch (layer)
                {
                    case ItReinfLayerBars bars:
                        var rebar = new ItUserControlRebarLayer();
                        rebar.load(bars);
                        // writeBack holds one action per shown page, in page order; OK runs them
                        // all.
                        writeBack.Add(rebar.btnOk_Click);
                        control = rebar;
                        break;
                    case ItReinfLayerMesh mesh:
                        var fabric = new ItUserControlFabricLayer();
                        fabric.load(mesh);
                        writeBack.Add(fabric.btnOk_Click);
                        control = fabric;
                        break;
                    case ItReinfLayerGirder girder:
                        var girders = new ItUserControlGirderLayer();
                        girders.load(girder, isWall);
                        writeBack.Add(girders.btnOk_Click);
                        control = girders;
                        break;
                }
                if (control == null)
                    continue;
                control.Dock = DockStyle.Fill;
                if (control is IValidatable v)
                    v.ValidatedEventHandler += (s, e) => ValidatableUserControl.ToggleControlEnableState(this, cmdOk);
                page.Controls.Add(control);
                tabLayers.TabPages.Add(page);
            }

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cmdCancel);
            buttons.Controls.Add(cmdOk);
            cmdOk.Click += cmdOk_Click;
            // Enter presses cmdOk, so it goes through the same write-back as a click.
            AcceptButton = cmdOk;
            CancelButton = cmdCancel;
            Controls.Add(tabLayers);
            Controls.Add(buttons);
        }

        /// <summary>
        /// Every page is written before DialogResult becomes OK, so the caller only ever sees a
        /// fully updated type.
        /// </summary>
        private void cmdOk_Click(object sender, EventArgs e)
        {
            foreach (var write in writeBack)
                write();
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
