/*
 * Converts one inspection order into a typed report DataSet (CoopKontrollBerichtDatasource) and
 * returns it wrapped as a report datasource. Load first writes one header row of inspection body,
 * client, inspector and result data. It then adds the companion and present-person rows and a list
 * of checklist results interleaved for two-column printing. Next come detail rows, both for each
 * selected deviation/measure and for each node of the first three checklist levels. It ends with
 * one row per matching data-check point, carrying localized labels. All tables are filled in a
 * single pass over the order, its Kontrollen and its storage DataTables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services.Reporting;
using ValnoVio.eCInterfaces.Checkliste;
using ValnoVio.Shared;
using ValnoVio.Shared.Checkliste.Erfuellungsgrad;
using Kontrolle = Ecert.Onsite.Core.Data.Classes.Kontrolle;

namespace Ecert.Onsite.Modules.InspectionOrder.ReportDatasources
{
    /// <summary>
    /// Report loader for the COOP inspection report; it keeps no state between calls, so each Load
    /// builds a fresh dataset.
    /// </summary>
    public class COOPKontrollBerichtDataSourceLoader : IReportDatasourceLoader
    {
        /// <summary>
        /// Expects an InspectionOrder; any other object fails the cast with InvalidCastException.
        /// The order must hold at least one Kontrolle, because several header fields read
        /// Kontrollen[0] directly.
        /// </summary>
        public IReportDatasource Load(object datasource)
        {
            CoopKontrollBerichtDatasource rds = new CoopKontrollBerichtDatasource();
            var order = (Ecert.Onsite.Core.Data.Classes.InspectionOrder)datasource;

            // Runs the fulfilment-degree calculation on the order's storage before any ErfGrad
            // value is copied below; ToArray forces the lazily produced sequence to be evaluated
            // at this point.
            var ret = ErfuellungsGradCalc.BerechneErfuellungsGrad(order.Storage).ToArray();

            CoopKontrollBerichtDatasource._Report_COOP_KontrollBericht_2007_1Row KontrollorRow =
                rds._Report_COOP_KontrollBericht_2007_1.New_Report_COOP_KontrollBericht_2007_1Row();
            KontrollorRow.PK_KonZertSammelauftrag = order.IDKonzertSammelauftrag;
            KontrollorRow.Last_PK_KonZertAuftrag = Guid.Empty; 
            // A missing previous fulfilment degree is written as 0, whereas a missing previous
            // inspection date (next check) leaves that column unassigned.
            if (order.Kontrollen[0].Last_ErfGrad.HasValue)
                KontrollorRow.Last_ErfGrad = order.Kontrollen[0].Last_ErfGrad.GetValueOrDefault();
            else
                KontrollorRow.Last_ErfGrad = 0;
            if (order.Kontrollen[0].Last_Kontrolldatum.HasValue)
                KontrollorRow.Last_Kontrolldatum = order.Kontrollen[0].Last_Kontrolldatum.GetValueOrDefault();
            KontrollorRow.KontrollstelleVorname = order.InspectionBodyFirstname;
            KontrollorRow.KontrollstelleNachname = order.InspectionBodyLastname;
            KontrollorRow.KontrollstelleStrasse = order.InspectionBodyAddressStreet;
            KontrollorRow.KontrollstellePLZ = order.InspectionBodyAddressPostal;
            KontrollorRow.KontrollstelleOrt = order.InspectionBodyAddressCity;
            KontrollorRow.Nummer1 = order.ClientNumber1;
            KontrollorRow.Nummer2 = order.ClientNumber2;
            KontrollorRow.Anrede = order.CustomerAnrede;
            KontrollorRow.Titel = order.CustomerTitle;
            KontrollorRow.Nachname = order.CustomerLastname;
            KontrollorRow.Vorname = order.CustomerFirstname;
            KontrollorRow.Strasse = order.CustomerAddressStreet;
            KontrollorRow.Land = order.CustomerAddressLand;
            KontrollorRow.PLZ = order.CustomerAddressPostal;
            KontrollorRow.Ort = order.CustomerAddressCity;
            KontrollorRow.Betriebstyp = order.Betriebstyp;
            KontrollorRow.GeschäftsführerVorname = order.GFVorname;
            KontrollorRow.GeschäftsführerNachname = order.GFNachname;
            KontrollorRow.Verkaufsgruppe = order.Verkaufsgruppe;
            KontrollorRow.Verkaufsregion = order.Verkaufsregion;
            KontrollorRow.Bezeichnung = order.Kontrollen[0].Name;
            KontrollorRow.KontrollorVorname = order.InspectorFirstname;
            KontrollorRow.KontrollorNachname = order.InspectorLastname;
            // Kontrolldatum, KontrolleVonZeit and KontrolleBisZeit are only assigned when the
            // order has a value, so absent values stay unset in the row instead of becoming a
            // default date.
            if (order.KontrolleVon.HasValue)
                KontrollorRow.Kontrolldatum = order.KontrolleVon.GetValueOrDefault();
            KontrollorRow.Empfehlungen = order.Empfehlungen;
            KontrollorRow.Format = order.Format;
            if (order.KontrolleVonZeit.HasValue)
                KontrollorRow.KontrolleVonZeit = order.KontrolleVonZeit.GetValueOrDefault();
            if (order.KontrolleBisZeit.HasValue)
                KontrollorRow.KontrolleBisZeit = order.KontrolleBisZeit.GetValueOrDefault();
            
            // The header's fulfilment degree and deduction come from the first Kontrolle only,
            // even when the order holds several.
            KontrollorRow.erfgrad = order.Kontrollen[0].ErfGrad;
            KontrollorRow.Abzug = order.Kontrollen[0].Abzug;
            // Free-text order fields are mapped onto the report's wording: Anmerkungen feeds
            // Gesamteindruck, Empfehlungen also feeds Staerken, Frei1 feeds Schwaechen and
            // CompanyBackground feeds Gesamtfrist.
            KontrollorRow.Gesamteindruck = order.Anmerkungen;
            KontrollorRow.Staerken = order.Empfehlungen;
            KontrollorRow.Schwaechen = order.Frei1;
            KontrollorRow.Gesamtfrist = order.CompanyBackground;
                 
            KontrollorRow.Check1 = order.Check1;
            KontrollorRow.Check2 = order.Check2;
            
            // The header row is added through the table's name string; the name has to match the
            // DataSet schema exactly or the indexer returns no table.
            rds.Tables["Report_COOP_KontrollBericht_2007;1"].Rows.Add(KontrollorRow);

            // One companion row per record in the storage's audit-companion table, each linked to
            // the order by its collective-order ID.
            foreach (var abz in DataRowContainerBindingList<AuditbegleitungZuEinstiegsseite>.CreateBindinglist(order.Storage.Dt_AuditbegleitungZuEinstiegsseite))
            {
                CoopKontrollBerichtDatasource.Report_COOP_KontrollBericht_AuditBegleitungRow KLAbzugRow =
                    rds.Report_COOP_KontrollBericht_AuditBegleitung.NewReport_COOP_KontrollBericht_AuditBegleitungRow();
                KLAbzugRow.FK_KonzertSammelauftrag = order.IDKonzertSammelauftrag;

                KLAbzugRow.BegleitungName = abz.Begleitung;
                KLAbzugRow.Funktion = abz.Funktion;
                
                rds.Report_COOP_KontrollBericht_AuditBegleitung.Rows.Add(KLAbzugRow);
            }
            // Persons present are written into the same column layout as the companions, with the
            // person's name stored in BegleitungName.
            foreach (var abz in DataRowContainerBindingList<KontrollbegleitungZuEinstiegsseite>.CreateBindinglist(order.Storage.Dt_KontrollbegleitungZuEinstiegsseite))
            {
                CoopKontrollBerichtDatasource._Report_COOP_KontrollBericht_AnwPersonen_1Row KLAbzugRow =
                    rds._Report_COOP_KontrollBericht_AnwPersonen_1.New_Report_COOP_KontrollBericht_AnwPersonen_1Row();
                KLAbzugRow.FK_KonzertSammelauftrag = order.IDKonzertSammelauftrag;

                KLAbzugRow.BegleitungName = abz.Person;
                KLAbzugRow.Funktion = abz.Funktion;

                rds._Report_COOP_KontrollBericht_AnwPersonen_1.Rows.Add(KLAbzugRow);
            }

            // Auto-increment is configured before any result row is created, because NewRow
            // assigns the ZeilenNr value at creation time; the rows therefore get 1, 2, 3 … in the
            // order they are built below, even though they are added to the table later.
            rds.Report_Coop_KontrollErgebnis_2007.Columns["ZeilenNr"].AutoIncrement = true;
            rds.Report_Coop_KontrollErgebnis_2007.Columns["ZeilenNr"].AutoIncrementSeed = 1;
            rds.Report_Coop_KontrollErgebnis_2007.Columns["ZeilenNr"].AutoIncrementStep = 1;
            List<CoopKontrollBerichtDatasource.Report_Coop_KontrollErgebnis_2007Row> rows =
                new List<CoopKontrollBerichtDatasource.Report_Coop_KontrollErgebnis_2007Row>();
            // The deviation/measure table is read once here and reused for every checklist point
            // in the details section further down.
            DataTable abzmass = order.Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme;


            // Collects one result row per checklist point of type Leitfaden that is not marked as
            // not relevant, across all Kontrollen and in their stored order; rows are kept in a
            // list first so they can be reordered before being added.
            foreach (Kontrolle konTaxino in order.Kontrollen)
            {
                foreach (ChecklistPoint cp in konTaxino.ChecklistPoints)
                {
                    if (cp.Type == LeitfadenKnotenType.Leitfaden && (!cp.NichtRel))
                    {
                        CoopKontrollBerichtDatasource.Report_Coop_KontrollErgebnis_2007Row KontrErgRow =
                            rds.Report_Coop_KontrollErgebnis_2007.NewReport_Coop_KontrollErgebnis_2007Row();
                        KontrErgRow.PK_Konzertsammelauftrag = order.IDKonzertSammelauftrag;
                        KontrErgRow.PK_Konzertauftrag = Guid.Empty;
                        KontrErgRow.FK_Konzertdienstleistung = Guid.Empty;
                        KontrErgRow.ID_Checkliste = cp.IDChecklist;
                        KontrErgRow.FK_Kontrolle = konTaxino.ID;
                        KontrErgRow.KDLBezeichnung = konTaxino.Name;
                        KontrErgRow.NichtKontrolliert = konTaxino.NichtKontrolliert;
                        KontrErgRow.PK_KontrolleCheckListe = cp.ID;
                        KontrErgRow.Code = cp.Code;
                        KontrErgRow.Modul = cp.Text;
                        KontrErgRow.Erfuellungsgrad = cp.ErfGrad;
                        KontrErgRow.Abzug = cp.Abzug;
                        KontrErgRow.NichtRelevant = cp.NichtRel;

                        // Values of the previous inspection are not carried here: they are fixed
                        // at 0/false. FakeZeilenNr gets its real value in the renumbering pass
                        // below.
                        KontrErgRow.ErfuellungsgradLast = 0;
                        KontrErgRow.NichtRelevantLast = false;
                        KontrErgRow.FakeZeilenNr = 0;
                        rows.Add(KontrErgRow);
                    }
                }
            }
            
            // half is the size of the first column, rounded up: for 5 rows half = 5/2 + 1 = 3, for
            // 4 rows half = 2, and for no rows it is 0 and the loops below do nothing.
            int half = 0;
            if (rows.Count % 2 > 0)
            {
                half = rows.Count / 2 + 1;
            }
            else
            {
                half = rows.Count/2;
            }

            // Rows of the first half go to odd positions (ZeilenNr n becomes 2n − 1) and the rest
            // go to even positions (2·(n − half)). Traced with 5 rows and half = 3: rows 1, 2, 3
            // become 1, 3, 5 and rows 4, 5 become 2, 4.
            foreach (DataRow row in rows)
            {
                if ((int) row["ZeilenNr"] > half)
                {
                    row["FakeZeilenNr"] = 2*((int) row["ZeilenNr"] - half);
                }
                else
                {
                    row["FakeZeilenNr"] = (int) row["ZeilenNr"] + ((int) row["ZeilenNr"] - 1);
                }
            }

            // Adding the rows sorted by FakeZeilenNr stores them as 1, 4, 2, 5, 3 for the 5-row
            // example. A layout that fills two columns row by row then shows 1–3 in the left
            // column and 4–5 in the right, while ZeilenNr keeps the original numbering.
            foreach (DataRow row in rows.OrderBy(r=>(int)r["FakeZeilenNr"]))
            {
                rds.Report_Coop_KontrollErgebnis_2007.Rows.Add(row);
            }


            // One row per general entry of the order, holding the requirement and its answer text.
            foreach (AllgemeineAngabe an in order.GetAllgemeineAngaben())
            {
                CoopKontrollBerichtDatasource._Report_COOP_KontrollBericht_AllgemeineAngaben_2007_1Row AllgAngrow =
                    rds._Report_COOP_KontrollBericht_AllgemeineAngaben_2007_1.New_Report_COOP_KontrollBericht_AllgemeineAngaben_2007_1Row();
                AllgAngrow.Anforderung = an.Anforderung;
                AllgAngrow.AngabenText = an.AngabenText;
                rds._Report_COOP_KontrollBericht_AllgemeineAngaben_2007_1.Rows.Add(AllgAngrow);
            }

            // One detail row for every deviation/measure pair whose Selected flag equals 1, so a
            // checklist point with several selected measures appears once per measure, and a point
            // with none produces no row here.
            foreach (ChecklistPoint cp in order.ChecklistPoints)
            {
                foreach (AbweichungMassnahme abM in cp.LoadAlleAbweichungMassnahmen(abzmass).Where(m=>m.Selected == 1))
                {
                    CoopKontrollBerichtDatasource._Report_Coop_KontrollDetails_2007_1Row LeitfaddenRow =
                        rds._Report_Coop_KontrollDetails_2007_1.New_Report_Coop_KontrollDetails_2007_1Row();
                    LeitfaddenRow.FK_KontrollSammelAuftrag = order.IDKonzertSammelauftrag;
                    LeitfaddenRow.KontrollorFertigDatum = cp.Kontrolle.KontrollorFertigDatum;
                    LeitfaddenRow.pk_konzertauftrag = Guid.Empty;
                    LeitfaddenRow.fk_konzertdienstleistung = cp.Kontrolle.IDKonzertDienstleistung;
                    LeitfaddenRow.KDLBezeichnung = cp.Kontrolle.Name;
                    LeitfaddenRow.NichtKontrolliert = cp.Kontrolle.NichtKontrolliert;
                    LeitfaddenRow.PK_KontrolleCheckListe = cp.ID;
                    LeitfaddenRow.PK_Checkliste = cp.IDChecklist;
                    LeitfaddenRow.Art = cp.Art;
                    LeitfaddenRow.Code = cp.Code;

                    // The parent and grandparent give the two module levels of the row; at the top
                    // of the tree these columns stay unset.
                    if (cp.Parent != null)
                    {
                        LeitfaddenRow.Modul = cp.Parent.Text;
                        LeitfaddenRow.ModulCode = cp.Parent.Code;
                        LeitfaddenRow.ErfGrad1 = cp.Parent.ErfGrad;
                    }
                    if (cp.Parent!=null && cp.Parent.Parent != null)
                    {
                        LeitfaddenRow.Modul2 = cp.Parent.Parent.Text;
                        LeitfaddenRow.ModulCode2 = cp.Parent.Parent.Code;
                        LeitfaddenRow.ErfGrad2 = cp.Parent.Parent.ErfGrad;
                    }
                    LeitfaddenRow.Frage = cp.Text;
                    if (cp.ResultKO != null)
                    {
                        LeitfaddenRow.Abweichungsstufe = cp.ResultKO.Ergebnis;
                    }
                    LeitfaddenRow.Abweichung = abM.AbweichungText;
                    LeitfaddenRow.Massnahme = abM.MassnahmeText;
                    LeitfaddenRow.Bemerkung = cp.Anmerkung;
                    
                    // The deadline prefers an explicit MaxDatum. Otherwise a non-zero Frist is
                    // added to the inspection date in the unit given by Zeiteinheit. With Frist =
                    // 2 and unit "W", for example, the deadline is DatumKontrolle plus 14 days.
                    // Any other unit code, or Frist = 0, leaves the deadline unset.
                    if (abM.MaxDatum.HasValue)
                        LeitfaddenRow.Frist = abM.MaxDatum.GetValueOrDefault();
                    else if (abM.Frist != 0)
                    {
                        switch (abM.Zeiteinheit)
                        {
                            case "T":
                                LeitfaddenRow.Frist = order.DatumKontrolle.AddDays(abM.Frist);
                                break;
                            case "M":
                                // AddMonths and AddYears clamp to the last valid day, so the 31st
                                // plus one month can land on the 30th or on the last day of
                                // February.
                                LeitfaddenRow.Frist = order.DatumKontrolle.AddMonths(abM.Frist);
                                break;
                            case "W":
                                LeitfaddenRow.Frist = order.DatumKontrolle.AddDays(abM.Frist*7);
                                break;
                            case "Y":
                                LeitfaddenRow.Frist = order.DatumKontrolle.AddYears(abM.Frist);
                                break;
                        }
                    }

                    rds._Report_Coop_KontrollDetails_2007_1.Rows.Add(LeitfaddenRow);
                }
            }

            //1
            foreach (Kontrolle konTaxino in order.Kontrollen)
            {
                foreach (ChecklistPoint cp in konTaxino.ChecklistPoints)
                {
                    CoopKontrollBerichtDatasource._Report_Coop_KontrollDetails_2007_1Row LeitfaddenRow =
                        rds._Report_Coop_KontrollDetails_2007_1.New_Report_Coop_KontrollDetails_2007_1Row();
                    LeitfaddenRow.FK_KontrollSammelAuftrag = order.IDKonzertSammelauftrag;
                    LeitfaddenRow.KontrollorFertigDatum = konTaxino.KontrollorFertigDatum;
                    LeitfaddenRow.pk_konzertauftrag = Guid.Empty;
                    LeitfaddenRow.fk_konzertdienstleistung = konTaxino.IDKonzertDienstleistung;
                    LeitfaddenRow.KDLBezeichnung = konTaxino.Name;
                    LeitfaddenRow.NichtKontrolliert = konTaxino.NichtKontrolliert;
                    LeitfaddenRow.PK_KontrolleCheckListe = cp.ID;
                    LeitfaddenRow.PK_Checkliste = cp.IDChecklist;
                    LeitfaddenRow.Code = cp.Code;

                    // A top-level row fills only the Modul2 columns, with its own text, code and
                    // degree; Modul and ModulCode stay empty.
                    LeitfaddenRow.Modul2 = cp.Text;
                    LeitfaddenRow.ModulCode2 = cp.Code;
                    LeitfaddenRow.ErfGrad2 = cp.ErfGrad;
                    rds._Report_Coop_KontrollDetails_2007_1.Rows.Add(LeitfaddenRow);

                    //2                    
                    foreach (ChecklistPoint cp2 in cp.ChecklistPoints)
                    {
                            CoopKontrollBerichtDatasource._Report_Coop_KontrollDetails_2007_1Row LeitfaddenRow2 =
                                rds._Report_Coop_KontrollDetails_2007_1.New_Report_Coop_KontrollDetails_2007_1Row();
                            LeitfaddenRow2.FK_KontrollSammelAuftrag = order.IDKonzertSammelauftrag;
                            LeitfaddenRow2.KontrollorFertigDatum = konTaxino.KontrollorFertigDatum;
                            LeitfaddenRow2.pk_konzertauftrag = Guid.Empty;
                            LeitfaddenRow2.fk_konzertdienstleistung = konTaxino.IDKonzertDienstleistung;
                            LeitfaddenRow2.KDLBezeichnung = konTaxino.Name;
                            LeitfaddenRow2.NichtKontrolliert = konTaxino.NichtKontrolliert;
                            LeitfaddenRow2.PK_KontrolleCheckListe = cp2.ID;
                            LeitfaddenRow2.PK_Checkliste = cp2.IDChecklist;
                            LeitfaddenRow2.Code = cp2.Code;
                                // Second-level rows repeat their top-level ancestor in the Modul2
                                // columns and describe themselves in the Modul columns.
                                LeitfaddenRow2.Modul2 = cp.Text;
                                LeitfaddenRow2.ModulCode2 = cp.Code;
                                LeitfaddenRow2.ErfGrad2 = cp.ErfGrad;

                                LeitfaddenRow2.Modul = cp2.Text;
                                LeitfaddenRow2.ModulCode = cp2.Code;
                                LeitfaddenRow2.ErfGrad1 = cp2.ErfGrad;
                            rds._Report_Coop_KontrollDetails_2007_1.Rows.Add(LeitfaddenRow2);

                            //3
                            foreach (ChecklistPoint cp3 in cp2.ChecklistPoints)
                            {
                                CoopKontrollBerichtDatasource._Report_Coop_KontrollDetails_2007_1Row LeitfaddenRow3 =
                                    rds._Report_Coop_KontrollDetails_2007_1.New_Report_Coop_KontrollDetails_2007_1Row();
                                LeitfaddenRow3.FK_KontrollSammelAuftrag = order.IDKonzertSammelauftrag;
                                LeitfaddenRow3.KontrollorFertigDatum = konTaxino.KontrollorFertigDatum;
                                LeitfaddenRow3.pk_konzertauftrag = Guid.Empty;
                                LeitfaddenRow3.fk_konzertdienstleistung = konTaxino.IDKonzertDienstleistung;
                                LeitfaddenRow3.KDLBezeichnung = konTaxino.Name;
                                LeitfaddenRow3.NichtKontrolliert = konTaxino.NichtKontrolliert;
                                LeitfaddenRow3.PK_KontrolleCheckListe = cp3.ID;
                                LeitfaddenRow3.PK_Checkliste = cp3.IDChecklist;
                                LeitfaddenRow3.Code = cp3.Code;
                                    // Third-level rows also take Modul2 from the top-level node
                                    // rather than from their direct parent cp2, so the middle
                                    // level does not appear in their module columns.
                                    LeitfaddenRow3.Modul2 = cp.Text;
                                    LeitfaddenRow3.ModulCode2 = cp.Code;
                                    LeitfaddenRow3.ErfGrad2 = cp.ErfGrad;

                                    LeitfaddenRow3.Modul = cp3.Text;
                                    LeitfaddenRow3.ModulCode = cp3.Code;
                                    LeitfaddenRow3.ErfGrad1 = cp3.ErfGrad;
                                rds._Report_Coop_KontrollDetails_2007_1.Rows.Add(LeitfaddenRow3);
                            }
                    }
                }

                // One sub-report row per checklist point with Art 2 anywhere in this Kontrolle's
                // tree, as long as the point has a result and the result ID is neither 3 nor 5.
                foreach (ChecklistPoint cpt in konTaxino.GetAllChecklistPoints().Where(p => p.Art == 2))
                {
                    if (cpt.ResultKO != null && cpt.ResultKO.IDKontrollErgebnis != 3
                        && cpt.ResultKO.IDKontrollErgebnis != 5)
                    {
                        CoopKontrollBerichtDatasource._Report_Coop_KontrollSubDatenkontrolle_1Row subChLPr =
                            rds._Report_Coop_KontrollSubDatenkontrolle_1.New_Report_Coop_KontrollSubDatenkontrolle_1Row();

                        // Code is stored as text, and also as a number when it parses as a decimal
                        // under the current culture's number format; otherwise CodeNumeric is left
                        // unset.
                        subChLPr.EintragIndex = cpt.Index;

                        decimal codeDecimal;
                        subChLPr.Code = cpt.Code;
                        if (decimal.TryParse(cpt.Code, out codeDecimal))
                            subChLPr.CodeNumeric = codeDecimal;
                        subChLPr.Modul = cpt.Text;

                        subChLPr.AnmerkungZuKontrollpunkt = cpt.ZertBetragBetragsCP;

                        // The label table is looked up in the DataSet that owns the point's
                        // underlying row. When that table exists, every key passed to Rows.Find
                        // must be present as a primary key, because the found row is indexed
                        // directly. The same set of labels is copied into every sub-report row.
                        if (((DataRowContainer)cpt).Row.Table.DataSet.Tables.Contains("COOPKontrollbericht"))
                        {
                            subChLPr.LocDatenkontrolle = ((DataRowContainer)cpt).Row.Table.DataSet.Tables["COOPKontrollbericht"].Rows.Find(3066159)["Bezeichnung"].ToString();
                            subChLPr.LocModul = ((DataRowContainer)cpt).Row.Table.DataSet.Tables["COOPKontrollbericht"].Rows.Find(3066160)["Bezeichnung"].ToString();
                            subChLPr.LocSubmodul = ((DataRowContainer)cpt).Row.Table.DataSet.Tables["COOPKontrollbericht"].Rows.Find(3066176)["Bezeichnung"].ToString();
                            subChLPr.LocBetragInCHF = ((DataRowContainer)cpt).Row.Table.DataSet.Tables["COOPKontrollbericht"].Rows.Find(3066187)["Bezeichnung"].ToString();
                            subChLPr.LocTotal = ((DataRowContainer)cpt).Row.Table.DataSet.Tables["COOPKontrollbericht"].Rows.Find(3066195)["Bezeichnung"].ToString();
                            subChLPr.LocAbweichungstext = ((DataRowContainer)cpt).Row.Table.DataSet.Tables["COOPKontrollbericht"].Rows.Find(3066203)["Bezeichnung"].ToString();
                            subChLPr.LocKorrekturmasznahmenErledigt = ((DataRowContainer)cpt).Row.Table.DataSet.Tables["COOPKontrollbericht"].Rows.Find(3066209)["Bezeichnung"].ToString();
                            subChLPr.LocLaufweg = ((DataRowContainer)cpt).Row.Table.DataSet.Tables["COOPKontrollbericht"].Rows.Find(3066218)["Bezeichnung"].ToString();
                            subChLPr.LocDatum = ((DataRowContainer)cpt).Row.Table.DataSet.Tables["COOPKontrollbericht"].Rows.Find(3066219)["Bezeichnung"].ToString();
                            subChLPr.LocVisum = ((DataRowContainer)cpt).Row.Table.DataSet.Tables["COOPKontrollbericht"].Rows.Find(3066220)["Bezeichnung"].ToString();
                            subChLPr.LocVL = ((DataRowContainer)cpt).Row.Table.DataSet.Tables["COOPKontrollbericht"].Rows.Find(3066221)["Bezeichnung"].ToString();
                            subChLPr.LocGF = ((DataRowContainer)cpt).Row.Table.DataSet.Tables["COOPKontrollbericht"].Rows.Find(3066222)["Bezeichnung"].ToString();
                            subChLPr.LocQS = ((DataRowContainer)cpt).Row.Table.DataSet.Tables["COOPKontrollbericht"].Rows.Find(3066223)["Bezeichnung"].ToString();
                        }

                        rds._Report_Coop_KontrollSubDatenkontrolle_1.Rows.Add(subChLPr);
                    }
                }
            }

            // The filled typed DataSet is handed to the report engine through the generic DataSet
            // wrapper.
            return new DataSetReportDatasource(rds);                
        }

        /// <summary>
        /// Builds a single detail row for one checklist point from its own Kontrolle, including Art
        /// and, when a result exists, its deviation level; unlike the rows in Load it sets no
        /// module, deviation, measure or deadline columns.
        /// </summary>
        void AddChecklistRow(CoopKontrollBerichtDatasource rds, Ecert.Onsite.Core.Data.Classes.InspectionOrder order, ChecklistPoint cp)
        {
            CoopKontrollBerichtDatasource._Report_Coop_KontrollDetails_2007_1Row LeitfaddenRow = 
                        rds._Report_Coop_KontrollDetails_2007_1.New_Report_Coop_KontrollDetails_2007_1Row();
                    LeitfaddenRow.FK_KontrollSammelAuftrag = order.IDKonzertSammelauftrag;
                    LeitfaddenRow.KontrollorFertigDatum = cp.Kontrolle.KontrollorFertigDatum;
                    LeitfaddenRow.pk_konzertauftrag = Guid.Empty;
                    LeitfaddenRow.fk_konzertdienstleistung = cp.Kontrolle.IDKonzertDienstleistung;
                    LeitfaddenRow.KDLBezeichnung = cp.Kontrolle.Name;
                    LeitfaddenRow.NichtKontrolliert = cp.Kontrolle.NichtKontrolliert;
                    LeitfaddenRow.PK_KontrolleCheckListe = cp.ID;
                    LeitfaddenRow.PK_Checkliste = cp.IDChecklist;
                    LeitfaddenRow.Art = cp.Art;
                    LeitfaddenRow.Code = cp.Code;

                    if (cp.ResultKO != null)
                    {
                        LeitfaddenRow.Abweichungsstufe = cp.ResultKO.Ergebnis;
                    }
                rds._Report_Coop_KontrollDetails_2007_1.Rows.Add(LeitfaddenRow);
        }

    }
}
