using ValnoVio.eCInterfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Midetec.eCLib
{
    /// <summary>
    /// Search over lab services, either by criteria or by what an order needs, plus the countries
    /// and active components of a lab.
    /// </summary>
    public class FindAnalyseServiceZuAnalyseAuftrag : eCDataLib, IDataLib
    {
        public const string MATCHING = "FindMatchingAnalyseServiceZuAnalyseAuftrag"; // DAL
        public const string FIND = "FindAnalyseServiceZuAnalyseAuftrag"; // DAL

        private static DataSet _dsMeta = null;
        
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
        
        public List<Guid> MandantPersons { get; private set; }
        
        public FindAnalyseServiceZuAnalyseAuftrag()
        {
            MandantPersons = new List<Guid>();
            // A one-row Laboratory table with an empty row, added alongside the search data.
            DataTable dtlab = new DataTable("Laboratory");
            dtlab.Columns.Add(new DataColumn("FK_Person", typeof(Guid)));
            dtlab.Columns.Add(new DataColumn("Name", typeof(string)));
            dtlab.Rows.Add(dtlab.NewRow());
            addDsTable(dtlab, false,false, false);
        }
        public DataTable DtAnalyseServiceSuche
        {
            get
            {
                return DsDaten.Tables[FIND];
            }
        }
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DsMeta.Tables.Add(GetHilfsDaten("LaborActiveComponentsChemicalFamily", true, eCDataLib.StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("LaborActiveComponentsGroup", true, eCDataLib.StDeletedRow.Show));
            DataTable dt;
            dt = GetAlleLaender("Laender"); // DAL
            // Only FK_Land is kept as the country key, so the PK_Land column is dropped.
            dt.Columns.Remove(dt.Columns["PK_Land"]); // FK_Land ist das notwediges Pk des Landes
            InsertRowForNothingSelected(dt); // T153290: Vorgabe 
            DsMeta.Tables.Add(dt);
            dt = GetAlleSampleProducts(); // DAL
            InsertRowForNothingSelected(dt);
            DsMeta.Tables.Add(dt);
        }

        /// <summary>
        /// Die benötigten Dom-Daten laden (ausser Proben-Artikel)
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            loadComponentsAndLaender(addDsTable(FIND, param));
        }

        /// <summary>
        /// nochmal Daten lade anhand der übergebenen Parameter und beide Ebenen aktualisieren
        /// </summary>
        public void getDatenSuche(string activComponent, string fk_ChemicalFamily, string fk_ProductGroup, string fk_SampleProduct, string analyseService, string fk_Labor, string labor, string fk_Land, int fuerGegenAnalyse)
        {
            // fuerGegenAnalyse is passed to the DAL as its string form.
            loadComponentsAndLaender(addDsTable(FIND, activComponent, fk_ChemicalFamily, fk_ProductGroup, fk_SampleProduct, analyseService, fk_Labor, labor, fk_Land, fuerGegenAnalyse.ToString()));
        }

        /// <summary>
        /// Die ActiveComponenten und Länder zu einem Analysenservice an einem Labor lesen
        /// </summary>
        /// <param name="PK_AnalysisServices"></param>
        /// <param name="PK_Labor"></param>
        public void loadComponentsAndLaender(Guid PK_AnalysisServices, Guid PK_Labor)
        {
            addDsTable("LaenderZuLabor", PK_AnalysisServices.ToString(), PK_Labor.ToString());
            addDsTable("ActiveComponetsZuLabor", PK_AnalysisServices.ToString(), PK_Labor.ToString());
        }

        /// <summary>
        /// Die Details zum Labor des ersten Analysenservice der Suche lesen
        /// </summary>
        private void loadComponentsAndLaender(DataTable dtSuche)
        {
            // The filter is cleared, so the details come from the first row of the whole result,
            // not of a filtered view.
            dtSuche.DefaultView.RowFilter = string.Empty;
            if (dtSuche.Rows.Count > 0)
            {
                loadComponentsAndLaender((Guid)dtSuche.Rows[0]["PK_PersonZuAnalysisServices"],(Guid)dtSuche.Rows[0]["FK_Person"]);
            }
            else
            {
                // An empty result still loads both detail tables, using Guid.Empty keys.
                loadComponentsAndLaender(Guid.Empty, Guid.Empty);
            }
        }

        #region checkLabor() kommt ohne Konsequenz
        /// <summary>
        /// die Markierung von allen Services in anderen Laboren entfernen bei der Auswahl eines anderen Labors
        /// </summary>
        /// <param name="pk_PersonZuAnalyseServices"></param>
        /// <param name="pk_Person"></param>
        public void checkLabor(Guid pk_PersonZuAnalyseServices, Guid pk_Person)
        {
            // Unchecks only rows that differ from the chosen row in both service and person.
            DataRow[] selectedAnalysisServices = DtAnalyseServiceSuche.Select(string.Format("Checked = 1 and PK_PersonZuAnalysisServices <> '{0}' and FK_Person <> '{1}'", pk_PersonZuAnalyseServices,pk_Person));
            for (int i = 0; i < selectedAnalysisServices.Length; i++)
            {
                selectedAnalysisServices[i]["Checked"] = false;
            }
        } 
        #endregion
        /// <summary>
        /// Nur aktuelle Leistungen, die der AnalyseAuftrag benötigt.
        /// </summary>
        /// <param name="pk_AnalyseAuftrag"></param>
        public void loadMatchingServices(Guid pk_AnalyseAuftrag)
        {                        
            // Die einzelnen Datenreihen haben also Verweise auf die AnalysenServices FK_AnalyseAuftrag, FK_PersonZuAnalysisServices,FK_AnalysisServices,FK_Person
            loadComponentsAndLaender( addDsTable(MATCHING, FIND, true, pk_AnalyseAuftrag.ToString()));
            // Alle Personen, für die der angemeldete User anlegen kann
            if (BusinessLayerBase.BusinessBaseObject.Ticket.User.FK_Client > -1)
                MandantPersons = DsDaten.Tables[FIND].Rows.Cast<DataRow>().Select(r => (Guid)r["FK_Person"]).Distinct().ToList();
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject DataObj_Auftrag = getDataAccessObject(FIND, true);
            try
            {
                BeginnTran();
                DataObj_Auftrag.Update(DsDaten.Tables[FIND]);                
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
    }
}
