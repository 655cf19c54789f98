/*
 * Keeps user settings in two places. UserSettings reads and writes named entries in the
 * Benutzereinstellungen table of one shared Benutzereinstellung object. It loads all of the user's
 * rows once on first access, changes rows only in memory, and pushes them to the database only
 * when Save is called. Values are Settings objects serialized as XML, and an older SOAP-formatted
 * Hashtable can still be read. FormUserSettings separately keeps form position and size per name
 * in an XML file in the user's application data folder; the file is loaded in its static
 * constructor and written by Save.
 */
#region Using directives
using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Soap;
using System.Runtime.Serialization;

using ValnoVio.eCInterfaces;
using Midetec.Core.Diagnostics;
#endregion

namespace Midetec.eCLib.Benutzereinstellungen
{
    public static class UserSettings
    {
        /// <summary>
        /// Set after the first full load, so later lookups use the cached table instead of querying
        /// again.
        /// </summary>
        private static bool settingsLoaded = false;
        private static Benutzereinstellung objBenutzereinstellung;


        public static void Init(string[] preloadSettingNames)
        {
        }


        /// <summary>
        /// Returns the stored text unchanged, or null when no single row for the name exists.
        /// </summary>
        public static string ReadRaw(string name)
        {
            DataRow dr = GetSettingRow(name, false);
            if (dr != null)
            {
                    return dr["Werte"].ToString();
            }

            return null;
        }

        /// <summary>
        /// Returns an empty Settings when no row exists or the stored text is empty; otherwise the
        /// text's first characters decide which deserializer is used.
        /// </summary>
        public static Settings Read(string name)
        {
            DataRow dr = GetSettingRow(name, false);
            string settingsStr = "";
            
            if (dr != null)
                settingsStr = dr["Werte"].ToString();

            Settings setting = new Settings();
            if (!String.IsNullOrEmpty(settingsStr))
            {
                // .NET 1.x style
                if (!settingsStr.StartsWith("<Settings"))
                {
                    // Get a Byte array 
                    Byte[] binaryData = Encoding.Unicode.GetBytes(settingsStr);

                    // Text not starting with "<Settings" is taken as a SOAP-formatted Hashtable.
                    // Its characters are turned back into UTF-16 bytes before deserializing.
                    MemoryStream ms = new MemoryStream(binaryData);

                    SoapFormatter formatter = new SoapFormatter();

                    Hashtable ht = null;
                    // Unreadable SOAP content yields an empty Hashtable, so the method returns an
                    // empty Settings instead of throwing.
                    try{
                        ht = (Hashtable)formatter.Deserialize(ms);
                    }catch{
                        ht = new Hashtable();
                    }

                    foreach (DictionaryEntry entry in ht)
                    {
                        // Each entry is copied on its own. An entry that Settings.Set rejects is
                        // skipped, and the remaining entries are still copied.
                        try
                        {
                            setting.Set(entry.Key.ToString(), entry.Value);
                        }
                        catch
                        {
                        }
                    }

                    return setting;

                    // .NET 2.0 style                    
                }
                else
                {
                    MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(settingsStr));
                    
                    // When we call CreateTextReader() (and pass in a few arguments) we can specify some settings.
                    // Here, we only care about one setting: the maximum string length
                    // we are willing to deserialize at one time.
                    XmlDictionaryReaderQuotas readerQuotas = new XmlDictionaryReaderQuotas();
                    readerQuotas.MaxStringContentLength = 65535;      // default: 8192

                    XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(stream, readerQuotas);

                    // FormWindowState is passed as a known type, matching the serializer built in
                    // Write, so data written there can be read back here.
                    DataContractSerializer ser = new DataContractSerializer(typeof(Settings), new Type[] { typeof(FormWindowState) });

                    return (Settings)ser.ReadObject(reader);                    
                }
                
            }
            else return new Settings();
        }

        public static void Write(string name, Settings setting)
        {
            // Creates an empty row for the name if none exists, then overwrites its Werte with the
            // Settings serialized as UTF-8 XML. The change stays in memory until Save.
            DataRow dr = GetSettingRow(name, true);

            MemoryStream stream = new MemoryStream();

            DataContractSerializer ser = new DataContractSerializer(typeof(Settings), new Type[] { typeof(FormWindowState) });
            XmlDictionaryWriter writer = XmlDictionaryWriter.CreateTextWriter(stream, Encoding.UTF8);
            ser.WriteObject(writer, setting);
            // Flush pushes the buffered XML into the stream before its bytes are read.
            writer.Flush(); 

            dr["Werte"] = Encoding.UTF8.GetString(stream.ToArray());
        }


        public static void WriteRaw(string name, string raw)
        {
            // Stores the text exactly as given, without checking whether Read can parse it.
            DataRow dr = GetSettingRow(name, true);
            dr["Werte"] = raw;
        }

