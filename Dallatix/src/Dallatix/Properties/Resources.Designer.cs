#pragma warning disable 1591

namespace DallaTix.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DallaTix.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap Anniversary_Button_Login_Disable {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Button_Login_Disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Button_Login_Enable {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Button_Login_Enable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Button_Menu_Search {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Button_Menu_Search", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Close_Focus {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Close_Focus", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Close_Normal {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Close_Normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Collapsed {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Collapsed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_DropDown {
            get {
                object obj = ResourceManager.GetObject("Anniversary_DropDown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Line {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Line", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Login_Checkbox_checked {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Login_Checkbox_checked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Login_Checkbox_Unchecked {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Login_Checkbox_Unchecked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Login_Form_Bottom {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Login_Form_Bottom", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Login_Form_Panel {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Login_Form_Panel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_MenuForm_Background {
            get {
                object obj = ResourceManager.GetObject("Anniversary_MenuForm_Background", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Mini_Focus {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Mini_Focus", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Mini_Normal {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Mini_Normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Password_Disable {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Password_Disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Password_Enable {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Password_Enable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Settings_Checkbox_Checked {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Settings_Checkbox_Checked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Settings_Checkbox_UnChecked {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Settings_Checkbox_UnChecked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Settings_Collapsed {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Settings_Collapsed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Settings_DropDown {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Settings_DropDown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Settings_Radio_Checked {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Settings_Radio_Checked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Settings_Radio_UnChecked {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Settings_Radio_UnChecked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Settings_Tab_Focused {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Settings_Tab_Focused", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Settings_Tab_Normal {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Settings_Tab_Normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Star_Focused {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Star_Focused", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_Star_Normal {
            get {
                object obj = ResourceManager.GetObject("Anniversary_Star_Normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_User_Disable {
            get {
                object obj = ResourceManager.GetObject("Anniversary_User_Disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Anniversary_User_Enable {
            get {
                object obj = ResourceManager.GetObject("Anniversary_User_Enable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Icon Background128 {
            get {
                object obj = ResourceManager.GetObject("Background128", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string BaseUnhandledException {
            get {
                return ResourceManager.GetString("BaseUnhandledException", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap Button_Login_Disable {
            get {
                object obj = ResourceManager.GetObject("Button_Login_Disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Button_Login_Enable {
            get {
                object obj = ResourceManager.GetObject("Button_Login_Enable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Button_Menu_Search {
            get {
                object obj = ResourceManager.GetObject("Button_Menu_Search", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cancel1 {
            get {
                object obj = ResourceManager.GetObject("cancel1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap cancel2 {
            get {
                object obj = ResourceManager.GetObject("cancel2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Close_Focus {
            get {
                object obj = ResourceManager.GetObject("Close_Focus", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Close_Normal {
            get {
                object obj = ResourceManager.GetObject("Close_Normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Close1 {
            get {
                object obj = ResourceManager.GetObject("Close1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Close2 {
            get {
                object obj = ResourceManager.GetObject("Close2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Collapsed {
            get {
                object obj = ResourceManager.GetObject("Collapsed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DropDown {
            get {
                object obj = ResourceManager.GetObject("DropDown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap editPassword1 {
            get {
                object obj = ResourceManager.GetObject("editPassword1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap editPassword2 {
            get {
                object obj = ResourceManager.GetObject("editPassword2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap loadding_red {
            get {
                object obj = ResourceManager.GetObject("loadding_red", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap loading {
            get {
                object obj = ResourceManager.GetObject("loading", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Login_Bottom {
            get {
                object obj = ResourceManager.GetObject("Login_Bottom", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Login_Bottom_New {
            get {
                object obj = ResourceManager.GetObject("Login_Bottom_New", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Login_Checkbox_Checked {
            get {
                object obj = ResourceManager.GetObject("Login_Checkbox_Checked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Login_Checkbox_Unchecked {
            get {
                object obj = ResourceManager.GetObject("Login_Checkbox_Unchecked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Login_Form_Bottom {
            get {
                object obj = ResourceManager.GetObject("Login_Form_Bottom", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Login_Form_Panel {
            get {
                object obj = ResourceManager.GetObject("Login_Form_Panel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MenuForm_Background {
            get {
                object obj = ResourceManager.GetObject("MenuForm_Background", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MenuTip1 {
            get {
                object obj = ResourceManager.GetObject("MenuTip1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MenuTip2 {
            get {
                object obj = ResourceManager.GetObject("MenuTip2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Mini_Focus {
            get {
                object obj = ResourceManager.GetObject("Mini_Focus", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Mini_Normal {
            get {
                object obj = ResourceManager.GetObject("Mini_Normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Password_Disable {
            get {
                object obj = ResourceManager.GetObject("Password_Disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Password_Enable {
            get {
                object obj = ResourceManager.GetObject("Password_Enable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Program_Main_Tip {
            get {
                return ResourceManager.GetString("Program_Main_Tip", resourceCulture);
            }
        }
        
        internal static string Program_ShowMessage_Exist {
            get {
                return ResourceManager.GetString("Program_ShowMessage_Exist", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon red_owl {
            get {
                object obj = ResourceManager.GetObject("red_owl", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Settings_Checkbox_Checked {
            get {
                object obj = ResourceManager.GetObject("Settings_Checkbox_Checked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Settings_Checkbox_Unchecked {
            get {
                object obj = ResourceManager.GetObject("Settings_Checkbox_Unchecked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Settings_Collapsed {
            get {
                object obj = ResourceManager.GetObject("Settings_Collapsed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Settings_DropDown {
            get {
                object obj = ResourceManager.GetObject("Settings_DropDown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Settings_Radio_Checked {
            get {
                object obj = ResourceManager.GetObject("Settings_Radio_Checked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Settings_Radio_UnChecked {
            get {
                object obj = ResourceManager.GetObject("Settings_Radio_UnChecked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Settings_Tab {
            get {
                object obj = ResourceManager.GetObject("Settings_Tab", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Settings_Tab_Focused {
            get {
                object obj = ResourceManager.GetObject("Settings_Tab_Focused", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Settings_Tab_Normal {
            get {
                object obj = ResourceManager.GetObject("Settings_Tab_Normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sprint_Button_Login_Disable {
            get {
                object obj = ResourceManager.GetObject("Sprint_Button_Login_Disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sprint_Button_Login_Enable {
            get {
                object obj = ResourceManager.GetObject("Sprint_Button_Login_Enable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sprint_Close_Focus {
            get {
                object obj = ResourceManager.GetObject("Sprint_Close_Focus", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sprint_Close_Normal {
            get {
                object obj = ResourceManager.GetObject("Sprint_Close_Normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sprint_Collapsed {
            get {
                object obj = ResourceManager.GetObject("Sprint_Collapsed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sprint_DropDown {
            get {
                object obj = ResourceManager.GetObject("Sprint_DropDown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sprint_Load {
            get {
                object obj = ResourceManager.GetObject("Sprint_Load", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sprint_Login_Checkbox_Checked {
            get {
                object obj = ResourceManager.GetObject("Sprint_Login_Checkbox_Checked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sprint_Login_Checkbox_Unchecked {
            get {
                object obj = ResourceManager.GetObject("Sprint_Login_Checkbox_Unchecked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sprint_Login_Form_Bottom {
            get {
                object obj = ResourceManager.GetObject("Sprint_Login_Form_Bottom", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sprint_Login_Form_Panel {
            get {
                object obj = ResourceManager.GetObject("Sprint_Login_Form_Panel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sprint_MenuForm_Background {
            get {
                object obj = ResourceManager.GetObject("Sprint_MenuForm_Background", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sprint_Mini_Focus {
            get {
                object obj = ResourceManager.GetObject("Sprint_Mini_Focus", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sprint_Mini_Normal {
            get {
                object obj = ResourceManager.GetObject("Sprint_Mini_Normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sprint_Password_Disable {
            get {
                object obj = ResourceManager.GetObject("Sprint_Password_Disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sprint_Password_Enable {
            get {
                object obj = ResourceManager.GetObject("Sprint_Password_Enable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sprint_Settings_Checkbox_Checked {
            get {
                object obj = ResourceManager.GetObject("Sprint_Settings_Checkbox_Checked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sprint_Settings_Radio_Checked {
            get {
                object obj = ResourceManager.GetObject("Sprint_Settings_Radio_Checked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sprint_Settings_Tab_Focused {
            get {
                object obj = ResourceManager.GetObject("Sprint_Settings_Tab_Focused", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sprint_Star_Focused {
            get {
                object obj = ResourceManager.GetObject("Sprint_Star_Focused", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sprint_User_Disable {
            get {
                object obj = ResourceManager.GetObject("Sprint_User_Disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Sprint_User_Enable {
            get {
                object obj = ResourceManager.GetObject("Sprint_User_Enable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Star_Focused {
            get {
                object obj = ResourceManager.GetObject("Star_Focused", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Star_Normal {
            get {
                object obj = ResourceManager.GetObject("Star_Normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string StructuredException {
            get {
                return ResourceManager.GetString("StructuredException", resourceCulture);
            }
        }
        
        internal static string ThreadException {
            get {
                return ResourceManager.GetString("ThreadException", resourceCulture);
            }
        }
        
        internal static string UnhandledException {
            get {
                return ResourceManager.GetString("UnhandledException", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap User_Disable {
            get {
                object obj = ResourceManager.GetObject("User_Disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap User_Enable {
            get {
                object obj = ResourceManager.GetObject("User_Enable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Utility_ShowError_ErrorTip {
            get {
                return ResourceManager.GetString("Utility_ShowError_ErrorTip", resourceCulture);
            }
        }
        
        internal static string Utility_ShowInfo_InfiTip {
            get {
                return ResourceManager.GetString("Utility_ShowInfo_InfiTip", resourceCulture);
            }
        }
        
        internal static string Utility_ShowQuestion_QuestionTip {
            get {
                return ResourceManager.GetString("Utility_ShowQuestion_QuestionTip", resourceCulture);
            }
        }

        internal static string LogForm_button1_Click_CancelLogin {
            get {
                return ResourceManager.GetString("LogForm_button1_Click_CancelLogin", resourceCulture);
            }
        }
    }
}
