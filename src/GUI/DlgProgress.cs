/*
 * Shows one background operation's text, percent and save path, with a progress bar and a cancel
 * button. The control box is hidden, so Cancel is the only control that ends the operation from
 * this dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace gridmodule_configtool.GUI
{
    /// <summary>
    /// Progress dialog of the background workers. DlgMain reaches its parts by index:
    /// Controls[0] progress text, [1] percent, [2] save path, [3] save path caption, [6] progress bar.
    /// </summary>
    public class DlgProgress : System.Windows.Forms.Form
    {
        /// <summary>
        /// The Controls indices DlgMain uses come from the order of the Controls.Add calls in
        /// InitializeComponent. Reordering those calls breaks that index access.
        /// </summary>
        private IContainer components;
        private System.Windows.Forms.Label labelProgressText;
        private System.Windows.Forms.Label labelPercent;
        private System.Windows.Forms.Label labelSavePath;
        private System.Windows.Forms.Label labelSavePathCaption;
        private System.Windows.Forms.Label labelProgressCaption;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.ProgressBar progressBar;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelProgressText = new System.Windows.Forms.Label();
            this.labelPercent = new System.Windows.Forms.Label();
            this.labelSavePath = new System.Windows.Forms.Label();
            this.labelSavePathCaption = new System.Windows.Forms.Label();
            this.labelProgressCaption = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // labelProgressText
            // 
            this.labelProgressText.AutoEllipsis = true;
            this.labelProgressText.Location = new System.Drawing.Point(12, 9);
            this.labelProgressText.Name = "labelProgressText";
            this.labelProgressText.Size = new System.Drawing.Size(376, 20);
            this.labelProgressText.TabIndex = 0;
            // 
            // labelPercent
            // 
            this.labelPercent.Location = new System.Drawing.Point(338, 35);
            this.labelPercent.Name = "labelPercent";
            this.labelPercent.Size = new System.Drawing.Size(50, 23);
            this.labelPercent.TabIndex = 1;
            this.labelPercent.Text = "0%";
            this.labelPercent.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelSavePath
            // 
            this.labelSavePath.AutoEllipsis = true;
            this.labelSavePath.Location = new System.Drawing.Point(90, 66);
            this.labelSavePath.Name = "labelSavePath";
            this.labelSavePath.Size = new System.Drawing.Size(298, 20);
            this.labelSavePath.TabIndex = 2;
            // 
            // labelSavePathCaption
            // 
            this.labelSavePathCaption.AutoSize = true;
            this.labelSavePathCaption.Location = new System.Drawing.Point(12, 66);
            this.labelSavePathCaption.Name = "labelSavePathCaption";
            this.labelSavePathCaption.Size = new System.Drawing.Size(66, 13);
            this.labelSavePathCaption.TabIndex = 3;
            this.labelSavePathCaption.Text = "Speicherort:";
            // 
            // labelProgressCaption
            // 
            this.labelProgressCaption.AutoSize = true;
            this.labelProgressCaption.Location = new System.Drawing.Point(12, 40);
            this.labelProgressCaption.Name = "labelProgressCaption";
            this.labelProgressCaption.Size = new System.Drawing.Size(63, 13);
            this.labelProgressCaption.TabIndex = 4;
            this.labelProgressCaption.Text = "Fortschritt:";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.Location = new System.Drawing.Point(313, 95);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(90, 35);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(242, 23);
            this.progressBar.TabIndex = 6;
            // 
            // DlgProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(400, 130);
            this.ControlBox = false;
            this.Controls.Add(this.labelProgressText);
            this.Controls.Add(this.labelPercent);
            this.Controls.Add(this.labelSavePath);
            this.Controls.Add(this.labelSavePathCaption);
            this.Controls.Add(this.labelProgressCaption);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "DlgProgress";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Fortschritt";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        public DlgProgress()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Asks the running worker to stop; the worker closes this dialog when it has finished.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Disabling the button stops repeated cancel requests while the worker is still
            // winding down.
            buttonCancel.Enabled = false;
            DlgMain.CancelWorker();
        }
    }
}
