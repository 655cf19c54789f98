/*
 * Loads Landwirt rows into DsDaten together with a meta set holding the Bergbauernzone lookup, and
 * writes Landwirt changes back in a transaction.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class Landwirt : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public Landwirt()
        {
        }

        /// <summary>
        /// Only this constructor builds the meta set and copies it into DsMetaDaten. After the
        /// parameterless one, GetDaten merges whatever DsMetaDaten already holds.
        /// </summary>
        public Landwirt(string objectName)
                : base(objectName)
        {
            GetMetaDaten();

            DsMetaDaten = DsMeta;
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
            ds.Tables.Add(GetHilfsDatenLeer("Bergbauernzone", StDeletedRow.Show));
        }


        public void GetDaten(string[] param)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("Landwirt");
            // The rows are cleared, the Landwirt table is merged, and the meta tables are merged
            // back, since Clear emptied them too.
            DsDaten.Clear();
            DsDaten.Merge(dao.GetDaten(param));
            DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("Landwirt", true);
                BeginnTran();
                dao.Update(DsDaten.Tables[0]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                // Throw die Ex == Fehler gehört in den Exebereich
                throw ex;
            }
        }
    }
}
