/*
 * Derives a table name, a field label, a three-letter kind and, for combo boxes, a display field
 * from the underscore-separated name of a Windows Forms control or from a bare name string. Both
 * constructors run Decode on the name. For combo boxes, the control constructor then shifts the
 * decoded parts and takes the table from the parent control's name or from the Tag. Callers may
 * overwrite Table and Bezeichnung, or extend Table through AddTableTag.
 */
using System;

using ValnoVio.eCInterfaces.Controls;

namespace Midetec
{
    public class UINameDecoder
    {
        private string _Name = string.Empty;
        private string _Art = string.Empty;
        private string _Table = string.Empty;
        private string _Bezeichnung = string.Empty;
        /// <summary>
        /// Filled only for a combo box without a Tag whose control has a parent.
        /// </summary>
        private string _ContainerTable = string.Empty;
        private bool _IsComboBox = false;
        /// <summary>
        /// Only the Table getter adds this suffix; ToString does not. The setter turns null into
        /// empty, so this field is never null.
        /// </summary>
        private string _AddTableTag = string.Empty;
        private string _DisplayField = string.Empty;
        private System.Windows.Forms.Control _Control = null;

        /// <summary>
        /// Analysiert gemäss den Namenskonventionen die Namen der UI-Elemente
        /// </summary>
        /// <param name="control">Control dessen Namen analysiert werden soll</param>
        public UINameDecoder(System.Windows.Forms.Control control)
        {
            // The check comes first because Decode reads control.Name right after it.
            if (control == null) throw new ArgumentNullException();
            _Control = control;
            Decode(control.Name);
            if (control is System.Windows.Forms.ComboBox)
            {
                // No Tag, or empty Tag text, binds the combo box to its container: "cboKunde_Name"
                // inside "pnlAuftrag" ends with DisplayField "Name", Bezeichnung "Kunde" and Table
                // "Auftrag".
                if (control.Tag == null || control.Tag.ToString() == string.Empty)
                {
                    //Container
                    if( _Control.Parent != null)
                        _ContainerTable = GetUINameDecoder(_Control.Parent.Name)._Table;
                    // The values shift one step, each line reading a field before the next line
                    // overwrites it. Without a parent, Table ends up empty.
                    _DisplayField = _Bezeichnung;
                    _Bezeichnung = _Table;
                    _Table = _ContainerTable;
                }
                else
                {
                    //Suchbox
                    _DisplayField = _Bezeichnung;
                    _Bezeichnung = _Table;
                    // Table becomes the Tag text before its first underscore, so Tag "Kunde_Suche"
                    // gives "Kunde".
                    _Table = control.Tag.ToString().Split("_".ToCharArray())[0];
                }
                _IsComboBox = true;
            }
        }

        /// <summary>
        /// Analysiert gemäss den Namenskonventionen die Namen der UI-Elemente
        /// </summary>
        /// <param name="ControlName">Name des Controls</param>
        public UINameDecoder(string ControlName)
        {
            if (ControlName == null) throw new ArgumentNullException();
            Decode(ControlName);
        }

        /// <summary>
        /// Gibt den Control Namen zurück
        /// </summary>
        public string Name
        {
            get { return _Name; }
        }

        /// <summary>
        /// Gibt den Art zurück
        /// </summary>
        public string Art
        {
            get { return _Art; }
        }

        /// <summary>
        /// Gibt die betroffene Tabelle zurück
        /// </summary>
        public string Table
        {
            get
            {
                if (_AddTableTag == string.Empty)
                    return _Table ;
                else
                {
                    // The suffix is appended with no separator, so "Kunde" plus "2" gives
                    // "Kunde2".
                    return _Table + _AddTableTag ;
                }
            }
            set { _Table = value; }
        }

        /// <summary>
        /// Gibt die Bezeichnung des Tabellenfeldes zurück.
        /// </summary>
        public string Bezeichnung
        {
            get { return _Bezeichnung; }
            set { _Bezeichnung = value; }
        }

