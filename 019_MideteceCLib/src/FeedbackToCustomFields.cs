/*
 * Loads a feedback page context row, exposes its mail recipient and turns its stored custom field
 * result set into a dictionary. GetDaten or the DataSet constructor must supply the data first.
 * GetCustomFieldResults reads the first row of the first table, so it relies on that table being
 * the one that was loaded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Midetec.ActiveDirectoryAccess;
using Midetec.ActiveDirectoryAccessClient;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using ValnoVio.Shared.CustomFields;

namespace Midetec.eCLib
{
    public class FeedbackToCustomFields : eCDataLib, IDataLib
    {
        private const string DataTableName = "FeedbackformPageZuContext";
        
        public FeedbackToCustomFields()
            : base()
        {
        }

        /// <summary>
        /// Takes the caller's DataSet as DsDaten instead of loading, for data that was read
        /// elsewhere.
        /// </summary>
        public FeedbackToCustomFields(DataSet dsDaten)
        {
            this.DsDaten = dsDaten;
        }

        public string RecipientAdress 
        {
            get
            {
                // Only a loaded table with exactly one row yields the address; zero or several
                // rows give null.
                if (this.DsDaten.Tables.Contains(DataTableName) && this.DsDaten.Tables[DataTableName].Rows.Count == 1)
                    return this.DsDaten.Tables[DataTableName].Rows[0].Field<string>("FeedbackMailTo");
                else
                    return null;
            }
        }

        public void GetDaten(Guid pk_pageZuContext)
        {
            addDsTable(DataTableName, pk_pageZuContext.ToString());
        }   
        
        /// <summary>
        /// Update data
        /// </summary>
        public void Update()
        {
            // The data access object is fetched before the transaction starts, so an error there
            // is thrown without a rollback.
            IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject(DataTableName);
            try
            {
                BeginnTran();
                dao.Update(this.DsDaten.Tables[DataTableName]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        #region Implementierung des Metadatenmanagements

        public void GetDaten(string[] param)
        {
            throw new NotImplementedException();
        }

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            DataSet dsMeta = this.DsMeta;
        }

        #endregion

        #region Custom Fields

        public Dictionary<string, string> GetCustomFieldResults(string language)
        {
            // Each value falls back to the default passed to FieldI (null or Guid.Empty), but an
            // empty table still throws on the row access.
            string dbResultset = DsDaten.Tables[0].Rows[0].FieldI("ResultSet", (string)null);
            string definition = DsDaten.Tables[0].Rows[0].FieldI("Definition", (string)null);
            Guid fkCustomFieldSetFeedback = DsDaten.Tables[0].Rows[0].FieldI("ID_CustomFieldSetFeedback", Guid.Empty);
            Guid pkCustomFieldSet = DsDaten.Tables[0].Rows[0].FieldI("PK_CustomFieldSet", Guid.Empty);

            CustomFieldSet customFieldSet;
            // The out CustomFieldSet is not used; only the name-to-value dictionary for the given
            // language is returned.
            var customFieldValues = CustomFieldFactory.GetCustomFieldsWithValues(pkCustomFieldSet, definition, fkCustomFieldSetFeedback, dbResultset, out customFieldSet, language);
            return customFieldValues;
        }
        #endregion
    }
}
