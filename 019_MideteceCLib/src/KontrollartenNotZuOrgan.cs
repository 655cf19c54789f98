/*
 * Loads and saves a single "KontrollartenNotZuOrgan" table. GetMetaDaten only swaps the shared
 * static metadata set for an empty one, so this type offers no lookup tables. GetDaten clears any
 * earlier rows and merges the data access result into DsDaten. Update writes the table inside a
 * transaction, rolls back on any exception and rethrows it.
 */
#region using

using System;
using System.Linq;
using System.Data;
using ValnoVio.eCInterfaces;
using Midetec.Core;
using IDataAccessLayerBase;
using BusinessLayerBase;

#endregion

namespace Midetec.eCLib
{
    public class KontrollartenNotZuOrgan : eCDataLib, IDataLib
    {

        #region Datensetzuweisung

        #region DsMeta
        static private DataSet _dsMeta;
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
        #endregion
        #endregion Datensetzuweisung

        #region Methoden

        public override void GetMetaDaten()
        {
            // No tables are added, so after this call DsMeta is an empty DataSet for every
            // instance of this class.
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
        }


        public void GetDaten(string[] param)
        {
            IDataAccessObject dao = getDataAccessObject("KontrollartenNotZuOrgan");
            // Clearing before Merge drops rows that a new parameter set would no longer return.
            if (DsDaten.Tables.Contains("KontrollartenNotZuOrgan"))
                DsDaten.Tables["KontrollartenNotZuOrgan"].Clear();
            this.DsDaten.Merge(dao.GetDaten(param));
        }

        public void Update()
        {
            try
            {
                BeginnTran();
                IDataAccessObject dao = getDataAccessObject("KontrollartenNotZuOrgan", true);
                dao.Update(this.DsDaten.Tables["KontrollartenNotZuOrgan"]);
                CommitTran();
            }
            catch
            {
                // The rollback runs before the rethrow, so a failed update commits nothing from
                // this transaction.
                RollBackTran();
                throw;
            }
        }



        #endregion Methoden

    }
}
