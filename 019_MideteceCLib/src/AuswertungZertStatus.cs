/*
 * Loads lookup tables for a certificate-status evaluation (seasons, certifiers, services, groups
 * and an empty status table) into a metadata DataSet, and loads the evaluation rows into DsDaten
 * through a data access object. GetMetaDaten builds the lookup set; GetDaten clears DsDaten,
 * merges the query result and then merges DsMetaDaten back in. The metadata sits in a static
 * field, so every instance of this class shares it.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;


namespace Midetec.eCLib
{
    #region "AuswertungZertStatus"

    public class AuswertungZertStatus : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so a GetMetaDaten call on any instance replaces the metadata seen by all
        /// instances.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public AuswertungZertStatus()
            : base()
        {


        }



        public override void GetMetaDaten()
        {

            DsMeta = new DataSet();
            DataSet ldsMeta = DsMeta;

            try
            {
                DataTable ldtKonZertSaisonen = GetKonZertSaison(new string[] { "KonZertSaisonen" });
                ldtKonZertSaisonen.TableName = "hilKonZertSaisonen";
                ldsMeta.Tables.Add(ldtKonZertSaisonen);

                IDataAccessObject ldao = getDataAccessObject("AlleZertifizierer");

                DataTable ldtZertifizierer = ldao.GetDatenSuche(new string[] { "true" });
                ldtZertifizierer.TableName = "hilZertifizierer";
                ldsMeta.Tables.Add(ldtZertifizierer);


                DataTable ldtKonZertDienstleistungen = GetAlleKonZertDienstleistungen("Dienstleistung");
                ldsMeta.Tables.Add(ldtKonZertDienstleistungen);


                ldsMeta.Tables.Add(GetGruppen("0", "Gruppe", false, false, false));

                ldsMeta.Tables.Add(GetHilfsDatenLeer("ZertStatus", StDeletedRow.Show));


                // Puts the metadata into DsDaten too, so the lookup tables are available alongside
                // the data rows.
                DsDaten.Merge(DsMetaDaten);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public void GetDaten(string[] param)
        {
            DataSet ldsDaten = new DataSet();

            try
            {
                // DataSet.Clear removes rows but keeps tables, so rows from an earlier call don't
                // stay mixed with this result.
                DsDaten.Clear();

                IDataAccessObject ldao = getDataAccessObject("AuswertungZertStatus");
                DsDaten.Merge(ldao.GetDaten(param));


                // The Clear above also emptied any tables merged earlier from DsMetaDaten, so it
                // is merged again after the query rows.
                DsDaten.Merge(DsMetaDaten);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {

        }



    }

    #endregion





}
