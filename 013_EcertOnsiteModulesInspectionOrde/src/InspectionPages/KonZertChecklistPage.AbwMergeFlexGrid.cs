/*
 * Computes merged cell ranges for a FlexGrid. In the listed columns, a data row whose
 * ID_CheckListeZuAbweichung and FK_Kontrolle values are both set and whose FK_FristenMassnahmeKey
 * is empty merges vertically with the neighbouring rows that hold the same two values. The partial
 * page class here only declares a delegate that maps an RTFTextForm and a mouse event to a Point.
 */
using System;
using C1.Win.C1FlexGrid;
using Ecert.Onsite.Document;
using Ecert.Onsite.Modules.InspectionOrder.Documents;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Midetec.Core;
using System.Drawing;
using System.Windows.Forms;
using ValnoVio.eCInterfaces.Controls;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    public partial class KonZertChecklistPage : InspectionPageBase, IHandleCustomSettings, IFontSizeChange
    {

        private delegate Point CalculateLocationFunction(RTFTextForm frm, MouseEventArgs e);

    }//class
    public class AbwMergeFlexGrid : ECFlexGrid
    {
        public override CellRange GetMergedRange(int row, int col, bool clip)
        {
            string s_ColumnKey = Cols[col].Name;
            CellRange cell = base.GetMergedRange(row, col, clip);
            // Fixed header rows keep the range returned by the base grid unchanged.
            if (row >= Rows.Fixed)
            {
                switch (s_ColumnKey)
                {
                    case "Abweichung_BeschreibungVorhanden":
                    case "Code":
                    case "CodeAbweichung":
                    case "Abweichung_Text":
                    case "ImageIndex":
                    case "Abweichung_Beschreibung":
                    case "FK_AbweichungKategorie":
                    case "Abweichung_TextOriginal":
                        // The three key columns are looked up by name on every call.
                        int idxIdCheckListeZuAbweichung = Cols.IndexOf("ID_CheckListeZuAbweichung");
                        int idxFkKontrolle = Cols.IndexOf("FK_Kontrolle");
                        int idxIdFristenMassnahme = Cols.IndexOf("FK_FristenMassnahmeKey");

                        // The range starts as the single cell and always stays one column wide;
                        // only the rows can grow.
                        int iBeginCol = col;
                        int iEndCol = col;
                        int iBeginRow = row;
                        int iEndRow = row;

                        Guid fkGuid = ConvertEx.GuidFromValue(this[row, idxIdCheckListeZuAbweichung]);
                        Guid fkKontrolle = ConvertEx.GuidFromValue(this[row, idxFkKontrolle]);
                        Guid fkIdFristenMassnahme = ConvertEx.GuidFromValue(this[row, idxIdFristenMassnahme]);

                        // Rows with an FK_FristenMassnahmeKey value, or missing either key, stay a
                        // single cell.
                        if (fkGuid != Guid.Empty && fkKontrolle != Guid.Empty && fkIdFristenMassnahme == Guid.Empty)
                        {
                            // Walks upward until a row differs in either key, so neighbours are
                            // not checked for FK_FristenMassnahmeKey. Example: if rows 3 to 5
                            // share both keys and row is 4, iBeginRow becomes 3 here and iEndRow
                            // becomes 5 below.
                            for (int i = row - 1; i >= Rows.Fixed; i--)
                            {
                                if (fkGuid != ConvertEx.GuidFromValue(this[i, idxIdCheckListeZuAbweichung])
                                    || fkKontrolle != ConvertEx.GuidFromValue(this[i, idxFkKontrolle]))
                                {
                                    break;
                                }

                                iBeginRow = i;
                            }

                            // The same walk goes downward and stops at the last row at the latest.
                            for (int i = row + 1; i < Rows.Count; i++)
                            {
                                if (fkGuid != ConvertEx.GuidFromValue(this[i, idxIdCheckListeZuAbweichung])
                                    || fkKontrolle != ConvertEx.GuidFromValue(this[i, idxFkKontrolle]))
                                {
                                    break;
                                }

                                iEndRow = i;
                            }
                        }

                        // This overwrites the base range, so any merge the base grid computed for
                        // these columns is replaced.
                        cell.c1 = iBeginCol;
                        cell.c2 = iEndCol;
                        cell.r1 = iBeginRow;
                        cell.r2 = iEndRow;
                        break;
                }
            }

            return cell;
        }
    }
}
