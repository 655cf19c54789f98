/*
 * Manages three sets of role data held as named DataTables inside the base class's DsDaten: file
 * manager forms with their groups, roles and content types; role assignments per data context; and
 * sub-context to context links. Each class keeps a static metadata DataSet, so every instance of
 * that class sees the same metadata. The get and set methods load rows through addDsTable only
 * when the table is missing or has no rows for the requested key. Otherwise they reuse the cached
 * rows and only set DefaultView.RowFilter, so the views show the current selection. Each Update
 * writes its tables inside BeginnTran/CommitTran and calls RollBackTran before rethrowing on any
 * failure.
 */
using System;
using System.Data;
using System.Linq;

using ValnoVio.eCInterfaces;
using Midetec.Core;
using IDataAccessLayerBase;

namespace Midetec.eCLib.Rollen
{
    //##########################################################################################

    public class FilemanagerFormRollen : eCDataLib, IDataLib
    {

        /// <summary>
        /// Most of these constants name tables in DsDaten, but only _FilemanagerFormUser,
        /// _FilemanagerFormToSTUserToRolle and _FilemanagerFormToModulToDocumentContentType are
        /// also passed as the data-access name; the System and Frei tables are both loaded and
        /// saved through "FilemanagerFormToSTUser".
        /// </summary>
        public const string _FilemanagerFormUser = "FilemanagerFormUser";
        public const string _FilemanagerFormToSTUserSystem = "FilemanagerFormToSTUserSystem";
        public const string _FilemanagerFormToSTUserFrei = "FilemanagerFormToSTUserFrei";
        public const string _FilemanagerFormToSTUserToRolle = "FilemanagerFormToSTUserToRolle";
        public const string _FilemanagerFormToModulToDocumentContentType = "FilemanagerFormToModulToDocumentContentType";

        /// <summary>
        /// Static, so the metadata is shared by every FilemanagerFormRollen instance; the _DsMeta
        /// override below is how the base class reaches it.
        /// </summary>
        private static DataSet _dsMeta = null;

        public FilemanagerFormRollen()
        {
        }
       
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set{ _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            // ds and DsMeta point to the same new DataSet, so the tables added through ds become
            // the metadata.
            DataSet ds = DsMeta = new DataSet();
            IDataAccessObject loaderGeneric = getDataAccessObject("WerteListenItems");

            DataTable dtHilf = loaderGeneric.GetDaten(new string[] { "94", "0" });
            dtHilf.TableName = "hilSystemFileKategorien";
            // Only the first load gets the extra nothing-selected row; the second load is merged
            // in without one.
            InsertRowForNothingSelected(dtHilf);
            ds.Tables.Add(dtHilf);

            dtHilf = loaderGeneric.GetDaten(new string[] { "94", "1" });
            // Giving the second result the same table name makes Merge fold its rows into the
            // existing table instead of adding a second one.
            dtHilf.TableName = "hilSystemFileKategorien";
            ds.Merge(dtHilf);

        }

        /// <summary>
        /// Holds -1 when no form is selected: either DtFilemanagerFormUser is empty or
        /// SetToFileManagerForm found no matching row.
        /// </summary>
        public int PK_FilemanagerForm { get; set; }

        public Guid PK_FilemanagerFormToModul { get; private set; }

        public bool Recht_ShowSytem { get; private set; }
        public bool Recht_UploadSystem { get; private set; }

        public bool Recht_ShowUser { get; private set; }
        public bool Recht_UploadUser { get; private set; }

        public bool Recht_AllowCustom { get; private set; }

        public bool RestrictUploadTypesUser { get; set; }

        public bool RestrictUploadTypesWebUser { get; set; }

        /// <summary>
        /// SetToFileManagerForm resets this to Guid.Empty on every call, so a group has to be
        /// chosen again after changing the form.
        /// </summary>
        public Guid PK_FilemanagerFormToStUser { get; set; }


