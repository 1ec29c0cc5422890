/*
 * Reads device parameters over SML, fills bitfield and parameter-set tables, and downloads the
 * measurement data profile block by block on a background worker. backgroundWorkerMDP_DoWork reads
 * the capture period, then sends one GetProfilePackRequest per time block and passes each reply to
 * fillProfileList. fillProfileList builds the grid columns once per download, guarded by the
 * shared HeadersSet flag, and appends rows for every reply, using Invoke to reach the UI thread
 * when needed. Progress goes to the modal DlgProgress through updateProgressDialog, and the
 * worker's completion handler closes it. Several methods find the grid by position as
 * Panel2.Controls[0].Controls[0].Controls[0], so the UC_DataGrid must be added to Panel2 before
 * the export button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using gridmodule_configtool.GUI.UserControls;
using gridmodule_configtool.Utilities;
using System.ComponentModel.Design;
using System.IO;
using gridmodule_configtool.SML_Communication;

namespace gridmodule_configtool.GUI
{
    /// <summary> 
    /// main form
    /// </summary> 
    public partial class DlgMain : Form
    {
        /*----------------------------------------------private methods---------------------------------------------*/
        /// <summary>
        /// Sends SML request to get an integer value from a period child (e.g. Softstart2_StartCondition)
        /// </summary>
        /// <param name="OBISCodes">List of OBIS codes leading to the Value</param>
        /// <returns>the integer value</returns>
        private int GetIntSMLPeriodChildValue(List<String> OBISCodes)
        {
            // Returns 0 when no GetProcParameterResponse arrives, so a missing reply cannot be
            // told apart from a real value of 0.
            Value SMLValue = GetSMLPeriodChildValue(OBISCodes);
            if (SMLValue != null)
                return SMLValue.IntegerValue.Value;
            else
                return 0;
        }

        /// <summary>
        /// Sends SML request to get a UInt64 value from a period child (e.g. Softstart2_StartCondition)
        /// </summary>
        /// <param name="OBISCodes">List of OBIS codes leading to the Value</param>
        /// <returns>the UInt64 value</returns>
        private UInt64 GetUInt64SMLPeriodChildValue(List<String> OBISCodes)
        {
            // As with the integer variant, 0 stands for both "no reply" and a real value of 0.
            Value SMLValue = GetSMLPeriodChildValue(OBISCodes);
            if (SMLValue != null)
                return SMLValue.UnsignedValue.Value;
            else
                return 0;
        }

        /// <summary>
        /// Sends SML request to get a UInt64 value from a child (e.g. Referencing/Value, Periodic_Status_Info)
        /// </summary>
        /// <param name="OBISCodes">List of OBIS codes leading to the Value</param>
        /// <returns>the UInt64 value</returns>
        private UInt64 GetUInt64SMLChildValue(List<String> OBISCodes)
        {
            // Reads the plain SMLValue of the child node rather than a period entry; 0 is returned
            // when no matching reply arrives.
            Value SMLValue = GetSMLChildValue(OBISCodes);
            if (SMLValue != null)
                return SMLValue.UnsignedValue.Value;
            else
                return 0;
        }

        /// <summary>
        /// Sends SML request to get a string value from a node
        /// (this does not need to know the resulting OBIS code in a list)
        /// </summary>
        /// <param name="OBISCode">the request OBIS code</param>
        /// <returns>the string value</returns>
        private String GetStringSMLValue(String OBISCode)
        {
            // An empty string is returned when no matching reply arrives, which cannot be told
            // apart from an empty value on the device.
            Value SMLValue = GetValue(OBISCode);
            if (SMLValue != null)
                return SMLValue.OctetStringValue.Value;
            else
                return "";
        }

        /// <summary>
        /// Sends SML request to get an SMLValue from a node 
        /// (e.g. Nominal Voltage, Softstart parameterized Nodes (Period Node must be included), PeriodIDX)
        /// </summary>
        /// <param name="OBISCode">the request OBIS code</param>
        /// <returns>the SML Value</returns>
        private Value GetValue(String OBISCode)
        {
            // Builds the request from a single OBIS code and returns the node's own value, not a
            // period entry.
            List<_SML_Message> request = _SML_Message.Build_GetProcParameterRequest(OBISCode);
            List<_SML_Message> response = SML_Communication.Communication.SendReceiveSMLMessage(request);

            // The first message whose first body entry is exactly a GetProcParameterResponse is
            // used, and other messages in the reply are skipped. GetType() is compared for
            // equality, so a derived response type would not match.
            foreach (_SML_Message SMLResponse in response)
            {
                if ((SMLResponse.MessageBody.Count > 0) && (SMLResponse.MessageBody[0].GetType() == typeof(GetProcParameterResponse)))
                {
                    return ((GetProcParameterResponse)SMLResponse.MessageBody[0]).ParameterTree.ParameterValue.SMLValue;
                }
            }
            return null;
        }

        /// <summary>
        /// Sends SML request to get an SMLValue from a child 
        /// (e.g. GDR_Individual_Bias1, Referencing, Periodic_Status_Info)
        /// </summary>
        /// <param name="OBISCodes">List of OBIS codes leading to the SML Value</param>
        /// <returns>the SML Value</returns>
        private Value GetSMLChildValue(List<String> OBISCodes)
        {
            // Same exchange as GetValue, but the request is built from the whole OBIS path to a
            // child node.
            List<_SML_Message> request = _SML_Message.Build_GetProcParameterRequest(OBISCodes);
            List<_SML_Message> response = SML_Communication.Communication.SendReceiveSMLMessage(request);

            foreach (_SML_Message SMLResponse in response)
            {
                if ((SMLResponse.MessageBody.Count > 0) && (SMLResponse.MessageBody[0].GetType() == typeof(GetProcParameterResponse)))
                {
                    return ((GetProcParameterResponse)SMLResponse.MessageBody[0]).ParameterTree.ParameterValue.SMLValue;
                }
            }
            return null;
        }

        /// <summary>
        /// Sends SML request to get a Value from a period child 
        /// (e.g. Softstart2_StartCondition)
        /// </summary>
        /// <param name="OBISCodes">List of OBIS codes leading to the Value</param>
        /// <returns>the Value</returns>
        private Value GetSMLPeriodChildValue(List<String> OBISCodes)
        {
            // The request is built from the OBIS path, but the reply is read through the period
            // entry rather than the plain value.
            List<_SML_Message> request = _SML_Message.Build_GetProcParameterRequest(OBISCodes);
            List<_SML_Message> response = SML_Communication.Communication.SendReceiveSMLMessage(request);

            foreach (_SML_Message SMLResponse in response)
            {
                if ((SMLResponse.MessageBody.Count > 0) && (SMLResponse.MessageBody[0].GetType() == typeof(GetProcParameterResponse)))
                {
                    // Period children carry their data in SMLPeriodEntry, so the value is taken
                    // from there instead of ParameterValue.SMLValue.
                    return ((GetProcParameterResponse)SMLResponse.MessageBody[0]).ParameterTree.ParameterValue.SMLPeriodEntry.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// fills a 3-column (Bit, Function, Value) table with data
        /// </summary>
        /// <param name="value">the Corresponding Value to the bit</param>
        /// <param name="table">the output table</param>
        /// <param name="rowIndex">the index of the row to use</param>
        /// <param name="bit">number of the bit</param>
        /// <param name="description">description of the bit</param>
        /// <param name="valueWhenBitSet">the text to display when the bit is set</param>
        /// <param name="valueWhenBitCleared">the text to display when the bit is cleared</param>
        private void SetTableValue(UInt64 value, DataGridView table, int rowIndex, int bit, String description, String valueWhenBitSet, String valueWhenBitCleared)
        {
            // The row must already exist and the grid must have at least three columns: bit
            // number, function text and state text.
            table.Rows[rowIndex].Cells[0].Value = bit;
            table.Rows[rowIndex].Cells[1].Value = description;
            // The mask is 2 to the power of bit. For bit 3 the mask is 8, so value 0x0A (binary
            // 1010) gives 8, which is nonzero, and the set text is shown.
            if ((value & (UInt64)Math.Pow(2, bit)) != 0)
                table.Rows[rowIndex].Cells[2].Value = valueWhenBitSet;
            else
                table.Rows[rowIndex].Cells[2].Value = valueWhenBitCleared;
        }

        /// <summary>
        /// fills a row of a 3-column (Bit, Function, Value) table, to show that this bit in a bitfield is not in use
        /// </summary>
        /// <param name="table">the output table</param>
        /// <param name="rowIndex">the index of the row to use</param>
        /// <param name="bit">number of the bit</param>
        private void SetTableEmptyBit(DataGridView table, int rowIndex, int bit)
        {
            // Each of the three cells is grayed with system colours so unused bits stand out from
            // rows filled by SetTableValue.
            table.Rows[rowIndex].Cells[0].Value = bit;
            table.Rows[rowIndex].Cells[0].Style.ForeColor = System.Drawing.SystemColors.GrayText;
            table.Rows[rowIndex].Cells[0].Style.BackColor = System.Drawing.SystemColors.Control;

            table.Rows[rowIndex].Cells[1].Value = Properties.Resources.tbl_NotUsed;
            table.Rows[rowIndex].Cells[1].Style.ForeColor = System.Drawing.SystemColors.GrayText;
            table.Rows[rowIndex].Cells[1].Style.BackColor = System.Drawing.SystemColors.Control;

            table.Rows[rowIndex].Cells[2].Value = Properties.Resources.tbl_NotUsed;
            table.Rows[rowIndex].Cells[2].Style.ForeColor = System.Drawing.SystemColors.GrayText;
            table.Rows[rowIndex].Cells[2].Style.BackColor = System.Drawing.SystemColors.Control;
        }

        /// <summary>
        /// fills a row of a 3-column (Bit, Function, Value) table, to show that these bits in a bitfield are not in use
        /// </summary>
        /// <param name="table">the output table</param>
        /// <param name="rowIndex">the index of the row to use</param>
        /// <param name="bitBegin">number of the first bit</param>
        /// <param name="bitEnd">number of the last bit</param>
        private void SetTableEmptyRange(DataGridView table, int rowIndex, int bitBegin, int bitEnd)
        {
            // The bit column shows the range as text, so bitBegin 8 and bitEnd 15 give "8-15" in a
            // single row.
            table.Rows[rowIndex].Cells[0].Value = bitBegin + "-" + bitEnd;
            table.Rows[rowIndex].Cells[0].Style.ForeColor = System.Drawing.SystemColors.GrayText;
            table.Rows[rowIndex].Cells[0].Style.BackColor = System.Drawing.SystemColors.Control;

            table.Rows[rowIndex].Cells[1].Value = Properties.Resources.tbl_NotUsed;
            table.Rows[rowIndex].Cells[1].Style.ForeColor = System.Drawing.SystemColors.GrayText;
            table.Rows[rowIndex].Cells[1].Style.BackColor = System.Drawing.SystemColors.Control;

            table.Rows[rowIndex].Cells[2].Value = Properties.Resources.tbl_NotUsed;
            table.Rows[rowIndex].Cells[2].Style.ForeColor = System.Drawing.SystemColors.GrayText;
            table.Rows[rowIndex].Cells[2].Style.BackColor = System.Drawing.SystemColors.Control;
        }

        /// <summary>
        /// Set Server ID to often ignored default to improve the device's SML communication performance
        /// </summary>
        /// <param name="parameterSetBlock">SML Block to manipulate</param>
        private void SetServerIDDefault(List<_SML_Message> parameterSetBlock)
        {
            // MessageBody[0] is read for every message, so each message in the block must have at
            // least one body entry. Only OpenRequest and SetProcParameterRequest get the default
            // server ID. Other message types are left unchanged, and the objects are changed in
            // place inside the caller's list.
            for (int i = 0; i < parameterSetBlock.Count; i++)
            {
                if (parameterSetBlock[i].MessageBody[0].GetType() == typeof(OpenRequest))
                {
                    ((OpenRequest)parameterSetBlock[i].MessageBody[0]).ServerId.Value = SERVERID_DEFAULT;
                }
                else if (parameterSetBlock[i].MessageBody[0].GetType() == typeof(SetProcParameterRequest))
                {
                    ((SetProcParameterRequest)parameterSetBlock[i].MessageBody[0]).ServerId.Value = SERVERID_DEFAULT;
                }
            }
        }

        private void beendenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Ends the whole application from the menu item.
            Application.Exit();
        }

        void setProfileHeaders(GetProfilePackResponse response)
        {
            DataGridView table = new DataGridView();
            UC_DataGrid myUC = new UC_DataGrid();
            // The control fills the panel below a 30-pixel strip. The export button stays at its
            // default position in that strip.
            myUC.Width = this.splitContainerConfiguration.Panel2.Width;
            myUC.Height = this.splitContainerConfiguration.Panel2.Height - 30;
            myUC.Top = 30;
            // Anchoring on all four sides makes the grid resize with the panel.
            myUC.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            //Button MDP Export
            Button exportButton = new Button();
            exportButton.Text = Properties.Resources.mdp_Export;
            exportButton.Width = 300;
            exportButton.Click += new EventHandler(exportToExcel);


            // The grid control is added first so it is Controls[0], which exportToExcel and
            // writeProfileEntries rely on to find the table.
            this.splitContainerConfiguration.Panel2.Controls.Add(myUC);
            //Button MDP Export
            this.splitContainerConfiguration.Panel2.Controls.Add(exportButton);
            // UC_DataGrid is expected to hold a GroupBox as its first child, with the grid as that
            // group box's first child.
            GroupBox myGroupBox = (GroupBox)myUC.Controls[0];
            myGroupBox.Text = Properties.Resources.node_r_p_MDP_Text;
            table = (DataGridView)myUC.Controls[0].Controls[0];
            // The first three columns are fixed: computed PC time, device seconds index, and a
            // button for the status word. Profile values start at column 3.
            table.Columns.Add(new DataGridViewTextBoxColumn());
            table.Columns[0].Name = Properties.Resources.tbl_Time; //time will be added here
            table.Columns.Add(new DataGridViewTextBoxColumn());
            table.Columns[1].Name = Properties.Resources.tbl_SecondsIndex;
            // Every button shows the same column text. The status word itself is kept in each
            // cell's Tag by writeProfileEntries.
            table.Columns.Add(new DataGridViewButtonColumn());
            table.Columns[2].Name = Properties.Resources.node_r_StatusWord_Text;
            ((DataGridViewButtonColumn)table.Columns[2]).Text = Properties.Resources.tbl_StatusWord_Show;
            ((DataGridViewButtonColumn)table.Columns[2]).UseColumnTextForButtonValue = true;


            // One column is added per profile header, at index i + 3. Its name is looked up under
            // "MDP_" plus the object name, and ResourceManager.GetString returns null when no such
            // resource exists.
            for (int i = 0; i < response.HeaderList.Count; i++)
            {
                table.Columns.Add(new DataGridViewTextBoxColumn());
                //write header name with resources manager
                table.Columns[i + 3].Name = Properties.Resources.ResourceManager.GetString("MDP_" + response.HeaderList[i].ObjName.Value);
            }
            ResizeTableWithSettings(table, Utilities.Settings.Instance.TableWidths_MDP);
            ResizeTableWithoutSettings(table, Utilities.Settings.Instance.TableWidths_MDP);
            // The handlers are attached after the initial resizing, so setting the stored widths
            // does not raise ResizeColumnMDP.
            table.CellContentClick += new DataGridViewCellEventHandler(ShowStatusWord);
            table.ColumnWidthChanged += new DataGridViewColumnEventHandler(ResizeColumnMDP);
        }
        /// <summary>
        /// export to excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void exportToExcel(Object sender, EventArgs e)
        {
            var userDialog = new System.Windows.Forms.SaveFileDialog();
            userDialog.Filter = Properties.Resources.file_txt;
            System.Windows.Forms.DialogResult result = userDialog.ShowDialog();

            // Nothing is written when the dialog is cancelled.
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // The writer is released on every way out, so a failed export leaves no locked file.
                    using (StreamWriter fileWriter = new StreamWriter(userDialog.FileName))
                    {

                        // Found by position, so this exports whichever grid was built last: the
                        // profile table or the parameter-set table.
                        DataGridView table = (DataGridView)this.splitContainerConfiguration.Panel2.Controls[0].Controls[0].Controls[0];

                        // Writes a header line of column names, each followed by a tab, so every
                        // line ends with a trailing tab.
                        for (int i = 0; i < table.Columns.Count; i++)
                        {
                            fileWriter.Write(table.Columns[i].Name + "\t");
                        }
                        fileWriter.Write(Environment.NewLine);

                        for (int i = 0; i < table.Rows.Count; i++)
                        {
                            for (int j = 0; j < table.Columns.Count; j++)
                            {
                                // Button cells export their Tag, which holds the status word,
                                // instead of the shared button caption.
                                if (table.Rows[i].Cells[j] is DataGridViewButtonCell)
                                {
                                    fileWriter.Write(table.Rows[i].Cells[j].Tag + "\t");
                                }
                                else
                                {
                                    // A null cell value concatenates as an empty string, so empty
                                    // cells still get their tab separator.
                                    fileWriter.Write(table.Rows[i].Cells[j].Value + "\t");
                                }
                            }
                            fileWriter.Write(Environment.NewLine);
                        }
                        fileWriter.Flush();
                        fileWriter.Close();
                    }
                    // Reached only when every write succeeded. Any exception, such as a file that
                    // cannot be opened, goes to the catch block and its error message instead.
                    MessageBox.Show(Properties.Resources.msg_ExportSucceeded);
                }
                catch
                {
                    MessageBox.Show(Properties.Resources.msg_ExportFailed, Properties.Resources.msg_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        void writeProfileEntries(GetProfilePackResponse response)
        {
            // Rows are appended after those written for earlier blocks, so baseRow is the first
            // free row index.
            DataGridView table = (DataGridView)this.splitContainerConfiguration.Panel2.Controls[0].Controls[0].Controls[0];

            int baseRow = table.Rows.Count;
            // DataGridViewRowCollection.Add(int) throws when the count is below 1, hence the guard
            // for an empty period list.
            if (response.PeriodList.Count > 0) table.Rows.Add(response.PeriodList.Count);
            for (int i = 0; i < response.PeriodList.Count; i++)
            {
                // Age of the entry in device seconds. For example, ActTime 10000 and entry 9400
                // give 600, so the row shows the PC's current time minus ten minutes.
                long timeDifference = response.ActTime.SecIndex.Value - response.PeriodList[i].ValTime.SecIndex.Value;
                table.Rows[i + baseRow].Cells[0].Value = DateTime.Now.AddSeconds(-timeDifference).ToString();
                table.Rows[i + baseRow].Cells[1].Value = response.PeriodList[i].ValTime.SecIndex.Value.ToString();
                // The status word is stored in Tag rather than Value, so the cell shows only the
                // button. ShowStatusWord and the export read it from Tag.
                table.Rows[i + baseRow].Cells[2].Tag = response.PeriodList[i].Status.Value;

                for (int j = 0; j < response.PeriodList[i].ValueList.Count; j++)
                {
                    // Each raw integer is scaled by 10 to the header's scaler. For example, scaler
                    // -1 and raw value 2305 give 230.5. ValueList must line up with HeaderList,
                    // and each index j + 3 must be an existing column.
                    table.Rows[i + baseRow].Cells[j + 3].Value = (Math.Pow(10, response.HeaderList[j].Scaler.Value) * response.PeriodList[i].ValueList[j].Value.IntegerValue.Value).ToString();
                }
            }
        }

        private void createParameterSetTable()
        {
            /*Create Profile Table*/
            splitContainerConfiguration.Panel2.Controls.Clear();
            // Panel2 is cleared first, so this grid control becomes Controls[0], as
            // writeParameterBlockEntry and exportToExcel expect.
            UC_DataGrid myUC = new UC_DataGrid();
            myUC.Width = this.splitContainerConfiguration.Panel2.Width;
            myUC.Height = this.splitContainerConfiguration.Panel2.Height - 30;
            myUC.Top = 30;
            myUC.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            Button exportButton = new Button();
            exportButton.Text = Properties.Resources.mdp_Export;
            exportButton.Width = 300;
            exportButton.Click += new EventHandler(exportToExcel);

            this.splitContainerConfiguration.Panel2.Controls.Add(myUC);
            this.splitContainerConfiguration.Panel2.Controls.Add(exportButton);
            GroupBox myGroupBox = (GroupBox)myUC.Controls[0];
            myGroupBox.Text = Properties.Resources.node_ps;
            DataGridView table = (DataGridView)myUC.Controls[0].Controls[0];
            // Read-only because the table only displays a parameter set.
            table.ReadOnly = true;

            table.Columns.Add(new DataGridViewTextBoxColumn());
            table.Columns.Add(new DataGridViewTextBoxColumn());
            table.Columns[0].Name = Properties.Resources.uc_pq_FieldName;
            table.Columns[0].Width = 250;
            table.Columns[1].Name = Properties.Resources.tbl_Value;
            table.Columns[1].Width = 200;
        }

        private void writeParameterBlockEntry(String name, Object value)
        {
            // Relies on createParameterSetTable having built this grid. Each call appends one name
            // and value row at the end.
            DataGridView table = (DataGridView)this.splitContainerConfiguration.Panel2.Controls[0].Controls[0].Controls[0];

            table.Rows.Add(1);
            table.Rows[table.Rows.Count - 1].Cells[0].Value = name;
            table.Rows[table.Rows.Count - 1].Cells[1].Value = value;

            // The start-condition row is recognised by its display name. For this name, value must
            // be a boxed UInt64, or the cast throws InvalidCastException.
            if (name == Properties.Resources.tbl_Softstart_StartConditionVoltageLevel)
            {
                UInt64 state = ((UInt64)value);
                // States 0 to 2 are replaced by text with a colour: red on white-text for critical
                // undervoltage, yellow for undervoltage, green for nominal. Any other state keeps
                // its raw number.
                if (state <= 2 && state >= 0)
                {
                    switch (state)
                    {
                        case 0: // crit undervoltage
                            table.Rows[table.Rows.Count - 1].Cells[1].Value = Properties.Resources.tbl_Softstart_CritUndervoltage;
                            table.Rows[table.Rows.Count - 1].Cells[1].Style.BackColor = Color.Red;
                            table.Rows[table.Rows.Count - 1].Cells[1].Style.ForeColor = Color.White;
                            break;
                        case 1: // undervoltage
                            table.Rows[table.Rows.Count - 1].Cells[1].Value = Properties.Resources.tbl_Softstart_Undervoltage;
                            table.Rows[table.Rows.Count - 1].Cells[1].Style.BackColor = Color.Yellow;
                            table.Rows[table.Rows.Count - 1].Cells[1].Style.ForeColor = Color.Black;
                            break;
                        case 2: // nominal voltage
                            table.Rows[table.Rows.Count - 1].Cells[1].Value = Properties.Resources.tbl_Softstart_NominalVoltage;
                            table.Rows[table.Rows.Count - 1].Cells[1].Style.BackColor = Color.Green;
                            table.Rows[table.Rows.Count - 1].Cells[1].Style.ForeColor = Color.White;
                            break;
                        default:
                            break;
                    }
                }
            }

        }


        /// <summary>
        /// Returns a resource status string. The first profile reply is processed and yields
        /// msg_Success, two attention codes map to their own messages, and anything else, including
        /// an empty list, yields msg_Error_Communication.
        /// </summary>
        private String fillProfileList(List<_SML_Message> returnMessage)
        {
            List<int> scalers = new List<int>();
            GetProfilePackResponse resMessage = null;

            SetProfileHeadersDelegate setProfileHeadersD;
            writeProfileEntriesDelegate writeProfileEntriesD;

            foreach (_SML_Message currMessage in returnMessage)
            {
                if ((currMessage.MessageBody.Count > 0) && (currMessage.MessageBody[0].GetType() == typeof(GetProfilePackResponse)))
                {
                    resMessage = (GetProfilePackResponse)currMessage.MessageBody[0];

                    foreach (_SML_ProfObjHeaderEntry head in resMessage.HeaderList)
                    {
                        scalers.Add(head.Scaler.Value);
                    }

                    // HeadersSet is reset by backgroundWorkerMDP_DoWork, so columns are built only
                    // from the first reply of each download.
                    if (!HeadersSet)
                    {
                        scalers = new List<int>();
                        // Invoke runs the call on the UI thread and waits for it, so the columns
                        // exist before the entries are written below.
                        if (splitContainerConfiguration.InvokeRequired)
                        {
                            setProfileHeadersD = new SetProfileHeadersDelegate(setProfileHeaders);
                            Invoke(setProfileHeadersD, resMessage);
                        }
                        else
                        {
                            setProfileHeaders(resMessage);
                        }
                        // Set only after the headers were built, so a later reply in the same
                        // download skips straight to writing rows.
                        HeadersSet = true;
                    }

                    // Rows must be added on the UI thread. Invoke blocks the worker until they are
                    // in the grid.
                    if (splitContainerConfiguration.InvokeRequired)
                    {
                        writeProfileEntriesD = new writeProfileEntriesDelegate(writeProfileEntries);
                        Invoke(writeProfileEntriesD, resMessage);
                    }
                    else
                    {
                        writeProfileEntries(resMessage);
                    }
                    // Only the first profile reply in the message list is used; the method returns
                    // here.
                    return Properties.Resources.msg_Success;
                }
                else if ((currMessage.MessageBody.Count > 0) && (currMessage.MessageBody[0].GetType() == typeof(AttentionResponse))
                    && (((AttentionResponse)currMessage.MessageBody[0]).AttentionNo.Value == Properties.Resources.attentionRes_NoProfileEntry_OBIS))
                {
                    // The attention number is compared as a string with the resource value.
                    // backgroundWorkerMDP_DoWork stops the download on this result.
                    return Properties.Resources.msg_NoProfileEntry;
                }
                else if ((currMessage.MessageBody.Count > 0) && (currMessage.MessageBody[0].GetType() == typeof(AttentionResponse))
                   && (((AttentionResponse)currMessage.MessageBody[0]).AttentionNo.Value == Properties.Resources.attentionRes_NoProfileEntriesInRange_OBIS))
                {
                    // This result does not stop the download. The worker goes on with the next
                    // block.
                    return Properties.Resources.msg_NoProfileEntriesInRange;
                }
            }
            // Reached when no message matched, including when the list is empty.
            return Properties.Resources.msg_Error_Communication;
        }


        /// <summary>
        /// DlgProgress controls are addressed by index: 0 is the progress text, 1 the percent
        /// label, 2 and 3 the save-path controls, and 6 the progress bar.
        /// </summary>
        private void initializeProgressDialog(String title, String progressText, bool savePathVisible, String progressEnd)
        {
            progressDialog = new DlgProgress();
            progressDialog.Text = title;
            progressDialog.Controls[2].Visible = savePathVisible;
            progressDialog.Controls[3].Visible = savePathVisible;
            ((Label)progressDialog.Controls[1]).Text = "0%";
            ((Label)progressDialog.Controls[0]).Text = String.Format(progressText, "1", progressEnd);
            // ShowDialog blocks the calling thread until the dialog is closed, which
            // backgroundWorkerMDP_RunWorkerCompleted does.
            progressDialog.ShowDialog();
        }

        private void updateProgressDialog(String savePath, String progressText, String progress, String progressEnd, String progressInPercent)
        {
            ((Label)progressDialog.Controls[2]).Text = savePath;
            ((Label)progressDialog.Controls[1]).Text = progressInPercent;
            ((Label)progressDialog.Controls[0]).Text = String.Format(progressText, progress, progressEnd);
            // Takes the integer part of the percentage text. "33.33%" in a culture using a period
            // gives 33, and "50%" gives 50. The same culture formatted the text in the worker, so
            // the separators match.
            if (progressInPercent.IndexOf(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator) != -1)
                ((ProgressBar)progressDialog.Controls[6]).Value = int.Parse(progressInPercent.Substring(0, progressInPercent.IndexOf(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)));
            else
                ((ProgressBar)progressDialog.Controls[6]).Value = int.Parse(progressInPercent.Substring(0, progressInPercent.IndexOf('%')));
        }

        /// <summary>
        /// Reads the profile over [beginTime, endTime] in chunks of MDPBlocksCount capture periods
        /// each. The device's range includes both ends, so a full block ends one second before the
        /// next one begins and no entry is read twice. Example: MDPBlocksCount 10,
        /// capture period 60 and a range of 1300 seconds give blocks of 600 seconds, so 1300/600 =
        /// 2 with a remainder, which makes 3 blocks.
        /// </summary>
        private void backgroundWorkerMDP_DoWork(object sender, DoWorkEventArgs e)
        {
            // Any failure, including a missing capture-period reply or a division by zero when
            // captPeriod is 0, ends in the catch block, which sets the communication-error result
            // and writes to the log.
            try
            {
                List<_SML_Message> message = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_r_p_MDPCapturePeriod_OBIS);
                GetProcParameterResponse responseCP = ReadProcParameter(message);
                int captPeriod = 1;
                // A missing reply is turned into an exception so it takes the logging path in the
                // catch block.
                if (responseCP == null)
                    throw new Exception();
                captPeriod = (int)responseCP.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;

                List<_SML_Message> input;

                // e.Argument must be a List<long> holding the begin and end of the range in device
                // seconds.
                long beginTime = ((List<long>)e.Argument)[0];
                long endTime = ((List<long>)e.Argument)[1];
                long currentProgress = 1;
                // blockCount is rounded up. When begin equals end it is 0, the loop does not run,
                // and e.Result stays null.
                long blockCount = (endTime - beginTime) / ((Settings.Instance.MDPBlocksCount) * captPeriod);
                if ((endTime - beginTime) % (Settings.Instance.MDPBlocksCount * captPeriod) != 0)
                    blockCount++;
                // CanceledByUser is checked before each block, so a cancel takes effect after the
                // current request completes.
                CanceledByUser = false;
                // Cleared so the first reply of this download builds the grid columns.
                HeadersSet = false;

                for (long j = beginTime; j < endTime && !CanceledByUser; j += (Settings.Instance.MDPBlocksCount) * captPeriod)
                {
                    // The last block ends exactly at endTime. Other blocks end one second before
                    // the next begins. With the summary's numbers, the blocks are begin to
                    // begin+599, begin+600 to begin+1199, and begin+1200 to begin+1300.
                    if ((endTime - j) <= Settings.Instance.MDPBlocksCount * captPeriod)
                        input = _SML_Message.Build_GetProfilePackRequest(Properties.Resources.node_r_p_MDP_OBIS, j, endTime);
                    else
                        input = _SML_Message.Build_GetProfilePackRequest(Properties.Resources.node_r_p_MDP_OBIS, j, j + ((Settings.Instance.MDPBlocksCount) * captPeriod) - 1);

                    List<_SML_Message> returnMessage = SML_Communication.Communication.SendReceiveSMLMessage(input);

                    // An empty reply leaves e.Result as set by the previous block.
                    if (returnMessage.Count > 0)
                        e.Result = fillProfileList(returnMessage);
                    // Only "no profile entry" stops the loop. "No entries in range" and
                    // communication errors go on to the next block.
                    if ((String)e.Result == Properties.Resources.msg_NoProfileEntry)
                        break;

                    // Capped at blockCount, so the step shown never exceeds the total.
                    if (currentProgress < blockCount)
                        currentProgress++;


                    if (splitContainerConfiguration.InvokeRequired)
                    {
                        updateProgressDialogDelegate updateProgressDialogD = new updateProgressDialogDelegate(updateProgressDialog);
                        // The percentage counts completed blocks. With 3 blocks, after the first
                        // one currentProgress is 2 and the text is 100/3 × 1 = "33.33%". Empty
                        // savePath and progressText clear those labels.
                        Invoke(updateProgressDialogD, "", "", currentProgress.ToString(), blockCount.ToString(), String.Format("{0:0.##}%", (100.0 / blockCount) * (currentProgress - 1)));
                    }
                    else
                    {
                        updateProgressDialog("", "", currentProgress.ToString(), blockCount.ToString(), String.Format("{0:0.##}%", (100.0 / blockCount) * (currentProgress - 1)));
                    }

                }
            }
            catch (Exception ex)
            {
                // File.AppendText creates the log file if it does not exist, and each failure is
                // appended after earlier ones.
                e.Result = Properties.Resources.msg_Error_Communication;
                StreamWriter fileWriter = File.AppendText(Properties.Resources.file_log);
                fileWriter.Write(ex.Message + Environment.NewLine + Environment.NewLine);
                fileWriter.Write(ex.ToString() + Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);
                fileWriter.Flush();
                fileWriter.Close();
            }
        }
        private void backgroundWorkerMDP_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Closed, not disposed: disposing it inside its own ShowDialog leaves the main window
            // disabled (Mono).
            progressDialog.Close();
            // Only the "no profile entry" result is reported here. Success and other results show
            // no message.
            if ((String)e.Result == Properties.Resources.msg_NoProfileEntry)
            {
                MessageBox.Show(Properties.Resources.msg_NoProfileEntry, Properties.Resources.msg_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
