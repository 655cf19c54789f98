/*
 * Loads the translation-language rows of one person into the data set and saves changes back in
 * one transaction; its metadata is an empty set.
 */
using System;
using System.Data;
using System.ServiceModel;


namespace Midetec.eCLib
{
    public class PersonDatenLocWebLanguages:eCDataLib
    {
        #region Methoden und Properties
        public const string DataTableNamePersonTranslationLanguages = "PersonTranslationLanguages";
        /// <summary>
        /// Static, so the metadata set is shared by all instances of this class.
        /// </summary>
        private static DataSet _dsMeta;
        public DataTable DtPersonTranslationLanguages
        {
            get { return GetDataTable(DataTableNamePersonTranslationLanguages); }
        }
        #endregion
        #region eCLib Basis
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
        }
        #endregion

        #region Web 

        public void GetDaten(Guid pkPerson)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(DataTableNamePersonTranslationLanguages);
            // The data-access object takes this instance's language and user before loading, and
            // the person key is passed as its string parameter.
            dao.Sprache = this.Sprache;
            dao.User = this.User;
            DataTable dt=addDsTable(dao.GetDaten(pkPerson.ToString()));
            addDsTable(dt);
        }
        public  void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(DataTableNamePersonTranslationLanguages);
                // The commit happens only after the table update succeeds; on failure the
                // transaction is rolled back and the exception thrown again.
                BeginnTran();
                dao.Update(DtPersonTranslationLanguages);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        #endregion


    }

}
