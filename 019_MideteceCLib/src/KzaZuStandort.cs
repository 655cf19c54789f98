/*
 * Handles KzaZuStandort records: their history, a list built up by barcode scans, and lookups into
 * the AktAlleStandorte rows. GetMetaDaten loads those rows into the metadata as
 * hilAktAlleStandorte, which the GetAktStandort methods search by primary key. GetDaten loads the
 * history and creates an empty KzaZuStandort table with the same columns for new rows, which
 * Update saves. Each scan method appends a found record to KzaZuStandortSuche unless its
 * FK_KonZertSammelauftrag is already there, and UpdateKzaZuStandort saves that table.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;


namespace Midetec.eCLib
{
    public class KzaZuStandort : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
        public KzaZuStandort()
        {
           
        }
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("AktAlleStandorte");
            DataTable dt = da.GetDaten();
            // The lookups below read DsMeta.Tables["hilAktAlleStandorte"], and Rows.Find there
            // needs that table to have a primary key.
            dt.TableName = "hil" + dt.TableName;
            DsMeta.Merge(dt);
        }

        public void GetDaten(string[] param)
        {
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("KzaZuStandort");
            DataTable dt = da.GetDaten(param);
            // Renamed so the history lands in its own table; old history rows are cleared first so
            // that a reload replaces them.
            dt.TableName = "KzaZuStandortHistory";
            if (DsDaten.Tables.Contains("KzaZuStandortHistory")) DsDaten.Tables["KzaZuStandortHistory"].Clear();
            DsDaten.Merge(dt);

            if (!DsDaten.Tables.Contains("KzaZuStandort"))
            {
                // Merge has already copied the rows into DsDaten, so clearing dt leaves the
                // history intact and yields an empty KzaZuStandort table with the same schema.
                // This happens only once.
                dt.Clear();
                dt.TableName = "KzaZuStandort";
                DsDaten.Merge(dt);
            }
        }

        public ScanStatus GetDatenKzaZuStandortByInspectionNumber(string Key)
        {
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("KzaZuStandortSuche");
            // The inspection number goes into the second parameter slot; the PK variant below uses
            // the first.
            DataTable dtResult = da.GetDaten(new string[] {null,Key});

            // Only the first result row's FK_KonZertSammelauftrag is compared with the rows
            // already scanned; a match returns SchonVorhanden without merging.
            if (dtResult.Rows.Count > 0)
            {
                // "KzaZuStandortSuche" may not exist in DsDaten yet; the not-found branch below
                // creates it empty, otherwise the merge here creates it.
                if (DsDaten.Tables.Contains("KzaZuStandortSuche") && DsDaten.Tables["KzaZuStandortSuche"].Select("FK_KonZertSammelauftrag='" + Convert.ToString(dtResult.Rows[0]["FK_KonZertSammelauftrag"]) + "'").Length != 0)  // Schon im Barcode Scanner festgehalten
                    return ScanStatus.SchonVorhanden;
                else
                {
                    DsDaten.Merge(dtResult);
                    return ScanStatus.OK;
                }
            }
            else //nicht gefunden 
            {   //Fake um Meldung nicht  gefunden zu bekommen
                // Only the first miss creates the table; later misses leave the scanned rows
                // untouched.
                if (dtResult.Rows.Count == 0 && !DsDaten.Tables.Contains("KzaZuStandortSuche")) DsDaten.Merge(dtResult);
                return ScanStatus.NichtGefunden;
            }
   
        }

        public ScanStatus GetDatenKzaZuStandortByPK(string PKBarCode)
        {
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("KzaZuStandortSuche");
            DataTable dtResult = da.GetDaten(new string[] { PKBarCode, null });

            if (dtResult.Rows.Count > 0)
            {
                if (DsDaten.Tables.Contains("KzaZuStandortSuche") && DsDaten.Tables["KzaZuStandortSuche"].Select("FK_KonZertSammelauftrag='" + Convert.ToString(dtResult.Rows[0]["FK_KonZertSammelauftrag"]) + "'").Length != 0)  // Schon im Barcode Scanner festgehalten
                    return ScanStatus.SchonVorhanden;
                else
                {
                    DsDaten.Merge(dtResult);
                    return ScanStatus.OK;
                }
            }
            else //nicht gefunden 
            {   //Fake um Meldung nicht  gefunden zu bekommen
                if (dtResult.Rows.Count == 0 && !DsDaten.Tables.Contains("KzaZuStandortSuche")) DsDaten.Merge(dtResult);
                return ScanStatus.NichtGefunden;
            }

        }

        public void UpdateKzaZuStandort()
        {
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("KzaZuStandortSuche", true);
            // Saved without a transaction, unlike Update below.
            da.Update(DsDaten.Tables["KzaZuStandortSuche"]);
        }

        public void Update()
        {

            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("KzaZuStandort", true);
        
            try
            {
                BeginnTran();
                // Only KzaZuStandort is saved here; KzaZuStandortHistory and KzaZuStandortSuche
                // are not written.
                da.Update(DsDaten.Tables["KzaZuStandort"]);
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
            
        }

        public int GetAktStandortArt(Guid PK_Standorte)
        {
            // Returns -1 when the key is not in hilAktAlleStandorte.
            int isKva = -(1);
            DataRow drAktuelleStandorte = DsMeta.Tables["hilAktAlleStandorte"].Rows.Find(PK_Standorte);
            if (drAktuelleStandorte != null) isKva = (int)drAktuelleStandorte["FK_AktStandortArt"];
            return isKva;
        }

        public int GetAktStandortGruppe(Guid PK_Standorte)
        {

            int Gruppe = -(1);
            DataRow drAktuelleStandorte = DsMeta.Tables["hilAktAlleStandorte"].Rows.Find(PK_Standorte);
            // A DBNull FK_Gruppe also yields -1, so -1 covers both an unknown key and a row with
            // no group.
            if (drAktuelleStandorte != null && drAktuelleStandorte["FK_Gruppe"] != DBNull.Value) Gruppe = (int)drAktuelleStandorte["FK_Gruppe"];

            return Gruppe;
        }
        public string GetAktStandortPerson(Guid PK_Standorte)
        {

          
            DataRow drAktuelleStandorte = DsMeta.Tables["hilAktAlleStandorte"].Rows.Find(PK_Standorte);
            // Convert.ToString turns a DBNull PersonStandort into an empty string, the same result
            // as an unknown key.
            if (drAktuelleStandorte != null) return Convert.ToString(drAktuelleStandorte["PersonStandort"]);

            return string.Empty;
        }

        public object GetAktStandortPersonPK(Guid PK_Standorte)
        {

            
            DataRow drAktuelleStandorte = DsMeta.Tables["hilAktAlleStandorte"].Rows.Find(PK_Standorte);
            // Returns the raw column value, which is DBNull.Value for an empty cell; null comes
            // back only for an unknown key.
            if (drAktuelleStandorte != null) return drAktuelleStandorte["FK_PersonStandort"];

            return null;
        }

        public void SetColumnValAllRows(string TableName, string ColumnName, object Value) 
        {
            DataTable dt = DsDaten.Tables[TableName];
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Deleted rows are skipped because accessing their values throws
                    // DeletedRowInaccessibleException; if the table is missing, nothing happens.
                    if (dr.RowState != DataRowState.Deleted) dr[ColumnName] = Value;
                }

            }
        }
    }
}
