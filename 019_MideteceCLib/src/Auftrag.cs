/*
 * Manages orders. GetMetaDaten fills the lookup tables and calls RefreshMandantData, which
 * replaces the client-dependent lookups whenever a client is chosen, while GetDaten loads one
 * order and six related tables into DsDaten by the same key. New orders are built as single-row
 * tables, either blank or copied column by column from a template; SaveAuftrag writes such a
 * table, and Update writes the edited DsDaten tables. Every write runs between BeginnTran and
 * CommitTran and is rolled back on failure. Number ranges come from helper queries, and
 * GetNextAuftragNr returns an empty DataSet instead of throwing when its query fails.
 */
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// ------------------------------------------------------------------------
    /// Klasse: eCLib.Auftrag
    /// </summary>
    /// <remarks>
    /// ------------------------------------------------------------------------
    /// DataSets contains tables:
    /// 
    /// 
    /// ------------------------------------------------------------------------
    /// </remarks> 
    public class Auftrag : eCDataLib, IDataLib
    {
        #region Variablen
        /// <summary>
        /// Static, so the metadata loaded by one Auftrag instance is seen by every other instance
        /// through the _DsMeta override.
        /// </summary>
        private static DataSet _dsMeta;
        #endregion Variablen

        #region Properties
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }
        #endregion Properties

        #region Constructors
        public Auftrag()
            : base() { }
        #endregion Constructors

        #region Functions
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            // Each lookup is added with the same flag and StDeletedRow.Show; the returned tables
            // must carry distinct names, or Tables.Add throws a DuplicateNameException.
            DsMeta.Tables.Add(GetHilfsDaten("Auftragsstatus", true, eCDataLib.StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("Verrechnungsstatus", true, eCDataLib.StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("Prioritaet", true, eCDataLib.StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("MidetecAbteilung", true, eCDataLib.StDeletedRow.Show));
            DsMeta.Tables.Add(GetNrKreisDaten());

            DsMeta.Tables.Add(GetAlleNrKreisArt(3038868, false, false));
            // Loads the client-dependent tables once with -1, so they exist in DsMeta before any
            // client is selected; later calls with a real client replace their rows.
            RefreshMandantData(-1);
        }
        /// <summary>
        /// Refreshes data from different sources
        /// based on the selected mandant.
        /// </summary>
        /// <param name="FK_client">integer</param>
        public void RefreshMandantData(int FK_client)
        {
            // Each table is emptied before its merge because Merge only adds or updates rows;
            // without Clear, the rows of the previously chosen client would remain. The Contains
            // check covers the first call, when the table does not exist yet.
            if (DsMeta.Tables.Contains("hilAuftragsArt")) DsMeta.Tables["hilAuftragsArt"].Clear();
            DsMeta.Merge(GetAlleAuftragsarten(FK_client, true));

            if (DsMeta.Tables.Contains("hilAlleKostentraeger")) DsMeta.Tables["hilAlleKostentraeger"].Clear();
            DsMeta.Merge(GetAlleKostentraeger("AlleKostentraeger", true, FK_client));

            if (DsMeta.Tables.Contains("hilModulAuftraege")) DsMeta.Tables["hilModulAuftraege"].Clear();
            // Unlike the other two lists, this one does not take FK_client, so the same rows are
            // reloaded on every client change.
            IDataAccessObject objAccess = getDataAccessObject("ModulAuftraege");
            DataTable dt = objAccess.GetDaten();
            // The table is renamed to the name cleared above, so Merge refills that table instead
            // of adding a new one.
            dt.TableName = "hilModulAuftraege";
            DsMeta.Merge(InsertRowForNothingSelected(dt));
        }
        /// <summary>
        /// Get the Auftrag data.  
        /// 
        /// param[0] = FK_Auftrag or Guid.Empty
        /// 
        /// </summary>
        /// <param name="param">string[]</param>
        public void GetDaten(string[] param)
        {
            // All seven results are staged in a local set, so DsDaten is only replaced after every
            // query has succeeded.
            DataSet dsAction = new DataSet();

            try
            {
                IDataAccessObject objAccess = getDataAccessObject("Auftrag");
                IDataAccessObject objAccessAN = getDataAccessObject("Auftragnehmer");
                IDataAccessObject objAccessPJ = getDataAccessObject("Projektmanagement");
                IDataAccessObject objAccessPSTAT = getDataAccessObject("Personalstatistik");
                IDataAccessObject objAccessAZA = getDataAccessObject("AuftragZuAuftrag");
                IDataAccessObject objAccessRU = getDataAccessObject("RechnungUmsatzverteilungZuAuftrag");
                IDataAccessObject objAccessAZMANT = getDataAccessObject("AbfrageZuAZAuftrag");

                // Every query receives the same param array, so param[0] keys the order and all
                // its related tables.
                dsAction.Tables.Add(objAccess.GetDaten(param));
                dsAction.Tables.Add(objAccessAN.GetDaten(param));
                dsAction.Tables.Add(objAccessPJ.GetDaten(param));
                dsAction.Tables.Add(objAccessPSTAT.GetDaten(param));
                dsAction.Tables.Add(objAccessAZA.GetDaten(param));
                dsAction.Tables.Add(objAccessRU.GetDaten(param));
                dsAction.Tables.Add(objAccessAZMANT.GetDaten(param));
                // New AuftragZuAuftrag rows get 0.0 in GeplanteZeit and Programmwerterhoehung
                // instead of DBNull; the defaults are set on the freshly loaded table before it is
                // merged.
                dsAction.Tables["AuftragZuAuftrag"].Columns["GeplanteZeit"].DefaultValue = 0.0;
                dsAction.Tables["AuftragZuAuftrag"].Columns["Programmwerterhoehung"].DefaultValue = 0.0;

                // Clear keeps the existing tables and only drops their rows, and Merge refills
                // them, so previously loaded orders do not accumulate.
                DsDaten.Clear();
                DsDaten.Merge(dsAction);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Builds an unsaved order from a template. The Auftrag query supplies the column layout,
        /// and each column whose name also exists in the template result is copied into one new
        /// row. For example, a FK_User column in the template result is copied into the order's
        /// FK_User, while order columns the template lacks keep their defaults.
        /// </summary>
        public DataTable NeuerAuftrag(string FK_AuftragVorlage)
        {
            IDataAccessObject objAccess = getDataAccessObject("Auftrag");
            objAccess.Sprache = Sprache;
            objAccess.User = User;
            // The rows returned for Guid.Empty are discarded by the Clear below, so this query
            // serves only to obtain the Auftrag table's columns.
            DataTable dtTable = new DataTable(); dtTable = objAccess.GetDaten(new string[] { Guid.Empty.ToString() });
            dtTable.Clear();
            DataRow drRow = dtTable.NewRow();
            // --->> Daten aus eCert_AuftragVorlage holen
            IDataAccessObject objAccessAuftragVorlage = getDataAccessObject("AuftragVorlage");
            objAccessAuftragVorlage.Sprache = Sprache;
            objAccessAuftragVorlage.User = User;
            DataTable dtTableAK = new DataTable();
            // FK_AuftragVorlage is passed unchanged as the key. When the template query returns no
            // rows, the loop does not run and an empty table is returned.
            dtTableAK = objAccessAuftragVorlage.GetDaten(new string[] { FK_AuftragVorlage });
            foreach (DataRow od in dtTableAK.Rows)
            {
                for (int i = 0; i < dtTable.Columns.Count; i++)
                {
                    // PK_Auftrag always gets a new Guid, even if the template result has a column
                    // of that name, so the new order never reuses a template key.
                    if (dtTable.Columns[i].ColumnName == "PK_Auftrag")
                        drRow[i] = Guid.NewGuid();
                    else if (od.Table.Columns.Contains(dtTable.Columns[i].ColumnName))
                        drRow[i] = od[dtTable.Columns[i].ColumnName];
                }
                // new Guid throws a FormatException when FK_AuftragVorlage is not a Guid string,
                // and it does so after the template has already been read.
                drRow["FK_AuftragVorlage"] = new Guid(FK_AuftragVorlage);
                dtTable.Rows.Add(drRow);
            }
            // <<--- Daten aus eCert_AuftragVorlage holen
            return dtTable;
        }
        /// <summary>
        /// Builds a blank unsaved order row with a new key, the current user and zeroed time
        /// fields; nothing is written until SaveAuftrag is called.
        /// </summary>
        public DataTable NeuerAuftrag()
        {
            IDataAccessObject objAccess = getDataAccessObject("Auftrag");
            objAccess.Sprache = Sprache;
            objAccess.User = User;
            DataTable dtTable = new DataTable(); dtTable = objAccess.GetDaten(new string[] { Guid.Empty.ToString() });
            dtTable.Clear();
            DataRow drRow = dtTable.NewRow();
            drRow["PK_Auftrag"] = Guid.NewGuid();
            // objAccess.User was set to this instance's User above, and a value that is not a Guid
            // string makes this constructor throw.
            drRow["FK_User"] = new Guid(objAccess.User.ToString());
            // The four hour and minute fields start at 0 instead of DBNull.
            drRow["UhrZeitH"] = 0;
            drRow["UhrZeitMin"] = 0;
            drRow["GeplanteZeitH"] = 0;
            drRow["GeplanteZeitMin"] = 0;
            dtTable.Rows.Add(drRow);
            return dtTable;
        }
        /// <summary>
        /// Writes the table the caller passes, such as one returned by NeuerAuftrag, rather than a
        /// table from DsDaten.
        /// </summary>
        public void SaveAuftrag(DataTable dtData)
        {
            try
            {
                IDataAccessObject objAccess = getDataAccessObject("Auftrag");
                objAccess.Sprache = Sprache;
                objAccess.User = User;

                BeginnTran();

                objAccess.Update(dtData);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        public void Update()
        {
            try
            {
                // Only four of the seven tables loaded by GetDaten are written, in this order and
                // inside one transaction, so a failure in any of them rolls back all four.
                IDataAccessObject objAccessAUFTRAG = getDataAccessObject("Auftrag", true);
                IDataAccessObject objAccessAN = getDataAccessObject("Auftragnehmer", true);
                IDataAccessObject objAccessPJ = getDataAccessObject("Projektmanagement", true);
                IDataAccessObject objAccessAZA = getDataAccessObject("AuftragZuAuftrag", true);

                BeginnTran();

                objAccessAUFTRAG.Update(DsDaten.Tables["Auftrag"]);
                objAccessAN.Update(DsDaten.Tables["Auftragnehmer"]);
                objAccessPJ.Update(DsDaten.Tables["Projektmanagement"]);
                objAccessAZA.Update(DsDaten.Tables["AuftragZuAuftrag"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }

        }
        /// <summary>
        /// Any failure while fetching is swallowed, so callers receive an empty DataSet with no
        /// tables and must check Tables.Count rather than catch an exception.
        /// </summary>
        public DataSet GetNextAuftragNr()
        {
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject objAccessNextAuftragNr = getDataAccessObject("Get_NextAuftragNr");
                objAccessNextAuftragNr.Sprache = Sprache;
                objAccessNextAuftragNr.User = User;

                ds.Tables.Add(objAccessNextAuftragNr.GetDaten(new string[] { }));
            }
            catch
            {
                //Webdienst läuft nicht
            }

            return ds;
        }
        /// <summary>
        /// Unlike GetNextAuftragNr, this method has no catch, so failures reach the caller; the
        /// result is renamed hilNextNr.
        /// </summary>
        public DataTable GetNextAufNr(string[] param)
        {
            DataTable dtTable = new DataTable();

            IDataAccessObject objAccessNextAuftragNr = getDataAccessObject("Get_NextNr");
            objAccessNextAuftragNr.Sprache = Sprache;
            objAccessNextAuftragNr.User = User;

            dtTable = objAccessNextAuftragNr.GetDaten(param);
            dtTable.TableName = "hilNextNr";

            return dtTable;
        }
        /// <summary>
        /// Loads all number ranges under the name hilNrKreis, which is how GetMetaDaten stores them
        /// in DsMeta.
        /// </summary>
        private DataTable GetNrKreisDaten()
        {
            DataTable dtTable = new DataTable();

            try
            {
                IDataAccessObject objAccessAlleNummernkreise = getDataAccessObject("Get_AlleNrKreis");
                objAccessAlleNummernkreise.Sprache = Sprache;
                objAccessAlleNummernkreise.User = User;

                dtTable = objAccessAlleNummernkreise.GetDaten(new string[] { });
                dtTable.TableName = "hilNrKreis";
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dtTable;
        }
        /// <summary>
        /// Returns the query result directly, without setting Sprache or User on the access object
        /// as the other queries in this class do.
        /// </summary>
        public DataTable GetVerantwortlichkeiten(Guid PK_Person)
        {
            IDataAccessObject objAccessVerantwortlichkeiten = getDataAccessObject("Verantwortlichkeiten");
            return objAccessVerantwortlichkeiten.GetDaten(new string[] { PK_Person.ToString() });
        }
        #endregion Functions
    }
}
