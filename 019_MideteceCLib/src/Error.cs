using System;
using System.Data;
using System.Web;
using Midetec.Core.Data;

namespace Midetec.eCLib 
{
    /// <summary>
    /// Data object for error records, loaded and saved as a single table.
    /// </summary>
    public class Error : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region StaticDatasets

        /// <summary>
        /// Static, shared by all Error instances.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// statisches DataSet
        /// </summary>
        protected override DataSet _DsMeta 
        {  get { return _dsMeta; }
           set{_dsMeta = value;} }
        
        #endregion StaticDatasets

        #region constructors

        public Error()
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
                // Language and user are passed on to the data access object before reading.
                IDataAccessLayerBase.IDataAccessObject dalTemp = getDataAccessObject("Error");
                dalTemp.Sprache = Sprache;
                dalTemp.User = this.User;
                dsTemp.Tables.Add(dalTemp.GetDaten(param));

                DsDaten.Clear();
                // Clear keeps the schema, so the merged rows fill the existing table.
                DsDaten.Merge(dsTemp); //Merge ist wichtig, denn nach dem Update wird das DS gelöscht, das Schema bleibt aber erhalten.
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
            IDataAccessLayerBase.IDataAccessObject dalError = getDataAccessObject("Error", true);

            // update dataset
            try
            {
                // begin transaction
                BeginnTran();

                // Only the first table of DsDaten is saved.
                dalError.Update(DsDaten.Tables[0]);


                // commit transaction
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();

                throw e;
            }
        }
    }
}
