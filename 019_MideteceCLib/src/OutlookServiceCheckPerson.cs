/*
 * Loads and saves the single OutlookServiceCheckPerson table through one data-access object,
 * passing the caller's param unchanged.
 */
using System;
using System.Data;
using Midetec.Core;
using System.Xml.Serialization;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class OutlookServiceCheckPerson : eCDataLib, IDataLib
    {

        #region Properties
        #region _DsMeta
        /// <summary>
        /// Static, so the metadata reached through _DsMeta is shared by every
        /// OutlookServiceCheckPerson instance.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return OutlookServiceCheckPerson._dsMeta; }
            set { OutlookServiceCheckPerson._dsMeta = value; }
        }
        #endregion
        #endregion

        #region Methods
        #region Constructors
        public OutlookServiceCheckPerson()
            : base()
        {

        }
        #endregion        
        #region GetMetaDaten
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet result = DsMeta;
            try
            {

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #region GetDaten

        public void GetDaten(string[] param)
        {
            DataSet result = new DataSet();

            try
            {
                IDataAccessObject OutlookServiceCheckPerson_DA = getDataAccessObject("OutlookServiceCheckPerson");
                result.Tables.Add(OutlookServiceCheckPerson_DA.GetDaten(param));
                // DsDaten is replaced by a new DataSet rather than cleared, so tables, defaults
                // and relations from an earlier load are dropped. The result is merged first and
                // therefore lands at position 0.
                DsDaten = new DataSet();
                DsDaten.Merge(result);
               
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        
        #region Update
        public void Update()
        {
            IDataAccessObject Outlook_DA = getDataAccessObject("OutlookServiceCheckPerson", true);
            try
            {
                BeginnTran();

                // Tables[0] is the table GetDaten placed first, so GetDaten must have run before
                // Update.
                Outlook_DA.Update(DsDaten.Tables[0]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        #endregion
        #endregion
    }
}
