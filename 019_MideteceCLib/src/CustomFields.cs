/*
 * Manages custom field sets, which are definitions serialized into a Definition column. It also
 * manages their result sets, which are per-object values serialized into a ResultSet column. Load
 * methods fill named tables in DsDaten. CustomFieldFactory turns rows into CustomFieldSet objects
 * and back, and Update writes the set, result and page-context tables in one transaction.
 * ValidateCustomFieldResults re-checks stored results against their definition and saves the
 * IsValid flags. Metadata holds the field-set categories in a static DataSet shared by all
 * instances.
 */
using System;
using System.Data;
using System.Linq;
using Midetec.Core;
using ValnoVio.eCInterfaces;
using ValnoVio.Shared.CustomFields;

namespace Midetec.eCLib
{
    public class CustomFields : eCDataLib, IDataLib
    {
        #region Dataset

        /// <summary>
        /// Static, so the metadata loaded by GetMetaDaten on one instance is the metadata every
        /// instance sees.
        /// </summary>
        private static DataSet _dsMeta;

        #endregion

        #region Konstanten
        public const int Category_Checklist = 3144064;
        public const int Category_KDL = 3144544;

        private const string STR_CustomFieldSet = "CustomFieldSet";
        private const string STR_CustomFieldResultSet = "CustomFieldResultSet";
        private const string STR_CustomFieldSetSearch = "CustomFieldSetSearch";
        private const string STR_PageZuContextFeedbackFieldSet = "PageZuContextFeedbackFieldSet";
        private const string STR_CustomFieldResultHistoryItems = "CustomFieldResultHistoryItems";
        private const string STR_CustomFieldResultHistory = "CustomFieldResultHistory";
        private const string STR_CustomFieldResultSetValidate = "CustomFieldResultSetValidate";

        #endregion

        #region META DATEN

        //Hinweis: 
        //Für eine uebergreifende Nutzung und evtl Optimierung sollten die MetaDaten im ein
        //DataSet Instanz liegen (und nicht in jedem Objekt einzeln vorhanden sein).
        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }
        #endregion

        #region properties
        public DataTable DT_CustomFieldSet
        {
            get { return this.DsDaten.Tables[STR_CustomFieldSet]; }
        }
        public DataTable DT_CustomFieldResultSet
        {
            get { return this.DsDaten.Tables[STR_CustomFieldResultSet]; }
        }
        public DataTable DT_CustomFieldSetSearch
        {
            get { return this.DsDaten.Tables[STR_CustomFieldSetSearch]; }
        }
        public DataTable DT_PageZuContextFeedbackFieldSet
        {
            get { return this.DsDaten.Tables[STR_PageZuContextFeedbackFieldSet]; }
        }
        public DataTable DT_CustomFieldResultHistoryItems
        {
            get { return this.DsDaten.Tables[STR_CustomFieldResultHistoryItems]; }
        }
        public DataTable DT_CustomFieldResultHistory
        {
            get { return this.DsDaten.Tables[STR_CustomFieldResultHistory]; }
        }

        #endregion

        #region Metadata

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            var dsMeta = DsMeta;

            var dt = GetHilfsDatenLeer("FieldSetCategory", StDeletedRow.Show);
            // Rows.Find needs a primary key on the table. Delete followed by AcceptChanges removes
            // the checklist category row entirely, so it never appears among the offered
            // categories.
            DataRow row = dt.Rows.Find(Category_Checklist);
            if (row != null)
            {
                row.Delete();
                row.AcceptChanges();
            }

