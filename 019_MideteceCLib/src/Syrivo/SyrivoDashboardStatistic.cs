/*
 * Gathers the data for a person's dashboard in the inherited Daten set. The constructor loads the
 * service, inspection and sanction tables, picks a service key from the service table, and adds a
 * copy of the open self-assessment table. CalculateStatisticData runs the score recalculation
 * procedure; when called with init, it runs only if a setting allows it. GetAllStatisticData then
 * loads the two score tables for one service and fills a display date range column in each
 * inspection row.
 */
using System;
using System.Data;
using System.ServiceModel;
using Midetec.Core.Data;
using Midetec.eCLib.SelfAssessment;

namespace Midetec.eCLib.Syrivo
{
    public class SyrivoDashboardStatistic: eCDataLib
	{
        /// <summary>
        /// Each property looks up by name the table that FillDaten loaded into Daten.
        /// </summary>
        public DataTable DtKonZertDienstleistung { get { return Daten.Tables[DataTableNameDienstleistungen]; } }
        public DataTable DtInspections { get { return Daten.Tables[DataTableNameInspections]; } }
        public DataTable DtScorePerCategory2 { get { return Daten.Tables[DataTableNameGridScorePerCategory2]; } }
        public DataTable DtScorePerCategory1Spider { get { return Daten.Tables[DataTableNameSpiderScorePerCategory1]; } }
        public Guid PkKonZertDienstleistung { get; set; }
        public Guid FkPersonZentrale
        {
            get
            {
                return Daten.Tables[DataTableNameCommonData].FieldWithCheck<Guid>("FK_Person_Zentrale");
            }

        }

        /// <summary>
        /// Kept from the constructor so GetAllStatisticData can filter the score tables by the same
        /// person.
        /// </summary>
        private Guid pkPerson;
        private const string DataTableNameCommonData = "SYRIVO_DashboardCommonData";
        private const string DataTableNameDienstleistungen = "SYRIVO_DashboardKonZertDienstleistung";
        public const string DataTableNameSpiderScorePerCategory1 = "SYRIVO_DashboardSpiderScorePerCategory1";
        public const string DataTableNameGridScorePerCategory2 = "SYRIVO_DashboardGridScorePerCategory2";
        public const string DataTableNameInspections = "SYRIVO_DashboardInspections";
        public const string DataTableNameSanktionUndFristen = "SYRIVO_SanktionUndFristenManagement";

        public SyrivoDashboardStatistic(Guid pkPerson)
        {
            this.pkPerson = pkPerson;
            FillDaten(DataTableNameDienstleistungen, pkPerson);
            // Takes the service key from the service table unless one is already set.
            if (PkKonZertDienstleistung == Guid.Empty)
                PkKonZertDienstleistung = DtKonZertDienstleistung.FieldWithCheck<Guid>("PK_KonZertdienstleistung");
            FillDaten(DataTableNameInspections, pkPerson.ToString());
            FillDaten(DataTableNameSanktionUndFristen, pkPerson);
            var objSelfAssignment = new OffeneSelbstauskuenfte();
            objSelfAssignment.GetDaten(pkPerson);
            // Adds a copy rather than the other object's own table.
            this.addDsTable(objSelfAssignment.DtOffeneSelbstauskuenfte.Copy());
        }

        public bool DataCalculationLiveNecessary()
        {
            // Defaults to false when the setting is absent.
            bool calcDataOnLoadPageLive = LoadEinstellung<bool>("CalculateDashboardLive", false);
            return calcDataOnLoadPageLive;
        }

        /// <summary>
        /// With init true, the procedure runs only if CalculateDashboardLive is enabled; with init
        /// false it always runs. The current user's key is passed along with the person.
        /// </summary>
        public void CalculateStatisticData(bool init, Guid fkPerson)
        {
            if (init)
            {
                bool calcDataOnLoadPageLive = DataCalculationLiveNecessary();
                if (!calcDataOnLoadPageLive)
                    return;
            }
            IDataAccessLayerBase.ProzedurParameterCollection parameter = new IDataAccessLayerBase.ProzedurParameterCollection();
            parameter.Add("@FK_Person", fkPerson);
            parameter.Add("@FK_User", BusinessLayerBase.BusinessBaseObject.Ticket.User.PK_UserUI);
            ExecuteProcedurNonQuery("eCert_SYRIVO_DashboardScoreCalculation@Upd", "", parameter);
        }

        public void GetAllStatisticData(Guid pkKonZertDienstleistung)
        {
            // Stores the chosen service key, then loads both score tables for the stored person
            // and that service.
            PkKonZertDienstleistung = pkKonZertDienstleistung;
            FillDaten(DataTableNameSpiderScorePerCategory1, pkPerson.ToString(), pkKonZertDienstleistung.ToString());
            FillDaten(DataTableNameGridScorePerCategory2, pkPerson.ToString(), pkKonZertDienstleistung.ToString());
           
            foreach (DataRow kzd in Daten.Tables[DataTableNameInspections].Rows)
            {
                DateTime kontrolldatumVon = kzd.FieldI<DateTime>("KontrolldatumVon");
                DateTime kontrolldatumBis = kzd.FieldI<DateTime>("KontrolldatumBis");
                DateTime kontrolledatumReal = kzd.FieldI<DateTime>("DatumKontrolle");

                string kontrolldatumtext = "";
                // Builds the shown date. A missing start takes the actual inspection date. A start
                // equal to the end, or a missing end, gives one short date; otherwise it gives
                // "start - end". With no start and no actual date, the text stays empty.
                if (kontrolldatumVon == DateTime.MinValue && kontrolledatumReal != DateTime.MinValue)
                    kontrolldatumVon = kontrolledatumReal;
                if (kontrolldatumVon != DateTime.MinValue)
                {
                    if (kontrolldatumVon == kontrolldatumBis || kontrolldatumBis == DateTime.MinValue)
                        kontrolldatumtext = kontrolldatumVon.ToString("d");
                    else
                        kontrolldatumtext = $"{ kontrolldatumVon.ToString("d")} - { kontrolldatumBis.ToString("d")}";
                }
                kzd.SetFieldI("KontrolldatumZeitraum", kontrolldatumtext);
            }
        }
    }
}
