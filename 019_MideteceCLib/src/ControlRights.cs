using System.Windows.Forms;
using IBusinessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// The rights of one UI element, read from the loc/rights metadata: the attribute named after
    /// the field in the "lng" table (in the given mode when there is one). Without an entry the
    /// element is visible and enabled. A given control gets these values set on it.
    /// </summary>
    public class ControlRights
    {
        public ControlRights(ILocObjectStore store, string table, Control control, string modus)
            : this(store, table, new UINameDecoder(control).Bezeichnung, modus)
        {
            this.Control = control;
            Apply();
        }

        public ControlRights(ILocObjectStore store, string table, string controlName, string modus)
        {
            this.Table = table;
            this.Name = controlName;
            this.Modus = modus;
            Read(store);
        }

        /// <summary>
        /// With buildName the field name is decoded from the control name by the naming rules
        /// (UINameDecoder); else the name is used as it is.
        /// </summary>
        public ControlRights(ILocObjectStore store, string table, string controlName, bool buildName, string modus)
            : this(store, table, buildName ? new UINameDecoder(controlName).Bezeichnung : controlName, modus)
        {
        }

        public string Table { get; private set; }
        public string Name { get; private set; }
        public string Modus { get; private set; }
        public Control Control { get; private set; }
        public bool Visible { get; private set; }
        public bool Enabled { get; private set; }
        public bool Required { get; private set; }
        /// <summary>Visible but not enabled.</summary>
        public bool ReadOnly { get { return Visible && !Enabled; } }

        private void Read(ILocObjectStore store)
        {
            Visible = true;
            Enabled = true;
            if (store == null || string.IsNullOrEmpty(Table) || string.IsNullOrEmpty(Name)) return;
            ILocObject obj = null;
            if (!string.IsNullOrEmpty(Modus) && store.Contains(Table, Modus))
                obj = store[Table, Modus];
            else if (store.Contains(Table))
                obj = store[Table];
            ILocAttribute attr = obj == null ? null : obj.TryGet(Name);
            if (attr == null) return;
            Visible = attr.Visible;
            Enabled = attr.Enabled;
            Required = attr.Required;
        }

        private void Apply()
        {
            if (Control == null) return;
            Control.Visible = Visible;
            TextBoxBase textBox = Control as TextBoxBase;
            if (textBox != null && Visible)
                textBox.ReadOnly = !Enabled;
            else
                Control.Enabled = Enabled;
        }
    }
}
