/*
 * Loads and saves ForestManagementGroupRelation rows for one person, who is keyed either as
 * FK_GroupManager or as FK_Person, and runs two stored procedures, one for visibility and one for
 * batch deletion. The GetDaten overloads record the role in _isGroupManager and turn their
 * arguments into a parameter array. GetDaten(string[]) then uses that role to decide which key
 * column gets the person as its default. LoadHistory reloads the history table of a relation and
 * remembers the key, so it can reload without being given one.
 */
#region NameSpaces
using System;
using System.Data;
using ValnoVio.eCInterfaces;
#endregion

namespace Midetec.eCLib
{
    public class ForestManagementGroupRelation : eCDataLib, IDataLib
    {
        #region Felder
        public const string _ForestManagementGroupRelation = "ForestManagementGroupRelation";
        #endregion

        #region Properties
        private static System.Data.DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
		{
			get { return _dsMeta ; }
			set	{_dsMeta = value;}
        }

        public DataTable DtForestManagementGroupRelation {
            get {
                // Null until GetDaten has loaded the table, since the collection indexer returns
                // null for a missing name.
                return DsDaten.Tables[_ForestManagementGroupRelation];
            }
        }
        /// <summary>
        /// The last key LoadHistory used; an empty argument falls back to it.
        /// </summary>
        private String currentPK = null;
        /// <summary>
        /// Starts true, so calling GetDaten(string[]) before either overload treats param[0] as the
        /// group manager.
        /// </summary>
        private bool _isGroupManager = true;
        #endregion
        
        #region Public Sub New()
        public ForestManagementGroupRelation()
		{
		}
        #endregion

        #region Public Methods

        public override void GetMetaDaten()
		{
			DsMeta = new System.Data.DataSet();
			DataSet dsMeta = DsMeta;
            dsMeta.Tables.Add(GetHilfsDaten("GroupMemberStatus", eCDataLib.StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDaten("CFOCertificateType", eCDataLib.StDeletedRow.Show));
		}

        public void GetDaten(String fk_person, String art, bool isGroupManager)
        {
            _isGroupManager = isGroupManager;
            String strGroupManager = "False";
            // The flag reaches the data layer as the text True or False.
            if (isGroupManager)
                strGroupManager = "True";

            GetDaten(new string[] { fk_person, art, strGroupManager });
        }

        public void GetDaten(String fk_person, String art, bool isGroupManager, DateTime von, DateTime bis)
        {
            _isGroupManager = isGroupManager;
            String strGroupManager = "False";
            if (isGroupManager)
                strGroupManager = "True";

            // von is passed as date-only text in short date format, and bis with its time part.
            GetDaten(new string[] { fk_person, art, strGroupManager, von.ToShortDateString(), bis.ToString() });
        }

        public void GetDaten(string[] param)
        {
            DataTable dt = addDsTable(_ForestManagementGroupRelation, param);
            // param[0] must be Guid text, or new Guid throws. It becomes the default of
            // FK_GroupManager or of FK_Person, depending on the stored role.
            if (_isGroupManager)
                dt.Columns["FK_GroupManager"].DefaultValue = new Guid(param[0]);
            else
                dt.Columns["FK_Person"].DefaultValue = new Guid(param[0]);

            // Today's date at midnight, taken when the table is loaded, not when a row is added.
            dt.Columns["DatumVon"].DefaultValue = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            dt.Columns["Art"].DefaultValue = param[1];
            dt.Columns["FK_User"].DefaultValue = new Guid(User);
            dt.Columns["TimeStamp"].DefaultValue = DateTime.Now;
            dt.Columns["Del"].DefaultValue = 0;
            mergeMetadatenToDsDaten();
        }

       public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(_ForestManagementGroupRelation, true);
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables[_ForestManagementGroupRelation]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                // A bare throw keeps the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Tabelle ForestManagementGroupRelationHistory mit der PK_ForestManagementGroupRelation holen/ReLoad
        /// <param name="pk_fmgr">PK_ForestManagementGroupRelation</param>
        /// </summary>
        public DataTable LoadHistory(String pk_fmgr) {
            // Null or empty reuses the previous key; on the first call currentPK is still null, so
            // null is passed on.
            if (String.IsNullOrEmpty(pk_fmgr)) pk_fmgr = currentPK;
            DataTable dt = addDsTable("ForestManagementGroupRelationHistory", new string[] { pk_fmgr });
            // The key is remembered only after the load succeeded.
            currentPK = pk_fmgr;
            return dt;
        }

        //eCert_ForestManagementGroupRelationVisibility@Upd 
        public void UpdateVisibility(Boolean visible, String colName, String allPK) 
        {
            IDataAccessLayerBase.ProzedurParameterCollection ppc = new IDataAccessLayerBase.ProzedurParameterCollection();
            ppc.Add("@Public", visible);
            ppc.Add("@ColName", colName);
            ppc.Add("@PK", allPK);
            ppc.Add("@FK_User", new Guid(User));
            // allPK goes to the procedure as one string, and visible goes as @Public.
            DataTable dt = ExecuteProcedur("eCert_ForestManagementGroupRelationVisibility@Upd", ppc);
        }

        //eCert_ForestManagementGroupRelationBatchDelete@Upd
        public Boolean ExecBatchDelete(string allPK)
        {
            try
            {
                IDataAccessLayerBase.ProzedurParameterCollection ppc = new IDataAccessLayerBase.ProzedurParameterCollection();
                ppc.Add("@PK", allPK);
                ppc.Add("@FK_User", new Guid(User));
                // The result table is disposed at once. Any exception, including a User value that
                // isn't Guid text, gives false instead of propagating.
                using (DataTable dt = ExecuteProcedur("eCert_ForestManagementGroupRelationBatchDelete@Upd", ppc)) { }
                return true;
            }
            catch 
            {
                return false;
            }
        }
    }
    #endregion
}
