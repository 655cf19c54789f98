/*
 * Provides the lookup data for finance reports. GetMetaDaten fills the shared metadata set with
 * tables such as "RechnungVorlage", "ArtikelSuche", "KontrollStelle", "Jahr", "hilNrKreis",
 * client, status and audit project lists. RefreshMandantDependingMetaDaten later narrows tables in
 * DsMetaDaten by name to one client through DefaultView filters and reloads the template combo
 * list. GetKonZertDienstLeistungZuKontrollStelle and GetHauptBetreuer each reload one table, and
 * replace its rows in place once DsMetaDaten holds it. GetDaten prepares workflow step and account
 * status tables with check columns, and SyncPreview runs one access call inside a transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using BusinessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// businesslibrary eCert
    /// </summary>
    public class AuswertungFinanzen : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so all instances share one metadata set.
        /// </summary>
        private static DataSet _dsMeta;

        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DsMeta = new System.Data.DataSet();
            System.Data.DataSet dsD = DsMeta;
            try
            {
                DsMeta.Tables.Add(GetHilfsDatenLeer("RechnungsHerkunft", StDeletedRow.Show));


                IDataAccessLayerBase.IDataAccessObject accObj = getDataAccessObject("RechnungVorlage");
                // Each of these three searches gets the same two parameters: bool.TrueString
                // ("True") and "1".
                dsD.Tables.Add(accObj.GetDatenSuche(new[] { bool.TrueString, "1" }));

                dsD.Tables.Add(GetGruppen("0", "Gruppe", false, false, true));

                IDataAccessLayerBase.IDataAccessObject accObj_ArtikelSuche = getDataAccessObject("ArtikelSuche");
                dsD.Tables.Add(accObj_ArtikelSuche.GetDatenSuche(new[] { bool.TrueString, "1" }));

                IDataAccessLayerBase.IDataAccessObject accObj_Kostenstelle = getDataAccessObject("KontrollStelle");
                dsD.Tables.Add(accObj_Kostenstelle.GetDatenSuche(new[] { bool.TrueString, "1" }));

                IDataAccessLayerBase.IDataAccessObject accObj_ReJahr = getDataAccessObject("ReJahr");
                // new string[1] passes one null parameter. The result is renamed "Jahr" and given
                // a nothing-selected row before it is added.
                var dtJahr = accObj_ReJahr.GetDaten(new string[1]);
                dtJahr.TableName = "Jahr";
                InsertRowForNothingSelected(dtJahr);
                dsD.Tables.Add(dtJahr);

                var dtNrKreis = GetAlleNrKreisArt(3038867, false, false);
                dtNrKreis.TableName = "hilNrKreis";
                dsD.Tables.Add(dtNrKreis);

                var dtmandant = GetAlleMandanten("Mandant", false);
                dsD.Tables.Add(dtmandant);

                IDataAccessLayerBase.IDataAccessObject accObj_Verantwortlichkeit = getDataAccessObject("Verantwortlichkeit");                
                var dtVerantwortlichkeitenArt = accObj_Verantwortlichkeit.GetDaten();
                dtVerantwortlichkeitenArt.TableName = "hilVerantwortlichkeitenArt";
                InsertRowForNothingSelected(dtVerantwortlichkeitenArt);
                dsD.Tables.Add(dtVerantwortlichkeitenArt);
                // Both helpers also refresh DsMetaDaten when it already holds their table. Here
                // their returned table is added to the set being built, using empty keys.
                dsD.Tables.Add(GetHauptBetreuer(Guid.Empty.ToString()));
                dsD.Tables.Add(GetKonZertDienstLeistungZuKontrollStelle(Guid.Empty.ToString(), -1));
                dsD.Tables.Add(GetHilfsDatenLeer("GoodStanding", StDeletedRow.Show));
                dsD.Tables.Add(GetHilfsDatenLeer("InvoiceDepartmentCode", StDeletedRow.Show));
                var dtQuotationStatus = GetHilfsDatenLeer("QuotationStatus", StDeletedRow.Show);
                //Status 'In Arbeit'                
                var rowFilter = "PK_ST = 3119407 or PK_ST = 3119408 or PK_ST = 3119411 or PK_ST = 3119409";
                // DataView.ToTable copies only the rows that pass the PK_ST filter into a new
                // table. dtQuotationStatus itself stays unfiltered, so it can be filtered again
                // below for the order statuses.
                var dtQuotationStatusWorking = new DataView(dtQuotationStatus, rowFilter, "", DataViewRowState.CurrentRows).ToTable();
                dtQuotationStatusWorking.TableName = "hilQuotationStatus";
                dsD.Merge(dtQuotationStatusWorking);
                //Status 'offen, geprüft, Offerte warten auf Annahmeerklärung'
                rowFilter = "PK_ST = 3121297 or PK_ST = 3121265 or PK_ST = 3121267 or PK_ST = 3121266";
                var dtOrderStatus = new DataView(dtQuotationStatus, rowFilter, "", DataViewRowState.CurrentRows).ToTable();
                dtOrderStatus.TableName = "hilOrderStatus";
                dsD.Merge(dtOrderStatus);
                var accObjVorlage = getDataAccessObject("RechnungVorlageCmb");
                // The template list is loaded for the logged-in user's client, and the
                // nothing-selected row is inserted before the view is filtered.
                var dtEingangsrechnungLeer = accObjVorlage.GetDaten(new [] { BusinessBaseObject.Ticket.User.FK_Client.ToString() });                
                InsertRowForNothingSelected(dtEingangsrechnungLeer);
                dtEingangsrechnungLeer.DefaultView.RowFilter = "Eingangsrechnung = 0";
                dsD.Merge(dtEingangsrechnungLeer);
                // Merge copies rows into a table of dsD but not the DefaultView of the source
                // table, so the filter set on dtEingangsrechnungLeer is applied again to the
                // merged table.
                dsD.Tables[dtEingangsrechnungLeer.TableName].DefaultView.RowFilter = "Eingangsrechnung = 0";
                dsD.Tables.Add(GetAlleKonZertSaisonen("Saison", true));
                IDataAccessLayerBase.IDataAccessObject accAPSuche = getDataAccessObject("AuditProjectTypeSuche");
                System.Data.DataTable dtAuditProjectType = accAPSuche.GetDaten(new[] { bool.TrueString });
                // The key is set on ID_AuditProjectType before PK_AuditProjectType is removed, so
                // rows stay findable by ID_AuditProjectType.
                dtAuditProjectType.PrimaryKey = new[] { dtAuditProjectType.Columns["ID_AuditProjectType"] };
                dtAuditProjectType.Columns.Remove("PK_AuditProjectType");
                dtAuditProjectType.TableName = "hilAuditProjectType";
                dsD.Tables.Add(dtAuditProjectType);

                IDataAccessLayerBase.IDataAccessObject accAPKontrollstellen = getDataAccessObject("AuditProjectKontrollstellen");                
                var dtProjektZuAPKS = accAPKontrollstellen.GetDaten(new string[0]);
                dtProjektZuAPKS.TableName = "hilAuditProjectIB";
                InsertRowForNothingSelected(dtProjektZuAPKS);
                dsD.Tables.Add(dtProjektZuAPKS);
                dsD.Tables.Add(GetHilfsDatenLeer("AuditProjectStatus", StDeletedRow.Show));

            }
            catch (System.Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Refresh Durch Mandanten Festgelegte Tabellen
        /// </summary>
        /// <param name="FK_Client"></param>
        public void RefreshMandantDependingMetaDaten(int FK_Client)
        {
            // Each listed table that is present and has an FK_Client column gets its view limited
            // to one client. With -1, only rows with FK_Client = -1 are shown. Otherwise the
            // client's rows are shown, plus rows with MandantenModus = 0 where that column exists.
            // For example, client 5 on a table with MandantenModus gives "MandantenModus = 0  or
            // FK_Client = 5".
            var tables = new[] { "RechnungVorlage", "ArtikelSuche", "KontrollStelle", "hilMandant" };
            foreach (var table in tables)
            {
                if (DsMetaDaten.Tables.Contains(table) && DsMetaDaten.Tables[table].Columns.Contains("FK_Client"))
                {
                    string rowFilter;
                    if (FK_Client == -1)
                        rowFilter = "FK_Client = -1";
                    else
                    {
                        if (DsMetaDaten.Tables[table].Columns.Contains("MandantenModus"))
                            rowFilter = String.Format("MandantenModus = 0  or FK_Client = {0}", FK_Client);
                        else
                            rowFilter = String.Format("FK_Client = {0}", FK_Client);
                    }
                    DsMetaDaten.Tables[table].DefaultView.RowFilter = rowFilter;
                }
            }

            // Unlike the loop above, this filter also keeps rows whose FK_Client is -1 or null.
            // For client 5 it reads "FK_Client = -1 or FK_Client is null or FK_Client = '5'".
            // "hilGruppe" must already exist in DsMetaDaten, because it is used without a check.
            var rowFilterGruppe = "FK_Client = -1 or FK_Client is null or FK_Client = '" + FK_Client + "'";
            //hilGruppe
            DsMetaDaten.Tables["hilGruppe"].DefaultView.RowFilter = rowFilterGruppe;
            //KonZert Mandantenabhängig: hilKDlZuKontrollstelle
            if (DsMetaDaten.Tables.Contains("hilKDlZuKontrollstelle"))
                DsMetaDaten.Tables["hilKDlZuKontrollstelle"].DefaultView.RowFilter = rowFilterGruppe;

            // The template combo list is reloaded for the given client. Old rows are removed
            // before the merge so rows of the previous client do not remain, and the filter is set
            // again on the merged table.
            var accObjVorlage = getDataAccessObject("RechnungVorlageCmb");
            var dtEingangsrechnungLeer = accObjVorlage.GetDaten(new[] { FK_Client.ToString() });
            InsertRowForNothingSelected(dtEingangsrechnungLeer);
            dtEingangsrechnungLeer.DefaultView.RowFilter = "Eingangsrechnung = 0";
            if (DsMetaDaten.Tables.Contains("RechnungVorlageCmb"))
                DsMetaDaten.Tables["RechnungVorlageCmb"].Rows.Clear();
            DsMetaDaten.Merge(dtEingangsrechnungLeer);
            DsMetaDaten.Tables[dtEingangsrechnungLeer.TableName].DefaultView.RowFilter = "Eingangsrechnung = 0";
        }

        public DataTable GetKonZertDienstLeistungZuKontrollStelle(string fk_kontrollstelle, int FK_Client)
        {

            // An empty Guid in the key string is replaced by the fixed key ending in 1 before the
            // search, and any other key passes through unchanged.
            fk_kontrollstelle = fk_kontrollstelle.Replace(Guid.Empty.ToString(), "00000000-0000-0000-0000-000000000001");
            var accObj_Kostenstelle = getDataAccessObject("KDlZuKontrollstelle");
            var dt = accObj_Kostenstelle.GetDatenSuche(new[] { fk_kontrollstelle, FK_Client.ToString() });
            dt.TableName = "hilKDlZuKontrollstelle";
            InsertRowForNothingSelected(dt);
            // Only when DsMetaDaten already holds this table are its rows replaced in place and
            // its view filtered on NichtMeinMandant = 0. The returned table carries no such
            // filter.
            if (DsMetaDaten.Tables.Contains("hilKDlZuKontrollstelle"))
            {
                DsMetaDaten.Tables["hilKDlZuKontrollstelle"].Clear();
                DsMetaDaten.Merge(dt);
                DsMetaDaten.Tables["hilKDlZuKontrollstelle"].DefaultView.RowFilter = "NichtMeinMandant = 0";
            }
            return dt;
        }

        public DataTable GetHauptBetreuer(string PK_VerantwortlichkeitenArt)
        {
            var accObj = getDataAccessObject("KonZertHauptBetreuer");
            // The client always comes from the logged-in user, whatever key is passed.
            var dt = accObj.GetDaten(new[] { PK_VerantwortlichkeitenArt, BusinessBaseObject.Ticket.User.FK_Client.ToString() });            
            dt.TableName = "hilKonZertHauptBetreuer";
            if (DsMetaDaten.Tables.Contains("hilKonZertHauptBetreuer"))
            {
                DsMetaDaten.Tables["hilKonZertHauptBetreuer"].Clear();
                DsMetaDaten.Merge(dt);
                // Rows.Find needs a primary key on the loaded table. The nothing-selected row is
                // inserted only when no row is keyed by the empty Guid, and only after the merge,
                // so it goes into the returned table alone.
                if (dt.Rows.Find(Guid.Empty) == null)
                    InsertRowForNothingSelected(dt);
            }
            return dt;
        }

        #region GetDaten
        public void GetDaten(string[] param)
        {
            try
            {              
                addDsTable("WorkFlowSchrittLoc", new string[0]);
                InsertCheckedColumn(DsDaten.Tables["WorkFlowSchrittLoc"], "Auswahl", 2, false);                

                DsDaten.Tables["WorkFlowSchrittLoc"].DefaultView.Sort = "Reihung";

                // The status table is built only once, and later calls keep it together with its
                // ticks. ToTable copies only the rows the view filter lets through, so the added
                // table lacks the excluded status.
                if(!DsDaten.Tables.Contains("StatusKonto"))
                {
                    var dtStati = GetHilfsDaten("StatiKonto", StDeletedRow.Show);
                    InsertCheckedColumn(dtStati);
                    dtStati.TableName = "StatusKonto";
                    dtStati.DefaultView.RowFilter = "PK_ST <> 1004527";
                    //PK_ST für Offen: 1004527
                    DsDaten.Tables.Add(dtStati.DefaultView.ToTable());
                }                          
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
        }
        #endregion
        #region Update
        public void Update()
        {
        }
        #endregion

        #region SyncPreview
        public void SyncPreview()
        {
            try
            {
                // Runs the preview call inside a transaction so a failure rolls back its work
                // before the exception is rethrown.
                BeginnTran();
                IDataAccessLayerBase.IDataAccessObject accObj = getDataAccessObject("InspectionBillingratesPreview");                
                accObj.GetDaten();
                CommitTran();
            }
            catch (System.Exception exp)
            {
                RollBackTran();
                throw exp;
            }
        }
        #endregion

        #region Constructor
        public AuswertungFinanzen()
        {
        }
        #endregion
    }
}
