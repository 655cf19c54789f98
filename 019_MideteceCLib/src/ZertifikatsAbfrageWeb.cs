/*
 * Serves a certificate query whose Update method is empty, so nothing is written back.
 * GetMetaDaten builds three empty category lookup tables and a KDL list. GetDaten and
 * GetDatenSuche replace the rows in DsDaten with the results of the ZertifikatsAbfrageWeb data
 * object and then merge in the meta tables. Init resets DsDaten to the meta tables alone.
 */
using System;
using IDataAccessLayerBase;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    #region eine handgeschriebene IDataLib

    public class ZertifikatsAbfrageWeb : eCDataLib, IDataLib
    {
        #region class specifics

        private static DataSet _dsMeta;

        /// <summary>
        /// Name of the data access object; the KDL list comes from OBJEKT + "KDL".
        /// </summary>
        public static string OBJEKT = "ZertifikatsAbfrageWeb";

        /// <summary>
        /// The group codes are meant to follow KDL_ROW_FILTER, e.g. KDL_ROW_FILTER + GRUPPE_LW
        /// gives "FK_ST=3046041 AND FK_Gruppe=61".
        /// </summary>
        public static string GRUPPE_LW = "61";
        public static string GRUPPE_VA = "75";


        public static string KDL_ROW_FILTER = "FK_ST=3046041 AND FK_Gruppe=";


        public ZertifikatsAbfrageWeb() : base()
        {
        }

        protected override DataSet _DsMeta
        {
            get
            {
                return ZertifikatsAbfrageWeb._dsMeta;
            }
            set
            {
                ZertifikatsAbfrageWeb._dsMeta = value;
            }
        }

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            DataSet dst = this.DsMeta;

            try
            {
                dst.Tables.Add(this.GetHilfsDatenLeer("WZ_KulturStammKategorie", StDeletedRow.Show));
                dst.Tables.Add(this.GetHilfsDatenLeer("WZ_TierStammKategorie", StDeletedRow.Show));
                dst.Tables.Add(this.GetHilfsDatenLeer("WZ_ProduktStammKategorie", StDeletedRow.Show));

                IDataAccessObject getter = this.getDataAccessObject(OBJEKT + "KDL");
                dst.Tables.Add(getter.GetDaten());

            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void GetDaten(string[] param)
        {
            IDataAccessObject data = getDataAccessObject(OBJEKT);
            // Rows from the last query are cleared first, so results of two calls are not mixed.
            this.DsDaten.Clear();

            DataTable dt = data.GetDaten(param);

            this.DsDaten.Merge(dt);

            this.DsDaten.Merge(DsMetaDaten);
        }

        public void GetDatenSuche(string[] param)
        {
            IDataAccessObject data = getDataAccessObject(OBJEKT);
            this.DsDaten.Clear();

            DataTable dt = data.GetDatenSuche(param);

            this.DsDaten.Merge(dt);

            this.DsDaten.Merge(DsMetaDaten);

        }

        public void Update()
        {
        }

        public void Init()
        {
            DsDaten.Clear();
            DsDaten.Merge(DsMetaDaten);
        }

        #endregion class specifics
    }

    #endregion eine handgeschriebene IDataLib

}