        /// <summary>
        /// The DataTableCollection name indexer returns null for a table that is not loaded yet, so
        /// these accessors can return null before GetDaten or the matching load has run.
        /// </summary>
        public DataTable DtFilemanagerFormUser
        {
            get { return DsDaten.Tables[_FilemanagerFormUser]; }
        }

        public DataTable DtGruppeSystem
        {
            get { return DsDaten.Tables[_FilemanagerFormToSTUserSystem]; }
        }

        public DataTable DtGruppeFrei
        {
            get { return DsDaten.Tables[_FilemanagerFormToSTUserFrei]; }
        }

        public DataTable DtRolle
        {
            get { return DsDaten.Tables[_FilemanagerFormToSTUserToRolle]; }
        }


        public DataTable DtContentType
        {
            get { return DsDaten.Tables[_FilemanagerFormToModulToDocumentContentType]; }
        }

        void IDataLib.GetDaten(string[] param)
        {

        }

       
        /// <summary>
        /// Lädt alle wesentlichen Daten in einem Rutsch notwendig
        /// </summary>
        public void GetDaten()
        {
            // The first row of the loaded form table becomes the default selection; an empty
            // result gives -1.
            DataTable dt = addDsTable(_FilemanagerFormUser);

            if (dt.Rows.Count > 0)
            {
                DataRow drHilf = dt.Rows[0];
                PK_FilemanagerForm = (int)drHilf["PK_FilemanagerForm"];
            }
            else
                PK_FilemanagerForm = -1;

            // This runs even for -1, so the group, role and content-type tables are loaded or
            // re-filtered in every case.
            SetToFileManagerForm(PK_FilemanagerForm);
        }


        #region Filter
        public void filterFilemanagerFormUser(string txt)
        {
            string filterExpression = String.Empty;
            DataTable dt = DtFilemanagerFormUser;
            // Null or empty txt leaves filterExpression empty, which clears RowFilter and shows
            // every form row.
            if (!String.IsNullOrEmpty(txt))
            {
                // Escapes % and * in brackets so the DataView LIKE filter treats them as literal
                // characters instead of wildcards. A quote in txt is doubled, so it stays inside
                // the string literal of the filter expression.
                txt    = txt.Replace("%", "[%]").Replace("*","[*]").Replace("'", "''") ;
                // For example, txt "50%" becomes "50[%]", so the filter is "FilemangerFormKey like
                // '%50[%]%' or ...", which matches a literal percent sign in any of the three
                // columns.
                filterExpression = String.Format("FilemangerFormKey like '%{0}%' or FilemangerFormKeyOriginal like '%{0}%' or PlaceForm like '%{0}%'", txt);
            }
            dt.DefaultView.RowFilter = filterExpression;
        }

        public void filterFilemanagerFormToSTUser_Frei(int fk_FilemanagerForm, string txt)
        {
            // The fragment is appended to the form filter; for fk 3 and "pdf", setFilter builds
            // "FK_FileManagerForm = '3' and Filetype like '%pdf%'".
            setFilter(fk_FilemanagerForm, txt, this.DtGruppeFrei, " and Filetype like '%{0}%'");
        }

        public void filterFilemanagerFormToSTUser_System(int fk_FilemanagerForm, string txt)
        {
            setFilter(fk_FilemanagerForm, txt, this.DtGruppeSystem, " and Filetype like '%{0}%'");
        }

        public void filterFilemanagerFormToSTUser_ContentTypes(int fk_FilemanagerForm, string txt)
        {
            setFilter(fk_FilemanagerForm, txt, this.DtContentType, " and ContentType like '%{0}%'");
        }

        private void setFilter(int fk_FilemanagerForm, string txt, DataTable dt, string filterExpression)
        {
            // The form condition is always applied, so the text search never widens the view
            // beyond the given form.
            string rowFilter = String.Format("FK_FileManagerForm = '{0}'", fk_FilemanagerForm);

            if (!String.IsNullOrEmpty(txt))
            {
                // Uses the same escaping as filterFilemanagerFormUser, applied before txt is put
                // into the fragment's {0}.
                txt   = txt.Replace("%", "[%]").Replace("*","[*]").Replace("'", "''") ;
                rowFilter += String.Format(filterExpression, txt);
            }
            dt.DefaultView.RowFilter = rowFilter;
        }


