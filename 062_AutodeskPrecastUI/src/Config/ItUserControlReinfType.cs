/*
 * A WinForms grid control that lists the reinforcement types stored as "ReinforcementType"
 * children of one config node, and edits them in a type-specific dialog. initDialog loads one row
 * per child node and keeps that node in the name cell's Tag. The Tag binds a row to its node.
 * Renaming a row writes the new name into the node. Typing a name into a row without a node
 * creates a default type and saves it. Clearing a name or deleting a row removes the node. The
 * Edit button builds an ItReinfType from the node or the name, shows the matching dialog, and
 * writes the result back on OK.
 */
namespace Autodesk.Precast.UI.Config
{
    using System;
    using Jalranix.ZALRERIO;
    using System.Collections.Generic;
    using System.Windows.Forms;


    public partial class ItUserControlReinfType : ValidatableUserControl
    {
        /// <summary>
        /// _lclstrHeader4
        /// Edit
        /// </summary>
        private static readonly string _lclstrHeader4 = RalraNia.Localisation.Localise("Bearbeiten");

        /// <summary>
        /// State set by initDialog and read by every later handler. reinforcementType and
        /// productType choose which concrete type, factory and dialog are used, and doc is passed
        /// to each of them.
        /// </summary>
        private Autodesk.Revit.DB.Document doc { get; set; }
        private Jalranix.ZALRERIO.Config.ItCfgNode nodeReinfTypes { get; set; }
        private Jalranix.ZALRERIO.Reinforcement.ReinforcementType reinforcementType { get; set; }
        private Jalranix.ZALRERIO.ProductType productType { get; set; }

        public ItUserControlReinfType()
        {
            this.InitializeComponent();
            RalraNia.Localisation.Localise(this);

            // Replaces the button text "Edit" set in InitializeComponent with the localised text
            // held in the static field.
            Column1.Text = _lclstrHeader4;

            this.RegisterValidatingEvent();
        }

        /// <summary>
        /// All four fields are assigned before the null check. A control given a null doc or node
        /// therefore still knows its type, but gets no rows.
        /// </summary>
        public void initDialog(Autodesk.Revit.DB.Document doc, Jalranix.ZALRERIO.Config.ItCfgNode nodeReinfTypes, Jalranix.ZALRERIO.Reinforcement.ReinforcementType reinfType, Jalranix.ZALRERIO.ProductType productType)
        {
            this.doc = doc;
            this.nodeReinfTypes = nodeReinfTypes;
            this.reinforcementType = reinfType;
            this.productType = productType;

            if(null == this.doc || null == this.nodeReinfTypes)
                return;

            IList<Jalranix.ZALRERIO.Config.ItCfgNode> nodesReinfType = nodeReinfTypes.getNamedChildren("ReinforcementType");

            foreach(Jalranix.ZALRERIO.Config.ItCfgNode nodeReinfType in nodesReinfType)
            {
                // The new row's name cell is replaced by a fresh text cell. Its Tag carries the
                // config node that the click, rename and delete handlers later read from
                // Cells[0].Tag.
                int rowID = this.dataGridViewReinfTypes.Rows.Add(new DataGridViewRow());
                DataGridViewCell cell = new DataGridViewTextBoxCell();
                cell.Tag = nodeReinfType;
                cell.Value = nodeReinfType["Name"].value;
                this.dataGridViewReinfTypes.Rows[ rowID ].Cells[ this.txtcolReinfType.Name ] = cell;
            }
        }

