/*
 * Searches Zertauftraege and handles deletion, recertification and document copying for the
 * results. GetDaten loads the result table with constraints off. For the web app it adds edit and
 * delete codes to each row; otherwise it splits the rows into a master/child tree. Constraints are
 * re-enabled at the end. Update and deleteZertAuftrag write through the same ZertAuftragSuche data
 * access object in a transaction, and Rezertifizieren calls a stored procedure and returns the new
 * keys.
 */
#region Using Directives

using System;
using System.Data;

#endregion Using Directives

using IBusinessLayerBase.Authentication;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.eCDal;
using eCI = ValnoVio.eCInterfaces;

using BusinessLayerBase;
using System.Diagnostics;

namespace Midetec.eCLib.ZertAuftrag
{
    public class ZertAuftragSuche : eCDataLib, eCI.IDataLib
    {
        public const string _ZertAuftragSuche = "ZertAuftragSuche";

        #region Meta-Daten
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }

        /// <summary>
        /// Fills the shared metadata with NotizStatus, showing deleted rows, and with the
        /// ZertAuftragType combo plus a nothing-selected row.
        /// </summary>
        public override void GetMetaDaten() {
            var dsMeta = DsMeta = new DataSet();
            dsMeta.Tables.Add(GetHilfsDaten("NotizStatus", StDeletedRow.Show));
            dsMeta.Tables.Add(InsertRowForNothingSelected(getDataAccessObject("ZertAuftragTypeCmb").GetDaten(new string[0], "hilZertAuftragType")));
        }
        #endregion Meta-Daten
        #region Data Layer
        public DataTable DtZertAuftragSuche
        {
            get
            {
                return DsDaten.Tables[_ZertAuftragSuche];
            }
        }
        #endregion Data Layer

        #region Load
        public ZertAuftragSuche() {
        }

        public ZertAuftragSuche(DataSet daten) : this() {
            base.Daten = daten;
        }
    
        void eCI.IDataLib.GetDaten(string[] param)
        { }

        /// <summary>
        /// Lädt die Zertifizierungsaufträge.
        /// </summary>
        public void GetDaten(Guid fk_Person, string personName,int fK_ZertAuftragType, string fk_WfSchritt,string suchText, int deleted, int aktive) {
            // Constraints stay off while rows are loaded, edited and split, and are switched back
            // on after the merge.
            DsDaten.EnforceConstraints = false;
            DataTable dt = addDsTable(_ZertAuftragSuche
                , _ZertAuftragSuche
                , true      //  Language
                , new string[] { fk_Person.ToString(), personName, fK_ZertAuftragType < 0 ? null: fK_ZertAuftragType.ToString(), fk_WfSchritt, suchText, deleted.ToString(), aktive.ToString() });
            if (ApplicationSettings.IsWebApp) {
                // The columns are added only once, since a reused table already has them and a
                // second Add would throw.
                if (! dt.Columns.Contains("edit")) {
                    dt.Columns.Add("edit", typeof(int));
                    dt.Columns.Add("delete", typeof(int));
                }
                foreach (DataRow dr in dt.Rows) {
                    // The code starts from FK_Ebene. For a positive level, DokumenteAngefordert
                    // gives 3 and eingereicht gives 2, and Inaktiv then forces 0. Example:
                    // FK_Ebene 1 with neither flag set and active gives edit 1 and delete 5;
                    // eingereicht gives edit 2 and delete 0.
                    int edit = (int)dr["FK_Ebene"];
                    if (edit > 0) {
                        if (dr.Field<bool>("DokumenteAngefordert"))
                            edit = 3;
                        else if ((bool)dr["eingereicht"])
                            edit = 2;
                        if ((bool)dr["Inaktiv"])
                            edit = 0;
                    }
                    else
                        dr["Typ"] = "";
                    // del overrides every other case, so a deleted row always gets edit 0.
                    if ((bool)dr["del"])
                        edit = 0;
                    dr["edit"] = edit;
                    dr["delete"] = edit == 1 ? 5 : 0;
                }
                // Accepting the changes keeps the computed edit, delete and Typ values from being
                // written as changes by Update.
                dt.AcceptChanges();
            }
            else {
                // Outside the web app, the rows are split into top-level rows and successors,
                // linked from PK_Tree to FK_Vorgaenger.
                var dtchild = addDsTable(Zertauftrag.createChildTable(dt, "FK_Vorgaenger", "PK_Tree"), true, false, false);
                if (dt.ChildRelations.Count == 0)
                    dt.ChildRelations.Add(dt.TableName + "Rel", dt.Columns["PK_Tree"], dtchild.Columns["FK_Vorgaenger"]);
            }
            this.mergeMetadatenToDsDaten();
            DsDaten.EnforceConstraints = true;

        }
        #endregion Load

