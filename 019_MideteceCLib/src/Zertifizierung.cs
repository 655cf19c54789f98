/*
 * Loads, filters, edits and saves certification rows for a customer's certification order, and
 * produces the print documents and QR codes for a certificate print record. The constructor reads
 * settings into properties, and GetMetaDaten fills the shared metadata with helper tables such as
 * hilBioStatus and the date combos. The data loaders then put the Zertifizierung, archive, history
 * and combo tables into DsDaten. The user's edits pass through setData and the parent propagation
 * in ZertCheckErgChildren into the Zertifizierung table, and Update saves that table in one
 * transaction. Most writes send small parameter tables to named data-access objects inside
 * BeginnTran/CommitTran, with RollBackTran and a rethrow on failure.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using BLBase = BusinessLayerBase.BusinessBaseObject;
using eCert = ValnoVio.eCInterfaces;
using ValnoVio.eCLib;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using Midetec.eCLib.Validation;
using ValnoVio.eCInterfaces.Validation;
using Midetec.eCLib.Zertifikate;
using ValnoVio.eCInterfaces.Checkliste;
using System.Diagnostics;
using Midetec.Core;
using Midetec.Core.Data;
using System.Runtime.Serialization;
using System.Linq;


namespace Midetec.eCLib {
    using Zert = Zertifizierung;
    /// <summary>
    /// Builds on eCDataLib, which supplies DsDaten, DsMetaDaten, addDsTable, getDataAccessObject,
    /// LoadEinstellung and the transaction calls used throughout. Settings are read once in the
    /// constructor, so a changed setting only reaches new instances.
    /// </summary>
    public class Zertifizierung : eCDataLib, eCert.IDataLib {
        #region Rollen

        /// <summary>
        /// Die Rolle "Dezertifizieren unterbinden" wurde von "Inspektoren" nach "Besucher" übernommen.
        /// </summary>
        public static readonly Guid PK_Rolle_dezertifizieren_unterbinden = new Guid("75571187-5C33-4825-9DBD-85D94F18F75A");

        #endregion Rollen

        #region Properties
        #region Zertifizierung Details Mehrfachselect
        /// <summary>
        /// Both flags are true only when the setting text equals "true" in any case. A missing
        /// setting or any other text gives false.
        /// </summary>
        public bool ZertifikatDuplicateVerwenden { get; private set; }

        public bool WebZertErstellenNachfragen { get; private set; }

        /// <summary>
        /// Both are filled only when the TraderGroupProgressForm language table has exactly two
        /// rows: row 0 gives header and row 1 gives description. Otherwise both stay null.
        /// </summary>
        public string header { get; private set; }
        public string description { get; private set; }

        #endregion

        #region Zertifizierung Details Überschreiben-/Anfragelevel
        /// <summary>
        /// The constructor lower-cases these strings, and trims the GueltigBis and Datum ones as
        /// well. CreateArgs compares five of them with lower-case literals such as "true", "false",
        /// "immer", "nie", "set" and "remove", so a setting written "True" still matches.
        /// </summary>
        public string ZertifizierungDetailsUeberschreiben { get; private set; }

        public string ZertfiziererUberschreiben { get; private set; }

        public string ZertfiziertAmUberschreiben { get; private set; }

        public string UpdateZertifizierungGueltigBis { get; private set; }

        public string AskUpdateZertifizierungDatumVon { get; private set; }

        public string AskUpdateZertifizierungDatumBis { get; private set; }
        #endregion

        /// <summary>
        /// Both are read through the typed LoadEinstellung overload and default to false when the
        /// setting is missing.
        /// </summary>
        public bool AutoCertNumber { get; private set; }
        public bool CheckIfPrintOriginalCertificate { get; private set; }

        /// <summary>
        /// This flag is only ever switched to true, by the role check in the constructor. Nothing
        /// in this class resets it.
        /// </summary>
        public bool RejectDezertifizierung { get; private set; }

        public string DetailsVonMasterVererben { get; private set; }

        public ExpandEnum ExpandTree { get; private set; }
        #region EnumDeclairation
        public enum ExpandEnum { Expanded, Collapsed, CustomSetting }

        public enum ZertifizierungDruckJournalAktionen { OriginalzertifikatGedruckt = 3044761, DuplikatGedruckt = 3044762, OriginalzertifikatZurückgesetzt = 3044763 }

        /// <summary>
        /// The category is sent to data access as its integer text, for example Tiere becomes
        /// "3060872" and All becomes "0". VerProdukt and VerProduktLand have the same values as
        /// VerarbeitungsProdukte and HofProdukte, so at run time they are the same enum values and
        /// cannot be separate cases in one switch.
        /// </summary>
        public enum ZertObjektTypeKat {
            All = 0,
            HofProdukte = 3060865,
            VerarbeitungsProdukte = 3060874,
            /// <summary>Processed products of a processor (Art "V", VerarbeitungsproduktZuVerarbeiter).</summary>
            VerProdukt = VerarbeitungsProdukte,
            /// <summary>Processed products of a farm (Art "L", VerarbeitungsproduktZuVerarbeiter).</summary>
            VerProduktLand = HofProdukte,
            LVProdukte = 3060871,
            LohnProdukteVA = 3060870,
            Tiere = 3060872,
            Kulturen = 3060867,
            ZertHProd = 3060876,
            ZertVProd = 3060877,
            Trainer = 3060974,
            Courseware = 3060976,
            Managementsystem = 3062941,
            ARM_SOP = 3112849
        }

        /// <summary>
        /// setData gets these values by casting integers read from hilBioStatus. NoAction is 0, so
        /// a field that reads as 0 or a status with no matching row changes nothing.
        /// </summary>
        public enum DatumSetAktionen { NoAction, Set = 3146814, Clear = 3146815 }

        /// <summary>
        /// This is the answer of the checkCreateWebZertifikat callback. Only Ja creates the web
        /// copy; Nein and NichtGeantwortet both end the document loop in CreateZertifikatDokumente.
        /// </summary>
        public enum WebZertErstellenEntscheidung { Ja, Nein, NichtGeantwortet }

        #endregion

        /// <summary>
        /// When this is false, checkParentSchreiben returns without changing any parent rows.
        /// </summary>
        public bool ZertifizierungParentSchreiben { get; private set; }

        /// <summary>
        /// Each flag turns on one test in CheckErrorOnFinishCertificate. All three default to true
        /// when their setting is missing.
        /// </summary>
        public bool ErrorOnFinishCertificateCheckAddNewProducts { get; private set; }
        public bool ErrorOnFinishCertificateCheckDeleteProducts { get; private set; }
        public bool ErrorOnFinishCertificateCheckHistory { get; private set; }

        #region Fisheryzertifizierung
        /// <summary>
        /// GetDaten_ZertAuftrag fills FkZertAuftrag. UpdateSessionTimeStamp reads it and uses
        /// Guid.Empty when it is null.
        /// </summary>
        public bool FisheryCertification { get; set; }
        public Guid? FkZertAuftrag { get; set; }
        #endregion Fisheryzertifizierung

        #region Search
        #region Zertifizierung Meta Daten
        /// <summary>
        /// The backing field is static, so whatever the base class stores through _DsMeta is shared
        /// by all Zertifizierung instances in the process.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// Ein DataSet, welches dynamische Meta-Daten der Datenhaltung enthält.
        /// </summary>
        protected override DataSet _DsMeta {
            get {
                return _dsMeta;
            }

            set {
                _dsMeta = value;
            }
        }
        #endregion Zertifizierung Meta Daten
        /// <summary>
        /// These are plain search inputs kept for callers. InitFilter passes
        /// HistoryOnlyNewestEntryPerDay to GetDatenHist. ShowWebDelay is sent as "1" or "0" to the
        /// archive query and also decides in InitFilter whether the first history row keeps its
        /// time stamp.
        /// </summary>
        public string FK_ProduktFilter { get; set; }
        public Guid Search_ZertAuftragZuKunde { get; set; }
        public string Search_KDL { get; set; }
        public string Search_Name { get; set; }
        public Guid Search_Saison { get; set; }
        public string Search_History { get; set; }
        public bool HistoryOnlyNewestEntryPerDay { get; set; }
        public bool ShowWebDelay { get; set; }
        #endregion

        #endregion Properties
        /// <summary>
        /// Gibt den Tabnamen des FirstTabCertificate zurück. Z.B. (ZertifizierungTabPageKassazertifikat)
        /// </summary>
        public string FirstTabCertificate {
            // Returns null until GetMetaDaten has run, and also when the FirstTabCertificate
            // setting is missing, because the setting's default there is null.
            get {

                return _tabFirstTabCertificate;

            }
        }

        #region ZertifizierungDruck
        private static string _tabFirstTabCertificate;

        /// <summary>
        /// These constants are the table names in DsDaten behind DtZertifizierung and
        /// DtZertifizierungArchiv, and also the target name for several loads.
        /// </summary>
        public const string _Zertifizierung = "Zertifizierung";
        public const string _ZertifizierungArchiv = "ZertifizierungArchiv";
        /// <summary>
        /// These accessors return null when the named table is not loaded, because the
        /// DataTableCollection indexer returns null for an unknown name.
        /// </summary>
        public DataTable hilBioStatus { get { return DsMetaDaten.Tables["hilBioStatus"]; } }
        public DataTable DtZertAuftrag { get { return DsDaten.Tables["ZertAuftrag"]; } }
        public DataTable DtZertifizierung { get { return DsDaten.Tables[_Zertifizierung]; } }
        public DataTable DtZertifizierungArchiv { get { return DsDaten.Tables[_ZertifizierungArchiv]; } }
        public DataTable DtZertDatumEqualKontrollDatum { get { return DsDaten.Tables["ZertDatumEqualKontrollDatum"]; } }
        public DataTable HilHistory { get { return DsDaten.Tables["hilHistory"]; } }

        public DataTable DtZertifizierungDruck { get { return DsDaten.Tables["ZertifizierungDruck"]; } }

        /// <summary>
        /// InitFilter sets this back to null when it is earlier than the oldest history entry it
        /// loads.
        /// </summary>
        public DateTime? ZertTimeStamp { get; set; }


        public DataTable DtFiltersTmp { get { return DsDaten.Tables["FiltersTmp"]; } }
        #endregion


        /// <summary>
        /// Expects DsMetaDaten to already hold lngTraderGroupProgressForm, because that table's
        /// Rows is read below without a null check.
        /// </summary>
        public Zertifizierung() {
            #region Zertifizierung Details Mehrfachselect
            var trueString = LoadEinstellung("Zertifizierung.ExpandTree", "false");
            switch (trueString.ToLowerInvariant()) {
                case "true":
                    ExpandTree = ExpandEnum.Expanded;
                    break;
                case "custom":
                    ExpandTree = ExpandEnum.CustomSetting;
                    break;
                default:
                    ExpandTree = ExpandEnum.Collapsed;
                    break;
            }

            ExpandTree = ExpandEnum.Expanded; // per definitionem gefordert 
            #endregion

            #region Zertifizierung Details Überschreiben-/Anfragelevel
            ZertifizierungDetailsUeberschreiben = LoadEinstellung("ZertifizierungDetailsUeberschreiben", "nie").ToLower();
            ZertfiziertAmUberschreiben = LoadEinstellung("UpdateZertifizierungZertifiziertAm", "true").ToLower();
            ZertfiziererUberschreiben = LoadEinstellung("UpdateZertifizierungZertifizierer", "true").ToLower();
            DetailsVonMasterVererben = LoadEinstellung("Zertifizierung.DetailsVonMasterVererben", "immer").ToLower();
            UpdateZertifizierungGueltigBis = LoadEinstellung("UpdateZertifizierungGueltigBis", "immer").ToLower().Trim();
            AskUpdateZertifizierungDatumVon = LoadEinstellung("AskUpdateZertifizierungDatumVon", "false").ToLower().Trim();
            AskUpdateZertifizierungDatumBis = LoadEinstellung("AskUpdateZertifizierungDatumBis", "false").ToLower().Trim();
            #endregion

            AutoCertNumber = this.LoadEinstellung<bool>("Certificate.Manuel.AutoCertNumber", false);
            CheckIfPrintOriginalCertificate = this.LoadEinstellung<bool>("CheckIfPrintOriginalCertificate", default);
            // This is the only place RejectDezertifizierung is set. It depends on the roles the
            // current user holds when the instance is built.
            if (Midetec.eCLib.User.HasRolle(PK_Rolle_dezertifizieren_unterbinden)) RejectDezertifizierung = true;

            // Each of these string comparisons yields true only for the exact text "true" in any
            // case. For example, "yes" or "1" gives false.
            ErrorOnFinishCertificateCheckAddNewProducts = "true".Equals(LoadEinstellung("OnFinishCertificateCheckAddNewProducts", "true"), StringComparison.InvariantCultureIgnoreCase);
            ErrorOnFinishCertificateCheckDeleteProducts = "true".Equals(LoadEinstellung("OnFinishCertificateCheckDeleteProducts", "true"), StringComparison.InvariantCultureIgnoreCase);
            ErrorOnFinishCertificateCheckHistory = "true".Equals(LoadEinstellung("OnFinishCertificateCheckHistory", "true"), StringComparison.InvariantCultureIgnoreCase);
            ZertifizierungParentSchreiben = "true".Equals(LoadEinstellung("ZertifizierungParentSchreiben", "false"), StringComparison.InvariantCultureIgnoreCase);
            ZertifikatDuplicateVerwenden = "true".Equals(LoadEinstellung("ZertifikatDuplicateVerwenden", "false"), StringComparison.InvariantCultureIgnoreCase);
            WebZertErstellenNachfragen = "true".Equals(LoadEinstellung("Certificate.EVersionQuestion", "false"), StringComparison.InvariantCultureIgnoreCase);

            // If the row count is anything other than two, header and description are left unset.
            if (DsMetaDaten.Tables["lngTraderGroupProgressForm"].Rows.Count == 2) {
                header = DsMetaDaten.Tables["lngTraderGroupProgressForm"].Rows[0].FieldI<string>("Text");
                description = DsMetaDaten.Tables["lngTraderGroupProgressForm"].Rows[1].FieldI<string>("Text");
            }
        }

        /// <summary>
        /// Replaces DsDaten with the caller's DataSet. After this, accessors such as
        /// DtZertifizierung and methods such as FilterData and setData work on that set.
        /// </summary>
        public void SetDaten(DataSet dsDaten) {
            DsDaten = dsDaten;
        }

        /// <summary>
        /// Die Meta-Daten der Datenhaltung werden vom Data Access Layer geholt und die entsprechenden fachlichen Struktur-Anpassungen durchgeführt.
        /// Nach Ausführung dieser Methode sind die Metadaten in _DsMeta enthalten.
        /// </summary>     
        public override void GetMetaDaten() {
            // Starting a new DataSet drops the metadata from an earlier call before everything is
            // rebuilt.
            DsMeta = new DataSet();
            DataSet dsZertifizierung = DsMeta;

            AddLanguage(new string[] { "TraderGroupProgressForm" });

            #region ElementDeclarations

            LocObjectStore.AddClone(_Zertifizierung, "Zertifizierung1");
            LocObjectStore[_Zertifizierung].Merge(LocObjectStore["VerarbeitungsproduktSuche"], false);

            LocObjectStore["BetriebsZertifizierung"].Merge(LocObjectStore["ZertifizierungsUebersicht"]);
            LocObjectStore.AddClone("BetriebsZertifizierung", "ZertifizierungsUebersicht");

            // The print templates are requested with the parameter "69". The result is renamed
            // hilVorlagen before the merge so that it sits next to the other helper tables.
            PrintDocumente oPDS = new PrintDocumente();
            oPDS.GetDaten(new string[] {
                69.ToString()
            });
            DataTable dt = oPDS.DsDaten.Tables["PrintDocumente"];
            dt.TableName = "hilVorlagen";
            dsZertifizierung.Merge(dt);

            // In the web app an empty ZertStatus helper table is added. The status table also gets
            // PK_KonZertDienstleistungZuFK_ST as its primary key before
            // InsertRowForNothingSelected adds a blank entry. On the desktop path the table is
            // added without a key.
            DataTable dtKonZertStatus = GetKonZertStatusAlle("BioStatus");
            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp) {
                dsZertifizierung.Tables.Add(GetHilfsDatenLeer("ZertStatus", eCDataLib.StDeletedRow.Show));
                dtKonZertStatus.PrimaryKey = new DataColumn[] { dtKonZertStatus.Columns["PK_KonZertDienstleistungZuFK_ST"] };
                InsertRowForNothingSelected(dtKonZertStatus);
            }

            dsZertifizierung.Tables.Add(dtKonZertStatus);
            dsZertifizierung.Tables.Add(GetHilfsDaten("WarenArten", eCDataLib.StDeletedRow.Show));
            dsZertifizierung.Tables.Add(GetHilfsDaten("Bezugssaison", eCDataLib.StDeletedRow.Show));
            dsZertifizierung.Tables.Add(GetHilfsDatenLeer("DBNullFilter", eCDataLib.StDeletedRow.Show));

            // hilZertDat and hilGueltigDat are copies of the hilDBNullFilter table added just
            // above, so both date combos offer the same entries. The copies can only be made after
            // that table is in DsMeta.
            DataTable dtZertDat = DsMeta.Tables["hilDBNullFilter"].Copy();
            dtZertDat.TableName = "hilZertDat";
            DataTable dtGueltigDat = DsMeta.Tables["hilDBNullFilter"].Copy();
            dtGueltigDat.TableName = "hilGueltigDat";

            DsMeta.Merge(dtZertDat);
            DsMeta.Merge(dtGueltigDat);


            // The value goes into a static field, so every instance reports this tab name through
            // FirstTabCertificate until the next GetMetaDaten.
            _tabFirstTabCertificate = LoadEinstellung("FirstTabCertificate", null);
            
            // The table comes back named SysFileKatAnZertifizierung and is renamed with the hil
            // prefix so it matches the other helper tables.
            var sysFileArr = getDataAccessObject("SysFileKatAnZertifizierung");
            dsZertifizierung.Tables.Add(sysFileArr.GetDaten("false"));
            dsZertifizierung.Tables["SysFileKatAnZertifizierung"].TableName = "hilSysFileKatAnZertifizierung";


            #endregion ElementDeclarations

            var getKontrollStellen = getDataAccessObject("KontrollStelleCmb");
            dsZertifizierung.Tables.Add(getKontrollStellen.GetDaten());

            // The season list is loaded only in the web app.
            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp) {
                dsZertifizierung.Tables.Add(GetAlleKonZertSaisonen("Saison"));
            }
        }

        /// <summary>
        /// Runs the CheckErrorOnFinishCertificate query only when at least one check is enabled;
        /// otherwise it returns a result with every flag false. Each enabled check looks for rows
        /// whose mod is 'u' (history), 'i' (new products) or 'd' (deleted products), and Error is
        /// true when any enabled check finds one. For example, with only the history check on, rows
        /// with mod 'i' flag nothing.
        /// </summary>
        public ErrorOnFinishCertificate CheckErrorOnFinishCertificate(string pkZertifizierungDruck, Guid pkVerarbeitungsproduktZuVerarbeiter) {
            ErrorOnFinishCertificate eofc = new ErrorOnFinishCertificate() { Error = false, ErrorCheckAddNewProducts = false, ErrorCheckDeleteProducts = false, ErrorCheckHistory = false };

            if (ErrorOnFinishCertificateCheckAddNewProducts || ErrorOnFinishCertificateCheckDeleteProducts || ErrorOnFinishCertificateCheckHistory) {
                DataTable dt = FillDatenTable("CheckErrorOnFinishCertificate", new string[] { pkZertifizierungDruck, pkVerarbeitungsproduktZuVerarbeiter.ToString() });
                if (ErrorOnFinishCertificateCheckHistory && dt.Select("mod='u'").Length > 0) {
                    eofc.Error = true;
                    eofc.ErrorCheckHistory = true;
                }
                if (ErrorOnFinishCertificateCheckAddNewProducts && dt.Select("mod='i'").Length > 0) {
                    eofc.Error = true;
                    eofc.ErrorCheckAddNewProducts = true;
                }
                if (ErrorOnFinishCertificateCheckDeleteProducts && dt.Select("mod='d'").Length > 0) {
                    eofc.Error = true;
                    eofc.ErrorCheckDeleteProducts = true;
                }
            }
            return eofc;
        }

        /// <summary>
        /// Gets a number for a print record by sending a one-row table through the
        /// ZertifizierungNummerVergeben data-access object inside a transaction. LoadDataRow with
        /// false leaves the row in Added state, so Update treats it as new. Nr starts as an empty
        /// string and is read back from the same row after Update, so the method returns whatever
        /// Update left in that column. Any exception rolls back and is rethrown.
        /// </summary>
        public string NummerVergeben(Guid PK_ZertifizierungDruck) {
            var da = getDataAccessObject("DataAccessLayereCert.ZertifizierungNummerVergeben, DataAccessLayereCert", true);
            BeginnTran();
            string res;
            try {
                using (DataTable dtSave = new DataTable("ZertifizierungNummerVergeben")) {
                    DataRow drSave = null;
                    dtSave.Columns.Add("FK_ZertifizierungDruck", typeof(Guid));
                    dtSave.Columns.Add("Nr", typeof(string));

                    drSave = dtSave.LoadDataRow(new object[] { PK_ZertifizierungDruck, "" }, false);
                    da.Update(dtSave);

                    res = drSave["Nr"].ToString();
                }
                CommitTran();
            }
            catch {
                RollBackTran();
                throw;
            }
            return res;
        }

        /// <summary>
        /// Uses the same one-row pattern as NummerVergeben, but through ZertifizierungBestaetigen.
        /// When generateZertificateNumber is true, an extra ManualNumber column carries
        /// zertificateNumber; otherwise the row holds only the key and an empty Nr. Returns Nr as
        /// it stands after Update.
        /// </summary>
        public string ZertifizierungDruckBestaetigen(Guid pkZertifizierungDruck, bool generateZertificateNumber = false, string zertificateNumber = "") {
            var da = getDataAccessObject("DataAccessLayereCert.ZertifizierungBestaetigen, DataAccessLayereCert", true);
            BeginnTran();
            string Nr;
            try {
                using (DataTable dtSave = new DataTable("ZertifizierungBestaetigen")) {
                    DataRow drSave = null;
                    dtSave.Columns.Add("FK_ZertifizierungDruck", typeof(Guid));
                    dtSave.Columns.Add("Nr", typeof(string));
                    if (generateZertificateNumber) {
                        dtSave.Columns.Add("ManualNumber", typeof(string));
                        drSave = dtSave.LoadDataRow(new object[] { pkZertifizierungDruck, "", zertificateNumber }, false);
                    }
                    else {
                        drSave = dtSave.LoadDataRow(new object[] { pkZertifizierungDruck, "" }, false);
                    }

                    da.Update(dtSave);

                    Nr = drSave["Nr"].ToString();
                }
                CommitTran();
            }
            catch {
                RollBackTran();
                throw;
            }
            return Nr;
        }

        /// <summary>
        /// Reverses ZertifizierungDruckBestaetigen through its own data-access object.
        /// CreateZertifikatDokumente calls it when a main document gets no key. The key arrives as
        /// text, and a malformed key makes new Guid throw inside the try, so the transaction is
        /// rolled back and the error rethrown.
        /// </summary>
        public void ZertifizierungDruckBestaetigenRollback(string pkZertifizierungDruck) {
            var da = getDataAccessObject("DataAccessLayereCert.ZertifizierungBestaetigenRollback, DataAccessLayereCert", true);
            BeginnTran();
            try {
                DataTable dtSave = new DataTable("ZertifizierungBestaetigenRollback");
                dtSave.Columns.Add("FK_ZertifizierungDruck", typeof(Guid));
                dtSave.LoadDataRow(new object[] { new Guid(pkZertifizierungDruck) }, false);

                da.Update(dtSave);

                CommitTran();
            }
            catch {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Confirms the print record, creates its QR code, renders each document row through the
        /// generatePDF callback and then saves the document keys written into the rows. If a main
        /// document comes back with Guid.Empty, the run is marked for rollback and the loop stops.
        /// An external-signature exception still carries a document key, so the loop goes on; the
        /// exception is rethrown only after the keys are saved.
        /// </summary>
        public void CreateZertifikatDokumente(
            Guid FK_Person,
            Guid PK_ZertifizierungDruck,
            Action<Guid> generateQRCode,
            Func<GeneratePDFArgs, Guid> generatePDF,
            Func<WebZertErstellenEntscheidung> checkCreateWebZertifikat
        ) {
            // Confirmation runs first, in its own transaction. Rendering failures later in the
            // method therefore undo it through ZertifizierungDruckBestaetigenRollback rather than
            // through a shared transaction.
            ZertifizierungDruckBestaetigen(PK_ZertifizierungDruck);

            // Three settings choose how the QR code is made. RestCall.CreateQRCode hands the key
            // to the generateQRCode callback. Otherwise CreateQRCodeForUseInFileDownloadService
            // chooses between the URL template in UpdateQRCode and the GetCertificate link, where
            // UseEncriptedKeyForQRCodeCreation decides whether the key is encrypted.
            var createQRCodeForUseInFileDownloadService = this.LoadEinstellung<bool>("CreateQRCodeForUseInFileDownloadService", false);
            var useEncriptedKeyForQRCodeCreation = this.LoadEinstellung<bool>("UseEncriptedKeyForQRCodeCreation", false);
            var createQrCodeOutsideEcert = this.LoadEinstellung<bool>("RestCall.CreateQRCode", false);
            if (createQrCodeOutsideEcert) {                
                generateQRCode(PK_ZertifizierungDruck);
            }
            else {
                if(!createQRCodeForUseInFileDownloadService)
                    UpdateQRCode(PK_ZertifizierungDruck);
                else
                    UpdateWebserviceZertifikatQRCode(PK_ZertifizierungDruck, useEncriptedKeyForQRCodeCreation);
            }            

            // Every generatePDF call in this run gets the same key table, keyed by the person. It
            // holds the print record as object and one new FK_Postausgang Guid.
            string currLang = Midetec.eCLib.User.Sprache;
            Hashtable alPersons = new Hashtable();
            PersonKeys pKeys = new PersonKeys();
            pKeys.FK_Person = FK_Person.ToString();
            pKeys.FK_Objekt.Add(PK_ZertifizierungDruck.ToString());
            pKeys.FK_Postausgang = Guid.NewGuid().ToString();
            alPersons.Add(pKeys.FK_Person, pKeys);

            // Loads the document rows for the print record with AktuellerStand false. Their
            // PK_Document, PK_DocumentWeb and PK_DocumentDuplicate cells are filled below and
            // saved in finally.
            DataTable dtDokumente = DTDokumente(PK_ZertifizierungDruck.ToString());

            // The finally block reads these three variables. The exception object is thrown only
            // when docusignError has been set.
            bool rollback = false;

            bool docusignError = false;
            ValnoVio.ExternalSignature.DocuSign.DocusignException docusignException = new ValnoVio.ExternalSignature.DocuSign.DocusignException();

            try {

                foreach (DataRow r in dtDokumente.Rows) {
                    Guid fkDoc = Guid.Empty;

                    try {
                        // The main copy passes the row's existing PK_Document and Filename to the
                        // callback. The web and duplicate copies below do not pass them.
                        fkDoc = generatePDF(new GeneratePDFArgs() {
                            alKeys = alPersons,
                            systemfileart = r["Systemfileart"].ToString(),
                            betreff = r["Betreff"].ToString(),
                            vorlage = r["NameVorlage"].ToString(),
                            sprache = currLang,
                            fk_vorlage = r["FK_DokumentVorlage"].ToString(),
                            web = false,
                            pk_Document = TB.toGuid(r["PK_Document"]),
                            filename = Convert.ToString(r["Filename"]),
                            signWithDocuSign = r.FieldI<bool>("SignWithDocuSign", false)
                        });
                    }
                    catch (ValnoVio.ExternalSignature.DocuSign.DocusignException e) {
                        // The exception carries the key of the document it concerns, so the row
                        // still gets a document key. The error is remembered and rethrown after
                        // saving.
                        fkDoc = Guid.Parse(e.PkDocument);
                        docusignError = true;
                        docusignException = e;

                    }


                    // A main document key of Guid.Empty ends the loop. The finally block then
                    // undoes the confirmation instead of saving the documents.
                    if (fkDoc != Guid.Empty) {
                        r["PK_Document"] = fkDoc;

                        // A web template is recognised by a non-null, non-empty
                        // FK_DokumentVorlageWeb. The callback is asked once for each such row, so
                        // a caller may be asked several times in one run.
                        if (r["FK_DokumentVorlageWeb"] != null && r["FK_DokumentVorlageWeb"] != DBNull.Value && r["FK_DokumentVorlageWeb"].ToString() != "") {

                            WebZertErstellenEntscheidung zertErstellung = checkCreateWebZertifikat();
                            if (zertErstellung == WebZertErstellenEntscheidung.Ja) {
                                try {
                                    fkDoc = generatePDF(new GeneratePDFArgs() {
                                        alKeys = alPersons,
                                        systemfileart = r["SystemfileartWeb"].ToString(),
                                        betreff = r["BetreffWeb"].ToString(),
                                        vorlage = r["NameVorlageWeb"].ToString(),
                                        sprache = currLang,
                                        fk_vorlage = r["FK_DokumentVorlageWeb"].ToString(),
                                        web = true,
                                        signWithDocuSign = r.FieldI<bool>("SignWithDocuSign", false)
                                    });
                                }
                                catch (ValnoVio.ExternalSignature.DocuSign.DocusignException e) {
                                    fkDoc = Guid.Parse(e.PkDocument);
                                    docusignError = true;
                                    docusignException = e;
                                } 

                                // An empty web key skips this row's duplicate and moves to the
                                // next row. The PK_Document already written for this row stays.
                                if (fkDoc == Guid.Empty) continue;
                                r["PK_DocumentWeb"] = fkDoc;
                            }
                            else {
                                // Any answer other than Ja leaves the loop. rollback stays false,
                                // so the rows handled so far are still saved in finally.
                                break;
                            }
                        }

                        // The duplicate is rendered with web set to true and, like the web copy,
                        // without pk_Document and filename.
                        if (r["FK_DokumentVorlageDuplicate"] != null && r["FK_DokumentVorlageDuplicate"] != DBNull.Value && r["FK_DokumentVorlageDuplicate"].ToString() != "") {

                            try {
                                fkDoc = generatePDF(new GeneratePDFArgs() {
                                    alKeys = alPersons,
                                    systemfileart = r["SystemfileartDuplicate"].ToString(),
                                    betreff = r["BetreffDuplicate"].ToString(),
                                    vorlage = r["NameVorlageDuplicate"].ToString(),
                                    sprache = currLang,
                                    fk_vorlage = r["FK_DokumentVorlageDuplicate"].ToString(),
                                    web = true,
                                    signWithDocuSign = r.FieldI<bool>("SignWithDocuSign", false)
                                });
                            }
                            catch (ValnoVio.ExternalSignature.DocuSign.DocusignException e) {
                                fkDoc = Guid.Parse(e.PkDocument);
                                docusignError = true;
                                docusignException = e;
                            }

                            if (fkDoc == Guid.Empty) continue;
                            r["PK_DocumentDuplicate"] = fkDoc;

                        }
                    }
                    else {
                        rollback = true;
                        break;
                    }
                }

            }
            catch (ValnoVio.ExternalSignature.DocuSign.DocusignException e) {
                // This catches an external-signature exception thrown outside the inner handlers,
                // for example by the checkCreateWebZertifikat callback. The documents handled so
                // far are still saved.
                docusignError = true;
                docusignException = e;
            }
            catch (Exception ex) {
                // Setting rollback here makes the finally block undo the confirmation before the
                // exception leaves the method.
                rollback = true;
                throw ex;
            }
            finally {
                // Runs on every exit. Either the confirmation is undone, or the document keys in
                // dtDokumente are saved by UpdateZertDruckDokumente in a transaction of their own.
                // The stored external-signature error is thrown only after that, so the saved keys
                // are kept.
                if (rollback) ZertifizierungDruckBestaetigenRollback(PK_ZertifizierungDruck.ToString());
                else UpdateZertDruckDokumente(dtDokumente);

                if (docusignError)
                    throw docusignException;

            }



        }

        /// <summary>
        /// After each procedure the certificate monitor is reorganised for the customer in
        /// _fk_kunde. GetDaten_ZertAuftrag sets that field; until it runs, the value is Guid.Empty.
        /// </summary>
        public void DeleteZertauftrag(Guid pkZertauftrag) {
            ExecuteProcedur("eCert_ZertAuftragRemove@Upd", new ProzedurParameter("@PK_Zertauftrag", pkZertauftrag));
            Midetec.eCLib.SCM.SCMDenorm.ReorgCertMonitor(SCM.SCMDenormReorgArgs.PersonKDL(Guid.Empty, _fk_kunde));
        }
        public void SetZertauftragAsCopied(Guid pkZertauftrag) {
            ExecuteProcedur("eCert_ZertAuftragSetIsCopied@upd", new ProzedurParameter("@PK_Zertauftrag", pkZertauftrag));
            Midetec.eCLib.SCM.SCMDenorm.ReorgCertMonitor(SCM.SCMDenormReorgArgs.PersonKDL(Guid.Empty, _fk_kunde));
        }

        /// <summary>
        /// Rows.Find needs a primary key on dtZertifikat. If no row matches, Find returns null, and
        /// the resulting exception rolls back the transaction and is rethrown. The deleted row is
        /// then written by Update, which receives it in Deleted state.
        /// </summary>
        public void DeleteZertifizierungDruck(string pkZertifizierungDruck, DataTable dtZertifikat) {
            var da = getDataAccessObject("DataAccessLayereCert.ZertifizierungDruck, DataAccessLayereCert", true);
            BeginnTran();
            try {
                dtZertifikat.Rows.Find(pkZertifizierungDruck).Delete();
                da.Update(dtZertifikat);
                CommitTran();
            }
            catch {
                RollBackTran();
                throw;
            }
        }

        void eCert.IDataLib.GetDaten(string[] param) {
        }

        /// <summary>
        /// Befüllt DsDaten mit den Daten für Zertifikate.
        /// </summary>
        /// <param name="fkZertauftrag">PK Zertifizierungsauftrag</param>
        /// <param name="fkKunde">PK Kunde</param>
        /// <param name="kontrollModus">Finaler oder nichtfinaler Kontrollmodus</param>
        public DataTable GetDaten(Guid? fkZertauftrag, Guid? fkZertAntrag, string fkKunde, string fkSaison, string fkKza, string fkKdl, string fkProduktFilter, ZertObjektTypeKat zertObjektTypeKat = ZertObjektTypeKat.All, ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum kontrollModus = ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.nichtfinal) {
            // The final control modes become "0" and all other modes become "1"; see
            // GetKontrollModusString.
            string kontrollModusString = GetKontrollModusString(kontrollModus);
            // The values are read by position for the ZertifizierungAuftrag query: order, request,
            // KZA, KDL, product filter, category number and control-mode flag. Missing nullable
            // keys are sent as null.
            DataTable dt = addDsTable("ZertifizierungAuftrag", _Zertifizierung, true, new string[] {
                !fkZertauftrag.HasValue ? null : fkZertauftrag.ToString(), !fkZertAntrag.HasValue ? null : fkZertAntrag.ToString(), fkKza, fkKdl, fkProduktFilter, ((int)zertObjektTypeKat).ToString(), kontrollModusString
            });
            GetAdditionalDaten(dt, fkKza, fkKunde, fkSaison);
            // In the web app a computed copy of FK_KonZertDienstleistung is added as an expression
            // column, so it always follows the source column. It is skipped when already present,
            // because adding the same column name twice would throw.
            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp && dt.Columns.Contains("FK_KonZertDienstleistung") && !dt.Columns.Contains("FK_KonZertDienstleistungWebLiveCopy")) {
                var fkNewCol = new System.Data.DataColumn("FK_KonZertDienstleistungWebLiveCopy", typeof(Guid));
                fkNewCol.Expression = "FK_KonZertDienstleistung";
                dt.Columns.Add(fkNewCol);
            }

            return dt;
        }

        /// <summary>
        /// Uses the same data-access object as GetDaten, with the full parameter list. Each value's
        /// meaning comes from its position in the array, so a new parameter must be placed where
        /// the query expects it. Empty nullable dates and statuses are sent as null, and set dates
        /// use DateTime.ToString in the current culture.
        /// </summary>
        public DataTable GetZertifizierungauftrag(Guid pk_ZertAuftrag, Guid fk_ZertAntrag = default(Guid), Guid fk_KZA = default(Guid), Guid fk_KDL = default(Guid), Guid fk_ProduktFilter = default(Guid), int fk_ZertObjektTypeKatFilter = 0, eCert.Checkliste.KontrollModusEnum fk_KontrollModus = eCert.Checkliste.KontrollModusEnum.nichtfinal, DateTime? timeStamp = default(DateTime?), bool produktUpd = false, bool nurActive = false, int? fk_ZertStatus = default, bool autoWriteZert = false, Guid fk_Kontrollart = default(Guid), bool setValuesForProduct = false, bool setValueJaNein = false, string setValueAnmerkung = null, DateTime? setValueGueltig = null, string anmerkung = null, Guid fk_CertificationActionManagement = default(Guid), Guid fk_PersonFishery = default(Guid), bool checkZertAm = false) {
            var getZert = getDataAccessObject("ZertifizierungAuftrag");
            var dt = getZert.GetDaten(new string[] {
                pk_ZertAuftrag.ToString(),
                fk_ZertAntrag.ToSelParamStr(),
                fk_KZA.ToSelParamStr(),
                fk_KDL.ToSelParamStr(),
                fk_ProduktFilter.ToSelParamStr(),
                fk_ZertObjektTypeKatFilter.ToString(),
                GetKontrollModusString(fk_KontrollModus),
                timeStamp == null ? null : timeStamp.Value.ToString(),
                produktUpd.ToBitStr(),
                nurActive.ToBitStr(),
                fk_ZertStatus == null ? null : fk_ZertStatus.Value.ToString(),
                autoWriteZert.ToBitStr(),
                fk_Kontrollart.ToSelParamStr(),
                setValuesForProduct.ToBitStr(),
                setValueJaNein.ToBitStr(),
                setValueAnmerkung,
                setValueGueltig == null ? null : setValueGueltig.Value.ToString(),
                anmerkung,
                fk_CertificationActionManagement.ToSelParamStr(),
                fk_PersonFishery.ToSelParamStr(),
                checkZertAm.ToBitStr()
            }, _Zertifizierung);
            return dt;
        }

        /// <summary>
        /// Befüllt DsDaten mit den Daten für Zertifikate.
        /// </summary>
        /// <param name="fkZertauftrag">PK Zertifizierungsauftrag</param>
        /// <param name="fkKunde">PK Kunde</param>
        /// <param name="kontrollModus">Finaler, nichtfinaler Kontrollmodus oder nur die anderen Zertifikate</param>
        public DataTable GetDaten(Guid fkZertauftrag, string fkKunde, ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum kontrollModus, Guid fkCertificationActionManagement, Guid fkFishery) {
            string kontrollModusString = GetKontrollModusString(kontrollModus);
            // Calls the stored procedure directly with the current time and the current user.
            // Unlike the other overload, the result is only returned and is not added to DsDaten.
            DataTable newTable = ExecuteProcedur("eCert_ZertifizierungAuftrag@Sel",
                    new ProzedurParameter() { Name = "@PK_ZertAuftrag", Value = fkZertauftrag.ToString() },
                    new ProzedurParameter() { Name = "@FK_CertificationActionManagement", Value = fkCertificationActionManagement.ToString() },
                    new ProzedurParameter() { Name = "@TimeStamp", Value = DateTime.Now },
                    new ProzedurParameter() { Name = "@FK_User", Value = Midetec.eCLib.User.PK_Person },
                    new ProzedurParameter() { Name = "@FK_KontrollModus", Value = kontrollModusString },
                    new ProzedurParameter() { Name = "@FK_PersonFishery", Value = fkFishery }
                   );
            newTable.TableName = _Zertifizierung;
            // Making the first column the primary key lets callers use Rows.Find on the returned
            // table.
            newTable.PrimaryKey = new DataColumn[] { newTable.Columns[0] };
            return newTable;
        }

        /// <summary>
        /// The four final modes map to "0"; every other mode, including nichtfinal, maps to "1".
        /// For example, trainings_final gives "0" and nichtfinal gives "1".
        /// </summary>
        private string GetKontrollModusString(ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum kontrollModus) {
            string kontrollModusString = "1";
            switch (kontrollModus) {
                case ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.final:
                case ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.arm_sop_final:
                case ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.trainings_final:
                case ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.managementsystem_final:
                    kontrollModusString = "0";
                    break;
            }
            return kontrollModusString;

        }

        /// <summary>
        /// Loads the tables that go with a Zertifizierung load. These are the control dates
        /// GetZertAm reads, the four combo tables built from dtZert, the workflow table when a KZA
        /// is given, and the print journal with Guid.Empty as key. The metadata is merged only
        /// after all of these are in place.
        /// </summary>
        private void GetAdditionalDaten(DataTable dtZert, string fkKza, string fkKunde, string fkSaison) {
            addDsTable("ZertDatumEqualKontrollDatum", new string[] { fkKunde, fkSaison });
            addDsTable(getDtKDLFilter(dtZert));
            addDsTable(getDtKatFilter(dtZert));
            addDsTable(getDtErgZertFilter(dtZert));
            addDsTable(getDtErgKoFilter(dtZert));
            if (fkKza != null) GetDatenWf(fkKza);
            GetDatenZertifikatDruckJournal(Guid.Empty);
            mergeMetadatenToDsDaten();
        }


        #region Datasetfunktionen für die Suche

        #region Workflow
        /// <summary>
        /// Fills the workflow table BetriebsZertifizierung for the KZA. GetAdditionalDaten calls
        /// this only when a KZA is given.
        /// </summary>
        public void GetDatenWf(string FK_Kza) {
            addDsTable("BetriebsZertifizierungKontrolle", "BetriebsZertifizierung", false, new string[] { FK_Kza });
        }
        #endregion Workflow

        /// <summary>
        /// Filtert den Bereich der Zertifizierungsoberfläche
        /// </summary>
        /// <param name="isHistory">Datenset aus Zertifizierung oder ZertifizierungArchiv</param>
        public DataTable FilterData(bool isHistory, Guid kdl, string katFilter, string koErgebnis, string zertErgebnis, string gueltigDatCmb, DateTime? zertifizierung_GueltigVon, DateTime? zertifizierung_GueltigBis, string zertDatCmb, DateTime? zertifizierung_ZertVon, DateTime? zertifizierung_ZertBis, string filterText, int zertifizierung_Vorschlag, int zertifizierung_Zertifiziert, bool zertifizierung_FilterAntrag) {
            // Single quotes are doubled because the text is embedded in a DataTable filter
            // expression between quotes; [, * and % are bracketed so the LIKE matches them literally.
            if (!string.IsNullOrEmpty(filterText)) filterText = filterText.Replace("'", "''").Replace("[", "[[]").Replace("*", "[*]").Replace("%", "[%]");
            // Builds one DataTable filter expression from the combo values and hands it to
            // doFilter, which applies it to the DefaultView of the archive or the current table;
            // that table is returned. A null category means -1 and null results mean "0", and both
            // mean no restriction. For both result combos and both date combos, 3047716 adds an
            // is-null test and 3047717 an is-not-null test. Any other result value is matched as a
            // status key, and all clauses are joined with and.
            DataTable dtZertifizierung;
            StringBuilder filter = new StringBuilder();
            if (isHistory) dtZertifizierung = DsDaten.Tables[_ZertifizierungArchiv];
            else dtZertifizierung = DsDaten.Tables[_Zertifizierung];

            if (kdl != Guid.Empty) filter.Append("FK_KonzertDienstleistung='" + Convert.ToString(kdl) + "' ");

            if (katFilter == null) katFilter = "-1";
            if (koErgebnis == null) koErgebnis = "0";
            if (zertErgebnis == null) zertErgebnis = "0";

            if (katFilter != "-1") {
                if (filter.Length != 0) filter.Append(" and ");
                filter.Append("(FK_ZertObjektTypeKat='" + katFilter + "')");
            }

            if (koErgebnis != "0") {
                if (filter.Length != 0) filter.Append(" and ");
                if (koErgebnis == "3047716") filter.Append("(FK_StatusK is null)");
                else if (koErgebnis == "3047717") filter.Append("(FK_StatusK is not null)");
                else filter.Append("(FK_StatusK='" + koErgebnis + "')");
            }

            if (zertErgebnis != "0") {
                if (filter.Length != 0) filter.Append(" and ");
                if (zertErgebnis == "3047716") filter.Append("(FK_BioStatus is null)");
                else if (zertErgebnis == "3047717") filter.Append("(FK_BioStatus is not null)");
                else filter.Append("(FK_BioStatus='" + zertErgebnis + "')");
            }

            // Date ranges apply only when the combo is "0". The upper bound is a strict less-than
            // one day later, so a Bis of 10 March keeps every value before 11 March 00:00, the
            // whole 10th included. The dates are formatted with the current culture.
            if (gueltigDatCmb == "0") {
                if (zertifizierung_GueltigBis != null) {
                    if (filter.Length != 0) filter.Append(" and  (Gueltigbis <'" + zertifizierung_GueltigBis.Value.AddDays(1) + "')");
                    else filter.Append("(Gueltigbis <'" + zertifizierung_GueltigBis.Value.AddDays(1) + "')");
                }
                if (zertifizierung_GueltigVon != null) {
                    if (filter.Length != 0) filter.Append(" and  (Gueltigbis >='" + zertifizierung_GueltigVon.Value + "')");
                    else filter.Append("(Gueltigbis >='" + zertifizierung_GueltigVon.Value + "')");
                }
            }
            else if (gueltigDatCmb == "3047716") if (filter.Length != 0) filter.Append("and (Gueltigbis is null)"); else filter.Append(" (Gueltigbis is null)");
            else if (gueltigDatCmb == "3047717") if (filter.Length != 0) filter.Append("and (Gueltigbis is not null)"); else filter.Append("(Gueltigbis is not null)");

            // The certification-date combo follows the same scheme as the validity combo above:
            // from-date inclusive, to-date plus one day exclusive.
            if (zertDatCmb == "0") {
                if (zertifizierung_ZertVon != null) {
                    if (filter.Length != 0) filter.Append(" and  ( ZertifiziertAm >='" + zertifizierung_ZertVon.Value + "')");
                    else filter.Append("( ZertifiziertAm >='" + zertifizierung_ZertVon.Value + "')");
                }
                if (zertifizierung_ZertBis != null) {
                    if (filter.Length != 0) filter.Append(" and ( ZertifiziertAm <'" + zertifizierung_ZertBis.Value.AddDays(1) + "')");
                    else filter.Append("(ZertifiziertAm <'" + zertifizierung_ZertBis.Value.AddDays(1) + "')");
                }
            }
            else if (zertDatCmb == "3047716") if (filter.Length != 0) filter.Append(" and (ZertifiziertAm is null)"); else filter.Append("(ZertifiziertAm is null)");
            else if (zertDatCmb == "3047717") if (filter.Length != 0) filter.Append("and (ZertifiziertAm is not null)"); else filter.Append("(ZertifiziertAm is not null)");

            // The escaped text is matched as a substring of five text columns, and those tests are
            // joined with or.
            if (!string.IsNullOrEmpty(filterText)) {
                if (filter.Length != 0) filter.Append(" and ");
                filter.Append("(Bezeichnung like '%" + filterText + "%'  or  Bezeichnung2 like '%" + filterText + "%' or  Bezeichnung3 like '%" + filterText + "%' or  Anmerkung like '%" + filterText + "%' or  Anmerkung1 like '%" + filterText + "%')");
            }

            // A value of 2 switches the proposal filter off, 1 requires JaNeinK = 1, and any other
            // value requires JaNeinK = 0. Rows whose Zertkat equals TabellenName always pass this
            // test.
            if (zertifizierung_Vorschlag != 2) {
                if (filter.Length != 0) filter.Append(" and ");
                if (zertifizierung_Vorschlag == 1) filter.Append("(Zertkat= TabellenName or JaNeinK = 1)");
                else filter.Append("(Zertkat= TabellenName or JaNeinK = 0)");
            }

            // Uses the same three-way scheme on JaNein: 2 means no filter, 1 means certified and
            // anything else means not certified.
            if (zertifizierung_Zertifiziert != 2) {
                if (filter.Length != 0) filter.Append(" and ");
                if (zertifizierung_Zertifiziert == 1) filter.Append("(JaNein = 1)");
                else filter.Append("(JaNein = 0)");

            }

            // When set, only rows with IsInAuftragAktiv true remain.
            if (zertifizierung_FilterAntrag) {
                if (filter.Length != 0) filter.Append(" and ");
                filter.Append(" (IsInAuftragAktiv=True)");
            }

            // doFilter may widen the expression so that the ancestors of the matching rows stay
            // visible.
            doFilter(dtZertifizierung, filter);

            return dtZertifizierung;
        }

        /// <summary>
        /// Applies sbFilter to the table's DefaultView. When the filter matches some but not all
        /// rows, the filter is widened so the tree above each match stays visible. For each Reihung
        /// it takes the deepest Ebene among the matches and adds that service's rows with the same
        /// Reihung and a smaller Ebene. It also adds the Reihung 0 rows of every
        /// FK_Konzertdienstleistung or FK_MS1 value seen. If nothing or everything matches, the
        /// filter is used unchanged.
        /// </summary>
        private void doFilter(DataTable dt, StringBuilder sbFilter) {
            DataRow[] drs = dt.Select(sbFilter.ToString());
            if (drs.Length > 0 && drs.Length != dt.Rows.Count) {
                // Both dictionaries are keyed by Reihung alone. If matches from two services share
                // a Reihung, the service of the first row at the deepest Ebene is the one
                // recorded.
                Dictionary<int, int> maxEbeneProReihung = new Dictionary<int, int>();
                Dictionary<int, string> filterProReihung = new Dictionary<int, string>();
                List<Guid> added = new List<Guid>();
                foreach (DataRow dr in drs) {
                    if (!maxEbeneProReihung.ContainsKey(dr.FieldI<int>("Reihung", 0))) {
                        maxEbeneProReihung.Add(dr.FieldI<int>("Reihung", 0), dr.FieldI<int>("Ebene", 0));
                        // For example, matches at Reihung 4 with Ebene 2 and 3 give
                        // "FK_Konzertdienstleistung='<kdl>' and Reihung=4 and ebene<3". That
                        // brings in the Ebene 0 to 2 rows of that branch.
                        filterProReihung.Add(dr.FieldI<int>("reihung", 0), "FK_Konzertdienstleistung='" + dr.FieldI<Guid>("FK_Konzertdienstleistung") + "' and Reihung=" + dr.FieldI<int>("Reihung", 0) + " and ebene<" + dr.FieldI<int>("Ebene", 0));
                    }
                    else if (maxEbeneProReihung[dr.FieldI<int>("Reihung", 0)] < dr.FieldI<int>("Ebene", 0)) {
                        maxEbeneProReihung[dr.FieldI<int>("Reihung", 0)] = dr.FieldI<int>("Ebene", 0);
                        filterProReihung[dr.FieldI<int>("Reihung", 0)] = "FK_Konzertdienstleistung='" + dr.FieldI<Guid>("FK_Konzertdienstleistung") + "' and Reihung=" + dr.FieldI<int>("Reihung", 0) + " and ebene<" + dr.FieldI<int>("Ebene", 0);
                    }
                    if (dr["FK_Konzertdienstleistung"].IsNotNull() && !added.Contains((Guid)dr["FK_Konzertdienstleistung"]))
                        added.Add((Guid)dr["FK_Konzertdienstleistung"]);
                    // FK_MS1 values go into the same list as the service keys. The Reihung 0 rows
                    // whose FK_Konzertdienstleistung equals such a value are therefore shown too.
                    if (dr["FK_MS1"].IsNotNull() && !added.Contains((Guid)dr["FK_MS1"]))
                        added.Add((Guid)dr["FK_MS1"]);
                }

                StringBuilder sbTemp = new StringBuilder();
                if (added.Count != 0) {
                    foreach (Guid record in added) {
                        if (sbTemp.Length == 0) sbTemp.Append("Reihung = 0 and ( FK_Konzertdienstleistung ='" + record + "'");
                        else sbTemp.Append("or FK_Konzertdienstleistung ='" + record + "'");
                    }
                    sbTemp.Append(")");
                }

                StringBuilder sbreihung = new StringBuilder();
                if (filterProReihung.Count != 0) {
                    foreach (string s in filterProReihung.Values) {
                        if (sbreihung.Length == 0) sbreihung.Append("(" + s);
                        else sbreihung.Append(") or (" + s);
                    }
                    sbreihung.Append(")");
                }
                // The extra parts are joined to the original with or. In DataTable expressions and
                // binds tighter than or, so the result reads as (user filter) or ancestor rows.
                if (sbreihung.Length != 0) sbFilter.Append(" or " + sbreihung);
                if (sbTemp.Length != 0) sbFilter.Append(" or (" + sbTemp + ")");
            }

            // CurrentRows keeps deleted rows out of the view while added and modified rows stay
            // visible.
            dt.DefaultView.RowFilter = sbFilter.ToString();
            dt.DefaultView.RowStateFilter = DataViewRowState.CurrentRows;
        }

        /// <summary>
        /// Loads Zertifizierung rows for every existing, valid order of the customer (Exist = 1 and
        /// UnGueltig = 0) into one table. The rows of each order get the order's Bezeichnung in
        /// Bezeichnung3. The control-mode flag is fixed to "1", the non-final value. At the end the
        /// four combo tables are rebuilt from the combined table.
        /// </summary>
        public DataTable GetDatenUebersicht(Guid fk_Kunde, string fk_KZA, string fk_KDL, string fk_ProduktFilter, ZertObjektTypeKat zertObjektTypeKat) {
            DataTable dtZertAuftrag = DtZertauftragZuKunde;

            if (dtZertAuftrag == null) dtZertAuftrag = GetZertAuftragZuKunde(fk_Kunde, true, true, true);

            DataTable dtZert = DtZertifizierung;
            // Clearing first keeps rows from an earlier load out of the overview.
            if (dtZert != null) dtZert.Clear();

            DataRow[] rows = dtZertAuftrag.Select("Exist = 1 and UnGueltig = 0");

            foreach (DataRow row in rows) {
                Guid pk_ZertAuftrag = row.FieldI<Guid>("PK_ZertAuftrag");
                if (pk_ZertAuftrag != Guid.Empty) {
                    dtZert = addDsTable("ZertifizierungAuftrag", _Zertifizierung, true, true, new string[] {
                        pk_ZertAuftrag.ToString(), null, fk_KZA, fk_KDL, fk_ProduktFilter, ((int)zertObjektTypeKat).ToString(), "1"
                    });
                    // Only the rows of the current order get its label. The AcceptChanges below
                    // commits the label so it is not saved later as a user change.
                    DataRow[] drSaisonen = dtZert.Select(string.Format("FK_ZertAuftrag = '{0}'", pk_ZertAuftrag.ToString()));
                    for (int i = 0; i < drSaisonen.Length; ++i) {
                        drSaisonen[i]["Bezeichnung3"] = row["Bezeichnung"];
                    }
                }
                dtZert.AcceptChanges();
            }
            // When no order produced a table, one load with Guid.Empty still creates it, so the
            // filter builders below receive a table with the right columns.
            if (dtZert == null)
                dtZert = addDsTable("ZertifizierungAuftrag", _Zertifizierung, true, true, new string[] {
                    Guid.Empty.ToString(), null, fk_KZA, fk_KDL, fk_ProduktFilter, ((int)zertObjektTypeKat).ToString(), "1"
            });

            addDsTable(getDtKDLFilter(dtZert));

            addDsTable(getDtKatFilter(dtZert));

            addDsTable(getDtErgZertFilter(dtZert));

            addDsTable(getDtErgKoFilter(dtZert));

            return dtZert;
        }
        #endregion

        /// <summary>
        /// Fügt der Tabelle in den DsDaten das DataTable "ZertAuftrag" hinzu.
        /// </summary>
        /// <param name="fk_ZertAuftrag">PK des Zertifizierungsauftrags</param>
        /// <param name="fk_konzertsaison">PK der Konzertsaison</param>
        /// <returns>PK vom ZertifizierungsAuftrag</returns>
        public Guid? GetDaten_ZertAuftrag(Guid? fk_ZertAuftrag, string fk_kunde, string fk_konzertsaison) {
            // Same as the four-argument overload without a KZA.
            return GetDaten_ZertAuftrag(fk_ZertAuftrag, fk_kunde, fk_konzertsaison, null);
        }
        /// <summary>
        /// Fügt der Tabelle in den DsDaten das DataTable "ZertAuftrag" hinzu.
        /// </summary>
        /// <param name="fk_ZertAuftrag">PK des Zertifizierungsauftrags</param>
        /// <param name="fk_konzertsaison">PK der Konzertsaison</param>
        /// <param name="fk_kza">PK des Betriebsauftrags</param>
        /// <returns>PK vom ZertifizierungsAuftrag</returns>
        public Guid? GetDaten_ZertAuftrag(Guid? fk_ZertAuftrag, string fk_kunde, string fk_konzertsaison, Guid? fk_kza) {
            // Remembers the customer in _fk_kunde for the monitor reorganisation in
            // DeleteZertauftrag, SetZertauftragAsCopied and Update. Null or empty text gives
            // Guid.Empty, and malformed text throws in new Guid. FkZertAuftrag is replaced only
            // when the query returns a row, so with no rows the previous value is returned.
            if (string.IsNullOrEmpty(fk_kunde)) {
                _fk_kunde = Guid.Empty;
            }
            else {
                _fk_kunde = new Guid(fk_kunde);
            }
            var dt = addDsTable("ZertifizierungCreateAuftrag", "ZertAuftrag", true, new string[] {
                                (!fk_ZertAuftrag.HasValue) ? null : fk_ZertAuftrag.ToString(), fk_kunde, fk_konzertsaison, (!fk_kza.HasValue) ? null : fk_kza.ToString()});
            if (dt.Rows.Count > 0) FkZertAuftrag = dt.Rows[0].FieldI<Guid>("PK_ZertAuftrag");
            return FkZertAuftrag;
        }

        #region Archiv
        /// <summary>
        /// A null fk_ZertAuftrag is sent as an empty string, because Nullable.ToString returns ""
        /// when there is no value. The third addDsTable argument is true only outside the web app.
        /// </summary>
        public void GetDatenArchiv(Guid? fk_ZertAuftrag, Guid? fk_ZertAntrag, string fk_kunde, ZertObjektTypeKat zertObjektTypeKat, DateTime timestamp, string fk_konzertsaison, string fk_VerarbeitungsProduktZuVerarbeiter, string fk_KonZertSammelauftrag) {
            var dt = addDsTable("ZertifizierungAuftragArchiv", _ZertifizierungArchiv, !IDataAccessLayerBase.ApplicationSettings.IsWebApp, new string[] {
                (fk_ZertAuftrag).ToString(), !fk_ZertAntrag.HasValue ? null : fk_ZertAntrag.ToString(), ((int)zertObjektTypeKat).ToString(), timestamp.ToString(), fk_VerarbeitungsProduktZuVerarbeiter, fk_KonZertSammelauftrag, ShowWebDelay ? "1" : "0" });

            // The four combo tables are rebuilt from the archive rows, in the same way
            // GetAdditionalDaten builds them for the current rows.
            addDsTable(getDtErgKoFilter(dt));
            addDsTable(getDtErgZertFilter(dt));
            addDsTable(getDtKDLFilter(dt));
            addDsTable(getDtKatFilter(dt));
            mergeMetadatenToDsDaten();
        }

        /// <summary>
        /// Each Refresh method rebuilds one combo table from the current Zertifizierung table and
        /// replaces it in DsDaten through addDsTable.
        /// </summary>
        public void RefreshKDLFilter() {
            addDsTable(getDtKDLFilter(DsDaten.Tables[_Zertifizierung]));
        }
        /// <summary>
        /// Collects distinct service key and name pairs from rows whose FK_ZertObjektType is
        /// 3060895, sorted by name. Distinct compares the anonymous pairs by value, so each service
        /// appears once. A nothing-selected row is added, and AcceptChanges leaves the table
        /// without pending changes.
        /// </summary>
        public DataTable getDtKDLFilter(DataTable dt) {

            var dtKDL = (from Zert in dt.Rows.Cast<DataRow>()
                         where Zert.FieldI<int>("FK_ZertObjektType", 0) == 3060895
                         orderby Zert.FieldI<string>("KonzertdienstleistungName")
                         select new {
                             PK_KDL = Zert.FieldI<Guid>("FK_Konzertdienstleistung"),
                             KDL = Zert.FieldI<string>("KonzertdienstleistungName")
                         }).Distinct();

            DataTable dtKDLFilter = new DataTable("hilKDLFilter");
            dtKDLFilter.Columns.Add("PK_KDL", typeof(System.Guid));
            dtKDLFilter.Columns.Add("KDL", typeof(string));
            dtKDL.CopyToDataTable(dtKDLFilter);
            dtKDLFilter.TableName = "hilKDLFilter";
            InsertRowForNothingSelected(dtKDLFilter);
            dtKDLFilter.AcceptChanges();
            return dtKDLFilter;
        }

        /// <summary>
        /// Ergebnis ZERT Filter
        /// </summary>
        public void RefreshErgZertFilter() {
            addDsTable(getDtErgZertFilter(DsDaten.Tables[_Zertifizierung]));
        }
        /// <summary>
        /// Ergebnis ZERT Filter
        /// </summary>
        public DataTable getDtErgZertFilter(DataTable dt) {
            // Leaves out rows whose FK_BioStatus is null or 0. The pairs hold the raw cell
            // objects, and anonymous-type equality calls Equals on them, so equal boxed status
            // numbers collapse into one entry. The null and not-null choices from metadata go to
            // the top, and InsertRowForNothingSelected is called here with an extra argument of 0.
            DataTable dtKDL = new DataTable("hilZertErg");
            dtKDL.Columns.Add("PK_Erg", typeof(Int32));
            dtKDL.Columns.Add("Ergebnis", typeof(string));
            var dtKDLFiltered = (from Zert in dt.Rows.Cast<DataRow>()
                                 where Zert.FieldI<int?>("FK_BioStatus") != null && Zert.FieldI<int?>("FK_BioStatus") != 0
                                 orderby Zert.FieldI<string>("BioStatus")
                                 select new {
                                     PK_Erg = Zert["FK_BioStatus"],
                                     Ergebnis = Zert["BioStatus"]
                                 }).Distinct();
            dtKDLFiltered.CopyToDataTable(dtKDL);
            AddDBNullFilter(dtKDL);
            dtKDL.TableName = "hilZertErg";
            InsertRowForNothingSelected(dtKDL, 0);
            dtKDL.AcceptChanges();
            return dtKDL;
        }

        /// <summary>
        /// Copies the hilDBNullFilter rows to the top of dtKDL, leaving out the row at index 0 and
        /// any row whose first column is 0. It walks backwards and inserts each copy at position 0,
        /// so the copies keep their metadata order. For example, rows [0, A, B] insert B first and
        /// then A before it, giving A, B and then the status rows. The first column is cast to int,
        /// so it must hold integers.
        /// </summary>
        void AddDBNullFilter(DataTable dtKDL) {
            //managed from hilDBNullFilter
            for (int i = DsMeta.Tables["hilDBNullFilter"].Rows.Count - 1; i > 0; i--) {
                DataRow drFilter = DsMeta.Tables["hilDBNullFilter"].Rows[i];
                if ((int)drFilter[0] == 0)
                    continue;
                var dr = dtKDL.NewRow();
                dr[0] = drFilter[0]; dr[1] = drFilter[1];
                dtKDL.Rows.InsertAt(dr, 0);
            }
        }

        /// <summary>
        /// Ergebnis KO Filter
        /// </summary>
        public void RefreshErgKoFilter() {
            addDsTable(getDtErgKoFilter(DsDaten.Tables[_Zertifizierung]));
        }
        /// <summary>
        /// Ergebnis KO Filter
        /// </summary>

        public DataTable getDtErgKoFilter(DataTable dt) {
            // Has the same shape as the result combo, but uses FK_StatusK and StatusK. addRowAll
            // adds an extra entry, and no rows are taken from hilDBNullFilter.
            var dtKO = (from Zert in dt.Rows.Cast<DataRow>()
                        where Zert.FieldI<int?>("FK_StatusK") != null && Zert.FieldI<int?>("FK_StatusK") != 0
                        orderby Zert.FieldI<string>("StatusK")
                        select new {
                            PK_Erg = Zert.FieldI<int?>("FK_StatusK"),
                            Ergebnis = Zert.FieldI<string>("StatusK")
                        }).Distinct();
            DataTable dtKoFilter = new DataTable("hilKoErg");
            dtKoFilter.Columns.Add("PK_Erg", typeof(System.Int32));
            dtKoFilter.Columns.Add("Ergebnis", typeof(string));
            dtKO.CopyToDataTable(dtKoFilter);
            InsertRowForNothingSelected(dtKoFilter);
            dtKoFilter.TableName = "hilKoErg";
            addRowAll(dtKoFilter);
            dtKoFilter.AcceptChanges();

            return dtKoFilter;
        }

        /// <summary>
        /// Kategorien Filter
        /// </summary>
        public void RefreshKatFilter() {
            addDsTable(getDtKatFilter(DsDaten.Tables[_Zertifizierung]));
        }
        /// <summary>
        /// Kategorien Filter
        /// </summary>
        public DataTable getDtKatFilter(DataTable dt) {
            // Builds the category combo from rows with ShowInKDL true, as distinct pairs of
            // category number and language text sorted by that text.
            var dtKat = (from Obj in dt.Rows.Cast<DataRow>()
                         where Obj.FieldI<bool>("ShowInKDL", false) == true
                         orderby Obj.FieldI<string>("ZertObjektTypeKatLng")
                         select new {
                             PK_ZertObjektTypeKat = Obj.FieldI<int>("FK_ZertObjektTypeKat"),
                             Text = Obj.FieldI<string>("ZertObjektTypeKatLng")
                         }
                        ).Distinct()
                        ;

            var dtKat1 = new DataTable("hilKatFilter");
            dtKat1.Columns.Add("PK_ZertObjektTypeKat", typeof(System.Int32));
            dtKat1.Columns.Add("Text", typeof(string));
            dtKat.CopyToDataTable(dtKat1);
            InsertRowForNothingSelected(dtKat1);
            dtKat1.AcceptChanges();
            return dtKat1;
        }


        #region Druck (Original, Webzertifikat)

        /// <summary>
        /// Passes the print key straight to the data access and returns its table without adding it
        /// to DsDaten.
        /// </summary>
        public DataTable GetZertifizierungDruckZuVertragsstatus(string PK_ZertifizierungDruck) {
            var da = getDataAccessObject("ZertifizierungDruckZuVertragsstatus");
            DataTable dt = da.GetDaten(PK_ZertifizierungDruck);
            return dt;
        }

        #region History

        /// <summary>
        /// Loads the history without a product filter and with all entries rather than only the
        /// newest per day.
        /// </summary>
        public void GetDatenHist(Guid? fkZertAuftrag, string fkKunde, ZertObjektTypeKat zertKat, string fkKonzertSaison) {
            GetDatenHist(fkZertAuftrag, fkKunde, zertKat, fkKonzertSaison, null, false);
        }


        /// <summary>
        /// Loads the history into hilHistory; onlyNewestEntryPerDay is sent as a bit string. The
        /// newest TimeStampValue is kept in maxZertHistoryTimeStamp, so UpdateSessionTimeStamp can
        /// later check whether the newest time stamp has changed since this load.
        /// </summary>
        public DataTable GetDatenHist(Guid? fkZertauftrag, string fkKunde, ZertObjektTypeKat zertKat, string fkKonzertSaison, string fkProdukt, bool onlyNewestEntryPerDay = false) {
            var dt = addDsTable("ZertifizierungAuftragHist", "hilHistory", true, new string[] { Convert.ToString(fkZertauftrag), ((int)zertKat).ToString(CultureInfo.InvariantCulture), Convert.ToString(fkProdukt), onlyNewestEntryPerDay.ToBitStr() });
            this.maxZertHistoryTimeStamp = GetMaxHistoryTimeStampValue(dt);
            return dt;
        }

        /// <summary>
        /// Reads the history again directly from the data-access object with category "0" and no
        /// product, without touching hilHistory. UpdateSessionTimeStamp compares the result with
        /// the remembered value.
        /// </summary>
        private DateTime? GetMaxHistoryTimeStamp(Guid FK_ZertAuftrag) {
            var getDataAccessObject = this.getDataAccessObject("ZertifizierungAuftragHist");
            var dt = getDataAccessObject.GetDaten(FK_ZertAuftrag.ToString(), "0", null, "0");
            return GetMaxHistoryTimeStampValue(dt);
        }

        /// <summary>
        /// Max over an empty table gives DBNull, which becomes null here; otherwise the newest time
        /// stamp is returned.
        /// </summary>
        private DateTime? GetMaxHistoryTimeStampValue(DataTable historyTable) {
            object maxValue = historyTable.Compute("Max(TimeStampValue)", "");
            if (maxValue.IsNull())
                return null;
            else
                return (DateTime)maxValue;
        }

        #endregion


        /// <summary>
        /// Liefert die Kopfdaten für einen Zertifizierungsauftrag und die untergeordneten PksZpg im Format für das Legendendruckblatt. 
        /// </summary>
        /// <param name="FK_ZertAuftrag">PK des Zertifizierungsauftrags</param>
        /// SP: eArbeitsliste.ZertifizierungsListe.dll => ZertifizierungDruck.LoadData()
        public void GetDatenZertifikatsdruck(Guid fk_kunde, Guid fk_konzertsaison, string fk_konzertsammelauftrag, Guid fk_ZertAuftrag, Guid? fk_ZertAntrag, string FK_Verarbeitungsprodukt = null, string FK_Auditproject = null, bool showHist = false, bool showDeleted = false, Guid fkZertifizierungDruck = default(Guid)) {
            // The values are positional for the ZertifizierungDruck search. An empty season is
            // sent as null, the local machine name from Dns.GetHostName is passed along, and flags
            // are sent as bit strings.
            addDsTable(
                getDataAccessObject("ZertifizierungDruck")
                .GetDatenSuche(
                    fk_kunde.ToString(),
                    fk_konzertsaison == Guid.Empty ? null : fk_konzertsaison.ToString(),
                    fk_konzertsammelauftrag,
                    fk_ZertAuftrag.ToString(),
                    null,
                    FK_Verarbeitungsprodukt,
                    FK_Auditproject,
                    Dns.GetHostName(),
                    showHist.ToBitStr(),
                    showDeleted.ToBitStr(),
                    fkZertifizierungDruck.ToString()
            ));

            // Web app only. ShowHistory is added once with false, then set for rows that are
            // history or have ZertVersion above 1, unless they are manual certificates. For
            // example, ZertVersion 2 and not manual gives true, while IsHistory but manual gives
            // false. AcceptChanges keeps these flags from counting as edits.
            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp) {
                if (!this.DtZertifizierungDruck.Columns.Contains("ShowHistory")) this.AddColumnWithValuesToDataTable(DtZertifizierungDruck, "ShowHistory", typeof(bool), false);

                foreach (DataRow dr in DtZertifizierungDruck.Rows) {
                    if (
                        (dr.FieldI<bool>("IsHistory", false) || dr.FieldI<int>("ZertVersion", 0) > 1) && !dr.FieldI<bool>("ManuellesZertifikat", false)
                    ) {
                        dr.SetFieldI("ShowHistory", true);
                    }
                }
                DtZertifizierungDruck.AcceptChanges();
            }
        }
        #endregion

        #region DruckJournal
        /// <summary>
        /// Reloads the print journal for one print record. GetAdditionalDaten calls it with
        /// Guid.Empty.
        /// </summary>
        public void GetDatenZertifikatDruckJournal(Guid PK_ZertifizierungDruck) {
            addDsTable("ZertifizierungDruckJournal", new string[] { PK_ZertifizierungDruck.ToString() });
        }
        #endregion

        #region Legende 
        /// <summary> 
        /// Liefert die ausgewählte Legende aufgrund des Sachgebietes 
        /// </summary> 
        public DataSet GetDatenLegende(string legende) {
            // Returns the legend in a new DataSet and leaves DsDaten alone. GetDatenLegendeAddDt
            // adds the same data to DsDaten instead.
            DataSet Legende = new DataSet();
            var ds = getDataAccessObject("ZertifizierungAuftragLegende");
            Legende.Merge(ds.GetDaten(legende));
            return Legende;
        }

        /// <summary> 
        /// Ergänzt Legende in Tabelle um die ausgewählte Tabelle in DsDaten 
        /// </summary> 
        public void GetDatenLegendeAddDt(string legende) {
            addDsTable("ZertifizierungAuftragLegende", new string[] { legende });
        }
        #endregion
        #region Journaleintrag schreiben
        public void InsertDatenZertifikatDruckJournalEintrag(Guid PK_ZertifizierungDruck, ZertifizierungDruckJournalAktionen Aktion) {
            InsertDatenZertifikatDruckJournalEintrag(PK_ZertifizierungDruck, Aktion, true);
        }
        /// <summary>
        /// User is parsed as a Guid, so it must hold Guid text. After the insert the journal is
        /// reloaded for this print record unless ReloadJournal is false; the two-argument overload
        /// always reloads.
        /// </summary>
        public void InsertDatenZertifikatDruckJournalEintrag(Guid PK_ZertifizierungDruck, ZertifizierungDruckJournalAktionen Aktion, bool ReloadJournal) {
            ProzedurParameterCollection ppCol = new ProzedurParameterCollection();
            ppCol.Add("@PK_ZertifizierungDruck", PK_ZertifizierungDruck);
            ppCol.Add("@FK_ZertifikatsDruckJournal", (int)Aktion);
            ppCol.Add("@FK_User", new Guid(User));
            base.ExecuteProcedur("eCert_ZertifizierungDruckJournal@Ins", ppCol);
            if (ReloadJournal) GetDatenZertifikatDruckJournal(PK_ZertifizierungDruck);
        }
        #endregion
        #region Zertifikatsdokumente bestätigen
        /// <summary>
        /// Sets the printed flag of the print record's documents through a procedure, together with
        /// the current user.
        /// </summary>
        public void UpdateZertifizierungDruckDokumente(Guid PK_ZertifizierungDruck, bool Printed) {
            ProzedurParameterCollection ppCol = new ProzedurParameterCollection();
            ppCol.Add("@PK_ZertifizierungDruck", PK_ZertifizierungDruck);
            ppCol.Add("@DocumentIsPrinted", Printed);
            ppCol.Add("@FK_User", new Guid(User));
            base.ExecuteProcedur("eCert_ZertifizierungDruckDokumenteSetPrinted@Upd", ppCol);
        }
        #endregion
        #endregion Druck

        #region Validierung
        /// <summary>
        /// Validiert die aktuellen Checklistendaten vor dem Versenden
        /// </summary>
        public eCert.Validation.IValidationResults ValidateZertifizierung(Guid fk_ZertAuftrag, eCert.Checkliste.KontrollModusEnum modus) {

            // Runs only the validators whose ObjectType is eCZertifizierung. The order key and the
            // integer value of the control mode are passed under the parameter names those
            // validators read.
            var engine = new ValidationEngine();

            var validators = engine.Validators.Where(v => v.ObjectType == ValnoVio.eCInterfaces.Validation.ValidatorObjectType.eCZertifizierung);

            ValidatorArguments args = new ValidatorArguments();
            args.Set("@FK_ZertAuftrag", fk_ZertAuftrag);
            args.Set("@FK_KontrollModus", (int)modus);
            var result = engine.Validate(validators, args);

            return result;
        }

        #endregion Validierung
        #region Update

        /// <summary>
        /// Zertifizierung-Session, in der die eigenen Änderungen eines Artikels identifiziert werden können,
        /// also müssen im Zertifizierungsdatensatz sessionTimeStamp und maxZertHistoryTimeStamp an den gleichen Wert angepasst werden.
        /// </summary>
        private void UpdateSessionTimeStamp() {
            // A null FkZertAuftrag becomes Guid.Empty here. When the newest history time stamp in
            // the database differs from the remembered one, a new session time stamp starts and
            // the remembered value is updated. Otherwise the previous session time stamp is
            // reused.
            var currentMaxZertHistorTimeStamp = GetMaxHistoryTimeStamp(FkZertAuftrag.GetValueOrDefault());
            if (currentMaxZertHistorTimeStamp != maxZertHistoryTimeStamp) {
                sessionTimeStamp = DateTime.Now;
                maxZertHistoryTimeStamp = currentMaxZertHistorTimeStamp;
            }

            var dtZert = DsDaten.Tables[_Zertifizierung];

            // The modified rows are captured before AcceptChanges, because stamping TimeStampA on
            // every row and accepting would otherwise lose which rows were edited. Only these rows
            // are set back to Modified; AcceptChanges settles the state of every other row.
            var modifiedRows = dtZert.Select(string.Empty, string.Empty, DataViewRowState.ModifiedCurrent);
            foreach (DataRow dr in dtZert.Rows) {
                dr["TimeStampA"] = sessionTimeStamp;
            }
            dtZert.AcceptChanges();
            foreach (var row in modifiedRows) {
                row.SetModified();
            }
        }

        /// <summary>
        /// sessionTimeStamp starts at construction time. maxZertHistoryTimeStamp stays null until
        /// GetDatenHist or UpdateSessionTimeStamp fills it. _fk_kunde is set by
        /// GetDaten_ZertAuftrag.
        /// </summary>
        private DateTime sessionTimeStamp = DateTime.Now;
        private DateTime? maxZertHistoryTimeStamp;
        private Guid _fk_kunde = Guid.Empty;
        /// <summary>
        /// Speichert Änderungen an den Zertifizierungen.
        /// Damit die eigenen Änderungen identifizert werden können muss die Zertifizierung-Session (sessionTimeStamp) angepasst werden.
        /// </summary>
        public void Update() {
            // This must run first, because it stamps TimeStampA and restores the Modified state
            // that the modifiedRows below depend on.
            UpdateSessionTimeStamp();

            var dtZert = DsDaten.Tables[_Zertifizierung];
            var modifiedRows = dtZert.Select(string.Empty, string.Empty, DataViewRowState.ModifiedCurrent);

            // The main table, the archive table if it is loaded and the post actions for the
            // changed rows are saved in one transaction. The certificate monitor is reorganised
            // after the commit, still inside the try.
            try {
                var oZertifizierungDal = getDataAccessObject(_Zertifizierung, true);
                var objZertifizierungAfterAction = getDataAccessObject("ZertifizierungPostActions", true);
                BeginnTran();

                oZertifizierungDal.Update(dtZert);

                if (DsDaten.Tables.Contains(_ZertifizierungArchiv)) {
                    var oZertifizierungDalArchiv = getDataAccessObject("ZertifizierungAuftragArchiv", true);
                    oZertifizierungDalArchiv.Update(DsDaten.Tables[_ZertifizierungArchiv]);
                }

                #region Post-Actions der Oberfläche (nach Update)
                if (modifiedRows.Length > 0) {
                    modifiedRows[0].BeginEdit();// is not showing this cols (for stored procedure).
                    modifiedRows[0].EndEdit();
                    objZertifizierungAfterAction.Update(modifiedRows);
                }
                #endregion
                CommitTran();

                Midetec.eCLib.SCM.SCMDenorm.ReorgCertMonitor(SCM.SCMDenormReorgArgs.PersonKDL(Guid.Empty, _fk_kunde));
            } catch {
                RollBackTran();
                throw;
            }


            // After saving, the quantity account is refreshed only when UpdateMengenkonto is
            // "true" in any case. It uses only the customer and season of the first changed row,
            // so changes across several customers refresh only that first one.
            if (modifiedRows.Length != 0) {
                #region Mengenkonto nach einer Änderung auf Zertifizierungsdetailebenen aktualisieren
                string updateMengenkonto = LoadEinstellung("UpdateMengenkonto", "false");
                if (!string.IsNullOrEmpty(updateMengenkonto) && updateMengenkonto.ToLower() == "true") {

                    var drChanged = modifiedRows[0];

                    Guid FK_Konzertsaison = drChanged.FieldI<Guid>("FK_KonzertSaison");

                    Guid FK_Kunde = drChanged.FieldI<Guid>("FK_Kunde");
                    Mengenkonto m = new Mengenkonto();
                    m.UpdateMengenKontoFreigabeMenge(FK_Kunde, FK_Konzertsaison);
                }
                #endregion

            }

        }
        #endregion

        #region QRCode

        /// <summary>
        /// Returns null unless exactly one row comes back. Otherwise it returns the key, the
        /// decoded image and the raw bytes.
        /// </summary>
        public QRCode GetQRCode(Guid PK_ZertifizierungDruck) {
            try {

                var da = getDataAccessObject("ZertifizierungDruckQRCode");
                var dt = da.GetDaten(PK_ZertifizierungDruck.ToString());

                if (dt.Rows.Count == 1) {

                    Guid id = (Guid)dt.Rows[0]["PK_ZertifizierungDruck"];
                    byte[] buffer = (byte[])dt.Rows[0]["QRCode"];
                    Image image = null;

                    // The stream is left open, because a Bitmap created from a stream needs that
                    // stream for as long as the image is used.
                    MemoryStream ms = new MemoryStream(buffer);
                    ms.Position = 0;
                    image = new Bitmap(ms);

                    return new QRCode() {
                        PK_ZertifizierungsDruck = id,
                        QRCodeImage = image,
                        QRCodeByte = buffer
                    };

                }

                return null;
            }
            catch { throw; }

        }


        /// <summary>
        /// The setting Zertifikat.QRCodeUrl is used as a format template: {0} receives the print
        /// key in plain form. The encoded image is stored through UpdateQRCode(Guid, Bitmap).
        /// </summary>
        public void UpdateQRCode(Guid PK_ZertifizierungDruck) {

            var strUrl = this.LoadEinstellung<string>("Zertifikat.QRCodeUrl", "http://www.testentry.com/Zertifikate.asmx/GetFileWithKey?encryptedKey={0}");
            string url = string.Format(strUrl, PK_ZertifizierungDruck.ToString());

            Midetec.Core.Drawing.QRCode.QRCodeGenerator qrcoder = new Midetec.Core.Drawing.QRCode.QRCodeGenerator();
            UpdateQRCode(PK_ZertifizierungDruck, qrcoder.Encode(url));


        }

        /// <summary>
        /// Here the same setting is used as a base address, and a path with key and
        /// fileLinkDownloadKey is appended. With encryptKey the key is replaced by the text from
        /// Cypher.Encrypt. The QR version comes from Zertifikat.QRCodeVersion and defaults to 0.
        /// </summary>
        public void UpdateWebserviceQRCode(Guid PK_ZertifizierungDruck, string fileLinkDownloadKeys, bool encryptKey) {

            var zertQrUrl = this.LoadEinstellung<string>("Zertifikat.QRCodeUrl", "http://localhost:1994/FileLinkDownload.asmx");

            var zertificateWebZertPattern = "/GetFileWithKey?key={0}&fileLinkDownloadKey={1}";

            var zKey = (object)PK_ZertifizierungDruck;
            if (encryptKey) {
                var cy = new ValnoVio.CypherLib.Cypher();
                zKey = cy.Encrypt(PK_ZertifizierungDruck.ToString());
            }

            string url = string.Format(zertQrUrl + zertificateWebZertPattern, zKey, fileLinkDownloadKeys);

            Midetec.Core.Drawing.QRCode.QRCodeGenerator qrcoder = new Midetec.Core.Drawing.QRCode.QRCodeGenerator();
            var strQrDefaultVersion = this.LoadEinstellung<int>("Zertifikat.QRCodeVersion", 0);
            qrcoder.QRCodeVersion = strQrDefaultVersion;
            UpdateQRCode(PK_ZertifizierungDruck, qrcoder.Encode(url));
        }

        /// <summary>
        /// Works like UpdateWebserviceQRCode, but appends the GetCertificate path with only the
        /// print key. CreateZertifikatDokumente uses it when
        /// CreateQRCodeForUseInFileDownloadService is on.
        /// </summary>
        public void UpdateWebserviceZertifikatQRCode(Guid PK_ZertifizierungDruck, bool encryptKey) {

            var zertQrUrl = this.LoadEinstellung<string>("Zertifikat.QRCodeUrl", "http://localhost:1994/FileLinkDownload.asmx");

            var zertificateUrlPattern = "/GetCertificate?key={0}";

            var zKey = (object)PK_ZertifizierungDruck;
            if (encryptKey) {
                var cy = new ValnoVio.CypherLib.Cypher();
                zKey = cy.Encrypt(PK_ZertifizierungDruck.ToString());
            }

            string url = string.Format(zertQrUrl + zertificateUrlPattern, zKey);

            Midetec.Core.Drawing.QRCode.QRCodeGenerator qrcoder = new Midetec.Core.Drawing.QRCode.QRCodeGenerator();
            var strQrDefaultVersion = this.LoadEinstellung<int>("Zertifikat.QRCodeVersion", 0);
            qrcoder.QRCodeVersion = strQrDefaultVersion;
            UpdateQRCode(PK_ZertifizierungDruck, qrcoder.Encode(url));
        }

        /// <summary>
        /// Encodes the bitmap as JPEG bytes and writes them for the print record. LoadDataRow with
        /// true leaves the row Unchanged, and SetModified then marks it Modified, so Update updates
        /// an existing record instead of inserting one. The transaction covers only the Update
        /// call.
        /// </summary>
        public void UpdateQRCode(Guid PK_ZertifizierungDruck, Bitmap bitmap) {
            try {

                var da = getDataAccessObject("ZertifizierungDruckQRCode", true);

                DataTable dt = new DataTable("ZertifizierungDruckQRCode");
                dt.Columns.Add("PK_ZertifizierungDruck", typeof(Guid));
                dt.Columns.Add("QRCode", typeof(Byte[]));

                byte[] b = null;
                using (var ms = new MemoryStream()) {
                    bitmap.Save(ms, ImageFormat.Jpeg);
                    b = ms.ToArray();
                }

                dt.LoadDataRow(new object[] { PK_ZertifizierungDruck, b }, true);
                dt.Rows[0].SetModified();

                BeginnTran();
                da.Update(dt);
                CommitTran();
            } catch {
                RollBackTran();
                throw;
            }
        }

        #endregion QRCode

        #region UpdateZertifizierungProdukteMitMasterdaten
        /// <summary>
        /// Fegt die MasterProdukte in das Archiv und fügt die Produkte des gezogenen Produktestamm an.
        /// </summary>      
        /// /// STP "eArbeitsliste.ZertifizierungsListe.dll" => ZertifizierungsUebersicht.DataForZertifizierung.UpdateZertifizierung()
        public DateTime? UpdateZertifizierungProdukte(Guid? fk_Person, Guid? fk_Kunde, Guid? fk_ZertAuftrag, Guid? fk_KonzertSaison, DateTime? timestampZert, ZertObjektTypeKat fk_ZertObjektTypeKat, Guid? fk_Kdl = null, Guid? fk_KZA = null, Guid? fk_ProduktFilter = null, bool nurAktive = true) {
            // Sends one parameter row to the ZertifizierungProdukt data-access object. Missing
            // nullable keys stay DBNull, an empty time stamp becomes DateTime.Now, and an empty
            // product filter Guid is treated like no filter.
            var da = getDataAccessObject("ZertifizierungProdukt", true);
            using (DataTable dt = new DataTable()) {
                dt.Columns.Add("FK_Person", typeof(Guid));
                dt.Columns.Add("FK_Kunde", typeof(Guid));
                dt.Columns.Add("FK_ZertAuftrag", typeof(Guid));
                dt.Columns.Add("FK_KonzertSaison", typeof(Guid));
                dt.Columns.Add("TimestampZert", typeof(DateTime));
                dt.Columns.Add("FK_ZertObjektTypeKat", typeof(int));
                dt.Columns.Add("FK_Kdl", typeof(Guid));
                dt.Columns.Add("FK_KZA", typeof(Guid));
                dt.Columns.Add("NurActive", typeof(bool));
                dt.Columns.Add("FK_ProduktFilter", typeof(Guid));

                DataRow dr = dt.NewRow();
                if (fk_Person.HasValue)
                    dr["FK_Person"] = fk_Person;
                if (fk_Kunde.HasValue)
                    dr["FK_Kunde"] = fk_Kunde;
                if (fk_ZertAuftrag.HasValue)
                    dr["FK_ZertAuftrag"] = fk_ZertAuftrag;
                dr["FK_KonzertSaison"] = fk_KonzertSaison;
                if (timestampZert.HasValue)
                    dr["TimestampZert"] = timestampZert;
                else
                    dr["TimestampZert"] = DateTime.Now;
                dr["FK_ZertObjektTypeKat"] = (int)fk_ZertObjektTypeKat;
                if (fk_Kdl.HasValue)
                    dr["FK_Kdl"] = fk_Kdl;
                if (fk_KZA.HasValue)
                    dr["FK_KZA"] = fk_KZA;
                dr["NurActive"] = nurAktive;
                if (fk_ProduktFilter.HasValue && fk_ProduktFilter.Value != Guid.Empty)
                    dr["FK_ProduktFilter"] = fk_ProduktFilter.Value;

                dt.Rows.Add(dr);

                // Adding, accepting and then calling SetModified leaves the row Modified, so
                // Update takes its update path instead of an insert.
                dr.AcceptChanges();
                dr.SetModified();

                try {
                    BeginnTran();
                    da.Update(dt);
                    // The returned value is the TimestampZert the row holds after Update, which is
                    // the time sent unless Update changed it.
                    timestampZert = Convert.ToDateTime(dr["timestampZert"]);
                    CommitTran();

                } catch {
                    RollBackTran();
                    throw;
                }
            }
            return timestampZert;
        }
        #endregion

        #region ZertifikatsDokumente

        /// <summary>
        /// Saves the document keys that CreateZertifikatDokumente wrote into the table, in a
        /// transaction of its own.
        /// </summary>
        public void UpdateZertDruckDokumente(DataTable dt) {
            try {
                var daDocuments = getDataAccessObject("ZertifizierungDruckDokumente", true);
                BeginnTran();
                daDocuments.Update(dt);

                CommitTran();
            }
            catch {
                RollBackTran();
                throw;
            }
        }

        #endregion


        #region ZBD-Central

        /// <summary>
        /// Organisiert die Daten für das ZBD Central, eine Datenquelle kann daraufhin ein Objekt laden.
        /// </summary>
        /// <param name="fk_Verarbeiter">Eine Objekt im Zertifikatsmodul der Tab VerarbeitungsprodukteZuKunde im AS-Web</param>
        /// <param name="fk_KonZertSaison">Eine übergebene Saison im ZBD Central</param>
        /// STP "ecert.exe" => Midetec.eCLib.Controllers.CheckController
        public void OrganizeDataZBD(Guid fk_Verarbeiter, Guid fk_KonZertSaison) {
            #region Metadaten

            // ZBDKonzertdienstleistung is fetched only when it is not already in the metadata;
            // filterDataZBD joins on it.
            if (!DsMetaDaten.Tables.Contains("ZBDKonzertdienstleistung"))
                DsMetaDaten.Tables.Add(getDataAccessObject("ZBDKonzertdienstleistung").GetDaten());

            // The metadata is merged into Daten first, because the loaders below and filterDataZBD
            // read their helper tables from Daten.
            base.Daten.Merge(DsMetaDaten);

            #endregion
            #region Verarbeitungsprodukte + ZBD Daten

            // vpSuche writes into this object's DsDaten, so its processed products end up in the
            // same DataSet.
            VerarbeitungsproduktSuche vpSuche = new VerarbeitungsproduktSuche() { DsDaten = this.DsDaten };
            vpSuche.GetDaten(fk_Verarbeiter, 0, null, null, null, null, null, fk_KonZertSaison,
                Guid.Empty, Guid.Empty, Guid.Empty, null, Guid.Empty, null,
                null, Guid.Empty, 0, Guid.Empty, false, false, false, false, null);
            vpSuche.InitZbdDaten(false, false);

            FelderKulturen.FelderKulturen felder = new FelderKulturen.FelderKulturen();
            felder.Daten = base.Daten;
            felder.InitZBDDaten(Guid.Empty);

            Tiere tiere = new Tiere(base.Daten);
            tiere.LoadZBDMetadaten();

            // Filtering runs last, once for each of the two tables; a table that is not loaded is
            // skipped.
            filterDataZBD(_Zertifizierung);
            filterDataZBD(_ZertifizierungArchiv);
            #endregion
        }

        /// <summary>
        /// Marks the rows that belong in the ZBD view with VisibleZBD and then filters the
        /// DefaultView on that flag. Candidates need a service listed in ZBDKonzertdienstleistung.
        /// They are marked when they are of object type 3060895, when their ID_Produkt is among the
        /// visible products, when they are at Ebene 1, or, for Ebene 2, when a marked deeper row
        /// shares their Reihung and service. Rows that were Unchanged are accepted again, so the
        /// flag is not saved as an edit.
        /// </summary>
        private void filterDataZBD(string tableName) {
            DataTable dt = base.Daten.Tables[tableName];
            if (dt == null) return;

            if (!dt.Columns.Contains("VisibleZBD")) dt.Columns.Add(new DataColumn("VisibleZBD", typeof(bool)) { DefaultValue = false });
            // DefaultView.ToTable honours each view's current RowFilter, so only products visible
            // in those six tables count. Union then removes duplicate key and name pairs.
            var existProduct = base.Daten.Tables["hilKultur"].DefaultView.ToTable().AsEnumerable().Select(dr => new { pk = dr.FieldI<Guid>("PK_Kulturstamm"), bezeichnung = dr.FieldI<string>("Bezeichnung") }).Union(
                base.Daten.Tables["VerarbeitungsproduktSuche"].DefaultView.ToTable().AsEnumerable().Select(dr => new { pk = dr.FieldI<Guid>("PK_VerarbeitungsproduktZuVerarbeiter"), bezeichnung = dr.FieldI<string>("Bezeichnung") })).Union(
                base.Daten.Tables["Zertifikatsgruppe"].DefaultView.ToTable().AsEnumerable().Select(dr => new { pk = dr.FieldI<Guid>("PK_Produktstamm"), bezeichnung = dr.FieldI<string>("Bezeichnung") })).Union(
                base.Daten.Tables["Produktkategorie"].DefaultView.ToTable().AsEnumerable().Select(dr => new { pk = dr.FieldI<Guid>("PK_Produktstamm"), bezeichnung = dr.FieldI<string>("Bezeichnung") })).Union(
                base.Daten.Tables["Sachbezeichnung"].DefaultView.ToTable().AsEnumerable().Select(dr => new { pk = dr.FieldI<Guid>("PK_Produktstamm"), bezeichnung = dr.FieldI<string>("Bezeichnung") })).Union(
                base.Daten.Tables["hilTiere"].DefaultView.ToTable().AsEnumerable().Select(dr => new { pk = dr.FieldI<Guid>("PK_Tierstamm"), bezeichnung = dr.FieldI<string>("Bezeichnung") })).ToList();

            // The first join is an inner join on the service table's first column, so rows whose
            // service is not listed there never become records. The second is a group join, so
            // zertObj is empty when no product matches.
            var records = (from drZert in dt.AsEnumerable().Where(dr => dr.FieldI<Guid?>("FK_KonZertDienstleistung") != null)
                           join drKdl in base.Daten.Tables["ZBDKonzertdienstleistung"].AsEnumerable() on drZert.FieldI<Guid>("FK_KonZertDienstleistung") equals drKdl.Field<Guid>(0)
                           join zertObj in existProduct on drZert.FieldI<Guid>("ID_Produkt") equals zertObj.pk
                           into zertGrouping
                           select new { drZert, drKdl, zertObj = zertGrouping }).ToList();

            foreach (var x in records.Where(o => o.drZert.FieldI<int>("FK_ZertobjektType", 0) == 3060895)) {
                DataRowState rowState = x.drZert.RowState;

                x.drZert["VisibleZBD"] = true;
                // Service rows take the ZBD service name for both Bezeichnung and
                // KonzertdienstleistungName.
                x.drZert["Bezeichnung"] = x.drZert["KonzertdienstleistungName"] = x.drKdl.FieldI<string>("Bezeichnung");

                if (rowState == DataRowState.Unchanged) x.drZert.AcceptChanges();
            }

            foreach (var x in records.Where(o => o.zertObj.Any())) {
                DataRowState rowState = x.drZert.RowState;
                x.drZert["VisibleZBD"] = true;
                if (rowState == DataRowState.Unchanged) x.drZert.AcceptChanges();
            }

            #region parent row
            // Works on every Ebene 2 row of dt, not only on records. It depends on the deeper rows
            // being marked by the loops above, and it runs one Select per Ebene 2 row.
            foreach (var x in dt.Select("Ebene = 2").Where(zertRow => dt.Select(string.Format("Ebene > 2 and VisibleZBD = true and Reihung = {0} and FK_KonZertDienstleistung = '{1}'", zertRow.FieldI<int>("Reihung", 0), zertRow["FK_KonZertDienstleistung"].ToString())).Length > 0)) {
                DataRowState rowState = x.RowState;
                x["VisibleZBD"] = true;
                if (rowState == DataRowState.Unchanged) x.AcceptChanges();
            }
            #endregion

            #region master row
            foreach (var x in records.Where(z => z.drZert.FieldI<int>("Ebene", 0) == 1)) {
                DataRowState rowState = x.drZert.RowState;
                x.drZert["VisibleZBD"] = true;
                x.drZert.AcceptChanges();

                if (rowState == DataRowState.Unchanged) x.drZert.AcceptChanges();
            }
            #endregion

            // From here on, views bound to this table show only rows with VisibleZBD true.
            dt.DefaultView.RowFilter = "VisibleZBD = true";
        }
        #endregion ZBD-Central

        /// <summary>
        /// The language and user are copied onto the data-access object before the query.
        /// </summary>
        public DataTable Get_Zertifizierer(string Code, string Nachname, string Vorname) {
            var da = getDataAccessObject("Get_Zertifizierer");
            da.Sprache = Sprache;
            da.User = User;
            DataTable dt = da.GetDaten(Code, Nachname, Vorname);
            return dt;
        }
        /// <summary>
        /// When the customer has no rows, one row with Guid.Empty and the text "Leer" is added.
        /// That is why the first column must hold a Guid and the second a string.
        /// </summary>
        public DataTable Get_JahrKonZertDienstleistungZuKunde(string FK_Kunde) {
            var da = getDataAccessObject("Get_JahrKonZertDienstleistungZuKunde");
            da.Sprache = Sprache;
            da.User = User;
            DataTable dt = da.GetDaten(FK_Kunde);
            if (dt.Rows.Count == 0) {
                DataRow dr = dt.NewRow();
                dr[0] = new Guid(Guid.Empty.ToString());
                dr[1] = "Leer";
                dt.Rows.Add(dr);
            }
            return dt;
        }
        /// <summary>
        /// Uses the same data-access object with a second key. Returns the first cell of the first
        /// row, or DBNull.Value when nothing is found.
        /// </summary>
        public object Get_KonZertDienstleistungZuKundeGueltigBis(string FK_Kunde, string FK_KonZertDienstleistung) {
            object o = System.DBNull.Value;
            var da = getDataAccessObject("Get_JahrKonZertDienstleistungZuKunde");
            da.Sprache = Sprache;
            da.User = User;
            DataTable dt = da.GetDaten(FK_Kunde, FK_KonZertDienstleistung);
            if (dt.Rows.Count > 0) {
                o = dt.Rows[0][0];
            }
            return o;
        }
        #region DokumenteZertifizierung
        /// <summary>
        /// AktuellerStand is sent as "True" or "False" from bool.ToString, together with the local
        /// machine name.
        /// </summary>
        public DataTable DTDokumente(string fk_zertifizierungDruck, bool AktuellerStand) {
            var dtDokumente = getDataAccessObject("ZertifizierungDruckDokumente");
            var dt = dtDokumente.GetDaten(fk_zertifizierungDruck, AktuellerStand.ToString(), Dns.GetHostName());
            return dt;
        }

        public DataTable DTDokumente(string fk_zertifizierungDruck) {
            return DTDokumente(fk_zertifizierungDruck, false);
        }

        /// <summary>
        /// The inspection bodies are merged into DsDaten on first use and read from there on later
        /// calls.
        /// </summary>
        DataTable GetKontrollstellen() {
            if (!DsDaten.Tables.Contains("hilKontrollstellen"))
                DsDaten.Merge(GetAlleKontrollstellen("Kontrollstellen"));
            return DsDaten.Tables["hilKontrollstellen"];
        }

        /// <summary>
        /// Each entry has the form "&lt;key&gt;|&lt;name&gt;", with duplicates removed.
        /// </summary>
        public string[] GetKontrollstellenStrArr() {
            var dtKontrollstellenAll = GetKontrollstellen();
            var strArrKontrollstellen = dtKontrollstellenAll.Rows.Cast<DataRow>().Select(r => string.Format("{0}|{1}", r["PK_Kontrollstelle"], r["Bezeichnung"])).Distinct().ToList();
            return strArrKontrollstellen.ToArray();
        }
        #endregion

        #region ILBCollaboration

        /// <summary>
        /// Copies last year's status (FK_StatusVJ and StatusVJ) into every row that has one. Rows
        /// whose MeinMandant column exists and is false are skipped. In the final and
        /// managementsystem_final modes it fills the control columns JaNeinK, FK_StatusK and
        /// StatusK. In every other mode it fills the certification columns and also sets today,
        /// GueltigBisSoll and the current user as date, validity and certifier. Each row it changes
        /// gets RowStateID "-1".
        /// </summary>
        public void vonVorJahrUebernehmen(eCert.Checkliste.KontrollModusEnum kontrollModus, DataTable dtZert, string zertifiziererName) {
            if (kontrollModus == ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.final || kontrollModus == ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.managementsystem_final) {
                for (int i = 0; i < dtZert.Rows.Count; i++) {
                    DataRow dr = dtZert.Rows[i];
                    var status = dr["FK_StatusVJ"];
                    if (dtZert.Columns.Contains("MeinMandant") && !System.Convert.ToBoolean(dr["MeinMandant"])) continue;
                    if (status != null && status != DBNull.Value) {
                        dr["JaNeinK"] = 1;
                        dr["FK_StatusK"] = status;
                        dr["StatusK"] = dr["StatusVJ"];
                        dr["RowStateID"] = "-1";
                    }
                }
            }
            else {
                for (int i = 0; i < dtZert.Rows.Count; i++) {
                    DataRow dr = dtZert.Rows[i];
                    if (dtZert.Columns.Contains("MeinMandant") && !System.Convert.ToBoolean(dr["MeinMandant"])) continue;
                    var status = dr["FK_StatusVJ"];
                    if (status != null && status != DBNull.Value) {
                        dr["JaNein"] = 1;
                        dr["FK_BioStatus"] = status;
                        dr["BioStatus"] = dr["StatusVJ"];
                        dr["RowStateID"] = "-1";

                        dr["ZertifiziertAm"] = DateTime.Today;
                        dr["GueltigBis"] = dr["GueltigBisSoll"];
                        dr["ZertifiziererName"] = zertifiziererName;
                        dr["FK_Zertifizierer"] = Midetec.eCLib.User.PK_Person;
                    }
                }

            }

        }

        /// <summary>
        /// Copies the control proposal into the certification columns of every row not excluded by
        /// MeinMandant, even where the proposal is empty. Date, validity and certifier are set only
        /// when the copied JaNein reads as "1" or "true", which covers both integer and boolean
        /// columns.
        /// </summary>
        public void vonVorschlagUebernehmen(DataTable dtZert, string zertifiziererName) {

            for (int i = 0; i < dtZert.Rows.Count; i++) {
                DataRow dr = dtZert.Rows[i];
                if (dtZert.Columns.Contains("MeinMandant") && !System.Convert.ToBoolean(dr["MeinMandant"])) continue;
                dr["JaNein"] = dr["JaNeinK"];
                dr["FK_BioStatus"] = dr["FK_StatusK"];
                dr["BioStatus"] = dr["StatusK"];
                dr["RowStateID"] = "-1";

                string fk_Status = System.Convert.ToString(dr["JaNein"]);
                if (!string.IsNullOrEmpty(fk_Status) && (fk_Status == "1" || fk_Status.ToLower() == "true")) {
                    dr["ZertifiziertAm"] = DateTime.Today;
                    dr["GueltigBis"] = dr["GueltigBisSoll"];
                    dr["ZertifiziererName"] = zertifiziererName;
                    dr["FK_Zertifizierer"] = Midetec.eCLib.User.PK_Person;
                }
            }

        }

        #region SetData

        /// <summary>
        /// Arguments for the generatePDF callback. web is true for the web and duplicate copies,
        /// and only the main copy carries pk_Document and filename.
        /// </summary>
        public class GeneratePDFArgs {
            public Guid pk_Document { get; set; }
            public string filename { get; set; }
            public Hashtable alKeys { get; set; }
            public string systemfileart { get; set; }
            public string betreff { get; set; }
            public string vorlage { get; set; }
            public string sprache { get; set; }
            public string fk_vorlage { get; set; }
            public bool web { get; set; }
            public bool signWithDocuSign { get; set; }
        }

        /// <summary>
        /// State carried through one propagation to child nodes. The constructor sets the
        /// first-call flags for date, certifier and validity to true and SetZertifizierer to false.
        /// CreateArgs then adjusts the flags from the settings, and the caller may still change the
        /// public setters afterwards.
        /// </summary>
        public class SetChildNodesArgs {
            public SetChildNodesArgs(string colSet, string colText, object fk, object text, string checkCol) {
                this.colSet = colSet;
                this.colText = colText;
                this.fk = fk;
                this.text = text;
                this.checkCol = checkCol;
                this.FirstCallDatum = true;
                this.FirstCallZertifizierer = true;
                this.SetZertifizierer = false;
                this.FirstCallGueltigBis = true;
            }

            public bool Cancel { get; set; }

            public string colSet { get; private set; }
            public string colText { get; private set; }
            public object fk { get; private set; }
            public object text { get; private set; }
            public string checkCol { get; private set; }

            public bool FirstCallDatum { get; set; }
            public bool SetTimeStamp { get; set; }

            public bool FirstCallGueltigBis { get; set; }
            public bool SetGueltigBis { get; set; }

            public bool FirstCallZertifizierer { get; set; }
            public bool SetZertifizierer { get; set; }

            public bool ZertStatusUeberschreiben { get; set; }

            public bool ZertifizierungDetailsUeberschreibenVonMaster { get; set; }

            public bool RejectedDeZertifizierung { get; set; }

            public bool FirstCallDatumVon { get; set; }
            public bool AskSetDatumVon { get; set; }
            public bool AskRemoveDatumVon { get; set; }
            public bool IgnoreDatumVon { get; set; }

            public bool FirstCallDatumBis { get; set; }
            public bool AskSetDatumBis { get; set; }
            public bool AskRemoveDatumBis { get; set; }
            public bool IgnoreDatumBis { get; set; }
        }

        /// <summary>
        /// Maps the lower-cased settings onto the flags. For date and certifier, "true" means set
        /// with no first call and "false" means leave unset with no first call; any other text
        /// keeps first-call true and set false. GueltigBis uses "immer" and "nie" in the same way.
        /// For DatumVon and DatumBis, "set", "remove" or "immer" switch on the first-call flag and
        /// the matching ask flags; other text, including the default "false", leaves all of them
        /// false.
        /// </summary>
        public Zert.SetChildNodesArgs CreateArgs(string colSet, string colText, object fk, object text, string checkCol, bool zertStatusUeberschreiben = false) {
            SetChildNodesArgs args = new SetChildNodesArgs(colSet, colText, fk, text, checkCol) {
                ZertStatusUeberschreiben = !RejectDezertifizierung
            };
            args.ZertStatusUeberschreiben = zertStatusUeberschreiben;
            if (ZertfiziertAmUberschreiben == "true") {
                args.SetTimeStamp = true;
                args.FirstCallDatum = false;
            }
            else if (ZertfiziertAmUberschreiben == "false") {
                args.SetTimeStamp = false;
                args.FirstCallDatum = false;
            }

            if (ZertfiziererUberschreiben == "true") {
                args.SetZertifizierer = true;
                args.FirstCallZertifizierer = false;
            }
            else if (ZertfiziererUberschreiben == "false") {
                args.SetZertifizierer = false;
                args.FirstCallZertifizierer = false;
            }

            if (UpdateZertifizierungGueltigBis == "immer") {
                args.SetGueltigBis = true;
                args.FirstCallGueltigBis = false;
            }
            else if (UpdateZertifizierungGueltigBis == "nie") {
                args.SetGueltigBis = false;
                args.FirstCallGueltigBis = false;
            }

            switch (AskUpdateZertifizierungDatumVon) {
                case "set":
                    args.FirstCallDatumVon = true;
                    args.AskSetDatumVon = true;
                    break;
                case "remove":
                    args.FirstCallDatumVon = true;
                    args.AskRemoveDatumVon = true;
                    break;
                case "immer":
                    args.FirstCallDatumVon = true;
                    args.AskSetDatumVon = true;
                    args.AskRemoveDatumVon = true;
                    break;
            }

            switch (AskUpdateZertifizierungDatumBis) {
                case "set":
                    args.FirstCallDatumBis = true;
                    args.AskSetDatumBis = true;
                    break;
                case "remove":
                    args.FirstCallDatumBis = true;
                    args.AskRemoveDatumBis = true;
                    break;
                case "immer":
                    args.FirstCallDatumBis = true;
                    args.AskSetDatumBis = true;
                    args.AskRemoveDatumBis = true;
                    break;
            }
            return args;
        }

        /// <summary>
        /// Marked for DataContract serialization, with every property a DataMember. setData reads
        /// its flags and may switch ZertfiziererUberschreiben on or off during a call.
        /// </summary>
        [DataContract]
        public class SetDataArgs {
            public SetDataArgs(Guid pk, string column, string clientID, string resetVAlue) {
                this.PK = pk;
                this.ColSet = column;
                this.ClientID = clientID;
                this.ResetValue = resetVAlue;
            }

            [DataMember]
            public Guid PK { get; set; }
            [DataMember]
            public String ColSet { get; set; }
            [DataMember]
            public String ClientID { get; set; }
            [DataMember]
            public String ResetValue { get; set; }
            [DataMember]
            public bool ZertfiziertAmUberschreiben { get; set; }
            [DataMember]
            public bool AskZertfiziertAmUberschreiben { get; set; }
            [DataMember]
            public bool ZertfiziererUberschreiben { get; set; }
            [DataMember]
            public bool AskZertfiziererUberschreiben { get; set; }
            [DataMember]
            public bool UpdateZertifizierungGueltigBis { get; set; }
            [DataMember]
            public bool AskUpdateZertifizierungGueltigBis { get; set; }
            [DataMember]
            public bool DoNotUpdateZertifizierungDatumVon { get; set; }
            [DataMember]
            public bool AskUpdateZertifizierungDatumVon { get; set; }
            [DataMember]
            public bool DoNotUpdateZertifizierungDatumBis { get; set; }
            [DataMember]
            public bool AskUpdateZertifizierungDatumBis { get; set; }
            [DataMember]
            public string ZertifiziererName { get; set; }
            [DataMember]
            public bool Cancel { get; set; }
        }

        /// <summary>
        /// Applies the side effects of an edit to args.ColSet in one certification row. The switch
        /// decides what follows from the new value. Default status, certification date, validity,
        /// the DatumVon and DatumBis actions and the certifier are then applied in that order, each
        /// gated by flags in args.
        /// </summary>
        public void setData(DataRow dr, SetDataArgs args) {
            object newValue = dr[args.ColSet];
            // Locked rows are ignored; an empty new value still runs the dependent updates, so
            // clearing a result also clears the related fields.
            if (dr["locked"].ToString() == "true" || newValue == null) return;

            bool setZertAm = false;
            bool setGueltigBis = false;
            object gueltigBis = null;
            bool setDefaultStatus = false;
            DatumSetAktionen datumVonAktion = DatumSetAktionen.NoAction;
            DatumSetAktionen datumBisAktion = DatumSetAktionen.NoAction;

            dr["RowStateID"] = "-1";

            switch (args.ColSet) {
                case "FK_StatusK":
                    // A control status sets JaNeinK to 1, and an emptied one sets it to 0.
                    dr["JaNeinK"] = newValue != DBNull.Value ? 1 : 0;
                    break;
                // ZertifiziertAm is set to today straight away. Only when JaNein reads "1" may the
                // date be replaced below by GetZertAm and a default status be looked up.
                case "JaNein":
                    dr["ZertifiziertAm"] = DateTime.Today;
                    if (Convert.ToString(dr["JaNein"]) == "1") {
                        setZertAm = true;
                        setDefaultStatus = true;
                    }
                    break;
                // An emptied status sets JaNein to 0 and, if allowed, clears GueltigBis. A set
                // status sets JaNein to 1, takes GueltigBisSoll and asks hilBioStatus what to do
                // with DatumVon and DatumBis. For example, a matching row holding 3146814 for
                // DatumVon sets DatumVon to today.
                case "FK_BioStatus":
                    Guid fkKdl = ConvertEx.GuidFromValue(dr["FK_KonzertDienstleistung"]);
                    int fkStatus = dr.FieldI<int>("FK_BioStatus", -1);
                    if (newValue == DBNull.Value) {
                        dr["JaNein"] = 0;
                        setZertAm = true;
                        setGueltigBis = true;
                        gueltigBis = DBNull.Value;
                    }
                    else {
                        dr["JaNein"] = 1;
                        setZertAm = true;
                        setGueltigBis = true;
                        gueltigBis = dr["GueltigBisSoll"];
                        datumVonAktion = GetFK_DatumSetAktion_Zertifizierung_DatumVon(fkKdl, fkStatus);
                        datumBisAktion = GetFK_DatumSetAktion_Zertifizierung_DatumBis(fkKdl, fkStatus);
                    }
                    break;
                // An emptied season reference is stored as 0 with an empty text, not as DBNull.
                case "FK_BezugSaison":
                    if (newValue == DBNull.Value) {
                        dr["FK_BezugSaison"] = 0;
                        dr["BezugSaison"] = DBNull.Value;
                    }
                    break;
            }

            // This applies only when no positive FK_BioStatus exists yet. The first IsDefault row
            // of hilBioStatus for the row's service supplies the key and the text.
            if (setDefaultStatus) {
                if (!(dr.FieldI<int>("FK_BioStatus", 0) > 0)) {
                    Guid fkKonzertdienstleistung = dr.FieldI<Guid>("FK_Konzertdienstleistung");
                    DataRow[] drsDefault = hilBioStatus.Select(string.Format("IsDefault = 1 and FK_KonZertDienstleistung = '{0}'", fkKonzertdienstleistung));
                    if (drsDefault.Length > 0) {
                        dr.SetFieldI("FK_BioStatus", drsDefault[0]["FK_ST"], true);
                        dr.SetFieldI("BioStatus", drsDefault[0]["ArtBezeichnung"], true);
                    }
                }
            }

            // ZertifiziertAm is overwritten only when overwriting is allowed or the cell is empty.
            // The value is the service's control date, or today when there is none.
            if (setZertAm) {
                if (args.ZertfiziertAmUberschreiben || Convert.ToString(dr["ZertifiziertAm"]) == "")
                    dr["ZertifiziertAm"] = GetZertAm(dr["FK_Konzertdienstleistung"].ToString());
            }

            if (setGueltigBis) {
                if (args.UpdateZertifizierungGueltigBis) dr["GueltigBis"] = gueltigBis;
            }

            // The DoNotUpdate flags block the Set and Clear actions from hilBioStatus, and
            // NoAction changes nothing either way.
            if (!args.DoNotUpdateZertifizierungDatumVon) {
                switch (datumVonAktion) {
                    case DatumSetAktionen.Set:
                        dr.SetFieldI("DatumVon", DateTime.Today, true);
                        break;
                    case DatumSetAktionen.Clear:
                        dr.SetFieldI("DatumVon", DBNull.Value, true);
                        break;
                }
            }

            if (!args.DoNotUpdateZertifizierungDatumBis) {
                switch (datumBisAktion) {
                    case DatumSetAktionen.Set:
                        dr.SetFieldI("DatumBis", DateTime.Today, true);
                        break;
                    case DatumSetAktionen.Clear:
                        dr.SetFieldI("DatumBis", DBNull.Value, true);
                        break;
                }
            }

            // Editing any other column turns certifier overwriting on if it was already on, the
            // certifier is empty, or the certifier is the current user. Editing FK_Zertifizierer
            // itself turns it off, so the chosen person stays. The flag is written back into args,
            // so later calls with the same args see it.
            if (args.ColSet != "FK_Zertifizierer") {
                if (args.ZertfiziererUberschreiben || Convert.ToString(dr["FK_Zertifizierer"]) == "" || Convert.ToString(dr["FK_Zertifizierer"]) == Midetec.eCLib.User.PK_Person)
                    args.ZertfiziererUberschreiben = true;
            }
            else args.ZertfiziererUberschreiben = false;

            if (args.ZertfiziererUberschreiben) {
                dr["FK_Zertifizierer"] = new Guid(BLBase.Ticket.User.PK_Person);
                dr["ZertifiziererName"] = args.ZertifiziererName;
            }
        }

        /// <summary>
        /// Finds the service key in ZertDatumEqualKontrollDatum with Rows.Find, which needs a
        /// primary key on that table. Returns the date part of DatumKontrolle when it is present,
        /// otherwise today.
        /// </summary>
        public DateTime GetZertAm(string fk_kdl) {
            DataRow dr = DtZertDatumEqualKontrollDatum.Rows.Find(fk_kdl);
            if (dr != null && dr["DatumKontrolle"] != DBNull.Value) return ((DateTime)dr["DatumKontrolle"]).Date;
            else return DateTime.Today;
        }

        /// <summary>
        /// Only active when ZertifizierungParentSchreiben is on. A change to BioStatus or
        /// FK_BioStatus (any case) carries the certification status up the tree, and a change to
        /// StatusK or FK_StatusK carries the control status up; other names do nothing. Both use
        /// "---" and 0 to mark mixed children. With writeZertAmDatum the certification date is then
        /// synced to the parents, together with JaNein or JaNeinK.
        /// </summary>
        public void checkParentSchreiben(string cn, bool writeZertAmDatum) {
            if (ZertifizierungParentSchreiben) {
                if (cn.Equals("BioStatus", StringComparison.InvariantCultureIgnoreCase) || cn.Equals("FK_BioStatus", StringComparison.InvariantCultureIgnoreCase)) {
                    ZertCheckErgChildren.CheckErgChildren("BioStatus", "FK_BioStatus", "---", 0, "", "JaNein", DtZertifizierung, hilBioStatus);
                }
                else if (cn.Equals("StatusK", StringComparison.InvariantCultureIgnoreCase) || cn.Equals("FK_StatusK", StringComparison.InvariantCultureIgnoreCase)) {
                    ZertCheckErgChildren.CheckErgChildren("StatusK", "FK_StatusK", "---", 0, "", "JaNeinK", DtZertifizierung, hilBioStatus);
                }

                if (writeZertAmDatum) {
                    if (cn.Equals("BioStatus", StringComparison.InvariantCultureIgnoreCase) || cn.Equals("FK_BioStatus", StringComparison.InvariantCultureIgnoreCase)) {
                        ZertCheckErgChildren.SyncZertDatumParent("ZertifiziertAm", "", "JaNein", DtZertifizierung);
                    }
                    else if (cn.Equals("StatusK", StringComparison.InvariantCultureIgnoreCase) || cn.Equals("FK_StatusK", StringComparison.InvariantCultureIgnoreCase)) {
                        ZertCheckErgChildren.SyncZertDatumParent("ZertifiziertAm", "", "JaNeinK", DtZertifizierung);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for a status of 0 or below. Otherwise it returns true when hilBioStatus
        /// has a row for that service and status with GueltigBisNichtErforderlich set.
        /// </summary>
        public bool CheckGueltigBisNichtErforderlich(Guid fk_kdl, int fk_status) {
            return fk_status > 0 && hilBioStatus.Select(string.Format("FK_Konzertdienstleistung='{0}' and FK_ST={1} and  GueltigBisNichtErforderlich=true", fk_kdl, fk_status)).Length > 0;
        }

        /// <summary>
        /// Returns true for a status of 0 or below. Otherwise it returns false only when a matching
        /// row has DisableValidUntil set.
        /// </summary>
        public bool CheckGueltigBisEditierbar(Guid fk_kdl, int fk_status) {
            return !(fk_status > 0 && hilBioStatus.Select(string.Format("FK_Konzertdienstleistung='{0}' and FK_ST={1} and  DisableValidUntil=true", fk_kdl, fk_status)).Length > 0);
        }

        /// <summary>
        /// The integer in FK_DatumSetAktion_Zertifizierung_DatumVon is cast to the enum, and only
        /// the first matching row counts. No matching row, or a value of 0, gives NoAction.
        /// </summary>
        public DatumSetAktionen GetFK_DatumSetAktion_Zertifizierung_DatumVon(Guid fk_kdl, int fk_status) {
            DatumSetAktionen aktion = DatumSetAktionen.NoAction;
            DataRow[] drs = hilBioStatus.Select(string.Format("FK_Konzertdienstleistung='{0}' and FK_ST={1}", fk_kdl, fk_status));
            if (drs.Length > 0) {
                aktion = (DatumSetAktionen)drs[0].FieldI<int>("FK_DatumSetAktion_Zertifizierung_DatumVon", 0);
            }
            return aktion;
        }

        /// <summary>
        /// Works like the DatumVon lookup, but reads FK_DatumSetAktion_Zertifizierung_DatumBis.
        /// </summary>
        public DatumSetAktionen GetFK_DatumSetAktion_Zertifizierung_DatumBis(Guid fk_kdl, int fk_status) {
            DatumSetAktionen aktion = DatumSetAktionen.NoAction;
            DataRow[] drs = hilBioStatus.Select(string.Format("FK_Konzertdienstleistung='{0}' and FK_ST={1}", fk_kdl, fk_status));
            if (drs.Length > 0) {
                aktion = (DatumSetAktionen)drs[0].FieldI<int>("FK_DatumSetAktion_Zertifizierung_DatumBis", 0);
            }
            return aktion;
        }

        #endregion
        #region Fisheryspeziell

        /// <summary>
        /// Holds the per-level totals for the bottom-up walks in SyncZertDatumParent and
        /// CheckErgChildren. Those walks use an array of six, so Ebene must be between 0 and 5.
        /// Wert int.MinValue means no value yet; Gleich says whether every value seen on the level
        /// was equal, and Ja whether any row there was yes.
        /// </summary>
        private class ZertCheckErgChildren {
            public ZertCheckErgChildren() {
                this.Wert = int.MinValue;
                this.Text = string.Empty;
                this.Gleich = true;
                this.Ja = false;
            }
            public DateTime? dateVal { get; set; }
            public int Wert { get; set; }
            public string Text { get; set; }
            public bool Gleich { get; set; }
            public bool Ja { get; set; }

            /// <summary>
            /// Replaces the entries from fromLevel to the end with fresh instances, so the levels
            /// below the one just entered start empty.
            /// </summary>
            private static ZertCheckErgChildren[] ResetFromLevel(ZertCheckErgChildren[] equalArr, int fromLevel) {
                Debug.Assert(equalArr != null && fromLevel >= 0 && fromLevel < equalArr.Length);
                for (int i = fromLevel; i < equalArr.Length; i++) {
                    equalArr[i] = new ZertCheckErgChildren();
                }
                return equalArr;
            }

            /// <summary>
            /// Checks only the levels strictly below fromLevel, meaning higher Ebene numbers;
            /// fromLevel itself is not included. With fromLevel 5 the loop does not run and the
            /// result is true.
            /// </summary>
            private static bool AllLowerLevelsAreEqual(ZertCheckErgChildren[] equalArr, int fromLevel) {
                Debug.Assert(equalArr != null && fromLevel >= 0 && fromLevel < equalArr.Length);
                bool res = true;

                for (int i = fromLevel + 1; i < equalArr.Length; i++) {
                    res &= equalArr[i].Gleich;
                }
                return res;
            }

            /// <summary>
            /// Covers the same range as AllLowerLevelsAreEqual, but returns true if any of those
            /// levels has Ja. With no lower levels the result is false.
            /// </summary>
            private static bool AnyLowerLevelsJa(ZertCheckErgChildren[] equalArr, int fromLevel) {
                Debug.Assert(equalArr != null && fromLevel >= 0 && fromLevel < equalArr.Length);
                bool res = false;

                for (int i = fromLevel + 1; i < equalArr.Length; i++) {
                    res |= equalArr[i].Ja;
                }
                return res;
            }

            /// <summary>
            /// Walks the rows sorted by FK_RowNumber from last to first, so the rows below a node
            /// are visited before the node. Within a run at one Ebene it keeps the date of the last
            /// row visited, and it ORs their Ja values. When the walk moves up a level, the parent
            /// gets that date and a Ja that is true if it or any lower level is yes; each is
            /// written only when it differs. For example, an Ebene 1 row followed by Ebene 2 rows
            /// dated 3 May and 7 May gives the parent 3 May.
            /// </summary>
            public static void SyncZertDatumParent(string dateColName, string checkCol, string jaNeinCol, DataTable dtZert) {

                ZertCheckErgChildren[] equalArr = new ZertCheckErgChildren[6];
                equalArr = ResetFromLevel(equalArr, 0);
                int prevLvl = int.MaxValue;

                DataRow[] drsZert = dtZert.Select(string.Empty, "FK_RowNumber");

                for (int i = drsZert.Length - 1; i >= 0; i--) {
                    DataRow dr = drsZert[i];

                    int curLvl = (int)dr["Ebene"];
                    if (prevLvl == int.MaxValue) prevLvl = curLvl;

                    DateTime? dateVal = null;
                    object o_dateVal = dr[dateColName];
                    if (o_dateVal.IsNotNull()) dateVal = (DateTime)o_dateVal;

                    bool Ja = false;
                    object o_Ja = dr[jaNeinCol];
                    if (o_Ja.IsNotNull()) Ja = o_Ja.ToString() == "1" || o_Ja.ToString().ToLower() == "true";


                    ZertCheckErgChildren actCEC = equalArr[curLvl];

                    // prevLvl starts at int.MaxValue and is set to the first row's level, so the
                    // first row always goes through this same-level branch.
                    if (prevLvl == curLvl) {
                        // währende derselben Ebene: nur prüfen ob ungleich
                        actCEC.dateVal = dateVal;
                        actCEC.Ja |= Ja;
                    }
                    else if (prevLvl < curLvl) {
                        // nach unten: die other levels zurücksetzen, ebenfalls Erstbelegung
                        equalArr = ResetFromLevel(equalArr, prevLvl + 1);
                        actCEC = equalArr[curLvl];
                        actCEC.Gleich = true;

                        actCEC.Ja = Ja;
                        if (!(actCEC.dateVal.HasValue && !dateVal.HasValue) || dateVal.Value > actCEC.dateVal.Value)
                            actCEC.dateVal = dateVal;
                    }
                    else {
                        // nach oben, wird beim ersten Mal gleich ermittelt
                        var prevCEC = equalArr[prevLvl];

                        actCEC.Gleich = true;
                        actCEC.dateVal = prevCEC.dateVal;
                        actCEC.Ja = Ja || AnyLowerLevelsJa(equalArr, curLvl); // also hier die Ja aus der Vorgänger-Ebene

                        // The string forms are compared, so DBNull and a null date, which are both
                        // empty text, count as equal and are not rewritten.
                        if (Convert.ToString(actCEC.dateVal) != dr[dateColName].ToString()) {

                            if (dr["TabellenName"].ToString() == "Master") {
                                dr[dateColName] = !actCEC.dateVal.HasValue ? DBNull.Value : (object)actCEC.dateVal;

                            }
                            else
                                dr[dateColName] = !actCEC.dateVal.HasValue ? DBNull.Value : (object)actCEC.dateVal;
                        };
                        // The yes column is cast to bool here, so this write path expects a
                        // boolean column.
                        if (dr[jaNeinCol] == DBNull.Value || (bool)dr[jaNeinCol] != actCEC.Ja)
                            dr[jaNeinCol] = actCEC.Ja;


                    }
                    prevLvl = curLvl;

                }
            }

            /// <summary>
            /// Does the same bottom-up walk as SyncZertDatumParent, but for a status key and text.
            /// On one level the first row sets Wert and Text, and each later row with a different
            /// key clears Gleich. When the walk moves up, the parent takes the child level's key
            /// and text if every lower level is uniform; otherwise it gets stringUngleich and
            /// fkColUngleich. For example, two children with 5 give the parent 5, while children
            /// with 5 and 7 give "---" and 0.
            /// </summary>
            public static void CheckErgChildren(string colName, string fkColName, string stringUngleich, int fkColUngleich, string checkCol, string jaNeinCol, DataTable dtZert, DataTable dtBioStatus) {
                #region VorherigeBeschreibung
                // hier wird die Rekursion POST included exklusiv der Levels behandelt. die Children also eine Stufe niedriger.
                // es werden nur die Parents angesprochen, zB in der Zertifizierung nicht die Unterebenen Zertifikat, Etikett, ...
                // es wird brecht wie folgt vorgegangen (BankerAlgo) (Orderby priorities)
                // 1.	leeres Set wird geschnitten -> leeres set
                // 2.	non-empty set und leeres set werden geschnitten -> leeres Set
                // 3.	non-empty set und non-empty set werden geschnitten -> Prüfung
                // 1.	Prio --> geänderte Sets (zu den Eltern hochziehen) (inkl. gerade gelöschte, welche gerade ungesetzt wurden) NÄCHSTE METHODE
                // 2.	gleiche Test-Semantiken unterscheiden sich nur in der lf. Nr. (nummeriert von 0 bis n, maximal einmal vorkommend je Set) (dennoch auf diese kein Zugriff zur Prüfung!!
                // 3.	gleiche Sets (zB Label?) auf verschiedenen Branches (Common PK der Sets ermitteln) () NÄCHSTE METHODE
                // 4.	ungeänderte Sets (zu den Eltern hochziehen), nur wenn NICHT Prio 1. -->  NÄCHSTE METHODE
                // 5.	sonstige (ignorieren; im Parent wird auf "ungleich" gesetzt und das soll auch bleiben beim nächsthöheren Level)! -->  NÄCHSTE METHODE

                // mit dem Set ist die Ausprägung des Tests (also zB das Ergebnis des Test = "nschluss" und die PK-Referenzen gemeint).
                // also die Sets Label in der Dienstleistung hoch auf die Oberebenen ziehen

                /*
                 * der FK_RowNumber zeigt den Level an  (Reihung).
                 * Die ParentChild-Relation ist überprüfbar durch PK = FK_Parent, aber zusätzlich immer mit der FK_Row-number auf den oder die Elternelement(e) bezogen.
                 * Nur Sets bzw FK mit derselben Rownumber vergleichen! Denn die Status, zB in der Abstammung, sind mit Abstammung1 bis Abstammung(PK) fest je Knoten ZertPosten verankert.
                 * die doppelt vorkommenen Zertifizierungs/Kontrolleinträge, zB mehrere Anbautest sollte ja auch nicht aufaddiert werden! Daher überhaupt keine Aufsummierungen, soinder nur wirkliche Unterschiede melden je Baumssete (Knoten).
                 */
                #endregion
                #region Code
                ZertCheckErgChildren[] equalArr = new ZertCheckErgChildren[6];
                equalArr = ResetFromLevel(equalArr, 0);
                int prevLvl = int.MaxValue;

                DataRow[] drsZert = dtZert.Select(string.Empty, "FK_RowNumber");
                // Records distinct service keys in the order the walk meets them. Only rows at or
                // after the current one in FK_RowNumber order have been counted at each step.
                var pkKdlDict = new Dictionary<int, Guid>();
                // von unten nach oben, brauch nur der Levelvergleich des "Nachfolgers" mit dem aktuellen erfolgreich je Level sein (deep traversal equality test)
                for (int i = drsZert.Length - 1; i >= 0; i--) {
                    DataRow dr = drsZert[i];

                    Guid pk_kdl = dr["FK_KonZertDienstleistung"].GuidFromValue();
                    if (pk_kdl != Guid.Empty && !pkKdlDict.ContainsValue(pk_kdl)) pkKdlDict.Add(pkKdlDict.Count, pk_kdl);

                    int curLvl = (int)dr["Ebene"];
                    if (prevLvl == int.MaxValue) prevLvl = curLvl;

                    int fkval = 0;
                    object o_fkval = dr[fkColName];
                    // The key column is cast to int, so it must hold integers. The yes column is
                    // read as "1" or "true", so either integer or boolean storage works there.
                    if (o_fkval.IsNotNull()) fkval = (int)o_fkval;

                    bool Ja = false;
                    object o_Ja = dr[jaNeinCol];
                    if (o_Ja.IsNotNull()) Ja = o_Ja.ToString() == "1" || o_Ja.ToString().ToLower() == "true";

                    string str = stringUngleich;
                    object o_str = dr[colName];
                    // DBNull is not null, so an empty text cell gives "" here and not
                    // stringUngleich.
                    if (o_str != null) str = o_str.ToString();

                    ZertCheckErgChildren actCEC = equalArr[curLvl];

                    if (prevLvl == curLvl) {
                        // währende derselben Ebene: nur prüfen ob ungleich
                        if (actCEC.Wert == int.MinValue) {
                            // Erstbelegung
                            actCEC.Wert = fkval;
                            actCEC.Text = str;
                        }
                        else {
                            actCEC.Gleich &= actCEC.Wert == fkval; // bzw. nachziehend
                        }
                        actCEC.Ja |= Ja;
                    }
                    else if (prevLvl < curLvl) {
                        // nach unten: die other levels zurücksetzen, ebenfalls Erstbelegung
                        equalArr = ResetFromLevel(equalArr, prevLvl + 1);
                        actCEC = equalArr[curLvl];
                        actCEC.Gleich = true;
                        actCEC.Text = str;
                        actCEC.Ja = Ja;
                        // der niedrigere Wert gilt als Wert auch für das child
                        actCEC.Wert = fkval;
                    }
                    else {
                        // nach oben, wird beim ersten Mal gleich ermittelt
                        bool Lower = AllLowerLevelsAreEqual(equalArr, curLvl);
                        // Lower is true when every level below this one is uniform, and only then
                        // does the child level's value move up.
                        ZertCheckErgChildren lastCEC = equalArr[prevLvl];
                        if (Lower && lastCEC.Wert != int.MinValue) {
                            if (actCEC.Wert == int.MinValue)
                                // fix null ergibt immer gleich true.
                                actCEC.Gleich = true;
                            else
                                actCEC.Gleich &= actCEC.Wert == lastCEC.Wert;
                            actCEC.Text = lastCEC.Text; actCEC.Wert = fkval = lastCEC.Wert; // der schwächere Wert nach oben, daher den letzten verwenden
                        }

                        if (actCEC.Wert == int.MinValue) {
                            // Erstbelegung
                            actCEC.Wert = fkval; actCEC.Text = str;
                        }

                        // Once any lower level is mixed, Gleich on this level turns false too, and
                        // that state keeps moving further up.
                        actCEC.Gleich &= actCEC.Wert == fkval & Lower;
                        actCEC.Ja = Ja || AnyLowerLevelsJa(equalArr, curLvl); // also hier die Ja aus der Vorgänger-Ebene

                        if (Lower) {
                            #region levelweite Propagation
                            // nach unten alle gleich: die jeweils min. der Ebene in die darüberliegende Ebene, darüber allerdings dann nur eine Gleich-Marke.

                            // 1. im JDS den STatus-text und Status-ID ändern wenn die Status-IDs übereinstimmen. Wenn nicht gleich dann macht es wenig sin, da man ja eigentlich nicht wissen will, wo es Konflikte gab
                            if (dr["TabellenName"].ToString() == "Master") {
                                // Master rows take the carried-up status only if hilBioStatus has
                                // a row with that service, key and text. The service is the single
                                // one seen so far, or Guid.Empty when several were seen. Other
                                // rows take the status without that check.
                                Guid PK_Kdl = Guid.Empty;
                                if (pkKdlDict.Count == 1) {
                                    PK_Kdl = pkKdlDict[0];
                                }

                                DataRow[] drLastBioStatus = dtBioStatus.Select($"FK_KonZertDienstleistung = '{PK_Kdl}' and FK_ST = {actCEC.Wert} and ArtBezeichnung = '{actCEC.Text}'");
                                if (drLastBioStatus.Length > 0) {
                                    if (dr[colName].ToString() != actCEC.Text)
                                        dr[colName] = actCEC.Text;
                                    if (dr[fkColName] == DBNull.Value || (int)dr[fkColName] != actCEC.Wert)
                                        dr[fkColName] = actCEC.Wert;
                                }
                            }
                            else {
                                if (dr[colName].ToString() != actCEC.Text)
                                    dr[colName] = actCEC.Text;
                                if (dr[fkColName] == DBNull.Value || (int)dr[fkColName] != actCEC.Wert)
                                    dr[fkColName] = actCEC.Wert;
                            }
                            #endregion
                        }
                        else {
                            #region wenn eins unten ungleich überhaupt: bei dem Level, der beim letzten mal ungleich war, ungleich zuordnen, Rest gleich
                            // For mixed children the marker pair is written only where it differs,
                            // so rows that already hold it stay unchanged.
                            if (dr[colName].ToString() != stringUngleich)
                                dr[colName] = stringUngleich;
                            if (dr[fkColName] == DBNull.Value || (int)dr[fkColName] != fkColUngleich)
                                dr[fkColName] = fkColUngleich;
                            #endregion
                        }
                        if (dr[jaNeinCol] == DBNull.Value || (bool)dr[jaNeinCol] != actCEC.Ja)
                            dr[jaNeinCol] = actCEC.Ja;
                    }
                    prevLvl = curLvl;
                }
                #endregion
            }
        }

        #endregion


        #region IsHistory

        /// <summary>
        /// Compares the time stamp chosen in FiltersTmp with the newest history entry. ts gets the
        /// filter value, or DateTime.MaxValue when it is empty. The result is true only when a time
        /// is chosen and it differs from the newest entry: filter 1 June against newest 5 June
        /// gives true, while a filter equal to the newest gives false. Throws when FiltersTmp has
        /// not been created, which InitFilter does.
        /// </summary>
        public bool IsHistory(out DateTime ts) {

            DateTime tsHis = DateTime.MaxValue;
            if (HilHistory.Rows.Count > 0) {
                tsHis = HilHistory.AsEnumerable().Max(r => r.FieldI<DateTime>("TimeStampValue"));
                // tsHis: ist das letzte raus gerechnete datum
            }

            DataTable dtFilter = this.DtFiltersTmp;
            if (dtFilter != null) {
                object val = dtFilter.Rows[0]["TimeStampValue"];
                if (val == DBNull.Value)
                    ts = DateTime.MaxValue;
                else
                    ts = (DateTime)val;

                // nur wenn filter gesetzt wurde UND und sich wirklich geändert hat, dann ergibt die auswertung eine History Anzeige.
                // also FILTER ist <> maxdate und Filter ist Tabellendatum
                bool hist = ts != DateTime.MaxValue && ts != tsHis;
                return hist;
            }
            else throw new NotImplementedException("Filter not initialized");
        }

        #endregion

        #region FilenameConvention
        /// <summary>
        /// Builds a file name from the setting named in SysSettingName of the
        /// ZertifikatFilenameFields row. Each {Column} placeholder is replaced with that column's
        /// value, then characters that are invalid in file names are removed. Returns an empty
        /// string when no row comes back, when the setting name is empty, or when the setting is
        /// missing or exactly "{Filename}". For example, "{Nr}_{Name}" with Nr 12 and Name "A/B"
        /// gives "12_AB". Placeholders with no matching column stay in the result.
        /// </summary>
        public string GenerateFilename(Guid pk_zertifizierungDruck, Guid fk_Vorlage) {
            var dtZert = addDsTable("ZertifikatFilenameFields", new string[] { pk_zertifizierungDruck.ToString(), fk_Vorlage.ToString() });
            if (dtZert.Rows.Count == 0)
                return string.Empty;

            string filenameSetting = Convert.ToString(dtZert.Rows[0]["SysSettingName"]);

            if (string.IsNullOrEmpty(filenameSetting))
                return string.Empty;

            string stringFilename = LoadEinstellung<string>(filenameSetting, "{Filename}");
            if (stringFilename == "{Filename}")
                return string.Empty;

            foreach (DataColumn c in dtZert.Columns) {
                stringFilename = stringFilename.Replace("{" + c.ColumnName + "}", Convert.ToString(dtZert.Rows[0][c]));
            }

            // remove bad characters
            string badChars = new string(Path.GetInvalidFileNameChars());
            // The invalid characters are escaped and put into one character class, so each
            // occurrence is removed on its own.
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(String.Format("[{0}]", System.Text.RegularExpressions.Regex.Escape(badChars)));
            stringFilename = r.Replace(stringFilename, "");

            return stringFilename;
        }
        #endregion FilenameConvention
        #endregion

        /// <summary>
        /// The result of InitFilter: the order and season it finally chose.
        /// </summary>
        public struct AuftragSaisonStruct {
            public readonly Guid PK_ZertAuftrag;
            public readonly Guid FK_Konzertsaison;
            public AuftragSaisonStruct(Guid pk_ZertAuftrag, Guid fk_KonzertSaison) {
                this.PK_ZertAuftrag = pk_ZertAuftrag;
                this.FK_Konzertsaison = fk_KonzertSaison;
            }
        }

        /// <summary>
        /// Works out which certification order and season to show, loads the history for them and
        /// makes sure FiltersTmp exists. With CannotSwitchAuftrag and a given order, the season
        /// comes from that order. With no order, a known season (optionally the newest with data)
        /// leads to an order, otherwise the order marked Aktuell is used. With an order and a
        /// different season, that season's order replaces it, and a season still missing is read
        /// from the chosen order.
        /// </summary>
        public AuftragSaisonStruct InitFilter(Guid pk_Kunde, Guid pk_ZertAuftrag, Guid fk_Konzertsaison, bool CannotSwitchAuftrag, string fk_ProduktFilter) {
            Debug.Assert(pk_Kunde != Guid.Empty, "diese Person ist anscheinend kein Kunde");
            DataTable dt = DtZertauftragZuKunde;
            if (dt == null)
                dt = GetZertAuftragZuKunde(pk_Kunde, false, false, CannotSwitchAuftrag);
            // Rows.Find needs PK_ZertAuftrag as the key of the order list. A missing order only
            // trips the Debug.Assert in debug builds.
            if (CannotSwitchAuftrag && pk_ZertAuftrag != Guid.Empty) {
                // user kann einen sammelauftrag nicht umswitchen --> prüfen ob die saison richtig ist
                DataRow dr = dt.Rows.Find(pk_ZertAuftrag);
                Debug.Assert(dr != null);
                fk_Konzertsaison = Core.ConvertEx.GuidFromValue(dr["FK_KonZertSaison"]);
            }
            else {
                if (pk_ZertAuftrag == Guid.Empty) {
                    // Only the exact text "true" turns this on. The first row by Saison descending
                    // among orders with Exist and ZertExists supplies the season, and the loop
                    // stops after that row.
                    bool showLastSeasonWithData = LoadEinstellung("CertificationShowLastSeasonWithData", "false") == "true";
                    if (showLastSeasonWithData) {
                        DataRow[] drs = dt.Select("Exist = 1 and ZertExists = 1", "Saison DESC");
                        for (int i = 0; i < drs.Length; i++) {
                            DataRow dr = drs[i];
                            fk_Konzertsaison = dr.FieldI<Guid>("FK_KonZertSaison");
                            break;
                        }
                    }
                    if (fk_Konzertsaison != Guid.Empty) {
                        // nur die Saison war übergeben, also pk_ZertAuftrag finden und dabei einen evtl. neuen Zertauftrag Create
                        pk_ZertAuftrag = GetZertAuftragFromSaison(pk_Kunde, fk_Konzertsaison);
                    }
                    else {
                        // sonst den aktuellen Auftrag zu Kunde suchen
                        DataRow[] rows = dt.Select("Aktuell=1");
                        if (rows.Length > 0) pk_ZertAuftrag = (Guid)rows[0]["PK_ZertAuftrag"];
                    }

                }
                else if ((fk_Konzertsaison != Guid.Empty) && !CannotSwitchAuftrag) {
                    // Da Konzertsaison: nur wenn es einen geänderten CBox-Eintrag gibt ..
                    DataRow dr = dt.Rows.Find(pk_ZertAuftrag);
                    if (Core.ConvertEx.GuidFromValue(dr["FK_KonZertSaison"]) != fk_Konzertsaison) {
                        // ..muss der pk_ZertAuftrag der neuen Saison gesucht werden
                        pk_ZertAuftrag = GetZertAuftragFromSaison(pk_Kunde, fk_Konzertsaison);
                    }
                }
            }

            // kann immer noch sein, dass es nur einen zert auftrag gibt bei php settings cannotswitchsaison = false
            if (!CannotSwitchAuftrag && fk_Konzertsaison == Guid.Empty && pk_ZertAuftrag != Guid.Empty) {
                DataRow dr = dt.Rows.Find(pk_ZertAuftrag);
                Debug.Assert(dr != null);
                fk_Konzertsaison = Core.ConvertEx.GuidFromValue(dr["FK_KonZertSaison"]);
            }

            // History is loaded for the resolved order and season. ZertTimeStamp is cleared when
            // it lies before the oldest history entry.
            DataTable dtHist = GetDatenHist(pk_ZertAuftrag, pk_Kunde.ToString(), ZertObjektTypeKat.All, fk_Konzertsaison.ToString(), fk_ProduktFilter, this.HistoryOnlyNewestEntryPerDay);
            if (dtHist != null && dtHist.Rows.Count > 0) {
                object min = dtHist.Compute("Min(TimeStampValue)", "");
                if (ZertTimeStamp != null && CompareEx.IsNotNull(min) && ZertTimeStamp < (DateTime)min)
                    ZertTimeStamp = null;

                // With ShowWebDelay the history is accepted unchanged. Otherwise the first row's
                // TimeStampValue becomes DateTime.MaxValue, the value that FiltersTmp and
                // IsHistory treat as no chosen time.
                if (ShowWebDelay && dtHist.Rows.Count > 0) {
                    dtHist.AcceptChanges();
                }
                else {
                    dtHist.Rows[0]["TimeStampValue"] = DateTime.MaxValue;
                }
            }

            // FiltersTmp is created once per DataSet, with one row holding the order and
            // DateTime.MaxValue. On later calls the existing row is left as it is, including its
            // PK_ZertAuftrag.
            DataTable dtFilterTmp = DsDaten.Tables["FiltersTmp"];
            if (dtFilterTmp == null) {
                dtFilterTmp = new DataTable("FiltersTmp");
                dtFilterTmp.Columns.Add("PK_ZertAuftrag", typeof(Guid));
                dtFilterTmp.Columns.Add("TimeStampValue", typeof(DateTime));
                dtFilterTmp.Columns.Add("PK_KonZertDienstleisung", typeof(Guid));
                dtFilterTmp.Columns.Add("Name", typeof(string));
                foreach (DataColumn col in dtFilterTmp.Columns) col.AllowDBNull = true;

                DataRow row = dtFilterTmp.NewRow();
                row["PK_ZertAuftrag"] = pk_ZertAuftrag;
                row["TimeStampValue"] = DateTime.MaxValue;
                dtFilterTmp.Rows.Add(row);
                dtFilterTmp.AcceptChanges();

                addDsTable(dtFilterTmp);
            }

            return new AuftragSaisonStruct(pk_ZertAuftrag, fk_Konzertsaison);
        }

        /// <summary>
        /// Looks for an existing order of that season in the customer's order list. If there is
        /// none, GetDaten_ZertAuftrag is called without an order key, which also updates _fk_kunde
        /// and FkZertAuftrag, and the customer's order list is then reloaded. Returns Guid.Empty
        /// when that call yields null.
        /// </summary>
        public Guid GetZertAuftragFromSaison(Guid pk_Kunde, Guid fk_KonZertSaison) {
            Guid guid;
            DataRow[] rows = DtZertauftragZuKunde.Select(string.Format("FK_KonZertSaison= '{0}' and Exist = 1", fk_KonZertSaison));
            if (rows.Length > 0) {
                guid = rows[0].FieldI<Guid>("PK_ZertAuftrag");
            }
            else {
                // No Zertauftrag to that season, create a new one
                var fk_zertAuftrag = GetDaten_ZertAuftrag(null, pk_Kunde.ToString(), fk_KonZertSaison.ToString());
                guid = fk_zertAuftrag ?? Guid.Empty;
                // update the season in fks
                GetZertAuftragZuKunde(pk_Kunde, false, false, false);
            }
            return guid;
        }

    }
}
