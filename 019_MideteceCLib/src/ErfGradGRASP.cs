/*
 * Wraps one table, ErfGradGRASP, in the data set DsDaten: GetDaten loads it through addDsTable
 * keyed by the pk_KonZertSammelAuftrag value as a string, and DtErfGradGRASP reads it back;
 * GetMetaDaten only installs an empty metadata set.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    class ErfGradGrasp
    {
    }

    public class ErfGradGRASP : eCDataLib, IDataLib
    {
        #region _DsMeta-Slot
        /// <summary>
        /// Static, so the metadata set is shared by every instance of ErfGradGRASP.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
        #endregion

        #region virtuelle Überschreibungen
        public override void GetMetaDaten()
        {
            var ds = this.DsMeta = new DataSet();
        }
        #endregion

        #region Tabellenvariablen
        public const string _ErfGradGRASP = "ErfGradGRASP";
        #endregion

        public DataTable DtErfGradGRASP
        {
            get { return DsDaten.Tables[_ErfGradGRASP]; }
        }

        void IDataLib.GetDaten(string[] param)
        {
        }

        public void GetDaten(Guid pk_KonZertSammelAuftrag)
        {
            var dt = addDsTable(_ErfGradGRASP, pk_KonZertSammelAuftrag.ToString());
        }

        public void Update()
        {

        }
    }
}
