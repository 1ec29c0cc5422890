using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace gridmodule_configtool.GUI.UserControls
{
    public class UC_SingleSwitch : System.Windows.Forms.UserControl
    {
        private IContainer components;
        private System.Windows.Forms.GroupBox groupBox_SingleSwitch;
        // Callers index the group box: Controls[0] is the lower button, Controls[1] the upper one.
        private System.Windows.Forms.RadioButton radioButton_Lower;
        private System.Windows.Forms.RadioButton radioButton_Upper;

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
            this.groupBox_SingleSwitch = new System.Windows.Forms.GroupBox();
            this.radioButton_Lower = new System.Windows.Forms.RadioButton();
            this.radioButton_Upper = new System.Windows.Forms.RadioButton();
            this.groupBox_SingleSwitch.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_SingleSwitch
            // 
            this.groupBox_SingleSwitch.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox_SingleSwitch.Controls.Add(this.radioButton_Lower);
            this.groupBox_SingleSwitch.Controls.Add(this.radioButton_Upper);
            this.groupBox_SingleSwitch.Location = new System.Drawing.Point(3, 3);
            this.groupBox_SingleSwitch.Name = "groupBox_SingleSwitch";
            this.groupBox_SingleSwitch.Size = new System.Drawing.Size(300, 75);
            this.groupBox_SingleSwitch.TabIndex = 0;
            this.groupBox_SingleSwitch.TabStop = false;
            this.groupBox_SingleSwitch.Text = "Auswahl";
            // 
            // radioButton_Lower
            // 
            this.radioButton_Lower.AutoSize = true;
            this.radioButton_Lower.Location = new System.Drawing.Point(15, 45);
            this.radioButton_Lower.Name = "radioButton_Lower";
            this.radioButton_Lower.Size = new System.Drawing.Size(67, 17);
            this.radioButton_Lower.TabIndex = 1;
            this.radioButton_Lower.TabStop = true;
            this.radioButton_Lower.Text = "Auswahl 2";
            this.radioButton_Lower.UseVisualStyleBackColor = true;
            // 
            // radioButton_Upper
            // 
            this.radioButton_Upper.AutoSize = true;
            this.radioButton_Upper.Location = new System.Drawing.Point(15, 22);
            this.radioButton_Upper.Name = "radioButton_Upper";
            this.radioButton_Upper.Size = new System.Drawing.Size(67, 17);
            this.radioButton_Upper.TabIndex = 0;
            this.radioButton_Upper.TabStop = true;
            this.radioButton_Upper.Text = "Auswahl 1";
            this.radioButton_Upper.UseVisualStyleBackColor = true;
            // 
            // UC_SingleSwitch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox_SingleSwitch);
            // Margin 0: in the DlgEdit panel the group box keeps its own 3 pixel border only.
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "UC_SingleSwitch";
            this.Size = new System.Drawing.Size(306, 81);
            this.groupBox_SingleSwitch.ResumeLayout(false);
            this.groupBox_SingleSwitch.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        public UC_SingleSwitch()
        {
            InitializeComponent();
        }
    }
}
