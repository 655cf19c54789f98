/*
 * Loads one object's edit data, its role rows and a language table for the object named in
 * param[0], and saves the first two back in one transaction. GetLanguage fetches the texts through
 * a security data-access object. When no mode is given, it uses the mode of the current static
 * Ticket.
 */
using System;
using System.Data;
using Midetec.Core;
using System.Xml.Serialization;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;


namespace Midetec.eCLib
{
    public class ObjektEdit : eCDataLib, IDataLib
    {

        #region Properties
        #region _DsMeta
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return ObjektEdit._dsMeta; }
            set { ObjektEdit._dsMeta = value; }
        }
        #endregion
        #endregion


        #region Methods
        #region Constructors
        public ObjektEdit()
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
        /// <summary>
        /// The whole param array goes to both edit loads; param[0] also names the object for the
        /// language table.
        /// </summary>
        public void GetDaten(string[] param)
        {

            DataSet result = new DataSet();

            try
            {
                IDataAccessObject ObjektEdit_DA = getDataAccessObject("ObjektEdit");
                ObjektEdit_DA.Sprache = Sprache;
                ObjektEdit_DA.User = this.User;

                IDataAccessObject ObjekteRollenEdit_DA = getDataAccessObject("ObjekteRollenEdit");
                ObjekteRollenEdit_DA.Sprache = Sprache;
                ObjekteRollenEdit_DA.User = this.User;


                result.Tables.Add(ObjektEdit_DA.GetDaten(param));
                result.Tables.Add(ObjekteRollenEdit_DA.GetDaten(param));

                result.Tables.Add(GetLanguage(param[0].ToString()));

                DsDaten.Clear();
                DsDaten.Merge(result);
                DsDaten.Merge(DsMetaDaten);

                result.Tables["ObjekteRollenEdit"].DefaultView.RowFilter = string.Empty;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #region Update
        public void Update()
        {
            IDataAccessObject ObjektEdit_DA = getDataAccessObject("ObjektEdit", true);
            IDataAccessObject ObjekteRollenEdit_DA = getDataAccessObject("ObjekteRollenEdit", true);

            try
            {
                BeginnTran();

                // Picks tables by position, relying on ObjektEdit and ObjekteRollenEdit sitting at
                // 0 and 1 in DsDaten, the order in which GetDaten adds them before the language
                // table.
                ObjektEdit_DA.Update(DsDaten.Tables[0]);
                ObjekteRollenEdit_DA.Update(DsDaten.Tables[1]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        #endregion

        #region protected


        protected DataTable GetLanguage(string objectName)
        {
            // Without a Ticket, the mode is passed as null.
            return GetLanguage(objectName, BusinessLayerBase.BusinessBaseObject.Ticket == null ? null : BusinessLayerBase.BusinessBaseObject.Ticket.Mode);
        }

        protected DataTable GetLanguage(string objectName, string mode)
        {

            // The data-access object is named by an assembly-qualified type name rather than a
            // table name.
            DataTable result = getDataAccessObject(@"DataAccessLayerBase.Security, DataAccessLayerBase").GetDaten(new string[] { objectName, mode });
            result.TableName = "lng" + objectName;
            // For example, objectName Objekt yields table lngObjekt keyed by Bezeichnung, so texts
            // can be found with Rows.Find. Setting the key throws if two rows share a Bezeichnung.
            result.PrimaryKey = new DataColumn[] { result.Columns["Bezeichnung"] };
            return result;
        }



        #endregion       
        #endregion
    }
}
