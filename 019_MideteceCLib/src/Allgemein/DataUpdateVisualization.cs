/*
 * Supplies a data class whose metadata is an empty DataSet, kept in one static field that every
 * instance shares through the overridden _DsMeta property. Its IDataLib load and update members do
 * nothing. The interface's data properties only read the base class's DsDaten and DsMetaDaten, and
 * assignments to them are dropped.
 */
using ValnoVio.eCInterfaces;
using System.Data;

namespace Midetec.eCLib.Allgemein
{
    public class DataUpdateVisualization : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        public DataUpdateVisualization() { }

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

        public override void GetMetaDaten()
        {
            DataSet _ds = new DataSet();

            DsMeta = _ds;
        }

        void IDataLib.GetDaten(string[] param)
        {
        }

        void IDataLib.Update()
        {
        }

        DataSet IDataLib.DsDaten
        {
            get
            {
                return DsDaten;
            }
            set
            {
                
            }
        }

        DataSet IDataLib.DsMetaDaten
        {
            get
            {
                return DsMetaDaten;
            }
            set
            {
               
            }
        }
    }
}
