/*
 * Maintains NrKreis rows. GetMetaDaten caches the NrKreisArt lookup in a statically shared
 * metadata set. GetDaten ignores its parameters and replaces DsDaten with the full result from the
 * data access object. Update writes the NrKreis table inside a transaction and rolls back and
 * rethrows on failure.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class NrKreis : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        static DataSet _dsMeta;
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

        
        public NrKreis()
        { }

        public override void GetMetaDaten()
        {
            DsMeta = new System.Data.DataSet();
            DataSet ds = DsMeta;
            try
            {
                ds.Tables.Add(this.GetHilfsDaten("NrKreisArt", eCDataLib.StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("NrKreis");
                // Clear runs before the fetch on the next line, so a failing query leaves DsDaten
                // empty rather than holding the old rows.
                DsDaten.Clear();
                DsDaten.Merge(dao.GetDaten());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("NrKreis", true);
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables["NrKreis"]);
                CommitTran();
            }
            catch (Exception)
            {
                RollBackTran();
                throw;
            }
        }

    }
}
