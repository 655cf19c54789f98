namespace Midetec.eCDal.Properties {
    
    
    /// <summary>
    /// Settings of this layer, read from the applicationSettings section
    /// "Midetec.eCDal.Properties.Settings" of the program's configuration file. The only setting
    /// is the address of the document web service that DocumentAccess calls.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.1.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1/ecertdocument/Service.asmx")]
        public string eCDal_ecertdocument_Service {
            get {
                return ((string)(this["eCDal_ecertdocument_Service"]));
            }
        }
    }
}
