/*
 * Loads the document printer settings for a parameter set into DsDaten, clearing its rows and
 * merging in the metadata. Update writes the first table of DsDaten back inside a transaction that
 * rolls back and rethrows on failure. The metadata set has no tables and sits in a static field
 * shared by all instances.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using DataAccessLayerBase;

namespace Midetec.eCLib
{    
    public class DocumentPrinterSettings : eCDataLib, IDataLib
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
        
        public DocumentPrinterSettings()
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
                IDataAccessObject dao = getDataAccessObject("DocumentPrinterSettings");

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
            IDataAccessObject dao = getDataAccessObject("DocumentPrinterSettings", true);
            try
            { 
                BeginnTran();
                // Index 0 is the DocumentPrinterSettings table only when GetDaten loaded into a
                // set that had no tables before.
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
