/*
 * Loads and saves a list of outgoing posts through a data access object and uses no lookup tables.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using DataAccessLayerBase;
using Midetec.eCDal;

namespace Midetec.eCLib
{
    /// <summary>
    /// Zusammenfassung für PostausgangNichtEingelesen.
    /// </summary>
    public class PostausgangNichtEingelesen : eCDataLib, IDataLib
    {
        static DataSet _dsMeta;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
        
        /// <summary>
        /// Created on the first GetDaten call and reused by later ones.
        /// </summary>
        private IDataAccessObject objPostausgangNichtEingelesen1 = null;

        public PostausgangNichtEingelesen()
        {
        }

        public override void GetMetaDaten()
        {
            // No lookup tables: the meta set stays empty.
            DsMeta = new DataSet();
        }

        public void GetDaten(string[] param)
        {
            DataSet dst = new DataSet();

            if (objPostausgangNichtEingelesen1 == null)
                objPostausgangNichtEingelesen1 = getDataAccessObject("PostausgangNichtEingelesen");
            dst.Tables.Add(objPostausgangNichtEingelesen1.GetDaten(param));

            // Reset removes the previous tables and schema, so the result replaces DsDaten instead
            // of merging into old tables.
            DsDaten.Reset();
            DsDaten.Merge(dst);
        }

        public void Update()
        {
            // Writes the first table with a new access object and no transaction.
            IDataAccessObject dao = getDataAccessObject("PostausgangNichtEingelesen");
            try
            {
                dao.Update(DsDaten.Tables[0]);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
