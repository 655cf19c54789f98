/*
 * Two data modules for samples. Proben loads sample search rows, a person's analysis orders and
 * the service results of one order. ProbenSuche loads the ProbeSuche table and a wider set of
 * lookup tables. Both classes save ProbeSuche through the Probe data access object in a
 * transaction that rolls back and rethrows on failure. Each class has its own static meta DataSet,
 * shared by all instances of that class.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// Datenmodul Proben
    /// </summary>
    public class Proben : eCDataLib, IDataLib
    {
        #region Field(s)
        private string TableTag = string.Empty;
        /// <summary>
        /// Static: one meta DataSet for all Proben instances, separate from the one in ProbenSuche.
        /// </summary>
        private static DataSet _dsMeta;

        #endregion Field(s)

        #region Constructor(s)

        #endregion Constructor(s)

        #region Property(s)

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #endregion Property(s)

        #region Methode(n)

        #region Methode(n) der Interfaces
        /// <summary>
        /// DsMeta is assigned before filling, so the tables are added straight into the shared set.
        /// The sample lookups are requested with deleted rows shown, the result lookup is built
        /// empty, and the number-range table is renamed hilNummernKreis.
        /// </summary>
        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();

            ds.Tables.Add(GetHilfsDaten("ProbenArt", true, StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("ProbenBehaelter", true, StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("ProbenGrund", true, StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("ProbenKategorie", true, StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDatenLeer("AnalyseServiceErgebnis", StDeletedRow.Show));
            ds.Tables.Add(GetAlleWaehrungen());

            DataTable dt = GetAlleNrKreisArt(3043325, false, false);
            dt.TableName = "hilNummernKreis";
            ds.Tables.Add(dt);
        }

        /// <summary>
        /// Loads the Probe data into ProbeSuche; the third argument is true only when not running
        /// as a web application.
        /// </summary>
        public void GetDaten(string[] param)
        {
            addDsTable("Probe", "ProbeSuche", !IDataAccessLayerBase.ApplicationSettings.IsWebApp, param);
        }

        /// <summary>
        /// Parameters go in the order person, sample, BezNr, order; a null pk_Probe is passed as a
        /// null string.
        /// </summary>
        public void GetDaten(System.Guid pk_Person, System.Guid? pk_Probe, string BezNr, System.Guid fk_KonZertSammelauftrag)
        {
            addDsTable("Probe", "ProbeSuche", !IDataAccessLayerBase.ApplicationSettings.IsWebApp, new string[] { pk_Person.ToString(), (pk_Probe == null ? null : ((Guid)pk_Probe).ToString()), BezNr, fk_KonZertSammelauftrag.ToString() });
        }
        /// <summary>
        /// Empty search text becomes null before the query. Service results then load for the first
        /// order found, or for Guid.Empty when the person has no orders.
        /// </summary>
        public void GetAnalyseAuftraegeZuPerson(System.Guid PK_Person, string Suche)
        {
            if (Suche==string.Empty)
                Suche = null;
            DataTable dt = addDsTable("AnalyseAuftragZuPerson", new string[] { PK_Person.ToString(), Suche });

            Guid pk_AusfrageService = Guid.Empty;
            if (dt.Rows.Count > 0)
                pk_AusfrageService = (Guid)dt.Rows[0]["PK_AnalyseAuftrag"];

            GetAnanalyseServicesZuAnalyseAuftrag(pk_AusfrageService);
        }

        public void GetAnanalyseServicesZuAnalyseAuftrag(Guid pk_AnalyseAuftrag)
        {
            addDsTable("AnalyseAuftragZuAnalysisServiceResult", new string[] { pk_AnalyseAuftrag.ToString() });
        }

        /// <summary>
        /// The deletion is saved at once without a transaction of its own; nothing happens when the
        /// table isn't loaded or has no row with that key.
        /// </summary>
        public void deleteAnalyseAuftrag(Guid pk_AnalyseAuftrag)
        {
            DataTable dt = DsDaten.Tables["AnalyseAuftragZuPerson"];
            if (dt != null)
            {
                DataRow dr = dt.Rows.Find(pk_AnalyseAuftrag);
                if (dr != null)
                {
                    dr.Delete();
                    getDataAccessObject("AnalyseAuftrag").Update(dt);
                }
            }

        }
        /// <summary>
        /// The flag is accepted before Delete so it becomes the row's original value, the only
        /// version a deleted row keeps; without AcceptChanges the deleted row would carry the old
        /// value. Update then saves every pending change in ProbeSuche, not only this deletion.
        /// </summary>
        public void DeleteProbe(Guid PK_Probe, bool IncludeRelatedServices)
        {
            DataRow DrProbe = DsDaten.Tables["ProbeSuche"].Rows.Find(PK_Probe);
            if (DrProbe != null)
            {
                DrProbe["IncludeRelatedServices"] = IncludeRelatedServices;
                DrProbe.AcceptChanges();
                DrProbe.Delete();
                Update();
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("Probe", true);

            try
            {
                BeginnTran();
                da.Update(DsDaten.Tables["ProbeSuche"]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        #endregion Methode(n) der Interfaces


        #endregion Methode(n)
    }

    /// <summary>
    /// dasDatenmodul ProbenSuche
    /// </summary>
    public class ProbenSuche : eCDataLib, IDataLib
    {

        #region Field(s)
        /// <summary>
        /// Static: one meta DataSet for all ProbenSuche instances, separate from the one in Proben.
        /// </summary>
        private static DataSet _dsMeta;

        #endregion Field(s)

        #region Constructor(s)

        #endregion Constructor(s)

        #region Property(s)

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #region MetaTabellen

        #endregion MetaTabellen

        #region Daten - Tabellen
        /// <summary>
        /// These read DsMeta, so GetMetaDaten must have loaded it; a missing table yields null.
        /// </summary>
        public DataTable DtProbenArt
        {
            get { return DsMeta.Tables["hilProbenArt"]; }
        }

        public DataTable DtProbenGrund
        {
            get { return DsMeta.Tables["hilProbenGrund"]; }
        }

        public DataTable DtProbenKategorie
        {
            get { return DsMeta.Tables["hilProbenKategorie"]; }
        }

        public DataTable DtProbeSuche
        {
            get { return DsDaten.Tables["ProbeSuche"]; }
        }
        #endregion Daten - Tabellen

        #endregion Property(s)

        #region Methode(n)

        #region Methode(n) der Interfaces
        /// <summary>
        /// Builds a local DataSet and assigns it to DsMeta only at the end, so the shared set is
        /// replaced whole rather than filled in place. It also adds project, location and three
        /// country tables, and gives the number-range table a nothing-selected row.
        /// </summary>
        public override void GetMetaDaten()
        {
            DataSet ds = new DataSet();

            ds.Tables.Add(GetHilfsDaten("ProbenArt", true, StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("ProbenBehaelter", true, StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("ProbenGrund", true, StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("ProbenKategorie", true, StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("ProbeProjekt", true, StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("ProbeStandort", true, StDeletedRow.Show));
            ds.Tables.Add(GetLaender(new object[] { "Laender", false, true}));
            ds.Tables.Add(GetLaender(new object[] { "LaenderLieferant", false, true }));
            ds.Tables.Add(GetLaender(new object[] { "LaenderProbenNehmer", false, true }));

            DataTable dt = GetAlleNrKreisArt(3043325, false, false);
            dt.TableName = "hilNummernKreis";
            InsertRowForNothingSelected(dt);
            ds.Tables.Add(dt);

            DsMeta = ds;

        }



        /// <summary>
        /// Unlike Proben.GetDaten, this passes the raw parameters straight to addDsTable under the
        /// ProbeSuche name.
        /// </summary>
        public void GetDaten(string[] param)
        {
            addDsTable("ProbeSuche", param);
        }

        /// <summary>
        /// Writes only ProbeSuche through the Probe data access object; a failure rolls back and is
        /// rethrown.
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("Probe", true);

            try
            {
                BeginnTran();
                da.Update(DsDaten.Tables["ProbeSuche"]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        #endregion Methode(n) der Interfaces


        #endregion Methode(n)
    }
}
