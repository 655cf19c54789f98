/*
 * Manages notes attached to a person or object. GetMetaDaten builds lookup tables and filters the
 * categories by data roles when roles are enabled for memos. GetDaten loads notes while keeping
 * any unsaved new rows, adds a MemoSubject lookup and sets column defaults for new notes. Update
 * saves notes and their category links in one transaction, and the history methods load and save a
 * separate NotizenHistory table. FK_Kategorie must be set before GetMetaDaten for the category
 * filter to use it.
 */
using Midetec.eCLib.TypedObjects.DataRows;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;




namespace Midetec.eCLib
{
    public class Notizen : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Alle is the first member and has no explicit value, so it is 0.
        /// </summary>
        public enum NotizKategorien { Alle, Flächen = 3019016, Kontrolle = 3019008, Kontrollworkflow = 3019010, Produkte = 3019012, Tiere = 3019014, Verrechnung = 3019006, Zertifizierung = 3019018, Allgemein = 3019063, Hofprodukte = 3019480, Kontrollor = 3019484, Zertifizierer = 3019478, Haendler = 3025935, Umsatzdeklaration = 3028304, Korrespondenz = 3129940 }

        public enum NotizenWFStatus { Created = 3125926, Closed = 3125927 }
        

        /// <summary>
        /// Read by GetMetaDaten: 0 means no current category, and any other value exempts that
        /// category from the role filter.
        /// </summary>
        public int FK_Kategorie;


        static DataSet _dsMeta;
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

        /// <summary>
        /// Holds the setting as text rather than a bool; the constructor overwrites this default
        /// with whatever LoadEinstellung returns.
        /// </summary>
        public string OnlyOneCategory = "false";
        public Notizen()
        {
            OnlyOneCategory = LoadEinstellung("Memo.OnlyOneCategory");
        }

        /// <summary>
        /// These return null until the named table is loaded, because DataTableCollection's name
        /// indexer returns null for unknown names; Update relies on this for DtNotizenKategorie.
        /// </summary>
        public DataTable DtNotizen { get => this.DsDaten.Tables["Notizen"]; }
        public DataTable DtNotizenKategorie { get => this.DsDaten.Tables["NotizenKategorie"]; }
        public DataTable HilKategorisierungNotizen { get => DsMetaDaten.Tables["hilKategorisierungNotizen"]; }
        public DataTable HilNotizStatus { get => DsMetaDaten.Tables["hilNotizStatus"]; }
        public DataTable HilMemoSubject { get => DsMetaDaten.Tables["hilMemoSubject"]; }
        public DataTable HilNotizenWFStatus { get => DsMetaDaten.Tables["hilNotizenWFStatus"]; }
        public DataTable HilNotizenWFStatus2 { get => DsMetaDaten.Tables["hilNotizenWFStatus2"]; }
        public Guid PK_Notizen { get; set; }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            var hilResult = GetHilfsDaten("KategorisierungNotizen", true, StDeletedRow.Hide);
            if (CheckDatenRollenEnabled(DatenKontextEnum.Memos))
            {
                var datenRollen = GetDatenRollenInt(DatenKontextEnum.Memos);
                var datenKatFilter = new List<int>();
                // A category is removed when it has a role entry whose ReadOnly is false, unless
                // it equals a nonzero FK_Kategorie; categories without an entry stay. With roles
                // {5: ReadOnly false, 7: ReadOnly true} and FK_Kategorie 5, both remain, but with
                // FK_Kategorie 0, category 5 is removed.
                for (int i = 0; i < hilResult.Rows.Count; i++)
                {
                    int pkSt = hilResult.Rows[i].Field<int>("PK_ST");
                    if (datenRollen.ContainsKey(pkSt))
                    {
                        if (FK_Kategorie == 0)
                        {
                            if (datenRollen[pkSt].ReadOnly == false) datenKatFilter.Add(pkSt);
                        }
                        else
                        {
                            if (datenRollen[pkSt].ReadOnly == false && pkSt != FK_Kategorie) datenKatFilter.Add(pkSt);
                        }
                    }

                }
                // Keys are collected first and deleted afterwards so the index loop above sees
                // stable rows; AcceptChanges then takes the deleted rows out of the table.
                foreach (int i in datenKatFilter)
                {
                    var r = hilResult.Rows.Find(i);
                    if (r != null)
                        r.Delete();
                }
                hilResult.AcceptChanges();
            }

