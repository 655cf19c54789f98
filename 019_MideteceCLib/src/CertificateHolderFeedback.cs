/*
 * Loads one feedback record for editing and saves it back through the "CertificateHolderFeedback"
 * data-access object. GetDaten always leaves exactly one row marked as new: either a blank row
 * with a fresh key, or the fetched first row switched to Added. GetDatenSuche fills the feedback
 * table and its details table with query-by-example, using the same parameters for both. The meta
 * DataSet is created empty.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class CertificateHolderFeedback : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {

        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        public CertificateHolderFeedback() { }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
            }
            catch (Exception e)
            { throw e; }
        }

        public void GetDaten(string[] param)
        {
            IDataAccessLayerBase.IDataAccessObject daoDaten = getDataAccessObject("CertificateHolderFeedback");

            DsDaten.Clear();
            DataTable dtDaten = daoDaten.GetDaten(param);
            // DataTableCollection.Add throws on a duplicate name, so any table left from an
            // earlier load is removed first.
            if (DsDaten.Tables.Contains(dtDaten.TableName))
                DsDaten.Tables.Remove(dtDaten.TableName);
            DsDaten.Tables.Add(dtDaten);

            // With no stored feedback, a blank row gets a new Guid key so the form has a row to
            // edit.
            if (DsDaten.Tables["CertificateHolderFeedback"].Rows.Count == 0)
            {
                DataRow dr = DsDaten.Tables["CertificateHolderFeedback"].NewRow();
                dr["PK_CertificateHolderFeedback"] = System.Guid.NewGuid();
                DsDaten.Tables["CertificateHolderFeedback"].Rows.Add(dr);
            }
            else
                DsDaten.Tables["CertificateHolderFeedback"].Rows[0].SetAdded();

            DsDaten.Merge(DsMetaDaten);
        }

        public void GetDatenSuche(string[] param)
        {
            IDataAccessLayerBase.IDataAccessObject daoDaten = getDataAccessObject("CertificateHolderFeedback");
            IDataAccessLayerBase.IDataAccessObject daoDaten1 = getDataAccessObject("CertificateHolderFeedbackDetails");

            DsDaten.Clear();

            // Both fills receive the same param array, so the two queries must expect the same
            // parameter layout.
            base.FillDaten(daoDaten, "CertificateHolderFeedback", param, BusinessLayerBase.BusinessBaseObject.SearchMethod.QBE);
            base.FillDaten(daoDaten1, "CertificateHolderFeedbackDetails", param, BusinessLayerBase.BusinessBaseObject.SearchMethod.QBE);

            DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject daoDaten = getDataAccessObject("CertificateHolderFeedback", true);
                BeginnTran();
                // Only the main feedback table is saved; the details table filled by GetDatenSuche
                // is not written back.
                daoDaten.Update(DsDaten.Tables["CertificateHolderFeedback"]);
                CommitTran();
            }
            catch (Exception e)
            { RollBackTran(); throw e; }
        }
    }
}