        /// <summary>
        /// Gibt das Referenzierte Control zurück
        /// </summary>
        public  System.Windows.Forms.Control Control
        {
            get { return _Control; }
        }

        public bool IsOneNameOnly
        {
            // This compares the full control name with the label, not with the table part.
            get { return _Name == _Bezeichnung; }
        }

        public bool IsComboBox
        {
            get { return _IsComboBox; }
        }

        public string DisplayField
        {
            get { return _DisplayField; }
        }

        public string AddTableTag
        {
            get
            { return _AddTableTag; }
            set
            {
                if (value == null)
                    _AddTableTag = string.Empty;
                else
                    _AddTableTag = value;
            }
        }

        public static UINameDecoder GetUINameDecoder(System.Windows.Forms.Control control)
        {
            return new UINameDecoder(control);
        }
        public static UINameDecoder GetUINameDecoder(string ControlName)
        {
            return new UINameDecoder(ControlName);
        }

        private void Decode(string Name)
        {
            if (Name != string.Empty)
            {
                _Name = Name;
                // A name shorter than three characters throws ArgumentOutOfRangeException here. An
                // empty name skips all decoding and leaves every field empty.
                _Art = _Name.Substring(0, 3).ToLower();
                String[] splStrings = _Name.Split("_".ToCharArray());
                if (_Name.StartsWith("_"))
                {
                    // Abgeleitete Felder

                    if (splStrings.Length == 2)
                    {
                        // Substring(4) skips the underscore and the prefix, so "_txtMenge" gives
                        // "Menge" for both fields.
                        _Table = _Name.Substring(4);
                        _Bezeichnung = _Name.Substring(4);
                    }
                    else
                    {
                        // "_txtKunde_Name" gives Table "Kunde" and Bezeichnung "Name"; any parts
                        // after the third are ignored.
                        _Table = splStrings[1].Substring(3);
                        _Bezeichnung = splStrings[2];
                    }
                }
                else
                {
                    // Normale Felder
                    if (splStrings.Length == 1)
                    {
                        _Table = _Name.Substring(3);
                        _Bezeichnung = _Name.Substring(3);
                    }
                    else if (splStrings.Length == 3 &&
                        _Art == "grd" &&
                        splStrings[2].StartsWith("R"))
                    {
                        // "grdX_Kunde_R1" gives "Kunde" for both fields, and the first part is not
                        // used.
                        _Table = splStrings[1] ;
                        _Bezeichnung = splStrings[1] ;
                    }
                    else if (splStrings.Length > 1 && splStrings[0].Length > 3)
                    {
                        // A first part of three characters or fewer, such as "txt_Name", fails
                        // this branch and leaves Table and Bezeichnung empty.
                        _Table = splStrings[0].Substring(3);

                        // "grdKunde_R1" has a two-character second part starting with R, so its
                        // label is the table name "Kunde".
                        if (_Art == "grd" && splStrings[1].Length == 2 && splStrings[1].StartsWith("R"))
                            _Bezeichnung = _Table;
                        else
                        {
                            // With two parts, the second becomes the label. Three parts are
                            // rejoined, so "txtKunde_Name_Lang" gives "Name_Lang". Four or more
                            // parts leave Bezeichnung empty.
                            if (splStrings.Length == 2)
                                _Bezeichnung = splStrings[1];
                            else if (splStrings.Length == 3)
                                _Bezeichnung = splStrings[1] + "_" + splStrings[2];
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Liefert eine String Repräsentation des UINameDecoders
        /// </summary>
        public override string ToString()
        {
            // This uses _Table without AddTableTag.
            string sTrace = string.Empty;
            sTrace += "Name : " + _Name + ", ";
            sTrace += "Art : " + _Art + ", ";
            sTrace += "Tabelle : " + _Table + ", ";
            sTrace += "Bezeichnung : " + _Bezeichnung;
            return sTrace;
        }
    }
}
