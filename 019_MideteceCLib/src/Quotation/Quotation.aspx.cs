using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using ValnoVio.DocumentManager;
using ValnoVio.DocumentManagerBase;
using IBusinessLayerBase;
using BusinessLayerBase;
using DataAccessLayerBase;
using System.Data.Common;
using IDataAccessLayerBase;
using System.Xml;
using System.Xml.Linq;

namespace Midetec.eCLib.Quotation
{
    /// <summary>
    /// Business-Schicht für Quotation 
    /// </summary>
    public class Quotation : eCDataLib, IDataLib
    {
        /// <summary>
        /// Cached person object for the main person; UpdatePerson reuses it while FK_Person still
        /// holds the same key and replaces it otherwise, and CloneQuotation takes it over from the
        /// temporary source instance so later UpdatePerson calls skip a reload.
        /// </summary>
        public PersonUtility PersonQuotation { get; private set; }
        /// <summary>
        /// Cached person object for the billing person (suffix "Billing"); FillPersons reuses
        /// PersonQuotation instead of loading again when FK_PersonBilling equals the main person's
        /// key.
        /// </summary>
        public PersonUtility PersonBilling { get; private set; }

        /// <summary>
        /// Price and summary calculator, recreated by InitCalc on every SetDefaults call; it stays
        /// null until Load, Create or CloneQuotation has run, so RefreshPriceValues,
        /// RefreshSummaries and GetCreateInvoiceDiscount need one of those first.
        /// </summary>
        private QuotationCalc quotationCalc;
        /// <summary>
        /// Quotation item whose own summary is pivoted into the current summary table; Guid.Empty
        /// means none, and RefreshSummaryTables then builds only the overall table.
        /// </summary>
        private Guid FK_QuotationItemCurrent = Guid.Empty;

        public const int MaxIndentationLevel = 1;

        /// <summary>
        /// Parameter passed to addDsTable by GetMergeFields when it first loads the
        /// VorlagenGruppeParameter table.
        /// </summary>
        public const int VorlageGruppeParameterKey = 3120891;

        #region STR Strings...

        /// <summary>
        /// Names under which tables are kept in DsDaten; the same strings are passed to addDsTable
        /// and getDataAccessObject, so renaming one changes both the table lookup and the data
        /// access key.
        /// </summary>
        public const string STR_QuotationSearch = "QuotationSearch";
        public const string STR_Quotation = "Quotation";
        public const string STR_QuotationFile = "QuotationFile";
        public const string STR_QuotationRevision = "QuotationRevision";
        public const string STR_QuotationTemplate = "QuotationTemplate";
        public const string STR_QuotationBillingItem = "QuotationBillingItem";
        public const string STR_QuotationBillingItemPreisstaffel = "QuotationBillingItemPreisstaffel";
        public const string STR_QuotationSummary = "QuotationSummary";
        /// <summary>
        /// Both summary table names refer to tables that SetDefaults builds in memory and
        /// RefreshSummaryTable fills; neither is loaded from or written to the database by Update.
        /// </summary>
        public const string STR_QuotationSummaryTable = "QuotationSummaryTable";
        public const string STR_QuotationCurrentSummaryTable = "QuotationCurrentSummaryTable";
        public const string STR_QuotationAuditedEntity = "QuotationAuditedEntity";
        public const string STR_QuotationItem = "QuotationItem";
        public const string STR_QuotationInvoice = "QuotationInvoice";
        public const string STR_QuotationService = "QuotationService";
        public const string STR_QuotationServiceType = "QuotationServiceType";
        public const string STR_RechnungVorlageCmb = "RechnungVorlageCmb";
        public const string STR_DocumentVorlagen = "DocumentVorlagen";
        /// <summary>
        /// Name of the currency table that GetWaehrungen loads and GetBuchKurs searches; it has to
        /// be loaded before SetValuesFromInvoiceTemplate asks for a booking rate.
        /// </summary>
        public const string STR_Waehrung = "hilWaehrung";
        public const string STR_UStGruppe = "UStGruppe";
        public const string STR_VerknuepfungZuPerson = "VerknuepfungZuPerson";
        public const string STR_KundenArtikelPreis = "KundenArtikelPreis";
        public const string STR_VorlagenGruppeParameter = "VorlagenGruppeParameter";
        public const string STR_QuotationOrderCreateInvoice = "QuotationOrderCreateInvoice";
        public const string STR_QuotationKonzertDienstleistungZuKundeInfo = "QuotationKonzertDienstleistungZuKundeInfo";
        #endregion

        #region METADATEN
        /// <summary>
        /// Static, so the metadata set is shared by every Quotation instance in the process, and
        /// each GetMetaDaten call replaces it for all of them.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            set { _dsMeta = value; }
            get { return _dsMeta; }
        }

        /// <summary>
        /// Builds the lookup dataset for the dialogs: plain helper tables, units, languages,
        /// clients, concert seasons, countries and states (each twice, for the two address panels),
        /// address types, calculation kinds, payment terms and inspection bodies. Tables are added
        /// one by one, so each needs a distinct name.
        /// </summary>
        public override void GetMetaDaten()
        {

            // A fresh DataSet is created first; adding a table whose name is already in a DataSet
            // throws, which is why every copied table below is renamed before it is added.
            DsMeta = new DataSet();

            DataSet dsMeta = DsMeta;

            //zugelieferte Hilfsdaten ok!
            dsMeta.Tables.Add(GetHilfsDatenLeer("QuotationStatus"));
            dsMeta.Tables.Add(GetHilfsDatenLeer("InvoicingStatus"));
            dsMeta.Tables.Add(GetHilfsDatenLeer("Perioden"));
            dsMeta.Tables.Add(GetHilfsDatenLeer("Abrechnungsart"));
            dsMeta.Tables.Add(GetHilfsDatenLeer("Kostenart"));
            dsMeta.Tables.Add(GetHilfsDatenLeer("Adressart"));
            dsMeta.Tables.Add(GetHilfsDaten("Rechnungsart"));
            dsMeta.Tables.Add(GetHilfsDaten("AuditProgramCycle"));
            dsMeta.Tables.Add(GetEinheitDaten());
            dsMeta.Tables.Add(GetSprache("Sprachen"));
            dsMeta.Tables.Add(GetMandanten("MandantSelect"));


            // Season lookup, renamed to hilKonzertSaison; GetQuotationServiceTypeSeason and
            // AddOrGetBillingItemTextForServiceType later look seasons up in this table by key.
            IDataAccessObject doa = getDataAccessObject("KonZertSaisonCmb");
            DataTable dt = doa.GetDaten();
            dt.TableName = "hilKonzertSaison";
            dsMeta.Tables.Add(dt);

            //Bundesländer und Länder spezial
            DataTable dtStland = GetLaender("StLaender");
            // The ISO code key lets the country table be searched with Rows.Find; DataTable.Copy
            // keeps the schema, so the copy made below keeps this key.
            dtStland.PrimaryKey = new DataColumn[] { dtStland.Columns["ISOCode"] };
            dsMeta.Tables.Add(dtStland);

            DataTable dtStBundesland = GetBundeslaender("StBundeslaender");
            dsMeta.Tables.Add(dtStBundesland);

            //für die Anschrift in Bearbeiter und Adresse im Docking-Fenster 1-mal für Bearbeiter und 1-mal für Adresse
            DataTable dtStBundesland2 = dtStBundesland.Copy();
            dtStBundesland2.TableName = "hilStBundeslaender2";
            dsMeta.Tables.Add(dtStBundesland2);

            DataTable dtStLand2 = dtStland.Copy();
            dtStLand2.TableName = "hilStLaender2";
            dsMeta.Tables.Add(dtStLand2);


            // Reads the address type table added above under the name hilAdressart, so the naming
            // used by GetHilfsDatenLeer must match this string or the copy fails with a null
            // reference.
            DataTable dtAdressart2 = dsMeta.Tables["hilAdressart"].Copy();
            dtAdressart2.TableName = "hilAdressart2";
            dsMeta.Tables.Add(dtAdressart2);

            IDataAccessObject doaBerechnungsart = getDataAccessObject("AlleBerechnungsart");
            // The calculation kinds come from the AlleBerechnungsart query, which is called with
            // the single parameter "0".
            dsMeta.Tables.Add(doaBerechnungsart.GetDaten("0"));

            // Zahlungskondition
            DataTable dtZahlungskondition = FillDatenTable("Zahlungskondition", new string[1]);
            dtZahlungskondition.TableName = "hilZahlungskondition";
            InsertRowForNothingSelected(dtZahlungskondition);
            dsMeta.Tables.Add(dtZahlungskondition);

            IDataAccessObject doaKontrollstelle = getDataAccessObject("KontrollStelle");
            // Inspection bodies are fetched through GetDatenSuche with the argument "1" and stored
            // as hilKontrollstelle.
            DataTable dtKontrollstelle = doaKontrollstelle.GetDatenSuche("1");
            dtKontrollstelle.TableName = "hilKontrollstelle";
            dsMeta.Tables.Add(dtKontrollstelle);
        }

        /// <summary>
        /// Loads the unit lookup in the base class language for the current user, names it
        /// hilEinheit and adds an "all" row through addRowAll.
        /// </summary>
        private DataTable GetEinheitDaten()
        {

            // This empty table is only a placeholder; the GetDaten result replaces it three lines
            // further down.
            DataTable dt = new DataTable();

            IDataAccessObject doa = getDataAccessObject("Get_AlleEinheit");
            doa.Sprache = base.Sprache;
            doa.User = User;
            dt = doa.GetDaten();

            dt.TableName = "hilEinheit";
            addRowAll(dt);
            return dt;
        }
        #endregion

        #region Eigenschaften

        /// <summary>
        /// Each DT_ property looks its table up by name in DsDaten on every call; the
        /// DataTableCollection indexer returns null for a table that has not been loaded, such as
        /// the invoice table before LoadInvoices.
        /// </summary>
        public DataTable DT_Quotation
        {
            get { return DsDaten.Tables[STR_Quotation]; }
        }
        public DataTable DT_QuotationItem
        {
            get { return DsDaten.Tables[STR_QuotationItem]; }
        }
        public DataTable DT_QuotationBillingItem
        {
            get { return DsDaten.Tables[STR_QuotationBillingItem]; }
        }
        public DataTable DT_QuotationBillingItemPreisstaffel
        {
            get { return DsDaten.Tables[STR_QuotationBillingItemPreisstaffel]; }
        }
        public DataTable DT_QuotationSummary
        {
            get { return DsDaten.Tables[STR_QuotationSummary]; }
        }
        public DataTable DT_QuotationAuditedEntity
        {
            get { return DsDaten.Tables[STR_QuotationAuditedEntity]; }
        }
        public DataTable DT_QuotationInvoice
        {
            get { return DsDaten.Tables[STR_QuotationInvoice]; }
        }
        public DataTable DT_QuotationFile
        {
            get { return DsDaten.Tables[STR_QuotationFile]; }
        }
        public DataTable DT_QuotationRevision
        {
            get { return DsDaten.Tables[STR_QuotationRevision]; }
        }
        public DataTable DT_QuotationService
        {
            get { return DsDaten.Tables[STR_QuotationService]; }
        }
        public DataTable DT_QuotationServiceType
        {
            get { return DsDaten.Tables[STR_QuotationServiceType]; }
        }
        public DataTable DT_QuotationOrderCreateInvoice
        {
            get { return DsDaten.Tables[STR_QuotationOrderCreateInvoice]; }
        }
        public DataTable DT_QuotationKonzertDienstleistungZuKundeInfo
        {
            get { return DsDaten.Tables[STR_QuotationKonzertDienstleistungZuKundeInfo]; }
        }
        /// <summary>
        /// A quotation is editable only in the draft status that matches its type: an Order needs
        /// DraftOrder, and every other type needs Draft.
        /// </summary>
        public bool CanEdit
        {
            get
            {
                DataRow row = GetRow();
                if (row == null) return false;
                // The column holds a byte, so the value is unboxed as byte before it is converted
                // to the enum.
                QuotationType qt = (QuotationType)(byte)row["QuotationType"];
                if (qt == QuotationType.Order)
                {
                    return ((QuotationStatus)row["FK_QuotationStatus"]) == QuotationStatus.DraftOrder;
                }
                else
                {
                    return ((QuotationStatus)row["FK_QuotationStatus"]) == QuotationStatus.Draft;
                }
            }
        }
        #endregion

        #region Daten

        /// <summary>
        /// Loads what the create dialog needs before any quotation exists: invoice templates,
        /// quotation report templates and quotation templates of the given client.
        /// </summary>
        public void LoadCreateData(int FK_Mandant)
        {
            GetRechnungsvorlagen(FK_Mandant);
            GetReportVorlagen(FK_Mandant);
            GetQuotationTemplates(FK_Mandant);
        }

        /// <summary>
        /// Order matters here: all tables are loaded first; SetDefaults needs them for its
        /// relations and creates the calculator; person data, outline and summaries are then
        /// derived; client and language lookups follow; AcceptChanges comes last so that the values
        /// derived while loading do not count as user edits.
        /// </summary>
        public void Load(Guid PK_Quotation)
        {
            addDsTable(STR_Quotation, PK_Quotation.ToSelParamStr());
            addDsTable(STR_QuotationSummary, PK_Quotation.ToSelParamStr());
            addDsTable(STR_QuotationItem, PK_Quotation.ToSelParamStr());
            addDsTable(STR_QuotationBillingItem, PK_Quotation.ToSelParamStr());
            addDsTable(STR_QuotationRevision, PK_Quotation.ToSelParamStr());
            addDsTable(STR_QuotationAuditedEntity, PK_Quotation.ToSelParamStr());
            addDsTable(STR_QuotationFile, PK_Quotation.ToSelParamStr());
            addDsTable(STR_QuotationBillingItemPreisstaffel, PK_Quotation.ToSelParamStr());
            addDsTable(STR_QuotationService, PK_Quotation.ToSelParamStr());
            // Only the service type table is passed through RegisterAutoSetPK, here as well as in
            // ReloadServices and Create.
            RegisterAutoSetPK(
                addDsTable(STR_QuotationServiceType, PK_Quotation.ToSelParamStr())
                );
            SetDefaults();
            AddChangeEvents();

            DataRow row = GetRow();

            // With both flags false the stored address and contact person are kept; only the name
            // fields, header and contact list are refreshed from the current person data.
            UpdatePerson(row, "", false, false);
            UpdatePerson(row, "Billing", false, false);
            // The flag is derived from the stored main and billing fields, so it is recomputed
            // after both UpdatePerson calls have rewritten the name fields.
            SetAddressDifferentFlag(row);
            RefreshOutline();
            RefreshSummaryTables();

            // FK_ClientQ is unboxed as int, so a loaded quotation must have a client; the same
            // client decides which invoice templates, report templates, currencies and VAT groups
            // are offered.
            GetRechnungsvorlagen((int)row["FK_ClientQ"]);
            GetReportVorlagen((int)row["FK_ClientQ"]);
            GetWaehrungen((int)row["FK_ClientQ"]);
            GetUStGruppeDaten((int)row["FK_ClientQ"]);

            GetLocalizedMetaDaten();
            // AcceptChanges marks every derived value above as unchanged, so Update sends nothing
            // for a quotation that was only opened.
            DsDaten.AcceptChanges();
        }

        /// <summary>
        /// Reloads only the billing item table for the quotation; price tiers, summaries and
        /// outline numbers are not refreshed by this call.
        /// </summary>
        public void ReloadBillingItems(Guid PK_Quotation)
        {
            addDsTable(STR_QuotationBillingItem, STR_QuotationBillingItem, true, false, PK_Quotation.ToSelParamStr());
        }

        /// <summary>
        /// Reloads the service table and the service type table for the quotation; the type table
        /// is registered again with RegisterAutoSetPK, as in Load.
        /// </summary>
        public void ReloadServices(Guid PK_Quotation)
        {
            addDsTable(STR_QuotationService, STR_QuotationService, true, true, PK_Quotation.ToSelParamStr());
            RegisterAutoSetPK(
                addDsTable(STR_QuotationServiceType, STR_QuotationServiceType, true, false, PK_Quotation.ToSelParamStr())
                );
        }

        /// <summary>
        /// Muss aufgerufen werden, wenn die Sprache geändert wird.
        /// Die lokalisierten Hilfstabellen werden direkt von der DB abgefragt.
        /// </summary>
        public void GetLocalizedMetaDaten()
        {
            // Reads the quotation language from the row, so the Quotation row has to exist; Create
            // therefore calls this only after it has added its new row.
            DataRow row = GetRow();
            string sprache = row["SpracheQuot"].ToString();

            IDataAccessObject doaKartArten = getDataAccessObject("AlleKontrollArten");
            doaKartArten.Sprache = sprache;
            DataTable tmpControlTable = doaKartArten.GetDaten();
            tmpControlTable.TableName = "hilKontrollArten";
            // The inspection type table hilKontrollArten and the concert service table loaded
            // below are searched later by AddOrGetBillingItemTextForServiceType and
            // AddOrGetQuotationItemForService, so they must be loaded before
            // RefreshQuotationPrices runs.
            addDsTable(tmpControlTable, true, false, false);

            IDataAccessObject doaKDL = getDataAccessObject("KonzertDienstleistungCmb");
            doaKDL.Sprache = sprache;
            tmpControlTable = doaKDL.GetDaten();
            tmpControlTable.TableName = "hilKonzertDienstleistung";
            addDsTable(tmpControlTable, true, false, false);

            IDataAccessObject doaAPr = getDataAccessObject("AuditProgramCmb");
            doaAPr.Sprache = sprache;
            tmpControlTable = doaAPr.GetDaten();
            tmpControlTable.TableName = "hilAuditProgram";
            addDsTable(tmpControlTable, true, false, false);
        }

        /// <summary>
        /// Loading extra data which user can perform changes to add to Festivals for quotation services.
        /// </summary>
        public void LoadKonzertDienstleistungZuKunde()
        {
            // Passes the quotation key, the customer person key and the distinct concert service
            // keys of the current (not deleted) service rows, joined with "|"; services A, B, A
            // give "A|B", and no services give an empty string.
            DataRow row = GetRow();
            addDsTable(STR_QuotationKonzertDienstleistungZuKundeInfo, STR_QuotationKonzertDienstleistungZuKundeInfo, true, false,
                ((Guid)row["PK_Quotation"]).ToSelParamStr(),
                ((Guid)row["FK_Person"]).ToSelParamStr(),
                    String.Join("|", (from DataRow dr in DT_QuotationService.Select("", "", DataViewRowState.CurrentRows)
                                     select dr["FK_KonzertDienstleistung"].ToString()).Distinct().ToArray())
                );
        }

        public void LoadInvoices()
        {
            // Loads the invoices linked to the quotation; DT_QuotationInvoice is null until this
            // or a similar load has run, and CreateQuotationInvoice needs it.
            DataRow row = GetRow();
            addDsTable(STR_QuotationInvoice, STR_QuotationInvoice, true, false, ((Guid)row["PK_Quotation"]).ToSelParamStr());
        }

        public void LoadCreateInvoice(Guid PK_Quotation)
        {
            addDsTable(STR_QuotationOrderCreateInvoice, PK_Quotation.ToSelParamStr());
        }

        /// <summary>
        /// Revision des Angebots!
        /// </summary>
        /// <param name="PK_Quotation"></param>
        public void ReviseQuotation(Guid PK_Quotation)
        {
            // The revision is a clone with new primary keys but the same ID_Quotation, so the
            // source row stays untouched in the database; Revision goes up by one (3 becomes 4)
            // and the status returns to Draft.
            CloneQuotation(PK_Quotation, true);
            DataRow row = GetRow();
            row["Revision"] = (int)row["Revision"] + 1;
            row["FK_QuotationStatus"] = QuotationStatus.Draft;
            // ReadyForActivation comes from the setting Quotation.ReadyForActivationDefault, with
            // true used when the setting is not present.
            row["ReadyForActivation"] = LoadEinstellung("Quotation.ReadyForActivationDefault", true);

            // Only files not flagged Del lose their history link; the clone still points to the
            // same documents, and CloneQuotationFiles is not called here.
            foreach (DataRow dr in DT_QuotationFile.Rows)
            {
                if ((bool)dr["Del"] == false)
                {
                    dr["FK_DocumentHistory"] = DBNull.Value;
                }
            }
        }

        /// <summary>
        /// Copies all data from an existing quotation to a new quotation with new guids and reset status.
        /// Switches person if FK_PersonTarget not Guid.empty
        /// </summary>
        /// <param name="PK_QuotationSource"></param>
        /// <param name="FK_PersonTarget"></param>
        public void CopyQuotation(Guid PK_QuotationSource, Guid FK_PersonTarget, bool copyFiles)
        {
            // The new ID is created before cloning because CloneQuotationFiles, called at the end,
            // links the copied documents to this ID.
            Guid ID_Quotation = GuidEx.NewCombGuid();
            CloneQuotation(PK_QuotationSource, true);
            DataRow row = GetRow();

            row["ID_Quotation"] = ID_Quotation;
            row["Number"] = DBNull.Value;
            row["DocumentDate"] = DateTime.Now.Date;
            row["OrderDate"] = DBNull.Value;
            row["FK_UserOrder"] = DBNull.Value;
            row["FK_UserActivated"] = DBNull.Value;
            row["TimeStampActivated"] = DBNull.Value;
            row["LastRevisionDate"] = DBNull.Value;
            // A copy starts as a fresh first revision with no number, order, activation, invoicing
            // state or reference to another quotation; the current user becomes owner and the
            // document date is today.
            row["Revision"] = 1;
            row["FK_PersonOwner"] = new Guid(eCLib.User.PK_Person);
            row["FK_InvoicingStatus"] = DBNull.Value;
            row["FK_QuotationRef"] = DBNull.Value;
            row["NumberQuotationRef"] = DBNull.Value;
            row["SubjectQuotationRef"] = DBNull.Value;

            row["ReadyForActivation"] = LoadEinstellung("Quotation.ReadyForActivationDefault", true);
            // The copy keeps its source type and gets the draft status of that type, the same rule
            // that CanEdit checks.
            if (((byte)row["QuotationType"]) == (byte)QuotationType.Order)
                row["FK_QuotationStatus"] = QuotationStatus.DraftOrder;
            else
                row["FK_QuotationStatus"] = QuotationStatus.Draft;
            // The subject gets the fixed English prefix "Copy of ", so a subject "Audit" becomes
            // "Copy of Audit".
            row["Subject"] = "Copy of " + row["Subject"].ToString();

            // UpdateQuotationPerson also moves the billing person, resets both addresses and
            // contacts and re-prices every billing item for the new person.
            if (FK_PersonTarget != Guid.Empty)
                UpdateQuotationPerson(FK_PersonTarget);

            // Each current service is re-checked against the customer of PersonQuotation (the
            // target person after a switch, otherwise the person cached from the source), which
            // may change its cycle and rebuild its service types.
            foreach (DataRow serviceRow in (from service in DT_QuotationService.Select("", "", DataViewRowState.CurrentRows) select service))
            {
                UpdateQuotationServiceCycle( serviceRow, PersonQuotation.PK_Kunde );
            }

            // Without copyFiles the file rows still point at the source quotation's documents.
            if (copyFiles)
                CloneQuotationFiles((Guid)row["FK_Person"], ID_Quotation);
        }

