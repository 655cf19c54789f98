/*
 * Stores and restores objects as SOAP-formatted text in the user settings under a string key.
 * SerializeObject and DeSerializeString convert between an object and a string by passing the SOAP
 * bytes through UTF-16 text. The EditWindow methods wrap them with a key supplied by the caller
 * and ignore failures. The Hashtable methods derive the key from the object: a split container
 * uses its nearest IBaseInterface ancestor, an ElementContainerForm uses its form Name, and any
 * other object uses its type's full name.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Soap;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class SerializerCustom: eCDataLib
    {
        #region Konstruktoren

        public SerializerCustom()
        {
        }

        public SerializerCustom(string FormName)
        {
            Benutzereinstellungen.UserSettings.Read(FormName);
        }
        #endregion
        #region Methoden

        public void EditWindowSerialation(string key, Object source)
        {
            // A null or empty key stores nothing. Any exception from serializing or writing is
            // swallowed, so the caller never learns of a failed save.
            if(key != null && key != String.Empty)
            {
                try
                {
                    Benutzereinstellungen.UserSettings.WriteRaw(key, this.SerializeObject(source));
                }
                catch
                {
                    
                }
            }
        }

        public void Update()
        {

        }

        public Object EditWindowDeSerialation(string key)
        {
            // Stays null in design mode, for a null or empty key, when nothing is stored, or when
            // reading or deserializing fails.
            Object o = null;

            if(key != null && key != String.Empty)
            {
                try
                {
                    if (ApplicationSettings.IsDesignMode) return null;
                    string sa = Benutzereinstellungen.UserSettings.ReadRaw(key);
                    if (!string.IsNullOrEmpty(sa))
                    {
                        return this.DeSerializeString(sa);
                    }
                }
                catch
                {

                }
            }

            return o;
        }
        public void SerializeHashtable(Object o, Hashtable htDaten)
        {
            if (o == null) return;
            string key = string.Empty;
            Type serializeType = o.GetType();

            if (serializeType.FullName  == "ValnoVio.Controls.MidetecSplitContainer")
            {
                Control c = (Control) o;
                key = this.GetUniceFullNameOfControl(c);
            }
            else if (serializeType.FullName == "ValnoVio.Base.Dialogs.ElementContainerForm")
            {
                key = ((Form)o).Name;
            }
            else
            {
                // All objects of any other type share one entry keyed by the type's full name, so
                // two instances overwrite each other's data.
                key = serializeType.FullName;
            }

            // Unlike DeSerializeHashtable, errors while writing here reach the caller.
            try
            {
                MemoryStream ms = new MemoryStream();
                SoapFormatter sf = new SoapFormatter();
                sf.Serialize(ms, htDaten);
                byte[] ba = ms.GetBuffer();
                // The SOAP bytes are read as UTF-16 text so they fit a string setting.
                // DeSerializeHashtable reverses this with Encoding.Unicode.GetBytes.
                string serializedString = System.Text.Encoding.Unicode.GetString(ba);

                Benutzereinstellungen.UserSettings.WriteRaw(key,serializedString);
            }
            catch (Exception theException)
            {
                throw theException;
            }
        }

        public Hashtable DeSerializeHashtable(Object o)
        {
            MemoryStream ms = new MemoryStream();
            SoapFormatter sf = new SoapFormatter();
            Hashtable ht = new Hashtable();
            string key = string.Empty;
            // o must not be null: GetType runs outside the try and would throw a
            // NullReferenceException.
            Type serializeType = o.GetType();

            if (serializeType.FullName == "ValnoVio.Controls.MidetecSplitContainer")
            {
                Control c = (Control)o;
                key = this.GetUniceFullNameOfControl(c);
            }
            else if (serializeType.FullName == "ValnoVio.Base.Dialogs.ElementContainerForm")
            {
                key = ((Form)o).Name;
            }
            else
            {
                key = serializeType.FullName;
            }
            try
            {
                string serializedString = Benutzereinstellungen.UserSettings.ReadRaw(key);
                // With no stored value, or on any deserialization error, the method returns the
                // empty Hashtable created above.
                if (!string.IsNullOrEmpty(serializedString))
                {
                    byte[] ba = System.Text.Encoding.Unicode.GetBytes(serializedString);
                    MemoryStream newMs = new MemoryStream(ba);
                    ht = (Hashtable)sf.Deserialize(newMs);
                    newMs.Close();
                }
            }
            catch
            {
            }
            return ht;
        }


        public string SerializeObject(Object obj)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                SoapFormatter bFormatter = new SoapFormatter();
                string serializedString = String.Empty;

                bFormatter.Serialize(memoryStream, obj);
                byte[] ba = memoryStream.GetBuffer();
                serializedString = System.Text.Encoding.Unicode.GetString(ba);

                return serializedString;
            }
        }

        public Object DeSerializeString(String obj)
        {
            Object o = null;
            SoapFormatter bFormatter = new SoapFormatter();
            byte[] ba = System.Text.Encoding.Unicode.GetBytes(obj);
            using (MemoryStream memoryStream2 = new MemoryStream(ba))
            {
                o = bFormatter.Deserialize(memoryStream2);
            }
            
            return o;
        }

        #region Hilfsfunktionen

        private string GetUniceFullNameOfControl(Control c)
        {
            Type t = c.Parent.GetType();
            string fullName = t.FullName;
            // Starts with the type name of the direct parent, then walks up the ancestors. The
            // first ancestor whose type implements an interface named IBaseInterface yields
            // "Type.ControlName"; for example, split1 inside a form of type X gives "X.split1".
            // Without such an ancestor, the result is the parent's type name alone, without the
            // control name. c must have a parent.
            for (Control parent = c; parent.Parent != null; parent = parent.Parent)
            {
                t = parent.Parent.GetType();
                if (t.GetInterface("IBaseInterface") != null)
                {
                    fullName = t.FullName + "." + c.Name;
                    break;
                }
            }
            return fullName;
        }

        #endregion
        #endregion
    }
}
