/*
 * Loads master-data edit settings for objects and their attributes into the shared DataSet
 * DsDaten. It lets a caller select several attributes at once and folds their per-language texts,
 * per-role rights and attribute flags into single "Edit" tables, then writes edits back to the
 * underlying tables. Init must run first: it loads the base tables, creates the Edit, error and
 * warning tables, and adds the relations. RefreshEditData resolves each EditModeItem to object and
 * attribute keys, loading or creating rows as needed, then rebuilds the Edit tables, where a cell
 * keeps a value only when the selected items agree and is DBNull otherwise. Each Build step stores
 * its items and mode in the table's ExtendedProperties; ApplyChanges reads them back to copy
 * modified cells into every selected item, and Update persists the base tables in one transaction.
 * The mode "---" addresses rows without FK_ModusZuObjekt, while any other mode addresses the rows
 * tied to that mode of each object.
 */
using Midetec.Core;
using Midetec.Core.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Midetec.eCLib.AutoFill;
using ValnoVio.eCInterfaces;
using System.Diagnostics;

namespace Midetec.eCLib.Allgemein
{
    /// <summary>
    /// Represents all modes for editing/adding/deleting master data
    /// </summary>
    public class EditMode : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every EditMode instance reads and replaces the same meta DataSet through
        /// _DsMeta.
        /// </summary>
        private static DataSet _dsMeta;
        
        /// <summary>
        /// A list with all attributes that can be used to specify roles
        /// </summary>
        private string[] checkFieldsRights = new string[] { "Visible", "Enabled", "Required", "NotSet" };

        /// <summary>
        /// A list with all attributes that are used to manage language dependent values
        /// </summary>
        private string[] checkFieldsLoc = new string[] { "Bezeichnung", "ToolTip", "HilfeText" };

        /// <summary>
        /// A list with attribute names that are used to store user-customized language data
        /// </summary>
        private string[] checkFieldsLocOverride = new string[] { "BezeichnungOverride", "ToolTipOverride", "HilfeTextOverride" };

        /// <summary>
        /// A list with attribute names that are used to store administrator-customized language data
        /// </summary>
        private string[] checkFieldsLocOriginal = new string[] { "BezeichnungOriginal", "ToolTipOriginal", "HilfeTextOriginal" };

        /// <summary>
        /// A list with other attributes
        /// </summary>
        private string[] checkFieldsAttribute = new string[] { "VisibleForSysAdmin", "AlphaNumSort" };

        
        #region meta data

        /// <summary>
        /// Routes the base class's meta property to the static field above, so a value set through
        /// one instance is seen by all.
        /// </summary>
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
        
        /// <summary>
        /// Creates the meta data object
        /// </summary>
        public override void GetMetaDaten()
        {
            // The DataSet assigned here has no tables; none of the methods below read tables from
            // it, since all data lives in DsDaten.
            var metaDs = new DataSet();
            
            DsMeta = metaDs;
        }
        #endregion
        
        #region Merge
        
        /// <summary>
        /// Gets the table 'EditModeAttribut'
        /// </summary>
        public DataTable DtEditModeAttribut
        {
            get
            {
                // Returns null until addAttributeTable has added the table (Init does this), which
                // is why GetAttributPk and addAttributeTable test for null.
                return DsDaten.Tables["EditModeAttribut"];
            }
        }
        #endregion


        #region functions

        /// <summary>
        /// Creates an instance of the EditMode class
        /// </summary>
        public EditMode() : base(){ }

        /// <summary>
        /// Gets or sets a value whether only values of the current culture are shown or whether original (= untranslated) values of master data are shown
        /// </summary>
        public bool ShowCustomizedValues { get; set; }

        /// <summary>
        /// Initializes the master data database. That means an empty master database is created and initial attributes for editing are loaded
        /// </summary>
        public void Init()
        {
            // Roles are loaded first because the rights edit table further down gets one row per
            // loaded role.
            DsDaten.Merge(getDataAccessObject("EditModeRollen").GetDaten(new string[0]));
            // The same first parameter is passed to the Objekt, EditModeAttribut,
            // EditModeAttributeLoc and EditModeAttributeRollen loads, so all four start from the
            // same scope.
            DsDaten.Merge(getDataAccessObject("Objekt").GetDaten(new string[] {"87", null }));
            // Goes through addAttributeTable rather than a plain Merge so the table gets its
            // (Bezeichnung, FK_Objekt) key; the returned table is used below for default values,
            // the edit clone and the relations.
            DataTable dtAttribut = addAttributeTable(getDataAccessObject("EditModeAttribut").GetDaten(new string[] { "87"}));
            DsDaten.Merge(getDataAccessObject("Modus").GetDaten(new string[] { "", "" }));
            DsDaten.Merge(getDataAccessObject("EditModeAttributeLoc").GetDaten(new string[] { "87", null }));
            DsDaten.Merge(getDataAccessObject("EditModeAttributeRollen").GetDaten(new string[] { "87", null }));
            // LoadObjekt later fetches an object's attribute-mode rows by its own PK when none are
            // cached for that object.
            DsDaten.Merge(getDataAccessObject("EditModeAttributeModus").GetDaten(new string[] { "-1" }));
            // The column order Text, Object, Attribute, Tag must match the value arrays that
            // AddError and AddWarning pass to LoadDataRow.
            var errorTable = new DataTable("EditModeErrors");
            errorTable.Columns.Add("Text", typeof(string));
            errorTable.Columns.Add("Object", typeof(string));
            errorTable.Columns.Add("Attribute", typeof(string));
            errorTable.Columns.Add("Tag", typeof(object));
            DsDaten.Merge(errorTable);
            // Copy gives the warning table the same schema; it is renamed before the merge so
            // DsDaten gets a second, separate table instead of merging into the error table.
            var warningTable = errorTable.Copy();
            warningTable.TableName = "EditModeWarnings";
            DsDaten.Merge(warningTable);

            // Rights edit table with one row per role. The key on FK_Rolle lets later lookups and
            // LoadDataRow address a role's row directly instead of adding duplicates.
            var rightsTable = new DataTable("EditModeAttributeRollenEdit");
            rightsTable.Columns.Add("FK_Rolle", typeof(Guid));
            rightsTable.Columns.Add("MaxRolle", typeof(bool));
            rightsTable.Columns.Add("ModulRolle", typeof(bool));
            rightsTable.Columns.Add("Rolle", typeof(string));
            rightsTable.Columns.Add("Visible", typeof(bool));
            rightsTable.Columns.Add("Enabled", typeof(bool));
            rightsTable.Columns.Add("Required", typeof(bool));
            rightsTable.Columns.Add("NotSet", typeof(bool));
            rightsTable.Columns.Add("InternalComment", typeof(string));
            rightsTable.PrimaryKey = new DataColumn[] { rightsTable.Columns["FK_Rolle"] };
            DsDaten.Tables.Add(rightsTable);
            // Roles are sorted by name. Each starts with Visible, Enabled and Required false and
            // NotSet true, the same state ClearRights produces. The value array must follow the
            // column order defined above.
            foreach (DataRow idr in DsDaten.Tables["EditModeRollen"].Select("", "Rolle"))
                rightsTable.LoadDataRow(new object[] { idr["PK_Rolle"], idr["MaxRolle"], idr["ModulRolle"], idr["Rolle"], false, false, false, true, "" }, true);

            // DefaultValue is evaluated once here, so every attribute row created later without an
            // explicit TimeStamp gets the time of this Init call.
            dtAttribut.Columns["TimeStamp"].DefaultValue = DateTime.Now;
            dtAttribut.Columns["Std"].DefaultValue = false;

            // Clone copies only the schema (columns, key, defaults) into the single-row edit table
            // that BuildAttributeTable fills.
            DataTable dtAttributEdit = dtAttribut.Clone();
            dtAttributEdit.TableName = "EditModeAttributEdit";
            DsDaten.Tables.Add(dtAttributEdit);

            // Holds the mode names offered for the current selection; BuildModusTable and
            // LoadAttributes fill it.
            var dtModus = new DataTable("ModusEdit");
            dtModus.Columns.Add("Modus", typeof(string));
            DsDaten.Tables.Add(dtModus);

            // Language edit table with one row per UI language. PK and FK_Attribute are fixed at
            // -1 because rows are matched by SpracheEdit only. It has no Override columns:
            // BuildLocTable puts the shown value into Bezeichnung, ToolTip and HilfeText and the
            // raw value into the *Original columns.
            var dtLoc = new DataTable("EditModeAttributeLocEdit");
            dtLoc.Columns.Add("PK", typeof(int));
            dtLoc.Columns.Add("FK_Attribute", typeof(int));
            dtLoc.Columns.Add("Land", typeof(string));
            dtLoc.Columns.Add("SpracheEdit", typeof(string));
            dtLoc.Columns.Add("Bezeichnung", typeof(string));
            dtLoc.Columns.Add("ToolTip", typeof(string));
            dtLoc.Columns.Add("HilfeText", typeof(string));
            dtLoc.Columns.Add("BezeichnungOriginal", typeof(string));
            dtLoc.Columns.Add("ToolTipOriginal", typeof(string));
            dtLoc.Columns.Add("HilfeTextOriginal", typeof(string));
            DsDaten.Tables.Add(dtLoc);
            // Only UI languages are offered, ordered by Land with the default language first
            // within each Land.
            foreach (var row in GetSprache("AlleSprachen").Select("IsUISprache = true", "Land, Default DESC"))
                dtLoc.LoadDataRow(new object[] { -1, -1, row["Land"], row["Sprache"], "", "", "", "", "", "" }, true);

            // Links each attribute row and each mode row to its Objekt row through PK_Objekt.
            addRelation("Objekt", "PK_Objekt", "EditModeAttribut", "FK_Objekt", true);
            addRelation("Objekt", "PK_Objekt", "Modus", "FK_Objekt", true);

            // Removing the relation by name first lets Init run again without Relations.Add
            // failing on a duplicate relation name.
            if (DsDaten.Relations.Contains("AttrLoc")) DsDaten.Relations.Remove("AttrLoc");
            DataTable dtLocChild = DsDaten.Tables["EditModeAttributeLoc"];
            // Attribute keys are only unique together with the object, so the Loc child is linked
            // on both FK_Attribut and FK_Objekt; the same holds for the Rollen and Modus relations
            // below.
            DsDaten.Relations.Add("AttrLoc", new DataColumn[] { dtAttribut.Columns["PK_Attribut"], dtAttribut.Columns["FK_Objekt"] }, new DataColumn[] { dtLocChild.Columns["FK_Attribut"], dtLocChild.Columns["FK_Objekt"] });

            if (DsDaten.Relations.Contains("AttrRollen")) DsDaten.Relations.Remove("AttrRollen");
            DataTable dtRollenChild = DsDaten.Tables["EditModeAttributeRollen"];
            DsDaten.Relations.Add("AttrRollen", new DataColumn[] { dtAttribut.Columns["PK_Attribut"], dtAttribut.Columns["FK_Objekt"] }, new DataColumn[] { dtRollenChild.Columns["FK_Attribut"], dtRollenChild.Columns["FK_Objekt"] });

            if (DsDaten.Relations.Contains("AttrModus")) DsDaten.Relations.Remove("AttrModus");
            DataTable dtModusChild = DsDaten.Tables["EditModeAttributeModus"];
            DsDaten.Relations.Add("AttrModus", new DataColumn[] { dtAttribut.Columns["PK_Attribut"], dtAttribut.Columns["FK_Objekt"] }, new DataColumn[] { dtModusChild.Columns["FK_Attribut"], dtModusChild.Columns["FK_Objekt"] });

        }

