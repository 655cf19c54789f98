/*
 * Defines data classes that load related tables through named data access objects into the
 * inherited DsDaten set and write them back to the database. Each class keeps its lookup tables in
 * a static DataSet that GetMetaDaten rebuilds and every instance of that class shares. GetDaten
 * fills a local DataSet from the named data access objects, then clears DsDaten and merges the
 * result in. Update writes the tables in a fixed order between BeginnTran and CommitTran and calls
 * RollBackTran on any exception. The two list classes load document rows per link on demand,
 * filter the default view to one link, and delete rows only in memory, so GetDaten must run before
 * the detail methods and Update after them.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;

namespace Midetec.eCLib {
    #region VerteilerListePerson
    /// <summary>
    /// Person-level variant: one main record plus link tables keyed by param[0], with document rows
    /// under each link loaded on demand.
    /// </summary>
    public class VerteilerListePerson : eCDataLib, IDataLib {
        
        /// <summary>
        /// Static, so the metadata set stored through _DsMeta is shared by every
        /// VerteilerListePerson instance, not held per object; each class in this file declares its
        /// own copy.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta {
            get {
                return _dsMeta;
            }
            set {
                _dsMeta = value;
            }
        }
        #region public class methods
        /// <summary>
        /// allgemeiner Konstruktor
        /// </summary>
        public VerteilerListePerson() {
        }
        /// <summary>
        /// interface method to get MetaData for the class 
        /// </summary>
        public override void GetMetaDaten() {
            // Replaces any earlier metadata set, so calling this again rebuilds every lookup
            // table.
            DsMeta = new DataSet();
            DataSet MyDS = DsMeta;

            try {
                MyDS.Tables.Add(GetHilfsDaten("VerteilerListeAusloeser", StDeletedRow.Show));
                MyDS.Tables.Add(GetHilfsDaten("VerteilerListeVersandArt", StDeletedRow.Show));
                Vorlagen myVorlagen = new Vorlagen();
                // The template table is fetched with a fixed key and renamed so it sits in the
                // metadata set under the hil prefix like the other lookups.
                DataTable myDT = myVorlagen.DtVorlagen("3030648");
                myDT.TableName = "hilVerteilerListeVorlage";
                MyDS.Tables.Add(myDT);
                MyDS.Tables.Add(GetHilfsDatenLeer("AdressArt", StDeletedRow.Show));
            } catch (Exception ex) {
                throw ex;
            }
        }
        /// <summary>
        /// interface method to get Data for the class
        /// </summary>
        public void GetDaten(string[] param) {

            // Tables are collected in a local set first, so if any load throws, DsDaten still
            // holds its previous contents.
            DataSet myDs = new DataSet();
            try {

                IDataAccessLayerBase.IDataAccessObject myDO = getDataAccessObject("VerteilerListePerson");
                IDataAccessLayerBase.IDataAccessObject myDOPerson = getDataAccessObject("VerteilerListeVerknuepfungsartZuPerson");
                IDataAccessLayerBase.IDataAccessObject myDOKategorie = getDataAccessObject("VerteilerListeKategorieZuVerknuepfungsart");
                IDataAccessLayerBase.IDataAccessObject myDOVerteilerListePersonZuVerknuepfungen = getDataAccessObject("VerteilerListePersonZuVerknuepfungen");
                IDataAccessLayerBase.IDataAccessObject myDOVerteilerListePersonZuFreiePerson = getDataAccessObject("VerteilerListePersonZuFreiePerson");
                
                // The main object gets the whole param array, but the two link objects get only
                // param[0], so param needs at least one element or an IndexOutOfRangeException is
                // raised.
                myDs.Tables.Add(myDO.GetDaten(param));
                myDs.Tables.Add(myDOPerson.GetDaten());
                // The category table is loaded for Guid.Empty, giving its initial state before any
                // link type is chosen; GetVerteilerListePersonKategorieZuVerknuepfungsart reloads
                // it for a real key later.
                myDs.Tables.Add(myDOKategorie.GetDaten(new string[] { Guid.Empty.ToString() }));
                myDs.Tables.Add(myDOVerteilerListePersonZuVerknuepfungen.GetDaten(new string[] { param[0] }));
                myDs.Tables.Add(myDOVerteilerListePersonZuFreiePerson.GetDaten(new string[] { param[0] }));

                // Acts on the local table, so whatever InsertRowForNothingSelected adds is part of
                // what gets merged into DsDaten.
                InsertRowForNothingSelected(myDs.Tables["VerteilerListeKategorieZuVerknuepfungsart"]);
                // These calls work on DsDaten and run before DsDaten.Clear, so any rows they fetch
                // are removed again; what remains is each document table with its schema and a
                // default view filtered to the Guid.Empty key.
                GetVerteilerListePersonZuVerknuepfungenZuDokumente(Guid.Empty.ToString(), Guid.Empty.ToString());
                GetVerteilerListePersonZuFreiePersonZuDokumente(Guid.Empty.ToString(), Guid.Empty.ToString());

                // Clear removes rows from every table but keeps the tables and their schema, so
                // the merge refills them.
                DsDaten.Clear();
                DsDaten.Merge(myDs);
            } catch (Exception ex) {
                throw ex;
            }

        }
        /// <summary>
        /// interface method to update Data in database
        /// </summary>
        public void Update() {
            // All five objects are obtained before the transaction starts.
            IDataAccessLayerBase.IDataAccessObject myDO = getDataAccessObject("VerteilerListePerson", true);
            IDataAccessLayerBase.IDataAccessObject myDOZV = getDataAccessObject("VerteilerListePersonZuVerknuepfungen", true);
            IDataAccessLayerBase.IDataAccessObject myDOZVD = getDataAccessObject("VerteilerListePersonZuVerknuepfungenZuDokumente", true);
            IDataAccessLayerBase.IDataAccessObject myDOZFP = getDataAccessObject("VerteilerListePersonZuFreiePerson", true);
            IDataAccessLayerBase.IDataAccessObject myDOZFPD = getDataAccessObject("VerteilerListePersonZuFreiePersonZuDokumente", true);
            try {
                // The main table is written first, then each link table followed by its document
                // table. The order matches the foreign key column names, which point from document
                // rows to links and from links to the main record.
                BeginnTran();
                myDO.Update(DsDaten.Tables["VerteilerListePerson"]);
                myDOZV.Update(DsDaten.Tables["VerteilerListePersonZuVerknuepfungen"]);
                myDOZVD.Update(DsDaten.Tables["VerteilerListePersonZuVerknuepfungenZuDokumente"]);
                myDOZFP.Update(DsDaten.Tables["VerteilerListePersonZuFreiePerson"]);
                myDOZFPD.Update(DsDaten.Tables["VerteilerListePersonZuFreiePersonZuDokumente"]);
                CommitTran();
            } catch (Exception ex) {
                // A failure in any of the five updates rolls back all of them, but DsDaten keeps
                // its pending changes, so Update can be called again.
                RollBackTran();
                throw ex;
            }
        }
        /// <summary>
        /// Reloads category rows for one link type. Clearing first stops rows of the previous type
        /// from staying beside the new ones. Unlike GetDaten, InsertRowForNothingSelected is not
        /// called here.
        /// </summary>
        public void GetVerteilerListePersonKategorieZuVerknuepfungsart(string PK_VerknuepfungsartZuPerson) {
            IDataAccessLayerBase.IDataAccessObject myDOKategorie = getDataAccessObject("VerteilerListeKategorieZuVerknuepfungsart");
            if (DsDaten.Tables.Contains("VerteilerListeKategorieZuVerknuepfungsart"))
                DsDaten.Tables["VerteilerListeKategorieZuVerknuepfungsart"].Clear();
            DsDaten.Merge(myDOKategorie.GetDaten(new string[] { PK_VerknuepfungsartZuPerson }));
        }
        /// <summary>
        /// Loads the document rows of one link from the database only the first time that link is
        /// seen, then narrows the default view to it. Rows already in DsDaten, including local
        /// edits, are kept.
        /// </summary>
        public void GetVerteilerListePersonZuVerknuepfungenZuDokumente(string PK_VerteilerListePersonZuVerknuepfungen,string FK_VerteilerListePerson) {
            System.Data.DataTable myDT = null;
            System.Data.DataRow[] myRow = null;
            bool bSelect = true;
            if (DsDaten.Tables.Contains("VerteilerListePersonZuVerknuepfungenZuDokumente")) {
                myDT = DsDaten.Tables["VerteilerListePersonZuVerknuepfungenZuDokumente"];
                // Deleted rows are counted as well. For example, if both document rows of link A
                // were deleted in memory, Select still returns 2, so no reload happens and the
                // deletions are not overwritten before Update.
                myRow = myDT.Select("FK_VerteilerListePersonZuVerknuepfungen = '" + PK_VerteilerListePersonZuVerknuepfungen.ToString() + "'", "", DataViewRowState.CurrentRows | DataViewRowState.Deleted);
                bSelect = false;
            }

            // Queries when the table is missing or holds no rows at all for this key. A link with
            // no document rows in the database is therefore queried again on every call.
            if (((bSelect) || (myRow.Length == 0)) ){
                IDataAccessLayerBase.IDataAccessObject myDOZVD = getDataAccessObject("VerteilerListePersonZuVerknuepfungenZuDokumente");
                System.Data.DataTable myTempDT = myDOZVD.GetDaten(new string[] { PK_VerteilerListePersonZuVerknuepfungen,FK_VerteilerListePerson });
                DsDaten.Merge(myTempDT);
            }

            // Only the default view is filtered; the table keeps the rows of every link loaded so
            // far, and Update writes all of them.
            DsDaten.Tables["VerteilerListePersonZuVerknuepfungenZuDokumente"].DefaultView.RowFilter = "FK_VerteilerListePersonZuVerknuepfungen = '" + PK_VerteilerListePersonZuVerknuepfungen.ToString() + "'";
        }
        /// <summary>
        /// Deletes in memory every document row of one link; when the table has not been loaded
        /// yet, nothing happens.
        /// </summary>
        public void DelVerteilerListePersonZuVerknuepfungenZuDokumente(string FK_VerteilerListePersonZuVerknuepfungen) {
            if (DsDaten.Tables.Contains("VerteilerListePersonZuVerknuepfungenZuDokumente")) {
                System.Data.DataTable myDT = null;
                System.Data.DataRow[] myRow = null;
                myDT = DsDaten.Tables["VerteilerListePersonZuVerknuepfungenZuDokumente"];
                myRow = myDT.Select("FK_VerteilerListePersonZuVerknuepfungen = '" + FK_VerteilerListePersonZuVerknuepfungen + "'");
                foreach (DataRow targetRow in myRow) {
                    // Select without a state argument returns only current rows, so rows that are
                    // already deleted are skipped. Delete drops rows added since the last load
                    // outright and marks loaded rows as Deleted, so Update removes them from the
                    // database.
                    targetRow.Delete();
                }
            }
        }
        /// <summary>
        /// Same on-demand pattern as the link document loader: query only when the table is missing
        /// or has no rows, including deleted ones, for this key, then filter the default view.
        /// </summary>
        public void GetVerteilerListePersonZuFreiePersonZuDokumente(string PK_VerteilerListePersonZuFreiePerson,string FK_VerteilerListePerson) {
            System.Data.DataTable myDT = null;
            System.Data.DataRow[] myRow = null;
            bool bSelect = true;
            if (DsDaten.Tables.Contains("VerteilerListePersonZuFreiePersonZuDokumente")) {
                myDT = DsDaten.Tables["VerteilerListePersonZuFreiePersonZuDokumente"];
                myRow = myDT.Select("FK_VerteilerListePersonZuFreiePerson = '" + PK_VerteilerListePersonZuFreiePerson.ToString() + "'", "", DataViewRowState.CurrentRows | DataViewRowState.Deleted);
                bSelect = false;
            }

            // A key with no document rows in the database triggers a new query on every call.
            if (((bSelect) || (myRow.Length == 0))) {
                IDataAccessLayerBase.IDataAccessObject myDOZFPD = getDataAccessObject("VerteilerListePersonZuFreiePersonZuDokumente");
                System.Data.DataTable myTempDT = myDOZFPD.GetDaten(new string[] { PK_VerteilerListePersonZuFreiePerson ,FK_VerteilerListePerson});
                DsDaten.Merge(myTempDT);
            }

            // The filter is set even when nothing was loaded, so the view can be empty for a new
            // key.
            DsDaten.Tables["VerteilerListePersonZuFreiePersonZuDokumente"].DefaultView.RowFilter = "FK_VerteilerListePersonZuFreiePerson = '" + PK_VerteilerListePersonZuFreiePerson.ToString() + "'";
        }
        /// <summary>
        /// Marks every current document row of one free-person link as deleted; Update sends the
        /// removals.
        /// </summary>
        public void DelVerteilerListePersonZuFreiePersonZuDokumente(string FK_VerteilerListePersonZuFreiePerson) {
            if (DsDaten.Tables.Contains("VerteilerListePersonZuFreiePersonZuDokumente")) {
                System.Data.DataTable myDT = null;
                System.Data.DataRow[] myRow = null;
                myDT = DsDaten.Tables["VerteilerListePersonZuFreiePersonZuDokumente"];
                myRow = myDT.Select("FK_VerteilerListePersonZuFreiePerson ='" + FK_VerteilerListePersonZuFreiePerson + "'");
                foreach (DataRow targetRow in myRow) {
                    targetRow.Delete();
                }
            }
        }
        #endregion
    }
    #endregion

    #region VerteilerListeExecute
    public class VerteilerListeExecute : eCDataLib, IDataLib {
        /// <summary>
        /// Static, so every VerteilerListeExecute instance shares one metadata set.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta {
            get {
                return _dsMeta;
            }
            set {
                _dsMeta = value;
            }
        }
        #region konstruktor und methoden

        public VerteilerListeExecute() {
        }
        /// <summary>
        /// interface method to get MetaData for the class 
        /// </summary>
        public override void GetMetaDaten() {
            // No lookup tables are needed; the metadata set is just replaced with an empty one.
            DsMeta = new DataSet();
        }
        /// <summary>
        /// interface method to get Data for the class
        /// </summary>
        public void GetDaten(string[] param) {
            // DsDaten is cleared before the query runs, so if GetDaten throws, DsDaten is left
            // empty rather than holding the old rows.
            DsDaten.Clear();
            IDataAccessLayerBase.IDataAccessObject myDO = getDataAccessObject("VerteilerListeExecute");
            DsDaten.Merge(myDO.GetDaten(param));
        }

        /// <summary>
        /// interface method to update Data in database
        /// </summary>
        public void Update() {

        }

        #endregion
    }
    #endregion
    #region VerteilerListeZuordnung
    /// <summary>
    /// Loads one set of list assignments for three parameters and saves only the
    /// VerteilerListeZuPerson table.
    /// </summary>
    public class VerteilerListeZuordnung : eCDataLib, IDataLib {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta {
            get {
                return _dsMeta;
            }
            set {
                _dsMeta = value;
            }
        }
        #region konstruktor und methoden
        public VerteilerListeZuordnung() {
        }
        /// <summary>
        /// interface method to get MetaData for the class 
        /// </summary>
        public override void GetMetaDaten() {
            // Only resets the shared metadata set to an empty one; the try block contains no
            // statements.
            DsMeta = new DataSet();
            DataSet MyDS = DsMeta;

            try {
            } catch (Exception ex) {
                throw ex;
            }
        }
        /// <summary>
        /// interface method to get Data for the class
        /// </summary>
        public void GetDaten(string[] param) {

            DataSet myDs = new DataSet();
            try {

                IDataAccessLayerBase.IDataAccessObject myDO = getDataAccessObject("VerteilerListeZuPerson");
                IDataAccessLayerBase.IDataAccessObject myDOAlle = getDataAccessObject("VerteilerListeZuordnungAlleListen");
                // param needs at least three elements: param[0] and param[1] select the assignment
                // rows, and param[0] with param[2] select the table of all lists.
                myDs.Tables.Add(myDO.GetDaten(new string[] { param[0].ToString(), param[1].ToString() }));
                myDs.Tables.Add(myDOAlle.GetDaten(new string[] { param[0].ToString(), param[2].ToString() }));
                // Clear and Merge run only after both loads succeed.
                DsDaten.Clear();
                DsDaten.Merge(myDs);
            } catch (Exception ex) {
                throw ex;
            }

        }
        /// <summary>
        /// interface method to update Data in database
        /// </summary>
        public void Update() {
            IDataAccessLayerBase.IDataAccessObject myDO = getDataAccessObject("VerteilerListeZuPerson", true);
            try {
                BeginnTran();
                // BatchSize is set to 1 before the update, so rows are sent one command at a time.
                myDO.BatchSize = 1;
                // Only the assignment table is written; the table of all lists loaded by GetDaten
                // is never saved.
                myDO.Update(DsDaten.Tables["VerteilerListeZuPerson"]);
                CommitTran();
            } catch (Exception ex) {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Runs a stored procedure for one list person record with the current user's id. It does
        /// not use the transaction helpers or touch DsDaten, so loaded rows keep the old state
        /// until GetDaten runs again.
        /// </summary>
        public void VerteilerListeRücksetzen(Guid PK_VerteilerListePerson) {
            IDataAccessLayerBase.ProzedurParameterCollection myPC = new IDataAccessLayerBase.ProzedurParameterCollection();
            myPC.Add("@PK_VerteilerListePerson", PK_VerteilerListePerson);
            // new Guid throws a FormatException if User is not a GUID string.
            myPC.Add("@FK_User", new Guid(User));
            ExecuteProcedurNonQuery("eCert_VerteilerListePerson@Del", myPC);
        }
        #endregion
    }
    #endregion
    #region VerteilerListe
    /// <summary>
    /// List-level variant: the main record, its Ausloeser rows and link tables all keyed by the
    /// full param array, with document rows loaded per link on demand.
    /// </summary>
    public class VerteilerListe : eCDataLib, IDataLib {
        
        /// <summary>
        /// Static, so the metadata set is shared by every VerteilerListe instance.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta {
            get {
                return _dsMeta;
            }
            set {
                _dsMeta = value;
            }
        }
        #region public class methods
        /// <summary>
        /// allgemeiner Konstruktor
        /// </summary>
        public VerteilerListe() {
        }
        /// <summary>
        /// interface method to get MetaData for the class 
        /// </summary>
        public override void GetMetaDaten() {
            DsMeta = new DataSet();
            DataSet MyDS = DsMeta;

            try {
                MyDS.Tables.Add(GetHilfsDaten("VerteilerListeAusloeser", StDeletedRow.Show));
                MyDS.Tables.Add(GetHilfsDaten("VerteilerListeVersandArt", StDeletedRow.Show));
                Vorlagen myVorlagen = new Vorlagen();
                DataTable myDT = myVorlagen.DtVorlagen("3030648");
                myDT.TableName = "hilVerteilerListeVorlage";
                MyDS.Tables.Add(myDT);
                MyDS.Tables.Add(GetHilfsDatenLeer("AdressArt", StDeletedRow.Show));
                // Besides the lookups built by the person variant, this set also holds the
                // VerknuepfungsRichtung table.
                MyDS.Tables.Add(GetHilfsDaten("VerknuepfungsRichtung", StDeletedRow.Show));
            } catch (Exception ex) {
                throw ex;
            }
        }
        /// <summary>
        /// interface method to get Data for the class
        /// </summary>
        public void GetDaten(string[] param) {

            DataSet myDs = new DataSet();
            try {

                IDataAccessLayerBase.IDataAccessObject myDO = getDataAccessObject("VerteilerListe");
                IDataAccessLayerBase.IDataAccessObject myDOAusloeser = getDataAccessObject("VerteilerListeZuAusloeser");
                IDataAccessLayerBase.IDataAccessObject myDOPerson = getDataAccessObject("VerteilerListeVerknuepfungsartZuPerson");
                IDataAccessLayerBase.IDataAccessObject myDOKategorie = getDataAccessObject("VerteilerListeKategorieZuVerknuepfungsart");
                IDataAccessLayerBase.IDataAccessObject myDOVerteilerListeZuVerknuepfungen = getDataAccessObject("VerteilerListeZuVerknuepfungen");
                IDataAccessLayerBase.IDataAccessObject myDOVerteilerListeZuFreiePerson = getDataAccessObject("VerteilerListeZuFreiePerson");
                // Unlike the person variant, the main, Ausloeser and both link objects all receive
                // the whole param array.
                myDs.Tables.Add(myDO.GetDaten(param));
                myDs.Tables.Add(myDOAusloeser.GetDaten(param));
                myDs.Tables.Add(myDOPerson.GetDaten());
                myDs.Tables.Add(myDOKategorie.GetDaten(new string[] { Guid.Empty.ToString() }));
                myDs.Tables.Add(myDOVerteilerListeZuVerknuepfungen.GetDaten(param));
                myDs.Tables.Add(myDOVerteilerListeZuFreiePerson.GetDaten(param));

                InsertRowForNothingSelected(myDs.Tables["VerteilerListeKategorieZuVerknuepfungsart"]);
                // As in the person variant, these run on DsDaten before Clear, so only the
                // document tables' schema and a Guid.Empty view filter remain afterward.
                GetVerteilerListeZuVerknuepfungenZuDokumente(Guid.Empty.ToString(), Guid.Empty.ToString(),Guid.Empty.ToString());
                GetVerteilerListeZuFreiePersonZuDokumente(Guid.Empty.ToString(), Guid.Empty.ToString(), Guid.Empty.ToString());


                // Clears rows but keeps tables, so the document tables created just above stay in
                // DsDaten.
                DsDaten.Clear();
                DsDaten.Merge(myDs);
            } catch (Exception ex) {
                throw ex;
            }

        }
        /// <summary>
        /// interface method to update Data in database
        /// </summary>
        public void Update() {
            IDataAccessLayerBase.IDataAccessObject myDO = getDataAccessObject("VerteilerListe", true);
            IDataAccessLayerBase.IDataAccessObject myDOAusloeser = getDataAccessObject("VerteilerListeZuAusloeser", true);
            IDataAccessLayerBase.IDataAccessObject myDOZV = getDataAccessObject("VerteilerListeZuVerknuepfungen", true);
            IDataAccessLayerBase.IDataAccessObject myDOZVD = getDataAccessObject("VerteilerListeZuVerknuepfungenZuDokumente", true);
            IDataAccessLayerBase.IDataAccessObject myDOZFP = getDataAccessObject("VerteilerListeZuFreiePerson", true);
            IDataAccessLayerBase.IDataAccessObject myDOZFPD = getDataAccessObject("VerteilerListeZuFreiePersonZuDokumente", true);
            try {
                // Six tables are written in one transaction: the list, its Ausloeser rows, then
                // each link table followed by its document table.
                BeginnTran();
                myDO.Update(DsDaten.Tables["VerteilerListe"]);
                myDOAusloeser.Update(DsDaten.Tables["VerteilerListeZuAusloeser"]);
                myDOZV.Update(DsDaten.Tables["VerteilerListeZuVerknuepfungen"]);
                myDOZVD.Update(DsDaten.Tables["VerteilerListeZuVerknuepfungenZuDokumente"]);
                myDOZFP.Update(DsDaten.Tables["VerteilerListeZuFreiePerson"]);
                myDOZFPD.Update(DsDaten.Tables["VerteilerListeZuFreiePersonZuDokumente"]);
                CommitTran();
            } catch (Exception ex) {
                RollBackTran();
                throw ex;
            }
        }
        /// <summary>
        /// Replaces the category rows with those of the given link type; the list still shows the
        /// earlier rows if the data access call throws after the Clear.
        /// </summary>
        public void GetVerteilerListeKategorieZuVerknuepfungsart(string PK_VerknuepfungsartZuPerson) {
            IDataAccessLayerBase.IDataAccessObject myDOKategorie = getDataAccessObject("VerteilerListeKategorieZuVerknuepfungsart");
            if (DsDaten.Tables.Contains("VerteilerListeKategorieZuVerknuepfungsart"))
                DsDaten.Tables["VerteilerListeKategorieZuVerknuepfungsart"].Clear();
            DsDaten.Merge(myDOKategorie.GetDaten(new string[] { PK_VerknuepfungsartZuPerson }));
        }
        /// <summary>
        /// The link key, list key and SammelDruck key are all passed to the query. The database is
        /// queried only when the table is missing or has no current or deleted rows for this link.
        /// </summary>
        public void GetVerteilerListeZuVerknuepfungenZuDokumente(string PK_VerteilerListeZuVerknuepfungen, string FK_VerteilerListe, string FK_SammelDruck) {
            System.Data.DataTable myDT = null;
            System.Data.DataRow[] myRow = null;
            bool bSelect = true;
            if (DsDaten.Tables.Contains("VerteilerListeZuVerknuepfungenZuDokumente")) {
                myDT = DsDaten.Tables["VerteilerListeZuVerknuepfungenZuDokumente"];
                // Counting deleted rows means a link whose document rows were all removed in
                // memory is not reloaded, so those removals reach the database on Update.
                myRow = myDT.Select("FK_VerteilerListeZuVerknuepfungen = '" + PK_VerteilerListeZuVerknuepfungen.ToString() + "'", "", DataViewRowState.CurrentRows | DataViewRowState.Deleted);
                bSelect = false;
            }

            if (((bSelect) || (myRow.Length == 0)) ){
                IDataAccessLayerBase.IDataAccessObject myDOZVD = getDataAccessObject("VerteilerListeZuVerknuepfungenZuDokumente");
                System.Data.DataTable myTempDT = myDOZVD.GetDaten(new string[] { PK_VerteilerListeZuVerknuepfungen,FK_VerteilerListe ,FK_SammelDruck});

                // Lösche alle unter Aktionsdetails wieder gefundenen SammelDruckDetail
                if (myRow != null) 
                    for (int i = 0; i < myRow.Length; i++) {
                        System.Data.DataRow[] myActRows = myTempDT.Select("FK_SammeldruckDetail='" + myRow[i]["FK_SammeldruckDetail"] + "'");
                        for (int j = 0; j < myActRows.Length; j++)
                            myActRows[j].Delete();

                        myTempDT.AcceptChanges();
                    }

                DsDaten.Merge(myTempDT);
            }
            // The table keeps the rows of every link loaded so far; only the default view is
            // narrowed to one link.
            DsDaten.Tables["VerteilerListeZuVerknuepfungenZuDokumente"].DefaultView.RowFilter = "FK_VerteilerListeZuVerknuepfungen = '" + PK_VerteilerListeZuVerknuepfungen.ToString() + "'";
        }
        /// <summary>
        /// Unlike the person variant, this deletes by FK_SammelDruckDetail, so it marks every
        /// current row with that value as deleted, across all links loaded so far.
        /// </summary>
        public void DelVerteilerListeZuVerknuepfungenZuDokumente(string FK_SammelDruckDetail) {
            if (DsDaten.Tables.Contains("VerteilerListeZuVerknuepfungenZuDokumente")) {
                System.Data.DataTable myDT = null;
                System.Data.DataRow[] myRow = null;
                myDT = DsDaten.Tables["VerteilerListeZuVerknuepfungenZuDokumente"];
                myRow = myDT.Select("FK_SammelDruckDetail='" + FK_SammelDruckDetail + "'");
                foreach (DataRow targetRow in myRow) {
                    targetRow.Delete();
                }
            }
        }

        /// <summary>
        /// Same on-demand load as the link document table, with three query keys, and without any
        /// extra filtering of the fetched rows before the merge.
        /// </summary>
        public void GetVerteilerListeZuFreiePersonZuDokumente(string PK_VerteilerListeZuFreiePerson, string FK_VerteilerListe, string FK_SammelDruck) {
            System.Data.DataTable myDT = null;
            System.Data.DataRow[] myRow = null;
            bool bSelect = true;
            if (DsDaten.Tables.Contains("VerteilerListeZuFreiePersonZuDokumente")) {
                myDT = DsDaten.Tables["VerteilerListeZuFreiePersonZuDokumente"];
                myRow = myDT.Select("FK_VerteilerListeZuFreiePerson = '" + PK_VerteilerListeZuFreiePerson.ToString() + "'", "", DataViewRowState.CurrentRows | DataViewRowState.Deleted);
                bSelect = false;
            }

            // A link with no document rows in the database is queried again on every call.
            if (((bSelect) || (myRow.Length == 0))) {
                IDataAccessLayerBase.IDataAccessObject myDOZVD = getDataAccessObject("VerteilerListeZuFreiePersonZuDokumente");
                System.Data.DataTable myTempDT = myDOZVD.GetDaten(new string[] { PK_VerteilerListeZuFreiePerson, FK_VerteilerListe, FK_SammelDruck });
                
                DsDaten.Merge(myTempDT);
            }
            DsDaten.Tables["VerteilerListeZuFreiePersonZuDokumente"].DefaultView.RowFilter = "FK_VerteilerListeZuFreiePerson = '" + PK_VerteilerListeZuFreiePerson.ToString() + "'";
        }
        /// <summary>
        /// Deletes by FK_SammelDruckDetail across every free-person link loaded so far; does
        /// nothing when the table is missing.
        /// </summary>
        public void DelVerteilerListeZuFreiePersonZuDokumente(string FK_SammelDruckDetail) {
            if (DsDaten.Tables.Contains("VerteilerListeZuFreiePersonZuDokumente")) {
                System.Data.DataTable myDT = null;
                System.Data.DataRow[] myRow = null;
                myDT = DsDaten.Tables["VerteilerListeZuFreiePersonZuDokumente"];
                myRow = myDT.Select("FK_SammelDruckDetail = '" + FK_SammelDruckDetail + "'");
                foreach (DataRow targetRow in myRow) {
                    targetRow.Delete();
                }
            }
        }
        #endregion
    }
    #endregion

    #region VerteilerListeManager
    /// <summary>
    /// Single-table load and save, with param passed unchanged to the data access object.
    /// </summary>
    public class VerteilerListeManager : eCDataLib, IDataLib {
        
        /// <summary>
        /// Static, so every VerteilerListeManager instance shares one metadata set.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta {
            get {
                return _dsMeta;
            }
            set {
                _dsMeta = value;
            }
        }
        #region public class methods
        /// <summary>
        /// allgemeiner Konstruktor
        /// </summary>
        public VerteilerListeManager() {
        }
        /// <summary>
        /// interface method to get MetaData for the class 
        /// </summary>
        public override void GetMetaDaten() {
            DsMeta = new DataSet();
            DataSet MyDS = DsMeta;

            try {
            } catch (Exception ex) {
                throw ex;
            }
        }
        /// <summary>
        /// interface method to get Data for the class
        /// </summary>
        public void GetDaten(string[] param) {

            DataSet myDs = new DataSet();
            try {

                // The set is built locally and merged only after the load succeeds, so a failing
                // load leaves DsDaten unchanged.
                IDataAccessLayerBase.IDataAccessObject myDO = getDataAccessObject("VerteilerListeManager");
                myDs.Tables.Add(myDO.GetDaten(param));
                DsDaten.Clear();
                DsDaten.Merge(myDs);
            } catch (Exception ex) {
                throw ex;
            }

        }
        /// <summary>
        /// interface method to update Data in database
        /// </summary>
        public void Update() {
            IDataAccessLayerBase.IDataAccessObject myDO = getDataAccessObject("VerteilerListeManager", true);
            try {
                BeginnTran();
                // One table in its own transaction; an exception rolls it back and is rethrown to
                // the caller.
                myDO.Update(DsDaten.Tables["VerteilerListeManager"]);
                CommitTran();
            } catch (Exception ex) {
                RollBackTran();
                throw ex;
            }
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// Document: Info 
    /// </summary>
    public class Info : eCDataLib, IDataLib {
        
        /// <summary>
        /// Static, so every Info instance shares one metadata set, which GetMetaDaten replaces with
        /// an empty set.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta {
            get {
                return _dsMeta;
            }
            set {
                _dsMeta = value;
            }
        }
        #region public class methods
        /// <summary>
        /// allgemeiner Konstruktor
        /// </summary>
        public Info() {
        }
        /// <summary>
        /// interface method to get MetaData for the class 
        /// </summary>
        public override void GetMetaDaten() {
            DsMeta = new DataSet();
            DataSet MyDS = DsMeta;

            try {
            } catch (Exception ex) {
                throw ex;
            }
        }
        /// <summary>
        /// interface method to get Data for the class
        /// </summary>
        public void GetDaten(string[] param) {

            // The local set is never filled or merged, so GetDaten leaves DsDaten as it was.
            DataSet myDs = new DataSet();
            try {

            } catch (Exception ex) {
                throw ex;
            }

        }
        /// <summary>
        /// interface method to update Data in database
        /// </summary>
        public void Update() {
        }
        #endregion
    }
}
