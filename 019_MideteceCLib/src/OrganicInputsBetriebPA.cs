/*
 * Holds the result of a search over organic inputs per farm. GetDatenSuchePaSelf runs a filter
 * instance through FilterData and adds the returned table to the data set;
 * DtOrganicInputsBetriebssuchePA reads it back by name. The IDataLib members GetDaten and Update
 * do nothing.
 */
using Midetec.Core;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.Data;
using Midetec.eCLib.Filters;

namespace Midetec.eCLib
{
    public class OrganicInputsBetriebPA : eCDataLib, IDataLib
    {
        public     const string _OrganicInputsBetriebssuchePA = "OrganicInputsBetriebssuchePA";
        
        static     DataSet      _dsMeta;
        /// <summary>
        /// Looked up by name; the DataTableCollection indexer yields null while no table of that
        /// name is present.
        /// </summary>
        public     DataTable    DtOrganicInputsBetriebssuchePA => DsDaten.Tables[_OrganicInputsBetriebssuchePA];

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        public static string OBJEKT_NAME = "OrganicInputsBetrieb";

        #region Constructors

        public OrganicInputsBetriebPA()
        {
        }
        #endregion

        #region Public Methods

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsM = DsMeta;
        }

        #region IDataLib Members
        public void GetDaten(string[] param)
        {

        }

        public void GetDatenSuchePaSelf(FilterInstance instance, bool init)
        {
            // The table from ExecInstance is passed to addDsTable as is; the effect of init is
            // decided inside ExecInstance.
            addDsTable(new FilterData().ExecInstance(instance, init));
        }

        public void Update()
        {
        }
        #endregion

        #endregion
    }
}
