  using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;

namespace ValnoVio.eCInterfaces.Controls
{
    /// <summary>
    /// Immutable after construction: all properties have private setters.
    /// </summary>
    public class FontSizeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// CanIncrease and CanDecrease are computed by the sender and only reported here. Nothing
        /// in this class derives them from fontProzent.
        /// </summary>
        public FontSizeChangedEventArgs(IFontSizeChange sender, int fontProzent, bool canIncrease, bool canDecrease)
        {
            this.Sender = sender;
            this.FontProzent = fontProzent;
            this.CanIncrease = canIncrease;
            this.CanDecrease = canDecrease;
        }

        public IFontSizeChange Sender { get; private set; }
        public int FontProzent { get; private set; }
        public bool CanIncrease { get; private set; }
        public bool CanDecrease { get; private set; }
    }


    /// <summary>
    /// The DataObject is kept as object with no type check. Consumers must cast it themselves.
    /// </summary>
    public class DataObjectDoubleClickCommandArgument : IDataObjectDoubleClickCommandArgument, IGridCommandArgument
    {
        public object DataObject
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Ermöglicht das Starten eines Vorganges mit größerer Laufzeit, 
    /// wobei eine Form gezeigt wird. Vordergrundthread für UI-Updates.
    /// </summary>
    public class StartInfo
    {
        /// <summary>Anzahl der Datensätze.</summary>
        public int RowCount { get; set; }
        /// <summary> Auszuführender Code.</summary>
        public Action Callback { get; set; }
    }
    /// <summary>
    /// Ermöglicht das Abbrechen einer lang dauernden Operation.
    /// </summary>
    public class ProgressInfo
    {
        /// <summary>Signalisiert dem Hintergrundthread das der Benutzer eine abbruch wünscht.</summary>
        public bool Cancel { get; set; }
        /// <summary>Aktueller Index in der lang dauernden Verarbeitung.</summary>
        public int CurrentRowIndex { get; set; }
    }

    /// <summary>
    /// Eine TypeConverter-Klasse zum Konvertieren eines ObjektProperties-Objekts in eine Zeichenfolgedarstellung zur Verwendung im Eigenschaftsraster.
    /// </summary>
    public class ObjektPropertiesConverter : TypeConverter
    {
        /// <summary>
        /// Konvertiert das angegebene Wertobjekt in das angegebene Zieltyp.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only string output is handled here. Any other target type is left to the base
            // TypeConverter.
            if (destinationType == typeof(string))
            {
                // Direct cast: a null value or a value of another type throws here.
                ObjektProperties op = (ObjektProperties)value;
                // For example, ObjektName "Kunde" with Attribut "Name" gives "Kunde.Name". A null
                // part appears as an empty segment, as in "Kunde.".
                return string.Format("{0}.{1}", op.ObjektName, op.Attribut);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Erstellt ein Objekt des angegebenen Typs unter Verwendung der angegebenen Eigenschaftswerte.
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            // propertyValues is supplied by the property grid when a sub-property changes. Without
            // it no instance can be built.
            if (propertyValues == null)
            {
                throw new ArgumentNullException("propertyValues");
            }
            object name = propertyValues["ObjektName"];
            // A missing or null entry becomes a null string instead of the text "null".
            string objName = (name == null) ? null : name.ToString();

            object attr = propertyValues["Attribut"];
            string attrName = (attr == null) ? null : attr.ToString();

            // Always returns a new instance, because ObjektProperties is rebuilt from its parts
            // rather than edited in place.
            return new ObjektProperties { ObjektName = objName, Attribut = attrName };
        }

        /// <summary>
        /// Gibt an, ob der Konvertierer Werte erstellen kann.
        /// </summary>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            // True, so the grid calls CreateInstance after a sub-property edit.
            return true;
        }

        /// <summary>
        /// Gibt an, ob der Datenkonvertierer diesen Typ in den Typ des aktuellen Datenkonvertierers konvertieren kann, indem der angegebene Kontext und die angegebenen Anmeldeinformationen verwendet werden.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Accepting ObjektProperties as a source lets ConvertFrom pass an existing instance
            // through unchanged.
            return ((sourceType == typeof(string)) || (sourceType == typeof(ObjektProperties)));
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Returned as is for null or unsupported input, so those values yield an empty object
            // instead of an exception.
            ObjektProperties op = new ObjektProperties();
            if (value != null)
            {
                if (value is string)
                {
                    // Splits on every dot. For "Kunde.Name.Zusatz", only "Kunde" and "Name" are
                    // kept and the rest is dropped.
                    string[] tmp = ((string)value).Split('.');
                    // Split always returns at least one element. An empty string gives ObjektName
                    // "" and leaves Attribut null.
                    if (tmp.Length > 0)
                    {
                        op.ObjektName = tmp[0];
                    }
                    // Input without a dot, such as "Kunde", sets only ObjektName.
                    if (tmp.Length > 1)
                    {
                        op.Attribut = tmp[1];
                    }
                }
                else
                {
                    if (value is ObjektProperties)
                    {
                        // The same instance is returned, not a copy.
                        return (ObjektProperties)value;
                    }
                }
            }

            return op;
        }

        /// <summary>
        /// Gibt die Collection mit Eigenschaften (PropertyDescriptors) für das Datenobjekt zurück, die durch den angegebenen Kontext gefiltert werden kann. 
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Properties are taken from the ObjektProperties type, so the value argument does not
            // affect which rows appear.
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(typeof(ObjektProperties), attributes);

            // Fixed order of ObjektName then Attribut. Default alphabetical order would list
            // Attribut first.
            return pdc.Sort(new string[] { "ObjektName", "Attribut" });
        }

        /// <summary>
        /// Ruft einen Wert ab, der angibt, ob dieses Objekt Eigenschaften unterstützt 
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // True, so the grid shows ObjektName and Attribut as expandable sub-properties.
            return true;
        }
    }
}
