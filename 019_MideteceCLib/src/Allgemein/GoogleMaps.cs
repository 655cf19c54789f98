/*
 * Holds the "AdressArt" helper data as metadata: GetHilfsDaten loads it with the StDeletedRow.Show
 * option, and it is merged into a new DataSet kept in a static field shared by all instances. The
 * IDataLib load and update members are empty, and the setters of the interface's data properties
 * discard their values.
 */
using ValnoVio.eCInterfaces;
using System.Data;

namespace Midetec.eCLib.Allgemein
{
    public class GoogleMaps : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        public GoogleMaps() { }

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
            _ds.Merge(GetHilfsDaten("AdressArt", eCDataLib.StDeletedRow.Show));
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
