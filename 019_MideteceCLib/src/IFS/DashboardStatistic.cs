/*
 * Loads a person's dashboard statistics into DsDaten and reshapes some of them into diagram
 * tables. The constructor first merges in the person's standard data and profile. It then reads
 * the common info, which sets IsPersonRetailer, and loads everything for group 0.
 * GetStatisticDataForGroup refills the per-group tables and splits the checklist-category spider
 * data into four tables by parent type. It then pivots the inspection-body statistic into one
 * table per indicator set, with one decimal column per inspection body. The retailer flag decides
 * whether the Average variant is built in addition to the Summary variant.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Midetec.Core.Data;
using Midetec.eCLib.Filters;
using IBusinessLayerBase;

namespace Midetec.eCLib.IFS
{
    public class DashboardStatistic : eCDataLib
    {
        /// <summary>
        /// Each value is compared against FK_STParent when the spider rows are split into their
        /// per-diagram tables.
        /// </summary>
        public enum SpiderDiagramType
        {
            FiveM = 3123021,
            Theme = 3123022,
            Sanitary = 3123023,
            Step = 3124915
        }

        public enum KontrollstellenDiagrammTyp
        {
            Summary,
            Average
        }

        private Guid _pkPerson;

        public const string DataTableNameCommonInfo = "IFS_DashboardCommonInfo";
        public const string DataTableNameScorePerActivity = "IFS_DashboardScorePerActivity";
        public const string DataTableNameActivityDetails = "IFS_DashboardActivityDetail";
        public const string DataTableNameInspections = "IFS_DashboardInspections";
        public const string DataTableNameStoreRanking = "IFS_DashboardStoreRanking";
        public const string DataTableNameStoreRankingDiagram = "IFS_DashboardScoreHistory";
        public const string DataTableNameBoxplot = "IFS_DashboardScoreBoxplot";

        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
            ds.Tables.Add(getDataAccessObject("IFS_DashboardFilterGroups")
                .GetDaten(new string[0], "hilGroup"));
        }

        public bool IsPersonRetailer { get; private set; }
        /// <summary>
        /// Rebuilt by each FillDatenKontrollstellenDiagramm call. For a retailer it ends up holding
        /// the bodies from the Average load, because that load runs last.
        /// </summary>
        public Dictionary<Guid, string> InspectionBodiesSeries { get; set; } 

        public DashboardStatistic(Guid pkPerson)
        {
            _pkPerson = pkPerson;
            Person person = new Person(DsDaten);
            person.getDatenPersonStandards(pkPerson);

            ValnoVio.eCLib.Person.PersonProfile personProfile = new ValnoVio.eCLib.Person.PersonProfile();
            personProfile.GetDaten(pkPerson.ToString(), null);
            DsDaten.Merge(personProfile.Daten);

            // This has to run before GetAllStatisticData, because GetStatisticDataForGroup reads
            // IsPersonRetailer to decide whether to build the Average diagram.
            GetDataCommonInfo();
            GetAllStatisticData();
        }

        private void GetDataCommonInfo()
        {
            FillDaten(DataTableNameCommonInfo, new[] { _pkPerson.ToString() });
            // Reads only the first row. If the common-info query returns no rows, the Rows[0]
            // indexer throws.
            IsPersonRetailer = Daten.Tables[DataTableNameCommonInfo].Rows[0].FieldI("IsRetailer", false);
        }

        /// <summary>
        /// Load all datasets for the diagramms etc.
        /// </summary>
        private void GetAllStatisticData()
        {
            GetStatisticDataForGroup(0);
        }

        /// <summary>
        /// All six loads send the same two positional arguments, the person id and the group id.
        /// Group 0 is the group the constructor uses.
        /// </summary>
        public void GetStatisticDataForGroup(int fkGruppe)
        {
            FillDaten(DataTableNameInspections, new[] { _pkPerson.ToString(), fkGruppe.ToString() });
            FillDaten(DataTableNameScorePerActivity, new[] { _pkPerson.ToString(), fkGruppe.ToString() });
            FillDaten(DataTableNameStoreRanking, new[] { _pkPerson.ToString(), fkGruppe.ToString() });
            FillDaten(DataTableNameStoreRankingDiagram, new[] { _pkPerson.ToString(), fkGruppe.ToString() });
            FillDaten(DataTableNameBoxplot, new[] { _pkPerson.ToString(), fkGruppe.ToString() });

            FillDaten("IFS_DashboardChecklistCategorySpider", new[] { _pkPerson.ToString(), fkGruppe.ToString() });
            // The filtering runs on a fresh copy each time, so the loaded table's own default view
            // is left unfiltered. ToTable then copies only the matching rows into a new table with
            // the given name.
            DataTable dt = Daten.Tables["IFS_DashboardChecklistCategorySpider"].Copy();
            //Step
            dt.DefaultView.RowFilter = "FK_STParent = " + (int)SpiderDiagramType.Step;
            addDsTable(dt.DefaultView.ToTable("SpiderStep"));
            //5M
            dt = Daten.Tables["IFS_DashboardChecklistCategorySpider"].Copy();
            dt.DefaultView.RowFilter = "FK_STParent = " + (int)SpiderDiagramType.FiveM;            
            addDsTable(dt.DefaultView.ToTable("SpiderFiveM"));
            //Sanitary
            dt = Daten.Tables["IFS_DashboardChecklistCategorySpider"].Copy();
            dt.DefaultView.RowFilter = "FK_STParent = " + (int)SpiderDiagramType.Sanitary;            
            addDsTable(dt.DefaultView.ToTable("SpiderSanitary"));
            //Theme
            dt = Daten.Tables["IFS_DashboardChecklistCategorySpider"].Copy();
            dt.DefaultView.RowFilter = "FK_STParent = " + (int)SpiderDiagramType.Theme;            
            addDsTable(dt.DefaultView.ToTable("SpiderTheme"));

            // Kontrollstellen
            FillDatenKontrollstellenDiagramm(KontrollstellenDiagrammTyp.Summary, fkGruppe);
            // Summary is always built. Average is built only for retailers, and it reloads the
            // shared source table with calc "0".
            if(IsPersonRetailer) FillDatenKontrollstellenDiagramm(KontrollstellenDiagrammTyp.Average, fkGruppe);
        }

        private void FillDatenKontrollstellenDiagramm(KontrollstellenDiagrammTyp type, int fkGruppe)
        {
            // The enum name is appended as text. For Summary this gives
            // "InspectionBodyCriticalIndicatorSummary" and "InspectionBodyScoringLetterSummary".
            string dtName = "InspectionBodyCriticalIndicator" + type;
            string dtNameLetter = "InspectionBodyScoringLetter" + type;
            string calc = type == KontrollstellenDiagrammTyp.Summary ? "1" : "0";

            // Refills the shared source table. A Summary call and an Average call therefore read
            // different contents from the same table name.
            FillDaten("IFS_DashboardInspectionBodyStatistic", new[] { _pkPerson.ToString(), fkGruppe.ToString(), calc });
            InspectionBodiesSeries = new Dictionary<Guid, string>();
            // Collects the distinct inspection bodies in the order they first appear. When a body
            // shows up on several rows, the name from its first row is kept.
            foreach (DataRow row in  Daten.Tables["IFS_DashboardInspectionBodyStatistic"].Rows)
            {
                Guid fkKontrollstelle = row.FieldI<Guid>("FK_Kontrollstelle");
                if(!InspectionBodiesSeries.ContainsKey(fkKontrollstelle)) InspectionBodiesSeries.Add(fkKontrollstelle, row.FieldI<string>("KontrollstelleName"));
            }

            DataTable dt = new DataTable(dtName);
            int colPos = 0;
            AddColumnWithValuesToDataTable(dt, "PK_Row", typeof(Guid), null, false, colPos++);
            AddColumnWithValuesToDataTable(dt, "ItemName", typeof(string), null, false, colPos++);
            dt.PrimaryKey = new[] { dt.Columns[0]};

            foreach (Guid fkKontrollstelle in InspectionBodiesSeries.Keys)
            {
                // Adds one decimal column per inspection body, named by the body's Guid string, so
                // the source rows can later address it by FK_Kontrollstelle.
                if (!dt.Columns.Contains(fkKontrollstelle.ToString())) AddColumnWithValuesToDataTable(dt, fkKontrollstelle.ToString(), typeof(decimal), null, false, colPos++);
            }

            // Each aspect name must also be a column in IFS_DashboardInspectionBodyStatistic,
            // because the pivot below reads row[itemName] from it.
            List<string> aspects = new List<string>() { "KO", "Alert", "SumDirtySurface", "SumPastUsedBy", "SumPastBestBefore" };
            foreach (string aspect in aspects)
            {
                DataRow row = newRow(dt);
                row.SetFieldI("PK_Row", Guid.NewGuid());
                row.SetFieldI("ItemName", aspect);    
            }            

            addDsTable(dt);

            // Clone copies the columns and the primary key but no rows. The letter table therefore
            // starts empty and gets its own four aspect rows.
            DataTable dtLetter = dt.Clone();
            dtLetter.TableName = dtNameLetter;
            aspects = new List<string>() { "Result_A", "Result_B", "Result_C", "Result_D"};
            foreach (string aspect in aspects)
            {
                DataRow row = newRow(dtLetter);
                row.SetFieldI("PK_Row", Guid.NewGuid());
                row.SetFieldI("ItemName", aspect);
            }

            addDsTable(dtLetter);

            // Pivots the data: every source row writes its aspect values into the column of its
            // own body. When one body has several source rows, the later row overwrites the
            // earlier one.
            foreach (DataRow row in Daten.Tables["IFS_DashboardInspectionBodyStatistic"].Rows)
            {
                Guid fkKontrollstelle = row.FieldI<Guid>("FK_Kontrollstelle");
                foreach (DataRow drDt in dt.Rows)
                {
                    string itemName = drDt.FieldI<string>("ItemName");
                    object value = row[itemName];
                    drDt.SetFieldI(fkKontrollstelle.ToString(), value);                                            
                }
                foreach (DataRow drDt in dtLetter.Rows)
                {
                    string itemName = drDt.FieldI<string>("ItemName");
                    object value = row[itemName];
                    drDt.SetFieldI(fkKontrollstelle.ToString(), value);
                }
            }

            // Localization has to wait until the pivot above is done, because the pivot looks up
            // source columns by the raw aspect names. When no localized text exists, the raw name
            // stays.
            foreach (DataRow row in dt.Rows)
            {
                string itemName = row.FieldI<string>("ItemName");
                row.SetFieldI("ItemName", LocObjectStoreProvider.GetLocAttributeText("IFSRatingSuche", itemName) ?? itemName);
            }
            foreach (DataRow row in dtLetter.Rows)
            {
                string itemName = row.FieldI<string>("ItemName");
                row.SetFieldI("ItemName", LocObjectStoreProvider.GetLocAttributeText("IFSRatingSuche", itemName) ?? itemName);
            }
        }

        public void GetActivityDetailForProdukt(Guid fkProduktstamm, bool showStores)
        {
            // showStores is sent as "1" or "0" after the product id and the person id.
            FillDaten(DataTableNameActivityDetails, new[] { fkProduktstamm.ToString(), _pkPerson.ToString(), showStores ? "1" : "0" });
        }

        public void RefreshDenormData(Guid? pkPersonUi = null)
        {
            IDataAccessLayerBase.ProzedurParameterCollection param = new IDataAccessLayerBase.ProzedurParameterCollection();
            param.Add("@FK_Person",pkPersonUi);
            ExecuteProcedurNonQuery("eCert_IFS_DashboardDenorm@Upd", "", param);
        }
    }
}
