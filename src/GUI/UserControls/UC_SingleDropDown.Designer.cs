using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace gridmodule_configtool.GUI.UserControls
{
    public class UC_SingleDropDown : System.Windows.Forms.UserControl
    {
        private IContainer components;
        private System.Windows.Forms.GroupBox groupBox_SingleDropDown;
        private System.Windows.Forms.ComboBox comboBox_SingleDropDown;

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
            this.groupBox_SingleDropDown = new System.Windows.Forms.GroupBox();
            this.comboBox_SingleDropDown = new System.Windows.Forms.ComboBox();
            this.groupBox_SingleDropDown.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_SingleDropDown
            // 
            this.groupBox_SingleDropDown.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox_SingleDropDown.Controls.Add(this.comboBox_SingleDropDown);
            this.groupBox_SingleDropDown.Location = new System.Drawing.Point(3, 3);
            this.groupBox_SingleDropDown.Name = "groupBox_SingleDropDown";
            this.groupBox_SingleDropDown.Size = new System.Drawing.Size(300, 55);
            this.groupBox_SingleDropDown.TabIndex = 0;
            this.groupBox_SingleDropDown.TabStop = false;
            this.groupBox_SingleDropDown.Text = "Auswahl";
            // 
            // comboBox_SingleDropDown
            // 
            this.comboBox_SingleDropDown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_SingleDropDown.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_SingleDropDown.FormattingEnabled = true;
            this.comboBox_SingleDropDown.Location = new System.Drawing.Point(15, 22);
            this.comboBox_SingleDropDown.Name = "comboBox_SingleDropDown";
            this.comboBox_SingleDropDown.Size = new System.Drawing.Size(270, 21);
            this.comboBox_SingleDropDown.TabIndex = 0;
            // 
            // UC_SingleDropDown
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox_SingleDropDown);
            // Margin 0: in the DlgEdit panel the group box keeps its own 3 pixel border only.
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "UC_SingleDropDown";
            this.Size = new System.Drawing.Size(306, 61);
            this.groupBox_SingleDropDown.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        public UC_SingleDropDown()
        {
            InitializeComponent();
        }
    }
}
