/*
 * Loads assessment rows through a data-access object looked up by the name in OBJEKT, and builds
 * the lookup tables shown with them. GetMetaDaten fills a new metadata set with three lookup
 * tables. GetDaten and GetDatenSuche both clear the working set, merge the table returned for the
 * given parameters and then merge DsMetaDaten, so the lookups travel with the rows. Update has an
 * empty body.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System.Windows.Forms;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class Assessment : eCDataLib, IDataLib
    {
        public static string OBJEKT = "Assessment";

        /// <summary>
        /// Static, so the metadata built by GetMetaDaten is shared by every Assessment instance;
        /// _DsMeta exposes it to the base class.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public Assessment()
        {
        }
        /// <summary>
        /// Meta Daten erzeugen
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;
            try
            {
                dsMeta.Tables.Add(GetHilfsDaten("Kontrollergebnis", StDeletedRow.Show));
                dsMeta.Tables.Add(GetHilfsDaten("CFHWorkflowStatus", StDeletedRow.Show));
                dsMeta.Tables.Add(GetHilfsDaten("CFHWorkflowProcess", StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {

            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(OBJEKT);
            // Clearing first means a second call replaces the earlier rows instead of adding to
            // them.
            DsDaten.Clear();
            DataTable dt = dao.GetDaten(param);
            DsDaten.Merge(dt);
            DsDaten.Merge(DsMetaDaten);
        }

        public void GetDatenSuche(string[] param)
        {

            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(OBJEKT);
            DsDaten.Clear();
            DataTable dt = dao.GetDaten(param);
            DsDaten.Merge(dt);
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Datenupdates
        /// </summary>
        public void Update()
        {
        }


    }
}
