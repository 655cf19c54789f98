/*
 * Loads and saves the CnpPoulet record of one customer together with its lookup tables.
 * GetMetaDaten fills the shared DsMeta; the person and Kontrollstellen lists get a "---" first row
 * from AddLeerItem. It then creates hilBeraterZuVermittler, hilKontrollorZuKontrollstelle and
 * hilHistory with the empty-GUID key. FillBerater, FillKontrollor and GetDatenHist later refill
 * those tables by clearing them and merging. GetDaten adds a starter row when a real customer has
 * none, and Update saves the table inside a transaction.
 */
using System;
using IDataAccessLayerBase;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class CnpPoulet : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get
            { return _dsMeta; }
            set
            { _dsMeta = value; }
        }

        public CnpPoulet()
        {
        }
        public override void GetMetaDaten()
        {

            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
                IDataAccessObject dao;

                dao = getDataAccessObject("VermittlerPerson");
                DataTable hilVermittler = dao.GetDatenSuche(new string[] { null });
                AddLeerItem(hilVermittler, "Name");
                hilVermittler.TableName = "hilVermittler";
                ds.Tables.Add(hilVermittler);

                DataTable k = GetAlleKontrollstellen("AlleKontrollstellen");
                AddLeerItem(k, "Bezeichnung");
                ds.Tables.Add(k);
                // A DataTable can be in only one DataSet, so the second list is a separate copy
                // under its own name; it already contains the "---" row.
                DataTable hilKontrollstellen2 = k.Copy();
                hilKontrollstellen2.TableName = "AlleKontrollstellen2";
                ds.Tables.Add(hilKontrollstellen2);
                dao = getDataAccessObject("PersonZuGruppeCmb");
                DataTable hilTA = dao.GetDaten(new string[] { "Tierarzt", null });
                hilTA.TableName = "hilTierarzt";
                AddLeerItem(hilTA, "Name");
                ds.Tables.Add(hilTA);

                dao = getDataAccessObject("PersonZuGruppeCmb");
                DataTable hilAR = dao.GetDaten(new string[] { "Abferkelring", null });
                hilAR.TableName = "hilAbferkelring";
                AddLeerItem(hilAR, "Name");
                ds.Tables.Add(hilAR);


                ds.Tables.Add(GetHilfsDatenLeer("SGDStatus", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("ProduktionsformOELN", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("Abrechnungskreis", StDeletedRow.Show));

                // Running the fill methods with the empty-GUID key creates their tables in DsMeta,
                // so later calls with real keys find them through Tables.Contains and clear them
                // before merging.
                Guid temp = Guid.Empty;
                FillBerater(temp.ToString());
                temp = Guid.Empty;
                FillKontrollor(temp.ToString());

                temp = Guid.Empty;
                GetDatenHist(temp.ToString(), "hilHistory");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #region hilfsmethoden

        /// <summary>
        /// Puts a placeholder row first: the rows are copied aside, the table is emptied, a row
        /// with Guid.Empty in column 0 and "---" in spalte is added, and the copies are imported
        /// after it, so rows A, B become ---, A, B.
        /// </summary>
        private void AddLeerItem(DataTable dt, string spalte)
        {
            DataTable dtCopy = dt.Copy();
            dt.Clear();
            DataRow dr = dt.NewRow();
            dr[0] = Guid.Empty;

            // Column 0 is skipped; the other columns are made nullable and writable so the
            // placeholder can leave them empty and still set spalte.
            for (int i = 1; i < dt.Columns.Count; i++)
            {
                dt.Columns[i].AllowDBNull = true;
                dt.Columns[i].ReadOnly = false;
            }

            dr[spalte] = "---";
            dt.Rows.Add(dr);

            foreach (DataRow row in dtCopy.Rows)
                dt.ImportRow(row);
        }

        public void FillKontrollor(string pk_Kontrollstelle)
        {
            IDataAccessObject dao = getDataAccessObject("KontrollorZuKSt");
            if (DsMeta.Tables.Contains("hilKontrollorZuKontrollstelle"))
            {
                DsMeta.Tables["hilKontrollorZuKontrollstelle"].Clear();
            }

            DataTable k;
            // An empty key becomes the empty-GUID string; null is passed on unchanged.
            if (pk_Kontrollstelle == "")
            {
                Guid temp = Guid.Empty;
                pk_Kontrollstelle = temp.ToString();
            }

            k = dao.GetDaten(new string[] { pk_Kontrollstelle });
            k.TableName = "hilKontrollorZuKontrollstelle";
            AddLeerItem(k, "Name");
            DsMeta.Merge(k);
        }

        public void FillBerater(string pk_PersonVermittler)
        {
            // Only null triggers the lookup of the loaded record's FK_Vermittler; an empty string
            // is queried as it is.
            if (pk_PersonVermittler == null)
                SetDefaultVermittler(ref pk_PersonVermittler);
            IDataAccessObject dao = getDataAccessObject("BeraterZuVermittler");
            if ( DsMeta.Tables.Contains("hilBeraterZuVermittler") )
            {
                DsMeta.Tables["hilBeraterZuVermittler"].Clear();
            }
            DataTable k = dao.GetDatenSuche(new string[] { pk_PersonVermittler });
            k.TableName = "hilBeraterZuVermittler";
            AddLeerItem(k, "BeraterName");
            DsMeta.Merge(k);
        }

        #endregion

        #region history

        public void GetDaten(string fk_kunde, string rowStateID)
        {
            GetDaten(new string[] { fk_kunde, rowStateID });
        }
        public void GetDatenHist(string fk_kunde, string tableName)
        {
            IDataAccessObject dao = getDataAccessObject("CnpPouletHist");
            DataTable neu = dao.GetDaten(new string[] { fk_kunde });
            neu.TableName = tableName;
            // Clearing a same-named table before the merge keeps rows of an earlier key from
            // staying in it.
            if (DsMeta.Tables.Contains(tableName)) DsMeta.Tables[tableName].Clear();
            DsMeta.Merge(neu);
        }

        #endregion

        #region daten
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject dao;
                dao = getDataAccessObject("CnpPoulet");
                ds.Tables.Add(dao.GetDaten(param));
                // The loaded table must be named CnpPoulet; otherwise dt is null and the row check
                // throws.
                DataTable dt = ds.Tables["CnpPoulet"];
                // A starter row is added only for a real key: no rows, and param[0] neither null
                // nor the empty-GUID string. The Guid constructor then needs param[0] in Guid
                // form.
                if (dt.Rows.Count == 0 && param[0] != null && param[0] != Guid.Empty.ToString())
                {
                    DataRow dr = dt.NewRow();
                    dr[0] = System.Guid.NewGuid();
                    dr["FK_Kunde"] = new System.Guid(param[0]);
                    dr["RowStateID"] = 0;
                    dr["FK_User"] = User;
                    dr["TimeStamp"] = System.DateTime.Now;
                    dr["TimeStampAnl"] = System.DateTime.Now;
                    dt.Rows.Add(dr);
                }

                // Clearing before the merge keeps rows from an earlier GetDaten call out of
                // DsDaten.
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            // Fetched before the try, so a failure here happens before any transaction begins and
            // skips RollBackTran.
            IDataAccessObject dao = getDataAccessObject("CnpPoulet", true);
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables["CnpPoulet"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        private void SetDefaultVermittler(ref string pk_PersonVermittler)
        {
            // Falls back to the first CnpPoulet row only when GetDaten has loaded one; otherwise
            // the key stays null. A DBNull FK_Vermittler becomes an empty string through ToString.
            if (pk_PersonVermittler == null && DsDaten.Tables.Contains("CnpPoulet") && DsDaten.Tables["CnpPoulet"].Rows.Count > 0)
            {
                pk_PersonVermittler = DsDaten.Tables["CnpPoulet"].Rows[0]["FK_Vermittler"].ToString();
            }
        }

        #endregion
    }
}
