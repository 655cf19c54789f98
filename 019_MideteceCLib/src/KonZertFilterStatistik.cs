/*
 * Loads the lookup lists and report data behind a set of inspection and certification statistics
 * filters, and builds T-SQL for the module-based reports. GetMetaDaten fills a new metadata set
 * with lookup tables, many of them named with a "hil" prefix. The Suche*, VerkaufsSubRegion*,
 * Produkte*, Modul and SubModul methods later replace one lookup table in DsMetaDaten when a
 * parent choice changes, clearing the old rows before merging in the new ones. Most
 * GetDaten_CoopIA_ report methods pack their filters into a string array in a fixed order, run one
 * data access object, and reset DsDaten (or DsDatenDetail for detail views) so it holds only the
 * result table. The module reports first read the checklists of a service, turn them into extra
 * columns of a generated batch, and pass that batch as the last array entry. Update writes the
 * first table of DsDaten back inside a transaction.
 */
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using BusinessLayerBase;
using Midetec.Core;
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// Filter and report data layer for the statistics screens, built on the eCDataLib helpers
    /// (getDataAccessObject, addDsTable, DsDaten, DsMetaDaten, InsertRowForNothingSelected) and
    /// implementing IDataLib. Per-instance state is DsDaten, DsMetaDaten and DsDatenDetail, while
    /// the metadata set behind _DsMeta is static and shared by every instance.
    /// </summary>
    public class KonZertFilterStatistik : eCDataLib, IDataLib
    {
        #region Membervariable
        /// <summary>
        /// Holds the result of the two detail drill-down methods. Those methods reset only this
        /// set, so the main report table in DsDaten survives a detail load, and each call replaces
        /// the previous detail table, so this set only ever holds the latest one.
        /// </summary>
        public DataSet DsDatenDetail = new DataSet();
        #endregion

        #region Property
        #region static
        /// <summary>
        /// Static backing field: one metadata DataSet is shared by every instance of this class in
        /// the process, so calling GetMetaDaten on any instance replaces it for all of them. It
        /// stays null until something assigns it.
        /// </summary>
        private static DataSet _dsMeta = null;
        /// <summary>
        /// Routes the inherited metadata property to the static field above instead of to
        /// per-instance storage.
        /// </summary>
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

        #endregion
        #region Methode

        /// <summary>
        /// Builds the full set of filter lookup tables in a new DataSet through a fixed sequence of
        /// queries against named data access objects. Each table is renamed before it is stored so
        /// the screens can find it by name. Tables.Add attaches the table object itself and throws
        /// DuplicateNameException if a table of that name is already in the set. Merge instead
        /// copies the rows into a table of the same name, creating that table when it does not
        /// exist yet.
        /// </summary>
        public override void GetMetaDaten()
        {
            // A new DataSet is assigned through DsMeta and then filled through the local reference
            // ds, so any previously built metadata is discarded.
            DsMeta = new DataSet();

            DataSet ds = DsMeta;

            DataTable tabKonZertSaisonen = GetKonZertSaison(new string[] { "KonZertSaisonen" });
            tabKonZertSaisonen.TableName = "hilKonZertSaisonen";
            ds.Tables.Add(tabKonZertSaisonen);

            DataTable tabMandanten = GetMandanten("AlleMandanten");
            ds.Tables.Add(tabMandanten);

            IDataAccessObject Dao = getDataAccessObject("KonZertArten");
            // Control types are read in the language taken from the session ticket.
            DataTable tabKontrollArten = Dao.GetDaten(new string[] { BusinessBaseObject.Ticket.Sprache });
            tabKontrollArten.TableName = "hilKontrollArten";
            // A "---" entry is inserted at index 0 so it is listed first. Its key is the GUID
            // ending in 1, which the module SQL built in this class treats as matching any control
            // type. ItemArray fills columns by position, so the table must have the key in its
            // first column and the text in its second.
            DataRow row = tabKontrollArten.NewRow();
            row.ItemArray = new object[] { new Guid("00000000-0000-0000-0000-000000000001"), "---" };
            tabKontrollArten.Rows.InsertAt(row, 0);
            ds.Tables.Add(tabKontrollArten);

            Dao = getDataAccessObject("KontrollErgebnisZuKdl");
            // K and Z results are first loaded with a null service key. SucheKontrollergebnisKoKDL
            // and SucheKontrollergebnisZeKDL reload them later for one service.
            DataTable tabKontrollergebnisK = Dao.GetDaten(new string[] { null, "K" });
            tabKontrollergebnisK.TableName = "hilKontrollergebnisK";
            ds.Tables.Add(tabKontrollergebnisK);

            Dao = getDataAccessObject("KontrollErgebnisZuKdl");
            DataTable tabKontrollergebnisZ = Dao.GetDaten(new string[] { null, "Z" });
            tabKontrollergebnisZ.TableName = "hilKontrollergebnisZ";
            ds.Tables.Add(tabKontrollergebnisZ);

            ds.Tables.Add(GetGruppen("0", "Gruppe", false, false, false));

            ds.Tables.Add(GetHilfsDaten("StatisticeCertIA", StDeletedRow.Show));

            Dao = getDataAccessObject("CoopIAFormat");
            DataTable tabCoopIAFormat = Dao.GetDaten(new string[] { null });
            tabCoopIAFormat.TableName = "hilCoopIAFormat";
            ds.Tables.Add(tabCoopIAFormat);

            Dao = getDataAccessObject("PersonZuGruppeCmb");
            // The sales hierarchy forms a cascade. Regions are loaded here, and sub-regions and
            // groups start unfiltered. VerkaufsSubRegion and VerkaufsSubRegionGruppe reload the
            // lower levels once a parent is chosen.
            DataTable tabVerkaufsregion = Dao.GetDatenSuche(new string[] {null, "Verkaufsregion", "true"});
            tabVerkaufsregion.TableName = "hilVerkaufsregion";
            ds.Tables.Add(tabVerkaufsregion);

            Dao = getDataAccessObject("CoopIA_VerknuepfungZuPerson");
            DataTable tabVerkaufsSubRegion = Dao.GetDaten(new string[] { null, "Verkaufssubregion/Verkaufsregion"});
            tabVerkaufsSubRegion.TableName = "hilVerkaufsSubRegion";
            ds.Tables.Add(tabVerkaufsSubRegion);

            Dao = getDataAccessObject("CoopIA_VerknuepfungZuPerson");
            // The four-element form matches the one VerkaufsSubRegionGruppe uses later, with
            // sub-region and region left null so this first load is not narrowed.
            DataTable tabVerkaufsSubRegionGruppe = Dao.GetDaten(new string[] { null, "Verkaufsgruppe/Verkaufsgruppen Subregion", null, null });
            tabVerkaufsSubRegionGruppe.TableName = "hilVerkaufsSubRegionGruppe";
            // Merge copies the rows into ds under this table's name instead of attaching the table
            // object, as Tables.Add does above.
            ds.Merge(tabVerkaufsSubRegionGruppe);

            Dao = getDataAccessObject("ProduktStammCmb");
            // ProduktStammCmb serves three levels, chosen by the fourth argument. Level "1" feeds
            // hilHauptKat, "2" feeds hilEinkaufsgruppe and "3" feeds hilWarengruppe.
            // ProdukteEinkaufsgruppe and ProdukteWarengruppe later narrow the lower levels by
            // their parent keys.
            DataTable tabHauptKat = Dao.GetDaten(new string[] { null, null, null, "1" });
            tabHauptKat.TableName = "hilHauptKat";
            ds.Merge(tabHauptKat);

            Dao = getDataAccessObject("ProduktStammCmb");
            DataTable tabEinkaufsgruppe = Dao.GetDaten(new string[] { null, null, null, "2" });
            tabEinkaufsgruppe.TableName = "hilEinkaufsgruppe";
            ds.Merge(tabEinkaufsgruppe);

            Dao = getDataAccessObject("ProduktStammCmb");
            DataTable tabWarengruppe = Dao.GetDaten(new string[] { null, null, null, "3" });
            tabWarengruppe.TableName = "hilWarengruppe";
            ds.Merge(tabWarengruppe);

            // Both helpers also clear and refill their table in DsMetaDaten, and the tables they
            // return are merged into ds as well. The all-zero GUID is passed as the service key
            // for this first load.
            ds.Merge(SucheKriterienArtZuKDL("00000000-0000-0000-0000-000000000000"));
            ds.Merge(SucheKontrollergebnisZuKDL("00000000-0000-0000-0000-000000000000"));

            Dao = getDataAccessObject("ModulSubmodul");
            // Modules and sub-modules start from the same unfiltered query. Modul and SubModul
            // later reload each list, using a service key and, for sub-modules, also a module key.
            DataTable tabModul = Dao.GetDaten(new string[] { null });
            tabModul.TableName = "hilModul";
            ds.Merge(tabModul);

            Dao = getDataAccessObject("ModulSubmodul");
            DataTable tabSubModul = Dao.GetDaten(new string[] { null });
            tabSubModul.TableName = "hilSubModul";
            ds.Merge(tabSubModul);

            ds.Tables.Add(GetHilfsDatenLeer("QSKategorie", StDeletedRow.Show));
            ds.Tables.Add(new DataTable());
            // GetHilfsDatenLeer is used for both QS lists. The standards table is renamed to
            // hilQSStandards, while the category table keeps the name the helper gives it.
            DataTable tabQSStandards = GetHilfsDatenLeer("QS Standards", StDeletedRow.Show);
            tabQSStandards.TableName = "hilQSStandards";
            ds.Tables.Add(tabQSStandards);

            // The control mode table is added to ds before it is filtered. Because ds holds this
            // same object, the deletions below show up in ds.
            DataTable tabKontrollModus = GetHilfsDaten("KontrollModus", StDeletedRow.Show);
            ds.Tables.Add(tabKontrollModus);
            // Select returns a separate array, so deleting rows inside this loop does not change a
            // collection that is being iterated. Every row whose PK_ST is neither of the two
            // listed values is marked deleted, which leaves only those two modes.
            foreach (DataRow row1 in tabKontrollModus.Select("PK_ST <> 3037509 and PK_ST <> 3037510"))
                row1.Delete();
            // AcceptChanges turns the deletions into physical removals. The rows then disappear
            // from views, and no pending delete is left for a later update.
            tabKontrollModus.AcceptChanges();

            ds.Tables.Add(GetHilfsDaten("ExterneKontrollstelle", true, StDeletedRow.Show));

            // Inspection bodies are loaded for the current user's client. RefreshMetaDaten reloads
            // them, together with the inspector and certifier lists, for another client.
            DataTable tabKontrollstelle = GetKontrollstellen(Midetec.eCLib.User.FK_Client);
            tabKontrollstelle.TableName = "hilKontrollstelle";
            ds.Tables.Add(tabKontrollstelle);

            IDataAccessObject DaoK = getDataAccessObject("AlleKontrollore");
            // Inspectors and certifiers are searched with the single argument "true" and no
            // client. RefreshMetaDaten instead also passes the client as a second argument.
            DataTable tabKontrollore = DaoK.GetDatenSuche(new string[] { "true" });
            tabKontrollore.TableName = "hilKontrollor";
            ds.Tables.Add(tabKontrollore);

            IDataAccessObject DaoZ = getDataAccessObject("AlleZertifizierer");
            DataTable tabZertifizierer = DaoZ.GetDatenSuche(new string[] { "true" });
            tabZertifizierer.TableName = "hilZertifizierer";
            ds.Tables.Add(tabZertifizierer);

            // Services are loaded through the base helper with the flags passed unchanged.
            // GetKonzertdienstleistungenIA and GetKonZertDienstLeistungZuKontrollStelle later
            // replace a table named hilKonZertDienstleistungen.
            ds.Tables.Add(GetAlleKonZertDienstleistungen("KonZertDienstleistungen", true, false, false, true));
        }


        /// <summary>
        /// Reloads the three client-dependent lists in DsDaten for the given client. The old rows
        /// are cleared first because Merge only adds rows or updates rows whose primary keys match.
        /// Rows of the previous client that are missing from the new result would otherwise remain.
        /// </summary>
        public void RefreshMetaDaten(Int32 FK_Client)
        {
            string[] sTableName = new string[] { 
                "hilKontrollStelle", "hilKontrollor", "hilZertifizierer" };
            foreach (string sx in sTableName)
            {
                if (DsDaten.Tables.Contains(sx))
                    DsDaten.Tables[sx].Clear();
            }
            // The table is renamed so the merge lands on the hilKontrollstelle table that was just
            // emptied.
            DataTable tabKontrollstelle = GetKontrollstellen(FK_Client);
            tabKontrollstelle.TableName = "hilKontrollstelle";
            DsDaten.Merge(tabKontrollstelle);

            IDataAccessObject DaoK = getDataAccessObject("AlleKontrollore");
            // The client is both set on the DAO and passed as the second search argument, as a
            // decimal string, for example 42 becomes "42".
            DaoK.FK_Client = FK_Client;
            DataTable tabKontrollore = DaoK.GetDatenSuche(new string[] { "true" , FK_Client.ToString()});
            tabKontrollore.TableName = "hilKontrollor";
            DsDaten.Merge(tabKontrollore);

            IDataAccessObject DaoZ = getDataAccessObject("AlleZertifizierer");
            DaoZ.FK_Client = FK_Client;
            DataTable tabZertifizierer = DaoZ.GetDatenSuche(new string[] { "true" ,FK_Client.ToString() });
            tabZertifizierer.TableName = "hilZertifizierer";
            DsDaten.Merge(tabZertifizierer);
        }

        /// <summary>
        /// Returns the inspection bodies of one client without naming the table, so every caller
        /// renames it. The client reaches the DAO through its FK_Client property, and the search
        /// argument is always the constant "1".
        /// </summary>
        public DataTable GetKontrollstellen(Int32 FK_Client)
        {
                IDataAccessObject Dao = getDataAccessObject("KontrollStelle");
                Dao.FK_Client = FK_Client;
              

                 return Dao.GetDatenSuche(new string[] { "1" }); 
        }

        /// <summary>
        /// Loads the services linked to an inspection body into DsDaten as
        /// hilKonZertDienstleistungen, passing the param array to the DAO unchanged. A
        /// nothing-selected row is added to the new table, and the old table is emptied before the
        /// merge so only the current body's services remain.
        /// </summary>
        public void GetKonZertDienstLeistungZuKontrollStelle(string[] param, Boolean reset, Int32 FK_Client)
        {
            IDataAccessObject Dao = getDataAccessObject("KonZertDienstLeistungZuKontrollStelle");
            DataTable tabKonZertDienstleistungen = Dao.GetDaten(param);
            tabKonZertDienstleistungen.TableName = "hilKonZertDienstleistungen";

            InsertRowForNothingSelected(tabKonZertDienstleistungen);

            if (DsDaten.Tables.Contains("hilKonZertDienstleistungen"))
                DsDaten.Tables["hilKonZertDienstleistungen"].Clear();
            DsDaten.Merge(tabKonZertDienstleistungen);
        }

        /// <summary>
        /// Reloads the inspector list in DsMetaDaten for one inspection body, with a
        /// nothing-selected row added to it.
        /// </summary>
        public void SucheKontrollorKst(string fk_Kst)
        {
            IDataAccessObject Dao = getDataAccessObject("KontrollorZuKSt");
            DataTable tabKontrollor = Dao.GetDaten(new string[] { fk_Kst });           
            tabKontrollor.TableName = "hilKontrollor";
            DataRow nullRow = tabKontrollor.NewRow();
            // Columns coming from the DAO may be read-only or non-nullable, so both restrictions
            // are lifted. This lets a row that leaves some columns empty be inserted; with
            // AllowDBNull false, such an add throws NoNullAllowedException.
            foreach (DataColumn dc in tabKontrollor.Columns)
            {
                dc.ReadOnly = false;
                dc.AllowDBNull = true;
            }
            InsertRowForNothingSelected(tabKontrollor);
            // Clearing before the merge drops the inspectors of the previously chosen body. A
            // plain Merge would keep rows that are absent from the new result.
            if (DsMetaDaten.Tables.Contains("hilKontrollor"))
                DsMetaDaten.Tables["hilKontrollor"].Clear();
            DsMetaDaten.Merge(tabKontrollor);
        }

        /// <summary>
        /// Reloads the K control results for one service into hilKontrollergebnisK and puts a
        /// placeholder row first.
        /// </summary>
        public void SucheKontrollergebnisKoKDL(string fk_kdl)
        {
            IDataAccessObject Dao = getDataAccessObject("KontrollErgebnisZuKdl");
            DataTable tabKontrollergebnisK = Dao.GetDaten(new string[] { fk_kdl, "K" });
            tabKontrollergebnisK.TableName = "hilKontrollergebnisK";
            if (DsMetaDaten.Tables.Contains("hilKontrollergebnisK"))
                DsMetaDaten.Tables["hilKontrollergebnisK"].Clear();
            // The placeholder has an empty GUID key, FK_ST 0, the text "---", KO 1 and Ze 0.
            // Setting columns by name requires the DAO table to have FK_ST, Bezeichnung, KO and
            // Ze; a missing column throws ArgumentException. InsertAt(row, 0) puts the placeholder
            // at position 0, ahead of the loaded rows.
            DataRow row = tabKontrollergebnisK.NewRow();
            row[0] = Guid.Empty;
            row["FK_ST"] = 0;
            row["Bezeichnung"] = "---";
            row["KO"] = 1;
            row["Ze"] = 0;
            tabKontrollergebnisK.Rows.InsertAt(row, 0);
            DsMetaDaten.Merge(tabKontrollergebnisK);
        }

        /// <summary>
        /// Same steps as the K variant, using kind "Z" and writing hilKontrollergebnisZ. The
        /// placeholder row carries the same values.
        /// </summary>
        public void SucheKontrollergebnisZeKDL(string fk_kdl)
        {
            IDataAccessObject Dao = getDataAccessObject("KontrollErgebnisZuKdl");
            DataTable tabKontrollergebnisZ = Dao.GetDaten(new string[] { fk_kdl, "Z" });
            tabKontrollergebnisZ.TableName = "hilKontrollergebnisZ";
            if (DsMetaDaten.Tables.Contains("hilKontrollergebnisZ"))
                DsMetaDaten.Tables["hilKontrollergebnisZ"].Clear();
            DataRow row = tabKontrollergebnisZ.NewRow();
            row[0] = Guid.Empty;
            row["FK_ST"] = 0;
            row["Bezeichnung"] = "---";
            row["KO"] = 1;
            row["Ze"] = 0;
            tabKontrollergebnisZ.Rows.InsertAt(row, 0);
            DsMetaDaten.Merge(tabKontrollergebnisZ);
        }

        /// <summary>
        /// Reloads the sub-regions of one sales region into hilVerkaufsSubRegion. The region is the
        /// third entry of the argument array.
        /// </summary>
        public void VerkaufsSubRegion(string fk_VerkaufsRegion)
        {
            IDataAccessObject Dao = getDataAccessObject("CoopIA_VerknuepfungZuPerson");
            DataTable tabVerkaufsSubRegion = Dao.GetDaten(new string[] { null, "Verkaufssubregion/Verkaufsregion", fk_VerkaufsRegion });
            tabVerkaufsSubRegion.TableName = "hilVerkaufsSubRegion";
            if (DsMetaDaten.Tables.Contains("hilVerkaufsRegion"))
                DsMetaDaten.Tables["hilVerkaufsSubRegion"].Clear();

            DsMetaDaten.Merge(tabVerkaufsSubRegion);
        }

        /// <summary>
        /// Reloads the sales groups for a region and sub-region. The array puts the sub-region
        /// third and the region fourth, the reverse of this method's parameter order.
        /// </summary>
        public void VerkaufsSubRegionGruppe(string fk_VerkaufsRegion, string fk_VerkaufsSubregion)
        {
            IDataAccessObject Dao = getDataAccessObject("CoopIA_VerknuepfungZuPerson");
            DataTable tabVerkaufsSubRegionGruppe = Dao.GetDaten(new string[] { null, "Verkaufsgruppe/Verkaufsgruppen Subregion", fk_VerkaufsSubregion, fk_VerkaufsRegion });
            tabVerkaufsSubRegionGruppe.TableName = "hilVerkaufsSubRegionGruppe";
            if (DsMetaDaten.Tables.Contains("hilVerkaufsSubRegionGruppe"))
                DsMetaDaten.Tables["hilVerkaufsSubRegionGruppe"].Clear();

            DsMetaDaten.Merge(tabVerkaufsSubRegionGruppe);
        }

        /// <summary>
        /// Reloads the purchase groups under one main category. fk_HC goes first and the level "2"
        /// fourth, matching the level scheme used in GetMetaDaten.
        /// </summary>
        public void ProdukteEinkaufsgruppe(string fk_HC)
        {
            IDataAccessObject Dao = getDataAccessObject("ProduktStammCmb");
            DataTable tabEinkaufsgruppe = Dao.GetDaten(new string[] { fk_HC, null, null, "2" });
            tabEinkaufsgruppe.TableName = "hilEinkaufsgruppe";
            if (DsMetaDaten.Tables.Contains("hilEinkaufsgruppe"))
                DsMetaDaten.Tables["hilEinkaufsgruppe"].Clear();
            
            DsMetaDaten.Merge(tabEinkaufsgruppe);
        }
        /// <summary>
        /// Reloads the product groups (level "3") for a main category and a purchase group. Either
        /// parent may be null, as in the first load.
        /// </summary>
        public void ProdukteWarengruppe(string fk_HC ,string fk_Einkaufsgruppe)
        {
            IDataAccessObject Dao = getDataAccessObject("ProduktStammCmb");
            DataTable tabWarengruppe = Dao.GetDaten(new string[] { fk_HC,fk_Einkaufsgruppe, null, "3" });
            tabWarengruppe.TableName = "hilWarengruppe";           

            if (DsMetaDaten.Tables.Contains("hilWarengruppe"))
                DsMetaDaten.Tables["hilWarengruppe"].Clear();

            DsMetaDaten.Merge(tabWarengruppe);

        }

        /// <summary>
        /// Reloads the modules of one service into hilModul.
        /// </summary>
        public void Modul(string fk_kdl)
        {
            IDataAccessObject Dao = getDataAccessObject("ModulSubmodul");
            DataTable tabModul = Dao.GetDaten(new string[] { fk_kdl});
            tabModul.TableName = "hilModul";
            if (DsMetaDaten.Tables.Contains("hilModul"))
                DsMetaDaten.Tables["hilModul"].Clear();

            DsMetaDaten.Merge(tabModul);
        }
        /// <summary>
        /// Reloads the sub-modules into hilSubModul from the same DAO as Modul, passing the module
        /// key as a second argument.
        /// </summary>
        public void SubModul(string fk_kdl,string fk_Modul)
        {
            IDataAccessObject Dao = getDataAccessObject("ModulSubmodul");
            DataTable tabSubModul = Dao.GetDaten(new string[] { fk_kdl,fk_Modul });
            tabSubModul.TableName = "hilSubModul";
            if (DsMetaDaten.Tables.Contains("hilSubModul"))
                DsMetaDaten.Tables["hilSubModul"].Clear();

            DsMetaDaten.Merge(tabSubModul);
        }

        /// <summary>
        /// Reloads the criteria types for a service into DsMetaDaten and also returns the table,
        /// which GetMetaDaten merges into its new set. The service key is the second argument, and
        /// the first stays null.
        /// </summary>
        public DataTable SucheKriterienArtZuKDL(string fk_kdl)
        {
            IDataAccessObject Dao = getDataAccessObject("KriterienArtFilter");
            DataTable tabKriterienart = Dao.GetDaten(new string[] { null, fk_kdl });
            tabKriterienart.TableName = "hilKriterienart";
            if (DsMetaDaten.Tables.Contains("hilKriterienart"))
                DsMetaDaten.Tables["hilKriterienart"].Clear();
            DsMetaDaten.Merge(tabKriterienart);
            return tabKriterienart;
        }

        public DataTable SucheKontrollergebnisZuKDL(string fk_kdl)
        {
            IDataAccessObject Dao = getDataAccessObject("STKontrollErgebnisCmb");
            // A null or empty key is replaced with the empty GUID in text form, so null or ""
            // becomes "00000000-0000-0000-0000-000000000000" and the DAO always gets a
            // GUID-formatted value.
            if (fk_kdl == null || fk_kdl == string.Empty)
                fk_kdl = Guid.Empty.ToString();
            DataTable tabSTKontrollErgebnis = Dao.GetDaten(new string[] { fk_kdl });
            tabSTKontrollErgebnis.TableName = "hilSTKontrollErgebnis";
            if (DsMetaDaten.Tables.Contains("hilSTKontrollErgebnis"))
                DsMetaDaten.Tables["hilSTKontrollErgebnis"].Clear();
            DsMetaDaten.Merge(tabSTKontrollErgebnis);
            return tabSTKontrollErgebnis;

        }
        /// <summary>
        /// Reloads the certifiers for one inspection body, following the same steps as
        /// SucheKontrollorKst.
        /// </summary>
        public void SucheZertifiziererKst(string fk_Kst)
        {
            IDataAccessObject Dao = getDataAccessObject("ZertifiziererZuKSt");
            DataTable tabZertifizierer = Dao.GetDaten(new string[] { fk_Kst });
            tabZertifizierer.TableName = "hilZertifizierer";
            DataRow nullRow = tabZertifizierer.NewRow();
            foreach (DataColumn dc in tabZertifizierer.Columns)
            {
                dc.ReadOnly = false;
                dc.AllowDBNull = true;
            }
            InsertRowForNothingSelected(tabZertifizierer);

            if (DsMetaDaten.Tables.Contains("hilZertifizierer"))
                DsMetaDaten.Tables["hilZertifizierer"].Clear();
            DsMetaDaten.Merge(tabZertifizierer);
        }

        #endregion

        #region IDataLib
       
        /// <summary>
        /// Explicit IDataLib implementation with an empty body, so a call through the interface
        /// loads nothing. Data comes from the typed GetDaten overload and the report methods
        /// instead.
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
        }
        #endregion

        #region IDataLIB2

        /// <summary>
        /// Loads the filter statistic through addDsTable with ten string arguments in a fixed
        /// order: seven keys, the reference date, a detail flag as "1" or "0", and the client.
        /// ToShortDateString formats with the current thread culture, so the date text depends on
        /// the culture the caller runs under. The same holds for every date this class passes on.
        /// </summary>
        public void GetDaten(Guid fk_KontrollArt,
                                Guid fk_Status,
                                Guid fk_konzertsaison, 
                                Guid fk_Kontrollstelle,
                                Guid fk_KonZertDienstleistung,
                                Guid fk_Kontrollor,
                                Guid fk_Zertifizierer, 
                                DateTime stichtag,
                                Boolean detaildaten, 
                                Int32 filter_Client)
        {

                addDsTable("KonZertFilterStatistik", 
                                new string[] {  ConvertEx.ToString(fk_KontrollArt),
                                                ConvertEx.ToString(fk_Status),
                                                ConvertEx.ToString(fk_konzertsaison),
                                                ConvertEx.ToString(fk_Kontrollstelle),
                                                ConvertEx.ToString(fk_KonZertDienstleistung),
                                                ConvertEx.ToString(fk_Kontrollor),
                                                ConvertEx.ToString(fk_Zertifizierer),
                                                stichtag.ToShortDateString(),
                                                (detaildaten ? "1" : "0"),
                                                filter_Client.ToString()});

                // Metadata is merged into DsDaten only when DsMetaDaten has tables and the first
                // of them is missing or empty in DsDaten. Example: if DsDaten already holds that
                // table with 5 rows, the count is 5, the condition is false, and nothing is merged
                // again.
                if (DsMetaDaten.Tables.Count > 0)
                    if (!DsDaten.Tables.Contains(DsMetaDaten.Tables[0].TableName)
                        || DsDaten.Tables[DsMetaDaten.Tables[0].TableName].Rows.Count == 0)
                        DsDaten.Merge(DsMetaDaten);


            
        }

        /// <summary>
        /// Short overload that forwards to the full version with web set to "0" and null for name,
        /// group and both numbers.
        /// </summary>
        public void GetDatenStatisticAudit(DateTime von, DateTime bis, 
            string fk_Kontrollstelle,
            string fk_KonzertDienstleistung,
            string fk_konzertsaison, 
            string fk_kontrollor,
            string fk_zertifizierer, 
            string fk_kontrollart,
            string detail,
            string letzteKontrolle,
            string fk_ergebnisKo,
            string fk_ergebnisZe)
        {
            GetDatenStatisticAudit(von, bis, fk_Kontrollstelle, fk_KonzertDienstleistung, fk_konzertsaison, fk_kontrollor, fk_zertifizierer, fk_kontrollart,
                detail, letzteKontrolle, fk_ergebnisKo, fk_ergebnisZe, "0", null, null, null, null);
        }
       
        /// <summary>
        /// Runs the audit statistic. All filters go to the DAO as one 17-element array in the order
        /// listed below.
        /// </summary>
        public void GetDatenStatisticAudit(DateTime von, DateTime bis, 
            string fk_Kontrollstelle,
            string fk_KonzertDienstleistung,
            string fk_konzertsaison, 
            string fk_kontrollor,
            string fk_zertifizierer, 
            string fk_kontrollart,
            string detail,
            string letzteKontrolle,
            string fk_ergebnisKo,
            string fk_ergebnisZe,
            string web,
            string name,
            string gruppe,
            string nr1,
            string nr2)
        {
            // An inspection body equal to LeerGuid is replaced by null before the array is built,
            // which is the same way an unset filter is passed.
            if (fk_Kontrollstelle == LeerGuid)
                fk_Kontrollstelle = null ;

                string[] Param = { von.ToShortDateString(), bis.ToShortDateString(), fk_Kontrollstelle, fk_KonzertDienstleistung, fk_konzertsaison, fk_kontrollor, fk_zertifizierer, fk_kontrollart , detail, letzteKontrolle , fk_ergebnisKo, fk_ergebnisZe, web , name , gruppe , nr1, nr2 };

                // detail chooses the result table. Convert.ToBoolean accepts "True" or "False" in
                // any case and returns false for null, so "true" selects StatisticAuditDetail. A
                // value such as "1" throws FormatException.
                string tableName = ((Convert.ToBoolean(detail) == true) ? "StatisticAuditDetail" : "StatisticAudit");
                DataTable tab = addDsTable("StatisticAudit", tableName, true, false, Param);

            // Unlike the filter statistic, metadata is merged into DsDaten on every call, with no
            // check for whether it is already there.
            DsDaten.Merge(DsMetaDaten);
        }




 
            /// <summary>
            /// Compliance grade per business. modus is the first array entry. The DAO is asked for
            /// a table named ErfuellungsGradBetriebe, and the result goes through addDsTable; this
            /// method calls no Reset itself.
            /// </summary>
            public void GetDaten_CoopIA_ErfuellungsGradBetriebe(Int32 modus,DateTime von, DateTime bis, 
            string fk_Kontrollstelle,
            string fk_KonzertDienstleistung,
            string fk_kontrollor, 
            string fk_kontrollart,
                string fk_format,
	            string fk_verkaufsregion,
	            string fk_verkaufsSubRegion,
	            string fk_verkaufsgruppe ,
            string betrieb,
            string check1, string check2)
        {
            string[] param = new string[] { modus.ToString(),von.ToShortDateString(),    bis.ToShortDateString(),
                        fk_Kontrollstelle,fk_KonzertDienstleistung, fk_kontrollor, fk_kontrollart,
		            fk_format,fk_verkaufsregion,fk_verkaufsSubRegion,	fk_verkaufsgruppe ,	betrieb,check1, check2 };
             DataTable tab =addDsTable(getDataAccessObject("CoopIA_ErfuellungsGradBetriebe").GetDaten(param,"ErfuellungsGradBetriebe"));
        }

 

        /// <summary>
        /// Hazard class per business. Builds a 13-element array with the dates first, runs the
        /// CoopIA_GefahrenKlassenBetriebe DAO, names the table, and replaces the content of DsDaten
        /// with it.
        /// </summary>
        public void GetDaten_CoopIA_GefahrenKlasseBetriebe(DateTime von, DateTime bis,
            string fk_Kontrollstelle,
            string fk_KonzertDienstleistung,
            string fk_kontrollor,
            string fk_kontrollart,
                string fk_format,
                string fk_verkaufsregion,
                string fk_verkaufsSubRegion,
                string fk_verkaufsgruppe,
            string betrieb,
            string check1, string check2)
        {
            DataSet ds = new DataSet();

            string[] param = new string[] { 
                von.ToShortDateString(), bis.ToShortDateString(),
                        fk_Kontrollstelle,fk_KonzertDienstleistung , fk_kontrollor, fk_kontrollart,
		            fk_format,fk_verkaufsregion,fk_verkaufsSubRegion,	fk_verkaufsgruppe ,	betrieb , check1, check2};
            IDataAccessObject Dao = getDataAccessObject ("CoopIA_GefahrenKlassenBetriebe");
            DataTable tab = Dao.GetDaten(param);
            tab.TableName = "GefahrenKlassenBetriebe";
            ds.Tables.Add(tab);
            // Reset removes every table, relation and constraint from DsDaten. The Merge then
            // copies in the single result table from the temporary set, so DsDaten ends up holding
            // exactly that table.
            DsDaten.Reset();
            DsDaten.Merge(ds);
        }
        /// <summary>
        /// Compliance grade per supplier. Here modus and the category filters hc and eg come after
        /// the check flags, at positions 10 to 12, whereas the business methods put modus first.
        /// </summary>
        public void GetDaten_CoopIA_ErfuellungsGradLieferanten(DateTime von, DateTime bis,
                                                    string fk_Kontrollstelle,
                                                    string fk_KonzertDienstleistung,
                                                    string FK_Zertifizierer,
                                                    string fk_kontrollart,
                                                    string betrieb,
                                                    string check1, string check2
                                                    ,Int32 modus, string hc, string eg)
        {
            DataSet ds = new DataSet();

            string[] param = new string[] { 
                von.ToShortDateString(), bis.ToShortDateString(),
                        fk_Kontrollstelle,fk_KonzertDienstleistung , FK_Zertifizierer, fk_kontrollart,
		            betrieb , check1, check2, modus.ToString() ,hc, eg };
            IDataAccessObject Dao = getDataAccessObject("CoopIA_ErfuellungsGradLieferant");
            DataTable tab = Dao.GetDaten(param);
            tab.TableName = "ErfuellungsGradLieferant";
            ds.Tables.Add(tab);
            DsDaten.Reset();
            DsDaten.Merge(ds);
        }

		 


        /// <summary>
        /// Module compliance per business. The first 14 entries are the filters. The 15th is a
        /// complete batch from BuildSqlBetriebModul, built from the same filters, with one extra
        /// column per checklist of the chosen service.
        /// </summary>
        public void GetDaten_CoopIA_ErfuellungsGradBetriebeModul(Int32 modus, DateTime von, DateTime bis,
            string fk_Kontrollstelle,
            string fk_KonzertDienstleistung,
            string fk_kontrollor,
            string fk_kontrollart,
                string fk_format,
                string fk_verkaufsregion,
                string fk_verkaufsSubRegion,
                string fk_verkaufsgruppe,
            string betrieb,string check1, string check2)
        {
            DataSet ds = new DataSet();

            string[] param = new string[] {modus.ToString(), 
            von.ToShortDateString(), bis.ToShortDateString(),
                        fk_Kontrollstelle,fk_KonzertDienstleistung , fk_kontrollor, fk_kontrollart,
		            fk_format,fk_verkaufsregion,fk_verkaufsSubRegion,	fk_verkaufsgruppe ,
                betrieb,check1, check2,
		            BuildSqlBetriebModul(modus , von.ToShortDateString() , bis.ToShortDateString(),
                                fk_Kontrollstelle,fk_KonzertDienstleistung , fk_kontrollor , fk_kontrollart,
		            fk_format,fk_verkaufsregion,fk_verkaufsSubRegion,	fk_verkaufsgruppe ,	betrieb )
		            };
            IDataAccessObject Dao = getDataAccessObject("CoopIA_ErfuellungsGradBetriebeModul");
            DataTable tab = Dao.GetDaten(param);
            tab.TableName = "ErfuellungsGradBetriebeModul";
            ds.Tables.Add(tab);
            DsDaten.Reset();
            DsDaten.Merge(ds);
        }

        /// <summary>
        /// Same layout as the module grade report, but the 15th entry comes from
        /// BuildSqlBetriebModulBetrag, which produces an amount column and a currency column per
        /// checklist.
        /// </summary>
        public void GetDaten_CoopIA_ErfuellungsGradBetriebeModulBetrag(Int32 modus, DateTime von, DateTime bis,
            string fk_Kontrollstelle,
            string fk_KonzertDienstleistung,
            string fk_kontrollor,
            string fk_kontrollart,
            string fk_format,
            string fk_verkaufsregion,
            string fk_verkaufsSubRegion,
            string fk_verkaufsgruppe,
            string betrieb, string check1, string check2)
        {
            DataSet ds = new DataSet();

            string[] param = new string[] {modus.ToString(), 
            von.ToShortDateString(), bis.ToShortDateString(),
                        fk_Kontrollstelle,fk_KonzertDienstleistung , fk_kontrollor, fk_kontrollart,
		            fk_format,fk_verkaufsregion,fk_verkaufsSubRegion,	fk_verkaufsgruppe ,
                betrieb,check1, check2,
		            BuildSqlBetriebModulBetrag(modus , von.ToShortDateString() , bis.ToShortDateString(),
                    fk_Kontrollstelle,fk_KonzertDienstleistung , fk_kontrollor , fk_kontrollart,
		            fk_format,fk_verkaufsregion,fk_verkaufsSubRegion,	fk_verkaufsgruppe ,	betrieb )
		            };
            IDataAccessObject Dao = getDataAccessObject("CoopIA_ErfuellungsGradBetriebeModulBetrag");
            DataTable tab = Dao.GetDaten(param);
            tab.TableName = "ErfuellungsGradBetriebeModulBetrag";
            ds.Tables.Add(tab);
            DsDaten.Reset();
            DsDaten.Merge(ds);
        }
	    
        /// <summary>
        /// Hazard class module report. The same DAO as the module grade report runs the array; what
        /// differs is the batch from BuildSqlGefahrenKlasseBetriebModul in the 15th entry and the
        /// table name GefahrenKlassenBetriebeModul.
        /// </summary>
        public void GetDaten_CoopIA_GefahrenKlassenBetriebeModul(Int32 modus, DateTime von, DateTime bis,
            string fk_Kontrollstelle,
            string fk_KonzertDienstleistung,
            string fk_kontrollor, 
            string fk_kontrollart,
                string fk_format,
                string fk_verkaufsregion,
                string fk_verkaufsSubRegion,
                string fk_verkaufsgruppe,
            string betrieb, string check1, string check2)
        {
            DataSet ds = new DataSet();

            string[] param = new string[] {modus.ToString(),
                                           von.ToShortDateString(), 
                                           bis.ToShortDateString(),
                                            fk_Kontrollstelle,
                                            fk_KonzertDienstleistung , fk_kontrollor, fk_kontrollart,
                                            fk_format,
                                            fk_verkaufsregion,
                                            fk_verkaufsSubRegion,
                                            fk_verkaufsgruppe ,
                                            betrieb,check1, check2,
                                            BuildSqlGefahrenKlasseBetriebModul(modus ,
                                            von.ToShortDateString() ,
                                            bis.ToShortDateString(),
                                            fk_Kontrollstelle,
                                            fk_KonzertDienstleistung, 
                                            fk_kontrollor , 
                                            fk_kontrollart,
		                                    fk_format,
                                            fk_verkaufsregion,
                                            fk_verkaufsSubRegion,
                                            fk_verkaufsgruppe , 
                                            betrieb )
		            };
            IDataAccessObject Dao = getDataAccessObject("CoopIA_ErfuellungsGradBetriebeModul");
            DataTable tab = Dao.GetDaten(param);
            tab.TableName = "GefahrenKlassenBetriebeModul";
            ds.Tables.Add(tab);
            DsDaten.Reset();
            DsDaten.Merge(ds);
        }

        /// <summary>
        /// Module compliance per supplier. There are 13 filter entries, with hc, eg and wg in place
        /// of format and sales hierarchy, and the batch from BuildSqlLieferantModul as the 14th.
        /// </summary>
        public void GetDaten_CoopIA_ErfuellungsGradLieferantenModul(Int32 modus, DateTime von, DateTime bis,
                                                                string fk_Kontrollstelle,
                                                                string fk_KonzertDienstleistung,
                                                                string fk_kontrollor,
                                                                string fk_kontrollart,
                                                                string hc,
                                                                string eg,
                                                                string wg,
                                                                string betrieb, string check1, string check2)
        {
            DataSet ds = new DataSet();

            string[] param = new string[] {modus.ToString(), 
            von.ToShortDateString(), bis.ToShortDateString(),
                        fk_Kontrollstelle,fk_KonzertDienstleistung , fk_kontrollor, fk_kontrollart,
		            hc,eg,wg,	betrieb,
                     check1, check2,
		            BuildSqlLieferantModul(modus , von.ToShortDateString() , bis.ToShortDateString(),
                    fk_Kontrollstelle,fk_KonzertDienstleistung , fk_kontrollor , fk_kontrollart,
                                        hc,eg,wg,                    betrieb )
		            };
            IDataAccessObject Dao = getDataAccessObject("CoopIA_ErfuellungsGradLieferantModul");
            DataTable tab = Dao.GetDaten(param);
            tab.TableName = "ErfuellungsGradLieferantModul";
            ds.Tables.Add(tab);
            DsDaten.Reset();
            DsDaten.Merge(ds);
        }


        /// <summary>
        /// Checkpoint report per business with 18 entries. It adds criteria type, control result,
        /// module, sub-module and checkpoint to the business filters, ahead of the two check flags.
        /// </summary>
        public void GetDaten_CoopIA_KontrollPunkteBetriebe(DateTime von, DateTime bis,
            string fk_Kontrollstelle,
            string fk_KonzertDienstleistung,
            string fk_kontrollor,
            string fk_kontrollart,
            string fk_format,
            string fk_verkaufsregion,
            string fk_verkaufsSubRegion,
            string fk_verkaufsgruppe,
            string betrieb, string fk_kriterienart, string fk_kontrollergebnis,
            string fk_modul, string fk_subModul, string checkpunkt,
            string check1, string check2)
        {
            DataSet ds = new DataSet();

            string[] param = new string[] { 
                von.ToShortDateString(), bis.ToShortDateString(),
                fk_Kontrollstelle,fk_KonzertDienstleistung , fk_kontrollor, fk_kontrollart,
		        fk_format,fk_verkaufsregion,fk_verkaufsSubRegion,	fk_verkaufsgruppe ,	betrieb,fk_kriterienart,
		        fk_kontrollergebnis,fk_modul,fk_subModul,checkpunkt,	check1, check2};
            IDataAccessObject Dao = getDataAccessObject ("CoopIA_KontrollPunkteBetriebe");
            DataTable tab = Dao.GetDaten(param);
            tab.TableName = "KontrollPunkteBetriebe";
            ds.Tables.Add(tab);
            DsDaten.Reset();
            DsDaten.Merge(ds);
        }

        /// <summary>
        /// Overall variant that uses the same filters without betrieb, giving 17 entries.
        /// </summary>
        public void GetDaten_CoopIA_KontrollPunkteBetriebeGesamt(DateTime von, DateTime bis,
            string fk_Kontrollstelle,
            string fk_KonzertDienstleistung,
            string fk_kontrollor,
            string fk_kontrollart,
            string fk_format,
            string fk_verkaufsregion,
            string fk_verkaufsSubRegion,
            string fk_verkaufsgruppe,
            string fk_kriterienart, string fk_kontrollergebnis,
            string fk_modul, string fk_subModul, string checkpunkt,
            string check1, string check2)
        {
            DataSet ds = new DataSet();

            string[] param = new string[] { 
                von.ToShortDateString(), bis.ToShortDateString(),
                fk_Kontrollstelle,fk_KonzertDienstleistung , fk_kontrollor, fk_kontrollart,
		        fk_format,fk_verkaufsregion,fk_verkaufsSubRegion,	fk_verkaufsgruppe ,	fk_kriterienart,
		        fk_kontrollergebnis,fk_modul,fk_subModul,checkpunkt,check1, check2};
            IDataAccessObject Dao = getDataAccessObject("CoopIA_KontrollPunkteBetriebeGesamt");
            DataTable tab = Dao.GetDaten(param);
            tab.TableName = "KontrollPunkteBetriebeGesamt";
            ds.Tables.Add(tab);
            DsDaten.Reset();
            DsDaten.Merge(ds);
        }

        /// <summary>
        /// Per-audit overall variant: the 17 filters of the overall report with modus appended as
        /// the 18th entry.
        /// </summary>
        public void GetDaten_CoopIA_KontrollPunkteBetriebeGesamtProAudit(DateTime von, DateTime bis,
            string fk_Kontrollstelle,
            string fk_KonzertDienstleistung,
            string fk_kontrollor,
            string fk_kontrollart,
            string fk_format,
            string fk_verkaufsregion,
            string fk_verkaufsSubRegion,
            string fk_verkaufsgruppe,
            string fk_kriterienart, string fk_kontrollergebnis,
            string fk_modul, string fk_subModul, string checkpunkt,
            string check1, string check2
            ,Int32 modus)
        {
            DataSet ds = new DataSet();

            string[] param = new string[] { 
                von.ToShortDateString(), 
                bis.ToShortDateString(),
                fk_Kontrollstelle,
                fk_KonzertDienstleistung, 
                fk_kontrollor, 
                fk_kontrollart,
		        fk_format,
                fk_verkaufsregion,
                fk_verkaufsSubRegion,	
                fk_verkaufsgruppe ,	
                fk_kriterienart,
		        fk_kontrollergebnis,fk_modul,fk_subModul,checkpunkt,check1, check2, modus.ToString()};
            IDataAccessObject Dao = getDataAccessObject("CoopIA_KontrollPunkteBetriebeGesamtProAudit");
            DataTable tab = Dao.GetDaten(param);
            tab.TableName = "KontrollPunkteBetriebeGesamtProAudit";
            ds.Tables.Add(tab);
            DsDaten.Reset();
            DsDaten.Merge(ds);
        }
        /// <summary>
        /// Detail drill-down for business checkpoints. The check flags are replaced by one
        /// checklist id as the 17th entry, and the result goes to DsDatenDetail, leaving DsDaten
        /// unchanged.
        /// </summary>
        public void GetDaten_CoopIA_KontrollPunkteBetriebeDetail(DateTime von, DateTime bis,
            string fk_Kontrollstelle,
            string fk_KonzertDienstleistung,
            string fk_kontrollor,
            string fk_kontrollart,
            string fk_format,
            string fk_verkaufsregion,
            string fk_verkaufsSubRegion,
            string fk_verkaufsgruppe,
            string betrieb, string fk_kriterienart, string fk_kontrollergebnis,
            string fk_modul, string fk_subModul, string checkpunkt,
            string id_checkliste
           
            )
        {
            DataSet ds = new DataSet();

            string[] param = new string[] { 
                von.ToShortDateString(), bis.ToShortDateString(),
                fk_Kontrollstelle,fk_KonzertDienstleistung , fk_kontrollor, fk_kontrollart,
		        fk_format,fk_verkaufsregion,fk_verkaufsSubRegion,	fk_verkaufsgruppe ,	betrieb,
                fk_kriterienart,
		        fk_kontrollergebnis,
                fk_modul,fk_subModul,checkpunkt,id_checkliste};
            IDataAccessObject Dao = getDataAccessObject("CoopIA_KontrollPunkteBetriebeDetail");
            DataTable tab = Dao.GetDaten(param);
            tab.TableName = "KontrollPunkteBetriebeDetail";
            ds.Tables.Add(tab);
            DsDatenDetail.Reset();
            DsDatenDetail.Merge(ds);
        }

        /// <summary>
        /// Checkpoint report per supplier with 17 entries; hc, eg and wg take the place of format
        /// and the sales hierarchy.
        /// </summary>
        public void GetDaten_CoopIA_KontrollPunkteLieferant(DateTime von, DateTime bis,
                                                                string fk_Kontrollstelle,
                                                                string fk_KonzertDienstleistung,
                                                                string fk_kontrollor,
                                                                string fk_kontrollart,
                                                                string hc ,
                                                                string eg,
                                                                string wg,
                                                                string betrieb,
                                                                string fk_kriterienart, string fk_kontrollergebnis,
                                                                string fk_modul, string fk_subModul, string checkpunkt,
                                                                string check1, string check2)
        {
            DataSet ds = new DataSet();

            string[] param = new string[] { 
                von.ToShortDateString(), bis.ToShortDateString(),
                fk_Kontrollstelle,fk_KonzertDienstleistung , fk_kontrollor, fk_kontrollart,
		        hc,eg,wg,betrieb, 
                fk_kriterienart, fk_kontrollergebnis,
		        fk_modul,fk_subModul,checkpunkt,
                    check1, check2};
            IDataAccessObject Dao = getDataAccessObject("CoopIA_KontrollPunkteLieferant");
            DataTable tab = Dao.GetDaten(param);
            tab.TableName = "KontrollPunkteLieferant";
            ds.Tables.Add(tab);
            DsDaten.Reset();
            DsDaten.Merge(ds);
        }

        /// <summary>
        /// Supplier checkpoint detail. It uses the checklist id instead of the check flags (16
        /// entries), and the table is merged straight into DsDatenDetail without a temporary set,
        /// which Merge(DataTable) allows.
        /// </summary>
        public void GetDaten_CoopIA_KontrollPunkteLieferantDetail(DateTime von, DateTime bis,
                                                                string fk_Kontrollstelle,
                                                                string fk_KonzertDienstleistung,
                                                                string fk_kontrollor,
                                                                string fk_kontrollart,
                                                                string hc,
                                                                string eg,
                                                                string wg,
                                                                string betrieb,
                                                                string fk_kriterienart, string fk_kontrollergebnis,
                                                                string fk_modul, string fk_subModul, string checkpunkt,
                                                                string id_checkliste)
        {
            DataSet ds = new DataSet();

            string[] param = new string[] { 
                von.ToShortDateString(), bis.ToShortDateString(),
                fk_Kontrollstelle,fk_KonzertDienstleistung , fk_kontrollor, fk_kontrollart,
		        hc,eg,wg,betrieb, 
                fk_kriterienart, fk_kontrollergebnis,
		        fk_modul,fk_subModul,checkpunkt,
                    id_checkliste};
            IDataAccessObject Dao = getDataAccessObject("CoopIA_KontrollPunkteLieferantDetail");
            DataTable tab = Dao.GetDaten(param);
            tab.TableName = "KontrollPunkteLieferantDetail";
            DsDatenDetail.Reset();
            DsDatenDetail.Merge(tab);
        }

        /// <summary>
        /// QS report with four entries: business, standard, category and external inspection body.
        /// DsDaten is replaced by the QS table.
        /// </summary>
        public void GetDaten_CoopIA_QS(string betrieb,
            string fk_standard,
            string fk_kategorie,
            string FK_ExternKst)
        {
            DataSet ds = new DataSet();

            string[] param = new string[] { 
                betrieb,
                fk_standard,
                fk_kategorie,
                FK_ExternKst
            };
            IDataAccessObject Dao = getDataAccessObject("CoopIA_QS");
            DataTable tab = Dao.GetDaten(param);
            tab.TableName = "QS";
            ds.Tables.Add(tab);
            DsDaten.Reset();
            DsDaten.Merge(ds);
        }
        	
        /// <summary>
        /// Supplier qualification with nine entries: dates first, then modus and the category
        /// filters at the end. The DAO names the table GPQualifikation, and addDsTable takes it in;
        /// this method calls no Reset itself.
        /// </summary>
        public void getDaten_CoopIA_GPQualifikation(DateTime dtVon, DateTime dtBis, string FK_Kontrollstelle, string FK_KonZertDienstleistung, string FK_Zertifizierer, string betrieb
            ,Int32 modus, string param_hc, string param_eg)
        {
            string[] Param = { dtVon.ToShortDateString(), dtBis.ToShortDateString(), FK_Kontrollstelle, FK_KonZertDienstleistung, FK_Zertifizierer, betrieb, modus.ToString(), param_hc, param_eg };
            addDsTable(getDataAccessObject("CoopIA_GPQualifikation").GetDaten(Param,"GPQualifikation"));
        }


        /// <summary>
        /// Checklist answer points per audit, using the same 18-entry layout as
        /// GetDaten_CoopIA_KontrollPunkteBetriebeGesamtProAudit. DsDaten is reset first, and the
        /// method returns what addDsTable returns for the new table.
        /// </summary>
        public DataTable GetDaten_CoopIA_ChecklisteAntwortPunkteBetriebeGesamtProAudit(DateTime von, DateTime bis,
                                            string fk_Kontrollstelle,
                                            string fk_KonzertDienstleistung,
                                            string fk_kontrollor,
                                            string fk_kontrollart,
                                            string fk_format,
                                            string fk_verkaufsregion,
                                            string fk_verkaufsSubRegion,
                                            string fk_verkaufsgruppe,
                                            string fk_kriterienart, string fk_kontrollergebnis,
                                            string fk_modul, string fk_subModul, string checkpunkt,
                                            string check1, string check2
                                            , Int32 modus)
        {


            string[] param = new string[] {
                von.ToShortDateString(), 
                bis.ToShortDateString(),
                fk_Kontrollstelle,
                fk_KonzertDienstleistung, 
                fk_kontrollor, 
                fk_kontrollart,
                fk_format,
                fk_verkaufsregion,
                fk_verkaufsSubRegion,	
                fk_verkaufsgruppe ,	
                fk_kriterienart,
                fk_kontrollergebnis,
                fk_modul,
                fk_subModul,
                checkpunkt,
                check1, 
                check2,
                modus.ToString()};
            IDataAccessObject Dao = getDataAccessObject("CoopIA_ChecklisteAntwortPunkteBetriebeGesamtProAudit");
            DataTable tab = Dao.GetDaten(param);
            tab.TableName = "ChecklisteAntwortPunkteBetriebeGesamtProAudit"; 
            DsDaten.Reset();
            return addDsTable(tab);
        }
      
        #region Private

        /// <summary>
        /// Doubles every closing bracket so that a name placed inside [ ] cannot end the bracket
        /// early. For example "a]b" becomes "a]]b", which SQL Server reads back as a]b. Opening
        /// brackets need no change, and a null name throws NullReferenceException.
        /// </summary>
        private static string QuoteColumnName(string name)
        {
            return name.Replace("]", "]]");
        }

        /// <summary>
        /// Doubles single quotes for use inside a T-SQL string literal, so "it's" becomes "it''s".
        /// A null value throws NullReferenceException.
        /// </summary>
        private static string QuoteStringLiteral(string value)
        {
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Reads the checklists of a service and turns each one into a pivot column. For every row,
        /// an alias S0, S1, and so on names a separate left join of #tKCl restricted to that
        /// checklist's ID. The select part converts that join's grade to numeric(18,2) and labels
        /// it with the code and text. Example with two rows coded A and B: selectString gets the S0
        /// and S1 columns and joinString gets two left joins. With no rows, both strings stay empty
        /// and the report has only its fixed columns.
        /// </summary>
        private void BuildModule(Int32 modus, string fk_kdl, out string selectString, out string joinString)
        {
            IDataAccessObject Dao = getDataAccessObject("CoopIA_ErfuellungsGradModulPrepare");

            DataTable tabTable = Dao.GetDaten(new string[] { fk_kdl });

            string prefix = "ErfGrad";


            int cnt = 0;
            selectString = string.Empty;
            joinString = string.Empty;
            foreach (DataRow row in tabTable.Rows)
            {
                string alias = "S" + cnt.ToString();
                // The column label is the row's Code and Bezeichnung joined by a space and
                // bracket-quoted. Two checklists with the same code and text would therefore give
                // two result columns with the same label.
                selectString += ", convert(numeric(18,2)," + alias + "." + prefix + ")    as [" + QuoteColumnName(row["Code"].ToString() + " " + row["Bezeichnung"].ToString()) + "]";
                // Each join matches on the inspection and the checklist ID and skips grades of -1,
                // so a -1 grade shows as NULL, the same as a missing checklist. Left joins keep
                // inspections that lack a checklist. Each join starts with CR LF, so every join
                // sits on its own line in the batch.
                joinString += "\r\n" + " left join   #tKCl  " + alias + "   on k.PK_Kontrolle = " + alias + ".fk_kontrolle and " + alias + ".ID_CheckListe = '" + QuoteStringLiteral(row["PK_Checkliste"].ToString()) + "' and " + alias + "." + prefix + " <> -1";

                cnt++;
            }
        }




        /// <summary>
        /// Builds the batch for module grades per business. Only services linked to statistic type
        /// 518 and persons not listed as suppliers are included, and the checklist columns come
        /// from BuildModule. modus 1 selects the ZE and Zert grade columns, and any other value
        /// selects the default ones. {0} is the Kontrolle column copied into #tabErg.ErfGrad, and
        /// {1} is the KontrolleCheckListe column copied into #tKCl.ErfGrad.
        /// </summary>
        private string BuildSqlBetriebModul(Int32 modus, string von, string bis, string fk_Kontrollstelle, string fk_KonzertDienstleistung, string fk_kontrollor, string fk_kontrollart,
            string fk_format,
                string fk_verkaufsregion,
                string fk_verkaufsSubRegion,
                string fk_verkaufsgruppe,
            string betrieb)
        {
            StringBuilder sMsg = new StringBuilder();


            string selectString;
            string joinString;

            this.BuildModule(modus,
                          fk_KonzertDienstleistung,
                          out selectString,
                          out joinString);



            string prefix = "ErfGrad";
            string prefix1 = "KOErfGrad";
            if (modus == 1)
            {
                prefix = "ErfGradZE";
                prefix1 = "ZertErfGrad";
            }


            // The batch runs in three steps. It fills #tabErg with one row per finished,
            // inspected, undeleted inspection in the date range that passes the filters. It fills
            // #tKCl with the art-1 checklist grades of those inspections, then selects #tabErg
            // left-joined once per checklist and drops both temp tables. Filter values reach the
            // batch only as @-parameters; the C# code formats in just two column names plus the
            // generated column and join lists. A null parameter disables its filter, except
            // control type: null matches orders with no type or the all-zero type, while the GUID
            // ending in 1 matches every type.
            sMsg.AppendFormat(@"

                            Create table #tabErg(PK_KonZertAuftrag uniqueidentifier, 
                                            PK_Person uniqueidentifier, 
                                            DatumKontrolle datetime,
                                            Kontrollstelle   nvarchar(256) ,
                                            Kontrollor nvarchar(256) ,
                                            KontrollDienstleistung nvarchar(256) ,
                                            Kontrollart nvarchar(256) ,
                                            Format nvarchar(256) ,
                                            Verkaufsregion nvarchar(256) ,
                                            VerkaufsSubRegion nvarchar(256) ,
                                            VerkaufsgruppenSubregion nvarchar(256) ,
                                            Verkaufsgruppe  nvarchar(256) ,
                                            Nr1 nvarchar(256) ,
                                            Nr2 nvarchar(256) ,
                                            Verkaufsstelle nvarchar(256) ,
                                            ErfGrad numeric(18,4) , PK_Kontrolle uniqueidentifier
                                        )
                insert  #tabErg
                select distinct 
					ka.PK_KonZertAuftrag ,
					p.PK_Person, 
					kza.DatumKontrolle,
					pkst.Name 	Kontrollstelle,
					pko.Name 	Kontrollor,
					kdl.Bezeichnung KontrollDienstleistung,
					kza.DeNormKontrollart Kontrollart,
					Format,
					sh.Verkaufsregion,
					sh.VerkaufsSubRegion,
					sh.VerkaufsgruppenSubregion,
					sh.Verkaufsgruppe ,
					ps.Nr1, ps.Nr2,  p.Name Verkaufsstelle,
					k.{0}, k.pk_kontrolle
					from Person p
					inner join kunde ku 					on p.PK_Person 					= ku.FK_Person 
					inner join konzertsammelauftrag kza		on ku.PK_Kunde 					= kza.FK_Kunde 
					inner join KonZertAuftrag ka			on kza.PK_KonZertSammelauftrag 	= ka.FK_KonZertSammelauftrag 
					inner join Kontrolle k					on ka.PK_KonZertAuftrag 		= k.FK_KontrollAuftrag 
					inner join PersonStandards ps 			on p.PK_Person 					= ps.PK_Person 
					
					inner join Kontrollstelle kst			on kza.FK_KontrollStelle 		= kst.PK_Kontrollstelle 
					inner join Person pkst					on kst.FK_Person 				= pkst.PK_Person 
					
					inner join KonZertDienstleistung kdl	on ka.FK_KonZertDienstleistung  = kdl.PK_KonZertDienstleistung 
					inner join KonZertDienstleistungZuStatistikArt kdlA on kdl.PK_KonZertDienstleistung = kdlA.FK_KonzertDienstleistung 
									and kdlA.FK_StatistikArt = 518  --//Erfuellungsgrade Module Betriebe 

					inner join Kontrollor ko				on kza.FK_Kontrollor 			= ko.PK_Kontrollor 
					inner join Organ oko					on ko.FK_Organ 					= oko.PK_Organ 
					inner join Person pko					on oko.FK_Person 				= pko.PK_Person 
					
					left join GruppeZuPerson gp				on p.PK_Person 					= gp.FK_Person 
				
					
					left join  Sap_Hierachy	sh				on p.PK_Person 					= sh.Pk_Verkaufsstelle
					left join Gruppe g 						on sh.Format 					= g.Gruppe 
					 
				where kza.Del = 0 
					and	kza.DatumKontrolle between @Von and @bis 
					and (@FK_Kontrollstelle is null 			or 	kza.FK_KontrollStelle 			= @FK_Kontrollstelle)
					and (@Fk_KonzertDienstleistung is null 		or  ka.Fk_KonzertDienstleistung 	= @Fk_KonzertDienstleistung )
					and (@fk_kontrollor is null 				or  kza.fk_kontrollor				= @fk_kontrollor )
					
					and ((@fk_kontrollart is null				and( ka.FK_KonZertArt is null or ka.FK_KonZertArt ='00000000-0000-0000-0000-000000000000' ))
						or (@fk_kontrollart is not null			and(@fk_kontrollart ='00000000-0000-0000-0000-000000000001'	or  ka.FK_KonZertArt= @fk_kontrollart )))
					
				
					and (@FK_Format is null						or g.PK_Gruppe = @FK_Format)
					and (@FK_Verkaufsregion  is null			or sh.PK_VerkaufsRegion  = @FK_Verkaufsregion )
					and (@FK_VerkaufsSubRegion  is null			or sh.PK_Verkaufssubregion  = @FK_VerkaufsSubRegion )
					and (@FK_VerkaufsGruppe  is null			or sh.PK_Verkaufsgruppe  = @FK_VerkaufsGruppe )
					and (p.Name like @Betrieb + '%'             or ps.Nr1 like @Betrieb + '%')
					and p.PK_Person not in (select fk_person from Lieferant )
	 				and kza.KontFertig = 1
					and k.NichtKontrolliert = 0 
                   

               create table  #tKCl 
                (
                    FK_Kontrolle uniqueidentifier,
	                ErfGrad numeric(18, 2) ,
                    ID_Checkliste uniqueidentifier
                ) 
            	
               insert  #tKCl 
               select 
                  kcl.FK_Kontrolle, kcl.{1}, cl.ID_Checkliste
                from KontrolleCheckListe  kcl
                    --inner join #tabErg t on kcl.fk_kontrolle = t.PK_Kontrolle
                    inner join checkliste cl on kcl.fk_checkliste = cl.pk_checkliste
					inner join checklistetext ct on cl.fk_checklistetext = ct.pk_checklistetext 
                where ct.art = 1
                    and kcl.del = 0
                 and kcl.fk_kontrolle in (    select pk_kontrolle from #tabErg t )
 


                select k.PK_KonZertAuftrag , 
                            k.PK_Person , 
                            k.DatumKontrolle ,
                            k.Kontrollstelle    ,
                            k.Kontrollor  ,
                            k.KontrollDienstleistung  ,
                            k.Kontrollart  ,
                            k.Format  ,
                            k.Verkaufsregion  ,
                            k.VerkaufsSubRegion  ,
                            k.VerkaufsgruppenSubregion  ,
                            k.Verkaufsgruppe   ,
                            k.Nr1  ,
                            k.Nr2  ,
                            k.Verkaufsstelle  ,
                            k.ErfGrad   " + selectString + @"
                    from #tabErg  k  " + joinString + @"
 drop table #tabErg 
 drop table #tKCl ",
                    prefix, prefix1);

            // The text still contains the @-parameter names. The calling report method places it
            // in the last array entry for the DAO.
            return sMsg.ToString();
        }

 

        /// <summary>
        /// Amount variant of BuildModule. For each checklist it emits two columns, the amount and
        /// its currency, with labels made from the code and text. Its joins do not filter out -1
        /// values. Example with one checklist: S0.Betrag and S0.Waehrung are selected, backed by
        /// one left join on S0. The strings are built in locals and copied to the out parameters at
        /// the end.
        /// </summary>
        private void BuildModuleBetrag(string fk_kdl, out string selectString, out string joinString )
        {
            IDataAccessObject Dao = getDataAccessObject("CoopIA_ErfuellungsGradModulPrepare");

            DataTable tabTable = Dao.GetDaten(new string[] { fk_kdl });
          	int cnt = 0;
            string SelectString = string.Empty;
            string JoinString = string.Empty;

            foreach (DataRow row in tabTable.Rows)
            {
                string alias = "S" + cnt.ToString();
                SelectString += ", convert(numeric(18,2)," + alias + ".Betrag)    as [" + QuoteColumnName(row["Code"].ToString() + " " + row["Bezeichnung"].ToString()) + "]";
                // The currency label begins with a space and "Waehrung", so it differs from the
                // amount label of the same checklist.
                SelectString += ", " + alias + ".Waehrung    as [" + QuoteColumnName(" Waehrung " + row["Code"].ToString() + " " + row["Bezeichnung"].ToString()) + "]";
                JoinString += "\r\n" + " left join   #tKCl  " + alias + "   on k.PK_Kontrolle = " + alias + ".fk_kontrolle and " + alias + ".ID_CheckListe = '" + QuoteStringLiteral(row["PK_Checkliste"].ToString()) + "'";

                cnt++;
            }

            selectString = SelectString;
            joinString = JoinString;
        }
        /// <summary>
        /// Builds the amount batch for module reports per business. In addition to the base
        /// filters, it joins Einstiegsseite and applies the Check1 and Check2 filters. Each
        /// module's amount and currency come from a checklist row whose FK_Vorgaenger points to the
        /// art-1 module checklist and whose amount is non-null and non-zero.
        /// </summary>
        private string BuildSqlBetriebModulBetrag(Int32 modus, string von, string bis, string fk_Kontrollstelle, string fk_KonzertDienstleistung, 
            string fk_kontrollor, string fk_kontrollart,
            string fk_format,
            string fk_verkaufsregion,
            string fk_verkaufsSubRegion,
            string fk_verkaufsgruppe,
            string betrieb)
        {
            StringBuilder sMsg = new StringBuilder();

            string prefix = "ErfGrad";
            string prefix1 = "KOErfGrad";
            // modus 1 switches the Kontrolle column that is copied into #tabErg.ErfGrad.
            if (modus == 1)
            {
                prefix = "ErfGradZe";
                prefix1 = "ZertErfGrad";
            }

            string selectString;
            string joinString;

            this.BuildModuleBetrag(
                            fk_KonzertDienstleistung,
                            out selectString,
                            out joinString);



            // Here #tKCl holds the amount, the ISO currency name and the row key. The derived
            // table td1 pairs each amount row with the checklist it follows, through FK_Vorgaenger
            // and the same inspection. The currency comes from a left join, so a missing currency
            // gives NULL instead of dropping the row. Both the inner and the outer query read only
            // inspections already in #tabErg, through the IN subquery.
            sMsg.AppendFormat(@"
                            Create table #tabErg(pK_KonZertAuftrag uniqueidentifier, 
                                            pK_Person uniqueidentifier, 
                                            DatumKontrolle datetime,
                                            Kontrollstelle   nvarchar(256) ,
                                            Kontrollor nvarchar(256) ,
                                            KontrollDienstleistung nvarchar(256) ,
                                            Kontrollart nvarchar(256) ,
                                            Format nvarchar(256) ,
                                            Verkaufsregion nvarchar(256) ,
                                            VerkaufsSubRegion nvarchar(256) ,
                                            VerkaufsgruppenSubregion nvarchar(256) ,
                                            Verkaufsgruppe  nvarchar(256) ,
                                            Nr1 nvarchar(256) ,
                                            Nr2 nvarchar(256) ,
                                            Verkaufsstelle nvarchar(256) ,
                                            ErfGrad numeric(18,4) , PK_Kontrolle uniqueidentifier
                                        )
                insert  #tabErg
                select distinct 
					ka.PK_KonZertAuftrag ,
					p.PK_Person, 
					kza.DatumKontrolle,
					pkst.Name 	Kontrollstelle,
					pko.Name 	Kontrollor,
					kdl.Bezeichnung KontrollDienstleistung,
					kza.DeNormKontrollart Kontrollart,
					Format,
					sh.Verkaufsregion,
					sh.VerkaufsSubRegion,
					sh.VerkaufsgruppenSubregion,
					sh.Verkaufsgruppe ,
					ps.Nr1, ps.Nr2,  p.Name Verkaufsstelle,
					k.{0}, k.pk_kontrolle
				from Person p
					inner join kunde ku 					on p.PK_Person 					= ku.FK_Person 
					inner join konzertsammelauftrag kza		on ku.PK_Kunde 					= kza.FK_Kunde 
					inner join KonZertAuftrag ka			on kza.PK_KonZertSammelauftrag 	= ka.FK_KonZertSammelauftrag 
					inner join Kontrolle k					on ka.PK_KonZertAuftrag 		= k.FK_KontrollAuftrag 
                inner join Einstiegsseite e on k.PK_Kontrolle = e.FK_Kontrolle
					inner join PersonStandards ps 			on p.PK_Person 					= ps.PK_Person 
					
					inner join Kontrollstelle kst			on kza.FK_KontrollStelle 		= kst.PK_Kontrollstelle 
					inner join Person pkst					on kst.FK_Person 				= pkst.PK_Person 
					
					inner join KonZertDienstleistung kdl	on ka.FK_KonZertDienstleistung  = kdl.PK_KonZertDienstleistung 
					inner join KonZertDienstleistungZuStatistikArt kdlA on kdl.PK_KonZertDienstleistung = kdlA.FK_KonzertDienstleistung 
									and kdlA.FK_StatistikArt = 518  --//Erfuellungsgrade Module Betriebe 

					inner join Kontrollor ko				on kza.FK_Kontrollor 			= ko.PK_Kontrollor 
					inner join Organ oko					on ko.FK_Organ 					= oko.PK_Organ 
					inner join Person pko					on oko.FK_Person 				= pko.PK_Person 
					
					left join GruppeZuPerson gp				on p.PK_Person 					= gp.FK_Person 
				
					
					left join  Sap_Hierachy	sh				on p.PK_Person 					= sh.Pk_Verkaufsstelle
					left join Gruppe g 						on sh.Format 					= g.Gruppe 
					 
				where kza.Del = 0 
					and	kza.DatumKontrolle between @Von and @bis 
					and (@FK_Kontrollstelle is null 			or 	kza.FK_KontrollStelle 			= @FK_Kontrollstelle)
					and (@Fk_KonzertDienstleistung is null 		or  ka.Fk_KonzertDienstleistung 	= @Fk_KonzertDienstleistung )
					and (@fk_kontrollor is null 				or  kza.fk_kontrollor				= @fk_kontrollor )
					
					and ((@fk_kontrollart is null				and( ka.FK_KonZertArt is null or ka.FK_KonZertArt ='00000000-0000-0000-0000-000000000000' ))
						or (@fk_kontrollart is not null			and(@fk_kontrollart ='00000000-0000-0000-0000-000000000001'	or  ka.FK_KonZertArt= @fk_kontrollart )))
					
				
					and (@FK_Format is null						or g.PK_Gruppe = @FK_Format)
					and (@FK_Verkaufsregion  is null			or sh.PK_VerkaufsRegion  = @FK_Verkaufsregion )
					and (@FK_VerkaufsSubRegion  is null			or sh.PK_Verkaufssubregion  = @FK_VerkaufsSubRegion )
					and (@FK_VerkaufsGruppe  is null			or sh.PK_Verkaufsgruppe  = @FK_VerkaufsGruppe )
					and (p.Name like @Betrieb + '%'             or ps.Nr1 like @Betrieb + '%')
					and p.PK_Person not in(select fk_person from Lieferant )
	 				and kza.KontFertig = 1
					and k.NichtKontrolliert = 0 
                    and (@Check1 is null or @Check1 = e.Check1)
		            and (@Check2 is null or @Check2 = e.Check2)

            

                create table  #tKCl 
                (
                    FK_Kontrolle uniqueidentifier,
	                ID_Checkliste uniqueidentifier,
					Betrag numeric(18, 2) ,
					Waehrung nvarchar(10) ,
					PK_KCL uniqueidentifier
                ) 
            	
               insert  #tKCl 
               select 
                  kcl.FK_Kontrolle,  cl.ID_Checkliste, td1.ZertBetragBetragsCP, td1.Bezeichnung_ISO,td1.PK_KontrolleCheckListe
                from KontrolleCheckListe  kcl
                   -- inner join #tabErg t on kcl.fk_kontrolle = t.PK_Kontrolle
                    inner join checkliste cl on kcl.fk_checkliste = cl.pk_checkliste
					inner join checklistetext ct on cl.fk_checklistetext = ct.pk_checklistetext 
					inner join (
								select kcld.PK_KontrolleCheckListe , kcld.FK_Kontrolle, cl.FK_Vorgaenger,   kcld.ZertBetragBetragsCP , w.Bezeichnung_ISO 
									from dbo.KontrolleCheckListe kcld
										--inner join #tabErg t on kcld.fk_kontrolle = t.PK_Kontrolle
									inner join dbo.CheckListe cl on kcld.fK_CheckListe = cl.PK_CheckListe 
									left  join dbo.Waehrung w on kcld.ZertFK_WaehrungBetragsCP = w.PK_Waehrung 		
								where kcld.del = 0
                                    and kcld.ZertBetragBetragsCP is not null and kcld.ZertBetragBetragsCP <> 0
                                    and kcld.fk_kontrolle in (    select pk_kontrolle from #tabErg t )
 
								) td1 on kcl.FK_Checkliste = td1.FK_Vorgaenger and kcl.FK_Kontrolle = td1.FK_Kontrolle
                where ct.art = 1
                    and kcl.del = 0
                     and kcl.fk_kontrolle in (    select pk_kontrolle from #tabErg t )
 


                select k.pK_KonZertAuftrag , 
                            k.pK_Person , 
                            k.DatumKontrolle ,
                            k.Kontrollstelle    ,
                            k.Kontrollor  ,
                            k.KontrollDienstleistung  ,
                            k.Kontrollart  ,
                            k.Format  ,
                            k.Verkaufsregion  ,
                            k.VerkaufsSubRegion  ,
                            k.VerkaufsgruppenSubregion  ,
                            k.Verkaufsgruppe   ,
                            k.Nr1  ,
                            k.Nr2  ,
                            k.Verkaufsstelle  ,
                            k.ErfGrad   " + selectString + @"
                    from #tabErg  k  " + joinString + @"
 drop table #tabErg 
 drop table #tKCl "
                    , prefix, prefix1);

            return sMsg.ToString();
        }
        /// <summary>
        /// Hazard class batch per business, built like BuildSqlBetriebModul with three differences.
        /// Services must be linked to statistic type 3025707, Einstiegsseite is joined to supply
        /// the inspection costs as an extra fixed Kontrollkosten column, and the Check1 and Check2
        /// filters apply. Module columns come from BuildModule, so -1 grades show as NULL.
        /// </summary>
        private string BuildSqlGefahrenKlasseBetriebModul(Int32 modus, string von, string bis, string fk_Kontrollstelle, 
            string fk_KonzertDienstleistung, string fk_kontrollor, string fk_kontrollart,
            string fk_format,
                string fk_verkaufsregion,
                string fk_verkaufsSubRegion,
                string fk_verkaufsgruppe,
            string betrieb)
        {
            StringBuilder sMsg = new StringBuilder();

            string selectString;
            string joinString;

            this.BuildModule(modus,
                          fk_KonzertDienstleistung,
                          out selectString,
                          out joinString);



            string prefix = "ErfGrad";
            string prefix1 = "KOErfGrad";
            if (modus == 1)
            {
                prefix = "ErfGradZe";
                prefix1 = "ZertErfGrad";
            }



            // Einstiegsseite is an inner join, so inspections without an Einstiegsseite row do not
            // appear in this report.
            sMsg.AppendFormat(@"
                    Create table #tabErg(PK_KonZertAuftrag uniqueidentifier, 
                                            PK_Person uniqueidentifier, 
                                            DatumKontrolle datetime,
                                            Kontrollstelle   nvarchar(256) ,
                                            Kontrollor nvarchar(256) ,
                                            KontrollDienstleistung nvarchar(256) ,
                                            Kontrollart nvarchar(256) ,
                                            Format nvarchar(256) ,
                                            Verkaufsregion nvarchar(256) ,
                                            VerkaufsSubRegion nvarchar(256) ,
                                            VerkaufsgruppenSubregion nvarchar(256) ,
                                            Verkaufsgruppe  nvarchar(256) ,
                                            Nr1 nvarchar(256) ,
                                            Nr2 nvarchar(256) ,
                                            Verkaufsstelle nvarchar(256) ,
                                            Kontrollkosten  numeric(18,4) , 
                                            ErfGrad numeric(18,4) , PK_Kontrolle uniqueidentifier
                                        )


                    insert #tabErg 
                        select distinct 
					    ka.PK_KonZertAuftrag ,
					    p.PK_Person, 
					    kza.DatumKontrolle,
					    pkst.Name 	Kontrollstelle,
					    pko.Name 	Kontrollor,
					    kdl.Bezeichnung KontrollDienstleistung,
					    kza.DeNormKontrollart Kontrollart,
					    Format,
					    sh.Verkaufsregion,
					    sh.VerkaufsSubRegion,
					    sh.VerkaufsgruppenSubregion,
					    sh.Verkaufsgruppe ,
					    ps.Nr1, ps.Nr2,  p.Name Verkaufsstelle,
                        e.Kontrollkosten , 
					    k.{0} , FK_Kontrolle
					 from Person p
					    inner join kunde ku 					on p.PK_Person 					= ku.FK_Person 
					    inner join konzertsammelauftrag kza		on ku.PK_Kunde 					= kza.FK_Kunde 
					    inner join KonZertAuftrag ka			on kza.PK_KonZertSammelauftrag 	= ka.FK_KonZertSammelauftrag 
					    inner join Kontrolle k					on ka.PK_KonZertAuftrag 		= k.FK_KontrollAuftrag 
	                    inner join einstiegsseite e				on k.PK_Kontrolle = e.FK_Kontrolle 
					    inner join PersonStandards ps 			on p.PK_Person 					= ps.PK_Person 
    					
					    inner join Kontrollstelle kst			on kza.FK_KontrollStelle 		= kst.PK_Kontrollstelle 
					    inner join Person pkst					on kst.FK_Person 				= pkst.PK_Person 
    					
					    inner join KonZertDienstleistung kdl	on ka.FK_KonZertDienstleistung  = kdl.PK_KonZertDienstleistung 
					    inner join KonZertDienstleistungZuStatistikArt kdlA on kdl.PK_KonZertDienstleistung = kdlA.FK_KonzertDienstleistung 
									    and kdlA.FK_StatistikArt = 3025707  --//GefahrenKlasse Module Betriebe 

					    inner join Kontrollor ko				on kza.FK_Kontrollor 			= ko.PK_Kontrollor 
					    inner join Organ oko					on ko.FK_Organ 					= oko.PK_Organ 
					    inner join Person pko					on oko.FK_Person 				= pko.PK_Person 
    					
					    left join GruppeZuPerson gp				on p.PK_Person 					= gp.FK_Person 
    				
    					
					    left join  Sap_Hierachy	sh				on p.PK_Person 					= sh.Pk_Verkaufsstelle
					    left join Gruppe g 						on sh.Format 					= g.Gruppe 
					    
				    where kza.Del = 0 
					    and	kza.DatumKontrolle between @Von and @bis 
					    and (@FK_Kontrollstelle is null 			or 	kza.FK_KontrollStelle 			= @FK_Kontrollstelle)
					    and (@Fk_KonzertDienstleistung is null 		or  ka.Fk_KonzertDienstleistung 	= @Fk_KonzertDienstleistung )
					    and (@fk_kontrollor is null 				or  kza.fk_kontrollor				= @fk_kontrollor )
    					
					    and ((@fk_kontrollart is null				and( ka.FK_KonZertArt is null or ka.FK_KonZertArt ='00000000-0000-0000-0000-000000000000' ))
						    or (@fk_kontrollart is not null			and(@fk_kontrollart ='00000000-0000-0000-0000-000000000001'	or  ka.FK_KonZertArt= @fk_kontrollart )))
    					
    				
					    and (@FK_Format is null						or g.PK_Gruppe = @FK_Format)
					    and (@FK_Verkaufsregion  is null			or sh.PK_VerkaufsRegion  = @FK_Verkaufsregion )
					    and (@FK_VerkaufsSubRegion  is null			or sh.PK_Verkaufssubregion  = @FK_VerkaufsSubRegion )
					    and (@FK_VerkaufsGruppe  is null			or sh.PK_Verkaufsgruppe  = @FK_VerkaufsGruppe )
					    and (p.Name like @Betrieb + '%'             or ps.Nr1 like @Betrieb + '%')
					    and p.PK_Person not in(select fk_person from Lieferant )
	 				    and kza.KontFertig = 1
					    and k.NichtKontrolliert = 0 
                        and (@Check1 is null or @Check1 = e.Check1)
		                and (@Check2 is null or @Check2 = e.Check2)

                   

               create table  #tKCl 
                (
                    FK_Kontrolle uniqueidentifier,
	                ErfGrad numeric(18, 2) ,
                    ID_Checkliste uniqueidentifier
                ) 
            	
               insert  #tKCl 
               select 
                  FK_Kontrolle, kcl.{1}, cl.ID_Checkliste
                from KontrolleCheckListe  kcl
                    --inner join #tabErg t on kcl.fk_kontrolle = t.PK_Kontrolle
                    inner join checkliste cl on kcl.fk_checkliste = cl.pk_checkliste
					inner join checklistetext ct on cl.fk_checklistetext = ct.pk_checklistetext 
                where ct.art = 1
                    and kcl.del = 0
                    and kcl.fk_kontrolle in (    select pk_kontrolle from #tabErg t )
 

                    select k.PK_KonZertAuftrag , 
                            k.PK_Person , 
                            k.DatumKontrolle ,
                            k.Kontrollstelle    ,
                            k.Kontrollor  ,
                            k.KontrollDienstleistung  ,
                            k.Kontrollart  ,
                            k.Format  ,
                            k.Verkaufsregion  ,
                            k.VerkaufsSubRegion  ,
                            k.VerkaufsgruppenSubregion  ,
                            k.Verkaufsgruppe   ,
                            k.Nr1  ,
                            k.Nr2  ,
                            k.Verkaufsstelle  ,
                            k.Kontrollkosten   , 
                            k.ErfGrad   " + selectString + @"
                    from #tabErg  k  " + joinString + @"
 drop table #tabErg 
 drop table #tKCl ", prefix, prefix1);

            return sMsg.ToString();
        }

        private string BuildSqlLieferantModul(Int32 modus, string von, string bis, string fk_Kontrollstelle, string fk_KonzertDienstleistung, 
            string fk_kontrollor, string fk_kontrollart,
            string hc,
            string eg,
            string wg, 
            string betrieb)
        {
            StringBuilder sMsg = new StringBuilder();

            string selectString;
            string joinString;

            this.BuildModule(modus,
                          fk_KonzertDienstleistung,
                          out selectString,
                          out joinString);

            string prefix = "ErfGrad";
            string prefix1 = "KOErfGrad";
            // modus 1 selects the ZE and Zert grade columns, as in the business module report.
            if (modus == 1)
            {
                prefix = "ErfGradZE";
                prefix1 = "ZertErfGrad";
            }


            // The product links are left joins and the insert uses SELECT DISTINCT. An inspection
            // with several matching products therefore still gives one #tabErg row, because its
            // selected values are the same on every product row.
            sMsg.AppendFormat(@"

                           Create table #tabErg(PK_KonZertAuftrag uniqueidentifier, 
                                            PK_Person uniqueidentifier, 
                                            DatumKontrolle datetime,
                                            Kontrollstelle   nvarchar(256) ,
                                            Kontrollor nvarchar(256) ,
                                            KontrollDienstleistung nvarchar(256) ,
                                            Kontrollart nvarchar(256) ,
                                            HC nvarchar(2000) ,
                                            Einkaufsgruppe nvarchar(2000) ,
                                            Warengruppe nvarchar(2000) ,
                                            Nr1 nvarchar(256) ,
                                            Nr2 nvarchar(256) ,
                                            Lieferant nvarchar(256) ,
                                            ErfGrad numeric(18,4) , PK_Kontrolle uniqueidentifier
                                        )



                insert #tabErg
               select distinct 
	 			        ka.PK_KonZertAuftrag ,
				        p.PK_Person, 
				        kza.DatumKontrolle,
				        pkst.Name 	Kontrollstelle,
				        pko.Name 	Kontrollor,
				        kdl.Bezeichnung KontrollDienstleistung,
				        kza.DeNormKontrollart Kontrollart,
				        dbo.eCert_CoopIA_Produkte(v.PK_Verarbeiter,@HC,@EG, @WG, 'HC') HC,
				        dbo.eCert_CoopIA_Produkte(v.PK_Verarbeiter,@HC,@EG, @WG, 'EG')  Einkaufsgruppe,
				        dbo.eCert_CoopIA_Produkte(v.PK_Verarbeiter,@HC,@EG, @WG, 'WG')  Warengruppe,
				        ps.Nr1, ps.Nr2,  p.Name Lieferant,
				        k.{0}, k.PK_Kontrolle
				from Person p
				    left join kunde ku 					on p.PK_Person 					= ku.FK_Person 
				    inner join Verarbeiter v				on p.PK_Person 					= v.FK_Person 
				    inner join lieferant l					on p.PK_Person 					= l.FK_Person 
				    inner join konzertsammelauftrag kza		on ku.PK_Kunde 					= kza.FK_Kunde 
				    inner join KonZertAuftrag ka			on kza.PK_KonZertSammelauftrag 	= ka.FK_KonZertSammelauftrag 
				    inner join Kontrolle k					on ka.PK_KonZertAuftrag 		= k.FK_KontrollAuftrag 
                    inner join einstiegsseite e				on k.PK_Kontrolle = e.FK_Kontrolle 
				    inner join PersonStandards ps 			on p.PK_Person 					= ps.PK_Person 
				
				    inner join Kontrollstelle kst			on kza.FK_KontrollStelle 		= kst.PK_Kontrollstelle 
				    inner join Person pkst					on kst.FK_Person 				= pkst.PK_Person 
				
				    inner join KonZertDienstleistung kdl	on ka.FK_KonZertDienstleistung  = kdl.PK_KonZertDienstleistung 
				    inner join KonZertDienstleistungZuStatistikArt kdlA on kdl.PK_KonZertDienstleistung = kdlA.FK_KonzertDienstleistung 
									    and kdlA.FK_StatistikArt = 519  --//Module Lieferanten
				
                    inner join Kontrollor ko				on kza.FK_Kontrollor 			= ko.PK_Kontrollor 
				    inner join Organ oko					on ko.FK_Organ 					= oko.PK_Organ 
				    inner join Person pko					on oko.FK_Person 				= pko.PK_Person 
				
				    left join GruppeZuPerson gp				on p.PK_Person 					= gp.FK_Person 
			
			
				    left join VerarbeitungsproduktZuVerarbeiter vva on v.PK_Verarbeiter = vva.FK_Verarbeiter 
				    left join produktstamm pst 						on vva.Handelsbezeichnung = pst.Bezeichnung 
			where kza.Del = 0 and v.Del = 0
				and	kza.DatumKontrolle between @Von and @bis 
				and (@FK_Kontrollstelle is null 			or 	kza.FK_KontrollStelle 			= @FK_Kontrollstelle)
				and (@Fk_KonzertDienstleistung is null 		or  ka.Fk_KonzertDienstleistung 	= @Fk_KonzertDienstleistung )
				and (@fk_kontrollor is null 				or  kza.fk_kontrollor				= @fk_kontrollor )
				
				and ((@fk_kontrollart is null				and( ka.FK_KonZertArt is null or ka.FK_KonZertArt ='00000000-0000-0000-0000-000000000000' ))
					or (@fk_kontrollart is not null			and(@fk_kontrollart ='00000000-0000-0000-0000-000000000001'	or  ka.FK_KonZertArt= @fk_kontrollart )))
			
				and (@HC  is null or vva.FK_ProduktStamm = @HC)
				and (@WG  is null or vva.FK_ProduktStammSachBez  = @WG )
				and (@EG  is null or pst.PK_ProduktStamm = @EG)
				 
	 			and (p.Name like @Betrieb + '%'             or ps.Nr1 like @Betrieb + '%')
	 			and kza.KontFertig = 1
				and k.NichtKontrolliert = 0
                and (@Check1 is null or @Check1 = e.Check1)
		        and (@Check2 is null or @Check2 = e.Check2)

            
               create table  #tKCl 
                (
                    FK_Kontrolle uniqueidentifier,
	                ErfGrad numeric(18, 2) ,
                    ID_Checkliste uniqueidentifier
                ) 
            	
               insert  #tKCl 
               select 
                  kcl.FK_Kontrolle, kcl.{1}, cl.ID_Checkliste
                from KontrolleCheckListe  kcl
                    --inner join #tabErg t on kcl.fk_kontrolle = t.PK_Kontrolle
                    inner join checkliste cl on kcl.fk_checkliste = cl.pk_checkliste
					inner join checklistetext ct on cl.fk_checklistetext = ct.pk_checklistetext 
                where ct.art = 1
                    and kcl.del = 0
                    and kcl.fk_kontrolle in (    select pk_kontrolle from #tabErg t )
 

                    select k.PK_KonZertAuftrag , 
                            k.PK_Person , 
                            k.DatumKontrolle ,
                            k.Kontrollstelle    ,
                            k.Kontrollor  ,
                            k.KontrollDienstleistung  ,
                            k.Kontrollart  ,
                            k.HC  ,
                            k.Einkaufsgruppe  ,
                            k.Warengruppe  ,
                            k.Nr1  ,
                            k.Nr2  ,
                            k.Lieferant  ,
                            k.ErfGrad   " + selectString + @"
                    from #tabErg  k  " + joinString + @"
 drop table #tabErg 
 drop table #tKCl "
                    , prefix, prefix1);

            return sMsg.ToString();

        }
        #endregion
        #endregion
        #region IDataLIB
        /// <summary>
        /// Writes the first table of DsDaten through the KonZertFilterStatistik DAO in one
        /// transaction. On any exception the transaction is rolled back and the exception is
        /// rethrown with throw;, which keeps its stack trace. Other tables in DsDaten are not
        /// written.
        /// </summary>
        public void Update()
        {
            IDataAccessObject Dao = getDataAccessObject("KonZertFilterStatistik", true);
            try
            {
                BeginnTran();
                Dao.Update(DsDaten.Tables[0]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Loads the services of an inspection body for a season and evaluation kind into
        /// DsMetaDaten as hilKonZertDienstleistungen. With AllRow, a nothing-selected row is added
        /// first. With keepRowfilter, the RowFilter of the old table's default view is carried over
        /// to the new table.
        /// </summary>
        public void GetKonzertdienstleistungenIA(Guid kontrollstelle, string FK_Saison , int AuswertungartIA, bool AllRow, bool keepRowfilter)
        {


            IDataAccessObject Dao = getDataAccessObject("KDLZuKSTZuStatistikArt");
            DataTable tabKonZertDienstleistungen = Dao.GetDaten(new string[] { kontrollstelle.ToString(), FK_Saison, AuswertungartIA.ToString() });

            if (AllRow) InsertRowForNothingSelected(tabKonZertDienstleistungen);

            tabKonZertDienstleistungen.TableName = "hilKonZertDienstleistungen";

            // The filter is read before the table is removed, so the table must already be in
            // DsMetaDaten; the indexer returns null for a name it does not contain.
            string filter = DsMetaDaten.Tables["hilKonZertDienstleistungen"].DefaultView.RowFilter;
            // The old table is removed rather than cleared, so Merge creates the table afresh from
            // the incoming schema. Its DefaultView is discarded along with it, which is why the
            // filter was saved above.
            if (DsMetaDaten.Tables.Contains("hilKonZertDienstleistungen")) DsMetaDaten.Tables.Remove("hilKonZertDienstleistungen");
            DsMetaDaten.Merge(tabKonZertDienstleistungen);
            // An empty filter is not reapplied, so the new view shows every row.
            if (keepRowfilter && !string.IsNullOrEmpty(filter)) DsMetaDaten.Tables["hilKonZertDienstleistungen"].DefaultView.RowFilter = filter;
        }
    }
}
