/*
 * Reads power-quality parameters and a firmware-update log from the device over SML and shows each
 * one as a read-only table in the right-hand panel of the configuration split container. Each read
 * method builds a request from an OBIS code held in Resources, sends it through ReadProcParameter
 * or ReadProfile, and throws if no response arrives. It then creates a UC_DataGrid, reaches its
 * group box and grid by child index, and fills rows straight from the response tree. Column widths
 * in the parameter tables are fitted to their contents and then frozen. The log table instead
 * takes its widths from Settings.Instance, and its ColumnWidthChanged handlers write any later
 * width change back there. ShowStatusWord decodes a 64-bit status word, kept in a button cell's
 * Tag, into a modal dialog table.
 */
using gridmodule_configtool.SML_Communication;
using gridmodule_configtool.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using gridmodule_configtool.GUI.UserControls;
using gridmodule_configtool.Properties;
using Settings = gridmodule_configtool.Utilities.Settings;

namespace gridmodule_configtool.GUI
{
    public partial class DlgMain : Form
    {
        #region Values
        /// <summary>
        /// Shows the five overcurrent thresholds of one parameter read. The caller must be ready
        /// for an exception, because a missing response is reported only by throwing.
        /// </summary>
        private void Read_pq_ThreshOvercurrents()
        {
            List<_SML_Message> GetPQRequest = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_pq_ThreshOvercurrents_OBIS);
            GetProcParameterResponse GetPQResponse = ReadProcParameter(GetPQRequest);

            // A null response throws a bare Exception with no message. Nothing has been added to
            // the panel at that point, so the panel is left as it was.
            if (GetPQResponse == null)
            {
                throw new Exception();
            }
            else
            {
                //UC_DataGrid holt sich die größen aus dem splitcontainer2.panel2
                UC_DataGrid _Table = new UC_DataGrid();
                //Width of jumper
                _Table.Width = this.splitContainerConfiguration.Panel2.Width;
                //Height of jumper* of splittercontainer*/
                _Table.Height = this.splitContainerConfiguration.Panel2.Height;
                // The grid first takes the panel's current size, and anchoring it on all four
                // sides then keeps it stretched to the panel when the form is resized. Existing
                // children of Panel2 are not removed here.
                _Table.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                this.splitContainerConfiguration.Panel2.Controls.Add(_Table);

                // Details
                GroupBox _Group = (GroupBox)_Table.Controls[0];
                // The casts assume the group box is the first child of UC_DataGrid and the grid is
                // the first child of the group box. If that layout changes, these casts throw
                // InvalidCastException.
                _Group.Text = Resources.node_r_pq_ThreshOvercurrents_Text;

                DataGridView _Table_ = (DataGridView)(_Group.Controls[0]);
                //make table not editable
                _Table_.ReadOnly = true;

                //Create 2 coloumns
                _Table_.Columns.Add(new DataGridViewTextBoxColumn());
                _Table_.Columns.Add(new DataGridViewTextBoxColumn());

                //Save the width of the collumns
                List<int> ColumnWidth = new List<int>();

                //1.name, 2. Autmatic resizing, 3. save automatic size


                _Table_.Columns[0].Name = Resources.uc_pq_FieldName;
                // AllCells autosizing is switched on before the rows are filled, so the widths
                // captured further down fit the longest label and value.
                _Table_.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                _Table_.Columns[1].Name = Resources.uc_pq_ValueOrThresh;
                _Table_.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

                //Add 5 infoboxes - for the 5 parameterset
                _Table_.Rows.Add(5);

                _Table_.Rows[0].Cells[0].Value = Resources.uc_pq_Overcurrent_ThreshL1;
                // The first four children are read through SMLPeriodEntry.Value and the fifth
                // through SMLValue. ChildList must have at least five entries, or the indexer
                // throws ArgumentOutOfRangeException.
                _Table_.Rows[0].Cells[1].Value = GetPQResponse.ParameterTree.ChildList[0].ParameterValue.SMLPeriodEntry.Value.UnsignedValue.Value;
                _Table_.Rows[1].Cells[0].Value = Resources.uc_pq_Overcurrent_ThreshL2;
                _Table_.Rows[1].Cells[1].Value = GetPQResponse.ParameterTree.ChildList[1].ParameterValue.SMLPeriodEntry.Value.UnsignedValue.Value;
                _Table_.Rows[2].Cells[0].Value = Resources.uc_pq_Overcurrent_ThreshL3;
                _Table_.Rows[2].Cells[1].Value = GetPQResponse.ParameterTree.ChildList[2].ParameterValue.SMLPeriodEntry.Value.UnsignedValue.Value;
                _Table_.Rows[3].Cells[0].Value = Resources.uc_pq_Overcurrent_ThreshN;
                _Table_.Rows[3].Cells[1].Value = GetPQResponse.ParameterTree.ChildList[3].ParameterValue.SMLPeriodEntry.Value.UnsignedValue.Value;
                _Table_.Rows[4].Cells[0].Value = Resources.uc_pq_Overcurrent_TimeThresh;
                _Table_.Rows[4].Cells[1].Value = GetPQResponse.ParameterTree.ChildList[4].ParameterValue.SMLValue.UnsignedValue.Value;

                //Memory the width of the Columnwidth befor resizing
                ColumnWidth.Add(_Table_.Columns[0].Width);
                // The widths are taken only after all five rows hold their values, so they are the
                // fitted widths, not the initial defaults.
                ColumnWidth.Add(_Table_.Columns[1].Width);

                //Stop autm. calculation of the width of the Columns
                _Table_.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                // Turning autosizing off lets the user drag the columns; while AllCells is active,
                // the column width follows the cell contents.
                _Table_.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;

                //Set the width again - saved befor
                _Table_.Columns[0].Width = ColumnWidth[0];
                // Writing the saved fitted widths back explicitly keeps each column at the size it
                // had before autosizing was turned off.
                _Table_.Columns[1].Width = ColumnWidth[1];
            }
        }
        /// <summary>
        /// Same steps as the overcurrent table, but with eight rows: durations per phase and for
        /// all phases in rows 0 to 3, then counts in rows 4 to 7. Every value here is read through
        /// SMLValue.
        /// </summary>
        private void Read_pq_PhaseFailures()
        {
            List<_SML_Message> GetPQRequest = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_pq_PhaseFailures_OBIS);
            GetProcParameterResponse GetPQResponse = ReadProcParameter(GetPQRequest);

