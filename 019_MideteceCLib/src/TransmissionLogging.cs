/*
 * Loads transmission log rows into DsDaten through one of two data access objects and writes the
 * TransmissionLogging table back inside a transaction. Both loads put the result into a fresh
 * helper DataSet first, then empty DsDaten and merge the helper in, so each call replaces what an
 * earlier call loaded. If the update or commit throws, the transaction is rolled back before the
 * exception is rethrown.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class TransmissionLogging : eCDataLib, IDataLib
    {

        public void GetDaten(string[] param)
        {
            DataSet hilfsDs = new DataSet();
            try
            {
                IDataAccessObject dao = getDataAccessObject("TransmissionsLogging");
                hilfsDs.Tables.Add(dao.GetDaten(param));
                // Clear drops the rows of every table in DsDaten but keeps the tables; Merge then
                // fills matching tables and adds any new ones.
                DsDaten.Clear();
                DsDaten.Merge(hilfsDs);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same flow as GetDaten, but through the WSTransmissionLogging data access object.
        /// </summary>
        public void GetTransmissionsDaten(string[] param)
        {
            DataSet hilfsDs = new DataSet();
            try
            {
                IDataAccessObject dao = getDataAccessObject("WSTransmissionLogging");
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
            IDataAccessObject dao = getDataAccessObject("TransmissionsLogging", true);
            try
            {
                BeginnTran();
                // Update reads the table by the name TransmissionLogging, so the loaded table must
                // carry that name.
                dao.Update(DsDaten.Tables["TransmissionLogging"]);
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
