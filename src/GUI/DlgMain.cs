/*
 * Declares the main window's constants and shared fields, and cleans up its designer components on
 * disposal. The constants are inclusive minimum and maximum pairs for the numeric settings, pixel
 * margins for laying out group boxes and grids, and XML text fragments and templates for building
 * request messages. The fields hold the menu items, the tree view, the progress dialog, four
 * background workers, and a few flags and counters. Several flags are volatile, so a write made on
 * one thread is seen by reads on other threads. Dispose releases the component container before
 * handing off to the Form base class.
 */
using System;
using System.ComponentModel;
using System.Timers;
using System.Windows.Forms;

namespace gridmodule_configtool.GUI
{
    /// <summary>
    /// DlgMain
    /// </summary>
    public partial class DlgMain : Form
    {
        #region CONSTANTS

        /// <summary>
        /// Section index limits span the full unsigned 32-bit range, 0 to 4294967295. The maximum
        /// is larger than int.MaxValue, so both limits are typed long.
        /// </summary>
        private const long SECINDEX_MIN = 0x00000000;
        private const long SECINDEX_MAX = 0xFFFFFFFF;
        private const int MARGIN_HEIGHT = 140;
        private const int MARGIN_WIDTH = 90;
        /// <summary>
        /// Room around a group box in its host (6 on each side), above a grid inside a group box
        /// (caption and top border) and beside a grid (its border and the space to the right).
        /// </summary>
        private const int MARGIN_GROUPBOX_BORDER = 12;
        /// <summary>
        /// Added to a group box's height above its grid, on top of the border room described above.
        /// </summary>
        private const int MARGIN_GROUPBOX_TOP = 25;
        private const int MARGIN_DATAGRID = 3;
        private const int MARGIN_DATAGRID_FREE = 12;
        /// <summary>
        /// The _MIN/_MAX pairs that follow are inclusive bounds. Each pair keeps its maximum at or
        /// above its minimum.
        /// </summary>
        private const int MDP_CAPTUREPERIOD_MIN = 1;
        private const int MDP_CAPTUREPERIOD_MAX = 3600;
        private const int FIM_SOFTSTART_DELAY_MIN = 0;
        /// <summary>
        /// The upper bound 65535 is the largest value that fits in 16 unsigned bits.
        /// </summary>
        private const int FIM_SOFTSTART_DELAY_MAX = 65535;
        private const int FIM_SOFTSTART_NUMPHASES_MIN = 1;
        private const int FIM_SOFTSTART_NUMPHASES_MAX = 3;
        private const int FIM_DEBOUNCETIME_MIN = 1;
        private const int FIM_DEBOUNCETIME_MAX = 120;
        /// <summary>
        /// The maximum here is declared before the minimum. The range 0 to 255 is exactly what one
        /// unsigned byte can hold.
        /// </summary>
        private const int FIM_TIMEOUTBRIDGINGMODE_MAX = 255;
        private const int FIM_TIMEOUTBRIDGINGMODE_MIN = 0;
        /// <summary>
        /// Each threshold group has a scaler and a unit code that go with its values. The unit
        /// numbers are kept exactly as given.
        /// </summary>
        private const int PQ_SETTINGS_THRESHVOLTAGES_SCALER = 0;
        private const int PQ_SETTINGS_THRESHVOLTAGES_SMLUNIT = 56;
        private const int PQ_SETTINGS_THRESHPHASEANGLES_SCALER = 0;
        private const int PQ_SETTINGS_THRESHPHASEANGLES_SMLUNIT = 8;
        private const int PQ_SETTINGS_THRESHCURRENTS_SCALER = 0;
        private const int PQ_SETTINGS_THRESHCURRENTS_SMLUNIT = 56;
        private const int PQ_SETTINGS_THRESHCRITOVERVOLTAGE_MIN = 0;
        private const int PQ_SETTINGS_THRESHCRITOVERVOLTAGE_MAX = 20;
        /// <summary>
        /// The under-voltage ranges mirror the over-voltage ranges: -20 to 0 against 0 to 20.
        /// </summary>
        private const int PQ_SETTINGS_THRESHCRITUNDERVOLTAGE_MIN = -20;
        private const int PQ_SETTINGS_THRESHCRITUNDERVOLTAGE_MAX = 0;
        private const int PQ_SETTINGS_THRESHOVERVOLTAGE_MIN = 0;
        private const int PQ_SETTINGS_THRESHOVERVOLTAGE_MAX = 20;
        private const int PQ_SETTINGS_THRESHUNDERVOLTAGE_MIN = -20;
        private const int PQ_SETTINGS_THRESHUNDERVOLTAGE_MAX = 0;
        private const int PQ_SETTINGS_THRESHPHASEFAILURE_MIN = 50;
        private const int PQ_SETTINGS_THRESHPHASEFAILURE_MAX = 85;
        /// <summary>
        /// For each phase, the lower limit runs from -180 to 0 and the upper limit from 0 to 180.
        /// So any in-range lower limit is at most any in-range upper limit, and the two can only
        /// meet at 0.
        /// </summary>
        private const int PQ_SETTINGS_THRESHPHASEANGLEIL1UL1_LOWERLIMIT_MIN = -180;
        private const int PQ_SETTINGS_THRESHPHASEANGLEIL1UL1_LOWERLIMIT_MAX = 0;
        private const int PQ_SETTINGS_THRESHPHASEANGLEIL1UL1_UPPERLIMIT_MIN = 0;
        private const int PQ_SETTINGS_THRESHPHASEANGLEIL1UL1_UPPERLIMIT_MAX = 180;
        private const int PQ_SETTINGS_THRESHPHASEANGLEIL2UL2_LOWERLIMIT_MIN = -180;
        private const int PQ_SETTINGS_THRESHPHASEANGLEIL2UL2_LOWERLIMIT_MAX = 0;
        private const int PQ_SETTINGS_THRESHPHASEANGLEIL2UL2_UPPERLIMIT_MIN = 0;
        private const int PQ_SETTINGS_THRESHPHASEANGLEIL2UL2_UPPERLIMIT_MAX = 180;
        private const int PQ_SETTINGS_THRESHPHASEANGLEIL3UL3_LOWERLIMIT_MIN = -180;
        private const int PQ_SETTINGS_THRESHPHASEANGLEIL3UL3_LOWERLIMIT_MAX = 0;
        private const int PQ_SETTINGS_THRESHPHASEANGLEIL3UL3_UPPERLIMIT_MIN = 0;
        private const int PQ_SETTINGS_THRESHPHASEANGLEIL3UL3_UPPERLIMIT_MAX = 180;
        private const int PQ_SETTINGS_THRESHOVERCURRENT_L1_MIN = 0;
        private const int PQ_SETTINGS_THRESHOVERCURRENT_L1_MAX = 100;
        private const int PQ_SETTINGS_THRESHOVERCURRENT_L2_MIN = 0;
        private const int PQ_SETTINGS_THRESHOVERCURRENT_L2_MAX = 100;
        private const int PQ_SETTINGS_THRESHOVERCURRENT_L3_MIN = 0;
        private const int PQ_SETTINGS_THRESHOVERCURRENT_L3_MAX = 100;
        private const int PQ_SETTINGS_THRESHOVERCURRENT_N_MIN = 0;
        private const int PQ_SETTINGS_THRESHOVERCURRENT_N_MAX = 100;
        private const int PQ_SETTINGS_TIMETHRESHCRITOVERUNDERVOLTAGE_MIN = 1;
        private const int PQ_SETTINGS_TIMETHRESHCRITOVERUNDERVOLTAGE_MAX = 120;
        private const int PQ_SETTINGS_TIMETHRESHOVERUNDERVOLTAGE_MIN = 1;
        private const int PQ_SETTINGS_TIMETHRESHOVERUNDERVOLTAGE_MAX = 120;
        private const int PQ_SETTINGS_TIMETHRESHNOMINALVOLTAGE_MIN = 1;
        private const int PQ_SETTINGS_TIMETHRESHNOMINALVOLTAGE_MAX = 120;
        /// <summary>
        /// Phase failure is the one time threshold that may reach 600; the other time thresholds
        /// stop at 120.
        /// </summary>
        private const int PQ_SETTINGS_TIMETHRESHPHASEFAILURE_MIN = 1;
        private const int PQ_SETTINGS_TIMETHRESHPHASEFAILURE_MAX = 600;
        private const int PQ_SETTINGS_TIMETHRESHPHASEANGLE_MIN = 1;
        private const int PQ_SETTINGS_TIMETHRESHPHASEANGLE_MAX = 120;
        private const int PQ_SETTINGS_TIMETHRESHOVERCURRENT_MIN = 1;
        private const int PQ_SETTINGS_TIMETHRESHOVERCURRENT_MAX = 120;
        private const int EEG_APL_MIN = 0;
        private const int EEG_APL_MAX = 3;
        private const int EEG_RPC_MIN = 0;
        private const int EEG_RPC_MAX = 2;
        private const int FW_ACTIVATIONTIME_MIN = 0;
        private const int FW_ACTIVATIONTIME_MAX = 65535;
        private const int PS_ACTIVATIONTIME_MIN = 0;
        private const int PS_ACTIVATIONTIME_MAX = 65535;
        private const string FILETYPE_XML = ".xml";
        private const string HEXSTART = "0x";
        private const string SERVERID_DEFAULT = "0xFFFFFFFFFFFF";
        /// <summary>
        /// This equals SERVERID_TAG_TEMPLATE formatted with SERVERID_DEFAULT.
        /// </summary>
        private const string SERVERID_TAG_DEFAULT = "<ServerId Value=\"0xFFFFFFFFFFFF\" />";
        private const string SERVERID_TAG_TEMPLATE = "<ServerId Value=\"{0}\" />";
        /// <summary>
        /// In this regular string, "\\" becomes one backslash. Formatting with "abc" therefore
        /// gives &lt;PassWord Value="\abc" /&gt;.
        /// </summary>
        private const string PASSWORD_TAG_TEMPLATE = "<PassWord Value=\"\\{0}\" />";
        /// <summary>
        /// These two strings open and close the message wrapper. The three request tags below it
        /// open the individual request elements.
        /// </summary>
        private const string SML_MESSAGETAG_OPEN = "<_SML_Message>";
        private const string SML_MESSAGETAG_CLOSE = "</_SML_Message>";
        private const string SML_OPENREQUEST = "<OpenRequest>";
        private const string SML_SETPROCPARAMETERREQUEST = "<SetProcParameterRequest>";
        private const string SML_CLOSEREQUEST = "<CloseRequest>";
        /// <summary>
        /// This is the text that both the default tag and the templated TransactionId tag begin
        /// with, so it matches either one.
        /// </summary>
        private const string TRANSACTIONID_TAG_DEFAULT_OPEN = "<TransactionId";
        private const string TRANSACTIONID_TAG_DEFAULT = "<TransactionId Value=\"0x0000\" />";
        /// <summary>
        /// The template already contains "0x", so the argument should be hex digits only. For
        /// example, "00A1" yields Value="0x00A1", while passing "0x00A1" would give "0x0x00A1".
        /// </summary>
        private const string TRANSACTIONID_TAG_TEMPLATE = "<TransactionId Value=\"0x{0}\" />";
        // For parameterset write to device
        private const string PARAMETERSET_FILE_BLOCK = @"\parameterset.xml";
        private const int PARAMETERSET_COUNT_BLOCK1 = 11;
        private const int PARAMETERSET_COUNT_BLOCK2 = 21;
        private const int PARAMETERSET_COUNT_BLOCK3 = 3;
        /// <summary>
        /// This equals the sum of the three block counts: 11 + 21 + 3 = 35.
        /// </summary>
        private const int PARAMETERSET_COUNT_ALL = 35;

