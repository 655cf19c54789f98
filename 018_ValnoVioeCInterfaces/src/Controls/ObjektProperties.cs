/*
 * Holds an object name and an attribute name that a property grid shows under MetaData and that
 * ObjektPropertiesConverter converts, and reports each edit through PropertyChanged. Both setters
 * turn blank input into null, so isConfigured can tell whether both halves are filled in. Four
 * further properties are hidden from designers and editors, marked read-only, and raise no change
 * notification.
 */
using System.ComponentModel;

namespace ValnoVio.eCInterfaces.Controls
{
    [TypeConverterAttribute(typeof(ObjektPropertiesConverter))]
    public class ObjektProperties : INotifyPropertyChanged
    {

        private string _ObjektName;

        [DefaultValue(null)]
        [Browsable(true)]
        [Category("MetaData")]
        public string ObjektName
        {
            get
            {
                return _ObjektName;
            }
            set
            {
                // Empty or whitespace-only input is stored as null, matching DefaultValue(null);
                // for example "  " becomes null.
                if (string.IsNullOrWhiteSpace(value))
                    _ObjektName = null;
                else
                    _ObjektName = value;
                // Raised even when the value did not change.
                OnPropertyChanged("ObjektName");
            }
        }

        private string _Attribut;
        [DefaultValue(null)]
        [Browsable(true)]
        [Category("MetaData")]
        public string Attribut
        {
            get
            {
                return _Attribut;
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    _Attribut = null;
                else
                    _Attribut = value;
                OnPropertyChanged("Attribut");
            }
        }


        /// <summary>
        /// True only when both names are non-blank; setting just ObjektName to "A" still returns
        /// false.
        /// </summary>
        public bool isConfigured()
        {
            return (!string.IsNullOrWhiteSpace(_ObjektName)) && (!string.IsNullOrWhiteSpace(_Attribut));
        }



        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        /// <summary>
        /// These four properties bypass OnPropertyChanged, so bound views are not told when they
        /// change.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ReadOnly(true)]
        public bool AdminEnabled { get; set; }
        [DefaultValue(false)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ReadOnly(true)]
        public bool AdminVisible { get; set; }

        [DefaultValue(null)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ReadOnly(true)]
        public string VerwendetesObjekt { get; set; }

        [DefaultValue(null)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ReadOnly(true)]
        public string VerwendetesAttribut { get; set; }


        


    }
}
