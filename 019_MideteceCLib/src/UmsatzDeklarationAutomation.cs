/*
 * Manages automation entries for sales declarations and their recipients as two tables in DsDaten,
 * kept in step by the add, remove and lookup helpers and written back together in one transaction.
 * GetMetaDaten fills the shared lookup tables, which the hil properties read by name. A recipient
 * row links an automation row (FK_UmsatzDeklarationAutomation) to a responsibility (FK_Objekt).
 * UpdateVerantwortlichkeitenString turns these links into a sorted name list on the parent row.
 * GetDaten must have run before the helpers or Update, because they read the tables it adds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IDataAccessLayerBase;
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;


namespace Midetec.eCLib
{
    public class UmsatzDeklarationAutomation : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so all instances share one metadata DataSet.
        /// </summary>
        private static DataSet _dsMeta = null;
        public UmsatzDeklarationAutomation()
        {
        }
        /// <summary>
        /// Each name is the key of a table in DsDaten, read by the two Dt properties. It is also
        /// the data access object name that Update writes through.
        /// </summary>
        public const string UMSATZDEKLARATIONAUTOMATION = "UmsatzDeklarationAutomation";
        public const string UMSATZDEKLARATIONAUTOMATIONEMPFAENGER = "UmsatzDeklarationAutomationEmpfaenger";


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
        /// liest die Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            if (DsMeta != null) DsMeta.Dispose();
            DsMeta = new DataSet();

            DsMeta.Tables.Add(this.getDataAccessObject("VerknuepfungsartZuPerson").GetDaten("hilVerknuepfungsArtZuPerson"));
            DsMeta.Tables.Add(this.getDataAccessObject("KategorieZuVerknuepfungsartLoc").GetDaten());

            // Passes null and the string "False" as parameters. The table ends up under
            // hilExporte, the name the hilExporte property reads.
            DataTable prints = this.getDataAccessObject("ExportExport").GetDaten(new string[] { null, false.ToString() }, "hilExporte");
            DsMeta.Tables.Add( prints );

            DataTable bearbeitungsStatus = GetHilfsDaten("UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus", true, StDeletedRow.Show);
            // Renamed so the hilBearbeitungsStatus property finds it by this name.
            bearbeitungsStatus.TableName = "hilBearbeitungsStatus";
            DsMeta.Tables.Add(bearbeitungsStatus);


            // Kategorien (Hilfstabelle)
            IDataAccessObject dal = getDataAccessObject("Get_AlleVerantwortlichkeiten");
            // Language and user are set on the data access object before the query. A single empty
            // string is the only search value.
            dal.Sprache = Sprache;
            dal.User = this.User;
            DataTable kategorien = dal.GetDaten(new string[]{""});
            kategorien.TableName = "hilVerantwortlichkeitenArt"; // tabellenspalten-art Mischung von Text und ID macht probleme
            DsMeta.Tables.Add(kategorien);
        }
        /// <summary>
        /// Tabellen in DsDaten -- Liste nach der suche 
        /// </summary>
        public DataTable DtUmsatzDeklarationAutomation
        {
            get { return DsDaten.Tables[UMSATZDEKLARATIONAUTOMATION]; }
        }
        /// <summary>
        /// Tabellen in DsDaten -- Liste nach der suche 
        /// </summary>
        public DataTable DtUmsatzDeklarationAutomationEmpfaenger
        {
            get { return DsDaten.Tables[UMSATZDEKLARATIONAUTOMATIONEMPFAENGER]; }
        }
        /// <summary>
        /// Bearbeitungsstatus aus der Datenbank
        /// </summary>
        public DataTable hilBearbeitungsStatus { get { return DsMeta.Tables["hilBearbeitungsStatus"]; } }
        /// <summary>
        /// hilfstabelle aus der Datenbank <ableitung zur Verknuepfungsart
        /// </summary>
        public DataTable hilVerknuepfungsArtZuPerson { get { return DsMeta.Tables["hilVerknuepfungsArtZuPerson"]; } }
        /// <summary>
        /// Die Positions bearbeitungsdaten aus der Datenbank
        /// </summary>
        public DataTable hilKategorieZuVerknuepfungsartLoc { get { return DsMeta.Tables["KategorieZuVerknuepfungsartLoc"]; } }
        /// <summary>
        /// Die printdaten aus der Datenbank
        /// </summary>
        public DataTable hilExporte { get { return DsMeta.Tables["hilExporte"]; } }

        #region IDataInterface Member

        /// <summary>
        /// Datentabelle holen
        /// </summary>
        /// <param name="param">Suchparameter</param>
        public void GetDaten(params string[] param)
        {
            // Both tables get the same search parameters. Update and the recipient helpers expect
            // both tables to be present.
            addDsTable(UMSATZDEKLARATIONAUTOMATION, param);
            addDsTable(UMSATZDEKLARATIONAUTOMATIONEMPFAENGER, param);
        }
        /// <summary>
        /// Typespezifisches Update ausführen
        /// </summary>
        public void Update()
        {

            // Both data access objects are obtained before the transaction starts. The automation
            // table is written before the recipients, and a failure in either rolls back both and
            // is rethrown.
            IDataAccessObject dalUmsatzDeklarationAutomation = getDataAccessObject(UmsatzDeklarationAutomation.UMSATZDEKLARATIONAUTOMATION, true);
            IDataAccessObject dalUmsatzDeklarationAutomationEmpfaenger = getDataAccessObject(UmsatzDeklarationAutomation.UMSATZDEKLARATIONAUTOMATIONEMPFAENGER, true);
            try
            {
                BeginnTran();
                dalUmsatzDeklarationAutomation.Update(this.DsDaten.Tables[UmsatzDeklarationAutomation.UMSATZDEKLARATIONAUTOMATION]);
                dalUmsatzDeklarationAutomationEmpfaenger.Update(this.DsDaten.Tables[UmsatzDeklarationAutomation.UMSATZDEKLARATIONAUTOMATIONEMPFAENGER]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }


        /// <summary>
        /// Prüft ob eine Verantwortlichkeit schon einer [UmsatzDeklarationAutomation] zugewiesen wurde
        /// </summary>
        public bool HasVerantwortlichkeit(Guid FK_UmsatzDeklarationAutomation, Guid PK_Verantwortlichkeit)
        {
            // CurrentRows leaves out rows marked deleted. For example, after
            // RemoveVerantwortlichkeit deletes a link this returns false again, so
            // AddVerantwortlichkeit can add a new row for the same pair.
            DataRow[] drs = this.DtUmsatzDeklarationAutomationEmpfaenger.Select("FK_UmsatzDeklarationAutomation = '" + FK_UmsatzDeklarationAutomation.ToString() + "' and FK_Objekt = '" + PK_Verantwortlichkeit.ToString() + "'", "", DataViewRowState.CurrentRows);
            return (drs.Length != 0);
        }

        /// <summary>
        /// Einen Empfaenger aus der Tabelle UmsatzDeklarationAutomation.UMSATZDEKLARATIONAUTOMATIONEMPFAENGER entfernen
        /// </summary>
        public void RemoveVerantwortlichkeit(Guid FK_UmsatzDeklarationAutomation, Guid PK_Verantwortlichkeit, string name)
        {
            DataRow[] drs = this.DtUmsatzDeklarationAutomationEmpfaenger.Select("FK_UmsatzDeklarationAutomation = '" + FK_UmsatzDeklarationAutomation.ToString() + "' and FK_Objekt = '" + PK_Verantwortlichkeit.ToString() + "'", "", DataViewRowState.CurrentRows);
            // Deletes only when exactly one row matches; zero or several matches leave the table
            // unchanged. A row added since loading is removed at once by Delete, while a loaded
            // row is only marked and removed when Update writes the table.
            if (drs.Length == 1) drs[0].Delete();
        }

        /// <summary>
        /// fügt eine Verantwortlichkeit zu, wenn sie noch nicht vorhanden ist
        /// </summary>
        public void AddVerantwortlichkeit(Guid FK_UmsatzDeklarationAutomation, Guid PK_Verantwortlichkeit, string name)
        {
            // Returns without change when a current link for the same pair already exists.
            if (HasVerantwortlichkeit(FK_UmsatzDeklarationAutomation, PK_Verantwortlichkeit)) return;
            DataRow dr = this.DtUmsatzDeklarationAutomationEmpfaenger.NewRow();
            // The key is generated here, and ObjektTyp is always the Kategorie value, whatever
            // kind of responsibility is passed.
            dr["PK_UmsatzDeklarationAutomationEmpfaenger"] = Guid.NewGuid();
            dr["FK_UmsatzDeklarationAutomation"] = FK_UmsatzDeklarationAutomation;
            dr["FK_Objekt"] = PK_Verantwortlichkeit;
            dr["ObjektTyp"] = (int)VerantwortlichkeitObjektTyp.Kategorie;
            this.DtUmsatzDeklarationAutomationEmpfaenger.Rows.Add(dr);
        }

        /// <summary>
        /// Ruft für die empfaenger einer Position den Verantwortlcihkeitsnamen ab
        /// </summary>
        public void UpdateVerantwortlichkeitenString(DataTable table, Guid FK_UmsatzDeklarationAutomation)
        {
            List<string> lstVerantwortlichkeiten = new List<string>();
            // For each current recipient of the given automation, the name is looked up by key in
            // the passed table. That table needs a primary key matching FK_Objekt and a row for
            // every referenced responsibility, or Find or the indexer fails.
            foreach (DataRow eachRow in DtUmsatzDeklarationAutomationEmpfaenger.Select("FK_UmsatzDeklarationAutomation = '" + FK_UmsatzDeklarationAutomation.ToString() + "'", "", DataViewRowState.CurrentRows))
            {
                lstVerantwortlichkeiten.Add(table.Rows.Find(eachRow["FK_Objekt"])["Verantwortlichkeit"].ToString());
            }
            // Sorted before joining, so names B and A become "A, B". An automation with no
            // recipients gets an empty string. The parent row must exist in
            // DtUmsatzDeklarationAutomation, where it is found by primary key.
            lstVerantwortlichkeiten.Sort();
            DataRow drposEmpf = this.DtUmsatzDeklarationAutomation.Rows.Find(FK_UmsatzDeklarationAutomation);
            drposEmpf["Verantwortlichkeiten"] = string.Join(", ", lstVerantwortlichkeiten);
        }
        #endregion
    }
}