            // An existing copy in DsMetaDaten is swapped for the filtered one. A copy is needed
            // because hilResult itself is added to ds next, and a DataTable can belong to only one
            // DataSet. If no copy exists, DsMetaDaten is not touched.
            if (DsMetaDaten.Tables.Contains(hilResult.TableName))
            {
                DsMetaDaten.Tables.Remove(hilResult.TableName);
                DsMetaDaten.Tables.Add(hilResult.Copy());
            }
            ds.Tables.Add(hilResult);
            ds.Tables.Add(GetHilfsDaten("NotizStatus", true, eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("MemoSubject", true, StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("NotizenWFStatus", true,StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("NotizenWFStatus2", true, StDeletedRow.Show));
        }

        /// <summary>
        /// Passes the context's integer value to the data layer. Only a result of exactly one row
        /// is read, through its Enabled flag; zero or several rows count as disabled.
        /// </summary>
        private bool CheckDatenRollenEnabled(DatenKontextEnum dataContext)
        {


            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("GetDatenRollenEnabled");
            DataTable dtTemp = dao.GetDaten(new[] { Convert.ToInt32(dataContext).ToString() });
            if (dtTemp.Rows.Count == 1)
                return dtTemp.Rows[0].Field<bool>("Enabled");
            return false;
        }
        //fk_person, fk_object, ppk_notizen, fk_Kategorie, PK_KZA
        void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param)
        {
        }
        /// <summary>
        /// A category of 0 or less is sent as null, the fourth and fifth parameters are always
        /// null, and restrictToKZA is sent as its ToString text.
        /// </summary>
        public void GetDaten(string fk_Person, string fk_Object, int fk_Kategorie, string PK_Kza = null, bool restrictToKZA = false)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObjectPA("Notizen");
            DataTable dtNew = dao.GetDaten(new[] { fk_Person, fk_Object, fk_Kategorie <= 0 ? null : fk_Kategorie.ToString(), null, null, PK_Kza, restrictToKZA.ToString() });
            // GueltigVon is made required on the fetched table; SetDefaultValues later gives new
            // rows today's date for it.
            dtNew.Columns["GueltigVon"].AllowDBNull = false;
            DataTable currentRows = this.DtNotizen;
            if (currentRows != null)
            {
                // Rows added locally but not yet saved are imported into the fresh result before
                // the old table is cleared, so a reload keeps unsaved new notes. Edits to existing
                // rows and pending deletes are dropped.
                DataRow[] newRows = currentRows.Select("", "", DataViewRowState.Added);
                for (int i = 0; i < newRows.Length; i++)
                    dtNew.ImportRow(newRows[i]);
                currentRows.Clear();
            }
            DsDaten.Merge(dtNew);

            // The same adjacent-duplicate marking as in NotizSuche: a row gets 1 only when its
            // Bezeichnung differs from the row just before it.
            DataTable hilTable = GetHilfsDaten("MemoSubject", true, StDeletedRow.Show);
            hilTable.Columns.Add("isDistinct");

            string lastBez = "";
            foreach (DataRow dr in hilTable.Rows)
            {
                if (lastBez == dr["Bezeichnung"].ToString()) dr["isDistinct"] = 0;
                else dr["isDistinct"] = 1;
                lastBez = dr["Bezeichnung"].ToString();
            }
            addDsTable(hilTable);

            // Must run after the merge, because it configures the columns of the table that
            // DtNotizen now returns.
            SetDefaultValues(fk_Person, fk_Object, PK_Kza);

        }

        public int DateValidUntilTimespan
        {
            get
            {
                // Read from the settings on every access; -1 when the setting is absent.
                return LoadEinstellung<int>("Memo.DateValidUntilTimespan", -1);
            }
        }

