/*
 * Edits one CnpKaninchen record per customer and supplies the lookup tables around it.
 * GetMetaDaten fills the class-wide static meta DataSet with lookup tables, several of them
 * starting with a "---" row keyed Guid.Empty. It then creates the dependent Berater, Kontrollor
 * and history tables with Guid.Empty, and FillBerater, FillKontrollor and GetDatenHist later
 * refill those tables for a real key. GetDaten loads the record into DsDaten, adding a new row
 * when the customer has none yet, and Update saves it in a transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    #region OO.eCLib.CnpKaninchen

    public class CnpKaninchen : eCDataLib, IDataLib
    {
        #region Deklarationen

        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            set { _dsMeta = value; }
            get { return _dsMeta; }
        }

        #endregion Deklarationen

        #region Construction

        public CnpKaninchen()
        {
        }

        #endregion Construction

        #region Interface IDataLib

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;


            IDataAccessLayerBase.IDataAccessObject objMindestTierProLP = getDataAccessObject("VermittlerPerson");
            DataTable dt = objMindestTierProLP.GetDatenSuche(new String[] { null });
            AddLeerItem(dt, "Name");
            dt.TableName = "hilVermittler";
            ds.Tables.Add(dt);

            DataTable dt2 = GetAlleKontrollstellen("AlleKontrollstellen");
            AddLeerItem(dt2, "Bezeichnung");
            ds.Tables.Add(dt2);

            // Copied after AddLeerItem, so the second Kontrollstellen table also starts with the
            // "---" row; the new name lets both tables live in one DataSet.
            DataTable dt3 = dt2.Copy();
            dt3.TableName = "AlleKontrollstellen2";
            ds.Tables.Add(dt3);

            IDataAccessLayerBase.IDataAccessObject objPersonZuGruppe = getDataAccessObject("PersonZuGruppeCmb");
            DataTable dt4 = objPersonZuGruppe.GetDaten(new string[] { "Tierarzt", null });
            dt4.TableName = "hilTierarzt";
            AddLeerItem(dt4, "Name");
            ds.Tables.Add(dt4);

            ds.Tables.Add(GetHilfsDatenLeer("SGDStatus", eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDatenLeer("ProduktionsformOELN", eCDataLib.StDeletedRow.Show));

            // Creates the Berater, Kontrollor and hilHistory tables once with Guid.Empty as key,
            // so they exist before any record is chosen.
            Guid emptyGuid = Guid.Empty;
            FillBerater(emptyGuid.ToString());
            emptyGuid = Guid.Empty;
            FillKontrollor(emptyGuid.ToString());
            emptyGuid = Guid.Empty;
            GetDatenHist(emptyGuid.ToString(), "hilHistory");
        }


        /// <summary>
        /// Puts a placeholder row first. The rows are kept in a copy and the table is emptied, then
        /// a row with Guid.Empty in column 0 and "---" in spalte is added, and the saved rows are
        /// imported behind it. Columns after the first become nullable and writable so the
        /// placeholder can stay empty there. Example: rows A, B become ---, A, B.
        /// </summary>
        private void AddLeerItem(DataTable dt, string spalte)
        {
            DataTable dtNew = dt.Copy();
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
            foreach (DataRow r in dtNew.Rows)
                dt.ImportRow(r);
        }

        public void FillKontrollor(string pk_Kontrollstelle)
        {
            IDataAccessLayerBase.IDataAccessObject objDtTable = getDataAccessObject("KontrollorZuKSt");

            // Existing rows are cleared first, because Merge alone would keep rows of the previous
            // Kontrollstelle.
            if (DsMeta.Tables.Contains("hilKontrollorZuKontrollstelle"))
            {
                DsMeta.Tables["hilKontrollorZuKontrollstelle"].Clear();
            }

            DataTable dt;
            // An empty string is replaced by Guid.Empty before the query; null is passed through
            // unchanged.
            if (pk_Kontrollstelle == "")
            {
                pk_Kontrollstelle = Guid.Empty.ToString();
            }
            dt = objDtTable.GetDaten(new string[] { pk_Kontrollstelle });
            dt.TableName = "hilKontrollorZuKontrollstelle";
            AddLeerItem(dt, "Name");
            DsMeta.Merge(dt);
        }

        public void FillBerater(string pk_PersonVermittler)
        {
            // A null key falls back to FK_Vermittler of the first loaded CNPKaninchen row; if no
            // such row is loaded it stays null.
            if (pk_PersonVermittler == null)
            {
                SetDefaultVermittler(ref pk_PersonVermittler);
            }
            IDataAccessLayerBase.IDataAccessObject objDtTable = getDataAccessObject("BeraterZuVermittler");

            if (DsMeta.Tables.Contains("hilBeraterZuVermittler"))
            {
                DsMeta.Tables["hilBeraterZuVermittler"].Clear();
            }

            DataTable dt;
            dt = objDtTable.GetDatenSuche(new string[] { pk_PersonVermittler });
            dt.TableName = "hilBeraterZuVermittler";
            AddLeerItem(dt, "BeraterName");
            DsMeta.Merge(dt);
        }

        public void GetDaten(string fk_kunde, string rowStateID)
        {
            GetDaten(new string[] { fk_kunde, rowStateID });
        }

        public void GetDatenHist(string fk_kunde, string tableName)
        {
            IDataAccessLayerBase.IDataAccessObject objHist = getDataAccessObject("CnpKaninchenHist");
            DataTable hist = objHist.GetDaten(new string[] { fk_kunde });
            hist.TableName = tableName;
            if(DsMeta.Tables.Contains(tableName))
                DsMeta.Tables[tableName].Clear();
            DsMeta.Merge(hist);
        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                    IDataAccessLayerBase.IDataAccessObject objDataLayer = getDataAccessObject("CnpKaninchen");
                    ds.Tables.Add(objDataLayer.GetDaten(param));

                    DataTable dtCNPKaninchen = ds.Tables["CnpKaninchen"];
                    // A blank row is created only when nothing was found and param[0] is a
                    // non-empty key; it is in the Added state, so Update inserts it. param[0] must
                    // parse as a Guid, or new Guid throws.
                    if (dtCNPKaninchen.Rows.Count == 0 && param[0] != null && param[0] != Guid.Empty.ToString())
                    {
                        DataRow row = dtCNPKaninchen.NewRow();
                        row[0] = Guid.NewGuid();
                        row["FK_Kunde"] = new Guid(param[0]);
                        row["RowStateID"] = 0;
                        row["FK_User"] = this.User;
                        row["TimeStamp"] = DateTime.Now;
                        row["TimeStampAnl"] = DateTime.Now;
                        dtCNPKaninchen.Rows.Add(row);
                    }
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
            IDataAccessLayerBase.IDataAccessObject objDataLayer = getDataAccessObject("CnpKaninchen", true);
            try{
                BeginnTran();

                objDataLayer.Update(DsDaten.Tables["CnpKaninchen"]);

                CommitTran();
            }
            catch(Exception ex){
                RollBackTran();
                throw ex;
            }
        }

        #endregion Interface IDataLib
        private void SetDefaultVermittler(ref string pk_PersonVermittler)
        {
            if (pk_PersonVermittler == null && DsDaten.Tables.Contains("CNPKaninchen") && DsDaten.Tables["CNPKaninchen"].Rows.Count > 0)
            {
                pk_PersonVermittler = DsDaten.Tables["CNPKaninchen"].Rows[0]["FK_Vermittler"].ToString();
            }
        }
    }
    #endregion OO.eCLib.CnpKaninchen
}
