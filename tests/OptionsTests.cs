/*
 * Checks, through DlgMain's own handlers, that the options dialog stores its values in
 * Settings.Instance only on OK and that the next device read uses them. It also checks that a
 * wrong access password leads to the authorisation message, that help and about open, and that the
 * program's Main writes the window and table sizes on exit for Settings' loader to read back.
 * Dialogs are answered by the Set helper, which fills a control found by its field name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using gridmodule_configtool.GUI;
using gridmodule_configtool.Properties;
using Settings = gridmodule_configtool.Utilities.Settings;
using Xunit;

namespace gridmodule_configtool.Tests
{
    /// <summary>The Datei and Extras menus and the main window's own settings.</summary>
    [Collection("Device")]
    public class OptionsTests
    {
        readonly DeviceFixture fixture;

        public OptionsTests(DeviceFixture fixture)
        {
            this.fixture = fixture;
            // Reset is called before each test, so a password set on the device by one test does
            // not reach the next.
            fixture.Reset();
        }

        /// <summary>
        /// A NumericUpDown takes the value as a decimal and a drop-down list selects it as an item;
        /// any other control gets it as its text, so the value must then be a string.
        /// </summary>
        static void Set(Form f, string field, object value)
        {
            object control = Gui.Field(f, field);
            if (control is NumericUpDown) ((NumericUpDown)control).Value = Convert.ToDecimal(value);
            else if (control is ComboBox && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDownList) ((ComboBox)control).SelectedItem = value;
            else ((Control)control).Text = (string)value;
        }

        [Fact]
        public void OptionsSavedOnOkAreWhatTheNextRequestUses()
        {
            // The test changes the static Settings.Instance and reads back what the dialog stored
            // in it.
            Settings s = Settings.Instance;
            s.ComChannel = Resources.settings_COM;
            s.IP_Destination = "";
            // Cancel keeps the old values.
            Gui.Run(dlg => Gui.Invoke(dlg, "menuItemTools_Options_Click", null, EventArgs.Empty), f =>
            {
                Set(f, "comboBoxChannel", Resources.settings_Ethernet);
                // Cancelling after a change must leave ComChannel as it was.
                f.DialogResult = DialogResult.Cancel;
            });
            Assert.Equal(Resources.settings_COM, s.ComChannel);

            // With COM and no port the read fails with the communication error.
            s.ComPort = "COM9";
            // With the COM channel and port COM9, the read's only form is the communication error.
            Gui.Run(dlg => Gui.DoubleClick(dlg, Resources.node_r_DeviceId));
            Assert.Equal(new[] { Resources.msg_Error_Communication }, Gui.Seen);

            // Options and read share one run, so the device id is shown only if OK stored Ethernet
            // and the destination 127.0.0.1.
            Gui.Run(dlg =>
            {
                Gui.Invoke(dlg, "menuItemTools_Options_Click", null, EventArgs.Empty);
                Gui.DoubleClick(dlg, Resources.node_r_DeviceId);
                DataGridView grid = (DataGridView)Gui.Panel(dlg)[0].Controls[0].Controls[0];
                Assert.Contains(grid.Rows.Cast<DataGridViewRow>(), r => (r.Cells[1].Value ?? "").ToString() == "0x0A0153494D0000000001");
            }, f =>
            {
                if (!(f is DlgOptions)) return;
                Set(f, "comboBoxChannel", Resources.settings_Ethernet);
                Set(f, "numericUpDownTimeout", 800);
                Set(f, "textBoxIPDestination", "127.0.0.1");
                Set(f, "numericUpDownMDPBlocks", 20);
            });
            Assert.Equal(Resources.settings_Ethernet, s.ComChannel);
            Assert.Equal(800, s.ConnectionTimeout);
            Assert.Equal(20, s.MDPBlocksCount);

            // A wrong access password against a device with a password shows the authorisation message.
            fixture.Device.Password = "geheim";
            // Set leaves the dialog's result at None, so Gui.Run closes it with OK and the wrong
            // password is stored.
            Gui.Run(dlg => Gui.Invoke(dlg, "menuItemTools_Options_Click", null, EventArgs.Empty), f => Set(f, "textBoxPWAccess", "falsch"));
            Gui.Run(dlg => Gui.DoubleClick(dlg, Resources.node_x_pq_DeletePhaseFailureRegisters));
            Assert.Equal(Resources.msg_Authorization, Gui.Seen.Last());
        }

        [Fact]
        public void HelpAndAboutAreShown()
        {
            Gui.Run(dlg =>
            {
                Gui.Invoke(dlg, "menuItemTools_Help_Click", null, EventArgs.Empty);
                Gui.Invoke(dlg, "menuItemTools_About_Click", null, EventArgs.Empty);
            }, f =>
            {
                if (f is DlgAbout)
                {
                    // All direct children's texts are joined, so the name and the version may sit
                    // in any label.
                    string text = string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text));
                    Assert.Contains("gridmodule_configtool", text);
                    Assert.Contains(typeof(DlgMain).Assembly.GetName().Version.ToString(), text);
                }
            });
            // The help message is the run's first form, before the about dialog's title.
            Assert.Equal(Resources.msg_Help, Gui.Seen[0]);
        }

        [Fact]
        public void WindowLayoutIsWrittenOnExitAndReadOnTheNextLoad()
        {
            string file = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";
            // Main is private and static; it runs on its own STA thread as at program start.
            Thread thread = new Thread(() => typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            DlgMain main = null;
            // Polls every 100 ms until Main's window is visible.
            while (main == null) { Thread.Sleep(100); main = Application.OpenForms.OfType<DlgMain>().FirstOrDefault(f => f.Visible); }
            // The changes go through Invoke, onto the window's UI thread.
            main.Invoke((Action)(() =>
            {
                main.Width = 1000;
                main.Height = 700;
                ((SplitContainer)Gui.Field(main, "splitContainerConfiguration")).SplitterDistance = 250;
                // The bridging log is opened so its table exists to take the width 77 in column 1.
                Gui.DoubleClick(main, Resources.node_r_log_LogBridging);
                ((DataGridView)Gui.Panel(main)[0].Controls[0].Controls[0]).Columns[1].Width = 77;
                // The exit item ends Main, which must have written the layout by then; the thread
                // gets 30 s.
                Gui.Invoke(main, "beendenToolStripMenuItem_Click", null, EventArgs.Empty);
            }));
            Assert.True(thread.Join(30000));
            try
            {
                // The private loader reads settings.xml afresh instead of using Settings.Instance.
                Settings loaded = (Settings)typeof(Settings).GetMethod("Load", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                Assert.Equal(new[] { 1000, 700, 250 }, new[] { loaded.WindowWidth, loaded.WindowHeight, loaded.TreeViewWidth });
                Assert.Equal(77, loaded.TableWidths_LogBridging[1]);
                Assert.Equal("127.0.0.1", loaded.IP_Destination);
            }
            finally
            {
                // Deleted even on failure so later runs start without the written file.
                File.Delete(file);
            }
        }
    }
}
