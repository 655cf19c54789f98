using C1.Win.C1FlexGrid;
using System.Drawing;
using Ecert.Onsite.UI.Styles;

namespace Ecert.Onsite.UI.Styles
{       //StyledC1FlexGridRenderer übernimmt das Darstellen von Flex-Grids
    /// <summary>
    /// Grid renderer that replaces the background of special cell types with the shared scheme
    /// colours.
    /// </summary>
    public class StyledC1FlexGridRenderer : C1FlexGridRenderer
    {
        /// <summary>
        /// The brushes are created once per process and shared by every grid. They are never
        /// disposed, and later changes to EcertColors are not picked up.
        /// </summary>
        private static Brush MainColorLightBrush;
        private static Brush MainColorBrush;
        private static Brush EmptyBackColorBrush;
        private static Brush ButtonBackColorBrush;
        private static Brush GridSelectorColorBrush;

        static StyledC1FlexGridRenderer()
        {
            MainColorLightBrush = new SolidBrush(EcertColors.MainColorLight); //Hintergrundfarbe für alternativ gefärbte Zeilen
            EmptyBackColorBrush = new SolidBrush(EcertColors.EmptyBackColor);  //Hintergrundfarbe für gesperrte Zellen
            MainColorBrush = new SolidBrush(EcertColors.MainColor);  //Farbe für Hintergrund der Gruppenkopfzeile und hervorgehobenen Zeichencodes
            ButtonBackColorBrush = new SolidBrush(EcertColors.ButtonBackColor); //Hintergrundfarbe von Grids für die Darstellung als Buttons
            GridSelectorColorBrush = new SolidBrush(EcertColors.GridSelectorColor); //Hintergrundfarbe von Rowheader und Columnheader
        }

        //Liefert den Rahmen von Rows/Columns zurück - bestimmt die Rahmen-Druckfunktion für Rows/Columns
        public override Pen GetBorderPen(C1FlexGridRenderer.CellType cellType)
        {
            return base.GetBorderPen(cellType);
        }

        //Liefert die Hintergrundfarbe pro Zeile - Farben liegen entweder als Pen oder SolidBrush vor - Bsp.: GridSelectorColorBrush
        public override Brush GetBackgroundBrush(C1FlexGridBase flex, C1FlexGridRenderer.CellType cellType, Rectangle bounds)
        {
            // The checks are ordered. Each cell type returns on its first match, so a type is only
            // reached by a later check if no earlier one matched.
            if (cellType == C1FlexGridRenderer.CellType.AlternatingCell)  //Hintergrundfarbe für alternativ gefärbte Zeilen
                return MainColorLightBrush;

            if (cellType == C1FlexGridRenderer.CellType.Button)
                return ButtonBackColorBrush;

            if (cellType == C1FlexGridRenderer.CellType.Selector)
                return GridSelectorColorBrush;

            // Frozen cells get the main colour, the same as group headers.
            if (cellType == C1FlexGridRenderer.CellType.Frozen)
                return MainColorBrush;

            if (cellType == C1FlexGridRenderer.CellType.GroupHeader ||
                cellType == C1FlexGridRenderer.CellType.MergedRange ||
                cellType == C1FlexGridRenderer.CellType.HighlightedSearch ||
                cellType == C1FlexGridRenderer.CellType.GroupFooter)
                return MainColorBrush;

            // Every other cell type keeps the background the base renderer chooses.
            return base.GetBackgroundBrush(flex, cellType, bounds);  //ist Zeile normal, so bleibt die Hintergrundfarbe unverändert (weiß)
        }
    }
}
