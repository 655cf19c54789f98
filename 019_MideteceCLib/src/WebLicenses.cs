/*
 * Loads web project licenses and their modules. GetMetaDaten builds the static meta data set from
 * the web project and module lists plus the ConformationState and ConformationStatus lookups.
 * GetDaten clears DsDaten and merges the AssignedWebLicenses and WebLicenses results for the same
 * arguments. Update does nothing.
 */
using System.Data;

using ValnoVio.eCInterfaces;
using BusinessLayerBase;

using IDAL = global::IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class WebLicenses : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance shares one meta data set.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region construction

        public WebLicenses()
        {
        }

        #endregion

        #region Class interface

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            IDAL.IDataAccessObject dao = getDataAccessObject("WebprojectLicenses");
            DataTable dt = dao.GetDaten();
            // Each table is renamed before it is added, since a DataSet rejects two tables with
            // the same name.
            dt.TableName = "hilWebproject";
            DsMeta.Tables.Add(dt);

            IDAL.IDataAccessObject daoModule = getDataAccessObject("ModuleZuWebproject");
            DataTable dtModule = daoModule.GetDaten();
            dtModule.TableName = "hilModule";
            DsMeta.Tables.Add(dtModule);

            DsMeta.Tables.Add(GetHilfsDaten("ConformationState", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("ConformationStatus", StDeletedRow.Show));
            
        }

        #region old
        public void GetDaten(string[] param)
        {
            DsDaten.Clear();
            IDAL.IDataAccessObject dao = getDataAccessObject("AssignedWebLicenses");
            IDAL.IDataAccessObject dao2 = getDataAccessObject("WebLicenses");
            // Both objects get the same arguments. If their results share a table name, Merge
            // combines them into one table.
            DsDaten.Merge(dao.GetDaten(param));
            DsDaten.Merge(dao2.GetDaten(param));

        }

        public void Update()
        {

        }
        #endregion


        #endregion
    }
}