        #endregion

        #region SetToElemente

        /// <summary>
        /// legt das FileManagerForm global fest
        /// </summary>
        /// <param name="fk_FileManagerForm"></param>
        public void SetToFileManagerForm(int fk_FileManagerForm)
        {
            // Rows.Find needs a primary key on DtFilemanagerFormUser and looks the value up in
            // that key.
            DataRow dr = DtFilemanagerFormUser.Rows.Find(fk_FileManagerForm);
            if (dr != null)
            {
                PK_FilemanagerForm = (int)dr["PK_FilemanagerForm"];
                PK_FilemanagerFormToModul = ConvertEx.GuidFromValue(dr["PK_FilemanagerFormToModul"]);
                // The group selection is cleared because a group belongs to a specific form.
                PK_FilemanagerFormToStUser = Guid.Empty;
                // These columns must not hold DBNull, since Convert.ToBoolean throws
                // InvalidCastException for it.
                Recht_ShowSytem = Convert.ToBoolean(dr["ShowAllSystemFileType"]);
                Recht_UploadSystem = Convert.ToBoolean(dr["UploadAllSystemFileType"]);
                Recht_ShowUser = Convert.ToBoolean(dr["ShowAllUserFileType"]);
                Recht_UploadUser = Convert.ToBoolean(dr["UploadAllUserFileType"]);
                Recht_AllowCustom = Convert.ToBoolean(dr["AllowCustom"]);
                RestrictUploadTypesUser = Convert.ToBoolean(dr["RestrictUploadTypesUser"]);
                RestrictUploadTypesWebUser = Convert.ToBoolean(dr["RestrictUploadTypesWebUser"]);
            }
            else
            {
                // When no row is found, the selection and every right fall back to -1, Guid.Empty
                // or false, so no rights linger from an earlier form.
                PK_FilemanagerForm = -1;
                PK_FilemanagerFormToModul = Guid.Empty;
                PK_FilemanagerFormToStUser = Guid.Empty;
                Recht_ShowSytem = false;
                Recht_UploadSystem = false;
                Recht_ShowUser = false;
                Recht_UploadUser = false;
                Recht_AllowCustom = false;
                RestrictUploadTypesUser = false;
                RestrictUploadTypesWebUser = false;
            }

            // The loads run after the properties are set, so the role call receives the
            // PK_FilemanagerFormToStUser value that was just reset to Guid.Empty.
            getDatenFilemanagerFormToSTUser(PK_FilemanagerForm, PK_FilemanagerFormToModul);
            GetDatenFilemanagerFormToSTUserToRolle(PK_FilemanagerFormToStUser, false);
            getDatenFilemanagerFormToContentType(PK_FilemanagerForm);
        }

        private void getDatenFilemanagerFormToSTUser(int fk_FilemanagerForm, Guid pk_FilemanagerFormToModul)
        {
            // This rule decides whether rows for the form are already cached, and the same filter
            // is then set on both views.
            string rowFilter = String.Format("FK_FilemanagerForm = '{0}'", fk_FilemanagerForm);

            DataTable dtGruppeSystem = DtGruppeSystem;
            DataTable dtGruppeFrei = DtGruppeFrei;
            DataRow[] drHilf = null;

            if (DsDaten.Tables.Contains(_FilemanagerFormToSTUserFrei))
                drHilf = DsDaten.Tables[_FilemanagerFormToSTUserFrei].Select(rowFilter);

            // Each table is checked on its own; if Frei already has rows for the form and System
            // does not, only System is reloaded.
            if (dtGruppeFrei == null || dtGruppeFrei.Select(rowFilter).Length == 0)
                dtGruppeFrei = addDsTable("FilemanagerFormToSTUser", _FilemanagerFormToSTUserFrei, true, true, fk_FilemanagerForm.ToString(), pk_FilemanagerFormToModul.ToString(), "0");

            if (dtGruppeSystem == null || dtGruppeSystem.Select(rowFilter).Length == 0)
                dtGruppeSystem = addDsTable("FilemanagerFormToSTUser", _FilemanagerFormToSTUserSystem, true, true, fk_FilemanagerForm.ToString(), pk_FilemanagerFormToModul.ToString(), "1");

            dtGruppeSystem.DefaultView.RowFilter = rowFilter;
            dtGruppeFrei.DefaultView.RowFilter = rowFilter;
        }


