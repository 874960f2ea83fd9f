namespace Revit.PrintHarness
{
    partial class RViewOrderList
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RViewOrderList));
            this.btnDelete = new BPButton();
            this.labelReorder = new System.Windows.Forms.Label();
            this.btnDown = new BPButton();
            this.btnUp = new BPButton();
            this.listBoxOrder = new System.Windows.Forms.ListBox();
            this.toolTipListBoxOrder = new System.Windows.Forms.ToolTip(this.components);
            this.btnSort = new BPButton();
            this.SuspendLayout();
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.ToolTipMsg = "";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // labelReorder
            // 
            resources.ApplyResources(this.labelReorder, "labelReorder");
            this.labelReorder.Name = "labelReorder";
            // 
            // btnDown
            // 
            resources.ApplyResources(this.btnDown, "btnDown");
            this.btnDown.Name = "btnDown";
            this.btnDown.ToolTipMsg = "";
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            resources.ApplyResources(this.btnUp, "btnUp");
            this.btnUp.Name = "btnUp";
            this.btnUp.ToolTipMsg = "";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // listBoxOrder
            // 
            resources.ApplyResources(this.listBoxOrder, "listBoxOrder");
            this.listBoxOrder.FormattingEnabled = true;
            this.listBoxOrder.Name = "listBoxOrder";
            this.listBoxOrder.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxOrder.SelectedIndexChanged += new System.EventHandler(this.listBoxOrder_SelectedIndexChanged);
            this.listBoxOrder.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listBoxOrder_MouseMove);
            // 
            // toolTipListBoxOrder
            // 
            this.toolTipListBoxOrder.AutomaticDelay = 100;
            this.toolTipListBoxOrder.AutoPopDelay = 5000;
            this.toolTipListBoxOrder.InitialDelay = 100;
            this.toolTipListBoxOrder.ReshowDelay = 20;
            // 
            // btnSort
            // 
            resources.ApplyResources(this.btnSort, "btnSort");
            this.btnSort.Name = "btnSort";
            this.btnSort.ToolTipMsg = "";
            this.btnSort.UseVisualStyleBackColor = true;
            this.btnSort.Click += new System.EventHandler(this.btnSort_Click);
            // 
            // RViewOrderList
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.btnSort);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.labelReorder);
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.listBoxOrder);
            this.Name = "RViewOrderList";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private BPButton btnDelete;
        private System.Windows.Forms.Label labelReorder;
        private BPButton btnDown;
        private BPButton btnUp;
        private System.Windows.Forms.ListBox listBoxOrder;
        private System.Windows.Forms.ToolTip toolTipListBoxOrder;
        private BPButton btnSort;
    }
}
