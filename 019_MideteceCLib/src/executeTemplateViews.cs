/*
 * Passes data through the executeTemplateViews access object. GetDaten puts its one result table
 * into a newly created DsDaten, and Update sends that first table back within a transaction,
 * rolling back and rethrowing if anything fails. GetMetaDaten sets up only an empty metadata set.
 */
using System;
using System.Data;
using System.Web;
using Midetec.Core.Data;

namespace Midetec.eCLib
{
    public class executeTemplateViews : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {

        #region StaticDatasets

        /// <summary>
        /// Static, so one metadata set serves every instance and is replaced by each GetMetaDaten
        /// call.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// statisches DataSet
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #endregion StaticDatasets

        #region constructors

        public executeTemplateViews()
            : base()
        { }

        #endregion constructors

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet dsMeta = DsMeta;

            try
            {
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Liefert die DatenTable
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public void GetDaten(string[] param)
        {
            DataSet dsTemp = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject dalTemp = getDataAccessObject("executeTemplateViews");
                dsTemp.Tables.Add(dalTemp.GetDaten(param));

                // Replacing DsDaten with a new DataSet discards tables and schema from any earlier
                // load before the merge.
                DsDaten = new DataSet();
                DsDaten.Merge(dsTemp);
            }
            catch (Exception e)
            {
                throw e;
            }

        }

        /// <summary>
        /// Aktualisiert die Daten in der DB.
        /// </summary>
        public void Update()
        {
            //get dal object for each table
            IDataAccessLayerBase.IDataAccessObject dalexecuteTemplate = getDataAccessObject("executeTemplateViews", true);

            // update dataset
            try
            {
                // begin transaction
                BeginnTran();

                // Writes only table 0, which holds the result GetDaten loaded.
                dalexecuteTemplate.Update(DsDaten.Tables[0]);


                // commit transaction
                CommitTran();
            }
            catch (Exception e)
            {
                // The transaction is rolled back before the exception leaves the method.
                RollBackTran();

                throw e;
            }
        }
    }
}
