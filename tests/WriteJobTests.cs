// The write jobs of the tree's "Schreiben" branch, each through DlgMain's double-click handler:
// read the device, fill the edit dialog, check the bounds, write, read back into the panel.
using System;
using System.Linq;
using System.Windows.Forms;
using gridmodule_configtool.GUI;
using gridmodule_configtool.Properties;
using gridmodule_configtool.SML_Communication;
using Xunit;

namespace gridmodule_configtool.Tests
{
    /// <summary>
    /// Shares the DeviceFixture, and the device with it, with the other classes in the "Device"
    /// collection.
    /// </summary>
    [Collection("Device")]
    public class WriteJobTests
    {
        readonly DeviceFixture fixture;

        public WriteJobTests(DeviceFixture fixture)
        {
            this.fixture = fixture;
            // Reset runs before every test, because xUnit builds a new instance per test, so each
            // test starts from the device's default values (900, 10, 60 and so on).
            fixture.Reset();
        }

        /// <summary>
        /// Reads the value the fixture's device stored under that OBIS code, so writes are checked
        /// on the device and not only in the panel.
        /// </summary>
        static ulong Unsigned(string obis) { return DeviceFixture.Stored(obis).ParameterValue.SMLValue.UnsignedValue.Value; }

        /// <summary>Children of a power-quality object: the first ones period entries ("value unit
        /// scaler"), the rest plain unsigned times.</summary>
        static string[] Children(string obis, int periods, bool signed)
        {
            // Example: for the voltage-quality object with 5 periods and signed values, a period
            // child gives "18 56 0" and a later child gives "300".
            return DeviceFixture.Stored(obis).ChildList.Select((c, i) =>
            {
                _SML_ProcParValue v = c.ParameterValue;
                if (i >= periods) return v.SMLValue.UnsignedValue.Value.ToString();
                Value pv = v.SMLPeriodEntry.Value;
                return (signed ? pv.IntegerValue.Value.ToString() : pv.UnsignedValue.Value.ToString()) + " " + v.SMLPeriodEntry.SMLUnit.Value + " " + v.SMLPeriodEntry.Scaler.Value;
            }).ToArray();
        }

        /// <summary>
        /// Both helpers expect the user control's first child to hold the TextBox or grid as its
        /// first control.
        /// </summary>
        static TextBox Box(Control uc) { return (TextBox)uc.Controls[0].Controls[0]; }

        static DataGridView Grid(Control uc) { return (DataGridView)uc.Controls[0].Controls[0]; }

        /// <summary>Column 1 of the grid's rows.</summary>
        static string[] Values(Control uc) { return Grid(uc).Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value.ToString()).ToArray(); }

        /// <summary>Sets column 1 of the rows; null leaves a row as read.</summary>
        static void SetValues(Control uc, params string[] values)
        {
            // Rows beyond the given values, and rows given as null, keep what the dialog read from
            // the device.
            for (int i = 0; i < values.Length; i++) if (values[i] != null) Grid(uc).Rows[i].Cells[1].Value = values[i];
        }

        /// <summary>Double-clicks the node. The n-th showing of the edit dialog gets shows[n] on its
        /// user control and then OK; a showing without an entry (or a null one) is cancelled.
        /// check sees the panel afterwards.</summary>
        static void Edit(string node, Action<Control.ControlCollection> check, params Action<Control>[] shows)
        {
            Gui.Run(dlg =>
            {
                // The main dialog's handler runs the whole job, and the panel is checked only
                // after the handler has returned.
                Gui.DoubleClick(dlg, node);
                check(Gui.Panel(dlg));
            }, f =>
            {
                // Other forms, such as message boxes, are left to the harness, which records them
                // in Gui.Seen.
                if (!(f is DlgEdit)) return;
                int shown = 0;
                Func<bool> fill = () =>
                {
                    Action<Control> show = shown < shows.Length ? shows[shown] : null;
                    // The edit dialog's user control is the first child of its third control. With
                    // no action for this showing, the result is set to Cancel instead.
                    if (show != null) show(f.Controls[2].Controls[0]); else f.DialogResult = DialogResult.Cancel;
                    return show != null;
                };
                fill();
                // The harness answers a form once; the dialog shown again after a warning is
                // answered here.
                f.VisibleChanged += (s, e) => { if (f.Visible) { shown++; f.BeginInvoke((Action)(() => { if (fill()) Gui.Accept(f); })); } };
            });
        }