        public void GetDatenFilemanagerFormToSTUserToRolle(Guid pk_FilemanagerFormToStUser, bool ResetExistingData)
        {
            string rowFilter = String.Format("FK_FilemanagerFormToSTUser = '{0}'", pk_FilemanagerFormToStUser);

            DataTable dt = DtRolle;
            // With Guid.Empty, a load happens only when the table is missing; with a real key, it
            // also happens when no cached rows match that key.
            if (dt == null || (pk_FilemanagerFormToStUser != Guid.Empty && dt.Select(rowFilter).Length == 0))
                dt = addDsTable(_FilemanagerFormToSTUserToRolle, _FilemanagerFormToSTUserToRolle, true, !ResetExistingData, pk_FilemanagerFormToStUser.ToString() );

            // The filter is set even without a load, so the view always follows the requested
            // group.
            dt.DefaultView.RowFilter = rowFilter;
        }

        private void getDatenFilemanagerFormToContentType(int fk_FilemanagerForm)
        {
            string rowFilter = String.Format("FK_FileManagerForm = '{0}'", fk_FilemanagerForm);

            DataTable dt = DtContentType ;
            // Content types are loaded once per form and reused on later selections of the same
            // form.
            if (dt == null || dt.Select(rowFilter).Length == 0)
                dt = addDsTable(_FilemanagerFormToModulToDocumentContentType, _FilemanagerFormToModulToDocumentContentType, true, true, fk_FilemanagerForm.ToString());

            dt.DefaultView.RowFilter = rowFilter;
        }


