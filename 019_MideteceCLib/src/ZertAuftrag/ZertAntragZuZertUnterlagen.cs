/*
 * Loads, extends and saves the ZertAntragZuZertUnterlagen rows of one ZertObjekt type, in a
 * DsDaten table named after that type. The constructor fixes the table name from the
 * ZertObjektInfo. GetDaten loads or reuses the table and narrows its default view to one KDL
 * assignment. AddVersion appends an unsaved row in memory, and Update writes the table back in a
 * transaction. GetDaten has to run before AddVersion or Update, because both read the table from
 * DsDaten by that name.
 */
#region Using Directives

using System;
using System.Data;
using System.Linq;

using DocumentManagerBase;

using DataAccessLayerBase;

using Midetec.eCDal;
using eCI = ValnoVio.eCInterfaces;

using BusinessLayerBase;

#endregion Using Directives

namespace Midetec.eCLib.ZertAuftrag
{
    public class ZertAntragZuZertUnterlagen : eCDataLib, eCI.IDataLib
    {
        #region Prozess
        public const string _ZertAntragZuZertUnterlagen = "ZertAntragZuZertUnterlagen";
        #endregion Prozess

        #region Meta-Daten
        /// <summary>
        /// Static, so every instance of this class shares one metadata set, and GetMetaDaten on any
        /// instance replaces it for all of them.
        /// </summary>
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


        public override void GetMetaDaten() {
            var dsMeta = DsMeta = new DataSet();
        }
     
        /// <summary>
        /// Set once in the constructor to info.ZertObjektType. It names the DsDaten table and is
        /// also passed to CheckLanguage.
        /// </summary>
        public string TableName 
        { 
            get; 
            private set; 
        }

        public ZertObjektInfo ZertObjekt { 
            get; 
            private set; 
        }

        /// <summary>
        /// The DataTableCollection indexer returns null for an unknown name, so this stays null
        /// until GetDaten has added the table.
        /// </summary>
        public DataTable DtZertAntragZuZertUnterlagen
        {
            get
            {
                //DsDaten ist immer gesetzt
                return DsDaten.Tables[TableName];
            }
        }
        #endregion Meta-Daten

        #region load
        public ZertAntragZuZertUnterlagen(ZertObjektInfo info) {
            ZertObjekt = info;
            TableName =  info.ZertObjektType;
            CheckLanguage(this.TableName, "ZertAntrag");
        }

        void eCI.IDataLib.GetDaten(string[] param)
        { }
          
        /// <summary>
        /// Reuses the loaded table unless it is missing or, for a non-empty fk_ZertAuftragZuKDL,
        /// has no row for that KDL. Only then does it call addDsTable, passing merge as the
        /// table-exists argument and empty guids as null parameters. Example: if rows are loaded
        /// only for KDL A, a call with KDL B reloads, and a second call with B reuses the table.
        /// </summary>
        public DataTable GetDaten(ZertAntragKeys keys, Guid fk_ZertAuftragZuKDL,Guid pk_KonZertSammelAuftrag,bool merge) {
            string filter = string.Format("FK_ZertAuftragZuKDL = '{0}'", fk_ZertAuftragZuKDL);
            var dt = DtZertAntragZuZertUnterlagen;
            if (dt == null || (fk_ZertAuftragZuKDL!= Guid.Empty && dt.Select(filter).Length == 0)) {
                
                dt = this.addDsTable(
                  _ZertAntragZuZertUnterlagen
                , this.TableName
                , true      //  Language
                , merge      // Table exists
                , new string[] { 
                           keys.FK_ZertAntrag.ToString()
                          ,keys.FK_ZertAuftragVersion.ToString()
                          ,ZertObjekt.getFK_ZertObjektType()
                          , fk_ZertAuftragZuKDL == Guid.Empty ? null : fk_ZertAuftragZuKDL.ToString()
                          , pk_KonZertSammelAuftrag == Guid.Empty ? null : pk_KonZertSammelAuftrag.ToString()
                          }
                );


            }
            // The view is filtered whether the table was loaded or reused. With Guid.Empty the
            // filter matches only rows whose FK_ZertAuftragZuKDL is the empty guid.
            dt.DefaultView.RowFilter = filter;
            this.mergeMetadatenToDsDaten();
            return dt;
        }
        #endregion load

