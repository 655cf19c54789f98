/*
 * Prepares lookup tables for selection lists in a metadata DataSet, loads a customer's CnpKalb
 * record into DsDaten, and saves it within a transaction. GetMetaDaten has to come first: it
 * creates the metadata set, which FillBerater, FillKontrollor and GetDatenHist later refresh table
 * by table by clearing and merging. Each list is led by a "---" row keyed by Guid.Empty, added by
 * AddLeerItem. FillBerater with null reads its key from the loaded record, so GetDaten must run
 * before it.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class CnpKalb : eCDataLib, IDataLib
    {
        #region Metadaten
        /// <summary>
        /// This is a static field, so all CnpKalb instances share one metadata set, and each
        /// GetMetaDaten call replaces it for all of them.
        /// </summary>
        private static DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get
            {
                return CnpKalb._dsMeta;
            }
            set
            {
                CnpKalb._dsMeta = value;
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
                // The copy is taken after the placeholder was inserted, so AlleKontrollstellen2
                // has the same rows, placeholder first, in a separate table.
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
                // Loading these with the Guid.Empty string gives their tables a place in the
                // metadata set before a real key is known.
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
        /// Moves the existing rows into a copy, clears dt, adds a row with Guid.Empty in column 0
        /// and "---" in spalte, then imports the copied rows after it. Columns from index 1 on are
        /// made nullable and writable, since the placeholder leaves them unset. Rows X, Y, Z
        /// therefore become ---, X, Y, Z.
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
        /// Replaces the content of hilKontrollorZuKontrollstelle with the rows for the given key,
        /// or adds the table if it is missing. "" is mapped to the Guid.Empty string; null is
        /// passed through.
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
        /// When the key is null, FK_Vermittler of the first CnpKalb row in DsDaten is used, or null
        /// if none exists. The table is then cleared and refilled through a merge.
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
        /// <summary>
        /// Builds the parameter array with the customer key first, the position GetDaten(string[])
        /// checks.
        /// </summary>
        public void GetDaten(string fk_kunde, string rowStateID)
        {
            GetDaten(new string[] { fk_kunde, rowStateID });
        }

        public void GetDatenHist(string fk_kunde, string tableName)
        {
            // Reads the history for fk_kunde. Clearing the existing table first keeps rows from an
            // earlier key out of the merge.
            IDataAccessObject dao = getDataAccessObject("CnpKalbHist");
            DataTable dt = dao.GetDaten(new string[] { fk_kunde });
            dt.TableName = tableName;
            if (DsMeta.Tables.Contains(tableName))
                DsMeta.Tables[tableName].Clear();
            DsMeta.Merge(dt);
        }

        /// <summary>
        /// Loads the CnpKalb rows for param into DsDaten. The table is looked up by the name
        /// CnpKalb. If nothing is found and param[0] holds a key other than null or the Guid.Empty
        /// string, a new row is created for that customer, which then has to parse as a Guid.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject dao = getDataAccessObject("CnpKalb");
                ds.Tables.Add(dao.GetDaten(param));
                DataTable table = ds.Tables["CnpKalb"];
                if ((table.Rows.Count == 0) && (param[0] != null) && (param[0] != Guid.Empty.ToString()))
                {
                    DataRow row = table.NewRow();
                    row[0] = Guid.NewGuid();
                    row["FK_Kunde"] = new Guid(param[0]);
                    row["RowStateID"] = 0;
                    row["FK_User"] = User;
                    row["TimeStamp"] = DateTime.Now;
                    // Unlike TimeStamp, TimeStampAnl is only set here, when the record is created.
                    row["TimeStampAnl"] = DateTime.Now;
                    table.Rows.Add(row);
                }
                // DsDaten is emptied before the merge so no rows of a previous customer remain.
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
        /// Saves the CnpKalb table between BeginnTran and CommitTran. A failure rolls back and
        /// rethrows.
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("CnpKalb", true);
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables["CnpKalb"]);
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
        /// Returns FK_Vermittler of the first loaded CnpKalb row as a string, or null when that
        /// table is absent or has no rows.
        /// </summary>
        private void SetDefaultVermittler(out string pk_PersonVermittler)
        {
            pk_PersonVermittler = null;
            if (pk_PersonVermittler == null && DsDaten.Tables.Contains("CnpKalb")
                && DsDaten.Tables["CnpKalb"].Rows.Count > 0)
            {
                pk_PersonVermittler = DsDaten.Tables["CnpKalb"].Rows[0]["FK_Vermittler"].ToString();
            }
        }
        #endregion
    }
}
