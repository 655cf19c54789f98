using System.Drawing;

namespace Ecert.Onsite.UI.Styles
{
   /// <summary>
   /// Shared colour scheme for forms and grids. The fields are static and writable, so a change at
   /// runtime affects every consumer that reads them afterwards; the grid renderer copies its
   /// colours into brushes once, in its static constructor.
   /// </summary>
   public static class EcertColors
    {
        public static Color FormBackColor = Color.FromArgb(255, 255, 255);    //Weiß als Standardfarbe für Hintergrund von Formbereichen
        public static Color EmptyBackColor = Color.FromArgb(230, 230, 230);    //Grau als Standardfarbe für Hintergrund leerer Formbereiche
        public static Color ButtonBackColor = Color.FromArgb(245, 245, 245);   //Hintergrundfarbe von Buttons 

        public static Color BorderColor = Color.FromArgb(187, 187, 187);    //Standardfarbe für Ränder

        public static Color GridLineColor = Color.FromArgb(204, 204, 204);    //Standardfarbe für Gridlines
        public static Color GridSelectorColor = Color.FromArgb(209, 209, 209);   //Standardfarbe für Selectors

        /// <summary>
        /// The renderer uses this colour as the background for frozen cells, group headers and
        /// footers, merged ranges and highlighted search hits.
        /// </summary>
        public static Color MainColor = Color.FromArgb(0, 151, 213);    //eCert-Hauptfarbe
        public static Color MainColorLight = Color.FromArgb(204, 234, 246);    //Heller Farbton der eCert-Hauptfarbe

        public static Color HeadingLabelColor = Color.FromArgb(9, 141, 56);    //Textfarbe von Überschriften 
        public static Color TextForeColor = Color.FromArgb(103, 103, 103);    //Standardtextfarbe
    }
}