        /// <summary>
        /// An existing node takes precedence over the name. With a node, a type object is built
        /// from it and then filled by readFromConfig. Without a node, a non-blank name yields a
        /// default type from the ItConfig factory for the current reinforcement and product type.
        /// With neither, or with an unlisted reinforcement type, the result is null.
        /// </summary>
        private Jalranix.ZALRERIO.Reinforcement.ItReinfType ReadOrCreateReinfType(string sReinfType = null, Jalranix.ZALRERIO.Config.ItCfgNode nodeReinf = null)
        {
            Jalranix.ZALRERIO.Reinforcement.ItReinfType reinfType = null;

            if(nodeReinf.isNotNull())
            {
                switch(this.reinforcementType)
                {
                    case Jalranix.ZALRERIO.Reinforcement.ReinforcementType.AREA:
                    reinfType = new Jalranix.ZALRERIO.Reinforcement.ItReinfTypeAreaWall(nodeReinf, this.doc);
                    break;

                    case Jalranix.ZALRERIO.Reinforcement.ReinforcementType.AREA_SLAB:
                    reinfType = new Jalranix.ZALRERIO.Reinforcement.ItReinfTypeAreaSlab(nodeReinf, this.doc);
                    break;

                    case Jalranix.ZALRERIO.Reinforcement.ReinforcementType.PERIMETER:
                    reinfType = new Jalranix.ZALRERIO.Reinforcement.ItReinfTypeWallEdge(nodeReinf, this.doc);
                    break;

                    case Jalranix.ZALRERIO.Reinforcement.ReinforcementType.DOOR:
                    reinfType = new Jalranix.ZALRERIO.Reinforcement.ItReinfTypeDoor(nodeReinf, this.doc);                    
                    break;

                    case Jalranix.ZALRERIO.Reinforcement.ReinforcementType.OPENING:
                    reinfType = new Jalranix.ZALRERIO.Reinforcement.ItReinfTypeWindowOpening(nodeReinf, this.doc);                    
                    break;

                    // Lintels use the girder variant only for DOUBLE_WALL; every other product
                    // type gets the plain lintel type. ShowReinfTypeDialog makes the same split.
                    case Jalranix.ZALRERIO.Reinforcement.ReinforcementType.LINTEL:
                        if(this.productType == Jalranix.ZALRERIO.ProductType.DOUBLE_WALL){
                            reinfType = new Jalranix.ZALRERIO.Reinforcement.ItReinfTypeLintelGirder(nodeReinf, this.doc);
                        }else {
                            reinfType = new Jalranix.ZALRERIO.Reinforcement.ItReinfTypeLintel(nodeReinf, this.doc);
                        }
                    break;

                    default:
                    return null; //unknown or unsupported
                }

                reinfType.readFromConfig(nodeReinf, this.reinforcementType);
                return reinfType;
            }
            else if ( false == String.IsNullOrWhiteSpace( sReinfType )  )
            {
                // Default-type branch: the name becomes the new type's name via the factory call.
                // The result is returned without readFromConfig, since there is no node to read.
                switch ( this.reinforcementType)
                {
                    case Jalranix.ZALRERIO.Reinforcement.ReinforcementType.AREA:
                    // Area defaults depend on the wall product. Product types outside the three
                    // listed throw NotImplementedException instead of returning null.
                    switch(this.productType)
                    {
                        case Jalranix.ZALRERIO.ProductType.DOUBLE_WALL:
                        reinfType = Jalranix.ZALRERIO.Config.ItConfig.DoubleWallReinforcement.AreaReinfType1(sReinfType, this.doc);
                        break;
                        case Jalranix.ZALRERIO.ProductType.SOLID_WALL:
                        reinfType = Jalranix.ZALRERIO.Config.ItConfig.SolidWallReinforcement.AreaReinfType1(sReinfType, this.doc);
                        break;
                        case Jalranix.ZALRERIO.ProductType.SANDWICH_WALL:
                        reinfType = Jalranix.ZALRERIO.Config.ItConfig.SandwichWallReinforcement.AreaReinfType1(sReinfType, this.doc);
                        break;
                        default:
                        throw new NotImplementedException();
                    }
                    break;

                    case Jalranix.ZALRERIO.Reinforcement.ReinforcementType.AREA_SLAB:
                    // Slab area defaults exist only for SOLID_SLAB and GIRDER_SLAB; any other
                    // product type throws.
                    switch(this.productType)
                    {
                        case Jalranix.ZALRERIO.ProductType.SOLID_SLAB:
                        reinfType = Jalranix.ZALRERIO.Config.ItConfig.SolidSlabReinforcement.AreaReinfType1(sReinfType, this.doc);
                        break;
                        case Jalranix.ZALRERIO.ProductType.GIRDER_SLAB:
                        reinfType = Jalranix.ZALRERIO.Config.ItConfig.GirderSlabReinforcement.AreaReinfType1(sReinfType, this.doc);
                        break;
                        default:
                        throw new NotImplementedException();
                    }
                    break;

                    case Jalranix.ZALRERIO.Reinforcement.ReinforcementType.PERIMETER:
                    reinfType = Jalranix.ZALRERIO.Config.ItConfig.EdgeReinforcement.SlipIn(sReinfType, this.doc);
                    break;

                    case Jalranix.ZALRERIO.Reinforcement.ReinforcementType.DOOR:
                    reinfType = Jalranix.ZALRERIO.Config.ItConfig.DoorReinforcement.Type1(sReinfType, doc);
                    break;

                    case Jalranix.ZALRERIO.Reinforcement.ReinforcementType.OPENING:
                    reinfType = Jalranix.ZALRERIO.Config.ItConfig.OpeningReinforcement.Type1(sReinfType, doc);
                    break;

                    case Jalranix.ZALRERIO.Reinforcement.ReinforcementType.LINTEL:
                        if(this.productType == Jalranix.ZALRERIO.ProductType.DOUBLE_WALL){
                            reinfType = Jalranix.ZALRERIO.Config.ItConfig.LintelReinforcement.GirderReinfType1(sReinfType, this.doc);
                        }else {
                            reinfType = Jalranix.ZALRERIO.Config.ItConfig.LintelReinforcement.AreaReinfType2(sReinfType, doc);
                        }
                    break;

                    default:
                    return null; //unsupported or unknown
                }
                return reinfType;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the dialog's own result, or Cancel when there is no type or no dialog for the
        /// current reinforcement type. The caller saves only on OK, so Cancel leaves the config
        /// untouched.
        /// </summary>
        private DialogResult ShowReinfTypeDialog(Jalranix.ZALRERIO.Reinforcement.ItReinfType reinfType, string sReinfType)
        {
            if(reinfType.isNull())
                return DialogResult.Cancel;

            Form dlgReinfType = null;
            
            switch(this.reinforcementType)
            {
                case Jalranix.ZALRERIO.Reinforcement.ReinforcementType.AREA:
                case Jalranix.ZALRERIO.Reinforcement.ReinforcementType.AREA_SLAB:
                dlgReinfType = new ItDlgReinfTypeArea2(reinfType as Jalranix.ZALRERIO.Reinforcement.ItReinfTypeArea, productType);
                break;

                case Jalranix.ZALRERIO.Reinforcement.ReinforcementType.PERIMETER:
                dlgReinfType = new ItDlgReinfTypeWallEdge(reinfType as Jalranix.ZALRERIO.Reinforcement.ItReinfTypeWallEdge);
                break;

                case Jalranix.ZALRERIO.Reinforcement.ReinforcementType.DOOR:
                dlgReinfType = new Autodesk.Precast.UI.Openings.ItDlgReinfTypeDoor(reinfType as Jalranix.ZALRERIO.Reinforcement.ItReinfTypeDoor);
                break;

                case Jalranix.ZALRERIO.Reinforcement.ReinforcementType.OPENING:
                dlgReinfType = new Autodesk.Precast.UI.Openings.ItDlgReinfTypeOpenings(reinfType as Jalranix.ZALRERIO.Reinforcement.ItReinfTypeWindowOpening);
                break;

                case Jalranix.ZALRERIO.Reinforcement.ReinforcementType.LINTEL:
                    if(this.productType == Jalranix.ZALRERIO.ProductType.DOUBLE_WALL){
                        dlgReinfType = new ItDlgReinfTypeLintelGirder(reinfType as Jalranix.ZALRERIO.Reinforcement.ItReinfTypeLintelGirder);
                    }else {
                        dlgReinfType = new ItDlgReinfTypeLintel(reinfType as Jalranix.ZALRERIO.Reinforcement.ItReinfTypeLintel);
                    }
                break;
                default:
                // For an unlisted reinforcement type the assertion fires and dlgReinfType stays
                // null, so the method falls through to Cancel.
                Jalranix.ZALRERIO.ItDebug.assert(false, reinforcementType.ToString() + ": unsupported type at the moment!");
                break;
            }

            if (dlgReinfType.isNotNull())
            {
                // The dialog title shows the row's name, not a name taken from the type object.
                dlgReinfType.Text = sReinfType;
                return dlgReinfType.ShowDialog();
            }
            else
            {
                return DialogResult.Cancel;
            }            
        }

        /// <summary>
        /// Writes the type under nodeReinfTypes and, for a row not yet bound, stores the returned
        /// node in the name cell's Tag. A row that already has a node keeps it. Later renames and
        /// deletes then act on that node.
        /// </summary>
        private void SaveReinfType(Jalranix.ZALRERIO.Reinforcement.ItReinfType reinfType, int rowIndex) {

            Jalranix.ZALRERIO.Config.ItCfgNode nodeReinfType = reinfType.writeToConfig(this.nodeReinfTypes);

            if (nodeReinfType != null && this.dataGridViewReinfTypes.Rows[rowIndex].Cells[0].Tag == null) {
                this.dataGridViewReinfTypes.Rows[rowIndex].Cells[0].Tag = nodeReinfType;
            }
        }

        private void dataGridViewReinfTypes_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Column 1 is the Edit button column and column 0 is the name column, following the
            // column order in InitializeComponent. A negative row index means a header click.
            if(e.ColumnIndex != 1 || e.RowIndex < 0)
                return;

            int row = e.RowIndex;
            
            var value = this.dataGridViewReinfTypes.Rows[row].Cells[0].Value;
            // Rows with an empty or non-string name are ignored, so a fresh row with no name yet
            // does nothing when Edit is clicked.
            if ( value is string sValue && sValue.Length > 0 )
            {
                Jalranix.ZALRERIO.Config.ItCfgNode nodeReinf = null;
                if (this.dataGridViewReinfTypes.Rows[row].Cells[0].Tag != null)
                {
                    nodeReinf = this.dataGridViewReinfTypes.Rows[row].Cells[0].Tag as Jalranix.ZALRERIO.Config.ItCfgNode;
                }

                Jalranix.ZALRERIO.Reinforcement.ItReinfType reinfType = ReadOrCreateReinfType(sValue, nodeReinf);

                System.Windows.Forms.DialogResult result = ShowReinfTypeDialog(reinfType, sValue);

                if(result == DialogResult.OK)
                {
                    SaveReinfType(reinfType, row);
                }
            }
        }

        /// <summary>
        /// Removes the bound config node together with the row. A row that was never saved has no
        /// Tag, so there is nothing to remove.
        /// </summary>
        private void dataGridViewBewTypen_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            Jalranix.ZALRERIO.Config.ItCfgNode node = e.Row.Cells[0].Tag as Jalranix.ZALRERIO.Config.ItCfgNode;

            if ( node is not null )
            {
                node.remove();
            }
        }