        /// <summary>
        /// Lädt alle Daten aus der DataTable in eine neu erstellte QuotationDaten-Data-Class.
        /// Überträgt die Daten dann in die eigene DataTable.
        /// Bei PK_QuotationSource Gewährleistet diese Methode einfach, ein vorhandes Quotation in einem neues Quotation zu klonen.
        /// </summary>
        /// <param name="PK_QuotationSource">PK des Datensatzes welcher geklont werden soll.</param>
        /// <param name="updateKeys">Wenn true, werden alle Primärschlüssel (PK_XX) ersetzt. 
        /// Wichtig, wenn der Datensatz unter einem anderen Schlüssel gespeichert wird!</param>
        public void CloneQuotation(Guid PK_QuotationSource, bool updateKeys, 
            Func<DataRow, bool> quotationFilter = null, Func<DataRow, bool> quotationItemFilter = null)
        {
            // The source is loaded into a separate Quotation instance, with its own lookups and
            // person caches, and then merged into this DsDaten.
            var daten = new Quotation();
            daten.Load(PK_QuotationSource);
            DsDaten.Merge(daten.DsDaten);
            // AcceptChanges is needed because DataRow.SetAdded only works on rows in the Unchanged
            // state and throws otherwise; after it every merged row is Unchanged.
            DsDaten.AcceptChanges();

            // Alle Zeilen als neu makieren!
            foreach (DataRow row in DT_Quotation.Rows) row.SetAdded();
            foreach (DataRow row in DT_QuotationSummary.Rows) row.SetAdded();
            foreach (DataRow row in DT_QuotationItem.Rows) row.SetAdded();
            foreach (DataRow row in DT_QuotationBillingItem.Rows)
            {
                row.SetAdded();
                // A clone starts with nothing invoiced, so every billing item is open again.
                row["InvoiceFinished"] = false;
            }
            foreach (DataRow row in DT_QuotationBillingItemPreisstaffel.Rows) row.SetAdded();
            foreach (DataRow row in DT_QuotationAuditedEntity.Rows) row.SetAdded();
            foreach (DataRow row in DT_QuotationFile.Rows) row.SetAdded();
            foreach (DataRow row in DT_QuotationService.Rows) row.SetAdded();
            foreach (DataRow row in DT_QuotationServiceType.Rows) row.SetAdded();

            // Revisionen niemals übertragen
            DT_QuotationRevision.Rows.Clear();

            // Rows rejected by a filter are Added rows at this point, so Delete removes them from
            // the table at once; Select returns an array, so deleting while looping is safe.
            if (quotationFilter != null)
            {
                foreach (DataRow row in DT_Quotation.Select())
                {
                    if (!quotationFilter(row)) row.Delete();
                }
            }

            if (quotationItemFilter != null)
            {
                foreach (DataRow row in DT_QuotationItem.Select())
                {
                    if (!quotationItemFilter(row)) row.Delete();
                }
            }

            // New keys are given after the filters and before SetDefaults rebuilds the relations;
            // ID_Quotation is not touched here, so callers set it themselves when the clone needs
            // a new identity.
            if (updateKeys) UpdateKeys();
            // The source instance's person objects are taken over so that later UpdatePerson calls
            // can reuse them when the person keys are unchanged.
            PersonQuotation = daten.PersonQuotation;
            PersonBilling = daten.PersonBilling;
            SetDefaults();
            AddChangeEvents();
        }

        /// <summary>
        /// Clones the files of a quotation.
        /// </summary>
        /// <param name="FK_Person">Reference to person to whom the target quotation is made. 
        /// May differ from the person referred to in the quotation files if the person
        /// has been changed. If null, the person reference from the files is not changed.</param>
        /// <param name="ID_Quotation">The guid identifying the target quotation.</param>
        public void CloneQuotationFiles(Guid? FK_Person, Guid ID_Quotation)
        {
            // For each file row not flagged Del the document is copied under a new Guid, the copy
            // is linked to ID_Quotation, and the row is switched to the new document as version 1
            // with no history; rows flagged Del keep pointing at the source document.
            var dm = new ValnoVio.DocumentManager.DocumentManager();
            foreach (DataRow row in DT_QuotationFile.Rows)
            {
                if ((bool)row["Del"] == true) continue;
                Guid newDocumentGuid = Guid.NewGuid();
                Guid sourceDocGuid = (Guid)row["FK_Document"];

                var ci = new CopyItem(newDocumentGuid);
                ci.CopyObjects.Add(ID_Quotation);
                ci.CopyFilemanagerFormKey = 144;
                // The form key is 144, or 147 when the current quotation is an Order;
                // GetQuotationType reads the current row, so callers set QuotationType before
                // copying files.
                if (GetQuotationType() == QuotationType.Order) ci.CopyFilemanagerFormKey = 147;

                // FK_Person is passed through as given; CreateTemplate passes null, per the
                // parameter description above.
                dm.Transfer(ValnoVio.DocumentManagerBase.TransferArt.CopyDocument, sourceDocGuid, ci, FK_Person, null, DocumentManagerBase.FilemanagerFormKey.Quotation);

                row["FK_Document"] = newDocumentGuid;
                row["Version"] = 1;
                row["FK_DocumentHistory"] = DBNull.Value;
            }
        }

        /// <summary>
        /// Builds a compose template from a single quotation item: the clone keeps only that item,
        /// and the generated summaries, files, revisions, audited entities and services are then
        /// cleared.
        /// </summary>
        public void CreateComposeTemplate(Guid PK_QuotationSource, Guid PK_QuotationTemplate, 
            Guid ID_QuotationTemplate, Guid PK_QuotationItem, bool saveAsNewTemplate, string name)
        {
            // Only the quotation item whose key matches is kept; the other items are deleted
            // inside CloneQuotation.
            Func<DataRow, bool> quotationItemFilter = delegate(DataRow r) {
                return ((Guid)r["PK_QuotationItem"]) == PK_QuotationItem;
            };
            CloneQuotation(PK_QuotationSource, true, null, quotationItemFilter);
            DataRow row = GetRow();
            // When an existing template is overwritten, the row takes that template's PK and ID;
            // as a new template it keeps the fresh PK from UpdateKeys and gets a new ID.
            if (!saveAsNewTemplate)
            {
                row["PK_Quotation"] = PK_QuotationTemplate;
                row["ID_Quotation"] = ID_QuotationTemplate;
            }
            else
            {
                
                row["ID_Quotation"] = GuidEx.NewCombGuid();
                
            }
            row["Name"] = name;
            row["Number"] = DBNull.Value;
            row["QuotationType"] = QuotationType.QuotationComposeTemplate;
            row["FK_QuotationStatus"] = QuotationStatus.Draft;
            row["PersonHeader"] = DBNull.Value;
            row["PersonHeaderBilling"] = DBNull.Value;

            // Rows.Clear removes these rows without delete markers, so a compose template is saved
            // with only its quotation row, its item and the item's billing rows.
            DT_QuotationAuditedEntity.Rows.Clear();
            DT_QuotationSummary.Rows.Clear();
            DT_QuotationRevision.Rows.Clear();
            DT_QuotationFile.Rows.Clear();
            DT_QuotationServiceType.Rows.Clear();
            DT_QuotationService.Rows.Clear();
        }

        /// <summary>
        /// Builds a full quotation template from a quotation: same key handling as
        /// CreateComposeTemplate, but services, items and summaries are kept and only
        /// customer-bound billing items are removed.
        /// </summary>
        public void CreateTemplate(Guid PK_QuotationSource, Guid PK_QuotationTemplate, Guid ID_QuotationTemplate, bool saveAsNewTemplate, string name)
        {
            CloneQuotation(PK_QuotationSource, true);
            DataRow row = GetRow();
            if (!saveAsNewTemplate)
            {
                row["PK_Quotation"] = PK_QuotationTemplate;
                row["ID_Quotation"] = ID_QuotationTemplate;
            }
            else
            {

                row["ID_Quotation"] = GuidEx.NewCombGuid();

            }
            row["Name"] = name;
            row["Number"] = DBNull.Value;
            row["QuotationType"] = QuotationType.QuotationTemplate;
            row["FK_QuotationStatus"] = QuotationStatus.Draft;
            row["PersonHeader"] = DBNull.Value;
            row["PersonHeaderBilling"] = DBNull.Value;

            // Kunden spezifischen Rechnungspositionen löschen
            // Rechnungspositionen mit bestimmten Kostenansätzen und mit Angebotstext löschen
            foreach (DataRow row2 in DT_QuotationBillingItem.Select("FK_Owner is not null or (FK_RepChgSaison is not null and FK_RepChgKontrollArt is not null)"))
                row2.Delete();
            

            // Files are copied with a null person, so the person reference of the copied documents
            // is left as the files carry it.
            CloneQuotationFiles(null, (Guid)row["ID_Quotation"]);
        }

        /// <summary>
        /// Create Quotation or Order from Template.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="FK_Person"></param>
        /// <param name="FK_Client"></param>
        /// <param name="FK_QuotationTemplate"></param>
        /// <param name="billingItemsRestricted"></param>
        public void CreateFromTemplate(QuotationType type, Guid FK_Person, int FK_Client, Guid FK_QuotationTemplate, out bool billingItemsRestricted)
        {
            // An empty person key is rejected before anything is loaded or changed.
            if (FK_Person == Guid.Empty) throw new System.Exception("FK_Person = Guid.Empty");

            // The out value is set first, so it is false in every case where RestrictBillingItems
            // is not reached.
            billingItemsRestricted = false;

            CloneQuotation(FK_QuotationTemplate, true);
            DataRow row = GetRow();
            row["FK_Person"] = FK_Person;
            row["FK_PersonBilling"] = FK_Person;
            row["ID_Quotation"] = GuidEx.NewCombGuid();
            row["Revision"] = 1;
            row["FK_QuotationStatus"] = QuotationStatus.Draft;
            row["QuotationType"] = type;
            row["FK_ClientQ"] = FK_Client;
            row["FK_AuditProject"] = DBNull.Value;
            row["AuditProjectName"] = DBNull.Value;
            row["LastRevisionDate"] = DBNull.Value;
            row["OrderDate"] = DBNull.Value;
            row["FK_UserOrder"] = DBNull.Value;
            row["FK_UserActivated"] = DBNull.Value;
            row["TimeStampActivated"] = DBNull.Value;
            row["ValidUntil"] = DBNull.Value;
            row["DocumentDate"] = DateTime.Now.Date;
            row["FK_PersonOwner"] = new Guid(eCLib.User.PK_Person);
            row["ReadyForActivation"] = LoadEinstellung("Quotation.ReadyForActivationDefault", true);

            // Rechnungsart holen 371 = default
            DataRow drFinanceData = GetPersonFinanceData(FK_Person, FK_Client);
            if (drFinanceData != null && !drFinanceData.IsNull("Rechnungsart"))
                row["FK_Rechnungsart"] = drFinanceData["Rechnungsart"];
            else
                row["FK_Rechnungsart"] = 371;

            // Audited entities of the template are dropped; they belong to a specific customer.
            DT_QuotationAuditedEntity.Rows.Clear();

            // With both flags true the main address (type 86) and billing address (type 87) are
            // picked anew and both contact persons are cleared.
            UpdatePerson(row, "", true, true);
            UpdatePerson(row, "Billing", true, true);
            // The template row must carry FK_Rechnungsvorlage; the invoice template then sets
            // language, currency, address format, booking rate, payment terms and rounding.
            SetValuesFromInvoiceTemplate(row, (Guid)row["FK_Rechnungsvorlage"]);

            // When the invoice template gives no currency, the currency of the client organisation
            // is used.
            if (row.IsNull("Waehrung"))
            {
                // falls keine Waehrung von der Rechnungsvorlage kommt,
                // dann aus organisation der Mandantenwaehrung holen
                Organisation orgMandant = new Organisation();
                DataRow rowOrgMandant = orgMandant.getOrganisationRow(true);
                row["Waehrung"] = rowOrgMandant["Waehrung"].ToString();
            }

            // When the template gives no language, the current user's language is used.
            if (row.IsNull("SpracheQuot"))
            {
                row["SpracheQuot"] = eCLib.User.Sprache;
            }

            // The address lines are rebuilt once the name and address fields are final.
            RefreshQuotationLines(row, "");
            RefreshQuotationLines(row, "Billing");

            foreach (DataRow serviceRow in (from service in DT_QuotationService.Select("", "", DataViewRowState.CurrentRows) select service))
            {
                UpdateQuotationServiceCycle(serviceRow, PersonQuotation.PK_Kunde);
            }

            // Billing items whose article is not valid for this person, currency, country or state
            // are removed before VAT rates and prices are computed, so removed items never enter
            // the totals.
            billingItemsRestricted = RestrictBillingItems();

            RefreshArtikelUStSatz();
            RefreshQuotationPrices();

            // The template's documents are copied for the new person and linked to the new ID.
            CloneQuotationFiles(FK_Person, (Guid)row["ID_Quotation"]);
        }

        /// <summary>
        /// Checks every billing item of the BillingItem type against the validity query (article,
        /// person, currency, country, state) and deletes it when the first result cell is false;
        /// returns true when at least one item was removed. The query must return a row, or Rows[0]
        /// throws.
        /// </summary>
        public bool RestrictBillingItems()
        {
            var doa = getDataAccessObject("QuotationBillingItemValid");
            var row = GetRow();
            string waehrung = row["Waehrung"].ToString();
            string land = row["Land"].ToString();
            string bundesland = row["Bundesland"].ToString();
            Guid FK_Person = (Guid)row["FK_Person"];
            bool itemRestricted = false;

            foreach (DataRow itemRow in DT_QuotationBillingItem.Select("ItemType = " + ((int)QuotationBillingItemType.BillingItem).ToString()))
            {
                Guid PK_Artikel = (Guid) itemRow["FK_Artikel"];
                DataTable dtResult = doa.GetDaten(new string[] {  PK_Artikel.ToString(), FK_Person.ToString(), waehrung, land, bundesland });
                if (!(bool)dtResult.Rows[0][0])
                {
                    itemRestricted = true;
                    itemRow.Delete();
                }
            }

            return itemRestricted;
        }

        /// <summary>
        /// Moves both the main and the billing person to the given person, picks their default
        /// addresses, clears the contacts and re-prices every current billing item.
        /// </summary>
        public void UpdateQuotationPerson(Guid FK_Person)
        {
            DataRow row = GetRow();
            row["FK_Person"] = FK_Person;
            row["FK_PersonBilling"] = FK_Person;

            UpdatePerson(row, "", true, true);
            UpdatePerson(row, "Billing", true, true);

            foreach (DataRow itemRow in DT_QuotationBillingItem.Select("ItemType = " + ((int)QuotationBillingItemType.BillingItem).ToString(), "", DataViewRowState.CurrentRows))
            {
                // With source "menge", RefreshPriceValues neither recalculates the customer price
                // nor the discount; only the derived values such as GesamtNetto are renewed for
                // the new person.
                RefreshPriceValues(itemRow, "menge");
            }
        }

        /// <summary>
        /// Creates a quotation or order from another one: the clone gets a new ID, revision 1, no
        /// number, today as document and order date, the current user as orderer, and the given
        /// status.
        /// </summary>
        public void CreateFromQuotation(QuotationType type, Guid FK_Quotation, QuotationStatus targetStatus)
        {
            CloneQuotation(FK_Quotation, true);
            DataRow row = GetRow();
            row["FK_QuotationRef"] = FK_Quotation;
            // The number and subject are copied into the reference fields before Number is cleared
            // a few lines below; reversing the order would store an empty reference number.
            row["NumberQuotationRef"] = row["Number"];
            row["SubjectQuotationRef"] = row["Subject"];
            row["ID_Quotation"] = GuidEx.NewCombGuid();
            row["Revision"] = 1;
            row["Number"] = DBNull.Value;
            row["FK_QuotationStatus"] = targetStatus;
            row["ReadyForActivation"] = LoadEinstellung("Quotation.ReadyForActivationDefault", true);
            row["QuotationType"] = type;
            row["DocumentDate"] = DateTime.Now.Date;
            row["ValidUntil"] = DBNull.Value;
            row["OrderDate"] = DateTime.Now.Date;
            row["FK_UserOrder"] = eCLib.User.PK_Person;

            CloneQuotationFiles((Guid)row["FK_Person"], (Guid)row["ID_Quotation"]);
        }


        /// <summary>
        /// Erstellt ein neues Quotation mit DefaultValue-Initialisierung für bestimmte Felder.
        /// </summary>
        /// <param name="FK_Person">person to whom quotation is mementioned to.</param>
        /// <param name="FK_Client">mandant which will see the quotation</param>
        /// <param name="FK_Rechnungsvorlage">dictates texts of quotation</param>
        public void Create(QuotationType type, Guid FK_Person, int FK_Client, Guid FK_Rechnungsvorlage)
        {
            // Creates an empty quotation or order: the same tables as Load are loaded with
            // Guid.Empty as key, then one new Quotation row is added and filled from person,
            // client, finance data and invoice template.
            if (FK_Person == Guid.Empty) throw new System.Exception("FK_Person = Guid.Empty");

            addDsTable(STR_Quotation, Guid.Empty.ToSelParamStr());
            addDsTable(STR_QuotationSummary, Guid.Empty.ToSelParamStr());
            addDsTable(STR_QuotationItem, Guid.Empty.ToSelParamStr());
            addDsTable(STR_QuotationBillingItem, Guid.Empty.ToSelParamStr());
            addDsTable(STR_QuotationRevision, Guid.Empty.ToSelParamStr());
            addDsTable(STR_QuotationAuditedEntity, Guid.Empty.ToSelParamStr());
            addDsTable(STR_QuotationFile, Guid.Empty.ToSelParamStr());
            addDsTable(STR_QuotationBillingItemPreisstaffel, Guid.Empty.ToSelParamStr());
            addDsTable(STR_QuotationService, Guid.Empty.ToSelParamStr());
            RegisterAutoSetPK(
                addDsTable(STR_QuotationServiceType, Guid.Empty.ToSelParamStr())
                );
            // SetDefaults has to run before the row is built because it creates the relations and
            // the calculator that later calls use.
            SetDefaults();
            AddChangeEvents();

            // The client lookups are loaded before the row; SetValuesFromInvoiceTemplate reads the
            // currency table through GetBuchKurs.
            GetRechnungsvorlagen(FK_Client);
            GetReportVorlagen(FK_Client);
            GetWaehrungen(FK_Client);
            GetUStGruppeDaten(FK_Client);

            // Angebot oder Auftrag einfügen
            DataTable dtQuotation = DsDaten.Tables[STR_Quotation];
            DataRow newRowQuotation = dtQuotation.NewRow();
            newRowQuotation["FK_Person"] = FK_Person;
            newRowQuotation["FK_PersonBilling"] = FK_Person;
            newRowQuotation["PK_Quotation"] = GuidEx.NewCombGuid();
            newRowQuotation["ID_Quotation"] = GuidEx.NewCombGuid();
            newRowQuotation["Number"] = DBNull.Value;
            newRowQuotation["Revision"] = 1;
            newRowQuotation["QuotationType"] = type;
            newRowQuotation["FK_AuditProject"] = Guid.Empty;
            newRowQuotation["AuditProjectName"] = DBNull.Value;
            newRowQuotation["FK_Rechnungsvorlage"] = FK_Rechnungsvorlage;
            newRowQuotation["FK_ClientQ"] = FK_Client;
            newRowQuotation["AmountOneOff"] = 0;
            newRowQuotation["AmountRecurring"] = 0;
            newRowQuotation["DocumentDate"] = DateTime.Now.Date;
            newRowQuotation["ReadyForActivation"] = LoadEinstellung("Quotation.ReadyForActivationDefault", true);

            // Rechnungsart holen 371 = default
            DataRow drFinanceData = GetPersonFinanceData(FK_Person, FK_Client);
            // Same invoice kind rule as in CreateFromTemplate: the person's finance data, else
            // 371.
            if (drFinanceData != null && !drFinanceData.IsNull("Rechnungsart"))
                newRowQuotation["FK_Rechnungsart"] = drFinanceData["Rechnungsart"];
            else
                newRowQuotation["FK_Rechnungsart"] = 371;

            newRowQuotation["FK_InvoicingStatus"] = DBNull.Value;
            newRowQuotation["FK_PersonOwner"] = new Guid(eCLib.User.PK_Person);

            // A Quotation starts as Draft; every other type passed here starts as DraftOrder.
            if (type == QuotationType.Quotation) newRowQuotation["FK_QuotationStatus"] = QuotationStatus.Draft;
            else newRowQuotation["FK_QuotationStatus"] = QuotationStatus.DraftOrder;

            // The row is added before UpdatePerson because GetContactPersons and
            // GetLocalizedMetaDaten reach it through GetRow, which reads the first row of the
            // table.
            dtQuotation.Rows.Add(newRowQuotation);

            UpdatePerson(newRowQuotation, "", true, true);
            UpdatePerson(newRowQuotation, "Billing", true, true);

            GetLocalizedMetaDaten();
            SetValuesFromInvoiceTemplate(newRowQuotation, FK_Rechnungsvorlage);

            if (newRowQuotation.IsNull("Waehrung"))
            {
                // falls keine Waehrung von der Rechnungsvorlage kommt,
                // dann aus organisation der Mandantenwaehrung holen
                Organisation orgMandant = new Organisation();
                DataRow rowOrgMandant = orgMandant.getOrganisationRow(true);
                newRowQuotation["Waehrung"] = rowOrgMandant["Waehrung"].ToString();
            }

            if (newRowQuotation.IsNull("SpracheQuot"))
            {
                newRowQuotation["SpracheQuot"] = eCLib.User.Sprache;
            }

            // The address lines are built last, once names, address type and language are in
            // place.
            RefreshQuotationLines(newRowQuotation, "");
            RefreshQuotationLines(newRowQuotation, "Billing");
        }