        public static bool HasSetting(string name)
        {
            // Also triggers the one-time load of all settings if it has not happened yet.
            return GetSettingRow(name, false) != null;
        }


        private static DataRow GetSettingRow(string name, bool create)
        {
            // Do not use FillDaten to avoid requery
            if (!settingsLoaded)
            {
                GetBenutzereinstellungObj().GetDaten();
                settingsLoaded = true;
            }

            // Single quotes in the name are doubled for the DataTable filter. For example, O'Neil
            // becomes FormName='O''Neil'.
            DataRow[] drSetting = GetBenutzereinstellungObj().DsDaten.Tables["Benutzereinstellungen"].Select("FormName='" + (name == null ? null : name.Replace("'", "''")) + "'");

            // A new row is made only when no row matches. When two or more rows share the name,
            // none is created and the method returns null, so ReadRaw, Read and HasSetting treat
            // the setting as missing.
            if (create && drSetting.Length == 0)
            {
                // Settings doesn't exist so we need to create a new row
                DataRow drTemp = GetBenutzereinstellungObj().DsDaten.Tables["Benutzereinstellungen"].NewRow();
                // The new row gets a fresh key and the current person's key. It is added to the
                // table, so it is part of the changes Save passes to Update.
                drTemp["PK_Einstellung"] = Guid.NewGuid();
                drTemp["PK_Person"] = User.PK_Person;
                drTemp["FormName"] = name;
                drTemp["Werte"] = "";
                GetBenutzereinstellungObj().DsDaten.Tables["Benutzereinstellungen"].Rows.Add(drTemp);

                drSetting = new DataRow[] { drTemp };
            }

            if (drSetting.Length == 1)
                return drSetting[0];
            else return null;
        }


        /// <summary>
        /// Starts from the full type name of the control's parent. Walking up from the control, the
        /// first ancestor whose type implements an interface named IBaseInterface replaces that
        /// with its own type name plus the control's Name, e.g. App.frmMain.grid1. Without such an
        /// ancestor, the parent's type name alone is returned.
        /// </summary>
        public static string BuildName(Control control)
        {
            Type t = control.Parent.GetType();
            string name = t.FullName;
            for (Control oCtrl = control; oCtrl.Parent != null; oCtrl = oCtrl.Parent)
            {
                t = oCtrl.Parent.GetType();
                if (t.GetInterface("IBaseInterface") != null)
                {
                    name = t.FullName + "." + control.Name;
                    break;
                }
            }
            return name;
        }


        public static void Save()
        {
            // Writes all pending row changes of the Benutzereinstellungen table in one
            // transaction; failures are rethrown by Update.
            GetBenutzereinstellungObj().Update();
        }


