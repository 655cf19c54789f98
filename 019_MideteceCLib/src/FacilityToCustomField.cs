/*
 * Reads and writes a facility's custom field assignment and its result history. GetDaten or
 * GetDatenForFacility must run first, because the history item loaders take the custom field set
 * key from the first row of the FacilityToCustomField table. The two history item loaders differ
 * only in that the non-web one adds a nothing-selected row afterwards.
 */
using System;
using System.Data;
using Midetec.ActiveDirectoryAccess;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class FacilityToCustomField : eCDataLib, IDataLib
    {
        public const string DataTableName = "FacilityToCustomField";
        public const string DataTableNameHistory = "CustomFieldResultHistory";
        public const string DataTableNameHistoryItems = "CustomFieldResultHistoryItems";

        public DataTable DtFacilityToCustomField
        {
            get
            {
                // Read through GetDataTable with false as the second argument, while the rest of
                // this class uses DsDaten.Tables[DataTableName] directly.
                return GetDataTable(DataTableName, false);
            }
        }

        /// <summary>
        /// Load Data from database
        /// </summary>
        /// <param name="pkFacility">Guid</param>
        public void GetDaten(string pkFacility)
        {
            IDataAccessLayerBase.IDataAccessObject daoFacility = getDataAccessObject(DataTableName);
            // Merge adds the result to whatever DsDaten already holds.
            this.DsDaten.Merge(daoFacility.GetDaten(pkFacility));
        }

        /// <summary>
        /// Load Data from database
        /// </summary>
        /// <param name="Fk_Facility">Guid</param>
        public DataTable GetDatenForFacility(string Fk_Facility)
        {
            IDataAccessLayerBase.IDataAccessObject daoFacility = getDataAccessObject(DataTableName);
            addDsTable(daoFacility.GetDaten(Fk_Facility));
            return this.DsDaten.Tables[DataTableName];
        }

        public void GetCustomFieldResultHistoryItems(string fkFacility)
        {
            Guid pkCustomFieldSet = Guid.Empty;
            // Without rows the key stays Guid.Empty; if the table was never loaded, the indexer
            // returns null and this check throws a NullReferenceException.
            if (this.DsDaten.Tables[DataTableName].Rows.Count > 0)
            {
                pkCustomFieldSet = (Guid)this.DsDaten.Tables[DataTableName].Rows[0]["PK_CustomFieldSet"];
            }
            // Parameters are the set key, the facility key and the constant "-1", in that order.
            addDsTable(DataTableNameHistoryItems, DataTableNameHistoryItems, true, false, new string[] { pkCustomFieldSet.ToString(), fkFacility, "-1" });
            InsertRowForNothingSelected(this.DsDaten.Tables[DataTableNameHistoryItems]);
        }
       
        public void GetCustomFieldResultHistoryItemsWeb(string fkFacility)
        {
            Guid pkCustomFieldSet = Guid.Empty;
            if (this.DsDaten.Tables[DataTableName].Rows.Count > 0)
            {
                pkCustomFieldSet = (Guid)this.DsDaten.Tables[DataTableName].Rows[0]["PK_CustomFieldSet"];
            }
            addDsTable(DataTableNameHistoryItems, DataTableNameHistoryItems, true, false, new string[] { pkCustomFieldSet.ToString(), fkFacility, "-1" });
        }
        
        /// <summary>
        /// Loads a single history entry into the table named CustomFieldResultHistory, with its key
        /// as the only parameter.
        /// </summary>
        public void GetCustomFieldResultHistory(Guid PK_CustomFieldResultSetHistory)
        {
            addDsTable(DataTableNameHistory, PK_CustomFieldResultSetHistory.ToString());
        }
    
        /// <summary>
        /// Update Data
        /// </summary>
        public void Update()
        {

            // This update is not wrapped in BeginnTran and CommitTran.
            IDataAccessLayerBase.IDataAccessObject daoFacility = getDataAccessObject(DataTableName, true);
            daoFacility.Update(this.DsDaten.Tables[DataTableName]);
        }

        #region Implementierung des Metadatenmanagements
        public void GetDaten(string[] param)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
