/*
 * Loads the KontrolleChecklisteUeberpruefungsMethode table into DsDaten, either from three typed
 * keys or from a raw parameter array, and merges the metadata after each load. Update saves the
 * table inside one transaction.
 */
using ValnoVio.eCInterfaces;
using ValnoVio.eCInterfaces.Checkliste;
using System.Data;

namespace Midetec.eCLib
{
    public class KontrolleChecklisteUeberpruefungsMethode : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta = null;
        public const string UeberpruefungsMethode = "KontrolleChecklisteUeberpruefungsMethode";

        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        public KontrolleChecklisteUeberpruefungsMethode()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
        }

        public DataSet GetDaten(string pk_KontrolleCheckListe, string fk_CheckListe, KontrollModusEnum modus)
        {
            // Parameters in order: pk_KontrolleCheckListe, fk_CheckListe, then the modus as its
            // integer value.
            addDsTable(UeberpruefungsMethode, new string[] { pk_KontrolleCheckListe, fk_CheckListe, ((int)modus).ToString() });
            mergeMetadatenToDsDaten();
            return DsDaten;
        }

        public void GetDaten(string[] param)
        {
            addDsTable(UeberpruefungsMethode, param);
            mergeMetadatenToDsDaten();
        }


        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject(UeberpruefungsMethode, true);
            try 
            {
                BeginnTran();
              
                da.Update(DsDaten.Tables[UeberpruefungsMethode]);
                
                CommitTran();
            }
            catch
            {
                RollBackTran();
                // The bare throw rethrows after the rollback with the original stack trace intact.
                throw;
            }
         }
    }
}
