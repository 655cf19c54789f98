/*
 * Runs an object search through the ObjektSuche data-access object with the caller's param and the
 * current Sprache and User. The found rows replace those in DsDaten, and the metadata is then
 * merged in. GetMetaDaten only assigns an empty DataSet.
 */
using System;
using System.Data;
using Midetec.Core;
using System.Xml.Serialization;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;


namespace Midetec.eCLib
{
    public class ObjektSuche : eCDataLib, IDataLib
    {

        #region Properties
        #region _DsMeta
        /// <summary>
        /// Static, so the metadata reached through _DsMeta is shared by every ObjektSuche instance.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return ObjektSuche._dsMeta; }
            set { ObjektSuche._dsMeta = value; }
        }
        #endregion
        #endregion


        #region Methods
        #region Constructors
        public ObjektSuche()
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
        public void GetDaten(string[] param)
        {

            // The search result goes into a separate set first, so DsDaten is cleared only after
            // the search has returned.
            DataSet result = new DataSet();

            try
            {
                IDataAccessObject ObjektSuche_DA = getDataAccessObject("ObjektSuche");
                ObjektSuche_DA.Sprache = Sprache;
                ObjektSuche_DA.User = this.User;               

                result.Tables.Add(ObjektSuche_DA.GetDaten(param));

                DsDaten.Clear();
                DsDaten.Merge(result);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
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