        /// <summary>Writes through the node's edit dialog; no warning opens, only that dialog.</summary>
        static void EditWithoutWarning(string node, Action<Control> fill, Action<Control> check)
        {
            Edit(node, panel => check(panel[0]), fill);
            // Exactly one form was seen, and it is the edit dialog titled "Bearbeiten", so no
            // warning appeared.
            Assert.Equal("Bearbeiten", Assert.Single(Gui.Seen));
        }

        [Fact]
        public void CapturePeriodIsWrittenAndShown()
        {
            // Written through the w_ node but read back under the r_ OBIS code, so the test also
            // checks that the two resources refer to the same device value.
            EditWithoutWarning(Resources.node_w_p_MDPCapturePeriod, uc => { Assert.Equal("900", Box(uc).Text); Box(uc).Text = "60"; }, uc => Assert.Equal("60", Box(uc).Text));
            Assert.Equal(60UL, Unsigned(Resources.node_r_p_MDPCapturePeriod_OBIS));
        }

        [Fact]
        public void SoftstartDelaysPhasesAndVoltageLevelAreWrittenAndShown()
        {
            EditWithoutWarning(Resources.node_w_fim_Softstart, uc =>
            {
                Assert.Equal(new[] { "30", "60", "3" }, Values(uc));
                // Three rows are set, and the combo box's third entry is chosen. It shows as the
                // nominal-voltage text and is stored as 2.
                SetValues(uc, "10", "20", "2");
                ((ComboBox)uc.Controls[0].Controls[2]).SelectedIndex = 2;
            }, uc => Assert.Equal(new[] { "10", "20", "2", Resources.tbl_Softstart_NominalVoltage }, Values(uc)));
            // The order matches the rows: fixed delay, random delay, phases, voltage level.
            Assert.Equal(new ulong[] { 10, 20, 2, 2 }, new[] { Resources.node_r_fim_Softstart_FixedDelay_OBIS, Resources.node_r_fim_Softstart_RandomDelay_OBIS,
                Resources.node_r_fim_Softstart_StartConditionNumPhases_OBIS, Resources.node_r_fim_Softstart_StartConditionVoltageLevel_OBIS }.Select(Unsigned));
        }

        [Fact]
        public void OutputEncodingIsWrittenAndShown()
        {
            // Controls[1] is the EEG button, Controls[0] the binary one.
            EditWithoutWarning(Resources.node_w_fim_OutputEncoding, uc =>
            {
                Assert.True(((RadioButton)uc.Controls[0].Controls[1]).Checked);
                ((RadioButton)uc.Controls[0].Controls[0]).Checked = true;
            }, uc => Assert.True(((RadioButton)uc.Controls[0].Controls[0]).Checked));
            // The binary choice is stored as 1.
            Assert.Equal(1UL, Unsigned(Resources.node_r_fim_OutputEncoding_OBIS));
        }

        [Fact]
        public void DebounceTimeIsWrittenAndShown()
        {
            EditWithoutWarning(Resources.node_w_fim_DebounceTimeInputSignal, uc => { Assert.Equal("10", Box(uc).Text); Box(uc).Text = "120"; }, uc => Assert.Equal("120", Box(uc).Text));
            Assert.Equal(120UL, Unsigned(Resources.node_r_fim_DebounceTimeInputSignal_OBIS));
        }

        [Fact]
        public void BridgingTimeoutUpTo255IsWrittenAndShown()
        {
            // 200 is inside the upper bound of 255 that the test name refers to.
            EditWithoutWarning(Resources.node_w_fim_TimeoutBridgingMode, uc => { Assert.Equal("60", Box(uc).Text); Box(uc).Text = "200"; }, uc => Assert.Equal("200", Box(uc).Text));
            Assert.Equal(200UL, Unsigned(Resources.node_r_fim_TimeoutBridgingMode_OBIS));
        }

