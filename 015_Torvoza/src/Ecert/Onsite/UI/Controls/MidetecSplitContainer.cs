/*
 * Extends the WinForms SplitContainer with preset splitter positions, an optional painted splitter
 * line, automatic collapsing of empty panels and a saved splitter distance. Double-clicking the
 * container, setting UseAutoPartitions or calling SetPartitionSize computes a SplitterDistance
 * from the current width or height and the chosen ratio. OnPaint draws a border and a dotted grip
 * over the splitter when ShowSplitterline is on or the mouse hovers over it. On the first paint
 * after LoadCustomSettings, OnPaint also restores the distance that SaveCustomSettings writes
 * under the same key. Each time the container becomes visible, CollapseEmptyPanels runs again,
 * first undoing its own earlier collapses before deciding anew.
 */
#region

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace Ecert.Onsite.UI.Controls
{
    /// <summary>
    /// Reuses the SplitContainer toolbox image for this control in the designer.
    /// </summary>
    [ToolboxBitmap(typeof (SplitContainer))]
    public class MidetecSplitContainer : SplitContainer, IHandleCustomSettings
    {
        #region Nested type: AutoPartitions

        /// <summary>
        /// Preset splitter positions applied by SetPartitionSize, on double-click and when
        /// UseAutoPartitions is set; SetPartitionSize shows the distance each one yields.
        /// </summary>
        public enum AutoPartitions
        {
            /// <summary>
            /// No automatic positioning: the UseAutoPartitions setter and double-click skip
            /// SetPartitionSize, and SetPartitionSize leaves the distance unchanged.
            /// </summary>
            Off,
            /// <summary>
            /// Uses DefaultPartitionsSize as the distance, or half the size when that is 0.
            /// </summary>
            DefaultValue,
            OneToOne,
            TwoToOne,
            OneToTwo,
            OneToThree,
            ThreeToOne,
        }

        #endregion

        #region Nested type: eCSplitContainerSplitterLineOptions

        /// <summary>
        /// The converter makes the property grid show this object as an expandable node listing its
        /// own properties.
        /// </summary>
        [TypeConverter(typeof (SplitterLineOptionsTypeConverter))]
        public class eCSplitContainerSplitterLineOptions
        {
            public enum SplitterLineLenghtModes
            {
                Docked,
                Percent,
                FixedLenght,
            }

            public enum SplitterLineDisplayModes
            {
                Panel1,
                Panel2,
                Both,
            }

            #region Fields

            private readonly MidetecSplitContainer Owner;
            private Color _BackColor = SystemColors.GradientActiveCaption;
            /// <summary>
            /// Pen colour of the rectangle that OnPaint draws around the splitter.
            /// </summary>
            private Color _BorderColor = SystemColors.ActiveBorder;
            private BorderStyle _SplitterBorderStyle;
            /// <summary>
            /// Must stay above 0; the setter rejects anything else.
            /// </summary>
            private int _SplitterLineLenght = 80;
            private SplitterLineLenghtModes _SplitterLineLenghtMode = SplitterLineLenghtModes.Percent;
            private SplitterLineDisplayModes _SplitterLineDisplayMode = SplitterLineDisplayModes.Both;
            private int _SplitterLineWidth = 3;

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="MidetecSplitContainer.eCSplitContainerSplitterLineOptions" /> class.
            /// </summary>
            /// <param name="Owner">Der zugehörige Container.</param>
            public eCSplitContainerSplitterLineOptions(MidetecSplitContainer Owner)
            {
            }

            #endregion

            #region Properties

            [Browsable(true)]
            [Category("Darstellung")]
            [Description("Farbe der Linie.")]
            [DefaultValue(typeof (Color), "GradientActiveCaption")]
            public Color BackColor
            {
                get { return _BackColor; }
                set
                {
                    // Color.Empty is replaced by the declared default, so the getter never returns
                    // an empty colour.
                    if (value == Color.Empty)
                    {
                        value = SystemColors.GradientActiveCaption;
                    }
                    _BackColor = value;
                }
            }

            [Browsable(true)]
            [Category("Darstellung")]
            [Description("Farbe der Linie.")]
            [DefaultValue(typeof (Color), "ActiveBorder")]
            public Color BorderColor
            {
                get { return _BorderColor; }
                set
                {
                    // Same fallback as BackColor, here to ActiveBorder, so OnPaint never builds
                    // its pen from Color.Empty.
                    if (value == Color.Empty)
                    {
                        value = SystemColors.ActiveBorder;
                    }
                    _BorderColor = value;
                }
            }

            [Browsable(true)]
            [Category("Darstellung")]
            [Description("Ramen der linie.")]
            [DefaultValue(BorderStyle.None)]
            public BorderStyle BorderStyle
            {
                get { return _SplitterBorderStyle; }
                set
                {
                    _SplitterBorderStyle = value;
                }
            }

            [Browsable(true)]
            [Category("Darstellung")]
            [Description("Breite der Linie.")]
            [DefaultValue(3)]
            public int Width
            {
                get { return _SplitterLineWidth; }
                set
                {
                    _SplitterLineWidth = value;
                    SetOptions();
                }
            }

            [Browsable(true)]
            [Category("Darstellung")]
            [Description("Die länger der Linie entweder in % oder als fester Wert, je nach Einstellung in SplitterLineLenghtMode.")]
            [DefaultValue(80)]
            public int SplitterLineLenght
            {
                get { return _SplitterLineLenght; }
                set
                {
                    // Zero or negative lengths throw ArgumentOutOfRangeException and leave the old
                    // value in place.
                    if (value <= 0)
                    {
                        throw new ArgumentOutOfRangeException("SplitterLineLenght muss größer 0 sein!");
                    }
                    _SplitterLineLenght = value;
                    SetOptions();
                }
            }

            [Browsable(true)]
            [Category("Darstellung")]
            [Description("Wie soll die Linie in der Länge angezeigt werden.")]
            [DefaultValue(SplitterLineLenghtModes.Percent)]
            public SplitterLineLenghtModes SplitterLineLenghtMode
            {
                get { return _SplitterLineLenghtMode; }
                set
                {
                    _SplitterLineLenghtMode = value;
                    SetOptions();
                }
            }

            [Browsable(true)]
            [Category("Darstellung")]
            [Description("Wo und welche Linie soll angezeigt werden.")]
            [DefaultValue(SplitterLineDisplayModes.Both)]
            public SplitterLineDisplayModes SplitterLineDisplayMode
            {
                get { return _SplitterLineDisplayMode; }
                set
                {
                    _SplitterLineDisplayMode = value;
                    SetOptions();
                }
            }


            #endregion

            #region Methods

            /// <summary>
            /// Text the property grid shows on the collapsed SplitterLineOptions node instead of
            /// the type name.
            /// </summary>
            public override string ToString()
            {
                return "[SplitterLineOptions]";
            }

            internal void Show()
            {
                SetOptions();
            }

            internal void Hide()
            {
                SetOptions();
            }

            private void SetOptions()
            {
            }

            private void SetSplitterLineForPanle1()
            {
            }

            private void SetSplitterLineForPanle2()
            {
            }

            private void Owner_OrientationChanged(object sender, EventArgs e)
            {
                SetOptions();
            }

            private void Owner_VisibleChanged(object sender, EventArgs e)
            {
                if (Owner.Visible)
                {
                    SetOptions();
                }
            }

            private void Owner_IsSplitterFixedChanged(object sender, EventArgs e)
            {
                SetOptions();
            }

            #endregion
        }

        #endregion

        #region SplitterLineOptionsTypeConverter

        /// <summary>
        /// Supplies the property list for the expandable SplitterLineOptions entry; GetProperties
        /// ignores the instance and the attributes and always describes the options type itself.
        /// </summary>
        public class SplitterLineOptionsTypeConverter : TypeConverter
        {
            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="MidetecSplitContainer.SplitterLineOptionsTypeConverter" /> class.
            /// </summary>
            public SplitterLineOptionsTypeConverter()
                : base()
            {
            }

            #endregion

            #region Methods

            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                // Returning true is what makes the property grid call GetProperties and show an
                // expander.
                return true;
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object value, Attribute[] attributes)
            {
                return TypeDescriptor.GetProperties(typeof (eCSplitContainerSplitterLineOptions));
            }

            #endregion
        }

        #endregion

        #region Felder

        /// <summary>
        /// Splitter distance used by AutoPartitions.DefaultValue; 0 means none, and
        /// SetPartitionSize then falls back to half the size.
        /// </summary>
        private int _DefaultPartitionsSize;

        /// <summary>
        /// Becomes true after the first paint that had settings to read; after that the saved
        /// distance is never reloaded, and SplitterMoved checks it together with
        /// SaveSplitterDistanceToUser.
        /// </summary>
        private bool _Shown = false;

        private bool _ShowSplitterline = false;

        private eCSplitContainerSplitterLineOptions _SplitterLineOptions;
        /// <summary>
        /// Holder passed to LoadCustomSettings; it is null until then, which keeps OnPaint from
        /// attempting the one-time load.
        /// </summary>
        private SettingsHolder setting;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MidetecSplitContainer" /> class.
        /// </summary>
        public MidetecSplitContainer()
            : base()
        {
            // The options object is created before anything reads SplitterLineOptions, so that
            // property is not null after construction unless null is assigned to it.
            _SplitterLineOptions = new eCSplitContainerSplitterLineOptions(this);
            // At this point _ShowSplitterline still has its initializer value false, so the Hide
            // branch runs.
            if (_ShowSplitterline)
            {
                _SplitterLineOptions.Show();
            }
            else
            {
                _SplitterLineOptions.Hide();
            }
            // Each splitter move triggers a repaint, so the painted line and grip follow the
            // splitter.
            this.SplitterMoved += new SplitterEventHandler(MidetecSplitContainer_SplitterMoved);
        }

        #endregion

        /// <summary>
        /// Returning false stops the base control from drawing a focus cue on the splitter.
        /// </summary>
        protected override bool ShowFocusCues
        {
            get { return false; }
        }

        #region Properties

        /// <summary>
        /// Defaults to OneToOne, so a double-click halves the container unless configured
        /// otherwise.
        /// </summary>
        private AutoPartitions _UseAutoPartitions = AutoPartitions.OneToOne;

        /// <summary>
        /// Gets or sets the use auto division.
        /// </summary>
        /// <value>The use auto division.</value>
        [Browsable(true)]
        [Category("Darstellung")]
        [Description("Einstellen ob bei einem Doppelklick auf den Splitcontainer,eine Standardaufteilung der Container vorgenommen werden soll.")]
        [DefaultValue(AutoPartitions.OneToOne)]
        public AutoPartitions UseAutoPartitions
        {
            get { return _UseAutoPartitions; }
            set
            {
                _UseAutoPartitions = value;
                // Choosing DefaultValue captures the current SplitterDistance as the default size;
                // any other mode clears it to 0. Example: with the splitter at 120, choosing
                // DefaultValue stores 120, so later double-clicks return the splitter to 120.
                if (value == AutoPartitions.DefaultValue)
                {
                    _DefaultPartitionsSize = this.SplitterDistance;
                }
                else
                {
                    _DefaultPartitionsSize = 0;
                }
                // Every mode except Off is applied immediately, using the size the control has at
                // that moment.
                if (_UseAutoPartitions != AutoPartitions.Off)
                {
                    SetPartitionSize(value);
                }
            }
        }

        private bool _SetPartitionOnStart = true;

        /// <summary>
        /// Gets or sets the set partition on start.
        /// </summary>
        /// <value>The set partition on start.</value>
        [Browsable(true)]
        [Category("Darstellung")]
        [Description("Gibt an ob beim ersten anzeigen des Steuerelementes, die Partitionsgröße automatisch eingestellt werden soll.")]
        [DefaultValue(true)]
        public bool SetPartitionOnStart
        {
            get { return _SetPartitionOnStart; }
            set { _SetPartitionOnStart = value; }
        }

        /// <summary>
        /// Gets or sets the default partitions size.
        /// </summary>
        /// <value>The default partitions size.</value>
        [Browsable(true)]
        [Category("Darstellung")]
        [Description("Gibt die Größe an, auf die die Container standardmäßig gesetzt werden sollen.")]
        [DefaultValue(0)]
        public int DefaultPartitionsSize
        {
            get { return _DefaultPartitionsSize; }
            set
            {
                // A positive size switches the mode to DefaultValue; zero or negative is stored as
                // 0 and turns automatic positioning Off. The mode is written to the field, so
                // unlike the UseAutoPartitions setter this captures no current distance and moves
                // nothing until the next double-click or SetPartitionSize call.
                _DefaultPartitionsSize = value;
                if (value <= 0)
                {
                    _DefaultPartitionsSize = 0;
                    _UseAutoPartitions = AutoPartitions.Off;
                    return;
                }
                if (value > 0)
                {
                    _UseAutoPartitions = AutoPartitions.DefaultValue;
                }
            }
        }

        [Browsable(true)]
        [Category("Darstellung")]
        [Description("Soll die Linie fix angezeigt werden, durch die der User die Möglichkeit der Größenanpassung erkennt und besser finden kann.")]
        [DefaultValue(false)]
        public bool ShowSplitterline
        {
            get { return _ShowSplitterline; }
            set 
            {
                // This setter changes only the flag and calls the options' Show or Hide; OnPaint
                // reads the flag to decide whether to draw the line.
                _ShowSplitterline = value;
                if (_ShowSplitterline)
                {
                    _SplitterLineOptions.Show();
                }
                else
                {
                    _SplitterLineOptions.Hide();
                }
            }
        }

        private bool _showSplitterlineOnMouseOver = true;

        /// <summary>
        /// Gets or sets a value indicating whether [show splitterline on mouse over].
        /// </summary>
        /// <value><c>true</c> if [show splitterline on mouse over]; otherwise, <c>false</c>.</value>
        [Browsable(true)]
        [Category("Darstellung")]
        [Description("Soll die Linie angezeigt werden wenn User mit Maus darüber fährt")]
        [DefaultValue(true)]
        public bool ShowSplitterlineOnMouseOver
        {
            get { return _showSplitterlineOnMouseOver; }
            set
            {
                // Read by OnPaint together with the hover flag from OnMouseMove; when false,
                // hovering alone draws no line.
                _showSplitterlineOnMouseOver = value;
            }
        }

        /// <summary>
        /// When false, OnPaint skips loading the saved distance.
        /// </summary>
        private bool _SaveSplitterDistanceToUser = true;

        [Browsable(true)]
        [Category("Format")]
        [Description("Soll die Splitterdistance als Usersetting gespeihert werden.")]
        [DefaultValue(true)]
        public bool SaveSplitterDistanceToUser
        {
            get { return _SaveSplitterDistanceToUser; }
            set { _SaveSplitterDistanceToUser = value; }
        }

        /// <summary>
        /// Options of the splitter line
        /// </summary>
        /// <value>Options of the splitter line</value>
        [Browsable(true)]
        [Category("Darstellung")]
        [Description("Breite der Linie.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public eCSplitContainerSplitterLineOptions SplitterLineOptions
        {
            // Designer serialization writes this object's properties into the form code rather
            // than replacing the object.
            get { return _SplitterLineOptions; }

            set { _SplitterLineOptions = value; }
        }

        /// <summary>
        /// Gets or sets the orientation.
        /// </summary>
        /// <value>The orientation.</value>
        public new Orientation Orientation
        {
            get
            {
                return base.Orientation;
            }
            set
            {
                // The event is raised only for a real change. Because this property hides the base
                // one with new, setting Orientation through a SplitContainer reference bypasses
                // this setter and raises no OrientationChanged.
                if (base.Orientation != value)
                {
                    base.Orientation = value;
                    OnOrientationChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is splitter fixed.
        /// </summary>
        /// <value><c>true</c> if this instance is splitter fixed; otherwise, <c>false</c>.</value>
        public new bool IsSplitterFixed
        {
            get
            {
                return base.IsSplitterFixed;
            }
            set
            {
                // Same pattern as Orientation: IsSplitterFixedChanged fires only on a change, and
                // only when the value is set through this type.
                if (base.IsSplitterFixed != value)
                {
                    base.IsSplitterFixed = value;
                    OnIsSplitterFixed();
                }
            }
        }

        #endregion

        #region Event Implementation

        /// <summary>
        /// Occurs when orientation changed.
        /// </summary>
        public event EventHandler OrientationChanged;

        /// <summary>
        /// Occurs when Is Splitter Fixed Changed.
        /// </summary>
        public event EventHandler IsSplitterFixedChanged;

        #endregion

        #region Methods

        /// <summary>
        /// Verändert die Größe der Container.
        /// </summary>
        public void SetPartitionSize()
        {
            // Applies whatever mode UseAutoPartitions currently holds; with Off nothing moves.
            SetPartitionSize(UseAutoPartitions);
        }

        /// <summary>
        /// Verändert die Größe der Container mittels <paramref name="AutoPartition"/>.
        /// </summary>
        /// <param name="AutoPartition">das <see cref="AutoPartitions"/>-enum.</param>
        public void SetPartitionSize(AutoPartitions AutoPartition)
        {
            double Size;
            // Horizontal orientation stacks the panels, so the distance runs along the height;
            // vertical orientation runs along the width.
            if (Orientation == Orientation.Horizontal)
            {
                Size = Height;
            }
            else
            {
                Size = Width;
            }

            // Half the available size, the base for the ratio cases. Example with a width of 300:
            // OneToOne gives 150, TwoToOne 150+75=225, OneToTwo 75, ThreeToOne 300-100=200 and
            // OneToThree 100.
            Double Partition = Size / 2;
            // The SplitterDistance setter can throw when a value conflicts with the panel minimum
            // sizes or the control size; the catch swallows this, and the previous distance stays.
            try
            {
                switch (AutoPartition)
                {
                    case AutoPartitions.OneToOne:
                        {
                            // A size of 0 gives Partition 0, so OneToOne leaves the distance
                            // alone. Math.Round rounds halves to even, so a size of 301 gives 150.
                            if (Partition != 0)
                            {
                                this.SplitterDistance = (int)Math.Round(Partition, 0);
                            }
                            break;
                        }
                    case AutoPartitions.TwoToOne:
                        {
                            this.SplitterDistance = (int)Math.Round((Partition + ((Partition / 2))));
                            break;
                        }
                    case AutoPartitions.OneToTwo:
                        {
                            this.SplitterDistance = (int)Math.Round(Partition / 2);
                            break;
                        }
                    case AutoPartitions.ThreeToOne:
                        {
                            // The third is rounded first and then subtracted from the whole size,
                            // e.g. 301 gives 301-100=201.
                            this.SplitterDistance = (int)(Size - (int)Math.Round(Size / 3));
                            break;
                        }
                    case AutoPartitions.OneToThree:
                        {
                            this.SplitterDistance = (int)Math.Round(Size / 3);
                            break;
                        }

                    case AutoPartitions.DefaultValue:
                        {
                            // With no stored default, this mode behaves like OneToOne.
                            if (_DefaultPartitionsSize != 0)
                            {
                                this.SplitterDistance = _DefaultPartitionsSize;
                            }
                            else
                            {
                                this.SplitterDistance = (int)Math.Round(Partition, 0);
                            }
                            break;
                        }

                    case AutoPartitions.Off: break;
                }
            }
            catch
            {
                // eine Exceptionübergabe macht hier kaum Sinn, weil diese nicht weitergegeben wird bzw keine Auswirkungen auf die Anwendung hat.
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // Only a change to visible re-evaluates the panels; hiding, including the hide done by
            // CollapseEmptyPanels itself, ends here.
            if (this.Visible)
            {
                // automatische Panel-Ausblendung verwenden?
                CollapseEmptyPanels();
            }
        }

        /// <summary>
        /// Versteckt eventuell unnötig vorhandene Panels um nicht Platz unnötig in Anspruch zu nehmen
        /// </summary>
        public void CollapseEmptyPanels()
        {
            // In design mode nothing is collapsed or hidden.
            if (this.DesignMode)
            {
                return;
            }

            // Plausibilisierungs-Exceptions vermeiden
            if (Panel1automaticCollapsed)
            {
                // Only collapses that this method made are undone, so a panel collapsed by other
                // code stays collapsed. Re-expanding first matters because a child inside a
                // collapsed, hidden panel reports Visible false, and the check below would then
                // treat the panel as empty.
                this.Panel1Collapsed = Panel1automaticCollapsed = false;
            }
            if (Panel2automaticCollapsed)
            {
                this.Panel2Collapsed = Panel2automaticCollapsed = false;
            }

            // min. ein Control sichtbar?
            bool Panel1HasContent = Panel1.Controls.Cast<Control>().Any(c => c.Visible);
            // A panel counts as filled when at least one direct child is visible; children of
            // nested containers are not inspected.
            bool Panel2HasContent = Panel2.Controls.Cast<Control>().Any(c => c.Visible);

            // Setting Visible to false raises OnVisibleChanged again, which stops at its Visible
            // check, so this does not recurse.
            if (!Panel2HasContent && !Panel1HasContent)
            {
                // keine Controls im Panel angezeigt, den sogar ganzen  Container ausblenden, wenn kein anderer Inhalt vorhanden
                this.Visible = false;
                return; // alles Weitere unnötig
            }

            // A panel is collapsed only when it is empty and not already collapsed, and the flag
            // records it for the next run. Both panels cannot end up collapsed here, because that
            // case returned above.
            if (!Panel1HasContent && !Panel1Collapsed)
            {
                this.Panel1Collapsed = this.Panel1automaticCollapsed = true;
            }
            if (!Panel2HasContent && !Panel2Collapsed)
            {
                this.Panel2Collapsed = this.Panel2automaticCollapsed = true;
            }
        }

        /// <summary>
        /// Mark the collapses done by CollapseEmptyPanels, as opposed to ones set elsewhere.
        /// </summary>
        private bool Panel1automaticCollapsed = false;
        private bool Panel2automaticCollapsed = false;

        /// <summary>
        /// Raised only from the Orientation setter, after the base orientation has changed.
        /// </summary>
        protected virtual void OnOrientationChanged()
        {
            if (OrientationChanged != null)
            {
                OrientationChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raised only from the IsSplitterFixed setter, after the base value has changed.
        /// </summary>
        protected virtual void OnIsSplitterFixed()
        {
            if (IsSplitterFixedChanged != null)
            {
                IsSplitterFixedChanged(this, new EventArgs());
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            // With a fixed splitter, returning before base.OnDoubleClick also means DoubleClick
            // handlers are not raised.
            if (this.IsSplitterFixed)
            {
                return; // Damit keine Standardpartitionierung ausgelöst wird
            }
            base.OnDoubleClick(e);
            // The double-click uses the stored mode, so DefaultValue returns the splitter to the
            // distance captured or set earlier.
            if (_UseAutoPartitions != AutoPartitions.Off)
            {
                this.SetPartitionSize(_UseAutoPartitions);
            }
        }

        private void MidetecSplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if (_SaveSplitterDistanceToUser && _Shown)
            {
                int ActualValue;
                if (this.Orientation == System.Windows.Forms.Orientation.Vertical)
                {
                    ActualValue = this.Width;
                }
                else
                {
                    ActualValue = this.Height;
                }
            }
            // Repaints the line and grip at the new position, but only once a window handle
            // exists.
            if (IsHandleCreated)
                Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Clears the hover state when the pointer leaves the control, so a line shown only on
            // hover disappears.
            if (m_isMouseOverSplitter)
            {
                this.m_isMouseOverSplitter = false;
                this.Invalidate();
            }
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Tests the pointer against the splitter bounds on every move, but invalidates only
            // when the in/out state flips, not on each pixel.
            var isIn = SplitterRectangle.Contains(e.Location);
            if (isIn != m_isMouseOverSplitter)
            {
                m_isMouseOverSplitter = isIn;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Hover state for OnPaint, set by OnMouseMove and cleared by OnMouseLeave.
        /// </summary>
        private bool m_isMouseOverSplitter;
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The line is drawn when it is permanently on, or when the pointer is over the
            // splitter and hover display is enabled.
            if ( ShowSplitterline || ( m_isMouseOverSplitter && _showSplitterlineOnMouseOver ) )
            {
                using (Pen p = new Pen(SplitterLineOptions.BorderColor))
                {
                    // Width and height are reduced by 1 because DrawRectangle's outline extends
                    // one pixel past the given size; this keeps the border inside the splitter.
                    Rectangle b = new Rectangle(SplitterRectangle.Left, SplitterRectangle.Top, SplitterRectangle.Width - 1, SplitterRectangle.Height - 1);
                    e.Graphics.DrawRectangle(p, b);
                }
                using (Brush brushDot = new SolidBrush(System.Drawing.Color.FromArgb(101, 147, 207)))
                {
                    Rectangle rect = new Rectangle(SplitterRectangle.Left, SplitterRectangle.Top, SplitterRectangle.Width - 1, SplitterRectangle.Height - 1);
                    using (Brush brushDot2 = new SolidBrush(System.Drawing.Color.FromArgb(173, 209, 255)))
                    {
                        // Grip: nine 3x3 dark dots, each overlaid by a 2x2 light dot offset by one
                        // pixel, spaced 5 pixels apart (3 plus a 2-pixel gap).
                        int kasten1 = 3;
                        int kasten2 = 3;
                        int abstand = 1;
                        int a;
                        int c;
                        if (this.Orientation == System.Windows.Forms.Orientation.Horizontal)
                        {
                            // Start = centre - 4*5 = centre - 20, so the dots begin at -20, -15,
                            // ..., +20, and the fifth starts exactly at the centre. The row sits
                            // one pixel above the vertical centre.
                            a = rect.Left + rect.Width / 2 - 4 * (kasten1 + 2);
                            for (int i = 0; i < 9; i++)
                            {
                                e.Graphics.FillRectangle(brushDot, a, rect.Top + rect.Height / 2 - abstand, kasten1, kasten2);
                                e.Graphics.FillRectangle(brushDot2, a + 1, rect.Top + rect.Height / 2, kasten1 - 1, kasten2 - 1);
                                a = a + kasten1 + 2;
                            }
                        }
                        else
                        {
                            // Same layout turned vertical: the column starts 20 pixels above the
                            // centre, and kasten2 / 2 is 1 in integer division, so the dots start
                            // one pixel left of the horizontal centre.
                            c = rect.Top + rect.Height / 2 - 4 * (kasten2 + 2);
                            for (int i = 0; i < 9; i++)
                            {
                                e.Graphics.FillRectangle(brushDot, rect.Left + rect.Width / 2 - kasten2 / 2, c, kasten1, kasten2);
                                e.Graphics.FillRectangle(brushDot2, rect.Left + rect.Width / 2 - kasten2 / 2 + abstand, c + abstand, kasten1 - 1, kasten2 - 1);
                                c = c + kasten2 + 2;
                            }
                        }
                    }
                }
            }
            // The saved distance is loaded here on a paint, not in LoadCustomSettings. While
            // setting is null the load waits, and Core.Utils.IsDesignMode blocks it in the
            // designer.
            if (_SaveSplitterDistanceToUser && setting != null && !Core.Utils.IsDesignMode)
            {
                if (!_Shown)
                {
                    // The current distance is the fallback when no value is saved. The key must
                    // match the one written in SaveCustomSettings.
                    // A saved value that no longer fits the current size is ignored, and the
                    // splitter keeps its current distance.
                    try
                    {
                        SplitterDistance = setting.GetSetting<int>("SplitterDistance", SplitterDistance);
                    }
                    catch (InvalidOperationException)
                    {
                    }
                    // Set even when the saved value was rejected, so later paints never retry and
                    // later user drags are not overwritten by the stored value.
                    _Shown = true;
                }
            }
        }

        /// <summary>
        /// Sets the <see cref="P:SettingsHolder"/>
        /// </summary>
        public void LoadCustomSettings(SettingsHolder setting)
        {
            // Only stores the holder; the stored distance is read on the next paint in OnPaint.
            this.setting = setting;
        }

        /// <summary>
        /// Gets or sets the SettingsHolder
        /// </summary>
        public void SaveCustomSettings(SettingsHolder setting)
        {
            // Writes the current distance under the key OnPaint reads, into the holder passed
            // here, which can differ from the one kept by LoadCustomSettings.
            setting.SetSetting<int>("SplitterDistance", this.SplitterDistance);
        }

        #endregion
    }
}