        private static Benutzereinstellung GetBenutzereinstellungObj()
        {
            // Created lazily on first use and then kept, so every static method works on the same
            // DsDaten.
            if (objBenutzereinstellung == null) objBenutzereinstellung = new Benutzereinstellung();
            return objBenutzereinstellung;
        }
    }

    public static class FormUserSettings
    {
        /// <summary>
        /// File name inside the parent folder of Application.LocalUserAppDataPath, shared by the
        /// constructor and Save.
        /// </summary>
        private static string filename = "FormUserSettings.xml";
        private static XmlDocument docUserSettings = null;

        /// <summary>
        /// Form type names separated by semicolons. Each name needs a semicolon on both sides, e.g.
        /// ";frmA;frmB;", because the check searches for ";Name;" ignoring case.
        /// </summary>
        public static string FormSettingsExcludedForms = null;
        /// <summary>
        /// Minimum share, in percent, of the saved window area that must lie on the screens'
        /// working areas for Read to restore it.
        /// </summary>
        public static int FormSettingsPercentVisible = 20;
        /// <summary>
        /// Off by default; while false, Read and Write do nothing.
        /// </summary>
        public static bool FormSettingsEnabled = false;

        static FormUserSettings()
        {
            DirectoryInfo di = new DirectoryInfo(Application.LocalUserAppDataPath).Parent; //gets the company user data path
            string settingsFile = Path.Combine(di.FullName, filename);

            // A missing or unreadable file is logged and replaced by an empty document. A
            // FormSettings root is then added if absent, so Write can append Form nodes.
            try
            {
                docUserSettings = new XmlDocument();
                docUserSettings.Load(settingsFile);
            }
            catch (Exception ex)
            {
                RuntimeTracing.TraceLog("Failed to load form user settings: " + ex.Message);
                // E.g. the xml file is not yet created
                docUserSettings = new XmlDocument();
            }

            if (docUserSettings.DocumentElement == null)
                docUserSettings.AppendChild(docUserSettings.CreateElement("FormSettings"));
        }

        /// <summary>
        /// Applies the saved bounds only when both width and height were stored and could be
        /// parsed; missing or invalid attributes come back as int.MinValue. For example, an 800x600
        /// window covers 480000 pixels, so at 20 percent at least 96000 of them must overlap the
        /// screens.
        /// </summary>
        public static void Read(string name, Form form)
        {
            if (!GetFormUserSettingsEnabled(form)) return;

            Settings setting = new Settings();


            XmlNode nodeForm = docUserSettings.SelectSingleNode("//Form[@Name='" + name + "']");
            int top = GetXmlAttr(nodeForm, "Form.Top", int.MinValue);
            int left = GetXmlAttr(nodeForm, "Form.Left", int.MinValue);
            int width = GetXmlAttr(nodeForm, "Form.Width", int.MinValue);
            int height = GetXmlAttr(nodeForm, "Form.Height", int.MinValue);

            if (width != int.MinValue && height != int.MinValue)
            {
                bool isOnScreen = IsOnScreen(new Rectangle(new Point(left, top), new Size(width, height)), (double) FormSettingsPercentVisible / 100);               
                if (isOnScreen)
                {
                    // The manual start position keeps Windows Forms from repositioning the form
                    // after these bounds are set.
                    form.StartPosition = FormStartPosition.Manual;
                    form.Top = top;
                    form.Left = left;
                    form.Width = width;
                    form.Height = height;
                }
            }
        }

        public static void Write(string name, Form form)
        {
            if (!GetFormUserSettingsEnabled(form)) return;
            
            XmlNode nodeForm = docUserSettings.SelectSingleNode("//Form[@Name='" + name + "']");
            // Creates the Form node with its Name on the first write. Later writes overwrite the
            // four attributes in memory only, until Save writes the file.
            if (nodeForm == null)
            {
                nodeForm = docUserSettings.CreateElement("Form");
                docUserSettings.DocumentElement.AppendChild(nodeForm);
                ((XmlElement)nodeForm).SetAttribute("Name", name);
            }

            ((XmlElement)nodeForm).SetAttribute("Form.Top", form.Top.ToString());
            ((XmlElement)nodeForm).SetAttribute("Form.Left", form.Left.ToString());
            ((XmlElement)nodeForm).SetAttribute("Form.Width", form.Width.ToString());
            ((XmlElement)nodeForm).SetAttribute("Form.Height", form.Height.ToString());
        }

        public static void Save()
        {
            try
            {
                DirectoryInfo di = new DirectoryInfo(Application.LocalUserAppDataPath).Parent; //gets the company user data path

                string settingsFile = Path.Combine(di.FullName, filename);

                // Any error while writing the file is swallowed, so the caller gets no signal of a
                // failed save.
                docUserSettings.Save(settingsFile);
            }
            catch
            {
            }
        }

        private static bool GetFormUserSettingsEnabled(Form form)
        {
            if (!FormSettingsEnabled)
                return false;

            // Forms whose full type name contains one of these names, and forms that are not
            // top-level windows, are never stored or restored.
            if (form.GetType().FullName.Contains("frmError")
                || form.GetType().FullName.Contains("frmProgress")
                || form.GetType().FullName.Contains("frmContainer")
                || form.GetType().FullName.Contains("frmFlexGridSuche")
                || form.GetType().FullName.Contains("frmFlexGridEdit")
                || form.GetType().FullName.Contains("frmUltraGridView")
                || form.GetType().FullName.Contains("frmGridListForm")
                || form.TopLevel == false
                ) 
                return false;

            if (FormSettingsExcludedForms != null && FormSettingsExcludedForms.IndexOf(";" + form.GetType().Name + ";", StringComparison.InvariantCultureIgnoreCase) >= 0)
                return false;

            return true;
        }

        /// <summary>
        /// Adds up the overlap of the rectangle with each screen's working area. For example, a
        /// 1000x500 window with 300x500 of it on screen gives 150000, against 500000*0.2 = 100000,
        /// so it counts as visible.
        /// </summary>
        private static bool IsOnScreen(Rectangle Rec, double MinPercentOnScreen = 0.2)
        {
            double ScreenSpace = 0;

            foreach (var s in Screen.AllScreens)
            {
                Rectangle r = Rectangle.Intersect(Rec, s.WorkingArea);
                if (r.Width != 0 & r.Height != 0)
                {
                    ScreenSpace += r.Width * r.Height;
                }
            }

            return ScreenSpace >= Rec.Width * Rec.Height * MinPercentOnScreen;
        }

        private static int GetXmlAttr(XmlNode node, string attribute, int defaultValue)
        {
            // A missing node, a missing attribute, empty text, or text that int.Parse rejects each
            // return defaultValue.
            if (node == null) return defaultValue;

            try
            {
                string value = node.Attributes[attribute].Value;
                if (string.IsNullOrEmpty(value)) return defaultValue;

                return int.Parse(value);
            }
            catch
            {
                return defaultValue;
            }
        }        
    }
}
