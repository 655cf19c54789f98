// Stand-in for ComponentOne's C1FlexGrid cell styles (not served by any registry): named styles
// (Normal, Fixed, Highlight, … and the grid's own), drawn with DataGridView cell styles.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public partial class CellStyle
    {
        readonly C1FlexGridBase m_grid;
        Color m_backColor = Color.Empty;
        Color m_foreColor = Color.Empty;
        Font m_font;

        internal CellStyle(C1FlexGridBase grid, string name, CellStyle basedOn)
        {
            m_grid = grid;
            this.Name = name;
            this.Border = new CellBorder(this);
            // The base style's colours, font and border are copied once here, so later changes to
            // basedOn do not reach this style. In C1, values a style leaves unset keep following
            // its parent style.
            if (basedOn != null)
            {
                m_backColor = basedOn.m_backColor;
                m_foreColor = basedOn.m_foreColor;
                m_font = basedOn.m_font;
                this.Border.Color = basedOn.Border.Color;
                this.Border.Style = basedOn.Border.Style;
            }
        }

        public string Name { get; private set; }

        public object UserData { get; set; }

        public CellBorder Border { get; private set; }

        public Color BackColor
        {
            get { return m_backColor; }
            set { m_backColor = value; Changed(); }
        }

        public Color ForeColor
        {
            get { return m_foreColor; }
            set { m_foreColor = value; Changed(); }
        }

        /// <summary>
        /// The style's font, else the grid's.
        /// </summary>
        public Font Font
        {
            get { return m_font ?? m_grid.Font; }
            set { m_font = value; Changed(); }
        }

        internal void Changed()
        {
            m_grid.OnStyleChanged(this);
        }

        internal DataGridViewCellStyle ToGridStyle()
        {
            DataGridViewCellStyle style = new DataGridViewCellStyle();
            ApplyTo(style);
            return style;
        }

        /// <summary>
        /// Copies the values this style sets; the others stay as they are.
        /// </summary>
        internal void ApplyTo(DataGridViewCellStyle style)
        {
            // Only the back colour, fore colour and font are copied. Border, WordWrap and
            // ImageAlign are left out, so they do not change how cells are drawn through this
            // copy, whereas C1 draws borders and wraps text by the style.
            if (!m_backColor.IsEmpty)
                style.BackColor = m_backColor;
            if (!m_foreColor.IsEmpty)
                style.ForeColor = m_foreColor;
            if (m_font != null)
                style.Font = m_font;
        }
    }

    public class CellBorder
    {
        readonly CellStyle m_style;
        Color m_color;
        BorderStyleEnum m_borderStyle;

        internal CellBorder(CellStyle style)
        {
            m_style = style;
        }

        public Color Color
        {
            get { return m_color; }
            set { m_color = value; m_style.Changed(); }
        }

        public BorderStyleEnum Style
        {
            get { return m_borderStyle; }
            set { m_borderStyle = value; m_style.Changed(); }
        }
    }

    public partial class CellStyleCollection
    {
        readonly C1FlexGridBase m_grid;
        readonly Dictionary<string, CellStyle> m_styles = new Dictionary<string, CellStyle>(StringComparer.OrdinalIgnoreCase);

        internal CellStyleCollection(C1FlexGridBase grid)
        {
            m_grid = grid;
            foreach (string name in Enum.GetNames(typeof(CellStyleEnum)))
                m_styles.Add(name, new CellStyle(grid, name, null));
        }

        public CellStyle Normal { get { return this[CellStyleEnum.Normal]; } }
        public CellStyle Alternate { get { return this[CellStyleEnum.Alternate]; } }
        public CellStyle Fixed { get { return this[CellStyleEnum.Fixed]; } }
        public CellStyle Highlight { get { return this[CellStyleEnum.Highlight]; } }
        public CellStyle Focus { get { return this[CellStyleEnum.Focus]; } }
        public CellStyle NewRow { get { return this[CellStyleEnum.NewRow]; } }
        public CellStyle EmptyArea { get { return this[CellStyleEnum.EmptyArea]; } }

        public int Count
        {
            get { return m_styles.Count; }
        }

        public CellStyle this[CellStyleEnum style]
        {
            get { return m_styles[style.ToString()]; }
        }

        /// <summary>
        /// The style with this name, or null.
        /// </summary>
        public CellStyle this[string name]
        {
            get
            {
                CellStyle style;
                return name != null && m_styles.TryGetValue(name, out style) ? style : null;
            }
        }

        public bool Contains(string name)
        {
            return name != null && m_styles.ContainsKey(name);
        }

        /// <summary>
        /// Adds a style based on Normal; an existing style of that name is returned.
        /// </summary>
        public CellStyle Add(string name)
        {
            return Add(name, this.Normal);
        }

        public CellStyle Add(string name, CellStyle basedOn)
        {
            CellStyle style;
            if (!m_styles.TryGetValue(name, out style))
            {
                style = new CellStyle(m_grid, name, basedOn);
                m_styles.Add(name, style);
            }
            return style;
        }
    }

    public enum CellStyleEnum
    {
        Normal,
        Alternate,
        Fixed,
        Highlight,
        Focus,
        Editor,
        Search,
        Frozen,
        NewRow,
        EmptyArea,
        SelectedColumnHeader,
        SelectedRowHeader,
        GrandTotal,
        Subtotal0,
        Subtotal1,
        Subtotal2,
        Subtotal3,
        Subtotal4,
        Subtotal5
    }

    public enum BorderStyleEnum
    {
        None,
        Flat,
        Double,
        Raised,
        Inset,
        Groove,
        Fillet,
        Dotted
    }
}