        /// <summary>
        /// Example: typing "A" into a new row finds no node, creates a default type named "A" and
        /// saves it, binding the node to the row. Changing it to "B" then only updates
        /// node["Name"]. Clearing it removes both the row and the node.
        /// </summary>
        private void dataGridViewReinfTypes_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            int row = e.RowIndex;
            
            if(e.ColumnIndex == 0 && row > -1)
                {
                    Jalranix.ZALRERIO.Config.ItCfgNode node = dataGridViewReinfTypes.Rows[row].Cells[0].Tag as Jalranix.ZALRERIO.Config.ItCfgNode;

                    string value = this.dataGridViewReinfTypes.Rows[row].Cells[0].Value as string;
                    // A blank name deletes the row and its node, and the handler returns at once,
                    // so the name cell is not read again after the row is gone.
                    if ( String.IsNullOrWhiteSpace(value) )
                    {
                        this.dataGridViewReinfTypes.Rows.RemoveAt(row);
                        if (node.isNotNull())
                            node.remove();
                        return;
                    }

                    if (node.isNotNull() && value.any())
                    {
                        node["Name"].value = value;
                    }
                    else if (node.isNull() && value.any())
                    {
                        Jalranix.ZALRERIO.Reinforcement.ItReinfType reinfType = ReadOrCreateReinfType(value, null);
                        if(reinfType.isNotNull())
                        {
                            SaveReinfType(reinfType, row);
                        }
                    }
                }
        }
    }
}