        /// <summary>
        /// Expects GetDaten to have run first, because all five tables are passed to their
        /// data-access objects without null checks.
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject(_FilemanagerFormUser,true);
            // One data-access object saves both the System and the Frei tables, matching the
            // single source they were loaded from.
            IDataAccessObject dao2 = getDataAccessObject("FilemanagerFormToSTUser",true);
            IDataAccessObject dao3 = getDataAccessObject(_FilemanagerFormToSTUserToRolle,true);
            IDataAccessObject dao4 = getDataAccessObject(_FilemanagerFormToModulToDocumentContentType,true);
            try
            {
                // All five saves share one transaction, so a failure in any of them rolls back the
                // ones before it.
                BeginnTran();
                dao.Update(DtFilemanagerFormUser);
                dao2.Update(DtGruppeSystem);
                dao2.Update(DtGruppeFrei);
                dao3.Update(DtRolle);
                dao4.Update(DtContentType);

                CommitTran();

                // The stored procedure is called only after CommitTran has returned.
                ExecuteProcedur("eCert_FileManagerDenorm@Reorg");
            }
            catch
            {
                RollBackTran();
                // A bare throw rethrows the original exception with its stack trace unchanged.
                throw;
            }
        }

        
        #endregion

    }

    //##########################################################################################
    public class DatenRollenZuordnung : eCDataLib, IDataLib
    {

        /// <summary>
        /// Static, so the metadata is shared by all DatenRollenZuordnung instances.
        /// </summary>
        private static DataSet _dsMeta = null;
        /// <summary>
        /// Rows whose FK_Objekt equals this fixed Guid are skipped by
        /// setDatenRollenZuordnungChecked.
        /// </summary>
        public static readonly Guid PK_ALLE = new Guid("AAAAAAAA-AAAA-AAAA-AAAA-AAAAAAAAAAAA");


        public const string _DatenRollenZuordnung = "DatenRollenZuordnung";
        public const string _DatenKontextZuRolle = "DatenKontextZuRolle";

        public DatenRollenZuordnung()
        {
        }

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set{ _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
            ds.Tables.Add(GetHilfsDaten("DatenKontext", StDeletedRow.Show));
        }
        
        public DataTable DtDatenRollenZuordnung
        {
            get { return DsDaten.Tables[_DatenRollenZuordnung]; }
        }
        public DataTable DtDatenKontextZuRolle
        {
            get { return DsDaten.Tables[_DatenKontextZuRolle]; }
        }


        public DataTable DtDatenSubKontext
        {
            get { return DsDaten.Tables["DatenSubKontextZuDatenKontextAlle"]; }
        }

        public void GetDaten(string[] param)
        {
            
            // param is not used; this call only merges the metadata into DsDaten.
            mergeMetadatenToDsDaten();
        }


        /// <summary>
        /// die dazugehörigen Subkontexte
        /// </summary>
        /// <param name="fk_DatenKontext"></param>
        public DataTable getDatenSubKontext(int fk_DatenKontext)
        {
            try
            {
                DataTable dt = DtDatenSubKontext;
                // The key is an int, so it stays unquoted: for 5, the rule is "FK_DatenKontext =
                // 5".
                string rowFilter = String.Format("FK_DatenKontext = {0}"  , fk_DatenKontext.ToString()  ) ;
                if (dt == null || dt.Select(rowFilter).Length == 0)
                    dt = addDsTable("DatenSubKontextZuDatenKontextAlle", fk_DatenKontext.ToString());

                // Unlike the other getters, this does not set DefaultView.RowFilter, so the
                // returned table still shows rows of every context loaded so far.
                return dt;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable getDatenRollenZuordnung(Guid fk_DatenKontextZuRolle, int fk_DatenSubKontext, Guid fk_ObjektMaster, int fk_DatenSubKontextMaster)
        {
            try
            {
                DataTable dt = DtDatenRollenZuordnung;
                // Only three keys form the cache rule; fk_DatenSubKontextMaster goes to the load
                // but not to the filter, so a repeat call with the same three keys and a different
                // master reuses the cached rows.
                string rowFilter = String.Format("FK_DatenKontextZuRolle = '{0}' and FK_DatenSubKontext = {1} and FK_ObjektMaster = '{2}'"
                    , fk_DatenKontextZuRolle.ToString(), fk_DatenSubKontext.ToString(), fk_ObjektMaster.ToString());

                if (dt == null || dt.Select(rowFilter).Length == 0)
                    dt = addDsTable(_DatenRollenZuordnung, _DatenRollenZuordnung, true, true
                        , fk_DatenKontextZuRolle.ToString(), fk_DatenSubKontext.ToString(), fk_ObjektMaster.ToString(), fk_DatenSubKontextMaster.ToString());

                dt.DefaultView.RowFilter = rowFilter;
                // The metadata is merged again after each possible load, so newly loaded rows sit
                // next to the lookup tables in DsDaten.
                mergeMetadatenToDsDaten();
                return dt;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public DataTable getDatenKontextZuRolle(int fk_DatenKontext)
        {
            try
            {
                DataTable dt = DtDatenKontextZuRolle;
                string rowFilter = String.Format("FK_DatenKontext = {0}"  , fk_DatenKontext.ToString()  ) ;
                if (dt == null || dt.Select(rowFilter).Length == 0)
                    dt = addDsTable(_DatenKontextZuRolle , _DatenKontextZuRolle, true, true, fk_DatenKontext.ToString());
                dt.DefaultView.RowFilter = rowFilter;
                mergeMetadatenToDsDaten();
                return dt;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #region Actions
        /// <summary>
        /// Schreibt die aktuellen Änderungen in die Datenbank.
        /// </summary>
        public void Update()
        {
            // DtDatenKontextZuRolle is saved before DtDatenRollenZuordnung in the same
            // transaction.
            IDataAccessObject dao = getDataAccessObject(_DatenRollenZuordnung,true);
            IDataAccessObject dao2 = getDataAccessObject(_DatenKontextZuRolle,true);
            try
            {
                BeginnTran();
                // Tables that were never loaded are null and are skipped rather than saved.
                if(DtDatenKontextZuRolle != null)
                  dao2.Update(DtDatenKontextZuRolle);
                if(DtDatenRollenZuordnung != null)
                  dao.Update(DtDatenRollenZuordnung);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Does nothing unless the view has a filter, so it only changes the rows of the current
        /// selection and never the whole table.
        /// </summary>
        public void setDatenRollenZuordnungChecked(bool check)
        {
            DataTable dt = DtDatenRollenZuordnung;
            if (dt != null && !String.IsNullOrEmpty(dt.DefaultView.RowFilter))
            {
                // bool.ToString gives "True" or "False", which the expression reads as a boolean;
                // for check = true, the selection is "<current filter> and JaNein = False", so
                // only rows that actually change are picked.
                DataRow[] dra = dt.Select(String.Format("{0} and JaNein = {1}", dt.DefaultView.RowFilter, (!check).ToString()));
                for (int i = 0; i < dra.Length; i++)
                {
                    // The cast needs FK_Objekt to hold a non-null Guid on every selected row.
                    if ((Guid)dra[i]["FK_Objekt"] != PK_ALLE)
                    {
                        dra[i]["JaNein"] = check;
                    }
                }
            }
        }

        #endregion
    }

    public class DatenSubKontextZuDatenKontext : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every DatenSubKontextZuDatenKontext instance shares the same metadata.
        /// </summary>
        private static DataSet _dsMeta = null;

        public const string _DatenSubKontextZuDatenKontext = "DatenSubKontextZuDatenKontext";

        public DatenSubKontextZuDatenKontext()
        {
        }
      
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set{ _dsMeta = value; }
        }
        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
            ds.Tables.Add(GetHilfsDaten("DatenKontext", StDeletedRow.Show));
            // The sub-context lookup is added through GetHilfsDatenLeer, whereas DatenKontext uses
            // GetHilfsDaten.
            ds.Tables.Add(GetHilfsDatenLeer("DatenSubKontext", StDeletedRow.Show));
        }

        public DataTable DtDatenSubKontextZuDatenKontext
        {
            get { return DsDaten.Tables[_DatenSubKontextZuDatenKontext]; }
        }

        /// <summary>
        /// Holt die DatenSubKontext.
        /// </summary>
        /// <param name="param">Array von Parametern (als Strings): </param>
        public void GetDaten(string[] param)
        {
            // param is passed to addDsTable unchanged, with its contents and order as the caller
            // gives them.
            DataTable dt = addDsTable( _DatenSubKontextZuDatenKontext , param);
            mergeMetadatenToDsDaten();
        }

        public void setToDatenKontext(int fk_DatenKontext)
        {
            DataTable dt = DtDatenSubKontextZuDatenKontext ;
            // For context 7, the rule is "FK_DatenKontext = 7"; rows already loaded for 7 are
            // reused instead of being fetched again.
            string rowFilter = String.Format("FK_DatenKontext = {0}", fk_DatenKontext);
            if (dt == null || dt.Select(rowFilter).Length == 0)
                dt = addDsTable(_DatenSubKontextZuDatenKontext, _DatenSubKontextZuDatenKontext, true, true, fk_DatenKontext.ToString());
            dt.DefaultView.RowFilter = rowFilter;
        }

        #region Actions
        /// <summary>
        /// Schreibt die aktuellen Änderungen in die Datenbank.
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject(_DatenSubKontextZuDatenKontext ,true);
            try
            {
                BeginnTran();
                // Reads the table straight from DsDaten, so GetDaten or setToDatenKontext must
                // have loaded it before Update.
                dao.Update(DsDaten.Tables[_DatenSubKontextZuDatenKontext]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        #endregion

    }
}
