/*
 * Membership report screen with no metadata of its own: GetMetaDaten only resets the shared
 * metadata set. GetDaten registers four working tables through addDsTable, and Update writes
 * nothing.
 */
using System;
using System.Data;

using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class AuswertungMembership : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance shares one metadata DataSet.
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
            DataSet DsAll = DsMeta;

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            try
            {
                // Each table is registered by name with a null second argument; what addDsTable
                // does with that argument is decided in the base class.
                addDsTable("AuswertungMembershipMembership", null);
                addDsTable("AuswertungMembershipDues", null);
                addDsTable("AuswertungMembershipCategories", null);
                addDsTable("AuswertungMembershipActions", null);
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
