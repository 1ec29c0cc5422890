using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace gridmodule_configtool.GUI.UserControls
{
    public class UC_DataGrid : System.Windows.Forms.UserControl
    {
        private IContainer components;
        private System.Windows.Forms.GroupBox groupBox_DataGrid;
        private System.Windows.Forms.DataGridView dataGridView_DataGrid;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox_DataGrid = new System.Windows.Forms.GroupBox();
            this.dataGridView_DataGrid = new System.Windows.Forms.DataGridView();
            this.groupBox_DataGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_DataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox_DataGrid
            // 
            this.groupBox_DataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox_DataGrid.Controls.Add(this.dataGridView_DataGrid);
            this.groupBox_DataGrid.Location = new System.Drawing.Point(3, 3);
            this.groupBox_DataGrid.Name = "groupBox_DataGrid";
            this.groupBox_DataGrid.Size = new System.Drawing.Size(691, 499);
            this.groupBox_DataGrid.TabIndex = 0;
            this.groupBox_DataGrid.TabStop = false;
            // 
            // dataGridView_DataGrid
            // 
            this.dataGridView_DataGrid.AllowUserToAddRows = false;
            this.dataGridView_DataGrid.AllowUserToDeleteRows = false;
            this.dataGridView_DataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView_DataGrid.Location = new System.Drawing.Point(6, 19);
            this.dataGridView_DataGrid.Name = "dataGridView_DataGrid";
            this.dataGridView_DataGrid.Size = new System.Drawing.Size(679, 474);
            this.dataGridView_DataGrid.TabIndex = 0;
            // 
            // UC_DataGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox_DataGrid);
            // Margin 0: in the DlgEdit panel the group box keeps its own 3 pixel border only.
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "UC_DataGrid";
            this.Size = new System.Drawing.Size(697, 505);
            this.groupBox_DataGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_DataGrid)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        public UC_DataGrid()
        {
            InitializeComponent();
        }
    }
}