        /// <summary>
        /// erstellt eine Rechnung im Status offen mit den übergebenen Positionen vom Angebotsbearbeitungs-Dialog
        /// </summary>
        /// <param name="parameters">Rechnungspositionen und Statusangaben aus dem Angebotsbearbeitungs-Dialog</param>
        /// <returns>PK der erstellten Rechnung</returns>
        public Guid CreateInvoice(CreateInvoiceParameters parameters)
        {
            // Creates an invoice in one transaction: the header comes from the quotation's billing
            // person and address plus its invoice template, one position is added per chosen
            // billing item, quotation statuses and InvoiceFinished flags are updated, and one
            // account booking is made per position. Returns the new invoice key.
            Rechnung RE = new Rechnung(-1);
            RechnungsPosition REPo = new RechnungsPosition();
            RE.Init();
            REPo.Init();

            // Extra decimal columns carry the quotation's amount, quantity, quantity basis and
            // discount on each invoice position row.
            REPo.DsDaten.Tables["RechnungsPosition"].Columns.Add("QuotationAmount", typeof(decimal));
            REPo.DsDaten.Tables["RechnungsPosition"].Columns.Add("QuotationQuantity", typeof(decimal));
            REPo.DsDaten.Tables["RechnungsPosition"].Columns.Add("QuotationQuantityBasis", typeof(decimal));
            REPo.DsDaten.Tables["RechnungsPosition"].Columns.Add("QuotationDiscount", typeof(decimal));

            DataRow rowQ = GetRow();
            DataRow rowRe = RE.DtRechnung.NewRow();

            IDataAccessObject doaVorlageRechnung = getDataAccessObject("VorlageRechnung");
            // The quotation's invoice template is read in the session language; Rows[0] means a
            // missing template throws here, before anything is written.
            DataTable dtVorlageRechnung = doaVorlageRechnung.GetDaten(new string[] { rowQ["FK_Rechnungsvorlage"].ToString(), BusinessBaseObject.Ticket.Sprache });
            DataRow rowVorlageRechnung = dtVorlageRechnung.Rows[0];

            Guid pkRechnung = Guid.NewGuid();

            QuotationStatus statusQuotation = (QuotationStatus)rowQ["FK_QuotationStatus"];

            // The title is used only when present: Titel T, Vorname V, Nachname N give "T V N",
            // and an empty title gives "V N".
            string[] nameP = String.IsNullOrEmpty(rowQ["Titel"].ToString()) ?
                new string[] { rowQ["Vorname"].ToString(), rowQ["Nachname"].ToString() } :
                new string[] { rowQ["Titel"].ToString(), rowQ["Vorname"].ToString(), rowQ["Nachname"].ToString() };

            string fullName = String.Join(" ", nameP);

            rowRe["PK_Rechnung"] = pkRechnung;
            rowRe["FK_ClientR"] = rowQ["FK_ClientQ"];
            rowRe["FK_Status"] = 1004525;
            rowRe["Bearbeiter"] = eCLib.User.Nachname + " " + eCLib.User.Vorname;
            rowRe["FK_Rechnungsart"] = rowQ["FK_Rechnungsart"];
            rowRe["FK_Person"] = rowQ["FK_Person"];
            rowRe["Anrede"] = rowQ["Anrede"];
            rowRe["Titel"] = rowQ["Titel"];
            rowRe["Vorname"] = rowQ["Vorname"];
            rowRe["Nachname"] = rowQ["Nachname"];
            rowRe["Zusatz"] = rowQ["Zusatz"];
            // The person label is surname first: Nachname N and Vorname V give "N V", and an empty
            // first name gives just "N".
            rowRe["Person"] = rowRe["Nachname"] + (string.IsNullOrEmpty(rowRe["Vorname"].ToString()) ? string.Empty : " " + rowRe["Vorname"].ToString());
            rowRe["FK_VorlageRechnung"] = rowQ["FK_Rechnungsvorlage"];
            rowRe["RechnungsVorlage"] = rowVorlageRechnung["Bezeichnung"];
            rowRe["FK_NrKreis"] = rowVorlageRechnung["FK_NrKreis"];
            rowRe["Datum"] = DateTime.Now.Date;
            rowRe["Waehrung"] = rowVorlageRechnung["Waehrung"];
            rowRe["ReMinBetrag"] = rowVorlageRechnung["ReMinBetrag"];
            rowRe["ReMaxBetrag"] = rowVorlageRechnung["ReMaxBetrag"];
            rowRe["ArtikelPosGruppierung"] = rowVorlageRechnung["ArtikelPosGruppierung"];
            rowRe["ReText1"] = rowVorlageRechnung["ReText1"];
            rowRe["ReText2"] = rowVorlageRechnung["ReText2"];
            rowRe["GrosskundenRabattAbBetrag"] = rowVorlageRechnung["GrosskundenRabattAbBetrag"];
            rowRe["GrosskundenRabattWert"] = rowVorlageRechnung["GrosskundenRabattWert"];
            rowRe["BelegDatum"] = rowRe["Datum"];
            rowRe["BuchungsDatum"] = rowRe["Datum"];
            rowRe["FK_ReportVorlage"] = rowVorlageRechnung["FK_ReportVorlage"];
            rowRe["FK_ReportVarianteVorlage"] = rowVorlageRechnung["FK_ReportVarianteVorlage"];
            rowRe["FixDatum"] = false;
            rowRe["ShowOnWeb"] = rowVorlageRechnung["ShowOnWeb"];
            rowRe["FK_Zahlungskondition"] = rowQ["FK_Zahlungskondition"];
            rowRe["FK_InvoiceDepartmentCode"] = rowVorlageRechnung["FK_InvoiceDepartmentCode"];
            rowRe["Zeile1"] = rowRe["Anrede"];
            // The template's address format fills the second and third address lines: "3" and any
            // other value give the full name plus Zusatz, while "4" and "5" both give surname then
            // first name.
            switch (Convert.ToString(rowVorlageRechnung["FK_AnschriftArt"]))
            {
                case "3":
                    rowRe["Zeile2"] = fullName;
                    rowRe["Zeile3"] = rowRe["Zusatz"];
                    break;
                case "4":
                    rowRe["Zeile2"] = rowRe["Nachname"];
                    rowRe["Zeile3"] = rowRe["Vorname"];
                    break;
                case "5":
                    rowRe["Zeile2"] = rowRe["Nachname"];
                    rowRe["Zeile3"] = rowRe["Vorname"];
                    break;
                default: // 1, Vorgabe Vor Nachname
                    rowRe["Zeile2"] = fullName;
                    rowRe["Zeile3"] = rowRe["Zusatz"];
                    break;
            }
            // The invoice address is taken from the quotation's billing address fields, not from
            // the main address.
            rowRe["AdressBezeichnung"] = rowQ["AdressBezeichnungBilling"].ToString();
            rowRe["Strasse"] = rowQ["StrasseBilling"].ToString();
            rowRe["PLZ"] = rowQ["PLZBilling"].ToString();
            rowRe["Ort"] = rowQ["OrtBilling"].ToString();
            rowRe["Land"] = rowQ["LandBilling"].ToString();
            rowRe["Bundesland"] = rowQ["BundeslandBilling"].ToString();
            rowRe["FK_Adressart"] = rowQ["FK_AdressartBilling"];
            rowRe["FK_Adresse"] = rowQ["FK_AdresseBilling"];
            rowRe["Strasse2"] = rowQ["Strasse2Billing"];
            rowRe["Bezirk"] = rowQ["BezirkBilling"];
            // The row is added before GetDefaultContactPerson runs, because that method reads the
            // first row of the invoice table for its language.
            RE.DtRechnung.Rows.Add(rowRe);
            // ReAnsprechpartner
            rowRe["Zuhanden"] = GetDefaultContactPerson(RE, rowQ.Field<Guid>("FK_Person"));

            // FK_ArtikelKontoPosition is added only when the schema lacks it; the booking loop
            // below reads it for every position.
            if (!REPo.DsDaten.Tables["RechnungsPosition"].Columns.Contains("FK_ArtikelKontoPosition"))
                REPo.DsDaten.Tables["RechnungsPosition"].Columns.Add("FK_ArtikelKontoPosition", typeof(Guid));

            // Each chosen billing item becomes one position; every position gets a new position
            // key and a new account position key, and that account key is what ZubuchenDirekt
            // books below.
            foreach (CreateInvoiceBillingItem bi in parameters.BillingItems)
            {
                DataRow rowRePo = REPo.DsDaten.Tables["RechnungsPosition"].NewRow();
                rowRePo["PK_RechnungsPosition"] = Guid.NewGuid();
                rowRePo["FK_Rechnung"] = pkRechnung;
                rowRePo["FK_QuotationBillingItem"] = bi.PK_QuotationBillingItem;
                rowRePo["FK_KontoPosition"] = Guid.NewGuid();
                rowRePo["FK_ArtikelKontoPosition"] = bi.FK_Artikel;
                // An empty tier key leaves FK_QuotationBillingItemPreisStaffel unset on the
                // position.
                if (bi.PK_QuotationBillingItemPreisStaffel != Guid.Empty)
                    rowRePo["FK_QuotationBillingItemPreisStaffel"] = bi.PK_QuotationBillingItemPreisStaffel;
                rowRePo["QuotationAmount"] = bi.Amount;
                rowRePo["QuotationQuantity"] = bi.Quantity;
                rowRePo["QuotationQuantityBasis"] = bi.QuantityBasis;
                rowRePo["QuotationDiscount"] = bi.Discount;
                rowRePo["FK_User"] = User;
                rowRePo["TimeStamp"] = DateTime.Now;
                REPo.DsDaten.Tables["RechnungsPosition"].Rows.Add(rowRePo);
            }

            // InvoicingStatus für Q setzen
            if (parameters.PartiallyInvoiced) SetInvoicingStatus(rowQ, InvoicingStatus.PartiallyInvoiced, false);
            else if (parameters.CompletelyInvoiced) SetInvoicingStatus(rowQ, InvoicingStatus.CompletelyInvoiced, false);

            // A DraftOrder becomes ActiveOrder through SetStatus, which records the activating
            // user and queues the interface export; SetOrderFullFilled then overwrites the status
            // with Fulfilled.
            if (statusQuotation == QuotationStatus.DraftOrder)
                SetStatus(rowQ, QuotationStatus.ActiveOrder, false);

            if(parameters.SetOrderFullFilled)
                SetStatus(rowQ, QuotationStatus.Fulfilled, false);

            foreach (CreateInvoiceBillingItem bi in parameters.BillingItems)
            {
                // InvoiceFinished is written only when it changes, so untouched billing items keep
                // their row state and are not sent by the update below.
                DataRow rowBI = DT_QuotationBillingItem.Rows.Find(bi.PK_QuotationBillingItem);
                var oldValue = (bool)rowBI["InvoiceFinished"];
                if (oldValue != bi.InvoiceFinished)
                {
                    rowBI["InvoiceFinished"] = bi.InvoiceFinished;
                }

            }
            

            IDataAccessObject doaQuotation = getDataAccessObject(STR_Quotation, true);
            IDataAccessObject doaQuotationBillingItem = getDataAccessObject(STR_QuotationBillingItem, true);
            IDataAccessObject doaQuotationInvoice = getDataAccessObject(STR_QuotationInvoice, true);

            KontoPosition KPo = new KontoPosition();

            // Write order inside the transaction: quotation, billing items, invoice header,
            // positions, invoice totals, the quotation-invoice link, then one booking per
            // position; any failure rolls the whole set back and rethrows.
            BeginnTran();
            try
            {
                doaQuotation.Update(DT_Quotation);
                doaQuotationBillingItem.Update(DT_QuotationBillingItem);
                RE.Update();
                REPo.Update();
                RE.UpdateSummen();
                doaQuotationInvoice.Update(CreateInvoiceLink((Guid)rowQ["PK_Quotation"], pkRechnung));
                int tp = 1004514;
                foreach (DataRow row in REPo.DsDaten.Tables["RechnungsPosition"].Rows)
                {
                    var kPos = row["FK_KontoPosition"].ToString();
                    // Each position is booked for the quotation's person and client under its own
                    // account position key, with the invoice key and the quotation key passed as
                    // strings.
                    KPo.ZubuchenDirekt((Guid)rowQ["FK_Person"], (Guid)row["FK_ArtikelKontoPosition"], (int)rowQ["FK_ClientQ"], kPos, tp, pkRechnung.ToString(), GetRow()["PK_Quotation"].ToString());
                }
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }

            
            // The positions are reloaded from the database after the commit.
            REPo.GetDaten(new[] { pkRechnung.ToString() });   // Daten neu laden
            return pkRechnung;
        }

        #region QuotationInvoice

        /// <summary>
        /// Adds an in-memory link row built from an invoice row, with status, number, date, net,
        /// gross, editor, currency code, booking rate and paid amount; the invoice table must be
        /// loaded first, or DT_QuotationInvoice is null.
        /// </summary>
        public DataRow CreateQuotationInvoice(DataRow rowRe)
        {
            

            DataRow rowQuotationInvoice = DT_QuotationInvoice.NewRow();

            rowQuotationInvoice["PK_QuotationInvoice"] = GuidEx.NewCombGuid();
            rowQuotationInvoice["FK_Quotation"] = GetRow()["PK_Quotation"];
            rowQuotationInvoice["FK_Rechnung"] = rowRe["PK_Rechnung"];
            rowQuotationInvoice["Status"] = rowRe["Status"];
            rowQuotationInvoice["Nummer"] = rowRe["Nummer"];
            rowQuotationInvoice["Datum"] = rowRe["Datum"];
            rowQuotationInvoice["Netto"] = rowRe["Netto"];
            rowQuotationInvoice["Brutto"] = rowRe["Brutto"];
            rowQuotationInvoice["Bearbeiter"] = rowRe["Bearbeiter"];
            rowQuotationInvoice["Waehrung"] = rowRe["Waehrung_Iso"];
            rowQuotationInvoice["Buchkurs"] = rowRe["Buchkurs"];
            rowQuotationInvoice["Bezahlt"] = rowRe["Bezahlt"];
            DT_QuotationInvoice.Rows.Add(rowQuotationInvoice);

            return rowQuotationInvoice;
        }

