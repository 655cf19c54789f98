/*
 * Builds filter templates and filter instances from the rows cached in a FilterData object, asking
 * FilterData to load rows first when they are missing, and writes edited instances back into those
 * same tables. GetFilterTemplate reads a template row and its item rows. GetFilterInstance builds
 * that template, lets the FilterInstance constructor create one item per template item, fills item
 * values from instance-item rows, and recurses into child instances. UpdateFilterInstance mirrors
 * the object tree back into rows, creating missing rows and deleting child rows no longer in the
 * tree. Item classes are found by reflection through FilterAttribute identifiers and cached in a
 * static array.
 */
#define DEBUG
using System;
using System.Linq;
using System.Data;
using System.Reflection;
using System.Collections.Generic;
using System.Diagnostics;
using IDataAccessLayerBase;

namespace Midetec.eCLib.Filters
{
    public class FilterFactory
    {
        /// <summary>
        /// Every type in this assembly that carries FilterAttribute; filled on the first
        /// GetFilterItemTypes call, shared by all FilterFactory objects and not reset afterwards.
        /// </summary>
        private static Type[] _filterTypes;

        #region Summary: Loading and Updating Instances

        /// <summary>
        /// Loads the template into data only when it is not already cached, then copies the
        /// template row and each of its item rows into objects. Throws when no row exists even
        /// after loading.
        /// </summary>
        public FilterTemplate GetFilterTemplate(FilterData data, Guid templateID)
        {
            if (!data.HasFilterTemplate(templateID))
                data.GetFilterTemplate(templateID);

            // Rows.Find searches the table's primary key, so DT_FilterTemplate must define one.
            DataRow templateRow = data.DT_FilterTemplate.Rows.Find(templateID);

            if (templateRow == null)
                throw new Exception("No template row found for id " + templateID);

            FilterTemplate template = new FilterTemplate();
            template.ID = (Guid)templateRow["PK_FilterTemplate"];
            template.Name = templateRow["Name"].ToString();
            template.Objekt = templateRow["Objekt"].ToString();
            template.ProcedureName = templateRow["ProcedureName"].ToString();
            template.SimpleExtendedMode = Convert.ToBoolean(templateRow["SimpleExtendedMode"]);

            // The GUID is quoted because DataTable.Select compares it as a string literal against
            // the Guid column. The "FilterOrder" sort means template.Items come back in that
            // order, and CurrentRows skips rows marked deleted.
            string filter = string.Format("FK_FilterTemplate = '{0}'", templateID);
            foreach (DataRow itemRow in data.DT_FilterTemplateItem.Select(filter, "FilterOrder", DataViewRowState.CurrentRows))
            {
                FilterTemplateItem item = new FilterTemplateItem();
                item.ID = (Guid)itemRow["PK_FilterTemplateItem"];
                item.FilterDefinitionID = (Guid)itemRow["FK_FilterDefinition"];
                item.Name = itemRow["FilterName"].ToString();
                item.Key = itemRow["FilterKey"].ToString();

                // IgnoreFilterKey is optional in the loaded schema; without the column IgnoreKey
                // stays false, so GetParameters prefixes this item's parameter names with its key.
                if (data.DT_FilterTemplateItem.Columns.Contains("IgnoreFilterKey"))
                    item.IgnoreKey = (bool)itemRow["IgnoreFilterKey"];

                item.Order = (int)itemRow["FilterOrder"];
                item.LoadProperties(itemRow["Properties"].ToString());

                template.AddItem(item);
            }

            return template;
        }

        /// <summary>
        /// Looks in the cache first and asks data to load by name only when nothing is found.
        /// Returns null, rather than throwing, when the name is still unknown.
        /// </summary>
        public FilterTemplate GetFilterTemplate(FilterData data, string name)
        {
            Guid templateID = data.FindFilterTemplate(name);

            if (templateID == Guid.Empty)
            {
                data.GetFilterTemplate(name);
                templateID = data.FindFilterTemplate(name);
            }

            if (templateID == Guid.Empty)
                return null;

            return GetFilterTemplate(data, templateID);
        }

