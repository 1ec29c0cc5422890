/*
 * Fills the port, handshake and channel lists, then loads the stored values into the controls.
 * Choosing the channel runs its change handler, which enables one settings group and resets the
 * timeout, so the stored timeout has to be set after it. Numbers outside a control's range are
 * clamped, and an unknown handshake falls back to the first entry. The OK handler copies every
 * control back in one pass.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;

using gridmodule_configtool.Utilities;

namespace gridmodule_configtool.GUI
{
    /// <summary>
    /// Edits the communication settings. They are written to Settings.Instance only on OK;
    /// Program.Main saves them to settings.xml when the program ends.
    /// </summary>
    public partial class DlgOptions : Form
    {
        /// <summary>
        /// Handshake entry for no handshake; the communication uses none for any text that is not
        /// one of the com_Handshake_ resources.
        /// </summary>
        private const string HANDSHAKE_NONE = "Keine";

        public DlgOptions()
        {
            InitializeComponent();
            Settings settings = Settings.Instance;

            comboBoxComPort.Items.AddRange(SerialPort.GetPortNames());
            comboBoxHandshake.Items.AddRange(new object[] { HANDSHAKE_NONE, Properties.Resources.com_Handshake_RTS, Properties.Resources.com_Handshake_RTS_XOnXOff, Properties.Resources.com_Handshake_XOnXOff });
            comboBoxChannel.Items.AddRange(new object[] { Properties.Resources.settings_COM, Properties.Resources.settings_Ethernet });

            // Selecting the channel puts in its default timeout; the stored timeout replaces it below.
            comboBoxChannel.SelectedIndex = (settings.ComChannel == Properties.Resources.settings_Ethernet) ? 1 : 0;
            // A stored timeout of 0 or less keeps the channel default, e.g. 0 on COM leaves
            // DefaultResponseTime_COM.
            if (settings.ConnectionTimeout > 0)
            {
                numericUpDownTimeout.Value = Math.Max(numericUpDownTimeout.Minimum, Math.Min(numericUpDownTimeout.Maximum, settings.ConnectionTimeout));
            }
            comboBoxComPort.Text = settings.ComPort ?? "";
            // IndexOf gives -1 for a null or unknown handshake, and Max turns that into 0, which
            // is HANDSHAKE_NONE.
            comboBoxHandshake.SelectedIndex = Math.Max(0, comboBoxHandshake.Items.IndexOf(settings.Handshake ?? ""));
            textBoxIPSource.Text = settings.IP_Source ?? "";
            textBoxIPDestination.Text = settings.IP_Destination ?? "";
            textBoxServerIDEntry.Text = settings.ServerID_Entry ?? "";
            textBoxServerIDAccess.Text = settings.ServerID_Access ?? "";
            textBoxPWEntry.Text = settings.PW_Entry ?? "";
            textBoxPWAccess.Text = settings.PW_Access ?? "";
            // Clamping keeps the Value setter from throwing when the stored count is outside
            // Minimum..Maximum.
            numericUpDownFWBlocks.Value = Math.Max(numericUpDownFWBlocks.Minimum, Math.Min(numericUpDownFWBlocks.Maximum, settings.FWBlocksCount));
            numericUpDownMDPBlocks.Value = Math.Max(numericUpDownMDPBlocks.Minimum, Math.Min(numericUpDownMDPBlocks.Maximum, settings.MDPBlocksCount));
        }

        private void comboBoxChannel_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool com = comboBoxChannel.SelectedIndex == 0;
            // Every channel switch overwrites the timeout, so a timeout the user typed before
            // switching is lost.
            numericUpDownTimeout.Value = com ? Settings.DefaultResponseTime_COM : Settings.DefaultResponseTime_IP;
            groupBoxSerial.Enabled = com;
            groupBoxEthernet.Enabled = !com;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            Settings settings = Settings.Instance;
            // SelectedItem is not null here, because the constructor always selects an index of 0
            // or more.
            settings.ComChannel = (string)comboBoxChannel.SelectedItem;
            settings.ComPort = comboBoxComPort.Text.Trim();
            settings.Handshake = (string)comboBoxHandshake.SelectedItem;
            // The decimal value is truncated to int, so any fraction is dropped.
            settings.ConnectionTimeout = (int)numericUpDownTimeout.Value;
            settings.IP_Source = textBoxIPSource.Text.Trim();
            settings.IP_Destination = textBoxIPDestination.Text.Trim();
            settings.ServerID_Entry = textBoxServerIDEntry.Text.Trim();
            settings.ServerID_Access = textBoxServerIDAccess.Text.Trim();
            // Passwords are not trimmed, so leading and trailing spaces are stored as typed.
            settings.PW_Entry = textBoxPWEntry.Text;
            settings.PW_Access = textBoxPWAccess.Text;
            settings.FWBlocksCount = (int)numericUpDownFWBlocks.Value;
            settings.MDPBlocksCount = (int)numericUpDownMDPBlocks.Value;
        }
    }
}
