/*
 * Search list for MasterCL records: GetDaten empties DsDaten and fills it with the MasterCLSuche
 * result for param, and Update writes nothing back.
 */
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    #region OO.eCLib.MasterCLSuche

    public class MasterCLSuche : eCDataLib, IDataLib
    {
        #region Deklarationen

        /// <summary>
        /// Static, so all MasterCLSuche instances share one meta DataSet, which GetMetaDaten
        /// replaces with an empty one.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            set { _dsMeta = value; }
            get { return _dsMeta; }
        }

        #endregion Deklarationen

        #region Construction

        public MasterCLSuche()
        {
        }

        #endregion Construction

        #region Interface IDataLib

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
        }

        public void GetDaten(string[] param)
        {
            DsDaten.Clear();
            DsDaten.Merge(FillDatenTable("MasterCLSuche", param));
        }

        #endregion Interface IDataLib

        #region IDataLib Members

        public void Update()
        {
        }

        #endregion
    }
    #endregion OO.eCLib.MasterCLSuche
}