        /// <summary>
        /// Adds a row only when zki has a non-empty PK_ZertAuftragZuKDL, but returns a fresh guid
        /// in both cases. The row continues the highest Version for that KDL. If the newest row has
        /// Version 2, the new row gets Version 3 and reuses that row's
        /// ID_ZertAuftragZuZertUnterlagen. With no earlier row it gets Version 0, and its ID equals
        /// the returned PK.
        /// </summary>
        public Guid AddVersion(ZertAntragKeys keys, ZertObjektJeKDLInfo zki) {
            var rv = Guid.NewGuid(); //ID_ZertAuftragZuZertUnterlagen nur wenn eine neue Version angelegt wird
            if (zki.PK_ZertAuftragZuKDL != Guid.Empty) {
                // Sorted by Version descending, so dra[0] is the newest version for this KDL.
                var dra = DtZertAntragZuZertUnterlagen.Select(string.Format("FK_ZertAuftragZuKDL = '{0}'", zki.PK_ZertAuftragZuKDL), "Version desc");
                var ID_AZZZU = rv;
                Guid fk_zertAZZKDLZZU = Guid.NewGuid();
                int newVersion = 0;
                if (dra.Length != 0) {
                    ID_AZZZU = dra[0].Field<Guid>("ID_ZertAuftragZuZertUnterlagen");
                    newVersion = dra[0].Field<int>("Version") + 1;
                }
                DataRow dr = DtZertAntragZuZertUnterlagen.NewRow();
                dr["PK_ZertAuftragZuKDLZuZertSubjekt"] = fk_zertAZZKDLZZU;
                dr["ID_ZertAuftragZuKDLZuZertSubjekt"] = fk_zertAZZKDLZZU;
                dr["FK_ZertAuftrag"] = keys.FK_ZertAuftrag;
                dr["FK_ZertAuftragVersion"] = keys.FK_ZertAuftragVersion;
                dr["FK_ZertAntrag"] = keys.FK_ZertAntrag;
                dr["FK_ZertAuftragZuKDL"] = zki.PK_ZertAuftragZuKDL;
                dr["FK_KDL"] = zki.FK_KDL;
                dr["FK_ZertSubjekt"] = DBNull.Value;
                dr["ZertSubjektTable"] = zki.ZertObjektType;
                dr["FK_ZertAntragZuZertUnterlagen"] = Guid.NewGuid();
                dr["UnterlagenInAntragErstellt"] = true;
                dr["UnterlagenInAntragAktiv"] = true;
                dr["PK_ZertAuftragZuZertUnterlagen"] = rv;
                dr["ID_ZertAuftragZuZertUnterlagen"] = ID_AZZZU;
                dr["Bezeichnung"] = string.Empty;
                dr["Syllabus"] = string.Empty;
                dr["Herausgeber"] = string.Empty;
                dr["Version"] = newVersion;
                dr["FK_ZertAntragZuKDLZuZertUnterlagen"] = Guid.NewGuid();
                dr["KDLZuZertUnterlagenInAntragErstellt"] = true;
                dr["KDLZuZertUnterlagenInAntragAktiv"] = true;
                // The row stays in the Added state, with gespeichert false, until Update writes
                // it.
                dr["gespeichert"] = false;
                dr["TimeStamp"] = DateTime.Now;
                DtZertAntragZuZertUnterlagen.Rows.Add(dr);
            }
            return rv;
        }

        
        /// <summary>
        /// Writes every pending change of the table in one transaction. On any exception it rolls
        /// back and rethrows, so the caller still sees the failure.
        /// </summary>
        public void Update() {
            var dao = this.getDataAccessObject(_ZertAntragZuZertUnterlagen, true);
           try {
                this.BeginnTran();
              
                dao.Update(DtZertAntragZuZertUnterlagen);
                this.CommitTran();
            } catch {
                this.RollBackTran();
                throw;
            }
        }

        
    }
}
