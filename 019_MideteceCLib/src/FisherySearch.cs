/*
 * Provides search data for fisheries. GetMetaDaten loads the lookup tables: regions, gear types,
 * status lists, persons, culture strains, assessment stages and reference-number codes. The search
 * methods clear DsDaten, fill it with results and then merge those lookups back in, so a view
 * bound to DsDaten finds results and lists in one DataSet. Filter instances can also be run
 * through GetDatenSuchePaSelf, whose result table is added to DsDaten.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System.Windows.Forms;
using Midetec.eCLib.Filters;

namespace Midetec.eCLib
{
    public class FisherySearch : eCDataLib, IDataLib
    {
        #region Parameters
        public static String OBJEKT = "Fishery";
        public static String TABLENAME = "FisherySearch";
        public static String TABLENAMEPA = "FisherySearchPA";
        public static String TABLENAMEFisheryAssessmentTypeStage = "FisheryAssessmentTypeStage";
        public static String TABLENAMEKulturStammSuche = "KulturStammSuche";
        public static string TABLENAMEPersonSuche = "PersonSuche";
        public static string TABLENAMEBioStatus = "BioStatus";
        #endregion

        #region Properties

        #region SearchProperty:

        public DataTable DtFisherySearchPa
        {
            get { return DsDaten.Tables[TABLENAMEPA]; }
        }

        public DataTable DtFisheryAssessmentTypeStage
        {
            get { return DsMetaDaten.Tables[TABLENAMEFisheryAssessmentTypeStage]; }
        }

        public DataTable DtKulturStammSuche
        {
            get { return this.DsMetaDaten.Tables[TABLENAMEKulturStammSuche]; }
        }
        public DataTable DtPersonSuche
        {
            get { return DsMetaDaten.Tables[TABLENAMEPersonSuche]; }
        }
        public DataTable DtBioStatus
        {
            // Reads the status table under the name with the "hil" prefix, not the plain
            // TABLENAMEBioStatus added by GetMetaDaten.
            get { return DsMetaDaten.Tables["hil" + TABLENAMEBioStatus]; }
        }

        #endregion
        #endregion

        private static DataSet _dsMeta;


        protected override System.Data.DataSet _DsMeta
        {
            get { return FisherySearch._dsMeta; }
            set { FisherySearch._dsMeta = value; }
        }

        #region Costructors

        /// <summary>
        /// Constructor for usage of all operations
        /// </summary>
        public FisherySearch()
            : base()
        {
        }

        /// <summary>
        /// Constructor for initialising the dataset
        /// </summary>
        /// <param name="daten">DataSet to be initialised</param>
        public FisherySearch(DataSet daten) : this()
        {
            this.Daten = daten;
        }

        #endregion

        #region MetaDaten:
        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            DataSet ds = this.DsMeta;
            try
            {

                // Region and status lists keep deleted entries visible, while gear types hide
                // them.
                ds.Tables.Add(this.GetHilfsDatenLeer("FisheryRegion",
                                            StDeletedRow.Show));
                ds.Tables.Add(this.GetHilfsDatenLeer("FisheryGearType",
                                            StDeletedRow.Hide));
                ds.Tables.Add(this.GetHilfsDatenLeer("CFHKonZertStatus",
                                            StDeletedRow.Show));
                DataTable dbio = this.GetKonZertStatusAlle(TABLENAMEBioStatus);
                ds.Tables.Add(dbio);

                IDataAccessObject loa = this.getDataAccessObject(TABLENAMEPersonSuche);
                // The arguments are passed to the person search exactly as shown, including a
                // trailing null.
                ds.Tables.Add(loa.GetDaten(new string[] { "", "65", "false", "false", "1", null }));

                IDataAccessObject loakst = this.getDataAccessObject(TABLENAMEKulturStammSuche);
                ds.Tables.Add(loakst.GetDaten(new string[] { null, null, "0", "0", "0" }));

                IDataAccessObject locta = this.getDataAccessObject(TABLENAMEFisheryAssessmentTypeStage);
                ds.Tables.Add(locta.GetDatenSuche(new string[] { }));

                ds.Tables.Add(this.loadKST());

            }
            catch (Exception ex)
            {
                throw ex;
            }


        }


        #endregion

        #region IDataLib Member

        // <summary>
        /// GetDaten für dieses Lib
        /// </summary>
        public void GetDaten(string[] param)
        {
            // A short array is padded to thirteen slots from its first two values, so at least two
            // values are required or the copy fails. For example, {"A","B"} becomes {"A","B", null
            // × 11}.
            if (param.Length < 3)
                param = new string[] { param[0], param[1], null, null, null, null, null, null, null, null, null, null, null };

            for (int i = 0; i < param.Length; i++)
            {
                Guid empty = Guid.Empty;
                // Treats the empty Guid, "0", "" and "null" as "no criterion". For example,
                // {"x","0",""} becomes {"x",null,null} before the fill.
                if (empty.ToString().Equals(param[i]) || "0".Equals(param[i]) || "".Equals(param[i]) || "null".Equals(param[i]))
                    param[i] = null;
            }
            // DsDaten is cleared first so that results of an earlier search do not mix with the
            // new ones. The metadata is merged back afterwards.
            this.DsDaten.Clear();
            this.FillDaten(TABLENAME, param);
            this.DsDaten.Merge(this.DsMetaDaten);
        }

        public void GetDatenSuche(string[] param)
        {
            // The search goes through the "Dummy" data access object with the caller's parameters
            // passed unchanged.
            IDataAccessObject loaei = this.getDataAccessObject("Dummy");
            this.DsDaten.Clear();

            DataTable dt = loaei.GetDaten(param);

            this.DsDaten.Merge(dt);
            this.DsDaten.Merge(this.DsMetaDaten);
        }
        /// <summary>
        /// The search is read-only, so saving does nothing.
        /// </summary>
        public void Update()
        {
        }

        #endregion
        /// <summary>
        /// Loads Lists of Containing Nature Referencenumbers(Kst) used by the Search in FisherySearch
        /// </summary>
        private DataTable loadKST()
        {
            // Which number type to list is read from the setting FSCKSTCodeFK_Nummerart.
            DataTable dt = this.getDataAccessObject("AlleNummernZuArt").GetDaten(new string[] { this.LoadEinstellung("FSCKSTCodeFK_Nummerart") });
            dt.TableName = "hilCodeKST";
            // The nothing-selected row is added only when there is a real choice. With one code
            // the list stays at one row, and with three codes it becomes four.
            if (dt.Rows.Count > 1)
            {
                InsertRowForNothingSelected(dt);
                // Accepting the changes stops the added blank row from counting as a pending
                // change.
                dt.AcceptChanges();
            }
            return dt;
        }

        

        public DataTable GetDatenSuchePaSelf(FilterInstance instance,bool init)
        {
            // The result of the filter instance is registered in DsDaten and also returned to the
            // caller.
            return addDsTable(new FilterData().ExecInstance(instance, init));
        }
    }
}