            dsMeta.Tables.Add(dt);
        }

        #endregion

        #region Laden/ Speichern/Lschen, Allgemein
        public void GetDaten(string[] param)
        {


        }


        public DataTable GetWertelisten()
        {
            var dao = getDataAccessObject("WerteListen");
            // Both fixed parameters are passed as the string "0".
            return dao.GetDaten(new string[] { "0", "0" });
        }

        public DataTable GetWertelistenItems(Int32 FK_StArt)
        {
            var dao = getDataAccessObject("WerteListenItems");
            return dao.GetDaten(new string[] { FK_StArt.ToString(), "0", "0" });

        }

        public void Delete(Guid[] PK_CustomFieldSet)
        {
            var dao = getDataAccessObject(STR_CustomFieldSet, false);
            try
            {
                // A throwaway table with only the key column: LoadDataRow with true adds each row
                // as Unchanged, and Delete then marks it Deleted, so the DAO update sends one
                // delete per key. An empty array sends nothing, and a key given twice is deleted
                // twice.
                var dt = new DataTable();
                dt.Columns.Add("PK_CustomFieldSet", typeof(Guid));

                foreach (var pk in PK_CustomFieldSet)
                    dt.LoadDataRow(new object[] { pk }, true).Delete();

                dao.Update(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public void Search(string name = null, int FK_Category = 0)
        {
            var dao = getDataAccessObject(STR_CustomFieldSetSearch);
            // A null name is passed as a null parameter; the category goes through
            // IntEx.ToString_IFGreater with threshold 0.
            var dt = dao.GetDaten(new string[] { name, IntEx.ToString_IFGreater(FK_Category, 0) });
            // The old rows are cleared before the merge, so a new search replaces the previous
            // results instead of adding to them.
            if (DsDaten.Tables.Contains(dt.TableName)) DsDaten.Tables[dt.TableName].Clear();
            DsDaten.Merge(dt);
        }
        #endregion

        #region Laden/ Speichern/Lschen, Result
        public void GetCustomFieldSetResult(Guid PK_CustomFieldSetResult)
        {
            // Loads one result set by its key into CustomFieldResultSet, the table that
            // UpdateResultSetRow and Update work on.
            this.addDsTable(STR_CustomFieldResultSet, STR_CustomFieldResultSet, true, true, new string[] { PK_CustomFieldSetResult.ToString() });
        }

        public void GetCustomFieldResultHistory(Guid PK_CustomFieldResultSetHistory)
        {
            this.addDsTable(STR_CustomFieldResultHistory, new string[] { PK_CustomFieldResultSetHistory.ToString() });
        }

        public void GetCustomFieldResultHistoryItems(Guid PK_CustomFieldSet, Guid FK_Objekt, int FK_ObjektModus)
        {
            this.addDsTable(
                STR_CustomFieldResultHistoryItems, STR_CustomFieldResultHistoryItems, true, false,
                new string[] {
                    GuidEx.ToSelParamStr(PK_CustomFieldSet),
                    GuidEx.ToSelParamStr(FK_Objekt),
                    FK_ObjektModus.ToString()
                    }
            );
            InsertRowForNothingSelected(this.DT_CustomFieldResultHistoryItems);
        }

        #endregion 

        #region Laden/ Speichern/Lschen, Definition
        public void GetCustomFieldSetByPK(Guid PK_CustomFieldSet)
        {
            // The set query takes two parameters, the key and the ID; here the key is given and
            // the ID is left null.
            this.addDsTable(STR_CustomFieldSet, STR_CustomFieldSet, true, true, new string[] { PK_CustomFieldSet.ToString(), null });
        }

        public void GetCustomFieldSetByID(Guid ID_CustomFieldSet)
        {
            // Same query as GetCustomFieldSetByPK, but with the key null and the ID in the second
            // slot.
            this.addDsTable(STR_CustomFieldSet, STR_CustomFieldSet, true, true,
                new string[] { null, GuidEx.ToSelParamStr(ID_CustomFieldSet) });
        }

        public void GetPageZuContextFeedbackFieldSet(Guid ID_CustomFieldSet)
        {
            this.addDsTable(STR_PageZuContextFeedbackFieldSet, STR_PageZuContextFeedbackFieldSet, true, true,
                new string[] { GuidEx.ToSelParamStr(ID_CustomFieldSet) });
        }
        #endregion

        #region Validierung, Auswertung
        public void ValidateCustomFieldResultsByKZA(Guid FK_KonzertSammelauftrag)
        {
            // Limits the check to results of one KZA that are still pending validation.
            ValidateCustomFieldResults(null, null, FK_KonzertSammelauftrag, true);
        }
        private void ValidateCustomFieldResults(Guid? PK_CustomFieldSetFilter = null, Guid? ID_CustomFieldSetFilter = null, Guid? FK_KonzertSammelauftragFilter = null, bool? validationPending = null)
        {
            var dao = getDataAccessObject(STR_CustomFieldResultSetValidate);

            var dt = dao.GetDaten(new string[] {
                PK_CustomFieldSetFilter.HasValue? PK_CustomFieldSetFilter.Value.ToString(): null,
                ID_CustomFieldSetFilter.HasValue? ID_CustomFieldSetFilter.Value.ToString(): null,
                FK_KonzertSammelauftragFilter.HasValue? FK_KonzertSammelauftragFilter.Value.ToString(): null,
                validationPending.HasValue? validationPending.Value.ToString() : null
            });

            // Rows are grouped by ID_CustomFieldSet so that each definition is deserialized only
            // once, from the first row of its group, and then used for all rows in that group.
            var groups = dt.Select().ToLookup(k => (Guid)k["ID_CustomFieldSet"]);

            foreach (var group in groups)
            {
                CustomFieldSet fieldSetDesign = null; 
                string strFieldsetDesign = group.First()["Definition"].ToString();
                var fk_customFieldSet = (Guid)group.First()["FK_CustomFieldSet"];
                CustomFieldFactory.DeSerialize(fk_customFieldSet, strFieldsetDesign, out fieldSetDesign);

                foreach (DataRow row in group)
                {
                    var PK_customFieldSetResult = (Guid)row["PK_CustomFieldResultSet"];
                    var xmlCustomFieldSetResult = row["ResultSet"].ToString();
                    var isValidStored = (bool)row["isValid"];

                    CustomFieldResultSet fieldSetResults = null;
                    bool isValid = isValidStored;
                    // Any failure while deserializing or validating a result keeps the stored
                    // isValid value for that row instead of stopping the run. A failure while
                    // deserializing the definition itself is not caught.
                    try
                    {
                        CustomFieldFactory.DeserializeResultSet(PK_customFieldSetResult, xmlCustomFieldSetResult, out fieldSetResults);
                        fieldSetDesign.SetResultSet(fieldSetResults);
                        isValid = fieldSetResults.Validate();
                    }
                    catch (Exception)
                    {
                    }

                    row["IsValid"] = isValid;
                }
            }

            // All rows, changed or not, go back through the same DAO, with no transaction around
            // it.
            dao.Update(dt);
        }

        #endregion

        #region neues Objekt anlegen und Value setzen, Basiselement Field

        public CustomFieldSet CreateCustomFieldSet(Guid PK_FieldSet, int FK_FieldSetCategory, string defaultLanguage)
        {
            // Needs DT_CustomFieldSet to be loaded, or NewRow fails. A new set uses the same Guid
            // for both key and ID.
            var row = DT_CustomFieldSet.NewRow();
            row["PK_CustomFieldSet"] = PK_FieldSet;
            row["ID_CustomFieldSet"] = PK_FieldSet;
            row["FK_FieldSetCategory"] = FK_FieldSetCategory;
            // Uses the localized default name, or "<New FieldSet>" when no resource is found.
            row["Name"] = getRessourceString("FieldSetDesigner", "STRING.DefaultName", "<New FieldSet>");
            DT_CustomFieldSet.Rows.Add(row);

            var fieldSet = CustomFieldFactory.CreateFieldSet(PK_FieldSet, defaultLanguage, Guid.Empty);
            fieldSet.Name = row["Name"].ToString();
            // The row is already in the table; this fills Definition, Description and Hash from
            // the new object.
            UpdateCustomFieldSetRow(row, fieldSet);
            return fieldSet;
        }
        public void UpdateSort(CustomFieldSet fieldSet)
        {
            // Renumbers Sort to match list position and touches only fields whose value differs.
            // Example: sorts 0, 2, 5 become 0, 1, 2, and only the last two fields are changed.
            for (int i = 0; i < fieldSet.Fields.Count; i++)
            {

                int sortOld = fieldSet.Fields[i].Sort;
                if (sortOld == i) continue;
                fieldSet.Fields[i].Sort = i;
            }
        }


        /// <summary>
        /// Serialisiert das Objekt in die übergebene Zeile
        /// </summary>
        /// <param name="row"></param>
        /// <param name="fieldSet"></param>
        public void UpdateCustomFieldSetRow(DataRow row, CustomFieldSet fieldSet)
        {
            // Definition and Hash are both derived from the same object here, so they stay
            // consistent with each other.
            var strCustomFieldSet = CustomFieldFactory.Serialize(fieldSet);
            row["Definition"] = strCustomFieldSet;
            row["Name"] = fieldSet.Name;
            row["Description"] = fieldSet.Description;
            row["Hash"] = CustomFieldFactory.ComputeHash(fieldSet);
        }


        /// <summary>
        /// Deserialisiert das Objekt nach Bedarf (lazy loading)
        /// </summary>
        /// <param name="row"></param>
        /// <param name="rowResult">for performance reasons the result is delivered as separate resultset from the DB</param>
        /// <returns></returns>
        public CustomFieldSet GetCustomFieldSetObject(DataRow row, DataRow rowResult)
        {
            // The object is built in the current user's language, in upper case.
            var fieldSet = CustomFieldFactory.GetCustomFieldSetObject(row, rowResult, Midetec.eCLib.User.Sprache.ToUpper());

            return fieldSet; 
        }
        #endregion

        #region Verwaltung ResultSet, UpdateResultSetRow 
        public void UpdateResultSetRow(CustomFieldSet fieldSet, Guid FK_Objekt)
        {
            // Only current rows are searched, so a row marked deleted is not reused, and the
            // FK_CustomFieldSet column is matched against the set's ID.
            DataRow[] rows = DT_CustomFieldResultSet.Select(string.Format("FK_CustomFieldSet = '{0}' and FK_Objekt = '{1}'", fieldSet.IDCustomFields, FK_Objekt), "", DataViewRowState.CurrentRows);
            DataRow row = null;
            if (rows.Any()) row = rows.First();
            else
            {
                //new row
                row = DT_CustomFieldResultSet.NewRow();
                // A new result row gets a comb Guid, an empty object group and mode 0.
                row["PK_CustomFieldResultSet"] = GuidEx.NewCombGuid();
                row["FK_CustomFieldSet"] = fieldSet.IDCustomFields;
                row["FK_Objekt"] = FK_Objekt;
                row["FK_ObjektGruppe"] = Guid.Empty;
                row["FK_ObjektModus"] = 0;
                DT_CustomFieldResultSet.Rows.Add(row);
            }
            row["ResultSet"] = CustomFieldFactory.SerializeResultSet(fieldSet.GetResultSet());
        }
        #endregion

        #region Update + Sonstige

        /// <summary>
        /// Update
        /// </summary>
        public void Update()
        {
            var dao = getDataAccessObject(STR_CustomFieldSet, true);
            var daoResult = getDataAccessObject(STR_CustomFieldResultSet, true);
            var daoContext = getDataAccessObject(STR_PageZuContextFeedbackFieldSet, true);
            try
            {
                BeginnTran();
                // Each table is written only if it has been loaded; all three writes share one
                // transaction, in this order, and any failure rolls back all of them.
                if (DT_CustomFieldSet != null)
                    dao.Update(DT_CustomFieldSet);
                if (DT_CustomFieldResultSet != null)
                    daoResult.Update(DT_CustomFieldResultSet);
                if (DT_PageZuContextFeedbackFieldSet != null)
                    daoContext.Update(DT_PageZuContextFeedbackFieldSet);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        #endregion 

        #region Konfiguration FieldSetGroups für Personen


        public void GetPersonCustomFieldGroups(Guid FK_PersonKunde, Guid PK_KonZertSammelauftrag)
        {
            var dao = getDataAccessObject("PersonCustomFieldGroups");
            var dt = dao.GetDaten(
                new string[] { GuidEx.ToSelParamStr(FK_PersonKunde), GuidEx.ToSelParamStr(PK_KonZertSammelauftrag) }
                );

            addDsTable(dt);
        }

        public void UpdatePersonCustomFieldGroups()
        {
            var dao = getDataAccessObject("PersonCustomFieldGroups", true);
            try
            {
                BeginnTran();
                // Writes the table named PersonCustomFieldGroups from DsDaten, so the table loaded
                // by GetPersonCustomFieldGroups must carry that name.
                dao.Update(DsDaten.Tables["PersonCustomFieldGroups"]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }


        #endregion

        #region Sprachen
        public DataTable GetAllLanguages()
        {
            DataTable dt = GetAlleSprachen("Sprachen");
            // Making Sprache the primary key allows Rows.Find by language code. Duplicate Sprache
            // values would make this assignment throw.
            dt.PrimaryKey = new DataColumn[] { dt.Columns["Sprache"] };
            return dt;
        }
        #endregion
    }
}