        #region Update
        /// <summary>
        /// Aktualisiert die Zertifizierungsaufträge und speichert diese in der Datenbank.
        /// </summary>
        public void Update() {
            var dao = this.getDataAccessObject(_ZertAuftragSuche, true);
            try {
                this.BeginnTran();
                dao.Update(this.DsDaten.Tables[_ZertAuftragSuche]);
                this.CommitTran();
            } catch {
                this.RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// ForcedDelete is set and accepted before Delete. A Deleted row exposes only its original
        /// values, so the flag reaches the update through that version. Without AcceptChanges,
        /// Delete on an Added row would detach it instead of marking it Deleted. A null row does
        /// nothing.
        /// </summary>
        public void deleteZertAuftrag(DataRow dr,bool forcedDelete) {
            if (dr == null)
                return;
            dr["ForcedDelete"] = forcedDelete;
            dr.AcceptChanges();
            dr.Delete();
            var dao = this.getDataAccessObject(_ZertAuftragSuche, true);
            try {
                this.BeginnTran();
                // Only this one row is sent to the data access object, so other pending changes in
                // the table are not written.
                dao.Update(new DataRow[] { dr });
                this.CommitTran();
            } catch {
                this.RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Passes the old Auftrag, fresh guids for the new Auftrag and Antrag, a null
        /// ZertAntragType, the current user and the web flag. It reads the returned keys from the
        /// first result row, so an empty result throws, and the result table is disposed
        /// afterwards.
        /// </summary>
        public ZertAntragKeys Rezertifizieren(Guid fK_ZertAuftrag) {
            var rv = new ZertAntragKeys();
            using (var dt = ExecuteProcedur("eCert_ZertAuftrag@Rezertifizierung", new[] {
                  new ProzedurParameter("@FK_ZertAuftrag_Old", fK_ZertAuftrag, true, SqlDbType.UniqueIdentifier)
                , new ProzedurParameter("@FK_ZertAuftrag_Neu", Guid.NewGuid(), true, SqlDbType.UniqueIdentifier)
                , new ProzedurParameter("@FK_ZertAntrag_Neu", Guid.NewGuid(), true, SqlDbType.UniqueIdentifier)
                , new ProzedurParameter("@FK_ZertAntragType", null, true, SqlDbType.Int)
                , new ProzedurParameter("@FK_User", new Guid(((IUserLight)BusinessBaseObject.Ticket.User).PK_User), true, SqlDbType.UniqueIdentifier)
                , new ProzedurParameter("@isWeb", ApplicationSettings.IsWebApp, true, SqlDbType.Bit)
                })) {
                    rv.ReadRow(dt.Rows[0]);
            }
            return rv;
        }
        /// <summary>
        /// The asserts require two different non-empty ids in debug builds. The returned table
        /// comes from ZertAuftragCopyFileObjects loaded with the old and new ids.
        /// </summary>
        public DataTable GetZertAuftragCopyDocs(Guid fk_ZertAuftrag_Old,Guid fK_ZertAuftrag_Neu) {
            Debug.Assert(fk_ZertAuftrag_Old != Guid.Empty);
            Debug.Assert(fK_ZertAuftrag_Neu != Guid.Empty);
            Debug.Assert(fK_ZertAuftrag_Neu != fk_ZertAuftrag_Old);
            var dao = this.getDataAccessObject("ZertAuftragCopyFileObjects");
            var dt=dao.GetDaten(new string[] { fk_ZertAuftrag_Old.ToString(), fK_ZertAuftrag_Neu.ToString() });
            return dt;
        }
        #endregion Update
    }
}
