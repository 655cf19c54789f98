/*
 * Loads MSProject rows through a data access object and keeps them in the inherited DsDaten set.
 * Its metadata set stays empty and is held in a static field that every instance shares. GetDaten
 * swaps the current data for a fresh fetch, and Update brackets its work in a transaction that is
 * rolled back and rethrown on any failure.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class MSProject : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so one metadata set serves all MSProject instances; the override below exposes
        /// it to eCDataLib.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

        public MSProject()
        { }

        public override void GetMetaDaten()
        {
            // Each call starts from a new, empty metadata set, and nothing is added to it here.
            DsMeta = new System.Data.DataSet();
            DataSet ds = DsMeta;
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
            DataSet newDaten = new System.Data.DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("MSProject");
                // The fetch runs before DsDaten is cleared, so a failing query leaves the
                // previously loaded rows in place.
                newDaten.Tables.Add(dao.GetDaten(param));
                // Clearing before the merge means DsDaten holds only this call's rows afterwards.
                DsDaten.Clear();
                DsDaten.Merge(newDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("MSProject", true);
            try
            {
                BeginnTran();
                CommitTran();
            }
            catch (Exception)
            {
                // Any failure rolls the open transaction back and then rethrows with the original
                // stack.
                RollBackTran();
                throw;
            }
        }
    }
}
