using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using gridmodule_configtool.GUI;

namespace gridmodule_configtool.Tests
{
    /// <summary>
    /// Drives DlgMain as the program joins it: handlers are invoked on a UI thread of their own,
    /// and every modal dialog or message box that opens is handed to the test's answer function,
    /// which fills it in and closes it.
    /// </summary>
    static class Gui
    {
        /// <summary>Texts of the message boxes and titles of the dialogs seen in the last run.</summary>
        public static List<string> Seen = new List<string>();

        public static void Run(Action<DlgMain> action, Action<Form> answer = null)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    Seen = new List<string>();
                    using (DlgMain dlg = new DlgMain())
                    {
                        dlg.Show();
                        // Mono's WindowsFormsSynchronizationContext posts to one static control made on
                        // the first UI thread; on this thread background workers would never complete.
                        typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, dlg);
                        HashSet<Form> handled = new HashSet<Form>();
                        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
                        timer.Tick += (s, e) =>
                        {
                            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                            {
                                // The progress dialog stays until its background worker ends.
                                if (f == dlg || f is DlgProgress || !f.Visible || handled.Contains(f)) continue;
                                handled.Add(f);
                                Seen.Add(Text(f));
                                if (answer != null) answer(f);
                                if (f.Modal && f.DialogResult == DialogResult.None) Accept(f);
                            }
                        };
                        timer.Start();
                        action(dlg);
                        timer.Stop();
                    }
                }
                catch (Exception ex) { error = ex; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            if (!thread.Join(120000)) throw new TimeoutException();
            if (error != null) throw new Exception("UI thread failed", error);
        }

        /// <summary>A message box's text, else the form's title.</summary>
        public static string Text(Form f)
        {
            FieldInfo field = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return field != null ? (string)field.GetValue(f) : f.Text;
        }

        /// <summary>Presses the form's accept button (OK, Yes), or closes it with OK.</summary>
        public static void Accept(Form f)
        {
            if (f.AcceptButton != null) ((Button)f.AcceptButton).PerformClick();
            else f.DialogResult = DialogResult.OK;
        }

        /// <summary>Double-clicks the tree node with this Name, as the tree does.</summary>
        public static void DoubleClick(DlgMain dlg, string nodeName)
        {
            TreeView tree = (TreeView)Field(dlg, "treeViewConfiguration");
            TreeNode node = tree.Nodes.Find(nodeName, true)[0];
            Invoke(dlg, "treeViewConfiguration_NodeMouseDoubleClick", tree, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 2, 0, 0));
        }

        public static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        public static object Invoke(DlgMain dlg, string method, params object[] args)
        {
            return typeof(DlgMain).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dlg, args);
        }

        /// <summary>The right panel of the main window.</summary>
        public static Control.ControlCollection Panel(DlgMain dlg)
        {
            return ((SplitContainer)Field(dlg, "splitContainerConfiguration")).Panel2.Controls;
        }
    }
}
