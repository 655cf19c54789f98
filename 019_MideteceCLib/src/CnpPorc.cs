/*
 * Collects lookup tables for selection lists in a metadata DataSet, loads the CnpPorc record of
 * one customer into DsDaten, and writes it back in a transaction. GetMetaDaten creates the
 * metadata set and must precede FillBerater, FillKontrollor and GetDatenHist, which clear one
 * table there and merge fresh rows into it. AddLeerItem places a "---" row keyed by Guid.Empty at
 * the top of each list. FillBerater called with null derives its key from data GetDaten loaded.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class CnpPorc : eCDataLib, IDataLib
    {
        #region Metadaten
        /// <summary>
        /// Static storage means every CnpPorc instance works on the same metadata set, and each
        /// GetMetaDaten call replaces it for all of them.
        /// </summary>
        private static DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get
            {
                return CnpPorc._dsMeta;
            }
            set
            {
                CnpPorc._dsMeta = value;
            }
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
                IDataAccessObject daoVermittler = getDataAccessObject("VermittlerPerson");
                // A one-element array hands the search a single null parameter.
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
                // Both person lists use the same data access key with a different group name as
                // first parameter. Each table is renamed and gets its placeholder before being
                // added.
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
        /// Saves the rows in a copy, empties dt, inserts a row with Guid.Empty in column 0 and
        /// "---" in spalte, and re-imports the saved rows behind it. Columns 1 onward are made
        /// nullable and writable so the mostly empty placeholder can be added. Example: two rows in
        /// gives ---, then the two rows.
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
        /// Refreshes hilKontrollorZuKontrollstelle by clearing it and merging the rows for the key,
        /// or adds it if absent. An empty key is sent as the Guid.Empty string; null is not mapped.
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
        /// A null key is taken from the loaded record through SetDefaultVermittler and may remain
        /// null. The berater table is then cleared and merged anew.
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
        /// Clearing before the merge leaves only the history rows of fk_kunde in tableName.
        /// </summary>
        public void GetDatenHist(string fk_kunde, string tableName)
        {
            IDataAccessObject dao = getDataAccessObject("CnpPorcHist");
            DataTable dt = dao.GetDaten(new string[] { fk_kunde });
            dt.TableName = tableName;
            if (DsMeta.Tables.Contains(tableName))
                DsMeta.Tables[tableName].Clear();
            DsMeta.Merge(dt);
        }

        /// <summary>
        /// Fills DsDaten with the CnpPorc rows for param. The returned table must be named CnpPorc.
        /// With no rows and a real customer key in param[0] (not null, not the Guid.Empty string),
        /// a new row is added with a fresh key, RowStateID 0, the user and the time. param[0] must
        /// then parse as a Guid, and the Added row is inserted on Update.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject dao = getDataAccessObject("CnpPorc");
                ds.Tables.Add(dao.GetDaten(param));
                DataTable table = ds.Tables["CnpPorc"];
                if ((table.Rows.Count == 0) && (param[0] != null) && (param[0] != Guid.Empty.ToString()))
                {
                    DataRow row = table.NewRow();
                    row[0] = Guid.NewGuid();
                    row["FK_Kunde"] = new Guid(param[0]);
                    row["RowStateID"] = 0;
                    row["FK_User"] = User;
                    row["TimeStamp"] = DateTime.Now;
                    // TimeStampAnl is set only when the record is created here, alongside
                    // TimeStamp.
                    row["TimeStampAnl"] = DateTime.Now;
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
        /// Writes the CnpPorc table inside BeginnTran and CommitTran. On error the transaction is
        /// rolled back and the exception rethrown.
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("CnpPorc", true);
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables["CnpPorc"]);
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
        /// Gives FK_Vermittler of the first row of the loaded table as a string, or null when the
        /// table is missing or empty.
        /// </summary>
        private void SetDefaultVermittler(out string pk_PersonVermittler)
        {
            pk_PersonVermittler = null;
            if (pk_PersonVermittler == null && DsDaten.Tables.Contains("CNPPorc")
                && DsDaten.Tables["CNPPorc"].Rows.Count > 0)
            {
                pk_PersonVermittler = DsDaten.Tables["CNPPorc"].Rows[0]["FK_Vermittler"].ToString();
            }
        }
        #endregion
    }
}
