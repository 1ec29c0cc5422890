using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Net.Sockets;
using smllib;

namespace gridmodule_configtool.GUI.UserControls
{
    public class UC_DataTable : System.Windows.Forms.UserControl
    {
        private IContainer components;
        private System.Windows.Forms.GroupBox groupBox_DataTable;
        private System.Windows.Forms.ListView listView_DataTable;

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
            this.groupBox_DataTable = new System.Windows.Forms.GroupBox();
            this.listView_DataTable = new System.Windows.Forms.ListView();
            this.groupBox_DataTable.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_DataTable
            // 
            this.groupBox_DataTable.Controls.Add(this.listView_DataTable);
            this.groupBox_DataTable.Location = new System.Drawing.Point(3, 3);
            this.groupBox_DataTable.Name = "groupBox_DataTable";
            this.groupBox_DataTable.Size = new System.Drawing.Size(691, 499);
            this.groupBox_DataTable.TabIndex = 7;
            this.groupBox_DataTable.TabStop = false;
            // 
            // listView_DataTable
            // 
            this.listView_DataTable.FullRowSelect = true;
            this.listView_DataTable.Location = new System.Drawing.Point(6, 19);
            this.listView_DataTable.Name = "listView_DataTable";
            this.listView_DataTable.Size = new System.Drawing.Size(679, 474);
            this.listView_DataTable.TabIndex = 0;
            this.listView_DataTable.UseCompatibleStateImageBehavior = false;
            this.listView_DataTable.View = System.Windows.Forms.View.Details;
            // 
            // UC_DataTable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox_DataTable);
            this.Name = "UC_DataTable";
            this.Size = new System.Drawing.Size(697, 505);
            this.groupBox_DataTable.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        public UC_DataTable()
        {
            InitializeComponent();
        }
    }
}
