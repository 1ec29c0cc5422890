/*
 * Writes a parameter set to the device on a BackgroundWorker thread and reports the outcome. Each
 * string in the argument list is sent in list order with SendWriteRequest, and progress is pushed
 * to the progress dialog. The device is then asked for its response parameter, whose entries are
 * decoded to SML XML and scanned for AttentionResponse codes other than the two OK codes. DoWork
 * places a resource string or built error text in e.Result, and the completion handler picks the
 * dialog style by comparing that text with the success message. updatePSReadProgress maps a
 * per-block read counter to an overall position and advances the shared PSReadCounterBlockwise and
 * PSReadCounter fields after each display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using gridmodule_configtool.SML_Communication;
using System.IO;

namespace gridmodule_configtool.GUI
{
    public partial class DlgMain : Form
    {
        /*********************************************************************************/
        /* GUI event handlers                                                            */
        /*********************************************************************************/

        #region GUI event handlers

        /// <summary>
        /// Main functionality to write new parameterset (Background work)
        /// </summary>
        private void backgroundWorkerPSWrite_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Each entry is the payload of one write request; entries are sent strictly in list
            // order.
            List<string> psList = (List<string>)e.Argument;

            // Entries take the form "treeIndex|messageIndex|attentionNo" and are split apart again
            // when the error text is built below.
            List<string> writeErrorInfo = new List<string>();
            List<_SML_Message> blockResponses = new List<_SML_Message>();

            // Resets the flag so a cancel from an earlier run does not stop this one; the flag is
            // only polled before each send and again before verification.
            CanceledByUser = false;

            try
            {
                // Send all SetProcessParameter.req messages
                for (int i = 0; i < psList.Count; i++)
                {
                    if (CanceledByUser == false)
                    {
                        // An empty return string means the request went out; any other return
                        // throws, which the catch below turns into the communication error and a
                        // log entry.
                        if (SendWriteRequest(psList[i]) == "")
                        {

                            // DoWork runs off the UI thread, so the dialog must be updated through
                            // Invoke when the control reports that it is required.
                            if (splitContainerConfiguration.InvokeRequired)
                            {
                                updateProgressDialogDelegate d = new updateProgressDialogDelegate(updateProgressDialog);
                                if (i == psList.Count - 1)
                                {
                                    // Writing covers 0 to 90% of the bar, leaving the rest for
                                    // verification. With 4 entries, the bar shows 22.5% after the
                                    // first send and 90% after the last. The last send also
                                    // switches the text to the block check.
                                    Invoke(d, new object[] { "", Properties.Resources.progress_ps_CheckBlocks, "", "", string.Format("{0:0.##}%", (90d / psList.Count) * (i + 1)) });
                                }
                                else
                                {
                                    // i + 2 is the 1-based number of the next request. After the
                                    // first of 4 sends the dialog shows 2 of 4.
                                    Invoke(d, new object[] { "", "", (i + 2).ToString(), psList.Count.ToString(), string.Format("{0:0.##}%", (90d / psList.Count) * (i + 1)) });
                                }
                            }
                            else
                            {
                                if (i == psList.Count - 1)
                                {
                                    updateProgressDialog("", Properties.Resources.progress_ps_CheckBlocks, "", "", string.Format("{0:0.##}%", (90d / psList.Count) * (i + 1)));
                                }
                                else
                                {
                                    updateProgressDialog("", "", (i + 2).ToString(), psList.Count.ToString(), string.Format("{0:0.##}%", (90d / psList.Count) * (i + 1)));
                                }
                            }
                        }
                        else //Error while sending request
                        {
                            throw new Exception();
                        }
                    }
                    else //Cancelled by user
                    {
                        e.Result = Properties.Resources.msg_UserCancelled;
                        return;
                    }
                }


                if (CanceledByUser == false)
                {
                    // Once every write has gone out, the response parameter is read back so each
                    // written block can be checked.
                    List<_SML_Message> messages = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.ps_Response);
                    List<_SML_Message> result = Communication.SendReceiveSMLMessage(messages);

                    bool internalError = false;
                    // The loop stops at the first decode failure, so later messages and tree
                    // entries are not examined.
                    for (int i = 0; i < result.Count && (internalError == false); i++)
                    {
                        if (result[i].MessageBody.Count > 0)
                        {
                            // This is an exact type comparison, so messages whose first body is of
                            // any other type are skipped.
                            if (result[i].MessageBody[0].GetType() == typeof(GetProcParameterResponse))
                            {
                                GetProcParameterResponse parameterResponse = (GetProcParameterResponse)result[i].MessageBody[0];

                                foreach (_SML_Tree tree in parameterResponse.ParameterTree.ChildList)
                                {
                                    //Check for correct reading:
                                    if (internalError == false)
                                    {
                                        // The list is cleared for each tree entry, so answers from
                                        // one entry never carry into the next.
                                        blockResponses.Clear();

                                        // An entry with an empty octet string is skipped without
                                        // recording an error.
                                        if (tree.ParameterValue.SMLValue.OctetStringValue.Value != "")
                                        {
                                            //Deserialize SML-XML for SetProcParameters
                                            string setProcXML = "";
                                            try
                                            {
                                                setProcXML = SML_LibInterface.PDUToXML(tree.ParameterValue.SMLValue.OctetStringValue.Value);
                                                // A null or empty XML result, like an exception from
                                                // the conversion, marks the parameter set as
                                                // corrupted.
                                                if (setProcXML == null || setProcXML == "")
                                                {
                                                    internalError = true;
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                internalError = true;
                                            }

                                            if (internalError == false)
                                            {
                                                // Each deserialized message is one answer, and its
                                                // 0-based position j is reported as the parameter
                                                // number.
                                                blockResponses = _SML_Message.DeserializeList(setProcXML);
                                                //Search for AttentionResponse (Error notification on write)
                                                for (int j = 0; j < blockResponses.Count; j++)
                                                {
                                                    if (blockResponses[j].MessageBody.Count > 0)
                                                    {
                                                        if (blockResponses[j].MessageBody[0].GetType() == typeof(AttentionResponse))
                                                        {
                                                            AttentionResponse ar = (AttentionResponse)blockResponses[j].MessageBody[0];
                                                            // Only codes other than the two OK codes count as
                                                            // failures. The tree position is stored 1-based
                                                            // while the message index stays 0-based.
                                                            if ((ar.AttentionNo.Value != Properties.Resources.attentionRes_OK_OBIS)
                                                                && (ar.AttentionNo.Value != Properties.Resources.attentionRes_OK_Delay_OBIS))
                                                            {
                                                                //Collect occurred parameter issue; each tree entry holds the answers of one block, in block order
                                                                writeErrorInfo.Add((parameterResponse.ParameterTree.ChildList.IndexOf(tree) + 1).ToString() + "|" + j + "|" + ar.AttentionNo.Value);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Collected attention errors take precedence: if any exist, the per-parameter
                    // list is returned even when a decode failure also occurred.
                    if (writeErrorInfo.Count == 0)
                    {
                        if (internalError == false)
                        {
                            e.Result = Properties.Resources.msg_WriteSuccess_ps;
                        }
                        else //Return internal error
                        {
                            e.Result = Properties.Resources.msg_Error_ParameterSet_Corrupted;

                        }
                    }
                    else
                    {
                        // Builds one line per failure after the heading. For the entry "2|5|X",
                        // the line reads block 2, parameter 5, error X, each with its resource
                        // prefix.
                        string error = Properties.Resources.msg_Error_ParameterSet_Parameters;

                        foreach (string info in writeErrorInfo)
                        {
                            error += Environment.NewLine;
                            error += Properties.Resources.msg_ps_Block + info.Substring(0, info.IndexOf("|")) + ", ";
                            // The length is the last bar position minus the first minus one. For
                            // "2|5|X" the bars sit at 1 and 3, giving start 2 and length 1, so the
                            // result is "5".
                            error += Properties.Resources.msg_ps_Parameter + info.Substring(info.IndexOf("|") + 1, info.LastIndexOf("|") - (info.IndexOf("|") + 1)) + ", ";
                            error += Properties.Resources.msg_ps_Error + info.Substring(info.LastIndexOf("|") + 1);
                        }

                        e.Result = error;
                    }
                }
                else
                {
                    // A cancel that arrives after the last write skips verification entirely.
                    e.Result = Properties.Resources.msg_UserCancelled;
                }

            }
            catch (Exception ex)
            {
                // Any exception inside the try, including the one thrown after a failed send, ends
                // up here. Its message and full text are appended to the log file.
                e.Result = Properties.Resources.msg_Error_Communication;

                //Error logging
                StreamWriter sw = File.AppendText(Properties.Resources.file_log);
                sw.Write(ex.Message + Environment.NewLine + Environment.NewLine);
                sw.Write(ex.ToString() + Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);
                sw.Flush();
                sw.Close();
            }
        }

        /// <summary>
        /// Completion handling after successful/failed writing of parameterset
        /// </summary>
        private void backgroundWorkerPSWrite_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            //Close progress dialog (disposing it here would end the message box's modal loop)
            progressDialog.Close();

            //Write successful
            if ((string)e.Result == Properties.Resources.msg_WriteSuccess_ps)
            {
                // The success case is recognised only by exact text equality with the resource
                // string. It shows a plain box without caption or icon, and every other result
                // falls through to the error box.
                MessageBox.Show((string)e.Result);
                return;
            }

            //Write failed
            MessageBox.Show((string)e.Result, Properties.Resources.msg_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);

        }

        #endregion

        /// <summary>
        /// Updates the progress dialog for reading the parameterset in single steps so multiple messages can be send at once
        /// </summary>
        /// <param name="progressText">Text to display under progress bar in progress dialog</param>
        /// <param name="block">Block of the parameterset currently read</param>
        private void updatePSReadProgress(string progressText, int block)
        {
            // Block values other than the three block counts leave the displayed count at 0.
            int psCount = 0;

            // Converts the position within the current block into a 1-based position across all
            // blocks.
            switch (block)
            {
                case PARAMETERSET_COUNT_BLOCK1:
                    // For block 1 the counter maps directly, so the first entry shows as 1.
                    psCount = PSReadCounterBlockwise + 1;
                    break;

                case PARAMETERSET_COUNT_BLOCK2:
                    // Block 2 is offset by the size of block 1, so its first entry shows as
                    // PARAMETERSET_COUNT_BLOCK1 + 1.
                    psCount = PSReadCounterBlockwise + 1 + PARAMETERSET_COUNT_BLOCK1;
                    break;

                case PARAMETERSET_COUNT_BLOCK3:
                    // Block 3 is offset by the sizes of both earlier blocks.
                    psCount = PSReadCounterBlockwise + 1 + PARAMETERSET_COUNT_BLOCK1 + PARAMETERSET_COUNT_BLOCK2;
                    break;
            }

            if (splitContainerConfiguration.InvokeRequired)
            {
                updateProgressDialogDelegate d = new updateProgressDialogDelegate(updateProgressDialog);
                // The percentage uses the overall counter before it is incremented. Example: with
                // 35 entries in total, the first call shows 0% and the eighth shows 20%.
                Invoke(d, new object[] { "", progressText, psCount.ToString(), DlgMain.PARAMETERSET_COUNT_ALL.ToString(),
                string.Format("{0:0.##}%", (100d / DlgMain.PARAMETERSET_COUNT_ALL) * PSReadCounter) });
            }
            else
            {
                // This is the same update as above, done directly when already on the UI thread.
                updateProgressDialog("", progressText, psCount.ToString(), DlgMain.PARAMETERSET_COUNT_ALL.ToString(),
                string.Format("{0:0.##}%", (100d / DlgMain.PARAMETERSET_COUNT_ALL) * PSReadCounter));
            }

            // Both counters advance only after the display, so the next call shows the next entry.
            // The block counter is not reset here when a new block begins.
            PSReadCounterBlockwise += 1;
            PSReadCounter += 1;
        }
    }
}