        /// <summary>
        /// Gets the Error table
        /// </summary>
        public DataTable ErrorTable { get { return DsDaten.Tables["EditModeErrors"]; } }

        /// <summary>
        /// Gets the Warning table
        /// </summary>
        public DataTable WarningTable { get { return DsDaten.Tables["EditModeWarnings"]; } }

        /// <summary>
        /// Clears the error table
        /// </summary>
        public void ClearErrors() { ErrorTable.Rows.Clear(); }

        /// <summary>
        /// Clears the warning table
        /// </summary>
        public void ClearWarnings() { WarningTable.Rows.Clear(); }

        /// <summary>
        /// Adds an error to the error table
        /// </summary>
        /// <param name="text">Error text</param>
        /// <param name="obj">The error refers to this object (template, panel or referencing object)</param>
        /// <param name="attribute">The error refers to this attribute of the specified object</param>
        /// <param name="tag">This object should be stored with this error (to make it easier to dig up more information)</param>
        public void AddError(string text, string obj, string attribute, object tag) { ErrorTable.LoadDataRow(new object[] { text, obj, attribute, tag }, true); }

        /// <summary>
        /// Adds a warning to the warning table
        /// </summary>
        /// <param name="text">Warning text</param>
        /// <param name="obj">The warning refers to this object (template, panel or referencing object)</param>
        /// <param name="attribute">The warning refers to this attribute of the specified object</param>
        /// <param name="tag">This object should be stored with this warning (to make it easier to dig up more information)</param>
        public void AddWarning(string text, string obj, string attribute, object tag) { WarningTable.LoadDataRow(new object[] { text, obj, attribute, tag }, true); }
        
        /// <summary>
        /// Sets the edit mode right setting according to the passed AutoFill information
        /// </summary>
        /// <param name="set">AutoFill information which specifies the settings</param>
        /// <param name="replace">Whether the passed settings replace all existent settings</param>
        /// <param name="add">Whether only settings with the value true are applied; other settings stay unchanged</param>
        public void ApplyRightSettings(AutoFillNamedSet set, bool replace, bool add)
        {
            // Works on the rights edit table, so changes made here reach the stored role rows only
            // through ApplyChanges.
            DataTable dt = DsDaten.Tables["EditModeAttributeRollenEdit"];
            // With replace, all flags are cleared first; combined with add, only the flags set to
            // true in the set end up true.
            if (replace) ClearRights();
            foreach (DataRow dr in dt.Rows)
            {
                var fkRolle = (Guid)dr["FK_Rolle"];
                // Elements are looked up by the role Guid string, the same key SaveRightSettings
                // writes, so a saved set applies back to the same roles. A role with no element is
                // left unchanged.
                var element = set[fkRolle.ToString()];
                if (element != null)
                    foreach (var item in checkFieldsRights)
                    {
                        // A flag missing from the element reads as false.
                        var val = element.Data.GetValue<bool>(item, false);
                        // Without add, both true and false are copied. With add, flags can only be
                        // switched on: a row with Visible true and an element saying false stays
                        // true.
                        if (!add)
                            dr[item] = val;
                        else
                        {
                            if (val) dr[item] = val;
                        }
                    }
            }
        }
        
        /// <summary>
        /// Saves the the role-dependent edit mode settings in the given AutoFill information
        /// </summary>
        /// <param name="set">An AutoFill information that holds the role-dependent settings</param>
        public void SaveRightSettings(AutoFillNamedSet set)
        {
            // Writes one element per role row into the set, including roles whose flags are all
            // false.
            DataTable dt = DsDaten.Tables["EditModeAttributeRollenEdit"];
            foreach (DataRow dr in dt.Rows)
            {
                var fkRolle = (Guid)dr["FK_Rolle"];
                var element = new AutoFillElement(fkRolle.ToString());
                foreach (var item in checkFieldsRights)
                {
                    // Null flags, which mark mixed values across a multi-selection, are stored as
                    // null so the mixed state is kept.
                    if (dr.IsNull(item))
                        element.Data.SetValue(item, null);
                    else
                        element.Data.SetValue(item, dr[item]);
                }
                set.Elements.Add(element);
            }
        }
        
        /// <summary>
        /// Sets all edit mode right settings to false
        /// </summary>
        public void ClearRights()
        {
            // Rows whose NotSet is already true are skipped entirely; for the others, every flag
            // that is null or true becomes false, and NotSet is then forced to true.
            DataTable dt = DsDaten.Tables["EditModeAttributeRollenEdit"];
            foreach (DataRow dr in dt.Rows)
            {
                if (dr.IsNull("NotSet") || ((bool)dr["NotSet"] == false))
                {
                    foreach (var item in checkFieldsRights)
                        if (dr.IsNull(item) || ((bool)dr[item] == true))
                            dr[item] = false;
                    dr["NotSet"] = true;
                }
            }
        }

