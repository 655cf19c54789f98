/*
 * Loads a collective print job and its parameters into DsDaten along with the metadata. The two
 * tables come from separate data access objects with the same parameters, and no relation links
 * them. Update saves only the first table of DsDaten inside a transaction, rolling back and
 * rethrowing on failure.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using DataAccessLayerBase;

namespace Midetec.eCLib
{    
    public class DruckSammelauftrag : eCDataLib, IDataLib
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
        
        public DruckSammelauftrag()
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
                IDataAccessObject dao = getDataAccessObject("DruckSammelauftrag");
                IDataAccessObject daoDruckSammelauftragParameter = getDataAccessObject("DruckSammelauftragParameter");

                ds.Tables.Add(dao.GetDaten(param));
                ds.Tables.Add(daoDruckSammelauftragParameter.GetDaten(param));          
                // Clear removes rows but keeps the tables, so a reload replaces the earlier job's
                // rows instead of adding to them.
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
            IDataAccessObject dao = getDataAccessObject("DruckSammelauftrag",true);
            try
            {
                BeginnTran();
                // After GetDaten on a set without tables, index 0 is the DruckSammelauftrag table;
                // the parameter table is not written back.
                dao.Update(DsDaten.Tables[0]);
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