            if (GetPQResponse == null)
            {
                // As with the overcurrent read, a missing response ends in an exception before any
                // control is created.
                throw new Exception();
            }
            else
            {
                //UC_DataGrid holt sich die größen aus dem splitcontainer2.panel2
                UC_DataGrid _Table = new UC_DataGrid();
                //Width of jumper
                _Table.Width = this.splitContainerConfiguration.Panel2.Width;
                //Height of jumper* of splittercontainer*/
                _Table.Height = this.splitContainerConfiguration.Panel2.Height;
                _Table.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                this.splitContainerConfiguration.Panel2.Controls.Add(_Table);

                // Details
                GroupBox _Group = (GroupBox)_Table.Controls[0];
                _Group.Text = Resources.node_r_pq_PhaseFailures_Text;

                DataGridView _Table_ = (DataGridView)(_Group.Controls[0]);
                //make table not editable
                _Table_.ReadOnly = true;

                //Create 2 coloumns
                _Table_.Columns.Add(new DataGridViewTextBoxColumn());
                _Table_.Columns.Add(new DataGridViewTextBoxColumn());

                //Save the width of the collumns
                List<int> ColumnWidth = new List<int>();

                //1.name, 2. Autmatic resizing, 3. save automatic size


                _Table_.Columns[0].Name = Resources.uc_pq_FieldName;
                _Table_.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                _Table_.Columns[1].Name = Resources.uc_pq_ValueOrThresh;
                _Table_.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

                //Add 8 infoboxes - for the 8 parameterfileds
                _Table_.Rows.Add(8);

                _Table_.Rows[0].Cells[0].Value = Resources.uc_pq_PhaseFailure_Duration_L1;
                // ChildList needs at least eight entries, one for each row, in the order the
                // labels are listed.
                _Table_.Rows[0].Cells[1].Value = GetPQResponse.ParameterTree.ChildList[0].ParameterValue.SMLValue.UnsignedValue.Value;
                _Table_.Rows[1].Cells[0].Value = Resources.uc_pq_PhaseFailure_Duration_L2;
                _Table_.Rows[1].Cells[1].Value = GetPQResponse.ParameterTree.ChildList[1].ParameterValue.SMLValue.UnsignedValue.Value;
                _Table_.Rows[2].Cells[0].Value = Resources.uc_pq_PhaseFailure_Duration_L3;
                _Table_.Rows[2].Cells[1].Value = GetPQResponse.ParameterTree.ChildList[2].ParameterValue.SMLValue.UnsignedValue.Value;
                _Table_.Rows[3].Cells[0].Value = Resources.uc_pq_PhaseFailure_Duration_ALL;
                _Table_.Rows[3].Cells[1].Value = GetPQResponse.ParameterTree.ChildList[3].ParameterValue.SMLValue.UnsignedValue.Value;
                _Table_.Rows[4].Cells[0].Value = Resources.uc_pq_PhaseFailure_Count_L1;
                _Table_.Rows[4].Cells[1].Value = GetPQResponse.ParameterTree.ChildList[4].ParameterValue.SMLValue.UnsignedValue.Value;
                _Table_.Rows[5].Cells[0].Value = Resources.uc_pq_PhaseFailure_Count_L2;
                _Table_.Rows[5].Cells[1].Value = GetPQResponse.ParameterTree.ChildList[5].ParameterValue.SMLValue.UnsignedValue.Value;
                _Table_.Rows[6].Cells[0].Value = Resources.uc_pq_PhaseFailure_Count_L3;
                _Table_.Rows[6].Cells[1].Value = GetPQResponse.ParameterTree.ChildList[6].ParameterValue.SMLValue.UnsignedValue.Value;
                _Table_.Rows[7].Cells[0].Value = Resources.uc_pq_PhaseFailure_Count_ALL;
                _Table_.Rows[7].Cells[1].Value = GetPQResponse.ParameterTree.ChildList[7].ParameterValue.SMLValue.UnsignedValue.Value;

                //Memory the width of the Columnwidth befor resizing
                ColumnWidth.Add(_Table_.Columns[0].Width);
                // The widths are captured after all eight rows are filled, so they reflect the
                // fitted size.
                ColumnWidth.Add(_Table_.Columns[1].Width);

                //Stop autm. calculation of the width of the Columns
                _Table_.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                _Table_.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;

                //Set the width again - saved befor
                _Table_.Columns[0].Width = ColumnWidth[0];
                // The fitted widths are restored after autosizing is switched off, so the columns
                // stay fitted but can still be dragged.
                _Table_.Columns[1].Width = ColumnWidth[1];
            }
        }
        /// <summary>
        /// Shows the firmware-update log as a table with one row per period entry. A null response
        /// throws. A response with an empty HeaderList returns without adding anything to the panel
        /// and without an error.
        /// </summary>
        private void Read_log_FWUpdate()
        {
            List<_SML_Message> GetLogRequest = _SML_Message.Build_GetProfilePackRequest(Resources.node_r_log_LogFirmwareUpdate_OBIS);
            GetProfilePackResponse GetLog = ReadProfile(GetLogRequest);

            if (GetLog == null)
            {
                throw new Exception();
            }
            else
            {
                if (GetLog.HeaderList.Count > 0)
                {
                    UInt32 SecIndex = GetLog.ActTime.SecIndex.Value;

                    //UC_DataGrid holt sich die größen aus dem splitcontainer2.panel2
                    UC_DataGrid _Table = new UC_DataGrid();
                    _Table.Width = this.splitContainerConfiguration.Panel2.Width;
                    _Table.Height = this.splitContainerConfiguration.Panel2.Height;
                    _Table.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                    this.splitContainerConfiguration.Panel2.Controls.Add(_Table);

                    GroupBox _Group = (GroupBox)(_Table.Controls[0]);
                    _Group.Text = Resources.node_r_log_LogFirmwareUpdate_Text;

                    // table
                    DataGridView _Table_ = (DataGridView)(_Group.Controls[0]);
                    //cannot write in Logs
                    _Table_.ReadOnly = true;
                    // Create columns
                    _Table_.Columns.Add(new DataGridViewTextBoxColumn());
                    _Table_.Columns[0].Name = Resources.tbl_Index;

                    // A button column shows the same caption in every row. The actual status word
                    // sits in the cell's Tag, and ShowStatusWord finds this column by comparing
                    // names, so the Name set on the next line must stay equal to
                    // Resources.node_r_StatusWord_Text.
                    _Table_.Columns.Add(new DataGridViewButtonColumn());
                    _Table_.Columns[1].Name = Resources.node_r_StatusWord_Text;
                    ((DataGridViewButtonColumn)_Table_.Columns[1]).Text = Resources.tbl_StatusWord_Show;
                    ((DataGridViewButtonColumn)_Table_.Columns[1]).UseColumnTextForButtonValue = true;

                    _Table_.Columns.Add(new DataGridViewTextBoxColumn());
                    _Table_.Columns[2].Name = Resources.tbl_FW_VersionString;

                    _Table_.Columns.Add(new DataGridViewTextBoxColumn());
                    _Table_.Columns[3].Name = Resources.tbl_FW_VerificationCounter;

                    _Table_.Columns.Add(new DataGridViewTextBoxColumn());
                    _Table_.Columns[4].Name = Resources.tbl_FW_Signature;

                    // Create rows; Rows.Add refuses a count of 0, so a log without entries yet
                    // shows an empty table
                    if (GetLog.PeriodList.Count > 0) _Table_.Rows.Add(GetLog.PeriodList.Count);

                    // Saved widths are applied before the ColumnWidthChanged handler is attached.
                    // That way, applying them does not feed back into the same Settings array.
                    ResizeTableWithSettings(_Table_, Settings.Instance.TableWidths_LogFirmwareUpdate);

                    _Table_.CellContentClick += ShowStatusWord;
                    // Once attached, every width change is stored, including changes caused by
                    // autosizing while rows are filled. So a column set to autosize in Settings
                    // can end up stored with its fitted width.
                    _Table_.ColumnWidthChanged += ResizeColumnLogFirmwareUpdate;

                    // The rows already exist from Rows.Add, so row index i matches period entry i.
                    // Each entry needs at least three values: octet strings at positions 0 and 2
                    // and an unsigned value at position 1.
                    for (int i = 0; i < GetLog.PeriodList.Count; i++)
                    {
                        // The index column shows the entry's ValTime seconds index as text.
                        _Table_.Rows[i].Cells[0].Value = GetLog.PeriodList[i].ValTime.SecIndex.Value.ToString();
                        // The status is kept in Tag rather than Value, because the button column
                        // displays its fixed caption instead of the cell value.
                        _Table_.Rows[i].Cells[1].Tag = GetLog.PeriodList[i].Status.Value;
                        _Table_.Rows[i].Cells[2].Value = GetLog.PeriodList[i].ValueList[0].Value.OctetStringValue.Value;
                        _Table_.Rows[i].Cells[3].Value = GetLog.PeriodList[i].ValueList[1].Value.UnsignedValue.Value;
                        _Table_.Rows[i].Cells[4].Value = GetLog.PeriodList[i].ValueList[2].Value.OctetStringValue.Value;
                    }
                    // Runs after filling, so any column that autosized to its contents is frozen
                    // at its fitted width and becomes draggable.
                    ResizeTableWithoutSettings(_Table_, Settings.Instance.TableWidths_LogFirmwareUpdate);
                }
            }
        }
        #endregion Values

        #region Resize_Column_neu
        /// <summary>
        /// Each ResizeColumn handler stores the new width of the changed column in its table's
        /// Settings array, at the column's index. The array needs an entry for every column, or the
        /// handler throws IndexOutOfRangeException from inside the grid event.
        /// </summary>
        private void ResizeColumnMDP(object sender, DataGridViewColumnEventArgs e)
        {
            Settings.Instance.TableWidths_MDP[e.Column.Index] = e.Column.Width;
        }
        private void ResizeColumnLogOverUndervoltage(object sender, DataGridViewColumnEventArgs e)
        {
            Settings.Instance.TableWidths_LogOverUndervoltage[e.Column.Index] = e.Column.Width;
        }
        private void ResizeColumnLogPhaseFailure(object sender, DataGridViewColumnEventArgs e)
        {
            Settings.Instance.TableWidths_LogPhaseFailure[e.Column.Index] = e.Column.Width;

        }
        private void ResizeColumnLogPhaseAngleMonitor(object sender, DataGridViewColumnEventArgs e)
        {
            Settings.Instance.TableWidths_LogPhaseAngleMonitor[e.Column.Index] = e.Column.Width;
        }
        private void ResizeColumnLogOvercurrent(object sender, DataGridViewColumnEventArgs e)
        {
            Settings.Instance.TableWidths_LogOvercurrent[e.Column.Index] = e.Column.Width;
        }
        private void ResizeColumnLogIOStatusChange(object sender, DataGridViewColumnEventArgs e)
        {
            Settings.Instance.TableWidths_LogIOStatusChange[e.Column.Index] = e.Column.Width;
        }
        private void ResizeColumnLogPlugAndPlay(object sender, DataGridViewColumnEventArgs e)
        {
            Settings.Instance.TableWidths_LogPlugAndPlay[e.Column.Index] = e.Column.Width;
        }
        /// <summary>
        /// Attached in Read_log_FWUpdate. It keeps TableWidths_LogFirmwareUpdate in step with the
        /// five columns of the firmware-update log.
        /// </summary>
        private void ResizeColumnLogFirmwareUpdate(object sender, DataGridViewColumnEventArgs e)
        {
            Settings.Instance.TableWidths_LogFirmwareUpdate[e.Column.Index] = e.Column.Width;
        }
        private void ResizeColumnLogBridging(object sender, DataGridViewColumnEventArgs e)
        {
            Settings.Instance.TableWidths_LogBridging[e.Column.Index] = e.Column.Width;
        }
        /// <summary>
        /// Applies saved widths column by column. A value of zero or more sets a fixed width, and a
        /// negative value switches that column to AllCells autosizing. Example: {-1, 120} autosizes
        /// column 0 and sets column 1 to 120 pixels.
        /// </summary>
        private void ResizeTableWithSettings(DataGridView table, int[] tableSizes)
        {
            // If the array is shorter than the column count, the loop stops at the first missing
            // index. Columns before it keep the widths already applied, and the rest keep their
            // defaults.
            try
            {
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    if (tableSizes[i] >= 0)
                    {
                        table.Columns[i].Width = tableSizes[i];
                    }
                    else
                    {
                        table.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    }
                }
            }
            catch (IndexOutOfRangeException ex)
            {
                // AppendText creates the log file if it does not exist. The exception is written
                // to it, and then the table is shown anyway.
                System.IO.StreamWriter file = System.IO.File.AppendText(Resources.file_log);
                file.Write(ex.Message + Environment.NewLine + Environment.NewLine);
                // Writes the full exception text, stack included, after the short message, with
                // blank lines separating it from the next entry.
                file.Write(ex.ToString() + Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);
                file.Flush();
                file.Close();
            }
        }
        /// <summary>
        /// Freezes every column at whatever width it has now. For columns that were autosizing,
        /// this is their fitted width, and afterwards the user can resize them.
        /// </summary>
        private void ResizeTableWithoutSettings(DataGridView table, int[] tableSizes)
        {
            int ColumnSize = 0;
            foreach (DataGridViewColumn column in table.Columns)
            {
                ColumnSize = column.Width;
                // The width is read before autosizing is turned off, then written back, so the
                // column keeps that width with AutoSizeMode set to None.
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                column.Width = ColumnSize;
            }
        }
        #endregion Resize_Column_neu



        #region miscellanious
        /// <summary>
        /// Colors a voltage-level combo box by its selected index: 0 gives red with white text, 1
        /// gives yellow with black text, and 2 gives green with white text. Any other index,
        /// including -1 when nothing is selected, leaves the current colors in place. The sender
        /// must be a ComboBox, or the casts throw.
        /// </summary>
        private void AdaptVoltageLevelComboBoxColor(object sender, EventArgs e)
        {
            //after the value from the threshold list was selected: change the comboboxcolor
            switch (((ComboBox)sender).SelectedIndex)
            {
                case 0:
                    ((ComboBox)sender).BackColor = Color.Red;
                    ((ComboBox)sender).ForeColor = Color.White;
                    break;
                case 1:
                    ((ComboBox)sender).BackColor = Color.Yellow;
                    ((ComboBox)sender).ForeColor = Color.Black;
                    break;
                case 2:
                    ((ComboBox)sender).BackColor = Color.Green;
                    ((ComboBox)sender).ForeColor = Color.White;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles clicks only in the status-word column, matched by Name. Header clicks arrive
        /// with RowIndex -1 and are ignored.
        /// </summary>
        private void ShowStatusWord(object sender, DataGridViewCellEventArgs e)
        {
            if (((DataGridView)sender).Columns[e.ColumnIndex].Name == Resources.node_r_StatusWord_Text)
            {
                if (e.RowIndex >= 0)
                {
                    // The cast unboxes the Tag, so the Tag must hold a boxed UInt64. Any other
                    // stored type throws InvalidCastException.
                    UInt64 StatusWord = (UInt64)((DataGridView)sender).Rows[e.RowIndex].Cells[e.ColumnIndex].Tag;

                    UC_DataGrid UserControl = new UC_DataGrid();
                    DlgEdit dlg = new DlgEdit();
                    dlg.Text = Resources.node_r_StatusWord_Text;
                    // After the first child of DlgEdit is removed, the remaining children shift
                    // down. The old second child becomes index 0 and gets the close caption, and
                    // index 1 becomes the container that hosts the grid. This depends on DlgEdit's
                    // control order.
                    dlg.Controls.RemoveAt(0);
                    dlg.Controls[0].Text = Resources.dlg_Close;
                    dlg.Controls[1].Controls.Add(UserControl);
                    GroupBox _Group = (GroupBox)UserControl.Controls[0];
                    DataGridView _Table_ = (DataGridView)(_Group.Controls[0]);
                    _Table_.ReadOnly = true;

                    _Table_.Columns.Add(new DataGridViewTextBoxColumn());
                    _Table_.Columns.Add(new DataGridViewTextBoxColumn());
                    _Table_.Columns.Add(new DataGridViewTextBoxColumn());

                    _Table_.Columns[0].Name = Resources.tbl_StatusWord_Bit;
                    _Table_.Columns[0].Width = 50;
                    _Table_.Columns[1].Name = Resources.uc_pq_FieldName;
                    _Table_.Columns[1].Width = 200;
                    _Table_.Columns[2].Name = Resources.tbl_Value;
                    _Table_.Columns[2].Width = 250;

                    // Creates 36 rows, indices 0 to 35, matching the row indices used by the calls
                    // below.
                    _Table_.Rows.Add(36);

                    SetTableValue(StatusWord, _Table_, 0, 7, Resources.tbl_StatusWord_GridModule, Resources.ModuleType_GridModule, "");
                    // The third argument of each call is the row index. Row 0 covers bits 0 to 7
                    // together, so its bit cell is overwritten with the range text after
                    // SetTableValue.
                    _Table_.Rows[0].Cells[0].Value = "0-7";
                    SetTableValue(StatusWord, _Table_, 1, 8, Resources.tbl_StatusWord_FatalError, Resources.statusWord_FatalError, "");
                    SetTableValue(StatusWord, _Table_, 2, 9, Resources.tbl_StatusWord_Watchdog, Resources.tbl_StatusWord_Watchdog_Description, "");
                    SetTableEmptyBit(_Table_, 3, 10);
                    SetTableValue(StatusWord, _Table_, 4, 11, Resources.tbl_StatusWord_ReactiveEnergy, Resources.tbl_StatusWord_ReactiveEnergy_calculated, Resources.tbl_StatusWord_ReactiveEnergy_measured);
                    SetTableValue(StatusWord, _Table_, 5, 12, Resources.tbl_StatusWord_BMSynch, Resources.tbl_Yes, Resources.tbl_No);
                    SetTableEmptyRange(_Table_, 6, 13, 15);
                    SetTableValue(StatusWord, _Table_, 7, 16, Resources.tbl_StatusWord_CritOvervoltage_L1, Resources.tbl_Yes, Resources.tbl_No);
                    SetTableValue(StatusWord, _Table_, 8, 17, Resources.tbl_StatusWord_Overvoltage_L1, Resources.tbl_Yes, Resources.tbl_No);
                    SetTableValue(StatusWord, _Table_, 9, 18, Resources.tbl_StatusWord_Undervoltage_L1, Resources.tbl_Yes, Resources.tbl_No);
                    SetTableValue(StatusWord, _Table_, 10, 19, Resources.tbl_StatusWord_CritUndervoltage_L1, Resources.tbl_Yes, Resources.tbl_No);
                    SetTableValue(StatusWord, _Table_, 11, 20, Resources.tbl_StatusWord_PhaseFailure_L1, Resources.tbl_Yes, Resources.tbl_No);
                    SetTableValue(StatusWord, _Table_, 12, 21, Resources.tbl_StatusWord_CritOvervoltage_L2, Resources.tbl_Yes, Resources.tbl_No);
                    SetTableValue(StatusWord, _Table_, 13, 22, Resources.tbl_StatusWord_Overvoltage_L2, Resources.tbl_Yes, Resources.tbl_No);
                    SetTableValue(StatusWord, _Table_, 14, 23, Resources.tbl_StatusWord_Undervoltage_L2, Resources.tbl_Yes, Resources.tbl_No);
                    SetTableValue(StatusWord, _Table_, 15, 24, Resources.tbl_StatusWord_CritUndervoltage_L2, Resources.tbl_Yes, Resources.tbl_No);
                    SetTableValue(StatusWord, _Table_, 16, 25, Resources.tbl_StatusWord_PhaseFailure_L2, Resources.tbl_Yes, Resources.tbl_No);
                    SetTableValue(StatusWord, _Table_, 17, 26, Resources.tbl_StatusWord_CritOvervoltage_L3, Resources.tbl_Yes, Resources.tbl_No);
                    SetTableValue(StatusWord, _Table_, 18, 27, Resources.tbl_StatusWord_Overvoltage_L3, Resources.tbl_Yes, Resources.tbl_No);
                    SetTableValue(StatusWord, _Table_, 19, 28, Resources.tbl_StatusWord_Undervoltage_L3, Resources.tbl_Yes, Resources.tbl_No);
                    SetTableValue(StatusWord, _Table_, 20, 29, Resources.tbl_StatusWord_CritUndervoltage_L3, Resources.tbl_Yes, Resources.tbl_No);
                    SetTableValue(StatusWord, _Table_, 21, 30, Resources.tbl_StatusWord_PhaseFailure_L3, Resources.tbl_Yes, Resources.tbl_No);
                    SetTableValue(StatusWord, _Table_, 22, 31, Resources.tbl_Output_1, Resources.tbl_On, Resources.tbl_Off);
                    SetTableValue(StatusWord, _Table_, 23, 32, Resources.tbl_Output_2, Resources.tbl_On, Resources.tbl_Off);
                    SetTableValue(StatusWord, _Table_, 24, 33, Resources.tbl_Output_3, Resources.tbl_On, Resources.tbl_Off);
                    SetTableValue(StatusWord, _Table_, 25, 34, Resources.tbl_Output_4, Resources.tbl_On, Resources.tbl_Off);
                    SetTableValue(StatusWord, _Table_, 26, 35, Resources.tbl_Output_5_NormallyOpen, Resources.tbl_On, Resources.tbl_Off);
                    // Rows 26 and 27 both read bit 35 with opposite texts for the normally-open
                    // and normally-closed forms. Row 27's bit cell is then blanked so the bit
                    // number appears only once; rows 28 and 29 do the same for bit 36.
                    SetTableValue(StatusWord, _Table_, 27, 35, Resources.tbl_Output_5_NormallyClosed, Resources.tbl_Off, Resources.tbl_On);
                    _Table_.Rows[27].Cells[0].Value = "";
                    SetTableValue(StatusWord, _Table_, 28, 36, Resources.tbl_Output_6_NormallyOpen, Resources.tbl_On, Resources.tbl_Off);
                    SetTableValue(StatusWord, _Table_, 29, 36, Resources.tbl_Output_6_NormallyClosed, Resources.tbl_Off, Resources.tbl_On);
                    _Table_.Rows[29].Cells[0].Value = "";
                    SetTableValue(StatusWord, _Table_, 30, 37, Resources.tbl_Input_1, Resources.tbl_On, Resources.tbl_Off);
                    SetTableValue(StatusWord, _Table_, 31, 38, Resources.tbl_Input_2, Resources.tbl_On, Resources.tbl_Off);
                    SetTableValue(StatusWord, _Table_, 32, 39, Resources.tbl_Input_3, Resources.tbl_On, Resources.tbl_Off);
                    SetTableValue(StatusWord, _Table_, 33, 40, Resources.tbl_Input_4, Resources.tbl_On, Resources.tbl_Off);
                    SetTableValue(StatusWord, _Table_, 34, 41, Resources.tbl_Input_5, Resources.tbl_On, Resources.tbl_Off);
                    // Covers the unused upper bits 42 to 63 in one row, the row after index 34.
                    SetTableEmptyRange(_Table_, 35, 42, 63);

                    // Anchors are set to Top and Left while the sizes below are applied, so
                    // resizing the group box and dialog does not stretch the grid. At the end, all
                    // four anchors are restored so everything grows with the dialog.
                    _Table_.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                    _Group.Anchor = AnchorStyles.Top | AnchorStyles.Left;

                    _Table_.Height = 444;
                    // Width is the sum of the column widths (50 + 200 + 250 = 500) plus the row
                    // header width plus 19 pixels. For example, a 41-pixel row header gives 560.
                    _Table_.Width = _Table_.Columns.GetColumnsWidth(DataGridViewElementStates.None) + _Table_.RowHeadersWidth + 19;
                    // The group box wraps the grid with the MARGIN constants, and each MinimumSize
                    // is set to the starting size, so the dialog cannot shrink smaller than the
                    // full table.
                    _Group.Size = new Size(_Table_.Width + MARGIN_DATAGRID_FREE, _Table_.Height + MARGIN_GROUPBOX_TOP);
                    _Group.MinimumSize = _Group.Size;
                    dlg.Controls[1].Height = _Group.Height + 6;
                    // The host container is made 6 pixels larger than the group box in both
                    // directions.
                    dlg.Controls[1].Width = _Group.Width + 6;
                    dlg.Controls[1].MinimumSize = dlg.Controls[1].Size;
                    dlg.Height = _Group.Height + MARGIN_HEIGHT;
                    dlg.Width = _Group.Width + MARGIN_WIDTH;
                    dlg.MinimumSize = dlg.Size;

                    _Table_.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    _Group.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    dlg.Controls[1].Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    UserControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                    // The dialog opens centered over its parent and blocks until it is closed.
                    // After that it is disposed, so each click builds a new dialog.
                    dlg.StartPosition = FormStartPosition.CenterParent;
                    dlg.ShowDialog();
                    dlg.StartPosition = FormStartPosition.Manual;
                    dlg.Dispose();
                }
            }
        }


        #endregion miscellanious

        /// <summary>
        /// Returns the unsigned value read for an OBIS code, or 0 when GetValue returns null. So a
        /// failed read looks the same as a real zero.
        /// </summary>
        private UInt64 GetUInt64SMLValue(string OBISCode)
        {
            Value SMLValue = GetValue(OBISCode);
            if (SMLValue != null)
            {
                return SMLValue.UnsignedValue.Value;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Signed counterpart of GetUInt64SMLValue: it reads IntegerValue instead, and it also
        /// returns 0 when GetValue finds nothing.
        /// </summary>
        private Int32 GetIntSMLValue(string OBISCode)
        {
            Value SMLValue = GetValue(OBISCode);
            if (SMLValue != null)
            {
                return SMLValue.IntegerValue.Value;
            }
            else
            {
                return 0;
            }
        }



    }
}
