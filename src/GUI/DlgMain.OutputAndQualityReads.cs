/*
 * Reads configuration and status parameters from the device over SML and shows each one as a
 * read-only view inside Panel2 of the main dialog's configuration splitter. Each method builds a
 * GetProcParameter request for one OBIS resource and sends it through ReadProcParameter. It throws
 * when no response comes back, and only then builds controls and adds them to
 * splitContainerConfiguration.Panel2. Bit-field values are unpacked bit by bit into on/off images,
 * one column per output, while threshold sets are read from fixed positions in the response's
 * child list. The views are built from the UC_DataGrid and UC_SingleValue user controls, reaching
 * their inner GroupBox and grid or text box by child index.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;
using smllib;

using gridmodule_configtool.SML_Communication;
using gridmodule_configtool.GUI.UserControls;
using gridmodule_configtool.Properties;

namespace gridmodule_configtool.GUI
{
    public partial class DlgMain : Form
    {
        /// <summary>
        /// Shows the softstart output settings only when the device reports binary output encoding.
        /// It makes three reads in sequence (encoding, default status output, softstart
        /// combinations) before creating any control, so a failed read throws without leaving a
        /// half-built view. The default output byte fills a one-row table, and the combinations
        /// string is split into five bytes that fill a five-row table.
        /// </summary>
        private void Read_fim_bin_Softstart()
        {
            // The first read fetches the output encoding; everything else in the method depends on
            // its value.
            List<_SML_Message> request = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_fim_OutputEncoding_OBIS);
            GetProcParameterResponse response = ReadProcParameter(request);
            if (response == null)
            {
                // The bare Exception carries no message, so whoever catches it cannot tell which
                // parameter read failed.
                throw new Exception();
            }

            // Only an encoding value of 1 takes the binary path. Any other value, including 0,
            // falls through to the warning message box at the end and adds nothing to the panel.
            if (response.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value == 1)
            {
                // BINARY
                ulong defaultOutput = 0x08;
                // defaultOutput and combinations start with literal values, but both are
                // overwritten by the device reads below before they are used.
                string combinations = "0x0201808080";
                List<ulong> outputValuesComb = new List<ulong>();

                // read default output
                request = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_fim_bin_DefaultStatusOutput_OBIS);
                response = ReadProcParameter(request);
                if (response == null)
                {
                    throw new Exception();
                }
                // Bits 0 to 5 of this value drive the six output images and bit 7 drives the
                // checkbox column; bit 6 is not shown anywhere.
                defaultOutput = response.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;
                // read combination
                request = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_fim_bin_SoftstartOutputCombinations_OBIS);
                response = ReadProcParameter(request);
                if (response == null)
                {
                    throw new Exception();
                }
                // The octet string comes back either as text starting with a backslash or as a hex
                // string, and the branch below picks the decoding by that first character.
                combinations = response.ParameterTree.ParameterValue.SMLValue.OctetStringValue.Value;

                if (combinations.StartsWith("\\"))
                {
                    // ASCII
                    // Text form: every character after the backslash counts as one byte, taken by
                    // its character code. Fewer than five characters leaves outputValuesComb too
                    // short, and the table loop below throws on the missing index.
                    foreach (char ch in combinations.Substring(1))
                    {
                        outputValuesComb.Add(System.Convert.ToUInt64(ch));
                    }
                }
                else
                {
                    // HEXADECIMAL
                    for (int i = 2; i < 12; i += 2)
                    {
                        // Hex form: the first two characters are skipped without being checked,
                        // then five two-digit pairs are parsed at positions 2, 4, 6, 8 and 10. For
                        // "0x0301000080" this yields 3, 1, 0, 0 and 128. A string shorter than 12
                        // characters makes Substring throw, and a non-hex pair makes the base-16
                        // conversion throw.
                        outputValuesComb.Add(System.Convert.ToUInt64(combinations.Substring(i, 2), 16));
                    }
                }                

                // split container for two tables
                SplitContainer splitContainerOutput = new SplitContainer();
                // The new splitter stacks the two tables one above the other, with 200 pixels for
                // the first panel. Sizing it to Panel2 and anchoring all four sides lets it follow
                // the dialog when it is resized.
                splitContainerOutput.Orientation = Orientation.Horizontal;
                splitContainerOutput.Size = splitContainerConfiguration.Panel2.Size;
                splitContainerOutput.SplitterDistance = 200;
                splitContainerOutput.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                // The splitter is added alongside whatever Panel2 already holds; this method does
                // not clear the panel itself.
                splitContainerConfiguration.Panel2.Controls.Add(splitContainerOutput);

                // show first table
                UC_DataGrid tblInitialOutput = new UC_DataGrid();
                tblInitialOutput.Size = splitContainerOutput.Panel1.Size;
                tblInitialOutput.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                splitContainerOutput.Panel1.Controls.Add(tblInitialOutput);
                // UC_DataGrid is expected to hold a GroupBox as its first child, with the
                // DataGridView as that box's first child. The casts here and below throw if that
                // layout changes.
                GroupBox grpTblInitialOutput = (GroupBox)tblInitialOutput.Controls[0];
                grpTblInitialOutput.Text = Resources.tbl_InitialOutputSetting;
                DataGridView tblOutputInitialStatus = (DataGridView)tblInitialOutput.Controls[0].Controls[0];
                tblOutputInitialStatus.ReadOnly = true;
                // Six image columns for outputs 1 to 6 come first, then a checkbox column that is
                // titled and sized after the loop.
                tblOutputInitialStatus.Columns.Add(new DataGridViewImageColumn());
                tblOutputInitialStatus.Columns[0].Name = Resources.tbl_Output_1;
                tblOutputInitialStatus.Columns.Add(new DataGridViewImageColumn());
                tblOutputInitialStatus.Columns[1].Name = Resources.tbl_Output_2;
                tblOutputInitialStatus.Columns.Add(new DataGridViewImageColumn());
                tblOutputInitialStatus.Columns[2].Name = Resources.tbl_Output_3;
                tblOutputInitialStatus.Columns.Add(new DataGridViewImageColumn());
                tblOutputInitialStatus.Columns[3].Name = Resources.tbl_Output_4;
                tblOutputInitialStatus.Columns.Add(new DataGridViewImageColumn());
                tblOutputInitialStatus.Columns[4].Name = Resources.tbl_Output_5_NormallyOpen;
                tblOutputInitialStatus.Columns.Add(new DataGridViewImageColumn());
                tblOutputInitialStatus.Columns[5].Name = Resources.tbl_Output_6_NormallyOpen;
                tblOutputInitialStatus.Columns.Add(new DataGridViewCheckBoxColumn());
                // A single row holds the default state, so every cell below is addressed through
                // Rows[0].
                tblOutputInitialStatus.Rows.Add();
                for (int j = 0; j < 6; j++)
                {
                    tblOutputInitialStatus.Columns[j].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    // Bit j maps to output j+1. For defaultOutput 0x88 only bits 3 and 7 are set,
                    // so Output 4 shows the on image, the other five show off, and the checkbox
                    // below is ticked. Math.Pow returns a double that is cast back to ulong, which
                    // is exact for these small powers.
                    if ((defaultOutput & (ulong)Math.Pow(2, j)) != 0)
                    {
                        tblOutputInitialStatus.Rows[0].Cells[j].Value = Resources.output_on;
                    }
                    else
                    {
                        tblOutputInitialStatus.Rows[0].Cells[j].Value = Resources.output_off;
                    }
                }
                // The checkbox column keeps a fixed width of 150 instead of Fill, while the six
                // image columns share the remaining width.
                tblOutputInitialStatus.Columns[6].Width = 150;
                tblOutputInitialStatus.Columns[6].Name = Resources.tbl_SetToStatusBeforeLastPowerdown;
                // Bit 7 (value 128) sets the checkbox; it is tested separately because it has no
                // output image.
                if ((defaultOutput & (ulong)Math.Pow(2, 7)) != 0)
                {
                    tblOutputInitialStatus.Rows[0].Cells[6].Value = true;
                }
                else
                {
                    tblOutputInitialStatus.Rows[0].Cells[6].Value = false;
                }

                // show second table
                UC_DataGrid tblCombinations = new UC_DataGrid();
                tblCombinations.Size = splitContainerOutput.Panel2.Size;
                tblCombinations.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                splitContainerOutput.Panel2.Controls.Add(tblCombinations);
                GroupBox grpTblCombinations = (GroupBox)tblCombinations.Controls[0];
                grpTblCombinations.Text = Resources.tbl_SoftstartCombinations;
                DataGridView tblOutputStatusCombination = (DataGridView)tblCombinations.Controls[0].Controls[0];
                tblOutputStatusCombination.ReadOnly = true;
                // The second table has a text column for the combination number, six output image
                // columns at indices 1 to 6 (shifted by one against the first table), and a
                // checkbox column at index 7.
                tblOutputStatusCombination.Columns.Add(new DataGridViewTextBoxColumn());
                tblOutputStatusCombination.Columns[0].Name = Resources.tbl_SoftstartCombinations_Combination;
                tblOutputStatusCombination.Columns.Add(new DataGridViewImageColumn());
                tblOutputStatusCombination.Columns[1].Name = Resources.tbl_Output_1;
                tblOutputStatusCombination.Columns.Add(new DataGridViewImageColumn());
                tblOutputStatusCombination.Columns[2].Name = Resources.tbl_Output_2;
                tblOutputStatusCombination.Columns.Add(new DataGridViewImageColumn());
                tblOutputStatusCombination.Columns[3].Name = Resources.tbl_Output_3;
                tblOutputStatusCombination.Columns.Add(new DataGridViewImageColumn());
                tblOutputStatusCombination.Columns[4].Name = Resources.tbl_Output_4;
                tblOutputStatusCombination.Columns.Add(new DataGridViewImageColumn());
                tblOutputStatusCombination.Columns[5].Name = Resources.tbl_Output_5_NormallyOpen;
                tblOutputStatusCombination.Columns.Add(new DataGridViewImageColumn());
                tblOutputStatusCombination.Columns[6].Name = Resources.tbl_Output_6_NormallyOpen;
                tblOutputStatusCombination.Columns.Add(new DataGridViewCheckBoxColumn());
                tblOutputStatusCombination.Columns[7].Width = 150;
                tblOutputStatusCombination.Columns[7].Name = Resources.tbl_SetToStatusOfLastCombination;

                // Exactly five rows are filled, from outputValuesComb[0] to outputValuesComb[4].
                // Entries past the fifth, which the text form can produce, are ignored.
                for (int i = 0; i < 5; i++)
                {
                    tblOutputStatusCombination.Rows.Add();
                    // Combinations are numbered from 1 in the first column.
                    tblOutputStatusCombination.Rows[i].Cells[0].Value = (i + 1);
                    for (int j = 0; j < 6; j++)
                    {
                        // The fill mode is set again on every row pass; the result is the same as
                        // setting it once.
                        tblOutputStatusCombination.Columns[j + 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                        // The bit layout matches the first table, with cell index j+1 because
                        // column 0 holds the combination number. For a byte of 3, outputs 1 and 2
                        // show on and outputs 3 to 6 show off.
                        if ((outputValuesComb[i] & (ulong)Math.Pow(2, j)) != 0)
                        {
                            tblOutputStatusCombination.Rows[i].Cells[j + 1].Value = Resources.output_on;
                        }
                        else
                        {
                            tblOutputStatusCombination.Rows[i].Cells[j + 1].Value = Resources.output_off;
                        }
                    }
                    // Bit 7 of each combination byte ticks that row's checkbox, so 128 gives all
                    // outputs off with the box checked.
                    if ((outputValuesComb[i] & (ulong)Math.Pow(2, 7)) != 0)
                    {
                        tblOutputStatusCombination.Rows[i].Cells[7].Value = true;
                    }
                    else
                    {
                        tblOutputStatusCombination.Rows[i].Cells[7].Value = false;
                    }
                }

            }
            else
            {
                // not BINARY
                MessageBox.Show(Resources.msg_fim_Encoding_bin, Resources.msg_Attention, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Reads one unsigned value and shows it as text in a read-only UC_SingleValue that fills
        /// the panel. The group title comes from the write node's text resource.
        /// </summary>
        private void Read_fim_DebounceTime()
        {
            List<_SML_Message> request = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_fim_DebounceTimeInputSignal_OBIS);
            GetProcParameterResponse response = ReadProcParameter(request);
            if (response == null)
            {
                throw new Exception();
            }

            // The control is only created after the read succeeds, so a null response adds nothing
            // to the panel.
            UC_SingleValue ucSingleValue = new UC_SingleValue();
            ucSingleValue.Width = splitContainerConfiguration.Panel2.Width;
            ucSingleValue.Height = splitContainerConfiguration.Panel2.Height;
            ucSingleValue.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            splitContainerConfiguration.Panel2.Controls.Add(ucSingleValue);

            GroupBox grpSingleValue = (GroupBox)ucSingleValue.Controls[0];
            grpSingleValue.Text = Resources.node_w_fim_DebounceTimeInputSignal_Text;

            // UC_SingleValue is expected to hold a GroupBox whose first child is the TextBox; the
            // cast throws if that layout changes.
            TextBox txtSingleValue = (TextBox)ucSingleValue.Controls[0].Controls[0];
            txtSingleValue.ReadOnly = true;
            // The unsigned value is shown as a plain decimal number, with no unit or scaling
            // applied.
            txtSingleValue.Text = response.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value.ToString();
        }

        /// <summary>
        /// Follows the same steps as the debounce-time view, for the bridging-mode timeout
        /// parameter and its own title.
        /// </summary>
        private void Read_fim_TimeoutBridgingMode()
        {
            List<_SML_Message> request = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_fim_TimeoutBridgingMode_OBIS);
            GetProcParameterResponse response = ReadProcParameter(request);
            if (response == null)
            {
                throw new Exception();
            }

            UC_SingleValue ucSingleValue = new UC_SingleValue();
            ucSingleValue.Width = splitContainerConfiguration.Panel2.Width;
            ucSingleValue.Height = splitContainerConfiguration.Panel2.Height;
            ucSingleValue.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            splitContainerConfiguration.Panel2.Controls.Add(ucSingleValue);

            GroupBox grpSingleValue = (GroupBox)ucSingleValue.Controls[0];
            grpSingleValue.Text = Resources.node_w_fim_TimeoutBridgingMode_Text;

            TextBox txtSingleValue = (TextBox)ucSingleValue.Controls[0].Controls[0];
            txtSingleValue.ReadOnly = true;
            txtSingleValue.Text = response.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value.ToString();
        }

        /// <summary>
        /// Shows the current state of the outputs as one row of eight images. Outputs 1 to 4 each
        /// get one column. Outputs 5 and 6 each get a pair of columns for the normally open and
        /// normally closed contacts, which always show opposite images.
        /// </summary>
        private void Read_fim_StatusOutputs()
        {
            ulong status = 0;

            // read current status
            List<_SML_Message> request = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_fim_StatusOutputs_OBIS);
            GetProcParameterResponse response = ReadProcParameter(request);
            if (response == null)
            {
                throw new Exception();
            }
            // status starts at 0 but is replaced by the read result before any use.
            status = response.ParameterTree.ParameterValue.SMLValue.UnsignedValue.Value;


            // show data
            UC_DataGrid tblFeedback = new UC_DataGrid();
            tblFeedback.Size = splitContainerConfiguration.Panel2.Size;
            tblFeedback.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            splitContainerConfiguration.Panel2.Controls.Add(tblFeedback);
            GroupBox grpTblFeedback = (GroupBox)tblFeedback.Controls[0];
            grpTblFeedback.Text = Resources.node_r_fim_StatusOutputs_Text;
            DataGridView tblOutputStatus = (DataGridView)tblFeedback.Controls[0].Controls[0];
            tblOutputStatus.ReadOnly = true;
            // Eight image columns: indices 0 to 3 for outputs 1 to 4, indices 4 and 5 for output
            // 5, and indices 6 and 7 for output 6.
            tblOutputStatus.Columns.Add(new DataGridViewImageColumn());
            tblOutputStatus.Columns.Add(new DataGridViewImageColumn());
            tblOutputStatus.Columns.Add(new DataGridViewImageColumn());
            tblOutputStatus.Columns.Add(new DataGridViewImageColumn());
            tblOutputStatus.Columns.Add(new DataGridViewImageColumn());
            tblOutputStatus.Columns.Add(new DataGridViewImageColumn());
            tblOutputStatus.Columns.Add(new DataGridViewImageColumn());
            tblOutputStatus.Columns.Add(new DataGridViewImageColumn());
            tblOutputStatus.Rows.Add();
            for (int i = 0; i < 4; i++)
            {
                // Bits 0 to 3 drive outputs 1 to 4 directly, one bit per column.
                if ((status & (ulong)Math.Pow(2, i)) != 0)
                {
                    tblOutputStatus.Rows[0].Cells[i].Value = Resources.output_on;
                }
                else
                {
                    tblOutputStatus.Rows[0].Cells[i].Value = Resources.output_off;
                }
            }
            // Columns are titled after their first cells are filled; the order of these steps does
            // not change what is shown.
            tblOutputStatus.Columns[0].Name = Resources.tbl_Output_1;
            tblOutputStatus.Columns[1].Name = Resources.tbl_Output_2;
            tblOutputStatus.Columns[2].Name = Resources.tbl_Output_3;
            tblOutputStatus.Columns[3].Name = Resources.tbl_Output_4;
            tblOutputStatus.Columns[4].Name = Resources.tbl_Output_5_NormallyOpen;
            tblOutputStatus.Columns[5].Name = Resources.tbl_Output_5_NormallyClosed;            
            // Bit 4 drives output 5. When it is set, the normally open column shows on and the
            // normally closed column shows off; when it is clear, the reverse. For status 0x11,
            // output 1 and output 5 normally open show on, while outputs 2 to 4 and output 5
            // normally closed show off.
            if ((status & (ulong)Math.Pow(2, 4)) == 0)
            {
                tblOutputStatus.Rows[0].Cells[5].Value = Resources.output_on;
                tblOutputStatus.Rows[0].Cells[4].Value = Resources.output_off;
            }
            else
            {
                tblOutputStatus.Rows[0].Cells[4].Value = Resources.output_on;
                tblOutputStatus.Rows[0].Cells[5].Value = Resources.output_off;
            }

            tblOutputStatus.Columns[6].Name = Resources.tbl_Output_6_NormallyOpen;
            tblOutputStatus.Columns[7].Name = Resources.tbl_Output_6_NormallyClosed;
            // Bit 5 drives the output 6 pair in the same way. With bit 5 clear, as in 0x11, the
            // normally closed column shows on and the normally open column shows off.
            if ((status & (ulong)Math.Pow(2, 5)) == 0)
            {
                tblOutputStatus.Rows[0].Cells[7].Value = Resources.output_on;
                tblOutputStatus.Rows[0].Cells[6].Value = Resources.output_off;
            }
            else
            {
                tblOutputStatus.Rows[0].Cells[6].Value = Resources.output_on;
                tblOutputStatus.Rows[0].Cells[7].Value = Resources.output_off;
            }
        }

        /// <summary>
        /// Shows the nine current-quality settings as name and value rows. The response tree is
        /// read by position: children 0 to 4 are thresholds taken from the period entry's integer
        /// value, and children 5 to 8 are times taken from the unsigned value. The response is
        /// expected to carry at least nine children in this order.
        /// </summary>
        private void Read_pq_SettingsCurrentQuality()
        {
            List<_SML_Message> request = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_pq_SettingsCurrentQuality_OBIS);
            GetProcParameterResponse response = ReadProcParameter(request);
            if (response == null)
            {
                throw new Exception();
            }

            // show data
            UC_DataGrid tblPQSettings = new UC_DataGrid();
            tblPQSettings.Width = splitContainerConfiguration.Panel2.Width;
            tblPQSettings.Height = splitContainerConfiguration.Panel2.Height;
            tblPQSettings.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            splitContainerConfiguration.Panel2.Controls.Add(tblPQSettings);
            GroupBox grpTblPQSettings = (GroupBox)tblPQSettings.Controls[0];
            grpTblPQSettings.Text = Resources.node_r_pq_SettingsCurrentQuality_Text;
            DataGridView tblPQValues = (DataGridView)tblPQSettings.Controls[0].Controls[0];
            tblPQValues.ReadOnly = true;
            tblPQValues.Columns.Add(new DataGridViewTextBoxColumn());
            tblPQValues.Columns.Add(new DataGridViewTextBoxColumn());            
            List<int> colWidth = new List<int>();             
            tblPQValues.Columns[0].Name = Resources.uc_pq_FieldName;
            // AllCells sizes each column to its widest content once the rows below are filled.
            tblPQValues.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            tblPQValues.Columns[1].Name = Resources.uc_pq_ValueOrThresh;
            tblPQValues.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            // Rows.Add(9) creates all nine rows in one call, so they can be addressed as Rows[0]
            // to Rows[8].
            tblPQValues.Rows.Add(9);
            tblPQValues.Rows[0].Cells[0].Value = Resources.uc_pq_Settings_ThreshCritOvervoltage;
            tblPQValues.Rows[0].Cells[1].Value = response.ParameterTree.ChildList[0].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value;
            tblPQValues.Rows[1].Cells[0].Value = Resources.uc_pq_Settings_ThreshOvervoltage;
            tblPQValues.Rows[1].Cells[1].Value = response.ParameterTree.ChildList[1].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value;
            tblPQValues.Rows[2].Cells[0].Value = Resources.uc_pq_Settings_ThreshUndervoltage;
            tblPQValues.Rows[2].Cells[1].Value = response.ParameterTree.ChildList[2].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value;
            tblPQValues.Rows[3].Cells[0].Value = Resources.uc_pq_Settings_ThreshCritUndervoltage;
            tblPQValues.Rows[3].Cells[1].Value = response.ParameterTree.ChildList[3].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value;
            tblPQValues.Rows[4].Cells[0].Value = Resources.uc_pq_Settings_ThreshPhaseFailure;
            tblPQValues.Rows[4].Cells[1].Value = response.ParameterTree.ChildList[4].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value;
            tblPQValues.Rows[5].Cells[0].Value = Resources.uc_pq_Settings_TimeThreshCritOverUndervoltage;
            tblPQValues.Rows[5].Cells[1].Value = response.ParameterTree.ChildList[5].ParameterValue.SMLValue.UnsignedValue.Value;
            tblPQValues.Rows[6].Cells[0].Value = Resources.uc_pq_Settings_TimeThreshOverUndervoltage;
            tblPQValues.Rows[6].Cells[1].Value = response.ParameterTree.ChildList[6].ParameterValue.SMLValue.UnsignedValue.Value;
            tblPQValues.Rows[7].Cells[0].Value = Resources.uc_pq_Settings_TimeThreshNominalVoltage;
            tblPQValues.Rows[7].Cells[1].Value = response.ParameterTree.ChildList[7].ParameterValue.SMLValue.UnsignedValue.Value;
            tblPQValues.Rows[8].Cells[0].Value = Resources.uc_pq_Settings_TimeThreshPhaseFailure;
            tblPQValues.Rows[8].Cells[1].Value = response.ParameterTree.ChildList[8].ParameterValue.SMLValue.UnsignedValue.Value;
            // The widths measured by AllCells are captured, auto-sizing is turned off, and the
            // same widths are set back. The columns keep the fitted size but no longer re-measure
            // as their content changes.
            colWidth.Add(tblPQValues.Columns[0].Width);
            colWidth.Add(tblPQValues.Columns[1].Width);
            tblPQValues.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            tblPQValues.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            tblPQValues.Columns[0].Width = colWidth[0];
            tblPQValues.Columns[1].Width = colWidth[1]; 
        }

        /// <summary>
        /// Uses the same layout as the quality settings view, for seven phase-angle rows. Children
        /// 0 to 5 hold the lower and upper limits for each of the three phase pairs as integers,
        /// and child 6 holds a time threshold as an unsigned value.
        /// </summary>
        private void Read_pq_ThreshPhaseAngles()
        {
            List<_SML_Message> request = _SML_Message.Build_GetProcParameterRequest(Resources.node_r_pq_ThreshPhaseAngles_OBIS);
            GetProcParameterResponse response = ReadProcParameter(request);
            if (response == null)
            {
                throw new Exception();
            }

            // show data
            UC_DataGrid tblPQSettingsAngle = new UC_DataGrid();
            tblPQSettingsAngle.Width = splitContainerConfiguration.Panel2.Width;
            tblPQSettingsAngle.Height = splitContainerConfiguration.Panel2.Height;
            tblPQSettingsAngle.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            splitContainerConfiguration.Panel2.Controls.Add(tblPQSettingsAngle);
            GroupBox grpTblPQSettingsAngle = (GroupBox)tblPQSettingsAngle.Controls[0];
            grpTblPQSettingsAngle.Text = Resources.node_r_pq_ThreshPhaseAngles_Text;
            DataGridView tblPQValuesAngle = (DataGridView)tblPQSettingsAngle.Controls[0].Controls[0];
            tblPQValuesAngle.ReadOnly = true;
            tblPQValuesAngle.Columns.Add(new DataGridViewTextBoxColumn());
            tblPQValuesAngle.Columns.Add(new DataGridViewTextBoxColumn());
            List<int> colWidth = new List<int>();
            tblPQValuesAngle.Columns[0].Name = Resources.uc_pq_FieldName;
            tblPQValuesAngle.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            tblPQValuesAngle.Columns[1].Name = Resources.uc_pq_ValueOrThresh;
            tblPQValuesAngle.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;

            // Seven rows match children 0 to 6, so the response is expected to carry at least
            // seven children in this order.
            tblPQValuesAngle.Rows.Add(7);
            tblPQValuesAngle.Rows[0].Cells[0].Value = Resources.uc_pq_PhaseAngles_ThreshIL1UL1_LowerLimit;
            tblPQValuesAngle.Rows[0].Cells[1].Value = response.ParameterTree.ChildList[0].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value;
            tblPQValuesAngle.Rows[1].Cells[0].Value = Resources.uc_pq_PhaseAngles_ThreshIL1UL1_UpperLimit;
            tblPQValuesAngle.Rows[1].Cells[1].Value = response.ParameterTree.ChildList[1].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value;
            tblPQValuesAngle.Rows[2].Cells[0].Value = Resources.uc_pq_PhaseAngles_ThreshIL2UL2_LowerLimit;
            tblPQValuesAngle.Rows[2].Cells[1].Value = response.ParameterTree.ChildList[2].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value;
            tblPQValuesAngle.Rows[3].Cells[0].Value = Resources.uc_pq_PhaseAngles_ThreshIL2UL2_UpperLimit;
            tblPQValuesAngle.Rows[3].Cells[1].Value = response.ParameterTree.ChildList[3].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value;
            tblPQValuesAngle.Rows[4].Cells[0].Value = Resources.uc_pq_PhaseAngles_ThreshIL3UL3_LowerLimit;
            tblPQValuesAngle.Rows[4].Cells[1].Value = response.ParameterTree.ChildList[4].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value;
            tblPQValuesAngle.Rows[5].Cells[0].Value = Resources.uc_pq_PhaseAngles_ThreshIL3UL3_UpperLimit;
            tblPQValuesAngle.Rows[5].Cells[1].Value = response.ParameterTree.ChildList[5].ParameterValue.SMLPeriodEntry.Value.IntegerValue.Value;
            tblPQValuesAngle.Rows[6].Cells[0].Value = Resources.uc_pq_PhaseAngles_TimeThresh;
            tblPQValuesAngle.Rows[6].Cells[1].Value = response.ParameterTree.ChildList[6].ParameterValue.SMLValue.UnsignedValue.Value;
            // Widths are captured and re-applied after auto-sizing is turned off, in the same way
            // as in the quality settings view.
            colWidth.Add(tblPQValuesAngle.Columns[0].Width);
            colWidth.Add(tblPQValuesAngle.Columns[1].Width);
            tblPQValuesAngle.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            tblPQValuesAngle.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            tblPQValuesAngle.Columns[0].Width = colWidth[0];
            tblPQValuesAngle.Columns[1].Width = colWidth[1]; 
        }
    }
}
