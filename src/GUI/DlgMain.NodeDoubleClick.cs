/*
 * Handles a double-click on a leaf of the configuration tree. The node's name picks one action,
 * and that action runs against the connected device through SML messages. Read actions fetch a
 * process parameter or a profile and build a read-only grid in the right panel. Write actions read
 * the current values, show them in a modal edit dialog, validate the input in a loop, send set
 * requests and then call a matching read to refresh the panel. Execute actions send a command
 * after an encoding check or a confirmation. Any exception from any branch reaches one handler,
 * which shows a communication error and appends the details to a log file.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System;
using System.IO;

using gridmodule_configtool.Utilities;
using gridmodule_configtool.GUI.UserControls;
using gridmodule_configtool.SML_Communication;

namespace gridmodule_configtool.GUI
{
    /// <summary>
    /// The DlgMain class implements the behavior of the GridModule Configtool main window.
    /// </summary>
    public partial class DlgMain : Form
    {
        #region TreeView node double click
        /// <summary>
        /// The tree raises this for every double-click, but the method does nothing unless the
        /// clicked node has no children. The sender is never used; only e.Node.Name selects the
        /// branch. Node names in the tree must therefore equal the resource strings compared below
        /// exactly, character for character and case included.
        /// </summary>
        private void treeViewConfiguration_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Starts as an empty list, so a branch that never talks to Communication directly
            // still has a valid list. Branches that call SendReceiveSMLMessage replace this list
            // with the returned one instead of adding to it, and several branches reuse the same
            // variable one after another.
            List<_SML_Message> responses = new List<_SML_Message>();

            // Every branch runs inside this single try. Many branches throw a bare Exception right
            // after a read returns null. That throw is how they abandon the branch and reach the
            // shared error box and log entry at the end, without building half a view or showing a
            // half-filled dialog.
            try
            {
                // Only leaf nodes act as commands. For a node with children nothing in this block
                // runs, and the right panel is not cleared either. It keeps whatever grid or text
                // the previous action left there.
                if (e.Node.FirstNode == null)
                {
                    // The right panel is emptied first so that each action shows only its own
                    // result, or nothing if it fails before adding a control. The controls taken
                    // out are disposed, so their handles do not pile up.
                    for (int i = splitContainerConfiguration.Panel2.Controls.Count - 1; i >= 0; i--) splitContainerConfiguration.Panel2.Controls[i].Dispose();
                    // The loop above walks backwards because each disposed child leaves this
                    // collection, which would shift the indices of the children after it in a
                    // forward loop. Clear then makes sure the panel starts empty for whichever
                    // branch runs next.
                    splitContainerConfiguration.Panel2.Controls.Clear();
                    #region Button x_fim_EEG_IncreaseAPL Click
                    // The branches form one if/else-if chain, so at most one action runs per
                    // double-click: the first one whose resource name matches. A leaf whose name
                    // matches none of them leaves the right panel empty and shows no message.
                    if (e.Node.Name == Properties.Resources.node_x_fim_EEG_IncreaseAPL)
                    {
                        GetProcParameterResponse          rcvMsg;

                        // Check the Encoding at first
                        List<_SML_Message> request = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_fim_OutputEncoding_OBIS);
                        // A null from ReadProcParameter is treated as a failed read. The throw
                        // hands control to the catch at the end, which shows the communication
                        // error, so the encoding value below is never read from a missing
                        // response.
                        if ((rcvMsg = ReadProcParameter(request)) == null) throw new Exception();
                        // The increase command is sent only when the encoding value is exactly 0.
                        // For any other value the command is not sent at all and the EEG warning
                        // is shown instead.
                        if (rcvMsg.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value == 0) // EEG
                        {
                            // An execute request carries only the object name and no value. The
                            // new level is not computed in this tool; it is only known after the
                            // read that follows a successful command.
                            request = _SML_Message.Build_ExecProcParameterRequest(Properties.Resources.node_x_fim_EEG_IncreaseAPL_OBIS);
                            // Check the process parameter response
                            if (SendAPLWriteRequest(request))
                            {
                                // Runs only when SendAPLWriteRequest reports success. After a
                                // failed command nothing is read, and the right panel, already
                                // emptied at the top, stays empty.
                                Read_r_fim_EEG_APL();
                            }
                        }
                        else
                        {
                            // Shown when the device is not in EEG encoding. No request other than
                            // the encoding read has been sent, and the panel stays empty because
                            // it was cleared before the branch began.
                            MessageBox.Show(Properties.Resources.msg_fim_Encoding_EEG,
                                            Properties.Resources.msg_Attention,
                                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                    #endregion
                    #region Button _x_fim_EEG_DecreaseAPL Click
                    else if (e.Node.Name == Properties.Resources.node_x_fim_EEG_DecreaseAPL)
                    {
                        GetProcParameterResponse rcvMsg;

                        // Check the Encoding at first
                        List<_SML_Message> request = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_fim_OutputEncoding_OBIS);
                        // Same gate as for the increase: a failed encoding read goes straight to
                        // the common handler before any command is built.
                        if ((rcvMsg = ReadProcParameter(request)) == null) throw new Exception();
                        if (rcvMsg.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value == 0) // EEG
                        {
                            // The only difference from the increase branch is the object name of
                            // the execute request. The encoding check, the success test and the
                            // read-back are the same.
                            request = _SML_Message.Build_ExecProcParameterRequest(Properties.Resources.node_x_fim_EEG_DecreaseAPL_OBIS);
                            // Check the process parameter response
                            if (SendAPLWriteRequest(request))
                            {
                                // After a successful decrease the level is read again, so the
                                // panel shows the value as the device now reports it rather than a
                                // value guessed here.
                                Read_r_fim_EEG_APL();
                            }
                        }
                        else
                        {
                            // Nonzero encoding: the decrease is refused in the same way as the
                            // increase, with the same warning text.
                            MessageBox.Show(Properties.Resources.msg_fim_Encoding_EEG,
                                            Properties.Resources.msg_Attention,
                                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                    #endregion
                    #region Button _r_DeviceId Click
                    else if (e.Node.Name == Properties.Resources.node_r_DeviceId)
                    {
                        // The device identity comes back as one parameter tree. The fields are
                        // picked out of its children by fixed position below, so the order of the
                        // table rows does not follow the order of the children in the tree.
                        List<_SML_Message>            request = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_DeviceId_OBIS);
                        GetProcParameterResponse rcvMsg;
                        // A failed read throws before the user control is created, so no empty
                        // table appears in the panel.
                        if ((rcvMsg = ReadProcParameter(request)) == null) throw new Exception();

                        UC_DataGrid uc_DataGrid = new UC_DataGrid();
                        uc_DataGrid.Width = splitContainerConfiguration.Panel2.Width;
                        uc_DataGrid.Height = splitContainerConfiguration.Panel2.Height;
                        // The grid user control is sized to the whole right panel and anchored on
                        // all four sides. It therefore grows and shrinks with the panel when the
                        // main window or the splitter is moved.
                        uc_DataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        splitContainerConfiguration.Panel2.Controls.Add(uc_DataGrid);

                        // The user control is expected to hold a GroupBox as its first child, with
                        // the DataGridView as that group box's first child. These casts depend on
                        // that layout; if it changes they throw InvalidCastException, which ends
                        // in the common handler.
                        GroupBox uc_gb = (GroupBox)uc_DataGrid.Controls[0];
                        uc_gb.Text = Properties.Resources.node_r_DeviceId_Text;

                        DataGridView dgv = (DataGridView)uc_DataGrid.Controls[0].Controls[0];
                        // The identity is display only, so the whole grid is locked against
                        // editing.
                        dgv.ReadOnly = true;
                        dgv.Columns.Add(new DataGridViewTextBoxColumn());
                        dgv.Columns.Add(new DataGridViewTextBoxColumn());
                        dgv.Columns[0].Name = Properties.Resources.uc_pq_FieldName; dgv.Columns[0].Width = 200;
                        dgv.Columns[1].Name = Properties.Resources.tbl_Value;
                        // Five rows are created up front: server ID, manufacturer ID, module type
                        // and the two firmware versions. The row indices below are hard-wired to
                        // this count.
                        dgv.Rows.Add(5);
                        dgv.Rows[0].Cells[0].Value = Properties.Resources.tbl_DeviceID_ServerID;
                        // Child 2 of the tree holds the server ID and goes into the first row;
                        // child 1 holds the manufacturer ID for the second row. A tree with fewer
                        // than four children throws ArgumentOutOfRangeException into the common
                        // handler somewhere in this block.
                        dgv.Rows[0].Cells[1].Value = rcvMsg.ParameterTree.ChildList[2].ParameterValue.SMLValue.OctetStringValue.Value;
                        dgv.Rows[1].Cells[0].Value = Properties.Resources.tbl_DeviceID_ManufacturerID;
                        dgv.Rows[1].Cells[1].Value = rcvMsg.ParameterTree.ChildList[1].ParameterValue.SMLValue.OctetStringValue.Value;
                        dgv.Rows[2].Cells[0].Value = Properties.Resources.tbl_DeviceID_ModuleType;
                        // Child 0 carries the module type as an octet-string code. The code is
                        // compared exactly against the known codes and replaced by a readable
                        // label. Four different codes all map to the base-module label, and any
                        // code that is not listed, including an empty one, is shown as an unknown
                        // module instead of the raw code.
                        string moduleType = rcvMsg.ParameterTree.ChildList[0].ParameterValue.SMLValue.OctetStringValue.Value;
                        if (moduleType == Properties.Resources.ModuleType_GridModule_OBIS)
                        {
                            dgv.Rows[2].Cells[1].Value = Properties.Resources.ModuleType_GridModule;
                        }
                        else if (moduleType == Properties.Resources.ModuleType_BaseModule_OBIS1 ||
                                 moduleType == Properties.Resources.ModuleType_BaseModule_OBIS2 ||
                                 moduleType == Properties.Resources.ModuleType_BaseModule_OBIS3 ||
                                 moduleType == Properties.Resources.ModuleType_BaseModule_OBIS4)
                        {
                            dgv.Rows[2].Cells[1].Value = Properties.Resources.ModuleType_BaseModule;
                        }
                        else if (moduleType == Properties.Resources.ModuleType_IWModule_OBIS)
                        {
                            dgv.Rows[2].Cells[1].Value = Properties.Resources.ModuleType_IWModule;
                        }
                        else if (moduleType == Properties.Resources.ModuleType_CModule_PSTN_OBIS)
                        {
                            dgv.Rows[2].Cells[1].Value = Properties.Resources.ModuleType_CModule_PSTN;
                        }
                        else if (moduleType == Properties.Resources.ModuleType_CModule_GSM_OBIS)
                        {
                            dgv.Rows[2].Cells[1].Value = Properties.Resources.ModuleType_CModule_GSM;
                        }
                        else if (moduleType == Properties.Resources.ModuleType_CModule_LAN_OBIS)
                        {
                            dgv.Rows[2].Cells[1].Value = Properties.Resources.ModuleType_CModule_LAN;
                        }
                        else dgv.Rows[2].Cells[1].Value = Properties.Resources.ModuleType_UnknownModule;
                        dgv.Rows[3].Cells[0].Value = Properties.Resources.tbl_DeviceID_FW_GM_App;
                        // Child 3 is itself a list with two entries: its child 0 describes the
                        // application firmware and its child 1 the bootloader. In each of those,
                        // child 1 holds the version string shown in the table.
                        dgv.Rows[3].Cells[1].Value = rcvMsg.ParameterTree.ChildList[3].ChildList[0].ChildList[1].ParameterValue.SMLValue.OctetStringValue.Value;
                        dgv.Rows[4].Cells[0].Value = Properties.Resources.tbl_DeviceID_FW_GM_Bootloader;
                        dgv.Rows[4].Cells[1].Value = rcvMsg.ParameterTree.ChildList[3].ChildList[1].ChildList[1].ParameterValue.SMLValue.OctetStringValue.Value;
                    }
                    #endregion
                    #region Button r_MDPCapturePeriod Click
                    else if (e.Node.Name == Properties.Resources.node_r_p_MDPCapturePeriod)
                    {
                        // The simpler read entries hand over to a Read_ method of the form. The
                        // panel has already been emptied above, so each of them starts from an
                        // empty right panel.
                        Read_p_MDPCapturePeriod();
                    }
                    #endregion
                    #region Button r_fim_OutputEncoding Click
                    else if (e.Node.Name == Properties.Resources.node_r_fim_OutputEncoding)
                    {
                        // The same method is called again after a successful write of the output
                        // encoding further down. Double-clicking this node and confirming that
                        // write therefore end in the same view.
                        Read_fim_OutputEncoding();
                    }
                    #endregion
                    #region Button r_fim_Softstart Click
                    else if (e.Node.Name == Properties.Resources.node_r_fim_Softstart)
                    {
                        // Also the refresh step of the softstart write dialog, which calls it only
                        // when every one of its writes succeeded.
                        Read_fim_Softstart();
                    }
                    #endregion
                    #region Button r_fim_EEG_Softstart Click
                    else if (e.Node.Name == Properties.Resources.node_r_fim_EEG_Softstart)
                    {
                        // Also called after the EEG softstart dialog has written all four of its
                        // values successfully.
                        Read_fim_EEG_Softstart();
                    }
                    #endregion
                    #region Button r_fim_EEG_APL Click
                    else if (e.Node.Name == Properties.Resources.node_r_fim_EEG_APL)
                    {
                        // Shared with the APL increase, decrease and set branches, which call it
                        // after their command or write succeeds.
                        Read_r_fim_EEG_APL();
                    }
                    #endregion
                    #region Button r_fim_EEG_RPC Click
                    else if (e.Node.Name == Properties.Resources.node_r_fim_EEG_RPC)
                    {
                        // Also the refresh step of the RPC set branch after a successful write.
                        Read_r_fim_EEG_RPC();
                    }
                    #endregion
                    #region Button r_fim_bin_Softstart Click
                    else if (e.Node.Name == Properties.Resources.node_r_fim_bin_Softstart)
                    {
                        // Also the refresh after the binary softstart dialog has written both the
                        // default outputs and the combinations.
                        Read_fim_bin_Softstart();
                    }
                    #endregion
                    #region Button r_fim_StatusInputs Click
                    else if (e.Node.Name == Properties.Resources.node_r_fim_StatusInputs)
                    {
                        List<_SML_Message> request = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_fim_StatusInputs_OBIS);
                        // This branch calls Communication directly instead of going through
                        // ReadProcParameter. It therefore receives every response message and must
                        // pick out the one it needs itself.
                        responses = Communication.SendReceiveSMLMessage(request);

                        // Each response whose first body is a GetProcParameterResponse builds its
                        // own grid. With no such response the panel stays empty and no message
                        // appears. With several, one grid per response is added, all at the same
                        // default position.
                        foreach (_SML_Message res in responses)
                        {
                            // The count check and the type check both come before the cast, so
                            // attention responses and other bodies are skipped quietly instead of
                            // failing the cast.
                            if (res.MessageBody.Count > 0 && res.MessageBody[0].GetType() == typeof(GetProcParameterResponse))
                            {
                                // Read the data
                                GetProcParameterResponse rcvMsg = (GetProcParameterResponse)res.MessageBody[0];
                                // Bits 0 to 4 of this word stand for the five inputs. Any higher
                                // bits are not shown by this branch.
                                ulong bitmask = rcvMsg.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;

                                UC_DataGrid uc_DataGrid = new UC_DataGrid();
                                uc_DataGrid.Width = splitContainerConfiguration.Panel2.Width;
                                uc_DataGrid.Height = splitContainerConfiguration.Panel2.Height;
                                uc_DataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                                splitContainerConfiguration.Panel2.Controls.Add(uc_DataGrid);

                                GroupBox uc_gb = (GroupBox)uc_DataGrid.Controls[0];
                                uc_gb.Text = Properties.Resources.node_r_fim_StatusInputs_Text;

                                DataGridView dgv = (DataGridView)uc_DataGrid.Controls[0].Controls[0];
                                dgv.ReadOnly = true;
                                // Image columns are used because each cell shows an on or off
                                // picture from the resources rather than text.
                                dgv.Columns.Add(new DataGridViewImageColumn());
                                dgv.Columns[0].Name = Properties.Resources.tbl_Input_1;
                                dgv.Columns.Add(new DataGridViewImageColumn());
                                dgv.Columns[1].Name = Properties.Resources.tbl_Input_2;
                                dgv.Columns.Add(new DataGridViewImageColumn());
                                dgv.Columns[2].Name = Properties.Resources.tbl_Input_3;
                                dgv.Columns.Add(new DataGridViewImageColumn());
                                dgv.Columns[3].Name = Properties.Resources.tbl_Input_4;
                                dgv.Columns.Add(new DataGridViewImageColumn());
                                dgv.Columns[4].Name = Properties.Resources.tbl_Input_5;
                                // A single row holds the state of all five inputs.
                                dgv.Rows.Add();
                                for (int index = 0; index < 5; index++)
                                {
                                    // Math.Pow(2, index) gives the mask for bit index, cast back
                                    // to an integer mask. For example, a word of 18 (binary 10010)
                                    // shows input 2 (bit 1) and input 5 (bit 4) as on and the
                                    // other three as off.
                                    if ((bitmask & (ulong)Math.Pow(2, index)) != 0) dgv.Rows[0].Cells[index].Value = Properties.Resources.output_on;
                                    else dgv.Rows[0].Cells[index].Value = Properties.Resources.output_off;
                                }
                            }
                        }
                    }
                    #endregion
                    #region Button r_DebounceTimeInputSignal Click
                    else if (e.Node.Name == Properties.Resources.node_r_fim_DebounceTimeInputSignal)
                    {
                        Read_fim_DebounceTime();
                    }
                    #endregion
                    #region Button r_fim_TimeoutBridgingMode Click
                    else if (e.Node.Name == Properties.Resources.node_r_fim_TimeoutBridgingMode)
                    {
                        Read_fim_TimeoutBridgingMode();
                    }
                    #endregion
                    #region Button r_StatusWord Click
                    else if (e.Node.Name == Properties.Resources.node_r_StatusWord)
                    {
                        List<_SML_Message> request = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_StatusWord_OBIS);
                        // Read directly through Communication, with the same filtering of response
                        // bodies as the input status above.
                        responses = Communication.SendReceiveSMLMessage(request);

                        foreach (_SML_Message res in responses)
                        {
                            if (res.MessageBody.Count > 0 && res.MessageBody[0].GetType() == typeof(GetProcParameterResponse))
                            {
                                // Read the data
                                GetProcParameterResponse rcvMsg = (GetProcParameterResponse)res.MessageBody[0];
                                // A 64-bit status word. The table below accounts for every bit:
                                // bits 0 to 7 share the first row, and the later rows cover bits 8
                                // to 63, some singly and some as unused ranges.
                                ulong bitmask = rcvMsg.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;

                                UC_DataGrid uc_DataGrid = new UC_DataGrid();
                                uc_DataGrid.Width = splitContainerConfiguration.Panel2.Width;
                                uc_DataGrid.Height = splitContainerConfiguration.Panel2.Height;
                                uc_DataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                                splitContainerConfiguration.Panel2.Controls.Add(uc_DataGrid);

                                GroupBox uc_gb = (GroupBox)uc_DataGrid.Controls[0];
                                uc_gb.Text = Properties.Resources.node_r_StatusWord_Text;

                                DataGridView dgv = (DataGridView)uc_DataGrid.Controls[0].Controls[0];
                                dgv.ReadOnly = true;
                                dgv.Columns.Add(new DataGridViewTextBoxColumn());
                                dgv.Columns.Add(new DataGridViewTextBoxColumn());
                                dgv.Columns.Add(new DataGridViewTextBoxColumn());
                                // Three columns: the bit number, the field name and the decoded
                                // value, with fixed widths of 50, 200 and 250 pixels.
                                dgv.Columns[0].Name = Properties.Resources.tbl_StatusWord_Bit; dgv.Columns[0].Width = 50;
                                dgv.Columns[1].Name = Properties.Resources.uc_pq_FieldName; dgv.Columns[1].Width = 200;
                                dgv.Columns[2].Name = Properties.Resources.tbl_Value; dgv.Columns[2].Width = 250;
                                // 36 rows, indexed 0 to 35. Each helper call below fills exactly
                                // one row, naming the row first and the bit second, so the number
                                // of calls and this count must stay equal.
                                dgv.Rows.Add(36);
                                SetTableValue(bitmask, dgv, 0, 7, Properties.Resources.tbl_StatusWord_GridModule, Properties.Resources.ModuleType_GridModule, "");
                                // Row 0 is filled through the same helper with bit index 7, and
                                // then its bit cell is overwritten with the text 0-7, so the
                                // single row stands for the whole low byte.
                                dgv.Rows[0].Cells[0].Value = "0-7";
                                SetTableValue(bitmask, dgv, 1, 8, Properties.Resources.tbl_StatusWord_FatalError, Properties.Resources.statusWord_FatalError, "");
                                SetTableValue(bitmask, dgv, 2, 9, Properties.Resources.tbl_StatusWord_Watchdog, Properties.Resources.tbl_StatusWord_Watchdog_Description, "");
                                // Bit 10 has no field in this word but still gets its own row.
                                // Together with the range rows, every bit from 8 to 63 appears
                                // somewhere in the table.
                                SetTableEmptyBit(dgv, 3, 10);
                                SetTableValue(bitmask, dgv, 4, 11, Properties.Resources.tbl_StatusWord_ReactiveEnergy, Properties.Resources.tbl_StatusWord_ReactiveEnergy_calculated, Properties.Resources.tbl_StatusWord_ReactiveEnergy_measured);
                                SetTableValue(bitmask, dgv, 5, 12, Properties.Resources.tbl_StatusWord_BMSynch, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                // One row stands for the unused bits 13 to 15. From here on the
                                // row index lags behind the bit index; for example, row 7 reads
                                // bit 16.
                                SetTableEmptyRange(dgv, 6, 13, 15);
                                // Bits 16 to 30 carry five flags per phase, always in the same
                                // order: critical overvoltage, overvoltage, undervoltage, critical
                                // undervoltage and phase failure, for L1, then L2, then L3.
                                SetTableValue(bitmask, dgv, 7, 16, Properties.Resources.tbl_StatusWord_CritOvervoltage_L1, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 8, 17, Properties.Resources.tbl_StatusWord_Overvoltage_L1, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 9, 18, Properties.Resources.tbl_StatusWord_Undervoltage_L1, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 10, 19, Properties.Resources.tbl_StatusWord_CritUndervoltage_L1, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 11, 20, Properties.Resources.tbl_StatusWord_PhaseFailure_L1, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 12, 21, Properties.Resources.tbl_StatusWord_CritOvervoltage_L2, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 13, 22, Properties.Resources.tbl_StatusWord_Overvoltage_L2, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 14, 23, Properties.Resources.tbl_StatusWord_Undervoltage_L2, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 15, 24, Properties.Resources.tbl_StatusWord_CritUndervoltage_L2, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 16, 25, Properties.Resources.tbl_StatusWord_PhaseFailure_L2, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 17, 26, Properties.Resources.tbl_StatusWord_CritOvervoltage_L3, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 18, 27, Properties.Resources.tbl_StatusWord_Overvoltage_L3, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 19, 28, Properties.Resources.tbl_StatusWord_Undervoltage_L3, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 20, 29, Properties.Resources.tbl_StatusWord_CritUndervoltage_L3, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 21, 30, Properties.Resources.tbl_StatusWord_PhaseFailure_L3, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                // Bits 31 to 34 are outputs 1 to 4, shown with on and off texts
                                // instead of yes and no.
                                SetTableValue(bitmask, dgv, 22, 31, Properties.Resources.tbl_Output_1, Properties.Resources.tbl_On, Properties.Resources.tbl_Off);
                                SetTableValue(bitmask, dgv, 23, 32, Properties.Resources.tbl_Output_2, Properties.Resources.tbl_On, Properties.Resources.tbl_Off);
                                SetTableValue(bitmask, dgv, 24, 33, Properties.Resources.tbl_Output_3, Properties.Resources.tbl_On, Properties.Resources.tbl_Off);
                                SetTableValue(bitmask, dgv, 25, 34, Properties.Resources.tbl_Output_4, Properties.Resources.tbl_On, Properties.Resources.tbl_Off);
                                // Output 5 has one bit but two rows. The normally open row and the
                                // normally closed row both read bit 35, with the on and off texts
                                // passed in opposite order, so the two rows always show opposite
                                // states.
                                SetTableValue(bitmask, dgv, 26, 35, Properties.Resources.tbl_Output_5_NormallyOpen, Properties.Resources.tbl_On, Properties.Resources.tbl_Off);
                                SetTableValue(bitmask, dgv, 27, 35, Properties.Resources.tbl_Output_5_NormallyClosed, Properties.Resources.tbl_Off, Properties.Resources.tbl_On);
                                // The second row of the pair has its bit cell blanked, so bit 35
                                // is printed only once in the table.
                                dgv.Rows[27].Cells[0].Value = "";
                                // The same pairing is used for output 6 on bit 36: the normally
                                // closed row gets the reversed texts and, on the line after, a
                                // blank bit cell.
                                SetTableValue(bitmask, dgv, 28, 36, Properties.Resources.tbl_Output_6_NormallyOpen, Properties.Resources.tbl_On, Properties.Resources.tbl_Off);
                                SetTableValue(bitmask, dgv, 29, 36, Properties.Resources.tbl_Output_6_NormallyClosed, Properties.Resources.tbl_Off, Properties.Resources.tbl_On);
                                dgv.Rows[29].Cells[0].Value = "";
                                // Bits 37 to 41 are inputs 1 to 5, shown as on or off.
                                SetTableValue(bitmask, dgv, 30, 37, Properties.Resources.tbl_Input_1, Properties.Resources.tbl_On, Properties.Resources.tbl_Off);
                                SetTableValue(bitmask, dgv, 31, 38, Properties.Resources.tbl_Input_2, Properties.Resources.tbl_On, Properties.Resources.tbl_Off);
                                SetTableValue(bitmask, dgv, 32, 39, Properties.Resources.tbl_Input_3, Properties.Resources.tbl_On, Properties.Resources.tbl_Off);
                                SetTableValue(bitmask, dgv, 33, 40, Properties.Resources.tbl_Input_4, Properties.Resources.tbl_On, Properties.Resources.tbl_Off);
                                SetTableValue(bitmask, dgv, 34, 41, Properties.Resources.tbl_Input_5, Properties.Resources.tbl_On, Properties.Resources.tbl_Off);
                                // The last row, index 35, stands for all remaining bits from 42 to
                                // 63.
                                SetTableEmptyRange(dgv, 35, 42, 63);
                            }
                        }
                    }
                    #endregion
                    #region Button r_pq_SettingsCurrentQuality Click
                    else if (e.Node.Name == Properties.Resources.node_r_pq_SettingsCurrentQuality)
                    {
                        Read_pq_SettingsCurrentQuality();
                    }
                    #endregion
                    #region Button r_pq_ThreshPhaseAngles Click
                    else if (e.Node.Name == Properties.Resources.node_r_pq_ThreshPhaseAngles)
                    {
                        Read_pq_ThreshPhaseAngles();
                    }
                    #endregion
                    #region Button r_pq_ThreshOvercurrents Click
                    else if (e.Node.Name == Properties.Resources.node_r_pq_ThreshOvercurrents)
                    {
                        Read_pq_ThreshOvercurrents();
                    }
                    #endregion
                    #region Button r_pq_PhaseFailures Click
                    else if (e.Node.Name == Properties.Resources.node_r_pq_PhaseFailures)
                    {
                        Read_pq_PhaseFailures();
                    }
                    #endregion
                    #region Button r_log_AlarmRegister Click
                    else if (e.Node.Name == Properties.Resources.node_r_log_AlarmRegister)
                    {
                        List<_SML_Message> request = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_log_AlarmRegister_OBIS);
                        // Read directly through Communication, and the response bodies are
                        // filtered in the same way as for the status word.
                        responses = Communication.SendReceiveSMLMessage(request);

                        // Loop over answer messages
                        foreach (_SML_Message res in responses)
                        {
                            if (res.MessageBody.Count > 0 && res.MessageBody[0].GetType() == typeof(GetProcParameterResponse))
                            {
                                // Read the data
                                GetProcParameterResponse rcvMsg = (GetProcParameterResponse)res.MessageBody[0];
                                // In this register the row index and the bit index are equal for
                                // rows 0 to 19, which makes the first half of the calls below easy
                                // to check.
                                ulong bitmask = rcvMsg.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;

                                // Show alarm registers in corresponding UC
                                UC_DataGrid uc_DataGrid = new UC_DataGrid();
                                uc_DataGrid.Width = splitContainerConfiguration.Panel2.Width;
                                uc_DataGrid.Height = splitContainerConfiguration.Panel2.Height;
                                uc_DataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                                splitContainerConfiguration.Panel2.Controls.Add(uc_DataGrid);

                                GroupBox uc_gb = (GroupBox)uc_DataGrid.Controls[0];
                                uc_gb.Text = Properties.Resources.node_r_log_AlarmRegister_Text;

                                DataGridView dgv = (DataGridView)uc_DataGrid.Controls[0].Controls[0];
                                dgv.ReadOnly = true;
                                dgv.Columns.Add(new DataGridViewTextBoxColumn());
                                dgv.Columns.Add(new DataGridViewTextBoxColumn());
                                dgv.Columns.Add(new DataGridViewTextBoxColumn());
                                dgv.Columns[0].Name = Properties.Resources.tbl_StatusWord_Bit; dgv.Columns[0].Width = 50;
                                dgv.Columns[1].Name = Properties.Resources.uc_pq_FieldName; dgv.Columns[1].Width = 250;
                                dgv.Columns[2].Name = Properties.Resources.tbl_Value; dgv.Columns[2].Width = 100;
                                // 40 rows, indexed 0 to 39. The final empty-range call writes row
                                // 39, so this count and the calls must change together.
                                dgv.Rows.Add(40);
                                // Bits 0 to 5 alternate undervoltage and overvoltage for L1, L2
                                // and L3 in turn.
                                SetTableValue(bitmask, dgv, 0, 0, Properties.Resources.tbl_StatusWord_Undervoltage_L1, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 1, 1, Properties.Resources.tbl_StatusWord_Overvoltage_L1, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 2, 2, Properties.Resources.tbl_StatusWord_Undervoltage_L2, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 3, 3, Properties.Resources.tbl_StatusWord_Overvoltage_L2, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 4, 4, Properties.Resources.tbl_StatusWord_Undervoltage_L3, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 5, 5, Properties.Resources.tbl_StatusWord_Overvoltage_L3, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                // Bits 6 and 7 get explicit empty rows. With the ranges further
                                // down, every bit from 0 to 63 appears in some row of this table.
                                SetTableEmptyBit(dgv, 6, 6);
                                SetTableEmptyBit(dgv, 7, 7);
                                // Bits 8 to 13 repeat the pattern for the critical thresholds,
                                // again with undervoltage first in each phase pair.
                                SetTableValue(bitmask, dgv, 8, 8, Properties.Resources.tbl_StatusWord_CritUndervoltage_L1, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 9, 9, Properties.Resources.tbl_StatusWord_CritOvervoltage_L1, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 10, 10, Properties.Resources.tbl_StatusWord_CritUndervoltage_L2, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 11, 11, Properties.Resources.tbl_StatusWord_CritOvervoltage_L2, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 12, 12, Properties.Resources.tbl_StatusWord_CritUndervoltage_L3, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 13, 13, Properties.Resources.tbl_StatusWord_CritOvervoltage_L3, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableEmptyBit(dgv, 14, 14);
                                SetTableEmptyBit(dgv, 15, 15);
                                // Bits 16 to 18 are phase failures per phase, and bit 19 is the
                                // failure of all phases at once.
                                SetTableValue(bitmask, dgv, 16, 16, Properties.Resources.tbl_StatusWord_PhaseFailure_L1, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 17, 17, Properties.Resources.tbl_StatusWord_PhaseFailure_L2, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 18, 18, Properties.Resources.tbl_StatusWord_PhaseFailure_L3, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 19, 19, Properties.Resources.tbl_StatusWord_PhaseFailure_ALL, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                // Row 20 stands for the unused bits 20 to 23. From here on the row
                                // index trails the bit index by 3; for example, row 21 reads bit
                                // 24.
                                SetTableEmptyRange(dgv, 20, 20, 23);
                                // Bits 24 to 26 are the lower phase-angle limits for the three
                                // current/voltage pairs. Bits 27 to 29, on the following rows, are
                                // the matching upper limits.
                                SetTableValue(bitmask, dgv, 21, 24, Properties.Resources.tbl_AlarmRegister_PhaseAngles_ThreshIL1UL1_LowerLimit_Exceeded, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 22, 25, Properties.Resources.tbl_AlarmRegister_PhaseAngles_ThreshIL2UL2_LowerLimit_Exceeded, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 23, 26, Properties.Resources.tbl_AlarmRegister_PhaseAngles_ThreshIL3UL3_LowerLimit_Exceeded, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 24, 27, Properties.Resources.tbl_AlarmRegister_PhaseAngles_ThreshIL1UL1_UpperLimit_Exceeded, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 25, 28, Properties.Resources.tbl_AlarmRegister_PhaseAngles_ThreshIL2UL2_UpperLimit_Exceeded, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 26, 29, Properties.Resources.tbl_AlarmRegister_PhaseAngles_ThreshIL3UL3_UpperLimit_Exceeded, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableEmptyBit(dgv, 27, 30);
                                SetTableEmptyBit(dgv, 28, 31);
                                // Bits 32 to 35 are overcurrent on L1, L2, L3 and the neutral
                                // conductor.
                                SetTableValue(bitmask, dgv, 29, 32, Properties.Resources.tbl_AlarmRegister_Overcurrent_L1, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 30, 33, Properties.Resources.tbl_AlarmRegister_Overcurrent_L2, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 31, 34, Properties.Resources.tbl_AlarmRegister_Overcurrent_L3, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 32, 35, Properties.Resources.tbl_AlarmRegister_Overcurrent_LN, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                // Row 33 stands for the unused bits 36 to 39, and row 34 then
                                // reads bit 40.
                                SetTableEmptyRange(dgv, 33, 36, 39);
                                SetTableValue(bitmask, dgv, 34, 40, Properties.Resources.tbl_AlarmRegister_InputSignalsChanged, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                // Row 35 covers bits 41 to 47. The three module-related flags that
                                // follow sit on bits 48 to 50.
                                SetTableEmptyRange(dgv, 35, 41, 47);
                                SetTableValue(bitmask, dgv, 36, 48, Properties.Resources.tbl_AlarmRegister_NoAssociationToBaseModule, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 37, 49, Properties.Resources.tbl_AlarmRegister_NoMeasuredValues, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                SetTableValue(bitmask, dgv, 38, 50, Properties.Resources.tbl_AlarmRegister_ChangeOfBaseModule, Properties.Resources.tbl_Yes, Properties.Resources.tbl_No);
                                // Row 39 closes the table with the unused bits 51 to 63.
                                SetTableEmptyRange(dgv, 39, 51, 63);
                            }
                        }
                    }
                    #endregion
                    #region Button r_log_LogOverUndervoltage Click
                    else if (e.Node.Name == Properties.Resources.node_r_log_LogOverUndervoltage)
                    {
                        // A profile request returns a list of logged periods together with a
                        // header list. Each header entry describes one value column and carries
                        // its scaler.
                        List<_SML_Message> request = _SML_Message.Build_GetProfilePackRequest(Properties.Resources.node_r_log_LogOverUndervoltage_OBIS);
                        GetProfilePackResponse rcvMsg;

                        // Read profile
                        if ((rcvMsg = ReadProfile(request)) == null) throw new Exception();

                        // An empty header list is taken to mean that no usable profile arrived.
                        // The branch then builds nothing and shows no message, so the panel stays
                        // empty.
                        if (rcvMsg.HeaderList.Count > 0)
                        {
                            // ActTime is the reference seconds index of the reply. Each entry's
                            // age is measured as its distance from this value in seconds.
                            Int64 ActTime = rcvMsg.ActTime.SecIndex.Value;
                            // Will hold one scaler per header, in header order, so scalerList[i]
                            // belongs to ValueList[i] of every period.
                            List<int> scalerList = new List<int>();

                            // Building log table for log overundervoltages
                            UC_DataGrid uc_DataGrid = new UC_DataGrid();
                            uc_DataGrid.Width = splitContainerConfiguration.Panel2.Width;
                            uc_DataGrid.Height = splitContainerConfiguration.Panel2.Height;
                            uc_DataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            splitContainerConfiguration.Panel2.Controls.Add(uc_DataGrid);

                            GroupBox uc_gb = (GroupBox)uc_DataGrid.Controls[0];
                            uc_gb.Text = Properties.Resources.node_r_log_LogOverUndervoltage_Text;

                            DataGridView dgv = (DataGridView)uc_DataGrid.Controls[0].Controls[0];
                            dgv.ReadOnly = true;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[0].Name = Properties.Resources.tbl_Time;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[1].Name = Properties.Resources.tbl_SecondsIndex;
                            // The status column is a button column. Because
                            // UseColumnTextForButtonValue makes every button show the column text,
                            // each row's status word is kept in the cell's Tag instead of its
                            // Value.
                            dgv.Columns.Add(new DataGridViewButtonColumn());
                            dgv.Columns[2].Name = Properties.Resources.node_r_StatusWord_Text;
                            ((DataGridViewButtonColumn)dgv.Columns[2]).Text = Properties.Resources.tbl_StatusWord_Show;
                            ((DataGridViewButtonColumn)dgv.Columns[2]).UseColumnTextForButtonValue = true;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[3].Name = Properties.Resources.tbl_EventNumber;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[4].Name = Properties.Resources.tbl_OverUnderVoltage_VoltageRMS_L1;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[5].Name = Properties.Resources.tbl_OverUnderVoltage_VoltageRMS_L2;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[6].Name = Properties.Resources.tbl_OverUnderVoltage_VoltageRMS_L3;
                            // The scalers are collected before any row is filled. The scaler of
                            // header 0 belongs to the event number and is never applied.
                            foreach (_SML_ProfObjHeaderEntry header in rcvMsg.HeaderList)
                            {
                                scalerList.Add(header.Scaler.Value);
                            }
                            // DataGridViewRowCollection.Add(count) requires a count of at least 1,
                            // which is why the call is guarded. An empty period list leaves a
                            // table with headers only.
                            if (rcvMsg.PeriodList.Count > 0) dgv.Rows.Add(rcvMsg.PeriodList.Count);
                            // The stored column widths are applied before the width-change handler
                            // is attached two lines below. This first sizing therefore does not
                            // reach the handler as if it were a user resize.
                            ResizeTableWithSettings(dgv, Settings.Instance.TableWidths_LogOverUndervoltage);
                            // Clicks on cell content, including the status buttons, are passed to
                            // ShowStatusWord.
                            dgv.CellContentClick += new DataGridViewCellEventHandler(ShowStatusWord);
                            dgv.ColumnWidthChanged += new DataGridViewColumnEventHandler(ResizeColumnLogOverUndervoltage);

                            // Period i fills row i. Each period needs at least one value for the
                            // event number. Values 1 to 3 go to columns 4 to 6, so a fifth value
                            // would address a column that does not exist and throw into the common
                            // handler.
                            for (int index = 0; index < rcvMsg.PeriodList.Count; index++)
                            {
                                // "Calculation" of the time entry
                                Int64 dtDiff = ActTime - rcvMsg.PeriodList[index].ValTime.SecIndex.Value;
                                // The entry's age in seconds is subtracted from the PC's clock.
                                // With ActTime 100000 and an entry at 96400, dtDiff is 3600 and
                                // the row shows the local time one hour ago. The displayed time
                                // therefore follows the PC clock, not a date stored by the device.
                                dgv.Rows[index].Cells[0].Value = DateTime.Now.AddSeconds(-dtDiff).ToString();

                                // Set the other fields
                                dgv.Rows[index].Cells[1].Value = rcvMsg.PeriodList[index].ValTime.SecIndex.Value.ToString();
                                // The raw status value is stored in the button cell's Tag for that
                                // row.
                                dgv.Rows[index].Cells[2].Tag = rcvMsg.PeriodList[index].Status.Value;
                                // ValueList[0] is the event number. It is shown raw, and
                                // GetEventToolTipText turns the same number into the cell's
                                // tooltip.
                                dgv.Rows[index].Cells[3].Value = rcvMsg.PeriodList[index].ValueList[0].Value.UnsignedValue.Value;
                                dgv.Rows[index].Cells[3].ToolTipText = GetEventToolTipText(rcvMsg.PeriodList[index].ValueList[0].Value.UnsignedValue.Value);
                                for (int valueIndex = 1; valueIndex < rcvMsg.PeriodList[index].ValueList.Count; valueIndex++)
                                {
                                    // Each measured value is the raw integer times 10 to the power
                                    // of its header's scaler. For example, raw 2301 with scaler -1
                                    // is shown as 230.1. Value 0 is the event number and is
                                    // handled separately, so this loop starts at 1 and writes into
                                    // column valueIndex + 3.
                                    dgv.Rows[index].Cells[valueIndex + 3].Value = (Math.Pow(10, scalerList[valueIndex]) * rcvMsg.PeriodList[index].ValueList[valueIndex].Value.IntegerValue.Value).ToString();
                                }
                            }
                            // Called once the rows exist, with the same stored widths. The
                            // width-change handler is attached by this time.
                            ResizeTableWithoutSettings(dgv, Settings.Instance.TableWidths_LogOverUndervoltage);
                        }
                    }
                    #endregion
                    #region Button r_log_LogPhaseFailure Click
                    else if (e.Node.Name == Properties.Resources.node_r_log_LogPhaseFailure) // Log phase failure
                    {
                        // Built exactly like the over/undervoltage log, with its own object name,
                        // title, stored widths and width handler. Its three value columns also
                        // hold RMS voltages for L1 to L3.
                        List<_SML_Message> request = _SML_Message.Build_GetProfilePackRequest(Properties.Resources.node_r_log_LogPhaseFailure_OBIS);
                        GetProfilePackResponse rcvMsg;

                        // Read profile
                        if ((rcvMsg = ReadProfile(request)) == null) throw new Exception();

                        // As in the other logs, an empty header list produces no table and no
                        // message.
                        if (rcvMsg.HeaderList.Count > 0)
                        {
                            // The reference index against which every entry's age is measured.
                            Int64 ActTime = rcvMsg.ActTime.SecIndex.Value;
                            List<int> scalerList = new List<int>();

                            // Building log table for log phase failures
                            UC_DataGrid uc_DataGrid = new UC_DataGrid();
                            uc_DataGrid.Width = splitContainerConfiguration.Panel2.Width;
                            uc_DataGrid.Height = splitContainerConfiguration.Panel2.Height;
                            uc_DataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            splitContainerConfiguration.Panel2.Controls.Add(uc_DataGrid);

                            GroupBox uc_gb = (GroupBox)uc_DataGrid.Controls[0];
                            uc_gb.Text = Properties.Resources.node_r_log_LogPhaseFailure_Text;

                            DataGridView dgv = (DataGridView)uc_DataGrid.Controls[0].Controls[0];
                            dgv.ReadOnly = true;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[0].Name = Properties.Resources.tbl_Time;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[1].Name = Properties.Resources.tbl_SecondsIndex;
                            dgv.Columns.Add(new DataGridViewButtonColumn());
                            dgv.Columns[2].Name = Properties.Resources.node_r_StatusWord_Text;
                            ((DataGridViewButtonColumn)dgv.Columns[2]).Text = Properties.Resources.tbl_StatusWord_Show;
                            ((DataGridViewButtonColumn)dgv.Columns[2]).UseColumnTextForButtonValue = true;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[3].Name = Properties.Resources.tbl_EventNumber;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[4].Name = Properties.Resources.tbl_OverUnderVoltage_VoltageRMS_L1;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[5].Name = Properties.Resources.tbl_OverUnderVoltage_VoltageRMS_L2;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[6].Name = Properties.Resources.tbl_OverUnderVoltage_VoltageRMS_L3;
                            // One scaler per header, aligned with the value positions of every
                            // period.
                            foreach (_SML_ProfObjHeaderEntry header in rcvMsg.HeaderList)
                            {
                                scalerList.Add(header.Scaler.Value);
                            }
                            // Guarded because adding zero rows is not allowed; an empty log shows
                            // only the headers.
                            if (rcvMsg.PeriodList.Count > 0) dgv.Rows.Add(rcvMsg.PeriodList.Count);
                            // The stored widths are set before the width handler below is
                            // subscribed.
                            ResizeTableWithSettings(dgv, Settings.Instance.TableWidths_LogPhaseFailure);
                            dgv.CellContentClick += new DataGridViewCellEventHandler(ShowStatusWord);
                            dgv.ColumnWidthChanged += new DataGridViewColumnEventHandler(ResizeColumnLogPhaseFailure);

                            for (int index = 0; index < rcvMsg.PeriodList.Count; index++)
                            {
                                // "Calculation" of the time entry
                                Int64 dtDiff = ActTime - rcvMsg.PeriodList[index].ValTime.SecIndex.Value;
                                // An entry 60 seconds older than ActTime is shown one minute
                                // before the PC's current time, formatted with the current
                                // culture's date and time format.
                                dgv.Rows[index].Cells[0].Value = DateTime.Now.AddSeconds(-dtDiff).ToString();

                                // Set the other fields
                                dgv.Rows[index].Cells[1].Value = rcvMsg.PeriodList[index].ValTime.SecIndex.Value.ToString();
                                // The status word travels in the Tag so that the button column can
                                // keep a fixed caption.
                                dgv.Rows[index].Cells[2].Tag = rcvMsg.PeriodList[index].Status.Value;
                                dgv.Rows[index].Cells[3].Value = rcvMsg.PeriodList[index].ValueList[0].Value.UnsignedValue.Value;
                                // The tooltip is built from the same raw event number that the
                                // cell displays.
                                dgv.Rows[index].Cells[3].ToolTipText = GetEventToolTipText(rcvMsg.PeriodList[index].ValueList[0].Value.UnsignedValue.Value);
                                // Values 1 to 3 are scaled by ten to the power of their header's
                                // scaler, so raw 2297 with scaler -1 becomes about 229.7. The
                                // results go to columns 4 to 6, and ToString uses the current
                                // culture's decimal separator.
                                for (int valueIndex = 1; valueIndex < rcvMsg.PeriodList[index].ValueList.Count; valueIndex++)
                                {
                                    dgv.Rows[index].Cells[valueIndex + 3].Value = (Math.Pow(10, scalerList[valueIndex]) * rcvMsg.PeriodList[index].ValueList[valueIndex].Value.IntegerValue.Value).ToString();
                                }
                            }
                            // Applied after filling, exactly as for the other log tables.
                            ResizeTableWithoutSettings(dgv, Settings.Instance.TableWidths_LogPhaseFailure);
                        }
                    }
                    #endregion
                    #region Button r_log_LogPhaseAngleMonitor Click
                    else if (e.Node.Name == Properties.Resources.node_r_log_LogPhaseAngleMonitor)
                    {
                        // The phase-angle log uses the same table shape, with three phase-angle
                        // columns for the current/voltage pairs of L1, L2 and L3.
                        List<_SML_Message> request = _SML_Message.Build_GetProfilePackRequest(Properties.Resources.node_r_log_LogPhaseAngleMonitor_OBIS);
                        GetProfilePackResponse rcvMsg;

                        // Read profile
                        if ((rcvMsg = ReadProfile(request)) == null) throw new Exception();

                        // No header, no table: the panel stays empty without a message.
                        if (rcvMsg.HeaderList.Count > 0)
                        {
                            // Reference seconds index for the age of each entry below.
                            Int64 ActTime = rcvMsg.ActTime.SecIndex.Value;
                            List<int> scalerList = new List<int>();

                            // Building log table for log phase angle monitor
                            UC_DataGrid uc_DataGrid = new UC_DataGrid();
                            uc_DataGrid.Width = splitContainerConfiguration.Panel2.Width;
                            uc_DataGrid.Height = splitContainerConfiguration.Panel2.Height;
                            uc_DataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            splitContainerConfiguration.Panel2.Controls.Add(uc_DataGrid);

                            GroupBox uc_gb = (GroupBox)uc_DataGrid.Controls[0];
                            uc_gb.Text = Properties.Resources.node_r_log_LogPhaseAngleMonitor_Text;

                            DataGridView dgv = (DataGridView)uc_DataGrid.Controls[0].Controls[0];
                            dgv.ReadOnly = true;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[0].Name = Properties.Resources.tbl_Time;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[1].Name = Properties.Resources.tbl_SecondsIndex;
                            dgv.Columns.Add(new DataGridViewButtonColumn());
                            dgv.Columns[2].Name = Properties.Resources.node_r_StatusWord_Text;
                            ((DataGridViewButtonColumn)dgv.Columns[2]).Text = Properties.Resources.tbl_StatusWord_Show;
                            ((DataGridViewButtonColumn)dgv.Columns[2]).UseColumnTextForButtonValue = true;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[3].Name = Properties.Resources.tbl_EventNumber;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[4].Name = Properties.Resources.tbl_pam_PhaseAngle_IL1_UL1;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[5].Name = Properties.Resources.tbl_pam_PhaseAngle_IL2_UL2;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[6].Name = Properties.Resources.tbl_pam_PhaseAngle_IL3_UL3;
                            // The scalers convert the raw angle values, with the same alignment of
                            // headers to value positions as in the voltage logs.
                            foreach (_SML_ProfObjHeaderEntry header in rcvMsg.HeaderList)
                            {
                                scalerList.Add(header.Scaler.Value);
                            }
                            // Adding rows needs a count of at least 1, so an empty period list
                            // adds none.
                            if (rcvMsg.PeriodList.Count > 0) dgv.Rows.Add(rcvMsg.PeriodList.Count);
                            // The stored widths for this log are applied before the width handler
                            // is attached.
                            ResizeTableWithSettings(dgv, Settings.Instance.TableWidths_LogPhaseAngleMonitor);
                            dgv.CellContentClick += new DataGridViewCellEventHandler(ShowStatusWord);
                            dgv.ColumnWidthChanged += new DataGridViewColumnEventHandler(ResizeColumnLogPhaseAngleMonitor);

                            for (int index = 0; index < rcvMsg.PeriodList.Count; index++)
                            {   
                                // "Calculation" of the time entry
                                Int64 dtDiff = ActTime - rcvMsg.PeriodList[index].ValTime.SecIndex.Value;
                                // The time column is derived from the PC clock minus the entry's
                                // age relative to ActTime, not from a date sent by the device.
                                dgv.Rows[index].Cells[0].Value = DateTime.Now.AddSeconds(-dtDiff).ToString();

                                // Set the other fields
                                dgv.Rows[index].Cells[1].Value = rcvMsg.PeriodList[index].ValTime.SecIndex.Value.ToString();
                                // The status goes into the Tag of the button cell for the click
                                // handler.
                                dgv.Rows[index].Cells[2].Tag = rcvMsg.PeriodList[index].Status.Value;
                                // Value 0 is the event number, shown unscaled and explained by its
                                // tooltip.
                                dgv.Rows[index].Cells[3].Value = rcvMsg.PeriodList[index].ValueList[0].Value.UnsignedValue.Value;
                                dgv.Rows[index].Cells[3].ToolTipText = GetEventToolTipText(rcvMsg.PeriodList[index].ValueList[0].Value.UnsignedValue.Value);
                                // For example, raw 1200 with scaler -1 is shown as about 120. Each
                                // period must have at most four values, because the columns end at
                                // index 6.
                                for (int valueIndex = 1; valueIndex < rcvMsg.PeriodList[index].ValueList.Count; valueIndex++)
                                {
                                    dgv.Rows[index].Cells[valueIndex + 3].Value = (Math.Pow(10, scalerList[valueIndex]) * rcvMsg.PeriodList[index].ValueList[valueIndex].Value.IntegerValue.Value).ToString();
                                }
                            }
                            // Final sizing once the rows have been filled.
                            ResizeTableWithoutSettings(dgv, Settings.Instance.TableWidths_LogPhaseAngleMonitor);
                        }
                    }
                    #endregion
                    #region Button r_log_LogOvercurrent Click
                    else if (e.Node.Name == Properties.Resources.node_r_log_LogOvercurrent)
                    {
                        // The overcurrent log adds an eighth column for the neutral conductor, so
                        // each period here can carry up to five values.
                        List<_SML_Message> request = _SML_Message.Build_GetProfilePackRequest(Properties.Resources.node_r_log_LogOvercurrent_OBIS);
                        GetProfilePackResponse rcvMsg;

                        if ((rcvMsg = ReadProfile(request)) == null) throw new Exception();
                        // An empty header list leaves the panel empty, as in the other logs.
                        if (rcvMsg.HeaderList.Count > 0)
                        {
                            // Reference seconds index for computing each entry's age.
                            Int64 ActTime = rcvMsg.ActTime.SecIndex.Value;
                            List<int> scalerList = new List<int>();

                            // Building log table for log overcurrents
                            UC_DataGrid uc_DataGrid = new UC_DataGrid();
                            uc_DataGrid.Width = splitContainerConfiguration.Panel2.Width;
                            uc_DataGrid.Height = splitContainerConfiguration.Panel2.Height;
                            uc_DataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            splitContainerConfiguration.Panel2.Controls.Add(uc_DataGrid);

                            GroupBox uc_gb = (GroupBox)uc_DataGrid.Controls[0];
                            uc_gb.Text = Properties.Resources.node_r_log_LogOvercurrent_Text;

                            DataGridView dgv = (DataGridView)uc_DataGrid.Controls[0].Controls[0];
                            dgv.ReadOnly = true;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[0].Name = Properties.Resources.tbl_Time;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[1].Name = Properties.Resources.tbl_SecondsIndex;
                            dgv.Columns.Add(new DataGridViewButtonColumn());
                            dgv.Columns[2].Name = Properties.Resources.node_r_StatusWord_Text;
                            ((DataGridViewButtonColumn)dgv.Columns[2]).Text = Properties.Resources.tbl_StatusWord_Show;
                            ((DataGridViewButtonColumn)dgv.Columns[2]).UseColumnTextForButtonValue = true;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[3].Name = Properties.Resources.tbl_EventNumber;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[4].Name = Properties.Resources.tbl_OverCurrent_Current_RMS_L1;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[5].Name = Properties.Resources.tbl_OverCurrent_Current_RMS_L2;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[6].Name = Properties.Resources.tbl_OverCurrent_Current_RMS_L3;
                            // Column 7 holds the neutral current and takes value 4 of each period.
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[7].Name = Properties.Resources.tbl_OverCurrent_Current_RMS_N;
                            // One scaler per header, so the neutral current can carry a scaler of
                            // its own.
                            foreach (_SML_ProfObjHeaderEntry header in rcvMsg.HeaderList)
                            {
                                scalerList.Add(header.Scaler.Value);
                            }
                            // The guard keeps Rows.Add from being called with zero.
                            if (rcvMsg.PeriodList.Count > 0) dgv.Rows.Add(rcvMsg.PeriodList.Count);
                            // The stored widths are applied first, and the handler is subscribed
                            // afterwards.
                            ResizeTableWithSettings(dgv, Settings.Instance.TableWidths_LogOvercurrent);
                            dgv.CellContentClick += new DataGridViewCellEventHandler(ShowStatusWord);
                            dgv.ColumnWidthChanged += new DataGridViewColumnEventHandler(ResizeColumnLogOvercurrent);
                            
                            for (int index = 0; index < rcvMsg.PeriodList.Count; index++)
                            {   
                                // "Calculation" of the time entry
                                Int64 dtDiff = ActTime - rcvMsg.PeriodList[index].ValTime.SecIndex.Value;
                                // Same derivation of the display time from ActTime and the PC
                                // clock as in the other logs.
                                dgv.Rows[index].Cells[0].Value = DateTime.Now.AddSeconds(-dtDiff).ToString();

                                // Set the other fields
                                dgv.Rows[index].Cells[1].Value = rcvMsg.PeriodList[index].ValTime.SecIndex.Value.ToString();
                                // The status value stays in the Tag of the button cell.
                                dgv.Rows[index].Cells[2].Tag = rcvMsg.PeriodList[index].Status.Value;
                                dgv.Rows[index].Cells[3].Value = rcvMsg.PeriodList[index].ValueList[0].Value.UnsignedValue.Value;
                                // The tooltip is derived from the event number in value 0.
                                dgv.Rows[index].Cells[3].ToolTipText = GetEventToolTipText(rcvMsg.PeriodList[index].ValueList[0].Value.UnsignedValue.Value);
                                // Values 1 to 4 are scaled and written to columns 4 to 7: L1, L2,
                                // L3 and N.
                                for (int valueIndex = 1; valueIndex < rcvMsg.PeriodList[index].ValueList.Count; valueIndex++)
                                {
                                    dgv.Rows[index].Cells[valueIndex + 3].Value = (Math.Pow(10, scalerList[valueIndex]) * rcvMsg.PeriodList[index].ValueList[valueIndex].Value.IntegerValue.Value).ToString();
                                }
                            }
                            // Final sizing after filling.
                            ResizeTableWithoutSettings(dgv, Settings.Instance.TableWidths_LogOvercurrent);
                        }
                    }
                    #endregion
                    #region Button r_log_LogIOStatusChange Click
                    else if (e.Node.Name == Properties.Resources.node_r_log_LogIOStatusChange)
                    {
                        // The I/O log has no scaled values. Its values are bit fields shown as on
                        // and off pictures.
                        List<_SML_Message> request = _SML_Message.Build_GetProfilePackRequest(Properties.Resources.node_r_log_LogIOStatusChange_OBIS);
                        GetProfilePackResponse rcvMsg;

                        // Read profile
                        if ((rcvMsg = ReadProfile(request)) == null) throw new Exception();

                        // Nothing is shown when the reply has no header entries.
                        if (rcvMsg.HeaderList.Count > 0)
                        {
                            // Reference seconds index for the time column.
                            Int64 ActTime = rcvMsg.ActTime.SecIndex.Value;
                            List<int> scalerList = new List<int>();

                            // Building log table for I/O status changes
                            UC_DataGrid uc_DataGrid = new UC_DataGrid();
                            uc_DataGrid.Width = splitContainerConfiguration.Panel2.Width;
                            uc_DataGrid.Height = splitContainerConfiguration.Panel2.Height;
                            uc_DataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            splitContainerConfiguration.Panel2.Controls.Add(uc_DataGrid);

                            GroupBox uc_gb = (GroupBox)uc_DataGrid.Controls[0];
                            uc_gb.Text = Properties.Resources.node_r_log_LogIOStatusChange_Text;

                            DataGridView dgv = (DataGridView)uc_DataGrid.Controls[0].Controls[0];
                            dgv.ReadOnly = true;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[0].Name = Properties.Resources.tbl_Time;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[1].Name = Properties.Resources.tbl_SecondsIndex;
                            dgv.Columns.Add(new DataGridViewButtonColumn());
                            dgv.Columns[2].Name = Properties.Resources.node_r_StatusWord_Text;
                            ((DataGridViewButtonColumn)dgv.Columns[2]).Text = Properties.Resources.tbl_StatusWord_Show;
                            ((DataGridViewButtonColumn)dgv.Columns[2]).UseColumnTextForButtonValue = true;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[3].Name = Properties.Resources.tbl_EventNumber;
                            // Columns 4 to 8 are inputs 1 to 5. Columns 9 to 16 are the outputs,
                            // with two columns each for the normally open and normally closed
                            // contacts of outputs 5 and 6.
                            dgv.Columns.Add(new DataGridViewImageColumn());
                            dgv.Columns[4].Name = Properties.Resources.tbl_Input_1;
                            dgv.Columns.Add(new DataGridViewImageColumn());
                            dgv.Columns[5].Name = Properties.Resources.tbl_Input_2;
                            dgv.Columns.Add(new DataGridViewImageColumn());
                            dgv.Columns[6].Name = Properties.Resources.tbl_Input_3;
                            dgv.Columns.Add(new DataGridViewImageColumn());
                            dgv.Columns[7].Name = Properties.Resources.tbl_Input_4;
                            dgv.Columns.Add(new DataGridViewImageColumn());
                            dgv.Columns[8].Name = Properties.Resources.tbl_Input_5;
                            dgv.Columns.Add(new DataGridViewImageColumn());
                            dgv.Columns[9].Name = Properties.Resources.tbl_Output_1;
                            dgv.Columns.Add(new DataGridViewImageColumn());
                            dgv.Columns[10].Name = Properties.Resources.tbl_Output_2;
                            dgv.Columns.Add(new DataGridViewImageColumn());
                            dgv.Columns[11].Name = Properties.Resources.tbl_Output_3;
                            dgv.Columns.Add(new DataGridViewImageColumn());
                            dgv.Columns[12].Name = Properties.Resources.tbl_Output_4;
                            dgv.Columns.Add(new DataGridViewImageColumn());
                            dgv.Columns[13].Name = Properties.Resources.tbl_Output_5_NormallyOpen;
                            dgv.Columns.Add(new DataGridViewImageColumn());
                            dgv.Columns[14].Name = Properties.Resources.tbl_Output_5_NormallyClosed;
                            dgv.Columns.Add(new DataGridViewImageColumn());
                            dgv.Columns[15].Name = Properties.Resources.tbl_Output_6_NormallyOpen;
                            dgv.Columns.Add(new DataGridViewImageColumn());
                            dgv.Columns[16].Name = Properties.Resources.tbl_Output_6_NormallyClosed;
                            foreach (_SML_ProfObjHeaderEntry header in rcvMsg.HeaderList)
                            {
                                scalerList.Add(header.Scaler.Value);
                            }
                            // Rows are added only when there is at least one period.
                            if (rcvMsg.PeriodList.Count > 0) dgv.Rows.Add(rcvMsg.PeriodList.Count);
                            // The stored widths for this log are set before the width handler is
                            // attached.
                            ResizeTableWithSettings(dgv, Settings.Instance.TableWidths_LogIOStatusChange);
                            dgv.CellContentClick += new DataGridViewCellEventHandler(ShowStatusWord);
                            dgv.ColumnWidthChanged += new DataGridViewColumnEventHandler(ResizeColumnLogIOStatusChange);

                            for (int index = 0; index < rcvMsg.PeriodList.Count; index++)
                            {
                                // "Calculation" of the time entry
                                Int64 dtDiff = ActTime - rcvMsg.PeriodList[index].ValTime.SecIndex.Value;
                                // The time is derived from ActTime and the PC clock, as in the
                                // other logs.
                                dgv.Rows[index].Cells[0].Value = DateTime.Now.AddSeconds(-dtDiff).ToString();

                                // Set the other fields
                                dgv.Rows[index].Cells[1].Value = rcvMsg.PeriodList[index].ValTime.SecIndex.Value.ToString();
                                // The status is kept in the Tag of the button cell.
                                dgv.Rows[index].Cells[2].Tag = rcvMsg.PeriodList[index].Status.Value;
                                // Value 0 is the event number. Every period needs at least three
                                // values, because values 1 and 2 are read unconditionally below.
                                dgv.Rows[index].Cells[3].Value = rcvMsg.PeriodList[index].ValueList[0].Value.UnsignedValue.Value;
                                dgv.Rows[index].Cells[3].ToolTipText = GetEventToolTipText(rcvMsg.PeriodList[index].ValueList[0].Value.UnsignedValue.Value);
                                // ValueList[1] holds the outputs: bits 0 to 3 map to outputs 1 to
                                // 4 in columns 9 to 12.
                                for (int bit = 0; bit < 4; bit++)
                                {
                                    if ((rcvMsg.PeriodList[index].ValueList[1].Value.UnsignedValue.Value & (ulong)Math.Pow(2, bit)) != 0) dgv.Rows[index].Cells[bit + 9].Value = Properties.Resources.output_on;
                                    else dgv.Rows[index].Cells[bit + 9].Value = Properties.Resources.output_off;
                                }
                                // Switch this bit around, because the returned value has the opposite meaning of the dialog: "set output 5".
                                if ((rcvMsg.PeriodList[index].ValueList[1].Value.UnsignedValue.Value & (ulong)Math.Pow(2, 4)) == 0)
                                {
                                    // Bit 4 clear: the normally closed column 14 shows on and the
                                    // normally open column 13 shows off. A set bit 4 reverses the
                                    // two.
                                    dgv.Rows[index].Cells[14].Value = Properties.Resources.output_on;
                                    dgv.Rows[index].Cells[13].Value = Properties.Resources.output_off;
                                }
                                else
                                {
                                    dgv.Rows[index].Cells[13].Value = Properties.Resources.output_on;
                                    dgv.Rows[index].Cells[14].Value = Properties.Resources.output_off;
                                }
                                // Switch this bit around, because the returned value has the opposite meaning of the dialog: "set output 6".
                                if ((rcvMsg.PeriodList[index].ValueList[1].Value.UnsignedValue.Value & (ulong)Math.Pow(2, 5)) == 0)
                                {
                                    // The same inversion for output 6 on bit 5, with columns 15
                                    // and 16. For an output value of 19 (bits 0, 1 and 4), outputs
                                    // 1 and 2 show on, output 5 shows on in its normally open
                                    // column, and output 6, with bit 5 clear, shows on in its
                                    // normally closed column.
                                    dgv.Rows[index].Cells[16].Value = Properties.Resources.output_on;
                                    dgv.Rows[index].Cells[15].Value = Properties.Resources.output_off;
                                }
                                else
                                {
                                    dgv.Rows[index].Cells[15].Value = Properties.Resources.output_on;
                                    dgv.Rows[index].Cells[16].Value = Properties.Resources.output_off;
                                }
                                // ValueList[2] holds the inputs: bits 0 to 4 map to inputs 1 to 5
                                // in columns 4 to 8. Higher bits are not shown.
                                for (int bit = 0; bit < 5; bit++)
                                {
                                    if ((rcvMsg.PeriodList[index].ValueList[2].Value.UnsignedValue.Value & (ulong)Math.Pow(2, bit)) != 0)
                                        dgv.Rows[index].Cells[bit + 4].Value = Properties.Resources.output_on;
                                    else dgv.Rows[index].Cells[bit + 4].Value = Properties.Resources.output_off;
                                }
                            }
                            // Final sizing after filling.
                            ResizeTableWithoutSettings(dgv, Settings.Instance.TableWidths_LogIOStatusChange);
                        }
                    }
                    #endregion
                    #region Button r_log_LogPlugAndPlay Click
                    else if (e.Node.Name == Properties.Resources.node_r_log_LogPlugAndPlay)
                    {
                        // The plug-and-play log lays out its values differently from the other
                        // logs, as shown in the columns and the fill loop below.
                        List<_SML_Message> request = _SML_Message.Build_GetProfilePackRequest(Properties.Resources.node_r_log_LogPlugAndPlay_OBIS);
                        GetProfilePackResponse rcvMsg;

                        // Read profile
                        if ((rcvMsg = ReadProfile(request)) == null) throw new Exception();

                        // An empty header list leaves the panel empty.
                        if (rcvMsg.HeaderList.Count > 0)
                        {
                            // Read here but not used by this branch's fill loop, which shows the
                            // raw seconds index instead of a time.
                            Int64 ActTime = rcvMsg.ActTime.SecIndex.Value;
                            List<int> scalerList = new List<int>();

                            // Building log table for plug and plays
                            UC_DataGrid uc_DataGrid = new UC_DataGrid();
                            uc_DataGrid.Width = splitContainerConfiguration.Panel2.Width;
                            uc_DataGrid.Height = splitContainerConfiguration.Panel2.Height;
                            uc_DataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            splitContainerConfiguration.Panel2.Controls.Add(uc_DataGrid);

                            GroupBox uc_gb = (GroupBox)uc_DataGrid.Controls[0];
                            uc_gb.Text = Properties.Resources.node_r_log_LogPlugAndPlay_Text;

                            DataGridView dgv = (DataGridView)uc_DataGrid.Controls[0].Controls[0];
                            dgv.ReadOnly = true;
                            // There is no time column. The first column shows the raw seconds
                            // index, so the status button moves to column 1 and every later column
                            // shifts left by one compared with the other logs.
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[0].Name = Properties.Resources.tbl_Index;
                            dgv.Columns.Add(new DataGridViewButtonColumn());
                            dgv.Columns[1].Name = Properties.Resources.node_r_StatusWord_Text;
                            ((DataGridViewButtonColumn)dgv.Columns[1]).Text = Properties.Resources.tbl_StatusWord_Show;
                            ((DataGridViewButtonColumn)dgv.Columns[1]).UseColumnTextForButtonValue = true;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[2].Name = Properties.Resources.tbl_EventNumber;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[3].Name = Properties.Resources.tbl_DeviceID_ServerID;
                            foreach (_SML_ProfObjHeaderEntry header in rcvMsg.HeaderList)
                            {
                                scalerList.Add(header.Scaler.Value);
                            }
                            // Rows are added only for a non-empty period list.
                            if (rcvMsg.PeriodList.Count > 0) dgv.Rows.Add(rcvMsg.PeriodList.Count);
                            // Stored widths first; the width handler is attached after this.
                            ResizeTableWithSettings(dgv, Settings.Instance.TableWidths_LogPlugAndPlay);
                            dgv.CellContentClick += new DataGridViewCellEventHandler(ShowStatusWord);
                            dgv.ColumnWidthChanged += new DataGridViewColumnEventHandler(ResizeColumnLogPlugAndPlay);

                            for (int index = 0; index < rcvMsg.PeriodList.Count; index++)
                            {
                                // There is no timestamp anymore, because module is off, but values can be stored
                                dgv.Rows[index].Cells[0].Value = rcvMsg.PeriodList[index].ValTime.SecIndex.Value.ToString();
                                // Here the status Tag lives in column 1, the button column of this
                                // layout.
                                dgv.Rows[index].Cells[1].Tag = rcvMsg.PeriodList[index].Status.Value;
                                // Here the event number is ValueList[1], not ValueList[0] as in
                                // the other logs. ValueList[2] carries the server ID as an octet
                                // string, so each period needs at least three values.
                                dgv.Rows[index].Cells[2].Value = rcvMsg.PeriodList[index].ValueList[1].Value.UnsignedValue.Value;
                                dgv.Rows[index].Cells[2].ToolTipText = GetEventToolTipText(rcvMsg.PeriodList[index].ValueList[1].Value.UnsignedValue.Value);
                                dgv.Rows[index].Cells[3].Value = rcvMsg.PeriodList[index].ValueList[2].Value.OctetStringValue.Value;
                            }
                            // Final sizing after filling.
                            ResizeTableWithoutSettings(dgv, Settings.Instance.TableWidths_LogPlugAndPlay);
                        }
                    }
                    #endregion
                    #region Button r_log_LogFirmwareUpdate Click
                    else if (e.Node.Name == Properties.Resources.node_r_log_LogFirmwareUpdate)
                    {
                        // The firmware-update log is read and shown by a separate method of the
                        // form.
                        Read_log_FWUpdate();
                    }
                    #endregion
                    #region Button r_log_LogBridging Click
                    else if (e.Node.Name == Properties.Resources.node_r_log_LogBridging)
                    {
                        // The bridging log is a profile with a single value per entry.
                        List<_SML_Message> request = _SML_Message.Build_GetProfilePackRequest(Properties.Resources.node_r_log_LogBridging_OBIS);
                        GetProfilePackResponse rcvMsg;

                        // Read profile
                        if ((rcvMsg = ReadProfile(request)) == null) throw new Exception();

                        // An empty header list leaves the panel empty.
                        if (rcvMsg.HeaderList.Count > 0)
                        {
                            // Reference seconds index for the time column.
                            Int64 ActTime = rcvMsg.ActTime.SecIndex.Value;

                            // Building log table for log bridging
                            UC_DataGrid uc_DataGrid = new UC_DataGrid();
                            uc_DataGrid.Width = splitContainerConfiguration.Panel2.Width;
                            uc_DataGrid.Height = splitContainerConfiguration.Panel2.Height;
                            uc_DataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            splitContainerConfiguration.Panel2.Controls.Add(uc_DataGrid);

                            GroupBox uc_gb = (GroupBox)uc_DataGrid.Controls[0];
                            uc_gb.Text = Properties.Resources.node_r_log_LogBridging_Text;

                            DataGridView dgv = (DataGridView)uc_DataGrid.Controls[0].Controls[0];
                            dgv.ReadOnly = true;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[0].Name = Properties.Resources.tbl_Time;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[1].Name = Properties.Resources.tbl_SecondsIndex;
                            dgv.Columns.Add(new DataGridViewButtonColumn());
                            dgv.Columns[2].Name = Properties.Resources.node_r_StatusWord_Text;
                            ((DataGridViewButtonColumn)dgv.Columns[2]).Text = Properties.Resources.tbl_StatusWord_Show;
                            ((DataGridViewButtonColumn)dgv.Columns[2]).UseColumnTextForButtonValue = true;
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            // The bridging-time column gets a fixed width of 200 pixels at
                            // creation. ResizeTableWithSettings runs after this, with the stored
                            // widths for this log.
                            dgv.Columns[3].Name = Properties.Resources.tbl_BridgingTime; dgv.Columns[3].Width = 200;
                            // Rows are added only when periods exist.
                            if (rcvMsg.PeriodList.Count > 0) dgv.Rows.Add(rcvMsg.PeriodList.Count);
                            // Stored widths are applied before the width handler is attached.
                            ResizeTableWithSettings(dgv, Settings.Instance.TableWidths_LogBridging);
                            dgv.CellContentClick += new DataGridViewCellEventHandler(ShowStatusWord);
                            dgv.ColumnWidthChanged += new DataGridViewColumnEventHandler(ResizeColumnLogBridging);

                            for (int index = 0; index < rcvMsg.PeriodList.Count; index++)
                            {
                                // "Calculation" of the time entry
                                Int64 dtDiff = ActTime - rcvMsg.PeriodList[index].ValTime.SecIndex.Value;
                                // The time is derived from the PC clock and the entry's age
                                // relative to ActTime.
                                dgv.Rows[index].Cells[0].Value = DateTime.Now.AddSeconds(-dtDiff).ToString();

                                // Set the other fields
                                dgv.Rows[index].Cells[1].Value = rcvMsg.PeriodList[index].ValTime.SecIndex.Value.ToString();
                                // The status value stays in the Tag of the button cell.
                                dgv.Rows[index].Cells[2].Tag = rcvMsg.PeriodList[index].Status.Value;
                                // Value 0 is shown unscaled as the bridging time. This log reads
                                // no header scalers at all.
                                dgv.Rows[index].Cells[3].Value = rcvMsg.PeriodList[index].ValueList[0].Value.UnsignedValue.Value;
                            }
                            // Final sizing after filling.
                            ResizeTableWithoutSettings(dgv, Settings.Instance.TableWidths_LogBridging);
                        }
                    }
                    #endregion
                    #region Button r_MDP Click
                    else if (e.Node.Name == Properties.Resources.node_r_p_MDP)
                    {
                        // sndMsg is reused for each of the several requests this branch can send,
                        // one after another.
                        List<_SML_Message> sndMsg;

                        #region Create dialog to get read command
                        // UC_ReadEntries provides radio buttons and date/time pickers that are
                        // addressed below only by their index in the group box's Controls
                        // collection: pickers 0 to 3 and radio buttons 6 to 11. Reordering the
                        // controls in that user control changes what each index means here.
                        UC_ReadEntries uc_ReadEntries = new UC_ReadEntries();

                        DlgEdit dlg = new DlgEdit();
                        dlg.Text = Properties.Resources.dlg_Title_ReadCommand;
                        // Controls[2] of DlgEdit is the container that holds the content. Every
                        // dialog in this method puts its user control there and sizes that same
                        // child.
                        dlg.Controls[2].Controls.Add(uc_ReadEntries);

                        GroupBox uc_gb = (GroupBox)uc_ReadEntries.Controls[0];
                        uc_gb.Text = Properties.Resources.node_r_p_MDP_Text;
                        // The group box is first anchored to top and left only, so resizing its
                        // parents in the next lines does not stretch it. Its current size then
                        // becomes its minimum.
                        uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                        uc_gb.MinimumSize = uc_gb.Size;
                        // Container and dialog are sized from the group box plus the margin
                        // constants, and each size also becomes the minimum. The dialog therefore
                        // cannot be dragged smaller than its content.
                        dlg.Controls[2].Height = uc_gb.Height + MARGIN_GROUPBOX_BORDER;
                        dlg.Controls[2].Width = uc_gb.Width + MARGIN_GROUPBOX_BORDER;
                        dlg.Controls[2].MinimumSize = dlg.Controls[2].Size;
                        dlg.Height = uc_gb.Height + MARGIN_HEIGHT;
                        dlg.Width = uc_gb.Width + MARGIN_WIDTH;
                        dlg.MinimumSize = dlg.Size;

                        // All controls are anchored on all four sides only after the sizes are
                        // fixed. Enlarging the dialog later then enlarges the content with it.
                        uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        uc_ReadEntries.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        dlg.Controls[2].Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                        // Centring applies to the first display only.
                        dlg.StartPosition = FormStartPosition.CenterParent;

                        DialogResult result = dlg.ShowDialog();

                        // Switched to Manual after the first display. Any repeated ShowDialog in
                        // the validation loop then reopens the dialog where the user left it
                        // instead of centring it again.
                        dlg.StartPosition = FormStartPosition.Manual;
                        #endregion

                        // Cancel, or closing the dialog any other way, skips all reads. The dialog
                        // is still disposed at the end of the branch.
                        if (result == DialogResult.OK)
                        {
                            bool ok = false;
                            // The loop validates only when radio button 6, the specific-time
                            // option, is selected; IsDateDiffInBounds then checks the picked
                            // range. Any other option passes at once. After a rejected range the
                            // dialog is shown again with the user's entries intact, and Cancel
                            // leaves ok false so nothing is read.
                            while (!ok)
                            {
                                ok = ((RadioButton)uc_gb.Controls[6]).Checked ? uc_ReadEntries.IsDateDiffInBounds() : true;
                                if (!ok)
                                {
                                    MessageBox.Show(Properties.Resources.msg_TimeDiffInvalid, Properties.Resources.msg_Attention,
                                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                                    result = dlg.ShowDialog();
                                    if (result == DialogResult.Cancel)
                                    {
                                        break;
                                    }
                                }
                            }

                            if (ok)
                            {
                                // Both indices start at 0. Options that need the oldest and newest
                                // entries overwrite them; the other options set them directly
                                // further down.
                                Int64 startSecIdx = 0;
                                Int64 stopSecIdx = 0;

                                // Radio buttons 9, 10 and 11 need the real bounds of the stored
                                // data, fetched as the oldest and the newest entry. For button 11
                                // none of the later branches applies, so the full range from
                                // oldest to newest stays as fetched.
                                if (((RadioButton)uc_gb.Controls[11]).Checked || ((RadioButton)uc_gb.Controls[10]).Checked || ((RadioButton)uc_gb.Controls[9]).Checked)
                                {
                                    // Get the oldest entry in MDP
                                    sndMsg = _SML_Message.Build_GetProfilePackRequest(Properties.Resources.node_r_p_MDP_OBIS, SECINDEX_MIN, SECINDEX_MIN);
                                    // The first period of the reply gives the start index. If the
                                    // reply carries a profile with an empty period list,
                                    // PeriodList[0] throws ArgumentOutOfRangeException into the
                                    // common handler.
                                    responses = Communication.SendReceiveSMLMessage(sndMsg);
                                    bool responseAvailable = false;

                                    foreach (_SML_Message msg in responses)
                                    {
                                        // Only profile responses count. If none arrives,
                                        // responseAvailable stays false and the newest entry is
                                        // not requested.
                                        if (msg.MessageBody.Count > 0 && msg.MessageBody[0].GetType() == typeof(GetProfilePackResponse))
                                        {
                                            startSecIdx = ((GetProfilePackResponse)msg.MessageBody[0]).PeriodList[0].ValTime.SecIndex.Value;
                                            responseAvailable = true;
                                        }
                                    }

                                    // The newest entry is requested only if the oldest one
                                    // arrived. Otherwise both indices stay 0, the equal-bounds
                                    // branch below runs, and a single request for index 0 is sent.
                                    if (responseAvailable)
                                    {
                                        // Request latest entry in MDP
                                        sndMsg = _SML_Message.Build_GetProfilePackRequest(Properties.Resources.node_r_p_MDP_OBIS, SECINDEX_MAX, SECINDEX_MAX);
                                        responses = Communication.SendReceiveSMLMessage(sndMsg);

                                        foreach (_SML_Message msg in responses)
                                        {
                                            if (msg.MessageBody.Count > 0 && msg.MessageBody[0].GetType() == typeof(GetProfilePackResponse))
                                            {
                                                // If several responses carry a profile, the last one
                                                // decides the stop index, just as for the start
                                                // index above.
                                                stopSecIdx = ((GetProfilePackResponse)msg.MessageBody[0]).PeriodList[0].ValTime.SecIndex.Value;
                                            }
                                        }
                                    }
                                }

                                // Last day: the start is moved forward to 86400 seconds before the
                                // newest entry when the data reaches back further than that. For
                                // example, oldest 1000 and newest 200000 give a start of 113600;
                                // with oldest 150000 the start stays 150000.
                                if (((RadioButton)uc_gb.Controls[10]).Checked) // Last day
                                {
                                    if (startSecIdx < stopSecIdx - 24 * 60 * 60) // 24 h 
                                    {
                                        startSecIdx = stopSecIdx - 24 * 60 * 60;
                                        // The clamp keeps the computed start from falling below
                                        // SECINDEX_MIN.
                                        if (startSecIdx < SECINDEX_MIN) startSecIdx = SECINDEX_MIN;
                                    }
                                }
                                else if (((RadioButton)uc_gb.Controls[9]).Checked) // Last week
                                {
                                    // Last week uses 604800 seconds. For example, newest 700000
                                    // and oldest 1000 give a start of 95200; an oldest entry after
                                    // that point is kept as the start.
                                    if (startSecIdx < stopSecIdx - 7 * 24 * 60 * 60) // 1 week
                                    {
                                        startSecIdx = stopSecIdx - 7 * 24 * 60 * 60;
                                        // The same lower clamp as for the last-day option.
                                        if (startSecIdx < SECINDEX_MIN) startSecIdx = SECINDEX_MIN;
                                    }
                                }
                                else if (((RadioButton)uc_gb.Controls[8]).Checked) // All entries
                                {
                                    // Because start equals stop, this option never reaches the
                                    // background worker. It goes to the single direct request in
                                    // the else branch below.
                                    startSecIdx = SECINDEX_MAX; // maximum possible seconds index, timestamps meaningless
                                    stopSecIdx = SECINDEX_MAX;
                                }
                                else if (((RadioButton)uc_gb.Controls[7]).Checked) // Deleted 
                                {
                                    // These equal bounds also lead to the single direct request
                                    // below, with both indices at the minimum instead of the
                                    // maximum.
                                    startSecIdx = SECINDEX_MIN; // minimum possible seconds index, timestamps meaningless, deleted log entries will be marked by this lowest possible index
                                    stopSecIdx = SECINDEX_MIN;
                                }
                                else if (((RadioButton)uc_gb.Controls[6]).Checked) // Specific time
                                {
                                    // The device's current seconds index is read first and used as
                                    // the reference. If no response carries it, stopSecIdx stays 0
                                    // and the picked times are measured back from 0.
                                    sndMsg = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_SecondsIndex_OBIS);
                                    responses = Communication.SendReceiveSMLMessage(sndMsg);
                                    foreach (_SML_Message msg in responses)
                                    {
                                        if (msg.MessageBody.Count > 0 && msg.MessageBody[0].GetType() == typeof(GetProcParameterResponse))
                                        {
                                            stopSecIdx = ((GetProcParameterResponse)msg.MessageBody[0]).ParameterTree.ParameterValue.SMLTime.SecIndex.Value;
                                        }
                                    }
                                    // Start and end are rebuilt from separate pickers: controls 3
                                    // and 1 supply the dates, controls 2 and 0 the times of day.
                                    // Adding years, months and days minus one to 1 January of year
                                    // 1, in that order, yields exactly the picked date without any
                                    // day clamping.
                                    DateTime sPicked = new DateTime(1, 1, 1, 0, 0, 0);
                                    DateTime ePicked = new DateTime(1, 1, 1, 0, 0, 0);
                                    sPicked = sPicked.AddYears(((DateTimePicker)uc_gb.Controls[3]).Value.Year - 1);
                                    sPicked = sPicked.AddMonths(((DateTimePicker)uc_gb.Controls[3]).Value.Month - 1);
                                    sPicked = sPicked.AddDays(((DateTimePicker)uc_gb.Controls[3]).Value.Day - 1);
                                    sPicked = sPicked.AddHours(((DateTimePicker)uc_gb.Controls[2]).Value.Hour);
                                    sPicked = sPicked.AddMinutes(((DateTimePicker)uc_gb.Controls[2]).Value.Minute);
                                    sPicked = sPicked.AddSeconds(((DateTimePicker)uc_gb.Controls[2]).Value.Second);
                                    ePicked = ePicked.AddYears(((DateTimePicker)uc_gb.Controls[1]).Value.Year - 1);
                                    ePicked = ePicked.AddMonths(((DateTimePicker)uc_gb.Controls[1]).Value.Month - 1);
                                    ePicked = ePicked.AddDays(((DateTimePicker)uc_gb.Controls[1]).Value.Day - 1);
                                    ePicked = ePicked.AddHours(((DateTimePicker)uc_gb.Controls[0]).Value.Hour);
                                    ePicked = ePicked.AddMinutes(((DateTimePicker)uc_gb.Controls[0]).Value.Minute);
                                    ePicked = ePicked.AddSeconds(((DateTimePicker)uc_gb.Controls[0]).Value.Second);
                                    // Each picked time becomes a seconds index by subtracting its
                                    // age on the PC clock from the device's current index. For
                                    // example, a current index of 500000 and a start picked two
                                    // hours ago give 500000 - 7200 = 492800. The cast drops
                                    // fractions of a second.
                                    startSecIdx = stopSecIdx - (Int64)(DateTime.Now - sPicked).TotalSeconds;
                                    // The end must be computed after the start, because this line
                                    // overwrites stopSecIdx, which the line before still needed as
                                    // the device's current index.
                                    stopSecIdx = stopSecIdx - (Int64)(DateTime.Now - ePicked).TotalSeconds;
                                }
                                string msg_Error;
                                // Distinct bounds are read in the background. Equal bounds,
                                // whether set by the all-entries and deleted options or left at 0
                                // after a failed bounds query, go through one direct request.
                                if (startSecIdx != stopSecIdx)
                                {
                                    // The chunk count divides the span into blocks of 100 index
                                    // units, rounded up. For example, start 1000 and stop 1250
                                    // give 250 / 100 = 2 with remainder 50, so the count becomes
                                    // 3.
                                    Int64 chunkCount = (stopSecIdx - startSecIdx) / 100;
                                    if ((stopSecIdx - startSecIdx) % 100 != 0) chunkCount++;

                                    // The worker receives start and stop as a two-element list, in
                                    // that order.
                                    List<Int64> varList = new List<Int64>();
                                    varList.Add(startSecIdx);
                                    varList.Add(stopSecIdx);
                                    // RunWorkerAsync starts the read on a worker thread and
                                    // returns at once, so this handler finishes while the read
                                    // goes on. It throws InvalidOperationException if the worker
                                    // is still busy with an earlier read, which ends in the common
                                    // handler.
                                    backgroundWorkerMDP.RunWorkerAsync(varList);
                                    // The progress dialog is set up right after the worker starts,
                                    // with the chunk count passed as text in the last argument.
                                    initializeProgressDialog(Properties.Resources.progress_Title_MDP, "", false, chunkCount.ToString());
                                }
                                else
                                {
                                    // Here one request covers the whole read, and the answer is
                                    // processed on this thread before the handler returns.
                                    sndMsg = _SML_Message.Build_GetProfilePackRequest(Properties.Resources.node_r_p_MDP_OBIS, startSecIdx, stopSecIdx);
                                    responses = Communication.SendReceiveSMLMessage(sndMsg);
                                    // First call, no multiple communication messages beeing sent
                                    HeadersSet = false;

                                    // HeadersSet, reset just above, is a field of the form rather
                                    // than a local variable. fillProfileList then gets the raw
                                    // responses, and any text it returns other than the success
                                    // text is shown unchanged in an error box.
                                    msg_Error = fillProfileList(responses);
                                    if (msg_Error != Properties.Resources.msg_Success)
                                    {
                                        MessageBox.Show(msg_Error,
                                            Properties.Resources.msg_Error,
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                }
                            }
                        }
                        // A form shown with ShowDialog is hidden, not disposed, when it closes, so
                        // every path that reaches this line disposes the dialog here.
                        dlg.Dispose();
                    }
                    #endregion
                    #region Button r_fim_StatusOutputs Click
                    else if (e.Node.Name == Properties.Resources.node_r_fim_StatusOutputs)
                    {
                        Read_fim_StatusOutputs();
                    }
                    #endregion
                    #region Button w_p_MDPCapturePeriod Click
                    else if (e.Node.Name == Properties.Resources.node_w_p_MDPCapturePeriod)
                    {
                        // Read current capture period
                        List<_SML_Message> message = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_p_MDPCapturePeriod_OBIS);
                        // The current period is read first, so the text box opens with the
                        // device's value.
                        GetProcParameterResponse responseData = ReadProcParameter(message);

                        UC_SingleValue uc_SingleValue = new UC_SingleValue();
                        DlgEdit dlg = new DlgEdit();
                        dlg.Controls[2].Controls.Add(uc_SingleValue);
                        GroupBox uc_gb = (GroupBox)uc_SingleValue.Controls[0];
                        uc_gb.Text = Properties.Resources.node_w_p_MDPCapturePeriod_Text;
                        // The text box is the first child of the group box inside UC_SingleValue;
                        // the cast depends on that layout.
                        TextBox tb = (TextBox)uc_SingleValue.Controls[0].Controls[0];
                        // The null check comes after the dialog objects are created. A failed read
                        // still reaches the common handler before anything is shown.
                        if (responseData == null) throw new Exception();
                        // The unsigned value is put into the text box as plain decimal text.
                        tb.Text = responseData.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value.ToString();

                        uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                        uc_gb.MinimumSize = uc_gb.Size;
                        dlg.Controls[2].Height = uc_gb.Height + MARGIN_GROUPBOX_BORDER;
                        dlg.Controls[2].Width = uc_gb.Width + MARGIN_GROUPBOX_BORDER;
                        dlg.Controls[2].MinimumSize = dlg.Controls[2].Size;
                        dlg.Height = uc_gb.Height + MARGIN_HEIGHT;
                        dlg.Width = uc_gb.Width + MARGIN_WIDTH;
                        dlg.MinimumSize = dlg.Size;

                        uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        uc_SingleValue.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        dlg.Controls[2].Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                        dlg.StartPosition = FormStartPosition.CenterParent;

                        DialogResult result = dlg.ShowDialog();

                        dlg.StartPosition = FormStartPosition.Manual;

                        // Only OK continues. The typed text is validated after the dialog closes,
                        // not while it is open.
                        if (result == DialogResult.OK)
                        {
                            UInt64 capturePeriod = 0;
                            bool ok = false;
                            while (!ok)
                            {
                                try
                                {
                                    // UInt64.Parse throws for empty, non-numeric, negative or
                                    // too-large text. Those cases and the explicit range throw
                                    // below all end in the same catch and the same bounds message.
                                    capturePeriod = UInt64.Parse(tb.Text);
                                    if (capturePeriod >= MDP_CAPTUREPERIOD_MIN && capturePeriod <= MDP_CAPTUREPERIOD_MAX)
                                    {
                                        ok = true;
                                    }
                                    else
                                    {
                                        throw new ArgumentOutOfRangeException();
                                    }
                                }
                                catch (Exception)
                                {
                                    // The format string receives the maximum before the minimum.
                                    MessageBox.Show(String.Format(Properties.Resources.msg_Boundaries_SingleValue, MDP_CAPTUREPERIOD_MAX, MDP_CAPTUREPERIOD_MIN),
                                        Properties.Resources.msg_Attention,
                                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                }
                                // After invalid input the same dialog, with the user's text still
                                // in it, is shown again. Cancel ends the loop with ok false, so
                                // nothing is written.
                                if (!ok)
                                {
                                    result = dlg.ShowDialog();
                                    if (result == DialogResult.Cancel)
                                    {
                                        break;
                                    }
                                }
                            }
                            if (ok)
                            {
                                // The period is written as an unsigned value to the same object it
                                // was read from.
                                message = _SML_Message.Build_SetProcParameterRequest(
                                    Properties.Resources.node_r_p_MDPCapturePeriod_OBIS,
                                    capturePeriod);
                                // An empty string is treated as success. Any other string is
                                // passed on as a response code to reportAttentionResponse.
                                string res = SendWriteRequest(message);
                                if (res == "")
                                {
                                    // After a successful write the capture period is read again,
                                    // so the panel shows the device's value.
                                    Read_p_MDPCapturePeriod();
                                }
                                else if (!reportAttentionResponse(res))
                                {
                                    // The generic communication error appears only when
                                    // reportAttentionResponse returns false for the returned code.
                                    MessageBox.Show(Properties.Resources.msg_Error_Communication,
                                        Properties.Resources.msg_Error,
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                        }
                        dlg.Dispose();
                    }
                    #endregion
                    #region Button w_fim_OutputEncoding Click
                    else if (e.Node.Name == Properties.Resources.node_w_fim_OutputEncoding)
                    {
                        // Read output encoding
                        List<_SML_Message> message = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_fim_OutputEncoding_OBIS);
                        // No null check follows this read. A failed read reaches the common
                        // handler through the NullReferenceException at the first use of
                        // responseData below.
                        GetProcParameterResponse responseData = ReadProcParameter(message);

                        UC_SingleSwitch uc_SingleSwitch = new UC_SingleSwitch();
                        DlgEdit dlg = new DlgEdit();
                        dlg.Controls[2].Controls.Add(uc_SingleSwitch);
                        GroupBox uc_gb = (GroupBox)uc_SingleSwitch.Controls[0];
                        uc_gb.Text = Properties.Resources.node_r_fim_OutputEncoding_Text;
                        // Child 1 of the group box is the EEG option and child 0 is the binary
                        // option. Both get their captions from the resources on the next lines.
                        RadioButton rbEEG = (RadioButton)uc_SingleSwitch.Controls[0].Controls[1];
                        RadioButton rbBinary = (RadioButton)uc_SingleSwitch.Controls[0].Controls[0];
                        rbEEG.Text = Properties.Resources.node_r_fim_EEG_Text;
                        rbBinary.Text = Properties.Resources.node_r_fim_bin_Text;
                        // An encoding of 0 selects EEG; every other value selects binary.
                        if (responseData.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value == 0)
                        {
                            rbEEG.Checked = true;
                        }
                        else
                        {
                            rbBinary.Checked = true;
                        }

                        uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                        uc_gb.MinimumSize = uc_gb.Size;
                        dlg.Controls[2].Height = uc_gb.Height + MARGIN_GROUPBOX_BORDER;
                        dlg.Controls[2].Width = uc_gb.Width + MARGIN_GROUPBOX_BORDER;
                        dlg.Controls[2].MinimumSize = dlg.Controls[2].Size;
                        dlg.Height = uc_gb.Height + MARGIN_HEIGHT;
                        dlg.Width = uc_gb.Width + MARGIN_WIDTH;
                        dlg.MinimumSize = dlg.Size;

                        uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        uc_SingleSwitch.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        dlg.Controls[2].Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                        dlg.StartPosition = FormStartPosition.CenterParent;

                        DialogResult result = dlg.ShowDialog();

                        dlg.StartPosition = FormStartPosition.Manual;
                        if (result == DialogResult.OK)
                        {
                            // The selection maps back to 0 for EEG and 1 for binary. The value is
                            // written even when the user did not change it.
                            UInt64 outputEncoding = 0;
                            if (rbBinary.Checked == true)
                            {
                                outputEncoding = 1;
                            }
                            message = _SML_Message.Build_SetProcParameterRequest(
                                Properties.Resources.node_r_fim_OutputEncoding_OBIS,
                                outputEncoding);
                            // An empty result means success; anything else is handled as a
                            // response code.
                            string res = SendWriteRequest(message);
                            if (res == "")
                            {
                                // The encoding is read back into the panel after a successful
                                // write.
                                Read_fim_OutputEncoding();
                            }
                            else if (!reportAttentionResponse(res))
                            {
                                // Shown only when reportAttentionResponse returns false for the
                                // code.
                                MessageBox.Show(Properties.Resources.msg_Error_Communication,
                                    Properties.Resources.msg_Error,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        // The dialog is disposed whether or not OK was chosen.
                        dlg.Dispose();
                    }
                    #endregion
                    #region Button w_fim_Softstart Click
                    else if (e.Node.Name == Properties.Resources.node_w_fim_Softstart)
                    {
                        UC_DataGrid uc_DataGrid = new UC_DataGrid();
                        DlgEdit dlg = new DlgEdit();
                        dlg.Controls[2].Controls.Add(uc_DataGrid);

                        #region Softstart table
                        GroupBox uc_gb = (GroupBox)uc_DataGrid.Controls[0];
                        uc_gb.Text = Properties.Resources.node_r_fim_Softstart_Text;

                        // A label and a drop-down for the voltage-level start condition are added
                        // to the group box next to the grid, because that setting is one of three
                        // levels rather than a free number.
                        Label lb = new Label();
                        ComboBox cb = new ComboBox();
                        cb.FlatStyle = FlatStyle.Flat;
                        // AdaptVoltageLevelComboBoxColor runs on every selection change, including
                        // when the device's level is selected further below.
                        cb.SelectedIndexChanged += new EventHandler(AdaptVoltageLevelComboBoxColor);

                        uc_DataGrid.Controls[0].Controls.Add(lb);
                        uc_DataGrid.Controls[0].Controls.Add(cb);

                        // The grid is still child 0 of the group box, because the label and the
                        // combo box were added after it.
                        DataGridView dgv = (DataGridView)uc_DataGrid.Controls[0].Controls[0];
                        dgv.Columns.Add(new DataGridViewTextBoxColumn());
                        dgv.Columns.Add(new DataGridViewTextBoxColumn());
                        dgv.Columns[0].Name = Properties.Resources.uc_pq_FieldName; dgv.Columns[0].Width = 250;
                        dgv.Columns[1].Name = Properties.Resources.tbl_Value; dgv.Columns[1].Width = 200;
                        // Sorting is turned off so that clicking a header cannot reorder the rows,
                        // which the validation and write loops address by index.
                        foreach (DataGridViewColumn column in dgv.Columns) column.SortMode = DataGridViewColumnSortMode.NotSortable;
                        // Three editable rows: fixed delay, random delay and the number of phases
                        // needed to start.
                        dgv.Rows.Add(3);
                        dgv.Rows[0].Cells[0].ReadOnly = true;
                        dgv.Rows[0].Cells[0].Value = Properties.Resources.tbl_Softstart_FixedDelay;
                        // Each row comes from its own read. The first read that fails throws into
                        // the common handler, so the dialog is never shown half filled.
                        List<_SML_Message> message = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_fim_Softstart_FixedDelay_OBIS);
                        GetProcParameterResponse responseData = ReadProcParameter(message);
                        if (responseData == null) throw new Exception();
                        dgv.Rows[0].Cells[1].Value = responseData.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;
                        dgv.Rows[1].Cells[0].ReadOnly = true;
                        dgv.Rows[1].Cells[0].Value = Properties.Resources.tbl_Softstart_RandomDelay;
                        message = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_fim_Softstart_RandomDelay_OBIS);
                        responseData = ReadProcParameter(message);
                        if (responseData == null) throw new Exception();
                        dgv.Rows[1].Cells[1].Value = responseData.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;
                        dgv.Rows[2].Cells[0].ReadOnly = true;
                        dgv.Rows[2].Cells[0].Value = Properties.Resources.tbl_Softstart_StartConditionNumPhases;
                        message = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_fim_Softstart_StartConditionNumPhases_OBIS);
                        responseData = ReadProcParameter(message);
                        if (responseData == null) throw new Exception();
                        dgv.Rows[2].Cells[1].Value = responseData.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;
                        lb.Text = Properties.Resources.tbl_Softstart_StartConditionVoltageLevel;
                        // DropDownList limits the box to its three items, so this value needs no
                        // range check later.
                        cb.DropDownStyle = ComboBoxStyle.DropDownList;
                        cb.Items.Add(Properties.Resources.tbl_Softstart_CritUndervoltage);
                        cb.Items.Add(Properties.Resources.tbl_Softstart_Undervoltage);
                        cb.Items.Add(Properties.Resources.tbl_Softstart_NominalVoltage);
                        message = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_fim_Softstart_StartConditionVoltageLevel_OBIS);
                        responseData = ReadProcParameter(message);
                        if (responseData == null) throw new Exception();
                        // The device's level is used as the item index: 0 critical undervoltage, 1
                        // undervoltage, 2 nominal voltage. A value outside 0 to 2 makes the
                        // SelectedIndex setter throw ArgumentOutOfRangeException into the common
                        // handler.
                        cb.SelectedIndex = (int)responseData.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;

                        // A snapshot of the values as read: the three grid values and the combo
                        // index, four entries in the order of object_names below. The write loop
                        // compares against it so that only changed values are sent.
                        List<object> actualValues = new List<object>();
                        foreach (DataGridViewRow row in dgv.Rows)
                        {
                            actualValues.Add(row.Cells[1].Value);
                        }
                        // Stored as UInt64 so that it unboxes as UInt64 in the comparison in the
                        // write loop.
                        actualValues.Add((UInt64)cb.SelectedIndex);

                        // Everything is anchored top-left while the sizes are computed, then
                        // anchored again at the end so that the dialog resizes together with its
                        // content.
                        lb.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                        cb.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                        dgv.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                        uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                        // Due to the fact that the last grid cell does not have the correct height, the "can edit" option was disabled
                        dgv.Height = dgv.Rows.GetRowsHeight(DataGridViewElementStates.None) + dgv.ColumnHeadersHeight;
                        // The width is the sum of the column widths plus the row header and a
                        // margin, so the grid fits its columns without a horizontal scroll bar.
                        dgv.Width = dgv.Columns.GetColumnsWidth(DataGridViewElementStates.None) + dgv.RowHeadersWidth + MARGIN_DATAGRID;
                        // The label and the combo box sit 30 pixels below the grid, side by side
                        // on the same line.
                        lb.Top = dgv.Height + 30; lb.Left = 48; lb.Width = 250;
                        cb.Top = dgv.Height + 30; cb.Left = 298; cb.Width = 200;
                        // The group box height adds the combo box height and 20 pixels to the grid
                        // height, so the extra line of controls fits.
                        uc_gb.Size = new Size(dgv.Width + MARGIN_DATAGRID_FREE + MARGIN_GROUPBOX_BORDER, dgv.Height + MARGIN_GROUPBOX_TOP + cb.Height + 20);
                        uc_gb.MinimumSize = uc_gb.Size;
                        dlg.Controls[2].Height = uc_gb.Height + MARGIN_GROUPBOX_BORDER;
                        dlg.Controls[2].Width = uc_gb.Width + MARGIN_GROUPBOX_BORDER;
                        dlg.Controls[2].MinimumSize = dlg.Controls[2].Size;
                        dlg.Height = uc_gb.Height + MARGIN_HEIGHT;
                        dlg.Width = uc_gb.Width + MARGIN_WIDTH;
                        dlg.MinimumSize = dlg.Size;

                        // The label and the combo box stay at the bottom when the dialog grows,
                        // while the grid stretches in both directions.
                        lb.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
                        cb.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
                        dgv.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        dlg.Controls[2].Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        uc_DataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        dlg.StartPosition = FormStartPosition.CenterParent;
                        #endregion

                        // The dialog is modal; the grid and the combo box keep the user's edits
                        // after it closes.
                        DialogResult result = dlg.ShowDialog();

                        dlg.StartPosition = FormStartPosition.Manual;

                        if (result == DialogResult.OK)
                        {
                            // Transfering to the safe array
                            List<UInt64> val = new List<UInt64>() { 0, 0, 0, 0 };
                            // Only three bounds: the voltage level is not range-checked, so
                            // possibleValues below also has three entries, while val and
                            // object_names have four.
                            List<int> lowerbounds = new List<int>() { FIM_SOFTSTART_DELAY_MIN, FIM_SOFTSTART_DELAY_MIN, FIM_SOFTSTART_NUMPHASES_MIN };
                            List<int> upperbounds = new List<int>() { FIM_SOFTSTART_DELAY_MAX, FIM_SOFTSTART_DELAY_MAX, FIM_SOFTSTART_NUMPHASES_MAX };
                            List<string> object_names = new List<string>() { Properties.Resources.node_r_fim_Softstart_FixedDelay_OBIS, Properties.Resources.node_r_fim_Softstart_RandomDelay_OBIS, Properties.Resources.node_r_fim_Softstart_StartConditionNumPhases_OBIS, Properties.Resources.node_r_fim_Softstart_StartConditionVoltageLevel_OBIS };
                            bool ok = false;
                            // Each pass reads all three grid cells again. A cell that is empty,
                            // non-numeric or out of range leaves its flag false.
                            while (!ok)
                            {
                                List<bool> possibleValues = new List<bool>() { false, false, false };
                                for (int index = 0; index < possibleValues.Count; index++)
                                {
                                    try
                                    {
                                        // A null cell makes ToString throw a
                                        // NullReferenceException, which the empty catch turns into
                                        // an invalid flag like any other parse error.
                                        val[index] = UInt64.Parse(dgv.Rows[index].Cells[1].Value.ToString());
                                        if (val[index] >= (UInt64)lowerbounds[index] && val[index] <= (UInt64)upperbounds[index])
                                        {
                                            possibleValues[index] = true;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                // ok ends up true only when every flag is true.
                                ok = true;
                                foreach (bool pos in possibleValues)
                                {
                                    ok &= pos;
                                }
                                if (!ok)
                                {
                                    // The message lists only the rows that failed, each with its
                                    // field name followed by its maximum and minimum.
                                    string erroroutput = Properties.Resources.msg_Boundaries_Values;
                                    for (int index = 0; index < possibleValues.Count; index++)
                                    {
                                        if (!possibleValues[index])
                                        {
                                            erroroutput += Environment.NewLine;
                                            erroroutput += String.Format(Properties.Resources.msg_Boundaries_Values_Template, dgv.Rows[index].Cells[0].Value, upperbounds[index], lowerbounds[index]);
                                        }
                                    }
                                    MessageBox.Show(erroroutput,
                                        Properties.Resources.msg_Attention,
                                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    // The dialog reopens with the edited values still in the grid.
                                    // Cancel breaks out with ok false, so nothing is written.
                                    result = dlg.ShowDialog();
                                    if (result == DialogResult.Cancel)
                                    {
                                        break;
                                    }
                                }
                            }
                            if (ok)
                            {
                                // The voltage level is taken from the combo box only after
                                // validation, and goes into the fourth slot.
                                val[3] = (UInt64)cb.SelectedIndex;

                                List<bool> writeSucceeded = new List<bool>() { false, false, false, false };
                                for (int index = 0; index < object_names.Count; index++)
                                {
                                    // A value is written only if it differs from the snapshot, or
                                    // if the snapshot entry is null. An unchanged value counts as
                                    // written.
                                    if ((actualValues[index] == null) || (val[index] != (UInt64)actualValues[index]))
                                    {
                                        message = _SML_Message.Build_SetProcParameterRequest(
                                            object_names[index],
                                            val[index]);
                                        // The writes are sent one by one, and a failed write does
                                        // not stop the ones after it.
                                        writeSucceeded[index] = SendWriteRequest(message) == "";
                                    }
                                    else
                                    {
                                        writeSucceeded[index] = true;
                                    }
                                }
                                // ok is already true at this point, so after this loop it stays
                                // true only if every write succeeded.
                                foreach (bool pos in writeSucceeded)
                                {
                                    ok &= pos;
                                }
                                // The panel is refreshed only after all writes succeeded. After
                                // any failed write no message follows and the panel stays empty.
                                if (ok)
                                {
                                    Read_fim_Softstart();
                                }
                            }
                        }
                        // Disposed on every path that reaches here, including Cancel.
                        dlg.Dispose();
                    }
                    #endregion
                    #region Button w_fim_EEG_Softstart Click
                    else if (e.Node.Name == Properties.Resources.node_w_fim_EEG_Softstart)
                    {
                        // Check the encoding first
                        List<_SML_Message> message = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_fim_OutputEncoding_OBIS);
                        GetProcParameterResponse responseData = ReadProcParameter(message);
                        if (responseData == null) throw new Exception();
                        // The EEG softstart values can be edited only when the encoding is 0.
                        // Otherwise a warning is shown and no dialog opens.
                        if (responseData.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value == 0) // EEG only
                        {
                            UC_DataGrid uc_DataGrid = new UC_DataGrid();
                            DlgEdit dlg = new DlgEdit();
                            dlg.Controls[2].Controls.Add(uc_DataGrid);

                            #region Softstart table
                            GroupBox uc_gb = (GroupBox)uc_DataGrid.Controls[0];
                            uc_gb.Text = Properties.Resources.node_r_fim_EEG_Softstart_Text;
                            DataGridView dgv = (DataGridView)uc_DataGrid.Controls[0].Controls[0];
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv.Columns[0].Name = Properties.Resources.uc_pq_FieldName; dgv.Columns[0].Width = 250;
                            dgv.Columns[1].Name = Properties.Resources.tbl_Value;
                            foreach (DataGridViewColumn column in dgv.Columns) column.SortMode = DataGridViewColumnSortMode.NotSortable;
                            // Four rows: the APL and RPC defaults, then the first softstart APL
                            // and the softstart RPC.
                            dgv.Rows.Add(4);
                            dgv.Rows[0].Cells[0].ReadOnly = true;
                            dgv.Rows[0].Cells[0].Value = Properties.Resources.tbl_EEG_APLDefault;
                            // Each value comes from a separate read. The first failure throws into
                            // the common handler before the dialog is shown.
                            message = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_fim_EEG_APLDefault_OBIS);
                            responseData = ReadProcParameter(message);
                            if (responseData == null) throw new Exception();
                            dgv.Rows[0].Cells[1].Value = responseData.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;
                            dgv.Rows[1].Cells[0].ReadOnly = true;
                            dgv.Rows[1].Cells[0].Value = Properties.Resources.tbl_EEG_RPCDefault;
                            message = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_fim_EEG_RPCDefault_OBIS);
                            responseData = ReadProcParameter(message);
                            if (responseData == null) throw new Exception();
                            dgv.Rows[1].Cells[1].Value = responseData.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;
                            dgv.Rows[2].Cells[0].ReadOnly = true;
                            dgv.Rows[2].Cells[0].Value = Properties.Resources.tbl_EEG_SoftstartFirstAPL;
                            message = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_fim_EEG_SoftstartFirstAPL_OBIS);
                            responseData = ReadProcParameter(message);
                            if (responseData == null) throw new Exception();
                            dgv.Rows[2].Cells[1].Value = responseData.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;
                            dgv.Rows[3].Cells[0].ReadOnly = true;
                            dgv.Rows[3].Cells[0].Value = Properties.Resources.tbl_EEG_SoftstartRPC;
                            message = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_fim_EEG_SoftstartRPC_OBIS);
                            responseData = ReadProcParameter(message);
                            if (responseData == null) throw new Exception();
                            dgv.Rows[3].Cells[1].Value = responseData.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;

                            // Anchored top-left for the sizing pass and anchored on all sides
                            // again further down.
                            dgv.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                            uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                            // Due to the fact that the last grid cell does not have the correct height, the "can edit" option was disabled
                            dgv.Height = dgv.Rows.GetRowsHeight(DataGridViewElementStates.None) + dgv.ColumnHeadersHeight;
                            // The grid is sized to its columns plus the row header and a margin.
                            dgv.Width = dgv.Columns.GetColumnsWidth(DataGridViewElementStates.None) + dgv.RowHeadersWidth + MARGIN_DATAGRID;
                            // There are no extra controls under this grid, so the group box is
                            // simply the grid plus margins.
                            uc_gb.Size = new Size(dgv.Width + MARGIN_DATAGRID_FREE + MARGIN_GROUPBOX_BORDER, dgv.Height + MARGIN_GROUPBOX_TOP);
                            uc_gb.MinimumSize = uc_gb.Size;
                            dlg.Controls[2].Height = uc_gb.Height + MARGIN_GROUPBOX_BORDER;
                            dlg.Controls[2].Width = uc_gb.Width + MARGIN_GROUPBOX_BORDER;
                            dlg.Controls[2].MinimumSize = dlg.Controls[2].Size;
                            dlg.Height = uc_gb.Height + MARGIN_HEIGHT;
                            dlg.Width = uc_gb.Width + MARGIN_WIDTH;
                            dlg.MinimumSize = dlg.Size;

                            dgv.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            dlg.Controls[2].Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            uc_DataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            dlg.StartPosition = FormStartPosition.CenterParent;
                            #endregion

                            // Modal; the grid keeps the user's edits after the dialog closes.
                            DialogResult result = dlg.ShowDialog();

                            dlg.StartPosition = FormStartPosition.Manual;

                            if (result == DialogResult.OK)
                            {
                                // Transfering to the safe array
                                List<UInt64> val = new List<UInt64>() { 0, 0, 0, 0 };
                                // Rows 0 and 2 are APL values and use the APL bounds; rows 1 and 3
                                // are RPC values and use the RPC bounds.
                                List<int> lowerbounds = new List<int>() { EEG_APL_MIN, EEG_RPC_MIN, EEG_APL_MIN, EEG_RPC_MIN };
                                List<int> upperbounds = new List<int>() { EEG_APL_MAX, EEG_RPC_MAX, EEG_APL_MAX, EEG_RPC_MAX };
                                List<string> object_names = new List<string>() { Properties.Resources.node_r_fim_EEG_APLDefault_OBIS, Properties.Resources.node_r_fim_EEG_RPCDefault_OBIS, Properties.Resources.node_r_fim_EEG_SoftstartFirstAPL_OBIS, Properties.Resources.node_r_fim_EEG_SoftstartRPC_OBIS };
                                bool ok = false;
                                while (!ok)
                                {
                                    List<bool> possibleValues = new List<bool>() { false, false, false, false };
                                    // All four rows are checked here, unlike the plain softstart,
                                    // whose fourth value comes from a combo box.
                                    for (int index = 0; index < val.Count; index++)
                                    {
                                        try
                                        {
                                            // A null or non-numeric cell throws, and the empty
                                            // catch leaves that row's flag false.
                                            val[index] = UInt64.Parse(dgv.Rows[index].Cells[1].Value.ToString());
                                            if (val[index] >= (UInt64)lowerbounds[index] && val[index] <= (UInt64)upperbounds[index])
                                            {
                                                possibleValues[index] = true;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                    // ok is true only if all four flags are true.
                                    ok = true;
                                    foreach (bool pos in possibleValues)
                                    {
                                        ok &= pos;
                                    }
                                    if (!ok)
                                    {
                                        // The message names each failing row together with its
                                        // maximum and minimum.
                                        string erroroutput = Properties.Resources.msg_Boundaries_Values;
                                        for (int index = 0; index < possibleValues.Count; index++)
                                        {
                                            if (!possibleValues[index])
                                            {
                                                erroroutput += Environment.NewLine;
                                                erroroutput += String.Format(Properties.Resources.msg_Boundaries_Values_Template, dgv.Rows[index].Cells[0].Value, upperbounds[index], lowerbounds[index]);
                                            }
                                        }
                                        MessageBox.Show(erroroutput,
                                            Properties.Resources.msg_Attention,
                                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                        // The dialog is shown again with the user's edits. Cancel
                                        // ends the loop with ok false.
                                        result = dlg.ShowDialog();
                                        if (result == DialogResult.Cancel)
                                        {
                                            break;
                                        }
                                    }
                                }
                                if (ok)
                                {
                                    // There is no comparison with the values read here: all four
                                    // are written every time the input is accepted.
                                    List<bool> writeSucceeded = new List<bool>() { false, false, false, false };
                                    for (int index = 0; index < object_names.Count; index++)
                                    {
                                        message = _SML_Message.Build_SetProcParameterRequest(
                                            object_names[index],
                                            val[index]);
                                        // Each write is judged on its own; a failure does not stop
                                        // the next one.
                                        writeSucceeded[index] = SendWriteRequest(message) == "";
                                    }
                                    foreach (bool pos in writeSucceeded)
                                    {
                                        ok &= pos;
                                    }
                                    // The view is refreshed only when every write returned
                                    // success.
                                    if (ok)
                                    {
                                        Read_fim_EEG_Softstart();
                                    }
                                }
                            }
                            // Disposed whether or not OK was chosen.
                            dlg.Dispose();
                        }
                        else
                        {
                            // Shown when the encoding is not 0. No dialog is created in that case.
                            MessageBox.Show(Properties.Resources.msg_fim_Encoding_EEG,
                                            Properties.Resources.msg_Attention,
                                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                    #endregion
                    #region Button w_fim_bin_Softstart Click
                    else if (e.Node.Name == Properties.Resources.node_w_fim_bin_Softstart)
                    {
                        // Check the encoding first
                        List<_SML_Message> request = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_fim_OutputEncoding_OBIS);
                        GetProcParameterResponse rcvMsg = ReadProcParameter(request);
                        if (rcvMsg == null) throw new Exception();
                        // The binary softstart can be edited only when the encoding is 1. Any
                        // other value shows the binary warning instead.
                        if (rcvMsg.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value == 1) // BIN only
                        {
                            DlgEdit dlg = new DlgEdit();
                            // A horizontal SplitContainer stacks two grids: the initial output
                            // setting on top and the five softstart combinations below.
                            SplitContainer sc = new SplitContainer();
                            sc.Orientation = Orientation.Horizontal;
                            // Starts at the size of the main window's right panel; it is resized
                            // to fit both grids further down.
                            sc.Size = splitContainerConfiguration.Panel2.Size;
                            sc.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            dlg.Controls[2].Controls.Add(sc);

                            #region Outputs table
                            UC_DataGrid uc_DataGrid = new UC_DataGrid();
                            uc_DataGrid.Size = sc.Panel1.Size;
                            uc_DataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            sc.Panel1.Controls.Add(uc_DataGrid);

                            GroupBox uc_gb = (GroupBox)uc_DataGrid.Controls[0];
                            uc_gb.Text = Properties.Resources.tbl_InitialOutputSetting;

                            DataGridView dgv = (DataGridView)uc_DataGrid.Controls[0].Controls[0];
                            // Check-box columns 0 to 5 are outputs 1 to 6. Column 6 is a seventh
                            // flag that is kept in bit 7 of the same byte.
                            dgv.Columns.Add(new DataGridViewCheckBoxColumn());
                            dgv.Columns[0].Name = Properties.Resources.tbl_Output_1;
                            dgv.Columns.Add(new DataGridViewCheckBoxColumn());
                            dgv.Columns[1].Name = Properties.Resources.tbl_Output_2;
                            dgv.Columns.Add(new DataGridViewCheckBoxColumn());
                            dgv.Columns[2].Name = Properties.Resources.tbl_Output_3;
                            dgv.Columns.Add(new DataGridViewCheckBoxColumn());
                            dgv.Columns[3].Name = Properties.Resources.tbl_Output_4;
                            dgv.Columns.Add(new DataGridViewCheckBoxColumn());
                            dgv.Columns[4].Name = Properties.Resources.tbl_Output_5_NormallyOpen;
                            dgv.Columns.Add(new DataGridViewCheckBoxColumn());
                            dgv.Columns[5].Name = Properties.Resources.tbl_Output_6_NormallyOpen;
                            dgv.Columns.Add(new DataGridViewCheckBoxColumn());
                            dgv.Columns[6].Width = 150;
                            dgv.Columns[6].Name = Properties.Resources.tbl_SetToStatusBeforeLastPowerdown;
                            // One row holds the whole default output byte.
                            dgv.Rows.Add();
                            foreach (DataGridViewColumn column in dgv.Columns) column.SortMode = DataGridViewColumnSortMode.NotSortable;
                            #endregion

                            #region Softstart table
                            UC_DataGrid uc_DataGrid2 = new UC_DataGrid();
                            uc_DataGrid2.Size = sc.Panel2.Size;
                            uc_DataGrid2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            sc.Panel2.Controls.Add(uc_DataGrid2);

                            GroupBox uc_gb2 = (GroupBox)uc_DataGrid2.Controls[0];
                            uc_gb2.Text = Properties.Resources.tbl_SoftstartCombinations;

                            DataGridView dgv2 = (DataGridView)uc_DataGrid2.Controls[0].Controls[0];
                            // Column 0 numbers the combination, columns 1 to 6 are outputs 1 to 6,
                            // and column 7 is the flag kept in bit 7.
                            dgv2.Columns.Add(new DataGridViewTextBoxColumn());
                            dgv2.Columns[0].Name = Properties.Resources.tbl_SoftstartCombinations_Combination;
                            dgv2.Columns.Add(new DataGridViewCheckBoxColumn());
                            dgv2.Columns[1].Name = Properties.Resources.tbl_Output_1;
                            dgv2.Columns.Add(new DataGridViewCheckBoxColumn());
                            dgv2.Columns[2].Name = Properties.Resources.tbl_Output_2;
                            dgv2.Columns.Add(new DataGridViewCheckBoxColumn());
                            dgv2.Columns[3].Name = Properties.Resources.tbl_Output_3;
                            dgv2.Columns.Add(new DataGridViewCheckBoxColumn());
                            dgv2.Columns[4].Name = Properties.Resources.tbl_Output_4;
                            dgv2.Columns.Add(new DataGridViewCheckBoxColumn());
                            dgv2.Columns[5].Name = Properties.Resources.tbl_Output_5_NormallyOpen;
                            dgv2.Columns.Add(new DataGridViewCheckBoxColumn());
                            dgv2.Columns[6].Name = Properties.Resources.tbl_Output_6_NormallyOpen;
                            dgv2.Columns.Add(new DataGridViewCheckBoxColumn());
                            dgv2.Columns[7].Width = 150;
                            dgv2.Columns[7].Name = Properties.Resources.tbl_SetToStatusOfLastCombination;
                            foreach (DataGridViewColumn column in dgv2.Columns) column.SortMode = DataGridViewColumnSortMode.NotSortable;
                            #endregion

                            #region Fill DataGridViews
                            request = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_fim_bin_DefaultStatusOutput_OBIS);
                            rcvMsg = ReadProcParameter(request);
                            if (rcvMsg == null) throw new Exception();
                            // Bits 0 to 5 map to outputs 1 to 6 and bit 7 to the last column; bit
                            // 6 is not shown. For example, 133 (128 + 4 + 1) checks outputs 1 and
                            // 3 and the last column.
                            UInt64 defaultIOVal = rcvMsg.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;
                            for (int i = 0; i < 6; i++)
                            {
                                // The six output columns share the grid width.
                                dgv.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                                dgv.Rows[0].Cells[i].Value = ((defaultIOVal & (UInt64)Math.Pow(2, i)) == 0) ? false : true;
                            }
                            if ((defaultIOVal & (UInt64)Math.Pow(2, 7)) != 0)
                            {
                                dgv.Rows[0].Cells[6].Value = true;
                            }
                            else
                            {
                                dgv.Rows[0].Cells[6].Value = false;
                            }

                            request = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_fim_bin_SoftstartOutputCombinations_OBIS);
                            rcvMsg = ReadProcParameter(request);
                            if (rcvMsg == null) throw new Exception();
                            // The five combinations arrive as one octet string, which can come in
                            // either of two textual forms.
                            String outputCombVal = rcvMsg.ParameterTree.ParameterValue.SMLValue.OctetStringValue.Value;
                            List<UInt64> values = new List<UInt64>() { };
                            // When the string starts with a backslash, one character per
                            // combination follows, and each character's code becomes the byte
                            // value.
                            if (outputCombVal.StartsWith("\\"))
                            {
                                String byteChars = outputCombVal.Substring(1);
                                for (int index = 0; index < byteChars.Length; index++)
                                {
                                    values.Add(Convert.ToUInt64(byteChars[index]));
                                }
                            }
                            else
                            {
                                // Otherwise the first two characters are skipped and the next ten
                                // are read as five hexadecimal pairs at positions 2, 4, 6, 8 and
                                // 10. A string shorter than 12 characters makes Substring throw
                                // into the common handler.
                                for (int index = 2; index < 12; index += 2)
                                {
                                    values.Add(Convert.ToUInt64(outputCombVal.Substring(index, 2), 16));
                                }
                            }
                            dgv.Columns[6].Width = 150;
                            dgv.Columns[6].Name = Properties.Resources.tbl_SetToStatusBeforeLastPowerdown;
                            // Five rows, numbered 1 to 5. Row i uses byte values[i], with the same
                            // bit layout as the default output byte. Fewer than five bytes, which
                            // the backslash form allows, make values[index] throw into the common
                            // handler.
                            for (int index = 0; index < 5; index++)
                            {
                                dgv2.Rows.Add();
                                dgv2.Rows[index].Cells[0].Value = index + 1;
                                for (int bit = 0; bit < 6; bit++)
                                {
                                    dgv2.Columns[index].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                                    // For example, a byte of 0x83 (131) checks outputs 1 and 2 and
                                    // the last column.
                                    dgv2.Rows[index].Cells[bit + 1].Value = ((values[index] & (UInt64)Math.Pow(2, bit)) == 0) ? false : true;
                                }
                                if ((values[index] & (UInt64)Math.Pow(2, 7)) != 0)
                                {
                                    dgv2.Rows[index].Cells[7].Value = true;
                                }
                                else
                                {
                                    dgv2.Rows[index].Cells[7].Value = false;
                                }
                            }
                            #endregion

                            // Everything is anchored top-left during the sizing pass and anchored
                            // on all sides again afterwards.
                            dgv.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                            uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                            dgv2.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                            uc_gb2.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                            sc.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                            // Due to the fact that the last grid cell does not have the correct height, the "can edit" option was disabled
                            dgv.Height = dgv.Rows.GetRowsHeight(DataGridViewElementStates.None) + dgv.ColumnHeadersHeight + 13;
                            // The width covers all columns, the row header and a margin.
                            dgv.Width = dgv.Columns.GetColumnsWidth(DataGridViewElementStates.None) + dgv.RowHeadersWidth + MARGIN_DATAGRID;
                            uc_gb.Size = new Size(dgv.Width + MARGIN_DATAGRID_FREE + MARGIN_GROUPBOX_BORDER, dgv.Height + MARGIN_GROUPBOX_TOP);
                            uc_gb.MinimumSize = dgv.Size; // strange, but it works... Otherwise, it does not get smaller after creepping bigger...
                            // Due to the fact that the last grid cell does not have the correct height, the "can edit" option was disabled
                            dgv2.Height = dgv2.Rows.GetRowsHeight(DataGridViewElementStates.None) + dgv2.ColumnHeadersHeight + 26;
                            // The lower grid is sized to its columns as well; its width also sets
                            // the split container's width below.
                            dgv2.Width = dgv2.Columns.GetColumnsWidth(DataGridViewElementStates.None) + dgv2.RowHeadersWidth + MARGIN_DATAGRID;
                            uc_gb2.Size = new Size(dgv2.Width + MARGIN_DATAGRID_FREE + MARGIN_GROUPBOX_BORDER, dgv2.Height + MARGIN_GROUPBOX_TOP);
                            uc_gb2.MinimumSize = uc_gb2.Size;
                            // The split container is sized to hold both group boxes with 20 pixels
                            // to spare, and the splitter is placed 10 pixels below the first group
                            // box.
                            sc.Height = uc_gb.Height + uc_gb2.Height + 20;
                            sc.Width = uc_gb2.Width + 10;
                            sc.SplitterDistance = uc_gb.Height + 10;
                            // The container and the dialog are sized from the split container, and
                            // each size becomes the minimum.
                            dlg.Controls[2].Height = sc.Height + MARGIN_GROUPBOX_BORDER;
                            dlg.Controls[2].Width = sc.Width + MARGIN_GROUPBOX_BORDER;
                            dlg.Controls[2].MinimumSize = dlg.Controls[2].Size;
                            dlg.Height = sc.Height + MARGIN_HEIGHT;
                            dlg.Width = sc.Width + MARGIN_WIDTH;
                            dlg.MinimumSize = dlg.Size;

                            dgv.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            dgv2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            uc_gb2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            sc.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            dlg.Controls[2].Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            uc_DataGrid2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            dlg.StartPosition = FormStartPosition.CenterParent;
                            // Modal; the check boxes keep their edited state after the dialog
                            // closes.
                            DialogResult result = dlg.ShowDialog();

                            dlg.StartPosition = FormStartPosition.Manual;

                            if (result == DialogResult.OK)
                            {
                                // The default byte is rebuilt from the check boxes: bits 0 to 5
                                // from outputs 1 to 6, bit 7 from the last column, and bit 6
                                // always 0.
                                UInt64 iobyte = 0;

                                // Calculate number for default value
                                for (int i = 0; i < 6; i++)
                                {
                                    // A check-box cell that never got a value holds null, hence
                                    // the check before the cast.
                                    if (dgv.Rows[0].Cells[i].Value != null && (bool)dgv.Rows[0].Cells[i].Value)
                                    {
                                        iobyte += (UInt64)Math.Pow(2, i);
                                    }
                                }
                                //Same for bit7
                                if (dgv.Rows[0].Cells[6].Value != null && (bool)dgv.Rows[0].Cells[6].Value)
                                {
                                    // The last column adds 128 to the byte.
                                    iobyte += (UInt64)Math.Pow(2, 7);
                                }

                                // Calculate hexcode for softstart combinations
                                String Hexcode = HEXSTART;
                                // The combinations are written as one string: HEXSTART followed by
                                // five two-digit upper-case hex bytes, in row order.
                                for (int index = 0; index < 5; index++)
                                {
                                    byte outputbyte = 0;
                                    // Columns 1 to 6 map to bits 0 to 5, shifted by one because
                                    // column 0 holds the row number.
                                    for (int i = 1; i < 7; i++)
                                    {
                                        if (dgv2.Rows[index].Cells[i].Value != null && (bool)dgv2.Rows[index].Cells[i].Value)
                                        {
                                            outputbyte += (byte)Math.Pow(2, i - 1);
                                        }
                                    }
                                    //Same for bit7
                                    if (dgv2.Rows[index].Cells[7].Value != null && (bool)dgv2.Rows[index].Cells[7].Value)
                                    {
                                        outputbyte += (byte)Math.Pow(2, 7);
                                    }
                                    // X2 pads each byte to two digits: 5 becomes 05 and 131
                                    // becomes 83.
                                    Hexcode += outputbyte.ToString("X2");
                                }

                                // Set default value
                                request = _SML_Message.Build_SetProcParameterRequest(Properties.Resources.node_r_fim_bin_DefaultStatusOutput_OBIS, iobyte);
                                // The default byte is written first. The combinations are sent
                                // only if it succeeded, and the panel is refreshed only if both
                                // writes succeeded.
                                string res = SendWriteRequest(request);
                                if (res == "")
                                {
                                    // Set Softstart Output Combinations
                                    request = _SML_Message.Build_SetProcParameterRequest(Properties.Resources.node_r_fim_bin_SoftstartOutputCombinations_OBIS, Hexcode);
                                    // The combination string goes to its own object, separately
                                    // from the default byte.
                                    res = SendWriteRequest(request);
                                    if (res == "")
                                    {
                                        // Runs only after both writes returned success.
                                        Read_fim_bin_Softstart();
                                    }
                                    else if (!reportAttentionResponse(res))
                                    {
                                        MessageBox.Show(Properties.Resources.msg_Error_Communication,
                                            Properties.Resources.msg_Error,
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                }
                                else if (!reportAttentionResponse(res))
                                {
                                    // Reached when the default-byte write failed and
                                    // reportAttentionResponse returns false. In that case the
                                    // combinations are not sent.
                                    MessageBox.Show(Properties.Resources.msg_Error_Communication,
                                        Properties.Resources.msg_Error,
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                            // Disposed on every path that reaches this line.
                            dlg.Dispose();
                        }
                        else
                        {
                            // Shown when the encoding is not 1. Nothing else happens in that case.
                            MessageBox.Show(Properties.Resources.msg_fim_Encoding_bin,
                                Properties.Resources.msg_Attention,
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                    #endregion
                    #region Button w_fim_DebounceTimeInputSignal Click
                    else if (e.Node.Name == Properties.Resources.node_w_fim_DebounceTimeInputSignal)
                    {
                        UC_SingleValue uc_SingleValue = new UC_SingleValue();
                        DlgEdit dlg = new DlgEdit();
                        dlg.Controls[2].Controls.Add(uc_SingleValue);
                        GroupBox uc_gb = (GroupBox)uc_SingleValue.Controls[0];
                        uc_gb.Text = Properties.Resources.node_w_fim_DebounceTimeInputSignal_Text;
                        TextBox tb = (TextBox)uc_SingleValue.Controls[0].Controls[0];

                        // Read current setting before dialog is shown
                        List<_SML_Message> message = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_fim_DebounceTimeInputSignal_OBIS);
                        GetProcParameterResponse responseData = ReadProcParameter(message);
                        // A failed read throws before the dialog is shown, so the user never sees
                        // an empty text box.
                        if (responseData == null) throw new Exception();
                        // The current debounce time is shown as decimal text.
                        tb.Text = responseData.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value.ToString();

                        uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                        uc_gb.MinimumSize = uc_gb.Size;
                        dlg.Controls[2].Height = uc_gb.Height + MARGIN_GROUPBOX_BORDER;
                        dlg.Controls[2].Width = uc_gb.Width + MARGIN_GROUPBOX_BORDER;
                        dlg.Controls[2].MinimumSize = dlg.Controls[2].Size;
                        dlg.Height = uc_gb.Height + MARGIN_HEIGHT;
                        dlg.Width = uc_gb.Width + MARGIN_WIDTH;
                        dlg.MinimumSize = dlg.Size;

                        uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        uc_SingleValue.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        dlg.Controls[2].Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                        dlg.StartPosition = FormStartPosition.CenterParent;
                        // Modal; the text box keeps the typed text after the dialog closes.
                        DialogResult result = dlg.ShowDialog();

                        dlg.StartPosition = FormStartPosition.Manual;
                        
                        // Only OK leads to validation and a write.
                        if (result == DialogResult.OK)
                        {
                            UInt64 val = 0;
                            bool ok = false;
                            while (!ok)
                            {
                                try
                                {
                                    // Empty, non-numeric, negative and out-of-range input all end
                                    // in the catch below with the same bounds message.
                                    val = UInt64.Parse(tb.Text);
                                    if (val >= FIM_DEBOUNCETIME_MIN && val <= FIM_DEBOUNCETIME_MAX)
                                    {
                                        ok = true;
                                    }
                                    else
                                    {
                                        throw new ArgumentOutOfRangeException();
                                    }
                                }
                                catch (Exception)
                                {
                                    // The maximum is passed before the minimum, as in the other
                                    // single-value dialogs.
                                    MessageBox.Show(String.Format(Properties.Resources.msg_Boundaries_SingleValue, FIM_DEBOUNCETIME_MAX, FIM_DEBOUNCETIME_MIN),
                                        Properties.Resources.msg_Attention,
                                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                }
                                if (!ok)
                                {
                                    // The dialog reopens with the rejected text. Cancel leaves ok
                                    // false and nothing is written.
                                    result = dlg.ShowDialog();
                                    if (result == DialogResult.Cancel)
                                    {
                                        break;
                                    }
                                }
                            }
                            if (ok)
                            {
                                // Written back to the object it was read from, as an unsigned
                                // value.
                                message = _SML_Message.Build_SetProcParameterRequest(
                                    Properties.Resources.node_r_fim_DebounceTimeInputSignal_OBIS,
                                    val);
                                // An empty string counts as success.
                                string res = SendWriteRequest(message);
                                if (res == "")
                                {
                                    // After a successful write the debounce time is read back into
                                    // the panel.
                                    Read_fim_DebounceTime();
                                }
                                else if (!reportAttentionResponse(res))
                                {
                                    // Shown only when reportAttentionResponse returns false.
                                    MessageBox.Show(Properties.Resources.msg_Error_Communication,
                                        Properties.Resources.msg_Error,
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                        }
                        // Disposed whether or not anything was written.
                        dlg.Dispose();
                    }
                    #endregion
                    #region Button w_fim_TimeoutBridgingMode Click
                    else if (e.Node.Name == Properties.Resources.node_w_fim_TimeoutBridgingMode)
                    {
                        UC_SingleValue uc_SingleValue = new UC_SingleValue();
                        DlgEdit dlg = new DlgEdit();
                        dlg.Controls[2].Controls.Add(uc_SingleValue);
                        GroupBox uc_gb = (GroupBox)uc_SingleValue.Controls[0];
                        uc_gb.Text = Properties.Resources.node_w_fim_TimeoutBridgingMode_Text;
                        TextBox tb = (TextBox)uc_SingleValue.Controls[0].Controls[0];
                        
                        // Read current setting before dialog is shown
                        List<_SML_Message> message = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_fim_TimeoutBridgingMode_OBIS);
                        GetProcParameterResponse responseData = ReadProcParameter(message);
                        // A failed read throws before the dialog appears.
                        if (responseData == null) throw new Exception();
                        // The current timeout is shown as decimal text.
                        tb.Text = responseData.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value.ToString();
                        
                        uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                        uc_gb.MinimumSize = uc_gb.Size;
                        dlg.Controls[2].Height = uc_gb.Height + MARGIN_GROUPBOX_BORDER;
                        dlg.Controls[2].Width = uc_gb.Width + MARGIN_GROUPBOX_BORDER;
                        dlg.Controls[2].MinimumSize = dlg.Controls[2].Size;
                        dlg.Height = uc_gb.Height + MARGIN_HEIGHT;
                        dlg.Width = uc_gb.Width + MARGIN_WIDTH;
                        dlg.MinimumSize = dlg.Size;

                        uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        uc_SingleValue.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        dlg.Controls[2].Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                        dlg.StartPosition = FormStartPosition.CenterParent;
                        // Modal; the typed value stays in the text box for validation after the
                        // dialog closes.
                        DialogResult result = dlg.ShowDialog();

                        dlg.StartPosition = FormStartPosition.Manual;

                        // Cancel skips validation and writing.
                        if (result == DialogResult.OK)
                        {
                            UInt64 val = 0;
                            bool ok = false;
                            while (!ok)
                            {
                                try
                                {
                                    // Parse errors and out-of-range values share one catch.
                                    val = UInt64.Parse(tb.Text);
                                    // The bridging timeout is accepted between 0 and 255.
                                    if (val >= FIM_TIMEOUTBRIDGINGMODE_MIN && val <= FIM_TIMEOUTBRIDGINGMODE_MAX)
                                    {
                                        ok = true;
                                    }
                                    else
                                    {
                                        throw new ArgumentOutOfRangeException();
                                    }
                                }
                                catch (Exception)
                                {
                                    // The bounds message receives the maximum before the minimum.
                                    MessageBox.Show(String.Format(Properties.Resources.msg_Boundaries_SingleValue, FIM_TIMEOUTBRIDGINGMODE_MAX, FIM_TIMEOUTBRIDGINGMODE_MIN),
                                        Properties.Resources.msg_Attention,
                                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                }
                                if (!ok)
                                {
                                    // Shown again until the input is valid or the user cancels.
                                    result = dlg.ShowDialog();
                                    if (result == DialogResult.Cancel)
                                    {
                                        break;
                                    }
                                }
                            }
                            if (ok)
                            {
                                // Written to the object that was read, as an unsigned value.
                                message = _SML_Message.Build_SetProcParameterRequest(
                                    Properties.Resources.node_r_fim_TimeoutBridgingMode_OBIS,
                                    val);
                                string res = SendWriteRequest(message);
                                if (res == "")
                                {
                                    // After success the timeout is read back into the panel.
                                    Read_fim_TimeoutBridgingMode();
                                }
                                else if (!reportAttentionResponse(res))
                                {
                                    // Only when reportAttentionResponse returns false.
                                    MessageBox.Show(Properties.Resources.msg_Error_Communication,
                                        Properties.Resources.msg_Error,
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                        }
                        // Disposed on every path that reaches this line.
                        dlg.Dispose();
                    }
                    #endregion
                    #region Button w_pq_SettingsCurrentQuality Click
                    else if (e.Node.Name == Properties.Resources.node_w_pq_SettingsCurrentQuality)
                    {
                        UC_DataGrid uc_DataGrid = new UC_DataGrid();
                        DlgEdit dlg = new DlgEdit();
                        dlg.Controls[2].Controls.Add(uc_DataGrid);

                        #region Settings for current quality
                        GroupBox uc_gb = (GroupBox)uc_DataGrid.Controls[0];
                        uc_gb.Text = Properties.Resources.node_w_pq_SettingsCurrentQuality_Text;

                        DataGridView dgv = (DataGridView)uc_DataGrid.Controls[0].Controls[0];
                        dgv.Columns.Add(new DataGridViewTextBoxColumn());
                        dgv.Columns.Add(new DataGridViewTextBoxColumn());
                        dgv.Columns[0].Name = Properties.Resources.uc_pq_FieldName; dgv.Columns[0].Width = 300;
                        dgv.Columns[1].Name = Properties.Resources.uc_pq_ValueOrThresh; dgv.Columns[1].Width = 150;
                        foreach (DataGridViewColumn column in dgv.Columns) column.SortMode = DataGridViewColumnSortMode.NotSortable;
                        // One read returns all nine settings as children of a single parameter
                        // tree, in table order.
                        List<_SML_Message> message = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_pq_SettingsCurrentQuality_OBIS);
                        GetProcParameterResponse responseData = ReadProcParameter(message);
                        // Nine rows: five voltage thresholds followed by four times.
                        dgv.Rows.Add(9);
                        dgv.Rows[0].Cells[0].ReadOnly = true;
                        dgv.Rows[0].Cells[0].Value = Properties.Resources.uc_pq_Settings_ThreshCritOvervoltage;
                        if (responseData == null) throw new Exception();
                        // Children 0 to 4 are voltage thresholds carried as signed period entries.
                        // Children 5 to 8 further down are times carried as plain unsigned values.
                        dgv.Rows[0].Cells[1].Value = responseData.ParameterTree.ChildList[0].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value;
                        dgv.Rows[1].Cells[0].ReadOnly = true;
                        dgv.Rows[1].Cells[0].Value = Properties.Resources.uc_pq_Settings_ThreshOvervoltage;
                        if (responseData == null) throw new Exception();
                        dgv.Rows[1].Cells[1].Value = responseData.ParameterTree.ChildList[1].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value;
                        dgv.Rows[2].Cells[0].ReadOnly = true;
                        dgv.Rows[2].Cells[0].Value = Properties.Resources.uc_pq_Settings_ThreshUndervoltage;
                        if (responseData == null) throw new Exception();
                        dgv.Rows[2].Cells[1].Value = responseData.ParameterTree.ChildList[2].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value;
                        dgv.Rows[3].Cells[0].ReadOnly = true;
                        dgv.Rows[3].Cells[0].Value = Properties.Resources.uc_pq_Settings_ThreshCritUndervoltage;
                        if (responseData == null) throw new Exception();
                        dgv.Rows[3].Cells[1].Value = responseData.ParameterTree.ChildList[3].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value;
                        dgv.Rows[4].Cells[0].ReadOnly = true;
                        dgv.Rows[4].Cells[0].Value = Properties.Resources.uc_pq_Settings_ThreshPhaseFailure;
                        if (responseData == null) throw new Exception();
                        dgv.Rows[4].Cells[1].Value = responseData.ParameterTree.ChildList[4].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value;
                        dgv.Rows[5].Cells[0].ReadOnly = true;
                        dgv.Rows[5].Cells[0].Value = Properties.Resources.uc_pq_Settings_TimeThreshCritOverUndervoltage;
                        if (responseData == null) throw new Exception();
                        // From child 5 on, the value is read from SMLValue instead of a period
                        // entry.
                        dgv.Rows[5].Cells[1].Value = responseData.ParameterTree.ChildList[5].ParameterValue.SMLValue.UnsignedValue.Value;
                        dgv.Rows[6].Cells[0].ReadOnly = true;
                        dgv.Rows[6].Cells[0].Value = Properties.Resources.uc_pq_Settings_TimeThreshOverUndervoltage;
                        if (responseData == null) throw new Exception();
                        dgv.Rows[6].Cells[1].Value = responseData.ParameterTree.ChildList[6].ParameterValue.SMLValue.UnsignedValue.Value;
                        dgv.Rows[7].Cells[0].ReadOnly = true;
                        dgv.Rows[7].Cells[0].Value = Properties.Resources.uc_pq_Settings_TimeThreshNominalVoltage;
                        if (responseData == null) throw new Exception();
                        dgv.Rows[7].Cells[1].Value = responseData.ParameterTree.ChildList[7].ParameterValue.SMLValue.UnsignedValue.Value;
                        dgv.Rows[8].Cells[0].ReadOnly = true;
                        dgv.Rows[8].Cells[0].Value = Properties.Resources.uc_pq_Settings_TimeThreshPhaseFailure;
                        if (responseData == null) throw new Exception();
                        dgv.Rows[8].Cells[1].Value = responseData.ParameterTree.ChildList[8].ParameterValue.SMLValue.UnsignedValue.Value;

                        // A snapshot of the nine values as read. The write loops use it to skip
                        // settings the user did not change.
                        List<object> actualValues = new List<object>();
                        foreach (DataGridViewRow row in dgv.Rows)
                        {
                            actualValues.Add(row.Cells[1].Value);
                        }

                        dgv.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                        uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                        // Due to the fact that the last grid cell does not have the correct height, the "can edit" option was disabled
                        dgv.Height = dgv.Rows.GetRowsHeight(DataGridViewElementStates.None) + dgv.ColumnHeadersHeight;
                        // The grid is sized to its columns plus the row header and a margin.
                        dgv.Width = dgv.Columns.GetColumnsWidth(DataGridViewElementStates.None) + dgv.RowHeadersWidth + MARGIN_DATAGRID;
                        uc_gb.Size = new Size(dgv.Width + MARGIN_DATAGRID_FREE + MARGIN_GROUPBOX_BORDER, dgv.Height + MARGIN_GROUPBOX_TOP);
                        uc_gb.MinimumSize = uc_gb.Size;
                        dlg.Controls[2].Height = uc_gb.Height + MARGIN_GROUPBOX_BORDER;
                        dlg.Controls[2].Width = uc_gb.Width + MARGIN_GROUPBOX_BORDER;
                        dlg.Controls[2].MinimumSize = dlg.Controls[2].Size;
                        dlg.Height = uc_gb.Height + MARGIN_HEIGHT;
                        dlg.Width = uc_gb.Width + MARGIN_WIDTH;
                        dlg.MinimumSize = dlg.Size;

                        dgv.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        dlg.Controls[2].Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        uc_DataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        dlg.StartPosition = FormStartPosition.CenterParent;
                        #endregion

                        // Modal; the grid keeps the user's edits after the dialog closes.
                        DialogResult result = dlg.ShowDialog();

                        dlg.StartPosition = FormStartPosition.Manual;

                        if (result == DialogResult.OK)
                        {
                            // Transfering to the safe array
                            List<int> val = new List<int>() { 0, 0, 0, 0, 0 };
                            // The five thresholds are parsed as signed Int32 into val and the four
                            // times as UInt64 into timeValues. The bounds and names lists hold all
                            // nine settings in row order.
                            List<UInt64> timeValues = new List<UInt64>() { 0, 0, 0, 0 };
                            List<int> lowerbounds = new List<int>() { PQ_SETTINGS_THRESHCRITOVERVOLTAGE_MIN, PQ_SETTINGS_THRESHOVERVOLTAGE_MIN, PQ_SETTINGS_THRESHUNDERVOLTAGE_MIN, PQ_SETTINGS_THRESHCRITUNDERVOLTAGE_MIN, PQ_SETTINGS_THRESHPHASEFAILURE_MIN, PQ_SETTINGS_TIMETHRESHCRITOVERUNDERVOLTAGE_MIN, PQ_SETTINGS_TIMETHRESHOVERUNDERVOLTAGE_MIN, PQ_SETTINGS_TIMETHRESHNOMINALVOLTAGE_MIN, PQ_SETTINGS_TIMETHRESHPHASEFAILURE_MIN };
                            List<int> upperbounds = new List<int>() { PQ_SETTINGS_THRESHCRITOVERVOLTAGE_MAX, PQ_SETTINGS_THRESHOVERVOLTAGE_MAX, PQ_SETTINGS_THRESHUNDERVOLTAGE_MAX, PQ_SETTINGS_THRESHCRITUNDERVOLTAGE_MAX, PQ_SETTINGS_THRESHPHASEFAILURE_MAX, PQ_SETTINGS_TIMETHRESHCRITOVERUNDERVOLTAGE_MAX, PQ_SETTINGS_TIMETHRESHOVERUNDERVOLTAGE_MAX, PQ_SETTINGS_TIMETHRESHNOMINALVOLTAGE_MAX, PQ_SETTINGS_TIMETHRESHPHASEFAILURE_MAX };
                            List<string> object_names = new List<string>() { Properties.Resources.node_w_pq_Settings_ThreshCritOvervoltage_OBIS, Properties.Resources.node_w_pq_Settings_ThreshOvervoltage_OBIS, Properties.Resources.node_w_pq_Settings_ThreshUndervoltage_OBIS, Properties.Resources.node_w_pq_Settings_ThreshCritUndervoltage_OBIS, Properties.Resources.node_w_pq_Settings_ThreshPhaseFailure_OBIS, Properties.Resources.node_w_pq_Settings_TimeThreshCritOverUndervoltage_OBIS, Properties.Resources.node_w_pq_Settings_TimeThreshOverUndervoltage_OBIS, Properties.Resources.node_w_pq_Settings_TimeThreshNominalVoltage_OBIS, Properties.Resources.node_w_pq_Settings_TimeThreshPhaseFailure_OBIS };
                            bool ok = false;
                            while (!ok)
                            {
                                List<bool> possibleValues = new List<bool>() { false, false, false, false, false, false, false, false, false };
                                // Rows 0 to 4 are checked against bounds 0 to 4 as signed numbers,
                                // so negative thresholds are accepted if the bounds allow them.
                                for (int index = 0; index < val.Count; index++)
                                {
                                    try
                                    {
                                        val[index] = Int32.Parse(dgv.Rows[index].Cells[1].Value.ToString());
                                        if (val[index] >= lowerbounds[index] && val[index] <= upperbounds[index])
                                        {
                                            possibleValues[index] = true;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                // Rows 5 to 8 are checked against bounds 5 to 8: the list index is
                                // shifted by val.Count, which is 5.
                                for (int index = 0; index < timeValues.Count; index++)
                                {
                                    try
                                    {
                                        timeValues[index] = UInt64.Parse(dgv.Rows[index + val.Count].Cells[1].Value.ToString());
                                        // The int bounds are cast to UInt64 for the comparison
                                        // with the unsigned time values.
                                        if (timeValues[index] >= (UInt64)lowerbounds[index + val.Count] && timeValues[index] <= (UInt64)upperbounds[index + val.Count])
                                        {
                                            possibleValues[index + val.Count] = true;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                // ok is true only if all nine flags are true.
                                ok = true;
                                foreach (bool pos in possibleValues)
                                {
                                    ok &= pos;
                                }
                                if (!ok)
                                {
                                    String erroroutput = Properties.Resources.msg_Boundaries_Values;
                                    for (int index = 0; index < possibleValues.Count; index++)
                                    {
                                        if (!possibleValues[index])
                                        {
                                            erroroutput += Environment.NewLine;
                                            // Every failing row is listed with its field name,
                                            // maximum and minimum.
                                            erroroutput += String.Format(Properties.Resources.msg_Boundaries_Values_Template, dgv.Rows[index].Cells[0].Value, upperbounds[index], lowerbounds[index]);
                                        }
                                    }
                                    MessageBox.Show(erroroutput,
                                        Properties.Resources.msg_Attention,
                                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    // Shown again with the edits; Cancel ends the loop with ok
                                    // false.
                                    result = dlg.ShowDialog();
                                    if (result == DialogResult.Cancel)
                                    {
                                        break;
                                    }
                                }
                            }
                            if (ok)
                            {
                                // Nine result flags, one per setting, in row order.
                                List<bool> writeSucceeded = new List<bool>() { false, false, false, false, false, false, false, false, false };
                                for (int index = 0; index < val.Count; index++)
                                {
                                    // A threshold is sent only when it differs from the snapshot
                                    // or the snapshot entry is null.
                                    if ((actualValues[index] == null) || (val[index] != (int)actualValues[index]))
                                    {
                                        // A threshold is written with the tree's parent object,
                                        // its own object name (passed twice), the value, and the
                                        // fixed scaler and unit constants for voltages.
                                        message = _SML_Message.Build_SetProcParameterRequest(
                                            Properties.Resources.node_r_pq_SettingsCurrentQuality_OBIS,
                                            object_names[index],
                                            val[index],
                                            object_names[index],
                                            PQ_SETTINGS_THRESHVOLTAGES_SCALER,
                                            PQ_SETTINGS_THRESHVOLTAGES_SMLUNIT);
                                        // Each write is judged on its own and does not stop the
                                        // others.
                                        writeSucceeded[index] = SendWriteRequest(message) == "";
                                    }
                                    else
                                    {
                                        writeSucceeded[index] = true;
                                    }
                                }
                                // The time settings follow at offset val.Count in the names,
                                // snapshot and result lists.
                                for (int index = 0; index < timeValues.Count; index++)
                                {
                                    if ((actualValues[index] == null) || (timeValues[index] != (UInt64)actualValues[index + val.Count]))
                                    {
                                        // Times are written with the parent object and their own
                                        // name, but without a scaler or unit.
                                        message = _SML_Message.Build_SetProcParameterRequest(
                                            Properties.Resources.node_r_pq_SettingsCurrentQuality_OBIS,
                                            object_names[index + val.Count],
                                            timeValues[index]);
                                        writeSucceeded[index + val.Count] = SendWriteRequest(message) == "";
                                    }
                                    else
                                    {
                                        writeSucceeded[index + val.Count] = true;
                                    }
                                }
                                // ok stays true only if every write succeeded or was skipped as
                                // unchanged.
                                foreach (bool pos in writeSucceeded)
                                {
                                    ok &= pos;
                                }
                                if (ok)
                                {
                                    // The panel is refreshed only after full success.
                                    Read_pq_SettingsCurrentQuality();
                                }
                            }
                        }
                        // Disposed on every path that reaches this line.
                        dlg.Dispose();
                    }
                    #endregion
                    #region Button w_pq_ThreshPhaseAngles Click
                    else if (e.Node.Name == Properties.Resources.node_w_pq_ThreshPhaseAngles)
                    {
                        UC_DataGrid uc_DataGrid = new UC_DataGrid();
                        DlgEdit dlg = new DlgEdit();
                        dlg.Controls[2].Controls.Add(uc_DataGrid);

                        #region Settings for phase angles
                        GroupBox uc_gb = (GroupBox)uc_DataGrid.Controls[0];
                        uc_gb.Text = Properties.Resources.node_w_pq_ThreshPhaseAngles_Text;

                        DataGridView dgv = (DataGridView)uc_DataGrid.Controls[0].Controls[0];
                        dgv.Columns.Add(new DataGridViewTextBoxColumn());
                        dgv.Columns.Add(new DataGridViewTextBoxColumn());
                        dgv.Columns[0].Name = Properties.Resources.uc_pq_FieldName; dgv.Columns[0].Width = 250;
                        dgv.Columns[1].Name = Properties.Resources.uc_pq_ValueOrThresh; dgv.Columns[1].Width = 150;
                        foreach (DataGridViewColumn column in dgv.Columns) column.SortMode = DataGridViewColumnSortMode.NotSortable;
                        // Seven children: six phase-angle limits as signed period entries, then
                        // one time threshold as an unsigned value.
                        List<_SML_Message> message = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_pq_ThreshPhaseAngles_OBIS);
                        GetProcParameterResponse responseData = ReadProcParameter(message);
                        // Seven rows: a lower and an upper limit for each of the three
                        // current/voltage pairs, then the time threshold.
                        dgv.Rows.Add(7);
                        dgv.Rows[0].Cells[0].ReadOnly = true;
                        dgv.Rows[0].Cells[0].Value = Properties.Resources.uc_pq_PhaseAngles_ThreshIL1UL1_LowerLimit;
                        if (responseData == null) throw new Exception();
                        dgv.Rows[0].Cells[1].Value = responseData.ParameterTree.ChildList[0].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value;
                        dgv.Rows[1].Cells[0].ReadOnly = true;
                        dgv.Rows[1].Cells[0].Value = Properties.Resources.uc_pq_PhaseAngles_ThreshIL1UL1_UpperLimit;
                        if (responseData == null) throw new Exception();
                        dgv.Rows[1].Cells[1].Value = responseData.ParameterTree.ChildList[1].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value;
                        dgv.Rows[2].Cells[0].ReadOnly = true;
                        dgv.Rows[2].Cells[0].Value = Properties.Resources.uc_pq_PhaseAngles_ThreshIL2UL2_LowerLimit;
                        if (responseData == null) throw new Exception();
                        dgv.Rows[2].Cells[1].Value = responseData.ParameterTree.ChildList[2].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value;
                        dgv.Rows[3].Cells[0].ReadOnly = true;
                        dgv.Rows[3].Cells[0].Value = Properties.Resources.uc_pq_PhaseAngles_ThreshIL2UL2_UpperLimit;
                        if (responseData == null) throw new Exception();
                        dgv.Rows[3].Cells[1].Value = responseData.ParameterTree.ChildList[3].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value;
                        dgv.Rows[4].Cells[0].ReadOnly = true;
                        dgv.Rows[4].Cells[0].Value = Properties.Resources.uc_pq_PhaseAngles_ThreshIL3UL3_LowerLimit;
                        if (responseData == null) throw new Exception();
                        dgv.Rows[4].Cells[1].Value = responseData.ParameterTree.ChildList[4].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value;
                        dgv.Rows[5].Cells[0].ReadOnly = true;
                        dgv.Rows[5].Cells[0].Value = Properties.Resources.uc_pq_PhaseAngles_ThreshIL3UL3_UpperLimit;
                        if (responseData == null) throw new Exception();
                        dgv.Rows[5].Cells[1].Value = responseData.ParameterTree.ChildList[5].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value;
                        dgv.Rows[6].Cells[0].ReadOnly = true;
                        dgv.Rows[6].Cells[0].Value = Properties.Resources.uc_pq_PhaseAngles_TimeThresh;
                        if (responseData == null) throw new Exception();
                        // Child 6 is read from SMLValue, not from a period entry.
                        dgv.Rows[6].Cells[1].Value = responseData.ParameterTree.ChildList[6].ParameterValue.SMLValue.UnsignedValue.Value;

                        // A snapshot of the seven values as read, for skipping unchanged settings
                        // when writing.
                        List<object> actualValues = new List<object>();
                        foreach (DataGridViewRow row in dgv.Rows)
                        {
                            actualValues.Add(row.Cells[1].Value);
                        }

                        dgv.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                        uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                        // Due to the fact that the last grid cell does not have the correct height, the "can edit" option was disabled
                        dgv.Height = dgv.Rows.GetRowsHeight(DataGridViewElementStates.None) + dgv.ColumnHeadersHeight;
                        // The width is fitted to the columns, the row header and a margin.
                        dgv.Width = dgv.Columns.GetColumnsWidth(DataGridViewElementStates.None) + dgv.RowHeadersWidth + MARGIN_DATAGRID;
                        uc_gb.Size = new Size(dgv.Width + MARGIN_DATAGRID_FREE + MARGIN_GROUPBOX_BORDER, dgv.Height + MARGIN_GROUPBOX_TOP);
                        uc_gb.MinimumSize = uc_gb.Size;
                        dlg.Controls[2].Height = uc_gb.Height + MARGIN_GROUPBOX_BORDER;
                        dlg.Controls[2].Width = uc_gb.Width + MARGIN_GROUPBOX_BORDER;
                        dlg.Controls[2].MinimumSize = dlg.Controls[2].Size;
                        dlg.Height = uc_gb.Height + MARGIN_HEIGHT;
                        dlg.Width = uc_gb.Width + MARGIN_WIDTH;
                        dlg.MinimumSize = dlg.Size;

                        dgv.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        dlg.Controls[2].Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        uc_DataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        dlg.StartPosition = FormStartPosition.CenterParent;
                        #endregion

                        // Modal; the grid holds the edits after the dialog closes.
                        DialogResult result = dlg.ShowDialog();

                        dlg.StartPosition = FormStartPosition.Manual;

                        if (result == DialogResult.OK)
                        {
                            // Transfering to the safe array
                            List<int> val = new List<int>() { 0, 0, 0, 0, 0, 0 };
                            // One unsigned time value, at row and list index val.Count, which is
                            // 6.
                            UInt64 timeValue = 0;
                            List<int> lowerbounds = new List<int>() { PQ_SETTINGS_THRESHPHASEANGLEIL1UL1_LOWERLIMIT_MIN, PQ_SETTINGS_THRESHPHASEANGLEIL1UL1_UPPERLIMIT_MIN, PQ_SETTINGS_THRESHPHASEANGLEIL2UL2_LOWERLIMIT_MIN, PQ_SETTINGS_THRESHPHASEANGLEIL2UL2_UPPERLIMIT_MIN, PQ_SETTINGS_THRESHPHASEANGLEIL3UL3_LOWERLIMIT_MIN, PQ_SETTINGS_THRESHPHASEANGLEIL3UL3_UPPERLIMIT_MIN, PQ_SETTINGS_TIMETHRESHPHASEANGLE_MIN };
                            List<int> upperbounds = new List<int>() { PQ_SETTINGS_THRESHPHASEANGLEIL1UL1_LOWERLIMIT_MAX, PQ_SETTINGS_THRESHPHASEANGLEIL1UL1_UPPERLIMIT_MAX, PQ_SETTINGS_THRESHPHASEANGLEIL2UL2_LOWERLIMIT_MAX, PQ_SETTINGS_THRESHPHASEANGLEIL2UL2_UPPERLIMIT_MAX, PQ_SETTINGS_THRESHPHASEANGLEIL3UL3_LOWERLIMIT_MAX, PQ_SETTINGS_THRESHPHASEANGLEIL3UL3_UPPERLIMIT_MAX, PQ_SETTINGS_TIMETHRESHPHASEANGLE_MAX };
                            List<string> object_names = new List<string>() { Properties.Resources.node_w_pq_Settings_ThreshPhaseAngleIL1UL1_LowerLimit_OBIS, Properties.Resources.node_w_pq_Settings_ThreshPhaseAngleIL1UL1_UpperLimit_OBIS, Properties.Resources.node_w_pq_Settings_ThreshPhaseAngleIL2UL2_LowerLimit_OBIS, Properties.Resources.node_w_pq_Settings_ThreshPhaseAngleIL2UL2_UpperLimit_OBIS, Properties.Resources.node_w_pq_Settings_ThreshPhaseAngleIL3UL3_LowerLimit_OBIS, Properties.Resources.node_w_pq_Settings_ThreshPhaseAngleIL3UL3_UpperLimit_OBIS, Properties.Resources.node_w_pq_Settings_TimeThreshPhaseAngle_OBIS };
                            bool ok = false;
                            while (!ok)
                            {
                                List<bool> possibleValues = new List<bool>() { false, false, false, false, false, false, false };
                                // Rows 0 to 5 are parsed as signed Int32, so negative angle limits
                                // pass if they lie within the bounds.
                                for (int index = 0; index < val.Count; index++)
                                {
                                    try
                                    {
                                        val[index] = Int32.Parse(dgv.Rows[index].Cells[1].Value.ToString());
                                        if (val[index] >= lowerbounds[index] && val[index] <= upperbounds[index])
                                        {
                                            possibleValues[index] = true;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                // The time row is parsed separately as UInt64; its bounds are at
                                // index 6.
                                try
                                {
                                    timeValue = UInt64.Parse(dgv.Rows[val.Count].Cells[1].Value.ToString());
                                    if (timeValue >= (UInt64)lowerbounds[val.Count] && timeValue <= (UInt64)upperbounds[val.Count])
                                    {
                                        possibleValues[val.Count] = true;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                // ok is true only if all seven flags are true.
                                ok = true;
                                foreach (bool pos in possibleValues)
                                {
                                    ok &= pos;
                                }
                                if (!ok)
                                {
                                    String erroroutput = Properties.Resources.msg_Boundaries_Values;
                                    for (int index = 0; index < possibleValues.Count; index++)
                                    {
                                        if (!possibleValues[index])
                                        {
                                            erroroutput += Environment.NewLine;
                                            // The failing rows are listed with their maximum and
                                            // minimum.
                                            erroroutput += String.Format(Properties.Resources.msg_Boundaries_Values_Template, dgv.Rows[index].Cells[0].Value, upperbounds[index], lowerbounds[index]);
                                        }
                                    }
                                    MessageBox.Show(erroroutput,
                                        Properties.Resources.msg_Attention,
                                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    // Shown again until the input is valid or the user cancels.
                                    result = dlg.ShowDialog();
                                    if (result == DialogResult.Cancel)
                                    {
                                        break;
                                    }
                                }
                            }
                            if (ok)
                            {
                                List<bool> writeSucceeded = new List<bool>() { false, false, false, false, false, false, false };
                                for (int index = 0; index < val.Count; index++)
                                {
                                    // A changed limit goes out with the parent object, its own
                                    // name twice, and the scaler and unit constants for phase
                                    // angles.
                                    if ((actualValues[index] == null) || (val[index] != (int)actualValues[index]))
                                    {
                                        message = _SML_Message.Build_SetProcParameterRequest(
                                            Properties.Resources.node_r_pq_ThreshPhaseAngles_OBIS,
                                            object_names[index],
                                            val[index],
                                            object_names[index],
                                            PQ_SETTINGS_THRESHPHASEANGLES_SCALER,
                                            PQ_SETTINGS_THRESHPHASEANGLES_SMLUNIT);
                                        writeSucceeded[index] = SendWriteRequest(message) == "";
                                    }
                                    else
                                    {
                                        writeSucceeded[index] = true;
                                    }
                                }
                                // The time threshold is written without a scaler or unit, and only
                                // if it changed.
                                if ((actualValues[val.Count] == null) || (timeValue != (UInt64)actualValues[val.Count]))
                                {
                                    message = _SML_Message.Build_SetProcParameterRequest(
                                        Properties.Resources.node_r_pq_ThreshPhaseAngles_OBIS,
                                        object_names[val.Count],
                                        timeValue);
                                    writeSucceeded[val.Count] = SendWriteRequest(message) == "";
                                }
                                else
                                {
                                    writeSucceeded[val.Count] = true;
                                }
                                // ok stays true only if all seven writes succeeded or were
                                // skipped.
                                foreach (bool pos in writeSucceeded)
                                {
                                    ok &= pos;
                                }
                                if (ok)
                                {
                                    // The panel is refreshed only after full success.
                                    Read_pq_ThreshPhaseAngles();
                                }
                            }
                        }
                        // Disposed on every path that reaches this line.
                        dlg.Dispose();
                    }
                    #endregion
                    #region Button w_pq_ThreshOvercurrents Click
                    else if (e.Node.Name == Properties.Resources.node_w_pq_ThreshOvercurrents)
                    {
                        UC_DataGrid uc_DataGrid = new UC_DataGrid();
                        DlgEdit dlg = new DlgEdit();
                        dlg.Controls[2].Controls.Add(uc_DataGrid);

                        #region Settings for overcurrents
                        GroupBox uc_gb = (GroupBox)uc_DataGrid.Controls[0];
                        uc_gb.Text = Properties.Resources.node_w_pq_ThreshOvercurrents_Text;

                        DataGridView dgv = (DataGridView)uc_DataGrid.Controls[0].Controls[0];
                        dgv.Columns.Add(new DataGridViewTextBoxColumn());
                        dgv.Columns.Add(new DataGridViewTextBoxColumn());
                        dgv.Columns[0].Name = Properties.Resources.uc_pq_FieldName; dgv.Columns[0].Width = 250;
                        dgv.Columns[1].Name = Properties.Resources.uc_pq_ValueOrThresh; dgv.Columns[1].Width = 150;
                        foreach (DataGridViewColumn column in dgv.Columns) column.SortMode = DataGridViewColumnSortMode.NotSortable;
                        // One read returns the four current thresholds and the time threshold.
                        List<_SML_Message> message = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_pq_ThreshOvercurrents_OBIS);
                        GetProcParameterResponse responseData = ReadProcParameter(message);
                        // Five rows: L1, L2, L3, N and the time threshold.
                        dgv.Rows.Add(5);
                        dgv.Rows[0].Cells[0].ReadOnly = true;
                        dgv.Rows[0].Cells[0].Value = Properties.Resources.uc_pq_Overcurrent_ThreshL1;
                        if (responseData == null) throw new Exception();
                        // The four current thresholds are unsigned period entries, unlike the
                        // signed voltage and angle thresholds. Child 4 is the time threshold.
                        dgv.Rows[0].Cells[1].Value = responseData.ParameterTree.ChildList[0].ParameterValue.SMLPeriodEntry.Value.UnsignedValue.Value;
                        dgv.Rows[1].Cells[0].ReadOnly = true;
                        dgv.Rows[1].Cells[0].Value = Properties.Resources.uc_pq_Overcurrent_ThreshL2;
                        if (responseData == null) throw new Exception();
                        dgv.Rows[1].Cells[1].Value = responseData.ParameterTree.ChildList[1].ParameterValue.SMLPeriodEntry.Value.UnsignedValue.Value;
                        dgv.Rows[2].Cells[0].ReadOnly = true;
                        dgv.Rows[2].Cells[0].Value = Properties.Resources.uc_pq_Overcurrent_ThreshL3;
                        if (responseData == null) throw new Exception();
                        dgv.Rows[2].Cells[1].Value = responseData.ParameterTree.ChildList[2].ParameterValue.SMLPeriodEntry.Value.UnsignedValue.Value;
                        dgv.Rows[3].Cells[0].ReadOnly = true;
                        dgv.Rows[3].Cells[0].Value = Properties.Resources.uc_pq_Overcurrent_ThreshN;
                        if (responseData == null) throw new Exception();
                        dgv.Rows[3].Cells[1].Value = responseData.ParameterTree.ChildList[3].ParameterValue.SMLPeriodEntry.Value.UnsignedValue.Value;
                        dgv.Rows[4].Cells[0].ReadOnly = true;
                        dgv.Rows[4].Cells[0].Value = Properties.Resources.uc_pq_Overcurrent_TimeThresh;
                        if (responseData == null) throw new Exception();
                        dgv.Rows[4].Cells[1].Value = responseData.ParameterTree.ChildList[4].ParameterValue.SMLValue.UnsignedValue.Value;

                        // A snapshot for the write loop, which sends only changed values.
                        List<object> actualValues = new List<object>();
                        foreach (DataGridViewRow row in dgv.Rows)
                        {
                            actualValues.Add(row.Cells[1].Value);
                        }

                        dgv.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                        uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                        // Due to the fact that the last grid cell does not have the correct height, the "can edit" option was disabled
                        dgv.Height = dgv.Rows.GetRowsHeight(DataGridViewElementStates.None) + dgv.ColumnHeadersHeight;
                        // The width is fitted to the columns.
                        dgv.Width = dgv.Columns.GetColumnsWidth(DataGridViewElementStates.None) + dgv.RowHeadersWidth + MARGIN_DATAGRID;
                        uc_gb.Size = new Size(dgv.Width + MARGIN_DATAGRID_FREE + MARGIN_GROUPBOX_BORDER, dgv.Height + MARGIN_GROUPBOX_TOP);
                        uc_gb.MinimumSize = uc_gb.Size;

                        dlg.Controls[2].Height = uc_gb.Height + MARGIN_GROUPBOX_BORDER;
                        dlg.Controls[2].Width = uc_gb.Width + MARGIN_GROUPBOX_BORDER;
                        dlg.Controls[2].MinimumSize = dlg.Controls[2].Size;
                        dlg.Height = uc_gb.Height + MARGIN_HEIGHT;
                        dlg.Width = uc_gb.Width + MARGIN_WIDTH;
                        dlg.MinimumSize = dlg.Size;

                        dgv.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        dlg.Controls[2].Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        uc_DataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                        dlg.StartPosition = FormStartPosition.CenterParent;
                        #endregion

                        // Modal; the grid keeps the edits after the dialog closes.
                        DialogResult result = dlg.ShowDialog();

                        dlg.StartPosition = FormStartPosition.Manual;

                        if (result == DialogResult.OK)
                        {
                            // Transfering to the safe array
                            List<UInt64> val = new List<UInt64>() { 0, 0, 0, 0 };
                            // Thresholds and time are all unsigned here; the time sits at index 4,
                            // which equals val.Count.
                            UInt64 timeValue = 0;
                            List<int> lowerbounds = new List<int>() { PQ_SETTINGS_THRESHOVERCURRENT_L1_MIN, PQ_SETTINGS_THRESHOVERCURRENT_L2_MIN, PQ_SETTINGS_THRESHOVERCURRENT_L3_MIN, PQ_SETTINGS_THRESHOVERCURRENT_N_MIN, PQ_SETTINGS_TIMETHRESHOVERCURRENT_MIN };
                            List<int> upperbounds = new List<int>() { PQ_SETTINGS_THRESHOVERCURRENT_L1_MAX, PQ_SETTINGS_THRESHOVERCURRENT_L2_MAX, PQ_SETTINGS_THRESHOVERCURRENT_L3_MAX, PQ_SETTINGS_THRESHOVERCURRENT_N_MAX, PQ_SETTINGS_TIMETHRESHOVERCURRENT_MAX };
                            List<string> object_names = new List<string>() { Properties.Resources.node_w_pq_ThreshOvercurrent_L1_OBIS, Properties.Resources.node_w_pq_ThreshOvercurrent_L2_OBIS, Properties.Resources.node_w_pq_ThreshOvercurrent_L3_OBIS, Properties.Resources.node_w_pq_ThreshOvercurrent_N_OBIS, Properties.Resources.node_w_pq_TimeThreshOvercurrent_OBIS };
                            bool ok = false;
                            while (!ok)
                            {
                                List<bool> possibleValues = new List<bool>() { false, false, false, false, false };
                                for (int index = 0; index < val.Count; index++)
                                {
                                    try
                                    {
                                        // Parse errors, including null cells and negative numbers,
                                        // leave the flag false through the empty catch.
                                        val[index] = UInt64.Parse(dgv.Rows[index].Cells[1].Value.ToString());
                                        if (val[index] >= (UInt64)lowerbounds[index] && val[index] <= (UInt64)upperbounds[index])
                                        {
                                            possibleValues[index] = true;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                try
                                {
                                    // The time row has its own parse and its own bounds at index
                                    // 4.
                                    timeValue = UInt64.Parse(dgv.Rows[val.Count].Cells[1].Value.ToString());
                                    if (timeValue >= (UInt64)lowerbounds[val.Count] && timeValue <= (UInt64)upperbounds[val.Count])
                                    {
                                        possibleValues[val.Count] = true;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                // ok is true only if all five flags are true.
                                ok = true;
                                foreach (bool pos in possibleValues)
                                {
                                    ok &= pos;
                                }
                                if (!ok)
                                {
                                    String erroroutput = Properties.Resources.msg_Boundaries_Values;
                                    for (int index = 0; index < possibleValues.Count; index++)
                                    {
                                        if (!possibleValues[index])
                                        {
                                            erroroutput += Environment.NewLine;
                                            // The failing rows are listed with their maximum and
                                            // minimum.
                                            erroroutput += String.Format(Properties.Resources.msg_Boundaries_Values_Template, dgv.Rows[index].Cells[0].Value, upperbounds[index], lowerbounds[index]);
                                        }
                                    }
                                    MessageBox.Show(erroroutput,
                                        Properties.Resources.msg_Attention,
                                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    // Shown again until valid or cancelled.
                                    result = dlg.ShowDialog();
                                    if (result == DialogResult.Cancel)
                                    {
                                        break;
                                    }
                                }
                            }
                            if (ok)
                            {
                                List<bool> writeSucceeded = new List<bool>() { false, false, false, false, false };
                                for (int index = 0; index < val.Count; index++)
                                {
                                    // A changed threshold goes out with the parent object, its own
                                    // name twice, and the scaler and unit constants for currents.
                                    if ((actualValues[index] == null) || (val[index] != (UInt64)actualValues[index]))
                                    {
                                        message = _SML_Message.Build_SetProcParameterRequest(
                                            Properties.Resources.node_r_pq_ThreshOvercurrents_OBIS,
                                            object_names[index],
                                            val[index],
                                            object_names[index],
                                            PQ_SETTINGS_THRESHCURRENTS_SCALER,
                                            PQ_SETTINGS_THRESHCURRENTS_SMLUNIT);
                                        writeSucceeded[index] = SendWriteRequest(message) == "";
                                    }
                                    else
                                    {
                                        writeSucceeded[index] = true;
                                    }
                                }
                                // The time threshold is written without a scaler or unit, and only
                                // when it changed.
                                if ((actualValues[val.Count] == null) || (timeValue != (UInt64)actualValues[val.Count]))
                                {
                                    message = _SML_Message.Build_SetProcParameterRequest(
                                        Properties.Resources.node_r_pq_ThreshOvercurrents_OBIS,
                                        object_names[val.Count],
                                        timeValue);
                                    writeSucceeded[val.Count] = SendWriteRequest(message) == "";
                                }
                                else
                                {
                                    writeSucceeded[val.Count] = true;
                                }
                                // ok stays true only if every write succeeded or was skipped.
                                foreach (bool pos in writeSucceeded)
                                {
                                    ok &= pos;
                                }
                                if (ok)
                                {
                                    // The panel is refreshed only after full success.
                                    Read_pq_ThreshOvercurrents();
                                }
                            }
                        }
                        // Disposed on every path that reaches this line.
                        dlg.Dispose();
                    }
                    #endregion
                    #region Button x_fim_EEG_SetAPL Click
                    else if (e.Node.Name == Properties.Resources.node_x_fim_EEG_SetAPL)
                    {
                        GetProcParameterResponse responseData;

                        // Check the Encoding first
                        List<_SML_Message> request = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_fim_OutputEncoding_OBIS);
                        if ((responseData = ReadProcParameter(request)) == null) throw new Exception();
                        // Setting the APL is allowed only when the encoding is 0.
                        if (responseData.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value == 0) // EEG
                        {
                            // The current level is read from the same object the selection is
                            // written to.
                            request = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_x_fim_EEG_SetAPL_OBIS);
                            if ((responseData = ReadProcParameter(request)) == null) throw new Exception();

                            UC_SingleDropDown uc_SingleDropDown = new UC_SingleDropDown();
                            DlgEdit dlg = new DlgEdit();
                            dlg.Controls[2].Controls.Add(uc_SingleDropDown);

                            GroupBox uc_gb = (GroupBox)uc_SingleDropDown.Controls[0];
                            uc_gb.Text = Properties.Resources.node_x_fim_EEG_SetAPL_Text;
                            ComboBox cb = (ComboBox)uc_SingleDropDown.Controls[0].Controls[0];

                            uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                            uc_gb.MinimumSize = uc_gb.Size;
                            dlg.Controls[2].Height = uc_gb.Height + MARGIN_GROUPBOX_BORDER;
                            dlg.Controls[2].Width = uc_gb.Width + MARGIN_GROUPBOX_BORDER;
                            dlg.Controls[2].MinimumSize = dlg.Controls[2].Size;
                            dlg.Height = uc_gb.Height + MARGIN_HEIGHT;
                            dlg.Width = uc_gb.Width + MARGIN_WIDTH;
                            dlg.MinimumSize = dlg.Size;

                            uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            uc_SingleDropDown.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            dlg.Controls[2].Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                            // Four levels; the item index, 0 to 3, is also the value that is sent.
                            cb.Items.Add(Properties.Resources.cbx_APL_Level0);
                            cb.Items.Add(Properties.Resources.cbx_APL_Level1);
                            cb.Items.Add(Properties.Resources.cbx_APL_Level2);
                            cb.Items.Add(Properties.Resources.cbx_APL_Level3);

                            // The device's value selects the item directly. A value above 3 makes
                            // the setter throw ArgumentOutOfRangeException into the common
                            // handler.
                            cb.SelectedIndex = (int)responseData.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;

                            dlg.StartPosition = FormStartPosition.CenterParent;
                            DialogResult result = dlg.ShowDialog();
                            dlg.StartPosition = FormStartPosition.Manual;
                            if (result == DialogResult.OK)
                            {
                                // The selected index is written as the level; the item texts are
                                // never sent.
                                request = _SML_Message.Build_SetProcParameterRequest(Properties.Resources.node_x_fim_EEG_SetAPL_OBIS, (UInt64)cb.SelectedIndex);
                                // Check the process parameter response
                                string res = SendWriteRequest(request);
                                // An empty result means success.
                                if (res == "")
                                {
                                    // The APL display is refreshed after a successful write.
                                    Read_r_fim_EEG_APL();
                                }
                                else if (!reportAttentionResponse(res))
                                {
                                    MessageBox.Show(Properties.Resources.msg_Error_Communication,
                                        Properties.Resources.msg_Error,
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                            // Disposed whether or not OK was chosen.
                            dlg.Dispose();
                        }
                        else
                        {
                            // Shown when the encoding is not 0.
                            MessageBox.Show(Properties.Resources.msg_fim_Encoding_EEG,
                                Properties.Resources.msg_Attention,
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                    #endregion
                    #region Button x_fim_EEG_SetRPC Click
                    else if (e.Node.Name == Properties.Resources.node_x_fim_EEG_SetRPC)
                    {
                        GetProcParameterResponse responseData;

                        // Check the Encoding first
                        List<_SML_Message> request = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_fim_OutputEncoding_OBIS);
                        if ((responseData = ReadProcParameter(request)) == null) throw new Exception();
                        // Setting the RPC is allowed only when the encoding is 0.
                        if (responseData.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value == 0) // EEG
                        {
                            // The current RPC level is read from the object that will receive the
                            // write.
                            request = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_x_fim_EEG_SetRPC_OBIS);
                            if ((responseData = ReadProcParameter(request)) == null) throw new Exception();

                            UC_SingleDropDown uc_SingleDropDown = new UC_SingleDropDown();
                            DlgEdit dlg = new DlgEdit();
                            dlg.Controls[2].Controls.Add(uc_SingleDropDown);

                            GroupBox uc_gb = (GroupBox)uc_SingleDropDown.Controls[0];
                            uc_gb.Text = Properties.Resources.node_x_fim_EEG_SetRPC_Text;
                            ComboBox cb = (ComboBox)uc_SingleDropDown.Controls[0].Controls[0];

                            uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                            uc_gb.MinimumSize = uc_gb.Size;
                            dlg.Controls[2].Height = uc_gb.Height + MARGIN_GROUPBOX_BORDER;
                            dlg.Controls[2].Width = uc_gb.Width + MARGIN_GROUPBOX_BORDER;
                            dlg.Controls[2].MinimumSize = dlg.Controls[2].Size;
                            dlg.Height = uc_gb.Height + MARGIN_HEIGHT;
                            dlg.Width = uc_gb.Width + MARGIN_WIDTH;
                            dlg.MinimumSize = dlg.Size;

                            uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            uc_SingleDropDown.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            dlg.Controls[2].Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                            // Three levels, item indices 0 to 2.
                            cb.Items.Add(Properties.Resources.cbx_RPC_Level0);
                            cb.Items.Add(Properties.Resources.cbx_RPC_Level1);
                            cb.Items.Add(Properties.Resources.cbx_RPC_Level2);

                            // A device value above 2 makes the setter throw into the common
                            // handler.
                            cb.SelectedIndex = (int)responseData.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;

                            dlg.StartPosition = FormStartPosition.CenterParent;
                            DialogResult result = dlg.ShowDialog();
                            dlg.StartPosition = FormStartPosition.Manual;
                            if (result == DialogResult.OK)
                            {
                                // The selected index is sent as the level.
                                request = _SML_Message.Build_SetProcParameterRequest(Properties.Resources.node_x_fim_EEG_SetRPC_OBIS, (UInt64)cb.SelectedIndex);
                                // Check the process parameter response
                                string res = SendWriteRequest(request);
                                if (res == "")
                                {
                                    // After success the RPC display is refreshed.
                                    Read_r_fim_EEG_RPC();
                                }
                                else if (!reportAttentionResponse(res))
                                {
                                    MessageBox.Show(Properties.Resources.msg_Error_Communication,
                                        Properties.Resources.msg_Error,
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                            // Disposed whether or not OK was chosen.
                            dlg.Dispose();
                        }
                        else
                        {
                            // Shown when the encoding is not 0.
                            MessageBox.Show(Properties.Resources.msg_fim_Encoding_EEG,
                                Properties.Resources.msg_Attention,
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                    #endregion
                    #region Button x_fim_bin_SetOutputsBinaryCoding Click
                    else if (e.Node.Name == Properties.Resources.node_x_fim_bin_SetOutputsBinaryCoding)
                    {
                        GetProcParameterResponse responseData;

                        // Check encoding first
                        List<_SML_Message> request = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_fim_OutputEncoding_OBIS);
                        if ((responseData = ReadProcParameter(request)) == null) throw new Exception();
                        // Setting the outputs directly is allowed only when the encoding is 1.
                        if (responseData.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value == 1) // BIN only
                        {
                            // The outputs' current state is read from the status object, while the
                            // write below goes to a different object name.
                            request = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_fim_StatusOutputs_OBIS);
                            if ((responseData = ReadProcParameter(request)) == null) throw new Exception();
                            UInt64 bitmask = responseData.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;

                            UC_DataGrid uc_DataGrid = new UC_DataGrid();
                            DlgEdit dlg = new DlgEdit();
                            dlg.Controls[2].Controls.Add(uc_DataGrid);

                            GroupBox uc_gb = (GroupBox)uc_DataGrid.Controls[0];
                            uc_gb.Text = Properties.Resources.node_x_fim_bin_SetOutputsBinaryCoding_Text;

                            // The dialog is sized from the group box before any grid columns are
                            // added, so its size comes from the user control's own layout.
                            uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                            uc_gb.MinimumSize = uc_gb.Size;
                            dlg.Controls[2].Height = uc_gb.Height + MARGIN_GROUPBOX_BORDER;
                            dlg.Controls[2].Width = uc_gb.Width + MARGIN_GROUPBOX_BORDER;
                            dlg.Controls[2].MinimumSize = dlg.Controls[2].Size;
                            dlg.Height = uc_gb.Height + MARGIN_HEIGHT;
                            dlg.Width = uc_gb.Width + MARGIN_WIDTH;
                            dlg.MinimumSize = dlg.Size;

                            uc_gb.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            uc_DataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            dlg.Controls[2].Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                            DataGridView dgv = (DataGridView)uc_DataGrid.Controls[0].Controls[0];
                            dgv.Columns.Add(new DataGridViewCheckBoxColumn());
                            dgv.Columns[0].Name = Properties.Resources.tbl_Output_1;
                            dgv.Columns.Add(new DataGridViewCheckBoxColumn());
                            dgv.Columns[1].Name = Properties.Resources.tbl_Output_2;
                            dgv.Columns.Add(new DataGridViewCheckBoxColumn());
                            dgv.Columns[2].Name = Properties.Resources.tbl_Output_3;
                            dgv.Columns.Add(new DataGridViewCheckBoxColumn());
                            dgv.Columns[3].Name = Properties.Resources.tbl_Output_4;
                            dgv.Columns.Add(new DataGridViewCheckBoxColumn());
                            dgv.Columns[4].Name = Properties.Resources.tbl_Output_5_NormallyOpen;
                            dgv.Columns.Add(new DataGridViewCheckBoxColumn());
                            dgv.Columns[5].Name = Properties.Resources.tbl_Output_6_NormallyOpen;
                            // Sorting is turned off, and a single row holds all six outputs.
                            foreach (DataGridViewColumn column in dgv.Columns) column.SortMode = DataGridViewColumnSortMode.NotSortable;
                            dgv.Rows.Add();
                            // Bits 0 to 5 give outputs 1 to 6; any higher bits are not shown.
                            for (int index = 0; index < 6; index++)
                            {
                                dgv.Rows[0].Cells[index].Value = ((bitmask & (UInt64)Math.Pow(2, index)) == 0) ? false : true;
                            }

                            dlg.StartPosition = FormStartPosition.CenterParent;
                            // Modal; the check boxes keep their edited state after the dialog
                            // closes.
                            DialogResult result = dlg.ShowDialog();
                            dlg.StartPosition = FormStartPosition.Manual;
                            if (result == DialogResult.OK)
                            {
                                // The mask is rebuilt from scratch, so any bit above 5 in the
                                // value read is sent as 0. For example, outputs 2 and 6 checked
                                // give 2 + 32 = 34.
                                bitmask = 0;
                                for (int index = 0; index < 6; index++)
                                {
                                    // A cell without a value counts as unchecked.
                                    if (dgv.Rows[0].Cells[index].Value != null && (bool)dgv.Rows[0].Cells[index].Value)
                                    {
                                        bitmask += (byte)Math.Pow(2, index);
                                    }
                                }
                                // The new mask is written as one unsigned value.
                                request = _SML_Message.Build_SetProcParameterRequest(Properties.Resources.node_x_fim_bin_SetOutputsBinaryCoding_OBIS, bitmask);
                                // Check the process parameter response
                                string res = SendWriteRequest(request);
                                if (res == "")
                                {
                                    // Refreshes with the same status read that the dialog was
                                    // filled from.
                                    Read_fim_StatusOutputs();
                                }
                                else if (!reportAttentionResponse(res))
                                {
                                    MessageBox.Show(Properties.Resources.msg_Error_Communication,
                                        Properties.Resources.msg_Error,
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                            // Disposed whether or not OK was chosen.
                            dlg.Dispose();
                        }
                        else
                        {
                            // Shown when the encoding is not 1.
                            MessageBox.Show(Properties.Resources.msg_fim_Encoding_bin,
                                Properties.Resources.msg_Attention,
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                    #endregion
                    #region Button x_pq_DeletePhaseFailureRegisters Click
                    else if (e.Node.Name == Properties.Resources.node_x_pq_DeletePhaseFailureRegisters)
                    {
                        // Nothing is sent unless the user answers Yes.
                        if (MessageBox.Show(Properties.Resources.question_ClearPhaseFailureRegisters,
                                            Properties.Resources.msg_Attention,
                                            MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                        {
                            // An execute request needs no value; only the object name is sent.
                            List<_SML_Message> request = _SML_Message.Build_ExecProcParameterRequest(Properties.Resources.node_x_pq_DeletePhaseFailureRegisters_OBIS);
                            string res = SendWriteRequest(request);
                            if (res == "")
                            {
                                // The success box has no title or icon, unlike the warning and
                                // error boxes.
                                MessageBox.Show(Properties.Resources.msg_DeletePhaseFailureRegisters_Success);
                            }
                            else if (!reportAttentionResponse(res))
                            {
                                // Shown only when reportAttentionResponse returns false.
                                MessageBox.Show(Properties.Resources.msg_Error_Communication,
                                    Properties.Resources.msg_Error,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                    #endregion
                    #region Button x_p_DeleteMDP Click
                    else if (e.Node.Name == Properties.Resources.node_x_p_DeleteMDP)
                    {
                        // The deletion is sent only after the user confirms with Yes.
                        if (MessageBox.Show(Properties.Resources.question_ClearMDP,
                                            Properties.Resources.msg_Attention,
                                            MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                        {
                            List<_SML_Message> request = _SML_Message.Build_ExecProcParameterRequest(Properties.Resources.node_x_p_DeleteMDP_OBIS);
                            // An empty result counts as success.
                            string res = SendWriteRequest(request);
                            if (res == "")
                            {
                                // Confirms that the request succeeded; nothing is shown in the
                                // right panel.
                                MessageBox.Show(Properties.Resources.msg_DeleteMDP_Success);
                            }
                            else if (!reportAttentionResponse(res))
                            {
                                // Shown only when reportAttentionResponse returns false.
                                MessageBox.Show(Properties.Resources.msg_Error_Communication,
                                    Properties.Resources.msg_Error,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                    #endregion
                    #region Button x_log_DeleteLogs Click
                    else if (e.Node.Name == Properties.Resources.node_x_log_DeleteLogs)
                    {
                        // The deletion requires a Yes answer.
                        if (MessageBox.Show(Properties.Resources.question_ClearLogs,
                                            Properties.Resources.msg_Attention,
                                            MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                        {
                            List<_SML_Message> request = _SML_Message.Build_ExecProcParameterRequest(Properties.Resources.node_x_log_DeleteLogs_OBIS);
                            // This deletion does not use SendWriteRequest; it inspects the raw
                            // responses itself.
                            responses = Communication.SendReceiveSMLMessage(request);

                            foreach (_SML_Message res in responses)
                            {
                                // Only an attention response with the OK code or the OK-with-delay
                                // code shows the success message. Any other answer, or no answer,
                                // ends without a message.
                                if (res.MessageBody.Count > 0 && res.MessageBody[0].GetType() == typeof(AttentionResponse))
                                {
                                    AttentionResponse attRes = (AttentionResponse)res.MessageBody[0];
                                    if (attRes.AttentionNo.Value == Properties.Resources.attentionRes_OK_OBIS ||
                                        attRes.AttentionNo.Value == Properties.Resources.attentionRes_OK_Delay_OBIS)
                                    {
                                        // One message is shown per matching response.
                                        MessageBox.Show(Properties.Resources.msg_DeleteLogs_Success);
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Every failure from any branch, including the deliberate throws after a null
                // read, shows this same message. The details go only to the log file.
                MessageBox.Show(Properties.Resources.msg_Error_Communication,
                                Properties.Resources.msg_Error,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                // File.AppendText creates the log file if it does not exist and appends to it
                // otherwise. The path comes from the resources; a relative path resolves against
                // the process's current directory.
                StreamWriter w = File.AppendText(Properties.Resources.file_log);
                // The message comes first, then the full exception text with its stack trace, and
                // blank lines separate one entry from the next.
                w.Write(ex.Message + Environment.NewLine + Environment.NewLine);
                w.Write(ex.ToString() + Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);
                // Close flushes and releases the file, so the next failure can append to it again.
                w.Flush();
                w.Close();
            }
        }
        #endregion
    }
}
