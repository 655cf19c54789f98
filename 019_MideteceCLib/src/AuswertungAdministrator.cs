/*
 * Holds the data classes behind the evaluation, search and automatic billing screens. Each class
 * keeps its own static meta DataSet and loads lookup tables through GetMetaDaten. GetDaten builds
 * the working tables in DsDaten, and Update writes changes back inside a transaction that is
 * rolled back on failure. The search classes run a stored procedure into a "…Suche" table that
 * GetDaten creates, so GetDaten must run before Suchen. GetSQL only finds a query after
 * GetMetaDaten has filled the "Auswertungen" meta table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Midetec.eCLib;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.Data.SqlClient;
using System.IO.Compression;

namespace Midetec.eCLib
{
    #region Diverse Statistiken

    public class AuswertungAdministrator : eCDataLib, IDataLib
    {
        #region globale Variablen
        /// <summary>
        /// The field is static, so every AuswertungAdministrator instance shares one meta DataSet
        /// through the _DsMeta override; each other class below has its own separate field.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return AuswertungAdministrator._dsMeta; }
            set { AuswertungAdministrator._dsMeta = value; }
        }
        #endregion
        #region Konstruktoren
        public AuswertungAdministrator() : base()
        {
            
        }
        #endregion
        public override void GetMetaDaten()
        {
            // Replaces the shared meta set with a new empty DataSet, and no meta tables are loaded
            // into it.
            DsMeta = new DataSet();

            DataSet ds = DsMeta;

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void GetDaten(string[] param)
        {
            // The fetched tables go into a local DataSet and reach DsDaten only through the final
            // Merge, so if any fetch throws, DsDaten gets none of these three tables.
            DataSet ds = new DataSet();
            try
            {
                //Daten holen
                IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("AuswertungAdministrator");
                IDataAccessLayerBase.IDataAccessObject da1 = getDataAccessObject("AlleAuswertungen");
                IDataAccessLayerBase.IDataAccessObject da2 = getDataAccessObject("AuswertungZuAttribute");
                ds.Tables.Add(da.GetDaten());
                ds.Tables.Add(da1.GetDaten());
                ds.Tables.Add(RegisterAutoSetPK(da2.GetDaten()));

                //und meta
                GetStZuStArt("0"); //StartArt MenuPunkt: Auswertungen

                // Merge matches tables by name, so a repeated call fills the existing tables
                // instead of adding duplicates; rows with a primary key are matched, and rows
                // without one are appended.
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("AuswertungAdministrator", true);
            IDataAccessLayerBase.IDataAccessObject da_zu = getDataAccessObject("AuswertungZuAttribute", true);
            try
            {
                // The administrator table is written first, then the attribute assignments, both
                // in one transaction; if either Update throws, RollBackTran undoes both and the
                // exception reaches the caller.
                BeginnTran();
                da.Update(DsDaten.Tables["AuswertungAdministrator"]);
                da_zu.Update(DsDaten.Tables["AuswertungZuAttribute"]);
                this.CommitTran();
            }
            catch (Exception e)
            {
                this.RollBackTran();
                throw e;
            }
        }


        /// <summary>
        /// Loads the AuswertungsArt rows for one start type at most once: the first call creates
        /// the table, and later calls query and merge only when no row has PK_StArt equal to
        /// selStart.
        /// </summary>
        public void GetStZuStArt(string selStart)
        {
            DataTable dt = null;
            IDataAccessLayerBase.IDataAccessObject da = this.getDataAccessObject("AuswertungsArt");
            if (DsDaten.Tables.Contains("AuswertungsArt") == false)
            {
                dt = da.GetDaten(new string[1] { selStart });
                DsDaten.Tables.Add(dt);
            }
            else
            {
                // selStart is quoted in the filter and compared as text; for example, a second
                // call with "0" finds rows with PK_StArt '0' (if the loaded rows carry that key)
                // and runs no query.
                DataRow[] dr_tmp = DsDaten.Tables["AuswertungsArt"].Select(" PK_StArt = '" + selStart + "'");
                if (dr_tmp.Length == 0)
                {
                    dt = da.GetDaten(new string[1] { selStart });
                    DsDaten.Tables["AuswertungsArt"].Merge(dt);
                }
            }
        }

        /// <summary>
        /// Needs the AuswertungZuAttribute table from GetDaten. For example, with pk_auswertung X
        /// the default view shows only rows with FK_Auswertung 'X', and rows added through that
        /// view default to X.
        /// </summary>
        public void LoadControlSettings(Guid pk_auswertung)
        {
            DsDaten.Tables["AuswertungZuAttribute"].DefaultView.RowFilter = "FK_Auswertung = '" + pk_auswertung + "'";
            DsDaten.Tables["AuswertungZuAttribute"].Columns["FK_Auswertung"].DefaultValue = pk_auswertung;

        }
    }
    public class AuswertungInputs : eCDataLib, IDataLib
    {
        #region globale Variablen
        /// <summary>
        /// A static meta set shared by all AuswertungInputs instances and separate from the other
        /// classes' sets.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return AuswertungInputs._dsMeta; }
            set { AuswertungInputs._dsMeta = value; }
        }
        #endregion
        #region Konstruktoren
        public AuswertungInputs()
            : base()
        { }
        #endregion
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet ds = DsMeta;

            try
            {
                // Merges the KDLZuDuengemittel entry of LocObjectStore into the AuswertungInputs
                // entry before any meta table is built.
                LocObjectStore["AuswertungInputs"].Merge(LocObjectStore["KDLZuDuengemittel"]);

                ds.Tables.Add(this.GetHilfsDaten("AuswertungInputsAusgabeArt", StDeletedRow.Show));

                IDataAccessObject da = getDataAccessObject("Auswertungen");
                // The Auswertungen rows are requested with the output-type lookup name; GetSQL
                // later picks one of them by FK_ST.
                ds.Tables.Add(da.GetDaten(new string[] { "AuswertungInputsAusgabeArt" }));


                IDataAccessObject da1 = getDataAccessObject("MasterServiceFormKonzertDienstLeistung");
                DataTable tbl = da1.GetDaten(new string[] { });
                // The service table gets the "hil" prefix, the same naming that lookup tables from
                // GetHilfsDaten carry.
                tbl.TableName = "hil" + tbl.TableName;
                InsertRowForNothingSelected(tbl);
                ds.Tables.Add(tbl);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Most tables are added with DataTableCollection.Add, which throws DuplicateNameException
        /// for an existing name, so this runs once per instance; only Saison is checked first, and
        /// the status table is merged.
        /// </summary>
        public void GetDaten(string[] param)
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject da = this.getDataAccessObject("AuswertungInputsAusbringungsart");
                IDataAccessLayerBase.IDataAccessObject da2 = this.getDataAccessObject("AuswertungInputsDuengerkategorie");
                IDataAccessLayerBase.IDataAccessObject da3 = this.getDataAccessObject("AuswertungInputsDuengemittel");

                DsDaten.Tables.Add(da3.GetDaten());
                DsDaten.Tables.Add(da.GetDaten());
                DsDaten.Tables.Add(da2.GetDaten());


                this.addDsTable("AuswertungKontrolldienstleistung", new string[] { "0", "1" });

                // A Saison table already present in DsDaten is reused instead of being fetched
                // again.
                if (!DsDaten.Tables.Contains("Saison"))
                {
                    DataTable tblSaison = this.GetKonZertSaison(new string[] { "Saison" }, true);
                    InsertCheckedColumn(tblSaison);
                    tblSaison.TableName = "Saison";
                    DsDaten.Tables.Add(tblSaison);
                }

                // The status lookup becomes a template whose rows default to FK Guid.Empty. The
                // composite key (PK_ST, FK_Konzertdienstleistung) lets GetServiceReferencedData
                // add one copy of each status per service without key clashes.
                DataTable hil_kdl_stati = this.GetHilfsDaten("StatusArt", StDeletedRow.Hide);
                hil_kdl_stati.TableName = "AuswertungInputsKDLStatus";
                this.InsertCheckedColumn(hil_kdl_stati, "JaNein", 1);
                hil_kdl_stati.Columns.Add(new DataColumn("FK_Konzertdienstleistung", typeof(Guid)) { DefaultValue = Guid.Empty });
                hil_kdl_stati.PrimaryKey = new DataColumn[]{hil_kdl_stati.Columns["PK_ST"], hil_kdl_stati.Columns["FK_Konzertdienstleistung"]};
                DsDaten.Merge(hil_kdl_stati);
                
                // A parameter table whose single row, keyed by Guid.Empty, is the template for
                // per-service date and status filters; the date columns start as DBNull.
                DataTable tbl = new DataTable("AuswertungInputs");
                tbl.Columns.AddRange(new DataColumn[] { 
                    new DataColumn("FK_Konzertdienstleistung", typeof(Guid)),
                    new DataColumn("StatusRestriction",typeof(String)),
                    new DataColumn("Date1Von", typeof(DateTime)), 
                    new DataColumn("Date1Bis", typeof(DateTime)), 
                    new DataColumn("Date2Von", typeof(DateTime)),
                    new DataColumn("Date2Bis", typeof(DateTime)) });
                DataRow row = tbl.NewRow();
                row["FK_Konzertdienstleistung"] = Guid.Empty;
                tbl.Rows.Add(row);
                DsDaten.Tables.Add(tbl);

                // An empty placeholder that Suchen reshapes and fills; Suchen fails if this table
                // is absent.
                DsDaten.Tables.Add("AuswertungInputsSuche");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void Update()
        {
        }
        public void Suchen(IDataAccessLayerBase.ProzedurParameterCollection SQL)
        {
            if (!SQL.Contains("@Sprache"))
                SQL.Add("@Sprache", Midetec.eCLib.User.Sprache);
            SQL.Add("@FK_User", Midetec.eCLib.User.PK_Person);
            String tableName = "AuswertungInputsSuche";
            DataTable tbl = ExecuteProcedur("eCert_AuswertungInputsSuche@Sel", tableName, SQL, null, 300);

            // The loop runs over a clone because removing columns from the collection being
            // enumerated would throw. For example, old columns A,B,C and a result with A,D: B and
            // C are dropped, and Merge then adds D with the new rows.
            DataTable cloned = DsDaten.Tables[tableName].Clone();
            foreach (DataColumn col in cloned.Columns)
            {
                if (!tbl.Columns.Contains(col.Caption))
                    DsDaten.Tables[tableName].Columns.Remove(col.Caption);
            }

            // Clearing first leaves only the latest search rows after the merge.
            if (DsDaten.Tables.Contains(tableName))
                DsDaten.Tables[tableName].Clear();
            DsDaten.Merge(tbl);
        }

        public string GetSQL(String fk_art)
        {
            if (DsMeta.Tables.Contains("Auswertungen"))
            {
                // fk_art is inserted unquoted, so it must be a literal that compares with FK_ST;
                // for example, "3" gives the filter FK_ST = 3. If the table is missing or no row
                // matches, the method returns null.
                DataRow[] dr = DsMeta.Tables["Auswertungen"].Select("FK_ST = " + fk_art);
                if (dr.Length != 0)
                {
                    return dr[0]["SQL"].ToString();
                }
                else return null;
            }
            else return null;
        }

        /// <summary>
        /// Das Holen der Service und DL abhängigen Daten wird in eine extra Methode verschoben, da nicht bei jedem 
        /// Menü aufruf bereits bekannt ist, mit welchem Service der Anwender interagieren will. Dieser Aufruf ist 
        /// aufwendig, da die Tabelle AuswertungsInput immler zusätzlich für die Suchdaten wieder angelegt wird.
        /// </summary>
        /// <param name="FK_kdl"></param>
        public void GetServiceReferencedData(string FK_kdl)
        {
            // Copies the Guid.Empty template rows of both tables for one service. This runs only
            // when the service has no rows yet, so a repeated call with the same FK_kdl changes
            // nothing.
            DataTable[] tbls = new DataTable[] { DsDaten.Tables["AuswertungInputsKDLStatus"], DsDaten.Tables["AuswertungInputs"] };
            DataTable tblTmp;
            foreach (DataTable tbl in tbls)
            {
                if(tbl.Select("FK_Konzertdienstleistung = '"+FK_kdl+"'").Length == 0)
                {
                    // Clone keeps the schema and the TableName, so the TableName test below sees
                    // the original table's name.
                    tblTmp = tbl.Clone();

                    // The templates are copied into the clone so that changing the key and values
                    // leaves the template rows themselves untouched.
                    foreach(DataRow row in tbl.Select("FK_Konzertdienstleistung = '"+Guid.Empty+"'"))
                        tblTmp.ImportRow(row);

                    foreach (DataRow row in tblTmp.Rows)
                    {
                        // For example, status templates (1, Empty) and (2, Empty) become (1, X)
                        // and (2, X) with JaNein false. The parameter copy gets service X with all
                        // dates and StatusRestriction cleared.
                        row["FK_Konzertdienstleistung"] = FK_kdl;
                        if (row.Table.TableName.Equals("AuswertungInputs"))
                        {
                            row["Date1Von"] = System.DBNull.Value;
                            row["Date1Bis"] = System.DBNull.Value;
                            row["Date2Von"] = System.DBNull.Value;
                            row["Date2Bis"] = System.DBNull.Value;
                            row["StatusRestriction"] = System.DBNull.Value;
                        }
                        else
                            row["JaNein"] = false;
                        // ImportRow adds a further copy to the real table; the changed service key
                        // keeps it distinct from its template.
                        tbl.ImportRow(row);
                    }
                    // Empties the temporary table; it is recreated from the next table's schema on
                    // the next pass.
                    tblTmp.Clear();
                }
            }
        }
    }

    /// <summary>
    /// 2012-12-11 wurde abgelöst durch AuswertungInputs
    /// </summary>
    public class AuswertungVertraege : eCDataLib, IDataLib
    {
        #region globale Variablen
        /// <summary>
        /// A static meta set shared by all AuswertungVertraege instances.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return AuswertungVertraege._dsMeta; }
            set { AuswertungVertraege._dsMeta = value; }
        }
        #endregion
        #region Konstruktoren
        public AuswertungVertraege() : base()
        { }
        #endregion
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet ds = DsMeta;

            try
            {
                ds.Tables.Add(this.GetHilfsDaten("AuswertungVertraegeAusgabeArt", StDeletedRow.Show));
                IDataAccessObject da = getDataAccessObject("Auswertungen");
                // Loads the Auswertungen rows for the contract output types; GetSQL below reads
                // the SQL column from them.
                ds.Tables.Add(da.GetDaten(new string[] { "AuswertungVertraegeAusgabeArt" }));

                IDataAccessObject da1 = getDataAccessObject("MasterServiceFormKonzertDienstLeistung");
                DataTable tbl = da1.GetDaten(new string[] { });
                tbl.TableName = "hil" + tbl.TableName;
                InsertRowForNothingSelected(tbl);
                ds.Tables.Add(tbl);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void GetDaten(string[] param)
        {
            try
            {
                // The fetched table arrives as "hilKonzertDienstLeistungen" and is renamed so the
                // columns below are set on it.
                DsDaten.Tables.Add(this.GetAlleKonZertDienstleistungen("KonzertDienstLeistungen",false,false,false,true));
                DsDaten.Tables["hilKonzertDienstLeistungen"].TableName = "KonzertDienstLeistungen";
                this.InsertCheckedColumn(DsDaten.Tables["KonzertDienstLeistungen"],"Ausschliessen",3);
                // DataColumnCollection.Remove throws ArgumentException if JaNein is absent, so the
                // fetched table must contain that column; it is replaced by the Checked column.
                DsDaten.Tables["KonzertDienstLeistungen"].Columns.Remove("JaNein");
                this.InsertCheckedColumn(DsDaten.Tables["KonzertDienstLeistungen"],"Checked");
                // An empty RowFilter makes the default view show every service row.
                DsDaten.Tables["KonzertDienstLeistungen"].DefaultView.RowFilter = String.Empty;
                DsDaten.Tables.Add("AuswertungVertraegeSuche");
                IDataAccessObject da = getDataAccessObject("KontrollStellen");
                DsDaten.Tables.Add(da.GetDaten());
                this.InsertCheckedColumn(DsDaten.Tables["KontrollStellen"],"Checked");
                
                IDataAccessObject da1 = getDataAccessObject("KDLAuswertungVertragsStati");
                DsDaten.Tables.Add(da1.GetDaten());
                // The status table is renamed so it sits under the name the screen uses for
                // contract statuses.
                DsDaten.Tables["KDLAuswertungVertragsStati"].TableName = "AuswertungVertraegeVertragsStatus";
                
                
                // PK_Person is a non-null unique primary key, so each person can be listed once;
                // adding the same person again raises ConstraintException.
                DataTable tbl = new DataTable("AuswertungVertraegeRahmenVertrag");
                DataColumn cl = tbl.Columns.Add("PK_Person",typeof(Guid));
                cl.AllowDBNull = false;
                cl.Unique = true;
                tbl.PrimaryKey = new DataColumn[]{cl};
                tbl.Columns.Add("Name",typeof(String));
                DsDaten.Tables.Add(tbl);

                if (!DsDaten.Tables.Contains("Saison"))
                {
                    DataTable tblSaison = this.GetKonZertSaison(new string[] { "Saison" }, true);
                    InsertCheckedColumn(tblSaison);
                    tblSaison.TableName = "Saison";
                    DsDaten.Tables.Add(tblSaison);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        

        public string GetSQL(String fk_art)
        {
            if(DsMeta.Tables.Contains("Auswertungen"))
            {
                // Same lookup as in AuswertungInputs: fk_art is unquoted and null is returned when
                // the table or the matching row is missing.
                DataRow[] dr = DsMeta.Tables["Auswertungen"].Select("FK_ST = "+fk_art);
                if(dr.Length != 0)
                {
                    return dr[0]["SQL"].ToString();
                }
                else return null;
            }
            else return null;
        }

        /// <summary>
        /// Writes only the AuswertungVertraege table from DsDaten in a transaction, rolling back
        /// and rethrowing on failure.
        /// </summary>
        public void Update()
        {
            IDataAccessObject da = getDataAccessObject("AuswertungVertraege", true);
            try
            {
                BeginnTran();
                da.Update(DsDaten.Tables["AuswertungVertraege"]);
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }

        public void Suchen(IDataAccessLayerBase.ProzedurParameterCollection SQL)
        {
            String tableName = "AuswertungVertraegeSuche";
            // @FK_User is added before the procedure runs, and only once per collection.
            if (!SQL.Contains("@FK_User"))
                SQL.Add("@FK_User", Midetec.eCLib.User.PK_Person);
            // The language is passed through the Sprache argument instead of a @Sprache parameter.
            DataTable tbl = this.ExecuteProcedur("eCert_AuswertungVertraegeSuche@Sel", tableName, SQL, this.Sprache, 300);
            
            // Reshapes the table as in AuswertungInputs: columns missing from the new result are
            // dropped, the rows are cleared and the result is merged in.
            DataTable cloned = DsDaten.Tables[tableName].Clone();
            foreach (DataColumn col in cloned.Columns)
            {
                if(!tbl.Columns.Contains(col.Caption))
                    DsDaten.Tables[tableName].Columns.Remove(col.Caption);
            }

            if (DsDaten.Tables.Contains(tableName))
                DsDaten.Tables[tableName].Clear();
            DsDaten.Merge(tbl);
        }
    }
    public class AuswertungFuttermittel : eCDataLib, IDataLib
    {
        #region globale Variablen
        /// <summary>
        /// A static meta set shared by all AuswertungFuttermittel instances.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return AuswertungFuttermittel._dsMeta; }
            set { AuswertungFuttermittel._dsMeta = value; }
        }
        #endregion
        #region Konstruktoren
        public AuswertungFuttermittel()
            : base()
        { }
        #endregion
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet ds = DsMeta;

            try
            {
                ds.Tables.Add(this.GetHilfsDaten("AuswertungFuttermittelAusgabeart", StDeletedRow.Show));
                IDataAccessObject da = getDataAccessObject("Auswertungen");
                // Loads the query rows for the feed output types, which GetSQL later selects by
                // FK_ST.
                ds.Tables.Add(da.GetDaten(new string[] { "AuswertungFuttermittelAusgabeart" }));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void GetDaten(string[] param)
        {
            try
            {
                DsDaten.Tables.Add(this.GetHilfsDaten("StatusArt", StDeletedRow.Show));
                // GetHilfsDaten names its table with a "hil" prefix, so the table is renamed
                // before the Checked column is added to it.
                DsDaten.Tables["hilStatusArt"].TableName = "AuswertungFuttermittelStatus";
                this.AddColumnWithValuesToDataTable(DsDaten.Tables["AuswertungFuttermittelStatus"], "Checked", typeof(bool), "false", false,1);

                DsDaten.Tables.Add(this.GetHilfsDaten("FuttermittelAnlieferungsArt", StDeletedRow.Show));
                DsDaten.Tables["hilFuttermittelAnlieferungsArt"].TableName = "AuswertungFuttermittelAnlieferungsart";
                this.AddColumnWithValuesToDataTable(DsDaten.Tables["AuswertungFuttermittelAnlieferungsart"], "Checked", typeof(bool), "false", false,1);

                // The main feed data and an empty search table that Suchen fills.
                IDataAccessObject da = getDataAccessObject("AuswertungFuttermittel");
                DsDaten.Tables.Add(da.GetDaten());
                DsDaten.Tables.Add("AuswertungFuttermittelSuche");

                if (!DsDaten.Tables.Contains("Saison"))
                {
                    DataTable tblSaison = this.GetKonZertSaison(new string[] { "Saison" }, true);
                    InsertCheckedColumn(tblSaison);
                    tblSaison.TableName = "Saison";
                    DsDaten.Tables.Add(tblSaison);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void Update()
        {
        }
        
        public void Suchen(IDataAccessLayerBase.ProzedurParameterCollection SQL)
        {
            if (!SQL.Contains("@Sprache"))
                SQL.Add("@Sprache", Midetec.eCLib.User.Sprache);
            // As in AuswertungInputs, @Sprache is added only when missing and @FK_User is always
            // added.
            SQL.Add("@FK_User", Midetec.eCLib.User.PK_Person);
            String tableName = "AuswertungFuttermittelSuche";
            DataTable tbl = ExecuteProcedur("eCert_AuswertungFuttermittelSuche@Sel", tableName, SQL, null, 300);

            // Drops columns the new result lacks, clears the old rows and merges the fresh result.
            DataTable cloned = DsDaten.Tables[tableName].Clone();
            foreach (DataColumn col in cloned.Columns)
            {
                if (!tbl.Columns.Contains(col.Caption))
                    DsDaten.Tables[tableName].Columns.Remove(col.Caption);
            }

            if (DsDaten.Tables.Contains(tableName))
                DsDaten.Tables[tableName].Clear();
            DsDaten.Merge(tbl);
        }

        public string GetSQL(String fk_art)
        {
            if (DsMeta.Tables.Contains("Auswertungen"))
            {
                // fk_art is inserted unquoted; the SQL column of the first matching row is
                // returned, or null.
                DataRow[] dr = DsMeta.Tables["Auswertungen"].Select("FK_ST = " + fk_art);
                if (dr.Length != 0)
                {
                    return dr[0]["SQL"].ToString();
                }
                else return null;
            }
            else return null;
        }
    }
    #endregion
    #region AutoVerrechnung
    public class AutoVerrechnung : eCDataLib, IDataLib
    {
        #region globale Variablen
        /// <summary>
        /// A static meta set shared by all AutoVerrechnung instances.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return AutoVerrechnung._dsMeta; }
            set { AutoVerrechnung._dsMeta = value; }
        }
        #endregion
        #region Konstruktoren
        public AutoVerrechnung()
            : base()
        {

        }
        #endregion
        public override void GetMetaDaten()
        {
            // Leaves the shared meta set as a new empty DataSet.
            DsMeta = new DataSet();

            DataSet ds = DsMeta;

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject da = this.getDataAccessObject("AutoVerrechnung");
                // Language and user are set on the data access object before the fetch, so the
                // query with param runs for the current session values.
                da.Sprache = Sprache;
                da.User = User;
                ds.Tables.Add(da.GetDaten(param));
                // Clear removes the rows from every DsDaten table but keeps their schemas, so
                // after the merge DsDaten holds only this call's rows.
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
            IDataAccessLayerBase.IDataAccessObject da = this.getDataAccessObject("AutoVerrechnung", true);
            try
            {
                BeginnTran();
                // Writes the first table in DsDaten; when GetDaten ran on an empty DsDaten, that
                // is the fetched AutoVerrechnung table.
                da.Update(DsDaten.Tables[0]);
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }
    }
    #endregion
}
