/*
 * Builds the main window and checks its configuration tree: the window title, 3 root nodes and 62
 * nodes in all. No node shows an unresolved text key, and every leaf's Name is one of the strings
 * the double-click handler compares against. Nodes are collected depth first, and the comparison
 * set is read from the node_ resources.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using gridmodule_configtool.GUI;
using Xunit;

namespace gridmodule_configtool.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Yields every node depth first, each parent before its children, by recursing into each
        /// node's Nodes.
        /// </summary>
        static IEnumerable<TreeNode> All(TreeNodeCollection nodes)
        {
            foreach (TreeNode n in nodes)
            {
                yield return n;
                foreach (TreeNode c in All(n.Nodes)) yield return c;
            }
        }

        [Fact]
        public void MainWindowShowsTheTreeAndEveryLeafIsOneTheHandlerKnows()
        {
            using (DlgMain dlg = new DlgMain())
            {
                // The tree is a private instance field of DlgMain, so it is read through
                // reflection. If the field is renamed, GetField returns null and the test fails.
                TreeView tree = (TreeView)typeof(DlgMain).GetField("treeViewConfiguration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dlg);
                List<TreeNode> nodes = All(tree.Nodes).ToList();
                Assert.Equal("gridmodule_configtool", dlg.Text);
                Assert.Equal(3, tree.Nodes.Count);
                Assert.Equal(62, nodes.Count);
                // Text resource keys end in "_Text". If such a key appears in a node's text, that
                // text was never looked up.
                Assert.All(nodes, n => Assert.DoesNotContain("_Text", n.Text));

                // The double-click handler compares a leaf's Name with the node_ resources.
                ResourceSet set = Properties.Resources.ResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, true);
                HashSet<string> compared = new HashSet<string>();
                foreach (System.Collections.DictionaryEntry entry in set)
                {
                    string key = (string)entry.Key;
                    // Only node_ keys that are neither texts nor OBIS codes hold the names the
                    // handler compares against.
                    if (key.StartsWith("node_") && !key.EndsWith("_Text") && !key.EndsWith("_OBIS")) compared.Add(entry.Value as string);
                }
                // Only leaves are checked, since branch nodes are never matched by the handler.
                Assert.All(nodes.Where(n => n.Nodes.Count == 0), n => Assert.Contains(n.Name, compared));
            }
        }
    }
}