        [Fact]
        public void EEGSoftstartIsWrittenAndShown()
        {
            EditWithoutWarning(Resources.node_w_fim_EEG_Softstart, uc => { Assert.Equal(new[] { "3", "0", "2", "1" }, Values(uc)); SetValues(uc, "1", "2", "3", "0"); },
                uc => Assert.Equal(new[] { "1", "2", "3", "0" }, Values(uc)));
            Assert.Equal(new ulong[] { 1, 2, 3, 0 }, new[] { Resources.node_r_fim_EEG_APLDefault_OBIS, Resources.node_r_fim_EEG_RPCDefault_OBIS,
                Resources.node_r_fim_EEG_SoftstartFirstAPL_OBIS, Resources.node_r_fim_EEG_SoftstartRPC_OBIS }.Select(Unsigned));
        }

        [Fact]
        public void BinarySoftstartOutputsAreWrittenAndShown()
        {
            // The encoding is switched to binary first. Under the default encoding this node only
            // warns, as SoftstartOfTheOtherEncodingOnlyWarns shows.
            Communication.SendReceiveSMLMessage(_SML_Message.Build_SetProcParameterRequest(Resources.node_r_fim_OutputEncoding_OBIS, 1UL));
            EditWithoutWarning(Resources.node_w_fim_bin_Softstart, sc =>
            {
                DataGridView outputs = Grid(((SplitContainer)sc).Panel1.Controls[0]), combinations = Grid(((SplitContainer)sc).Panel2.Controls[0]);
                // 136: output 4 and the power-down flag; combination 1 is 0x02: output 2.
                Assert.Equal(new object[] { false, false, false, true, false, false, true }, outputs.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
                Assert.Equal(true, combinations.Rows[0].Cells[2].Value);
                outputs.Rows[0].Cells[3].Value = false;
                outputs.Rows[0].Cells[0].Value = outputs.Rows[0].Cells[1].Value = true;   // 0x83
                combinations.Rows[0].Cells[2].Value = false;
                combinations.Rows[0].Cells[3].Value = true;                                 // 0x04
                combinations.Rows[4].Cells[7].Value = false;
                combinations.Rows[4].Cells[6].Value = true;                                 // 0x20
            }, sc =>
            {
                DataGridView combinations = Grid(((SplitContainer)sc).Panel2.Controls[0]);
                // Column 7 of each combination row after the write-back: rows 0 and 1 false, rows
                // 2 and 3 true, row 4 false.
                Assert.Equal(new object[] { false, false, true, true, false }, combinations.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[7].Value));
            });
            Assert.Equal(0x83UL, Unsigned(Resources.node_r_fim_bin_DefaultStatusOutput_OBIS));
            Assert.Equal("0x0401808020", DeviceFixture.Stored(Resources.node_r_fim_bin_SoftstartOutputCombinations_OBIS).ParameterValue.SMLValue.OctetStringValue.Value);
        }

        [Fact]
        public void VoltageQualityThresholdsAndTimesAreWrittenAndShown()
        {
            EditWithoutWarning(Resources.node_w_pq_SettingsCurrentQuality, uc =>
            {
                Assert.Equal(new[] { "15", "10", "-10", "-15", "70", "5", "60", "30", "120" }, Values(uc));
                // Only the rows given here change. The nulls keep 10, -10, 70, 60 and 30 as read.
                SetValues(uc, "18", null, null, "-18", null, "7", null, null, "300");
            }, uc => Assert.Equal(new[] { "18", "10", "-10", "-18", "70", "7", "60", "30", "300" }, Values(uc)));
            // The first five children are signed period entries with unit 56 and scaler 0. The
            // last four are plain unsigned times.
            Assert.Equal(new[] { "18 56 0", "10 56 0", "-10 56 0", "-18 56 0", "70 56 0", "7", "60", "30", "300" }, Children(Resources.node_r_pq_SettingsCurrentQuality_OBIS, 5, true));
        }

        [Fact]
        public void PhaseAngleLimitsAndTimeAreWrittenAndShown()
        {
            EditWithoutWarning(Resources.node_w_pq_ThreshPhaseAngles, uc =>
            {
                Assert.Equal(new[] { "-30", "30", "-35", "35", "-40", "40", "10" }, Values(uc));
                SetValues(uc, "-60", "60", null, null, null, null, "20");
            }, uc => Assert.Equal(new[] { "-60", "60", "-35", "35", "-40", "40", "20" }, Values(uc)));
            // Six signed angle limits with unit 8, then one time.
            Assert.Equal(new[] { "-60 8 0", "60 8 0", "-35 8 0", "35 8 0", "-40 8 0", "40 8 0", "20" }, Children(Resources.node_r_pq_ThreshPhaseAngles_OBIS, 6, true));
        }

