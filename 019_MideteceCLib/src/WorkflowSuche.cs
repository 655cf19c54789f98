/*
 * Reads workflow search results and stores them in DsDaten under the name WorkflowSuche. Update
 * does nothing, so this data is only read.
 */
using System.Diagnostics.CodeAnalysis;
using ValnoVio.eCInterfaces;
using System.Data;
using BusinessLayerBase;
using IDataAccessLayerBase;
using Midetec.ActiveDirectoryAccess;

namespace Midetec.eCLib
{
    public class WorkflowSuche : eCDataLib, IDataLib
    {
		static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return WorkflowSuche._dsMeta; }
            set { WorkflowSuche._dsMeta = value; }
        }

        public WorkflowSuche()
            : base() { }

        public override void GetMetaDaten()
        {
            DataSet dsMeta = DsMeta = new DataSet();
        }

        public void GetDaten(string[] param)
        {
            IDataAccessObject oDao = getDataAccessObject("Workflow");
            DataTable dt = oDao.GetDatenSuche(param);
            // Renaming keeps the search result apart from a table named Workflow.
            dt.TableName = "WorkflowSuche";
            this.addDsTable(dt);
        }

		/// <summary>
		/// With no argument, the search gets a one-element array holding null.
		/// </summary>
		public void GetDaten( string filterText=null )
		{
			GetDaten( new string[] { filterText } );
		}

        public void Update()
		{
        }
    }
}
