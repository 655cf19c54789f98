/*
 * Loads the contact persons of one person through addDsTable and saves the first table of DsDaten
 * inside a transaction. GetDaten takes either a one-element string array or the person key as a
 * Guid.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;
using System.Diagnostics;

namespace Midetec.eCLib
{
    public class AnsprechpartnerZuPerson : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public AnsprechpartnerZuPerson()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet dsMeta = DsMeta;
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
            // Debug.Fail acts only in builds with DEBUG defined; in other builds a wrong array
            // still goes on to addDsTable.
            if (param == null || param.Length != 1)
                Debug.Fail("Parameterangabe falsch: AnsprechpartnerZuPerson");

            addDsTable("AnsprechpartnerZuPerson", param);
        }

        public void GetDaten(Guid pkPerson)
        {
            GetDaten(new string[] { pkPerson.ToString() });
        }

        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("AnsprechpartnerZuPerson", true);
                BeginnTran();
                dao.Update(DsDaten.Tables[0]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                // throw; rethrows after the rollback and keeps the original stack trace.
                throw;
            }
        }
    }
}
