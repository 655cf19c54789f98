/*
 * Reads and saves labeling access records. The lookup tables for labeling status and reason sit in
 * the metadata, and confirmation templates are cached there per module. Both read methods load
 * into a separate DataSet first and only then clear DsDaten, merge the result and merge the
 * metadata back. Update writes the LabelingAccess table in a transaction.
 */
using System;
using System.Linq;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System.Windows.Forms;

namespace Midetec.eCLib
{
    public class LabelingAccess : eCDataLib, IDataLib
    {
        #region Properties

        private static DataSet _dsMeta;

        protected override System.Data.DataSet _DsMeta
        {
            get { return LabelingAccess._dsMeta; }
            set { LabelingAccess._dsMeta = value; }
        }

        #endregion

        public LabelingAccess() : base()
        { }

        #region MetaDaten:

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            DataSet ds = this.DsMeta;
            try
            {

                // Status uses GetHilfsDaten while reason uses GetHilfsDatenLeer, both with deleted
                // entries shown.
                ds.Tables.Add(this.GetHilfsDaten("LabelingStatus",
                                                 StDeletedRow.Show));

                ds.Tables.Add(this.GetHilfsDatenLeer("LabelingReason",
                                              StDeletedRow.Show));


            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        #endregion

        #region IDataLib Member

        /// <summary>
        /// GetDaten für dieses Lib
        /// </summary>
        public void GetDatenSuche(string[] param)
        
        {
            DataSet dsLabeling = new DataSet();
            try
            {

                IDataAccessObject loa = this.getDataAccessObject("LabelingAccess");
                // The fetch fills a separate DataSet, so if it throws, DsDaten still holds the
                // previous results because the clear at 618 has not run yet.
                dsLabeling.Tables.Add(loa.GetDatenSuche(param));
                
                this.DsDaten.Clear();
                this.DsDaten.Merge(dsLabeling);
                this.DsDaten.Merge(this.DsMetaDaten);

              
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Get Conformation Template
        /// </summary>
        public DataTable DTConformationVorlageZuModul(string fk_modul)
        {
            // A cache hit returns the whole cached table, which can also hold rows of other
            // modules. A miss returns only the rows just fetched.
            if (this.DsMeta.Tables.Contains("ConformationVorlageZuModul") && this.DsMeta.Tables["ConformationVorlageZuModul"].Select("FK_Module='" + fk_modul + "'").Length > 0)
                return this.DsMeta.Tables["ConformationVorlageZuModul"];
            else
            {
                IDataAccessObject loa = this.getDataAccessObject("ConformationVorlageZuModul");
                DataTable dt = loa.GetDaten(new string[] { fk_modul });
                // Merging into DsMeta makes the next call for the same module a cache hit.
                this.DsMeta.Merge(dt);
                return dt;
            }
        }

        public void GetDaten(string[] param)
        {
            DataSet dsLabeling = new DataSet();
            try
            {

                IDataAccessObject loa = this.getDataAccessObject("LabelingAccess");
                // Same flow as GetDatenSuche, but calling GetDaten on the access object instead of
                // GetDatenSuche.
                dsLabeling.Tables.Add(loa.GetDaten(param));

                this.DsDaten.Clear();
                this.DsDaten.Merge(dsLabeling);
                this.DsDaten.Merge(this.DsMetaDaten);


            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            try
            {
                IDataAccessObject loa = this.getDataAccessObject("LabelingAccess",true);
                BeginnTran();
                // Only the LabelingAccess table is written, and the lookup tables merged into
                // DsDaten are not.
                loa.Update(DsDaten.Tables["LabelingAccess"]);
                CommitTran();

            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        #endregion




    }
}
