/*
 * Loads and saves the ValidationDivergenceRange table in DsDaten, with an empty metadata DataSet.
 */
using System.Data;
using ValnoVio.eCInterfaces;
using BusinessLayerBase;
using IDataAccessLayerBase;


namespace Midetec.eCLib
{
    public class ValidationDivergenceRange : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        public ValidationDivergenceRange() : base() {}

        protected override DataSet _DsMeta {  get { return _dsMeta; }  set { _dsMeta = value; } }

        public override void GetMetaDaten()
        {
            // Disposes the previous metadata before replacing it; since the field is static, this
            // affects every instance.
            if (DsMeta != null) DsMeta.Dispose();
            DsMeta = new DataSet();
        }

        public void GetDaten(string[] param)
        {
            // The parameters go to the query unchanged, and the result is added to DsDaten.
            addDsTable("ValidationDivergenceRange", param);
        }

        public void Update()
        {
            var idao = getDataAccessObject("ValidationDivergenceRange", true);
            try
            {
                // A failed update rolls back and rethrows the original exception.
                BeginnTran();
                idao.Update(DsDaten.Tables["ValidationDivergenceRange"]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
    }
}
