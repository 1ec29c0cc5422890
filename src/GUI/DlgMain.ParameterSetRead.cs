/*
 * Reads the device's current parameter set on a background worker and saves it to a file as
 * set-parameter SML requests. DoWork walks three fixed blocks. For each parameter, a Read* helper
 * fetches the value from the device, appends a matching set-parameter message to that block's
 * list, and shows the value in the parameter table on the UI thread. Each finished block is framed
 * with open and close requests, numbered with transaction IDs, converted to a hex PDU string and
 * wrapped in one set-parameter message for that block's download OBIS code. The three wrappers are
 * serialized into one XML file, and the worker's result string tells RunWorkerCompleted whether to
 * show a success box or an error box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.IO.Ports;
using System.Xml.Serialization;


using gridmodule_configtool.SML_Communication;


namespace gridmodule_configtool.GUI
{
    /// <summary>
    /// Configuration Software to set up an FNN-Gridmodule
    /// </summary>
    public partial class DlgMain : Form
    {
        /// <summary>
        /// Do operations on parameter set in background (asynchronously)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">Path where read parameters should be stored</param>
        private void backgroundWorkerPSRead_DoWork(object sender, DoWorkEventArgs e)
        {
            // The whole readout sits in one try, so any exception from device reads, message
            // building or file writing ends the run with a communication-error result and a log
            // entry instead of escaping the worker.
            try
            {
                // The caller must pass a string as the worker argument; it is used as a filename
                // prefix, and PARAMETERSET_FILE_BLOCK is appended to it when the file is written.
                string path = (string) e.Argument;

                // One list is reused for all three blocks: it is filled, framed, encoded, then
                // replaced by the wrapper message and cleared before the next block starts.
                List<_SML_Message> SML = new List<_SML_Message>();
                // stringForFile accumulates the three serialized wrapper messages in block order;
                // stringToDownload holds only the current block's encoded PDU.
                string stringToDownload = "", stringForFile = "";

                // Kept apart from the generic helpers because this value is also formatted as hex
                // for the table instead of shown as a plain number.
                ulong defaultOutput = 0;

                string msgStringToReturn = "";
                // Both progress counters are zeroed here, and PSReadCounterBlockwise is zeroed
                // again before each block, next to the block-specific totals passed to
                // updatePSReadProgress.
                PSReadCounter = 0;

                // Cleared before the first check, so a flag left set by an earlier run does not
                // cancel this one at once.
                CanceledByUser = false;

                // creates specifically handled table rows
                if (splitContainerConfiguration.InvokeRequired)
                {
                    // DoWork runs on a worker thread, so building the table rows has to be
                    // marshalled; Invoke is synchronous, which ensures the rows exist before any
                    // read writes into them.
                    createParameterSetTableDelegate del = new createParameterSetTableDelegate(createParameterSetTable);
                    this.Invoke(del);
                }
                else
                {
                    createParameterSetTable();
                }
 
                // The counter is reset before the first block's open request, so progress for
                // block 1 counts only its own parameters.
                PSReadCounterBlockwise = 0;

                //read first parameter set block
                SML.Add(_SML_Message.Build_OpenRequest());

                // The same pattern repeats before every parameter read: if cancellation was
                // requested, the method returns with the cancel message and no file is written, so
                // a partial parameter set is never saved.
                if (!CanceledByUser)
                {
                    ReadUInt64Parameter(SML, PARAMETERSET_COUNT_BLOCK1, Properties.Resources.tbl_Softstart_StartConditionNumPhases, Properties.Resources.node_r_fim_Softstart_StartConditionNumPhases_OBIS);
                }
                else
                {
                    // Returning from inside the try skips the file write and the success message;
                    // RunWorkerCompleted then shows this text with an error icon, because it does
                    // not start with the success message.
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadUInt64Parameter(SML, PARAMETERSET_COUNT_BLOCK1, Properties.Resources.tbl_Softstart_StartConditionVoltageLevel, Properties.Resources.node_r_fim_Softstart_StartConditionVoltageLevel_OBIS);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadUInt64Parameter(SML, PARAMETERSET_COUNT_BLOCK1, Properties.Resources.node_r_fim_OutputEncoding_Text, Properties.Resources.node_r_fim_OutputEncoding_OBIS);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadUInt64Parameter(SML, PARAMETERSET_COUNT_BLOCK1, Properties.Resources.tbl_EEG_APLDefault, Properties.Resources.node_r_fim_EEG_APLDefault_OBIS);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadUInt64Parameter(SML, PARAMETERSET_COUNT_BLOCK1, Properties.Resources.tbl_EEG_RPCDefault, Properties.Resources.node_r_fim_EEG_RPCDefault_OBIS);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadUInt64Parameter(SML, PARAMETERSET_COUNT_BLOCK1, Properties.Resources.tbl_Softstart_FixedDelay, Properties.Resources.node_r_fim_Softstart_FixedDelay_OBIS);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadUInt64Parameter(SML, PARAMETERSET_COUNT_BLOCK1, Properties.Resources.tbl_Softstart_RandomDelay, Properties.Resources.node_r_fim_Softstart_RandomDelay_OBIS);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadUInt64Parameter(SML, PARAMETERSET_COUNT_BLOCK1, Properties.Resources.tbl_EEG_SoftstartFirstAPL, Properties.Resources.node_r_fim_EEG_SoftstartFirstAPL_OBIS);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadUInt64Parameter(SML, PARAMETERSET_COUNT_BLOCK1, Properties.Resources.tbl_EEG_SoftstartRPC, Properties.Resources.node_r_fim_EEG_SoftstartRPC_OBIS);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }
                if (!CanceledByUser)
                {
                    // The default output is read inline rather than through ReadUInt64Parameter,
                    // because its table entry is a hex string rather than the raw number, so
                    // progress is updated here by hand.
                    this.updatePSReadProgress(Properties.Resources.progress_ps_Read, PARAMETERSET_COUNT_BLOCK1);

                    // This value is fetched from the device with the same helper used by
                    // ReadUInt64Parameter.
                    defaultOutput = GetUInt64SMLValue(Properties.Resources.node_r_fim_bin_DefaultStatusOutput_OBIS);

                    // Build_SetProcParameterRequest returns a list, and only its element at index
                    // 1 is appended; any other entries in that list are dropped, so the block
                    // keeps its own single open and close requests.
                    SML.Add(_SML_Message.Build_SetProcParameterRequest(Properties.Resources.node_r_fim_bin_DefaultStatusOutput_OBIS, defaultOutput)[1]);

                    if (splitContainerConfiguration.InvokeRequired)
                    {
                        writeParameterBlockEntryDelegate del = new writeParameterBlockEntryDelegate(writeParameterBlockEntry);
                        // X2 gives at least two hex digits: 5 shows as HEXSTART + "05", 255 as
                        // HEXSTART + "FF", and 300 as HEXSTART + "12C", because the width is a
                        // minimum, not a limit.
                        this.Invoke(del, Properties.Resources.tbl_InitialOutputSetting, HEXSTART + defaultOutput.ToString("X2"));
                    }
                    else
                    {
                        writeParameterBlockEntry(Properties.Resources.tbl_InitialOutputSetting, HEXSTART + defaultOutput.ToString("X2"));
                    }
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    // This is the only string-valued parameter in the file; it is read and stored
                    // without any numeric conversion.
                    ReadStringParameter(SML, PARAMETERSET_COUNT_BLOCK1, Properties.Resources.tbl_SoftstartCombinations, Properties.Resources.node_r_fim_bin_SoftstartOutputCombinations_OBIS);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                // Block 1 now holds 13 messages in this order: the open request, nine UInt64
                // parameters, the default output, the combinations string, and this close request.
                SML.Add(_SML_Message.Build_CloseRequest());

                // The server ID is set on the whole framed list before serialization, so every
                // message in the block carries it, including open and close.
                this.SetServerIDDefault(SML);
                // Transaction IDs are numbered from 1 in list order as two-digit hex. For block
                // 1's 13 messages this gives HEXSTART+"01" through HEXSTART+"0D". The loop must
                // run after the close request is added, or that request would keep no ID.
                for (int i = 0; i < SML.Count; ++i)
                {
                    SML[i].TransactionId.Value = HEXSTART + (i + 1).ToString("X2");
                }

                // The framed block is serialized to XML, converted into a PDU string by the SML
                // library interface, and prefixed with HEXSTART so it can be carried as one
                // parameter value.
                stringToDownload = HEXSTART + gridmodule_configtool.SML_Communication.SML_LibInterface.XMLToPDU(_SML_Message.SerializeList(SML));

                // SML is replaced by a new list holding the wrapper: a single set-parameter
                // request whose value is the encoded block, addressed by the download OBIS code
                // and the block-1 OBIS code.
                SML = _SML_Message.Build_SetProcParameterRequest(Properties.Resources.ps_Download_OBIS, Properties.Resources.ps_Download_Block1_OBIS, stringToDownload);

                this.SetServerIDDefault(SML);
                // What reaches the file is the wrapper in XML form, not the individual parameter
                // messages; the encoded block travels inside it as a hex value.
                stringForFile += _SML_Message.SerializeList(SML);
                // Two blank-line breaks separate block 1 from block 2 in the file; block 3 gets
                // none after it.
                stringForFile += Environment.NewLine + Environment.NewLine;

                // Clearing the wrapper list lets it hold block 2; the wrapper is already
                // serialized into stringForFile, so nothing is lost.
                SML.Clear();

                // Progress for block 2 counts against PARAMETERSET_COUNT_BLOCK2 from zero.
                PSReadCounterBlockwise = 0;

                //read second parameter set block
                SML.Add(_SML_Message.Build_OpenRequest());

                //uc_pq_Settings
                if (!CanceledByUser)
                {
               
                    // Voltage thresholds are read as signed ints from children of the
                    // current-quality OBIS node and re-sent with the fixed voltage scaler and
                    // unit. Signed reads matter because the phase-failure threshold below is
                    // negative.
                    ReadIntChildParameter(SML, PARAMETERSET_COUNT_BLOCK2, Properties.Resources.uc_pq_Settings_ThreshOvervoltage, Properties.Resources.node_r_pq_SettingsCurrentQuality_OBIS,
                        Properties.Resources.node_w_pq_Settings_ThreshOvervoltage_OBIS, PQ_SETTINGS_THRESHVOLTAGES_SCALER, PQ_SETTINGS_THRESHVOLTAGES_SMLUNIT);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {

                    ReadIntChildParameter(SML, PARAMETERSET_COUNT_BLOCK2, Properties.Resources.uc_pq_Settings_ThreshCritOvervoltage, Properties.Resources.node_r_pq_SettingsCurrentQuality_OBIS,
                        Properties.Resources.node_w_pq_Settings_ThreshCritOvervoltage_OBIS, PQ_SETTINGS_THRESHVOLTAGES_SCALER, PQ_SETTINGS_THRESHVOLTAGES_SMLUNIT);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadIntChildParameter(SML, PARAMETERSET_COUNT_BLOCK2, Properties.Resources.uc_pq_Settings_ThreshUndervoltage, Properties.Resources.node_r_pq_SettingsCurrentQuality_OBIS,
                        Properties.Resources.node_w_pq_Settings_ThreshUndervoltage_OBIS, PQ_SETTINGS_THRESHVOLTAGES_SCALER, PQ_SETTINGS_THRESHVOLTAGES_SMLUNIT);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadIntChildParameter(SML, PARAMETERSET_COUNT_BLOCK2, Properties.Resources.uc_pq_Settings_ThreshCritUndervoltage, Properties.Resources.node_r_pq_SettingsCurrentQuality_OBIS,
                        Properties.Resources.node_w_pq_Settings_ThreshCritUndervoltage_OBIS, PQ_SETTINGS_THRESHVOLTAGES_SCALER, PQ_SETTINGS_THRESHVOLTAGES_SMLUNIT);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    // negative integer
                    ReadIntChildParameter(SML, PARAMETERSET_COUNT_BLOCK2, Properties.Resources.uc_pq_Settings_ThreshPhaseFailure, Properties.Resources.node_r_pq_SettingsCurrentQuality_OBIS,
                        Properties.Resources.node_w_pq_Settings_ThreshPhaseFailure_OBIS, PQ_SETTINGS_THRESHVOLTAGES_SCALER, PQ_SETTINGS_THRESHVOLTAGES_SMLUNIT);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    // Passing -1 as the SML unit makes ReadUInt64ChildParameter use the overload
                    // without scaler and unit, so these time thresholds are re-sent as bare
                    // numbers.
                    ReadUInt64ChildParameter(SML, PARAMETERSET_COUNT_BLOCK2, Properties.Resources.uc_pq_Settings_TimeThreshCritOverUndervoltage, Properties.Resources.node_r_pq_SettingsCurrentQuality_OBIS,
                        Properties.Resources.node_w_pq_Settings_TimeThreshCritOverUndervoltage_OBIS, -1, -1);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadUInt64ChildParameter(SML, PARAMETERSET_COUNT_BLOCK2, Properties.Resources.uc_pq_Settings_TimeThreshOverUndervoltage, Properties.Resources.node_r_pq_SettingsCurrentQuality_OBIS,
                        Properties.Resources.node_w_pq_Settings_TimeThreshOverUndervoltage_OBIS, -1, -1);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadUInt64ChildParameter(SML, PARAMETERSET_COUNT_BLOCK2, Properties.Resources.uc_pq_Settings_TimeThreshNominalVoltage, Properties.Resources.node_r_pq_SettingsCurrentQuality_OBIS,
                        Properties.Resources.node_w_pq_Settings_TimeThreshNominalVoltage_OBIS, -1, -1);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadUInt64ChildParameter(SML, PARAMETERSET_COUNT_BLOCK2, Properties.Resources.uc_pq_Settings_TimeThreshPhaseFailure, Properties.Resources.node_r_pq_SettingsCurrentQuality_OBIS,
                        Properties.Resources.node_w_pq_Settings_TimeThreshPhaseFailure_OBIS, -1, -1);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                //uc_pq_PhaseAngles

                List<string> obisCodesPhaseAngles = new List<string>();
                // Four parallel lists collect the six phase-angle limits so they can be sent
                // together as one message. The entries at a given index across all four lists
                // belong to the same limit.
                List<int> phaseAngles = new List<int>(), scalers = new List<int>(), SMLUnits = new List<int>();

                if (!CanceledByUser)
                {
                    // The counters 0 to 5 must match the order of the calls: each call appends one
                    // entry, then reads back entry phaseAngleCounter to show it. A skipped or
                    // reordered call would show the wrong limit or go out of range.
                    ReadPhaseAngleParameter(Properties.Resources.uc_pq_PhaseAngles_ThreshIL1UL1_UpperLimit, Properties.Resources.node_w_pq_Settings_ThreshPhaseAngleIL1UL1_UpperLimit_OBIS,
                        0, phaseAngles, obisCodesPhaseAngles, scalers, SMLUnits);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadPhaseAngleParameter(Properties.Resources.uc_pq_PhaseAngles_ThreshIL1UL1_LowerLimit, Properties.Resources.node_w_pq_Settings_ThreshPhaseAngleIL1UL1_LowerLimit_OBIS,
                       1, phaseAngles, obisCodesPhaseAngles, scalers, SMLUnits);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadPhaseAngleParameter(Properties.Resources.uc_pq_PhaseAngles_ThreshIL2UL2_UpperLimit, Properties.Resources.node_w_pq_Settings_ThreshPhaseAngleIL2UL2_UpperLimit_OBIS,
                        2, phaseAngles, obisCodesPhaseAngles, scalers, SMLUnits);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadPhaseAngleParameter(Properties.Resources.uc_pq_PhaseAngles_ThreshIL2UL2_LowerLimit, Properties.Resources.node_w_pq_Settings_ThreshPhaseAngleIL2UL2_LowerLimit_OBIS,
                        3, phaseAngles, obisCodesPhaseAngles, scalers, SMLUnits);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadPhaseAngleParameter(Properties.Resources.uc_pq_PhaseAngles_ThreshIL3UL3_UpperLimit, Properties.Resources.node_w_pq_Settings_ThreshPhaseAngleIL3UL3_UpperLimit_OBIS,
                        4, phaseAngles, obisCodesPhaseAngles, scalers, SMLUnits);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadPhaseAngleParameter(Properties.Resources.uc_pq_PhaseAngles_ThreshIL3UL3_LowerLimit, Properties.Resources.node_w_pq_Settings_ThreshPhaseAngleIL3UL3_LowerLimit_OBIS,
                        5, phaseAngles, obisCodesPhaseAngles, scalers, SMLUnits);

                    // Only after the sixth limit is collected is one combined request built for
                    // the phase-angle parent node; element 1 of the returned list is added to the
                    // block, as with the other parameters.
                    SML.Add(_SML_Message.Build_SetProcParameterRequest(Properties.Resources.node_r_pq_ThreshPhaseAngles_OBIS, obisCodesPhaseAngles, phaseAngles, scalers, SMLUnits)[1]);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }
            
                if (!CanceledByUser)
                {
                    // Overcurrent thresholds go through the UInt64 period-child read, and are
                    // re-sent with the fixed current scaler and unit under the overcurrents parent
                    // node.
                    ReadUInt64SMLPeriodChildParameter(SML, PARAMETERSET_COUNT_BLOCK2, Properties.Resources.uc_pq_Overcurrent_ThreshL1, Properties.Resources.node_r_pq_ThreshOvercurrents_OBIS,
                        Properties.Resources.node_w_pq_ThreshOvercurrent_L1_OBIS, PQ_SETTINGS_THRESHCURRENTS_SCALER, PQ_SETTINGS_THRESHCURRENTS_SMLUNIT);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadUInt64SMLPeriodChildParameter(SML, PARAMETERSET_COUNT_BLOCK2, Properties.Resources.uc_pq_Overcurrent_ThreshL2, Properties.Resources.node_r_pq_ThreshOvercurrents_OBIS,
                        Properties.Resources.node_w_pq_ThreshOvercurrent_L2_OBIS, PQ_SETTINGS_THRESHCURRENTS_SCALER, PQ_SETTINGS_THRESHCURRENTS_SMLUNIT);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadUInt64SMLPeriodChildParameter(SML, PARAMETERSET_COUNT_BLOCK2, Properties.Resources.uc_pq_Overcurrent_ThreshL3, Properties.Resources.node_r_pq_ThreshOvercurrents_OBIS,
                        Properties.Resources.node_w_pq_ThreshOvercurrent_L3_OBIS, PQ_SETTINGS_THRESHCURRENTS_SCALER, PQ_SETTINGS_THRESHCURRENTS_SMLUNIT);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadUInt64SMLPeriodChildParameter(SML, PARAMETERSET_COUNT_BLOCK2, Properties.Resources.uc_pq_Overcurrent_ThreshN, Properties.Resources.node_r_pq_ThreshOvercurrents_OBIS,
                        Properties.Resources.node_w_pq_ThreshOvercurrent_N_OBIS, PQ_SETTINGS_THRESHCURRENTS_SCALER, PQ_SETTINGS_THRESHCURRENTS_SMLUNIT);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    // These two time thresholds use -1 for scaler and unit, so, like the voltage
                    // time thresholds, they are sent without unit information.
                    ReadUInt64ChildParameter(SML, PARAMETERSET_COUNT_BLOCK2, Properties.Resources.uc_pq_PhaseAngles_TimeThresh, Properties.Resources.node_r_pq_ThreshPhaseAngles_OBIS,
                        Properties.Resources.node_w_pq_Settings_TimeThreshPhaseAngle_OBIS, -1, -1);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadUInt64ChildParameter(SML, PARAMETERSET_COUNT_BLOCK2, Properties.Resources.uc_pq_Overcurrent_TimeThresh, Properties.Resources.node_r_pq_ThreshOvercurrents_OBIS,
                        Properties.Resources.node_w_pq_TimeThreshOvercurrent_OBIS, -1, -1);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                // Block 2 closes with 18 messages: open, five voltage thresholds, four time
                // thresholds, one combined phase-angle message, four overcurrents, two time
                // thresholds, and close. Transaction IDs therefore run from HEXSTART+"01" to
                // HEXSTART+"12".
                SML.Add(_SML_Message.Build_CloseRequest());

                this.SetServerIDDefault(SML);
                for (int i = 0; i < SML.Count; ++i)
                {
                    SML[i].TransactionId.Value = HEXSTART + (i + 1).ToString("X2");
                }

                stringToDownload = HEXSTART + gridmodule_configtool.SML_Communication.SML_LibInterface.XMLToPDU(_SML_Message.SerializeList(SML));

                // The same wrapping as block 1, but addressed with the block-2 OBIS code, so a
                // later download can tell the blocks apart.
                SML = _SML_Message.Build_SetProcParameterRequest(Properties.Resources.ps_Download_OBIS, Properties.Resources.ps_Download_Block2_OBIS, stringToDownload);

                this.SetServerIDDefault(SML);
                stringForFile += _SML_Message.SerializeList(SML);
                stringForFile += Environment.NewLine + Environment.NewLine;

                SML.Clear();

                // The counter is reset again so block 3 reports progress against
                // PARAMETERSET_COUNT_BLOCK3.
                PSReadCounterBlockwise = 0;

                //read third parameter set block
                SML.Add(_SML_Message.Build_OpenRequest());

                if (!CanceledByUser)
                {
                    // Block 3 holds three plain UInt64 parameters, read and re-encoded exactly
                    // like the first nine of block 1.
                    ReadUInt64Parameter(SML, PARAMETERSET_COUNT_BLOCK3, Properties.Resources.node_w_fim_TimeoutBridgingMode_Text,
                        Properties.Resources.node_r_fim_TimeoutBridgingMode_OBIS);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadUInt64Parameter(SML, PARAMETERSET_COUNT_BLOCK3, Properties.Resources.node_w_p_MDPCapturePeriod_Text,
                        Properties.Resources.node_r_p_MDPCapturePeriod_OBIS);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }

                if (!CanceledByUser)
                {
                    ReadUInt64Parameter(SML, PARAMETERSET_COUNT_BLOCK3, Properties.Resources.node_r_fim_DebounceTimeInputSignal_Text,
                        Properties.Resources.node_r_fim_DebounceTimeInputSignal_OBIS);
                }
                else
                {
                    e.Result = Properties.Resources.msg_UserCancelled;
                    return;
                }
            
                // With open and close, block 3 has five messages, numbered HEXSTART+"01" to
                // HEXSTART+"05" below.
                SML.Add(_SML_Message.Build_CloseRequest());

                this.SetServerIDDefault(SML);
                for (int i = 0; i < SML.Count; ++i)
                {
                    SML[i].TransactionId.Value = HEXSTART + (i + 1).ToString("X2");
                }

                stringToDownload = HEXSTART + gridmodule_configtool.SML_Communication.SML_LibInterface.XMLToPDU(_SML_Message.SerializeList(SML));

                // The third wrapper uses the block-3 OBIS code; it is appended to the file text
                // without trailing blank lines.
                SML = _SML_Message.Build_SetProcParameterRequest(Properties.Resources.ps_Download_OBIS, Properties.Resources.ps_Download_Block3_OBIS, stringToDownload);

                this.SetServerIDDefault(SML);
                // The file holds the three serialized wrappers in block order, with the block-1
                // and block-2 wrappers each followed by two blank lines.
                stringForFile += _SML_Message.SerializeList(SML);

                //store as xml
                StreamWriter sw = new StreamWriter(path + PARAMETERSET_FILE_BLOCK);
                // StreamWriter(string) creates the file or overwrites an existing one, so a new
                // readout to the same path replaces the old parameter set.
                sw.Write(stringForFile);
                sw.Flush();
                sw.Close();

            
                // The result starts with the exact success text, followed by the saved file's path
                // on a new line; RunWorkerCompleted relies on this prefix to choose the plain
                // message box.
                msgStringToReturn = Properties.Resources.msg_Readout_ps_Success;
                msgStringToReturn += Environment.NewLine + path + PARAMETERSET_FILE_BLOCK;
            
                e.Result = msgStringToReturn;
            }
            catch (Exception ex)
            {
                // Any failure, including a file-write error after a complete readout, is reported
                // to the user as a communication error.
                e.Result = Properties.Resources.msg_Error_Communication;

                // File.AppendText creates the log if it is missing and adds to the end otherwise;
                // each entry holds the message and then the full exception text, followed by blank
                // lines.
                StreamWriter log = File.AppendText(Properties.Resources.file_log);
                log.Write(ex.Message + Environment.NewLine + Environment.NewLine);
                log.Write(ex.ToString() + Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine);
                log.Flush();
                log.Close();
            }
        }

        /// <summary>
        /// Reads one phase-angle limit as a signed value below the phase-angle parent node and
        /// stores it, its OBIS code, scaler and unit at the end of the four caller-owned lists.
        /// Unlike the other helpers, it adds no message to the block, so the caller must build the
        /// combined request once all limits are collected.
        /// </summary>
        private void ReadPhaseAngleParameter(string parameterName, string parameterChildOBISCode, int phaseAngleCounter,
            List<int> phaseAngles, List<string> obisCodesPhaseAngles, List<int> scalers, List<int> SMLUnits)
        {
            updatePSReadProgress(Properties.Resources.progress_ps_Read, PARAMETERSET_COUNT_BLOCK2);

            // The parent OBIS code is fixed here rather than passed in, so this helper only serves
            // the phase-angle node.
            phaseAngles.Add(GetIntSMLPeriodChildValue(new List<string>() { Properties.Resources.node_r_pq_ThreshPhaseAngles_OBIS, parameterChildOBISCode }));
            obisCodesPhaseAngles.Add(parameterChildOBISCode);
            scalers.Add(PQ_SETTINGS_THRESHPHASEANGLES_SCALER);
            SMLUnits.Add(PQ_SETTINGS_THRESHPHASEANGLES_SMLUNIT);

            if (splitContainerConfiguration.InvokeRequired)
            {
                writeParameterBlockEntryDelegate del = new writeParameterBlockEntryDelegate(writeParameterBlockEntry);
                // The value shown is read back from the list by the given index, so it is correct
                // only when phaseAngleCounter equals the position of the entry just added.
                this.Invoke(del, parameterName, phaseAngles[phaseAngleCounter]);
            }
            else
            {
                writeParameterBlockEntry(parameterName, phaseAngles[phaseAngleCounter]);
            }
        }

        /// <summary>
        /// Fetches one top-level UInt64 value, appends a set-parameter request carrying it to the
        /// block, and shows it in the table. Progress is updated before the read, so it moves even
        /// if the read throws.
        /// </summary>
        private void ReadUInt64Parameter(List<_SML_Message> parameterSetBlock, int currentBlockCount, 
            string parameterName, string parameterOBISCode)
        {
            this.updatePSReadProgress(Properties.Resources.progress_ps_Read, currentBlockCount);

            ulong parameterValue = GetUInt64SMLValue(parameterOBISCode);
            // Index 1 of the built list is the only message kept, which keeps one request per
            // parameter within the caller's framed block.
            parameterSetBlock.Add(_SML_Message.Build_SetProcParameterRequest(parameterOBISCode, parameterValue)[1]);

            if (splitContainerConfiguration.InvokeRequired)
            {
                writeParameterBlockEntryDelegate del = new writeParameterBlockEntryDelegate(writeParameterBlockEntry);
                this.Invoke(del, parameterName, parameterValue);
            }
            else
            {
                writeParameterBlockEntry(parameterName, parameterValue);
            }
        }

        /// <summary>
        /// Reads a signed child value below a parent node and re-sends it with the given scaler and
        /// unit. The child OBIS code is passed to the builder twice, in both its child and its
        /// last-argument positions.
        /// </summary>
        private void ReadIntChildParameter(List<_SML_Message> parameterSetBlock, int currentBlockCount,
            string parameterName, string parameterOBISCodeParent, string parameterOBISCodeChild, int scaler, int SMLUnit)
        {
            this.updatePSReadProgress(Properties.Resources.progress_ps_Read, currentBlockCount);

            int parameterValue = GetIntSMLPeriodChildValue(new List<string>() { parameterOBISCodeParent, parameterOBISCodeChild });

            // The value is passed as read; the scaler and unit travel with it in the request
            // rather than being applied to the number here.
            parameterSetBlock.Add(_SML_Message.Build_SetProcParameterRequest(parameterOBISCodeParent, parameterOBISCodeChild, parameterValue, parameterOBISCodeChild, scaler, SMLUnit)[1]);

            if (splitContainerConfiguration.InvokeRequired)
            {
                writeParameterBlockEntryDelegate del = new writeParameterBlockEntryDelegate(writeParameterBlockEntry);
                this.Invoke(del, parameterName, parameterValue);
            }
            else
            {
                writeParameterBlockEntry(parameterName, parameterValue);
            }
        }

        /// <summary>
        /// Reads an unsigned child value below a parent node. The unit argument decides which
        /// request form is built, so callers without unit information pass -1.
        /// </summary>
        private void ReadUInt64ChildParameter(List<_SML_Message> parameterSetBlock, int currentBlockCount,
            string parameterName, string parameterOBISCodeParent, string parameterOBISCodeChild, int scaler, int SMLUnit)
        {
            this.updatePSReadProgress(Properties.Resources.progress_ps_Read, currentBlockCount);

            ulong parameterValue = GetUInt64SMLChildValue(new List<string>() { parameterOBISCodeParent, parameterOBISCodeChild });
            // Only the unit is tested; when it is -1, the scaler argument is ignored whatever its
            // value.
            if (SMLUnit == -1)
            {
                parameterSetBlock.Add(_SML_Message.Build_SetProcParameterRequest(parameterOBISCodeParent, parameterOBISCodeChild, parameterValue)[1]);
            }
            else
            {
                parameterSetBlock.Add(_SML_Message.Build_SetProcParameterRequest(parameterOBISCodeParent, parameterOBISCodeChild, parameterValue, parameterOBISCodeChild, scaler, SMLUnit)[1]);
            }

            if (splitContainerConfiguration.InvokeRequired)
            {
                writeParameterBlockEntryDelegate del = new writeParameterBlockEntryDelegate(writeParameterBlockEntry);
                this.Invoke(del, parameterName, parameterValue);
            }
            else
            {
                writeParameterBlockEntry(parameterName, parameterValue);
            }
        }

        /// <summary>
        /// Same flow as ReadUInt64ChildParameter, but reads through GetUInt64SMLPeriodChildValue
        /// and always sends the scaler and unit, with no -1 check.
        /// </summary>
        private void ReadUInt64SMLPeriodChildParameter(List<_SML_Message> parameterSetBlock, int currentBlockCount,
            string parameterName, string parameterOBISCodeParent, string parameterOBISCodeChild, int scaler, int SMLUnit)
        {
            this.updatePSReadProgress(Properties.Resources.progress_ps_Read, currentBlockCount);

            ulong parameterValue = GetUInt64SMLPeriodChildValue(new List<string>() { parameterOBISCodeParent, parameterOBISCodeChild });
            parameterSetBlock.Add(_SML_Message.Build_SetProcParameterRequest(parameterOBISCodeParent, parameterOBISCodeChild, parameterValue, parameterOBISCodeChild, scaler, SMLUnit)[1]);

            if (splitContainerConfiguration.InvokeRequired)
            {
                writeParameterBlockEntryDelegate del = new writeParameterBlockEntryDelegate(writeParameterBlockEntry);
                this.Invoke(del, parameterName, parameterValue);
            }
            else
            {
                writeParameterBlockEntry(parameterName, parameterValue);
            }
        }

        /// <summary>
        /// Fetches one top-level string value and re-sends it unchanged as a set-parameter request,
        /// while showing the same text in the table.
        /// </summary>
        private void ReadStringParameter(List<_SML_Message> parameterSetBlock, int currentBlockCount, 
            string parameterName, string parameterOBISCode)
        {
            this.updatePSReadProgress(Properties.Resources.progress_ps_Read, currentBlockCount);

            string parameterValue = GetStringSMLValue(parameterOBISCode);
            parameterSetBlock.Add(_SML_Message.Build_SetProcParameterRequest(parameterOBISCode, parameterValue)[1]);

            if (splitContainerConfiguration.InvokeRequired)
            {
                writeParameterBlockEntryDelegate del = new writeParameterBlockEntryDelegate(writeParameterBlockEntry);
                this.Invoke(del, parameterName, parameterValue);
            }
            else
            {
                writeParameterBlockEntry(parameterName, parameterValue);
            }
        }

        /// <summary>
        /// Event handler if the background worker completes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">Result of asynchronous operation</param>
        private void backgroundWorkerPSRead_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Closed, not disposed: a dialog disposed inside its own ShowDialog ends the message
            // box's modal loop instead of its own (Mono), and the program stays modal.
            progressDialog.Close();
            // The length test comes first so that Substring cannot throw on a result shorter than
            // the success text, such as a short error message.
            if (((string)e.Result).Length >= Properties.Resources.msg_Readout_ps_Success.Length &&
                ((string)e.Result).Substring(0, Properties.Resources.msg_Readout_ps_Success.Length) == Properties.Resources.msg_Readout_ps_Success)
            {
                MessageBox.Show((string)e.Result);
            }
            else
            {
                // Anything not starting with the success text, including the user-cancel message,
                // is shown with the error caption and icon.
                MessageBox.Show((string)e.Result, Properties.Resources.msg_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