        /// <summary>
        /// When a row with the requested ID exists it is used directly. Otherwise the code looks
        /// for the row whose FK_FilterInstanceOrig points at fkInstanceOriginal (or at instanceID
        /// when none is given), and that row is given the requested ID. Child instances are read
        /// from rows whose FK_FilterInstanceParent matches, ordered by SortOrder.
        /// </summary>
        public FilterInstance GetFilterInstance(FilterData data, Guid instanceID, Guid templateID, Dictionary<string, object> dynamicItemValueOverrides = null, Guid? fkInstanceOriginal = null, bool publicFilterAdminMode = false)
        {
            // searchForID always keeps the requested ID; instanceID may be replaced below by the
            // original's ID.
            Guid searchForID = instanceID;
            if (!data.HasFilterInstance(searchForID))
            {
                // add
                data.GetFilterInstance(searchForID, templateID, new Guid(User.PK_Person), publicFilterAdminMode);
            }

            DataRow instanceRow = data.DT_FilterInstance.Rows.Find(searchForID);
            if (instanceRow == null)
            {
                // Example: request A with fkInstanceOriginal B and no row A cached; the row whose
                // FK_FilterInstanceOrig is B is taken, then rekeyed below to PK A with
                // FK_FilterInstanceOrig B.
                instanceID = fkInstanceOriginal.HasValue ? fkInstanceOriginal.Value : instanceID;
                if (!data.HasFilterInstance(instanceID))
                {
                    Debug.Assert(data.HasFilterInstance(instanceID), "Strange. Should already be here.");
                    data.GetFilterInstance(instanceID, templateID, new Guid(User.PK_Person), publicFilterAdminMode);
                }
                instanceRow = data.DT_FilterInstance.Select(string.Format("FK_FilterInstanceOrig = '{0}'", instanceID)).FirstOrDefault();

                if (instanceRow == null)
                    throw new Exception("No instance row found for id " + instanceID);
            }


            // The template is rebuilt from its rows on each call. The constructor creates the
            // items and already applies any dynamic overrides.
            FilterTemplate template = GetFilterTemplate(data, templateID);
            FilterInstance instance = new FilterInstance(template, dynamicItemValueOverrides);
            instance.Name = instanceRow["Name"].ToString();
            instance.Description = instanceRow["Description"].ToString();
            instance.ID = searchForID;
            instance.IsPinned = (bool)instanceRow["IsPinned"];
            instance.IsPublic = (bool)instanceRow["IsPublic"];
            instance.IsStandard = (bool)instanceRow["IsStandard"];
            instance.IDPersonOwner = (Guid)instanceRow["FK_PersonOwner"];

            // For a direct hit this writes back the same key; for a copy found by its original it
            // rekeys the row to the requested ID.
            instanceRow["PK_FilterInstance"] = searchForID;
            if (searchForID != instanceID)
                instanceRow["FK_FilterInstanceOrig"] = instanceID;
            if (!instanceRow.IsNull("FK_FilterInstanceOrig"))
                instance.IDOrigin = (Guid)instanceRow["FK_FilterInstanceOrig"];

            // A copy reads item rows and child rows under its original's ID. Example: copy C of
            // original O filters on FK_FilterInstance = 'O', so C shows O's stored values.
            var _id = instance.ID;
            if (instance.IDOrigin != Guid.Empty)
                _id = instance.IDOrigin;
           
            foreach (FilterTemplateItem templateItem in template.Items)
            {
                string filter = string.Format("FK_FilterInstance = '{0}' and FK_FilterTemplateItem = '{1}'", _id, templateItem.ID);
                DataRow instanceItemRow = data.DT_FilterInstanceItem.Select(filter, "FilterOrder", DataViewRowState.CurrentRows).FirstOrDefault();

                // Relies on the constructor having created an item for this template item; First
                // throws InvalidOperationException if none matches.
                FilterInstanceItem instanceItem = instance.Items.First(i => i.TemplateItem.ID == templateItem.ID);

                // Without a stored row the item keeps an empty ID and its constructed defaults, so
                // UpdateFilterInstance will create a row for it.
                if (instanceItemRow != null)
                {
                    instanceItem.ID = (Guid)instanceItemRow["PK_FilterInstanceItem"];
                    instanceItem.Order = (int)instanceItemRow["FilterOrder"];

                    object dynamicValue = null;
                    // Overrides are keyed by the template item's Name, not its Key. Checking them
                    // here stops LoadValues from overwriting a value the constructor injected.
                    if (dynamicItemValueOverrides != null && dynamicItemValueOverrides.TryGetValue(instanceItem.TemplateItem.Name, out dynamicValue))
                    {
                        instanceItem.SetDynamicValue(dynamicValue);
                    }
                    else
                    {
                        instanceItem.LoadValues(instanceItemRow["Values"].ToString());
                    }
                }
            }

            var childInstanceRows = data.DT_FilterInstance.Select("FK_FilterInstanceParent = '" + _id.ToString() + "'", "SortOrder");
            foreach (DataRow iR in childInstanceRows)
            {
                // The column holds the operand as its underlying integer, which unboxes directly
                // to the enum.
                FilterInstanceChildOperand fico = (FilterInstanceChildOperand)iR["FK_FilterInstanceOperand"];
                // Recurses once per nesting level. Children are loaded without an original ID but
                // with the same overrides and admin mode.
                FilterInstance cI = GetFilterInstance(data, (Guid)iR["PK_FilterInstance"], (Guid)iR["FK_FilterTemplate"], dynamicItemValueOverrides, null, publicFilterAdminMode);
                instance.AddChildInstance(cI, fico);
            }

            return instance;
        }


