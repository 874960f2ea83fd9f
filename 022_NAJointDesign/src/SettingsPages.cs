using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AstSTEELAUTOMATIONLib;

namespace NAJointDesign
{
    /// <summary>
    /// The design settings page of a module: the design standard, whether bolt threads are in the
    /// shear plane and the report formats. Each choice is the module's data on its joint.
    /// </summary>
    public class NAStandardDlg : UserControl
    {
        private readonly bool m_bReadOnly;
        private INodeStressAppModule m_module;
        private readonly List<Tuple<ComboBox, string>> m_choices = new List<Tuple<ComboBox, string>>();

        public NAStandardDlg(bool bReadOnly)
        {
            m_bReadOnly = bReadOnly;
            Size = new System.Drawing.Size(360, 160);
            AddChoice("DefaultNAStandard", "Standard", "LRFD", "ASD");
            AddChoice("BoltThreadCondition", "Bolt threads", "Excluded", "Included");
            AddChoice("ReportFormat", "Detailed report", "RTF", "HTML");
            AddChoice("ConclusionReportFormat", "Conclusion report", "Text", "Short");
        }

        private void AddChoice(string key, string label, params string[] values)
        {
            int top = 10 + m_choices.Count * 30;
            Controls.Add(new Label { Text = label, Left = 10, Top = top + 3, Width = 140 });
            ComboBox combo = new ComboBox { Name = key, Left = 160, Top = top, Width = 180, DropDownStyle = ComboBoxStyle.DropDownList, Enabled = !m_bReadOnly };
            combo.Items.AddRange(values);
            combo.SelectedIndexChanged += (s, e) =>
            {
                if (m_module != null && combo.SelectedIndex >= 0)
                    m_module.Joint.SetJointNSAModuleSpecificData(m_module, combo.SelectedIndex, key);
            };
            Controls.Add(combo);
            m_choices.Add(Tuple.Create(combo, key));
        }

        /// <summary>Shows the module's settings (the first value where it has none).</summary>
        public void setJoint(INodeStressAppModule module)
        {
            m_module = null;
            foreach (var choice in m_choices)
            {
                int value = 0;
                try { value = Convert.ToInt32(module.Joint.GetJointNSAModuleSpecificData(module, choice.Item2)); }
                catch (KeyNotFoundException) { }
                choice.Item1.SelectedIndex = value >= 0 && value < choice.Item1.Items.Count ? value : 0;
            }
            m_module = module;
        }
    }

    /// <summary>The page listing a module's loading cases on its joint with their efforts.</summary>
    public class TorsorsDlg : UserControl
    {
        protected readonly bool m_bReadOnly;
        protected readonly bool m_bDetailed;
        protected readonly ListView m_list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };

        public TorsorsDlg(bool bReadOnly) : this(bReadOnly, false)
        {
        }

        public TorsorsDlg(bool bReadOnly, bool bDetailed)
        {
            m_bReadOnly = bReadOnly;
            m_bDetailed = bDetailed;
            m_list.Columns.Add("Case", 120);
            Controls.Add(m_list);
        }

        /// <summary>The side of a two-sided joint the page is for (0 when one-sided).</summary>
        public int Side;

        public void setJoint(INodeStressAppModule module, int side)
        {
            Side = side;
            setJoint(module);
        }

        /// <summary>Lists the module's loading cases, a column per effort.</summary>
        public void setJoint(INodeStressAppModule module)
        {
            m_list.Items.Clear();
            IJointLoadingCases cases = module.Joint.GetJointNSAModuleLoadingCases(module);
            for (int i = 0; i < cases.Count; i++)
            {
                IJointLoadingCase loadingCase = cases[i];
                ListViewItem item = new ListViewItem(loadingCase.Name ?? "");
                IJointEfforts efforts = loadingCase.JointEfforts;
                for (int j = 0; efforts != null && j < efforts.Count; j++)
                {
                    while (m_list.Columns.Count <= j + 1)
                        m_list.Columns.Add("F" + m_list.Columns.Count, 80);
                    item.SubItems.Add(Convert.ToString(efforts[j].Value, System.Globalization.CultureInfo.InvariantCulture));
                }
                m_list.Items.Add(item);
            }
        }
    }

    /// <summary>The loading-case page of the modules given simple torsors (one set of forces per case).</summary>
    public class SimpleTorsorsDlg : TorsorsDlg
    {
        public SimpleTorsorsDlg(bool bReadOnly) : base(bReadOnly, false)
        {
        }

        public SimpleTorsorsDlg(bool bReadOnly, bool bDetailed) : base(bReadOnly, bDetailed)
        {
        }
    }
}
