/*
 * Loads the goods rows of products with their certificate flags, plus history and quick-order
 * tables, and writes booking changes back in one transaction. GetDaten replaces all rows of
 * DsDaten, so GetDatenHist and AuftragZuKdnNr must be called after it. Update stamps every
 * modified row with one shared transaction id before writing. Update(bool) can first mark unbooked
 * certified rows as modified so they are written too.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using Midetec.ProzedurAdapter;
using System.ServiceModel;
using System.Linq;

namespace Midetec.eCLib
{
    /// <summary>
    /// Business-Klasse für eCertDataset Waren.xsd
    /// Wird von den Dataset-Classen referenziert.
    /// </summary>
    public class Waren : eCDataLib, IDataLib
    {
        #region DSMETA
        // Metadaten, die für die Laufzeit benötigt werden
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion


        #region CTOR
        public Waren()
        { }
        #endregion


        /// <summary>
        /// ruft die  GetMetaDaten-Methode der Basisklasse auf und metadaten setzen
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dWaren = DsMeta;
            try
            {
                dWaren.Tables.Add(this.GetHilfsDaten("WarenArten", StDeletedRow.Show));
            }
            catch (Exception x)
            {
                throw x;
            }
        }

        /// <summary>
        /// GetDaten anhand der mitgegebenen Indexe holen
        /// </summary>
        /// <param name="param">Indexes</param>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject obj =
                    this.getDataAccessObject("WarenVonProdukten");


                var warenVonProdukte = obj.GetDaten(param);

                ds.Tables.Add(warenVonProdukte);

                // Columns.Add with only a name creates a string column, so ZertInfo is DBNull on
                // every loaded row until the caller fills it.
                ds.Tables[0].Columns.Add("ZertInfo");

                // Clear empties every table of DsDaten, including hilHistoryWaren and
                // AZSchnellAuftrag, before the new rows are merged in.
                DsDaten.Clear();
                DsDaten.Merge(ds);

            }
            catch (Exception x)
            {
                throw x;
            }
        }

        public void GetDatenHist(string fk_kunde, string tableName, string fk_konzertSaison)
        {
            IDataAccessLayerBase.IDataAccessObject obj = this.getDataAccessObject("WarenVonProduktenHist");

            // Arguments go in the order customer, season, table name, which differs from this
            // method's parameter order.
            var dtHistory = obj.GetDaten(fk_kunde, fk_konzertSaison, tableName);

            dtHistory.TableName = "hilHistoryWaren";

            // The history table is cleared first, because Merge would otherwise keep rows of an
            // earlier customer or season.
            if(DsDaten.Tables.Contains("hilHistoryWaren"))
                DsDaten.Tables["hilHistoryWaren"].Clear();

            DsDaten.Merge(dtHistory);
        }

        /// <summary>
        /// Markiert auf Wunsch neu zu buchende, zertifizierte Zeilen als geändert
        /// und schreibt die Änderungen in die DB
        /// </summary>
        public void Update(bool setNewZertRowModified)
        {
            if (setNewZertRowModified)
            {
                foreach (DataRow row in DsDaten.Tables[0].Rows)
                {
                    // The Unchanged test comes first, so the bool casts only run on such rows and
                    // SetModified is only called where the row state allows it. Example: a row
                    // with Buchen true, zertifiziert true and GeBucht false turns Modified; with
                    // GeBucht true the row stays Unchanged.
                    if (row.RowState == DataRowState.Unchanged && (bool)row["Buchen"] && (bool)row["zertifiziert"] && !(bool)row["GeBucht"])
                    {
                        row.SetModified();
                    }
                }
            }

            // Marking must come before Update, whose loop only stamps rows already in the Modified
            // state.
            Update();
        }

        /// <summary>
        /// Änderungen in die DB schreiben
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject obj = this.getDataAccessObject("WarenVonProdukten", true);
            try
            {

                //// Transaktions Guid setzen
                Guid transaktionID = Guid.NewGuid();
                // One id is created per call and written into every Modified row, so all rows of a
                // single save share it; Added and Deleted rows get none.
                foreach (DataRow row in DsDaten.Tables[0].Rows)
                {
                    if (row.RowState == DataRowState.Modified)
                    {
                        row.BeginEdit();
                        row["TransaktionID"] = transaktionID;
                        row.EndEdit();
                    }
                }

                BeginnTran();

                obj.BatchSize = 1; // FIX: Trigger sind unbefriedigend

                // alle Zeilen auf einmal updaten
                obj.Update(DsDaten.Tables[0]);                
                CommitTran();
            }
            catch (Exception x)
            {
                RollBackTran();

                throw x;
            }
        }


        #region

        public void AuftragZuKdnNr(string kundenNr)
        {
            bool res = true;
            // Aktuell vorhandene Daten prüfen
            if ((DsDaten.Tables.Contains("AZSchnellAuftrag")) &&
                DsDaten.Tables["AZSchnellAuftrag"].Rows.Count > 0)
            {
                // Only the first cached row is checked, ignoring case. A cache for "ab12" asked
                // for "AB12" is kept; asked for "AB13", it is cleared and reloaded.
                if (DsDaten.Tables["AZSchnellAuftrag"].Rows[0]["KundenNr"].ToString().ToLower() == kundenNr.ToLower())
                    res = false;
                else
                    DsDaten.Tables["AZSchnellAuftrag"].Clear();
            }

            if (res)
            {
                IDataAccessLayerBase.IDataAccessObject obj =
                    this.getDataAccessObject("AZSchnellAuftrag");


                DataTable dtWareUp = obj.GetDaten(kundenNr);

                // vorhandene DataSets nicht löschen, werden noch (wieder) benötigt
                DsDaten.Merge(dtWareUp);
            }
        }
        #endregion

    }
}
