/*
 * Reads WSTransmissionSend rows into DsDaten and supplies the TransmissionStatus lookup; Update is
 * empty, so nothing is written back. Each GetDaten call clears DsDaten and merges the new result,
 * replacing what was loaded before.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;
using IBusinessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class WSTransmissionSend : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so the lookup DataSet is shared by every instance of this class.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet hilfsDs = DsMeta;
            try
            {
                hilfsDs.Tables.Add(GetHilfsDaten("TransmissionStatus", StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void GetDaten(string[] param)
        {
            DataSet hilfsDs = new DataSet();
            try
            {
                IDataAccessObject dao = getDataAccessObject("WSTransmissionSend");
                hilfsDs.Tables.Add(dao.GetDaten(param));
                DsDaten.Clear();
                DsDaten.Merge(hilfsDs);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void Update()
        {
        }
    }
}
