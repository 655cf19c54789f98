/*
 * Loads a person's custom field groups for an object, reloads the result history items for those
 * groups and saves the groups. CheckSammelauftragAndSaveCustomFields ties the steps together: it
 * asks a procedure whether unsaved data exist for the key, and only then loads the groups, lets
 * CustomFieldFactory set their results in the user's language and writes the groups table back in
 * a transaction. The table properties read DsDaten by name and return null until the matching
 * table is loaded.
 */
using Midetec.Core.Data;
using System;
using System.Data;
using Midetec.Core;
using Midetec.ActiveDirectoryAccess;
using ValnoVio.eCInterfaces;
using ValnoVio.Shared.CustomFields;

namespace Midetec.eCLib
{
    public class PersonCustomFieldGroups : eCDataLib, IDataLib
    {
        public const string _PersonCustomFieldGroups = "PersonCustomFieldGroups";
        public const string STR_CustomFieldResultHistoryItems = "CustomFieldResultHistoryItems";
        public const string STR_CustomFieldResultHistory = "CustomFieldResultHistory";

        /// <summary>
        /// Static, so every instance shares one metadata set.
        /// </summary>
        private static System.Data.DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DataSet dsTemp = this.DsMeta = new DataSet();
        }

        public DataTable DtPersonCustomFieldGroups
        {
            get
            {
                return this.DsDaten.Tables[_PersonCustomFieldGroups];
            }
        }

        public DataTable DtCustomFieldResultHistoryItems
        {
            get
            {
                return this.DsDaten.Tables[STR_CustomFieldResultHistoryItems];
            }
        }

        public DataTable DtCustomFieldResultHistory
        {
            get
            {
                return this.DsDaten.Tables[STR_CustomFieldResultHistory];
            }
        }

        void IDataLib.GetDaten(string[] param)
        {

        }

        public DataTable GetPersonCustomFieldGroups(Guid PK_Person, Guid PK_KonZertSammelauftrag, int FK_ObjektModus, Guid FK_Objekt)
        {
            var daoPersonCustomFieldGroups = this.getDataAccessObject(_PersonCustomFieldGroups);
            // Guids go through ToSelParamStr and the mode through ToString; the order PK_Person,
            // PK_KonZertSammelauftrag, FK_ObjektModus, FK_Objekt must match the procedure.
            DataTable retDt = addDsTable(daoPersonCustomFieldGroups.GetDaten(
                  PK_Person.ToSelParamStr()
                , PK_KonZertSammelauftrag.ToSelParamStr()
                , FK_ObjektModus.ToString()
                , FK_Objekt.ToString()));
            return retDt;
        }

        public void ReLoadAllHistoryItems(DataTable dtGroups)
        {
            DataTable dtCustomFieldResultHistoryItems = this.DtCustomFieldResultHistoryItems;
            if (dtCustomFieldResultHistoryItems != null)
                dtCustomFieldResultHistoryItems.Clear();

            // Select with a null filter returns all current rows, deleted ones excluded, sorted by
            // Name and then PK_CustomFieldSet; that order fixes the sequence of the loads below.
            System.Data.DataRow[] dr = dtGroups.Select(null, "Name, PK_CustomFieldSet ");
            // The Guid.Empty load happens only when there are no groups and the table does not
            // exist yet. With no groups but an existing table, the loop runs zero times, so the
            // table stays cleared and empty.
            if (dr.Length == 0 && dtCustomFieldResultHistoryItems == null)
            {
                dtCustomFieldResultHistoryItems = addDsTable(STR_CustomFieldResultHistoryItems
                    , STR_CustomFieldResultHistoryItems
                    , keepObject: true
                    , keepData: true
                    , parmeter: new string[] { Guid.Empty.ToSelParamStr()
                                            , Guid.Empty.ToSelParamStr()
                                            , 0.ToString() } );
            }
            else
            {
                for (int i = 0; i < dr.Length; i++)
                {
                    // Each group is loaded with its own set key, object key and mode, using one
                    // addDsTable call per row.
                    Guid ID_CustomFieldSet = dr[i].FieldI<Guid>("PK_CustomFieldSet");
                    Guid ID_Object = dr[i].FieldI<Guid>("FK_Objekt");
                    int FK_ObjektModus = dr[i].FieldI<int>("FK_ObjektModus");
                    
                    dtCustomFieldResultHistoryItems = addDsTable(STR_CustomFieldResultHistoryItems
                        , STR_CustomFieldResultHistoryItems
                        , keepObject: true
                        , keepData: true
                        , parmeter: new string[] { ID_CustomFieldSet.ToSelParamStr()
                                                , ID_Object.ToSelParamStr()
                                                , FK_ObjektModus.ToString() } );
                }
            }
        }

        public DataTable GetCustomFieldResultHistory(Guid PK_CustomFieldResultSetHistory)
        {
            DataTable retDt = addDsTable(STR_CustomFieldResultHistory, PK_CustomFieldResultSetHistory.ToString());
            return retDt;
        }

        public void Update()
        {
            var daoCustomFields = this.getDataAccessObject(_PersonCustomFieldGroups, true);
            try
            {
                BeginnTran();
                daoCustomFields.Update(this.DtPersonCustomFieldGroups);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        public static void CheckSammelauftragAndSaveCustomFields(Guid pkKonZertSammelauftrag)
        {
            // Works on a fresh instance, so it needs no prior loading and leaves no data in the
            // caller's objects.
            var dblPersonCustomFieldGroups = new PersonCustomFieldGroups();
            var dao = dblPersonCustomFieldGroups.getDataAccessObject("PersonCustomFieldGroupsKzaSaveRequired");
            var dtP = dao.GetDaten(pkKonZertSammelauftrag.ToString());
            // A missing or null flag counts as false, and FK_Person is read before the early
            // return even when nothing is saved.
            bool UnsavedDataExist = dtP.FieldWithCheck<bool>("UnsavedDataExist", 0, false);
            var fkPerson = dtP.FieldWithCheck<Guid>("FK_Person");

            if (!UnsavedDataExist)
                return;

            // The same key serves as the second parameter and as the object key, with mode 0.
            var dsCustomFieldGroups = dblPersonCustomFieldGroups.GetPersonCustomFieldGroups(fkPerson, pkKonZertSammelauftrag, 0, pkKonZertSammelauftrag);
            // save custom fields for present custom fieldgroups
            CustomFieldFactory.SetCustomFieldsetResultsForSammelauftrag(dsCustomFieldGroups, Midetec.eCLib.User.Sprache, pkKonZertSammelauftrag);
            // Saves the table named PersonCustomFieldGroups inside one transaction.
            dblPersonCustomFieldGroups.Update();
        }
    }
}
