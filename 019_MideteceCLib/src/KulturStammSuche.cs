/*
 * Runs a filtered KulturStamm search and keeps the result in DsDaten next to the lookup tables for
 * its filter fields, held in a static meta set shared by all instances. The array form of GetDaten
 * from IDataLib throws NotSupportedException, so callers use the typed overload.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Midetec.eCLib
{
    public class KulturStammSuche : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
            ds.Tables.Add(GetHilfsDatenLeer("Kulturkategorie", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDatenLeer("KulturAusgabe", StDeletedRow.Show));
            // Renamed so that it appears in the meta set as hilWebKategorie.
            DataTable dt = GetHilfsDatenLeer("WZ_KulturStammKategorie", StDeletedRow.Show);
            dt.TableName = "hilWebKategorie";
            ds.Tables.Add(dt);


        }
        void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param)
        {
            throw new NotSupportedException("");
        }


        /// <summary>
        /// A null deleted passes null, while true and false pass "1" and "0". The int keys go as
        /// text, so fk_WebKategorie 3 becomes "3".
        /// </summary>
        public void GetDaten(string code, string produktName, int fk_Kulturkategorie, int fk_AusgabeKategorie, bool? deleted, int fk_WebKategorie)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("KulturStammSuche");
            string del = null;

            if (deleted != null)
                del = ((bool)deleted) ? "1" : "0";

            DataTable dt = addDsTable("KulturStammSuche", new string[] { code, produktName, fk_Kulturkategorie.ToString(), fk_AusgabeKategorie.ToString(), del, fk_WebKategorie.ToString() });
            DsDaten.Merge(DsMetaDaten);
        }


        public void Update()
        {
        }



    }
}
