/*
 * Loads, edits and saves text templates with their per-language texts, additional texts, product
 * data and license-customer records, each class building on the eCDataLib base. Each class fills
 * its metadata set in GetMetaDaten and its working set DsDaten in a GetDaten method through named
 * data access objects. Update writes selected tables back between BeginnTran and CommitTran, and
 * on failure calls RollBackTran and rethrows. The template classes keep a languages table whose
 * Used column UpdateUsedStatus recomputes from the text rows, so GetDaten must run before
 * CreateLanguageText, RemoveLanguageText or UpdateUsedStatus. The template text classes delete
 * rows they judge empty just before saving.
 */
using System;
using System.Data;
using System.Linq;

using Midetec.Core;
using Midetec.Core.Diagnostics;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using ValnoVio.Shared;
using IBusinessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Edits one additional-text record with its per-language texts. The text rows come from the
    /// VorlagenTexte source but are kept in DsDaten under the table name VorlagenZusatzText, which
    /// every later member reads.
    /// </summary>
    public class VorlagenZusatzText : eCDataLib, IDataLib
    {
        #region _DsMeta
        /// <summary>
        /// Static, so all instances of this class share one metadata set, while each other class
        /// here has its own separate field.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion

        public VorlagenZusatzText()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet dsMeta = DsMeta;

            try
            {
                // DsMeta has already been replaced by the new set before this call, so a failure
                // here leaves an empty metadata set and rethrows.
                dsMeta.Tables.Add(this.GetHilfsDaten("VorlagenZusatzTexteGruppe", StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// param goes unchanged to the VorlagenZusatzTexte source and must hold at least one
        /// element, because param[0] is reused as the second filter of the text query. An empty
        /// array throws IndexOutOfRangeException before DsDaten is touched.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet dsNew = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("VorlagenZusatzTexte");
                IDataAccessLayerBase.IDataAccessObject dao2 = this.getDataAccessObject("VorlagenTexte");

                dsNew.Tables.Add(dao.GetDaten(param));
                dsNew.Tables.Add(dao2.GetDaten(new string[] { null, param[0] }));
                // The rename is required because UpdateUsedStatus, RemoveLanguageText,
                // CreateLanguageText and Update all look the text rows up as VorlagenZusatzText.
                dsNew.Tables["VorlagenTexte"].TableName = "VorlagenZusatzText";

                // Clear followed by Merge replaces the rows of an earlier load while keeping the
                // tables already present in DsDaten.
                this.DsDaten.Clear();
                this.DsDaten.Merge(dsNew);

                // The language table is added only once per DsDaten; Clear keeps the table but
                // empties it, so on a reload its rows are refilled in place and their Used flags
                // are set by UpdateUsedStatus.
                DataTable dtSprachen = this.GetAlleSprachen("Sprachen");
                // Used is not part of the query result. It is added here so UpdateUsedStatus has a
                // column to write into.
                dtSprachen.Columns.Add("Used", typeof(Boolean));
                if (!(this.DsDaten).Tables.Contains("hilSprachen"))
                {
                    (this.DsDaten).Tables.Add(dtSprachen);
                }
                else
                {
                    (this.DsDaten).Tables["hilSprachen"].Merge(dtSprachen);
                }
                UpdateUsedStatus();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Recomputes the Used flag of every language row. A language counts as used when the first
        /// current text row with its SpracheLoc has a non-empty TextOnly. For example, TextOnly
        /// 'abc' gives true, while a missing row, an empty string or DBNull gives false. Deleted
        /// rows are excluded by DataViewRowState.CurrentRows.
        /// </summary>
        public void UpdateUsedStatus()
        {
            foreach (DataRow row in (this.DsDaten).Tables["hilSprachen"].Rows)
            {
                DataRow[] foundRows = this.DsDaten.Tables["VorlagenZusatzText"].Select("SpracheLoc = '" + row["Sprache"].ToString() + "'", "", DataViewRowState.CurrentRows);
                bool actUsedValue = (!(row.IsNull("Used")) && (bool)row["Used"]);
                bool newUsedValue = (foundRows.Length != 0 && foundRows[0]["TextOnly"].ToString().Length > 0);
                // Writing only on change leaves rows that already hold the right value untouched,
                // so their row state is not turned into Modified.
                if (newUsedValue != actUsedValue)
                    row["Used"] = newUsedValue;
            }
        }

        /// <summary>
        /// Deletes every current text row whose TextOnly is exactly the empty string, then saves
        /// the header table and the text table in one transaction. Rows holding DBNull in TextOnly
        /// do not match the filter expression and are kept.
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject Dao = this.getDataAccessObject("VorlagenZusatzTexte", true);
                IDataAccessLayerBase.IDataAccessObject Dao2 = this.getDataAccessObject("VorlagenTexte", true);

                DataRow[] foundRows = this.DsDaten.Tables["VorlagenZusatzText"].Select("TextOnly = ''", "", DataViewRowState.CurrentRows);
                foreach (DataRow row in foundRows)
                {
                    row.Delete();
                }

                this.BeginnTran();
                Dao.Update(this.DsDaten.Tables["VorlagenZusatzTexte"]);
                Dao2.Update(this.DsDaten.Tables["VorlagenZusatzText"]);
                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Blanks Text and TextOnly of the first row for the language instead of deleting it.
        /// Because TextOnly is then empty, the language turns unused and the next Update deletes
        /// the row.
        /// </summary>
        public void RemoveLanguageText(string language)
        {
            DataRow[] foundRows = this.DsDaten.Tables["VorlagenZusatzText"].Select("SpracheLoc = '" + language + "'");
            if (foundRows.Length != 0)
            {
                foundRows[0]["Text"] = "";
                foundRows[0]["TextOnly"] = "";
            }
            UpdateUsedStatus();
        }

        /// <summary>
        /// Returns the existing DefaultView row for the language if there is one. Otherwise it adds
        /// a blank text row linked to the first VorlagenZusatzTexte row, which must exist or
        /// Rows[0] throws. The new row has an empty TextOnly, so its language stays unused and
        /// Update deletes it unless text is entered.
        /// </summary>
        public DataRowView CreateLanguageText(string language)
        {
            DataRowView newRow;
            foreach (DataRowView row in this.DsDaten.Tables["VorlagenZusatzText"].DefaultView)
            {
                if (row["SpracheLoc"].ToString() == language)
                    return row;
            }

            newRow = this.DsDaten.Tables["VorlagenZusatzText"].DefaultView.AddNew();
            newRow["PK_VorlagenTexte"] = Guid.NewGuid();
            newRow["FK_VorlagenZusatzTexte"] = this.DsDaten.Tables["VorlagenZusatzTexte"].Rows[0]["PK_VorlagenZusatzTexte"];
            newRow["SpracheLoc"] = language;
            newRow["Text"] = "";
            newRow["Standard"] = false;
            newRow["TextOnly"] = "";
            // The row from DefaultView.AddNew is added to the table explicitly, so it is part of
            // Rows before UpdateUsedStatus runs its Select.
            this.DsDaten.Tables["VorlagenZusatzText"].Rows.Add(newRow.Row);
            UpdateUsedStatus();
            return newRow;
        }
    }

    /// <summary>
    /// Loads and saves only the VorlagenZusatzTexte header table, without any language rows.
    /// </summary>
    public class VorlagenZusatzTexte : eCDataLib, IDataLib
    {
        #region _DsMeta
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion

        public VorlagenZusatzTexte()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet dsMeta = DsMeta;

            try
            {
                dsMeta.Tables.Add(this.GetHilfsDatenLeer("VorlagenZusatzTexteGruppe", StDeletedRow.Show));

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The whole param array goes to the single data access object. Clear then Merge replaces
        /// the rows of any earlier load.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet dsNew = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("VorlagenZusatzTexte");

                dsNew.Tables.Add(dao.GetDaten(param));

                this.DsDaten.Clear();
                this.DsDaten.Merge(dsNew);

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        public void Update()
        {

            try
            {
                IDataAccessLayerBase.IDataAccessObject Dao = this.getDataAccessObject("VorlagenZusatzTexte", true);

                this.BeginnTran();
                Dao.Update(this.DsDaten.Tables["VorlagenZusatzTexte"]);
                this.CommitTran();

            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }

        }
    }

    /// <summary>
    /// Provides the language list as metadata only. Its GetDaten and Update do nothing, so these
    /// methods neither load rows into DsDaten nor save them.
    /// </summary>
    public class TextEditor : eCDataLib, IDataLib
    {
        #region _DsMeta
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion

        public TextEditor()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet dsMeta = DsMeta;

            try
            {
                dsMeta.Tables.Add(this.GetAlleSprachen("Language"));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
        }
        public void Update()
        {
        }
    }

    /// <summary>
    /// Edits one template with its per-language texts, link items, module and web project
    /// assignments and group parameters. The table names are constants so the loaders, properties
    /// and Update agree on them.
    /// </summary>
    public class Vorlage : eCDataLib, IDataLib
    {
        public const string _Vorlagen = "Vorlagen";
        public const string _VorlagenTexte = "VorlagenTexte";
        public const string _VorlagenLinkItems = "VorlagenLinkItems";
        public const string _VorlagenZusatzTexte = "VorlagenZusatzTexte";
        public const string _VorlagenGruppeParameter = "VorlagenGruppeParameter";
        public const string _VorlagenZuWebproject = "VorlagenZuWebproject";
        public const string _VorlagenZuModule = "TermsOfUseDocumentZuModul";

        /// <summary>
        /// Passed to addDsTable together with _Vorlagen when template rows are loaded, while the
        /// rest of the class reads, and Update writes, the Vorlagen table.
        /// </summary>
        private readonly string Tablename;

        #region _DsMeta
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion

        public Vorlage()
            : this(_Vorlagen)
        {
        }

        /// <summary>
        /// When the metadata already holds the group lookup, the Terms_of_Use row is flagged Del
        /// for every table name except TermsOfUseDocument. Rows.Find returns null when that key is
        /// absent, and then nothing changes.
        /// </summary>
        public Vorlage(string _tablename)
        {
            this.Tablename = _tablename;
            if (DsMetaDaten.Tables.Contains("hilVorlagenGruppe"))
            {
                DataRow row = DsMetaDaten.Tables["hilVorlagenGruppe"].Rows.Find((int)Vorlagen.VorlagenGruppeEnum.Terms_of_Use); //[BLL-446]
                if (row != null)
                    row["Del"] = (Tablename != "TermsOfUseDocument");
            }
        }
        public DataTable DtVorlagen
        {
            get { return DsDaten.Tables[_Vorlagen]; }
        }
        public DataTable DtVorlagenTexte
        {
            get { return DsDaten.Tables[_VorlagenTexte]; }
        }
        public DataTable DtVorlagenLinkItems
        {
            get { return DsDaten.Tables[_VorlagenLinkItems]; }
        }
        public DataTable DtVorlagenGruppeParameter
        {
            get { return DsDaten.Tables[_VorlagenGruppeParameter]; }
        }
        /// <summary>
        /// True only when the reminder web project table has more than two rows. If GetDataTable
        /// returns null, the comparison on the null count yields false.
        /// </summary>
        public bool MultipleWebprojectsExist => GetDataTable("VorlagenWebProjectForReminder", true)?.Rows.Count > 2;

        /// <summary>
        /// Key passed to the last typed GetDaten call, Guid.Empty included.
        /// </summary>
        public Guid PK_VorlagenLoaded { get; private set; }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            dsMeta.Tables.Add(this.GetHilfsDaten("VorlagenGruppe", StDeletedRow.Show));
            dsMeta.Tables.Add(this.GetHilfsDatenLeer("TextTemplateCategory", StDeletedRow.Show));

            var dt = getDataAccessObject("VorlagenWebProjectForReminder").GetDaten();
            // Adds the placeholder row at position 0 before the table joins the metadata set.
            InsertRowForNothingSelected(dt, 0);
            dsMeta.Tables.Add(dt);
        }
        /// <summary>
        /// Calls through the IDataLib interface load nothing. Loading goes through the typed
        /// GetDaten overload.
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Loads all related tables for one template. Guid.Empty keys, and group, web project or
        /// additional-text group numbers of zero or less, are sent as null; for example,
        /// fk_VorlagenGruppe 0 sends null while 5 sends "5". Group parameters use the fixed filter
        /// -1.
        /// </summary>
        public void GetDaten(Guid pk_Vorlagen, Guid FK_VorlagenZusatzTexte, string vorlage, int fk_VorlagenGruppe, string vorlagenGruppe, int fk_Webproject, string vorlagenZusatzTexte, int vorlagenZusatzTexteGrupp)
        {
            addDsTable(Tablename, _Vorlagen, false, new string[] { pk_Vorlagen == Guid.Empty ? null : pk_Vorlagen.ToString(),
                                                                                        vorlage,
                                                                                        fk_VorlagenGruppe > 0 ? fk_VorlagenGruppe.ToString() : null,
                                                                                        fk_Webproject > 0 ? fk_Webproject.ToString() : null });

            addDsTable(_VorlagenTexte, new string[] { pk_Vorlagen == Guid.Empty ? null : pk_Vorlagen.ToString(), FK_VorlagenZusatzTexte == Guid.Empty ? null : FK_VorlagenZusatzTexte.ToString() });
            addDsTable(_VorlagenLinkItems, new string[] { pk_Vorlagen == Guid.Empty ? null : pk_Vorlagen.ToString() });
            addDsTable(_VorlagenZusatzTexte, new string[]{              FK_VorlagenZusatzTexte == Guid.Empty ? null : FK_VorlagenZusatzTexte.ToString(),
                                                                                        vorlagenZusatzTexte,
                                                                                        vorlagenZusatzTexteGrupp > 0 ? vorlagenZusatzTexteGrupp.ToString() : null });

            addDsTable(_VorlagenGruppeParameter, new string[] { "-1" });
            addDsTable(_VorlagenZuModule, new string[] { pk_Vorlagen == Guid.Empty ? null : pk_Vorlagen.ToString() });
            addDsTable(_VorlagenZuWebproject, new string[] { pk_Vorlagen == Guid.Empty ? null : pk_Vorlagen.ToString() });

            DataTable dt = this.GetAlleSprachen("Sprachen");
            dt.Columns.Add("Used", typeof(Boolean));
            // The languages table gets a Used column first, because UpdateUsedStatus below reads
            // and writes it.
            addDsTable(dt);


            UpdateUsedStatus();

            this.PK_VorlagenLoaded = pk_Vorlagen;
            // Merging DsMeta copies the lookup tables into DsDaten, so code reading DsDaten sees
            // them as well.
            this.DsDaten.Merge(this.DsMeta);
        }

        /// <summary>
        /// Loads the parameters of a group filtered by name. The group is sent as null when it is
        /// zero or less.
        /// </summary>
        public void GetParameter(int fk_VorlagenGruppe, string name)
        {
            addDsTable( _VorlagenGruppeParameter, _VorlagenGruppeParameter, true, new string[] { fk_VorlagenGruppe > 0 ? fk_VorlagenGruppe.ToString() : null, name});
        }

        /// <summary>
        /// Deletes every current Link parameter of the group. Rows added in this session vanish at
        /// once, while loaded rows are only marked Deleted.
        /// </summary>
        public void RemoveTemplateFileLinkParameter(int FK_VorlageGruppe)
        {
            DataRow[] rows = this.DtVorlagenGruppeParameter.Select(string.Format("BindingName = 'Link' and FK_VorlagenGruppe = {0}", FK_VorlageGruppe), "", DataViewRowState.CurrentRows);

            foreach (DataRow row in rows)
                row.Delete();
        }

        /// <summary>
        /// Adds the Link parameter for the group unless a current Link row already exists, so
        /// repeated calls add it once. The localisation attribute DynamicLinkedFiles_Link supplies
        /// the display name and can hide the parameter. When the attribute exists but is not
        /// visible, nothing is added; when it is missing, Link is used as the name.
        /// </summary>
        public void AddTemplateFileLinkParameter(int FK_VorlageGruppe)
        {
            DataRow[] rows = this.DtVorlagenGruppeParameter.Select(string.Format("BindingName = 'Link' and FK_VorlagenGruppe = {0}", FK_VorlageGruppe), "", DataViewRowState.CurrentRows);
            if (rows.Length != 0)
                return;

            ILocObject locobj = this.LocObjectStore[_VorlagenGruppeParameter];

            Tuple<string, string>[] parameters = {
                                                     Tuple.Create("DynamicLinkedFiles", "Link"),
                                                 };

            foreach (Tuple<string, string> parameter in parameters)
            {
                ILocAttribute att = locobj[parameter.Item1 + "_" + parameter.Item2];
                if (att == null || att.Visible)
                {
                    DataRow newRow = this.DtVorlagenGruppeParameter.NewRow();
                    newRow["PK_VorlagenGruppeParameter"] = Guid.NewGuid();
                    newRow["FK_VorlagenGruppe"] = FK_VorlageGruppe;
                    newRow["BindingName"] = parameter.Item2;
                    newRow["Name"] = att != null ? att.Text : parameter.Item2;
                    newRow["TableName"] = parameter.Item1;
                    newRow["TableIndex"] = 1000;
                    newRow["Visible"] = true;
                    this.DtVorlagenGruppeParameter.Rows.Add(newRow);
                }
            }

        }

        /// <summary>
        /// Loads the parameters belonging to one template into the VorlagenGruppeParameter table
        /// and returns it. Guid.Empty is sent in its string form, not as null.
        /// </summary>
        public DataTable GetParameter(Guid pk_Vorlage)
        {
            DataTable dt = addDsTable("VorlagenGruppeParameterVonVorlage", _VorlagenGruppeParameter, true, new string[] { pk_Vorlage.ToString() });
            return dt;
        }

        /// <summary>
        /// Queries the group's data source directly without storing the result. It returns the
        /// MandantenModus flag of the first row, or false when there is none. The column is unboxed
        /// directly, so it must hold a non-null bool.
        /// </summary>
        public bool IsMandantenModus(int fk_VorlagenGruppe)
        {
            IDataAccessLayerBase.IDataAccessObject Dao = this.getDataAccessObject("VorlagenKategorieDatenquelle");
            DataTable dt = Dao.GetDaten(new string[] { fk_VorlagenGruppe.ToString() });
            if (dt.Rows.Count > 0)
                return (bool)dt.Rows[0]["MandantenModus"];
            else
                return false;
        }

        /// <summary>
        /// Returns the business object name from the first row for the group, or null when the
        /// group has no row.
        /// </summary>
        public string GetVorlageBusinessObjekt(int fk_VorlagenGruppe)
        {
            DataTable dt = addDsTable("VorlagenGruppeBusinessObject", "VorlagenGruppeBusinessObject", true, new string[] { fk_VorlagenGruppe.ToString() });
            if (dt.Rows.Count > 0)
                return dt.Rows[0]["BusinessObjectName"].ToString();
            else
                return null;
        }

        /// <summary>
        /// Reloads only the template rows, optionally restricted to a group. The name and web
        /// project filters are sent as null.
        /// </summary>
        public void GetDatenVorlage(Guid pk_Vorlagen, Int32 FK_VorlagenGruppe = 0)
        {
            this.addDsTable(this.Tablename, _Vorlagen, false, new string[] { pk_Vorlagen == Guid.Empty ? null : pk_Vorlagen.ToString(), null, FK_VorlagenGruppe > 0 ? FK_VorlagenGruppe.ToString() : null, null});
        }

        /// <summary>
        /// Loads the mail templates and texts for a group and client. Both numbers are sent as
        /// strings even when zero, and the languages table is added without a Used column.
        /// </summary>
        public void GetDatenMailVorlage(Int32 FK_VorlagenGruppe, Int32 FK_Client)
        {
            addDsTable(_Vorlagen, _Vorlagen, false, new string[] { null, null, FK_VorlagenGruppe.ToString(), null, null, null, FK_Client.ToString()  });
            addDsTable(_VorlagenTexte, _VorlagenTexte, false, new string[] { null, null, FK_VorlagenGruppe.ToString() });
            addDsTable(this.GetAlleSprachen("Sprachen"));
        }

        /// <summary>
        /// Recomputes Used for each language from the first current text row with that SpracheLoc.
        /// A language is used when TextOnly is non-empty, when Header is non-blank after trimming,
        /// or when TextOnly is empty and Text contains &lt;INPUT in any letter case. For example,
        /// TextOnly '', Header '  ' and Text '&lt;input name=x&gt;' give true, while all three
        /// empty give false. It needs the hilSprachen table with the Used column that GetDaten
        /// adds.
        /// </summary>
        public void UpdateUsedStatus()
        {
            foreach (DataRow row in (this.DsDaten).Tables["hilSprachen"].Rows)
            {
                DataRow[] foundRows = this.DsDaten.Tables[_VorlagenTexte].Select("SpracheLoc = '" + row["Sprache"].ToString() + "'", "", DataViewRowState.CurrentRows);
                bool actUsedValue = (!(row.IsNull("Used")) && (bool)row["Used"]);
                bool newUsedValue = (foundRows.Length != 0 && ((foundRows[0]["TextOnly"].ToString().Length > 0 || foundRows[0]["Header"].ToString().Trim().Length > 0) || (foundRows[0]["TextOnly"].ToString().Length == 0 && foundRows[0]["Text"].ToString().ToUpper().IndexOf("<INPUT") >= 0)));
                if (newUsedValue != actUsedValue)
                    row["Used"] = newUsedValue;
            }
        }

        public DataTable GetZusatzTexte(Guid pk_VorlagenZusatzTexte, string name, int fk_VorlagenZusatzTexteGrupp)
        {
            return addDsTable(_VorlagenZusatzTexte, _VorlagenZusatzTexte, true, new string[] { pk_VorlagenZusatzTexte == Guid.Empty ? null : pk_VorlagenZusatzTexte.ToString()
                                                                                              , name
                                                                                              , fk_VorlagenZusatzTexteGrupp > 0 ? fk_VorlagenZusatzTexteGrupp.ToString() : null});
        }

        /// <summary>
        /// Blanks Text, TextOnly and Header of the first current row for the language rather than
        /// deleting it. With all three empty the row no longer counts as used, so Update deletes it
        /// on the next save.
        /// </summary>
        public void RemoveLanguageText(string language)
        {
            DataRow[] foundRows = this.DsDaten.Tables[_VorlagenTexte].Select("SpracheLoc = '" + language + "'", "", DataViewRowState.CurrentRows);
            if (foundRows.Length != 0)
            {
                foundRows[0]["Text"] = "";
                foundRows[0]["TextOnly"] = "";
                foundRows[0]["Header"] = "";
            }
            UpdateUsedStatus();
        }

        /// <summary>
        /// Returns the key of the first row in base.Daten for the group whose Standard equals 1,
        /// because the loop ends on its first pass through break. Guid.Empty is returned when the
        /// table is missing or no row matches.
        /// </summary>
        public Guid GetPkVorlageStandard(int fkVorlagenKategorie)
        {
            Guid pk_Vorlage = Guid.Empty;
            if (!base.Daten.Tables.Contains(this.Tablename))
                return pk_Vorlage;
            DataRow[] datenStandard = base.Daten.Tables[this.Tablename].Select(string.Format("FK_VorlagenGruppe={0} AND Standard=1", fkVorlagenKategorie));
            for (int i = 0; i < datenStandard.Length; i++)
            {
                DataRow dataRow = datenStandard[i];
                pk_Vorlage = dataRow.FieldI<Guid>("PK_Vorlagen", default(Guid));
                break;
            }
            return pk_Vorlage;
        }

        /// <summary>
        /// Returns the existing text row for the language, or null when no template is loaded. A
        /// new row links to the first Vorlagen row and gets the Header NewText. Since a non-blank
        /// Header counts as used, its language is marked used at once and Update keeps the row even
        /// without body text.
        /// </summary>
        public DataRowView CreateLanguageText(string language)
        {
            DataRowView newRow;
            foreach (DataRowView row in this.DsDaten.Tables[_VorlagenTexte].DefaultView)
            {
                if (row["SpracheLoc"].ToString() == language)
                    return row;
            }
            if (this.DsDaten.Tables[_Vorlagen].DefaultView.Count == 0)
                return null;

            Console.WriteLine("CreateLanguageText(" + language + ")");
            newRow = this.DsDaten.Tables[_VorlagenTexte].DefaultView.AddNew();
            newRow["PK_VorlagenTexte"] = Guid.NewGuid();
            newRow["FK_Vorlagen"] = this.DsDaten.Tables[_Vorlagen].Rows[0]["PK_Vorlagen"];
            newRow["SpracheLoc"] = language;
            newRow["Text"] = "";
            newRow["Header"] = "NewText";
            newRow["Standard"] = false;
            newRow["TextOnly"] = "";
            this.DsDaten.Tables[_VorlagenTexte].Rows.Add(newRow.Row);
            UpdateUsedStatus();
            return newRow;
        }

        /// <summary>
        /// Returns a text row for the language whose FK_Vorlagen equals the filter, or any such row
        /// when the filter is Guid.Empty. Without a match, it clones Text, Header, TextOnly and
        /// FK_Vorlagen from the first Standard row into a new non-standard row. It returns null
        /// when no template is loaded or no Standard row exists.
        /// </summary>
        public DataRowView CreateLanguageTextDefault(string language, Guid fkVorlagenGruppeFilter = new Guid())
        {
            foreach (DataRowView row in this.DsDaten.Tables[_VorlagenTexte].DefaultView)
            {
                if (row["SpracheLoc"].ToString() == language)
                {
                    var fkVorlagenGruppeRow = row.FieldI<Guid>("FK_Vorlagen", default(Guid));
                    if (fkVorlagenGruppeFilter == Guid.Empty || fkVorlagenGruppeFilter == fkVorlagenGruppeRow)
                        return row;
                }
            }
            if (this.DsDaten.Tables[_Vorlagen].DefaultView.Count == 0)
                return null;

            Console.WriteLine("CreateLanguageText(" + language + ")");
            // Select with only a filter returns current rows, so a deleted standard row is never
            // copied.
            DataRow[] row2 = this.DsDaten.Tables[_VorlagenTexte].Select("Standard=true");
            if (row2.Length != 0)
            {
                DataRowView newRow2 = this.DsDaten.Tables[_VorlagenTexte].DefaultView.AddNew();
                newRow2["PK_VorlagenTexte"] = Guid.NewGuid();
                newRow2["FK_Vorlagen"] = row2[0]["FK_Vorlagen"];
                newRow2["SpracheLoc"] = language;
                newRow2["Text"] = row2[0]["Text"];
                newRow2["Header"] = row2[0]["Header"];
                newRow2["Standard"] = false;
                newRow2["TextOnly"] = row2[0]["TextOnly"];
                this.DsDaten.Tables[_VorlagenTexte].Rows.Add(newRow2.Row);
                UpdateUsedStatus();
                return newRow2;
            }
            return null;
        }

        /// <summary>
        /// Prunes unused text rows, then writes five tables in one transaction. Group parameters
        /// and languages are not written.
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject Dao = this.getDataAccessObject(_Vorlagen, true);
                IDataAccessLayerBase.IDataAccessObject Dao2 = this.getDataAccessObject(_VorlagenTexte, true);
                IDataAccessLayerBase.IDataAccessObject Dao4 = this.getDataAccessObject(_VorlagenLinkItems, true);
                IDataAccessLayerBase.IDataAccessObject Dao5 = this.getDataAccessObject(_VorlagenZuModule, true);
                IDataAccessLayerBase.IDataAccessObject Dao6 = this.getDataAccessObject(_VorlagenZuWebproject, true);

                DataRow[] foundRows = this.DsDaten.Tables[_VorlagenTexte].Select("", "", DataViewRowState.CurrentRows);
                foreach (DataRow row in foundRows)
                {
                    // Same rule as UpdateUsedStatus, written as a negation: a row survives when
                    // TextOnly or the trimmed Header is non-empty, or when TextOnly is empty and
                    // Text contains <INPUT. Deleting an added row removes it outright, while a
                    // loaded row is only marked Deleted.
                    bool used = (!(row["TextOnly"].ToString().Length <= 0 && row["Header"].ToString().Trim().Length <= 0) || (row["TextOnly"].ToString().Length == 0 && row["Text"].ToString().ToUpper().IndexOf("<INPUT") >= 0));
                    if (!used)
                        row.Delete();
                }

                this.BeginnTran();
                Dao.Update(this.DsDaten.Tables[_Vorlagen]);
                Dao2.Update(this.DsDaten.Tables[_VorlagenTexte]);
                Dao4.Update(this.DsDaten.Tables[_VorlagenLinkItems]);
                Dao5.Update(this.DsDaten.Tables[_VorlagenZuModule]);
                Dao6.Update(this.DsDaten.Tables[_VorlagenZuWebproject]);
                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                // The bare throw keeps the original stack trace after the rollback.
                throw;
            }
        }
    }

    /// <summary>
    /// Lists templates with their group and category lookups, working on a single template table
    /// named by Tablename.
    /// </summary>
    public class Vorlagen : eCDataLib, IDataLib
    {
        /// <summary>
        /// Group keys compared with lookup and parameter rows; for example, Terms_of_Use is looked
        /// up with Rows.Find. Some names share a number, such as Email with QM_Handbuch, so those
        /// values cannot be told apart once converted to numbers.
        /// </summary>
        public enum VorlagenGruppeEnum
        {
            NotSet          = 0,
            Email           = 3028272,
            Conformation    = 3029177,
            ConformationPasswordReset = 3029178,
            Terms_of_Use    = 3029230,
            RejectConformation = 3029413,
            Verteiler        = 3030648,
            Umsatzdeklarationsgesuch = 3046259,
            Reminder_Fristenmanagement_WF = 3048608,
            Reminder_Kontrolle_und_Zertifizierung_WF = 3054765,
            Reminder_MSC_CH_Workflow = 3054766,
            Reminder_MSC_Fishery_Workflow = 3054767,
            PortalSeite = 3054934,
            Reminder_mail_Allgemein = 3054939,
            Frei = 60000303,
            QM_Handbuch = 3028272,
            Fax = 3028273,
            Brief = 3028274,
            ModulConformation = 3029179,
            RejectModulConformation = 3029180,
            TrademarkApprovalReminder = 3036127,
            Outreach_Manager_Notification = 3052405,
            Reminder_Invoice = 3053336,
            Reminder_Kontrolle_UND_Zertifizierung_WF = 3054765,
            Reminder_Cerificate = 3054937,
            Reminder_Audit = 3054938,
            Erinnerungsmail_Ablauf_Zertifikat = 3064753,
            Erinnerungsmail_Vertragsstatus_ändern = 3064754,
            Erinnerungsmail_Nachrichten_UND_Notizen_erfasst_durch_Trainingsinstitut = 3067484,
            Erinnerungsmail_Nachrichten_UND_Notizen_erfasst_durch_PRIBEBEX_SUED = 3067485,
            Meldeservice = 3071007,
            Reminder_mail_Exchange_Sync = 3073815,
            Passwort_zusenden = 3074283,
            Notizen = 3077549,
            Erinnerungsmail_ZertAntrag = 3080212,
            Reminder_mail_Inputs = 3084863,
            Reminder_Certification = 3089470,
            RMFisheryAssessment = 3089653,
            RMFisheryCertification = 3089698,
            RMFisheryCertificate = 3089699,
            RMFisheryAssEvent = 3089700,
            RMFisheryAssDocument = 3089701,
            AZ = 3092932,
            Reminder_mail_ZBD_Master = 3093647,
            Reminder_Selbstauskunft_WF = 3095264,
            KundenLeitfadenIntroText = 3097808,
            Artikelbeschreibung = 3119387,
            Quotation = 3120891,
        }
        public const string _Vorlagen = "Vorlagen";

        private readonly string Tablename;

        #region _DsMeta
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion

        public Vorlagen()
            : this(_Vorlagen)
        {
        }

        public Vorlagen(string _tablename)
        {
            this.Tablename = _tablename;
        }

        public override void GetMetaDaten()
        {
            DataSet dsMeta = DsMeta = new DataSet();

            dsMeta.Tables.Add(GetHilfsDatenLeer("TextTemplateCategory", StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDatenLeer("VorlagenGruppe", StDeletedRow.Show));

            // The copy is taken before the Terms_of_Use row is flagged Del below, so
            // hilVorlagenGruppeToU keeps that row unflagged while hilVorlagenGruppe marks it.
            var hilVorlagenGruppeToU = dsMeta.Tables["hilVorlagenGruppe"].Copy();
            hilVorlagenGruppeToU.TableName = "hilVorlagenGruppeToU";
            dsMeta.Tables.Add(hilVorlagenGruppeToU);

            var row = dsMeta.Tables["hilVorlagenGruppe"].Rows.Find((int)VorlagenGruppeEnum.Terms_of_Use); //[BLL-446]
            if (row != null)
                row["Del"] = true;
        }

        /// <summary>
        /// Loads the languages available for one group under the name hilSprachen. If that table
        /// already exists, it is cleared and refilled in place, which keeps the existing DataTable
        /// object and any references to it; otherwise the new table is added.
        /// </summary>
        public void GetMetaTemplateSprachen(int vorlagenGruppe)
        {
            IDataAccessLayerBase.IDataAccessObject Dao = this.getDataAccessObject("TemplateSprachen");
            DataTable dt = Dao.GetDaten(new string[] { vorlagenGruppe.ToString()});
            dt.TableName = "hilSprachen";

            if (DsMeta.Tables.Contains("hilSprachen"))
            {
                DsMeta.Tables["hilSprachen"].Clear();
                DsMeta.Tables["hilSprachen"].Merge(dt);
            }
            else
            {
                DsMeta.Tables.Add(dt);
            }
         }

        public DataTable DtVorlagenProp
        {
            get { return DsDaten.Tables[_Vorlagen]; }
        }
        /// <summary>
        /// Filters by key, name, group, web project, category and language, each sent as null when
        /// empty, whitespace, or zero or less. The client number is always sent, even 0. DsDaten is
        /// not cleared first, unlike in the array overload.
        /// </summary>
        public void GetDaten(Guid pk_Vorlagen, string name, int vorlagenGruppe, int fk_Webproject, int fk_client, int fk_TextTemplateCategory, int fk_sprache)
        {
            addDsTable(Tablename, new string[] { pk_Vorlagen == Guid.Empty ? null : pk_Vorlagen.ToString(), string.IsNullOrWhiteSpace(name) ? null : name, vorlagenGruppe > 0 ? vorlagenGruppe.ToString() : null, fk_Webproject > 0 ? fk_Webproject.ToString() : null, fk_TextTemplateCategory > 0 ? fk_TextTemplateCategory.ToString() : null, fk_sprache > 0 ? fk_sprache.ToString() : null, fk_client.ToString() });
            mergeMetadatenToDsDaten();
        }

        /// <summary>
        /// Clears DsDaten first, so the rows of an earlier load are dropped before the new query.
        /// </summary>
        public void GetDaten(string[] param)
        {
            this.DsDaten.Clear();
            addDsTable(Tablename, param);
            mergeMetadatenToDsDaten();
        }

        /// <summary>
        /// Returns a fresh table from the source without storing it in DsDaten. Key and name are
        /// null, and the web project slot is the string 0.
        /// </summary>
        public DataTable DtVorlagen(string vorlagenGruppe)
        {
            IDataAccessLayerBase.IDataAccessObject Dao = this.getDataAccessObject(Tablename); 
            DataTable dt = Dao.GetDaten(new string[] { null, null, vorlagenGruppe, "0" });
            return dt; 
        }

        /// <summary>
        /// Writes the table named by Tablename through the Vorlagen access object inside one
        /// transaction, rethrowing after a rollback.
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject Dao = this.getDataAccessObject(_Vorlagen, true);

                this.BeginnTran();
                Dao.Update(this.DsDaten.Tables[Tablename]);
                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }

    }
    /// <summary>
    /// Reads the inactive and active product tables and saves the active one. Static helpers query
    /// the active products without a caller-owned instance.
    /// </summary>
    public class ProduktInfo : eCDataLib, IDataLib
    {
        #region _DsMeta
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion

        public ProduktInfo()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet dsMeta = DsMeta;

            try
            {

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// param is ignored; both product queries run without filters.
        /// </summary>
        public void GetDaten(string[] param)
        {

            DataSet dsNew = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("ProductNotAct");
                IDataAccessLayerBase.IDataAccessObject dao2 = this.getDataAccessObject("ProductAct");

                dsNew.Tables.Add(dao.GetDaten());
                dsNew.Tables.Add(dao2.GetDaten());

                this.DsDaten.Clear();
                this.DsDaten.Merge(dsNew);

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public void Reorganize()
        {
            // Tracing is switched off only around the reorganisation procedure, and the previous
            // state is restored afterwards.
            bool traceActiveState = RuntimeTracing.IsEnabled;
            RuntimeTracing.IsEnabled = false;
            ExecuteProcedurNonQuery("eCert_ProductAct@Reorg");
            RuntimeTracing.IsEnabled = traceActiveState;
        }

        public void ReorganizeAttributes()
        {
            // Runs the denormalisation procedure with @Rebuild set to true.
            ExecuteProcedur("ReorgAttributLocalisierungDenorm", null, new IDataAccessLayerBase.ProzedurParameter[] { new IDataAccessLayerBase.ProzedurParameter("@Rebuild", true) });
        }

        /// <summary>
        /// Only ProductAct is written back; ProductNotAct is loaded but never saved here.
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject Dao = this.getDataAccessObject("ProductAct", true);

            try
            {
                this.BeginnTran();
                Dao.Update(this.DsDaten.Tables["ProductAct"]);
                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
   
        }
        /// <summary>
        /// Joins the Bezeichnung values of the active products with ' - '. For example, rows A and
        /// B give 'A - B', and no rows give an empty string.
        /// </summary>
        public static string GetActProductAsString()
        {
            DataTable dt;
            string ret = string.Empty;
            dt = GetActProduct();
            foreach (DataRow dr in dt.Rows)
            {
                if (ret != string.Empty)
                    ret += " - ";
                ret += dr["Bezeichnung"].ToString();

            }
            return ret;
        }

        /// <summary>
        /// Creates the shared instance on first use and only borrows its data access object. Each
        /// call runs the query again, and the rows are not stored.
        /// </summary>
        public static DataTable GetActProduct()
        {
            if (sProduktInfo == null)
                sProduktInfo = new ProduktInfo();

            DataTable actProductData;
            IDataAccessLayerBase.IDataAccessObject dao = sProduktInfo.getDataAccessObject("ProductAct");
            actProductData = dao.GetDaten();
            return actProductData;
        }


        /// <summary>
        /// Shared instance created on the first call of GetActProduct.
        /// </summary>
        static ProduktInfo sProduktInfo = null;
    }


    /// <summary>
    /// Loads a license customer with its server data and journal, and saves the customer and server
    /// data.
    /// </summary>
    public class LizenzKundenVerwaltung : eCDataLib, IDataLib
    {
        #region _DsMeta
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion

        public LizenzKundenVerwaltung()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet dsMeta = DsMeta;

            try
            {

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// param goes whole to the customer query, while param[0] alone keys the server data and
        /// journal queries, so the array must hold at least one element.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet dsNew = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("LizenzKunden");
                IDataAccessLayerBase.IDataAccessObject dao2 = this.getDataAccessObject("LizenzKundenServerData");
                IDataAccessLayerBase.IDataAccessObject dao3 = this.getDataAccessObject("LizenzKundenJournal");
                dsNew.Tables.Add(dao.GetDaten(param));
                dsNew.Tables.Add(dao2.GetDaten(new string[] { param[0] }));
                dsNew.Tables.Add(dao3.GetDaten(new string[] { param[0] }));

                this.DsDaten.Clear();
                this.DsDaten.Merge(dsNew);

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The journal is loaded but not written. Both other tables are saved in one transaction,
        /// and a failure rolls back and rethrows.
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject LizenzKundenDao = this.getDataAccessObject("LizenzKunden", true);
            IDataAccessLayerBase.IDataAccessObject LizenzKundenServerDataDao = this.getDataAccessObject("LizenzKundenServerData", true);

            try
            {
                this.BeginnTran();
                LizenzKundenDao.Update(this.DsDaten.Tables["LizenzKunden"]);
                LizenzKundenServerDataDao.Update(this.DsDaten.Tables["LizenzKundenServerData"]);
                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
    }

}
