/*
 * Loads LeitfadenZuFreieFelder rows with the caller's Sprache and User into DsDaten, next to a
 * meta set holding the FreieFelderArt table. Edits of the first table are written back in a
 * transaction. The meta set is kept in a static field and so is shared by every instance.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class LeitfadenZuFreieFelder : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public LeitfadenZuFreieFelder()
        {

        }

        public override void GetMetaDaten()
        {

            DataSet ds = DsMeta = new DataSet();
            try
            {
                ds.Tables.Add(GetAlleFreieFelderArt("FreieFelderArt"));
            }
            catch (Exception ex)
            {
                // Throw die Ex == Fehler gehört in den Exebereich
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            // Return Dataset

            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("LeitfadenZuFreieFelder");
                dao.Sprache = Sprache;
                dao.User = this.User;

                ds.Tables.Add(dao.GetDaten(param));

                // Clear also empties any meta rows already in DsDaten, so DsMetaDaten is merged
                // back after the data.
                DsDaten.Clear();
                DsDaten.Merge(ds);
                
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                // Throw die Ex == Fehler gehört in den Exebereich
                throw ex;
            }
        }

        public void Update()
        {
            try
            {
                // Created inside the try, ahead of BeginnTran; the update covers Tables[0] only.
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("LeitfadenZuFreieFelder", true);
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
