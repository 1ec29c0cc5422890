// The execute jobs under "Ausführen" and the restart menu item, run through DlgMain's own
// handlers against the device stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using gridmodule_configtool.GUI;
using gridmodule_configtool.Properties;
using gridmodule_configtool.SML_Communication;
using Xunit;

namespace gridmodule_configtool.Tests
{
    [Collection("Device")]
    public class ExecJobTests
    {
        public ExecJobTests(DeviceFixture fixture)
        {
            fixture.Reset();
        }

        static SML_Body Answer(List<_SML_Message> request)
        {
            // OpenResponse bodies are skipped, so the result is either the answer to the request
            // itself or an AttentionResponse.
            return Communication.SendReceiveSMLMessage(request).Select(m => m.MessageBody[0]).First(b => !(b is OpenResponse));
        }

        /// <summary>The stand-in's value of an object (child i of it when given).</summary>
        static ulong Get(string obis, int child = -1)
        {
            _SML_Tree t = DeviceFixture.Stored(obis);
            // With the default child of -1, the tree's own value is read; otherwise the value
            // comes from ChildList[child].
            return (child < 0 ? t : t.ChildList[child]).ParameterValue.SMLValue.UnsignedValue.Value;
        }

        static void Set(string obis, ulong value)
        {
            Answer(_SML_Message.Build_SetProcParameterRequest(obis, value));
        }

        static bool HasEntries(string obis)
        {
            // An AttentionResponse in place of a profile pack, for example the empty-profile
            // attention, counts as no entries.
            return Answer(_SML_Message.Build_GetProfilePackRequest(obis, 0, 0)) is GetProfilePackResponse;
        }

        /// <summary>The text of the read-back panel (single value).</summary>
        static string PanelText(DlgMain dlg)
        {
            // Follows a fixed control nesting, so a change to the panel's layout breaks this
            // helper before any assertion runs.
            return Gui.Panel(dlg)[0].Controls[0].Controls[0].Text;
        }

        [Fact]
        public void DeleteMdpAsksAndOnlyYesClearsTheLoadProfile()
        {
            // The second delegate answers the question with No. Seen holds only the question, so
            // no success message followed, and the profile must still have entries.
            Gui.Run(dlg => Gui.DoubleClick(dlg, Resources.node_x_p_DeleteMDP), f => f.DialogResult = DialogResult.No);
            Assert.Equal(new[] { Resources.question_ClearMDP }, Gui.Seen);
            Assert.True(HasEntries(Resources.node_r_p_MDP_OBIS));

            // Without a delegate for the question, the assertions below expect the delete to go
            // ahead. The second double-click reads the profile back, and its empty answer is the
            // last message shown.
            Gui.Run(dlg =>
            {
                Gui.DoubleClick(dlg, Resources.node_x_p_DeleteMDP);
                Gui.DoubleClick(dlg, Resources.node_r_p_MDP);
            });
            Assert.Equal(Resources.question_ClearMDP, Gui.Seen[0]);
            Assert.Equal(Resources.msg_DeleteMDP_Success, Gui.Seen[1]);
            Assert.Equal(Resources.msg_NoProfileEntry, Gui.Seen.Last());
            Assert.False(HasEntries(Resources.node_r_p_MDP_OBIS));
        }

        [Fact]
        public void DeleteLogsYesClearsTheEventLogs()
        {
            Gui.Run(dlg => Gui.DoubleClick(dlg, Resources.node_x_log_DeleteLogs));
            // Seen lists the messages in the order they were shown: first the question, then the
            // success message.
            Assert.Equal(new[] { Resources.question_ClearLogs, Resources.msg_DeleteLogs_Success }, Gui.Seen);
            Assert.False(HasEntries(Resources.node_r_log_LogOverUndervoltage_OBIS));
            Assert.False(HasEntries(Resources.node_r_log_LogBridging_OBIS));
            // The load profile is a separate store from the logs and keeps its entries.
            Assert.True(HasEntries(Resources.node_r_p_MDP_OBIS));
        }

        [Fact]
        public void DeletePhaseFailureRegistersYesShowsZeros()
        {
            Gui.Run(dlg =>
            {
                Gui.DoubleClick(dlg, Resources.node_x_pq_DeletePhaseFailureRegisters);
                Gui.DoubleClick(dlg, Resources.node_r_pq_PhaseFailures);
                // Checked inside Run while the dialog is still open. Column 1 holds each
                // register's count.
                DataGridView grid = (DataGridView)Gui.Panel(dlg)[0].Controls[0].Controls[0];
                Assert.All(grid.Rows.Cast<DataGridViewRow>(), r => Assert.Equal(0UL, Convert.ToUInt64(r.Cells[1].Value)));
            });
            Assert.Equal(new[] { Resources.question_ClearPhaseFailureRegisters, Resources.msg_DeletePhaseFailureRegisters_Success }, Gui.Seen);
            // Cross-checks on the device itself: child 0 of the stored registers must be zero as
            // well.
            Assert.Equal(0UL, Get(Resources.node_r_pq_PhaseFailures_OBIS, 0));
        }