        /// <summary>
        /// Gets the PK of the specified object (= template, referencing table or panel)
        /// </summary>
        /// <param name="objectName">Object name</param>
        /// <param name="PK_Objekt">PK of the object</param>
        /// <returns>Whether object was found or not</returns>
        public bool ResolveObjekt(string objectName, out int PK_Objekt)
        {
            // PK_Objekt is 0 when no object matches; with several matches, the first row's key is
            // used.
            PK_Objekt = 0;
            DataRow[] dr = DsDaten.Tables["Objekt"].Select("Objekt = '" + objectName + "'");
            if (dr.Length != 0)
            {
                PK_Objekt = (int)dr[0]["PK_Objekt"];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the PK of the specified attribute
        /// </summary>
        /// <param name="PK_Objekt">PK of the attribute's object</param>
        /// <param name="attributName">Attribute name</param>
        /// <param name="PK_Attribut">PK of the attribute</param>
        /// <returns>Whether attribute was found or not</returns>
        public bool ResolveAttribut(int PK_Objekt, string attributName, out int PK_Attribut)
        {
            // Returns false and leaves PK_Attribut at 0 when the object has no attribute with that
            // name.
            PK_Attribut = 0;
            DataRow[] dr = DtEditModeAttribut.Select(string.Format("FK_Objekt = {0} and Bezeichnung = '{1}'", PK_Objekt, attributName));
            if (dr.Length != 0)
            {
                PK_Attribut = (int)dr[0]["PK_Attribut"];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the PK of a number of specified attributes
        /// </summary>
        /// <param name="PK_Objekt">PK of the attributes' object</param>
        /// <param name="attributNames">Attribute names</param>
        /// <param name="PK_Attributes">PK array of the attributes</param>
        /// <returns>Always true</returns>
        public bool ResolveAttribut(int PK_Objekt, string[] attributNames, out int[] PK_Attributes)
        {
            // A name that is not found yields 0 at its index, because the single-name overload's
            // result is ignored. For example, ["A","X"] where only A exists gives [pkA, 0], and
            // the method still returns true.
            PK_Attributes = new int[attributNames.Length];
            for (int i = 0; i < attributNames.Length; i++)
            {
                int PK_Attribut = 0;
                ResolveAttribut(PK_Objekt, attributNames[i], out PK_Attribut);
                PK_Attributes[i] = PK_Attribut;
            }
            return true;
        }

        /// <summary>
        /// Gets the PK of an attribute
        /// </summary>
        /// <param name="pkObjekt">PK of the attribute's object</param>
        /// <param name="attributName">Attribute name</param>
        /// <returns>PK of the attribute</returns>
        public int GetAttributPk(int pkObjekt, string attributName)
        {
            // Returns -1 when the attribute table has not been created yet.
            DataTable dt = DtEditModeAttribut;
            if (dt == null) return -1;

            // A null or empty name also yields -1, without scanning.
            if (!string.IsNullOrEmpty(attributName))
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Deleted rows are skipped because reading their current values throws.
                    if (dr.RowState == DataRowState.Deleted) continue;
                    
                    // Name matching is case-insensitive through ToLower on both sides, so "Name"
                    // and "NAME" resolve to the same key.
                    if (dr.FieldI<int>("FK_Objekt", 0) == pkObjekt &&
                        dr.FieldI<string>("Bezeichnung", "").ToLower() == attributName.ToLower())
                        return dr.FieldI<int>("PK_Attribut", 0);
                }
            }
            return -1;
        }

        
        /// <summary>
        /// Adds an attribute to the current edit mode
        /// </summary>
        /// <param name="PK_Objekt">PK of the attribute's object</param>
        /// <param name="attributName">Attribute name</param>
        /// <returns>PK of the added attribute</returns>
        public int AddAttribut(int PK_Objekt, string attributName = "")
        {
            // An existing attribute is not added twice; its key is returned instead.
            int pkExists = GetAttributPk(PK_Objekt, attributName); 
            // Newly added attributes carry keys of 0 or below, so the pkExists > 0 test misses
            // them; the Any search catches such rows and returns the key GetAttributPk found for
            // them.
            if (pkExists > 0 || (!string.IsNullOrEmpty(attributName) && DtEditModeAttribut.AsEnumerable().Any(r => r.RowState != DataRowState.Deleted && r.FieldI<int>("FK_Objekt", 0) == PK_Objekt && r.FieldI<string>("Bezeichnung", "").ToLower() == attributName.ToLower())))  return pkExists;
            DataTable dtEditModeAttribut = DtEditModeAttribut;
            DataRow drAttribut = dtEditModeAttribut.NewRow();
            int pkAttributNeu = 0;
            // New keys run downward from the smallest key present, capped at 1 first: a minimum of
            // 57 gives Min(1,57)-1 = 0, the next gives -1, then -2. An empty table gives 0 without
            // calling Compute.
            if (dtEditModeAttribut.Rows.Count > 0)
                pkAttributNeu = Math.Min(1, (int)dtEditModeAttribut.Compute("Min(PK_Attribut)", "")) - 1;
            drAttribut["PK_Attribut"] = pkAttributNeu;
            drAttribut["FK_Objekt"] = PK_Objekt;
            // An unnamed attribute is named after its temporary key, for example "_New
            // Attribute-1".
            drAttribut["Bezeichnung"] = String.IsNullOrEmpty(attributName) ? ("_New Attribute" + pkAttributNeu.ToString()) : attributName;
            drAttribut["Art"] = "Attribut";
            drAttribut["Default"] = 0;
            drAttribut["VisibleForSysadmin"] = 1;
            drAttribut["AlphaNumSort"] = 0;
            
            // Adding can only break the (Bezeichnung, FK_Objekt) key when the name already exists,
            // which the check above returns early for.
            dtEditModeAttribut.Rows.Add(drAttribut);
            
            return pkAttributNeu;
        }

        /// <summary>
        /// Deletes an attribute
        /// </summary>
        /// <param name="PK_Objekt">PK of the attribute's object</param>
        /// <param name="pk_Attribut">PK of the deleted attribute</param>
        /// <returns>Whether the specified attribute was found and deleted</returns>
        public bool DelAttribut(int PK_Objekt, int pk_Attribut)
        {
            // Only the first match is deleted. Delete removes an added row outright and marks a
            // loaded row Deleted, so Update removes it from the database.
            DataRow[] dr = DtEditModeAttribut.Select(string.Format("FK_Objekt = {0} and PK_Attribut = '{1}'", PK_Objekt, pk_Attribut));
            if (dr.Length != 0)
            {
                dr[0].Delete();
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Deletes an attribut
        /// </summary>
        /// <param name="PK_Objekt">PK of the attribute's object</param>
        /// <param name="Attribut">The deleted attribute's name</param>
        /// <returns>Whether the specified attribute was found and deleted</returns>
        public bool DelAttribut(int PK_Objekt, string Attribut)
        {
            // Same as the overload above but matches by name; a row marked Deleted no longer
            // matches a later Select.
            DataRow[] dr = DtEditModeAttribut.Select(string.Format("FK_Objekt = {0} and Bezeichnung = '{1}'", PK_Objekt, Attribut));
            if (dr.Length != 0)
            {
                dr[0].Delete();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updates an attribut
        /// </summary>
        /// <param name="PK_Objekt">PK of the attribute's object</param>
        /// <param name="Attribut">The attribute's name</param>
        /// <param name="newText">The attribute's new text</param>
        public bool UpdAttribut(int PK_Objekt, string Attribut, string newText)
        {
            // Bezeichnung is part of the table key, so renaming to a name the object already uses
            // fails. EditModeItems that refer to the old name no longer resolve afterwards.
            DataRow[] dr = DtEditModeAttribut.Select(string.Format("FK_Objekt = {0} and Bezeichnung = '{1}'", PK_Objekt, Attribut));
            if (dr.Length != 0)
            {
                dr[0]["Bezeichnung"] = newText;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets a mode's class PK
        /// </summary>
        /// <param name="PK_Objekt">The mode's object PK</param>
        /// <param name="mode">The mode</param>
        /// <returns>The PK of the mode for the object, or Guid.Empty if not found</returns>
        private Guid GetModusZuObjekt(int PK_Objekt, string mode)
        {
            // Returns Guid.Empty when the object has no mode with that name; with several matches,
            // the first row's key is used.
            DataRow[] dr = DsDaten.Tables["Modus"].Select(string.Format("FK_Objekt = {0} and Modus = '{1}'", PK_Objekt, mode));
            if (dr == null || dr.Length == 0) return Guid.Empty;
            return (Guid)dr[0]["PK_ModusZuObjekt"];
        }

        /// <summary>
        /// Returns null for "---", since that mode has no mode rows; ApplyChangesAttributes only
        /// reads the result when a mode is selected.
        /// </summary>
        private DataRow GetOrCreateAttributeModusRow(string mode, int PK_Objekt, int PK_Attribute)
        {
            if (mode == "---") return null;
            Guid g = GetModusZuObjekt(PK_Objekt, mode);
            // When the mode is unknown, g is Guid.Empty and a row pointing at Guid.Empty is looked
            // up or created.
            DataRow[] dr = DsDaten.Tables["EditModeAttributeModus"].Select(string.Format("FK_ModusZuObjekt = '{0}' and FK_Attribut = {1}", g, PK_Attribute));
            if (dr.Length == 0)
            {
                // A missing row is created with a new Guid key and VisibleForSysadmin false; the
                // caller then writes the edited value into it.
                DataRow drEditMode = DsDaten.Tables["EditModeAttributeModus"].NewRow();
                drEditMode["PK_AttributZuModus"] = Guid.NewGuid();
                drEditMode["FK_Attribut"] = PK_Attribute;
                drEditMode["FK_Objekt"] = PK_Objekt;
                drEditMode["FK_ModusZuObjekt"] = g;
                drEditMode["VisibleForSysadmin"] = false;
                DsDaten.Tables["EditModeAttributeModus"].Rows.Add(drEditMode);
                return drEditMode;
            }
            return dr[0];
        }

        /// <summary>
        /// Maps each distinct PK_Objekt to its mode key; the map stays empty for "---", and callers
        /// only index it when a mode is selected. It must be built after the items' PK_Objekt
        /// values are set.
        /// </summary>
        private Dictionary<int, Guid> BuildModusZuObjektMap(EditModeItem[] items, string mode)
        {
            var dictReturn = new Dictionary<int, Guid>();
            if (mode != "---")
                foreach (var item in items)
                    if (!dictReturn.ContainsKey(item.PK_Objekt))
                        dictReturn.Add(item.PK_Objekt, GetModusZuObjekt(item.PK_Objekt, mode));
            return dictReturn;
        }

        /// <summary>
        /// Loads an object into master data editor
        /// </summary>
        /// <param name="objectName">Object (= template, panel or referencing table) name</param>
        /// <param name="createIfNotExists">If true, object is created if it doesn't exist yet</param>
        /// <param name="oneObjectView">If true, no '&lt;Default&gt;' attribute is created (one-object-view)</param>
        /// <returns>The object's PK</returns>
        public int? LoadObjekt(string objectName, bool createIfNotExists = true, bool oneObjectView = false)
        {
            // The cached Objekt table is searched first; the database is queried only when the
            // name is not cached.
            var rows = DsDaten.Tables["Objekt"].Select("Objekt = '" + objectName + "'");
            // Without createIfNotExists, an object that is not cached returns null before any
            // database access.
            if (rows.Length == 0 && createIfNotExists == false)
                return null;
            else
            {
                int pkObjekt;
                DataTable dtAttribut;
                DataRow[] drAttribut;

                if (rows.Length == 0)
                {
                    // Queries the object by name (the first parameter is null) and merges the
                    // result into the cache.
                    var accessObject = getDataAccessObject("Objekt");
                    var currDt = accessObject.GetDaten(new string[] { null, objectName });
                    DsDaten.Merge(currDt);
                    rows = currDt.Select();
                    if (currDt.Rows.Count > 0)
                    {
                        // For an object found in the database, its attributes and modes are loaded
                        // too; attributes go through addAttributeTable so they merge on the
                        // (Bezeichnung, FK_Objekt) key.
                        addAttributeTable(getDataAccessObject("EditModeAttribut").GetDaten(new string[] { currDt.Rows[0]["PK_Objekt"].ToString() }));
                        var accessModusObject = getDataAccessObject("Modus");
                        DsDaten.Merge(accessModusObject.GetDaten(new string[] { currDt.Rows[0]["PK_Objekt"].ToString(), "" }));
                    }
                    else
                    {
                        // The object exists neither in the cache nor in the database, so a new
                        // Objekt row is added; the cast below requires its PK_Objekt to hold a
                        // value.
                        var cRow = DsDaten.Tables["Objekt"].NewRow();
                        cRow["Objekt"] = objectName;
                        cRow["Beschreibung"] = objectName;
                        cRow["StandardMethoden"] = false;
                        DsDaten.Tables["Objekt"].Rows.Add(cRow);
                        rows = new DataRow[] { cRow };
                    }

                }

                pkObjekt = (int)rows[0]["PK_Objekt"];

                // Attribute-mode rows are fetched only when no current row exists for this object,
                // so repeated calls do not merge the same rows again; CurrentRows ignores deleted
                // rows.
                if (DsDaten.Tables["EditModeAttributeModus"].Select("FK_Objekt = " + pkObjekt, "", DataViewRowState.CurrentRows).Length == 0)
                {
                    var accessAttrModusObject = getDataAccessObject("EditModeAttributeModus");
                    var attrModusDt = accessAttrModusObject.GetDaten(new string[] { pkObjekt.ToString() });
                    if (attrModusDt.Rows.Count > 0)
                        DsDaten.Tables["EditModeAttributeModus"].Merge(attrModusDt);
                }


                dtAttribut = DtEditModeAttribut;
                // Every object gets a "<Default>" attribute unless oneObjectView is set; no PK is
                // assigned here, so the row relies on the column supplying one.
                drAttribut = dtAttribut.Select(string.Format("FK_Objekt = {0} and Bezeichnung = '<Default>'", pkObjekt));
                if (drAttribut.Length == 0)
                {
                    if (!oneObjectView)
                    {
                        var drAttributNeu = dtAttribut.NewRow();
                        drAttributNeu["FK_Objekt"] = pkObjekt;
                        drAttributNeu["Bezeichnung"] = "<Default>";
                        drAttributNeu["Art"] = "Attribut";
                        drAttributNeu["VisibleForSysadmin"] = true;
                        drAttributNeu["AlphaNumSort"] = false;
                        dtAttribut.Rows.Add(drAttributNeu);
                    }
                }
                return pkObjekt;
            }
        }

        /// <summary>
        /// Merges incoming attribute rows into the cached table, matched on (Bezeichnung,
        /// FK_Objekt), so a reloaded attribute updates its row instead of being duplicated.
        /// </summary>
        private DataTable addAttributeTable(DataTable dtNew)
        {
            DataTable dtReturn = DtEditModeAttribut;
            if (dtReturn != null)
            {
                // BeginLoadData suspends constraint checks during the merge; EndLoadData turns
                // them back on and throws if the merged data breaks a constraint.
                dtReturn.BeginLoadData();
                dtReturn.PrimaryKey = new DataColumn[] { dtReturn.Columns["Bezeichnung"], dtReturn.Columns["FK_Objekt"] };
                dtNew.DefaultView.Sort = "Bezeichnung, FK_Objekt";
                try
                {
                    // Setting the key throws when the incoming table holds the same (Bezeichnung,
                    // FK_Objekt) pair twice; in that case the table is passed through
                    // Distincting.Distinct with those columns before merging.
                    dtNew.PrimaryKey = new DataColumn[] { dtNew.Columns["Bezeichnung"], dtNew.Columns["FK_Objekt"] };
                }
                catch
                {
                    dtNew = Distincting.Distinct(dtNew, "Bezeichnung", "FK_Objekt");
                }
                dtReturn.Merge(dtNew);
                dtReturn.EndLoadData();
            }
            else
            {
                // On the first call, the incoming table is adopted as the cached table itself;
                // here a duplicate pair makes setting the key throw, with no fallback.
                dtNew.PrimaryKey = new DataColumn[] { dtNew.Columns["Bezeichnung"], dtNew.Columns["FK_Objekt"] };
                DsDaten.Tables.Add(dtNew);
                dtReturn = dtNew;
            }
            return dtReturn;
        }
        
        /// <summary>
        /// Same as the overload below with createIfNotExists true, so it never returns null.
        /// </summary>
        public int? LoadAttribute(int PK_Objekt, string attribute) { return LoadAttribute(PK_Objekt, attribute, true); }

        public int? LoadAttribute(int PK_Objekt, string attribute, bool createIfNotExists)
        {
            DataTable dt = DtEditModeAttribut;
            // Looks the attribute up by object and name in the cache only.
            var rows = dt.Select(String.Format("FK_Objekt = {0} and Bezeichnung = '{1}'", PK_Objekt, attribute));
            if (rows.Length == 0 && createIfNotExists == false)
                return null;

            DataRow drAttribut = null;
            if (rows.Length == 0)
            {
                // A missing attribute is added with Art "Attribut", visible for system
                // administrators and without alphanumeric sort; its PK is not set here, so the
                // cast below depends on the column supplying one.
                drAttribut = dt.NewRow();
                drAttribut["FK_Objekt"] = PK_Objekt;
                drAttribut["Bezeichnung"] = attribute;
                drAttribut["Art"] = "Attribut";
                drAttribut["VisibleForSysadmin"] = true;
                drAttribut["AlphaNumSort"] = false;
                dt.Rows.Add(drAttribut);
            }
            else
                drAttribut = rows[0];


            int pkAttribut = (int)drAttribut["PK_Attribut"];
            // Texts and roles are fetched from the database only for stored attributes (key above
            // 0) whose role rows are not cached yet; the Rollen table alone serves as the marker
            // for both loads.
            if (pkAttribut > 0 && DsDaten.Tables["EditModeAttributeRollen"].Select(String.Format("FK_Attribut = {0} and FK_Objekt = {1}", pkAttribut, PK_Objekt)).Length == 0)
            {
                var accessObject = getDataAccessObject("EditModeAttributeLoc");
                var currDt = accessObject.GetDaten(new string[] { PK_Objekt.ToString(), pkAttribut.ToString() });
                // Merge with preserveChanges true keeps local edits on rows that are already
                // cached when the database rows arrive.
                if (DsDaten.Tables.Contains(currDt.TableName))
                    DsDaten.Tables[currDt.TableName].Merge(currDt, true);
                else
                    DsDaten.Merge(currDt);

                accessObject = getDataAccessObject("EditModeAttributeRollen");
                currDt = accessObject.GetDaten(new string[] { PK_Objekt.ToString(), pkAttribut.ToString() });
                if (DsDaten.Tables.Contains(currDt.TableName))
                    DsDaten.Tables[currDt.TableName].Merge(currDt, true);
                else
                    DsDaten.Merge(currDt);
            }
            return pkAttribut;
        }

        /// <summary>
        /// Returns the object's attributes straight from the data access object without touching
        /// DsDaten.
        /// </summary>
        public DataTable LoadAttributesOhneDsDaten(int PK_Objekt)
        {
            IDataAccessLayerBase.IDataAccessObject accessObject = getDataAccessObject("EditModeAttribut");
            DataTable currDt = accessObject.GetDaten(new string[] { PK_Objekt.ToString() });
            return currDt;
        }

        public void LoadAttributes(int PK_Objekt)
        {
            // Child tables are cleared before EditModeAttribut, Modus and Objekt, because the
            // relations from Init create foreign-key constraints and clearing a parent that still
            // has child rows throws.
            DsDaten.Tables["EditModeAttributeRollen"].Clear();
            DsDaten.Tables["EditModeAttributeLoc"].Clear();
            DsDaten.Tables["EditModeAttributeModus"].Clear();
            DtEditModeAttribut.Clear();
            DsDaten.Tables["Modus"].Clear();
            DsDaten.Tables["Objekt"].Clear();

            // The object is loaded by PK (first parameter), unlike LoadObjekt, which loads by
            // name.
            DsDaten.Merge(getDataAccessObject("Objekt").GetDaten(new string[] { PK_Objekt.ToString(), null }));

            var currDt = getDataAccessObject("EditModeAttribut").GetDaten(new string[] { PK_Objekt.ToString() });
            addAttributeTable(currDt);


            currDt = getDataAccessObject("EditModeAttributeLoc").GetDaten(new string[] { PK_Objekt.ToString(), null });
            // If the first Merge throws, the same Merge is attempted once more, and a second
            // failure propagates to the caller.
            try
            {
                DsDaten.Merge(currDt);
            }
            catch
            {
                DsDaten.Merge(currDt);
            }
            

            DsDaten.Merge(getDataAccessObject("EditModeAttributeRollen").GetDaten(new string[] { PK_Objekt.ToString(), null }));

            DsDaten.Merge(getDataAccessObject("Modus").GetDaten(new string[] { PK_Objekt.ToString(), "" }));
            // Every mode of the object is added to ModusEdit as a plain name row.
            foreach (DataRow dr in DsDaten.Tables["Modus"].Rows)
            {
                DsDaten.Tables["ModusEdit"].LoadDataRow(new object[] {Convert.ToString(dr["Modus"]) }, true);
            }

            // Attribute-mode rows are loaded with the same "-1" parameter Init uses; per-object
            // rows are fetched later by LoadObjekt.
            DsDaten.Merge(getDataAccessObject("EditModeAttributeModus").GetDaten(new string[] { "-1" }));
        }

        /// <summary>
        /// Updates the table 'Object'
        /// </summary>
        /// <returns>Whether the update succeeded</returns>
        public bool UpdateObjekt()
        {
            // Writes only the Objekt table. Unlike Update, a failure is rolled back and reported
            // as false instead of being rethrown.
            var geckoMeta = getDataAccessObject("Objekt", true);
            try
            {
                BeginnTran();
                geckoMeta.Update(DsDaten.Tables["Objekt"]);
                CommitTran();
                return true;
            }
            catch (Exception)
            {
                RollBackTran();
                return false;
            }
        }

        
        private void BuildLocTable(EditModeItem[] items, string mode, Dictionary<int, Guid> modusZuObjektLkp)
        {
            // The timing only reaches the Debug.WriteLine below, which runs in debug builds only.
            var sw = Stopwatch.StartNew();

            var dt = DsDaten.Tables["EditModeAttributeLocEdit"];
            
            // Items and mode are stored on the table so ApplyChangesLoc can later write edits back
            // to the same attributes without being passed them again.
            dt.ExtendedProperties.Clear();
            dt.ExtendedProperties.Add("Items", items);
            dt.ExtendedProperties.Add("Mode", mode);
            var dictItems = new Dictionary<int, DataRow[]>();
            foreach (var item in items)
            {
                // Each item starts with its mode-independent language rows.
                var itemsCommon = new List<DataRow>(DsDaten.Tables["EditModeAttributeLoc"].Select(string.Format("FK_Attribut = {0} and FK_ModusZuObjekt is null", item.PK_Attribute)));
                if (mode != "---")
                {
                    // For a selected mode, a mode row replaces the common row of the same
                    // language. Example: common de and en rows plus a mode row for de give de from
                    // the mode and en from the common rows. Without a common de row, Remove(null)
                    // does nothing and the mode row is simply added.
                    var itemsModus = DsDaten.Tables["EditModeAttributeLoc"].Select(string.Format("FK_Attribut = {0} and FK_ModusZuObjekt = '{1}'", item.PK_Attribute, modusZuObjektLkp[item.PK_Objekt]));
                    foreach (var rowModus in itemsModus)
                    {
                        var itemCommonForSprache = itemsCommon.FirstOrDefault(r => (string)r["SpracheEdit"] == (string)rowModus["SpracheEdit"]);
                        itemsCommon.Remove(itemCommonForSprache);
                        itemsCommon.Add(rowModus);
                    }
                }
                // Keyed by PK_Attribute, so two items with the same attribute key make Add throw.
                dictItems.Add(item.PK_Attribute, itemsCommon.ToArray());
            }

            foreach (DataRow dr in dt.Rows)
            {
                var sprache = (string)dr["SpracheEdit"];
                // The Loc, Override and Original name arrays are read at the same index, so they
                // must keep the same length and order.
                for (int i = 0; i < checkFieldsLoc.Length; i++)
                {
                    var fieldOrg = checkFieldsLoc[i];
                    var field = checkFieldsLocOverride[i];
                    var fieldOriginal = checkFieldsLocOriginal[i];

                    // The cell is cleared first so a value from an earlier selection does not
                    // survive.
                    if (!dr.IsNull(fieldOrg)) dr[fieldOrg] = DBNull.Value; //clear

                    // The first item sets the cell; each later item blanks it when it has no row
                    // for the language or a different value. Example: "Name", "Name", "Nom" ends
                    // as DBNull. If the first item has no row, the cell stays DBNull and later
                    // items skip it.
                    var dominating = true;
                    foreach (var item in items)
                    {
                        var loc = dictItems[item.PK_Attribute].Where(r => (string)r["SpracheEdit"] == sprache).ToArray();

                        if (dominating)
                        {
                            if (loc.Length != 0)
                            {
                                dr[fieldOrg] = GetFieldVal(loc[0], fieldOrg, field);
                                // With customized values shown, the uncustomized base text goes
                                // into the *Original column for comparison.
                                if (ShowCustomizedValues)
                                    dr[fieldOriginal] = loc[0][fieldOrg];
                            }
                        }
                        else
                        {
                            // When several items are selected, the *Original column is cleared,
                            // since it only describes a single attribute.
                            if (ShowCustomizedValues)
                                if (!dr.IsNull(fieldOriginal)) dr[fieldOriginal] = DBNull.Value;
                            if (dr.IsNull(fieldOrg)) continue;
                            if (loc.Length == 0)
                            {
                                dr[fieldOrg] = DBNull.Value;
                                continue;
                            }
                            var currVal = dr[fieldOrg];
                            var otherVal = GetFieldVal(loc[0], fieldOrg, field);
                            if (!CompareEx.IsEqual(currVal, otherVal))
                            {
                                dr[fieldOrg] = DBNull.Value;
                                continue;
                            }
                        }
                        dominating = false;
                    }
                }
            }
            // Accepting here makes only the user's later edits show up as ModifiedCurrent in
            // ApplyChangesLoc.
            dt.AcceptChanges();
            sw.Stop();
            Debug.WriteLine("Duration BuildLocTable:" + sw.Elapsed.ToString());
        }

        /// <summary>
        /// With ShowCustomizedValues, the override wins when present and the base value is the
        /// fallback. Example: base "Kunde" and override "Client" shows "Client" with the flag on
        /// and "Kunde" with it off.
        /// </summary>
        private object GetFieldVal(DataRow row, string field, string fieldOverride)
        {
            if (!ShowCustomizedValues)
                return row[field];
            var ret = row[fieldOverride];
            if (ret == DBNull.Value) ret = row[field];
            return ret;
        }

        private void BuildRightTable(EditModeItem[] items, string mode, Dictionary<int, Guid> modusZuObjektLkp)
        {
            var sw = Stopwatch.StartNew();

            var dt = DsDaten.Tables["EditModeAttributeRollenEdit"];
            // Clearing first means a role with no row for the first item shows the cleared state
            // (flags false, NotSet true) rather than values from an earlier selection.
            ClearRights();
            dt.ExtendedProperties.Clear();
            dt.ExtendedProperties.Add("Items", items);
            dt.ExtendedProperties.Add("Mode", mode);
            var dictItems = new Dictionary<int, DataRow[]>();
            foreach (var item in items)
            {
                var itemsCommon = new List<DataRow>(DsDaten.Tables["EditModeAttributeRollen"].Select(string.Format("FK_Attribut = {0} and FK_ModusZuObjekt is null", item.PK_Attribute)));
                if (mode != "---")
                {
                    var itemsModus = DsDaten.Tables["EditModeAttributeRollen"].Select(string.Format("FK_Attribut = {0} and FK_ModusZuObjekt = '{1}'", item.PK_Attribute, modusZuObjektLkp[item.PK_Objekt]));
                    foreach (var rowModus in itemsModus)
                    {
                        // For a selected mode, a role's mode row replaces its common row, as
                        // BuildLocTable does per language.
                        var itemCommonForSprache = itemsCommon.FirstOrDefault(r => (Guid)r["FK_Rolle"] == (Guid)rowModus["FK_Rolle"]);
                        itemsCommon.Remove(itemCommonForSprache);
                        itemsCommon.Add(rowModus);
                    }
                }
                dictItems.Add(item.PK_Attribute, itemsCommon.ToArray());
            }
            foreach (DataRow dr in dt.Rows)
            {
                var PK_Rolle = (Guid)dr["FK_Rolle"];
                foreach (string field in checkFieldsRights)
                {
                    var dominating = true;
                    foreach (var item in items)
                    {
                        var loc = dictItems[item.PK_Attribute].Where(r => (Guid) r["FK_Rolle"] == PK_Rolle).ToArray();
                        if (dominating)
                        {
                            // The first item copies its flags for the role; without a row, the
                            // cleared values from ClearRights stay.
                            if (loc.Length != 0) dr[field] = loc[0][field];
                        }
                        else
                        {
                            if (dr.IsNull(field)) continue;
                            // A later item with no row for the role counts as having the cleared
                            // state: the cell becomes DBNull only if it differs from that state.
                            // Example: Visible true followed by a missing row gives DBNull, while
                            // Visible false stays false.
                            if (loc.Length == 0)
                            {
                                if ((field == "NotSet" && (bool)dr[field] == false) || (field != "NotSet" && (bool)dr[field] == true))
                                    dr[field] = DBNull.Value;
                                continue;
                            }
                            // When both items have a row, a differing flag becomes DBNull and
                            // stays DBNull, because null cells are skipped for the remaining
                            // items.
                            var currVal = (bool)dr[field];
                            var otherVal = (bool)loc[0][field];
                            if (!(currVal == otherVal))
                                dr[field] = DBNull.Value;
                        }
                        dominating = false;
                        // InternalComment is not compared; each item that reaches this line with a
                        // role row overwrites it, so a later item's comment wins.
                        if (loc.Length != 0) dr["InternalComment"] = loc[0]["InternalComment"];
                    }
                }
            }
            // Accepting here makes ApplyChangesRights see only user edits as modified rows.
            dt.AcceptChanges();

            sw.Stop();
            Debug.WriteLine("Duration BuildRightTable:" + sw.Elapsed.ToString());
        }

        private void BuildModusTable(EditMode.EditModeItem[] items)
        {
            // prepare work table
            DataTable dtModus = DsDaten.Tables["ModusEdit"];
            // A clone of ModusEdit is filled first, with "---" always as the first entry.
            var testModusDt = dtModus.Clone();
            testModusDt.LoadDataRow(new object[] { "---" }, true);
            var testModus = new List<string>();
            var first = true;
            var abort = false;
            // find common modus
            foreach (var item in items)
            {
                // The mode list comes from the first item. A later item aborts only when it has a
                // mode the first item lacks, and then only "---" is offered; a mode the first has
                // but a later item lacks stays in the list.
                var drModus = DsDaten.Tables["Modus"].Select("FK_Objekt = " + item.PK_Objekt.ToString());
                if (first)
                {
                    foreach (var idr in drModus)
                        testModus.Add(idr["Modus"].ToString());
                }
                else
                {
                    foreach (var idr in drModus)
                    {
                        if (!testModus.Contains(idr["Modus"].ToString()))
                        {
                            abort = true;
                            break;
                        }
                    }
                }
                if (abort) break;
                first = false;
            }
            if (!abort)
            {
                foreach (var modus in testModus)
                {
                    if (modus != "---") testModusDt.LoadDataRow(new object[] { modus }, true);
                }
            }

            // update dtModus, if something changed
            var updateModus = !(dtModus.Rows.Count == testModusDt.Rows.Count);
            // Same row count: the lists are joined by name, and any row without exactly one
            // partner marks a change.
            if (!updateModus)
            {
                var testRows = dtModus.AsEnumerable().Join(testModusDt.AsEnumerable(),
                        a => a.Field<string>("Modus"),
                        n => n.Field<string>("Modus"),
                        (a, n) => a
                        );
                if (testRows.Count() != dtModus.Rows.Count) updateModus = true;
            }

            // Only Items is stored here; this table has no Mode property.
            dtModus.ExtendedProperties.Clear();
            dtModus.ExtendedProperties.Add("Items", items);

            if (updateModus)
            {
                // Clear then Merge replaces the contents; since ModusEdit has no key, Merge adds
                // every row of the work table.
                dtModus.Rows.Clear();
                dtModus.Merge(testModusDt);
            }

        }

        private void BuildAttributeTable(EditModeItem[] items, string mode, Dictionary<int, Guid> modusZuObjektLkp)
        {
            var dtEditModeAttributEdit = DsDaten.Tables["EditModeAttributEdit"];
            // The edit table holds at most one row, combining all selected items.
            dtEditModeAttributEdit.Rows.Clear();

            dtEditModeAttributEdit.ExtendedProperties.Clear();
            dtEditModeAttributEdit.ExtendedProperties.Add("Items", items);
            dtEditModeAttributEdit.ExtendedProperties.Add("Mode", mode);

            var dominating = true;
            foreach (var item in items)
            {
                var drAttribut = DtEditModeAttribut.Select(string.Format("FK_Objekt = {0} and Bezeichnung = '{1}'", item.PK_Objekt, item.Attribute));
                // A missing attribute stops debug builds here, while release builds skip the item.
                Debug.Assert(drAttribut.Length != 0);
                if (drAttribut.Length == 0) continue;
                var drBasedOn = drAttribut[0];
                DataRow drModus = null;
                if (mode != "---")
                {
                    // With a mode selected, the item's attribute-mode row is looked up, since it
                    // overrides VisibleForSysadmin.
                    var itemsModus = DsDaten.Tables["EditModeAttributeModus"].Select(string.Format("FK_ModusZuObjekt = '{0}' and FK_Attribut = {1}", modusZuObjektLkp[item.PK_Objekt], item.PK_Attribute));
                    if (itemsModus.Length != 0) drModus = itemsModus[0];
                }
                if (dominating)
                {
                    // The first item's row is copied in as a whole, so columns outside
                    // checkFieldsAttribute, such as Bezeichnung, always come from the first item.
                    var dr = dtEditModeAttributEdit.LoadDataRow(drBasedOn.ItemArray, true);
                    if (drModus != null) dr["VisibleForSysadmin"] = drModus["VisibleForSysadmin"];
                }
                else
                {
                    // Later items only compare the checkFieldsAttribute fields and blank any that
                    // differ; blanked fields stay blank.
                    var drCurrent = dtEditModeAttributEdit.Rows[0];
                    foreach (var field in checkFieldsAttribute)
                    {
                        if (drCurrent.IsNull(field)) continue;
                        var baseVal = drBasedOn[field];
                        var currVal = drCurrent[field];
                        // With a mode row present, its VisibleForSysadmin is compared instead of
                        // the base value, matching what the first item showed.
                        if (drModus != null && field.ToLower() == "VisibleForSysadmin".ToLower())
                                baseVal = (bool)drModus["VisibleForSysadmin"];
                        if (!CompareEx.IsEqual(baseVal, currVal))
                            drCurrent[field] = DBNull.Value;
                    }
                }
                dominating = false;
            }

            dtEditModeAttributEdit.AcceptChanges();
        }

        /// <summary>
        /// Removes duplicate PK_Attribut, PK_Objekt combinations from the selected items
        /// </summary>
        /// <param name="items">Array of edit mode items</param>
        /// <returns>Array of edit mode items with duplicates removed</returns>
        private EditModeItem[] CleanDuplicates(EditModeItem[] items)
        {
            // Items are compared by Objekt + "_" + Attribute; the first occurrence is kept and the
            // order is preserved.
            var bases = new List<string>();
            var retItems = new List<EditModeItem>();
            // Entferne eventuelle doppelt gleiche attribute (kann bei templates mit mehrfach verwendung des gleichen objektes vorkommen)
            foreach (var item in items)
            {
                var itemBase = item.Objekt + "_" + item.Attribute;
                if (!bases.Contains(itemBase))
                {
                    bases.Add(itemBase);
                    retItems.Add(item);
                }
            }

            return retItems.ToArray();
        }

        /// <summary>
        /// Refreshes the data in the editDt edit mode tables (EditModeAttributEdit, EditModeAttributeRollenEdit, EditModeAttributeLocEdit)
        /// </summary>
        /// <param name="items">Attributes that should be edited; array of 'EditModeItem')</param>
        /// <param name="mode">Mode that should be edited</param>
        /// <param name="oneObjectView">Whether one-object view is performed</param>
        public void RefreshEditData(EditModeItem[] items, string mode, bool oneObjectView = false)
        {
            // The timing only reaches the Debug.WriteLine below, which runs in debug builds only.
            var sw = Stopwatch.StartNew();
            // Entferne eventuelle doppelt gleiche attribute (kann bei templates mit mehrfach verwendung des gleichen objektes vorkommen)
            items = CleanDuplicates(items);
            foreach (var item in items)
            {
                // LoadObjekt with create true never returns null, so the casts hold. The resolved
                // keys are stored on the same item objects the caller passed in.
                item.PK_Objekt = (int)LoadObjekt(item.Objekt, true, oneObjectView);
                item.PK_Attribute = (int)LoadAttribute(item.PK_Objekt, item.Attribute);
            }
            // Pending edits in the Edit tables are written back to the previous selection, still
            // held in their ExtendedProperties, before the Build steps clear and rebuild those
            // tables.
            ApplyChanges();
            // Built after the loop because it reads the PK_Objekt values the loop has just set.
            var modusZuObjektLkp = BuildModusZuObjektMap(items, mode);

            BuildModusTable(items);
            BuildAttributeTable(items, mode, modusZuObjektLkp);
            BuildLocTable(items, mode, modusZuObjektLkp);
            BuildRightTable(items, mode, modusZuObjektLkp);

            sw.Stop();
            Debug.WriteLine("Duration RefreshEditData:" + sw.Elapsed.ToString());
        }

        
        /// <summary>
        /// Refreshes data in the edit mode edit tables for specified items and merges other existing attributes into them (merges their data into the edit tables)
        /// </summary>
        /// <param name="_items">Edit mode items (Attributes)</param>
        /// <param name="mode">Mode</param>
        /// <param name="dt">Table with edit data ('target attributes' are taken from here)</param>
        public void RefreshEditDataMerge(List<EditModeItem> _items, string mode, DataTable dt)
        {
            // The List is copied to an array so CleanDuplicates and the Build steps can work on
            // it.
            var items = _items.ToArray(); ;

            items = CleanDuplicates(items);
            // A null or empty mode is treated as "---", the mode-independent rows.
            if (String.IsNullOrEmpty(mode)) mode = "---";
            var modusZuObjektLkp = BuildModusZuObjektMap(items, mode);

            DataTable dtLoc = null;
            DataTable dtRollen = null;

            foreach (var item in items)
            {
                item.PK_Objekt = (int)LoadObjekt(item.Objekt, true, false);
                item.PK_Attribute = (int)LoadAttribute(item.PK_Objekt, item.Attribute);

                // Each item is built on its own, so the Edit tables hold exactly this item before
                // its merge source is applied.
                BuildAttributeTable(new EditModeItem[] { item }, mode, modusZuObjektLkp);
                BuildLocTable(new EditModeItem[] { item }, mode, modusZuObjektLkp);
                BuildRightTable(new EditModeItem[] { item }, mode, modusZuObjektLkp);

                // dt must offer AttributTarget, MergeLoc, MergeRollen, PK_Attribut, FK_Objekt and
                // VisibleForSysadmin. At least one row must match, since mergeRows[0] is read
                // without a check.
                var mergeRows = dt.Select("AttributTarget = '" + item.Attribute + "' and (MergeLoc = true or MergeRollen = true) ");
                var fkAttribut = mergeRows[0]["PK_Attribut"].ToString();
                var fkObjekt = mergeRows[0]["FK_Objekt"].ToString();
                var mergeLoc = Convert.ToBoolean(IsNull(mergeRows[0]["MergeLoc"], false));
                var mergeRollen = Convert.ToBoolean(IsNull(mergeRows[0]["MergeRollen"], false));

                // The source's VisibleForSysadmin is always written into the single edit row,
                // whatever the merge flags say.
                DsDaten.Tables["EditModeAttributEdit"].Rows[0]["VisibleForSysadmin"] = mergeRows[0]["VisibleForSysadmin"];

                if (mergeLoc)
                {
                    // The source attribute's texts are read from the database and copied over the
                    // edit table per language; languages missing from the edit table are ignored.
                    dtLoc = getDataAccessObject("EditModeAttributeLoc").GetDaten(new string[] { fkObjekt, fkAttribut });

                    foreach (DataRow drLoc in dtLoc.Rows)
                    {
                        var slcLoc = DsDaten.Tables["EditModeAttributeLocEdit"].Select("SpracheEdit = '" + drLoc["SpracheEdit"] + "'");
                        if (slcLoc.Length != 0)
                        {
                            slcLoc[0]["Bezeichnung"] = drLoc["Bezeichnung"];
                            slcLoc[0]["ToolTip"] = drLoc["ToolTip"];
                            slcLoc[0]["HilfeText"] = drLoc["HilfeText"];
                        }
                    }
                }

                if (mergeRollen)
                {
                    // The source attribute's role flags overwrite the matching role rows in the
                    // edit table; roles missing there are ignored.
                    dtRollen = getDataAccessObject("EditModeAttributeRollen").GetDaten(new string[] { fkObjekt, fkAttribut });

                    foreach (DataRow drRollen in dtRollen.Rows)
                    {
                        var slcRollen = DsDaten.Tables["EditModeAttributeRollenEdit"].Select("FK_Rolle = '" + drRollen["FK_Rolle"] + "'");
                        if (slcRollen.Length != 0)
                        {
                            slcRollen[0]["Visible"] = drRollen["Visible"];
                            slcRollen[0]["Enabled"] = drRollen["Enabled"];
                            slcRollen[0]["Required"] = drRollen["Required"];
                            slcRollen[0]["NotSet"] = drRollen["NotSet"];
                        }
                    }
                }

                // The Build steps accepted their changes, so the values copied above are the only
                // modified rows and ApplyChanges writes them to this item before the next item
                // rebuilds the tables.
                ApplyChanges();
            }
        }
        
        private void ApplyChangesLoc()
        {
            var dt = DsDaten.Tables["EditModeAttributeLocEdit"];
            // Nothing has been built yet, so there is nothing to apply.
            if (!dt.ExtendedProperties.ContainsKey("Items"))
                return;
            var items = (EditModeItem[])dt.ExtendedProperties["Items"];
            var mode = (string)dt.ExtendedProperties["Mode"];

            var modusZuObjektLkp = BuildModusZuObjektMap(items, mode);
            
            //update existing rows
            foreach (DataRow drImp in dt.Select("", "", DataViewRowState.ModifiedCurrent))
            {
                // Each edited language row is written to every selected item.
                foreach (var item in items)
                {
                    var pkAttribut = item.PK_Attribute;
                    // Without a mode, only the language row that has no FK_ModusZuObjekt is
                    // targeted; with a mode, the row of that item's mode.
                    var filter = string.Format("FK_Attribut = {0} and SpracheEdit = '{1}' and FK_ModusZuObjekt is null", pkAttribut, drImp["SpracheEdit"].ToString());
                    if (mode != "---")
                        filter = string.Format("FK_Attribut = {0} and SpracheEdit = '{1}' and FK_ModusZuObjekt = '{2}'", pkAttribut, drImp["SpracheEdit"].ToString(), modusZuObjektLkp[item.PK_Objekt]);
                    var slcAttLoc = DsDaten.Tables["EditModeAttributeLoc"].Select(filter);
                    DataRow drLkp = null;
                    // A language or mode row missing for an item is created with PK 0 and linked
                    // to the mode when one is selected.
                    if (slcAttLoc.Length == 0)
                    {
                        drLkp = DsDaten.Tables["EditModeAttributeLoc"].NewRow();
                        drLkp["PK"] = 0;
                        drLkp["FK_Attribut"] = pkAttribut;
                        drLkp["FK_Objekt"] = item.PK_Objekt;
                        drLkp["SpracheEdit"] = drImp["SpracheEdit"];
                        if (mode != "---")
                            drLkp["FK_ModusZuObjekt"] = modusZuObjektLkp[item.PK_Objekt];
                        DsDaten.Tables["EditModeAttributeLoc"].Rows.Add(drLkp);
                    }
                    else
                        drLkp = slcAttLoc[0];


                    for(int i = 0; i < checkFieldsLoc.Length; i++)
                    {
                        var fieldOrg = checkFieldsLoc[i];
                        var field = checkFieldsLocOverride[i];

                        // DBNull marks a value that differed across items and was not edited, so
                        // each item keeps its own value.
                        if (drImp.IsNull(fieldOrg))
                            continue;

                        // With customized values shown, edits go to the Override column: typing
                        // the base value "Kunde" removes the override, while typing "Client"
                        // stores it and leaves the base unchanged.
                        if (ShowCustomizedValues)
                        {
                            if (CompareEx.IsNull(drImp[fieldOrg]) || CompareEx.IsEqual(drLkp[fieldOrg], drImp[fieldOrg]))
                                // Wert gleich --> entferne override
                            {
                                if (!drLkp.IsNull(field))
                                    drLkp[field] = DBNull.Value;
                            }
                            else
                            {
                                if (!CompareEx.IsEqual(drLkp[field], drImp[fieldOrg]))
                                    drLkp[field] = drImp[fieldOrg];
                            }
                        }
                        else
                        {
                            // Otherwise the base column is written directly, and only when it
                            // differs.
                            if (!CompareEx.IsEqual(drLkp[fieldOrg], drImp[fieldOrg]))
                                drLkp[fieldOrg] = drImp[fieldOrg];
                        }

                    }
                }
            }
            // Accepting prevents the same edits from being applied again on the next ApplyChanges.
            dt.AcceptChanges();
        }

        private void ApplyChangesAttributes()
        {
            var dt = DsDaten.Tables["EditModeAttributEdit"];
            // Nothing has been built yet, so there is nothing to apply.
            if (!dt.ExtendedProperties.ContainsKey("Items"))
                return;
            EditModeItem[] items = (EditModeItem[])dt.ExtendedProperties["Items"];
            string mode = (string)dt.ExtendedProperties["Mode"];

            //update existing rows
            foreach (DataRow drImp in dt.Select("", "", DataViewRowState.ModifiedCurrent))
            {
                foreach (var item in items)
                {
                    var drBase = DtEditModeAttribut.Select(string.Format("FK_Objekt = {0} and Bezeichnung = '{1}'", item.PK_Objekt, item.Attribute));
                    // Debug builds stop when the name does not match exactly one row; release
                    // builds only skip a missing one.
                    Debug.Assert(drBase.Length == 1);
                    if (drBase.Length == 0) continue;

                    // With a mode selected, a mode row is fetched or created for every item of an
                    // edited row, even when only non-mode fields changed.
                    DataRow drModus = GetOrCreateAttributeModusRow(mode, item.PK_Objekt, item.PK_Attribute);

                    foreach (var field in checkFieldsAttribute)
                    {
                        if (drImp.IsNull(field)) continue;

                        // Only VisibleForSysadmin is mode-specific; every other field, and every
                        // field without a mode, is written to the base attribute row.
                        if (mode == "---" || field.ToLower() != "VisibleForSysadmin".ToLower())
                        {
                            // Writing only on a difference leaves base rows alone when their
                            // values already match the edit.
                            if (!CompareEx.IsEqual(drBase[0][field], drImp[field]))
                                drBase[0][field] = (bool)drImp[field];
                        }
                        else
                        {
                            if (!CompareEx.IsEqual(drModus[field], drImp[field]))
                                drModus[field] = (bool)drImp[field];
                        }
                    }
                }
            }
            dt.AcceptChanges();
        }

        private void ApplyChangesRights()
        {
            var dt = DsDaten.Tables["EditModeAttributeRollenEdit"];
            // Nothing has been built yet, so there is nothing to apply.
            if (!dt.ExtendedProperties.ContainsKey("Items"))
                return;
            var items = (EditModeItem[])dt.ExtendedProperties["Items"];
            var mode = (string)dt.ExtendedProperties["Mode"];

            var modusZuObjektLkp = BuildModusZuObjektMap(items, mode);

            //update existing rows
            foreach (DataRow drImp in dt.Select("", "", DataViewRowState.ModifiedCurrent))
            {
                
                foreach (var item in items)
                {
                    var pkAttribut = item.PK_Attribute;
                    // Without a mode, only the role row that has no FK_ModusZuObjekt is targeted;
                    // with a mode, the row of that item's mode.
                    var filter = string.Format("FK_Attribut = {0} and FK_Rolle = '{1}' and FK_Objekt = '{2}' and FK_ModusZuObjekt is null", pkAttribut, drImp["FK_Rolle"].ToString(), item.PK_Objekt);
                    if (mode != "---")
                        filter = string.Format("FK_Attribut = {0} and FK_Rolle = '{1}' and FK_ModusZuObjekt = '{2}' and FK_Objekt = '{3}'", pkAttribut, drImp["FK_Rolle"].ToString(), modusZuObjektLkp[item.PK_Objekt], item.PK_Objekt);
                    var slcAttLoc = DsDaten.Tables["EditModeAttributeRollen"].Select(filter);
                    DataRow drLkp = null;
                    if (slcAttLoc.Length == 0)
                    {
                        // A role row missing for an item is created with a new Guid key and linked
                        // to the mode when one is selected.
                        drLkp = DsDaten.Tables["EditModeAttributeRollen"].NewRow();
                        drLkp["PK_AttributeZuRolle"] = Guid.NewGuid();
                        drLkp["FK_Rolle"] = drImp["FK_Rolle"];
                        drLkp["FK_Attribut"] = item.PK_Attribute;
                        drLkp["FK_Objekt"] = item.PK_Objekt;
                        if (mode != "---")
                            drLkp["FK_ModusZuObjekt"] = modusZuObjektLkp[item.PK_Objekt];
                        DsDaten.Tables["EditModeAttributeRollen"].Rows.Add(drLkp);
                    }
                    else                    
                        drLkp = slcAttLoc[0];
                    
                    foreach (var field in checkFieldsRights)
                    {
                        // Null flags are mixed values that were not edited, so each item keeps its
                        // own flag.
                        if (drImp.IsNull(field)) continue;
                       
                        // Only flags whose value differs are written.
                        if ((bool)drLkp[field] != (bool)drImp[field])
                        {
                            drLkp[field] = (bool)drImp[field];
                        }
                    }
                    // The edit row's comment is written to every selected item, replacing their
                    // own comments even when the comments differed.
                    drLkp["InternalComment"] = drImp.IsNull("InternalComment") ? DBNull.Value : drImp["InternalComment"];
                }
            }
            dt.AcceptChanges();
        }

        public void CreateNewModus(string modus, int pkObjekt)
        {
            var mdMeta = getDataAccessObject("ModusZuObjekt", true);
            var dataTable = new DataTable("ModusZuObjekt");
            // A single-row table for the new mode of the object is built here and stored in one
            // transaction.
            AddColumnWithValuesToDataTable(dataTable, "PK_ModusZuObjekt", typeof(Guid), GuidEx.NewCombGuid(), false, 0);
            AddColumnWithValuesToDataTable(dataTable, "FK_Objekt", typeof(int), pkObjekt, false, 1);
            AddColumnWithValuesToDataTable(dataTable, "Modus", typeof(string), modus, false, 2);
            dataTable.PrimaryKey = new DataColumn[] { dataTable.Columns[0] };
            // No value is assigned to the row here; it is added as created by NewRow.
            dataTable.Rows.Add(dataTable.NewRow());
            try
            {
                // On failure, the transaction is rolled back and the exception rethrown. The
                // cached Modus table is not updated, so the new mode only appears after it is
                // reloaded, for example by LoadAttributes.
                BeginnTran();
                mdMeta.Update(dataTable);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        public void CopyModus(int pkObjekt, string sourceModus, string targetModus)
        {
            // Passes the object key and the source and target mode names in one row to the
            // ModusZuObjektCopy data access object, which performs the copy inside a transaction.
            var mdMeta = getDataAccessObject("ModusZuObjektCopy", true);
            var dataTable = new DataTable("ModusZuObjektCopy");
            AddColumnWithValuesToDataTable(dataTable, "FK_Objekt", typeof(int), pkObjekt, false, 0);
            AddColumnWithValuesToDataTable(dataTable, "SourceModus", typeof(string), sourceModus, false, 1);
            AddColumnWithValuesToDataTable(dataTable, "TargetModus", typeof(string), targetModus, false, 1);
            dataTable.Rows.Add(dataTable.NewRow());
            try
            {
                BeginnTran();
                // The cached tables are not refreshed after the copy.
                mdMeta.Update(dataTable);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        
        /// <summary>
        /// Each step reads its own table's ExtendedProperties and does nothing for a table that was
        /// never built, so the order of the three steps does not matter.
        /// </summary>
        public void ApplyChanges()
        {
            ApplyChangesRights();
            ApplyChangesAttributes();
            ApplyChangesLoc();
        }

        /// <summary>
        /// Persists only the base tables; edits still in the Edit tables must go through
        /// ApplyChanges first.
        /// </summary>
        public void Update()
        {
            var geckoMeta = getDataAccessObject("Objekt", true);
            var geckoEditMode = getDataAccessObject("EditModeAttribut", true);
            var geckoModeLoc = getDataAccessObject("EditModeAttributeLoc", true);
            var geckoModeRollen = getDataAccessObject("EditModeAttributeRollen", true);
            // The "AttributZuModus" data access object is the one that stores the
            // EditModeAttributeModus table.
            var geckoModeModus = getDataAccessObject("AttributZuModus", true);
            try
            {
                // Parent tables are written before their children, so objects and attributes exist
                // before the rows that refer to them. Any failure rolls back all five tables and
                // rethrows.
                BeginnTran();
                geckoMeta.Update(DsDaten.Tables["Objekt"]);
                geckoEditMode.Update(DtEditModeAttribut);
                geckoModeLoc.Update(DsDaten.Tables["EditModeAttributeLoc"]);
                geckoModeRollen.Update(DsDaten.Tables["EditModeAttributeRollen"]);
                geckoModeModus.Update(DsDaten.Tables["EditModeAttributeModus"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Parameters are ignored and nothing is loaded; loading goes through Init, LoadObjekt,
        /// LoadAttribute and LoadAttributes.
        /// </summary>
        public void GetDaten(string[] param)
        {
        }

        #endregion

        /// <summary>
        /// Represents an edit mode item. An 'edited item' points to an attribute of either a template or a panel or a referencing object
        /// </summary>
        public class EditModeItem
        {
            /// <summary>
            /// Creates an object of the class 'EditModeItem'. The parameters specify the attribute that is edited
            /// </summary>
            /// <param name="objekt">Object (= template, panel or referencing object) name</param>
            /// <param name="attribute">Name of the attribute in the specified object</param>
            public EditModeItem(string objekt, string attribute)
            {
                // The keys stay 0 until RefreshEditData or RefreshEditDataMerge resolves them.
                Objekt = objekt;
                Attribute = attribute;
            }

            /// <summary>
            /// Gets or sets the name of the edited object (= template, panel or referencing object)
            /// </summary>
            public string Objekt { get; set; }

            /// <summary>
            /// Gets or sets the name of the attribute in the object which is edited
            /// </summary>
            public string Attribute { get; set; }

            /// <summary>
            /// Set from LoadObjekt and LoadAttribute during a refresh, then read by the Build and
            /// ApplyChanges steps to find this item's rows.
            /// </summary>
            internal int PK_Objekt { get; set; }
            internal int PK_Attribute { get; set; }
        }
    
    }
}
