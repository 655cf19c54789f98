/*
 * Loads, edits and versions one MasterCL record together with its versions, linked child Leitfaden
 * rows and detail lists. GetDaten fills DsDaten and, through ReadIDs, copies the keys of the first
 * MasterCL row into public fields. AddChildLeitfaden, GetDsTreeMaster and ErstelleVersion depend
 * on those fields, so GetDaten must run before them. VersionFreigeben saves the release fields in
 * a transaction, while ErstelleVersion copies the record through stored procedures and versions
 * the linked Leitfaden records through a LeitFaden instance.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using DataAccessLayerBase;

namespace Midetec.eCLib
{
    #region OO.eCLib.Kodierungsleitfaden

    public class MasterCL : eCDataLib, IDataLib
    {
        #region Deklarationen

        private DataSet _dsTreeMaster = null;
        private DataSet _dsTreeChild = null;

        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            set { _dsMeta = value; }
            get { return _dsMeta; }
        }

        public DataSet DsTreeChild
        {
            set { _dsTreeChild = value; }
            get { return _dsTreeChild; }
        }

        /// <summary>
        /// The getter builds the tree on first use; the setter ignores the value and clears the
        /// cache, so the next get reloads it from the current keys.
        /// </summary>
        public DataSet DsTreeMaster
        {
            set { _dsTreeMaster = null; }
            get
            {
                if (_dsTreeMaster == null) GetDsTreeMaster();
                return _dsTreeMaster;
            }
        }

        /// <summary>
        /// Filled by ReadIDs from the first MasterCL row; until then they hold Guid.Empty and
        /// false.
        /// </summary>
        public System.Guid _pk_MasterCL = System.Guid.Empty;
        public System.Guid _id_MasterCL = System.Guid.Empty;
        public System.Guid _fk_SanktionsStufenModell = System.Guid.Empty;
        public System.Guid _fk_LeitfadenMaster = System.Guid.Empty;
        public bool _IsAktuell = false;

        #endregion Deklarationen

        #region Construction

        public MasterCL()
        {
        }

        #endregion Construction

        #region Interface IDataLib

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
        }

        /// <summary>
        /// param[0] must be the MasterCL key, since it selects the version rows and the three link
        /// tables. ReadIDs runs right after the MasterCL merge, so the fields match the loaded row.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DsDaten.Clear();
            DsDaten.Merge(FillDatenTable("MasterCL", param));
            DsDaten.Merge(FillDatenTable("MasterCLVersion", new string[] { param[0] }));
            ReadIDs();

            GetDatenMasterCLZuChildLeitfaden(param[0]);
            GetDatenMasterCLZuDetailCL(param[0]);
            GetDatenMasterCLZuDetailCLAbw(param[0]);
        }

        public void GetDatenMasterCLZuChildLeitfaden(string pk_masterCL)
        {
            // Clearing before Merge drops rows of a previously loaded MasterCL, which Merge alone
            // would keep.
            if (DsDaten.Tables.Contains("MasterCLZuChildLeitfaden")) DsDaten.Tables["MasterCLZuChildLeitfaden"].Clear();
            DsDaten.Merge(FillDatenTable("MasterCLZuChildLeitfaden", new string[] { pk_masterCL }));
        }

        public void GetDatenMasterCLZuDetailCL(string pk_masterCL)
        {
            if (DsDaten.Tables.Contains("MasterCLZuDetailCL")) DsDaten.Tables["MasterCLZuDetailCL"].Clear();
            DsDaten.Merge(FillDatenTable("MasterCLZuDetailCL", new string[] { pk_masterCL }));
        }

        public void GetDatenMasterCLZuDetailCLAbw(string pk_masterCL)
        {
            if (DsDaten.Tables.Contains("MasterCLZuDetailCLAbw")) DsDaten.Tables["MasterCLZuDetailCLAbw"].Clear();
            DsDaten.Merge(FillDatenTable("MasterCLZuDetailCLAbw", new string[] { pk_masterCL }));
        }

        /// <summary>
        /// Does nothing when a row for this Leitfaden already exists, so adding the same key twice
        /// leaves one row; the new row is linked to the loaded MasterCL key.
        /// </summary>
        public void AddChildLeitfaden(System.Guid pk_leitfaden, string nameLF)
        {
            DataTable tb = DsDaten.Tables["MasterCLZuChildLeitfaden"];
            if (tb.Select(String.Format("FK_LeitfadenChild = '{0}'", pk_leitfaden)).Length == 0)
            {
                DataRow row = newRow(tb);
                row["FK_LeitfadenChild"] = pk_leitfaden;
                row["FK_MasterCL"] = _pk_MasterCL;
                row["LeitfadenChild"] = nameLF;
            }
        }

        /// <summary>
        /// Rows are marked deleted, or dropped at once if they were added and never saved; the
        /// database sees the removal on the next Update.
        /// </summary>
        public void RemoveChildLeitfaden(System.Guid pk_leitfaden)
        {
            DataRow[] rows = DsDaten.Tables["MasterCLZuChildLeitfaden"].Select("FK_LeitfadenChild='" + pk_leitfaden.ToString() + "'");
            for (int i = rows.Length; i > 0; i--)
                rows[i - 1].Delete();
        }

        /// <summary>
        /// Does nothing when no MasterCL row is loaded, which leaves the previous values in place;
        /// a DBNull in any of these columns makes the cast throw InvalidCastException.
        /// </summary>
        public void ReadIDs()
        {
            if (DsDaten.Tables["MasterCL"].Rows.Count > 0)
            {
                _pk_MasterCL = (Guid)DsDaten.Tables["MasterCL"].Rows[0]["PK_MasterCL"];
                _id_MasterCL = (Guid)DsDaten.Tables["MasterCL"].Rows[0]["ID_MasterCL"];
                _fk_LeitfadenMaster = (Guid)DsDaten.Tables["MasterCL"].Rows[0]["FK_LeitfadenMaster"];
                _fk_SanktionsStufenModell = (Guid)DsDaten.Tables["MasterCL"].Rows[0]["FK_SanktionsStufenModell"];
                _IsAktuell = (Boolean)DsDaten.Tables["MasterCL"].Rows[0]["IsAktuell"];
            }
        }

        /// <summary>
        /// Always requeries. The three MasterCLTree reads differ only in their third argument and
        /// are renamed before merging, because Merge matches tables by name and would otherwise put
        /// all rows into one table.
        /// </summary>
        public DataSet GetDsTreeMaster()
        {
            if (_dsTreeMaster == null)
                _dsTreeMaster = new DataSet();

            _dsTreeMaster.Clear();

            // TopCL
            DataTable dtTop = this.FillDatenTable("MasterCLTree", new string[] { _pk_MasterCL.ToString(), _fk_LeitfadenMaster.ToString(), "-1" });
            DataTable dt = this.FillDatenTable("MasterCLTree", new string[] { _pk_MasterCL.ToString(), _fk_LeitfadenMaster.ToString(), "0" });
            DataTable dtAbw = this.FillDatenTable("MasterCLTree", new string[] { _pk_MasterCL.ToString(), _fk_LeitfadenMaster.ToString(), "3" });

            dtTop.TableName = "MasterCLTreeTop";
            dt.TableName = "MasterCLTree";
            dtAbw.TableName = "MasterCLTreeAbw";

            _dsTreeMaster.Merge(dtTop);
            _dsTreeMaster.Merge(dt);
            _dsTreeMaster.Merge(dtAbw);

            return _dsTreeMaster;
        }

        #endregion Interface IDataLib

        #region Members

        /// <summary>
        /// Needs a loaded MasterCL row. The release fields are written to that row before the
        /// transaction, they stay in DsDaten if saving fails, and _IsAktuell is then false.
        /// </summary>
        public void VersionFreigeben()
        {
            IDataAccessLayerBase.IDataAccessObject objDtTable;

            try
            {
                objDtTable = this.getDataAccessObject("MasterCL", true);
                this.DsDaten.Tables["MasterCL"].Rows[0]["FK_FreigabeDurch"] = new System.Guid(Midetec.eCLib.User.PK_Person);
                this.DsDaten.Tables["MasterCL"].Rows[0]["FreigabeDurch"] = Midetec.eCLib.User.Nachname + " " + Midetec.eCLib.User.Vorname;
                this.DsDaten.Tables["MasterCL"].Rows[0]["IsAktuell"] = true;
                this.DsDaten.Tables["MasterCL"].Rows[0]["FreigabeAm"] = DateTime.Today;

                this.BeginnTran();
                objDtTable.Update(this.DsDaten.Tables["MasterCL"]);
                _IsAktuell = true;
                this.CommitTran();

            }
            catch
            {
                _IsAktuell = false;
                this.RollBackTran();
                throw;
            }
        }

        #region NeueVersion

        public void NeueVersionErstellen()
        {
           ErstelleVersion(LeitFaden.NeueVersion.NeuVersion);
        }

        public void NeueRevisionErstellen()
        {
            ErstelleVersion(LeitFaden.NeueVersion.NeuRevision);
        }

        /// <summary>
        /// Runs in this order: the first procedure creates the new MasterCL under pk_newMasterCL,
        /// the child link rows are inserted for it, then the master Leitfaden gets its new version,
        /// and finally the details are copied with that Leitfaden key.
        /// </summary>
        public void ErstelleVersion(LeitFaden.NeueVersion art)
        {
            LeitFaden lf = new LeitFaden();

            // neues MasterCL erstellen + LF-ChildList anhängen
            Guid pk_newMasterCL = Guid.NewGuid();

            ExecuteProcedurNonQuery("eCert_CopyMasterCL@Upd", new IDataAccessLayerBase.ProzedurParameter[] {
				new IDataAccessLayerBase.ProzedurParameter("@PK_MasterCLAlt", _pk_MasterCL),
				new IDataAccessLayerBase.ProzedurParameter("@PK_MasterCLNew", pk_newMasterCL),
                new IDataAccessLayerBase.ProzedurParameter("@Art",  art.ToString()),
                new IDataAccessLayerBase.ProzedurParameter("@FK_User", this.User)},  300);


            // Leitfaden-Child
            DataTable dtChildLF = DsDaten.Tables["MasterCLZuChildLeitfaden"].Copy();
            // Accepting drops rows already deleted in the source and commits the rest, so the loop
            // can read and overwrite every row; a Deleted row's values cannot be read.
            dtChildLF.AcceptChanges();
            foreach (DataRow rowChildLaf in dtChildLF.Rows)
            {
                // Each copied row gets a new primary key and points at the new MasterCL.
                rowChildLaf[0] = Guid.NewGuid();
                rowChildLaf["FK_MasterCL"] = pk_newMasterCL;

                if (System.Convert.ToString(rowChildLaf["FK_LeitfadenChild"]) == Guid.Empty.ToString()) continue;  // das 1. Kodiersystem hat kein Child

                // ChildLeitfaden in NeuVersion/Revision kopieren
                lf.GetDaten(new string[] { System.Convert.ToString(rowChildLaf["FK_LeitfadenChild"]) });
                // NeueVersionErstellen returns the key of the new Leitfaden version as a string,
                // which replaces the old child key in the copied row.
                rowChildLaf["FK_LeitfadenChild"] = new Guid(lf.NeueVersionErstellen(art));
            }
            // The empty-key row is only skipped above, not removed; it is deleted below. Accepted
            // rows are removed, which detaches them, so they are never sent to the database.
            dtChildLF.AcceptChanges();
            // ungueltige Rows löschen, alle anderen müssen Added sein
            for (int i = 0; i < dtChildLF.Rows.Count; i++)
            {
                // RemoveAt(i--) keeps i on the row that moved into the removed slot. SetAdded
                // needs an Unchanged row, which the AcceptChanges above guarantees, and it makes
                // Update insert each kept row.
                if (System.Convert.ToString(dtChildLF.Rows[i]["FK_LeitfadenChild"]) == Guid.Empty.ToString())
                    dtChildLF.Rows.RemoveAt(i--);
                else // wichtig   
                    dtChildLF.Rows[i].SetAdded();
            }

            IDataAccessLayerBase.IDataAccessObject objDaTaMasterChild = getDataAccessObject("MasterCLZuChildLeitfaden");
            objDaTaMasterChild.Update(dtChildLF);


             
            // LFMaster kopieren
            lf.GetDaten(new string[] { System.Convert.ToString(_fk_LeitfadenMaster) });
            // lf is reused: GetDaten reloads it with the master Leitfaden before its new version
            // is created.
            string pk_NewLFMaster = lf.NeueVersionErstellen(art);

            ExecuteProcedurNonQuery("eCert_CopyMasterCLDetail@Upd", new IDataAccessLayerBase.ProzedurParameter[] {
				new IDataAccessLayerBase.ProzedurParameter("@PK_MasterCLAlt", _pk_MasterCL),
				new IDataAccessLayerBase.ProzedurParameter("@PK_MasterCLNew", pk_newMasterCL),
                new IDataAccessLayerBase.ProzedurParameter("@PK_NewLFMaster", new Guid(pk_NewLFMaster)),
                new IDataAccessLayerBase.ProzedurParameter("@FK_User", this.User)},  300);
        }

        #endregion NeueVersion

        #endregion Members

        #region IDataLib

        /// <summary>
        /// Writes these four tables in this order without opening a transaction.
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject objDtTableMasterCL = getDataAccessObject("MasterCL");
            IDataAccessLayerBase.IDataAccessObject objDtTableMasterChild = getDataAccessObject("MasterCLZuChildLeitfaden");
            IDataAccessLayerBase.IDataAccessObject objDtTableMasterDetail = getDataAccessObject("MasterCLZuDetailCL");
            IDataAccessLayerBase.IDataAccessObject objDtTableMasterDetailAbw = getDataAccessObject("MasterCLZuDetailCLAbw");

            objDtTableMasterCL.Update(DsDaten.Tables["MasterCL"]);
            objDtTableMasterChild.Update(DsDaten.Tables["MasterCLZuChildLeitfaden"]);
            objDtTableMasterDetail.Update(DsDaten.Tables["MasterCLZuDetailCL"]);
            objDtTableMasterDetailAbw.Update(DsDaten.Tables["MasterCLZuDetailCLAbw"]);
        }

        /// <summary>
        /// Marks the rows of every table in DsDaten for deletion through DeleteRows, then saves
        /// them via Update.
        /// </summary>
        public void Delete()
        {
            foreach (DataTable tb in this.DsDaten.Tables)
                this.DeleteRows(tb, "");

            this.Update();
        }

        #endregion IDataLib
    }
    #endregion OO.eCLib.Kodierungsleitfaden
}
