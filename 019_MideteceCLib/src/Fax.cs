using System;
using System.Data;

namespace Midetec.eCLib 
{
    /// <summary>
    /// Objekt für Faxversand
    /// </summary>
    public class Fax: eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {

        #region constructors

        public Fax()
            : base()
        { }

        #endregion constructors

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
                IDataAccessLayerBase.IDataAccessObject dalFax = getDataAccessObject("Fax");
                dsTemp.Tables.Add(dalFax.GetDaten(param));

                DsDaten.Clear();
                DsDaten.Merge(dsTemp); //Merge ist wichtig, denn nach dem Update wird das DS gelöscht, das Schema bleibt aber erhalten.
                // Data is merged first, so the fax table stays at index 0 for Update.
                DsDaten.Merge(DsMetaDaten);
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
            IDataAccessLayerBase.IDataAccessObject dalLabel = getDataAccessObject("Fax", true);

            // update dataset
            try
            {
                // begin transaction
                BeginnTran();

                // Only the first table of DsDaten is saved.
                dalLabel.Update(DsDaten.Tables[0]);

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