        /// <summary>
        /// Builds an instance from the template's own item rows: each item's ID and Order come from
        /// its template item row, and its values come from that row's Properties text unless an
        /// override exists. Name, flags and ID keep their defaults, so a later UpdateFilterInstance
        /// would insert it as a new instance.
        /// </summary>
        public FilterInstance GetFilterAdHocInstance(FilterData data, Guid instanceID, Guid templateID, Dictionary<string, object> dynamicItemValueOverrides = null, bool publicFilterAdminMode = false)
        {
            if (!data.HasFilterInstance(instanceID))
                data.GetFilterInstance(instanceID, templateID, new Guid(User.PK_Person), publicFilterAdminMode);


            DataRow instanceRow = data.DT_FilterInstance.Rows.Find(instanceID);

            FilterTemplate template = GetFilterTemplate(data, templateID);
            FilterInstance instance = new FilterInstance(template, dynamicItemValueOverrides);

            var _id = instance.ID;
            if (instance.IDOrigin != Guid.Empty)
                _id = instance.IDOrigin;

            foreach (FilterTemplateItem templateItem in template.Items)
            {
                string filter = string.Format(" PK_FilterTemplateItem = '{0}'", templateItem.ID);

                DataRow instanceItemRow = data.DT_FilterTemplateItem.Select(filter, "FilterOrder", DataViewRowState.CurrentRows).FirstOrDefault();
                FilterInstanceItem instanceItem = instance.Items.First(i => i.TemplateItem.ID == templateItem.ID);



                if (instanceItemRow != null)
                {
                    instanceItem.ID = (Guid)instanceItemRow["PK_FilterTemplateItem"];
                    instanceItem.Order = (int)instanceItemRow["FilterOrder"];

                    object dynamicValue = null;
                    if (dynamicItemValueOverrides != null && dynamicItemValueOverrides.TryGetValue(instanceItem.TemplateItem.Name, out dynamicValue))
                    {
                        instanceItem.SetDynamicValue(dynamicValue);
                    }
                    else
                    {
                        instanceItem.LoadValues(instanceItemRow["Properties"].ToString());
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// Loads all instances of the template for userID, builds each top-level one (children come
        /// in through recursion), then drops those failing the whitelist.
        /// </summary>
        public FilterInstance[] GetFilterInstances(FilterData data, Guid templateID, Guid userID, Dictionary<string, object> dynamicItemValueOverrides = null, bool publicFilterAdminMode = false)
        {
            data.GetFilterInstances(templateID, userID, publicFilterAdminMode);

            List<FilterInstance> listOfLoadInstances = new List<FilterInstance>();
            // "is null" keeps only root instances, so children appear once, under their parents,
            // and not again as separate entries.
            string filter = string.Format("FK_FilterTemplate = '{0}' and FK_FilterInstanceParent is null", templateID);
            foreach (DataRow row in data.DT_FilterInstance.Select(filter, "", DataViewRowState.CurrentRows))
            {

                Guid instanceID = (Guid)row["PK_FilterInstance"];
                listOfLoadInstances.Add(GetFilterInstance(data, instanceID, templateID, dynamicItemValueOverrides, null, publicFilterAdminMode));

            }

            FilterInstance[] returnListInstances = WhitelistFilterInstances(data, listOfLoadInstances);

            return returnListInstances;
        }

        /// <summary>
        /// For each whitelist key, removes every instance whose item with that key holds a value
        /// outside the allowed list. A removed instance's row is deleted and the table's changes
        /// are accepted, which removes the row from the cache without a pending delete. It also
        /// commits every other pending change in DT_FilterInstance.
        /// </summary>
        public FilterInstance[] WhitelistFilterInstances(FilterData data, List<FilterInstance> listOfLoadInstances)
        {
            if (data.WhitelistFilterItemValue != null)
            {
                foreach (var whitelistKey in data.WhitelistFilterItemValue)
                {
                    string key = whitelistKey.Key;
                    string[] allowedValues = whitelistKey.Value;
                    // Iterates over a snapshot, backwards, so removing from listOfLoadInstances
                    // does not disturb the loop.
                    FilterInstance[] cList = listOfLoadInstances.ToArray();
                    for (int i = (cList.Length - 1); i >= 0; i--)
                    {
                        FilterInstance inst = cList[i];
                        bool allowed = true;
                        // For a parent only its children are checked, and the first rejected child
                        // rejects the whole parent; the parent's own items are not examined.
                        if (inst.HasChildren)
                        {
                            foreach (FilterInstance child in inst.Children)
                            {
                                allowed = InstanceAllowed(key, allowedValues, child);
                                if (!allowed)
                                {
                                    break;
                                }
                            }
                            
                        }
                        else
                        {
                            allowed = InstanceAllowed(key, allowedValues, inst);
                        }
                        if (!allowed)
                        {
                            listOfLoadInstances.Remove(inst);
                            data.DT_FilterInstance.Rows.Find(inst.ID).Delete();
                            data.DT_FilterInstance.AcceptChanges();

                        }
                    }
                }
            }
            return listOfLoadInstances.ToArray();
        }

        /// <summary>
        /// An empty allowed list means no restriction. Only an item whose template Key equals key
        /// and that yields exactly one parameter with a non-null value is checked. Its value is
        /// split on '|', and every part must be allowed. Example: value "a|b" with allowed {"a"}
        /// gives false. Instances without such an item pass.
        /// </summary>
        private bool InstanceAllowed(string key, string[] allowedValues, FilterInstance inst)
        {
            if (allowedValues.Length == 0)
                return true;

            FilterInstanceItem item = null;
            if ((item = inst.Items.FirstOrDefault(e => e.TemplateItem.Key == key)) != null)
            {
                FilterParameter[] fpList = item.GetParameters();
                if (fpList != null && fpList.Length == 1 && fpList[0].Value != null)
                {
                    string[] fkFilterElementValues = fpList[0].Value.ToString().Split('|');
                    foreach(string fkfev in fkFilterElementValues)
                    {
                        if (!allowedValues.Contains(fkfev))
                            return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Inserts a row when the instance has no ID or its row is missing, otherwise edits the
        /// existing row. Columns are assigned only when they differ, which keeps untouched rows out
        /// of the Modified state. Recursive calls pass update false, so only the outermost call
        /// runs data.Update once for the whole tree.
        /// </summary>
        public void UpdateFilterInstance(FilterInstance instance, FilterData data, bool update = true)
        {
            bool insert = instance.ID == Guid.Empty;
            DataRow instanceRow;
            // cInstanceId becomes the foreign key for any item rows created below, so it must hold
            // the new key after an insert.
            Guid cInstanceId = instance.ID;
            bool cInstNotExist = false;
            if (!insert)
            {
                // A missing table is treated like a missing row and leads to CreateFilterInstance.
                if (data.DT_FilterInstance != null)
                {
                    instanceRow = data.DT_FilterInstance.Rows.Find(cInstanceId);
                    if (instanceRow == null)
                    {
                        cInstNotExist = true;
                    }
                }
                else
                {
                    cInstNotExist = true;
                }
            }
            if (insert || cInstNotExist)
            {
                instanceRow = data.CreateFilterInstance(instance.Template.ID);
                // The generated key is written back to the instance so children saved later can
                // reference it as their parent.
                instance.ID = cInstanceId = (Guid)instanceRow["PK_FilterInstance"];
            }
            else
            {
                instanceRow = data.DT_FilterInstance.Rows.Find(cInstanceId);
            }

            if (instanceRow["Name"].ToString() != instance.Name)
                instanceRow["Name"] = instance.Name;
            if (instanceRow["Description"].ToString() != instance.Description)
                instanceRow["Description"] = instance.Description;
            if ((bool)instanceRow["IsPinned"] != instance.IsPinned)
                instanceRow["IsPinned"] = instance.IsPinned;
            if ((bool)instanceRow["IsPublic"] != instance.IsPublic)
                instanceRow["IsPublic"] = instance.IsPublic;
            if ((bool)instanceRow["IsStandard"] != instance.IsStandard)
                instanceRow["IsStandard"] = instance.IsStandard;

            // A top-level instance must carry no parent link, operand or sort order, so each is
            // cleared to DBNull when set.
            if (instance.ParentInstance == null)
            {
                if (!instanceRow.IsNull("FK_FilterInstanceParent"))
                    instanceRow["FK_FilterInstanceParent"] = DBNull.Value;
                if (!instanceRow.IsNull("FK_FilterInstanceOperand"))
                    instanceRow["FK_FilterInstanceOperand"] = DBNull.Value;
                if (!instanceRow.IsNull("SortOrder"))
                    instanceRow["SortOrder"] = DBNull.Value;
            }
            else
            {
                // Comparing through ToString lets a DBNull column (empty string) count as
                // different from any real ID or number.
                if (instanceRow["FK_FilterInstanceParent"].ToString() != instance.ParentInstance.ID.ToString())
                    instanceRow["FK_FilterInstanceParent"] = instance.ParentInstance.ID;
                if (instanceRow["FK_FilterInstanceOperand"].ToString() != ((int)instance.ParentOperand).ToString())
                    instanceRow["FK_FilterInstanceOperand"] = instance.ParentOperand;
                // SortOrder is the child's index in its parent's Children list, and
                // GetFilterInstance reloads children sorted by it, so list order is what persists.
                if (instanceRow["SortOrder"].ToString() != instance.ParentInstance.Children.IndexOf(instance).ToString())
                    instanceRow["SortOrder"] = instance.ParentInstance.Children.IndexOf(instance);
            }

            // Update only if not an copy/orig item
            if (instance.IDOrigin == Guid.Empty)
            {
                foreach (FilterInstanceItem instanceItem in instance.Items)
                {
                    // A row is created when the item was never saved or its row has vanished from
                    // the cache; the new key is written back to the item.
                    insert = instanceItem.ID == Guid.Empty;
                    DataRow instanceItemRow = data.DT_FilterInstanceItem.Rows.Find(instanceItem.ID);

                    if (insert || instanceItemRow == null)
                    {
                        instanceItemRow = data.CreateFilterInstanceItem(cInstanceId, instanceItem.TemplateItem.ID);

                        instanceItem.ID = (Guid)instanceItemRow["PK_FilterInstanceItem"];
                    }

                    // SaveValues is compared with the stored text so an unchanged item row stays
                    // Unchanged.
                    string itemValue = instanceItem.SaveValues();
                    if (instanceItemRow["Values"].ToString() != itemValue)
                        instanceItemRow["Values"] = itemValue;
                }

                // KINDERFILTERIDs
                // Get all current instance IDs from DB for all children
                Dictionary<Guid, DataRow> deleteInstanceIds = data.DT_FilterInstance.Select("FK_FilterInstanceParent = '" + instance.ID.ToString() + "'", "", DataViewRowState.CurrentRows).ToDictionary(dr => (Guid)dr["PK_FilterInstance"]);
                // Children are saved first, which gives new children their IDs. Every child still
                // in Children is then struck from the dictionary, leaving only rows of removed
                // children.
                foreach (FilterInstance child in instance.Children)
                {
                    UpdateFilterInstance(child, data, false);
                    // Filter to be deleted will remain in deleteInstanceIds
                    deleteInstanceIds.Remove(child.ID);
                }

                // Delete only actual exising filters from database, may be that children deleted both directly and automatically, but double easier than bookkeeping
                foreach (KeyValuePair<Guid, DataRow> toBeDeletedIteam in deleteInstanceIds)
                {
                    toBeDeletedIteam.Value.Delete();
                }
            }
            else
            {
                // Cleanup for orig item to prevent save between applying
                DataRow[] itemRows = data.DT_FilterInstanceItem.Select("FK_FilterInstance = '" + instance.IDOrigin + "'");
                foreach (DataRow row in itemRows)
                {
                    // AcceptChanges marks each of the original's item rows Unchanged, so
                    // data.Update below sends none of their pending edits.
                    row.AcceptChanges();
                }
            }

            // Only the outermost call sends changes; recursive child saves pass false.
            if (update)
                data.Update();
        }

        /// <summary>
        /// Deletes the instance's item rows and then its own row, and sends the deletes with
        /// data.Update. Child instance rows are not deleted here.
        /// </summary>
        public void DeleteFilterInstance(FilterInstance instance, FilterData data)
        {
            // An unsaved instance has no rows, so there is nothing to delete.
            if (instance.ID == Guid.Empty)
                return;

            Guid instanceID = instance.ID;
            DataRow instanceRow = data.DT_FilterInstance.Rows.Find(instanceID);

            foreach (FilterInstanceItem instanceItem in instance.Items)
            {
                // Items are saved together, so the first unsaved item means none after it have
                // rows.
                // A copy's item rows belong to its original and are left in place.
                if (instanceItem.ID == Guid.Empty || instance.IDOrigin != Guid.Empty)
                {
                    // Items should always be saved after the first
                    break;
                }

                DataRow instanceItemRow = data.DT_FilterInstanceItem.Rows.Find(instanceItem.ID);

                instanceItemRow.Delete();
            }

            instanceRow.Delete();
            data.Update();
        }

        public ProzedurParameter[] GetParameters(FilterInstance instance, bool init = false)
        {
            List<ProzedurParameter> paramList = new List<ProzedurParameter>();

            foreach (FilterInstanceItem instanceItem in instance.Items)
            {
                FilterParameter[] fparams = instanceItem.GetParameters();
                foreach (FilterParameter fparam in fparams)
                {
                    string parameterName = string.Empty;
                    if (instanceItem.TemplateItem.IgnoreKey)
                    {
                        parameterName = string.Format("@{0}", fparam.Suffix ?? "");
                    }
                    else
                    {
                        parameterName = string.Format("@{0}{1}", instanceItem.TemplateItem.Key, fparam.Suffix ?? "");
                    }

                    paramList.Add(new ProzedurParameter(parameterName, fparam.Value));
                }
            }

            paramList.Add(new ProzedurParameter("@Init", init));

            return paramList.ToArray();
        }
        #endregion

        #region Summary: Creating individual filter types

        /// <summary>
        /// Uses the template item's own definition ID to choose the item class.
        /// </summary>
        public static FilterInstanceItem CreateItem(FilterTemplateItem templateItem)
        {
            return CreateItem(templateItem.FilterDefinitionID, templateItem);
        }

        /// <summary>
        /// Throws when no class with a FilterAttribute matches the definition ID; otherwise the
        /// item is created and given the template item's Order.
        /// </summary>
        public static FilterInstanceItem CreateItem(Guid filterDefinitionID, FilterTemplateItem templateItem)
        {
            Type filterType = FindFilterType(filterDefinitionID);
            if (filterType == null)
                throw new Exception("Could not find filter type with identifier " + filterDefinitionID);

            FilterInstanceItem filter = CreateFilter(filterType, templateItem);

            return filter;
        }

        /// <summary>
        /// Scans only the assembly that contains FilterFactory, and only the first time; later
        /// calls return the cached array.
        /// </summary>
        public static Type[] GetFilterItemTypes()
        {
            if (_filterTypes == null)
            {
                _filterTypes = (from t in typeof(FilterFactory).Assembly.GetTypes()
                               where t.GetCustomAttributes(typeof(FilterAttribute), true).Length > 0
                               select t).ToArray();
            }

            return _filterTypes;
        }

        /// <summary>
        /// The filter type must have a public constructor taking a FilterTemplateItem. Any failure,
        /// such as a missing constructor or an exception thrown inside it, is rethrown with the
        /// type name and the original as inner exception.
        /// </summary>
        private static FilterInstanceItem CreateFilter(Type filterType, FilterTemplateItem templateItem)
        {
            try
            {
                var filter = (FilterInstanceItem)Activator.CreateInstance(filterType, new object[] { templateItem });

                // Kopiera evt. order
                if (templateItem != null)
                    filter.Order = templateItem.Order;

                return filter;
            }
            catch (Exception e)
            {
                throw new Exception("Could not create filter " + filterType.Name + ":" + e.Message, e);
            }
        }

        /// <summary>
        /// Linear scan comparing each attribute's Identifier with the GUID's default hyphenated
        /// text, case-insensitively, so an upper-case identifier also matches. Returns the first
        /// match or null. Indexing [0] is safe because the list holds only types carrying the
        /// attribute.
        /// </summary>
        private static Type FindFilterType(Guid identifier)
        {
            Type[] filterTypes = GetFilterItemTypes();

            foreach (Type t in filterTypes)
            {
                var se = (FilterAttribute)t.GetCustomAttributes(typeof(FilterAttribute), true)[0];
                if (se.Identifier.ToLower() == identifier.ToString().ToLower())
                    return t;
            }

            return null;
        }
        #endregion
    }
}
