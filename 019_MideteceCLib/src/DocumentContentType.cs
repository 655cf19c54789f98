/*
 * Loads the DocumentContentType rows into DsDaten next to the meta tables and writes edits back
 * inside a transaction. Update reads the table renamed "DocumentContentType" here, so GetDaten
 * must run first. New rows get negative keys from a counter set up at load time.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;

using System.Windows.Forms;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class DocumentContentType : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every DocumentContentType instance reads and writes one shared meta DataSet
        /// through _DsMeta.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {

            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public DocumentContentType()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            try
            {
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            IDataAccessObject dao = getDataAccessObject("DocumentContentTypeAll",true);

            {

                DataTable dtDCNT = dao.GetDaten(param);
                // The loaded table must have a PK_DocumentContentType column. Seed -1 and step -1
                // give rows added locally the keys -1, -2, -3 and so on, keeping them apart from
                // any non-negative keys that were loaded.
                dtDCNT.Columns["PK_DocumentContentType"].AutoIncrement = true;
                dtDCNT.Columns["PK_DocumentContentType"].AutoIncrementSeed = -1;
                dtDCNT.Columns["PK_DocumentContentType"].AutoIncrementStep = -1;
                // Renamed so that Update finds the table under this name.
                dtDCNT.TableName = "DocumentContentType";

                ds.Tables.Add(dtDCNT);

                // Clear empties the rows of every table but keeps the tables, so the merge below
                // refills them instead of mixing with an earlier load.
                DsDaten.Clear();
                DsDaten.Merge(ds);

                DsDaten.Merge(DsMetaDaten);

            }

            
        }          
        
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("DocumentContentType", true);
            
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables["DocumentContentType"]);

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
