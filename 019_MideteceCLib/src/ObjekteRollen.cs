/*
 * Loads and saves ObjekteRollen rows on their own. GetDaten fetches them with the caller's param
 * and the current Sprache and User, and puts them into DsDaten. Update writes the table back in
 * one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Midetec.Core;
using System.Xml.Serialization;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;


namespace Midetec.eCLib
{
    public class ObjekteRollen : eCDataLib, IDataLib
    {

        #region Properties
        #region _DsMeta
        /// <summary>
        /// Static, so the metadata reached through _DsMeta is shared by every ObjekteRollen
        /// instance.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return ObjekteRollen._dsMeta; }
            set { ObjekteRollen._dsMeta = value; }
        }
        #endregion
        #endregion

        #region Methods
        #region Constructors
        public ObjekteRollen()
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
            // Assigns a new DataSet to DsMeta and builds the load result inside it, so each
            // GetDaten call also resets DsMeta.
            DsMeta = new DataSet();
            DataSet result = DsMeta;


            try
            {
                IDataAccessObject NA_Load = getDataAccessObject("ObjekteRollen");
                NA_Load.Sprache = Sprache;
                NA_Load.User = this.User;

                if (result.Tables.Contains("ObjekteRollen")) result.Tables.Remove("ObjekteRollen");

                result.Tables.Add(NA_Load.GetDaten(param));

                // Clear keeps DsDaten's tables, so the merge refills the existing ObjekteRollen
                // table.
                DsDaten.Clear();
                DsDaten.Merge(result);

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
            try
            {
                IDataAccessObject ObjekteRollen_DA = getDataAccessObject("ObjekteRollen", true);

                BeginnTran();

                ObjekteRollen_DA.Update(DsDaten.Tables["ObjekteRollen"]);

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
