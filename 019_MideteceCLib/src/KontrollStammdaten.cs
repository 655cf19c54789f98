/*
 * Loads the meta data for a control: GetMetaDaten puts one help table, keyed "Codeeingabe", into a
 * DataSet held in a static field. GetDaten and Update follow the same load-and-save pattern as the
 * other data classes, merging DsMetaDaten into DsDaten and wrapping the save in a transaction.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.Windows.Forms;
using ValnoVio.Shared;

namespace Midetec.eCLib
{
    public class KontrollStammdaten : eCDataLib, IDataLib
    {

        /// <summary>
        /// Static, so every KontrollStammdaten instance sees the same meta data; the _DsMeta
        /// override below hands this field to the base class.
        /// </summary>
        private static DataSet _dsMeta;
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

        public KontrollStammdaten() { }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {
                ds.Tables.Add(GetControlHilfsDaten("Codeeingabe"));
            }
            catch(Exception e)
            {
                throw e;
            }
        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();

            
            try
            {
                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void Update()
        {
            try
            {
                BeginnTran();


                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }
    }
}
