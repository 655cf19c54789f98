/*
 * Holds no data of its own: GetMetaDaten only sets an empty metadata set, kept in a static field
 * shared by all instances, and GetDaten and Update do nothing.
 */
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using DataAccessLayerBase;

namespace Midetec.eCLib
{
    public class DocumenteControl : eCDataLib, IDataLib
    {
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }

        public DocumenteControl()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            
        }

        public void GetDaten(string[] param)
        {

        }

        public void Update()
        {
        }
    }
}
