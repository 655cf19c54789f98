/*
 * Loads and saves a person's BuchhaltungFinanzen data for one Mandant. This covers the main row,
 * its Bankkonto rows, KundenArtikelPreis rows held in two tables, Verrechnungskennzeichen with
 * their history, and the UmsatzDeklaration period, payment method, archive and RabattStaffel
 * tables. GetMetaDaten fills lookup tables into a DataSet that all instances share through a
 * static field. GetDaten loads the main tables into DsDaten, adding an unsaved default main row
 * when none exists, and then merges the lookups in. The UmsatzDeklaration tables come from
 * separate Load calls, and each Update method writes its group of tables in one transaction that
 * is rolled back and rethrown on failure.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using ValnoVio.eCInterfaces;
using Midetec.Core;
using Midetec.Core.Data;

namespace Midetec.eCLib
{
    public class BuchhaltungFinanzen : eCDataLib, IDataLib
    {
        /// <summary>
        /// Backing field for _DsMeta; because it is static, the lookup tables built by GetMetaDaten
        /// are shared by every instance of this class.
        /// </summary>
        private static DataSet _dsMeta;
        public const string _BuchhaltungFinanzen = "BuchhaltungFinanzen";
        public const string _UmsatzDeklarationZeitraum = "UmsatzDeklarationZeitraum";
        public const string _UmsatzDeklarationPaymentMethodArchiv = "UmsatzDeklarationPaymentMethodArchiv";
        public const string _UmsatzDeklarationPaymentMethod = "UmsatzDeklarationPaymentMethod";
        public const string _UmsatzdeklarationRabattStaffelPerson = "UmsatzdeklarationRabattStaffelPerson";
        public const string _UmsatzdeklarationRabattStaffelPersonDetail = "UmsatzdeklarationRabattStaffelPersonDetail";

        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            var tmp = DsMeta;

            DataTable dt;

            dt = getDataAccessObject("Waehrung").GetDaten();
            // GetHilfsDaten results carry a hil prefix, since hilRechnungsart and
            // hilBankkontenStatus are looked up by that name below; the currency tables are
            // renamed by hand to the same pattern.
            dt.TableName = "hilLandesWaehrung";

            InsertRowForNothingSelected(dt);
            tmp.Tables.Add(dt);

            // The filter keeps only rows with istVerrechnungsWaehrung = 1, and ToTable copies
            // those into a new table. The filter is then cleared so the default view of
            // hilLandesWaehrung, already in the set, shows every currency again.
            dt.DefaultView.RowFilter = "istVerrechnungsWaehrung = 1";
            DataTable dtTemp = dt.DefaultView.ToTable();
            dt.DefaultView.RowFilter = string.Empty;

            dtTemp.TableName = "hilVerrechnungsWaehrung";
            tmp.Tables.Add(dtTemp);

            DataTable dtWaehrungen = getDataAccessObject("WaehrungCmb").GetDaten();

            // InsertRowForNothingSelected returns the table it changed, which lets the first row's
            // PK be set to DBNull in the same statement.
            InsertRowForNothingSelected(dtWaehrungen).Rows[0]["PK"] = DBNull.Value;
            dtWaehrungen.TableName = "hilUmsatzDeklarationsWaehrung";

            tmp.Tables.Add(dtWaehrungen);

            //Payment
            DataTable dtLandesWaehrungPayment = dtWaehrungen.Copy();

            // The copy is taken after the empty-choice row went in, so this table contains it too.
            // Making FK_Waehrung the primary key requires its values to be unique and non-null,
            // and AcceptChanges leaves every copied row Unchanged.
            dtLandesWaehrungPayment.TableName = "hilLandesWaehrungPayment";
            dtLandesWaehrungPayment.PrimaryKey = new DataColumn[] { dtLandesWaehrungPayment.Columns["FK_Waehrung"] };
            dtLandesWaehrungPayment.AcceptChanges();

            tmp.Tables.Add(dtLandesWaehrungPayment);

            DataTable dtVerrWaehrungPayment = dtWaehrungen.Copy();

            // Delete only marks rows with istVerrechnungsWaehrung = 0; they leave the table at the
            // AcceptChanges call below. A fresh empty-choice row is added after the loop whatever
            // happened to the copied one.
            foreach (DataRow rw in dtVerrWaehrungPayment.Select("istVerrechnungsWaehrung = 0"))
            {
                rw.Delete();
            }
            InsertRowForNothingSelected(dtVerrWaehrungPayment).Rows[0]["PK"] = DBNull.Value;
            dtVerrWaehrungPayment.TableName = "hilVerrWaehrungPayment";
            dtVerrWaehrungPayment.PrimaryKey = new DataColumn[] { dtVerrWaehrungPayment.Columns["FK_Waehrung"] };
            dtVerrWaehrungPayment.AcceptChanges();

            tmp.Tables.Add(dtVerrWaehrungPayment);

            tmp.Tables.Add(GetHilfsDaten("UstSatz", StDeletedRow.Show));
            tmp.Tables.Add(GetHilfsDaten("Rechnungsart", StDeletedRow.Show));

            // The same setting is read in GetDaten, where it makes the default Rechnungsart of a
            // new main row -1 instead of 371.
            if (LoadEinstellung<bool>("Rechnung.RechnungsartLeereintrag", false))
                InsertRowForNothingSelected(tmp.Tables["hilRechnungsart"]);

            tmp.Tables.Add(GetHilfsDaten("Betriebsverrechnungsstatus", StDeletedRow.Show));

            tmp.Tables.Add(GetHilfsDatenLeer("Perioden", StDeletedRow.Show));

            tmp.Tables.Add(GetHilfsDaten("BankkontenStatus", StDeletedRow.Show));

            tmp.Tables.Add(GetAlleKonZertSaisonen("KonzertSaison", false));

            InsertRowForNothingSelected(tmp.Tables["hilBankkontenStatus"], 0);

            DataTable dtGewichtEinheitCmb = getDataAccessObject("EinheitFaktorCmb").GetDaten(new string[] { "2" }, "hilGewichtsEinheit");//Gewichts-Einheiten
            tmp.Tables.Add(dtGewichtEinheitCmb);

            tmp.Tables.Add(GetHilfsDaten("UmsatzdeklarationTyp", StDeletedRow.Show));

            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("VorlageRechnungsSuche");
            tmp.Tables.Add(da.GetDaten(new string[] { "", null }, "hilVorlageRechnungsSuche"));
            tmp.Tables.Add(GetHilfsDatenLeer("UmsatzDeklarationPayment", StDeletedRow.Show));

            // Rechnungsart is fetched again and renamed because a DataSet cannot hold two tables
            // of one name; this copy never receives the optional empty-choice row that
            // hilRechnungsart may get above.
            DataTable dt1 = GetHilfsDaten("Rechnungsart", StDeletedRow.Show);
            dt1.TableName = "hilRechnungsartUD";
            tmp.Tables.Add(dt1);

        }

        #region Properties
        /// <summary>
        /// These properties return null while their table is not in DsDaten, because the
        /// DataTableCollection name indexer returns null for unknown names; the Update methods test
        /// for that.
        /// </summary>
        public DataTable DtBuchhaltungFinanzen { get { return DsDaten.Tables[_BuchhaltungFinanzen]; } }


        public DataTable DtUmsatzDeklarationZeitraum { get { return DsDaten.Tables[_UmsatzDeklarationZeitraum]; } }


        public DataTable DtUmsatzDeklarationPaymentMethod { get { return DsDaten.Tables[_UmsatzDeklarationPaymentMethod]; } }

        public DataTable DtUmsatzDeklarationPaymentMethodArchiv { get { return DsDaten.Tables[_UmsatzDeklarationPaymentMethodArchiv]; } }

        public DataTable DtUmsatzdeklarationRabattStaffelPerson { get { return DsDaten.Tables[_UmsatzdeklarationRabattStaffelPerson]; } }

        public DataTable DtUmsatzdeklarationRabattStaffelPersonDetail { get { return DsDaten.Tables[_UmsatzdeklarationRabattStaffelPersonDetail]; } }
        #endregion

        /// <summary>
        /// Calls through IDataLib load nothing; data is loaded by the overload below, which needs
        /// the PersonZuMandant key, the person key and the Mandant number.
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
        }


        public void GetDaten(Guid pk_PersonZuMandant, Guid fk_Person, int fk_Mandant)
        {
            // Parameters are the PersonZuMandant key and the Mandant number as strings; only row 0
            // of the result is used below.
            DataTable dt = addDsTable(_BuchhaltungFinanzen, new string[] { pk_PersonZuMandant.ToString(), fk_Mandant.ToString() });

            // With no stored main row, a default row is added in memory only. It keeps RowState
            // Added until Update writes it.
            if (dt.Rows.Count == 0)
            {
                Guid newPK = Guid.NewGuid();

                DataRow rw = dt.NewRow();
                rw["PK_BuchhaltungFinanzen"] = newPK;
                rw["FK_Mandant"] = fk_Mandant;
                rw["PK_BuchhaltungFinanzen"] = Guid.NewGuid();
                rw["FK_PersonZuMandant"] = pk_PersonZuMandant;
                rw["FibuStichtag"] = DBNull.Value;
                rw["TimeStampKeineJahresGebChanged"] = DateTime.Now;
                rw["TimeStamp"] = DateTime.Now;
                rw["FK_UmsatzDeklarationsPeriode"] = 3046044;
                if (!LoadEinstellung<bool>("Rechnung.RechnungsartLeereintrag", false))
                    rw["Rechnungsart"] = 371;
                else
                    rw["Rechnungsart"] = -1;
                dt.Rows.Add(rw);
            }

            // Row 0 always exists here, because the branch above adds one when the query returned
            // none; its key links the Bankkonto rows.
            Guid fk_BuchhaltungFinanzen = (Guid)dt.Rows[0]["PK_BuchhaltungFinanzen"];

            DataTable dtB = addDsTable("Bankkonto", new string[] { fk_BuchhaltungFinanzen.ToString() });
            // New Bankkonto rows default to this main row and to the person's name as built by
            // GetPersonName, that is Nachname, a space, then Vorname.
            dtB.Columns["FK_BuchhaltungFinanzen"].DefaultValue = fk_BuchhaltungFinanzen;
            dtB.Columns["Kontoinhaber"].DefaultValue = GetPersonName(fk_Person.ToString());
            RegisterAutoSetPK(dtB);

            DataTable dtKA = addDsTable("KundenArtikelPreis", new string[] { fk_Person.ToString(), fk_Mandant.ToString() });
            RegisterAutoSetPK(dtKA);
            dtKA.Columns["FK_Person"].DefaultValue = fk_Person;
            dtKA.Columns["FK_Mandant"].DefaultValue = fk_Mandant;
            dtKA.Columns["UseDefaultPrice"].DefaultValue = true;
            // Every loaded price row is recalculated on load. A row whose computed values differ
            // from the stored ones is changed in memory, becomes Modified, and is written by the
            // next Update.
            foreach (DataRowView drw in dtKA.DefaultView) //Alle Artikeldaten übernehmen
            {
                RecalculateArtikel(drw);
            }

            //KundenArtikelPreisEingangsrechnung
            DataTable dtKAEingang = addDsTable("KundenArtikelPreis", "KundenArtikelPreisEingangsrechnung", true, fk_Person.ToString(), fk_Mandant.ToString(), true.ToString());
            RegisterAutoSetPK(dtKAEingang);
            dtKAEingang.Columns["FK_Person"].DefaultValue = fk_Person;
            dtKAEingang.Columns["FK_Mandant"].DefaultValue = fk_Mandant;
            foreach (DataRowView drw in dtKAEingang.DefaultView) //Alle Artikeldaten übernehmen
            {
                RecalculateArtikel(drw);
            }


            // Update does not write this table.
            DataTable dtSaldoToKonto = addDsTable("SaldoToKonto", new string[] { fk_Person.ToString(), fk_Mandant.ToString() });

            DataTable dtVerrKZ = addDsTable("Verrechnungskennzeichen", new string[] { fk_Person.ToString() });

            ReloadVerrechnungskennzeichenHistory(fk_Person);

            RegisterAutoSetPK(dtVerrKZ);
            dtVerrKZ.Columns["FK_Person"].DefaultValue = fk_Person;
            // New Verrechnungskennzeichen rows default to this person and to one fixed
            // FK_VorlageRechnung key.
            dtVerrKZ.Columns["FK_VorlageRechnung"].DefaultValue = new Guid("86D50C09-80C1-42DF-9C80-F542086DEBC7");

            mergeMetadatenToDsDaten();
        }

        /// <summary>
        /// Loads the UmsatzDeklaration period and payment method tables and sets defaults that tie
        /// new rows to the given keys. Update writes periods only after this has run, and
        /// UpdatePaymentMethod writes payment methods only after this has run, since both skip a
        /// table that is not loaded.
        /// </summary>
        public void LoadUmsatzDeklarationSettings(Guid pk_PersonZuMandant, Guid fk_Person)
        {
            DataTable dtUmsatzDeklarationZeitraum = addDsTable(_UmsatzDeklarationZeitraum, new string[] { pk_PersonZuMandant.ToString(), fk_Person.ToString() });

            RegisterAutoSetPK(dtUmsatzDeklarationZeitraum);
            dtUmsatzDeklarationZeitraum.Columns["FK_PersonZuMandant"].DefaultValue = pk_PersonZuMandant;
            // DateTime.Today is read once here, so rows added later, even on a following day,
            // default to the load date.
            dtUmsatzDeklarationZeitraum.Columns["DatumVon"].DefaultValue = DateTime.Today;

            DataTable dtUmsatzPaymentMethod = addDsTable(_UmsatzDeklarationPaymentMethod, new string[] { pk_PersonZuMandant.ToString(), fk_Person.ToString() });
            dtUmsatzPaymentMethod.Columns["FK_PersonZuMandant"].DefaultValue = pk_PersonZuMandant;
            dtUmsatzPaymentMethod.Columns["FK_Person"].DefaultValue = fk_Person;
            RegisterAutoSetPK(dtUmsatzPaymentMethod);
        }

        /// <summary>
        /// Ensures a RabattStaffelPerson row exists for the payment method. If none exists, a row
        /// built from column defaults alone is saved at once in its own transaction, and the table
        /// is reloaded from the database. The detail rows are then loaded with null as first
        /// parameter and the payment method key as second.
        /// </summary>
        public void LoadUmsatzDeklarationUmsatzdeklarationRabattStaffelPerson(Guid pk_UmsatzDeklarationPaymentMethod)
        {
            DataTable dtUmsatzderklarationRabattStaffelPerson = addDsTable(_UmsatzdeklarationRabattStaffelPerson, new string[] { pk_UmsatzDeklarationPaymentMethod.ToString() });

            if (dtUmsatzderklarationRabattStaffelPerson.Rows.Count == 0)
            {
                // The defaults are set before NewRow because NewRow copies column defaults into
                // the row it creates.
                dtUmsatzderklarationRabattStaffelPerson.Columns["PK_UmsatzDeklarationPaymentMethod"].DefaultValue = pk_UmsatzDeklarationPaymentMethod;
                dtUmsatzderklarationRabattStaffelPerson.Columns["InUse"].DefaultValue = false;
                DataRow row = dtUmsatzderklarationRabattStaffelPerson.NewRow();
                dtUmsatzderklarationRabattStaffelPerson.Rows.Add(row);
                //Insert data
                UpdateRabattStaffelPerson();
                //Reload ummit Data
                addDsTable(_UmsatzdeklarationRabattStaffelPerson, new string[] { pk_UmsatzDeklarationPaymentMethod.ToString() });
            }


            DataTable dtUmsatzderklarationRabattStaffelPersonDetail = addDsTable(_UmsatzdeklarationRabattStaffelPersonDetail, new string[] { null, pk_UmsatzDeklarationPaymentMethod.ToString() });
            dtUmsatzderklarationRabattStaffelPersonDetail.Columns["FK_UmsatzDeklarationPaymentMethod"].DefaultValue = pk_UmsatzDeklarationPaymentMethod;
            // From here on, adding or finishing a detail row without Bezeichnung, VonWert, BisWert
            // or AbzungProzent throws NoNullAllowedException in memory, before any database write.
            dtUmsatzderklarationRabattStaffelPersonDetail.Columns["Bezeichnung"].AllowDBNull = false;
            dtUmsatzderklarationRabattStaffelPersonDetail.Columns["VonWert"].AllowDBNull = false;
            dtUmsatzderklarationRabattStaffelPersonDetail.Columns["BisWert"].AllowDBNull = false;
            dtUmsatzderklarationRabattStaffelPersonDetail.Columns["AbzungProzent"].AllowDBNull = false;
            RegisterAutoSetPK(dtUmsatzderklarationRabattStaffelPersonDetail);


        }

        /// <summary>
        /// Writes RabattStaffelPerson in its own transaction; with the table not loaded, only an
        /// empty transaction runs. On failure it rolls back and rethrows with the original stack
        /// trace.
        /// </summary>
        public void UpdateRabattStaffelPerson()
        {
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject(_UmsatzdeklarationRabattStaffelPerson, true);
            try
            {
                BeginnTran();
                if (DtUmsatzdeklarationRabattStaffelPerson != null)
                {
                    da.Update(DtUmsatzdeklarationRabattStaffelPerson);
                }
                CommitTran();

            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Same pattern as UpdateRabattStaffelPerson, applied to the detail table.
        /// </summary>
        public void UpdateRabattStaffelPersonDetail()
        {
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject(_UmsatzdeklarationRabattStaffelPersonDetail, true);
            try
            {
                BeginnTran();
                if (DtUmsatzdeklarationRabattStaffelPersonDetail != null)
                {
                    da.Update(DtUmsatzdeklarationRabattStaffelPersonDetail);
                }
                CommitTran();

            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Narrows the payment method default view to one key, loads that method's archive, and
        /// returns the row. The key must be in the loaded table, otherwise DefaultView[0] throws.
        /// The filter stays on the view afterwards, so anything bound to it then sees only this
        /// row.
        /// </summary>
        public DataRow SetToUmsatzDeklarationPaymentMethod(Guid pk_UmsatzDeklarationPaymentMethod)
        {
            DataTable dt = DtUmsatzDeklarationPaymentMethod;

            dt.DefaultView.RowFilter = String.Format("PK_UmsatzDeklarationPaymentMethod = '{0}'", pk_UmsatzDeklarationPaymentMethod);

            loadUmsatzDeklarationSettingsArchiv(pk_UmsatzDeklarationPaymentMethod);
            return dt.DefaultView[0].Row;

        }

        /// <summary>
        /// Loads the archive rows of one payment method into DsDaten; none of the Update methods
        /// here writes this table.
        /// </summary>
        public void loadUmsatzDeklarationSettingsArchiv(Guid fk_UmsatzDeklarationPaymentMethod)
        {
            DataTable dtUmsatzPaymentMethodArchiv = addDsTable(_UmsatzDeklarationPaymentMethodArchiv, new string[] { fk_UmsatzDeklarationPaymentMethod.ToString() });
        }

        /// <summary>
        /// Writes the main row, Bankkonto, both price tables and Verrechnungskennzeichen in one
        /// transaction, with the main row ahead of the Bankkonto rows that carry its key. These
        /// tables must have been loaded by GetDaten. Periods are written only when loaded, and
        /// payment methods are saved by UpdatePaymentMethod.
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject das = getDataAccessObject(_BuchhaltungFinanzen, true);
            IDataAccessLayerBase.IDataAccessObject dasB = getDataAccessObject("Bankkonto", true);
            IDataAccessLayerBase.IDataAccessObject dasKA = getDataAccessObject("KundenArtikelPreis", true);
            IDataAccessLayerBase.IDataAccessObject dasUD = getDataAccessObject(_UmsatzDeklarationZeitraum, true);
            IDataAccessLayerBase.IDataAccessObject dasKZ = getDataAccessObject("Verrechnungskennzeichen", true);
            IDataAccessLayerBase.IDataAccessObject dasUDPaymentMethod = getDataAccessObject(_UmsatzDeklarationPaymentMethod, true);

            try
            {
                BeginnTran();

                das.Update(DtBuchhaltungFinanzen);
                dasB.Update(DsDaten.Tables["Bankkonto"]);
                dasKA.Update(DsDaten.Tables["KundenArtikelPreis"]);
                dasKA.Update(DsDaten.Tables["KundenArtikelPreisEingangsrechnung"]);  
                dasKZ.Update(DsDaten.Tables["Verrechnungskennzeichen"]);
                if (DtUmsatzDeklarationZeitraum != null)
                    dasUD.Update(DtUmsatzDeklarationZeitraum);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }

        }

        /// <summary>
        /// Saves the payment method table alone in one transaction; nothing is written when
        /// LoadUmsatzDeklarationSettings has not run.
        /// </summary>
        public void UpdatePaymentMethod()
        {
            IDataAccessLayerBase.IDataAccessObject dasUDPaymentMethod = getDataAccessObject(_UmsatzDeklarationPaymentMethod, true);

            try
            {
                BeginnTran();

                if (DtUmsatzDeklarationPaymentMethod != null)
                {
                    dasUDPaymentMethod.Update(DtUmsatzDeklarationPaymentMethod);
                }
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }

        }


        //Freigestellt für UserControlKundenArtikelEingangsrechnung
        public string GetPersonName(string PK_Person)
        {
            DataTable dt;
            string res = "";

            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("Person");
            da.Sprache = Sprache;
            da.User = User;
            dt = da.GetDaten(new string[] { PK_Person });
            // The result is Nachname, a space and Vorname of the first found row, or an empty
            // string for an unknown person. Convert.ToString turns DBNull into an empty string, so
            // a missing part leaves a lone space on that side.
            if (dt.Rows.Count > 0)
                res = Convert.ToString(dt.Rows[0]["Nachname"]) + " " + Convert.ToString(dt.Rows[0]["Vorname"]);

            return res;
        }

        //Freigestellt für UserControlKundenArtikelEingangsrechnung
        /// <summary>
        /// Gibt den Bankstamm zu einer Personennummer und einer BLZ zurück
        /// </summary>
        public DataTable GetST_BankZuPerson(Guid FK_Person, string BLZ)
        {
            DataTable dt;

            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("Get_ST_BankZuPerson");
            da.Sprache = Sprache;
            da.User = User;
            dt = da.GetDaten(new string[] { FK_Person.ToString(), BLZ });

            return dt;
        }

        public DataTable GetAllePersonZuMandant(Guid FK_Person)
        {
            return getDataAccessObject("AllePersonZuMandant").GetDaten(new string[] { FK_Person.ToString() });
        }

        /// <summary>
        /// Expects exactly one assignment, but Debug.Assert checks this only in debug builds.
        /// Otherwise the first row's key wins when several exist, and an empty result throws at
        /// Rows[0]. The using block disposes the table after the key is read.
        /// </summary>
        public Guid GetPK_PersonZuMandant(Guid pk_Person)
        {
            using (DataTable dt = getDataAccessObject("AllePersonZuMandant").GetDaten(new string[] { pk_Person.ToString() }))
            {
                System.Diagnostics.Debug.Assert(dt.Rows.Count == 1, "Es ist mehr als 1 Mandant zu person " + pk_Person.ToString() + " zugeordnet");
                
                return (Guid)dt.Rows[0]["PK_PersonZuMandant"];
            }
        }


        /// <summary>
        /// Returns false at the first pair of current rows sharing FK_KonzertSaison and
        /// FK_VorlageRechnung, e.g. keys A/B twice. Deleted rows are excluded by CurrentRows.
        /// DBNull becomes an empty string, so two rows without FK_KonzertSaison but with the same
        /// FK_VorlageRechnung also count as duplicates.
        /// </summary>
        public bool GetIsVerrechnungskennzeichenDataValid()
        {
            List<string> checked_common = new List<string>();

            foreach (DataRow dr in DsDaten.Tables["Verrechnungskennzeichen"].Select("", "", DataViewRowState.CurrentRows))
            {
                string check_common = dr["FK_KonzertSaison"].ToString() + "/" + dr["FK_VorlageRechnung"].ToString();
                if (checked_common.Contains(check_common))
                    return false;

                checked_common.Add(check_common);
            }

            return true;
        }


        public void ReloadVerrechnungskennzeichenHistory(Guid FK_Person)
        {
            // Public so the history can be refreshed after the first load done by GetDaten.
            addDsTable("VerrechnungskennzeichenHistory", "VerrechnungskennzeichenHistory", true, false, FK_Person.ToString());
        }

        /// <summary>
        /// Überprüft ob die Zeile ein Discount enthält und setzt jeweils die berechneten Werte.
        /// </summary>
        public void RecalculateArtikel(DataRowView rvw)
        {
            decimal oldIncement = rvw.Row.FieldI<decimal>("CalculatedModification", 0);

            var artikelPrice = rvw.Row.FieldI<decimal>("ArtikelPreis");

            var preis = rvw.Row.FieldI<decimal>("Preis");

            var prozent = rvw.Row.FieldI<decimal>("Prozent");

            var useDefaultPrice = rvw.Row.FieldI<bool>("UseDefaultPrice");

            // Trace with ArtikelPreis 100, Preis 120, Prozent 10. invoice starts at 120 and ends
            // at (100 - 10) * 120 / 100 = 108. The increment is Round(120 * 100 / 100, 2) - 100 =
            // 20, and UseDefaultPrice is turned off because 120 differs from 100.
            decimal newIncrement = oldIncement;
            decimal oneHundert = 100;

            // Without a customer Preis the article price is the invoice base.
            decimal invoice = rvw.Row.IsNull("Preis") ? artikelPrice : preis;

            // UseDefaultPrice is only ever switched off here, never back on.
            if (useDefaultPrice)
            {
                if (!rvw.Row.IsNull("Preis") && artikelPrice != preis)
                {
                    rvw["UseDefaultPrice"] = false;
                }
            }

            // Prozent lowers only InvoicedClientPrice; the increment below is computed from Preis
            // without the discount.
            if (prozent > 0)
                invoice = (oneHundert - prozent) * invoice / oneHundert;

            // A zero on either side gives 0 and keeps a zero ArtikelPreis out of the division.
            if (artikelPrice == 0 || preis == 0)
            {
                newIncrement = 0;
            }
            else
            {
                var newIncrementByPreis = Math.Round(preis * oneHundert / artikelPrice, 2);
                newIncrement = newIncrementByPreis - oneHundert;
            }

            // Writing only when the column is null or CompareEx.IsEqual reports a difference keeps
            // unchanged rows out of the Modified state.
            if (rvw.Row.IsNull("CalculatedModification") || !CompareEx.IsEqual(oldIncement, newIncrement))
                rvw["CalculatedModification"] = newIncrement;


            if (rvw.Row.IsNull("InvoicedClientPrice") || !CompareEx.IsEqual(invoice, rvw.Row["InvoicedClientPrice"]))
                rvw["InvoicedClientPrice"] = invoice;
        }
    }
}
