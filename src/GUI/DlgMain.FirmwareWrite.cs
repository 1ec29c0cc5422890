/*
 * Writes a firmware image to a node on a background worker and reports the outcome, and also keeps
 * the window layout in the settings and turns event numbers into tooltip text. The worker gets the
 * image as a list of SML PDU strings and first reads the node's firmware status. If that status
 * shows an unfinished transfer of the same image, it rewrites the list so sending resumes at the
 * matching block. It then sends the PDUs one at a time with per-PDU timeouts and writes a message
 * string into e.Result, which the completion handler shows after closing the progress dialog. The
 * CanceledByUser flag is reset at the start and checked before each PDU.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO.Ports;
using System.Xml.Serialization;
using System.ComponentModel;
using gridmodule_configtool.SML_Communication;
using gridmodule_configtool.Utilities;
using System.IO;
using System.Threading;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace gridmodule_configtool.GUI
{
   /// <summary>
   /// provides the complete gui and most of the program's logic
   /// </summary>
   public partial class DlgMain : Form
   {
      #region private functions
      #region workerFWWrite

      /// <summary>
      /// Delegate types matching form methods, so those methods can be passed to Control.Invoke
      /// from a worker thread.
      /// </summary>
      private delegate void SetProfileHeadersDelegate(GetProfilePackResponse response);
      private delegate void createParameterSetTableDelegate();
      /// <summary>
      /// Matches updateProgressDialog, which the firmware worker calls through Invoke when it runs
      /// off the UI thread.
      /// </summary>
      private delegate void updateProgressDialogDelegate(string savePath, string progressText, string progress, string progressEnd, string progressInPercent);
      private delegate void writeParameterBlockEntryDelegate(string name, object value);
      private delegate void writeProfileEntriesDelegate(GetProfilePackResponse response);

      /// <summary>
      /// Runs on the worker thread and never throws to the BackgroundWorker: every outcome,
      /// including a failed read or a bad cast, ends as a message string in e.Result.
      /// </summary>
      private void backgroundWorkerFWWrite_DoWork(object sender, DoWorkEventArgs e)
      {
         // Each entry is one serialized PDU; entry 0 must hold a SetProcParameterRequest as its
         // second message, because the resume check reads it.
         List<string> PDUList = (List<string>)e.Argument;

         // Reset before any traffic so a cancel from an earlier run does not stop this one at
         // once.
         CanceledByUser = false;
         int Timeout = -1;
         // Index of the first PDU to send; stays 0 unless the resume logic below finds a later
         // start point.
         int current = 0;

         try
         {
            #region check if firmware is for this node..
            List<_SML_Message> statusRequest;
            GetProcParameterResponse receivedResponse;

            // A null status response means no answer, and the throw routes it to the catch block
            // as a communication error.
            statusRequest = _SML_Message.Build_GetProcParameterRequest(Properties.Resources.node_fw_Status_OBIS);
            receivedResponse = ReadProcParameter(statusRequest);
            if (receivedResponse == null)
               throw new Exception();

            if (!CanceledByUser)
            {
               // The first PDU's second message is taken as the reference for the image identity
               // and its total count; if it is not a SetProcParameterRequest, the cast throws into
               // the catch block.
               SetProcParameterRequest request = (SetProcParameterRequest)_SML_Message.DeserializeList(SML_LibInterface.PDUToXML(PDUList[0]))[1].MessageBody[0];

               // Resume only if the node reports the same identifier and total as the file and a
               // third value strictly between 0 and that total. For example, with a total of 200,
               // a reported 75 resumes, while 0 or 200 starts from the first PDU.
               if (((receivedResponse.ParameterTree.ChildList[0].ParameterValue.SMLValue.OctetStringValue.Value == request.ParameterTree.ChildList[0].ParameterValue.SMLValue.OctetStringValue.Value) &&
                  (receivedResponse.ParameterTree.ChildList[1].ParameterValue.SMLValue.UnsignedValue.Value == request.ParameterTree.ChildList[1].ParameterValue.SMLValue.UnsignedValue.Value)) &&
                  ((receivedResponse.ParameterTree.ChildList[2].ParameterValue.SMLValue.UnsignedValue.Value > 0) &&
                  (receivedResponse.ParameterTree.ChildList[2].ParameterValue.SMLValue.UnsignedValue.Value < receivedResponse.ParameterTree.ChildList[1].ParameterValue.SMLValue.UnsignedValue.Value)))
               {

                  #region check for broadcastblocks messagebody, if found, modify messages to contain appopriate broadcast block in a standalone message to resume programming
                  // Stays empty unless a PDU was rebuilt; an empty value leaves the list
                  // unchanged.
                  string CleanPDU = "";
                  int BroadcastMsgBodyIndex = -1;

                  // Looks for the first message whose second child value equals the node's
                  // reported progress value.
                  foreach (string pdu in PDUList)
                  {
                     List<_SML_Message> pduMessages = _SML_Message.DeserializeList(SML_LibInterface.PDUToXML(pdu));
                     foreach (_SML_Message message in pduMessages)
                     {
                        if (message.MessageBody[0] is SetProcParameterRequest && receivedResponse.ParameterTree.ChildList[2].ParameterValue.SMLValue.UnsignedValue.Value == ((SetProcParameterRequest)message.MessageBody[0]).ParameterTree.ChildList[1].ParameterValue.SMLValue.UnsignedValue.Value)
                        {
                           // Stored as index + 1 so that 0 still means "not found"; a match in PDU
                           // 0 gives 1 and is decremented later.
                           current = PDUList.IndexOf(pdu) + 1; // retrieve target message index
                           BroadcastMsgBodyIndex = pduMessages.IndexOf(message) + 1;
                           break;
                        }
                     }

                     // Only reached in the PDU that held the match; the break after the rewrite
                     // ends the search.
                     if (current != 0)
                     {
                        // If the match is the last or next-to-last message (e.g. at index 3 of 5),
                        // nothing in this PDU is rebuilt; current stays index + 1, so sending
                        // resumes with the next PDU unchanged.
                        if (BroadcastMsgBodyIndex >= (pduMessages.Count - 1))
                           break; // unsuitable as transaction id contains no payload to write, stumbled into missing msgbody entries

                        // Back to the real index of the matched PDU, which is rebuilt and sent
                        // first.
                        current--;

                        // remove all unnecessary openmessages in msgbody
                        for (int x = BroadcastMsgBodyIndex - 1; x > 0; x--)
                        {
                           // Removes indexes m down to 1, where m is the matched message's index,
                           // so the matched message goes as well. Only the open message and the
                           // messages after the match remain; for m = 2 it removes index 2, then
                           // 1. Going downward keeps the lower indexes valid.
                           pduMessages.RemoveAt(x);
                        }

                        // assign full password to requestfile if even existant
                        if (((OpenRequest)pduMessages[0].MessageBody[0]).PassWord.Value == null)
                           ((OpenRequest)pduMessages[0].MessageBody[0]).PassWord = null;

                        // modify messageparameterlist of all except first messages to only write last packet
                       for (int x = 1; x < (pduMessages.Count - 1); x++)
                       {
                          // Covers every message except the first (open) and the last. Each gets a
                          // zero CRC and a tree path made from its parameter name; the path list
                          // must start empty, since entry 0 is then overwritten. Each also gets a
                          // child count taken from its child list and no top-level value. Each
                          // child keeps one value type: child 0 an octet string, child 1 an
                          // unsigned value, child 2 an octet string with two sub-children
                          // (unsigned, then octet string).
                          pduMessages[x].CRC16.Value = 0;
                          // A password object with no value is replaced by null.
                          if (((SetProcParameterRequest)pduMessages[x].MessageBody[0]).PassWord.Value == null)
                             ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).PassWord = null;

                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTreePath.TreePathStrings.Add(new _OctetString());
                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTreePath.TreePathStrings[0].Value = ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ParameterName.Value;

                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildListQuantity = ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildList.Count;
                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ParameterValue = null;

                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildList[0].ParameterValue.SMLPeriodEntry = null;
                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildList[0].ParameterValue.SMLTime = null;
                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildList[0].ParameterValue.SMLValue.IntegerValue = null;
                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildList[0].ParameterValue.SMLValue.UnsignedValue = null;

                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildList[1].ParameterValue.SMLPeriodEntry = null;
                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildList[1].ParameterValue.SMLTime = null;
                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildList[1].ParameterValue.SMLValue.IntegerValue = null;
                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildList[1].ParameterValue.SMLValue.OctetStringValue = null;

                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildList[2].ParameterValue.SMLPeriodEntry = null;
                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildList[2].ParameterValue.SMLTime = null;
                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildList[2].ParameterValue.SMLValue.IntegerValue = null;
                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildList[2].ParameterValue.SMLValue.UnsignedValue = null;

                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildList[2].ChildListQuantity = 2;

                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildList[2].ChildList[0].ParameterValue.SMLPeriodEntry = null;
                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildList[2].ChildList[0].ParameterValue.SMLTime = null;
                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildList[2].ChildList[0].ParameterValue.SMLValue.IntegerValue = null;
                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildList[2].ChildList[0].ParameterValue.SMLValue.OctetStringValue = null;

                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildList[2].ChildList[1].ParameterValue.SMLPeriodEntry = null;
                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildList[2].ChildList[1].ParameterValue.SMLTime = null;
                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildList[2].ChildList[1].ParameterValue.SMLValue.IntegerValue = null;
                          ((SetProcParameterRequest)pduMessages[x].MessageBody[0]).ParameterTree.ChildList[2].ChildList[1].ParameterValue.SMLValue.UnsignedValue = null;
                       }

                        // Only this one PDU is rebuilt and serialized; the later PDUs are sent as
                        // they came.
                        CleanPDU = SML_LibInterface.XMLToPDU(_SML_Message.SerializeList(pduMessages));
                        break;
                     }
                  }

                  // The rebuilt PDU replaces the original at the resume index, so the loop below
                  // sends it first.
                  if (CleanPDU != "")
                     PDUList[current] = CleanPDU; // hotfix applied, push into PDUContainer
                  #endregion
               }

            #endregion

               // Also runs from index 0 when no resume point was found; cancellation is checked
               // only between PDUs.
               while (current < PDUList.Count && !CanceledByUser)
               {
                  #region set up timeout

                  // The timeout grows with the PDU string length: 300 characters give 3000 ms, 50
                  // give 500 raised to 1000, and 800 give 8000 capped at 5000.
                  Timeout = PDUList[current].Length * 10;

                  if (Timeout < 1000) Timeout = 1000;
                  if (Timeout > 5000) Timeout = 5000; // no packet will be longer than 512 bytes

                  #endregion

                  #region indicate progress

                  // The control check decides whether the progress update must be marshalled to
                  // the UI thread.
                  if (splitContainerConfiguration.InvokeRequired)
                  {
                     updateProgressDialogDelegate del = new updateProgressDialogDelegate(updateProgressDialog);
                     // Shows the 1-based part number, with the percentage of parts already sent: 8
                     // parts at current 2 show part 3 and 25%.
                     this.Invoke(del, new object[] { "", Properties.Resources.progress_fw_Write_Parts, (current + 1).ToString(), PDUList.Count.ToString(), String.Format("{0:0.##}%", (100.0 / PDUList.Count) * current) });
                  }
                  else
                  {
                     updateProgressDialog("", Properties.Resources.progress_fw_Write_Parts, (current + 1).ToString(), PDUList.Count.ToString(), String.Format("{0:0.##}%", (100.0 / PDUList.Count) * current));
                  }

                  #endregion

                  // The last PDU replaces the length-based timeout with one based on the
                  // configured block count: 50 blocks give 5000 ms, 20 give 2000 raised to 3000,
                  // and 150 give 15000 capped at 10000.
                  if (current == (PDUList.Count - 1))
                  {
                     Timeout = Settings.Instance.FWBlocksCount * 100;
                     if (Timeout < 3000)
                        Timeout = 3000;
                     if (Timeout > 10000)
                        Timeout = 10000; // 10 seconds for the transfer/writing of the last fw block (copying flashpages to mem/prog flash)
                  }

                  // An empty string means the node accepted the PDU; anything else is a node error
                  // code or a failure text.
                  string errorMessage = SendWriteRequest(PDUList[current], Timeout);
                  if (errorMessage != "")
                  {
                     // Two node error codes get specific messages; any other error becomes a
                     // communication error. Each one stops the transfer.
                     if (errorMessage == Properties.Resources.attentionRes_ValueOutOfRange_OBIS)
                     {
                        e.Result = Properties.Resources.msg_FWCannotBeWrittenYet;
                        break;
                     }
                     else if (errorMessage == Properties.Resources.attentionRes_WrongFWSignature_OBIS)
                     {
                        e.Result = Properties.Resources.msg_FWWrongSignature;
                        break;
                     }
                     else
                     {
                        e.Result = Properties.Resources.msg_Error_Communication;
                        break;
                     }
                  }
                  // Advances only after a successful send, so a failed PDU is never skipped.
                  current++;
               }

               // An error set in the loop is kept even if the user also cancelled; success is
               // reported only without cancel and without error.
               if (!CanceledByUser && e.Result == null)
                  e.Result = Properties.Resources.msg_WriteSuccess_fw;
               else if (e.Result == null)
                  e.Result = Properties.Resources.msg_UserCancelled;
            }
            else
            {
               // Reached when the user cancelled while the status was being read.
               if (e.Result == null)
                  e.Result = Properties.Resources.msg_UserCancelled;
            }

         }
         catch (Exception error)
         {
            #region error handling
            // Any exception in the sequence ends as a communication error for the user, with
            // details kept in the log file.
            e.Result = Properties.Resources.msg_Error_Communication;
            // Appends the message and the full exception text, then flushes and closes the file so
            // each failure adds one entry.
            StreamWriter Writer = File.AppendText(Properties.Resources.file_log);
            Writer.Write(error.Message + Environment.NewLine + Environment.NewLine);
            Writer.Write(error.ToString() + Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);
            Writer.Flush();
            Writer.Close();
            #endregion
         }

      }


      /// <summary>
      /// Runs on the UI thread after DoWork and expects e.Result to hold the message string set
      /// there.
      /// </summary>
      private void backgroundWorkerFWWrite_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
      {
         // The progress dialog is closed before the result box is shown; disposing it here would
         // end the result box's modal loop instead of its own.
         progressDialog.Close();

         /// this could be done by a callback-function, but i dont want a function i only use here (K.I.S.S. rules)
         if ((string)e.Result == Properties.Resources.msg_WriteSuccess_fw)
         {
            // Only the firmware-success text gets a plain box; every other result is shown as an
            // error.
            MessageBox.Show(((string)e.Result));
         }
         else
         {
            MessageBox.Show(((string)e.Result), Properties.Resources.msg_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
         }
      }

      #endregion

      #region event log

      /// <summary>
      /// Window size is saved only after DlgMainLoaded is set, so resize events raised before that
      /// flag is set cannot overwrite the stored values.
      /// </summary>
      private void DlgMain_Resize(object sender, EventArgs e)
      {
         if (DlgMainLoaded)
         {
            Settings.Instance.WindowWidth = this.Width;
            Settings.Instance.WindowHeight = this.Height;
         }
      }

      /// <summary>
      /// Same guard as the resize handler, for the tree view width.
      /// </summary>
      private void splitContainerConfiguration_SplitterMoved(object sender, SplitterEventArgs e)
      {
         if (DlgMainLoaded)
            Settings.Instance.TreeViewWidth = splitContainerConfiguration.SplitterDistance;
      }

      /// <summary>
      /// Maps a logged event number to its resource text for display.
      /// </summary>
      private string GetEventToolTipText(ulong eventNumber)
      {
         switch (eventNumber)
         {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            // Events 0 to 9 and any number without a case, such as 11 or 100, fall through to
            // their decimal text, so 11 returns "11".
            default: return eventNumber.ToString();

            case 10: return Properties.Resources.log_event_10;
            case 12: return Properties.Resources.log_event_12;
            case 14: return Properties.Resources.log_event_14;
            case 15: return Properties.Resources.log_event_15;
            case 18: return Properties.Resources.log_event_18;

            case 76: return Properties.Resources.log_event_76;
            case 77: return Properties.Resources.log_event_77;
            case 78: return Properties.Resources.log_event_78;
            case 79: return Properties.Resources.log_event_79;
            case 80: return Properties.Resources.log_event_80;
            case 81: return Properties.Resources.log_event_81;
            case 82: return Properties.Resources.log_event_82;
            case 83: return Properties.Resources.log_event_83;
            case 84: return Properties.Resources.log_event_84;
            case 85: return Properties.Resources.log_event_85;
            case 86: return Properties.Resources.log_event_86;
            case 87: return Properties.Resources.log_event_87;
            case 88: return Properties.Resources.log_event_88;
            case 89: return Properties.Resources.log_event_89;
            case 90: return Properties.Resources.log_event_90;
            case 91: return Properties.Resources.log_event_91;
            case 92: return Properties.Resources.log_event_92;

            case 200: return Properties.Resources.log_event_200;
            case 201: return Properties.Resources.log_event_201;
            case 202: return Properties.Resources.log_event_202;
            case 203: return Properties.Resources.log_event_203;
            case 204: return Properties.Resources.log_event_204;
            case 205: return Properties.Resources.log_event_205;
            case 206: return Properties.Resources.log_event_206;
            case 207: return Properties.Resources.log_event_207;
            case 208: return Properties.Resources.log_event_208;
            case 209: return Properties.Resources.log_event_209;
            case 220: return Properties.Resources.log_event_220;
            case 221: return Properties.Resources.log_event_221;
            case 222: return Properties.Resources.log_event_222;
            case 223: return Properties.Resources.log_event_223;

            case 230: return Properties.Resources.log_event_230;
            case 231: return Properties.Resources.log_event_231;

            case 240: return Properties.Resources.log_event_240;
            case 241: return Properties.Resources.log_event_241;
            case 245: return Properties.Resources.log_event_245;
            case 246: return Properties.Resources.log_event_246;
            case 247: return Properties.Resources.log_event_247;
            case 248: return Properties.Resources.log_event_248;
            case 249: return Properties.Resources.log_event_249;
            case 250: return Properties.Resources.log_event_250;
            case 254: return Properties.Resources.log_event_254;
            case 255: return Properties.Resources.log_event_255;

         }
      }

      #endregion
      #endregion      
   }
}
