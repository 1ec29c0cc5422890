/*
 * Part of the main form: the constructor restores the window title, size and splitter width, and
 * the menu handlers open helper dialogs and talk to the device. The firmware and parameter-set
 * downloads read an XML file of SML messages as text, split it at the message open tag, and
 * rewrite transaction IDs, server IDs and an optional password from Settings.Instance. Each group
 * of messages is then converted with SML_LibInterface.XMLToPDU, and the resulting list goes to a
 * background worker while a progress dialog is opened. The activation handlers build DlgEdit
 * dialogs around user controls, loop until a delay is accepted or cancelled, then send a
 * SetProcParameter request and report the answer. Every handler catches all remaining exceptions,
 * shows a communication error and appends the exception text to the log file named in the
 * resources.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using gridmodule_configtool.SML_Communication;
using gridmodule_configtool.GUI;
using gridmodule_configtool.GUI.UserControls;
using gridmodule_configtool.Utilities;

namespace gridmodule_configtool.GUI
{
    /// <summary>
    /// Main dialog of the Application.
    /// </summary>
    public partial class DlgMain : Form
    {
        #region Construction and Initialization
        #region PUBLIC METHODS
        /// <summary>
        /// Only sets the static CanceledByUser flag, so it can be called without a reference to a
        /// DlgMain instance.
        /// </summary>
        public static void CancelWorker()
        {
            DlgMain.CanceledByUser = true;
        }
        /// <summary>
        /// Initialize main dialog and load last used TreeView width.
        /// </summary>
        public DlgMain()
        {
            // Must run first, because it creates splitContainerConfiguration and the other
            // designer controls that the following lines configure.
            InitializeComponent();
            
            // Set assembly title
            Text = this.AssemblyTitle;

            // Set last used main window size
            Width = Settings.Instance.WindowWidth;
            Height = Settings.Instance.WindowHeight;

            // Set last used tree view width
            splitContainerConfiguration.SplitterDistance = Settings.Instance.TreeViewWidth;

            // DlgMain form has loaded
            DlgMainLoaded = true;
        }
        #endregion PUBLIC METHODS


        #region ASSEMBLY ATTRIBUTE ACCESSORS
        /// <summary>
        /// Returns the first AssemblyTitleAttribute of the executing assembly if its title is
        /// non-empty, otherwise the assembly's file name without extension.
        /// </summary>
        public String AssemblyTitle
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                // An assembly without the attribute yields an empty array, and an empty title
                // counts as missing; both fall through to the file-name fallback.
                if (attributes.Length > 0)
                {
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    if (titleAttribute.Title != "")
                    {
                        return titleAttribute.Title;
                    }
                }
                return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }
        #endregion
        #endregion Construction and Initialization

        #region Event-handlers of Menu

        #region EVENT HANDLER MENU TOOLS
        /// <summary>
        /// Open Options dialogue.
        /// </summary>
        private void menuItemTools_Options_Click(object sender, EventArgs e)
        {
            // Shown modally; the handler waits here until the options dialog closes.
            DlgOptions dlg = new DlgOptions();
            dlg.ShowDialog();
        }
        /// <summary>
        /// Open a MessageBox to provide a hint to the user's position in the menu structure.
        /// </summary>
        private void menuItemTools_Help_Click(object sender, EventArgs e)
        {
            // Informational only; no settings or device state change.
            MessageBox.Show(Properties.Resources.msg_Help, Properties.Resources.msg_Info, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        /// <summary>
        /// Open About dialoge.
        /// </summary>
        private void menuItemTools_About_Click(object sender, EventArgs e)
        {
            DlgAbout dlg = new DlgAbout();
            dlg.ShowDialog();
        }
        #endregion EVENT HANDLER MENU TOOLS


        #region EVENT HANDLER MENU COMMUNICATION
        #region MENU COMMUNICATION FWUPDATE
        /// <summary>
        /// Open a FileDialog to parse a XML file. Extracts valid SML messages from the file and writes
        /// them via serial connection to the GridModule.
        /// </summary>
        private void menuItemCommunication_FWUpdate_Download_Click(object sender, EventArgs e)
        {
            // Errors that the inner ArgumentException handler does not catch end in the generic
            // communication error and a log entry.
            try
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = Properties.Resources.file_xml;
                DialogResult dr = ofd.ShowDialog();
                if (dr == DialogResult.OK)
                {
                    // Full path chosen in the dialog; it is only read, never written.
                    string _binaryPath = ofd.FileName;
                    try
                    {
                        // The extension check ignores case, as the dialog's filter does, so a file
                        // ending in an upper-case ".XML" is taken too.
                        if (_binaryPath.EndsWith(FILETYPE_XML, StringComparison.OrdinalIgnoreCase))
                        {
                            // The whole file is read into one string, because the messages are cut
                            // out by searching for tags in text, not by XML parsing.
                            StreamReader sr = File.OpenText(_binaryPath);
                            string binaryStream = sr.ReadToEnd();
                            sr.Close();

                            string[] _SML_MSG_Start = { SML_MESSAGETAG_OPEN };
                            List<string> SMLMessages = new List<string>();
                            // Each entry will hold one group of messages converted to a PDU. The
                            // four Remove calls after this discard the file's first message and
                            // its last message, keeping only the messages between them. If either
                            // tag is missing, IndexOf returns -1 and Remove throws
                            // ArgumentOutOfRangeException, which derives from ArgumentException
                            // and therefore ends in the incompatible-file message.
                            List<string> SMLMessagesBytes = new List<string>();

                            // Remove everything up to the end tag of the first message
                            binaryStream = binaryStream.Remove(0, binaryStream.IndexOf(SML_MESSAGETAG_CLOSE));
                            // Remove the document info at the beginning
                            binaryStream = binaryStream.Remove(0, binaryStream.IndexOf(SML_MESSAGETAG_OPEN));
                            // Remove the end tag of the last message
                            binaryStream = binaryStream.Remove(binaryStream.LastIndexOf(SML_MESSAGETAG_CLOSE));
                            // Cut off everything behind the now last end tag
                            binaryStream = binaryStream.Remove(binaryStream.LastIndexOf(SML_MESSAGETAG_CLOSE) + SML_MESSAGETAG_CLOSE.Length);
                            // Split the binary stream at the start tag of each message block
                            SMLMessages = binaryStream.Split(_SML_MSG_Start, StringSplitOptions.None).ToList();
                            // Remove the first (empty) entry of SMLMessages
                            SMLMessages.RemoveAt(0);

                            // Insert TransactionId Value into the SML_MESSAGE tags to meet the GridModule protocol implementation
                            // Furthermore the user can specify their own ServerID for the respective device in the options dialog, previously default xml file only contains "0xFFFFFFFFFFFF"
                            int _index = 2;
                            // Any failure while rewriting or converting a group is turned into an
                            // ArgumentException, so the user sees the incompatible-file message
                            // instead of the generic communication error.
                            try
                            {
                                // Steps through the messages in groups of FWBlocksCount. With 3
                                // per group, the first group gets transaction IDs open 1, data 2,
                                // 3, 4, close 5, and the second group open 6, data 7, 8, 9, close
                                // 10, so IDs stay consecutive across the whole transfer.
                                for (int i = 0; i < SMLMessages.Count; i += Settings.Instance.FWBlocksCount)
                                {
                                    // Split removed the open tag from every entry, so it is put
                                    // back before the message is searched and converted.
                                    SMLMessages[i] = SML_MESSAGETAG_OPEN + SMLMessages[i];
                                    int _ind = SMLMessages[i].IndexOf(TRANSACTIONID_TAG_DEFAULT_OPEN);
                                    // Removes the default transaction ID tag at the position of
                                    // its opening tag, so the tag that replaces it lands in the
                                    // same place.
                                    SMLMessages[i] = SMLMessages[i].Remove(_ind, TRANSACTIONID_TAG_DEFAULT.Length);
                                    // The counter is written as four upper-case hex digits, for
                                    // example 10 becomes "000A".
                                    SMLMessages[i] = SMLMessages[i].Insert(_ind, string.Format(TRANSACTIONID_TAG_TEMPLATE, _index.ToString("X4")));
                                    // If password was entered in the corresponding options dialog input field, put it in the message.
                                    // Therefore, first find the position, then insert the corresponding Tag as String in there.
                                    SMLMessages[i] = SMLMessages[i].Replace(SERVERID_TAG_DEFAULT, string.Format(SERVERID_TAG_TEMPLATE, Settings.Instance.ServerID_Access));
                                    // An empty password means no password tag is added at all.
                                    if (Settings.Instance.PW_Access != "")
                                    {
                                        _ind = SMLMessages[i].IndexOf(string.Format(SERVERID_TAG_TEMPLATE, Settings.Instance.ServerID_Access));
                                        _ind += string.Format(SERVERID_TAG_TEMPLATE, Settings.Instance.ServerID_Access).Length;
                                        // The password tag is placed on a new line directly after
                                        // the server ID tag written just above.
                                        SMLMessages[i] = SMLMessages[i].Insert(_ind, "\n" + (string.Format(PASSWORD_TAG_TEMPLATE, Settings.Instance.PW_Access)));
                                    }

                                    // Decrementing first gives the open request the ID just before
                                    // this group's first data message; the two increments then
                                    // move the counter past that data message.
                                    _index--;
                                    _SML_Message _openCloseMessage = _SML_Message.Build_OpenRequest(_index);
                                    _index++;
                                    _index++;

                                    SMLMessages[i] = SMLMessages[i].Replace(SERVERID_TAG_DEFAULT, string.Format(SERVERID_TAG_TEMPLATE, Settings.Instance.ServerID_Access));
                                    // The open request goes in front of the group, separated by
                                    // blank lines, so entry i now holds the whole group as one XML
                                    // text.
                                    SMLMessages[i] = _SML_Message.Serialize(_openCloseMessage) + Environment.NewLine + Environment.NewLine + SMLMessages[i];
                                    // The condition amounts to j < FWBlocksCount, and it also
                                    // stops at the end of the list, so the last group may be
                                    // shorter.
                                    for (int j = 1; j + i < i + Settings.Instance.FWBlocksCount && j + i < SMLMessages.Count; j++)
                                    {
                                        SMLMessages[j + i] = SML_MESSAGETAG_OPEN + SMLMessages[j + i];
                                        _ind = SMLMessages[j + i].IndexOf(TRANSACTIONID_TAG_DEFAULT_OPEN);
                                        SMLMessages[j + i] = SMLMessages[j + i].Remove(_ind, TRANSACTIONID_TAG_DEFAULT.Length);
                                        // Follow-up messages use the running counter, which is one
                                        // above the previous message's ID.
                                        SMLMessages[j + i] = SMLMessages[j + i].Insert(_ind, string.Format(TRANSACTIONID_TAG_TEMPLATE, _index.ToString("X4")));
                                        SMLMessages[j + i] = SMLMessages[j + i].Replace(SERVERID_TAG_DEFAULT, string.Format(SERVERID_TAG_TEMPLATE, Settings.Instance.ServerID_Access));
                                        if (Settings.Instance.PW_Access != "")
                                        {
                                            _ind = SMLMessages[j + i].IndexOf(string.Format(SERVERID_TAG_TEMPLATE, Settings.Instance.ServerID_Access));
                                            _ind += string.Format(SERVERID_TAG_TEMPLATE, Settings.Instance.ServerID_Access).Length;
                                            SMLMessages[j + i] = SMLMessages[j + i].Insert(_ind, "\n" + (string.Format(PASSWORD_TAG_TEMPLATE, Settings.Instance.PW_Access)));
                                        }
                                        _index++;
                                        // Each processed follow-up message is appended to the
                                        // group's first entry, which is the only entry converted
                                        // and sent.
                                        SMLMessages[i] += Environment.NewLine + Environment.NewLine + SMLMessages[j + i];
                                    }

                                    // The close request takes the ID after the group's last data
                                    // message.
                                    _openCloseMessage = _SML_Message.Build_CloseRequest(_index);
                                    _index++;
                                    // Adding two leaves one ID for the next group's open request,
                                    // which decrements before building it.
                                    _index++;
                                    SMLMessages[i] += _SML_Message.Serialize(_openCloseMessage);

                                    // String has to be converted back into a byte array,
                                    // because of \r\n additions at the ends of XML lines, which is not expected by at the GridModule.
                                    SMLMessagesBytes.Add(SML_LibInterface.XMLToPDU(SMLMessages[i]));
                                }
                            }
                            catch
                            {
                                // Replaces the original exception, so its details are not written
                                // to the log.
                                throw (new ArgumentException());
                            }

                            try
                            {
                                // The worker receives the whole list of PDU strings. A
                                // BackgroundWorker that is still busy throws here, which leads to
                                // the write-failed message.
                                backgroundWorkerFWWrite.RunWorkerAsync(SMLMessagesBytes);
                                // The last argument passes the number of groups to send as text.
                                initializeProgressDialog(Properties.Resources.progress_Title_fw_Write, Properties.Resources.progress_fw_Write_Prepare, false, SMLMessagesBytes.Count.ToString());
                            }
                            catch
                            {
                                // Reached when starting the worker or opening the progress dialog
                                // fails.
                                MessageBox.Show(Properties.Resources.msg_WriteFailed_fw);
                            }
                        }
                        else
                        {
                            // A file without the .xml extension goes to the same incompatible-file
                            // message.
                            throw (new ArgumentException());
                        }
                    }
                    catch (ArgumentException)
                    {
                        MessageBox.Show(Properties.Resources.msg_IncompatibleFile_fw, Properties.Resources.msg_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(Properties.Resources.msg_Error_Communication, Properties.Resources.msg_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Appends to the log, so earlier entries are kept; the exception message and the
                // full exception text are each followed by blank lines.
                StreamWriter sw = System.IO.File.AppendText(Properties.Resources.file_log);
                sw.Write(ex.Message + Environment.NewLine + Environment.NewLine);
                sw.Write(ex.ToString() + Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);
                sw.Flush();
                sw.Close();
            }
        }
        /// <summary>
        /// Firmware update activation dialog. After getting activation parameters build the
        /// corresponding SML message and send it to the device.
        /// </summary>
        private void menuItemCommunication_FWUpdate_Activation_Click(object sender, EventArgs e)
        {
            // Two dialogs run in sequence: step 1 picks an activation index, step 2 picks an
            // immediate or delayed activation.
            try
            {
                // The single-switch control supplies the group box and the two radio buttons that
                // are relabelled below.
                UC_SingleSwitch ucSS = new UC_SingleSwitch();
                DlgEdit dlg_Act_Step1 = new DlgEdit();

                dlg_Act_Step1.Text = Properties.Resources.uc_Activation_fw + " - " + Properties.Resources.uc_Activation_fw_Step + " 1";
                // Relabels the dialog's first child control by index; the layout of DlgEdit's
                // children is relied on throughout.
                dlg_Act_Step1.Controls[0].Text = Properties.Resources.uc_Activation_fw_Next;
                dlg_Act_Step1.Controls[2].Controls.Add(ucSS);
                GroupBox groupBox1 = (GroupBox)ucSS.Controls[0];
                groupBox1.Text = Properties.Resources.uc_Activation_fw;
                // The indices are crossed: child 1 is used as index 0 and child 0 as index 1.
                RadioButton rbIdx0 = (RadioButton)ucSS.Controls[0].Controls[1];
                RadioButton rbIdx1 = (RadioButton)ucSS.Controls[0].Controls[0];
                rbIdx0.Text = Properties.Resources.uc_Activation_Index0;
                rbIdx1.Text = Properties.Resources.uc_Activation_Index1;
                // Index 0 is preselected, so confirming without a choice sends 0.
                rbIdx0.Checked = true;
                // Adapt size of the dialog, and of its components to the usercontrol. Works only with the scaled controls in a
                // TableLayoutPanel (at index 2 of the dialogs' controls)
                groupBox1.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
                // Fixes the group box's current size as its minimum before the container and
                // dialog are sized around it.
                groupBox1.MinimumSize = groupBox1.Size;
                // The 6 pixels leave room around the group box inside the container.
                dlg_Act_Step1.Controls[2].Height = groupBox1.Height + 6;
                dlg_Act_Step1.Controls[2].Width = groupBox1.Width + 6;
                dlg_Act_Step1.Controls[2].MinimumSize = dlg_Act_Step1.Controls[2].Size;
                // MARGIN_HEIGHT and MARGIN_WIDTH add the dialog's space outside the container,
                // such as its buttons and frame.
                dlg_Act_Step1.Height = groupBox1.Height + MARGIN_HEIGHT;
                dlg_Act_Step1.Width = groupBox1.Width + MARGIN_WIDTH;
                dlg_Act_Step1.MinimumSize = dlg_Act_Step1.Size;
                // Restore initial anchor values
                groupBox1.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                ucSS.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                dlg_Act_Step1.Controls[2].Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                // Show the dialog and evaluate the answer
                DialogResult dr_Act_Step1 = dlg_Act_Step1.ShowDialog();
                // Cancelling step 1 ends the handler without sending anything.
                if (dr_Act_Step1 == DialogResult.OK)
                {
                    // The OBIS list and the values list are paired by position, so each OBIS entry
                    // must be added together with its value.
                    List<ulong> values = new List<ulong>();
                    List<string> OBIS = new List<string>() { Properties.Resources.fw_Activation_Index_OBIS };
                    // The checked radio button decides the value: 0 for index 0, otherwise 1.
                    values.Add((rbIdx0.Checked ? (ulong)0 : (ulong)1));

                    // Step 2 reuses the activation control that the parameter-set activation also
                    // uses.
                    UC_Activation ucAct = new UC_Activation();
                    DlgEdit dlg_Act_Step2 = new DlgEdit();
                    dlg_Act_Step2.Text = Properties.Resources.uc_Activation_fw + " - " + Properties.Resources.uc_Activation_fw_Step + " 2";
                    dlg_Act_Step2.Controls[2].Controls.Add(ucAct);
                    GroupBox groupBox = (GroupBox)ucAct.Controls[0];
                    groupBox.Text = Properties.Resources.uc_Activation_fw;
                    // Adapt size of the dialog, and of its components to the usercontrol. Works only with the scaled controls in a
                    // TableLayoutPanel (at index 2 of the dialogs' controls)
                    groupBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
                    groupBox.MinimumSize = groupBox.Size;
                    dlg_Act_Step2.Controls[2].Height = groupBox.Height + 6;
                    dlg_Act_Step2.Controls[2].Width = groupBox.Width + 6;
                    dlg_Act_Step2.Controls[2].MinimumSize = dlg_Act_Step2.Controls[2].Size;
                    dlg_Act_Step2.Height = groupBox.Height + MARGIN_HEIGHT;
                    dlg_Act_Step2.Width = groupBox.Width + MARGIN_WIDTH;
                    dlg_Act_Step2.MinimumSize = dlg_Act_Step2.Size;
                    // Restore initial anchor values
                    groupBox.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                    ucAct.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                    dlg_Act_Step2.Controls[2].Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                    // The step-1 result variable is reused for the step-2 result.
                    dr_Act_Step1 = dlg_Act_Step2.ShowDialog();
                    // Set after the first display, so later re-displays in the validation loop
                    // keep the form's current location instead of using the startup placement.
                    dlg_Act_Step2.StartPosition = FormStartPosition.Manual;
                    if (dr_Act_Step1 == DialogResult.OK)
                    {
                        ulong _DelayTime = 0;
                        bool _Accepted = false;
                        // Repeats until the input is accepted or the user cancels a re-displayed
                        // dialog.
                        while (!_Accepted)
                        {
                            // When the radio button at child index 1 is checked, activation is
                            // immediate and the delay stays 0.
                            if (((RadioButton)ucAct.Controls[0].Controls[1]).Checked)
                            {
                                _Accepted = true;
                                break;
                            }
                            else
                            {
                                try
                                {
                                    // Empty, non-numeric, negative or too large text makes Parse
                                    // throw, and the catch below handles it like an out-of-range
                                    // value.
                                    _DelayTime = UInt64.Parse(ucAct.Controls[0].Controls[3].Text);
                                    // Both limits are inclusive.
                                    if (_DelayTime >= FW_ACTIVATIONTIME_MIN && _DelayTime <= FW_ACTIVATIONTIME_MAX)
                                    {
                                        _Accepted = true;
                                    }
                                    else
                                    {
                                        // Thrown only to reach the same warning as a parse
                                        // failure.
                                        throw (new ArgumentOutOfRangeException());
                                    }
                                }
                                catch (Exception)
                                {
                                    // The maximum is passed first and the minimum second, in the
                                    // order the resource's placeholders expect.
                                    MessageBox.Show(string.Format(Properties.Resources.msg_Boundaries_SingleValue, new object[] { (ulong)FW_ACTIVATIONTIME_MAX, FW_ACTIVATIONTIME_MIN }), Properties.Resources.msg_Attention, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                }
                            }
                            if (!_Accepted)
                            {
                                // Re-shows the dialog with the previous input; any result other
                                // than Cancel loops back and validates again.
                                dr_Act_Step1 = dlg_Act_Step2.ShowDialog();
                                if (dr_Act_Step1 == DialogResult.Cancel)
                                {
                                    break;
                                }
                            }
                        }
                        // Stays false only when the user cancelled a re-displayed dialog.
                        if (_Accepted)
                        {
                            List<_SML_Message> Request_List;

                            // A delay of 0, including a parsed 0 if the range admits it, is sent
                            // as an immediate activation with only the index value.
                            if (_DelayTime == 0)
                            {
                                Request_List = _SML_Message.Build_SetProcParameterRequest(Properties.Resources.fw_Activation_OBIS, OBIS, values);
                            }
                            else
                            {
                                // A delayed activation adds the delay as a second OBIS and value
                                // pair and uses a different request OBIS.
                                OBIS.Add(Properties.Resources.fw_Activation_Delay_OBIS);
                                values.Add(_DelayTime);
                                Request_List = _SML_Message.Build_SetProcParameterRequest(Properties.Resources.fw_Activation_Delayed_OBIS, OBIS, values);
                            }
                            // The request list becomes one XML text, which is then converted to a
                            // PDU before sending.
                            string request = _SML_Message.SerializeList(Request_List);

                            // The send is synchronous on the UI thread.
                            List<_SML_Message> _responseList = Communication.SendReceiveSMLMessage_DelayedRead(SML_LibInterface.XMLToPDU(request));
                            // An empty response list is reported as a timeout.
                            if (_responseList.Count > 0)
                            {
                                // An empty string means the device accepted the write.
                                String _errorMessage = CheckWriteRequestAnswer(_responseList);
                                if (_errorMessage == "")
                                {
                                    if (_DelayTime == 0)
                                    {
                                        MessageBox.Show(Properties.Resources.msg_Activation_fw_Success);
                                    }
                                    else
                                    {
                                        MessageBox.Show(string.Format(Properties.Resources.msg_Activation_fw_Success_Delay, _DelayTime));
                                    }
                                }
                                else
                                {
                                    // If reportAttentionResponse returns false, the generic
                                    // activation-failed message is shown.
                                    if (!reportAttentionResponse(_errorMessage))
                                    {
                                        MessageBox.Show(Properties.Resources.msg_Activation_fw_Failed, Properties.Resources.msg_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                }
                            }
                            else
                            {
                                MessageBox.Show(Properties.Resources.msg_Activation_fw_Failed_Timeout, Properties.Resources.msg_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(Properties.Resources.msg_Error_Communication, Properties.Resources.msg_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                StreamWriter sw = System.IO.File.AppendText(Properties.Resources.file_log);
                sw.Write(ex.Message + Environment.NewLine + Environment.NewLine);
                sw.Write(ex.ToString() + Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);
                sw.Flush();
                sw.Close();
            }
        }
        /// <summary>
        /// Select and read event log folder from the device.
        /// </summary>
        private void menuItemCommunication_FWUpdate_EventLog_Click(object sender, EventArgs e)
        {
            try
            {
                // Clears the right-hand panel before the event-log readout runs.
                this.splitContainerConfiguration.Panel2.Controls.Clear();
                // Any exception from the readout reaches the catch below and is logged.
                Read_log_FWUpdate();
            }
            catch (Exception ex)
            {
                MessageBox.Show(Properties.Resources.msg_Error_Communication, Properties.Resources.msg_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                StreamWriter sw = System.IO.File.AppendText(Properties.Resources.file_log);
                sw.Write(ex.Message + Environment.NewLine + Environment.NewLine);
                sw.Write(ex.ToString() + Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);
                sw.Flush();
                sw.Close();
            }
        }
        #endregion MENU COMMUNICATION FWUPDATE


        #region MENU COMMUNICATION PARAMETERSET
        /// <summary>
        /// Open a FileDialog to parse a XML file. Extracts valid SML messages from the file and writes
        /// them via serial connection to the GridModule.
        /// </summary>
        private void menuItemCommunication_ParameterSet_Download_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = Properties.Resources.file_xml;
                DialogResult dr = ofd.ShowDialog();
                if (dr == DialogResult.OK)
                {
                    try
                    {
                        // Three fixed slots, one for each open, set and close triplet. A slot that
                        // is never filled stays an empty string and is still passed to the worker.
                        List<string> SMLMessagesBytes = new List<string>() { "", "", "" };
                        int _index = 0;

                        // The extension check ignores case, like the firmware download.
                        if (ofd.FileName.EndsWith(FILETYPE_XML, StringComparison.OrdinalIgnoreCase))
                        {
                            // Load XML content into memory
                            StreamReader sr = File.OpenText(ofd.FileName);
                            string binaryStream = sr.ReadToEnd();
                            sr.Close();

                            // Split XML text content into the single words, containing all the XML SML messages we need.
                            string[] _SML_MSG_Start = { SML_MESSAGETAG_OPEN };
                            // The file must contain nine open tags: splitting then yields ten
                            // entries, the first being the text before the first message.
                            List<string> SMLMessages = binaryStream.Split(_SML_MSG_Start, StringSplitOptions.None).ToList();
                            // Check whether the file contains exactly the 9 required SML messages
                            // plus the leading part before the first message.
                            if (SMLMessages.Count == 10)
                            {
                                // Remove the first (empty) entry
                                SMLMessages.RemoveAt(0);
                                
                                // Iterate over each of these words
                                for(int i = 0; i < SMLMessages.Count; i++)
                                {
                                    // The tag were lost by the previous split, so the open tag is to be appended again.
                                    SMLMessages[i] = SML_MESSAGETAG_OPEN + SMLMessages[i];
                                    // Check if one of the expected request types is contained
                                    if (SMLMessages[i].IndexOf(SML_OPENREQUEST) != -1 || SMLMessages[i].IndexOf(SML_SETPROCPARAMETERREQUEST) != -1 || SMLMessages[i].IndexOf(SML_CLOSEREQUEST) != -1)
                                    {
                                        // For the parameterset download, before writing, the ServerId Value has to be changed to respective value of the target device from the options dialog field.
                                        if (SMLMessages[i].IndexOf(SML_OPENREQUEST) != -1)
                                        {
                                            // An empty ServerID_Entry makes the open request use
                                            // ServerID_Access, the value the other messages use.
                                            if (Settings.Instance.ServerID_Entry != "")
                                            {
                                                SMLMessages[i] = SMLMessages[i].Replace(SERVERID_TAG_DEFAULT, string.Format(SERVERID_TAG_TEMPLATE, Settings.Instance.ServerID_Entry));
                                            }
                                            else
                                            {
                                                SMLMessages[i] = SMLMessages[i].Replace(SERVERID_TAG_DEFAULT, string.Format(SERVERID_TAG_TEMPLATE, Settings.Instance.ServerID_Access));
                                            }
                                        }
                                        else if (SMLMessages[i].IndexOf(SML_SETPROCPARAMETERREQUEST) != -1)
                                        {
                                            SMLMessages[i] = SMLMessages[i].Replace(SERVERID_TAG_DEFAULT, string.Format(SERVERID_TAG_TEMPLATE, Settings.Instance.ServerID_Access));
                                        }
                                        else if (SMLMessages[i].IndexOf(SML_CLOSEREQUEST) != -1)
                                        {
                                            try
                                            {
                                                // On a close request, the two messages before it are
                                                // joined with it into one triplet. A close request
                                                // at position 0 or 1, or a fourth close request,
                                                // makes this throw and ends as an incompatible file.
                                                SMLMessagesBytes[_index] = SMLMessages[i - 2] + SMLMessages[i - 1] + SMLMessages[i];
                                                // The slot is overwritten with the PDU form of the
                                                // triplet.
                                                SMLMessagesBytes[_index] = SML_LibInterface.XMLToPDU(SMLMessagesBytes[_index]);
                                                _index++;
                                            }
                                            catch
                                            {
                                                // Any conversion or index error is reported as an
                                                // incompatible file.
                                                throw (new ArgumentException());
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A message that contains none of the three expected
                                        // request types rejects the whole file.
                                        throw (new ArgumentException());
                                    }
                                }
                            }
                            else
                            {
                                // Any number of messages other than nine rejects the file.
                                throw (new ArgumentException());
                            }
                        }
                        else
                        {
                            // Non-.xml files are rejected before the file is read.
                            throw (new ArgumentException());
                        }
                        // Write the parameter set in the background
                        backgroundWorkerPSWrite.RunWorkerAsync(SMLMessagesBytes);
                        // An empty status text is passed; the count is always 3 because the list
                        // has a fixed size.
                        initializeProgressDialog(Properties.Resources.progress_Title_ps_Write, "", false, SMLMessagesBytes.Count.ToString());
                    }
                    catch (ArgumentException)
                    {
                        MessageBox.Show(Properties.Resources.msg_IncompatibleFile_ParameterSet, Properties.Resources.msg_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(Properties.Resources.msg_Error_Communication, Properties.Resources.msg_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                StreamWriter sw = System.IO.File.AppendText(Properties.Resources.file_log);
                sw.Write(ex.Message + Environment.NewLine + Environment.NewLine);
                sw.Write(ex.ToString() + Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);
                sw.Flush();
                sw.Close();
            }
        }

        /// <summary>
        /// Parameter set activation dialog. After getting activation parameters build the
        /// corresponding SML message and send it to the device.
        /// </summary>
        private void menuItemCommunication_ParameterSet_Activation_Click(object sender, EventArgs e)
        {
            try
            {
                // A single dialog is used; unlike the firmware activation, no index is chosen.
                UC_Activation ucAct = new UC_Activation();
                DlgEdit dlg = new DlgEdit();
                dlg.Text = Properties.Resources.uc_Activation_ParameterSet;
                dlg.Controls[2].Controls.Add(ucAct);
                GroupBox groupBox = (GroupBox)ucAct.Controls[0];
                groupBox.Text = Properties.Resources.uc_Activation_ParameterSet;
                // Adapt size of the dialog, and of its components to the usercontrol. Works only with the scaled controls in a
                // TableLayoutPanel (at index 2 of the dialogs' controls)
                groupBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
                groupBox.MinimumSize = groupBox.Size;
                dlg.Controls[2].Height = groupBox.Height + 6;
                dlg.Controls[2].Width = groupBox.Width + 6;
                dlg.Controls[2].MinimumSize = dlg.Controls[2].Size;
                dlg.Height = groupBox.Height + MARGIN_HEIGHT;
                dlg.Width = groupBox.Width + MARGIN_WIDTH;
                dlg.MinimumSize = dlg.Size;
                // Restore initial anchor values
                groupBox.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                ucAct.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                dlg.Controls[2].Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                // Centres the first display on the main form.
                dlg.StartPosition = FormStartPosition.CenterParent;

                // Show the dialog and evaluate the answer
                DialogResult dr = dlg.ShowDialog();
                // Later re-displays in the loop below keep the dialog's current location.
                dlg.StartPosition = FormStartPosition.Manual;
                if (dr == DialogResult.OK)
                {
                    List<ulong> values = new List<ulong>();
                    // Only the delay OBIS is sent, so the delay value is always added, even when
                    // it is 0.
                    List<string> OBIS = new List<string>() { Properties.Resources.ps_Activation_Delay_OBIS };
                    ulong _DelayTime = 0;
                    bool _Accepted = false;
                    // Same validation loop as the firmware activation, but with the parameter-set
                    // limits.
                    while (!_Accepted)
                    {
                        if (((RadioButton)ucAct.Controls[0].Controls[1]).Checked)
                        {
                            _Accepted = true;
                            break;
                        }
                        else
                        {
                            try
                            {
                                // Parse errors are caught below and shown as the boundaries
                                // warning.
                                _DelayTime = UInt64.Parse(ucAct.Controls[0].Controls[3].Text);
                                if(_DelayTime >= PS_ACTIVATIONTIME_MIN && _DelayTime <= PS_ACTIVATIONTIME_MAX)
                                {
                                    _Accepted = true;
                                }
                                else
                                {
                                    throw(new ArgumentOutOfRangeException());
                                }
                            }
                            catch(Exception)
                            {
                                // Maximum first, minimum second, as in the firmware activation.
                                MessageBox.Show(string.Format(Properties.Resources.msg_Boundaries_SingleValue, new object[] { (ulong)PS_ACTIVATIONTIME_MAX, PS_ACTIVATIONTIME_MIN }), Properties.Resources.msg_Attention, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                        if (!_Accepted)
                        {
                            // Cancelling a re-display leaves the loop with _Accepted false, so
                            // nothing is sent.
                            dr = dlg.ShowDialog();
                            if (dr == DialogResult.Cancel)
                            {
                                break;
                            }
                        }
                    }
                    if (_Accepted)
                    {
                        // A value of 0 here means immediate activation.
                        values.Add(_DelayTime);
                        // Returns a list of messages to send as one write request.
                        List<_SML_Message> request = _SML_Message.Build_SetProcParameterRequest(Properties.Resources.ps_Activation_OBIS, OBIS, values);
                        // Returns an empty string on success, otherwise an error text.
                        string _errorMessage = SendWriteRequest(request);
                        if (_errorMessage == "")
                        {
                            if (_DelayTime==0)
                            {
                                MessageBox.Show(Properties.Resources.msg_Activation_ps_Success);
                            }
                            else
                            {
                                MessageBox.Show(string.Format(Properties.Resources.msg_Activation_ps_Success_Delay, _DelayTime));
                            }
                        }
                        else
                        {
                            // Falls back to the generic communication error when
                            // reportAttentionResponse returns false.
                            if (!reportAttentionResponse(_errorMessage))
                            {
                                MessageBox.Show(Properties.Resources.msg_Error_Communication, Properties.Resources.msg_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(Properties.Resources.msg_Error_Communication, Properties.Resources.msg_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                StreamWriter sw = System.IO.File.AppendText(Properties.Resources.file_log);
                sw.Write(ex.Message + Environment.NewLine + Environment.NewLine);
                sw.Write(ex.ToString() + Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);
                sw.Flush();
                sw.Close();
            }
        }
        /// <summary>
        /// Read the complete parameter set from the GridModule into the selected destination folder
        /// </summary>
        private void menuItemCommunication_ParameterSet_Read_Click(object sender, EventArgs e)
        {
            try
            {
                // Only a folder is chosen here; the files are written by the background worker.
                FolderBrowserDialog fbd = new FolderBrowserDialog();
                fbd.Description = Properties.Resources.ps_Readout_FolderDialog;
                DialogResult dr = fbd.ShowDialog();
                if (dr == DialogResult.OK)
                {
                    // The selected path is the worker's argument.
                    backgroundWorkerPSRead.RunWorkerAsync(fbd.SelectedPath);
                    // The progress maximum is the fixed number of parameter sets,
                    // PARAMETERSET_COUNT_ALL.
                    initializeProgressDialog(Properties.Resources.progress_Title_ps_Read, Properties.Resources.progress_ps_Read, false, PARAMETERSET_COUNT_ALL.ToString());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(Properties.Resources.msg_Error_Communication, Properties.Resources.msg_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                StreamWriter sw = System.IO.File.AppendText(Properties.Resources.file_log);
                sw.Write(ex.Message + Environment.NewLine + Environment.NewLine);
                sw.Write(ex.ToString() + Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);
                sw.Flush();
                sw.Close();
            }
        }
        #endregion MENU COMMUNICATION PARAMETERSET
        #endregion EVENT HANDLER MENU COMMUNICATION
        #endregion EVENT HANDLERS of Menu
    }
}
