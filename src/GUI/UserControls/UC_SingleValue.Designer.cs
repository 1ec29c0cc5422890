using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace gridmodule_configtool.GUI.UserControls
{
    public class UC_SingleValue : System.Windows.Forms.UserControl
    {
        private IContainer components;
        private System.Windows.Forms.GroupBox groupBox_SingleValue;
        private System.Windows.Forms.TextBox textBox_SingleValue;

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
            this.groupBox_SingleValue = new System.Windows.Forms.GroupBox();
            this.textBox_SingleValue = new System.Windows.Forms.TextBox();
            this.groupBox_SingleValue.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_SingleValue
            // 
            this.groupBox_SingleValue.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox_SingleValue.Controls.Add(this.textBox_SingleValue);
            this.groupBox_SingleValue.Location = new System.Drawing.Point(3, 3);
            this.groupBox_SingleValue.Name = "groupBox_SingleValue";
            this.groupBox_SingleValue.Size = new System.Drawing.Size(300, 55);
            this.groupBox_SingleValue.TabIndex = 0;
            this.groupBox_SingleValue.TabStop = false;
            this.groupBox_SingleValue.Text = "Wert";
            // 
            // textBox_SingleValue
            // 
            this.textBox_SingleValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_SingleValue.Location = new System.Drawing.Point(15, 22);
            this.textBox_SingleValue.Name = "textBox_SingleValue";
            this.textBox_SingleValue.Size = new System.Drawing.Size(270, 20);
            this.textBox_SingleValue.TabIndex = 0;
            // 
            // UC_SingleValue
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox_SingleValue);
            // Margin 0: in the DlgEdit panel the group box keeps its own 3 pixel border only.
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "UC_SingleValue";
            this.Size = new System.Drawing.Size(306, 61);
            this.groupBox_SingleValue.ResumeLayout(false);
            this.groupBox_SingleValue.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        public UC_SingleValue()
        {
            InitializeComponent();
        }
    }
}
