/*
 * Loads the rows of the OpenQueryDialog data-access object with the caller's param and the current
 * Sprache and User, and puts them into DsDaten. The class also exposes four static query
 * properties.
 */
using System;
using System.Data;

using Midetec.Core;
using System.Xml.Serialization;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class OpenQueryDialog : eCDataLib, IDataLib
    {

        #region Properties
        #region _DsMeta
        /// <summary>
        /// Static, so the metadata reached through _DsMeta is shared by every OpenQueryDialog
        /// instance.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// These four properties are static, so one set of values is shared by every instance and
        /// thread; nothing in this class reads or writes them.
        /// </summary>
        public static string PK_Query { get; set; }
        public static string Query_Name { get; set; }
        public static string SQL_Query { get; set; }
        public static string QueryBuilder_Query { get; set; }

        protected override DataSet _DsMeta
        {
            get { return OpenQueryDialog._dsMeta; }
            set { OpenQueryDialog._dsMeta = value; }
        }
        #endregion
        #endregion

        #region Methods
        #region Constructors
        public OpenQueryDialog()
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
            // Like ObjekteRollen.GetDaten, this assigns a new DataSet to DsMeta and stages the
            // load there before DsDaten is cleared and refilled.
            DsMeta = new DataSet();
            DataSet result = DsMeta;


            try
            {
                IDataAccessObject OpenqueryDialog_DA = getDataAccessObject("OpenQueryDialog");
                OpenqueryDialog_DA.Sprache = Sprache;
                OpenqueryDialog_DA.User = this.User;

                result.Tables.Add(OpenqueryDialog_DA.GetDaten(param));
                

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
                BeginnTran();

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