        #endregion

        #region Private vars
        TreeNode selectedNode;

        // Various program states
        volatile private bool DlgMainLoaded = false;
        private MenuStrip menuStripMain;
        private SplitContainer splitContainerConfiguration;
        private TreeView treeViewConfiguration;

        // Progress dialog shown in multiple read/write processes
        private DlgProgress progressDialog;

        /// <summary>
        /// Disposed in Dispose below, provided it has been created.
        /// </summary>
        private System.ComponentModel.IContainer components;

        // Global submenus
        private ToolStripMenuItem menuCategoryFile;
        private ToolStripMenuItem menuCategoryTools;
        private ToolStripMenuItem menuItemTools_Options;
        private ToolStripMenuItem menuItemTools_Help;
        private ToolStripMenuItem menuItemTools_About;
        private ToolStripMenuItem menuCategoryCommunication;

        private ToolStripMenuItem menuItemCommunication_FWUpdate;
        private ToolStripMenuItem menuItemCommunication_ParameterSet;
        private ToolStripMenuItem menuItemCommunication_FWUpdate_Download;
        private ToolStripMenuItem menuItemCommunication_FWUpdate_Activation;
        private ToolStripMenuItem menuItemCommunication_ParameterSet_Download;
        private ToolStripMenuItem menuItemCommunication_ParameterSet_Activation;
        private ToolStripMenuItem menuItemCommunication_FWUpdate_EventLog;
        private ToolStripMenuItem menuItemCommunication_ParameterSet_Read;
        private ToolStripMenuItem menuItemCommunication_RestartDevice;
        private ToolStripMenuItem beendenToolStripMenuItem;
        private BackgroundWorker backgroundWorkerMDP;
        private BackgroundWorker backgroundWorkerPSWrite;
        private BackgroundWorker backgroundWorkerPSRead;
        private BackgroundWorker backgroundWorkerFWWrite;

        // Various attributes made available to multiple events
        static volatile private bool CanceledByUser = false;
        static volatile private bool HeadersSet = false;

        int PSReadCounter;
        int PSReadCounterBlockwise;
        #endregion

        #region Constructor / Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only when Dispose is called explicitly (disposing is
            // true). The null check covers a form whose component container was never created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // This runs on both paths, so the base Form always releases its own resources.
            base.Dispose(disposing);
        }
        #endregion
    }
}
