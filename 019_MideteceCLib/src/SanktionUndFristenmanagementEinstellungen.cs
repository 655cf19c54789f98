using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// Keeps the per-inspection-type history of sanction and deadline settings; only the history
    /// table is written back.
    /// </summary>
    public class SanktionUndFristenmanagementEinstellungen : eCDataLib, IDataLib
    {
        public const string _SanktionUndFristenmanagementEinstellungen = "SanktionUndFristenmanagementEinstellungen";
        public const string _SuFHistoryKontrollArtenZuKontrollArten = "SuFHistoryKontrollArtenZuKontrollArten";

        #region Properties

        private static DataSet _dsMeta;

        public SanktionUndFristenmanagementEinstellungen() { }

        /// <summary>
        /// das Meta-Daten Dataset
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #endregion

        #region Metadaten

        /// <summary>
        /// Holt die Meta Daten
        /// </summary>
        public override void GetMetaDaten()
        {
            DataSet dsTmp = this.DsMeta = new DataSet();
        }

        #endregion


        /// <summary>
        /// Tabelle für das Historyfeld im Einstellungsdokument.
        /// </summary>
        public DataTable DtSuFHistoryKontrollArtenZuKontrollArten { get { return DsDaten.Tables[_SuFHistoryKontrollArtenZuKontrollArten]; } }



        /// <summary>
        /// Liefert alle Daten für das Weblayer.
        /// </summary>
        /// <param name="param"></param>
        void IDataLib.GetDaten(string[] param)
        {
        }

        public void GetDaten()
        {
            // alle tabellen ähnlich wie in metadaten holen (wegen primarykey und tableschema).
            DataTable dtTmp = GetAlleKontrollArten("KontrollArten");
            // The table is renamed, so it is known as KontrollArten in DsDaten whatever name the
            // query returned.
            dtTmp.TableName = "KontrollArten";
            addDsTable(dtTmp);

            // The history table holds rows for every inspection type; SetKontrollArt later narrows
            // only the view.
            DataTable dtTmp2 = addDsTable(_SuFHistoryKontrollArtenZuKontrollArten);

            mergeMetadatenToDsDaten();
        }

        /// <summary>
        /// Filtern der Historydaten anhand der Kontrollart.
        /// </summary>
        /// <param name="fk_KontrollArten">Guid der Kontrollart.</param>
        public void SetKontrollArt(Guid fk_KontrollArten)
        {
            // tabelle und tableview ändern.
            DataTable dtTmp = DtSuFHistoryKontrollArtenZuKontrollArten;
            // Only DefaultView is filtered; the table keeps all rows, and Update therefore still
            // saves changes for every inspection type. The Guid is compared as a quoted string.
            dtTmp.DefaultView.RowFilter = string.Format("FK_KontrollArten = '{0}'", fk_KontrollArten);
        }

        /// <summary>
        /// Alles updaten, nur Historydatan.
        /// </summary>
        public void Update()
        {
            // The data access object is created before the transaction, so a failure here needs no
            // rollback.
            IDataAccessObject da = getDataAccessObject(_SuFHistoryKontrollArtenZuKontrollArten, true);
            try
            {
                BeginnTran();
                da.Update(DsDaten.Tables[_SuFHistoryKontrollArtenZuKontrollArten]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
    }
}
