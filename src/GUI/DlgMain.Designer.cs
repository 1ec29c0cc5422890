namespace gridmodule_configtool.GUI
{
    partial class DlgMain
    {
        private void InitializeComponent()
        {
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_DeviceId_Text);
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_StatusWord_Text);
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_p_MDP_Text);
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_p_MDPCapturePeriod_Text);
            System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_p_Text, new System.Windows.Forms.TreeNode[] {
            treeNode3,
            treeNode4});
            System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("Softstart");
            System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_fim_StatusOutputs_Text);
            System.Windows.Forms.TreeNode treeNode8 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_fim_StatusInputs_Text);
            System.Windows.Forms.TreeNode treeNode9 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_fim_OutputEncoding_Text);
            System.Windows.Forms.TreeNode treeNode10 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_fim_DebounceTimeInputSignal_Text);
            System.Windows.Forms.TreeNode treeNode11 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_fim_TimeoutBridgingMode_Text);
            System.Windows.Forms.TreeNode treeNode12 = new System.Windows.Forms.TreeNode("Softstart Fixe Zuordnung");
            System.Windows.Forms.TreeNode treeNode13 = new System.Windows.Forms.TreeNode("Stufe Wirkleistung");
            System.Windows.Forms.TreeNode treeNode14 = new System.Windows.Forms.TreeNode("Stufe Blindleistung");
            System.Windows.Forms.TreeNode treeNode15 = new System.Windows.Forms.TreeNode("Fixe Zuordnung", new System.Windows.Forms.TreeNode[] {
            treeNode12,
            treeNode13,
            treeNode14});
            System.Windows.Forms.TreeNode treeNode16 = new System.Windows.Forms.TreeNode("Softstart Binäre Zuordnung");
            System.Windows.Forms.TreeNode treeNode17 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_fim_Text, new System.Windows.Forms.TreeNode[] {
            treeNode6,
            treeNode7,
            treeNode8,
            treeNode9,
            treeNode10,
            treeNode11,
            treeNode15,
            treeNode16});
            System.Windows.Forms.TreeNode treeNode18 = new System.Windows.Forms.TreeNode("Schwellen Spannungsqualität");
            System.Windows.Forms.TreeNode treeNode19 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_pq_ThreshPhaseAngles_Text);
            System.Windows.Forms.TreeNode treeNode20 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_pq_ThreshOvercurrents_Text);
            System.Windows.Forms.TreeNode treeNode21 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_pq_PhaseFailures_Text);
            System.Windows.Forms.TreeNode treeNode22 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_pq_Text, new System.Windows.Forms.TreeNode[] {
            treeNode18,
            treeNode19,
            treeNode20,
            treeNode21});
            System.Windows.Forms.TreeNode treeNode23 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_log_LogOverUndervoltage_Text);
            System.Windows.Forms.TreeNode treeNode24 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_log_LogPhaseFailure_Text);
            System.Windows.Forms.TreeNode treeNode25 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_log_LogPhaseAngleMonitor_Text);
            System.Windows.Forms.TreeNode treeNode26 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_log_LogOvercurrent_Text);
            System.Windows.Forms.TreeNode treeNode27 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_log_LogIOStatusChange_Text);
            System.Windows.Forms.TreeNode treeNode28 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_log_LogPlugAndPlay_Text);
            System.Windows.Forms.TreeNode treeNode29 = new System.Windows.Forms.TreeNode("Speicher Software Update");
            System.Windows.Forms.TreeNode treeNode30 = new System.Windows.Forms.TreeNode("Speicher Energiereserve-Modus");
            System.Windows.Forms.TreeNode treeNode31 = new System.Windows.Forms.TreeNode("Alarmregister");
            System.Windows.Forms.TreeNode treeNode32 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_log_Text, new System.Windows.Forms.TreeNode[] {
            treeNode23,
            treeNode24,
            treeNode25,
            treeNode26,
            treeNode27,
            treeNode28,
            treeNode29,
            treeNode30,
            treeNode31});
            System.Windows.Forms.TreeNode treeNode33 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_Text, new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2,
            treeNode5,
            treeNode17,
            treeNode22,
            treeNode32});
            System.Windows.Forms.TreeNode treeNode34 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_p_MDPCapturePeriod_Text);
            System.Windows.Forms.TreeNode treeNode35 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_w_p_Text, new System.Windows.Forms.TreeNode[] {
            treeNode34});
            System.Windows.Forms.TreeNode treeNode36 = new System.Windows.Forms.TreeNode("Softstart");
            System.Windows.Forms.TreeNode treeNode37 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_w_fim_OutputEncoding_Text);
            System.Windows.Forms.TreeNode treeNode38 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_fim_DebounceTimeInputSignal_Text);
            System.Windows.Forms.TreeNode treeNode39 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_r_fim_TimeoutBridgingMode_Text);
            System.Windows.Forms.TreeNode treeNode40 = new System.Windows.Forms.TreeNode("Softstart Fixe Zuordnung");
            System.Windows.Forms.TreeNode treeNode41 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_w_fim_bin_Text);
            System.Windows.Forms.TreeNode treeNode42 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_w_fim_Text, new System.Windows.Forms.TreeNode[] {
            treeNode36,
            treeNode37,
            treeNode38,
            treeNode39,
            treeNode40,
            treeNode41});
            System.Windows.Forms.TreeNode treeNode43 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_w_pq_SettingsCurrentQuality_Text);
            System.Windows.Forms.TreeNode treeNode44 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_w_pq_ThreshPhaseAngles_Text);
            System.Windows.Forms.TreeNode treeNode45 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_w_pq_ThreshOvercurrents_Text);
            System.Windows.Forms.TreeNode treeNode46 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_w_pq_Text, new System.Windows.Forms.TreeNode[] {
            treeNode43,
            treeNode44,
            treeNode45});
            System.Windows.Forms.TreeNode treeNode47 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_w_Text, new System.Windows.Forms.TreeNode[] {
            treeNode35,
            treeNode42,
            treeNode46});
            System.Windows.Forms.TreeNode treeNode48 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_x_p_DeleteMDP_Text);
            System.Windows.Forms.TreeNode treeNode49 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_x_p_Text, new System.Windows.Forms.TreeNode[] {
            treeNode48});
            System.Windows.Forms.TreeNode treeNode50 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_x_fim_EEG_SetAPL_Text);
            System.Windows.Forms.TreeNode treeNode51 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_x_fim_EEG_IncreaseAPL_Text);
            System.Windows.Forms.TreeNode treeNode52 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_x_fim_EEG_DecreaseAPL_Text);
            System.Windows.Forms.TreeNode treeNode53 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_x_fim_EEG_SetRPC_Text);
            System.Windows.Forms.TreeNode treeNode54 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_x_fim_EEG_Text, new System.Windows.Forms.TreeNode[] {
            treeNode50,
            treeNode51,
            treeNode52,
            treeNode53});
            System.Windows.Forms.TreeNode treeNode55 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_x_fim_bin_SetOutputsBinaryCoding_Text);
            System.Windows.Forms.TreeNode treeNode56 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_x_fim_bin_Text, new System.Windows.Forms.TreeNode[] {
            treeNode55});
            System.Windows.Forms.TreeNode treeNode57 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_x_fim_Text, new System.Windows.Forms.TreeNode[] {
            treeNode54,
            treeNode56});
            System.Windows.Forms.TreeNode treeNode58 = new System.Windows.Forms.TreeNode("Phasenausfall-Zusatzinformationen löschen");
            System.Windows.Forms.TreeNode treeNode59 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_x_pq_Text, new System.Windows.Forms.TreeNode[] {
            treeNode58});
            System.Windows.Forms.TreeNode treeNode60 = new System.Windows.Forms.TreeNode("Ereignisspeicher löschen");
            System.Windows.Forms.TreeNode treeNode61 = new System.Windows.Forms.TreeNode("Ereignisspeicher", new System.Windows.Forms.TreeNode[] {
            treeNode60});
            System.Windows.Forms.TreeNode treeNode62 = new System.Windows.Forms.TreeNode(global::gridmodule_configtool.Properties.Resources.node_x_Text, new System.Windows.Forms.TreeNode[] {
            treeNode49,
            treeNode57,
            treeNode59,
            treeNode61});
            this.menuStripMain = new System.Windows.Forms.MenuStrip();
            this.menuCategoryFile = new System.Windows.Forms.ToolStripMenuItem();
            this.beendenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuCategoryCommunication = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemCommunication_FWUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemCommunication_FWUpdate_Download = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemCommunication_FWUpdate_Activation = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemCommunication_FWUpdate_EventLog = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemCommunication_ParameterSet = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemCommunication_ParameterSet_Download = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemCommunication_ParameterSet_Activation = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemCommunication_ParameterSet_Read = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemCommunication_RestartDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.menuCategoryTools = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemTools_Options = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemTools_Help = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemTools_About = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainerConfiguration = new System.Windows.Forms.SplitContainer();
            this.treeViewConfiguration = new System.Windows.Forms.TreeView();
            this.backgroundWorkerMDP = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorkerPSWrite = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorkerPSRead = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorkerFWWrite = new System.ComponentModel.BackgroundWorker();
            this.menuStripMain.SuspendLayout();
            this.splitContainerConfiguration.Panel1.SuspendLayout();
            this.splitContainerConfiguration.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStripMain
            // 
            this.menuStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuCategoryFile,
            this.menuCategoryCommunication,
            this.menuCategoryTools});
            this.menuStripMain.Location = new System.Drawing.Point(0, 0);
            this.menuStripMain.Name = "menuStripMain";
            this.menuStripMain.Size = new System.Drawing.Size(1184, 24);
            this.menuStripMain.TabIndex = 2;
            this.menuStripMain.Text = "menuStripMain";
            // 
            // menuCategoryFile
            // 
            this.menuCategoryFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.beendenToolStripMenuItem});
            this.menuCategoryFile.Name = "menuCategoryFile";
            this.menuCategoryFile.Size = new System.Drawing.Size(46, 20);
            this.menuCategoryFile.Text = "Datei";
            // 
            // beendenToolStripMenuItem
            // 
            this.beendenToolStripMenuItem.Name = "beendenToolStripMenuItem";
            this.beendenToolStripMenuItem.Size = new System.Drawing.Size(120, 22);
            this.beendenToolStripMenuItem.Text = "Beenden";
            this.beendenToolStripMenuItem.Click += new System.EventHandler(this.beendenToolStripMenuItem_Click);
            // 
            // menuCategoryCommunication
            // 
            this.menuCategoryCommunication.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemCommunication_FWUpdate,
            this.menuItemCommunication_ParameterSet,
            this.menuItemCommunication_RestartDevice});
            this.menuCategoryCommunication.Name = "menuCategoryCommunication";
            this.menuCategoryCommunication.Size = new System.Drawing.Size(105, 20);
            this.menuCategoryCommunication.Text = "Kommunikation";
            // 
            // menuItemCommunication_FWUpdate
            // 
            this.menuItemCommunication_FWUpdate.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemCommunication_FWUpdate_Download,
            this.menuItemCommunication_FWUpdate_Activation,
            this.menuItemCommunication_FWUpdate_EventLog});
            this.menuItemCommunication_FWUpdate.Name = "menuItemCommunication_FWUpdate";
            this.menuItemCommunication_FWUpdate.Size = new System.Drawing.Size(170, 22);
            this.menuItemCommunication_FWUpdate.Text = "Software Update";
            // 
            // menuItemCommunication_FWUpdate_Download
            // 
            this.menuItemCommunication_FWUpdate_Download.Name = "menuItemCommunication_FWUpdate_Download";
            this.menuItemCommunication_FWUpdate_Download.Size = new System.Drawing.Size(249, 22);
            this.menuItemCommunication_FWUpdate_Download.Text = "Software ins Gerät laden...";
            this.menuItemCommunication_FWUpdate_Download.Click += new System.EventHandler(this.menuItemCommunication_FWUpdate_Download_Click);
            // 
            // menuItemCommunication_FWUpdate_Activation
            // 
            this.menuItemCommunication_FWUpdate_Activation.Name = "menuItemCommunication_FWUpdate_Activation";
            this.menuItemCommunication_FWUpdate_Activation.Size = new System.Drawing.Size(249, 22);
            this.menuItemCommunication_FWUpdate_Activation.Text = "Software-Aktivierung...";
            this.menuItemCommunication_FWUpdate_Activation.Click += new System.EventHandler(this.menuItemCommunication_FWUpdate_Activation_Click);
            // 
            // menuItemCommunication_FWUpdate_EventLog
            // 
            this.menuItemCommunication_FWUpdate_EventLog.Name = "menuItemCommunication_FWUpdate_EventLog";
            this.menuItemCommunication_FWUpdate_EventLog.Size = new System.Drawing.Size(249, 22);
            this.menuItemCommunication_FWUpdate_EventLog.Text = "Ereignisspeicher Software Update";
            this.menuItemCommunication_FWUpdate_EventLog.Click += new System.EventHandler(this.menuItemCommunication_FWUpdate_EventLog_Click);
            // 
            // menuItemCommunication_ParameterSet
            // 
            this.menuItemCommunication_ParameterSet.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemCommunication_ParameterSet_Download,
            this.menuItemCommunication_ParameterSet_Activation,
            this.menuItemCommunication_ParameterSet_Read});
            this.menuItemCommunication_ParameterSet.Name = "menuItemCommunication_ParameterSet";
            this.menuItemCommunication_ParameterSet.Size = new System.Drawing.Size(170, 22);
            this.menuItemCommunication_ParameterSet.Text = "Parameter Set";
            // 
            // menuItemCommunication_ParameterSet_Download
            // 
            this.menuItemCommunication_ParameterSet_Download.Name = "menuItemCommunication_ParameterSet_Download";
            this.menuItemCommunication_ParameterSet_Download.Size = new System.Drawing.Size(237, 22);
            this.menuItemCommunication_ParameterSet_Download.Text = "Parameter Set ins Gerät laden...";
            this.menuItemCommunication_ParameterSet_Download.Click += new System.EventHandler(this.menuItemCommunication_ParameterSet_Download_Click);
            // 
            // menuItemCommunication_ParameterSet_Activation
            // 
            this.menuItemCommunication_ParameterSet_Activation.Name = "menuItemCommunication_ParameterSet_Activation";
            this.menuItemCommunication_ParameterSet_Activation.Size = new System.Drawing.Size(237, 22);
            this.menuItemCommunication_ParameterSet_Activation.Text = "Parameter Set Aktivierung...";
            this.menuItemCommunication_ParameterSet_Activation.Click += new System.EventHandler(this.menuItemCommunication_ParameterSet_Activation_Click);
            // 
            // menuItemCommunication_ParameterSet_Read
            // 
            this.menuItemCommunication_ParameterSet_Read.Name = "menuItemCommunication_ParameterSet_Read";
            this.menuItemCommunication_ParameterSet_Read.Size = new System.Drawing.Size(237, 22);
            this.menuItemCommunication_ParameterSet_Read.Text = "Parameter Set auslesen...";
            this.menuItemCommunication_ParameterSet_Read.Click += new System.EventHandler(this.menuItemCommunication_ParameterSet_Read_Click);
            // 
            // menuItemCommunication_RestartDevice
            // 
            this.menuItemCommunication_RestartDevice.Name = "menuItemCommunication_RestartDevice";
            this.menuItemCommunication_RestartDevice.Size = new System.Drawing.Size(170, 22);
            this.menuItemCommunication_RestartDevice.Text = "Gerät neustarten...";
            this.menuItemCommunication_RestartDevice.Click += new System.EventHandler(this.menuItemCommunication_RestartDevice_Click);
            // 
            // menuCategoryTools
            // 
            this.menuCategoryTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemTools_Options,
            this.menuItemTools_Help,
            this.menuItemTools_About});
            this.menuCategoryTools.Name = "menuCategoryTools";
            this.menuCategoryTools.Size = new System.Drawing.Size(49, 20);
            this.menuCategoryTools.Text = "Extras";
            // 
            // menuItemTools_Options
            // 
            this.menuItemTools_Options.Name = "menuItemTools_Options";
            this.menuItemTools_Options.Size = new System.Drawing.Size(133, 22);
            this.menuItemTools_Options.Text = "Optionen...";
            this.menuItemTools_Options.Click += new System.EventHandler(this.menuItemTools_Options_Click);
            // 
            // menuItemTools_Help
            // 
            this.menuItemTools_Help.Name = "menuItemTools_Help";
            this.menuItemTools_Help.Size = new System.Drawing.Size(133, 22);
            this.menuItemTools_Help.Text = "Hilfe...";
            this.menuItemTools_Help.Click += new System.EventHandler(this.menuItemTools_Help_Click);
            // 
            // menuItemTools_About
            // 
            this.menuItemTools_About.Name = "menuItemTools_About";
            this.menuItemTools_About.Size = new System.Drawing.Size(133, 22);
            this.menuItemTools_About.Text = "About...";
            this.menuItemTools_About.Click += new System.EventHandler(this.menuItemTools_About_Click);
            // 
            // splitContainerConfiguration
            // 
            this.splitContainerConfiguration.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerConfiguration.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerConfiguration.Location = new System.Drawing.Point(0, 24);
            this.splitContainerConfiguration.Name = "splitContainerConfiguration";
            // 
            // splitContainerConfiguration.Panel1
            // 
            this.splitContainerConfiguration.Panel1.Controls.Add(this.treeViewConfiguration);
            this.splitContainerConfiguration.Size = new System.Drawing.Size(1184, 738);
            this.splitContainerConfiguration.SplitterDistance = 313;
            this.splitContainerConfiguration.TabIndex = 3;
            this.splitContainerConfiguration.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainerConfiguration_SplitterMoved);
            // 
            // treeViewConfiguration
            // 
            this.treeViewConfiguration.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeViewConfiguration.Location = new System.Drawing.Point(0, 0);
            this.treeViewConfiguration.Name = "treeViewConfiguration";
            treeNode1.Name = global::gridmodule_configtool.Properties.Resources.node_r_DeviceId;
            treeNode1.Text = global::gridmodule_configtool.Properties.Resources.node_r_DeviceId_Text;
            treeNode2.Name = global::gridmodule_configtool.Properties.Resources.node_r_StatusWord;
            treeNode2.Text = global::gridmodule_configtool.Properties.Resources.node_r_StatusWord_Text;
            treeNode3.Name = global::gridmodule_configtool.Properties.Resources.node_r_p_MDP;
            treeNode3.Text = global::gridmodule_configtool.Properties.Resources.node_r_p_MDP_Text;
            treeNode4.Name = global::gridmodule_configtool.Properties.Resources.node_r_p_MDPCapturePeriod;
            treeNode4.Text = global::gridmodule_configtool.Properties.Resources.node_r_p_MDPCapturePeriod_Text;
            treeNode5.Name = global::gridmodule_configtool.Properties.Resources.node_r_p;
            treeNode5.Text = global::gridmodule_configtool.Properties.Resources.node_r_p_Text;
            treeNode6.Name = "node_r_fim_Softstart";
            treeNode6.Text = "Softstart";
            treeNode7.Name = global::gridmodule_configtool.Properties.Resources.node_r_fim_StatusOutputs;
            treeNode7.Text = global::gridmodule_configtool.Properties.Resources.node_r_fim_StatusOutputs_Text;
            treeNode8.Name = global::gridmodule_configtool.Properties.Resources.node_r_fim_StatusInputs;
            treeNode8.Text = global::gridmodule_configtool.Properties.Resources.node_r_fim_StatusInputs_Text;
            treeNode9.Name = global::gridmodule_configtool.Properties.Resources.node_r_fim_OutputEncoding;
            treeNode9.Text = global::gridmodule_configtool.Properties.Resources.node_r_fim_OutputEncoding_Text;
            treeNode10.Name = global::gridmodule_configtool.Properties.Resources.node_r_fim_DebounceTimeInputSignal;
            treeNode10.Text = global::gridmodule_configtool.Properties.Resources.node_r_fim_DebounceTimeInputSignal_Text;
            treeNode11.Name = global::gridmodule_configtool.Properties.Resources.node_r_fim_TimeoutBridgingMode;
            treeNode11.Text = global::gridmodule_configtool.Properties.Resources.node_r_fim_TimeoutBridgingMode_Text;
            treeNode12.Name = "node_r_fim_EEG_Softstart";
            treeNode12.Text = "Softstart Fixe Zuordnung";
            treeNode13.Name = "node_r_fim_EEG_APL";
            treeNode13.Text = "Stufe Wirkleistung";
            treeNode14.Name = "node_r_fim_EEG_RPC";
            treeNode14.Text = "Stufe Blindleistung";
            treeNode15.Name = global::gridmodule_configtool.Properties.Resources.node_r_fim_EEG;
            treeNode15.Text = "Fixe Zuordnung";
            treeNode16.Name = "node_r_fim_bin_Softstart";
            treeNode16.Text = "Softstart Binäre Zuordnung";
            treeNode17.Name = global::gridmodule_configtool.Properties.Resources.node_r_fim;
            treeNode17.Text = global::gridmodule_configtool.Properties.Resources.node_r_fim_Text;
            treeNode18.Name = global::gridmodule_configtool.Properties.Resources.node_r_pq_SettingsCurrentQuality;
            treeNode18.Text = "Schwellen Spannungsqualität";
            treeNode19.Name = global::gridmodule_configtool.Properties.Resources.node_r_pq_ThreshPhaseAngles;
            treeNode19.Text = global::gridmodule_configtool.Properties.Resources.node_r_pq_ThreshPhaseAngles_Text;
            treeNode20.Name = global::gridmodule_configtool.Properties.Resources.node_r_pq_ThreshOvercurrents;
            treeNode20.Text = global::gridmodule_configtool.Properties.Resources.node_r_pq_ThreshOvercurrents_Text;
            treeNode21.Name = global::gridmodule_configtool.Properties.Resources.node_r_pq_PhaseFailures;
            treeNode21.Text = global::gridmodule_configtool.Properties.Resources.node_r_pq_PhaseFailures_Text;
            treeNode22.Name = global::gridmodule_configtool.Properties.Resources.node_r_pq;
            treeNode22.Text = global::gridmodule_configtool.Properties.Resources.node_r_pq_Text;
            treeNode23.Name = global::gridmodule_configtool.Properties.Resources.node_r_log_LogOverUndervoltage;
            treeNode23.Text = global::gridmodule_configtool.Properties.Resources.node_r_log_LogOverUndervoltage_Text;
            treeNode24.Name = global::gridmodule_configtool.Properties.Resources.node_r_log_LogPhaseFailure;
            treeNode24.Text = global::gridmodule_configtool.Properties.Resources.node_r_log_LogPhaseFailure_Text;
            treeNode25.Name = global::gridmodule_configtool.Properties.Resources.node_r_log_LogPhaseAngleMonitor;
            treeNode25.Text = global::gridmodule_configtool.Properties.Resources.node_r_log_LogPhaseAngleMonitor_Text;
            treeNode26.Name = global::gridmodule_configtool.Properties.Resources.node_r_log_LogOvercurrent;
            treeNode26.Text = global::gridmodule_configtool.Properties.Resources.node_r_log_LogOvercurrent_Text;
            treeNode27.Name = global::gridmodule_configtool.Properties.Resources.node_r_log_LogIOStatusChange;
            treeNode27.Text = global::gridmodule_configtool.Properties.Resources.node_r_log_LogIOStatusChange_Text;
            treeNode28.Name = global::gridmodule_configtool.Properties.Resources.node_r_log_LogPlugAndPlay;
            treeNode28.Text = global::gridmodule_configtool.Properties.Resources.node_r_log_LogPlugAndPlay_Text;
            treeNode29.Name = global::gridmodule_configtool.Properties.Resources.node_r_log_LogFirmwareUpdate;
            treeNode29.Text = "Speicher Software Update";
            treeNode30.Name = "node_r_log_Bridging";
            treeNode30.Text = "Speicher Energiereserve-Modus";
            treeNode31.Name = "node_r_log_AlarmRegister";
            treeNode31.Text = "Alarmregister";
            treeNode32.Name = global::gridmodule_configtool.Properties.Resources.node_r_log;
            treeNode32.Text = global::gridmodule_configtool.Properties.Resources.node_r_log_Text;
            treeNode33.Name = global::gridmodule_configtool.Properties.Resources.node_r;
            treeNode33.Text = global::gridmodule_configtool.Properties.Resources.node_r_Text;
            treeNode34.Name = "node_w_p_MDPCapturePeriod";
            treeNode34.Text = global::gridmodule_configtool.Properties.Resources.node_r_p_MDPCapturePeriod_Text;
            treeNode35.Name = global::gridmodule_configtool.Properties.Resources.node_w_p;
            treeNode35.Text = global::gridmodule_configtool.Properties.Resources.node_w_p_Text;
            treeNode36.Name = "node_w_fim_Softstart";
            treeNode36.Text = "Softstart";
            treeNode37.Name = global::gridmodule_configtool.Properties.Resources.node_w_fim_OutputEncoding;
            treeNode37.Text = global::gridmodule_configtool.Properties.Resources.node_w_fim_OutputEncoding_Text;
            treeNode38.Name = global::gridmodule_configtool.Properties.Resources.node_w_fim_DebounceTimeInputSignal;
            treeNode38.Text = global::gridmodule_configtool.Properties.Resources.node_r_fim_DebounceTimeInputSignal_Text;
            treeNode39.Name = global::gridmodule_configtool.Properties.Resources.node_w_fim_TimeoutBridgingMode;
            treeNode39.Text = global::gridmodule_configtool.Properties.Resources.node_r_fim_TimeoutBridgingMode_Text;
            treeNode40.Name = "node_w_fim_EEG_Softstart";
            treeNode40.Text = "Softstart Fixe Zuordnung";
            treeNode41.Name = "node_w_fim_bin_Softstart";
            treeNode41.Text = global::gridmodule_configtool.Properties.Resources.node_w_fim_bin_Text;
            treeNode42.Name = global::gridmodule_configtool.Properties.Resources.node_w_fim;
            treeNode42.Text = global::gridmodule_configtool.Properties.Resources.node_w_fim_Text;
            treeNode43.Name = global::gridmodule_configtool.Properties.Resources.node_w_pq_SettingsCurrentQuality;
            treeNode43.Text = global::gridmodule_configtool.Properties.Resources.node_w_pq_SettingsCurrentQuality_Text;
            treeNode44.Name = global::gridmodule_configtool.Properties.Resources.node_w_pq_ThreshPhaseAngles;
            treeNode44.Text = global::gridmodule_configtool.Properties.Resources.node_w_pq_ThreshPhaseAngles_Text;
            treeNode45.Name = global::gridmodule_configtool.Properties.Resources.node_w_pq_ThreshOvercurrents;
            treeNode45.Text = global::gridmodule_configtool.Properties.Resources.node_w_pq_ThreshOvercurrents_Text;
            treeNode46.Name = global::gridmodule_configtool.Properties.Resources.node_w_pq;
            treeNode46.Text = global::gridmodule_configtool.Properties.Resources.node_w_pq_Text;
            treeNode47.Name = global::gridmodule_configtool.Properties.Resources.node_w;
            treeNode47.Text = global::gridmodule_configtool.Properties.Resources.node_w_Text;
            treeNode48.Name = global::gridmodule_configtool.Properties.Resources.node_x_p_DeleteMDP;
            treeNode48.Text = global::gridmodule_configtool.Properties.Resources.node_x_p_DeleteMDP_Text;
            treeNode49.Name = "node_x_p";
            treeNode49.Text = global::gridmodule_configtool.Properties.Resources.node_x_p_Text;
            treeNode50.Name = global::gridmodule_configtool.Properties.Resources.node_x_fim_EEG_SetAPL;
            treeNode50.Text = global::gridmodule_configtool.Properties.Resources.node_x_fim_EEG_SetAPL_Text;
            treeNode51.Name = global::gridmodule_configtool.Properties.Resources.node_x_fim_EEG_IncreaseAPL;
            treeNode51.Text = global::gridmodule_configtool.Properties.Resources.node_x_fim_EEG_IncreaseAPL_Text;
            treeNode52.Name = global::gridmodule_configtool.Properties.Resources.node_x_fim_EEG_DecreaseAPL;
            treeNode52.Text = global::gridmodule_configtool.Properties.Resources.node_x_fim_EEG_DecreaseAPL_Text;
            treeNode53.Name = global::gridmodule_configtool.Properties.Resources.node_x_fim_EEG_SetRPC;
            treeNode53.Text = global::gridmodule_configtool.Properties.Resources.node_x_fim_EEG_SetRPC_Text;
            treeNode54.Name = global::gridmodule_configtool.Properties.Resources.node_x_fim_EEG;
            treeNode54.Text = global::gridmodule_configtool.Properties.Resources.node_x_fim_EEG_Text;
            treeNode55.Name = global::gridmodule_configtool.Properties.Resources.node_x_fim_bin_SetOutputsBinaryCoding;
            treeNode55.Text = global::gridmodule_configtool.Properties.Resources.node_x_fim_bin_SetOutputsBinaryCoding_Text;
            treeNode56.Name = global::gridmodule_configtool.Properties.Resources.node_x_fim_bin;
            treeNode56.Text = global::gridmodule_configtool.Properties.Resources.node_x_fim_bin_Text;
            treeNode57.Name = global::gridmodule_configtool.Properties.Resources.node_x_fim;
            treeNode57.Text = global::gridmodule_configtool.Properties.Resources.node_x_fim_Text;
            treeNode58.Name = global::gridmodule_configtool.Properties.Resources.node_x_pq_DeletePhaseFailureRegisters;
            treeNode58.Text = "Phasenausfall-Zusatzinformationen löschen";
            treeNode59.Name = global::gridmodule_configtool.Properties.Resources.node_x_pq;
            treeNode59.Text = global::gridmodule_configtool.Properties.Resources.node_x_pq_Text;
            treeNode60.Name = "node_x_log_DeleteLogs";
            treeNode60.Text = "Ereignisspeicher löschen";
            treeNode61.Name = "node_x_log";
            treeNode61.Text = "Ereignisspeicher";
            treeNode62.Name = global::gridmodule_configtool.Properties.Resources.node_x;
            treeNode62.Text = global::gridmodule_configtool.Properties.Resources.node_x_Text;
            this.treeViewConfiguration.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode33,
            treeNode47,
            treeNode62});
            this.treeViewConfiguration.Size = new System.Drawing.Size(310, 735);
            this.treeViewConfiguration.TabIndex = 0;
            this.treeViewConfiguration.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewConfiguration_NodeMouseDoubleClick);
            this.treeViewConfiguration.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewConfiguration_AfterSelect);
            // 
            // backgroundWorkerMDP
            // 
            this.backgroundWorkerMDP.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerMDP_DoWork);
            this.backgroundWorkerMDP.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerMDP_RunWorkerCompleted);
            // 
            // backgroundWorkerPSWrite
            // 
            this.backgroundWorkerPSWrite.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerPSWrite_DoWork);
            this.backgroundWorkerPSWrite.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerPSWrite_RunWorkerCompleted);
            // 
            // backgroundWorkerPSRead
            // 
            this.backgroundWorkerPSRead.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerPSRead_DoWork);
            this.backgroundWorkerPSRead.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerPSRead_RunWorkerCompleted);
            // 
            // backgroundWorkerFWWrite
            // 
            this.backgroundWorkerFWWrite.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerFWWrite_DoWork);
            this.backgroundWorkerFWWrite.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerFWWrite_RunWorkerCompleted);
            // 
            // DlgMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1184, 762);
            this.Controls.Add(this.splitContainerConfiguration);
            this.Controls.Add(this.menuStripMain);
            this.Name = "DlgMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Resize += new System.EventHandler(this.DlgMain_Resize);
            this.menuStripMain.ResumeLayout(false);
            this.menuStripMain.PerformLayout();
            this.splitContainerConfiguration.Panel1.ResumeLayout(false);
            this.splitContainerConfiguration.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