        [Fact]
        public void SetAplSetsTheChosenLevelAndShowsIt()
        {
            Gui.Run(dlg =>
            {
                Gui.DoubleClick(dlg, Resources.node_x_fim_EEG_SetAPL);
                Assert.Equal(Resources.cbx_APL_Level1, PanelText(dlg));
            }, f => ((ComboBox)f.Controls[2].Controls[0].Controls[0].Controls[0]).SelectedIndex = 1);
            Assert.Equal(1UL, Get(Resources.node_x_fim_EEG_SetAPL_OBIS));
        }

        [Fact]
        public void IncreaseAndDecreaseAplStepOneLevelAndShowIt()
        {
            // Starting from level 1, one increase gives 2 and two decreases give 0, with each step
            // shown in the panel.
            Set(Resources.node_x_fim_EEG_SetAPL_OBIS, 1);
            Gui.Run(dlg =>
            {
                Gui.DoubleClick(dlg, Resources.node_x_fim_EEG_IncreaseAPL);
                Assert.Equal(Resources.cbx_APL_Level2, PanelText(dlg));
                Assert.Equal(2UL, Get(Resources.node_x_fim_EEG_SetAPL_OBIS));
                Gui.DoubleClick(dlg, Resources.node_x_fim_EEG_DecreaseAPL);
                Gui.DoubleClick(dlg, Resources.node_x_fim_EEG_DecreaseAPL);
                Assert.Equal(Resources.cbx_APL_Level0, PanelText(dlg));
            });
            // No message box appeared for any of the steps.
            Assert.Empty(Gui.Seen);
            Assert.Equal(0UL, Get(Resources.node_x_fim_EEG_SetAPL_OBIS));
        }

        [Fact]
        public void SetRpcSetsTheChosenLevelAndShowsIt()
        {
            Gui.Run(dlg =>
            {
                Gui.DoubleClick(dlg, Resources.node_x_fim_EEG_SetRPC);
                Assert.Equal(Resources.cbx_RPC_Level2, PanelText(dlg));
            }, f => ((ComboBox)f.Controls[2].Controls[0].Controls[0].Controls[0]).SelectedIndex = 2);
            Assert.Equal(2UL, Get(Resources.node_x_fim_EEG_SetRPC_OBIS));
        }

        [Fact]
        public void SetOutputsBinaryCodingSetsTheOutputsAndShowsThem()
        {
            // Encoding 1 is the binary coding this job needs. The initial data holds the EEG
            // encoding instead (see the next test).
            Set(Resources.node_r_fim_OutputEncoding_OBIS, 1);
            Gui.Run(dlg =>
            {
                Gui.DoubleClick(dlg, Resources.node_x_fim_bin_SetOutputsBinaryCoding);
                DataGridView shown = (DataGridView)Gui.Panel(dlg)[0].Controls[0].Controls[0];
                Assert.Equal(Resources.node_r_fim_StatusOutputs_Text, Gui.Panel(dlg)[0].Controls[0].Text);
                Assert.Equal(8, shown.Columns.Count);
            }, f =>
            {
                // Outputs 1 and 5 on (17) become outputs 2 and 6 on (34).
                DataGridViewRow row = ((DataGridView)f.Controls[2].Controls[0].Controls[0].Controls[0]).Rows[0];
                // Cell i is bit i of the stored value. 17 = 1 + 16 sets cells 0 and 4, and
                // checking cells 1 and 5 instead gives 2 + 32 = 34.
                Assert.Equal(new object[] { true, false, false, false, true, false }, row.Cells.Cast<DataGridViewCell>().Select(c => c.Value));
                for (int i = 0; i < 6; i++) row.Cells[i].Value = i == 1 || i == 5;
            });
            Assert.Equal(34UL, Get(Resources.node_r_fim_StatusOutputs_OBIS));
        }

        [Fact]
        public void WrongEncodingShowsTheWarningAndLeavesTheDeviceAlone()
        {
            // EEG encoding: no binary outputs.
            Gui.Run(dlg => Gui.DoubleClick(dlg, Resources.node_x_fim_bin_SetOutputsBinaryCoding));
            // Only the warning appears, with no question first, and the outputs keep their initial
            // 17.
            Assert.Equal(new[] { Resources.msg_fim_Encoding_bin }, Gui.Seen);
            Assert.Equal(17UL, Get(Resources.node_r_fim_StatusOutputs_OBIS));

            // Binary encoding: no EEG levels.
            Set(Resources.node_r_fim_OutputEncoding_OBIS, 1);
            Gui.Run(dlg =>
            {
                Gui.DoubleClick(dlg, Resources.node_x_fim_EEG_IncreaseAPL);
                Gui.DoubleClick(dlg, Resources.node_x_fim_EEG_SetRPC);
            });
            // One warning for each double-click.
            Assert.Equal(new[] { Resources.msg_fim_Encoding_EEG, Resources.msg_fim_Encoding_EEG }, Gui.Seen);
            // The APL level stays at the initial 3, so the increase never reached the device.
            Assert.Equal(3UL, Get(Resources.node_x_fim_EEG_SetAPL_OBIS));
        }

        [Fact]
        public void RestartDeviceShowsSuccess()
        {
            Gui.Run(dlg => Gui.Invoke(dlg, "menuItemCommunication_RestartDevice_Click", null, EventArgs.Empty));
            // Only the success message is shown; no question comes before the restart.
            Assert.Equal(new[] { Resources.msg_RestartDevice_Success }, Gui.Seen);
        }
    }
}
