/*
 * Loads Zone rows through the Zone data access object with the caller's parameters and saves the
 * first table back in a transaction; the meta set holds the Bergbauernzone lookup.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Stellt die Daten der Zone-DataLib dar.
    /// </summary>
    public class Zone : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public Zone()
            : base()
        {

        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
                // The lookup is loaded with StDeletedRow.Show and is shared through the static
                // meta set.
                ds.Tables.Add(GetHilfsDaten("Bergbauernzone", eCDataLib.StDeletedRow.Show));
            }
            catch (Exception exG)
            {
                throw exG;
            }
        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject dao = getDataAccessObject("Zone");

                // The language and the user of this instance are handed to the access object
                // before it reads.
                dao.Sprache = this.Sprache;
                dao.User = this.User;
                ds.Tables.Add(dao.GetDaten(param));

                // Clear followed by Merge replaces the previous rows; the meta tables are not
                // merged into DsDaten here.
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception exGD)
            {
                throw exGD;
            }
        }

        public void Update()
        {
            IDataAccessObject doDaten = getDataAccessObject("Zone", true);
            try
            {
                BeginnTran();
                // Only Tables[0] is saved; a failure rolls back the transaction and rethrows.
                doDaten.Update(DsDaten.Tables[0]);
                CommitTran();
            }
            catch (Exception exU)
            {
                RollBackTran();
                throw exU;
            }
        }

    }
}
