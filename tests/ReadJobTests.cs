// The read jobs: every leaf under "Lesen", double-clicked through DlgMain's own handler, shows the
// device stand-in's data (stubs/GridModule/device.xml).
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using gridmodule_configtool.GUI;
using gridmodule_configtool.GUI.UserControls;
using gridmodule_configtool.Properties;
using gridmodule_configtool.SML_Communication;
using Settings = gridmodule_configtool.Utilities.Settings;
using Xunit;

namespace gridmodule_configtool.Tests
{
    /// <summary>
    /// The "Device" collection runs these tests one after another on the shared device, which the
    /// constructor resets.
    /// </summary>
    [Collection("Device")]
    public class ReadJobTests
    {
        readonly DeviceFixture fixture;

        public ReadJobTests(DeviceFixture fixture)
        {
            this.fixture = fixture;
            fixture.Reset();
        }

        /// <summary>The first grid down the first-child chain of a control.</summary>
        static DataGridView Grid(Control c) => c is DataGridView ? (DataGridView)c : Grid(c.Controls[0]);
        /// <summary>
        /// Double-clicks the node and returns the first grid in the panel's first control.
        /// </summary>
        static DataGridView Read(DlgMain dlg, string node) { Gui.DoubleClick(dlg, node); return Grid(Gui.Panel(dlg)[0]); }
        /// <summary>
        /// Convert.ToString turns an empty cell into "", so blank cells compare as empty strings.
        /// </summary>
        static string[] Col(DataGridView g, int c) => g.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[c].Value)).ToArray();
        static string[] Tips(DataGridView g, int c) => g.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[c].ToolTipText).ToArray();
        /// <summary>
        /// Values of one row at the given columns, in the given order.
        /// </summary>
        static string[] Cells(DataGridView g, int row, params int[] cols) => cols.Select(i => Convert.ToString(g.Rows[row].Cells[i].Value)).ToArray();
        /// <summary>The bit numbers of the rows whose value is Yes or On.</summary>
        static string[] Set(DataGridView g) => g.Rows.Cast<DataGridViewRow>().Where(r => Equals(r.Cells[2].Value, Resources.tbl_Yes) || Equals(r.Cells[2].Value, Resources.tbl_On)).Select(r => r.Cells[0].Value.ToString()).ToArray();
        /// <summary>
        /// Two images count as equal when their centre pixels have the same colour.
        /// </summary>
        static Color Center(Bitmap b) => b.GetPixel(b.Width / 2, b.Height / 2);
        /// <summary>"1" for each cell showing the on image, "0" for the off image.</summary>
        static string Images(DataGridView g, int row, int from, int count) => string.Concat(Enumerable.Range(from, count).Select(i => Center((Bitmap)g.Rows[row].Cells[i].Value) == Center(Resources.output_on) ? "1" : "0"));
        /// <summary>
        /// The text of the panel's first control's first child, where single-value reads show their
        /// value.
        /// </summary>
        static string Value(DlgMain dlg, string node) { Gui.DoubleClick(dlg, node); return Gui.Panel(dlg)[0].Controls[0].Controls[0].Text; }
        static void Send(System.Collections.Generic.List<_SML_Message> request) => Communication.SendReceiveSMLMessage(request);
        /// <summary>
        /// Writes the output encoding directly, outside the window; as the tests below show, with 0
        /// the EEG nodes return data and with 1 the binary softstart does.
        /// </summary>
        static void Encoding(ulong value) => Send(_SML_Message.Build_SetProcParameterRequest(Resources.node_r_fim_OutputEncoding_OBIS, value));
        /// <summary>
        /// Runs the UI message loop for the given milliseconds in 10 ms steps.
        /// </summary>
        static void Pump(int ms) { for (DateTime end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end; Thread.Sleep(10)) Application.DoEvents(); }

        /// <summary>
        /// The read-entries control sits in a dialog's third control; forms with fewer controls
        /// give null, so Choose leaves them alone.
        /// </summary>
        static UC_ReadEntries Entries(Form f) => f.Controls.Count > 2 ? f.Controls[2].Controls.OfType<UC_ReadEntries>().FirstOrDefault() : null;
        /// <summary>Answers the read-entries dialog with the radio button radioButtonReadEntries_ + choice.</summary>
        static Action<Form> Choose(string choice) => f => { if (Entries(f) != null) ((RadioButton)Gui.Field(Entries(f), "radioButtonReadEntries_" + choice)).Checked = true; };

        /// <summary>Runs the action and asserts that no message box or dialog came up.</summary>
        static void Run(Action<DlgMain> action) { Gui.Run(action); Assert.Empty(Gui.Seen); }

        static void Pick(UC_ReadEntries uc, string which, DateTime t)
        {
            // The date picker and the time picker both take the same DateTime.
            foreach (string part in new[] { "Date", "Time" }) ((DateTimePicker)Gui.Field(uc, "dateTimePicker" + which + part)).Value = t;
        }

        [Fact]
        public void DeviceIdShowsTheStoredIdentity()
        {
            // Column 1 holds the identity values in row order; text values carry a leading
            // backslash.
            Run(dlg => Assert.Equal(new[] { "0x0A0153494D0000000001", "\\SIM", Resources.ModuleType_GridModule, "\\1.4.2", "\\1.0.1" }, Col(Read(dlg, Resources.node_r_DeviceId), 1)));
        }

        [Fact]
        public void StatusWordShowsTheStoredBits()
        {
            Run(dlg =>
            {
                DataGridView g = Read(dlg, Resources.node_r_StatusWord);
                // Row 0 shows the module type in column 2.
                Assert.Equal(Resources.ModuleType_GridModule, g.Rows[0].Cells[2].Value);
                // Bits 12 17 31 33 35 37 39 are set; the normally-closed row of output 6 (bit 36 clear) is on.
                Assert.Equal(new[] { "12", "17", "31", "33", "35", "", "37", "39" }, Set(g));
            });
        }

        [Fact]
        public void LoadProfileIsReadForEveryChoiceWithStatusAndExport()
        {
            // The 30 stored entries, 900 s apart: 73000, 73900, and so on up to 73000 + 900·29 =
            // 99100.
            string[] all = Enumerable.Range(0, 30).Select(i => (73000 + 900 * i).ToString()).ToArray();
            string file = Path.GetTempFileName();
            // Only a free temp name is kept; the export creates the file.
            File.Delete(file);
            string[] status = null, seen = null;
            // The block setting is saved here and restored after the loop, since the loop changes
            // it.
            int blocks = Settings.Instance.MDPBlocksCount;
            // Each choice comes with the seconds it must show: all 30 for All, Last24h and Last7d,
            // only 73000 for Oldest, only 99100 for Latest.
            foreach (var c in new[] { Tuple.Create("All", all), Tuple.Create("Last24h", all), Tuple.Create("Last7d", all), Tuple.Create("Oldest", all.Take(1).ToArray()), Tuple.Create("Latest", all.Skip(29).ToArray()) })
            {
                // 29 periods make the whole range one block that ends at the newest entry.
                Settings.Instance.MDPBlocksCount = c.Item1 == "Last7d" ? 29 : 10;
                // One run per choice, each with a fresh window.
                Gui.Run(dlg =>
                {
                    Gui.DoubleClick(dlg, Resources.node_r_p_MDP);
                    DataGridView g = Grid(Gui.Panel(dlg)[0]);
                    // Consecutive blocks share no boundary entry.
                    Assert.Equal(c.Item2, Col(g, 1));
                    // Columns, cell values, status dialog and export are checked in the All run
                    // alone.
                    if (c.Item1 != "All") return;
                    Assert.All(g.Columns.Cast<DataGridViewColumn>(), col => Assert.False(string.IsNullOrEmpty(col.Name)));
                    // Row 0 at columns 3 and 4, then row 29 at column 3; 102.9 is formatted with
                    // the current culture.
                    Assert.Equal(new[] { "100", "200", 102.9.ToString() }, Cells(g, 0, 3, 4).Concat(Cells(g, 29, 3)));
                    // Acts as if the status cell in column 2 of row 0 were clicked; the status
                    // dialog it opens is read in the answer.
                    Gui.Invoke(dlg, "ShowStatusWord", g, new DataGridViewCellEventArgs(2, 0));
                    // The export is called with the panel's second control as sender; its save
                    // dialog gets the temp file name.
                    Gui.Invoke(dlg, "exportToExcel", Gui.Panel(dlg)[1], EventArgs.Empty);
                    // Copied inside the run, since Gui.Seen is replaced when the next run starts.
                    seen = Gui.Seen.ToArray();
                }, f =>
                {
                    Choose(c.Item1)(f);
                    // The status dialog's column 2 is read from the grid in its second control.
                    if (f.Text == Resources.node_r_StatusWord_Text) status = Col(Grid(f.Controls[1]), 2);
                    // Mono's SaveFileDialog is a DialogForm; it takes the name typed into its box.
                    if (f.GetType().Name != "DialogForm") return;
                    Func<string, Control> field = n => (Control)typeof(FileDialog).GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Gui.Field(f, "owner"));
                    field("fileNameComboBox").Text = file;
                    // The message loop runs for 500 ms between typing the name and pressing the
                    // save button.
                    Pump(500);
                    ((Button)field("openSaveButton")).PerformClick();
                });
            }
            Settings.Instance.MDPBlocksCount = blocks;
            // Status 4224: bits 7 (grid module) and 12.
            Assert.Equal(new[] { Resources.ModuleType_GridModule, Resources.tbl_Yes, Resources.tbl_Off }, new[] { status[0], status[5], status[22] });
            string[] lines = File.ReadAllLines(file);
            File.Delete(file);
            // A header line and one line per entry: 1 + 30 = 31.
            Assert.Equal(31, lines.Length);
            Assert.StartsWith(Resources.tbl_Time + "\t" + Resources.tbl_SecondsIndex + "\t" + Resources.node_r_StatusWord_Text + "\t", lines[0]);
            // After the time column come seconds 73000, status 4224 and the first value 100.
            Assert.Equal(new[] { "73000", "4224", 100.ToString() }, lines[1].Split('\t').Skip(1).Take(3));
            // The export's success message is the All run's last form.
            Assert.Equal(Resources.msg_ExportSucceeded, seen.Last());

            // A "von" after "bis" is refused and the dialog comes back with the entries kept; a start
            // 9450 s back then reads the entries from 91000 on.
            DateTime now = DateTime.Now;
            // Filled inside the run, before the window is disposed.
            string[] rows = null;
            bool kept = false;
            Gui.Run(dlg => { Gui.DoubleClick(dlg, Resources.node_r_p_MDP); rows = Col(Grid(Gui.Panel(dlg)[0]), 1); }, f =>
            {
                UC_ReadEntries uc = Entries(f);
                if (uc == null) return;
                Choose("UserDefined")(f);
                // From is set one hour after To, which the dialog must refuse.
                Pick(uc, "From", now.AddHours(1));
                Pick(uc, "To", now);
                // Gui.Run answers the dialog only once, so its second showing is handled here.
                // kept records whether the From time survived, a start 9450 s back is picked, and
                // OK is posted to run after the show finishes.
                f.VisibleChanged += (s, e) =>
                {
                    if (!f.Visible) return;
                    kept = ((DateTimePicker)Gui.Field(uc, "dateTimePickerFromTime")).Value.Hour == now.AddHours(1).Hour;
                    Pick(uc, "From", DateTime.Now.AddSeconds(-9450));
                    f.BeginInvoke((Action)(() => f.DialogResult = DialogResult.OK));
                };
            });
            // Only the dialog's title and the time message are seen; the second showing is not
            // recorded.
            Assert.Equal(new[] { Resources.dlg_Title_ReadCommand, Resources.msg_TimeDiffInvalid }, Gui.Seen);
            Assert.True(kept);
            // all.Skip(20) starts at 73000 + 900·20 = 91000.
            Assert.Equal(all.Skip(20), rows);
        }

        [Fact]
        public void CapturePeriodShowsTheStoredValue()
        {
            Run(dlg => Assert.Equal("900", Value(dlg, Resources.node_r_p_MDPCapturePeriod)));
        }

        [Fact]
        public void InfeedManagementShowsTheStoredValues()
        {
            Run(dlg =>
            {
                Assert.Equal(new[] { "30", "60", "3", Resources.tbl_Softstart_Undervoltage }, Col(Read(dlg, Resources.node_r_fim_Softstart), 1));
                // Outputs 17: output 1, output 5 open contact, output 6 closed contact.
                Assert.Equal("10001001", Images(Read(dlg, Resources.node_r_fim_StatusOutputs), 0, 0, 8));
                // Five input images; inputs 2 and 5 show on.
                Assert.Equal("01001", Images(Read(dlg, Resources.node_r_fim_StatusInputs), 0, 0, 5));
                Gui.DoubleClick(dlg, Resources.node_r_fim_OutputEncoding);
                Control box = Gui.Panel(dlg)[0].Controls[0];
                // Of the encoding box's two radio buttons, the second is checked for the device's
                // stored encoding.
                Assert.Equal(new[] { false, true }, new[] { ((RadioButton)box.Controls[0]).Checked, ((RadioButton)box.Controls[1]).Checked });
                Assert.Equal("10", Value(dlg, Resources.node_r_fim_DebounceTimeInputSignal));
                Assert.Equal("60", Value(dlg, Resources.node_r_fim_TimeoutBridgingMode));
            });
        }

        [Fact]
        public void EncodingDependentReadsShowTheStoredValues()
        {
            Run(dlg =>
            {
                // With the stored encoding the EEG reads return data.
                Assert.Equal(new[] { "3", "0", "2", "1" }, Col(Read(dlg, Resources.node_r_fim_EEG_Softstart), 1));
                Assert.Equal(Resources.cbx_APL_Level3, Value(dlg, Resources.node_r_fim_EEG_APL));
                Assert.Equal(Resources.cbx_RPC_Level0, Value(dlg, Resources.node_r_fim_EEG_RPC));
            });
            // Encoding 1 makes the binary softstart readable for the second run.
            Encoding(1);
            Run(dlg =>
            {
                Gui.DoubleClick(dlg, Resources.node_r_fim_bin_Softstart);
                SplitContainer s = (SplitContainer)Gui.Panel(dlg)[0];
                // Default 0x88: output 4 and the "status before power-down" box.
                Assert.Equal("000100", Images(Grid(s.Panel1), 0, 0, 6));
                Assert.True((bool)Grid(s.Panel1).Rows[0].Cells[6].Value);
                // Combinations 02 01 80 80 80.
                DataGridView comb = Grid(s.Panel2);
                // Columns 1 to 6 of each of the five combination rows are checked, then column 7
                // of every row.
                Assert.Equal(new[] { "010000", "100000", "000000", "000000", "000000" }, Enumerable.Range(0, 5).Select(i => Images(comb, i, 1, 6)));
                Assert.Equal(new[] { "False", "False", "True", "True", "True" }, Col(comb, 7));
            });
        }

        [Fact]
        public void PowerQualityTablesShowTheStoredValues()
        {
            Run(dlg =>
            {
                // Each power-quality settings table lists its values in column 1 in row order.
                Assert.Equal(new[] { "15", "10", "-10", "-15", "70", "5", "60", "30", "120" }, Col(Read(dlg, Resources.node_r_pq_SettingsCurrentQuality), 1));
                Assert.Equal(new[] { "-30", "30", "-35", "35", "-40", "40", "10" }, Col(Read(dlg, Resources.node_r_pq_ThreshPhaseAngles), 1));
                Assert.Equal(new[] { "80", "80", "80", "50", "10" }, Col(Read(dlg, Resources.node_r_pq_ThreshOvercurrents), 1));
                Assert.Equal(new[] { "120", "60", "15", "30", "2", "1", "1", "1" }, Col(Read(dlg, Resources.node_r_pq_PhaseFailures), 1));
            });
        }

        [Fact]
        public void LogsShowTheirEntriesWithEventTexts()
        {
            Run(dlg =>
            {
                // Log tables show seconds in column 1 and the event text as a tooltip on column 3.
                // The values start at column 4, formatted with the current culture.
                DataGridView g = Read(dlg, Resources.node_r_log_LogOverUndervoltage);
                Assert.Equal(new[] { "96400", "98200" }, Col(g, 1));
                Assert.Equal(new[] { Resources.log_event_76, Resources.log_event_77 }, Tips(g, 3));
                Assert.Equal(new[] { 253.1.ToString(), 251.2.ToString(), 249.8.ToString() }, Cells(g, 0, 4, 5, 6));
                g = Read(dlg, Resources.node_r_log_LogPhaseFailure);
                Assert.Equal(new[] { "95500", "95620" }, Col(g, 1));
                Assert.Equal(new[] { Resources.log_event_80, Resources.log_event_81 }, Tips(g, 3));
                Assert.Equal(new[] { "0", 230.1.ToString(), 229.9.ToString() }, Cells(g, 0, 4, 5, 6));
                g = Read(dlg, Resources.node_r_log_LogPhaseAngleMonitor);
                Assert.Equal(new[] { "97000", "84", (-35.2).ToString(), 12.1.ToString(), 41.5.ToString() }, Cells(g, 0, 1, 3, 4, 5, 6));
                Assert.Equal(Resources.log_event_84, g.Rows[0].Cells[3].ToolTipText);
                g = Read(dlg, Resources.node_r_log_LogOvercurrent);
                Assert.Equal(new[] { "97600", "88", 81.23.ToString(), 12.07.ToString(), 9.54.ToString(), 3.1.ToString() }, Cells(g, 0, 1, 3, 4, 5, 6, 7));
                Assert.Equal(Resources.log_event_88, g.Rows[0].Cells[3].ToolTipText);
                // Inputs 1-5, outputs 1-4, output 5 open/closed, output 6 open/closed.
                g = Read(dlg, Resources.node_r_log_LogIOStatusChange);
                Assert.Equal(new[] { Resources.log_event_200, Resources.log_event_201 }, Tips(g, 3));
                Assert.Equal(new[] { "0101010101001", "1010001010110" }, new[] { Images(g, 0, 4, 13), Images(g, 1, 4, 13) });
                g = Read(dlg, Resources.node_r_log_LogPlugAndPlay);
                // Here the event number sits in column 2 and carries the tooltip.
                Assert.Equal(new[] { "12", "240", "0x0A0153494D0000000002" }, Cells(g, 0, 0, 2, 3));
                Assert.Equal(Resources.log_event_240, g.Rows[0].Cells[2].ToolTipText);
                g = Read(dlg, Resources.node_r_log_LogFirmwareUpdate);
                // The firmware log starts with the seconds in column 0.
                Assert.Equal(new[] { "90000", "\\GM-APP 1.4.2", "1", "0x5A17C0DE" }, Cells(g, 0, 0, 2, 3, 4));
                // The panel is cleared so the menu's event-log table becomes its first control; it
                // shows the same 90000 entry.
                Gui.Panel(dlg).Clear();
                Gui.Invoke(dlg, "menuItemCommunication_FWUpdate_EventLog_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "90000" }, Col(Grid(Gui.Panel(dlg)[0]), 0));
                Assert.Equal(new[] { "99000", "45" }, Cells(Read(dlg, Resources.node_r_log_LogBridging), 0, 1, 3));
                // The alarm register's bits reported as Yes or On.
                Assert.Equal(new[] { "1", "16", "24", "32", "40", "48" }, Set(Read(dlg, Resources.node_r_log_AlarmRegister)));
            });

            // Logs whose headers come before any entry: empty tables, no message.
            Send(_SML_Message.Build_ExecProcParameterRequest(Resources.node_x_log_DeleteLogs_OBIS));
            // After the logs are deleted the device sends headers with no entries; the tables come
            // up empty and, through Run, no message is shown.
            fixture.Device.HeadersWhenEmpty = true;
            Run(dlg => Assert.All(new[] { Resources.node_r_log_LogOverUndervoltage, Resources.node_r_log_LogFirmwareUpdate }, n => Assert.Empty(Col(Read(dlg, n), 0))));
        }

        [Fact]
        public void ReadsWithoutDataShowTheirMessageAndNoPanel()
        {
            // The other output encoding: warning, nothing requested further, no panel.
            Encoding(1);
            string[] eeg = { Resources.node_r_fim_EEG_Softstart, Resources.node_r_fim_EEG_APL, Resources.node_r_fim_EEG_RPC };
            // Each EEG read with encoding 1 shows the warning and adds no panel; the three
            // warnings are the run's only forms.
            Gui.Run(dlg => { foreach (string n in eeg) { Gui.DoubleClick(dlg, n); Assert.Empty(Gui.Panel(dlg)); } });
            Assert.Equal(Enumerable.Repeat(Resources.msg_fim_Encoding_EEG, 3), Gui.Seen);
            // With encoding 0 the binary softstart becomes the refused read.
            Encoding(0);
            Gui.Run(dlg => { Gui.DoubleClick(dlg, Resources.node_r_fim_bin_Softstart); Assert.Empty(Gui.Panel(dlg)); });
            Assert.Equal(new[] { Resources.msg_fim_Encoding_bin }, Gui.Seen);

            // Empty log and load profile: the no-entry message.
            Send(_SML_Message.Build_ExecProcParameterRequest(Resources.node_x_log_DeleteLogs_OBIS));
            // Logs and load profile are both deleted, so neither read finds an entry.
            Send(_SML_Message.Build_ExecProcParameterRequest(Resources.node_x_p_DeleteMDP_OBIS));
            Gui.Run(dlg =>
            {
                Gui.DoubleClick(dlg, Resources.node_r_log_LogOverUndervoltage);
                Assert.Empty(Gui.Panel(dlg));
                Gui.DoubleClick(dlg, Resources.node_r_p_MDP);
                Assert.Empty(Gui.Panel(dlg));
            }, Choose("All"));
            // The load-profile read still asks for its range first, so its dialog title sits
            // between the two no-entry messages.
            Assert.Equal(new[] { Resources.msg_NoProfileEntry, Resources.dlg_Title_ReadCommand, Resources.msg_NoProfileEntry }, Gui.Seen);

            // No answer: the communication error and a line in the log file.
            long before = File.Exists(Resources.file_log) ? new FileInfo(Resources.file_log).Length : 0;
            // The stopped device never answers. The finally restarts it at the configured
            // destination even if the run throws, so later tests find it.
            fixture.Device.Stop();
            try { Gui.Run(dlg => Gui.DoubleClick(dlg, Resources.node_r_DeviceId)); }
            finally { fixture.Device.Start(Settings.Instance.IP_Destination); }
            Assert.Equal(new[] { Resources.msg_Error_Communication }, Gui.Seen);
            byte[] log = File.ReadAllBytes(Resources.file_log);
            // Only the bytes written after the earlier length are searched, so an old line in the
            // log cannot satisfy the check.
            Assert.Contains("Exception", System.Text.Encoding.UTF8.GetString(log, (int)before, log.Length - (int)before));
        }
    }
}
