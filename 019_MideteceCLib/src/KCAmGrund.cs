/*
 * Loads and edits the KCAmGrund table. GetDaten fills it through addDsTable from a four-slot
 * parameter array, and Update writes it back through the data-access object of the same name. The
 * two typed GetDaten overloads differ only in which key slot they fill.
 * setToFK_KontrolleCheckListeZuAbweichungMassnahme either changes a row that is already loaded or
 * loads it on demand.
 */
using System.Data;
using ValnoVio.eCInterfaces.Checkliste;

namespace Midetec.eCLib
{
    public class KCAmGrund : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so every KCAmGrund instance shares one metadata set through the _DsMeta
        /// override.
        /// </summary>
        private static DataSet _dsMeta = null;
        public const string KCAMGRUND = "KCAmGrund";

        public KCAmGrund()
        {            
        }

        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
        public override void GetMetaDaten()
        {
            DataSet dsMeta = new DataSet();

            DsMeta = dsMeta;
        }

        public DataTable DtKCAmGrund { get { return DsDaten.Tables[KCAMGRUND]; } }
        
        public void GetDaten(string[] param) 
        {
            DataTable dt = addDsTable(KCAMGRUND, KCAMGRUND, true, true, param);
        }

        public void GetDaten(KontrollModusEnum kontrollModus, string fk_KontrolleCheckliste, bool setOrDel)
        {
            // Slot 0 carries the checklist key and slot 1 stays null. The modus is sent as its
            // integer value and setOrDel as "1" or "0".
            GetDaten(new string[] {fk_KontrolleCheckliste, null, ((int)kontrollModus).ToString(), setOrDel ? "1" : "0" });
        }

        public void GetDaten(string fk_KontrolleCheckListeZuAbweichungMassnahme, KontrollModusEnum kontrollModus, bool setOrDel)
        {
            // Mirrors the overload above, with slot 0 null and slot 1 holding the key passed in
            // here.
            DataTable dt = addDsTable(KCAMGRUND
                               , KCAMGRUND, true, true
                               , new string[] { null, fk_KontrolleCheckListeZuAbweichungMassnahme, ((int)kontrollModus).ToString(), setOrDel ? "1" : "0" });
        }

        public void Update() 
        {
            getDataAccessObject(KCAMGRUND).Update(DtKCAmGrund);
        }

        public void setToFK_KontrolleCheckListeZuAbweichungMassnahme(string fk_KontrolleCheckListeZuAbweichungMassnahme, KontrollModusEnum kontrollModus,bool setOrDel, bool mussAngeben)
        {
            DataView dv = DtKCAmGrund.DefaultView;
            // The filter stays on the table's DefaultView after this method returns, so other
            // readers of that view see only the matching rows.
            dv.RowFilter = string.Format("FK_KontrolleCheckListeZuAbweichungMassnahme = '{0}'", fk_KontrolleCheckListeZuAbweichungMassnahme);
            if (dv.Count > 0)
                dv[0]["SetOrDel"] = setOrDel;
            else if(mussAngeben)
            {
                GetDaten(fk_KontrolleCheckListeZuAbweichungMassnahme, kontrollModus, setOrDel);
            }
            
        }

    }
}
