/*
 * Reads and writes device parameters over SML for the configuration dialog, and shows the values
 * it reads in the right panel of splitContainerConfiguration. Every request goes through
 * Communication.SendReceiveSMLMessage. Write answers are scanned for AttentionResponse bodies,
 * while reads take the first response body of the expected type from the returned messages. Each
 * tree-node Read_ method sends one or more GetProcParameter requests and throws a plain Exception
 * if any answer lacks a parameter response. Only after all reads succeed does it create a user
 * control, add it to Panel2 and fill child controls it reaches by index. Three of the EEG reads
 * first query the output encoding, go on only when it is 0, and otherwise show a warning instead
 * of a control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using gridmodule_configtool.SML_Communication;
using gridmodule_configtool.Properties;

namespace gridmodule_configtool.GUI
{
    public partial class DlgMain : Form
    {
        // Tree node write access

        private String SendWriteRequest(List<_SML_Message> sendMessage)
        {
            // Send request and receive answer
            List<_SML_Message> receiveMessages = Communication.SendReceiveSMLMessage(sendMessage);

            // The result is the empty string when no reply carried a rejecting attention code;
            // otherwise it is the first rejecting attention number, which callers can pass to
            // reportAttentionResponse.
            return CheckWriteRequestAnswer(receiveMessages);
        }

        /// <summary>
        /// Variant for APL writes: it answers with a Boolean instead of the attention number, and
        /// it also accepts the APL-not-set attention code as success.
        /// </summary>
        private Boolean SendAPLWriteRequest(List<_SML_Message> sendMessage)
        {
            // Send request and receive answer
            List<_SML_Message> receiveMessages = Communication.SendReceiveSMLMessage(sendMessage);

            return CheckAPLWriteRequestAnswer(receiveMessages);
        }

        private String SendWriteRequest(String messagePDU)
        {
            // Forwards -1 as the delay, so the string and delay overload handles both cases
            // through one Communication call.
            return SendWriteRequest(messagePDU, -1);
        }

        /// <summary>
        /// The delay is passed unchanged to Communication.SendReceiveSMLMessage, and the answer is
        /// judged exactly like the list-based overload.
        /// </summary>
        private String SendWriteRequest(String messagePDU, int delay)
        {
            // Send request and receive answer
            List<_SML_Message> receiveMessages = Communication.SendReceiveSMLMessage(messagePDU, delay);

            return CheckWriteRequestAnswer(receiveMessages);
        }

        /// <summary>
        /// Scans every received message and looks only at the first body element of each. Messages
        /// without an AttentionResponse there are ignored, so an empty reply list also yields the
        /// empty string.
        /// </summary>
        private String CheckWriteRequestAnswer(List<_SML_Message> messages)
        {
            String returnValue = "";

            foreach (_SML_Message message in messages)
            {
                // The Count check guards the [0] index, because a message with an empty body would
                // otherwise throw.
                if (message.MessageBody.Count > 0 && message.MessageBody[0].GetType() == typeof(AttentionResponse))
                {
                    AttentionResponse attRes = (AttentionResponse)message.MessageBody[0];
                    // Both the plain OK code and the OK-with-delay code count as acceptance; any
                    // other attention number counts as a rejection.
                    Boolean ok = attRes.AttentionNo.Value == Resources.attentionRes_OK_OBIS || attRes.AttentionNo.Value == Resources.attentionRes_OK_Delay_OBIS;
                    // Returns at the first rejection. For example, if the replies are OK then
                    // Authorization, the result is the Authorization attention number, and later
                    // messages are not inspected.
                    if (!ok) return attRes.AttentionNo.Value;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Maps four known attention numbers to error dialogs and returns true when one was shown.
        /// For any other number it shows nothing and returns false, leaving the caller to report
        /// it.
        /// </summary>
        private Boolean reportAttentionResponse(String AttentionNo)
        {
            // The comparison is exact string equality against resource values, so the number must
            // match the resource text character for character.
            if (AttentionNo == Resources.attentionRes_NoProfileEntry_OBIS)
                MessageBox.Show(Resources.msg_NoProfileEntry, Resources.msg_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            else if (AttentionNo == Resources.attentionRes_NoProfileEntriesInRange_OBIS)
                MessageBox.Show(Resources.msg_NoProfileEntriesInRange, Resources.msg_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            else if (AttentionNo == Resources.attentionRes_NoContactToBaseDevice_OBIS)
                MessageBox.Show(Resources.msg_NoContactToBaseDevice, Resources.msg_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            else if (AttentionNo == Resources.attentionRes_Authorization_OBIS)
                MessageBox.Show(Resources.msg_Authorization, Resources.msg_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            else return false;
            // Reached only after one of the four dialogs has been shown; the Authorization case
            // uses the Hand icon, the others the Error icon.
            return true;
        }

        /// <summary>
        /// Starts from true, so an empty reply list or replies without any AttentionResponse count
        /// as success.
        /// </summary>
        private Boolean CheckAPLWriteRequestAnswer(List<_SML_Message> messages)
        {
            Boolean returnValue = true;

            foreach (_SML_Message message in messages)
            {
                if (message.MessageBody.Count > 0 && message.MessageBody[0].GetType() == typeof(AttentionResponse))
                {
                    AttentionResponse attRes = (AttentionResponse)message.MessageBody[0];
                    // Here the APL-not-set code is accepted alongside OK and OK-with-delay, which
                    // CheckWriteRequestAnswer would reject.
                    returnValue = attRes.AttentionNo.Value == Resources.attentionRes_OK_OBIS || attRes.AttentionNo.Value == Resources.attentionRes_OK_Delay_OBIS || attRes.AttentionNo.Value == Resources.attentionRes_APLNotSet_OBIS;
                    // Stops at the first unacceptable code so a later OK reply cannot overwrite
                    // the false result.
                    if (!returnValue)
                        break;
                }
            }

            return returnValue;
        }



        /// <summary>
        /// Returns the first GetProcParameterResponse found as the first body element of a received
        /// message, or null if none arrives. Every Read_ caller turns null into a thrown Exception.
        /// </summary>
        private GetProcParameterResponse ReadProcParameter(List<_SML_Message> sendMessage)
        {
            // Send request and receive answer
            List<_SML_Message> rcvMessages = Communication.SendReceiveSMLMessage(sendMessage);

            // prepare result
            GetProcParameterResponse rcvMessage = null;

            foreach (_SML_Message message in rcvMessages)
            {
                // Only the exact type is matched through GetType, so a subclass of
                // GetProcParameterResponse would not be picked up.
                if (message.MessageBody.Count > 0 && message.MessageBody[0].GetType() == typeof(GetProcParameterResponse))
                {
                    rcvMessage = (GetProcParameterResponse)message.MessageBody[0];
                    // Later messages are ignored once a match is found, so with several parameter
                    // responses only the first is returned.
                    break;
                }
            }

            return rcvMessage;
        }

        /// <summary>
        /// Returns the first GetProfilePackResponse. If instead a no-profile-entry or
        /// no-entries-in-range attention arrives first, it shows a message and returns an empty
        /// response object. The result is null only when neither kind of reply appears.
        /// </summary>
        private GetProfilePackResponse ReadProfile(List<_SML_Message> sendMessage)
        {
            // Send request and receive answer
            List<_SML_Message> rcvMessages = Communication.SendReceiveSMLMessage(sendMessage);

            // prepare result
            GetProfilePackResponse rcvMessage = null;

            foreach (_SML_Message message in rcvMessages)
            {
                // Every message is checked in order, so whichever qualifying reply comes first, a
                // profile pack or one of the two attention codes, decides the result.
                if (message.MessageBody.Count > 0 && message.MessageBody[0].GetType() == typeof(GetProfilePackResponse))
                {
                    rcvMessage = (GetProfilePackResponse)message.MessageBody[0];
                    break;
                }
                else if (   message.MessageBody.Count > 0 && message.MessageBody[0].GetType() == typeof(AttentionResponse) &&
                            ((AttentionResponse)message.MessageBody[0]).AttentionNo.Value == Resources.attentionRes_NoProfileEntry_OBIS ||
                            message.MessageBody.Count > 0 && message.MessageBody[0].GetType() == typeof(AttentionResponse) &&
                            ((AttentionResponse)message.MessageBody[0]).AttentionNo.Value == Resources.attentionRes_NoProfileEntriesInRange_OBIS)
                {
                    // Both attention codes show the same no-profile-entry text, with the default
                    // caption and no icon.
                    MessageBox.Show(Resources.msg_NoProfileEntry);
                    // An empty response object instead of null lets callers tell "no entries"
                    // apart from "no usable answer".
                    rcvMessage = new GetProfilePackResponse();
                    break;
                }
            }

            return rcvMessage;
        }



        // tree structure request functions

        private void Read_p_MDPCapturePeriod()
        {
            // Build request message
            List<_SML_Message> sendMessage = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_p_MDPCapturePeriod_OBIS);

            // Send request
            GetProcParameterResponse rcvMessage = ReadProcParameter(sendMessage);
            // Throwing before the control is created means that a failed read adds nothing to
            // Panel2.
            if (rcvMessage == null) throw new Exception();

            // Create user control for register 
            GUI.UserControls.UC_SingleValue uc = new GUI.UserControls.UC_SingleValue();
            // The control is sized to the panel at creation, and the four-sided anchor keeps it
            // stretched when the panel resizes later.
            uc.Width = splitContainerConfiguration.Panel2.Width;
            uc.Height = splitContainerConfiguration.Panel2.Height;
            uc.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            splitContainerConfiguration.Panel2.Controls.Add(uc);
            // Relies on the UC_SingleValue layout: its first child is the GroupBox, and that box's
            // first child is the value TextBox. A change in child order would make these casts
            // fail.
            GroupBox registerBox = (GroupBox)uc.Controls[0];
            registerBox.Text = Resources.node_r_p_MDPCapturePeriod_Text;
            TextBox registerBox_value = (TextBox)uc.Controls[0].Controls[0];
            registerBox_value.ReadOnly = true;
            // Shows the raw unsigned register value in decimal, with no unit or scaling applied.
            registerBox_value.Text = rcvMessage.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value.ToString();
        }

        /// <summary>
        /// Reads the output encoding register and shows it as a pair of radio buttons that display
        /// the state but cannot be changed.
        /// </summary>
        private void Read_fim_OutputEncoding()
        {
            // Build request message
            List<_SML_Message> sendMessage = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_fim_OutputEncoding_OBIS);

            // Send request
            GetProcParameterResponse rcvMessage = ReadProcParameter(sendMessage);
            if (rcvMessage == null) throw new Exception();

            // Create user control for register 
            GUI.UserControls.UC_SingleSwitch uc = new GUI.UserControls.UC_SingleSwitch();
            uc.Width = splitContainerConfiguration.Panel2.Width;
            uc.Height = splitContainerConfiguration.Panel2.Height;
            uc.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            splitContainerConfiguration.Panel2.Controls.Add(uc);
            GroupBox registerBox = (GroupBox)uc.Controls[0];
            registerBox.Text = Resources.node_r_fim_OutputEncoding_Text;
            // In UC_SingleSwitch the GroupBox holds the second-state radio button at index 1 and
            // the first at index 0; the order of these casts depends on that layout.
            RadioButton registerBox_switch_1 = (RadioButton)uc.Controls[0].Controls[1];
            RadioButton registerBox_switch_0 = (RadioButton)uc.Controls[0].Controls[0];

            // With AutoCheck off, clicking a button does not change its checked state, so the
            // display keeps the value read from the device.
            registerBox_switch_1.AutoCheck = false;
            registerBox_switch_0.AutoCheck = false;

            registerBox_switch_1.Text = Resources.node_r_fim_EEG_Text;
            registerBox_switch_0.Text = Resources.node_r_fim_bin_Text;
            // A value of 0 checks the button labelled with the EEG text; any nonzero value, such
            // as 1 or 5, checks the button labelled with the bin text.
            if (rcvMessage.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value == 0)
                registerBox_switch_1.Checked = true;
            else registerBox_switch_0.Checked = true;
        }

        private void Read_fim_Softstart()
        {
            // These starting values are always overwritten by the four reads below or the method
            // throws first, so they never reach the grid.
            UInt64 VoltageLevel = 1;
            UInt64 NumPhases = 3;
            UInt64 FixedDelay = 0;
            UInt64 RandomDelay = 60;

            // Build request message
            List<_SML_Message> sendMessage = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_fim_Softstart_StartConditionVoltageLevel_OBIS);

            // Send request
            GetProcParameterResponse rcvMessage = ReadProcParameter(sendMessage);
            if (rcvMessage == null) throw new Exception();
            // The four registers are read one after another, each with its own round trip. A
            // failure at any step throws, and the values read earlier are discarded.
            VoltageLevel = rcvMessage.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;

            // Build request message
            sendMessage = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_fim_Softstart_StartConditionNumPhases_OBIS);
            // Send request
            rcvMessage = ReadProcParameter(sendMessage);
            if (rcvMessage == null) throw new Exception();
            NumPhases = rcvMessage.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;

            // Build request message
            sendMessage = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_fim_Softstart_FixedDelay_OBIS);

            // Send request
            rcvMessage = ReadProcParameter(sendMessage);
            if (rcvMessage == null) throw new Exception();
            FixedDelay = rcvMessage.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;

            // Build request message
            sendMessage = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_fim_Softstart_RandomDelay_OBIS);

            // Send request
            rcvMessage = ReadProcParameter(sendMessage);
            if (rcvMessage == null) throw new Exception();
            RandomDelay = rcvMessage.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;

            // Create user control for register 
            GUI.UserControls.UC_DataGrid uc = new GUI.UserControls.UC_DataGrid();
            uc.Width = splitContainerConfiguration.Panel2.Width;
            uc.Height = splitContainerConfiguration.Panel2.Height;
            uc.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            splitContainerConfiguration.Panel2.Controls.Add(uc);
            GroupBox registerBox = (GroupBox)uc.Controls[0];
            registerBox.Text = Resources.node_r_fim_Softstart_Text;
            // In UC_DataGrid the first child of the GroupBox is the DataGridView.
            DataGridView registerBox_value = (DataGridView)uc.Controls[0].Controls[0];

            registerBox_value.ReadOnly = true;

            registerBox_value.Columns.Add(new DataGridViewTextBoxColumn());
            registerBox_value.Columns.Add(new DataGridViewTextBoxColumn());

            registerBox_value.Columns[0].Name = Resources.uc_pq_FieldName;
            registerBox_value.Columns[0].Width = 250;

            registerBox_value.Columns[1].Name = Resources.tbl_Value;
            registerBox_value.Columns[1].Width = 200;

            // Adds exactly four rows that are filled by index below. The row order (fixed delay,
            // random delay, phases, voltage level) differs from the read order.
            registerBox_value.Rows.Add(4);

            registerBox_value.Rows[0].Cells[0].Value = Resources.tbl_Softstart_FixedDelay;
            // The UInt64 values are stored as cell objects and the grid formats them for display.
            registerBox_value.Rows[0].Cells[1].Value = FixedDelay;

            registerBox_value.Rows[1].Cells[0].Value = Resources.tbl_Softstart_RandomDelay;
            registerBox_value.Rows[1].Cells[1].Value = RandomDelay;

            registerBox_value.Rows[2].Cells[0].Value = Resources.tbl_Softstart_StartConditionNumPhases;
            registerBox_value.Rows[2].Cells[1].Value = NumPhases;

            registerBox_value.Rows[3].Cells[0].Value = Resources.tbl_Softstart_StartConditionVoltageLevel;
            // Only 0, 1 and 2 are mapped. Any other value leaves the value cell empty and
            // unstyled, but the row label is still shown.
            switch (VoltageLevel)
            {
                case 0:
                    registerBox_value.Rows[3].Cells[1].Value = Resources.tbl_Softstart_CritUndervoltage;
                    registerBox_value.Rows[3].Cells[1].Style.BackColor = Color.Red;
                    registerBox_value.Rows[3].Cells[1].Style.ForeColor = Color.White;
                    break;
                case 1:
                    // For example, VoltageLevel 1 shows the undervoltage text on yellow with black
                    // text, because white would be hard to read on yellow.
                    registerBox_value.Rows[3].Cells[1].Value = Resources.tbl_Softstart_Undervoltage;
                    registerBox_value.Rows[3].Cells[1].Style.BackColor = Color.Yellow;
                    registerBox_value.Rows[3].Cells[1].Style.ForeColor = Color.Black;
                    break;
                case 2:
                    registerBox_value.Rows[3].Cells[1].Value = Resources.tbl_Softstart_NominalVoltage;
                    registerBox_value.Rows[3].Cells[1].Style.BackColor = Color.Green;
                    registerBox_value.Rows[3].Cells[1].Style.ForeColor = Color.White;
                    break;
            }
        }

        /// <summary>
        /// Reads the output encoding first, and only when it is 0 (the state
        /// Read_fim_OutputEncoding labels with the EEG text) reads four EEG softstart registers
        /// into a grid.
        /// </summary>
        private void Read_fim_EEG_Softstart()
        {
            // Read output encoding
            List<_SML_Message> sendMessage = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_fim_OutputEncoding_OBIS);
            GetProcParameterResponse rcvMessage = ReadProcParameter(sendMessage);
            // The encoding read is checked for null like the others, so a missing answer throws
            // before any warning or control appears.
            if (rcvMessage == null) throw new Exception();
            
            // Any nonzero encoding skips all the EEG reads and shows the warning in the else
            // branch.
            if(rcvMessage.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value == 0)
            {
                // Like the softstart defaults, these initial values are always replaced by the
                // reads below or never used because a read throws.
                UInt64 EEG_APLDefault = 0;
                UInt64 EEG_RPCDefault = 0;
                UInt64 EEG_SoftstartFirstAPL = 2;
                UInt64 EEG_SoftstartRPC = 0;

                // Build request message
                sendMessage = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_fim_EEG_APLDefault_OBIS);
                
                // Send request
                rcvMessage = ReadProcParameter(sendMessage);
                if (rcvMessage == null) throw new Exception();
                EEG_APLDefault = rcvMessage.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;

                // Build request message
                sendMessage = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_fim_EEG_RPCDefault_OBIS);

                // Send request
                rcvMessage = ReadProcParameter(sendMessage);
                if (rcvMessage == null) throw new Exception();
                EEG_RPCDefault = rcvMessage.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;

                // Build request message
                sendMessage = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_fim_EEG_SoftstartFirstAPL_OBIS);

                // Send request
                rcvMessage = ReadProcParameter(sendMessage);
                if (rcvMessage == null) throw new Exception();
                EEG_SoftstartFirstAPL = rcvMessage.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;

                // Build request message
                sendMessage = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_fim_EEG_SoftstartRPC_OBIS);

                // Send request
                rcvMessage = ReadProcParameter(sendMessage);
                if (rcvMessage == null) throw new Exception();
                EEG_SoftstartRPC = rcvMessage.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;

            
                // Create user control for register 
                GUI.UserControls.UC_DataGrid uc = new GUI.UserControls.UC_DataGrid();
                uc.Width = splitContainerConfiguration.Panel2.Width;
                uc.Height = splitContainerConfiguration.Panel2.Height;
                uc.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                splitContainerConfiguration.Panel2.Controls.Add(uc);
                GroupBox registerBox = (GroupBox)uc.Controls[0];
                registerBox.Text = Resources.node_r_fim_EEG_Softstart_Text;
                DataGridView registerBox_value = (DataGridView)uc.Controls[0].Controls[0];

                registerBox_value.ReadOnly = true;

                registerBox_value.Columns.Add(new DataGridViewTextBoxColumn());
                registerBox_value.Columns.Add(new DataGridViewTextBoxColumn());

                registerBox_value.Columns[0].Name = Resources.uc_pq_FieldName;
                registerBox_value.Columns[0].Width = 250;

                // Unlike the softstart grid, the value column keeps its default width here.
                registerBox_value.Columns[1].Name = Resources.tbl_Value;

                // Four rows, filled in the same order the registers were read.
                registerBox_value.Rows.Add(4);

                registerBox_value.Rows[0].Cells[0].Value = Resources.tbl_EEG_APLDefault;
                registerBox_value.Rows[0].Cells[1].Value = EEG_APLDefault;

                registerBox_value.Rows[1].Cells[0].Value = Resources.tbl_EEG_RPCDefault;
                registerBox_value.Rows[1].Cells[1].Value = EEG_RPCDefault;

                registerBox_value.Rows[2].Cells[0].Value = Resources.tbl_EEG_SoftstartFirstAPL;
                registerBox_value.Rows[2].Cells[1].Value = EEG_SoftstartFirstAPL;

                registerBox_value.Rows[3].Cells[0].Value = Resources.tbl_EEG_SoftstartRPC;
                registerBox_value.Rows[3].Cells[1].Value = EEG_SoftstartRPC;
            }
            else
                MessageBox.Show(Resources.msg_fim_Encoding_EEG, Resources.msg_Attention, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Shows the current APL setting as text when the output encoding is 0, and otherwise the
        /// same encoding warning as the other EEG reads.
        /// </summary>
        private void Read_r_fim_EEG_APL()
        {
            // Read output encoding
            List<_SML_Message> sendMessage = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_fim_OutputEncoding_OBIS);
            GetProcParameterResponse rcvMessage = ReadProcParameter(sendMessage);
            if (rcvMessage == null) throw new Exception();

            if (rcvMessage.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value == 0)
            {  
                // Build request message
                sendMessage = _SML_Message.Build_GetProcParameterRequest(Resources.node_x_fim_EEG_SetAPL_OBIS);

                // Send request
                rcvMessage = ReadProcParameter(sendMessage);
                if (rcvMessage == null) throw new Exception();

                // Create user control for register 
                GUI.UserControls.UC_SingleValue uc = new GUI.UserControls.UC_SingleValue();
                uc.Width = splitContainerConfiguration.Panel2.Width;
                uc.Height = splitContainerConfiguration.Panel2.Height;
                uc.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                splitContainerConfiguration.Panel2.Controls.Add(uc);
                GroupBox registerBox = (GroupBox)uc.Controls[0];
                registerBox.Text = Resources.node_r_fim_EEG_APL_Text;
                TextBox registerBox_value = (TextBox)uc.Controls[0].Controls[0];
                registerBox_value.ReadOnly = true;

                UInt64 level = rcvMessage.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;
                // Levels 0 to 3 map to the same texts the APL combo box uses. Any other value
                // leaves the read-only text box empty.
                switch (level)
                {
                    case 0:
                        registerBox_value.Text = Resources.cbx_APL_Level0;
                        break;
                    case 1:
                        registerBox_value.Text = Resources.cbx_APL_Level1;
                        break;
                    case 2:
                        registerBox_value.Text = Resources.cbx_APL_Level2;
                        break;
                    case 3:
                        registerBox_value.Text = Resources.cbx_APL_Level3;
                        break;
                }
            }
            else
                MessageBox.Show(Resources.msg_fim_Encoding_EEG, Resources.msg_Attention, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Mirrors Read_r_fim_EEG_APL for the RPC setting, with the same encoding check and
        /// warning.
        /// </summary>
        private void Read_r_fim_EEG_RPC()
        {
            // Read output encoding
            List<_SML_Message> sendMessage = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_fim_OutputEncoding_OBIS);
            GetProcParameterResponse rcvMessage = ReadProcParameter(sendMessage);
            if (rcvMessage == null) throw new Exception();

            if (rcvMessage.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value == 0)
            {
                // Build request message
                sendMessage = _SML_Message.Build_GetProcParameterRequest(Resources.node_x_fim_EEG_SetRPC_OBIS);

                // Send request
                rcvMessage = ReadProcParameter(sendMessage);
                if (rcvMessage == null) throw new Exception();

                // Create user control for register 
                GUI.UserControls.UC_SingleValue uc = new GUI.UserControls.UC_SingleValue();
                uc.Width = splitContainerConfiguration.Panel2.Width;
                uc.Height = splitContainerConfiguration.Panel2.Height;
                uc.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                splitContainerConfiguration.Panel2.Controls.Add(uc);
                GroupBox registerBox = (GroupBox)uc.Controls[0];
                registerBox.Text = Resources.node_r_fim_EEG_RPC_Text;
                TextBox registerBox_value = (TextBox)uc.Controls[0].Controls[0];
                registerBox_value.ReadOnly = true;

                UInt64 level = rcvMessage.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;
                // Only levels 0 to 2 have texts here, one fewer than for APL, so a value of 3 or
                // more leaves the text box empty.
                switch (level)
                {
                    case 0:
                        registerBox_value.Text = Resources.cbx_RPC_Level0;
                        break;
                    case 1:
                        registerBox_value.Text = Resources.cbx_RPC_Level1;
                        break;
                    case 2:
                        registerBox_value.Text = Resources.cbx_RPC_Level2;
                        break;
                }
            }
            else
                MessageBox.Show(Resources.msg_fim_Encoding_EEG, Resources.msg_Attention, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
