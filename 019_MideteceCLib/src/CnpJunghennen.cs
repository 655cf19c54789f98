/*
 * Builds the lookup tables for selection lists in a shared metadata DataSet, loads the
 * CnpJunghennen record of one customer into DsDaten, and saves it in a transaction. The order of
 * calls matters. GetMetaDaten creates the metadata set, and FillBerater, FillKontrollor and
 * GetDatenHist then replace single tables in it by clearing and merging. AddLeerItem gives every
 * list a leading "---" row keyed by Guid.Empty. Passing null to FillBerater only finds a filter
 * after GetDaten has filled DsDaten.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class CnpJunghennen : eCDataLib, IDataLib
    {
        #region Metadaten
        /// <summary>
        /// Because the field is static, every CnpJunghennen instance reads and replaces the same
        /// metadata set through the _DsMeta override.
        /// </summary>
        private static DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get
            {
                return CnpJunghennen._dsMeta;
            }
            set
            {
                CnpJunghennen._dsMeta = value;
            }
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
                IDataAccessObject daoVermittler = getDataAccessObject("VermittlerPerson");
                // An array of length one passes a single null search parameter.
                DataTable dtVermittler = daoVermittler.GetDatenSuche(new string[1]);
                AddLeerItem(dtVermittler, "Name");
                dtVermittler.TableName = "hilVermittler";
                ds.Tables.Add(dtVermittler);
                DataTable dtKontrollstellen = GetAlleKontrollstellen("AlleKontrollstellen");
                AddLeerItem(dtKontrollstellen, "Bezeichnung");
                ds.Tables.Add(dtKontrollstellen);
                DataTable dtKontrollstellen2 = dtKontrollstellen.Copy();
                dtKontrollstellen2.TableName = "AlleKontrollstellen2";
                ds.Tables.Add(dtKontrollstellen2);
                IDataAccessObject daoTierarzt = getDataAccessObject("PersonZuGruppeCmb");
                DataTable dtTierarzt = daoTierarzt.GetDaten(new string[] { "Tierarzt", null });
                dtTierarzt.TableName = "hilTierarzt";
                AddLeerItem(dtTierarzt, "Name");
                ds.Tables.Add(dtTierarzt);
                // Tierarzt and Abferkelring are read through the same data access key and differ
                // only in the first parameter. Each table is renamed and given its placeholder
                // before it is added.
                IDataAccessObject daoAbferkelring = getDataAccessObject("PersonZuGruppeCmb");
                DataTable dtAbferkelring = daoAbferkelring.GetDaten(new string[] { "Abferkelring", null });
                dtAbferkelring.TableName = "hilAbferkelring";
                AddLeerItem(dtAbferkelring, "Name");
                ds.Tables.Add(dtAbferkelring);
                ds.Tables.Add(GetHilfsDatenLeer("SGDStatus", eCDataLib.StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("ProduktionsformOELN", eCDataLib.StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("Abrechnungskreis", eCDataLib.StDeletedRow.Show));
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
        /// Rebuilds dt with a "---" row in front. The rows are kept in a copy, dt is cleared, the
        /// placeholder (Guid.Empty in column 0, "---" in spalte) is added, and the kept rows are
        /// imported behind it. Example: three rows in gives four rows out, the placeholder first.
        /// </summary>
        private void AddLeerItem(DataTable dt, string spalte)
        {
            DataTable dtCopy = dt.Copy();
            dt.Clear();
            DataRow row = dt.NewRow();
            row[0] = Guid.Empty;
            // Column 0 is skipped because it receives Guid.Empty. The remaining columns must
            // accept the nulls the placeholder leaves in them.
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
        /// Clears hilKontrollorZuKontrollstelle and merges the rows for the given key into it. An
        /// empty key is turned into the Guid.Empty string; null is not.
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
        /// A null key is replaced by FK_Vermittler of the first loaded CnpJunghennen row, or stays
        /// null if there is none. The old berater rows are then cleared and the new ones merged in.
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
        /// The existing table of that name is emptied before the merge so only the history of
        /// fk_kunde remains.
        /// </summary>
        public void GetDatenHist(string fk_kunde, string tableName)
        {
            IDataAccessObject dao = getDataAccessObject("CnpJunghennenHist");
            DataTable dt = dao.GetDaten(new string[] { fk_kunde });
            dt.TableName = tableName;
            if (DsMeta.Tables.Contains(tableName))
                DsMeta.Tables[tableName].Clear();
            DsMeta.Merge(dt);
        }

        /// <summary>
        /// When the lookup finds no row for a real customer key (not null and not the Guid.Empty
        /// string), a fresh row with a new key, RowStateID 0, the user and the current time is
        /// added for the next Update to insert. param[0] must then parse as a Guid. The table must
        /// come back named CnpJunghennen.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject dao = getDataAccessObject("CnpJunghennen");
                ds.Tables.Add(dao.GetDaten(param));
                DataTable table = ds.Tables["CnpJunghennen"];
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
                // DsDaten is emptied first so rows of a previously loaded customer do not remain
                // beside the new ones.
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
        /// The write runs between BeginnTran and CommitTran. Any exception rolls the transaction
        /// back and is rethrown.
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("CnpJunghennen", true);
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables["CnpJunghennen"]);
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

        /// <summary>
        /// Yields FK_Vermittler of the first CnpJunghennen row as a string, or null when that table
        /// is missing or empty.
        /// </summary>
        private void SetDefaultVermittler(out string pk_PersonVermittler)
        {
            pk_PersonVermittler = null;
            if (pk_PersonVermittler == null && DsDaten.Tables.Contains("CnpJunghennen")
                && DsDaten.Tables["CnpJunghennen"].Rows.Count > 0)
            {
                pk_PersonVermittler = DsDaten.Tables["CnpJunghennen"].Rows[0]["FK_Vermittler"].ToString();
            }
        }
        #endregion
    }
}