        public void SetDefaultValues(string FK_Person, string FK_Object, string FK_KZA = null)
        {
            DataTable dt = this.DtNotizen;
            if (dt != null)

            {
                RegisterAutoSetPK(dt);
                dt.Columns["GueltigVon"].DefaultValue = DateTime.Today;

                // A setting of 30 gives GueltigBis a default of today plus 30 days; the -1 default
                // leaves GueltigBis with no default.
                if (DateValidUntilTimespan >= 0) dt.Columns["GueltigBis"].DefaultValue = DateTime.Today.AddDays(DateValidUntilTimespan);
                
                dt.Columns["ErstelltAm"].DefaultValue = DateTime.Now;
                dt.Columns["Betreff"].DefaultValue = string.Empty;
                dt.Columns["Notiz"].DefaultValue = string.Empty;
                dt.Columns["NotizBetreff"].DefaultValue = "---";
                dt.Columns["Verfasser"].DefaultValue = Midetec.eCLib.User.FullName;
                dt.Columns["Aktiv"].DefaultValue = true;

                // A null or empty key leaves that column's default as it already is.
                if (!string.IsNullOrEmpty(FK_Person)) dt.Columns["FK_Person"].DefaultValue = TB.strToGuid(FK_Person); 
                if (!string.IsNullOrEmpty(FK_Object)) dt.Columns["FK_Object"].DefaultValue = TB.strToGuid(FK_Object);
                if (!string.IsNullOrEmpty(FK_KZA)) dt.Columns["KZAs"].DefaultValue = FK_KZA;
            }
            else
                System.Diagnostics.Debug.Fail("Notizen wurden nicht geladen");

        }
        public DataTable GetKategorien(string PK_Notizen, string PK_Object)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObjectPA("NotizenKategorie");
            // Returns the table in the form addDsTable hands back after adding it to DsDaten.
            return addDsTable(dao.GetDaten(new[] { PK_Notizen, PK_Object }));
        }
        //   Update des Datasets
        public void Update()
        {
            // Notes are saved before their category links in one transaction. Links are sent only
            // when the category table exists and at least one note is loaded.
            IDataAccessLayerBase.IDataAccessObject daoNotizen = getDataAccessObject("Notizen", true);
            IDataAccessLayerBase.IDataAccessObject daoKategorien = getDataAccessObject("NotizenKategorie", true);


            try
            {
                this.BeginnTran();
                daoNotizen.Update(this.DtNotizen);
                if (this.DtNotizenKategorie != null && DtNotizen.Rows.Count > 0)
                {
                    foreach (DataRow drK in DtNotizenKategorie.Rows)
                    {
                        // A deleted link is restored and flagged with Del = 1, so the data layer
                        // receives it as a modified row carrying a flag instead of a row delete.
                        if (drK.RowState == DataRowState.Deleted)
                        {
                            drK.RejectChanges();
                            drK["Del"] = 1;
                        }
                        if (drK.RowState != DataRowState.Unchanged)
                        {
                            // Each changed link copies its note's FK_NotizenHistory, which is read
                            // only after the notes have been saved above.
                            DataRow drN = DtNotizen.Rows.Find(drK["FK_Notizen"]);
                            if (drN != null)
                                drK["FK_NotizenHistory"] = drN["FK_NotizenHistory"];
                        }
                    }
                    daoKategorien.Update(this.DtNotizenKategorie);
                }
                CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }

        }

        public void UpdateHistory()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("NotizenHistory", true);

            try
            {
                this.BeginnTran();
                dao.Update(DsDaten.Tables["NotizenHistory"]);
                CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }

        }

        /// <summary>
        /// History for a note is loaded only when no rows for it are present. If the load returns
        /// no rows, the next call queries the database again.
        /// </summary>
        public void GetDatenHistory(Guid pk_Notizen)
        {
            DataRow[] drs = null;
            if (DsDaten.Tables.Contains("NotizenHistory"))
                drs = DsDaten.Tables["NotizenHistory"].Select("FK_Notizen = '" + pk_Notizen + "'");
            if (drs == null || drs.Length == 0)
                addDsTable("NotizenHistory", pk_Notizen.ToString());
        }
    }
}
