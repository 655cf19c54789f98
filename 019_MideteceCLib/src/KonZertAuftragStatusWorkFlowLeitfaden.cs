/*
 * Loads and saves guideline rows of the status workflow through the
 * KonZertAuftragStatusWorkFlowLeitfaden data access object. GetDaten clears the rows in DsDaten
 * before merging the loaded data and the metadata, so every call replaces the previous content.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class KonZertAuftragStatusWorkFlowLeitfaden : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region Constructor

        public KonZertAuftragStatusWorkFlowLeitfaden()
        {   
        }

        #endregion

        #region Methods

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet dsMetaTmp = DsMeta;
        }


        public void GetDaten(string[] param)
        {
            DsDaten.Clear();   // zur Vorsicht den DataSet-Inhalt löschen!!
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("KonZertAuftragStatusWorkFlowLeitfaden");
            DsDaten.Merge(dao.GetDaten(param));
            // Metadata is merged after the data, so the lookup tables stay present after each
            // reload.
            DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("KonZertAuftragStatusWorkFlowLeitfaden", true);
            try
            {
                this.BeginnTran();
                // Only the first table in DsDaten is saved, in a transaction that is rolled back
                // on failure before the exception is passed on.
                dao.Update(this.DsDaten.Tables[0]);
                this.CommitTran();
            }
            catch (Exception e)
            {
                this.RollBackTran();
                throw e;
            }
        }

        #endregion
    }
}
