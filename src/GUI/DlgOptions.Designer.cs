using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace gridmodule_configtool.GUI
{
    partial class DlgOptions
    {
        private IContainer components;
        private System.Windows.Forms.GroupBox groupBoxConnection;
        private System.Windows.Forms.Label labelChannel;
        private System.Windows.Forms.ComboBox comboBoxChannel;
        private System.Windows.Forms.Label labelTimeout;
        private System.Windows.Forms.NumericUpDown numericUpDownTimeout;
        private System.Windows.Forms.GroupBox groupBoxSerial;
        private System.Windows.Forms.Label labelComPort;
        private System.Windows.Forms.ComboBox comboBoxComPort;
        private System.Windows.Forms.Label labelHandshake;
        private System.Windows.Forms.ComboBox comboBoxHandshake;
        private System.Windows.Forms.GroupBox groupBoxEthernet;
        private System.Windows.Forms.Label labelIPSource;
        private System.Windows.Forms.TextBox textBoxIPSource;
        private System.Windows.Forms.Label labelIPDestination;
        private System.Windows.Forms.TextBox textBoxIPDestination;
        private System.Windows.Forms.GroupBox groupBoxAccess;
        private System.Windows.Forms.Label labelServerIDEntry;
        private System.Windows.Forms.TextBox textBoxServerIDEntry;
        private System.Windows.Forms.Label labelPWEntry;
        private System.Windows.Forms.TextBox textBoxPWEntry;
        private System.Windows.Forms.Label labelServerIDAccess;
        private System.Windows.Forms.TextBox textBoxServerIDAccess;
        private System.Windows.Forms.Label labelPWAccess;
        private System.Windows.Forms.TextBox textBoxPWAccess;
        private System.Windows.Forms.GroupBox groupBoxBlocks;
        private System.Windows.Forms.Label labelFWBlocks;
        private System.Windows.Forms.NumericUpDown numericUpDownFWBlocks;
        private System.Windows.Forms.Label labelFWBlocksUnit;
        private System.Windows.Forms.Label labelMDPBlocks;
        private System.Windows.Forms.NumericUpDown numericUpDownMDPBlocks;
        private System.Windows.Forms.Label labelMDPBlocksUnit;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;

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
            this.groupBoxConnection = new System.Windows.Forms.GroupBox();
            this.labelChannel = new System.Windows.Forms.Label();
            this.comboBoxChannel = new System.Windows.Forms.ComboBox();
            this.labelTimeout = new System.Windows.Forms.Label();
            this.numericUpDownTimeout = new System.Windows.Forms.NumericUpDown();
            this.groupBoxSerial = new System.Windows.Forms.GroupBox();
            this.labelComPort = new System.Windows.Forms.Label();
            this.comboBoxComPort = new System.Windows.Forms.ComboBox();
            this.labelHandshake = new System.Windows.Forms.Label();
            this.comboBoxHandshake = new System.Windows.Forms.ComboBox();
            this.groupBoxEthernet = new System.Windows.Forms.GroupBox();
            this.labelIPSource = new System.Windows.Forms.Label();
            this.textBoxIPSource = new System.Windows.Forms.TextBox();
            this.labelIPDestination = new System.Windows.Forms.Label();
            this.textBoxIPDestination = new System.Windows.Forms.TextBox();
            this.groupBoxAccess = new System.Windows.Forms.GroupBox();
            this.labelServerIDEntry = new System.Windows.Forms.Label();
            this.textBoxServerIDEntry = new System.Windows.Forms.TextBox();
            this.labelPWEntry = new System.Windows.Forms.Label();
            this.textBoxPWEntry = new System.Windows.Forms.TextBox();
            this.labelServerIDAccess = new System.Windows.Forms.Label();
            this.textBoxServerIDAccess = new System.Windows.Forms.TextBox();
            this.labelPWAccess = new System.Windows.Forms.Label();
            this.textBoxPWAccess = new System.Windows.Forms.TextBox();
            this.groupBoxBlocks = new System.Windows.Forms.GroupBox();
            this.labelFWBlocks = new System.Windows.Forms.Label();
            this.numericUpDownFWBlocks = new System.Windows.Forms.NumericUpDown();
            this.labelFWBlocksUnit = new System.Windows.Forms.Label();
            this.labelMDPBlocks = new System.Windows.Forms.Label();
            this.numericUpDownMDPBlocks = new System.Windows.Forms.NumericUpDown();
            this.labelMDPBlocksUnit = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxConnection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeout)).BeginInit();
            this.groupBoxSerial.SuspendLayout();
            this.groupBoxEthernet.SuspendLayout();
            this.groupBoxAccess.SuspendLayout();
            this.groupBoxBlocks.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFWBlocks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMDPBlocks)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxConnection
            // 
            this.groupBoxConnection.Controls.Add(this.labelChannel);
            this.groupBoxConnection.Controls.Add(this.comboBoxChannel);
            this.groupBoxConnection.Controls.Add(this.labelTimeout);
            this.groupBoxConnection.Controls.Add(this.numericUpDownTimeout);
            this.groupBoxConnection.Location = new System.Drawing.Point(12, 12);
            this.groupBoxConnection.Name = "groupBoxConnection";
            this.groupBoxConnection.Size = new System.Drawing.Size(396, 80);
            this.groupBoxConnection.TabIndex = 0;
            this.groupBoxConnection.TabStop = false;
            this.groupBoxConnection.Text = "Verbindung";
            // 
            // labelChannel
            // 
            this.labelChannel.AutoSize = true;
            this.labelChannel.Location = new System.Drawing.Point(15, 25);
            this.labelChannel.Name = "labelChannel";
            this.labelChannel.Size = new System.Drawing.Size(37, 13);
            this.labelChannel.TabIndex = 0;
            this.labelChannel.Text = "Kanal:";
            // 
            // comboBoxChannel
            // 
            this.comboBoxChannel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxChannel.Location = new System.Drawing.Point(150, 22);
            this.comboBoxChannel.Name = "comboBoxChannel";
            this.comboBoxChannel.Size = new System.Drawing.Size(230, 21);
            this.comboBoxChannel.TabIndex = 1;
            this.comboBoxChannel.SelectedIndexChanged += new System.EventHandler(this.comboBoxChannel_SelectedIndexChanged);
            // 
            // labelTimeout
            // 
            this.labelTimeout.AutoSize = true;
            this.labelTimeout.Location = new System.Drawing.Point(15, 51);
            this.labelTimeout.Name = "labelTimeout";
            this.labelTimeout.Size = new System.Drawing.Size(94, 13);
            this.labelTimeout.TabIndex = 2;
            this.labelTimeout.Text = "Antwortzeit (ms):";
            // 
            // numericUpDownTimeout
            // 
            this.numericUpDownTimeout.Increment = new decimal(new int[] { 100, 0, 0, 0 });
            this.numericUpDownTimeout.Location = new System.Drawing.Point(150, 49);
            this.numericUpDownTimeout.Maximum = new decimal(new int[] { 60000, 0, 0, 0 });
            this.numericUpDownTimeout.Minimum = new decimal(new int[] { 100, 0, 0, 0 });
            this.numericUpDownTimeout.Name = "numericUpDownTimeout";
            this.numericUpDownTimeout.Size = new System.Drawing.Size(100, 20);
            this.numericUpDownTimeout.TabIndex = 3;
            this.numericUpDownTimeout.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            // 
            // groupBoxSerial
            // 
            this.groupBoxSerial.Controls.Add(this.labelComPort);
            this.groupBoxSerial.Controls.Add(this.comboBoxComPort);
            this.groupBoxSerial.Controls.Add(this.labelHandshake);
            this.groupBoxSerial.Controls.Add(this.comboBoxHandshake);
            this.groupBoxSerial.Location = new System.Drawing.Point(12, 98);
            this.groupBoxSerial.Name = "groupBoxSerial";
            this.groupBoxSerial.Size = new System.Drawing.Size(396, 80);
            this.groupBoxSerial.TabIndex = 1;
            this.groupBoxSerial.TabStop = false;
            this.groupBoxSerial.Text = "Serielle Schnittstelle";
            // 
            // labelComPort
            // 
            this.labelComPort.AutoSize = true;
            this.labelComPort.Location = new System.Drawing.Point(15, 25);
            this.labelComPort.Name = "labelComPort";
            this.labelComPort.Size = new System.Drawing.Size(29, 13);
            this.labelComPort.TabIndex = 0;
            this.labelComPort.Text = "Port:";
            // 
            // comboBoxComPort
            // 
            this.comboBoxComPort.Location = new System.Drawing.Point(150, 22);
            this.comboBoxComPort.Name = "comboBoxComPort";
            this.comboBoxComPort.Size = new System.Drawing.Size(230, 21);
            this.comboBoxComPort.TabIndex = 1;
            // 
            // labelHandshake
            // 
            this.labelHandshake.AutoSize = true;
            this.labelHandshake.Location = new System.Drawing.Point(15, 51);
            this.labelHandshake.Name = "labelHandshake";
            this.labelHandshake.Size = new System.Drawing.Size(65, 13);
            this.labelHandshake.TabIndex = 2;
            this.labelHandshake.Text = "Handshake:";
            // 
            // comboBoxHandshake
            // 
            this.comboBoxHandshake.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxHandshake.Location = new System.Drawing.Point(150, 48);
            this.comboBoxHandshake.Name = "comboBoxHandshake";
            this.comboBoxHandshake.Size = new System.Drawing.Size(230, 21);
            this.comboBoxHandshake.TabIndex = 3;
            // 
            // groupBoxEthernet
            // 
            this.groupBoxEthernet.Controls.Add(this.labelIPSource);
            this.groupBoxEthernet.Controls.Add(this.textBoxIPSource);
            this.groupBoxEthernet.Controls.Add(this.labelIPDestination);
            this.groupBoxEthernet.Controls.Add(this.textBoxIPDestination);
            this.groupBoxEthernet.Location = new System.Drawing.Point(12, 184);
            this.groupBoxEthernet.Name = "groupBoxEthernet";
            this.groupBoxEthernet.Size = new System.Drawing.Size(396, 80);
            this.groupBoxEthernet.TabIndex = 2;
            this.groupBoxEthernet.TabStop = false;
            this.groupBoxEthernet.Text = "Ethernet";
            // 
            // labelIPSource
            // 
            this.labelIPSource.AutoSize = true;
            this.labelIPSource.Location = new System.Drawing.Point(15, 25);
            this.labelIPSource.Name = "labelIPSource";
            this.labelIPSource.Size = new System.Drawing.Size(122, 13);
            this.labelIPSource.TabIndex = 0;
            this.labelIPSource.Text = "IP-Adresse PC (Quelle):";
            // 
            // textBoxIPSource
            // 
            this.textBoxIPSource.Location = new System.Drawing.Point(150, 22);
            this.textBoxIPSource.Name = "textBoxIPSource";
            this.textBoxIPSource.Size = new System.Drawing.Size(230, 20);
            this.textBoxIPSource.TabIndex = 1;
            // 
            // labelIPDestination
            // 
            this.labelIPDestination.AutoSize = true;
            this.labelIPDestination.Location = new System.Drawing.Point(15, 51);
            this.labelIPDestination.Name = "labelIPDestination";
            this.labelIPDestination.Size = new System.Drawing.Size(126, 13);
            this.labelIPDestination.TabIndex = 2;
            this.labelIPDestination.Text = "IP-Adresse Gerät (Ziel):";
            // 
            // textBoxIPDestination
            // 
            this.textBoxIPDestination.Location = new System.Drawing.Point(150, 48);
            this.textBoxIPDestination.Name = "textBoxIPDestination";
            this.textBoxIPDestination.Size = new System.Drawing.Size(230, 20);
            this.textBoxIPDestination.TabIndex = 3;
            // 
            // groupBoxAccess
            // 
            this.groupBoxAccess.Controls.Add(this.labelServerIDEntry);
            this.groupBoxAccess.Controls.Add(this.textBoxServerIDEntry);
            this.groupBoxAccess.Controls.Add(this.labelPWEntry);
            this.groupBoxAccess.Controls.Add(this.textBoxPWEntry);
            this.groupBoxAccess.Controls.Add(this.labelServerIDAccess);
            this.groupBoxAccess.Controls.Add(this.textBoxServerIDAccess);
            this.groupBoxAccess.Controls.Add(this.labelPWAccess);
            this.groupBoxAccess.Controls.Add(this.textBoxPWAccess);
            this.groupBoxAccess.Location = new System.Drawing.Point(12, 270);
            this.groupBoxAccess.Name = "groupBoxAccess";
            this.groupBoxAccess.Size = new System.Drawing.Size(396, 132);
            this.groupBoxAccess.TabIndex = 3;
            this.groupBoxAccess.TabStop = false;
            this.groupBoxAccess.Text = "Zugang";
            // 
            // labelServerIDEntry
            // 
            this.labelServerIDEntry.AutoSize = true;
            this.labelServerIDEntry.Location = new System.Drawing.Point(15, 25);
            this.labelServerIDEntry.Name = "labelServerIDEntry";
            this.labelServerIDEntry.Size = new System.Drawing.Size(113, 13);
            this.labelServerIDEntry.TabIndex = 0;
            this.labelServerIDEntry.Text = "Server-ID Anmeldung:";
            // 
            // textBoxServerIDEntry
            // 
            this.textBoxServerIDEntry.Location = new System.Drawing.Point(150, 22);
            this.textBoxServerIDEntry.Name = "textBoxServerIDEntry";
            this.textBoxServerIDEntry.Size = new System.Drawing.Size(230, 20);
            this.textBoxServerIDEntry.TabIndex = 1;
            // 
            // labelPWEntry
            // 
            this.labelPWEntry.AutoSize = true;
            this.labelPWEntry.Location = new System.Drawing.Point(15, 51);
            this.labelPWEntry.Name = "labelPWEntry";
            this.labelPWEntry.Size = new System.Drawing.Size(108, 13);
            this.labelPWEntry.TabIndex = 2;
            this.labelPWEntry.Text = "Passwort Anmeldung:";
            // 
            // textBoxPWEntry
            // 
            this.textBoxPWEntry.Location = new System.Drawing.Point(150, 48);
            this.textBoxPWEntry.Name = "textBoxPWEntry";
            this.textBoxPWEntry.Size = new System.Drawing.Size(230, 20);
            this.textBoxPWEntry.TabIndex = 3;
            this.textBoxPWEntry.UseSystemPasswordChar = true;
            // 
            // labelServerIDAccess
            // 
            this.labelServerIDAccess.AutoSize = true;
            this.labelServerIDAccess.Location = new System.Drawing.Point(15, 77);
            this.labelServerIDAccess.Name = "labelServerIDAccess";
            this.labelServerIDAccess.Size = new System.Drawing.Size(94, 13);
            this.labelServerIDAccess.TabIndex = 4;
            this.labelServerIDAccess.Text = "Server-ID Zugriff:";
            // 
            // textBoxServerIDAccess
            // 
            this.textBoxServerIDAccess.Location = new System.Drawing.Point(150, 74);
            this.textBoxServerIDAccess.Name = "textBoxServerIDAccess";
            this.textBoxServerIDAccess.Size = new System.Drawing.Size(230, 20);
            this.textBoxServerIDAccess.TabIndex = 5;
            // 
            // labelPWAccess
            // 
            this.labelPWAccess.AutoSize = true;
            this.labelPWAccess.Location = new System.Drawing.Point(15, 103);
            this.labelPWAccess.Name = "labelPWAccess";
            this.labelPWAccess.Size = new System.Drawing.Size(89, 13);
            this.labelPWAccess.TabIndex = 6;
            this.labelPWAccess.Text = "Passwort Zugriff:";
            // 
            // textBoxPWAccess
            // 
            this.textBoxPWAccess.Location = new System.Drawing.Point(150, 100);
            this.textBoxPWAccess.Name = "textBoxPWAccess";
            this.textBoxPWAccess.Size = new System.Drawing.Size(230, 20);
            this.textBoxPWAccess.TabIndex = 7;
            this.textBoxPWAccess.UseSystemPasswordChar = true;
            // 
            // groupBoxBlocks
            // 
            this.groupBoxBlocks.Controls.Add(this.labelFWBlocks);
            this.groupBoxBlocks.Controls.Add(this.numericUpDownFWBlocks);
            this.groupBoxBlocks.Controls.Add(this.labelFWBlocksUnit);
            this.groupBoxBlocks.Controls.Add(this.labelMDPBlocks);
            this.groupBoxBlocks.Controls.Add(this.numericUpDownMDPBlocks);
            this.groupBoxBlocks.Controls.Add(this.labelMDPBlocksUnit);
            this.groupBoxBlocks.Location = new System.Drawing.Point(12, 408);
            this.groupBoxBlocks.Name = "groupBoxBlocks";
            this.groupBoxBlocks.Size = new System.Drawing.Size(396, 80);
            this.groupBoxBlocks.TabIndex = 4;
            this.groupBoxBlocks.TabStop = false;
            this.groupBoxBlocks.Text = "Blockgrößen";
            // 
            // labelFWBlocks
            // 
            this.labelFWBlocks.AutoSize = true;
            this.labelFWBlocks.Location = new System.Drawing.Point(15, 25);
            this.labelFWBlocks.Name = "labelFWBlocks";
            this.labelFWBlocks.Size = new System.Drawing.Size(89, 13);
            this.labelFWBlocks.TabIndex = 0;
            this.labelFWBlocks.Text = "Software Update:";
            // 
            // numericUpDownFWBlocks
            // 
            this.numericUpDownFWBlocks.Location = new System.Drawing.Point(150, 22);
            this.numericUpDownFWBlocks.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numericUpDownFWBlocks.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownFWBlocks.Name = "numericUpDownFWBlocks";
            this.numericUpDownFWBlocks.Size = new System.Drawing.Size(100, 20);
            this.numericUpDownFWBlocks.TabIndex = 1;
            this.numericUpDownFWBlocks.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // labelFWBlocksUnit
            // 
            this.labelFWBlocksUnit.AutoSize = true;
            this.labelFWBlocksUnit.Location = new System.Drawing.Point(256, 25);
            this.labelFWBlocksUnit.Name = "labelFWBlocksUnit";
            this.labelFWBlocksUnit.Size = new System.Drawing.Size(108, 13);
            this.labelFWBlocksUnit.TabIndex = 2;
            this.labelFWBlocksUnit.Text = "Nachrichten je Block";
            // 
            // labelMDPBlocks
            // 
            this.labelMDPBlocks.AutoSize = true;
            this.labelMDPBlocks.Location = new System.Drawing.Point(15, 51);
            this.labelMDPBlocks.Name = "labelMDPBlocks";
            this.labelMDPBlocks.Size = new System.Drawing.Size(54, 13);
            this.labelMDPBlocks.TabIndex = 3;
            this.labelMDPBlocks.Text = "Lastgang:";
            // 
            // numericUpDownMDPBlocks
            // 
            this.numericUpDownMDPBlocks.Location = new System.Drawing.Point(150, 48);
            this.numericUpDownMDPBlocks.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.numericUpDownMDPBlocks.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            this.numericUpDownMDPBlocks.Name = "numericUpDownMDPBlocks";
            this.numericUpDownMDPBlocks.Size = new System.Drawing.Size(100, 20);
            this.numericUpDownMDPBlocks.TabIndex = 4;
            this.numericUpDownMDPBlocks.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // labelMDPBlocksUnit
            // 
            this.labelMDPBlocksUnit.AutoSize = true;
            this.labelMDPBlocksUnit.Location = new System.Drawing.Point(256, 51);
            this.labelMDPBlocksUnit.Name = "labelMDPBlocksUnit";
            this.labelMDPBlocksUnit.Size = new System.Drawing.Size(103, 13);
            this.labelMDPBlocksUnit.TabIndex = 5;
            this.labelMDPBlocksUnit.Text = "Perioden je Anfrage";
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(252, 500);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 5;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(333, 500);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "Abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // DlgOptions
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(420, 535);
            this.Controls.Add(this.groupBoxConnection);
            this.Controls.Add(this.groupBoxSerial);
            this.Controls.Add(this.groupBoxEthernet);
            this.Controls.Add(this.groupBoxAccess);
            this.Controls.Add(this.groupBoxBlocks);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgOptions";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Optionen";
            this.groupBoxConnection.ResumeLayout(false);
            this.groupBoxConnection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeout)).EndInit();
            this.groupBoxSerial.ResumeLayout(false);
            this.groupBoxSerial.PerformLayout();
            this.groupBoxEthernet.ResumeLayout(false);
            this.groupBoxEthernet.PerformLayout();
            this.groupBoxAccess.ResumeLayout(false);
            this.groupBoxAccess.PerformLayout();
            this.groupBoxBlocks.ResumeLayout(false);
            this.groupBoxBlocks.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFWBlocks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMDPBlocks)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
