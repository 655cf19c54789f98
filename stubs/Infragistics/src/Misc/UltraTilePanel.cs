// Stand-in for Infragistics.Win.Misc's UltraTilePanel (Infragistics is not available here): a flow of
// tiles, each a captioned panel holding its controls.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public partial class UltraTilePanel : FlowLayoutPanel, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit()
        {
            this.SuspendLayout();
        }

        public void EndInit()
        {
            this.ResumeLayout();
        }

        readonly TileCollection m_tiles;

        public UltraTilePanel()
        {
            m_tiles = new TileCollection(this);
        }

        public event TileStateChangingEventHandler TileStateChanging;

        public IList<UltraTile> Tiles
        {
            get { return m_tiles; }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            UltraTile tile = e.Control as UltraTile;
            if (tile != null)
            {
                if (!m_tiles.Contains(tile))
                    m_tiles.Add(tile);
                tile.Enter += delegate
                {
                    if (this.TileStateChanging != null)
                        this.TileStateChanging(this, new TileStateChangingEventArgs(tile));
                };
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            m_tiles.Remove(e.Control as UltraTile);
        }
    }

    /// <summary>
    /// The tiles of a panel: a tile added to the list is shown in the panel.
    /// </summary>
    public class TileCollection : System.Collections.ObjectModel.Collection<UltraTile>
    {
        private readonly UltraTilePanel m_panel;

        internal TileCollection(UltraTilePanel panel)
        {
            m_panel = panel;
        }

        protected override void InsertItem(int index, UltraTile tile)
        {
            base.InsertItem(index, tile);
            if (tile.Parent != m_panel)
                m_panel.Controls.Add(tile);
        }
    }

    public partial class UltraTile : GroupBox
    {
        private string m_caption;

        /// <summary>
        /// The caption as set, which may be formatted text; the tile shows its text without the markup.
        /// </summary>
        public string Caption
        {
            get { return m_caption; }
            set
            {
                m_caption = value;
                this.Text = System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(value ?? string.Empty, "<[^>]*>", string.Empty));
            }
        }
    }

    public delegate void TileStateChangingEventHandler(object sender, TileStateChangingEventArgs e);

    public class TileStateChangingEventArgs : EventArgs
    {
        public TileStateChangingEventArgs(UltraTile tile)
        {
            this.Tile = tile;
        }

        public UltraTile Tile { get; private set; }
    }
}
