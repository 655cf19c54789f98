/*
 * Loads WSClientLogging rows into DsDaten, replacing earlier contents through clear and merge. It
 * writes the WSClientLogging table back inside a transaction that is rolled back if the update or
 * the commit throws.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class WSClientLogging : eCDataLib, IDataLib
    {
        public void GetDaten(string[] param)
        {
            DataSet hilfsDs = new DataSet();
            try
            {
                IDataAccessObject dao = getDataAccessObject("WSClientLogging");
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
            IDataAccessObject dao = getDataAccessObject("WSClientLogging", true);
            try
            {
                BeginnTran();
                // The table is looked up by name, so the loaded table must be named
                // WSClientLogging.
                dao.Update(DsDaten.Tables["WSClientLogging"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
    }
}
