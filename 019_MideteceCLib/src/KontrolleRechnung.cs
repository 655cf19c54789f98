/*
 * Manages the invoice header and its article positions for one KZA and person, in the mode held by
 * KontrollModusRechnung, on top of the eCDataLib data set. The constructor clears temporary data
 * in the database through a stored procedure. GetDaten then loads the header, all related
 * invoices, the currency and discount lookups and the positions, and writes a new invoice back at
 * once when the header is flagged IsNewRe. Edits are tracked through Temp, TempDeleted and IsNew
 * flags that SetTempModus turns into real adds and deletes; FinishInvoice finalises them and sets
 * the status before Update writes header and then positions in one transaction. SummenBerechnen
 * computes per-position totals from the discount categories loaded by GetDaten.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows.Forms;

using ValnoVio.eCInterfaces;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces.Checkliste;

namespace Midetec.eCLib
{
    /// <summary>
    /// BL Klasse zur Billing Verwaltung
    /// </summary>
    public class KontrolleRechnung : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance shares the same metadata set through _DsMeta.
        /// </summary>
        static DataSet _dsMeta = null;

        #region private Netiables..
        /// <summary>
        /// Set by GetDaten from the header's IsMainAuditor flag; it stays MainInspector, the enum's
        /// zero value, until a header row is read.
        /// </summary>
        private InspectorType loggedInAs;
        /// <summary>
        /// Passed as an integer to the header, position and article queries, and it chooses the
        /// status in FinishInvoice, so it must be set before GetDaten.
        /// </summary>
        public KontrollModusEnum KontrollModusRechnung;
        #endregion

        #region public enums..
        public enum InspectorType
        {
            MainInspector, CoInspector
        }


        public enum BillingRateType
        {
            /// <summary>
            /// These numbers are stored in the Artikeltyp column, so they must not change.
            /// </summary>
            NotFreeNotOptional = 1,
            NotFreeOptional = 2,
            Free = 3,
            Expense = 4
        }

        public enum StatiRechnung
        {
            /// <summary>
            /// Header FK_StatusRechnung values are cast straight to this enum, so its members must
            /// match the stored status ids.
            /// </summary>
            AuditorCreated = 3101485
            , AuditorApproved = 3101486
            , CertificationOfficerApproved = 3101487
        }



        #endregion

        #region Properties..

        override protected DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Gibt an als was der aktuelle Benutzer angemeldet ist. Main oder Co PC.
        /// </summary>
        public InspectorType LoggedInAs
        {
            get { return this.loggedInAs; }
        }

        /// <summary>
        /// Gibt an, welcher Status der Rechnung vorliegt.
        /// </summary>
        public StatiRechnung StatusRechnung { get; private set; }


        /// <summary>
        /// Liefert die Datatable RechnungZuKonzertsammelauftragZuArtikel
        /// </summary>
        public DataTable dtKontrolleRechnungPos
        {
            get
            {
                return DsDaten.Tables["RechnungZuKonzertsammelauftragZuArtikel"];
            }
        }

        /// <summary>
        /// Liefert die Datatable RechnungZuKonzertsammelauftrag
        /// </summary>
        public DataTable dtKontrolleRechnung
        {
            get
            {
                return DsDaten.Tables["RechnungZuKonzertsammelauftrag"];
            }
        }

        /// <summary>
        /// Liefert die Datatable RechnungDetail
        /// </summary>
        public DataTable DtRechnungDetail
        {
            get
            {
                return DsDaten.Tables["RechnungDetail"];
            }
        }

        #endregion

        public bool IsBackofficeWf = false;

        #region Constructors..--------------------------------
        /// <param name="FK_Konzertsammelauftrag"></param>
        /// <param name="FK_PersonKo"></param>
        /// <param name="isBackofficeWF">Off - Wird beim Aufruf des Dialogs nur der Datensatz mit dem Status Certification Officer approved angezeigt</param>
        public KontrolleRechnung(Guid FK_Konzertsammelauftrag, Guid FK_PersonKo,bool isBackofficeWF=false)
            : base()
        {
            IsBackofficeWf = isBackofficeWF;

            // Runs the temp-data stored procedure on construction, so every new instance discards
            // temporary invoice data of this KZA and person in the database before anything is
            // loaded.
            DeleteTempData(FK_Konzertsammelauftrag, FK_PersonKo);
        }
        #endregion

        #region IDataLib methods ---------------------------------

        public override void GetMetaDaten()
        {
            // Rebuilt on every call, replacing any previous metadata set with three lookup tables.
            DsMeta = new DataSet();

            DataSet dsTemp = DsMeta;

            dsTemp.Tables.Add(GetHilfsDaten("KontrollModus", StDeletedRow.Show));
            dsTemp.Tables.Add(GetHilfsDatenLeer("InspectionInvoiceVatApplicable", StDeletedRow.Show));
            dsTemp.Tables.Add(GetHilfsDaten("StatiRechnung", StDeletedRow.Show));
        }

        void IDataLib.GetDaten(string[] param)
        {
            // Always throws; the typed GetDaten overload is the only loading path.
            throw new NotImplementedException("do NOT use");
        }

        /// <summary>
        /// GetDaten
        /// </summary>
        /// <param name="fk_KonZertsammelauftrag"></param>
        /// <param name="fk_PersonKo"></param>
        /// <param name="createIfNotExists">wenn true: lege Datensatz an, wenn onoch nicht vorhanden</param>
        public void GetDaten(Guid fk_KonZertsammelauftrag, Guid fk_PersonKo, bool createIfNotExists = true)
        {
            bool IsNewRe = false;
            //alle rows in RechnungZuKonzertsammelauftrag, das einen bestimmten kzaauftrag betrifft.
            addDsTable("RechnungZuKonzertsammelauftrag", new string[] { fk_KonZertsammelauftrag.ToString(), fk_PersonKo.ToString(), ((int)KontrollModusRechnung).ToString() });

            // The header is loaded by KZA, person and mode; with no header row the method ends
            // before setting LoggedInAs or StatusRechnung.
            if(DsDaten.Tables["RechnungZuKonzertsammelauftrag"].Rows.Count==0)
                return;
            // IsNewRe on the first row marks an invoice not yet stored.
            IsNewRe = Convert.ToBoolean(DsDaten.Tables["RechnungZuKonzertsammelauftrag"].Rows[0]["IsNewRe"]);
            if (IsNewRe)
            {
                if (!createIfNotExists)
                {
                    // Without createIfNotExists a new invoice is dropped from memory, so callers
                    // see an empty header table and nothing is written.
                    DsDaten.Tables["RechnungZuKonzertsammelauftrag"].Rows.Clear();
                    return;
                }
            }

            // LoggedInAs is decided by the first header row only.
            if (Convert.ToBoolean(DsDaten.Tables["RechnungZuKonzertsammelauftrag"].Rows[0]["IsMainAuditor"]))
                loggedInAs = InspectorType.MainInspector;
            else
                loggedInAs = InspectorType.CoInspector;

            // ergänze den Datensatz um alle rechnungen
            addDsTable("RechnungZuKonzertsammelauftrag", "RechnungZuKonzertsammelauftragAll", false, new string[]{fk_KonZertsammelauftrag.ToString()
                                                    , fk_PersonKo.ToString()});

            if(IsNewRe)
            {
                // Forces the new header to be written by the following Update; that Update also
                // writes the positions table if an earlier call already loaded it.
                DsDaten.Tables["RechnungZuKonzertsammelauftrag"].Rows[0].SetModified();
                Update();
            }

            DataTable dt;
            DataColumn column;

            // Temp: Hilfstabelle Währung
            if (DsDaten.Tables["hilWaehrung"] == null)
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("Waehrung");
                // The currency lookup is added once per data set; the indexer returns null when
                // the table is absent, so repeated GetDaten calls skip this block.
                DsDaten.Tables.Add(dao.GetDaten(new string[] { "0", "1" }, "hilWaehrung"));
                // Renamed so later code addresses the column as BezeichnungISO.
                DsDaten.Tables["hilWaehrung"].Columns["Bezeichnung_ISO"].ColumnName = "BezeichnungISO";
            }

            // Alle Rows in RechnungZuKonzertsammelauftragZuArtikel, die diese RechnungBL betreffen.
            dt = RegisterAutoSetPK(addDsTable("RechnungZuKonzertsammelauftragZuArtikel", new string[] { fk_KonZertsammelauftrag.ToString(), fk_PersonKo.ToString(), ((int)KontrollModusRechnung).ToString() }));
            // Defaults make a new position free, checked and not checkable unless set otherwise.
            dt.Columns["Artikeltyp"].DefaultValue = (int)BillingRateType.Free;
            dt.Columns["JaNein"].DefaultValue = true;
            dt.Columns["AllowCheck"].DefaultValue = false;
            // Positions marked TempDeleted stay in the table, hidden from the view, until
            // SetTempModus(false) deletes them.
            dt.DefaultView.RowFilter = "TempDeleted = false";
            //Web
            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
            {
                if (!dt.Columns.Contains("CssPostFix_JaNein"))
                {
                    // Web only: this expression column yields an empty string when AllowCheck is
                    // true and 'dn-content' otherwise; the Contains check keeps repeated loads
                    // from adding it twice.
                    dt.Columns.Add(new DataColumn("CssPostFix_JaNein", typeof(string), " IIF ([AllowCheck] , '', 'dn-content')"));
                }
            }

            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = "BeschreibungImg";
            // Expression column that tests whether Beschreibung has text; it is likewise added
            // only once.
            column.Expression = "len(Beschreibung) > 0";
            if (!dt.Columns.Contains(column.ColumnName))
                dt.Columns.Add(column);

            if (IsNewRe)
            {
                // For a new invoice every loaded position is marked modified and written at once
                // together with the header.
                foreach (DataRow dr in dt.Rows)
                    dr.SetModified();
                Update();
            }

            dt.Columns["JaNein"].DefaultValue = true;
            dt.Columns["ArtikelTyp"].DefaultValue = ((int)BillingRateType.Free).ToString();
            // New positions inherit the invoice key of the first header row, the KZA key and, when
            // positions exist, the status of the first position.
            dt.Columns["FK_Rechnung"].DefaultValue = GetFK_REchnung();
            dt.Columns["FK_Konzertsammelauftrag"].DefaultValue = fk_KonZertsammelauftrag;
            if (dt.Rows.Count>0)
                dt.Columns["FK_Status"].DefaultValue = dt.Rows[0]["FK_Status"];

            //Setze den aktuellen Status, falls noch kein Datensatzm vorhanden ist, sgitl wir den Defaultwert von der Datentabelle
            if (DsDaten.Tables["RechnungZuKonzertsammelauftrag"].Rows.Count == 0)
                return;

            int StatusRec = 0;
            // With exactly two related invoices, the status comes from the one whose Modus is not
            // 0; otherwise it comes from the first row. Example: rows with Modus 0 and Modus 1
            // give the status of the Modus 1 row.
            if (DsDaten.Tables["RechnungZuKonzertsammelauftragAll"].Rows.Count == 2)
            {
                 StatusRec = Convert.ToInt32(DsDaten.Tables["RechnungZuKonzertsammelauftragAll"].Select("Modus <> 0" )[0]["FK_StatusRechnung"]);
            }
            else
                StatusRec = Convert.ToInt32(DsDaten.Tables["RechnungZuKonzertsammelauftragAll"].Rows[0]["FK_StatusRechnung"]);

            // Hilfstabelle DiscountModelCategory
            IDataAccessLayerBase.IDataAccessObject dao1 = getDataAccessObject("DiscountModelCategory");
            // A one-element array holding a null entry is passed as the query parameter.
            var dt1 = dao1.GetDaten(new string[1]);
            dt1.TableName = "hilDiscountModelCategory";
            var row1 = dt1.NewRow();
            row1["Bezeichnung"] = "---";
            row1["BezeichnungLoc"] = "---";
            // Placeholder "---" row keyed Guid.Empty; GetDiscountPercentage treats that key as no
            // discount.
            row1["PK_DiscountModelCategory"] = Guid.Empty;
            dt1.Rows.Add(row1);
            
            // The rows are handed to Merge sorted by FK_DiscountModel, then BezeichnungLoc.
            DsDaten.Merge(dt1.Select("", "FK_DiscountModel, BezeichnungLoc"));

            // Set last, only after every loading step has succeeded.
            StatusRechnung = (StatiRechnung)StatusRec;
        }


        /// <summary>
        /// Hier wird der Temp-Modus gesetzt.
        /// </summary>
        /// <param name="Temp">Zustand bei Temp setzen, sonst Final setzen</param>
        public void SetTempModus(bool Temp)
        {
         
            foreach (DataRow dr in DsDaten.Tables["RechnungZuKonzertsammelauftragZuArtikel"].Rows)
            { 
                    // Deleted rows are skipped, since reading their current field values throws.
                    if (dr.RowState == DataRowState.Deleted)
                    {
                    }
                    else
                    {
                        // An unchanged position flagged IsNew and checked is turned into an
                        // insert; clearing IsNew afterwards leaves the row in Added state.
                        if(dr.RowState == DataRowState.Unchanged && Convert.ToBoolean(dr["IsNew"]) && Convert.ToBoolean(dr["JaNein"]))
                        {
                            dr.SetAdded();
                            dr["IsNew"] = false;
                        }
                        // When finalising, Temp flags are cleared and rows marked TempDeleted are
                        // deleted, so the next Update removes them.
                        if (!Temp && Convert.ToBoolean(dr["Temp"]))
                        {
                            dr["Temp"] = false;
                            if (Convert.ToBoolean(dr["TempDeleted"]))
                            {
                                dr.Delete();
                            }
                        }
                        else 
                            if (Temp && (dr.RowState == DataRowState.Modified || dr.RowState == DataRowState.Added) && !Convert.ToBoolean(dr["Temp"])) 
                                dr["Temp"] = true;
                    }
                }

            // The header flag is written only when it differs, so an unchanged header row is left
            // untouched; a header row must be loaded.
            if (Convert.ToBoolean(DsDaten.Tables["RechnungZuKonzertsammelauftrag"].Rows[0]["Temp"]) != Temp)
                DsDaten.Tables["RechnungZuKonzertsammelauftrag"].Rows[0]["Temp"] = Temp;
        }
        
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("RechnungZuKonzertsammelauftrag", true);
            IDataAccessLayerBase.IDataAccessObject daoPos = getDataAccessObject("RechnungZuKonzertsammelauftragZuArtikel", true);
            try
            {
                // ungültige Datumswerte (Jahr 1) korrigieren
                if (dtKontrolleRechnung.Rows.Count > 0 && dtKontrolleRechnung.Rows[0].RowState != DataRowState.Unchanged)
                {
                    // Only a changed header row is checked. Any of these six date and time fields
                    // whose date is 1 January of year 1 is moved 1899 years forward, keeping the
                    // time of day. Example: 0001-01-01 08:30 becomes 1900-01-01 08:30.
                    DateTime? dtFrom = dtKontrolleRechnung.Rows[0].FieldNullable<DateTime>("TravelTimeFrom");
                    DateTime? tmFrom = dtKontrolleRechnung.Rows[0].FieldNullable<DateTime>("TravelTimeFromTime");
                    DateTime? dtTo = dtKontrolleRechnung.Rows[0].FieldNullable<DateTime>("TravelTimeTo");
                    DateTime? tmTo = dtKontrolleRechnung.Rows[0].FieldNullable<DateTime>("TravelTimeToTime");
                    DateTime? dtAudit = dtKontrolleRechnung.Rows[0].FieldNullable<DateTime>("LastDateOfAudit");
                    DateTime? tmAudit = dtKontrolleRechnung.Rows[0].FieldNullable<DateTime>("LastDateOfAuditTime");
                    DateTime minDate = new DateTime(1, 1, 1);

                    if (dtFrom != null && dtFrom.Value.Date == minDate)
                    {
                        dtFrom = dtFrom.Value.AddYears(1899);
                        dtKontrolleRechnung.Rows[0]["TravelTimeFrom"] = dtFrom;
                    }
                    if (tmFrom != null && tmFrom.Value.Date == minDate)
                    {
                        tmFrom = tmFrom.Value.AddYears(1899);
                        dtKontrolleRechnung.Rows[0]["TravelTimeFromTime"] = tmFrom;
                    }
                    if (dtTo != null && dtTo.Value.Date == minDate)
                    {
                        dtTo = dtTo.Value.AddYears(1899);
                        dtKontrolleRechnung.Rows[0]["TravelTimeTo"] = dtTo;
                    }
                    if (tmTo != null && tmTo.Value.Date == minDate)
                    {
                        tmTo = tmTo.Value.AddYears(1899);
                        dtKontrolleRechnung.Rows[0]["TravelTimeToTime"] = tmTo;
                    }
                    if (dtAudit != null && dtAudit.Value.Date == minDate)
                    {
                        dtAudit = dtAudit.Value.AddYears(1899);
                        dtKontrolleRechnung.Rows[0]["LastDateOfAudit"] = dtAudit;
                    }
                    if (tmAudit != null && tmAudit.Value.Date == minDate)
                    {
                        tmAudit = tmAudit.Value.AddYears(1899);
                        dtKontrolleRechnung.Rows[0]["LastDateOfAuditTime"] = tmAudit;
                    }
                }

                // Header first, then positions if they are loaded, in one transaction; any failure
                // rolls back both and rethrows to the caller.
                BeginnTran();
                dao.Update(DsDaten.Tables["RechnungZuKonzertsammelauftrag"]);
                if (DsDaten.Tables.Contains("RechnungZuKonzertsammelauftragZuArtikel"))
                    daoPos.Update(DsDaten.Tables["RechnungZuKonzertsammelauftragZuArtikel"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                // Exception weitergeben für die aufrufenden Forms
                throw ex;
            }
        }


        #endregion

        /// <summary>
        /// Liefert den PK von der Rechnung
        /// </summary>
        /// <returns>PK von der Rechnung</returns>
        public Guid GetFK_REchnung()
        {
            // Guid.Empty when no header row is loaded; otherwise FK_Rechnung of the first row.
            if (DsDaten.Tables["RechnungZuKonzertsammelauftrag"].Rows.Count > 0)
                return new Guid(Convert.ToString(DsDaten.Tables["RechnungZuKonzertsammelauftrag"].Rows[0]["FK_Rechnung"]));
            else
                return Guid.Empty;
        }

        /// <summary>
        /// Liefert die Datentabelle mit den Rechnungspositionen und den Daten des Artikels
        /// </summary>
        /// <param name="pk_Konzertsammelauftrag">der aktuelle Konzerauftrag</param>
        /// <param name="fk_Person">der aktuelle Person</param>
        /// <param name="fk_Artikel">gewähler Artikel</param>
        /// <param name="nr">neue Zeile, die mit den Returnwerten gefüllt wird</param>
        /// <returns>Datentabelle mit den Daten des Artikels und der Rechnungsposition</returns>
        public DataTable LoadKzaRechnungsArtikel(Guid pk_Konzertsammelauftrag, Guid fk_Person, Guid fk_Artikel, DataRow nr = null)
        {
            // Article data is queried by KZA, person, mode and article.
            DataTable dt = getDataAccessObject("KzaRechnungsArtikel").GetDaten(new string[] { pk_Konzertsammelauftrag.ToString(), fk_Person.ToString(), ((int)KontrollModusRechnung).ToString(), fk_Artikel.ToString() });
            if (nr != null)
            {
                if (dt.Rows.Count > 0)
                {
                    // Only the first result row is used to fill the given position.
                    nr["Preis"] = dt.Rows[0]["PreisDefault"];
                    nr["ArtikelTyp"] = dt.Rows[0]["ArtikelTyp"];
                    nr["AllowEditQuantity"] = dt.Rows[0]["AllowEditQuantity"];
                    nr["AllowEditPrice"] = dt.Rows[0]["AllowEditPrice"];
                    nr["FK_DiscountModel"] = dt.Rows[0]["FK_DiscountModel"];
                }
                else
                {
                    // Without article data the position becomes NotFreeNotOptional with editable
                    // quantity and price, while Preis and FK_DiscountModel stay as they were; the
                    // table is returned either way.
                    nr["ArtikelTyp"] = (int)BillingRateType.NotFreeNotOptional;
                    nr["AllowEditQuantity"] = true;
                    nr["AllowEditPrice"] = true;
                }
            }
            return dt;
        }


        public void ResetInvoice()
        {
            // Header rows are removed through DeleteRows, and the change is written at once.
            DeleteRows(DsDaten.Tables["RechnungZuKonzertsammelauftrag"], "");
            Update();
        }

        /// <summary>
        /// Schließt die Rechnung ab und setzt den Status
        /// </summary>
        public void FinishInvoice()
        {
            // new modus
            StatusRechnung = (KontrollModusRechnung == KontrollModusEnum.Auditor ? StatiRechnung.AuditorApproved : StatiRechnung.CertificationOfficerApproved);

            // Runs before the status is stored, so temporary positions are finalised in the same
            // Update as the new status.
            SetTempModus(false);

            // Requires a loaded header row.
            DsDaten.Tables["RechnungZuKonzertsammelauftrag"].Rows[0]["FK_StatusRechnung"] = (int)StatusRechnung;
            Update();
        }

        public DataRow GetDocumentDaten()
        {
            // The report template key comes from the first header row.
            string FK_ReportVorlage = Convert.ToString(DsDaten.Tables["RechnungZuKonzertsammelauftrag"].Rows[0]["FK_ReportVorlage"]);

            // The Document table is loaded only once; later calls reuse it, and Find then returns
            // null when the cached rows lack this key.
            if (!DsDaten.Tables.Contains("Document") || DsDaten.Tables["Document"].Rows.Count == 0)
                addDsTable("Document", new string[] { FK_ReportVorlage });

            // Find needs a primary key on the Document table.
            return DsDaten.Tables["Document"].Rows.Find(FK_ReportVorlage);
        }

        /// <summary>
        /// alle Arbeitsnachweise löschen und in den gelöschten Zustand zurück setzen
        /// </summary>
        /// <param name="FK_Konzertsammelauftrag"></param>
        /// <param name="PK_Person"></param>
        public void DeleteTempData(Guid FK_Konzertsammelauftrag, Guid PK_Person)
        {
            IDataAccessLayerBase.ProzedurParameterCollection ppc = new IDataAccessLayerBase.ProzedurParameterCollection();
            ppc.Add("FK_Konzertsammelauftrag", FK_Konzertsammelauftrag);
            ppc.Add("FK_Person", PK_Person);

            // The procedure runs at once by KZA and person, outside any transaction opened by
            // Update.
            ExecuteProcedurNonQuery("eCert_RechnungZuKonzertsammelauftragDelTempData", ppc);
        }

        /// <summary>
        /// alle Arbeitsnachweise löschen und in den gelöschten Zustand zurück setzen
        /// </summary>
        /// <param name="FK_Rechnung"></param>
        public void DeleteTempData(Guid FK_Rechnung)
        {
            IDataAccessLayerBase.ProzedurParameterCollection ppc = new IDataAccessLayerBase.ProzedurParameterCollection();
            // Same procedure, with KZA and person passed as null and the invoice key given
            // instead.
            ppc.Add("FK_Konzertsammelauftrag", null);
            ppc.Add("FK_Person", null);
            ppc.Add("FK_Rechnung", FK_Rechnung);

            ExecuteProcedurNonQuery("eCert_RechnungZuKonzertsammelauftragDelTempData", ppc);
        }

        public void SummenBerechnen(DataRowView currentDr)
        {
            decimal menge = currentDr.FieldI<decimal>("Menge");
            decimal preis = currentDr.FieldI<decimal>("Preis");
            Guid fkDiscountModelCategory = currentDr.FieldI<Guid>("FK_DiscountModelCategory");
            // Unchecked positions get factor 0, so their net total is 0 and their discount
            // percentage is null.
            int factorJaNein = currentDr.FieldI<bool>("JaNein") ? 1 : 0;
            // Example: Menge 3, Preis 25.50 and a 10 percent category give 76.50 less 7.65, so
            // GesamtNetto is 68.85.
            currentDr["GesamtNetto"] = GetGesamt(menge, preis, fkDiscountModelCategory) * factorJaNein;
            var dpc = GetDiscountPercentage(fkDiscountModelCategory) * factorJaNein;
            if (dpc > 0)
                currentDr["DiscountModelPercentage"] = dpc;
            else
                currentDr["DiscountModelPercentage"] = System.DBNull.Value;
            // The total without discount ignores JaNein, so an unchecked position still shows
            // 76.50 in the example above.
            currentDr["GesamtNettoOhneDiscount"] = GetGesamt(menge, preis, fkDiscountModelCategory, true);
        }

        private Double GetGesamt(decimal menge, decimal preis, Guid fkDiscountModelCategory, bool ohneDiscount = false)
        {
            Double Ergebnis = 0;
            Double Discount = 0;
            // Computed in double from the decimal inputs.
            Ergebnis = Convert.ToDouble(menge) * Convert.ToDouble(preis);
            if (!ohneDiscount)
            {
                // A discount applies only to a positive amount with a positive percentage, so zero
                // or negative totals are never reduced.
                Double DiscountPercentage = GetDiscountPercentage(fkDiscountModelCategory);
                // Discount berechnen
                if (Ergebnis > 0 && DiscountPercentage > 0)
                    Discount = Ergebnis * (DiscountPercentage / 100);

            }
            // Rounded to two decimals using Math.Round's default round-half-to-even rule.
            return Math.Round(Ergebnis - Discount, 2);
        }
        private Double GetDiscountPercentage(Guid fkDiscountModelCategory)
        {
            // Guid.Empty, an unknown category or a null Percentage all give 0; Find relies on the
            // hilDiscountModelCategory table loaded by GetDaten and on its primary key.
            if (fkDiscountModelCategory != Guid.Empty)
            {
                DataRow dr = DsDaten.Tables["hilDiscountModelCategory"].Rows.Find(fkDiscountModelCategory);
                if (dr != null && !dr.IsNull("Percentage"))
                {
                    return Convert.ToDouble(dr["Percentage"]);
                }
                else
                    return 0;
            }
            else
                return 0;
        }
    }
}
