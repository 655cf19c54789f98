/*
 * Loads, caches, edits and saves filter templates, template items, filter instances and instance
 * items as named tables inside the inherited DsDaten DataSet. It also runs filter instances
 * against stored procedures and fetches the lookup tables the filters need. The Get methods reload
 * tables through addDsTable, first dropping rows already cached for the same keys. The Create
 * methods add rows with new comb GUIDs to tables that must already be loaded. Update writes all
 * four tables back in one transaction. ExecInstance either runs one leaf instance or folds the
 * results of its children with And, Or and Except on primary keys, while GetMetaDaten fills a
 * static metadata DataSet that every FilterData object shares.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Midetec.Core.Data;
using Midetec.Core;
using IDataAccessLayerBase;
using Midetec.eCLib.Filters.Types;

namespace Midetec.eCLib.Filters
{
    public class FilterData : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// The field is static, so every FilterData object reads and writes the same metadata
        /// DataSet through this override, and a GetMetaDaten call on one object replaces it for all
        /// of them.
        /// </summary>
        private static DataSet _dsMeta;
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


        #region Static Definitions

        /// <summary>
        /// These names serve as table names inside DsDaten and DsMeta and are also the names handed
        /// to addDsTable and getDataAccessObject, so the loaded tables must carry exactly these
        /// names for the DT_ properties to find them.
        /// </summary>
        public const String STR_FilterDefinition = "FilterDefinition";
        public const String STR_FilterTemplate = "FilterTemplate";
        public const String STR_FilterTemplateItem = "FilterTemplateItem";
        public const String STR_FilterInstance = "FilterInstance";
        public const String STR_FilterInstanceItem = "FilterInstanceItem";
        public const String STR_FilterTest = "FilterTest";
        public const String STR_FilterRepeaterWeb = "FilterRepeaterWeb";


        #endregion

        public FilterData()
            : base()
        {
        }

        #region Properties

        /// <summary>
        /// Repository zum Laden/Vorhalten der Selektionen
        /// </summary>
        public DataTable DT_FilterTemplate
        {
            get
            {
                // The DataTableCollection indexer returns null when no table of that name has been
                // loaded yet, which is why HasFilterInstance, FindFilterTemplate,
                // CreateFilterInstance and Update test these properties for null.
                return DsDaten.Tables[STR_FilterTemplate];
            }
        }

        /// <summary>
        /// Repository zum Laden/Vorhalten der Selektionen
        /// </summary>
        public DataTable DT_FilterTemplateItem
        {
            get
            {
                return DsDaten.Tables[STR_FilterTemplateItem];
            }
        }
        /// <summary>
        /// Repository zum Laden/Vorhalten der Selektionen
        /// </summary>
        public DataTable DT_FilterInstance
        {
            get
            {
                return DsDaten.Tables[STR_FilterInstance];
            }
        }

        /// <summary>
        /// Repository zum Laden/Vorhalten der Selektionen
        /// </summary>
        public DataTable DT_FilterInstanceItem
        {
            get
            {
                return DsDaten.Tables[STR_FilterInstanceItem];
            }
        }

        public DataTable DT_Repeater
        {
            get
            {
                return DsDaten.Tables[STR_FilterRepeaterWeb];
            }
        }

        public bool HasFilterInstance(Guid PK_FilterInstance)
        {
            // Rows.Find works only when the table has a primary key; without one it throws rather
            // than returning false.
            return DT_FilterInstance != null && DT_FilterInstance.Rows.Find(PK_FilterInstance) != null;
        }

        public bool HasFilterTemplate(Guid PK_FilterTemplate)
        {
            return DT_FilterTemplate != null && DT_FilterTemplate.Rows.Find(PK_FilterTemplate) != null;
        }

        public Guid FindFilterTemplate(string name)
        {
            if (DT_FilterTemplate == null)
            {
                return Guid.Empty;
            }
            // Single quotes are doubled for the Select expression, so a name like O'Brien becomes
            // Name = 'O''Brien'. A null name is searched as an empty string. Only current rows are
            // searched, so a deleted template is not found, and with several matches the first one
            // wins.
            DataRow[] rows = DT_FilterTemplate.Select(String.Format("Name = '{0}'", (name ?? "").Replace("'", "''")), "", DataViewRowState.CurrentRows);
            if (rows.Length > 0)
                return ((Guid)rows[0]["PK_FilterTemplate"]);
            else
                return Guid.Empty;
        }

        /// <summary>
        /// Builds a result grid for test runs, with one row per top-level instance of each given
        /// template. DT_FilterInstance must already be loaded and must contain a TemplateName
        /// column.
        /// </summary>
        public DataTable GetFilterTestTable(Guid[] PK_FilterTemplates, bool clear)
        {
            DataTable dt = null;
            // The table is created on first use and kept in DsDaten, so later calls append to the
            // same rows unless clear is true. A template GUID listed twice adds its instances
            // twice.
            if (!DsDaten.Tables.Contains(STR_FilterTest))
            {
                dt = new DataTable(STR_FilterTest);
                dt.Columns.Add("PK_FilterInstance", typeof (Guid));
                dt.Columns.Add("Name", typeof (string));
                dt.Columns.Add("Template", typeof (string));
                dt.Columns.Add("PersonOwner", typeof (string));
                dt.Columns.Add("ResultCount", typeof (int));
                dt.Columns.Add("Duration", typeof (decimal));
                dt.Columns.Add("Success", typeof (bool));
                dt.Columns.Add("ErrorMessage", typeof (string));
                DsDaten.Tables.Add(dt);
            }
            else
            {
                dt = DsDaten.Tables[STR_FilterTest];
            }
            if (clear)
                dt.Rows.Clear();

            foreach (Guid x in PK_FilterTemplates)
            {
                // FK_FilterInstanceParent IS NULL limits the rows to top-level instances, so child
                // instances of a composite filter get no row of their own.
                string select =
                    String.Format(
                        "FK_FilterTemplate = '{0}' AND FK_FilterInstanceParent IS NULL",x);
                foreach (DataRow dr in DT_FilterInstance.Select(select))
                {
                    DataRow newRow = dt.NewRow();
                    newRow["PK_FilterInstance"] = dr["PK_FilterInstance"];
                    newRow["Name"] = dr["Name"];
                    newRow["Template"] = dr["TemplateName"];
                    newRow["PersonOwner"] = dr["PersonOwner"];
                    // These are the values before a run: Success false and Duration 0, while
                    // ResultCount and ErrorMessage stay DBNull until something fills them.
                    newRow["Success"] = false;
                    newRow["Duration"] = 0;

                    dt.Rows.Add(newRow);
                }
            }

            return dt;
        }

        #endregion

        #region GetDaten


        /// <summary>
        /// Reloads one instance and its items from the database. Any cached copy is dropped first,
        /// and both tables get the same argument list: instance key, template key, null, user and
        /// admin mode as a bit string.
        /// </summary>
        public void GetFilterInstance(Guid PK_FilterInstance, Guid PK_FilterTemplate, Guid FK_User, bool publicFilterAdminMode)
        {
            if (DsDaten.Tables.Contains(STR_FilterInstance))
            {
                DataRow dr = DT_FilterInstance.Rows.Find(PK_FilterInstance);
                if (dr != null)
                {
                    // DT_FilterInstanceItem is assumed loaded whenever the instance table is.
                    DataRow[] rowItems = DT_FilterInstanceItem.Select(String.Format("FK_FilterInstance = '{0}'", PK_FilterInstance));
                    foreach (DataRow item in rowItems)
                    {
                        // Delete followed by AcceptChanges takes a row out of the table without
                        // leaving a pending deletion. A later Update therefore does not delete
                        // these rows from the database; they are only removed from the local
                        // cache.
                        item.Delete();
                        item.AcceptChanges();
                    }
                    dr.Delete();
                    dr.AcceptChanges();
                }
            }
            addDsTable(STR_FilterInstance, STR_FilterInstance, true, true,
                PK_FilterInstance.ToString(),
                PK_FilterTemplate.ToString(),
                null,
                FK_User.ToString(),
                publicFilterAdminMode.ToBitStr());
            addDsTable(STR_FilterInstanceItem, STR_FilterInstanceItem, true, true,
                PK_FilterInstance.ToString(), 
                PK_FilterTemplate.ToString(), 
                null, 
                FK_User.ToString(), 
                publicFilterAdminMode.ToBitStr());
        }

        /// <summary>
        /// Same as GetFilterInstance, but for every cached instance of the template. The instance
        /// key is passed as null so that the whole set for the template, user and admin mode is
        /// requested.
        /// </summary>
        public void GetFilterInstances(Guid PK_FilterTemplate, Guid FK_User, bool publicFilterAdminMode)
        {
            if (DsDaten.Tables.Contains(STR_FilterInstance))
            {
                DataRow[] rows = DT_FilterInstance.Select(String.Format("FK_FilterTemplate = '{0}' ", PK_FilterTemplate));
                if (rows.Length > 0)
                {
                    foreach (DataRow dr in rows)
                    {
                        Guid PK_FilterInstance = (Guid) dr["PK_FilterInstance"];
                        DataRow[] rowItems = DT_FilterInstanceItem.Select(String.Format("FK_FilterInstance = '{0}'", PK_FilterInstance));
                        foreach (DataRow item in rowItems)
                        {
                            item.Delete();
                            item.AcceptChanges();
                        }
                        dr.Delete();
                        dr.AcceptChanges();
                    }
                }
            }
            addDsTable(STR_FilterInstance, STR_FilterInstance, true, true, 
                null, 
                PK_FilterTemplate.ToString(), 
                null, 
                FK_User.ToString(),
                publicFilterAdminMode.ToBitStr());
            addDsTable(STR_FilterInstanceItem, STR_FilterInstanceItem, true, true,
                null, 
                PK_FilterTemplate.ToString(), 
                null, 
                FK_User.ToString(), 
                publicFilterAdminMode.ToBitStr());
        }

        /// <summary>
        /// keepData is passed straight through as addDsTable's fourth argument, where the keyed
        /// loaders always pass true. The instance tables are only requested when includeInstances
        /// is set.
        /// </summary>
        public void GetAllFilterTemplates(bool keepData, bool includeInstances)
        {
            addDsTable(STR_FilterTemplate, STR_FilterTemplate, true, keepData);
            addDsTable(STR_FilterTemplateItem, STR_FilterTemplateItem, true, keepData);

            if (includeInstances)
            {
                addDsTable(STR_FilterInstance, STR_FilterInstance, true, keepData);
                addDsTable(STR_FilterInstanceItem, STR_FilterInstanceItem, true, keepData);
            }
        }

        public void GetFilterTemplate(Guid PK_FilterTemplate)
        {
            addDsTable(STR_FilterTemplate, STR_FilterTemplate, true, true, PK_FilterTemplate.ToString());
            addDsTable(STR_FilterTemplateItem, STR_FilterTemplateItem, true, true, PK_FilterTemplate.ToString());
        }

        /// <summary>
        /// The name goes in the second argument slot, with null in the key slot, unlike the Guid
        /// overload, which fills only the first slot.
        /// </summary>
        public void GetFilterTemplate(string name)
        {
            addDsTable(STR_FilterTemplate, STR_FilterTemplate, true, true, null, name);
            addDsTable(STR_FilterTemplateItem, STR_FilterTemplateItem, true, true, null, name);
        }

        #region Create
        /// <summary>
        /// The caller supplies the key, and all other columns keep their column defaults.
        /// DT_FilterTemplate must be loaded, and a key that is already present makes Rows.Add throw
        /// if the table has a primary key.
        /// </summary>
        public DataRow CreateFilterTemplate(Guid PK_FilterTemplate)
        {
            DataRow newRow = DT_FilterTemplate.NewRow();
            newRow["PK_FilterTemplate"] = PK_FilterTemplate;
            DT_FilterTemplate.Rows.Add(newRow);
            return newRow;
        }


        /// <summary>
        /// Adds an item that links a template to a filter definition, copies the definition's name,
        /// and places the item after every existing item.
        /// </summary>
        public DataRow CreateFilterTemplateItem(Guid FK_FilterTemplate, Guid FK_FilterDefinition)
        {
            DataRow newRow = DT_FilterTemplateItem.NewRow();
            newRow["PK_FilterTemplateItem"] = GuidEx.NewCombGuid();
            newRow["FK_FilterTemplate"] = FK_FilterTemplate;
            newRow["FK_FilterDefinition"] = FK_FilterDefinition;

            // DefinitionName is only filled when GetMetaDaten has loaded a FilterDefinition table
            // into DsMeta and the definition key exists there; otherwise it stays at its default.
            if (DsMeta.Tables.Contains(STR_FilterDefinition))
            {
                DataRow drDefinition = DsMeta.Tables[STR_FilterDefinition].Rows.Find(FK_FilterDefinition);
                if (drDefinition != null)
                    newRow.SetFieldI("DefinitionName", drDefinition.FieldI ("Name", ""), false);
            }

            // FilterOrder becomes the highest order among the non-deleted loaded items plus one.
            // For example, live items with orders 1 and 3 and a deleted item with order 5 give 4.
            // The scan covers every loaded template item, not only those of FK_FilterTemplate.
            int FilterOrder = 0;
            foreach (DataRow dr in DT_FilterTemplateItem.Rows)
            {
                if (dr.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                int drOrder = dr.FieldI("FilterOrder", 0);
                if (drOrder > FilterOrder)
                    FilterOrder = drOrder ;
            }
            FilterOrder++;
            newRow.SetFieldI("FilterOrder", FilterOrder, false);
            DT_FilterTemplateItem.Rows.Add(newRow);
            return newRow;
        }

        /// <summary>
        /// New instances start unpinned and private.
        /// </summary>
        public DataRow CreateFilterInstance(Guid FK_FilterTemplate)
        {
            if (DT_FilterInstance == null)
            {
                // If no instance table exists yet, it is loaded for this template with an empty
                // user key and admin mode off, so that DT_FilterInstance is not null on the next
                // line.
                GetFilterInstances (FK_FilterTemplate, Guid.Empty, false);
            }
            DataRow newRow = DT_FilterInstance.NewRow();
            newRow["PK_FilterInstance"] = GuidEx.NewCombGuid();
            newRow["FK_FilterTemplate"] = FK_FilterTemplate;
            newRow["IsPinned"] = false;
            newRow["IsPublic"] = false;
            DT_FilterInstance.Rows.Add(newRow);
            return newRow;
        }

        public DataRow CreateFilterInstanceItem(Guid FK_FilterInstance, Guid FK_FilterTemplateItem)
        {
            DataRow newRow = DT_FilterInstanceItem.NewRow();
            newRow["PK_FilterInstanceItem"] = GuidEx.NewCombGuid();
            newRow["FK_FilterInstance"] = FK_FilterInstance;
            newRow["FK_FilterTemplateItem"] = FK_FilterTemplateItem;
            DT_FilterInstanceItem.Rows.Add(newRow);
            return newRow;
        }

        #endregion 
        #endregion

        #region Methods
        /// <summary>
        /// The data access object is resolved once from the template's procedure name. The delegate
        /// ignores its FilterInstance argument, so for a composite instance every child is run
        /// against this same procedure.
        /// </summary>
        public DataTable ExecInstance(FilterInstance instance, bool init = false)
        {
            IDataAccessObject dal =  getDataAccessObjectPA(instance.Template.ProcedureName);
            return ExecInstance(instance, init, delegate(FilterInstance insta, ProzedurParameter[] parameters) { return dal.GetDaten(parameters); });
        }

        /// <summary>
        /// Executes a filter instance and parses the result table into a new result table 
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        public DataTable ExecInstance(FilterInstance instance, bool init, Func<FilterInstance, ProzedurParameter[], DataTable> loadFunction)
        {
            // FilterFactory turns an instance into procedure parameters; init is forwarded to it
            // for the instance or for each child.
            FilterFactory factory = new FilterFactory();
            // A leaf instance returns the loader's table as is, without copying it.
            if (!instance.HasChildren)
            {
                return loadFunction(instance, factory.GetParameters(instance, init));
            }
            else
            {
                DataTable dtResult = null;
                // Children are folded left to right with no precedence. Each child is loaded with
                // loadFunction directly, so a child's own children are not combined by this
                // method. With no children the result is null.
                foreach (FilterInstance child in instance.Children)
                {
                    DataTable dt = loadFunction (child , factory.GetParameters(child,init));
                    if (dtResult == null)
                    {
                        // The first child's table is copied, so the merges below change the copy
                        // and not the table the loader returned.
                        dtResult = dt.Copy();
                    }
                    else
                    {
                        // Each later child's ParentOperand says how it joins the running result;
                        // the first child's operand is never read. For children A, B (Or) and C
                        // (And), the result is (A ∪ B) ∩ C.
                        switch (child.ParentOperand)
                        {
                            case FilterInstanceChildOperand.And:
                                dtResult = MergeResultsAnd(dtResult, dt);
                                break;
                            case FilterInstanceChildOperand.Or:
                                dtResult = MergeResultsOr(dtResult, dt);
                                break;
                            case FilterInstanceChildOperand.Except:
                                dtResult = MergeResultsExcept(dtResult, dt);
                                break;
                            default:
                                throw new NotSupportedException("Unknown operand");
                        }
                    }

                }
                return dtResult;
            }
        }
  

        /// <summary>
        /// Set difference on keys: removes from dtLeft every row whose key is found in dtRight. For
        /// example, left keys {1,2,3} and right keys {2} leave {1,3}. dtLeft is changed in place
        /// and returned.
        /// </summary>
        private DataTable MergeResultsExcept(DataTable dtLeft, DataTable dtRight)
        {
            if (dtLeft.PrimaryKey.Length == 0)
                throw new Exception("No primary key defined for table left");
            if (dtRight.PrimaryKey.Length == 0)
                throw new Exception("No primary key defined for table right");

            string leftKeyName = dtLeft.PrimaryKey[0].ColumnName;
            // Select("") returns an array snapshot of the rows, so rows can be removed from dtLeft
            // while the loop runs over the snapshot.
            foreach (DataRow drLeft in dtLeft.Select(""))
            {
                // Only the first key column of dtLeft is used as the lookup value, so Find expects
                // dtRight to have a single-column key.
                DataRow drRight = dtRight.Rows.Find(drLeft[leftKeyName]);
                if (drRight != null)
                    dtLeft.Rows.Remove(drLeft);
            }
            return dtLeft;
        }

        /// <summary>
        /// Intersection on keys: keeps only the rows of dtLeft whose key is found in dtRight. For
        /// example, left {1,2,3} and right {2,4} leave {2}. dtLeft is changed in place.
        /// </summary>
        private DataTable MergeResultsAnd(DataTable dtLeft, DataTable dtRight)
        {
            if (dtLeft.PrimaryKey.Length == 0)
                throw new Exception("No primary key defined for table left");
            if (dtRight.PrimaryKey.Length == 0)
                throw new Exception("No primary key defined for table right");


            string leftKeyName = dtLeft.PrimaryKey[0].ColumnName;
            foreach (DataRow drLeft in dtLeft.Select(""))
            {
                DataRow drRight = dtRight.Rows.Find(drLeft[leftKeyName]);
                if (drRight == null)
                    dtLeft.Rows.Remove(drLeft);
            }
            return dtLeft;
        }

        /// <summary>
        /// Union on keys: left {1,2} merged with right {2,3} gives {1,2,3}.
        /// </summary>
        private DataTable MergeResultsOr(DataTable dtLeft, DataTable dtRight)
        {
            if (dtLeft.PrimaryKey.Length == 0)
                throw new Exception("No primary key defined for table left");
            if (dtRight.PrimaryKey.Length == 0)
                throw new Exception("No primary key defined for table right");

            // DataTable.Merge matches rows by primary key. A matching row takes dtRight's values,
            // other rows are added, and columns that exist only in dtRight are added to dtLeft.
            dtLeft.Merge(dtRight);
            return dtLeft;
        }
        #endregion

        #region Region GetMetaData


        /// <summary>
        /// Holt die YesNo MetaDaten
        /// </summary>
        /// <param name="allowNull">Soll ein Null-Wert hinzugefügt werden</param>
        /// <returns>DataTable</returns>
        public DataTable GetMetaDataYesNo(bool allowNull)
        {
            DataTable dt = null;
            if (allowNull)
                dt = GetHilfsDatenLeer("YesNo", StDeletedRow.Hide);
            else
                dt = GetHilfsDaten("YesNo", StDeletedRow.Hide);
 
            return dt;
        }

        /// <summary>
        /// Holt die Gooodtable MetaDaten
        /// </summary>
        /// <param name="allowNull">Soll ein Null-Wert hinzugefügt werden</param>
        /// <param name="includeDeleted">Sollen auch gelöschte Datensätze angezeigt werden</param>
        /// <returns>DataTable</returns>
        public DataTable GetMetaDataSt(string stArt, bool allowNull, bool includeDeleted)
        {
            DataTable dt = null;
            // includeDeleted maps to StDeletedRow.Show and false maps to Hide. allowNull only
            // chooses the loader, GetHilfsDatenLeer or GetHilfsDaten.
            if (allowNull)
                dt = GetHilfsDatenLeer(stArt, includeDeleted ? StDeletedRow.Show : StDeletedRow.Hide);
            else
                dt = GetHilfsDaten(stArt, includeDeleted ? StDeletedRow.Show : StDeletedRow.Hide);
            return dt;
        }

        /// <summary>
        /// Holt die Gruppen MetaDaten
        /// </summary>
        /// <param name="allowNull">Soll ein Null-Wert hinzugefügt werden</param>
        /// <returns>DataTable</returns>
        public DataTable GetMetaDataGruppen(bool allowNull, int pk_Gruppe = 0)
        {
            // PK_Gruppe 0 is the default argument; the other two procedure parameters are fixed at
            // 0.
            ProzedurParameterCollection prozparam = new ProzedurParameterCollection();
            prozparam.Add("@PK_Gruppe", pk_Gruppe);
            prozparam.Add("@FK_Personenart", 0);
            prozparam.Add("@IsDropdownSuche", 0);

            DataTable dt = base.FillDatenParam("PersonSucheUnterGruppen", prozparam);
            // The zero entry is removed twice over: once through the primary key lookup with "0",
            // and once through a PK_Gruppe = 0 select, which removes only its first match.
            // AcceptChanges commits each removal.
            DataRow dr = dt.Rows.Find("0");
            if (dr != null)
            {
                dt.Rows.Remove(dr);
                dt.AcceptChanges();
            }
            DataRow[] rows = dt.Select("PK_Gruppe = 0");
            if (rows.Length != 0)
            {
                dt.Rows.Remove(rows[0]);
                dt.AcceptChanges();
            }
            // The nothing-selected row is added only after the zero entries have been removed.
            if (allowNull)
                InsertRowForNothingSelected(dt);
            return dt;
        }

        /// <summary>
        /// Holt die Kontrollergebnisse MetaDaten
        /// </summary>
        /// <param name="allowNull">Soll ein Null-Wert hinzugefügt werden</param>
        /// <returns>DataTable</returns>
        public DataTable GetMetaDataKontrollergebnisse(string akkreditierungsArt, bool allowNull, bool? kontrolle=null, bool? zertifizierung = null)
        {
            // Unset flags are passed as null and set ones as bit strings, so leaving kontrolle or
            // zertifizierung out sends null instead of false.
            DataTable dtReturn = FillDatenTable("KontrollergebnisseFilter", "hilKontrollergebnis", 
                null, akkreditierungsArt, 
                kontrolle.HasValue ? kontrolle.Value.ToBitStr() : null, 
                zertifizierung.HasValue ? zertifizierung.Value.ToBitStr() : null);

            if (allowNull)
                InsertRowForNothingSelected(dtReturn);

            return dtReturn;
        }

        /// <summary>
        /// Holt die Saisonen MetaDaten
        /// </summary>
        /// <param name="allowNull">Soll ein Null-Wert hinzugefügt werden</param>
        /// <returns>DataTable</returns>
        public DataTable GetMetaDataSaisonen(bool allowNull)
        {
            DataTable dt1 = null;
            // The seasons table cached in DsMeta is used first. A fresh load through
            // GetAlleKonZertSaisonen happens only if that table is missing or FilterTableToTable
            // returns null.
            if (DtKonZertSaisonenMeta != null)
            {
                dt1 = FilterTableToTable( DtKonZertSaisonenMeta, "", null, null);
            }
            if (dt1 == null) 
                dt1 = GetAlleKonZertSaisonen("KonZertSaisonen");
            if (allowNull)
                InsertRowForNothingSelected(dt1);

            return dt1;
        }

        /// <summary>
        /// Holt die aktuelle Saison
        /// </summary>
        /// <param name="dtSaisonen">Saisonen, in denen gesucht wird</param>
        /// <returns>Guid</returns>
        public Guid GetMetaDataDefaultSaison(DataTable dtSaisonen = null)
        {
            if (dtSaisonen == null)
            {
                dtSaisonen = GetMetaDataSaisonen(false);
            }
            // Returns the key of the first row with Aktuell = 1, or Guid.Empty when no season is
            // marked current. The seasons are loaded without a nothing-selected row.
            foreach (DataRow dr in dtSaisonen.Select("Aktuell = 1"))
            {
                return dr.FieldI("PK_KonZertSaison", new Guid());
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Holt die primäre Dienstleistung
        /// </summary>
        /// <param name="allowNull">Soll ein Null-Wert hinzugefügt werden</param>
        /// <returns>Guid</returns>
        public Guid GetMetaDataDefaultDienstleistung(bool allowNull, Guid FkKontrollstelle,  Guid? Saison, DataTable dtDienstleistungen = null)
        {
            if (dtDienstleistungen == null)
            {
                dtDienstleistungen = GetMetaDataDienstleistungenKontrollstelle(allowNull, FkKontrollstelle, Saison);
            }
            // Returns the key of the first row with PrimaryService = 1, or Guid.Empty when none is
            // found. allowNull only matters when the table has to be loaded here.
            foreach (DataRow dr in dtDienstleistungen.Select("PrimaryService = 1"))
            {
                return dr.FieldI("PK_KonZertDienstleistung", new Guid());
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Holt die KonZertStatus MetaDaten
        /// </summary>
        /// <param name="allowNull">Soll ein Null-Wert hinzugefügt werden</param>
        /// <returns>DataTable</returns>
        public DataTable GetMetaDataKonZertStatusAlle(bool allowNull)
        {
            DataTable dt = GetKonZertStatusAlle("KonzertSttaus");
            if (allowNull)
                InsertRowForNothingSelected(dt);
            return dt;
        }

        /// <summary>
        /// Holt die Dienstleistungen MetaDaten
        /// </summary>
        /// <param name="allowNull">Soll ein Null-Wert hinzugefügt werden</param>
        /// <returns>DataTable</returns>
        public DataTable GetMetaDataDienstleistungen(bool allowNull)
        {
            return GetAlleKonZertDienstleistungen("KonZertDienstleistungen", allowNull);
        }

        /// <summary>
        /// Holt die Dienstleistungen MetaDaten
        /// </summary>
        /// <param name="allowNull">Soll ein Null-Wert hinzugefügt werden</param>
        /// <returns>DataTable</returns>
        public DataTable GetMetaDataDienstleistungen(bool allowNull, bool mandantenAbhaengig, bool withMasterservice)
        {

            // The table is loaded with allowNull false and filtered to MeinMandant = 1 when
            // mandantenAbhaengig is set. The nothing-selected row is added last, so the filter
            // cannot remove it.
            var ret = GetAlleKonZertDienstleistungen("KonZertDienstleistungen", false, 
                withMasterservice, mandantenAbhaengig);
            if (mandantenAbhaengig)
                ret = FilterTableToTable(ret, "MeinMandant = 1", null, null);
            if (allowNull)
                ret = InsertRowForNothingSelected(ret);
            return ret;
        }

        /// <summary>
        /// Holt die Vertragsstatus zu den Dienstleistungen
        /// </summary>
        public DataTable GetMetaDataVertragsstatusZuDienstleistungen()
        {
            return getDataAccessObject("KontrollvertragStatusZuKDL").GetDaten();
        }

        /// <summary>
        /// Holt die Dienstleistungen einer Kontrollstelle   MetaDaten
        /// </summary>
        /// <param name="allowNull">Soll ein Null-Wert hinzugefügt werden</param>
        /// <returns>DataTable</returns>
        public DataTable GetMetaDataDienstleistungenKontrollstelle(bool allowNull, Guid FkKontrollstelle, Guid? Saison)
        {

            // A null Saison is passed as null; otherwise its string form is passed.
            var ret = getDataAccessObject(DALName.FTS, "KonZertDienstLeistungZuKontrollStelleMasterService")
                .GetDaten(FkKontrollstelle.ToString(), 
                Saison == null? null : Saison.ToString());
            if (allowNull)
                InsertRowForNothingSelected(ret);
            return ret;
        }

        /// <summary>
        /// Holt die Kontrollstellen MetaDaten
        /// </summary>
        /// <param name="allowNull">Soll ein Null-Wert hinzugefügt werden</param>
        /// <returns>DataTable</returns>
        public DataTable GetMetaDataKontrollstellen(bool allowNull)
        {
            var ret = GetAlleKontrollstellen("Kontrollstellen");
            // Only rows with del = 0 are kept. CopyToDataTable throws on an empty row array, so an
            // empty result falls back to Clone, which gives the same columns with no rows.
            var filteredRet = ret.Select("del=0");
            if (filteredRet.Length > 0)
                ret = filteredRet.CopyToDataTable();
            else
                ret = ret.Clone();

            if (allowNull)
                InsertRowForNothingSelected(ret);
            return ret;
        }

        /// <summary>
        /// Holt die Länder MetaDaten
        /// </summary>
        /// <param name="nullAllowed">Soll ein Null-Wert hinzugefügt werden</param>
        /// <returns>DataTable</returns>
        public DataTable GetMetaDataCountry(bool nullAllowed)
        {
            DataTable ret = GetAlleLaender("Country", nullAllowed);
            // If the loaded table has no primary key, ISOCode becomes the key, so callers can use
            // Rows.Find with an ISO code.
            if (ret.PrimaryKey.Length == 0)
                ret.PrimaryKey = new DataColumn[] { ret.Columns["ISOCode"] };
            return ret;
        }

        /// <summary>
        /// Holt die Bundesländer MetaDaten
        /// </summary>
        /// <param name="nullAllowed">Soll ein Null Wert hinzugefügt werden</param>
        /// <returns>DataTable</returns>
        public DataTable GetMetaDataState(bool nullAllowed)
        {
            DataTable ret;
            if (nullAllowed)
                ret = GetBundeslaender("State", true);         
            else
                ret = GetBundeslaender("State");
            // Keeps rows that are not deleted and have a non-empty Bundesland. It uses the same
            // empty-result fallback to Clone as GetMetaDataKontrollstellen.
            var filteredRet = ret.Select("del=0 and Bundesland <> '' and Bundesland is not null");
            if (filteredRet.Length > 0)
                ret = filteredRet.CopyToDataTable();
            else
                ret = ret.Clone();
            return ret;
        }

        /// <summary>
        /// Holt die KonZertArts MetaDaten
        /// </summary>
        /// <param name="allowNull">Soll ein Null-Wert hinzugefügt werden</param>
        /// <returns>DataTable</returns>
        public DataTable GetMetaDataInspectionTypes(bool allowNull)
        {
            DataTable dt = GetAlleKonZertDienstleistungen("KonZertDienstleistungen", allowNull);
            return dt;
        }

        /// <summary>
        /// Holt das WorkflowMenü
        /// </summary>
        /// <param name="allowNull">Soll ein Null-Wert hinzugefügt werden</param>
        /// <returns>DataTable</returns>
        /// <remarks>Nur noch für die Filter der Fristen</remarks>
        public DataTable GetMetaDataBuildCMWorkflowMenue(bool allowNull, string menueBezeichnung)
        {
            // An empty or null name falls back to Fristenmanagement through the ?? below.
            if (string.IsNullOrEmpty(menueBezeichnung))
                menueBezeichnung = null;
            DataTable ret = getDataAccessObject("CMWorkflowMenue")
                .GetDaten(menueBezeichnung ?? "Fristenmanagement", "1");
            // Only the first row named Fristenmanagement is deleted and committed before the
            // visibility filter runs.
            var filteredRet = ret.Select("ItemName = 'Fristenmanagement'");
            if (filteredRet.Length > 0)
            {
                filteredRet[0].Delete();
                ret.AcceptChanges();
            }
            // Outside the web app the ShowInWeb condition is left out entirely. The kept rows are
            // sorted by Eintrag_Index.
            string showInWebFilter = (ApplicationSettings.IsWebApp)? " and ShowInWeb=true": "";
            filteredRet = ret.Select(String.Format("Visible=true and RolleVisible=true {0}", showInWebFilter), "Eintrag_Index");
            if (filteredRet.Length > 0)
                ret = filteredRet.CopyToDataTable();
            else
                ret = ret.Clone();
            return ret;
        }

        /// <summary>
        /// Holt das WorkflowMenü
        /// </summary>
        /// <param name="allowNull">Soll ein Null-Wert hinzugefügt werden</param>
        /// <returns>DataTable</returns>
        public DataTable GetMetaDataBuildMenue(bool allowNull, string menueBezeichnung, bool dontFilter)
        {
            // With dontFilter set, the menu is returned unchanged apart from the optional
            // nothing-selected row. Otherwise it is flattened into one list of second-level
            // entries.
            DataTable ret = new Allgemein.BuildMenue().GetMenu(menueBezeichnung);
            DataTable filtRet = ret;
            if (!dontFilter)
            {
                // The Fristenmanagement entry and its direct children, found by FK_Vorgaenger, are
                // deleted before the visibility filter runs.
                var filteredRet = ret.Select("ItemName = 'Fristenmanagement'");
                if (filteredRet.Length > 0)
                {
                    int pk = filteredRet[0].Field<int>("PK_MenueEintrag");
                    var filtered2Ret = ret.Select("FK_Vorgaenger=" + (pk).ToString());
                    for (int i = 0; i < filtered2Ret.Length; i++)
                    {
                        filtered2Ret[i].Delete();
                    }
                    for (int i = 0; i < filteredRet.Length; i++)
                    {
                        filteredRet[i].Delete();
                    }
                    ret.AcceptChanges();
                }
                string showInWebFilter = (ApplicationSettings.IsWebApp) ? " and ShowInWeb=true" : "";
                filteredRet = ret.Select(String.Format("Visible=true and RolleVisible=true {0}", showInWebFilter));
                if (filteredRet.Length > 0)
                    ret = filteredRet.CopyToDataTable();
                else
                    ret = ret.Clone();
                filtRet = ret.Clone();
                // Only direct children of root entries (FK_Vorgaenger = 0) reach the result. They
                // are ordered by their root's Eintrag_Index and then by their own. Root entries
                // themselves and deeper entries are not copied.
                var rootEntries = ret.Select("FK_Vorgaenger = 0", "Eintrag_Index asc");

                for (int i = 0; i < rootEntries.Length; i++)
                {
                    int pk = rootEntries[i].Field<int>("PK_MenueEintrag");
                    string bezeichnung = rootEntries[i].Field<string>("Bezeichnung");
                    var childs = ret.Select("FK_Vorgaenger = " + pk, "Eintrag_Index asc");
                    for (int j = 0; j < childs.Length; j++)
                    {
                        // Each child is labelled with its root's name, so root A with child B
                        // becomes "A - B". The label is written on the row in ret before ImportRow
                        // copies that row.
                        childs[j]["Bezeichnung"] = bezeichnung + " - " + childs[j]["Bezeichnung"];
                        filtRet.ImportRow(childs[j]);
                    }
                }

            }
            // AcceptChanges marks the imported rows as unchanged.
            filtRet.AcceptChanges();
            if (allowNull)
                InsertRowForNothingSelected(filtRet);
            return filtRet;
        }

        /// <summary>
        /// Holt die WorkflowSchritte MetaDaten
        /// </summary>
        /// <param name="allowNull">Soll ein Null-Wert hinzugefügt werden</param>
        /// <returns>DataTable</returns>
        public DataTable GetMetaDataWorkflowSchritte(bool allowNull, Guid Workflow)
        {
            DataTable ret = getDataAccessObject("WfSchrittCmb").GetDaten(Workflow.ToString());
            if (allowNull)
                InsertRowForNothingSelected(ret);
            return ret;
        }
 
        /// <summary>
        /// Holt die Kontrollarten MetaDaten
        /// </summary>
        /// <param name="allowNull">Soll ein Null-Wert hinzugefügt werden</param>
        /// <param name="konzertdienstleistungen">Kontrollart-Ids (Withespace-getrennt), die geholt werden sollen</param>
        /// <returns>DataTable</returns>
        public DataTable GetMetaDataKontrollArten(bool allowNull, string konzertdienstleistungen)
        {
            DataTable ret = getDataAccessObject(DALName.FTS, "AlleKonZertArten").GetDaten(konzertdienstleistungen);
            if (allowNull)
                InsertRowForNothingSelected(ret);
            return ret;
        }

        /// <summary>
        /// Holt die DateRanges/Standardfilter MetaDaten
        /// </summary>
        /// <param name="allowNull">Soll ein Null-Wert hinzugefügt werden</param>
        /// <returns>DataTable</returns>
        public DataTable GetMetaDateRanges(bool allowNull)
        {
            DataTable ret = GetHilfsDaten("FilterSystemDateRanges", StDeletedRow.Hide);
            DataTable copyTable = ret.Clone();

            // Only rows whose key matches a DateRangeMode value are copied, in ascending order of
            // the enum values. Rows with keys outside the enum are dropped. Rows.Find needs the
            // loaded table to have a primary key.
            foreach (DateRangeFilterItem.DateRangeMode x in Enum.GetValues(typeof(DateRangeFilterItem.DateRangeMode)))
            {
                DataRow row = ret.Rows.Find((int) x);
                if (row != null)
                    copyTable.ImportRow(row);
            }

            // A Custom entry with PK_St 0 is appended after the enum rows. Its label comes from
            // AttributBez, which is given "Custom" as its last argument.
            DataRow newRow = copyTable.NewRow();
            newRow["PK_St"] = 0;
            newRow["Bezeichnung"] = AttributBez("FilterSystem", "FilterSystemDateRangeCustom", "Custom");
            copyTable.Rows.Add(newRow);
            ret = copyTable;

            if (allowNull)
                InsertRowForNothingSelected(ret);

            return ret;
        }

        /// <summary>
        /// Holt die Operatoren für die Datum-Filter
        /// </summary>
        /// <param name="allowNull">Soll ein Null-Wert hinzugefügt werden</param>
        /// <returns>DataTable</returns>
        public DataTable GetMetaDateOperators(bool allowNull)
        {
            DataTable ret = GetHilfsDaten("FilterSystemDateOperators", StDeletedRow.Hide);
            DataTable copyTable = ret.Clone();

            // As in GetMetaDateRanges, this keeps only rows matching DateOperators values, in
            // ascending enum order, but adds no Custom row.
            foreach (DateFilterItem.DateOperators x in Enum.GetValues(typeof(DateFilterItem.DateOperators)))
            {
                DataRow row = ret.Rows.Find((int)x);
                if (row != null)
                    copyTable.ImportRow(row);
            }
            if (allowNull)
                InsertRowForNothingSelected(copyTable);

            return copyTable;
        }


        /// <summary>
        /// Builds the static metadata set: the OperatorOIMenge lookup, the seasons, and the filter
        /// definitions. It must run before CreateFilterTemplateItem can fill DefinitionName and
        /// before DtKonZertSaisonenMeta can find its table.
        /// </summary>
        public override void GetMetaDaten()
        {
            // A new DataSet replaces the shared static one, so objects that read metadata
            // afterwards see only these freshly loaded tables.
            DsMeta = new DataSet();


            //Hilfstabellen

            DataTable dtOp = GetHilfsDaten("OperatorOIMenge", StDeletedRow.Hide);
            DsMeta.Tables.Add(dtOp);

            DataTable dtKonZertSaisonen = GetAlleKonZertSaisonen("KonZertSaisonen");

            DsMeta.Tables.Add(dtKonZertSaisonen);

            // CreateFilterTemplateItem looks this table up under the name FilterDefinition, so the
            // table returned here must carry that name.
            IDataAccessObject dao = getDataAccessObject(STR_FilterDefinition);

            DsMeta.Tables.Add(dao.GetDaten());

        }    
        #endregion

        /// <summary>
        /// Returns null when no hilKonZertSaisonen table is in DsMeta, in which case
        /// GetMetaDataSaisonen loads the seasons itself.
        /// </summary>
        public DataTable DtKonZertSaisonenMeta
        {
            get
            {
                return DsMeta.Tables["hilKonZertSaisonen"];
            }
        }

        public Dictionary<string, string[]> WhitelistFilterItemValue {get;set;}



        public void GetDaten(string[] param)
        {

            
        }

        /// <summary>
        /// Writes every loaded filter table back. Template items are written only together with
        /// templates, and instance items only together with instances.
        /// </summary>
        public void Update()
        {
            IDataAccessObject daoTemplate = getDataAccessObject(STR_FilterTemplate, true);
            IDataAccessObject daoTemplateItem = getDataAccessObject(STR_FilterTemplateItem, true);
            IDataAccessObject daoInstance = getDataAccessObject(STR_FilterInstance, true);
            IDataAccessObject daoInstanceItem = getDataAccessObject(STR_FilterInstanceItem, true);
            try
            {
                // Templates are written before their items and instances before theirs, all in one
                // transaction, so either all four updates are committed or none are.
                BeginnTran();
                if (DT_FilterTemplate != null)
                {
                    daoTemplate.Update(DT_FilterTemplate);
                    daoTemplateItem.Update(DT_FilterTemplateItem);
                }
                if (DT_FilterInstance != null)
                {
                    daoInstance.Update(DT_FilterInstance);
                    daoInstanceItem.Update(DT_FilterInstanceItem);
                }
                CommitTran();
            }
            catch (Exception e)
            {
                // On any exception the transaction is rolled back and the exception is passed on
                // to the caller.
                RollBackTran();
                throw e;
            }
        }

  
    }

}
