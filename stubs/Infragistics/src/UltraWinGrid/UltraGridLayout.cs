// Stand-in for Infragistics' UltraGridLayout (Infragistics is not available here): the stand-in grid
// has one band, the grid's own rows and columns.
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGridLayout
    {
        readonly List<UltraGridBand> m_bands = new List<UltraGridBand>();

        internal UltraGridLayout(UltraGrid grid)
        {
            m_bands.Add(new UltraGridBand(grid));
        }

        public BandsCollection Bands
        {
            get { return new BandsCollection(m_bands); }
        }
    }

    public class BandsCollection : IEnumerable<UltraGridBand>
    {
        readonly List<UltraGridBand> m_bands;

        internal BandsCollection(List<UltraGridBand> bands)
        {
            m_bands = bands;
        }

        public UltraGridBand this[int index]
        {
            get { return m_bands[index]; }
        }

        public IEnumerator<UltraGridBand> GetEnumerator()
        {
            return m_bands.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
