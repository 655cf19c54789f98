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

        readonly List<UltraTile> m_tiles = new List<UltraTile>();

        public event TileStateChangingEventHandler TileStateChanging;

        public IList<UltraTile> Tiles
        {
            get { return m_tiles; }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            UltraTile tile = e.Control as UltraTile;
            if (tile != null && !m_tiles.Contains(tile))
            {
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

    public partial class UltraTile : GroupBox
    {
        public string Caption
        {
            get { return this.Text; }
            set { this.Text = value; }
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
