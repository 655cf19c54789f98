/*
 * Loads and saves the "TransmissionGeneratorData" table. GetDaten fetches it with the given
 * parameters into a new data set, then replaces DsDaten's contents with it. Update writes the
 * table back inside a transaction and rolls back and rethrows on failure. Update reads the table
 * by name from DsDaten, so GetDaten has to have run first.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using BusinessLayerBase;

namespace Midetec.eCLib.WebInterface
{
    public class TransmissionGeneratorData : eCDataLib, IDataLib
    {
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject objDAL = getDataAccessObject("TransmissionGeneratorData");
                ds.Tables.Add(objDAL.GetDaten(param));
                
                // Clearing before Merge drops the rows of an earlier load, so only the current
                // result remains.
                this.DsDaten.Clear();
                this.DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dal = this.getDataAccessObject("TransmissionGeneratorData", true);

            try
            {
                this.BeginnTran();
                dal.Update(this.DsDaten.Tables["TransmissionGeneratorData"]);
                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
    }    
}