        [Fact]
        public void OvercurrentThresholdsAndTimeAreWrittenAndShown()
        {
            EditWithoutWarning(Resources.node_w_pq_ThreshOvercurrents, uc =>
            {
                Assert.Equal(new[] { "80", "80", "80", "50", "10" }, Values(uc));
                SetValues(uc, "90", null, null, "40", "15");
            }, uc => Assert.Equal(new[] { "90", "80", "80", "40", "15" }, Values(uc)));
            // Four unsigned thresholds, so the Children helper is called with signed set to false.
            Assert.Equal(new[] { "90 56 0", "80 56 0", "80 56 0", "40 56 0", "15" }, Children(Resources.node_r_pq_ThreshOvercurrents_OBIS, 4, false));
        }

        [Fact]
        public void EntriesOutOfBoundsWarnAndShowTheDialogAgain()
        {
            // A single value out of bounds, then Cancel: the device keeps its value, the panel stays empty.
            Edit(Resources.node_w_p_MDPCapturePeriod, panel => Assert.Empty(panel), uc => Box(uc).Text = "0");
            // The warning names the bounds, with the upper bound 3600 first and the lower bound 1
            // second.
            Assert.Equal(new[] { "Bearbeiten", string.Format(Resources.msg_Boundaries_SingleValue, 3600, 1) }, Gui.Seen);
            Assert.Equal(900UL, Unsigned(Resources.node_r_p_MDPCapturePeriod_OBIS));

            // Grid rows out of bounds and not a number are listed; the corrected entry is written.
            Edit(Resources.node_w_fim_EEG_Softstart, panel => Assert.Equal(new[] { "2", "1", "2", "1" }, Values(panel[0])),
                uc => SetValues(uc, "4", "x"), uc => SetValues(uc, "2", "1"));
            // One header line, then one line per bad row naming the row and its bounds: (3, 0) for
            // the first row and (2, 0) for the second.
            string listed = string.Join(Environment.NewLine, Resources.msg_Boundaries_Values,
                string.Format(Resources.msg_Boundaries_Values_Template, Resources.tbl_EEG_APLDefault, 3, 0), string.Format(Resources.msg_Boundaries_Values_Template, Resources.tbl_EEG_RPCDefault, 2, 0));
            Assert.Equal(new[] { "Bearbeiten", listed }, Gui.Seen);
            Assert.Equal(2UL, Unsigned(Resources.node_r_fim_EEG_APLDefault_OBIS));
        }

        [Fact]
        public void SoftstartOfTheOtherEncodingOnlyWarns()
        {
            // No action is given, since no edit dialog is expected. Under the default EEG
            // encoding, only the encoding message appears.
            Edit(Resources.node_w_fim_bin_Softstart, panel => Assert.Empty(panel));
            Assert.Equal(new[] { Resources.msg_fim_Encoding_bin }, Gui.Seen);
            Communication.SendReceiveSMLMessage(_SML_Message.Build_SetProcParameterRequest(Resources.node_r_fim_OutputEncoding_OBIS, 1UL));
            Edit(Resources.node_w_fim_EEG_Softstart, panel => Assert.Empty(panel));
            Assert.Equal(new[] { Resources.msg_fim_Encoding_EEG }, Gui.Seen);
        }

        [Fact]
        public void RejectedWriteShowsTheAttentionMessageAndLeavesTheDevice()
        {
            // The device asks for a password only once the dialog is open: the read passed, the write is refused.
            try
            {
                // The password is set inside the dialog's action, after the device has been read,
                // so only the write meets it.
                Edit(Resources.node_w_fim_DebounceTimeInputSignal, panel => Assert.Empty(panel), uc => { Box(uc).Text = "42"; fixture.Device.Password = "geheim"; });
                Assert.Equal(new[] { "Bearbeiten", Resources.msg_Authorization }, Gui.Seen);
            }
            finally
            {
                // Cleared in finally, so the password is removed even when an assertion above
                // fails.
                fixture.Device.Password = null;
            }
            // The refused write leaves the default 10 on the device.
            Assert.Equal(10UL, Unsigned(Resources.node_r_fim_DebounceTimeInputSignal_OBIS));
        }
    }
}
