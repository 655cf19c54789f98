/*
 * Loads, edits and saves an analysis order together with its samples, sample containers, the
 * PROBANDEN table, booked analysis services, concert services and counter-analyses, all held as
 * named tables in the inherited DsDaten data set. Both constructors go through setToAnalyseAuftrag
 * and GetDaten, which fill the tables through addDsTable using the order key and derive
 * AnalyseAuftragStatus from the order row. The sample-list constructor builds a new order; save
 * then either keeps one pooled order for all samples or gives each sample its own order. Update
 * writes the order, sample, container, service and concert tables in one transaction. After the
 * first save the status moves from Neu to Erstellt, and the dependent tables are reloaded and
 * written again.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Midetec.eCLib
{
    public class AnalyseAuftrag : eCDataLib, IDataLib
    {
        /// <summary>
        /// Sample keys passed to the list constructor; it stays null when the order is opened by
        /// key, which is why the later save branch and addAnalysisServices check it for null before
        /// counting.
        /// </summary>
        private List<Guid> allPK_Proben;
        #region Eigenschaften
        /// <summary>
        /// The values are the numbers stored in FK_Aktionskategorie; getAnalyseAuftragStatus casts
        /// that column straight to this enum, so a stored number without a member here still
        /// becomes an enum value, just an unnamed one.
        /// </summary>
        public enum AnalyseAuftragStatusEnum
        {
            Neu = 0,            
            Erstellt = 56,                        
            ImLabor = 57,
            ErgebnisseEingeben = 58,
            Auftrag_zugeteilt = 184,
            Informationen_erforderlich = 187,
            Untersuchung_beauftragt = 188,
            Abgeschlossen = 60,
            AbgeschlossenBezahlt = 78,
            LaborResultsNotice = 179
        }
        #endregion

        #region Eigenschaften
        /// <summary>
        /// Written into AuftragsNummer of every order row created by addNewAnalyseAuftrag.
        /// </summary>
        public const string NOPE = "---";
        /// <summary>
        /// These strings name both the DsDaten table and the data-access object used by addDsTable
        /// and getDataAccessObject, except that ANALYSEAUFTRAGGEGENANALYSE is loaded into a table
        /// named GEGENANALYSEN.
        /// </summary>
        public const string ANALYSEAUFTRAG = "AnalyseAuftrag"; // DAL 
        public const string ANALYSISSERVICES = "AnalyseAuftragZuPersonZuAnalysisServices"; // DAL
        public const string ANALYSEAUFTRAGZUKONZERTDIENSTLEISTUNG = "AnalyseAuftragZuKonzertDienstleistung"; // DAL
        public const string PROBENBEHAELTER = "AnalyseAuftragZuProbeZuProbeZuProbenBehaelter"; // DAL
        public const string PROBENZUANALYSEAUFTRAG = "ProbenZuAnalyseAuftrag"; // DAL
        public const string GEGENANALYSEN = "GegenAnalysen"; // DAL
        public const string ANALYSEAUFTRAGGEGENANALYSE = "AnalyseAuftragGegenAnalyse"; // DAL
        public const string PROBANDEN = "ProbandenZuAnalyseAuftrag"; // DAL

        /// <summary>
        /// Static, so the metadata set built by GetMetaDaten is shared by every AnalyseAuftrag
        /// instance through the _DsMeta override.
        /// </summary>
        private static DataSet _dsMeta = null;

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
        #endregion

        #region Konstruktoren
        /// <summary>
        /// Opens an order by key; if the store has no row for it, GetDaten adds a blank order row
        /// with that key, so the object always has a working row.
        /// </summary>
        public AnalyseAuftrag(Guid pk_AnalyseAuftrag)
        {
            setToAnalyseAuftrag(pk_AnalyseAuftrag);
        }

        /// <summary>
        /// Builds a new, not yet stored order for the given samples; its new comb Guid key matches
        /// no stored order, so GetDaten adds a blank order row for it.
        /// </summary>
        public AnalyseAuftrag(List<Guid> allPK_Proben)
        {
            this.allPK_Proben = allPK_Proben;
            // Für die Analyse der Proben soll ein Auftrag mit den Auftragspositionen gebildet werden.
            setToAnalyseAuftrag(Midetec.Core.GuidEx.NewCombGuid());
            // GetDaten has already derived Neu from the blank row, whose FK_Aktionskategorie is 0;
            // this assignment states it explicitly before save reads it.
            AnalyseAuftragStatus = AnalyseAuftragStatusEnum.Neu;
            DataTable dtProbenZuAnalyseAuftrag = null;
            DataTable dtProbenBehaelter = null;
            DataTable dtProbanden = null;
            for (int i = 0;i< allPK_Proben.Count;i++)
            {
                // One round per sample, each passing the new order key and that sample's key as
                // parameters; only the tables returned by the final round are kept in the local
                // variables.
                dtProbenZuAnalyseAuftrag = addDsTable(PROBENZUANALYSEAUFTRAG,PROBENZUANALYSEAUFTRAG,true,true, PK_AnalyseAuftrag.ToString(), allPK_Proben[i].ToString());
                dtProbenBehaelter = addDsTable(PROBENBEHAELTER, PROBENBEHAELTER, true, true, PK_AnalyseAuftrag.ToString(), allPK_Proben[i].ToString());
                dtProbanden = addDsTable(PROBANDEN, PROBANDEN, true, true, PK_AnalyseAuftrag.ToString(), allPK_Proben[i].ToString());
            }
            // Stays null only when the sample list is empty, and then the order name is left
            // unset.
            if(dtProbenZuAnalyseAuftrag != null)
            {
                string bez = string.Empty;
                for (int i = 0; i < dtProbenZuAnalyseAuftrag.Rows.Count; i++)
                {
                    // SetAdded marks each loaded sample link as new, so the next Update inserts it
                    // for this order; SetAdded only accepts Unchanged rows, so these rows must
                    // arrive unmodified.
                    dtProbenZuAnalyseAuftrag.Rows[i].SetAdded();
                    string bezahalt = string.Format("{0}", dtProbenZuAnalyseAuftrag.Rows[i]["Bezeichnung"]);
                    // Each name is put in front of the ones collected so far: links named A, B, C
                    // give "A", then "B, A", then "C, B, A".
                    bez = bezahalt + (string.IsNullOrEmpty(bez) ? string.Empty : ", " + bez);
                }
                if (DrWork != null)
                    DrWork["Bezeichnung"] = bez;
            }
        }

        /// <summary>
        /// Replaces the shared metadata set with lookup tables for analysis kinds, container
        /// locations and currencies; because _dsMeta is static, every instance sees the new set.
        /// </summary>
        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
            ds.Tables.Add(GetHilfsDaten("ProbenAnalyseArt", true, eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("ProbenBehaelterStandort", true, eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetAlleWaehrungen());
        }
        #endregion 

        #region Eigenschaften
        /// <summary>
        /// Changed only through getAnalyseAuftragStatus and save, which moves it from Neu to
        /// Erstellt after the first write.
        /// </summary>
        public AnalyseAuftragStatusEnum AnalyseAuftragStatus { get; private set; }
        /// <summary>
        /// Set by setToAnalyseAuftrag before any table is loaded, because the filters and new rows
        /// built later read it.
        /// </summary>
        public Guid PK_AnalyseAuftrag { get; private set; }
        public Guid FK_WorkFlowInstanz
        {
            get
            {
                // A DBNull column yields Guid.Empty, so callers get no exception for an order
                // without a workflow instance.
                if (DrWork == null || DrWork["FK_WorkFlowInstanz"] == DBNull.Value)
                    return Guid.Empty;
                else
                    return (Guid)DrWork["FK_WorkFlowInstanz"];
            }
        }
        public Guid FK_ReferenzAnalyseAuftrag
        {
            get
            {
                Guid value = Guid.Empty;
                // Returns Guid.Empty unless the row holds a reference, for example when the order
                // itself is a counter-analysis.
                if (DrWork != null && DrWork["FK_ReferenzAnalyseAuftrag"] != DBNull.Value)
                    value = (Guid)DrWork["FK_ReferenzAnalyseAuftrag"];
                return value;
            }
        }

        public bool isAbgeschlossen
        {
            get
            {
                // Convert.ToBoolean throws on DBNull, so the Abgeschlossen column must hold a
                // value when this is read.
                if (DrWork != null)
                    return Convert.ToBoolean(DrWork["Abgeschlossen"]);
                return false;
            }
            set
            {
                if (DrWork != null)
                    DrWork["Abgeschlossen"] = value;
            }
        }

        public bool IsOnlineStatusUngleich
        {
            get
            {
                // addNewAnalyseAuftrag sets this column to false on new rows, so Convert.ToBoolean
                // gets a value for them.
                if (DrWork != null)
                    return Convert.ToBoolean(DrWork["isOnlineStatusUngleich"]);
                return false;
            }
            set
            {
                if (DrWork != null)
                    DrWork["isOnlineStatusUngleich"] = value;
            }
        }

        public bool PoolAnalyse
        {
            // A direct cast, so DBNull throws here; rows made by addNewAnalyseAuftrag always carry
            // a value.
            get { return (bool)DrWork["PoolAnalyse"]; }
            set { DrWork["PoolAnalyse"] = value; }
        }

        public DataRow DrWork
        {
            get
            {
                // Always the first order row; after a split save the table holds further order
                // rows, but only this one is the working row that the properties read and write.
                return DtAnalyseAuftrag.Rows[0];
            }
            private set { } // Setter wird nicht benötigt
        }
        
        /// <summary>
        /// Holds service rows of every order in the table, which after a split save means several
        /// orders; refreshServices and addAnalysisServices therefore filter its DefaultView to this
        /// order.
        /// </summary>
        public DataTable DtAnalysisServices
        {
            get
            {
                return DsDaten.Tables[ANALYSISSERVICES];
            }
        }
        public DataTable DtAnalyseAuftrag
        {
            get
            {
                return DsDaten.Tables[ANALYSEAUFTRAG];
            }
        }
        public DataTable DtProben
        {
            get
            {
                return DsDaten.Tables[PROBENZUANALYSEAUFTRAG];
            }
        }
        public DataTable DtProbenBehaelter
        {
            get
            {
                return DsDaten.Tables[PROBENBEHAELTER];
            }
        }
        public DataTable DtProbanden
        {
            get
            {
                return DsDaten.Tables[PROBANDEN];
            }
        }
        public DataTable DtGegenAnalysen
        {
            get
            {
                return DsDaten.Tables[GEGENANALYSEN];
            }
        }
        public DataTable DtAnalyseAuftragZuKonzertDienstleistung
        {
            get
            {
                return DsDaten.Tables[ANALYSEAUFTRAGZUKONZERTDIENSTLEISTUNG];
            }
        }
        #endregion

        #region Methode
        public void setToAnalyseAuftrag(Guid pk_AnalyseAuftrag)
        {
            // The key is set before loading because GetDaten's later steps and every filter built
            // later use it.
            PK_AnalyseAuftrag = pk_AnalyseAuftrag;
            GetDaten(new string[] { pk_AnalyseAuftrag.ToString() });
        }
       
        /// <summary>
        /// param[0] must be the order key as Guid text, since it is parsed with new Guid. The order
        /// row is handled first, adding a blank one if none exists, and the status is derived last
        /// from the first order row.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataTable dtFacts = addDsTable(ANALYSEAUFTRAG, param);
            if (dtFacts.Rows.Count == 0)
            {
                // A new blank row gets pool flag false and category 0, which maps to Neu.
                addNewAnalyseAuftrag(DtAnalyseAuftrag, new Guid(param[0]), null, false,0);
            }
            addDsTable(PROBENZUANALYSEAUFTRAG, param);
            refreshServices(param);
            addDsTable(PROBENBEHAELTER, param);
            addDsTable(PROBANDEN, param);
            addDsTable(ANALYSEAUFTRAGZUKONZERTDIENSTLEISTUNG, param);
            // Counter-analysis candidates for this order are loaded, with the order key set as
            // default reference.
            loadGegenAnalysen(new Guid(param[0]));
            getAnalyseAuftragStatus(dtFacts.Rows[0]);
        }

        public void AddKonzertDienstleistung(Guid PK_KonzertDienstleistung, string name)
        {
            // The link is added only once: if a row with both keys exists, nothing changes. The
            // Guids are compared as quoted strings in the filter.
            DataRow[] sel = DtAnalyseAuftragZuKonzertDienstleistung.Select(string.Format("FK_AnalyseAuftrag = '{0}' and FK_KonzertDienstleistung = '{1}'", PK_AnalyseAuftrag, PK_KonzertDienstleistung));
            if (sel.Length > 0)
                return;
            DataRow newRow = DtAnalyseAuftragZuKonzertDienstleistung.NewRow();
            newRow["PK_AnalyseAuftragZuKonzertDienstleistung"] = Midetec.Core.GuidEx.NewCombGuid();
            newRow["FK_AnalyseAuftrag"] = PK_AnalyseAuftrag;
            newRow["FK_KonzertDienstleistung"] = PK_KonzertDienstleistung;
            newRow["Bezeichnung"] = name;
            newRow["Selected"] = true;
            DtAnalyseAuftragZuKonzertDienstleistung.Rows.Add(newRow);
        }

        /// <summary>
        /// Die Analysis Services zum Analyseauftrag holen
        /// </summary>
        /// <param name="param"></param>
        public DataTable refreshServices(params string[] param)
        {
            DataTable dtFacts = addDsTable(ANALYSISSERVICES, param);
            // Limits the default view to the order in param[0], so copies that save adds for other
            // orders stay out of bound views while remaining in the table.
            dtFacts.DefaultView.RowFilter = string.Format("FK_AnalyseAuftrag = '{0}'",param[0]); // nur incl PK_Analyseauftrag
            return dtFacts;
        }

        public DataTable loadGegenAnalysen(Guid pk_AnalyseAuftrag)
        {
            // Analysen, die als Gegenanlysen in Frage kommen zu einem Analyseauftrag
            DataTable dtFacts = addDsTable(ANALYSEAUFTRAGGEGENANALYSE, GEGENANALYSEN, !IDataAccessLayerBase.ApplicationSettings.IsWebApp, new string[] { pk_AnalyseAuftrag.ToString() });
            // Rows added to this table later, as in erstelleGegenAnalyse, refer back to this order
            // unless set otherwise.
            dtFacts.Columns["FK_ReferenzAnalyseAuftrag"].DefaultValue = pk_AnalyseAuftrag;
            return dtFacts;
        }

        public void erstelleGegenAnalyse(DataRow dr)
        {
            if (dr != null && DtGegenAnalysen != null)
            {
                // The new counter-analysis row copies only the name from dr and gets a fresh key
                // and isGegenAnalyse set.
                DataRow newDr = DtGegenAnalysen.NewRow();
                newDr["isGegenAnalyse"] = true;
                newDr["PK_AnalyseAuftrag"] = System.Guid.NewGuid();
                newDr["Bezeichnung"] = dr["Bezeichnung"];
                DtGegenAnalysen.Rows.Add(newDr);

                // Written at once, because Update does not save the counter-analysis table.
                getDataAccessObject(ANALYSEAUFTRAGGEGENANALYSE).Update(DtGegenAnalysen);
            }
        }

        public void deleteGegenAnalyse(Guid pk_AnalyseAuftrag)
        {
            if (DtGegenAnalysen != null)
            {
                // Rows.Find needs a primary key on the table; an unknown key leaves everything
                // unchanged and nothing is written.
                DataRow dr = DtGegenAnalysen.Rows.Find(pk_AnalyseAuftrag);
                if (dr != null)
                {
                    dr.Delete();
                    getDataAccessObject(ANALYSEAUFTRAG).Update(DtGegenAnalysen);
                }
            }
        }

        public void Update()
        {
            // Data-access objects are fetched before the transaction starts; all five writes then
            // share one transaction.
            IDataAccessLayerBase.IDataAccessObject DataObj_Auftrag = getDataAccessObject(ANALYSEAUFTRAG, true);
            IDataAccessLayerBase.IDataAccessObject DataObj_ProbenZuAuftrag = getDataAccessObject(PROBENZUANALYSEAUFTRAG, true);
            IDataAccessLayerBase.IDataAccessObject DataObj_ProbenBehaelter = getDataAccessObject(PROBENBEHAELTER, true);
            IDataAccessLayerBase.IDataAccessObject DataObj_AnalyseServices = getDataAccessObject(ANALYSISSERVICES, true);
            IDataAccessLayerBase.IDataAccessObject DataObj_Konzert = getDataAccessObject(ANALYSEAUFTRAGZUKONZERTDIENSTLEISTUNG, true);
            try
            {
                BeginnTran();
                // The order row is written before its dependent tables, and the container table is
                // skipped when it was never loaded.
                DataObj_Auftrag.Update(DsDaten.Tables[ANALYSEAUFTRAG]);
                DataObj_ProbenZuAuftrag.Update(DsDaten.Tables[PROBENZUANALYSEAUFTRAG]);
                if (DsDaten.Tables.Contains(PROBENBEHAELTER))
                    DataObj_ProbenBehaelter.Update(DsDaten.Tables[PROBENBEHAELTER]);
                DataObj_AnalyseServices.Update(DtAnalysisServices);
                DataObj_Konzert.Update(DtAnalyseAuftragZuKonzertDienstleistung);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        public void RefreshKDLs(Guid PK_AnalyseAuftrag)
        {
            // Runs a stored procedure for this order and the current user, then reloads the
            // concert table so it shows what the procedure left in the store.
            ExecuteProcedurNonQuery("eCert_AnalyseAuftragZuKonzertDienstleistungRefresh@Upd", new IDataAccessLayerBase.ProzedurParameter[] { new IDataAccessLayerBase.ProzedurParameter("@FK_AnalyseAuftrag", PK_AnalyseAuftrag), new IDataAccessLayerBase.ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person) }, 300);
            addDsTable(ANALYSEAUFTRAGZUKONZERTDIENSTLEISTUNG, PK_AnalyseAuftrag.ToString());
        }
        /// <summary>
        /// Alles in die Daten schreiben.
        /// Bei mehreren Analysenobjekten wird dabei eine Menge AnalyseAuftragzuProben-Beziehungen angelegt, ein Verwandtschaftssystem. Wenn mehrere 
        /// Analysenobjekte verarbeitet/geändert werden, müssen auch hier die Verwandschaften überprüft/geändert werden
        /// </summary>
        /// <param name="einzelVerfahren"></param>
        /// <param name="bezeichnung"></param>
        /// <param name="analyseArt"></param>
        /// <returns></returns>
        public AnalyseAuftragStatusEnum save(bool einzelVerfahren, string bezeichnung, object analyseArt)
        {
            // Ends any pending edit on the working row so its new values count as changes before
            // they are copied or written.
            DataRow drAnalyseAuftrag = DrWork;
            drAnalyseAuftrag.EndEdit();
            Guid PK_Probe;
            DataTable dtAnalyseAuftrag = DsDaten.Tables[ANALYSEAUFTRAG];
            // Only a new order is split or pooled here; an existing order only has its extra rows
            // renamed.
            if (AnalyseAuftragStatus == AnalyseAuftragStatusEnum.Neu)
            {
                // Split mode: the first sample stays on this order, and every further sample gets
                // its own new order row plus copies of this order's services. Example with samples
                // P1, P2, P3 and two services: P1 keeps PK_AnalyseAuftrag, P2 and P3 each get a
                // new order and two service copies, giving three orders and six service rows.
                if (einzelVerfahren)
                {
                    DataRow dr;
                    bool isFirst = true;
                    Guid PK_Auftrag;
                    DataTable dtServices = DtAnalysisServices;
                    // Taken once before the loop, so copies come only from this order's own
                    // services and never from copies made for earlier samples.
                    DataRow[] allAnalysisServices = dtServices.Select(string.Format("FK_AnalyseAuftrag = '{0}'", PK_AnalyseAuftrag));
                    int PK_Index = dtServices.Columns.IndexOf("PK_AnalyseAuftragZuPersonZuAnalysisServices");
                    int FK_Index = dtServices.Columns.IndexOf("FK_AnalyseAuftrag");
                    for (int i = 0; i < allPK_Proben.Count; i++)
                    {
                        PK_Probe = allPK_Proben[i];
                        if (isFirst)
                        {
                            isFirst = false;
                            PK_Auftrag = PK_AnalyseAuftrag;
                        }
                        else
                        {
                            PK_Auftrag = Guid.NewGuid();
                            dr = addNewAnalyseAuftrag(dtAnalyseAuftrag, PK_Auftrag, bezeichnung, false, analyseArt);
                            // Dienstleistungen duplizieren
                            for (int j = 0; j < allAnalysisServices.Length; j++)
                            {
                                // ItemArray returns a new array, so changing its key and order
                                // reference and adding it creates a separate row and leaves the
                                // source row untouched.
                                object[] objs = allAnalysisServices[j].ItemArray;
                                objs[PK_Index] = Guid.NewGuid();
                                objs[FK_Index] = PK_Auftrag;
                                dtServices.Rows.Add(objs);
                            }
                        }
                        // Each sample needs a link row loaded by the constructor; an empty result
                        // makes drProben[0] throw.
                        DataRow[] drProben = DtProben.Select(string.Format("FK_Probe = '{0}'", PK_Probe));
                        dr = drProben[0];
                        dr["FK_AnalyseAuftrag"] = PK_Auftrag;
                        // AcceptChanges then SetAdded turns the edited link back into Added, so
                        // Update inserts it with its new order key instead of trying to update a
                        // row not yet stored.
                        dr.AcceptChanges();
                        dr.SetAdded();
                    }
                }
                else
                {
                    // Pool mode: one order holds all samples and is flagged PoolAnalyse.
                    drAnalyseAuftrag["PoolAnalyse"] = true;
                    drAnalyseAuftrag.EndEdit();
                    for (int i = 0; i < allPK_Proben.Count; i++)
                    {
                        DataRow[] dr = DtProben.Select(string.Format("FK_Probe = '{0}'", allPK_Proben[i]));
                        // AcceptChanges is needed first because SetAdded only accepts Unchanged
                        // rows.
                        dr[0].AcceptChanges();
                        dr[0].SetAdded();
                    }
                }
            }
            else
            {
                // Bezeichnung und Analyseart aller weiteren Zeilen an die erste Zeile anpassen.
                if (einzelVerfahren && allPK_Proben != null && allPK_Proben.Count > 1 && drAnalyseAuftrag.RowState == System.Data.DataRowState.Modified)
                {
                    // On a later save in split mode with several samples and a modified working
                    // row, name and analysis kind are copied to every other order row in the
                    // table.
                    foreach (DataRow dr in dtAnalyseAuftrag.Rows)
                    {
                        if (dr == drAnalyseAuftrag)
                            continue;
                        dr["Bezeichnung"] = bezeichnung;
                        dr["FK_ProbenAnalyseArt"] = analyseArt;
                    }
                }
            }
            // On a new order this first write inserts the order rows, sample links and service
            // copies.
            Update();
            // After the first write the container, PROBANDEN and concert tables are reloaded under
            // the key, the custom number is refreshed and everything is written a second time.
            if (AnalyseAuftragStatus == AnalyseAuftragStatusEnum.Neu) // Nach dem ersten Update frischen Zustand herstellen
            {
                AnalyseAuftragStatus = AnalyseAuftragStatusEnum.Erstellt;
                DataTable dtC = addDsTable(PROBENBEHAELTER, PK_AnalyseAuftrag.ToString());
                // Unless the setting Analyseauftrag.SingleContainer is true (default false), every
                // reloaded container row is marked Checked.
                if (!this.LoadEinstellung<bool>("Analyseauftrag.SingleContainer", false))
                    foreach (DataRow row in dtC.Rows)
                        row["Checked"] = true;

                addDsTable(PROBANDEN, PK_AnalyseAuftrag.ToString());
                addDsTable(ANALYSEAUFTRAGZUKONZERTDIENSTLEISTUNG, PK_AnalyseAuftrag.ToString());
                refreshCustomNumber();
                Update(); 
            }
            
            return AnalyseAuftragStatus;
        }
        /// <summary>
        /// Neuen AnalyseAuftrag anlegen, die AuftragsNummer wird mit NOPE für nicht vorhanden belegt
        /// </summary>
        /// <returns></returns>
        private DataRow addNewAnalyseAuftrag(DataTable dtA, Guid pk_AnalyseAuftrag, string bezeichnung, bool poolAnalyse, object fk_ProbenAnalyseArt)
        {
            // FK_Aktionskategorie 0 makes getAnalyseAuftragStatus report Neu for this row.
            DataRow dr = dtA.NewRow();
            dr["PK_AnalyseAuftrag"] = pk_AnalyseAuftrag;
            dr["AuftragsNummer"] = NOPE;
            dr["Bezeichnung"] = bezeichnung;            
            dr["FK_ProbenAnalyseArt"] = fk_ProbenAnalyseArt;
            dr["PoolAnalyse"] = poolAnalyse;
            dr["FK_Aktionskategorie"] = 0;
            dr["isOnlineStatusUngleich"] = false;
            dtA.Rows.Add(dr);
            return dr;
        }

        /// <summary>
        /// A missing or DBNull category gives Neu; otherwise the stored value is unboxed as int and
        /// cast, so 57 gives ImLabor. The column must hold an int, or the unboxing throws.
        /// </summary>
        private AnalyseAuftragStatusEnum getAnalyseAuftragStatus(DataRow drWork)
        {
            AnalyseAuftragStatusEnum retVal = AnalyseAuftragStatusEnum.Neu; // Default
            if (drWork != null)
            {
                object okWork = drWork["FK_Aktionskategorie"];
                if (okWork != null && okWork != DBNull.Value)
                {                    
                    retVal = (AnalyseAuftragStatusEnum)(int)okWork;
                }
            }
            AnalyseAuftragStatus = retVal;
            return retVal;
        }

        /// <summary>
        /// Die selektierten Analysenserviceces in die Datentabelle neu hinzufügen, vorher alle anderen AnalysenServices removen
        /// </summary>
        /// <param name="dtMatching"></param>
        public void addAnalysisServices(DataTable dtMatching)
        {                        
            // Commits the caller table's pending edits, leaving its rows Unchanged, before the
            // checked rows are selected.
            dtMatching.AcceptChanges();
            DataRow[] selAnalysisServices = dtMatching.Select("Checked = 1");
            if (selAnalysisServices.Length > 0)
            {
                object FK_Person = selAnalysisServices[0]["FK_Person"];                
                for (int i = 0; i < selAnalysisServices.Length; i++)
                {
                    // Only checked rows of the same FK_Person as the first checked row are added,
                    // one call each; checked rows of other persons are skipped.
                    if (FK_Person.Equals(selAnalysisServices[i]["FK_Person"]))
                        addAnalysisServices(selAnalysisServices[i]);           
                }
            }
        }                

        /// <summary>
        /// Die übergebenen AnalysenServices zufügen. Diese werden dann an die Proben gebunden gespeichert!!
        /// </summary>
        /// <param name="selectedAnalysisServices"></param>
        public void addAnalysisServices(params DataRow[] selectedAnalysisServices)
        {
            DataRow drAS;
            DataTable dtServices = DtAnalysisServices;            
            // At least one row must be passed, since the first row's FK_Person decides which
            // existing services remain: every service row of any other person is deleted first.
            DataRow[] selServices = dtServices.Select("FK_Person <> '" + selectedAnalysisServices[0]["FK_Person"].ToString() + "'");
            if (selServices != null && selServices.Length > 0)
            {
                foreach (DataRow dr in selServices)
                {
                    dr.Delete();
                }
            }
            // Multi-sample case: not pooled, status Erstellt, built from more than one sample,
            // with more than one sample link. Each new service is added once per link with that
            // link's order key, so two services and three links give six rows.
            if (!PoolAnalyse && AnalyseAuftragStatus == AnalyseAuftragStatusEnum.Erstellt && allPK_Proben !=null && allPK_Proben.Count > 1 && DsDaten.Tables[PROBENZUANALYSEAUFTRAG].Rows.Count > 1)
            {
                foreach (DataRow dr in selectedAnalysisServices)
                {
                    // A service already present for any order in the table is skipped entirely, so
                    // it is neither added again nor added to further samples.
                    DataRow[] sel = dtServices.Select("FK_AnalysisServices = '" + dr["FK_AnalysisServices"].ToString() + "'");
                    if (sel != null && sel.Length > 0)
                    {
                        // Gibt es schon dann brauchen wir das nicht erneut muss dann auch nicht kontrolliert werden, ob der User berechtigt ist, dies zu tun
                        continue;
                    }
                    foreach (DataRow drP in DsDaten.Tables[PROBENZUANALYSEAUFTRAG].Rows)
                    {
                        // jeder Analysenservice muss an jede Probe geknüpft werden!
                        drAS = dtServices.NewRow();
                        drAS["PK_AnalyseAuftragZuPersonZuAnalysisServices"] = System.Guid.NewGuid();                        
                        drAS["FK_AnalyseAuftrag"] = drP["FK_AnalyseAuftrag"];                        
                        drAS["FK_AnalysisServices"] = dr["FK_AnalysisServices"];
                        drAS["AnalysisServices"] = dr["AnalysisServices"];
                        drAS["FK_PersonZuAnalysisServices"] = dr["PK_PersonZuAnalysisServices"];
                        drAS["PreisMitEinheit"] = dr["PreisMitEinheit"];
                        drAS["FK_Person"] = dr["FK_Person"];
                        drAS["Labor"] = dr["Labor"];
                        dtServices.Rows.Add(drAS);
                    }
                }
            }
            else
            {
                foreach (DataRow dr in selectedAnalysisServices)
                {
                    DataRow[] sel = dtServices.Select("FK_AnalysisServices = '" + dr["FK_AnalysisServices"].ToString() + "'");
                    if (sel != null && sel.Length > 0)
                    {
                        // Gibt es schon dann brauchen wir das nicht erneut muss dann auch nicht kontrolliert werden, ob der User berechtigt ist, dies zu tun
                        continue;
                    }
                    drAS = dtServices.NewRow();
                    drAS["PK_AnalyseAuftragZuPersonZuAnalysisServices"] = System.Guid.NewGuid();                    
                    drAS["FK_AnalyseAuftrag"] = PK_AnalyseAuftrag;
                    drAS["FK_AnalysisServices"] = dr["FK_AnalysisServices"];
                    drAS["AnalysisServices"] = dr["AnalysisServices"];
                    drAS["FK_PersonZuAnalysisServices"] = dr["PK_PersonZuAnalysisServices"];
                    drAS["PreisMitEinheit"] = dr["PreisMitEinheit"];
                    drAS["FK_Person"] = dr["FK_Person"];
                    drAS["Labor"] = dr["Labor"];
                    dtServices.Rows.Add(drAS);
                }
            }            
            // Resets the view to this order, because rows for other orders may have been added
            // above.
            DtAnalysisServices.DefaultView.RowFilter = string.Format("FK_AnalyseAuftrag = '{0}'",PK_AnalyseAuftrag); // nur incl PK_Analyseauftrag
        }

        public void removeAnalysisServices(Guid fk_AnalysisServices)
        {
            DataTable dtP = DtProben;
            DataRow[] dRows;
            // An empty Guid deletes every service row in the table; any other key deletes only
            // that service's rows. Delete marks stored rows for removal on the next Update and
            // drops rows that are still Added.
            if (fk_AnalysisServices == Guid.Empty)
            {
                dRows = DtAnalysisServices.Select();
            }
            else
                dRows = DtAnalysisServices.Select(string.Format("FK_AnalysisServices = '{0}'", fk_AnalysisServices));
            for (int i = 0; i < dRows.Length; i++)
            {
                dRows[i].Delete();
            }
        }
        #region Setzt das AnalyseAuftragCustomNumber anhand des Schemas im eC_Customers zurück
        // Das Auftragsnummer-Refreshen ist problematisch, weil es sowohl im BL, als auch im DAL verwendet wird
        // Im DAL soll nur die Customer Analysenummer berechnet werden
        // Im BL muss die AuftragsNummer recalculiert werden (gelöscht wird), weil im DAL neue Proben angehängt werden um eine 
        // Kombination aus Proben unter einer AktenNr anzulegen
        // In dieser Methode wird nur das Customer refreshen ausgeführt, was im DAL erforderlich ist, und das AuftragsNummer-Löschen ausgelassen
        // Das Löschen und Recalculieren erfolgt im DAL extra
        public void refreshCustomNumber() // Setzt das AnalyseAuftragCustomNumer anhand des Schemas im eC_Customers zurück
        {
            DataTable dt = DtAnalyseAuftrag;
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first order row is handled. Added rows pass unchanged, Deleted or
                // Detached rows stop the method, and an Unchanged row goes through the same empty
                // BeginEdit/EndEdit used below to leave a row marked Modified.
                DataRow dr = dt.Rows[0];
                bool edit = false;
                switch (dr.RowState)
                {
                    case System.Data.DataRowState.Added:
                        break;
                    case System.Data.DataRowState.Detached:
                    case System.Data.DataRowState.Deleted:
                        return;
                    case System.Data.DataRowState.Modified:
                        edit = true;
                        break;
                    case System.Data.DataRowState.Unchanged:
                        dr.BeginEdit();
                        dr.EndEdit();
                        break;
                    case System.Data.DataRowState.Detached | System.Data.DataRowState.Unchanged:
                        break;
                }
                // Writes the order table through the separate data-access object named
                // AnalyseAuftragCustomNumer.
                getDataAccessObject("AnalyseAuftragCustomNumer").Update(dt); // DAL

                // falls es ein Modify war, den RowState im DS auf Modify setzen, damit beim nächsten GetChanges() der Row enthalten ist
                if (edit)
                {
                    dr.BeginEdit();
                    dr.EndEdit();
                }
            }
        } 
        #endregion
        #endregion
    }
}
