/*
 * Loads, groups and saves input rows for one owner and one KonZert season, and runs a multi-edit
 * mode that keys the load to an export job instead. GetMetaDaten fills the shared static lookup
 * DataSet, and GetDaten(Guid, Guid, bool) merges it into DsDaten, picks the current season when
 * none is given and loads the INPUTS table. It then sets column defaults and, for web callers,
 * adds grouping columns before loading the history tables. In multi-edit mode, GetDaten() writes
 * one ExportJob row per edited item before loading, and ClearExportJobId clears that job
 * afterwards. Update saves only the INPUTS table in one transaction.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.Data;
using System.Windows.Forms;
using Midetec.Core.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// Inputs Control
    /// </summary>
    public class Inputs : eCDataLib, IDataLib
    {
        #region Fields

        /// <summary>
        /// name of the access object to find if any documents are attached to given duengermittelstamm in inputs / inputskdl
        /// </summary>
        public const string _InputsDocumentExists = "InputsDocumentExists";

        /// <summary>
        /// Metadaten Dataset
        /// </summary>
        private static System.Data.DataSet _dsMeta = null;

        /// <summary>
        /// ExportJob Lese-Auftrag
        /// </summary>
        public readonly Guid PK_ExportJobID;

        /// <summary>
        /// Backing field for StatusApprovalRequired; GetDaten writes it directly from the setting
        /// InputsStatusApprovalRequired.
        /// </summary>
        private int statusApprovalRequired;

        private bool inputStatusApprovalUpdateDate;

        /// <summary>
        /// zu editierende Items
        /// </summary>
        private readonly List<Guid> _editItems;
        /// <summary>
        /// wird multiedit ausgeführt oder nicht
        /// </summary>
        private readonly bool _multiEdit;
        #endregion Fields

        #region Properties

        /// <summary>
        /// Metadaten (Datenquelle für Combos, etc)
        /// </summary>
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

        /// <summary>
        /// DataTable für Inputs
        /// </summary>
        public DataTable DtInPuts { get => DsDaten.Tables[INPUTS]; }

        /// <summary>
        /// 0 = not defined, 1 = approval required in DialogEditInput, 2 = approval required for credit in ControlInputsEditierungsergebnis, 3 = both
        /// </summary>
        public int StatusApprovalRequired { get => statusApprovalRequired; private set => statusApprovalRequired = value; }

        /// <summary>
        /// whether to update changedate when approved or not
        /// </summary>
        public bool InputStatusApprovalUpdateDate { get => inputStatusApprovalUpdateDate; private set => inputStatusApprovalUpdateDate = value; }

        public Guid PK_KonZertSainson { get; set; }

        /// <summary>
        /// Indicates wheter or not to show inactive entries
        /// </summary>
        public bool ShowInactiv { get; set; }

        /// <summary>
        /// Indicates wheter or not to show deleted entries
        /// </summary>
        public bool ShowDeleted { get; set; }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public Inputs() : this("Inputs") { }
        /// <summary>
        /// Table key in DsDaten and name of the data access object for loads and Update. The
        /// initializer runs before any constructor body, so the constructors override it with
        /// "Inputs", the passed name or "InputsMultiEdit".
        /// </summary>
        public string INPUTS = "Inputs";
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="DataAccessObjName">name des zugrunde liegenden DAO</param>
        public Inputs(string DataAccessObjName)
        {
            // Inputs() and Inputs(DataSet) both reach this constructor with "Inputs", so their
            // INPUTS is always "Inputs".
            INPUTS = DataAccessObjName;
            ShowDeleted = false;
            ShowInactiv = false;
        }


        /// <summary>
        /// Konstruktor für Multi-Edit
        /// </summary>
        /// <param name="editItems">Tiere zum editieren</param>
        public Inputs(List<Guid> editItems) : base()
        {
        	// Only this constructor sets _multiEdit to true, so GetDaten() and ClearExportJobId do
        	// work only for instances built here.
        	INPUTS = "InputsMultiEdit";
        	_editItems = editItems;
            _multiEdit = true;
            // The fresh job id ties together the ExportJob rows written in GetDaten() and the load
            // that reads them back.
            PK_ExportJobID = Guid.NewGuid();
        }

        /// <summary>
        /// Constructor with dataset as input
        /// </summary>
        /// <param name="daten">Input Daten</param>
        public Inputs(DataSet daten) : this()
        {
            Daten = daten;
        }

        /// <summary>
        /// Preloads all tables marked for metadata
        /// </summary>
        public override void GetMetaDaten()
        {
            //LIMS-2164 MultiEdit anpassung: wenn metadaten neu von datenbank abgerufen werden
            DataSet ds = DsMeta = new DataSet();
            // The InputsKDL entry takes the Inputs entries first and then the KDLZuDuengemittel
            // entries, each merge called with false.
            LocObjectStore["InputsKDL"].MergeTranslation(LocObjectStore["Inputs"], false);
            LocObjectStore["InputsKDL"].MergeTranslation(LocObjectStore["KDLZuDuengemittel"], false);
            ds.Tables.Add(GetKonZertSaison("KonZertSaison"));
            // The table is looked up as hilKonZertSaison, not KonZertSaison. Its first column
            // becomes the key, and GetDaten later reads that column as the season Guid.
            ds.Tables["hilKonZertSaison"].PrimaryKey = new DataColumn[] { ds.Tables["hilKonZertSaison"].Columns[0] };
            ds.Tables.Add(GetHilfsDatenLeer("Einheit", StDeletedRow.Show));
            DataTable dtInputs = GetAlleDuengemittelstamm("DuengemittelStamm");
            // DuengemittelStamm gets a primary key on its first column only in the web app, so
            // only there do duplicate values in that column throw.
            if (ApplicationSettings.IsWebApp)
            {
            dtInputs.PrimaryKey = new DataColumn[] { dtInputs.Columns[0] };
            }
            ds.Tables.Add(dtInputs);
            ds.Tables.Add(GetHilfsDaten("DüngerTyp", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("GenehmigungsStatus", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("StatusArt", StDeletedRow.Show));
        }

        /// <summary>
        /// Lade Standarddaten
        /// </summary>
        /// <param name="param">benötigte Parameter</param>
        public void GetDaten(string[] param)
        {
        }

        /// <summary>
        /// A call on an instance that is not in multi-edit mode returns at once and loads nothing.
        /// </summary>
        public void GetDaten()
        {
            if (!_multiEdit)
                return;
            var exportJob = CreateTableExportJob(PK_ExportJobID);
            // Each edit item gets its own row with a fresh PK_ExportJob. With three items, three
            // rows are written to the job table created for PK_ExportJobID. A duplicate item gives
            // a second row, and an empty list writes no rows but still loads.
            foreach (var pk in _editItems)
            {
                DataRow dr = exportJob.NewRow();
                dr["FK_Person"] = pk;
                dr["PK_ExportJob"] = Guid.NewGuid();

                exportJob.Rows.Add(dr);
            }
            // The bulk insert must finish before the load below, because that load is
            // parameterized only by the job id.
            BulkInsert(exportJob, "ExportJob");

            addDsTable(INPUTS, new []{ PK_ExportJobID.ToString() });
        }
	
        /// <summary>
        /// Lade Standarddaten
        /// </summary>
        /// <param name="FK_Person">FK_Person des Besitzers der Input-Datensätze</param>
        /// <param name="fk_KonZertSaison">KonZert-/Saison PK, wenn nicht angegeben wird der aktuelle geholt (Rückwärtskompatibilität)</param>
		/// <param name="isWeb">Indicates wheter of not the load indicator for web is set or not</param>
        public void GetDaten(Guid FK_Person, Guid fk_KonZertSaison, bool isWeb = false)
        {
            // Both settings are read on each load. The second argument of each call is the value
            // passed alongside the key, 3 and false.
            statusApprovalRequired = LoadEinstellung("InputsStatusApprovalRequired", 3);
            inputStatusApprovalUpdateDate = LoadEinstellung("InputStatusApprovalUpdateDate", false);

            // Constraints stay off while tables are merged, added and given defaults. They are
            // switched on again at the end of the method, which throws if the loaded data breaks
            // them.
            DsDaten.EnforceConstraints = false;
            // Metadata is merged first, so the current-season lookup below can find
            // hilKonZertSaison.
            mergeMetadatenToDsDaten();
            // An empty season takes the first row with Aktuell=1. If no such row exists,
            // Guid.Empty is kept and passed on to the load.
            if (fk_KonZertSaison == Guid.Empty)
            {
                var rows = Daten.Tables["hilKonZertSaison"].Select("Aktuell=1");
                if (rows.Length > 0)
                    fk_KonZertSaison = rows[0].Field<Guid>(0);
            }
            // The result is kept in tbl for the web status lookup built below. Person and season
            // are passed in that order.
            var tbl = addDsTable(INPUTS, INPUTS, true, new[] { FK_Person.ToString(), fk_KonZertSaison.ToString() });
            addDsTable("GenehmigungsStatus", "GenehmigungsStatusPerson", false, new[] { FK_Person.ToString() });
            RegisterAutoSetPK(DsDaten.Tables[INPUTS]);
            // New rows added by the caller inherit owner and season without setting them.
            DsDaten.Tables[INPUTS].Columns["FK_Landwirt"].DefaultValue = FK_Person;
            DsDaten.Tables[INPUTS].Columns["FK_Konzertsaison"].DefaultValue = fk_KonZertSaison;
            // Only outside the web app do new rows get 0 for Menge and FK_MengeType, and only
            // where those columns exist.
            if (!ApplicationSettings.IsWebApp)
            {
            if (DsDaten.Tables[INPUTS].Columns.Contains("Menge")) DsDaten.Tables[INPUTS].Columns["Menge"].DefaultValue = 0;
            if (DsDaten.Tables[INPUTS].Columns.Contains("FK_MengeType")) DsDaten.Tables[INPUTS].Columns["FK_MengeType"].DefaultValue = 0;
            }
            //  Status Starttabelle in DsMeta
            if (ApplicationSettings.IsWebApp && "InputsKDL".Equals(INPUTS))
            {
                // The status lookup is built from the loaded FK_GenehmigungsStatus values only
                // when no hilGenehmigungsStatus table exists yet.
                if (!DsMetaDaten.Tables.Contains("hilGenehmigungsStatus"))
                {
                    var dtHilfTable = buildFlaggedMetadataFromSearchResultTable(tbl, "FK_GenehmigungsStatus", "GenehmigungsStatus");
                    dtHilfTable.TableName = "hilGenehmigungsStatus";
                }
            }
            // PK_Person must be a Guid string, or the Guid constructor throws FormatException.
            DsDaten.Tables[INPUTS].Columns["FK_User"].DefaultValue = new Guid(Midetec.eCLib.User.PK_Person);
            // TrimEnd drops the trailing space when Vorname is empty. For example, Nachname "X"
            // with an empty Vorname gives "X".
            DsDaten.Tables[INPUTS].Columns["User_E"].DefaultValue = Convert.ToString(Midetec.eCLib.User.Nachname + " " + Midetec.eCLib.User.Vorname).TrimEnd();

            #region sort/group/mergeliens for ajax

            // For web callers, rows sharing an FK_Inputs are numbered and marked so that a grid
            // can merge them. For FK_Inputs A, A, B, SortOrder becomes 0, 1, 2 and IsFirstLine
            // true, false, true. MergeLinesCount is 2 on the first A row and 1 on B, and the other
            // rows keep DBNull.
            if (isWeb)
            {
                if (!DtInPuts.Columns.Contains("SortOrder")) DtInPuts.Columns.Add(new DataColumn("SortOrder", typeof(int)));
                if (!DtInPuts.Columns.Contains("IsFirstLine")) DtInPuts.Columns.Add(new DataColumn("IsFirstLine", typeof(bool)));
                if (!DtInPuts.Columns.Contains("MergeLinesCount")) DtInPuts.Columns.Add(new DataColumn("MergeLinesCount", typeof(int)));
                var groupHashTable = new Hashtable();
                // The walk relies on equal FK_Inputs values being adjacent, which only this sort
                // guarantees.
                DtInPuts.DefaultView.Sort = "FK_Inputs";
                var i = 0;
                // Starting at null makes the first row always a first line.
                Guid? pkInput = null;

                foreach (DataRowView drv in DtInPuts.DefaultView)
                {
                    var dr = drv.Row;
                    dr["SortOrder"] = i++;
                    // A null FK_Inputs is read with Guid.Empty passed as the fallback, so such
                    // rows form one group.
                    var pkInputrow = dr.FieldI("FK_Inputs", new Guid());

                    if (!groupHashTable.ContainsKey(pkInputrow))
                        groupHashTable.Add(pkInputrow, 1);
                    else groupHashTable[pkInputrow] = Convert.ToInt32(groupHashTable[pkInputrow].ToString()) + 1;

                    if (pkInputrow != pkInput)
                    {
                        dr["IsFirstLine"] = true;
                        pkInput = pkInputrow;
                    }
                    else
                    {
                        dr["IsFirstLine"] = false;
                    }
                }

                // The counts are written only after the whole walk, when each group total is
                // final.
                foreach (var dr in DtInPuts.Select("IsFirstLine = true"))
                {
                    pkInput = dr.FieldI("FK_Inputs", new Guid());
                    dr.SetFieldI("MergeLinesCount", Convert.ToInt32(groupHashTable[pkInput]));
                }
                // Accepting here keeps the helper-column writes from appearing as edits to Update.
                // No other changes are pending at this point of the load.
                DtInPuts.AcceptChanges();
            }

            #endregion
            
            addDsTable("InputsKDLHistory");
            addDsTable("InputsHistory");
            addDsTable("StatusWelvoViaHistoryZuDuengemittelstamm");
            addDsTable("StatusHistoryZuDuengemittelstamm");
            // The filter "1 = 2" is never true, so the default views of both status history tables
            // show no rows.
            DsDaten.Tables["StatusWelvoViaHistoryZuDuengemittelstamm"].DefaultView.RowFilter = "1 = 2";
            DsDaten.Tables["StatusHistoryZuDuengemittelstamm"].DefaultView.RowFilter = "1 = 2";
            DsDaten.EnforceConstraints = true;
        }

        /// <summary>
        /// Inputs/InputsKDL-Datensätze in Datenbank speichern
        /// </summary>
        public void Update()
        {
            // All changes to INPUTS are saved in one transaction. Any failure rolls it back and
            // rethrows.
            try
            {
                var statement = getDataAccessObject(INPUTS, true);

                BeginnTran();
                statement.Update(DsDaten.Tables[INPUTS]);
                CommitTran();
            }
            catch (Exception err)
            {
                RollBackTran();
                throw err;
            }
        }

        /// <summary>
        /// prueft, ob zu gegg. duengemittelstamm bereits inputs(kdl) vorhanden sind, deren
        /// documente spaeter auf kdl verknuepft werden sollen
        /// </summary>
        /// <param name="param">FK des duengestamms</param>
        /// <returns>zurueckgegebene datenstruktur:
        /// DocumentExists (int)           - if above zero, inputs exist for given duengermittelstamm
        /// </returns>
        public System.Data.DataTable GetInputsDocumentExistsDaten(string[] param)
        {
            try
            {
                // The caller supplies the parameters, and the DAO's table is returned as is.
                IDataAccessObject statement = getDataAccessObject(_InputsDocumentExists);


                return (statement.GetDaten(param));
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// The three keys are passed in the order Duengemittelstamm, person, season, and the loaded
        /// table is returned.
        /// </summary>
        public System.Data.DataTable GetDuengemittelStammKDLKunde(string PK_Duengemittelstamm, string PK_Person, string PK_KOnzertsaison)
        {
            return addDsTable("DuengemittelStammKDLKunde", new[] { PK_Duengemittelstamm, PK_Person, PK_KOnzertsaison });
        }

        /// <summary>
        /// A null key leaves that history untouched. An empty key loads nothing but sets the filter
        /// to FK_Inputs = '', and a real key loads that history and filters the view to it.
        /// </summary>
        public void LoadHistoryData(string FK_Inputs, string FK_InputsKDL)
        {
            if (FK_Inputs != null)
            {
                if (FK_Inputs != "")
                    addDsTable("InputsHistory", "InputsHistory", true, true, new[] { FK_Inputs });
                DsDaten.Tables["InputsHistory"].DefaultView.RowFilter = "FK_Inputs = '" + FK_Inputs + "'";
            }

            if (FK_InputsKDL != null)
            {
                if (FK_InputsKDL != "")
                    addDsTable("InputsKDLHistory", "InputsKDLHistory", true, true, new[] { FK_InputsKDL });
                DsDaten.Tables["InputsKDLHistory"].DefaultView.RowFilter = "FK_InputsKDL = '" + FK_InputsKDL + "'";
            }
        }

        /// <summary>
        /// Call after GetDaten() to remove the export job it wrote, and only in multi-edit mode.
        /// </summary>
        public void ClearExportJobId()
        {
            if (_multiEdit)
            {
                var export = new ExportWork();
                export.ClearExportJob(PK_ExportJobID);
            }
        }

        public bool GetDüngemittelStammDocumentExists(Guid fk_DuengemittelStamm)
        {
            System.Data.DataTable dtInputs = GetInputsDocumentExistsDaten(new string[] { fk_DuengemittelStamm.ToString() });
            // The result is true only for exactly one row whose DocumentExists converts to true;
            // any nonzero int counts as true. Zero or several rows give false, and a DBNull value
            // makes Convert.ToBoolean throw.
            return dtInputs.Rows.Count == 1 && Convert.ToBoolean(dtInputs.Rows[0]["DocumentExists"]);
        }

        /// <summary>
        /// Every row of each input is marked deleted, since one input can span several lines.
        /// Nothing reaches the database until Update. Rows that were added and not yet accepted are
        /// removed outright, and unknown keys are ignored.
        /// </summary>
        public void DeleteInputs(List<Guid> pks)
        {
            foreach (var pk in pks)
            {
                DataRow[] drs = DsDaten.Tables[INPUTS].Select($"FK_Inputs = '{pk}'");
                foreach (DataRow dr in drs)
                    dr.Delete();
            }
        }
        #endregion Methods
    }
}
