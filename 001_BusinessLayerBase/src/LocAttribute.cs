/*
 * Holds the display metadata for one named attribute: its text, tooltip and help, plus visible,
 * enabled, required and rights flags. Setting Text, Visible, Enabled, Required or DeriveRights
 * raises PropertyChanged with that property's name, so bound views can refresh. Reading Text or
 * ToolTip records that the text was used, unless TextOrTooltipReadPhantomRead is set to suppress
 * that tracking. Copy and CopyText move these values between instances.
 */
using System.ComponentModel;
using IBusinessLayerBase;

namespace BusinessLayerBase
{
    internal class LocAttribute : ILocAttribute, INotifyPropertyChanged
    {
        public string Name { get; internal set; }
        private string text;
        private string tooltip;
        /// <summary>
        /// Set by any read of Text or ToolTip while TextOrTooltipReadPhantomRead is false. That
        /// includes the reads inside Copy, CopyText, ToString and LocEnteredAny. It is never reset
        /// here.
        /// </summary>
        public bool TextOrTooltipRead { get; private set; }
        public bool TextOrTooltipReadPhantomRead { get; set; }
        public string Text
        {
            get
            {
                if (!TextOrTooltipReadPhantomRead)
                    TextOrTooltipRead = true;
                return text;
            }
            set
            {
                text = value; OnPropertyChanged("Text");
            }
        }
        public string ToolTip
        {
            get
            {
                if (!TextOrTooltipReadPhantomRead)
                    TextOrTooltipRead = true;
                return tooltip;
            }
            // Unlike Text, assigning the tooltip raises no PropertyChanged.
            internal set
            {
                tooltip = value;
            }
        }
        public string Hilfe { get; internal set; }
        public bool visible { get; set; }
        public bool Visible
        {
            get { return visible; }
            set { visible = value; OnPropertyChanged("Visible"); }
        }
        public bool enabled;
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; OnPropertyChanged("Enabled"); }
        }
        public bool required;
        public bool Required
        {
            get { return required; }
            set { required = value; OnPropertyChanged("Required"); }
        }
        public bool AlphaNumSort { get; internal set; }
        public bool HelpExists { get; internal set; }
        public bool LocEntered { get; set; }
        /// <summary>
        /// Compares against Text through its getter, so it also counts as a read. For example, Name
        /// "Kunde" with Text "Kunde" gives false.
        /// </summary>
        public bool LocEnteredAny { get { return Name != Text; } }
        public bool deriveRights;
        public bool DeriveRights
        {
            get { return deriveRights; }
            set { deriveRights = value; OnPropertyChanged("DeriveRights"); }
        }
        public bool FromStandardMethoden { get; set; }

        /// <summary>
        /// Reads this instance's Text and ToolTip, so copying marks the source as read.
        /// FromStandardMethoden and both read-tracking flags are not carried over.
        /// </summary>
        public ILocAttribute Copy()
        {
            ILocAttribute la;
            la = new LocAttribute
            {
                Name = Name,
                Text = Text,
                ToolTip = ToolTip,
                Hilfe = Hilfe,
                Visible = Visible,
                Enabled = Enabled,
                Required = Required,
                AlphaNumSort = AlphaNumSort,
                HelpExists = HelpExists,
                DeriveRights = DeriveRights,
                LocEntered = LocEntered
            };
            return la;
        }
        /// <summary>
        /// Always takes the other object's text and tooltip. Help is taken only when this instance
        /// has no help flag or an empty Hilfe.
        /// </summary>
        public ILocAttribute CopyText(ILocAttribute obj)
        {
            Text = obj.Text;
            ToolTip = obj.ToolTip;
            if (!HelpExists || string.IsNullOrEmpty(Hilfe))
            {
                Hilfe = obj.Hilfe;
                HelpExists = obj.HelpExists;
            }
            return this;
        }
        public override string ToString()
        {
            // Visible true, Enabled false and Text "X" give "v+ e- X".
            return "v" + (Visible ? "+" : "-") + " e" + (Enabled ? "+" : "-") + " " + Text;
        }
        protected void OnPropertyChanged(string name)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
