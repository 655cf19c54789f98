using System;
using System.Data;
using System.Web;
using Midetec.Core.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// Data object for user views, read and saved as one table.
    /// </summary>
    public class executeUserView : eCDataLib, ValnoVio.eCInterfaces.IDataLib

    {
        #region StaticDatasets

        /// <summary>
        /// Static, shared by all executeUserView instances.
        /// </summary>
        private static System.Data.DataSet _dsMeta;
        /// <summary>
        /// statisches DataSet
        /// </summary>
        protected override System.Data.DataSet _DsMeta 
            {  get { return _dsMeta; }
               set{_dsMeta = value;} }
        
        #endregion StaticDatasets

        #region constructors

        public executeUserView()
            : base()
        { }

        #endregion constructors

        public override void GetMetaDaten()
        {
            DsMeta = new System.Data.DataSet();

            System.Data.DataSet dsMeta = DsMeta;

            try
            {
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Liefert die DatenTable
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            System.Data.DataSet dsTemp = new System.Data.DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject dalTemp = getDataAccessObject("executeUserView");
                dsTemp.Tables.Add(dalTemp.GetDaten(param));

                DsDaten.Clear();
                // Clear keeps the schema, so the merged rows fill the existing table.
                DsDaten.Merge(dsTemp); //Merge ist wichtig, denn nach dem Update wird das DS gelöscht, das Schema bleibt aber erhalten.
                // Metadata is merged after the data, so the data table stays at index 0 for
                // Update.
                DsDaten.Merge(DsMetaDaten);
            }
            catch (System.Exception e)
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
            IDataAccessLayerBase.IDataAccessObject dalexecuteVA = getDataAccessObject("executeUserView", true);

            // update dataset
            try
            {
                // begin transaction
                BeginnTran();


                // Only the first table is saved; metadata tables are not sent.
                dalexecuteVA.Update(DsDaten.Tables[0]);


                // commit transaction
                CommitTran();
            }
            catch (System.Exception e)
            {
                RollBackTran();

                throw e;
            }
        }
    }
}