        private string GetDefaultContactPerson(Rechnung objRechnung, Guid fk_person)
        {
            // Loads the contact persons of the person in the invoice's language before the
            // candidates are checked.
            objRechnung.GetAnsprechpartner(fk_person, Convert.ToString(objRechnung.DsDaten.Tables["Rechnung"].Rows[0]["SpracheREchnung"]));
            DataTable dt = objRechnung.DtRechnung;

            // wenn setDefaultZuHanden = True dann soll der Wert gesetzt werden
            // der Default-Wert wird über den ApplSetting vom Mandanten gesteuert
            if (objRechnung.LoadEinstellung("SetDefaultZuHanden", false))
            {
                // Versuche im höchten Level einen zu finden
                DataRow[] rows = objRechnung.DtReAnsprechpartner.Select("Reihung = 1 AND Hirachie = 2");
                // Only the first contact with Reihung 1 and Hirachie 2 is used.
                if (rows.Length > 0)
                {
                    return (string)rows[0]["Name"];
                }
                // wurde im höchsten Level nichts gefunden dann im 2-ersten Level
                rows = objRechnung.DtReAnsprechpartner.Select("Reihung = 1 AND Hirachie = 1");
                // On the lower level a contact is used only when exactly one candidate exists; two
                // candidates give an empty name.
                if (rows.Length == 1)
                {
                    return (string)rows[0]["Name"];
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Erstellen einer Tabelle mit den Angeboten und Rechnungsbelegen
        /// </summary>
        /// <param name="PK_Quotation"></param>
        /// <param name="PK_Rechnung"></param>
        /// <returns></returns>
        private DataTable CreateInvoiceLink(Guid PK_Quotation, Guid PK_Rechnung)
        {
            // Builds a separate one-row table for the link update in CreateInvoice; Timestamp is
            // left empty.
            DataTable dt = new DataTable();
            dt.Columns.Add("PK_QuotationInvoice", typeof(Guid));
            dt.Columns.Add("FK_Quotation", typeof(Guid));
            dt.Columns.Add("FK_Rechnung", typeof(Guid));
            dt.Columns.Add("Timestamp", typeof(DateTime));

            DataRow row = dt.NewRow();
            row["PK_QuotationInvoice"] = GuidEx.NewCombGuid();
            row["FK_Quotation"] = PK_Quotation;
            row["FK_Rechnung"] = PK_Rechnung;
            dt.Rows.Add(row);

            return dt;
        }

        #endregion

        private void SetValuesFromInvoiceTemplate(DataRow row, Guid FK_Rechnungsvorlage)
        {
            // The invoice template is read in the session language; no row throws "InvoiceTemplate
            // not found!" before any field is changed.
            IDataAccessObject doa = getDataAccessObject("VorlageRechnung");
            DataTable dt = doa.GetDaten(new string[] { FK_Rechnungsvorlage.ToSelParamStr(), BusinessBaseObject.Ticket.Sprache });
            if (dt.Rows.Count == 0) throw new System.Exception("InvoiceTemplate not found!");
            DataRow rowInvoiceTemplate = dt.Rows[0];

            row["SpracheQuot"] = rowInvoiceTemplate["VorlageSprache"];
            row["Waehrung"] = rowInvoiceTemplate["Waehrung"];
            row["FK_AnschriftArt"] = rowInvoiceTemplate["FK_AnschriftArt"];
            // The booking rate is looked up in the loaded currency table by the template's
            // currency code; an unknown code gives 0 through GetBuchKurs.
            row["BuchKurs"] = GetBuchKurs(rowInvoiceTemplate["Waehrung"].ToString());
            row["FK_Zahlungskondition"] = rowInvoiceTemplate["FK_Zahlungskondition"];

            // A null rounding flag on the template is stored as false, so later casts of
            // RundungJePosition to bool do not fail.
            if (rowInvoiceTemplate.IsNull("RundungJePosition")) row["RundungJePosition"] = false;
            else row["RundungJePosition"] = rowInvoiceTemplate["RundungJePosition"];
        }

        public void FillAddressFields(DataRow row, DataRow addressRow, bool checkAddressDifferent, string suffix = "")
        {
            // Copies one address into the twelve address fields for the given suffix ("" for main,
            // "Billing" for billing); a null address clears all twelve. The address lines are
            // always rebuilt, the difference flag only when requested.
            if (addressRow == null)
            {
                // all fields -> DBNull
                row["FK_Adresse" + suffix] = DBNull.Value;
                row["FK_AdressArt" + suffix] = DBNull.Value;
                row["AdressBezeichnung" + suffix] = DBNull.Value;
                row["Strasse" + suffix] = DBNull.Value;
                row["Strasse2" + suffix] = DBNull.Value;
                row["PLZ" + suffix] = DBNull.Value;
                row["Ort" + suffix] = DBNull.Value;
                row["Bezirk" + suffix] = DBNull.Value;
                row["Bundesland" + suffix] = DBNull.Value;
                row["BundeslandCode" + suffix] = DBNull.Value;
                row["ZuHanden" + suffix] = DBNull.Value;
                row["Land" + suffix] = DBNull.Value;
            }
            else
            {
                // fields from data row
                row["FK_Adresse" + suffix] = addressRow["PK_Adresse"];
                row["FK_AdressArt" + suffix] = addressRow["FK_AdressArt"];
                row["AdressBezeichnung" + suffix] = addressRow["Bezeichnung"];
                row["Strasse" + suffix] = addressRow["Strasse"];
                row["Strasse2" + suffix] = addressRow["Strasse2"];
                row["PLZ" + suffix] = addressRow["PLZ"];
                row["Ort" + suffix] = addressRow["Ort"];
                row["Bezirk" + suffix] = addressRow["Bezirk"];
                row["Bundesland" + suffix] = addressRow["Bundesland"];
                row["BundeslandCode" + suffix] = addressRow["BundeslandCode"];
                row["ZuHanden" + suffix] = addressRow["ZuHanden"];
                row["Land" + suffix] = addressRow["Land"];
            }
            
            if (checkAddressDifferent) SetAddressDifferentFlag(row);
            RefreshQuotationLines(row, suffix);
        }
        #endregion

        public void UpdatePerson(DataRow row, string suffix, bool setDefaultAddress, bool resetContactPerson)
        {
            // The cached person for the suffix is the starting point; any suffix other than "" or
            // "Billing" starts from null and is not stored back at the end.
            PersonUtility person = null;

            if (suffix == "") person = PersonQuotation;
            else if (suffix == "Billing") person = PersonBilling;

            // FillPersons replaces person with the cached one when it still fits, or with a newly
            // loaded one.
            FillPersons(row, suffix, ref person, person);

            FillPersonFields(row, person, suffix);

            RefreshPersonHeader(row, suffix);

            // Contact persons are reloaded for the person now set on the row.
            GetContactPersons(suffix);

            if (resetContactPerson)
            {
                // Clearing the contact happens after the contact list reload, so the combo shows
                // no selection for the new person.
                row["FK_PersonContact" + suffix] = DBNull.Value;
            }

            if (setDefaultAddress)
            {
                // Type 86 (main address) is asked for the main person and 87 (accounting address)
                // for billing; FillDefaultAddress falls back when the type is missing.
                int FK_AdressArt = 86; // Hauptadresse//Default
                if (suffix == "Billing") FK_AdressArt = 87; // Fibu-Adresse//Default

                FillDefaultAddress(row, person, FK_AdressArt, suffix);
            }

            RefreshQuotationLines(row, suffix);

            // The resolved person is cached so the next call can reuse it.
            if (suffix == "") PersonQuotation = person;
            else if (suffix == "Billing") PersonBilling = person;
        }

        private void FillPersons(DataRow row, string suffix, ref PersonUtility person, PersonUtility defaultPerson)
        {
            // The key is unboxed as Guid, so FK_Person plus the suffix must be set on the row
            // before UpdatePerson runs.
            Guid PK_Person = (Guid)row["FK_Person" + suffix];

            person = defaultPerson;

            // A cached person is reused only when its key matches; for billing, a billing person
            // equal to the main person reuses PersonQuotation instead of a second load.
            if (person == null || person.PK_PersonGuid != PK_Person)
            {
                if (suffix != "")
                {
                    if (this.PersonQuotation != null && PK_Person == this.PersonQuotation.PK_PersonGuid)
                        person = this.PersonQuotation;
                    else person = new PersonUtility(PK_Person);
                }
                else person = new PersonUtility(PK_Person);
            }
        }

        private void FillDefaultAddress(DataRow row, PersonUtility person, int FK_AdressArt, string suffix)
        {
            // Search order: the requested address type, then the address flagged Standard, then
            // the first address; a person without addresses ends with null, which clears the
            // address fields.
            DataTable dtPA = person.Adressen;
            DataRow rowPA = null;

            if (FK_AdressArt > 0)
            {
                //suche nach der gewünschten Adressart
                rowPA = dtPA.Select("FK_Adressart = " + FK_AdressArt.ToString()).FirstOrDefault();
            }
            // Example: with no type 87 address but a standard main address, the billing fields get
            // the standard address.
            if (rowPA == null && dtPA.Rows.Count > 0) rowPA = dtPA.Select("Standard = true").FirstOrDefault();
            if (rowPA == null && dtPA.Rows.Count > 0) rowPA = dtPA.Rows[0];
            FillAddressFields(row, rowPA, true, suffix);
        }

        /// <summary>
        /// Names are read from the first row of PersonenDaten, so a person without that row throws
        /// here.
        /// </summary>
        private void FillPersonFields(DataRow row, PersonUtility person, string suffix)
        {
            row["FK_Person" + suffix] = person.PK_PersonGuid;
            row["PersonName" + suffix] = person.Name;
            row["Anrede" + suffix] = person.PersonenDaten.Rows[0]["Anrede"];
            row["Titel" + suffix] = person.PersonenDaten.Rows[0]["Titel"];
            row["Vorname" + suffix] = person.PersonenDaten.Rows[0]["Vorname"];
            row["Nachname" + suffix] = person.PersonenDaten.Rows[0]["Nachname"];
            row["Zusatz" + suffix] = person.PersonenDaten.Rows[0]["Zusatz"];
        }

        /// <summary>
        /// Looks up the booking rate by currency code in the loaded currency table; an unknown code
        /// returns zero.
        /// </summary>
        public decimal GetBuchKurs(string waehrung)
        {
            DataRow[] rows = DsDaten.Tables[STR_Waehrung].Select(string.Format("Code = '{0}'", waehrung));
            if (rows.Length > 0) return (decimal)rows[0]["BuchKurs"];
            else return Decimal.Zero;
        }

        /// <summary>
        /// Finds the address by key and reports its position: with 3 addresses and the selected one
        /// at index 1, index is 1, count 3, and both moves are allowed; an unknown key gives -1, 0
        /// and two false values.
        /// </summary>
        public void GetAddressPagingInfo(PersonUtility person, Guid PK_Adresse,
            out int index, out int count, out bool canMovePrev, out bool canMoveNext)
        {
            DataRow addressRow = person.Adressen.Rows.Find(PK_Adresse);
            if (addressRow == null)
            {
                index = -1;
                count = 0;
                canMovePrev = false;
                canMoveNext = false;
            }
            else
            {
                index = person.Adressen.Rows.IndexOf(addressRow);
                count = person.Adressen.Rows.Count;
                canMovePrev = index > 0;
                canMoveNext = index < person.Adressen.Rows.Count - 1;
            }
        }

        /// <summary>
        /// The flag is read before the address is overwritten; when the main address changes and
        /// billing was still the same, the billing address follows it. The flag itself is not
        /// recalculated here.
        /// </summary>
        public DataRow SetAddressFromIndex(PersonUtility person, int index, string suffix = "")
        {
            DataRow addressRow = person.Adressen.Rows[index];
            DataRow row = GetRow();
            bool isBillingAddressDifferent = (bool)row["PersonBillingDifferent"];
            FillAddressFields(row, addressRow, false, suffix);

            // wenn man die personenadresse ändert, soll die billingadresse dieselbe sein,
            // wenn die billing adresse noch nicht geändert wurde
            if (suffix == "" && !isBillingAddressDifferent)
            {
                FillAddressFields(row, addressRow, false, "Billing");
            }

            return addressRow;
        }

        /// <summary>
        /// Reads the text blocks of a template; a text is returned only when exactly one block
        /// exists for the language and its TextOnly field is not empty, otherwise the result is an
        /// empty string.
        /// </summary>
        public string GetArtikelBeschreibung(Guid FK_Vorlage, string sprache)
        {
            IDataAccessObject doa = getDataAccessObject("VorlagenTexte");
            DataTable dt = doa.GetDaten(new string[] { FK_Vorlage.ToString(), null });

            // Textbaustein mit der zugehörigen Sprache und gesetztem nur-Text Feld finden
            var rows = dt.Select(string.Format("SpracheLoc = '{0}'", sprache));
            if (rows.Count() == 1)
            {
                if (!String.IsNullOrEmpty(rows[0]["TextOnly"].ToString()))
                {
                    return rows[0]["Text"].ToString();
                }
            }

            return "";
        }

        /// <summary>
        /// The finance data are looked up through the person's link to its primary client; without
        /// that link, or without a data row, null is returned and callers fall back to their
        /// default invoice kind.
        /// </summary>
        private DataRow GetPersonFinanceData(Guid FK_Person, int FK_Mandant)
        {
            BuchhaltungFinanzen buchfin = new BuchhaltungFinanzen();
            // gibt nur den FK_PersonZuMandant vom PrimaryMandant
            Guid PK_PZMPrimary = buchfin.GetPK_PersonZuMandant(FK_Person);
            if (PK_PZMPrimary != Guid.Empty)
            {
                buchfin.GetDaten(PK_PZMPrimary, FK_Person, FK_Mandant);
                if (buchfin.DsDaten.Tables["BuchhaltungFinanzen"].Rows.Count > 0)
                    return buchfin.DsDaten.Tables["BuchhaltungFinanzen"].Rows[0];
            }
            return null;
        }

        /// <summary>
        /// Joins the three address lines, both street lines, postcode with town, and country into
        /// one multi-line header, skipping empty parts; it then recomputes the billing difference
        /// flag.
        /// </summary>
        public void RefreshPersonHeader(DataRow row, string suffix)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLineIfNotEmpty(row["Zeile1" + suffix].ToString().Trim());
            sb.AppendLineIfNotEmpty(row["Zeile2" + suffix].ToString().Trim());
            sb.AppendLineIfNotEmpty(row["Zeile3" + suffix].ToString().Trim());
            sb.AppendLineIfNotEmpty(row["Strasse" + suffix].ToString().Trim());
            sb.AppendLineIfNotEmpty(row["Strasse2" + suffix].ToString().Trim());
            sb.AppendLineIfNotEmpty(row["PLZ" + suffix].ToString() + " " + row["Ort" + suffix].ToString());
            sb.AppendLineIfNotEmpty(row["Land" + suffix].ToString().Trim());
            row["PersonHeader" + suffix] = sb.ToString();

            SetAddressDifferentFlag(row);
        }

        /// <summary>
        /// The flag turns true as soon as any one of the compared fields differs between main and
        /// billing; the address type is not compared, so two addresses differing only in type count
        /// as the same.
        /// </summary>
        public void SetAddressDifferentFlag(DataRow row)
        {
            row["PersonBillingDifferent"] =
                row.FieldI("AdressBezeichnung", "") != row.FieldI("AdressBezeichnungBilling", "") ||
                row.FieldI("Strasse", "") != row.FieldI("StrasseBilling", "") ||
                row.FieldI("Strasse2", "") != row.FieldI("Strasse2Billing", "") ||
                row.FieldI("PLZ", "") != row.FieldI("PLZBilling", "") ||
                row.FieldI("Ort", "") != row.FieldI("OrtBilling", "") ||
                row.FieldI("Bezirk", "") != row.FieldI("BezirkBilling", "") ||
                row.FieldI("Bundesland", "") != row.FieldI("BundeslandBilling", "") ||
                row.FieldI("BundeslandCode", "") != row.FieldI("BundeslandCodeBilling", "") ||
                row.FieldI("ZuHanden", "") != row.FieldI("ZuHandenBilling", "") ||
                row.FieldI("Land", "") != row.FieldI("LandBilling", "") ||
                row.FieldI("PersonName", "") != row.FieldI("PersonNameBilling", "") ||
                row.FieldI("FK_PersonContact", Guid.Empty) != row.FieldI("FK_PersonContactBilling", Guid.Empty);
        }

        /// <summary>
        /// Returns the addresses of a person straight from the PersonAdresse query; nothing is
        /// stored in DsDaten.
        /// </summary>
        public DataTable GetPersonAdressen(Guid FK_Person)
        {
            IDataAccessObject doa = getDataAccessObject("PersonAdresse");
            DataTable dt = doa.GetDaten(FK_Person.ToSelParamStr());
            return dt;
        }

        /// <summary>
        /// Returns the sorted distinct periods of current summary rows, for the overall summary (no
        /// item) or for one item, with a null period mapped to 0; rows with no period, period p and
        /// no period give [0, p].
        /// </summary>
        public int[] GetDistinctPerioden(Guid FK_QuotationItem)
        {
            if(FK_QuotationItem == Guid.Empty)
                    return (from DataRow r in DT_QuotationSummary.Select("FK_QuotationItem IS NULL", "", DataViewRowState.CurrentRows)
                            select r.FieldI("FK_Perioden", 0)).Distinct().OrderBy(i => i).ToArray();
            else
                return (from DataRow r in DT_QuotationSummary.Select(string.Format("FK_QuotationItem = '{0}'", FK_QuotationItem),
                            "", DataViewRowState.CurrentRows)
                        select r.FieldI("FK_Perioden", 0)).Distinct().OrderBy(i => i).ToArray();
        }

        /// <summary>
        /// Returns the sorted distinct VAT rates of non-optional billing items; a null rate is
        /// taken as zero.
        /// </summary>
        public decimal[] GetDistinctUstSatz()
        {
            return DT_QuotationBillingItem.Select("Optional = false and ItemType = " + ((int)QuotationBillingItemType.BillingItem).ToString(), "", DataViewRowState.CurrentRows)
                .Select(r => r.FieldI("UstSatz", Decimal.Zero)).Distinct().OrderBy(i => i).ToArray();
        }

        /// <summary>
        /// Rebuilds the stored summary rows by mark and sweep: all are marked unused, the
        /// calculator produces the current set, SetOrCreateSummary updates or adds and marks each
        /// one, and rows still unmarked are deleted before the pivot tables are rebuilt.
        /// </summary>
        public void RefreshSummaries()
        {
            var row = GetRow();
            var quotationType = (QuotationType)(byte)row["QuotationType"];

            // Used is an in-memory helper column added on first use.
            if (!DT_QuotationSummary.Columns.Contains("Used")) DT_QuotationSummary.Columns.Add("Used", typeof(bool));

            foreach (DataRow summaryRow in DT_QuotationSummary.Rows) {
                // Deleted rows are skipped because writing to a deleted row throws.
                if(summaryRow.RowState != DataRowState.Deleted)  summaryRow["Used"] = false;
            }

            var cp = new QuotationCalc.CalcSummaryParameters()
            {
                PK_Quotation = (Guid)row["PK_Quotation"],
                FK_Person = (Guid)row["FK_Person"],
                FK_Rechnungsvorlage = (Guid)row["FK_Rechnungsvorlage"],
                RundungJePos = (bool)row["RundungJePosition"],
                GesamtNetto = (decimal)row["AmountOneOff"],
                BillingItemRows = DT_QuotationBillingItem.Select("ItemType = " + ((int)QuotationBillingItemType.BillingItem).ToString(), "", DataViewRowState.CurrentRows),
                Language = row["SpracheQuot"].ToString()
            };

            quotationCalc.CalculateSummaryValues(cp);

            foreach (var r in cp.SummaryRows)
            {
                int FK_Perioden = (int)r["FK_Perioden"];
                int ID = (int)r["ID"];
                Guid PK_Quotation = (Guid)row["PK_Quotation"];
                Guid FK_QuotationItem = r.FieldI("FK_QuotationItem", Guid.Empty);
                // Period 0 from the calculator means no period and is stored as null, matching the
                // "is null" branch of SetOrCreateSummary.
                int? gFK_Perioden = (FK_Perioden == 0 ? (int?)null : FK_Perioden);

                SetOrCreateSummary(ID, PK_Quotation, FK_QuotationItem, gFK_Perioden, r["Text"].ToString(),
                    (decimal)r["Value"], r["Hint"].ToString(), (int)r["Sort"]);
            }

            // Summaries the calculator no longer produced are deleted here; new rows are Added, so
            // deleting them removes them at once.
            foreach (DataRow summaryRow in DT_QuotationSummary.Select("Used = false", "", DataViewRowState.CurrentRows)) summaryRow.Delete();

            RefreshSummaryTables();
        }

        // FK_QuotationItem == Guid.Empty -> page builds overall summary table page; else page builds data for a specific quotation item's summary table
        private void RefreshSummaryTable(DataTable dtSummaryTable, Guid FK_QuotationItem)
        {
            // alle Perioden in den Summen vorhanden (es wird eine Spalte für jede Periode im Summary Endergebnis aufgebaut)
            int[] distinctPerioden = GetDistinctPerioden(FK_QuotationItem); 

            // nur die gebrauchten Perioden merken, damit nicht mehr benötigte Spalten wieder entfernt werden
            List<string> usedColumns = new List<string>();

            // DataTable starten und erstes Feld (Bezeichnung) hinzufügen
            dtSummaryTable.BeginLoadData();
            // Rows are cleared but columns are kept; a period column is removed below only when
            // its period no longer appears.
            dtSummaryTable.Rows.Clear();

            //  DataColumn-Spalten im Table hinzufügen für allen Perioden
            foreach (int FK_Perioden in distinctPerioden)
            {
                // One decimal column per period, named "Value_" plus the period key; its caption
                // is the period name from hilPerioden, or the localized "OneOff" text for period 0
                // or an unknown period.
                string columnName = "Value_" + FK_Perioden.ToString();
                if (!dtSummaryTable.Columns.Contains(columnName))
                {
                    var column = dtSummaryTable.Columns.Add(columnName, typeof(decimal));
                    column.ExtendedProperties.Add("FK_Perioden", FK_Perioden);
                    if (FK_Perioden > 0 && DsMetaDaten.Tables["hilPerioden"].Rows.Find(FK_Perioden) != null)
                        column.Caption = DsMetaDaten.Tables["hilPerioden"].Rows.Find(FK_Perioden)["Bezeichnung"].ToString();
                    else
                        column.Caption = LocObjectStoreProvider.Instance[STR_QuotationSummaryTable].GetText("ValueOneOff", "OneOff");
                }
                usedColumns.Add(columnName);
            }

            // The columns are copied to an array first because removing columns while looping over
            // the collection throws.
            DataColumn[] cols = new DataColumn[dtSummaryTable.Columns.Count];
            dtSummaryTable.Columns.CopyTo(cols, 0);
            foreach (DataColumn col in cols)
            {
                if (col.ColumnName.StartsWith("Value_") && !usedColumns.Contains(col.ColumnName)) {
                    dtSummaryTable.Columns.Remove(col);
                }
            }

            // Pivots the summary rows: one table row per ID and Hint, with each period's value in
            // its own column; rows (ID 100, hint h, period 0, 50) and (ID 100, hint h, period p,
            // 20) become one row with Value_0 = 50 and Value_p = 20.
            if (distinctPerioden.Any())
            {
                string filter = string.Format("FK_QuotationItem IS NULL");
                if (FK_QuotationItem != Guid.Empty) filter = string.Format("FK_QuotationItem = '{0}'", FK_QuotationItem);

                foreach (DataRow summaryRow in DT_QuotationSummary.Select(filter, "", DataViewRowState.CurrentRows))
                {
                    int ID = (int)summaryRow["ID"];
                    // Hint is cast to string, so a summary row with a null Hint throws here.
                    string hint = (string)summaryRow["Hint"];
                    int FK_Perioden = summaryRow.FieldI("FK_Perioden", 0);

                    // auf der DataTable die Zeile suchen
                    DataRow row = dtSummaryTable.Select(string.Format("ID = {0} and Hint = '{1}'", ID, hint)).FirstOrDefault();
                    if (row == null)
                    {
                        // falls die Summary noch nicht in dtSummaryTable drin ist, dann hinzufügen
                        row = dtSummaryTable.NewRow();
                        row["ID"] = ID;
                        row["Hint"] = hint;
                        row["Text"] = summaryRow["Text"];
                        row["Sort"] = summaryRow["DisplayOrder"];
                        dtSummaryTable.Rows.Add(row);
                    }
                    row["Value_" + FK_Perioden.ToString()] = summaryRow["Value"];
                }
            }
            dtSummaryTable.EndLoadData();
        }

        /// <summary>
        /// Always rebuilds the overall table; the item table is rebuilt only while an item is
        /// selected through SetCurrentQuotationItemSummary.
        /// </summary>
        public void RefreshSummaryTables() {
            RefreshSummaryTable(DsDaten.Tables[STR_QuotationSummaryTable], Guid.Empty);
            if (FK_QuotationItemCurrent != Guid.Empty) RefreshSummaryTable(DsDaten.Tables[STR_QuotationCurrentSummaryTable], FK_QuotationItemCurrent);
        }

        private void SetOrCreateSummary(int ID, Guid FK_Quotation, Guid FK_QuotationItem, int? FK_Perioden, 
            string text, decimal value, string hint, int displayOrder)
        {

            // Jede Zeile hat einen einzigartigen Hint, alles andere kann! gleich sein
            // der ID wird nur zugewiesen um die sort order zu gewährleisten
            string filter = string.Format("ID = {0} and Hint = '{1}'", ID, hint);
            if (FK_QuotationItem != Guid.Empty) filter += string.Format(" and FK_QuotationItem = '{0}'", FK_QuotationItem);
            else filter += string.Format(" and FK_QuotationItem is null");
            if (FK_Perioden.HasValue) filter += string.Format(" and FK_Perioden = {0}", FK_Perioden.Value);
            else filter += string.Format(" and FK_Perioden is null");

            DataRow summaryRow = DT_QuotationSummary.Select(filter, "", DataViewRowState.CurrentRows).FirstOrDefault();

            // DisplayOrder and the keys are set only when the row is created; on later calls only
            // Text, Value and the Used mark change.
            if (summaryRow == null)
            {
                summaryRow = DT_QuotationSummary.NewRow();
                summaryRow["PK_QuotationSummary"] = GuidEx.NewCombGuid();
                summaryRow["FK_Quotation"] = FK_Quotation;
                if (FK_QuotationItem != Guid.Empty) summaryRow["FK_QuotationItem"] = FK_QuotationItem;
                summaryRow["FK_Perioden"] = FK_Perioden.HasValue ? (object)FK_Perioden.Value : DBNull.Value;
                summaryRow["ID"] = ID;
                summaryRow["DisplayOrder"] = displayOrder;
                summaryRow["Hint"] = hint;
                DT_QuotationSummary.Rows.Add(summaryRow);
            }
            
            summaryRow["Text"] = text;
            summaryRow["Value"] = value;
            summaryRow["Used"] = true;
        }

        public void RefreshQuotationLines(DataRow row, string suffix)
        {
            // The name format comes from FK_AdressArt plus the suffix, and 0 (the default branch)
            // is used when it is null.
            int FK_AdressArtModus = 0;
            if (!row.IsNull("FK_AdressArt" + suffix))
                FK_AdressArtModus = (int)row["FK_AdressArt" + suffix];

            // Without a surname the three lines are left unchanged.
            if (!string.IsNullOrEmpty(row["Nachname" + suffix].ToString()))
            {
                switch (FK_AdressArtModus)
                {
                    // Example: Titel T, Nachname N and Vorname V give "T N V" here, while the
                    // default branch gives "T V N"; case 4 gives surname then first name, case 5
                    // first name then surname.
                    case 3: //Titel Nachname Vorname
                        // Anrede
                        row["Zeile1" + suffix] = row["Anrede" + suffix].ToString();
                        // Name
                        if (string.IsNullOrEmpty(row["Titel" + suffix].ToString()))
                            row["Zeile2" + suffix] = row["Nachname" + suffix].ToString() +
                                                        " " + row["Vorname" + suffix].ToString();
                        else
                            row["Zeile2" + suffix] = row["Titel" + suffix].ToString() + " " +
                                                        row["Nachname" + suffix].ToString() + " " +
                                                        row["Vorname" + suffix].ToString();
                        // Zusatz
                        row["Zeile3" + suffix] = row["Zusatz" + suffix].ToString();
                        break;
                    case 4: //Nachname
                        row["Zeile1" + suffix] = row["Anrede" + suffix].ToString();
                        row["Zeile2" + suffix] = row["Nachname" + suffix].ToString();
                        row["Zeile3" + suffix] = row["Vorname" + suffix].ToString();
                        break;
                    case 5: //Vorname
                        row["Zeile1" + suffix] = row["Anrede" + suffix].ToString();
                        row["Zeile2" + suffix] = row["Vorname" + suffix].ToString();
                        row["Zeile3" + suffix] = row["Nachname" + suffix].ToString();
                        break;

                    default: //1 Titel Vorname Nachname
                        // Anrede
                        row["Zeile1" + suffix] = row["Anrede" + suffix].ToString();
                        // Name
                        if (string.IsNullOrEmpty(row["Titel" + suffix].ToString()))
                            row["Zeile2" + suffix] = row["Vorname" + suffix].ToString() +
                                                        " " + row["Nachname" + suffix].ToString();
                        else
                            row["Zeile2" + suffix] = row["Titel" + suffix].ToString() + " " +
                                                        row["Vorname" + suffix].ToString() + " " +
                                                        row["Nachname" + suffix].ToString();
                        // Zusatz
                        row["Zeile3" + suffix] = row["Zusatz" + suffix].ToString();
                        break;
                }
            }
        }

        public void RefreshOutline()
        {
            // Renumbers the billing items of every current quotation item.
            foreach (var row in DT_QuotationItem.Select("", "", DataViewRowState.CurrentRows))
            {
                RefreshOutline((Guid)row["PK_QuotationItem"]);
            }
        }

        public void RefreshOutline(Guid PK_QuotationItem)
        {
            // Rows come in DisplayOrder and are numbered from top to bottom; each row's number
            // depends on rows above it that were renumbered earlier in the same loop.
            var rows = GetQuotationBillingItemRows(PK_QuotationItem).ToList();
            foreach (var row in rows) RefreshOutline(rows, row);
        }

        public void RefreshOutline(List<DataRow> rows, DataRow row)
        {
            // Walks back from the row to the nearest row with the same or a smaller indentation
            // and takes its outline; a deeper row in between is passed over.
            int index = rows.IndexOf(row);
            int ind = GetIndentation(row);
            string prevOutline = "0";
            int prevInd = 0;

            for (int i = index - 1; i >= 0; i--)
            {
                DataRow prevRow = rows[i];
                int indent = GetIndentation(prevRow);
                prevOutline = prevRow["Outline"].ToString();
                prevInd = indent;
                if (indent <= ind) break;
            }

            string[] outlines = prevOutline.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            // Same level: the last part is incremented; deeper level: ".1" is appended to the
            // parent's outline. Example: A(0), B(1), C(1), D(0) give 1, 1.1, 1.2, 2; the first row
            // starts from "0" at level 0 and becomes 1.
            if (ind == prevInd)
            {
                int num = Convert.ToInt32(outlines[outlines.Length - 1]) + 1;
                if (ind == 0) row["Outline"] = num.ToString();
                else row["Outline"] = string.Join(".", outlines, 0, ind) + "." + num.ToString();
            }
            else
            {
                row["Outline"] = string.Join(".", outlines, 0, prevInd + 1) + ".1";
            }
        }

        /// <summary>
        /// Returns the current billing items of one quotation item, sorted by DisplayOrder.
        /// </summary>
        public DataRow[] GetQuotationBillingItemRows(Guid FK_QuotationItem)
        {
            return DT_QuotationBillingItem.Select(string.Format("FK_QuotationItem = '{0}'", FK_QuotationItem), "DisplayOrder", DataViewRowState.CurrentRows);
        }

        /// <summary>
        /// Filters and sorts the default view of the billing items, so controls bound to it show
        /// one item's rows in display order.
        /// </summary>
        public void SetQuotationBillingItemFilter(Guid FK_QuotationItem)
        {
            DT_QuotationBillingItem.DefaultView.RowFilter = string.Format("FK_QuotationItem = '{0}'", FK_QuotationItem);
            DT_QuotationBillingItem.DefaultView.Sort = "DisplayOrder";
        }

        /// <summary>
        /// Reloads the customer article prices for the quotation's person and client on every call
        /// and returns the row for the article, or null.
        /// </summary>
        public DataRow GetKundenArtikel(Guid FK_Artikel)
        {
            DataRow row = GetRow();
            addDsTable(STR_KundenArtikelPreis, STR_KundenArtikelPreis, true, false,
                row["FK_Person"].ToString(), row["FK_ClientQ"].ToString(), "0");
            DataRow[] rows = DsDaten.Tables[STR_KundenArtikelPreis].Select(string.Format("FK_Artikel = '{0}'", FK_Artikel));
            if (rows.Length == 0) return null;
            else return rows[0];
        }

        /// <summary>
        /// Counts only current rows, so a file row that was deleted does not block adding the same
        /// document again.
        /// </summary>
        public bool HasQuotationFile(Guid PK_Document)
        {
            return DT_QuotationFile.Select(string.Format("FK_Document = '{0}'", PK_Document), "", DataViewRowState.CurrentRows).Length > 0;
        }

        public DataRow CreateQuotationFile(Guid PK_Document, bool deleted)
        {
            // A document already linked returns null instead of a second file row.
            if (HasQuotationFile(PK_Document)) return null;

            DataRow row = DT_QuotationFile.NewRow();
            row["PK_QuotationFile"] = GuidEx.NewCombGuid();
            row["FK_Quotation"] = GetRow()["PK_Quotation"];
            row["FK_Document"] = PK_Document;
            row["Version"] = 1;
            row["Del"] = deleted;

            DT_QuotationFile.Rows.Add(row);
            return row;
        }

        public bool HasAuditedEntity(Guid FK_Person)
        {
            return DT_QuotationAuditedEntity.Select(string.Format("FK_Person = '{0}'", FK_Person), "", DataViewRowState.CurrentRows).Length > 0;
        }

        /// <summary>
        /// Returns null when the person is already an audited entity; otherwise stores numbers,
        /// full name and, when there is a standard address, its street, postcode, town, country and
        /// state.
        /// </summary>
        public DataRow CreateAuditedEntity(PersonUtility person)
        {
            if (HasAuditedEntity(person.PK_PersonGuid)) return null;

            DataRow rowAE = DT_QuotationAuditedEntity.NewRow();
            rowAE["PK_QuotationAuditedEntity"] = GuidEx.NewCombGuid();
            rowAE["FK_Quotation"] = GetRow()["PK_Quotation"];
            rowAE["FK_Person"] = person.PK_PersonGuid;
            rowAE["Nr1"] = person.Nr1;
            rowAE["Nr2"] = person.Nr2;
            rowAE["Name"] = person.FullName;

            DataRow addrRow = person.Adressen.Select("Standard = true").FirstOrDefault();
            if (addrRow != null)
            {
                rowAE["Strasse"] = addrRow["Strasse"];
                rowAE["PLZ"] = addrRow["PLZ"];
                rowAE["Ort"] = addrRow["Ort"];
                rowAE["Land"] = addrRow["Land"];
                rowAE["Bundesland"] = addrRow["Bundesland"];
                rowAE["BundeslandCode"] = addrRow["BundeslandCode"];
            }

            DT_QuotationAuditedEntity.Rows.Add(rowAE);
            return rowAE;
        }

        /// <summary>
        /// New row at the end of the item: DisplayOrder is the item's highest plus one (1, 2, 5
        /// give 6; no rows give 1). BillingItem rows start with zero VAT, discounts and net; every
        /// other type gets nulls there.
        /// </summary>
        public DataRow CreateBillingItem(Guid FK_QuotationItem, QuotationBillingItemType itemType)
        {
            DataRow row = DT_QuotationBillingItem.NewRow();
            row["PK_QuotationBillingItem"] = GuidEx.NewCombGuid();
            // FK_Quotation is set to Guid.Empty here, not to the quotation's key.
            row["FK_Quotation"] = Guid.Empty;
            row["FK_QuotationItem"] = FK_QuotationItem;
            row["ItemType"] = itemType;
            row["DisplayOrder"] = GetMaxDisplayOrder(DT_QuotationBillingItem, 
                string.Format("FK_QuotationItem = '{0}'",FK_QuotationItem), "DisplayOrder") + 1;
            row["Indentation"] = 0;
            row["IsRabattAbs"] = false;

            row["SelectedForReport"] = true;

            if (itemType == QuotationBillingItemType.BillingItem)
            {
                row["UstSatz"] = 0;
                row["Rabatt"] = 0;
                row["RabattAbs"] = 0;
                row["GesamtNetto"] = 0;
            }
            else
            {
                row["UstSatz"] = DBNull.Value;
                row["Rabatt"] = DBNull.Value;
                row["RabattAbs"] = DBNull.Value;
                row["GesamtNetto"] = DBNull.Value;
            }

            row["InvoiceFinished"] = false;

            DT_QuotationBillingItem.Rows.Add(row);
            return row;
        }

        /// <summary>
        /// Appends a template's items to the current quotation: each item is recreated at the end,
        /// BillingItem rows are imported from the article master (tiers included, no restriction
        /// check), other rows are created empty, and texts, quantities and periods are copied from
        /// the template.
        /// </summary>
        public void CreateComposeDataFromTemplate(Guid PK_Quotation)
        {
            Quotation templ = new Quotation();
            templ.Load(PK_Quotation);

            foreach (DataRow itemRow in templ.DT_QuotationItem.Select("", "DisplayOrder"))
            {
                // create QuotationItem
                DataRow newItemRow = CreateItem((QuotationItemType)(byte)itemRow["QuotationItemType"], itemRow["Subject"].ToString());
                newItemRow["DisplayOrder"] = GetMaxDisplayOrder(DT_QuotationItem, "", "DisplayOrder") + 1;

                Guid PK_QuotationItem = (Guid)newItemRow["PK_QuotationItem"];
                string filter = string.Format("FK_QuotationItem = '{0}'", itemRow["PK_QuotationItem"]);

                //import all Billingitems of the QuotationItem
                foreach (DataRow itemDetailRow in templ.DT_QuotationBillingItem.Select(filter, "DisplayOrder"))
                {
                    QuotationBillingItemType bt = (QuotationBillingItemType)(byte)itemDetailRow["ItemType"];

                    DataRow newItemDetailRow = null;
                    if (bt == QuotationBillingItemType.BillingItem)
                    {
                        newItemDetailRow = ImportArtikel(PK_QuotationItem, QuotationBillingItemType.BillingItem, (Guid)itemDetailRow["FK_Artikel"], false, null);
                    }
                    else
                    {
                        newItemDetailRow = CreateBillingItem(PK_QuotationItem, (QuotationBillingItemType)(byte)itemDetailRow["ItemType"]);
                    }

                    // import texts 
                    newItemDetailRow["ItemID"] = itemDetailRow["ItemID"];
                    newItemDetailRow["ItemName"] = itemDetailRow["ItemName"];
                    newItemDetailRow["Outline"] = itemDetailRow["Outline"];
                    newItemDetailRow["Optional"] = itemDetailRow["Optional"];
                    newItemDetailRow["Indentation"] = itemDetailRow["Indentation"];
                    // The template's DisplayOrder overrides the end position that
                    // CreateBillingItem gave the new row.
                    newItemDetailRow["DisplayOrder"] = itemDetailRow["DisplayOrder"];
                    newItemDetailRow["Beschreibung"] = itemDetailRow["Beschreibung"];
                    newItemDetailRow["BeschreibungText"] = itemDetailRow["BeschreibungText"];
                    newItemDetailRow["BeschreibungResolved"] = itemDetailRow["BeschreibungResolved"];
                    newItemDetailRow["FK_Abrechnungsart"] = itemDetailRow["FK_Abrechnungsart"];
                    newItemDetailRow["FK_Perioden"] = itemDetailRow["FK_Perioden"];
                    newItemDetailRow["FK_Kostenart"] = itemDetailRow["FK_Kostenart"];
                    newItemDetailRow["Menge"] = itemDetailRow["Menge"];
                    newItemDetailRow["MengeBasis"] = itemDetailRow["MengeBasis"];

                    // reset rabatt 
                    newItemDetailRow["Rabatt"] = 0;
                    newItemDetailRow["RabattAbs"] = 0;
                    newItemDetailRow["IsRabattAbs"] = false;

                    if (bt == QuotationBillingItemType.BillingItem)
                    {
                        var kunArtikel = GetKundenArtikel((Guid)itemDetailRow["FK_Artikel"]);
                        if (kunArtikel != null)
                        {
                            newItemDetailRow["Rabatt"] = kunArtikel["Prozent"];
                            newItemDetailRow["RabattAbs"] = 0;
                            newItemDetailRow["IsRabattAbs"] = false;
                        }
                        else
                        {
                            // import rabatt 
                            newItemDetailRow["Rabatt"] = itemDetailRow["Rabatt"];
                            newItemDetailRow["RabattAbs"] = itemDetailRow["RabattAbs"];
                            newItemDetailRow["IsRabattAbs"] = itemDetailRow["IsRabattAbs"];
                        }

                        //import price 
                        RefreshPriceValues(newItemDetailRow, "gesamtnetto");
                    }

                }
            }
        }

        public DataRow CreateItem(QuotationItemType itemType, string displayText)
        {
            // The item belongs to the first Quotation row and goes to the end of the display
            // order.
            DataRow row = DT_QuotationItem.NewRow();
            row["Subject"] = displayText;
            row["PK_QuotationItem"] = GuidEx.NewCombGuid();
            row["FK_Quotation"] = DT_Quotation.Rows[0]["PK_Quotation"];
            row["QuotationItemType"] = itemType;
            row["DisplayOrder"] = GetMaxDisplayOrder(DT_QuotationItem, "", "DisplayOrder") + 1;

            DT_QuotationItem.Rows.Add(row);
            return row;
        }


        /// <summary>
        /// Returns the VAT rate of the article for the invoice kind from the first result cell, or
        /// zero when the query returns no row.
        /// </summary>
        private decimal GetArtikelUstSatz(Guid FK_Artikel, int FK_Rechnungsart)
        {
            IDataAccessObject doa = getDataAccessObject("ArtikelUStSatz");
            DataTable dt = doa.GetDaten(new string[] { FK_Artikel.ToSelParamStr(), FK_Rechnungsart.ToString() });
            if (dt.Rows.Count > 0) return (decimal)dt.Rows[0][0];
            else return Decimal.Zero;
        }

        /// <summary>
        /// Merges file rows freshly read from the database: unknown rows are imported, known rows
        /// take the new Version and history link and are accepted so they stay unchanged.
        /// </summary>
        public void RefreshQuotationFiles()
        {
            Guid pkQuotation = (Guid)GetRow()["PK_Quotation"];
            IDataAccessObject doa = getDataAccessObject(STR_QuotationFile);
            DataTable dt = doa.GetDaten(pkQuotation.ToSelParamStr());
            foreach (DataRow src in dt.Rows)
            {
                DataRow dest = DT_QuotationFile.Rows.Find(src["PK_QuotationFile"]);
                if(dest == null)
                    DT_QuotationFile.ImportRow(src);
                else
                {
                    dest["Version"] = src["Version"];
                    dest["FK_DocumentHistory"] = src["FK_DocumentHistory"];
                    dest.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Returns the first current item of the non-repeated charging type, or null.
        /// </summary>
        public DataRow GetNonRepeatedChargingTable()
        {
            var filteredRows = DT_QuotationItem.Select(string.Format("QuotationItemType = {0}", (int)QuotationItemType.NonRepeatedCharging),
            "", DataViewRowState.CurrentRows);
            if (!filteredRows.Any()) return null;
            else return filteredRows.First();
        }

        /// <summary>
        /// Creates the item only when none exists, named by the localized text with "Non Repeated
        /// charging" as fallback.
        /// </summary>
        public DataRow AddOrGetNonRepeatedChargingTable()
        {
            DataRow table = GetNonRepeatedChargingTable();

            if (table == null)
            {
                string name = base.LocObjectStore[STR_QuotationItem].GetText("NonRepeatedChargingTableName", "Non Repeated charging");
                return CreateItem(QuotationItemType.NonRepeatedCharging, name);
            }

            else
            { 
                return table; 
            }
        }

        /// <summary>
        /// Deletes only the first matching item; its billing items follow through the cascade
        /// delete rule set in SetDefaults.
        /// </summary>
        public void RemoveNonRepeatedChargingTable()
        {
            var filteredRows = DT_QuotationItem.Select(string.Format("QuotationItemType = {0}", (int)QuotationItemType.NonRepeatedCharging),
            "", DataViewRowState.CurrentRows);

            if (filteredRows.Any()) filteredRows.First().Delete();
        }

        /// <summary>
        /// The special item exists exactly while at least one current billing item has
        /// Mehrfachverrechnung set to false; rows where the column is null do not match the filter.
        /// </summary>
        public void RefreshNonRepeatedChargingTables()
        {
            var filterResults = DT_QuotationBillingItem.Select("Mehrfachverrechnung = false", 
               "", DataViewRowState.CurrentRows);

            if (filterResults.Any()) {
                //non = non repeated charging
                AddOrGetNonRepeatedChargingTable();
            }
                
            else
            {
                RemoveNonRepeatedChargingTable();
            }
        }

        /// <summary>
        /// Reads the VAT rate anew for every current billing item with one query each, using the
        /// quotation's invoice kind.
        /// </summary>
        public void RefreshArtikelUStSatz()
        {
            DataRow row = GetRow();

            foreach (DataRow itemRow in DT_QuotationBillingItem.Select("ItemType = " + ((int)QuotationBillingItemType.BillingItem).ToString(), "", DataViewRowState.CurrentRows))
            {
                itemRow["UStSatz"] = GetArtikelUstSatz((Guid)itemRow["FK_Artikel"], (int)row["FK_Rechnungsart"]);
            }
        }

        /// <summary>
        /// Returns the articles linked to a discount article where the link flag JaNein is true.
        /// </summary>
        public List<Guid> GetDiscountItems(Guid FK_Artikel)
        {
            IDataAccessObject doa = getDataAccessObject("ArtikelZuRabattArtikel");
            DataTable dt = doa.GetDaten(new string[] { FK_Artikel.ToString(), "-1" });
            return dt.Select("JaNein = true").Select(dr => (Guid)dr["FK_Artikel"]).ToList();
        }

        /// <summary>
        /// Kinds 12 and 21 are the discount kinds; the code comment in RefreshPriceValues names 21
        /// as DISKONT_TIERED_FIXED_PRICE.
        /// </summary>
        public bool GetIsDiscountBillingItem(int berechnungsart) {
            return (berechnungsart == 12 || berechnungsart == 21);
        }

        /// <summary>
        /// Sums sumField over the rows whose article is in the list, skipping rows without an
        /// article; list {A, B} over A 100, B 50, C 30 gives 150. A row in the list with a null
        /// sumField throws on the cast.
        /// </summary>
        public decimal GetSumGesamtNettoQuotation(Guid FK_Artikel, List<Guid> rabattArtikel,
            IEnumerable<DataRow> rowTable = null, string sumField = "GesamtNetto")
        {
            if (rowTable == null) rowTable = DT_QuotationBillingItem.Select();
            return rowTable.Where(dr => !dr.IsNull("FK_Artikel") && rabattArtikel.Contains((Guid)dr["FK_Artikel"])).Sum(dr => (decimal)dr[sumField]);
        }

        /// <summary>
        /// Overwrites the row's article data from the current article master and re-prices it with
        /// "all"; the existing price tier rows are not deleted first.
        /// </summary>
        public void RestoreArtikel(DataRow row)
        {

            Guid PK_Artikel = (Guid)row["FK_Artikel"];
            DataRow quotationRow = GetRow();
            DataRow artikelRow = GetArtikelRow(PK_Artikel);

            ImportArtikelData(row, quotationRow, artikelRow);
        }
        #region Import Audited Entites

        public bool HasAuditedEntitiesToImport(Guid FK_AuditProject)
        {
            // True when at least one collective order is linked to the audit project.
            IDataAccessObject doa = getDataAccessObject("AuditProjectZuKonzertsammelauftrag");
            DataTable dt = doa.GetDaten(FK_AuditProject.ToString());
            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// For each collective order of the project: the organiser is added, then every facility
        /// person marked Vorschlag; CreateAuditedEntity skips people already listed.
        /// </summary>
        public void ImportAuditedEntities(Guid FK_AuditProject)
        {
            IDataAccessObject doaAPZKZA = getDataAccessObject("AuditProjectZuKonzertsammelauftrag");
            IDataAccessObject doaFZPZKZA = getDataAccessObject("FacilityZuPersonZuKZA");

            DataTable dtAPZKZA = doaAPZKZA.GetDaten(FK_AuditProject.ToString());
            foreach (DataRow apzkzaRow in dtAPZKZA.Rows)
            {
                Guid FK_KZA = (Guid)apzkzaRow["FK_Konzertsammelauftrag"];
                Guid FK_Kunde = (Guid)apzkzaRow["FK_Kunde"];

                // Festival Organisator
                CreateAuditedEntity(new PersonUtility((Guid)apzkzaRow["FK_Person"]));

                // Person/Facility
                DataTable dtFZPZKA = doaFZPZKZA.GetDaten(new string[] { FK_KZA.ToString(), FK_Kunde.ToString() });
                foreach (DataRow fzpzkazaRow in dtFZPZKA.Rows)
                {
                    // die Person rausnehmen welche im KZA nicht als Vorschlag markiert ist
                    if ((bool)fzpzkazaRow["Vorschlag"])
                    {
                        CreateAuditedEntity(new PersonUtility((Guid)fzpzkazaRow["FK_PersonFacility"]));
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Asks the validity query whether the article may be billed for the quotation's person,
        /// currency, country and state; the query must return a row.
        /// </summary>
        public bool CheckCanImportArtikel(Guid FK_Artikel)
        {
            var doa = getDataAccessObject("QuotationBillingItemValid");
            var row = GetRow();
            string waehrung = row["Waehrung"].ToString();
            string land = row["Land"].ToString();
            string bundesland = row["Bundesland"].ToString();
            Guid FK_Person = (Guid)row["FK_Person"];

            DataTable dtResult = doa.GetDaten(new string[] {  FK_Artikel.ToString(), FK_Person.ToString(), waehrung, land, bundesland });
            return (bool)dtResult.Rows[0][0];
        }

        public DataRow ImportArtikel(Guid PK_QuotationItem, QuotationBillingItemType itemType, Guid FK_Artikel, bool checkRestrictions = false, DataRow artikelRow = null)
        {
            DataRow quotationRow = GetRow();

            if (checkRestrictions)
            {
                // With the check enabled, an article that is not allowed returns null and nothing
                // is added.
                if (!CheckCanImportArtikel(FK_Artikel)) return null;
            }

            if (artikelRow == null) artikelRow = GetArtikelRow(FK_Artikel);

            DataRow row = CreateBillingItem(PK_QuotationItem, itemType);
            Guid PK_QuotationBillingItem = (Guid)row["PK_QuotationBillingItem"];

            // clear preisstaffeln 
            foreach (DataRow priceTierRow in DT_QuotationBillingItemPreisstaffel.Select(string.Format("FK_QuotationBillingItem = '{0}'", PK_QuotationBillingItem), "", DataViewRowState.CurrentRows))
                priceTierRow.Delete();

            ImportArtikelData(row, quotationRow, artikelRow);
            return row;
        }

        private DataRow GetArtikelRow(Guid FK_Artikel)
        {
            IDataAccessObject doa = getDataAccessObject("ArtikelVerwaltung");

            DataTable dt = doa.GetDaten(new string[] { FK_Artikel.ToSelParamStr() });
            DataRow artikelRow = dt.Rows[0];
            return artikelRow;
        }

        private void ImportArtikelData(DataRow row, DataRow quotationRow, DataRow artikelRow)
        {
            // Fills a billing item from an article row: localized name in the quotation language,
            // number, unit, cost, list price, period, kinds, VAT for the invoice kind and pricing
            // flags, then quantity, customer price, description and tiers, and finally a full
            // price calculation.
            string sprache = quotationRow["SpracheQuot"].ToString();
            Mehrsprachigkeit mehrsprachigkeit = new Mehrsprachigkeit();
            mehrsprachigkeit.GetDaten(new string[] { artikelRow["PK_Artikel"].ToString(), ((int)Mehrsprachigkeit.LocalisierungsartEnum.ArtikelBezeichnung).ToString() });

            row["FK_Artikel"] = artikelRow["PK_Artikel"];
            row["ItemName"] = mehrsprachigkeit.GetText(sprache, artikelRow["Artikel"].ToString());
            row["ItemID"] = artikelRow["Nummer"];
            row["FK_Einheit"] = artikelRow["FK_Einheit"];
            row["Kosten"] = artikelRow["Kosten"];
            row["ListenPreis"] = artikelRow["Preis"];
            row["FK_Perioden"] = artikelRow["FK_Perioden"];
            row["FK_Abrechnungsart"] = artikelRow["FK_Abrechnungsart"];
            row["FK_Kostenart"] = artikelRow["FK_Kostenart"];
            row["FK_UStGruppe"] = artikelRow["FK_UStGruppe"];
            row["UStSatz"] = GetArtikelUstSatz( (Guid) artikelRow["PK_Artikel"], (int)quotationRow["FK_Rechnungsart"] );

            row["Degression"] = !artikelRow.IsNull("Degression") && (bool)artikelRow["Degression"];
            row["FK_BerechnungsArt"] = artikelRow["FK_BerechnungsArt"];
            row["RundungsdifferenzArtikel"] = false;
            row["GrosskundenRabatt"] = artikelRow["GrosskundenRabatt"];
            row["MinMenge"] = artikelRow["MinMenge"];
            row["MaxMenge"] = artikelRow["MaxMenge"];
            row["DiskontArtikel"] = artikelRow["DiskontArtikel"];
            row["TieredFixedPrice"] = artikelRow["TieredFixedPrice"];
            row["Mehrfachverrechnung"] = artikelRow["Mehrfachverrechnung"];

            row["Optional"] = false;

            // The timestamp is set only when empty, so RestoreArtikel keeps the original one; the
            // calculator receives it.
            if (row.IsNull("Timestamp")) row["Timestamp"] = DateTime.Now;

            decimal menge = 1.0m;
            decimal kundenPreis = 0m;
            // Kind 12: quantity 1 and customer price equal to the summed net of current items of
            // any other kind than the two discount kinds (items at 100 and 40 give 140), with the
            // article's percentage as discount.
            if (ConvertEx.ToInt32(row["FK_BerechnungsArt"]) == 12)
            {
                row["Menge"] = 1;
                row["MengeBasis"] = 1;
                row["KundenPreis"] = DT_QuotationBillingItem
                    .Select(string.Format("FK_Berechnungsart <> {0} and FK_Berechnungsart <> {1}", (int)QuotationCalc.BerechnungsArt.DISKONT, (int)QuotationCalc.BerechnungsArt.DISKONT_TIERED_FIXED_PRICE), "", DataViewRowState.CurrentRows)
                    .Sum(dr => (decimal)dr["GesamtNetto"]);
                row["Rabatt"] = artikelRow["ProzentVerrechnetVonMenge"];
                row["RabattAbs"] = 0;
            }
            else
            {
                // Any other kind: quantity and quantity basis come from the total quantity the
                // person ordered of the article, and the customer price starts at 0.
                GetBillingItemAmoundAndPrice((Guid)quotationRow["FK_Person"], (Guid)artikelRow["PK_Artikel"], out menge, out kundenPreis);
                row["Menge"] = menge;
                row["MengeBasis"] = menge;
                row["KundenPreis"] = 0;
                row["Rabatt"] = 0;
                row["RabattAbs"] = 0;
            }

            // The description comes from the article's text template in the quotation language;
            // when that gives nothing, the article's own description is used.
            row["Beschreibung"] = DBNull.Value;
            if (!artikelRow.IsNull("FK_VorlagenBeschreibung"))
            {
                Guid FK_Vorlage = (Guid)artikelRow["FK_VorlagenBeschreibung"];
                row["Beschreibung"] = GetArtikelBeschreibung(FK_Vorlage, sprache);
            }

            //Beschreibung über die Artikelberschreibung holen
            //Enthält sie einen Wert dann bei nicht setzen über artikelvorlage
            if (String.IsNullOrEmpty(row["Beschreibung"].ToString()))
            {
                if (!String.IsNullOrEmpty(artikelRow["Beschreibung"].ToString()))
                {
                    row["Beschreibung"] = artikelRow["Beschreibung"].ToString();
                }
            }




            // Tiers must exist before the "all" refresh, which reads them as the price scale.
            ImportArtikelPreisStaffel((Guid)row["PK_QuotationBillingItem"], artikelRow);
            RefreshPriceValues(row, "all");
        }

        public DataRow CreatePreisStaffel(Guid FK_QuotationBillingItem)
        {
            DataRow row = DT_QuotationBillingItemPreisstaffel.NewRow();
            row["PK_QuotationBillingItemPreisStaffel"] = GuidEx.NewCombGuid();
            row["FK_QuotationBillingItem"] = FK_QuotationBillingItem;
            DT_QuotationBillingItemPreisstaffel.Rows.Add(row);
            return row;
        }

        public void ImportArtikelPreisStaffel(Guid FK_QuotationBillingItem, DataRow artikelRow)
        {
            // Copies every price tier of the article; PreisEHOriginal keeps the master price
            // beside PreisEH, and each copy starts unused with quantity 0.
            IDataAccessObject doa = getDataAccessObject("Preisstaffel");
            DataTable dt = doa.GetDaten(new string[] { artikelRow["PK_Artikel"].ToString() });
            foreach (DataRow srcRow in dt.Rows)
            {
                DataRow row = DT_QuotationBillingItemPreisstaffel.NewRow();
                row["PK_QuotationBillingItemPreisStaffel"] = GuidEx.NewCombGuid();
                row["FK_QuotationBillingItem"] = FK_QuotationBillingItem;
                row["FK_ArtikelPreisstaffel"] = srcRow["PK_ArtikelPreisstaffel"];
                row["Bezeichnung"] = srcRow["Bezeichnung"];
                row["VonMenge"] = srcRow["VonMenge"];
                row["BisMenge"] = srcRow["BisMenge"];
                row["PreisEH"] = srcRow["PreisEH"];
                row["PreisEHOriginal"] = srcRow["PreisEH"];
                row["Used"] = false;
                row["Menge"] = 0;
                DT_QuotationBillingItemPreisstaffel.Rows.Add(row);
            }
        }

        /// <summary>
        /// Calculates a discount item's net for the create-invoice dialog: prices and discounts
        /// come from the stored billing item, while quantity and base amount come from the dialog
        /// rows marked Selected, using their InvoiceAmount values.
        /// </summary>
        public decimal GetCreateInvoiceDiscount(DataRow discountRow, DataTable createInvoiceRows)
        {
            DataRow row = DT_QuotationBillingItem.Rows.Find(discountRow["PK_QuotationBillingItem"]);

            bool TieredFixedPrice = !row.IsNull("TieredFixedPrice") && (bool)row["TieredFixedPrice"];
            int berechnungsArt = (int)row["FK_Berechnungsart"];

            var rabattArtikel = new List<Guid>();
            if(GetIsDiscountBillingItem(berechnungsArt)) rabattArtikel = GetDiscountItems((Guid)row["FK_Artikel"]);

            // Kind 21 counts the selected dialog rows of other kinds whose article is in the
            // discount list (selected articles A, A, C with list {A} give 2) and writes that count
            // to InvoiceQuantity and Menge.
            if (berechnungsArt == 21)
            {
                int count = createInvoiceRows.Select(string.Format("Selected = true and FK_BerechnungsArt <> {0}",(int)QuotationCalc.BerechnungsArt.DISKONT_TIERED_FIXED_PRICE), "", DataViewRowState.CurrentRows)
                    .Where(dr => rabattArtikel.Contains((Guid)dr["FK_Artikel"])).Count();
                discountRow["InvoiceQuantity"] = (decimal)count;
                discountRow["Menge"] = (decimal)count;
            }
            

            // No price tiers are passed, and both price and discount are recalculated.
            var cp = new QuotationCalc.CalcParameters()
            {
                Degression = (bool)row["Degression"],
                FK_Person = (Guid)GetRow()["FK_Person"],
                FK_Artikel = (Guid)row["FK_Artikel"],
                KundenPreis = (decimal)row["KundenPreis"],
                Rabatt = (decimal)row["Rabatt"],
                RabattAbs = (decimal)row["RabattAbs"],
                IsRabattAbs = (bool)row["IsRabattAbs"],
                PreisStaffelRows = new DataRow[] { },
                Menge = (decimal)discountRow["Menge"],
                Timestamp = (DateTime)row["Timestamp"],
                RundungJePos = (bool)GetRow()["RundungJePosition"],
                Pauschal = (bool)row["Pauschal"],
                GesamtNettoQuotation = GetSumGesamtNettoQuotation((Guid)row["FK_Artikel"], rabattArtikel,
                createInvoiceRows.Select("Selected = true"), "InvoiceAmount"),
                FK_Berechnungsart = berechnungsArt,
                TieredFixedPrice = TieredFixedPrice,
                CalcPreis = true,
                CalcRabatt = true
            };

            quotationCalc.CalculateBillingItem(cp);
            return cp.GesamtNetto;
        }

        /// <summary>
        /// Recalculates one billing item. The source field is compared lower-case: "all" and
        /// "mengebasis" recalculate price and discount, "kundenpreis" only the discount, anything
        /// else (such as "menge" or "gesamtnetto") neither.
        /// </summary>
        public void RefreshPriceValues(DataRow row, string sourceField)
        {
            DataRow[] preisStaffelRows = DT_QuotationBillingItemPreisstaffel.Select(
                string.Format("FK_QuotationBillingItem = '{0}'", row["PK_QuotationBillingItem"]), "BisMenge", DataViewRowState.CurrentRows);

            DataRow rowQ = GetRow(); //quotation

            sourceField = sourceField.ToLower();
            bool calcPreis = sourceField == "all" || sourceField == "mengebasis";
            bool calcRabatt = (sourceField == "all" || sourceField == "mengebasis" || sourceField == "kundenpreis") ? true : false;
            bool IsRabattAbs = (sourceField == "rabattabs");



            int berechnungsArt = (int)row["FK_Berechnungsart"];
            bool TieredFixedPrice = !row.IsNull("TieredFixedPrice") && (bool)row["TieredFixedPrice"];

            var rabattArtikel = new List<Guid>();
            if (GetIsDiscountBillingItem(berechnungsArt)) rabattArtikel = GetDiscountItems((Guid)row["FK_Artikel"]);

            if (TieredFixedPrice) {
                row["Menge"] = 1; //Idee, denn für verrechnung wird menge basis = 0 gesetzt. Somit hat angebotsposition kosten 0 und rechnungspositionen die menge aus der Divisoraktion
                //weiss aber nicht, ob es so bleiben kann, da quantitybase mit 0 angezeigt wird. und im AngebotRechnungssummary hat man wenn TF angebotsposition menge 0 und etwas beim Betrag
            }
               
            // Kind 21: MengeBasis becomes the number of current BillingItem rows of other kinds
            // whose article is in the discount list, and Menge too unless the price is tiered
            // fixed; every other kind copies MengeBasis into Menge, which also replaces the 1 set
            // just above.
            if (berechnungsArt == 21) //DISKONT_TIERED_FIXED_PRICE: Menge: Es wird die selbe Menge verwendet, welche bei der Ramschaktion gefunden wird!
            { 
                int count = DT_QuotationBillingItem.Select(string.Format("FK_BerechnungsArt <> {0} and ItemType = ", (int)QuotationCalc.BerechnungsArt.DISKONT_TIERED_FIXED_PRICE) + ((int)QuotationBillingItemType.BillingItem).ToString(), "", DataViewRowState.CurrentRows)
                    .Where(dr => rabattArtikel.Contains((Guid)dr["FK_Artikel"])).Count();
                row["MengeBasis"] = (decimal)count;
                if (!TieredFixedPrice)
                {
                    row["Menge"] = (decimal)count;
                }
            }
            else row["Menge"] = row["MengeBasis"];

            // Null fields become 0 or false; the calculator gets MengeBasis as its quantity and,
            // for discount items, the summed net of the linked articles (0 for other items, as
            // their list is empty).
            var cp = new QuotationCalc.CalcParameters()
            {
                FK_Person = (Guid)GetRow()["FK_Person"],
                FK_Artikel = (Guid)row["FK_Artikel"],
                Degression = !row.IsNull("Degression") && (bool)row["Degression"],
                KundenPreis = row.IsNull("KundenPreis") ? 0 : (decimal)row["KundenPreis"],
                Rabatt = row.IsNull("Rabatt") ? 0 : (decimal)row["Rabatt"],
                RabattAbs = row.IsNull("RabattAbs") ? 0 : (decimal)row["RabattAbs"],
                IsRabattAbs = !row.IsNull("IsRabattAbs") && (bool)row["IsRabattAbs"],
                PreisStaffelRows = preisStaffelRows,
                Menge = row.IsNull("MengeBasis") ? 0 : (decimal)row["MengeBasis"],
                Timestamp = (DateTime)row["Timestamp"],
                RundungJePos = (!rowQ.IsNull("RundungJePosition") && (bool)rowQ["RundungJePosition"]),
                Pauschal = (!row.IsNull("Pauschal") && (bool)row["Pauschal"]),
                GesamtNettoQuotation = GetSumGesamtNettoQuotation((Guid)row["FK_Artikel"], rabattArtikel),
                FK_Berechnungsart = row.IsNull("FK_Berechnungsart") ? 0 : (int)row["FK_Berechnungsart"],
                TieredFixedPrice = TieredFixedPrice,
                CalcPreis = calcPreis,
                CalcRabatt = calcRabatt
            };

            quotationCalc.CalculateBillingItem(cp);

            // The customer price is written back only when it was recalculated; discounts, loyalty
            // discount and net amount are always taken from the calculator.
            if (calcPreis) row["KundenPreis"] = cp.KundenPreis;
            row["Rabatt"] = cp.Rabatt;
            row["RabattAbs"] = cp.RabattAbs;
            row["IsRabattAbs"] = cp.IsRabattAbs;
            row["TreueRabatt"] = cp.TreueRabatt;
            row["GesamtNetto"] = cp.GesamtNetto;
        }

        public void IndentItem(DataRow row)
        {
            // No upper limit here; callers check CanIndentItem first.
            row["Indentation"] = (int)row["Indentation"] + 1;
        }

        public bool CanOutdentItem(DataRow row)
        {
            int currentIndent = (int)row["Indentation"];
            return (currentIndent > 0);
        }

        /// <summary>
        /// A row may be indented only when it is not first, is at level 0, and the row above is at
        /// least at its level; previous 0 and current 0 give true, current 1 gives false.
        /// </summary>
        public bool CanIndentItem(DataRow[] rows, DataRow row)
        {
            List<DataRow> list = rows.ToList();
            int index = list.IndexOf(row);
            if (index == 0) return false; // erstes Element kann nicht einrücken

            int indDiff = (int)list[index - 1]["Indentation"];
            int indCurrent = (int)row["Indentation"];

            return (indCurrent < 1 && indCurrent <= indDiff);
        }

        public void OutdentItem(DataRow row)
        {
            int currentIndent = (int)row["Indentation"];
            if (currentIndent == 0) return;
            row["Indentation"] = currentIndent - 1;
        }

        // Item oben einfügen, Indentation des Items, welches verschoben wird wird übernommen
        // es wird zum nächsten Item über dem aktuellen gesucht mit derselben Indentation
        public bool CanMoveUp(DataRow row, string filter)
        {
            // Row positions come from the current rows of the row's table under the filter, in
            // DisplayOrder, so the row must match the filter.
            List<DataRow> list = new List<DataRow>(GetDisplayOrderRows(row.Table, filter));

            int index = list.IndexOf(row);
            if (index == 0) return false; // erstes Element kann nicht hoch geschoben werden

            int indCurrent = GetIndentation(row);

            // The target is the nearest row above at the same level; a shallower row on the way
            // ends the search with no target.
            DataRow target = FindMoveTarget(list, index, indCurrent, -1);

            return target != null;
        }

        public void MoveUp(DataRow row, string filter)
        {
            List<DataRow> list = new List<DataRow>(GetDisplayOrderRows(row.Table, filter));

            int index = list.IndexOf(row);
            int indCurrent = GetIndentation(row);

            // Moving up is done as moving the target down past this row and its children, which
            // gives the same order.
            DataRow target = FindMoveTarget(list, index, indCurrent, -1);

            if (target != null)
            {
                MoveDown(target, filter);
            }
        }

        // Item unten einfügen, Indentation des Items, welches verschoben wird wird übernommen
        // es wird zum nächsten Item unter dem aktuellen gesucht mit derselben Indentation
        public bool CanMoveDown(DataRow row, string filter)
        {
            List<DataRow> list = new List<DataRow>(GetDisplayOrderRows(row.Table, filter));

            int index = list.IndexOf(row);
            if (index == list.Count - 1) return false; // letztes Element kann nicht runter geschoben werden

            int indCurrent = GetIndentation(row);

            DataRow target = FindMoveTarget(list, index, indCurrent, 1);

            return target != null;
        }

        public void MoveDown(DataRow row, string filter)
        {
            // Moves the row and its deeper children below the next row of the same level and that
            // row's children, then renumbers DisplayOrder 1..n. Example: A(0), a1(1), B(0), b1(1),
            // C(0) with A moved becomes B, b1, A, a1, C.
            List<DataRow> list = new List<DataRow>(GetDisplayOrderRows(row.Table, filter));

            int index = list.IndexOf(row);
            int indCurrent = GetIndentation(row);

            DataRow target = FindMoveTarget(list, index, indCurrent, 1);

            if (target != null)
            {
                DataRow[] move = GetRowWithChildren(list, index);
                foreach (DataRow r in move)
                {
                    list.Remove(r);
                }

                int indexTarget = list.IndexOf(target);
                DataRow[] rowsTarget = GetRowWithChildren(list, indexTarget);
                indexTarget += rowsTarget.Length;

                list.InsertRange(indexTarget, move);

                for (int i = 0; i < list.Count; i++)
                {
                    int displayOrder = (int)list[i]["DisplayOrder"];
                    // Only orders that differ are written, so rows already in place keep their row
                    // state.
                    if (displayOrder != i + 1) list[i]["DisplayOrder"] = i + 1;
                }
            }
        }

        private int GetIndentation(DataRow row)
        {
            // Tables without an Indentation column treat every row as level 0.
            if (row.Table.Columns.Contains("Indentation"))
                return (int)row["Indentation"];
            else
                return 0;
        }

        /// <summary>
        /// Collects the row and every following row that is deeper, stopping at the first row on
        /// the same or a higher level.
        /// </summary>
        private DataRow[] GetRowWithChildren(List<DataRow> list, int index)
        {
            //gibt Zeile und auch alle Zeilen welche einen größeren Indentation hat unter der gesuchten Zeile
            List<DataRow> result = new List<DataRow>();
            int ind = GetIndentation(list[index]);
            result.Add(list[index]);

            for (int i = index + 1; i < list.Count; i++)
            {
                if (ind < GetIndentation(list[i]))
                    result.Add(list[i]);
                else break;
            }
            return result.ToArray();
        }

        private DataRow FindMoveTarget(List<DataRow> list, int index, int indentation, int inc)
        {
            DataRow target = null;
            // Steps by inc (−1 up, +1 down) inside the list bounds and returns the first row at
            // the same level, or null on a shallower row or at the list end.
            while (index + inc >= 0 && index + inc <= list.Count - 1)
            {
                index += inc;
                int indTarget = GetIndentation(list[index]);

                if (indTarget == indentation) return list[index];

                if (indTarget < indentation) break; // kein target gefunden
            }
            return null;
        }

        private IEnumerable<DataRow> GetDisplayOrderRows(DataTable table, string filter)
        {
            return table.Select(filter, "DisplayOrder", DataViewRowState.CurrentRows);
        }

        /// <summary>
        /// Highest integer in the column among current rows matching the filter, or 0 when none
        /// match.
        /// </summary>
        private int GetMaxDisplayOrder(DataTable table, string filter, string column)
        {
            DataRow[] rows = table.Select(filter, "", DataViewRowState.CurrentRows);
            if (rows.Length == 0) return 0;
            return rows.Max(dr => (int)dr[column]);
        }

        public DataTable GetMergeFields()
        {
            // The merge field table is loaded only once and then served from DsDaten.
            if (!DsDaten.Tables.Contains(STR_VorlagenGruppeParameter))
                addDsTable(STR_VorlagenGruppeParameter, VorlageGruppeParameterKey.ToString());
            return DsDaten.Tables[STR_VorlagenGruppeParameter];
        }


        public void GetContactPersons(string suffix)
        {
            DataRow row = GetRow();
            Guid FK_Person = Guid.Empty;
            // A missing or non-Guid person key loads the contact list for Guid.Empty; the table is
            // named VerknuepfungZuPerson plus the suffix and gets an empty choice.
            if (row["FK_Person" + suffix].IsGuid())
            {
                FK_Person = (Guid)row["FK_Person" + suffix];
            }
            addDsTable("QuotationContactPerson", STR_VerknuepfungZuPerson + suffix, true, false, FK_Person.ToSelParamStr());
            InsertRowForNothingSelected(DsDaten.Tables[STR_VerknuepfungZuPerson + suffix]);
        }

        private void GetUStGruppeDaten(int FK_Mandant)
        {
            addDsTable(STR_UStGruppe, STR_UStGruppe, true, false, FK_Mandant.ToString(), "0");
            InsertRowForNothingSelected(DsDaten.Tables[STR_UStGruppe]);
        }

        private void GetReportVorlagen(int FK_Mandant)
        {
            addDsTable(STR_DocumentVorlagen, 
                ((int)SystemFileArtEnum.QuotationReportTemplate).ToString(), 
                FK_Mandant.ToString());

            InsertRowForNothingSelected(DsDaten.Tables[STR_DocumentVorlagen]);
        }

        private void GetRechnungsvorlagen(int FK_Mandant)
        {
            addDsTable(STR_RechnungVorlageCmb, FK_Mandant.ToString());
            // Only templates with Eingangsrechnung = 0 are shown through the default view; the
            // table itself keeps all rows.
            DsDaten.Tables[STR_RechnungVorlageCmb].DefaultView.RowFilter = "Eingangsrechnung = 0";
        }

        private void GetQuotationTemplates(int FK_Mandant)
        {
            addDsTable(STR_QuotationTemplate, STR_QuotationTemplate, false, "", FK_Mandant.ToString());
        }

        private void GetWaehrungen(int FK_Mandant)
        {
            addDsTable("WaehrungCmb", STR_Waehrung, false, FK_Mandant.ToString());
        }

        public void GetKontrollstelleKDL(string kdl)
        {
            addDsTable("KontrollStellenZuKDL", "KontrollStellenZuKDL", false, kdl);
        }

        /// <summary>
        /// Discount items are re-priced with "all" after the other items, because their quantity
        /// and base come from those items' current values.
        /// </summary>
        public void RefreshDiscountItemPriceValues()
        {
            var discountItems = DT_QuotationBillingItem.Select(string.Format("FK_Berechnungsart = {0} or FK_Berechnungsart = {1}", 
                (int)QuotationCalc.BerechnungsArt.DISKONT, (int)QuotationCalc.BerechnungsArt.DISKONT_TIERED_FIXED_PRICE), "", DataViewRowState.CurrentRows);

            if (discountItems != null)
            {
                foreach (DataRow row in discountItems)
                {
                    RefreshPriceValues(row, "all");
                }
            }
        }

        /// <summary>
        /// Order: generated billing items, discount prices, summaries, then totals. The one-off
        /// total adds the overall ID 100 summaries without a period; recurring ones are converted
        /// to the first used period by Reihung and added up.
        /// </summary>
        public void RefreshQuotationPrices()
        {
            UpdateCalculatedBillingItems();
            RefreshDiscountItemPriceValues();
            RefreshSummaries();

            decimal amountOneOff = 0.0M;
            decimal amountRepeated = 0.0M;

            // Gesamtsummen holen 
            DataRow[] summaries = DT_QuotationSummary.Select("FK_QuotationItem IS NULL AND ID = 100", "", DataViewRowState.CurrentRows);

            // neuen QuotationRecurrentChargingPeriod berechnen 
            int newPeriod = FindMaxRecurringPeriod(summaries);

            foreach (DataRow summaryRow in summaries)
            {
                // nach Periode rechnen
                int period = summaryRow.FieldI("FK_Perioden", 0);
                if (period == 0) amountOneOff += summaryRow.FieldI("Value", Decimal.Zero);
                else amountRepeated += ConvertValueToPeriod(summaryRow.FieldI("Value", Decimal.Zero), period, newPeriod);
            }


            DataRow rowQ = GetRow();

            // neue Werte aktualisieren "AmountOneOff", "AmountRecurring", "FK_PeriodenAmountRecurring"
            decimal curAmountOneOff = rowQ.FieldI("AmountOneOff", Decimal.Zero);
            decimal curAmountRepeated = rowQ.FieldI("AmountRecurring", Decimal.Zero);
            int curPeriod = rowQ.FieldI("FK_PeriodenAmountRecurring", 0);

            // Totals are rounded to two decimals with the default midpoint-to-even rule, so 12.345
            // becomes 12.34, and are written only when they differ.
            if (curAmountOneOff != amountOneOff) rowQ["AmountOneOff"] = decimal.Round(amountOneOff, 2);
            if (curAmountRepeated != amountRepeated) rowQ["AmountRecurring"] = decimal.Round(amountRepeated, 2);
            if (curPeriod != newPeriod) rowQ["FK_PeriodenAmountRecurring"] = newPeriod;

        }

        /// <summary>
        /// Returns the first period of the period table, ordered by Reihung, that occurs among the
        /// non-zero summary periods; with no recurring summary it returns 0.
        /// </summary>
        private int FindMaxRecurringPeriod(DataRow[] rows)
        {
            // 1. alle vorhandenen Perioden in den Summen holen (distinct) - außer -> 0!
            int[] usedPeriods = rows.Select(r => r.FieldI("FK_Perioden", 0)).Where(p => p != 0).Distinct().ToArray();

            DataRow[] periods = DsMetaDaten.Tables["hilPerioden"].Select("", "Reihung");
            for (int i = 0; i < periods.Length; i++)
            {
                DataRow rowP = periods[i];
                // wenn es eine Periode gibt welche im Resultat vorkommt, dann diese Zurückgeben -> wegen Reihung ist dieser logisch richtig
                if (usedPeriods.Any(p => p == (int)rowP["PK_ST"]))
                    return (int)rowP["PK_ST"];
            }

            return 0; // es muss eine Periode vorhanden sein, aber falls nicht, gib z.b. One-Off zurück
        }

        /// <summary>
        /// Den Wert in die gewünschte Periode umrechnen (Universalrechner)
        /// </summary>
        /// <param name="value">Wert in der Periode FK_PeriodenSource</param>
        /// <param name="FK_PeriodenSource">Periode in welcher der Wert gilt</param>
        /// <param name="FK_PeriodenTarget">Periode in welcher der Wert gelten soll</param>
        /// <returns></returns>
        private decimal ConvertValueToPeriod(decimal value, int FK_PeriodenSource, int FK_PeriodenTarget)
        {
            // Multiplies the value by the factor of the inner switch for the target, otherwise
            // leaves it; 100 in source 3046047 with target 3046044 becomes 1200, and target
            // 3046047 or an unknown source leaves every value unchanged.
            switch (FK_PeriodenTarget)
            {
                case 3046044: //Monat
                    switch (FK_PeriodenSource)
                    {
                        case 3046044: break;
                        case 3046045: value *= 2; break;
                        case 3046046: value *= 4; break;
                        case 3046047: value *= 12; break;
                    }
                    break;
                case 3046045: // Quartal
                    switch (FK_PeriodenSource)
                    {
                        case 3046044: case 3046045: break;
                        case 3046046: value *= 2; break;
                        case 3046047: value *= 6; break;
                    }
                    break;
                case 3046046: // Semester
                    switch (FK_PeriodenSource)
                    {
                        case 3046044: case 3046045: case 3046046: break;
                        case 3046047: value *= 3; break;
                    }
                    break;
                case 3046047: // Jahr
                    break;
            }
            return value;
        }


        /// <summary>
        /// Finds the billing item by key (a missing key throws on the null row) and asks for the
        /// article's quantity and price for the quotation's person.
        /// </summary>
        public void GetBillingItemAmoundAndPrice(Guid FK_QuotationBillingItem, out decimal amount, out decimal price)
        {
            DataRow rowQ = GetRow();
            Guid FK_Artikel = (Guid)DT_QuotationBillingItem.Rows.Find(FK_QuotationBillingItem)["FK_Artikel"];
            GetBillingItemAmoundAndPrice((Guid)rowQ["FK_Person"], FK_Artikel, out amount, out price);
        }

        public void GetBillingItemAmoundAndPrice(Guid FK_Person, Guid FK_Artikel, out decimal amount, out decimal price)
        {
            IDataAccessObject doa = getDataAccessObject("Get_GesamtMenge");

            DataRow row = GetRow();

            // Quantity and price are summed for the person and article over all clients in the
            // current concert season; the query must return a row.
            string[] pars = new string[] { 
                FK_Person.ToSelParamStr(), 
                FK_Artikel.ToSelParamStr(), 
                null /* FK_GF_Mandant = immer null damit die menge von allen clients hergerechnet wird*/, 
                KonzertSaisonInfo.AktuelleKonzertSaison.PK_KonzertSaison.ToSelParamStr()
            };
            DataTable dt = doa.GetDaten(pars);

            amount = (decimal)dt.Rows[0]["Menge"];
            price = (decimal)dt.Rows[0]["Preis"];
        }

        public QuotationType GetQuotationType()
        {
            DataRow rowQ = GetRow();
            return GetQuotationType(rowQ);
        }

        public QuotationType GetQuotationType(DataRow row)
        {
            QuotationType qt = (QuotationType)(byte)row["QuotationType"];
            return qt;
        }

        /// <summary>
        /// The whole class works on the first Quotation row; an empty table throws
        /// IndexOutOfRangeException, and a table that is not loaded throws a null reference.
        /// </summary>
        public DataRow GetRow()
        {
            return DsDaten.Tables[STR_Quotation].Rows[0];
        }

        #region Nicht benötigt
        /// <summary>
        /// This data source is filled through Load and Create; the generic entry point always
        /// throws.
        /// </summary>
        public void GetDaten(string[] param)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region Props

        public void RefreshRevisions()
        {
            DataRow row = GetRow();
            // Reloads the revision list of the quotation into DsDaten.
            addDsTable(STR_QuotationRevision, STR_QuotationRevision, true, false, row["PK_Quotation"].ToString());
        }

        /// <summary>
        /// None is stored as null; with update true the whole quotation graph is saved through
        /// Update.
        /// </summary>
        public void SetInvoicingStatus(DataRow row, InvoicingStatus invoiceStatus, bool update)
        {
            if (invoiceStatus == InvoicingStatus.None)
                row["FK_InvoicingStatus"] = DBNull.Value; else row["FK_InvoicingStatus"] = invoiceStatus;
            if (update) Update();
        }

        public void SetStatus(DataRow row, QuotationStatus status, bool update, Dictionary<string, object> args=null)
        {
            // Active sets the revision date; Active and ActiveOrder record the activating user and
            // time and queue the quotation for the interface export; Won records order date and
            // user.
            row["FK_QuotationStatus"] = status;
            if (status == QuotationStatus.Active) row["LastRevisionDate"] = DateTime.Now.Date;
            if (status == QuotationStatus.Active || status == QuotationStatus.ActiveOrder)
            {
                row["FK_UserActivated"] = eCLib.User.PK_Person;
                row["UserActivated"] = eCLib.User.FullName;
                row["TimeStampActivated"] = DateTime.Now;

                Guid PK_Quotation = (Guid)row["PK_Quotation"];
                string entityType = typeof(Quotation).ToString();
                // Wenn das Angebot oder der Auftrag aktiviert wird, dann für die Schnittstelle vormerken
                TriggerInterfaceExportInsert(PK_Quotation, entityType, "/Quotation");


            }
            if (status == QuotationStatus.Won)
            {
                row["OrderDate"] = DateTime.Now.Date;
                row["FK_UserOrder"] = eCLib.User.PK_Person;
                row["UserOrder"] = eCLib.User.FullName;
            }
            // An unchanged row is marked modified so Update writes it even when the status was
            // already set.
            if (row.RowState == DataRowState.Unchanged) row.SetModified();
            if (update) Update();
        }

        public void SetCurrentQuotationItemSummary(Guid FK_QuotationItem)
        {
            // Stores the item whose summary is shown and rebuilds both pivot tables.
            FK_QuotationItemCurrent = FK_QuotationItem;

            RefreshSummaryTables();
        }

        public void UpdateBundeslandCode(DataRowView row, string bundesland, string bundesland2)
        {
            // Derives both state codes from country and state name: an empty country or an unknown
            // state clears the code, and a code is written only when it differs, to keep the row
            // unchanged otherwise.
            if (string.IsNullOrEmpty(row["Land"].ToString()))
            {
                if(row["BundeslandCode"].ToString() != string.Empty) row["BundeslandCode"] = string.Empty;
            }
            else
            {
                DataRow[] rows = DsMeta.Tables["hilStBundeslaender"].Select(string.Format("FK_ISOCode = '{0}' and Bundesland = '{1}'", row["Land"], bundesland));
                if (rows.Length > 0)
                {
                    if (row["BundeslandCode"].ToString() != rows[0]["Code"].ToString())
                        row["BundeslandCode"] = rows[0]["Code"].ToString();
                }
                else if (!string.IsNullOrEmpty(row["BundeslandCode"].ToString())) row["BundeslandCode"] = string.Empty;
            }
            if (string.IsNullOrEmpty(row["LandBilling"].ToString()))
            {
                if (row["BundeslandCodeBilling"].ToString() != string.Empty) row["BundeslandCodeBilling"] = string.Empty;
            }
            else
            {
                DataRow[] rows = DsMeta.Tables["hilStBundeslaender"].Select(string.Format("FK_ISOCode = '{0}' and Bundesland = '{1}'", row["LandBilling"], bundesland2));
                if (rows.Length > 0)
                {
                    if (row["BundeslandCodeBilling"].ToString() != rows[0]["Code"].ToString())
                        row["BundeslandCodeBilling"] = rows[0]["Code"].ToString();
                }
                else if (!string.IsNullOrEmpty(row["BundeslandCodeBilling"].ToString())) row["BundeslandCodeBilling"] = string.Empty;
            }
        }

        public void SetBundeslandFilter(string isoCode, string isoCode2)
        {
            // Null ISO codes are replaced by an empty string, so each view shows only states whose
            // FK_ISOCode matches that value.
            DsMeta.Tables["hilStBundeslaender"].DefaultView.RowFilter = string.Format("FK_ISOCode = '{0}'", isoCode ?? "");
            DsMeta.Tables["hilStBundeslaender2"].DefaultView.RowFilter = string.Format("FK_ISOCode = '{0}'", isoCode2 ?? "");
        }

        public void SetAuditProject(Guid FK_AuditProject)
        {
            IDataAccessObject doa = getDataAccessObject("AuditProject");
            DataTable dt = doa.GetDaten(new string[] { FK_AuditProject.ToString() });
            // An unknown project throws before the row is changed; the name is "number name", or
            // only the name when the number is empty.
            if (dt.Rows.Count == 0) throw new System.Exception("Audit project not found!");

            string number = dt.Rows[0]["Number"].ToString();
            string descr = dt.Rows[0]["Bezeichnung"].ToString();

            DataRow row = GetRow();

            row["FK_AuditProject"] = FK_AuditProject;
            row["AuditProjectName"] = String.IsNullOrEmpty(number) ? descr : number + " " + descr;
        }

        public DataView CreateAuditedEntitiesFieldTable()
        {
            // Works on a copy sorted by name with an empty choice added, so the combo cannot
            // change the audited entity table.
            DataTable dt = DT_QuotationAuditedEntity.Copy();
            dt.DefaultView.Sort = "Name";
            InsertRowForNothingSelected(dt);
            return dt.DefaultView;
        }

        #endregion

        /// <summary>
        /// Saves the whole graph in one transaction, quotation first and children after; with
        /// removeBefore the stored quotation data are first deleted by procedure. The invoice link
        /// table is written only when it has been loaded.
        /// </summary>
        public void Update(bool removeBefore)
        {
            IDataAccessObject doaQuotation = getDataAccessObject(STR_Quotation, true);
            IDataAccessObject doaQuotationItem = getDataAccessObject(STR_QuotationItem, true);
            IDataAccessObject doaQuotationBillingItem = getDataAccessObject(STR_QuotationBillingItem, true);
            IDataAccessObject doaQuotationBillingItemPreisstaffel = getDataAccessObject(STR_QuotationBillingItemPreisstaffel, true);
            IDataAccessObject doaQuotationSummary = getDataAccessObject(STR_QuotationSummary, true);
            IDataAccessObject doaQuotationInvoice = getDataAccessObject(STR_QuotationInvoice, true);
            IDataAccessObject doaQuotationAuditedEntity = getDataAccessObject(STR_QuotationAuditedEntity, true);
            IDataAccessObject doaQuotationFile = getDataAccessObject(STR_QuotationFile, true);
            IDataAccessObject doaQuotationService = getDataAccessObject(STR_QuotationService, true);
            IDataAccessObject doaQuotationServiceType = getDataAccessObject(STR_QuotationServiceType, true);

            try
            {
                BeginnTran();

                if (removeBefore) ExecuteProcedurDS("eCert_Quotation@DelAll", new ProzedurParameter[] { new ProzedurParameter("@PK_Quotation", DsDaten.Tables[STR_Quotation].Rows[0]["PK_Quotation"]) }, null, Trans);

                DataRow row = GetRow();
                // The deleted state is read before writing, since RefreshQuotationFiles after the
                // commit would fail on reading the key of a deleted row.
                bool deleted = row.RowState == DataRowState.Deleted;

                doaQuotation.Update(DsDaten.Tables[STR_Quotation]);
                doaQuotationItem.Update(DsDaten.Tables[STR_QuotationItem]);
                doaQuotationAuditedEntity.Update(DsDaten.Tables[STR_QuotationAuditedEntity]);
                doaQuotationFile.Update(DsDaten.Tables[STR_QuotationFile]);
                doaQuotationBillingItem.Update(DsDaten.Tables[STR_QuotationBillingItem]);
                doaQuotationBillingItemPreisstaffel.Update(DsDaten.Tables[STR_QuotationBillingItemPreisstaffel]);
                doaQuotationSummary.Update(DsDaten.Tables[STR_QuotationSummary]);
                doaQuotationService.Update(DsDaten.Tables[STR_QuotationService]);
                doaQuotationServiceType.Update(DsDaten.Tables[STR_QuotationServiceType]);
                if (DsDaten.Tables.Contains(STR_QuotationInvoice)) doaQuotationInvoice.Update(DsDaten.Tables[STR_QuotationInvoice]);
                CommitTran();

                // damit so die Werte auch am Datatable von QuotationFileControl aktualisiert werden
                if(!deleted) RefreshQuotationFiles();

                
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        // Keine Werte löschen! weil quotationsumme update!!!
        public void Update()
        {
            Update(false);
        }

        /// <summary>
        /// Builds XML for the procedure from the creation info: one RowKZA element per collective
        /// order with a season (dates in XmlConvert format, empty text for null), and one child Row
        /// per row of the KZAChild relation; a null creationInfo passes null.
        /// </summary>
        public void SyncKonzertSammelauftrag(Guid PK_Quotation, DataSet creationInfo)
        {
            string strCreationInfo = null;

            if (creationInfo != null)
            {
                DataTable KZA = creationInfo.Tables["QuotationOrderCreateKZA"];
                DataTable KZAChild = creationInfo.Tables["QuotationOrderCreateKZAChild"];

                var rowsXML = from DataRow drKZA in KZA.Select("FK_KonzertSaison <> '00000000-0000-0000-0000-000000000000'")
                              select new XElement("RowKZA",
                                    new XAttribute[] { 
                                        new XAttribute("FK_KZA", drKZA["PK_KZA"].ToString()), 
                                        new XAttribute("FK_KonzertSaison", drKZA["FK_KonzertSaison"].ToString()),
                                        new XAttribute("PlanStartDate", drKZA.IsNull("PlanStartDate") ? "" : System.Xml.XmlConvert.ToString((DateTime)drKZA["PlanStartDate"], System.Xml.XmlDateTimeSerializationMode.Unspecified)),
                                        new XAttribute("TargetDate", drKZA.IsNull("TargetDate") ? "" : System.Xml.XmlConvert.ToString((DateTime)drKZA["TargetDate"], System.Xml.XmlDateTimeSerializationMode.Unspecified)),
                                        new XAttribute("KontrolleVon", drKZA.IsNull("KontrolleVon") ? "" : System.Xml.XmlConvert.ToString((DateTime)drKZA["KontrolleVon"], System.Xml.XmlDateTimeSerializationMode.Unspecified)),
                                        new XAttribute("KontrolleBis",drKZA.IsNull("KontrolleBis") ? "" : System.Xml.XmlConvert.ToString((DateTime)drKZA["KontrolleBis"], System.Xml.XmlDateTimeSerializationMode.Unspecified)), 
                                        new XAttribute("Kontrolldauer", drKZA["Kontrolldauer"].ToString())
                                    },
                                    from DataRow drChild in drKZA.GetChildRows("KZAChild")
                                    select new XElement("Row",
                                        new XAttribute("FK_KonzertDienstleistung", drChild.FieldI<Guid>("FK_KonzertDienstleistung", Guid.Empty)),
                                        new XAttribute("FK_KontrollArt", drChild.FieldI<Guid>("FK_KontrollArt", Guid.Empty)),
                                        new XAttribute("FK_KZA", drChild.FieldI<Guid>("FK_KZA", Guid.Empty))
                                    )
                                 );

                strCreationInfo = new XDocument(new object[] { new XElement("Rows", rowsXML) }).ToString();
            }

            // The procedure gets the quotation key, the XML and the current user, with 300 as the
            // last argument of the call.
            ExecuteProcedurNonQuery("eCert_QuotationSyncKonzertSammelauftrag@Upd",
               new IDataAccessLayerBase.ProzedurParameter[] {
                   new IDataAccessLayerBase.ProzedurParameter("@PK_Quotation", PK_Quotation),
                   new IDataAccessLayerBase.ProzedurParameter("@CreationInfo", strCreationInfo),
                   new IDataAccessLayerBase.ProzedurParameter("@FK_User", eCLib.User.PK_Person)
               },
               300);
        }

        public void SyncKonzertDienstleistungZuKunde(Guid PK_Quotation)
        {
            // Runs the sync procedure for the quotation's concert services per customer with the
            // current user, again with 300 as the last argument.
            ExecuteProcedurNonQuery("eCert_QuotationSyncKonzertDienstleistungZuKunde@Upd",
               new IDataAccessLayerBase.ProzedurParameter[] {
                   new IDataAccessLayerBase.ProzedurParameter("@PK_Quotation", PK_Quotation),
                   new IDataAccessLayerBase.ProzedurParameter("@FK_User", eCLib.User.PK_Person)
               },
               300);
        }

        /// <summary>
        /// Safe to call again after a reload: relations are added only when missing, and the
        /// summary tables only when absent; the calculator, however, is recreated on every call.
        /// </summary>
        private void SetDefaults()
        {
            //Beziehungen aufbauen
            DataRelation DRel = null;
            if (!DsDaten.Relations.Contains("Quotation_QuotationItem"))
                DRel = DsDaten.Relations.Add("Quotation_QuotationItem", DT_Quotation.Columns["PK_Quotation"], DT_QuotationItem.Columns["FK_Quotation"]);
            if (!DsDaten.Relations.Contains("QuotationItem_QuotationBillingItem"))
                DRel = DsDaten.Relations.Add("QuotationItem_QuotationBillingItem", DT_QuotationItem.Columns["PK_QuotationItem"], DT_QuotationBillingItem.Columns["FK_QuotationItem"]);
            if (!DsDaten.Relations.Contains("Quotation_QuotationAuditedEntity"))
                DRel = DsDaten.Relations.Add("Quotation_QuotationAuditedEntity", DT_Quotation.Columns["PK_Quotation"], DT_QuotationAuditedEntity.Columns["FK_Quotation"]);
            if (!DsDaten.Relations.Contains("Quotation_QuotationSummary"))
                DRel = DsDaten.Relations.Add("Quotation_QuotationSummary", DT_Quotation.Columns["PK_Quotation"], DT_QuotationSummary.Columns["FK_Quotation"]);
            if (!DsDaten.Relations.Contains("Quotation_QuotationFile"))
                DRel = DsDaten.Relations.Add("Quotation_QuotationFile", DT_Quotation.Columns["PK_Quotation"], DT_QuotationFile.Columns["FK_Quotation"]);

            if (!DsDaten.Relations.Contains("Quotation_QuotationService"))
                DRel = DsDaten.Relations.Add("Quotation_QuotationService", DT_Quotation.Columns["PK_Quotation"], DT_QuotationService.Columns["FK_Quotation"]);
            if (!DsDaten.Relations.Contains("QuotationService_QuotationServiceType"))
                DRel = DsDaten.Relations.Add("QuotationService_QuotationServiceType", DT_QuotationService.Columns["PK_QuotationService"], DT_QuotationServiceType.Columns["FK_QuotationService"]);


            // Cascade delete: deleting a quotation item also deletes its billing items, which
            // RemoveNonRepeatedChargingTable and the orphan cleanup rely on.
            DsDaten.Relations["QuotationItem_QuotationBillingItem"].ChildKeyConstraint.DeleteRule = Rule.Cascade;
            DT_QuotationItem.DefaultView.Sort = "DisplayOrder";

            if (!DsDaten.Tables.Contains(STR_QuotationSummaryTable))
            {
                // The pivot tables start with four fixed columns; RefreshSummaryTable adds and
                // removes the period columns.
                DataTable QuotationSummaryTable = new DataTable(STR_QuotationSummaryTable);
                DsDaten.Tables.Add(QuotationSummaryTable);
                QuotationSummaryTable.Columns.Add("ID", typeof(int));
                QuotationSummaryTable.Columns.Add("Sort", typeof(int));
                QuotationSummaryTable.Columns.Add("Text", typeof(string));
                QuotationSummaryTable.Columns.Add("Hint", typeof(string));
            }

            if (!DsDaten.Tables.Contains(STR_QuotationCurrentSummaryTable))
            {
                DataTable QuotationSummaryTable = new DataTable(STR_QuotationCurrentSummaryTable);
                DsDaten.Tables.Add(QuotationSummaryTable);
                QuotationSummaryTable.Columns.Add("ID", typeof(int));
                QuotationSummaryTable.Columns.Add("Sort", typeof(int));
                QuotationSummaryTable.Columns.Add("Text", typeof(string));
                QuotationSummaryTable.Columns.Add("Hint", typeof(string));
            }

            DsDaten.Tables[STR_QuotationSummaryTable].DefaultView.Sort = "Sort";
            DsDaten.Tables[STR_QuotationCurrentSummaryTable].DefaultView.Sort = "Sort";

            InitCalc();
        }

        public void InitCalc()
        {
            // The calculator reads prices and summary values through these two data access
            // objects.
            quotationCalc = new QuotationCalc(getDataAccessObject("QuotationBillingItemPrice"), getDataAccessObject("QuotationSummaryValues"));
        }

        #region DataTable Events
        private void RemoveChangeEvents()
        {
        }

        private void DT_Quotation_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {

        }

        private void AddChangeEvents()
        {
            RemoveChangeEvents();
        }
        #endregion

        private void UpdateKeys()
        {
            // Every row gets a new comb Guid as primary key; ID_Quotation is left unchanged, so a
            // revision keeps its ID.
            foreach (DataRow row in DT_Quotation.Rows) row["PK_Quotation"] = GuidEx.NewCombGuid();
            foreach (DataRow row in DT_QuotationSummary.Rows) row["PK_QuotationSummary"] = GuidEx.NewCombGuid();
            foreach (DataRow row in DT_QuotationItem.Rows) row["PK_QuotationItem"] = GuidEx.NewCombGuid();
            foreach (DataRow row in DT_QuotationBillingItem.Rows) row["PK_QuotationBillingItem"] = GuidEx.NewCombGuid();
            foreach (DataRow row in DT_QuotationBillingItemPreisstaffel.Rows) row["PK_QuotationBillingItemPreisstaffel"] = GuidEx.NewCombGuid();
            foreach (DataRow row in DT_QuotationAuditedEntity.Rows) row["PK_QuotationAuditedEntity"] = GuidEx.NewCombGuid();
            foreach (DataRow row in DT_QuotationFile.Rows) row["PK_QuotationFile"] = GuidEx.NewCombGuid();
            foreach (DataRow row in DT_QuotationService.Rows) row["PK_QuotationService"] = GuidEx.NewCombGuid();
            foreach (DataRow row in DT_QuotationServiceType.Rows) row["PK_QuotationServiceType"] = GuidEx.NewCombGuid();
        }

        private void UpdateQuotationServiceCycle(DataRow row, Guid FK_Kunde)
        {
            // Asks for the cycle that the customer, season and service currently have; with no
            // result the service is left unchanged.
            IDataAccessObject doa = getDataAccessObject("QuotationInspectionServiceAdd");
            string language = GetRow()["SpracheQuot"].ToString();
            DataTable dt = doa.GetDaten(new string[] {
                            FK_Kunde.ToSelParamStr(),
                            row["FK_KonzertSaison"].ToString(),
                            row["FK_KonzertDienstleistung"].ToString(), 
                            language,
                            "0" // obsolete, has no influence on the query
            });
            if (dt.Rows.Count > 0)
            { 
                int cycleFrom= (int)row["FK_CycleType"];
                int cycleTo = (int)dt.Rows[0]["FK_CycleType"];
                // When the cycle differs, the new cycle is stored and all service type rows of the
                // service are replaced with the types from the result.
                if (cycleFrom != cycleTo) 
                { 
                    row["FK_CycleType"] = cycleTo;

                    // alte Maßnamen-Typ-Zeilen löschen
                    foreach (DataRow delRow in DT_QuotationServiceType.Select(string.Format("FK_QuotationService = '{0}'", row["PK_QuotationService"]), "", DataViewRowState.CurrentRows))
                        delRow.Delete();

                    LoadQuotationServiceTypes(row, dt);
                }
            }
        }

        public void AddInspectionServiceType(Guid PK_QuotationService, Guid FK_KontrollArt, Guid FK_KonzertSaison)
        {
            // Adds the inspection type only when the service does not already have it, with season
            // increment 0.
            if (!DT_QuotationServiceType.Select(string.Format("FK_QuotationService = '{0}' and FK_KontrollArt = '{1}'", PK_QuotationService, FK_KontrollArt), "", DataViewRowState.CurrentRows).Any())
            {
                DataRow newRow = DT_QuotationServiceType.NewRow();
                newRow["PK_QuotationServiceType"] = GuidEx.NewCombGuid();
                newRow["FK_QuotationService"] = PK_QuotationService;
                newRow["FK_KontrollArt"] = FK_KontrollArt;
                newRow["FK_KonzertSaison"] = FK_KonzertSaison;
                newRow["SaisonIncrement"] = 0;
                DT_QuotationServiceType.Rows.Add(newRow);   
            }
        }

        public void UpdateQuotationServiceTypeCycle(Guid FK_Kunde, Guid FK_KonzertSaison, Guid PK_KonzertDienstleistung, Guid PK_QuotationService, int cycle)
        {
            // Replaces all types of the service with the types of the given cycle and then
            // refreshes prices, which regenerates the service's billing items.
            foreach (DataRow row in DT_QuotationServiceType.Select(string.Format("FK_QuotationService = '{0}'", PK_QuotationService), "", DataViewRowState.CurrentRows)) row.Delete();

            DataRow serviceRow = DT_QuotationService.Rows.Find(PK_QuotationService);
            string language = GetRow()["SpracheQuot"].ToString();
            var doa = getDataAccessObject("QuotationInspectionServiceAdd");
            DataTable dt = doa.GetDaten(new string[] {
                            FK_Kunde.ToSelParamStr(), 
                            FK_KonzertSaison.ToSelParamStr(), 
                            PK_KonzertDienstleistung.ToSelParamStr(), 
                            language, 
                            cycle.ToString() 
            });
            LoadQuotationServiceTypes(serviceRow, dt);
            RefreshQuotationPrices();
        }

        public void UpdateQuotationServiceTypeSeason(Guid FK_QuotationService, Guid FK_KonzertSaison)
        {
            // Shifts each type to the new base season moved by its increment; a target past the
            // last season leaves that row's season unchanged.
            foreach (DataRow qstRow in DT_QuotationServiceType.Select(string.Format("FK_QuotationService = '{0}'", FK_QuotationService), "", DataViewRowState.CurrentRows))
            {
                int saisonIncrement = 0;
                if (!qstRow.IsNull("SaisonIncrement")) saisonIncrement = (int)qstRow["SaisonIncrement"];
                Guid FK_QuotationServiceTypeSeason = GetQuotationServiceTypeSeason(FK_KonzertSaison, saisonIncrement);
                if(FK_QuotationServiceTypeSeason == Guid.Empty)
                {
                    continue;
                }
                qstRow["FK_KonzertSaison"] = FK_QuotationServiceTypeSeason;
            }
        }

        public DataRow AddInspectionService(Guid FK_Kunde, Guid FK_KonzertSaison, Guid PK_KonzertDienstleistung, string name, Guid FK_Kontrollstelle, bool addBillingItems = true)
        {
            string language = GetRow()["SpracheQuot"].ToString();
            IDataAccessObject doa = getDataAccessObject("QuotationInspectionServiceAdd");
            // With no result null is returned and nothing is added; otherwise the first result row
            // gives the audit program and cycle, and every row becomes one service type.
            DataTable dt = doa.GetDaten(new string[] {
                FK_Kunde.ToSelParamStr(), 
                FK_KonzertSaison.ToSelParamStr(), 
                PK_KonzertDienstleistung.ToSelParamStr(), 
                language,
                "0" // obsolete, has no influence on the query
            });
            if (dt.Rows.Count > 0)
            {
                DataRow row = DT_QuotationService.NewRow();
                row["PK_QuotationService"] = GuidEx.NewCombGuid();
                row["FK_Quotation"] = GetRow()["PK_Quotation"];
                row["FK_KonzertDienstleistung"] = PK_KonzertDienstleistung;
                row["FK_KonzertSaison"] = FK_KonzertSaison;
                row["FK_AuditProgram"] = dt.Rows[0]["FK_AuditProgram"];
                row["FK_Kontrollstelle"] = FK_Kontrollstelle;
                row["FK_CycleType"] = dt.Rows[0]["FK_CycleType"];
                DT_QuotationService.Rows.Add(row);
                LoadQuotationServiceTypes(row, dt);
                RefreshQuotationPrices();
                return row;
            }
            else
            {
                return null;
            }
        }

        private void LoadQuotationServiceTypes(DataRow serviceRow, DataTable dt)
        {
            foreach (DataRow srcRow in dt.Rows)
            {
                // A result row whose season offset runs past the last season creates no type; the
                // unused new row is never added.
                DataRow qstRow = DT_QuotationServiceType.NewRow();
                int saisonIncrement = (int)srcRow["SaisonIncrement"];
                Guid FK_QuotationServiceTypeSeason = GetQuotationServiceTypeSeason((Guid)serviceRow["FK_KonzertSaison"], saisonIncrement);
                if (FK_QuotationServiceTypeSeason == Guid.Empty)
                {   // dann wird die qst nicht erstellt
                }
                else
                {
                    qstRow["PK_QuotationServiceType"] = GuidEx.NewCombGuid();
                    qstRow["FK_QuotationService"] = serviceRow["PK_QuotationService"];
                    qstRow["FK_KontrollArt"] = srcRow["FK_KontrollArt"];
                    qstRow["FK_KonzertSaison"] = FK_QuotationServiceTypeSeason;
                    qstRow["SaisonIncrement"] = saisonIncrement;
                    DT_QuotationServiceType.Rows.Add(qstRow);
                }
            }
        }

        public Guid GetQuotationServiceTypeSeason(Guid FK_KonzertSaison, int increment)
        {
            // Seasons are ordered by Reihung; the base season index plus the increment picks the
            // target: S1, S2, S3 with base S2 and increment 1 give S3, increment 2 gives
            // Guid.Empty. A base not in the list has index -1.
            DataRow row = DsMeta.Tables["hilKonzertSaison"].Rows.Find(FK_KonzertSaison);
            var data = DsMeta.Tables["hilKonzertSaison"].Select("PK_KonzertSaison <> '00000000-0000-0000-0000-000000000000'", "Reihung").ToList();
            int idx = data.IndexOf(row);
            int idxTarget = idx + increment;
            if (idxTarget >= data.Count) return Guid.Empty;
            return (Guid)data[idxTarget]["PK_KonzertSaison"];
        }

        /// <summary>
        /// Computes which articles each service type needs: relevant articles for the type's
        /// inspection type or for the fixed key in the filter, each article checked once for
        /// validity and kept once per type; types and services without articles are dropped.
        /// </summary>
        private CalcBillingItemService[] CalculateQuotationServiceBillingItems(DataRow[] serviceRows)
        {
            var services = new List<CalcBillingItemService>();
            var doa = getDataAccessObject("KonzertDienstleistungZuArtikel");

            var KKApr = new Dictionary<Guid, bool>();

            foreach (DataRow serviceRow in serviceRows)
            {
                Guid PK_QuotationService = (Guid)serviceRow["PK_QuotationService"];
                DataTable dt = doa.GetDaten(new string[]
                {
                    ((Guid)serviceRow["FK_KonzertDienstleistung"]).ToSelParamStr(),
                    "false"
                });

                var serviceCalcItem = new CalcBillingItemService() { PK_QuotationService = PK_QuotationService };

                foreach (DataRow qstRow in DT_QuotationServiceType.Select(string.Format("FK_QuotationService = '{0}'", PK_QuotationService), "", DataViewRowState.CurrentRows))
                {
                    Guid PK_QuotationServiceType = (Guid)qstRow["PK_QuotationServiceType"];
                    Guid FK_KontrollArt = (Guid)qstRow["FK_KontrollArt"];
                    Guid FK_KonzertSaison = (Guid)qstRow["FK_KonzertSaison"];

                    DataRow[] itemRows = dt.Select(string.Format("IsQuotationRelevant = true and (FK_KontrollArt = '00000000-0000-0000-0000-000000000001' or FK_KontrollArt = '{0}')",
                            FK_KontrollArt));

                    var typeCalcItem = new CalcBillingItemServiceType() { PK_QuotationServiceType = PK_QuotationServiceType };

                    foreach (DataRow itemRow in itemRows)
                    {
                        Guid PK_Artikel = (Guid)itemRow["FK_Artikel"];
                        bool MehrfachVerrechnung = (bool)itemRow["MehrfachVerrechnung"];

                        // The validity answer is cached per article for this run, so an article
                        // shared by many types is queried only once.
                        if (!KKApr.ContainsKey(PK_Artikel)) KKApr.Add(PK_Artikel, CheckCanImportArtikel(PK_Artikel));

                        if (KKApr[PK_Artikel])
                        {
                            if (!typeCalcItem.BillingItems.ContainsKey(PK_Artikel))
                            {
                                var calcItem = new CalcBillingItem()
                                {
                                    PK_Artikel = PK_Artikel,
                                    MehrfachVerrechnung = MehrfachVerrechnung,
                                    FK_KontrollArt = FK_KontrollArt,
                                    FK_KonzertSaison = FK_KonzertSaison
                                };
                                typeCalcItem.BillingItems.Add(PK_Artikel, calcItem);
                            }
                        }
                    }

                    if (typeCalcItem.BillingItems.Count > 0) serviceCalcItem.Types.Add(typeCalcItem);
                }
                if (serviceCalcItem.Types.Count > 0) services.Add(serviceCalcItem);
            }

            return services.ToArray();
        }

        /// <summary>
        /// Ensures a text row per service type and adds any missing repeated-charging article under
        /// it, owned by the type, indented and placed right after the text row; existing rows are
        /// not changed and non-repeated articles are skipped.
        /// </summary>
        private void UpdateCalculatedBillingItems(CalcBillingItemService calcService, DataRow quotationItemRow)
        {

            Guid PK_QuotationItem = (Guid)quotationItemRow["PK_QuotationItem"];

            foreach (var typeCalcItem in calcService.Types)
            {
                DataRow qstypeRow = DT_QuotationServiceType.Rows.Find(typeCalcItem.PK_QuotationServiceType);
                DataRow textRow = AddOrGetBillingItemTextForServiceType(PK_QuotationItem, (Guid)qstypeRow["PK_QuotationServiceType"]);

                foreach (CalcBillingItem itemCalcItem in typeCalcItem.BillingItems.Values)
                {
                    if (!itemCalcItem.MehrfachVerrechnung) continue;

                    var itemRow = DT_QuotationBillingItem.Select(
                        string.Format("FK_QuotationItem = '{0}' and FK_Artikel = '{1}' and FK_Owner = '{2}'",
                        new object[] { 
                            PK_QuotationItem,
                            itemCalcItem.PK_Artikel,
                            typeCalcItem.PK_QuotationServiceType
                        }), "", DataViewRowState.CurrentRows).FirstOrDefault();
                    if (itemRow == null)
                    {
                        itemRow = ImportArtikel(
                            PK_QuotationItem,
                            QuotationBillingItemType.BillingItem,
                            itemCalcItem.PK_Artikel,
                            false,
                            GetArtikelRow(itemCalcItem.PK_Artikel) //artikelRow
                        );
                        itemRow["FK_Owner"] = typeCalcItem.PK_QuotationServiceType;
                        itemRow["Indentation"] = 1;
                        itemRow["DisplayOrder"] = (int)textRow["DisplayOrder"] + 1;
                    }
                }
            }
        }

        /// <summary>
        /// For non-repeated articles, one text row per season and inspection type pair, with each
        /// article added once per pair under that text row.
        /// </summary>
        private void UpdateCalculatedBillingItemsNonRepeatedCharging(CalcBillingItem[] nonRepeatedChargingItems, DataRow quotationItemRow)
        {
            Guid PK_QuotationItem = (Guid)quotationItemRow["PK_QuotationItem"];

            foreach (CalcBillingItem itemCalcItem in nonRepeatedChargingItems)
            {
                DataRow textRow = AddOrGetBillingItemTextForServiceType(PK_QuotationItem, itemCalcItem.FK_KonzertSaison, itemCalcItem.FK_KontrollArt);

                var itemRow = DT_QuotationBillingItem.Select(
                    string.Format("FK_QuotationItem = '{0}' and FK_Artikel = '{1}' and FK_RepChgSaison = '{2}' and FK_RepChgKontrollArt = '{3}'",
                    new object[] { 
                            PK_QuotationItem,
                            itemCalcItem.PK_Artikel,
                            itemCalcItem.FK_KonzertSaison,
                            itemCalcItem.FK_KontrollArt
                        }), "", DataViewRowState.CurrentRows).FirstOrDefault();
                if (itemRow == null)
                {
                    itemRow = ImportArtikel(
                        PK_QuotationItem,
                        QuotationBillingItemType.BillingItem,
                        itemCalcItem.PK_Artikel,
                        false,
                        GetArtikelRow(itemCalcItem.PK_Artikel)
                    );
                    itemRow["FK_RepChgSaison"] = itemCalcItem.FK_KonzertSaison;
                    itemRow["FK_RepChgKontrollArt"] = itemCalcItem.FK_KontrollArt;
                    itemRow["Indentation"] = 1;
                    itemRow["DisplayOrder"] = (int)textRow["DisplayOrder"] + 1;
                }
            }
        }

        private void UpdateCalculatedBillingItems()
        {
            var services = DT_QuotationService.Select("", "", DataViewRowState.CurrentRows);
            var calcServices = CalculateQuotationServiceBillingItems(services);
            var nonRepeatedChargignBillingItems = calcServices.SelectMany(cs => cs.Types).SelectMany(ct => ct.BillingItems).
                Where(bi => !bi.Value.MehrfachVerrechnung).Select(bi => bi.Value).ToArray();

            // nicht mehr berechnete Positionen ohne Mehrfachverrechnung (Saison / Art) löschen
            foreach (DataRow row in DT_QuotationBillingItem.Select("FK_RepChgSaison is not null and FK_RepChgKontrollArt is not null", "", DataViewRowState.CurrentRows))
            {
                Guid FK_RepChgSaison = (Guid)row["FK_RepChgSaison"];
                Guid FK_RepChgKontrollArt = (Guid)row["FK_RepChgKontrollArt"];
                if (!row.IsNull("FK_Artikel")) { 
                    Guid FK_Artikel = (Guid)row["FK_Artikel"];
                    if (!nonRepeatedChargignBillingItems.Any(bi => bi.PK_Artikel == FK_Artikel && bi.FK_KontrollArt == FK_RepChgKontrollArt && bi.FK_KonzertSaison == FK_RepChgSaison))
                        row.Delete();
                }
                else
                {
                    if (!nonRepeatedChargignBillingItems.Any(bi => bi.FK_KonzertSaison == FK_RepChgSaison && bi.FK_KontrollArt == FK_RepChgKontrollArt))
                        row.Delete();
                }
            }

            // Artikel in QuotationBillingItem's einfügen
            foreach (var serviceCalcItem in calcServices)
            {
                // A service gets its own quotation item only when at least one of its articles is
                // charged repeatedly.
                bool useService = serviceCalcItem.Types.SelectMany(t => t.BillingItems).Where(bi => bi.Value.MehrfachVerrechnung).Any();

                if (useService)
                {
                    var quotationItemRow = AddOrGetQuotationItemForService(serviceCalcItem.PK_QuotationService);
                    UpdateCalculatedBillingItems(serviceCalcItem, quotationItemRow);
                    RefreshOutline((Guid)quotationItemRow["PK_QuotationItem"]);
                }
            }

            // QuotationItem für alle NonRepeatedChargingItems erstellen
            if (!nonRepeatedChargignBillingItems.Any()) RemoveNonRepeatedChargingTable();
            else
            {
                DataRow nonRepeatedChargingTable = AddOrGetNonRepeatedChargingTable();
                UpdateCalculatedBillingItemsNonRepeatedCharging(nonRepeatedChargignBillingItems, nonRepeatedChargingTable);
                RefreshOutline((Guid)nonRepeatedChargingTable["PK_QuotationItem"]);
            }

            // Quotation Items löschen welche von irgendwelchen services kommen und der service nicht mehr existiert
            foreach (DataRow row in DT_QuotationItem.Select("FK_Owner is not null", "", DataViewRowState.CurrentRows))
            {
                Guid FK_Owner = (Guid)row["FK_Owner"];
                if (DT_QuotationService.Rows.Find(FK_Owner) == null) row.Delete();
            }

            // Quotation BillingItems löschen welche von irgendwelchen servicetypes kommen und der servicetype nicht mehr existiert
            foreach (DataRow row in DT_QuotationBillingItem.Select("FK_Owner is not null", "", DataViewRowState.CurrentRows))
            {
                Guid FK_Owner = (Guid)row["FK_Owner"];
                if (DT_QuotationServiceType.Rows.Find(FK_Owner) == null) row.Delete();
            }
        }


        /// <summary>
        /// Finds the text row for a season and inspection type pair (added with the given item when
        /// missing) and keeps its name as "season / inspection type" from the lookups; the name is
        /// written only when it changed.
        /// </summary>
        public DataRow AddOrGetBillingItemTextForServiceType(Guid FK_QuotationItem, Guid FK_KonzertSaison, Guid FK_KontrollArt)
        {
            DataRow textRow = DT_QuotationBillingItem.Select(string.Format("ItemType = {0} and FK_RepChgSaison = '{1}' and FK_RepChgKontrollArt = '{2}'",
                new object[] {
                    (byte)QuotationBillingItemType.Text,
                    FK_KonzertSaison,
                    FK_KontrollArt
                }), "", DataViewRowState.CurrentRows).FirstOrDefault();
            string name = string.Format("{0} / {1}",
                DsMetaDaten.Tables["hilKonzertSaison"].Rows.Find(FK_KonzertSaison)["Bezeichnung"].ToString(),
                DsDaten.Tables["hilKontrollArten"].Rows.Find(FK_KontrollArt)["Bezeichnung"].ToString());

            if (textRow == null)
            {
                textRow = CreateBillingItem(FK_QuotationItem, QuotationBillingItemType.Text);
                textRow["FK_RepChgSaison"] = FK_KonzertSaison;
                textRow["FK_RepChgKontrollArt"] = FK_KontrollArt;
            }
            if (textRow["ItemName"].ToString() != name) textRow["ItemName"] = name;

            return textRow;
        }

        /// <summary>
        /// Same as above, but the text row is found by its owning service type within the given
        /// item, and both names come from that type's season and inspection type.
        /// </summary>
        public DataRow AddOrGetBillingItemTextForServiceType(Guid FK_QuotationItem, Guid PK_QuotationServiceType)
        {
            var qstRow = DT_QuotationServiceType.Rows.Find(PK_QuotationServiceType);
            DataRow textRow = DT_QuotationBillingItem.Select(string.Format("ItemType = {0} and FK_Owner = '{1}' and FK_QuotationItem = '{2}'",
                new object[] {
                    (byte)QuotationBillingItemType.Text,
                    PK_QuotationServiceType,
                    FK_QuotationItem
                }), "", DataViewRowState.CurrentRows).FirstOrDefault();
            string name = string.Format("{0} / {1}",
                DsMetaDaten.Tables["hilKonzertSaison"].Rows.Find(qstRow["FK_KonzertSaison"])["Bezeichnung"].ToString(),
                DsDaten.Tables["hilKontrollArten"].Rows.Find(qstRow["FK_KontrollArt"])["Bezeichnung"].ToString());

            if (textRow == null)
            {
                textRow = CreateBillingItem(FK_QuotationItem, QuotationBillingItemType.Text);
                textRow["FK_Owner"] = PK_QuotationServiceType;
            }
            if (textRow["ItemName"].ToString() != name) textRow["ItemName"] = name;

            return textRow;
        }

        /// <summary>
        /// Finds or creates the quotation item owned by the service and keeps its subject equal to
        /// the service's name from hilKonzertDienstleistung.
        /// </summary>
        public DataRow AddOrGetQuotationItemForService(Guid PK_QuotationService)
        {
            DataRow serviceRow = DT_QuotationService.Rows.Find(PK_QuotationService);
            DataRow itemRow = DT_QuotationItem.Select(string.Format("FK_Owner = '{0}'", PK_QuotationService), "", DataViewRowState.CurrentRows).FirstOrDefault();
            string name = DsDaten.Tables["hilKonzertDienstleistung"].Rows.Find(serviceRow["FK_KonzertDienstleistung"])["Bezeichnung"].ToString();

            if (itemRow == null)
            {
                itemRow = CreateItem(QuotationItemType.BillingItem, name);
                itemRow["FK_Owner"] = PK_QuotationService;
            }
            if (itemRow["Subject"].ToString() != name) itemRow["Subject"] = name;

            return itemRow;
        }

        public class CopyParameters
        {
            public Guid PK_NewQuotation { get; set; }
            public string TemplateName { get; set; }
            public QuotationType QuotationType { get; set; }
        }

    }
}
