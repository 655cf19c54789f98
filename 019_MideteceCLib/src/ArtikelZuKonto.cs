/*
 * Reads and writes ArtikelZuKonto assignments and queries total quantities per season. GetDaten
 * and GetGesamtMenge each clear the rows of DsDaten before merging their result, so only the data
 * of the last call remains filled. getGesamtMengeTable runs the same quantity query but returns
 * the table without touching DsDaten. Update writes the ArtikelZuKonto table in a transaction.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class ArtikelZuKonto : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region Public

        public ArtikelZuKonto()
        {
        }

        /// <summary>
        /// Fragt DataMetaDaten ab
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            try
            {

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fragt die Daten von Business Layer ab
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            DsDaten.Clear();

            IDataAccessLayerBase.IDataAccessObject dataAccessObjectDaten = getDataAccessObject("ArtikelZuKonto");

            dataAccessObjectDaten.Sprache = Sprache;
            dataAccessObjectDaten.User = User;

            DsDaten.Merge(dataAccessObjectDaten.GetDaten(param));
        }

        public void GetGesamtMenge(string[] param)
        {
            DsDaten.Clear();

            IDataAccessLayerBase.IDataAccessObject dataAccessObjectDaten = getDataAccessObject("Get_GesamtMenge");

            dataAccessObjectDaten.Sprache = Sprache;
            dataAccessObjectDaten.User = User;

            // The season starts as the configured one and is replaced by the user's current season
            // when Rechnung.UseCurrentSeason is true; true is passed as the default for that
            // setting.
            string KS = Convert.ToString(KonzertSaisonInfo.EingestellteKonzertSaison.PK_KonzertSaison);
            if (LoadEinstellung<bool>("Rechnung.UseCurrentSeason", true)) KS = Midetec.eCLib.User.AktuelleKonzertSaison;

            // Only the caller's first three entries are kept and the season is appended fourth, so
            // param needs at least three entries. For example, {a, b, c, d} becomes {a, b, c,
            // season}.
            param = new string[] { param[0], param[1], param[2], KS };

            DsDaten.Merge(dataAccessObjectDaten.GetDaten(param));
        }

        public DataTable getGesamtMengeTable(string[] param)
        {
            IDataAccessLayerBase.IDataAccessObject dataAccessObjectDaten = getDataAccessObject("Get_GesamtMenge");

            dataAccessObjectDaten.Sprache = Sprache;
            dataAccessObjectDaten.User = User;

            string KS = Convert.ToString(KonzertSaisonInfo.EingestellteKonzertSaison.PK_KonzertSaison);
            if (LoadEinstellung<bool>("Rechnung.UseCurrentSeason", true)) KS = Midetec.eCLib.User.AktuelleKonzertSaison;

            param = new string[] { param[0], param[1], param[2], KS };

            return dataAccessObjectDaten.GetDaten(param);
        }
        /// <summary>
        /// Aktualisiert die Datenbank
        /// </summary> 
        public void Update()
        {
            // Created before the try, so a failure here throws without any rollback; errors inside
            // the try roll back and rethrow.
            IDataAccessLayerBase.IDataAccessObject dataAccessObject = getDataAccessObject("ArtikelZuKonto", true);

            try
            {
                BeginnTran();

                dataAccessObject.Update(DsDaten.Tables["ArtikelZuKonto"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        #endregion
    }


}
