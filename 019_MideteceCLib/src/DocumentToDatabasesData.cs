/*
 * Loads the DocumentToDatabasesData rows into DsDaten next to the meta tables. Its static meta set
 * is reset to an empty DataSet by GetMetaDaten, so DsDaten ends up with only the loaded table and
 * whatever DsMetaDaten holds.
 */
using System;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class DocumentToDatabasesData : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        public DocumentToDatabasesData()
        { 
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            
       
        }
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            IDataAccessObject daoRoles = getDataAccessObject("DocumentToDatabasesData");

            // The table name is passed along with the parameters, unlike the one-argument GetDaten
            // calls in the other files.
            ds.Tables.Add(daoRoles.GetDaten(param,"DocumentToDatabasesData"));
                
            DsDaten.Clear();
            DsDaten.Merge(ds);

            DsDaten.Merge(DsMetaDaten);
           
        } 
        public void Update()
        {
            IDataAccessObject daoNameIDVrsn = getDataAccessObject("DocumentToDatabasesData");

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
