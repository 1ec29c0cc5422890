// The Kommunikation menu's firmware and parameter-set items against the device stand-in, each
// through its menu handler with the file, folder and activation dialogs answered by the test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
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
    /// Tests in the "Device" collection run one after another, so the shared device and the static
    /// Settings.Instance are never changed by two tests at once.
    /// </summary>
    [Collection("Device")]
    public class FirmwareParameterSetTests
    {
        static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        static readonly string Firmware = Path.Combine(Dir, "data", "firmware.xml");

        readonly DeviceFixture fixture;

        public FirmwareParameterSetTests(DeviceFixture fixture)
        {
            this.fixture = fixture;
            // Each test gets a fresh instance, so this runs before every test. Reset comes first,
            // and the fixed values the tests expect rely on it. FWBlocksCount goes back to one
            // block a part because Settings.Instance outlives a test and later tests raise it to 2
            // or 5.
            fixture.Reset();
            Settings.Instance.FWBlocksCount = 1;
        }

        static void Menu(DlgMain dlg, string item)
        {
            // The item is spliced into the handler's name, e.g. "ParameterSet_Read" calls
            // menuItemCommunication_ParameterSet_Read_Click with a null sender.
            Gui.Invoke(dlg, "menuItemCommunication_" + item + "_Click", null, EventArgs.Empty);
        }

        /// <summary>Answers an open-file or folder dialog (Mono's DialogForm) with this path.</summary>
        static void Choose(Form f, string path)
        {
            // Message boxes and edit dialogs pass through untouched, so Choose can answer every
            // form of a run and Gui.Run accepts the rest.
            if (f.GetType().Name != "DialogForm") return;
            object owner = Gui.Field(f, "owner");
            if (owner is FolderBrowserDialog)
            {
                ((FolderBrowserDialog)owner).SelectedPath = path;
                f.DialogResult = DialogResult.OK;
                return;
            }
            // Mono's file dialog takes the name typed into its box when its open button is pressed.
            Func<string, Control> field = name => (Control)typeof(FileDialog).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
            field("fileNameComboBox").Text = path;
            ((Button)field("openSaveButton")).PerformClick();
        }

        /// <summary>Presses the progress dialog's cancel button once its text is this one.</summary>
        static void CancelAt(DlgMain dlg, Func<string, bool> text)
        {
            // This Windows Forms timer ticks on the thread that made it, the Gui.Run UI thread, so
            // the check runs between the handler's own message processing.
            Timer timer = new Timer { Interval = 20 };
            timer.Tick += (s, e) =>
            {
                // The handler creates the progress dialog after the timer starts, so the field is
                // read again on each tick and is null until then.
                DlgProgress progress = (DlgProgress)Gui.Field(dlg, "progressDialog");
                // Controls[0] is read as the progress text; stopping the timer before the click
                // presses cancel exactly once.
                if (progress == null || !progress.Visible || !text(progress.Controls[0].Text)) return;
                timer.Stop();
                ((Button)progress.Controls[5]).PerformClick();
            };
            timer.Start();
        }

        /// <summary>Sets an activation dialog (UC_Activation) to immediately (null) or a delay.</summary>
        static void Activation(Form f, string delay)
        {
            if (!(f is DlgEdit)) return;
            Control uc = f.Controls[2].Controls[0];
            ((RadioButton)Gui.Field(uc, delay == null ? "radioButton_Immediately" : "radioButton_Delayed")).Checked = true;
            ((TextBox)Gui.Field(uc, "textBox_Delay")).Text = delay ?? "";
        }

        static ulong Unsigned(_SML_Tree t)
        {
            return t.ParameterValue.SMLValue.UnsignedValue.Value;
        }

        /// <summary>Reads the parameter set into a fresh folder; returns the file as the program names it.</summary>
        static string ReadParameterSet(Action<DlgMain> before = null, Action<DlgMain> after = null)
        {
            // Recreating the folder keeps a file from an earlier read from satisfying File.Exists
            // in the cancel test.
            string folder = Path.Combine(Dir, "ps");
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            File.Delete(folder + @"\parameterset.xml");
            // before runs ahead of the handler, as the cancel timer must; after runs once the
            // handler has returned, while the table is still in the panel.
            Gui.Run(dlg => { before?.Invoke(dlg); Menu(dlg, "ParameterSet_Read"); after?.Invoke(dlg); }, f => Choose(f, folder));
            // Built the way the success message shows the path, so the first test can compare the
            // two as strings.
            return folder + @"\parameterset.xml";
        }

        [Fact]
        public void ParameterSetReadFillsTheTableAndWritesTheThreeWrappedBlocks()
        {
            List<string> names = null;
            // Read inside the run, since the window is disposed when Gui.Run returns; the grid's
            // new-row placeholder is left out.
            string file = ReadParameterSet(null, dlg => names = ((DataGridView)Gui.Panel(dlg)[0].Controls[0].Controls[0]).Rows
                .Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => (string)r.Cells[0].Value).ToList());
            Assert.Equal(Resources.msg_Readout_ps_Success + Environment.NewLine + file, Gui.Seen.Last());
            // 35 names, the same count the read's progress shows as "1 of 35".
            Assert.Equal(35, names.Distinct().Count());
            Assert.Contains(Resources.uc_pq_Settings_ThreshPhaseFailure, names);
            List<_SML_Message> messages = _SML_Message.DeserializeList(File.ReadAllText(file));
            // The three blocks are the SetProcParameterRequests among the messages' first bodies,
            // in block order, each named by its block OBIS.
            Assert.Equal(new[] { Resources.ps_Download_Block1_OBIS, Resources.ps_Download_Block2_OBIS, Resources.ps_Download_Block3_OBIS },
                messages.Select(m => m.MessageBody[0]).OfType<SetProcParameterRequest>().Select(s => s.ParameterTree.ParameterName.Value));
        }

        [Fact]
        public void ParameterSetDownloadRestoresTheFilesValues()
        {
            string file = ReadParameterSet();
            // Sent outside the window, so the device holds 60 when the file's 900 is downloaded.
            Communication.SendReceiveSMLMessage(_SML_Message.Build_SetProcParameterRequest(Resources.node_r_p_MDPCapturePeriod_OBIS, 60UL));
            Gui.Run(dlg => Menu(dlg, "ParameterSet_Download"), f => Choose(f, file));
            Assert.Equal(Resources.msg_WriteSuccess_ps, Gui.Seen.Last());
            Assert.Equal(900UL, Unsigned(DeviceFixture.Stored(Resources.node_r_p_MDPCapturePeriod_OBIS)));

            // A device without the capture period refuses it: the message names block 3, which holds it.
            fixture.Device.Lacking = Resources.node_r_p_MDPCapturePeriod_OBIS;
            // Only the prefix up to the block number and ", " is fixed.
            Gui.Run(dlg => Menu(dlg, "ParameterSet_Download"), f => Choose(f, file));
            Assert.StartsWith(Resources.msg_Error_ParameterSet_Parameters + Environment.NewLine + Resources.msg_ps_Block + "3, ", Gui.Seen.Last());
        }

        [Fact]
        public void ParameterSetActivationSendsTheDelayAfterTheBoundsWarning()
        {
            Gui.Run(dlg => Menu(dlg, "ParameterSet_Activation"), f => Activation(f, null));
            Assert.Equal(Resources.msg_Activation_ps_Success, Gui.Seen.Last());

            // 70000 is refused with the bounds warning; the dialog comes again and takes 30.
            string warning = string.Format(Resources.msg_Boundaries_SingleValue, 65535, 0);
            // Kept so the warning's answer can put 30 into the edit dialog before it shows again.
            Form edit = null;
            Gui.Run(dlg => Menu(dlg, "ParameterSet_Activation"), f =>
            {
                if (f is DlgEdit)
                {
                    edit = f;
                    Activation(f, "70000");
                    // Gui.Run answers each form only once, so the dialog shown again after the
                    // warning is accepted here; BeginInvoke lets the show finish before the click.
                    f.VisibleChanged += (s, e) => { if (f.Visible) f.BeginInvoke((Action)(() => Gui.Accept(f))); };
                }
                else if (Gui.Text(f) == warning) Activation(edit, "30");
            });
            // Seen[0] is the edit dialog's title; its second showing is not recorded, which leaves
            // the warning and the delayed success.
            Assert.Equal(new[] { warning, string.Format(Resources.msg_Activation_ps_Success_Delay, 30) }, Gui.Seen.Skip(1));
            Assert.Equal(30UL, Unsigned(DeviceFixture.Stored(Resources.ps_Activation_OBIS).ChildList[0]));
        }

        [Fact]
        public void FirmwareDownloadStoppedHalfWayResumesFromTheLastConfirmedBlock()
        {
            // One block a part: stopped while part 3 of 5 (block 2) is on its way.
            string part3 = string.Format(Resources.progress_fw_Write_Parts, 3, 5);
            // CancelAt is set up before the menu call so its timer polls while the handler works.
            Gui.Run(dlg => { CancelAt(dlg, t => t == part3); Menu(dlg, "FWUpdate_Download"); }, f => Choose(f, Firmware));
            Assert.Equal(Resources.msg_UserCancelled, Gui.Seen.Last());
            // The status's third child keeps 2, the last block the device confirmed before the
            // stop.
            Assert.Equal(2UL, Unsigned(DeviceFixture.Stored(Resources.node_fw_Status_OBIS).ChildList[2]));

            // Two blocks a part: the part holding block 2 goes again with block 3 alone, then block 4.
            Settings.Instance.FWBlocksCount = 2;
            // With two blocks a part, console output is captured to count the requests sent, and
            // the finally restores the console even when the run throws.
            StringWriter printed = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(printed);
            try { Gui.Run(dlg => Menu(dlg, "FWUpdate_Download"), f => Choose(f, Firmware)); }
            finally { Console.SetOut(console); }
            Assert.Equal(Resources.msg_WriteSuccess_fw, Gui.Seen.Last());
            // Two request type names in the printed traffic means two writes on resume.
            Assert.Equal(2, Regex.Matches(printed.ToString(), "SetProcParameterRequest").Count);
            _SML_Tree status = DeviceFixture.Stored(Resources.node_fw_Status_OBIS);
            Assert.Equal(new ulong[] { 4, 4 }, new[] { Unsigned(status.ChildList[1]), Unsigned(status.ChildList[2]) });
        }

        [Fact]
        public void FirmwareActivationSendsTheIndexImmediatelyOrWithTheDelay()
        {
            // Only the DlgEdit holding a UC_SingleSwitch picks the index; every other form goes to
            // Activation, which touches edit dialogs alone.
            Gui.Run(dlg => Menu(dlg, "FWUpdate_Activation"), f =>
            {
                // Step 1: the second switch (radioButton_Lower) is index 1.
                if (f is DlgEdit && f.Controls[2].Controls[0] is UC_SingleSwitch) ((RadioButton)Gui.Field(f.Controls[2].Controls[0], "radioButton_Lower")).Checked = true;
                else Activation(f, null);
            });
            Assert.Equal(Resources.msg_Activation_fw_Success, Gui.Seen.Last());
            Assert.Equal(1UL, Unsigned(DeviceFixture.Stored(Resources.fw_Activation_OBIS).ChildList[0]));

            // Only the second step's dialog, whose title ends in "2", gets the 20 delay; the
            // switch keeps its first choice.
            Gui.Run(dlg => Menu(dlg, "FWUpdate_Activation"), f => { if (f.Text.EndsWith("2")) Activation(f, "20"); });
            Assert.Equal(string.Format(Resources.msg_Activation_fw_Success_Delay, 20), Gui.Seen.Last());
            _SML_Tree delayed = DeviceFixture.Stored(Resources.fw_Activation_Delayed_OBIS);
            // The children are index and delay: the default index 0, then 20.
            Assert.Equal(new ulong[] { 0, 20 }, delayed.ChildList.Select(Unsigned));
        }

        [Fact]
        public void FirmwareEventLogShowsTheEntryOfTheDownload()
        {
            Settings.Instance.FWBlocksCount = 5;
            // Download and event log run in one session so the table is read before the window is
            // disposed.
            Gui.Run(dlg =>
            {
                Menu(dlg, "FWUpdate_Download");
                Menu(dlg, "FWUpdate_EventLog");
                DataGridView table = (DataGridView)Gui.Panel(dlg)[0].Controls[0].Controls[0];
                // The log's earlier entry plus the one the download adds, whose values are read in
                // row 1.
                Assert.Equal(2, table.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
                Assert.Equal(new object[] { "\\GM-APP 1.5.0", 4UL, "0xC0DE0004" }, new[] { 2, 3, 4 }.Select(i => table.Rows[1].Cells[i].Value));
            }, f => Choose(f, Firmware));
            Assert.Equal(Resources.msg_WriteSuccess_fw, Gui.Seen.Last());
        }

        [Fact]
        public void WrongFilesAreRefusedAndACancelledReadWritesNoFile()
        {
            // A readable XML file whose root is neither firmware nor a parameter set.
            string other = Path.Combine(Dir, "other.xml");
            File.WriteAllText(other, "<Settings />");
            // The firmware download is offered the other file and the parameter-set download the
            // firmware file; both must be refused.
            Queue<string> files = new Queue<string>(new[] { other, Firmware });
            // Only DialogForms dequeue, so message boxes use up no path.
            Gui.Run(dlg => { Menu(dlg, "FWUpdate_Download"); Menu(dlg, "ParameterSet_Download"); }, f => Choose(f, files.Count > 0 && f.GetType().Name == "DialogForm" ? files.Dequeue() : null));
            // Entries 0 and 2 are the file dialogs' titles, 1 and 3 the refusals.
            Assert.Equal(new[] { Resources.msg_IncompatibleFile_fw, Resources.msg_IncompatibleFile_ParameterSet }, new[] { Gui.Seen[1], Gui.Seen[3] });
            Assert.Equal(0UL, Unsigned(DeviceFixture.Stored(Resources.node_fw_Status_OBIS).ChildList[1]));

            string first = string.Format(Resources.progress_ps_Read, 1, 35);
            // Cancel is pressed as soon as the progress text is anything other than step 1 of 35.
            string file = ReadParameterSet(dlg => CancelAt(dlg, t => t != first));
            Assert.Equal(Resources.msg_UserCancelled, Gui.Seen.Last());
            Assert.False(File.Exists(file));
        }
    }
}
