namespace gridmodule_configtool.GUI { 
public class DlgEdit : System.Windows.Forms.Form {} public class DlgProgress : System.Windows.Forms.Form {} public class DlgOptions : System.Windows.Forms.Form {} public class DlgAbout : System.Windows.Forms.Form {} }
namespace gridmodule_configtool.GUI.UserControls {
public class UC_DataGrid : System.Windows.Forms.UserControl {} public class UC_SingleValue : System.Windows.Forms.UserControl {} public class UC_SingleSwitch : System.Windows.Forms.UserControl {} public class UC_SingleDropDown : System.Windows.Forms.UserControl {} public class UC_Activation : System.Windows.Forms.UserControl {} }
