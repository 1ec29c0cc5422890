/*
 * Restarts the connected device over SML and keeps the configuration tree's selected node visibly
 * highlighted. The restart handler sends one request, reports success only for an acceptable
 * attention response, and logs any failure to a file. The selection handler shares the
 * selectedNode field between calls so it can restore the previous node's colours.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using gridmodule_configtool.Properties;

using gridmodule_configtool.SML_Communication;


namespace gridmodule_configtool.GUI
{
    public partial class DlgMain : Form
    {
        private void menuItemCommunication_RestartDevice_Click(object sender, EventArgs e)
        {
            List<_SML_Message> SML_MessageList_Request;
            List<_SML_Message> SML_MessageList_Response;

            AttentionResponse Resp;

            StreamWriter logfile;
   
            try
            {
                // The request invokes the procedure whose OBIS code is stored in the resources for
                // restarting a node.
                SML_MessageList_Request = _SML_Message.Build_ExecProcParameterRequest(Properties.Resources.node_x_RestartDevice_OBIS);

                SML_MessageList_Response = Communication.SendReceiveSMLMessage(SML_MessageList_Request);

                // Success is shown once for each AttentionResponse carrying either OK code; any
                // other reply produces no message at all.
                foreach (_SML_Message sm in SML_MessageList_Response)
                {
                    if (sm.MessageBody.Count > 0 && sm.MessageBody[0].GetType() == typeof(AttentionResponse))
                    {
                        Resp = (AttentionResponse)sm.MessageBody[0];
                        if (Resp.AttentionNo.Value == Properties.Resources.attentionRes_OK_OBIS || Resp.AttentionNo.Value == Properties.Resources.attentionRes_OK_Delay_OBIS)
                        {
                            MessageBox.Show(Properties.Resources.msg_RestartDevice_Success);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from building, sending or parsing ends here: the user sees a
                // generic error, and the message plus the full exception are appended to the log
                // file.
                MessageBox.Show(Properties.Resources.msg_Error_Communication, Resources.msg_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                logfile = File.AppendText(Resources.file_log);

                logfile.Write(ex.Message + Environment.NewLine + Environment.NewLine);
                logfile.Write(ex.ToString() + Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);
                logfile.Flush();
                logfile.Close();
            }
        }

        private void treeViewConfiguration_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // On the first selection there is no earlier node to reset.
            if (selectedNode != null)
            {
                selectedNode.BackColor = System.Drawing.SystemColors.Window;
                selectedNode.ForeColor = System.Drawing.SystemColors.WindowText;
            }
            // Remembering the node lets the next selection restore its default colours.
            selectedNode = e.Node;
            selectedNode.BackColor = System.Drawing.SystemColors.Highlight;
            selectedNode.ForeColor = System.Drawing.SystemColors.HighlightText;
        }
    }
}
