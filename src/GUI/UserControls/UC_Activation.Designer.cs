using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace gridmodule_configtool.GUI.UserControls
{
    public class UC_Activation : System.Windows.Forms.UserControl
    {
        private IContainer components;
        private System.Windows.Forms.GroupBox groupBox_Activation;
        // Callers index the group box: Controls[1] is "Sofort", Controls[3] the delay in seconds.
        private System.Windows.Forms.RadioButton radioButton_Delayed;
        private System.Windows.Forms.RadioButton radioButton_Immediately;
        private System.Windows.Forms.Label label_Seconds;
        private System.Windows.Forms.TextBox textBox_Delay;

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
            this.groupBox_Activation = new System.Windows.Forms.GroupBox();
            this.radioButton_Delayed = new System.Windows.Forms.RadioButton();
            this.radioButton_Immediately = new System.Windows.Forms.RadioButton();
            this.label_Seconds = new System.Windows.Forms.Label();
            this.textBox_Delay = new System.Windows.Forms.TextBox();
            this.groupBox_Activation.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_Activation
            // 
            this.groupBox_Activation.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox_Activation.Controls.Add(this.radioButton_Delayed);
            this.groupBox_Activation.Controls.Add(this.radioButton_Immediately);
            this.groupBox_Activation.Controls.Add(this.label_Seconds);
            this.groupBox_Activation.Controls.Add(this.textBox_Delay);
            this.groupBox_Activation.Location = new System.Drawing.Point(3, 3);
            this.groupBox_Activation.Name = "groupBox_Activation";
            this.groupBox_Activation.Size = new System.Drawing.Size(300, 78);
            this.groupBox_Activation.TabIndex = 0;
            this.groupBox_Activation.TabStop = false;
            this.groupBox_Activation.Text = "Aktivierung";
            // 
            // radioButton_Delayed
            // 
            this.radioButton_Delayed.AutoSize = true;
            this.radioButton_Delayed.Location = new System.Drawing.Point(15, 46);
            this.radioButton_Delayed.Name = "radioButton_Delayed";
            this.radioButton_Delayed.Size = new System.Drawing.Size(86, 17);
            this.radioButton_Delayed.TabIndex = 1;
            this.radioButton_Delayed.Text = "Verzögert um";
            this.radioButton_Delayed.UseVisualStyleBackColor = true;
            this.radioButton_Delayed.CheckedChanged += new System.EventHandler(this.radioButton_Delayed_CheckedChanged);
            // 
            // radioButton_Immediately
            // 
            this.radioButton_Immediately.AutoSize = true;
            this.radioButton_Immediately.Checked = true;
            this.radioButton_Immediately.Location = new System.Drawing.Point(15, 22);
            this.radioButton_Immediately.Name = "radioButton_Immediately";
            this.radioButton_Immediately.Size = new System.Drawing.Size(52, 17);
            this.radioButton_Immediately.TabIndex = 0;
            this.radioButton_Immediately.TabStop = true;
            this.radioButton_Immediately.Text = "Sofort";
            this.radioButton_Immediately.UseVisualStyleBackColor = true;
            // 
            // label_Seconds
            // 
            this.label_Seconds.AutoSize = true;
            this.label_Seconds.Location = new System.Drawing.Point(196, 48);
            this.label_Seconds.Name = "label_Seconds";
            this.label_Seconds.Size = new System.Drawing.Size(53, 13);
            this.label_Seconds.TabIndex = 3;
            this.label_Seconds.Text = "Sekunden";
            // 
            // textBox_Delay
            // 
            this.textBox_Delay.Enabled = false;
            this.textBox_Delay.Location = new System.Drawing.Point(120, 45);
            this.textBox_Delay.Name = "textBox_Delay";
            this.textBox_Delay.Size = new System.Drawing.Size(70, 20);
            this.textBox_Delay.TabIndex = 2;
            this.textBox_Delay.Text = "0";
            this.textBox_Delay.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // UC_Activation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox_Activation);
            // Margin 0: in the DlgEdit panel the group box keeps its own 3 pixel border only.
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "UC_Activation";
            this.Size = new System.Drawing.Size(306, 84);
            this.groupBox_Activation.ResumeLayout(false);
            this.groupBox_Activation.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        public UC_Activation()
        {
            InitializeComponent();
        }

        private void radioButton_Delayed_CheckedChanged(object sender, EventArgs e)
        {
            this.textBox_Delay.Enabled = this.radioButton_Delayed.Checked;
        }
    }
}
