/*
 * Loads the document templates for a parameter set into DsDaten, clearing its rows and merging in
 * the metadata. Update saves them again in a transaction that rolls back and rethrows on failure.
 * The metadata set it builds has no tables.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using DataAccessLayerBase;

namespace Midetec.eCLib
{
    public class Documentvorlage : eCDataLib, IDataLib
    {
        static DataSet _dsMeta;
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

        public Documentvorlage()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsmeta = DsMeta;
            try
            {
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public  void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            
            try
            {
                IDataAccessObject dao = getDataAccessObject("Documentvorlage");
                
                ds.Tables.Add(dao.GetDaten(param));
                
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
            IDataAccessObject daoDokkommand = getDataAccessObject("Documentvorlage");

            try
            {
                BeginnTran();
                // The table is looked up by name, so the Documentvorlage table is found whatever
                // its position in DsDaten. If no table of that name is loaded, the indexer returns
                // null and that null is what gets passed to Update.
                daoDokkommand.Update(DsDaten.Tables["Documentvorlage"]);                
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
