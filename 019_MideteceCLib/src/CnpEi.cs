/*
 * Fills a metadata DataSet with lookup tables for selection lists, loads one customer's CnpEi
 * record into DsDaten, and writes that table back inside a transaction. GetMetaDaten must run
 * first, because it creates the set that FillBerater, FillKontrollor and GetDatenHist later clear
 * and merge into when a single list is reloaded. Every list goes through AddLeerItem, so its first
 * row is a "---" placeholder keyed by Guid.Empty. FillBerater(null) takes its filter from the
 * loaded CnpEi row, so it depends on GetDaten having run.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class CnpEi : eCDataLib, IDataLib
    {
        #region Metadaten
        /// <summary>
        /// This field is static, so the metadata stored through the _DsMeta override is shared by
        /// all CnpEi instances and replaced for all of them by each GetMetaDaten call.
        /// </summary>
        private static DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get
            {
                return CnpEi._dsMeta;
            }
            set
            {
                CnpEi._dsMeta = value;
            }
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
                IDataAccessObject daoVermittler = getDataAccessObject("VermittlerPerson");
                DataTable dtVermittler = daoVermittler.GetDatenSuche(new string[1]);
                AddLeerItem(dtVermittler, "Name");
                dtVermittler.TableName = "hilVermittler";
                ds.Tables.Add(dtVermittler);
                DataTable dtKontrollstellen = GetAlleKontrollstellen("AlleKontrollstellen");
                AddLeerItem(dtKontrollstellen, "Bezeichnung");
                ds.Tables.Add(dtKontrollstellen);
                // The copy is made after AddLeerItem, so the second table holds the same rows,
                // placeholder included, as an independent table under its own name.
                DataTable dtKontrollstellen2 = dtKontrollstellen.Copy();
                dtKontrollstellen2.TableName = "AlleKontrollstellen2";
                ds.Tables.Add(dtKontrollstellen2);
                IDataAccessObject daoTierarzt = getDataAccessObject("PersonZuGruppeCmb");
                DataTable dtTierarzt = daoTierarzt.GetDaten(new string[] { "Tierarzt", null });
                dtTierarzt.TableName = "hilTierarzt";
                AddLeerItem(dtTierarzt, "Name");
                ds.Tables.Add(dtTierarzt);
                IDataAccessObject daoAbferkelring = getDataAccessObject("PersonZuGruppeCmb");
                DataTable dtAbferkelring = daoAbferkelring.GetDaten(new string[] { "Abferkelring", null });
                dtAbferkelring.TableName = "hilAbferkelring";
                AddLeerItem(dtAbferkelring, "Name");
                ds.Tables.Add(dtAbferkelring);
                ds.Tables.Add(GetHilfsDatenLeer("SGDStatus", eCDataLib.StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("ProduktionsformOELN", eCDataLib.StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("Abrechnungskreis", eCDataLib.StDeletedRow.Show));
                // The dependent lists and the history are first loaded with the Guid.Empty string
                // as filter, so their tables exist before the public methods refill them with a
                // real key.
                FillBerater(Guid.Empty.ToString());
                FillKontrollor(Guid.Empty.ToString());
                GetDatenHist(Guid.Empty.ToString(), "hilHistory");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Puts a placeholder row first. The rows are set aside in a copy and dt is emptied. A row
        /// with Guid.Empty in column 0 and "---" in spalte is added, then the saved rows are
        /// imported after it. Later columns are made nullable and writable because the placeholder
        /// leaves them unset. Example: rows A, B come back as ---, A, B.
        /// </summary>
        private void AddLeerItem(DataTable dt, string spalte)
        {
            DataTable dtCopy = dt.Copy();
            dt.Clear();
            DataRow row = dt.NewRow();
            row[0] = Guid.Empty;
            for (int i = 1; i < dt.Columns.Count; i++)
            {
                dt.Columns[i].AllowDBNull = true;
                dt.Columns[i].ReadOnly = false;
            }
            row[spalte] = "---";
            dt.Rows.Add(row);
            foreach (DataRow r in dtCopy.Rows)
                dt.ImportRow(r);
        }

        /// <summary>
        /// Clears hilKontrollorZuKontrollstelle and merges the rows for the given key into it, or
        /// adds the table if it is absent. An empty string is sent as the Guid.Empty string; null
        /// is passed on unchanged.
        /// </summary>
        public void FillKontrollor(string pk_Kontrollstelle)
        {
            IDataAccessObject dao = getDataAccessObject("KontrollorZuKSt");
            if (DsMeta.Tables.Contains("hilKontrollorZuKontrollstelle"))
            {
                DsMeta.Tables["hilKontrollorZuKontrollstelle"].Clear();
            }
            DataTable dtKontrollor;
            if (pk_Kontrollstelle == "")
            {
                pk_Kontrollstelle = Guid.Empty.ToString();
            }
            dtKontrollor = dao.GetDaten(new string[] { pk_Kontrollstelle });
            dtKontrollor.TableName = "hilKontrollorZuKontrollstelle";
            AddLeerItem(dtKontrollor, "Name");
            DsMeta.Merge(dtKontrollor);
        }

        /// <summary>
        /// Reloads hilBeraterZuVermittler the same way. A null key becomes FK_Vermittler of the
        /// first CnpEi row in DsDaten, or stays null when there is no such row. An empty string is
        /// not replaced.
        /// </summary>
        public void FillBerater(string pk_PersonVermittler)
        {
            if (pk_PersonVermittler == null)
                SetDefaultVermittler(out pk_PersonVermittler);
            IDataAccessObject dao = getDataAccessObject("BeraterZuVermittler");
            if (DsMeta.Tables.Contains("hilBeraterZuVermittler"))
            {
                DsMeta.Tables["hilBeraterZuVermittler"].Clear();
            }
            DataTable dt = dao.GetDatenSuche(new string[] { pk_PersonVermittler });
            dt.TableName = "hilBeraterZuVermittler";
            AddLeerItem(dt, "BeraterName");
            DsMeta.Merge(dt);
        }
        #endregion

        #region Daten holen
        public void GetDaten(string fk_kunde, string rowStateID)
        {
            GetDaten(new string[] { fk_kunde, rowStateID });
        }

        /// <summary>
        /// Clearing an existing table of that name first keeps history rows of an earlier key from
        /// surviving the merge.
        /// </summary>
        public void GetDatenHist(string fk_kunde, string tableName)
        {
            IDataAccessObject dao = getDataAccessObject("CnpEiHist");
            DataTable dt = dao.GetDaten(new string[] { fk_kunde });
            dt.TableName = tableName;
            if (DsMeta.Tables.Contains(tableName))
                DsMeta.Tables[tableName].Clear();
            DsMeta.Merge(dt);
        }

        /// <summary>
        /// Replaces DsDaten with the CnpEi rows for param. The returned table must be named CnpEi,
        /// because it is found by that name. If no rows come back and param[0] is a real key (not
        /// null and not the Guid.Empty string), a new row is added with a fresh key, that customer,
        /// RowStateID 0, the user and the current time. In that case param[0] must parse as a Guid,
        /// and the row, left in the Added state, is inserted by the next Update.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject dao = getDataAccessObject("CnpEi");
                ds.Tables.Add(dao.GetDaten(param));
                DataTable table = ds.Tables["CnpEi"];
                if ((table.Rows.Count == 0) && (param[0] != null) && (param[0] != Guid.Empty.ToString()))
                {
                    DataRow row = table.NewRow();
                    row[0] = Guid.NewGuid();
                    row["FK_Kunde"] = new Guid(param[0]);
                    row["RowStateID"] = 0;
                    row["FK_User"] = User;
                    row["TimeStamp"] = DateTime.Now;
                    table.Rows.Add(row);
                }
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// Saves the CnpEi table between BeginnTran and CommitTran. On any failure the transaction
        /// is rolled back and the exception is passed on.
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("CnpEi", true);
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables["CnpEi"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
        #endregion

        #region Sonstige Methoden

        private void SetDefaultVermittler(out string pk_PersonVermittler)
        {
            pk_PersonVermittler = null;
            if (pk_PersonVermittler == null && DsDaten.Tables.Contains("CnpEi")
                && DsDaten.Tables["CnpEi"].Rows.Count > 0)
            {
                pk_PersonVermittler = DsDaten.Tables["CnpEi"].Rows[0]["FK_Vermittler"].ToString();
            }
        }
        #endregion
    }
}
