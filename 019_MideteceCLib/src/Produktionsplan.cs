/*
 * Loads Produktionsplan rows with their helper tables and writes them back. GetMetaDaten builds
 * the shared metadata: KontrollErgebnis, seasons sorted by Bezeichnung descending, and
 * master-service entries with an added nothing-selected row. Search metadata is loaded lazily by
 * GetDatenSuche on its first call, and GetKonZertDienstLeistungZuKontrollStelle reloads the
 * service list into DsMetaDaten and filters its view. Update saves the first data table inside a
 * transaction.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;


namespace Midetec.eCLib
{
	/// <summary>
	/// Wichtige Befehle und Anweisungen für die DA-Schicht
	/// </summary>
	public class Produktionsplan : eCDataLib, IDataLib
	{

        /// <summary>
        /// Dataset mit den Hilfs-Metadaten für die BL-Ebene
        /// </summary>
        private static DataSet _dsMeta = null;

        /// <summary>
        /// Übergibt das Dataset mit den Hilfs-Metadaten für die BL-Ebene
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

		/// <summary>
		/// Standard-Konstruktor
		/// </summary>
		public Produktionsplan()
		{
		}

        /// <summary>
        /// Abruf der Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            // Each call replaces the shared metadata set, which also drops the search tables added
            // by GetMetadatenSuche.
            this.DsMeta = new DataSet();
            DataSet dsMeta = this.DsMeta;

            try
            {
                dsMeta.Tables.Add(this.GetHilfsDaten("KontrollErgebnis", StDeletedRow.Show));
                DataTable dtTmp = new DataTable();
                // The empty table created on the line above is replaced by the season query
                // result.
                dtTmp = this.GetKonZertSaison(new object[] { "" });

                // Clone copies only the schema; importing the rows in Bezeichnung descending order
                // makes the helper table itself hold the seasons in that order, so values A, C, B
                // end up as C, B, A.
                DataTable sortedDt = dtTmp.Clone();
                foreach (DataRow row in dtTmp.Select("", "Bezeichnung desc"))
                {
                    sortedDt.ImportRow(row);
                }
                sortedDt.TableName = "hilKonZertSaison";
                dsMeta.Tables.Add(sortedDt);

                IDataAccessLayerBase.IDataAccessObject LDataAccessObjectAngebotDienstLeistung = this.getDataAccessObject("MasterServiceFormKonzertDienstLeistung");
                DataTable hilMasterServiceFormKonZertDienstLeistung = LDataAccessObjectAngebotDienstLeistung.GetDaten(new string[] { });
                // The table keeps its query name with hil prefixed, the naming the other helper
                // tables here use.
                hilMasterServiceFormKonZertDienstLeistung.TableName = "hil" + hilMasterServiceFormKonZertDienstLeistung.TableName;
                InsertRowForNothingSelected(hilMasterServiceFormKonZertDienstLeistung);
                dsMeta.Tables.Add(hilMasterServiceFormKonZertDienstLeistung);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Abruf der Metadaten
        /// </summary>
        private void GetMetadatenSuche()
        {
            try
            {
                // Tables.Add throws on a duplicate table name, so this must run once per metadata
                // set; GetDatenSuche guards that by checking for hilGruppe, which relies on
                // GetGruppen naming its table that way.
                this.DsMeta.Tables.Add(this.GetGruppen("0", "Gruppe", true, false, false));

                IDataAccessLayerBase.IDataAccessObject LDataAccessObject = this.getDataAccessObject("KonZertHauptBetreuer");
                DataTable dtHilMitarbeiter = LDataAccessObject.GetDaten(new string[] { "6E146194-F9D3-4F7F-B141-83C4C723A6CB" });
                dtHilMitarbeiter.TableName = "hilKonZertHauptBetreuer";
                this.DsMeta.Tables.Add(dtHilMitarbeiter);

                DataTable dtHilDLDt = this.GetKonZertSaison(new object[] { "KonZertSaisonen" });
                dtHilDLDt.TableName = "hilKonZertSaisonen";
                this.DsMeta.Tables.Add(dtHilDLDt);

                string[] DLprms = new string[] { Guid.Empty.ToString() };
                // Loads the service list for the empty key without a master-service filter.
                this.GetKonZertDienstLeistungZuKontrollStelle(DLprms, false);

                this.DsMeta.Tables.Add(GetHilfsDatenLeer("KontrollvertragsStatus"));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Lädt die Dienstleistungen zur Kontrollstelle in die Metadaten, optional gefiltert nach Master-Service
        /// </summary>
        public void GetKonZertDienstLeistungZuKontrollStelle(string[] param, bool reset, Guid PK_MasterService)
        {
            IDataAccessLayerBase.IDataAccessObject LDataAccessObject = this.getDataAccessObject("KonZertDienstLeistungZuKontrollStelle");
            DataTable dtHilDLDt = LDataAccessObject.GetDaten(param);
            dtHilDLDt.TableName = "hilKonZertDienstleistungen";
            DataRow dr1 = dtHilDLDt.NewRow();
            // The six values must match the column count and order of the query result; the
            // placeholder row has key Guid.Empty and text "---", and is inserted at position 0 so
            // it comes first.
            dr1.ItemArray = new Object[] { Guid.Empty, false, "---", true, 0, DateTime.Now };
            dtHilDLDt.Rows.InsertAt(dr1, 0);

            // Old rows are cleared before the merge so repeated calls replace the list instead of
            // growing it.
            if (DsMetaDaten.Tables.Contains("hilKonZertDienstleistungen")) DsMetaDaten.Tables["hilKonZertDienstleistungen"].Clear();
            this.DsMetaDaten.Merge(dtHilDLDt);

            if (PK_MasterService != Guid.Empty) {
                // With a master service, the view shows that service's entries plus the Guid.Empty
                // placeholder; otherwise it shows the rows whose JaNein is 0 or 1, which leaves
                // out rows where JaNein is null.
                DsMetaDaten.Tables["hilKonZertDienstleistungen"].DefaultView.RowFilter = "FK_MasterService = '" + PK_MasterService.ToString() + "' or PK_KonzertDienstLeistung = '" + Guid.Empty.ToString() + "'";
            } else
                DsMetaDaten.Tables["hilKonZertDienstleistungen"].DefaultView.RowFilter = "JaNein = 0 or JaNein = 1";
        }

        /// <summary>
        /// Lädt die Dienstleistungen zur Kontrollstelle in die Metadaten
        /// </summary>
        public void GetKonZertDienstLeistungZuKontrollStelle(string[] param, bool reset)
        {
            // Guid.Empty selects the unfiltered branch of the overload above.
            this.GetKonZertDienstLeistungZuKontrollStelle(param, reset, Guid.Empty);
        }
          

        /// <summary>
        /// Abruf der Datensätze
        /// </summary>
        /// <param name="param">Where-Bedigungen und Parameter für den Abruf</param>
        public void GetDaten(string[] param)
        {
            DataSet dsTmp = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject LDataAccessObject = this.getDataAccessObject("Produktionsplan");
                dsTmp.Tables.Add(LDataAccessObject.GetDaten(param));

                // Clearing replaces earlier rows; the metadata is merged in afterwards so the
                // helper tables sit next to the plan rows.
                this.DsDaten.Clear();
                this.DsDaten.Merge(dsTmp);
                this.DsDaten.Merge(this.DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Abruf der Datensätze
        /// </summary>
        /// <param name="param">Where-Bedigungen und Parameter für den Abruf</param>
        public void GetDatenSuche(string[] param)
        {
            DataSet dsTmp = new DataSet();

            try
            {
                // Search metadata is loaded only once per metadata set, detected by the presence
                // of hilGruppe.
                if (!this.DsMeta.Tables.Contains("hilGruppe"))
                    this.GetMetadatenSuche();
                IDataAccessLayerBase.IDataAccessObject LDataAccessObject = this.getDataAccessObject("Produktionsplan");
                dsTmp.Tables.Add(LDataAccessObject.GetDatenSuche(param));

                // Unlike GetDaten, the search result is not merged with the metadata.
                this.DsDaten.Clear();
                this.DsDaten.Merge(dsTmp);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Update
        /// </summary>
        public void Update()
        {
            // Fetched before the try block, so a failure here is not followed by RollBackTran.
            IDataAccessLayerBase.IDataAccessObject LDataAccessObject = this.getDataAccessObject("Produktionsplan", true);
            try
            {
                //now save everything again..
                this.BeginnTran();

                // Only table 0 is saved, which is the plan table GetDaten puts first.
                LDataAccessObject.Update(this.DsDaten.Tables[0]);

                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
	}

}
