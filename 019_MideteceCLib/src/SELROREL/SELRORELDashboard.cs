/*
 * Gives the dashboard a class-wide meta DataSet; GetMetaDaten replaces it with a new, empty
 * DataSet and adds no tables.
 */
using System.Data;
using System.Data.SqlClient;
using ValnoVio.eCInterfaces;
using BusinessLayerBase;
using IDataAccessLayerBase;
namespace Midetec.eCLib.SELROREL
{
    public class SELRORELDashboard : eCDataLib
    {
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get => SELRORELDashboard._dsMeta;
            set => SELRORELDashboard._dsMeta = value;
        }
        public override void GetMetaDaten()
        {
            var ds = DsMeta = new DataSet();
        }
    }
}
