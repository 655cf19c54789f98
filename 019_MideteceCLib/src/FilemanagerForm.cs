/*
 * Manages file manager forms, their links to modules and the file types assigned to each form or
 * form-module link, all held as tables in DsDaten. GetDatenGlobal and GetDatenModul create the
 * tables, and the GetDatenFiletypes overloads load file types on demand into them. The Filter
 * methods only change DefaultView.RowFilter on tables that already exist. GetDatenModul stores the
 * module id, which the module filter and the module file-type loader later reuse. Update writes
 * the four tables in one transaction and then runs a stored procedure.
 */
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class FilemanagerForm : eCDataLib, IDataLib
    {
        #region Properties
        public const string _FilemanagerForm = "FilemanagerForm";
        public const string _FilemanagerFormToST = "FilemanagerFormToST";

        public const string _FilemanagerFormToModul = "FilemanagerFormToModul";
        public const string _FilemanagerFormToModulToST = "FilemanagerFormToModulToST";

        /// <summary>
        /// Static, so the metadata set behind _DsMeta is shared by every instance of this class.
        /// </summary>
        private static DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public System.Data.DataTable Dt_FilemanagerForm
        {
            get { return DsDaten.Tables[_FilemanagerForm]; }
        }

        public System.Data.DataTable Dt_FilemanagerFormToST
        {
            get { return DsDaten.Tables[_FilemanagerFormToST]; }
        }

        public System.Data.DataTable Dt_FilemanagerFormToModul
        {
            get { return DsDaten.Tables[_FilemanagerFormToModul]; }
        }

        public System.Data.DataTable Dt_FilemanagerFormToModulToST
        {
            get { return DsDaten.Tables[_FilemanagerFormToModulToST]; }
        }

        /// <summary>
        /// Set by GetDatenModul and read by FilterFileManagerFormModul and the three-argument
        /// GetDatenFiletypes, so GetDatenModul has to run before either of them.
        /// </summary>
        private string FK_Module = null;

        #endregion Properties

        public FilemanagerForm() : base()
        { }

        #region MetaDaten

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            DataSet ds = this.DsMeta;

            //Verknüpfungen herstellen
            base.LocObjectStore[_FilemanagerFormToModul].Merge(base.LocObjectStore[_FilemanagerForm]);

            // These merges run before the value lists load, so they do not depend on the
            // value-list tables below.
            base.LocObjectStore[_FilemanagerFormToModulToST].Merge(base.LocObjectStore[_FilemanagerFormToST]);

            IDataAccessObject loa = getDataAccessObject("WerteListenItems");

            DataTable dt = loa.GetDaten(new string[] { "94", "0", "1" });//Dokumentart
            dt.TableName = "hilSystemFileKategorien";
            this.InsertRowForNothingSelected(dt);
            // Only this first list gets the nothing-selected row; the second list merges into the
            // same table under the same name.
            ds.Tables.Add(dt);

            dt = loa.GetDaten(new string[] { "94", "1", "1" }); //DokumentDetail
            dt.TableName = "hilSystemFileKategorien";
            // The merge matches tables by name, so both lists end up in one
            // hilSystemFileKategorien table.
            ds.Merge(dt);
        }

        #endregion MetaDaten

        #region IDataLib Member

        void IDataLib.GetDaten(string[] param)
        {
            // The interface entry point cannot be used; callers must use the typed loaders such as
            // GetDatenGlobal or GetDatenModul.
            throw new NotFiniteNumberException("use typed method");
        }

        /// <summary>
        /// Get Model data
        /// </summary>
        public void GetDatenGlobal()
        {
            DataTable dt = RegisterAutoSetPK(addDsTable(_FilemanagerForm));

            if (!DsDaten.Tables.Contains(_FilemanagerFormToST))
            {
                DataTable dtFormToST = this.addDsTable(_FilemanagerFormToST);
                // The file-type table is created only once, keyed by form and type, so later loads
                // can add to it without creating it again.
                dtFormToST.PrimaryKey = new DataColumn[] { dtFormToST.Columns["FK_FilemanagerForm"], dtFormToST.Columns["FK_ST"] };
            }

            // Set after the table is added, so every form row in it must carry a key.
            dt.Columns["FilemangerFormKey"].AllowDBNull = false;
        }

        public void FilterFileManagerFormGlobal(string txt)
        {
            DataTable dt = this.Dt_FilemanagerForm;
            string filter = String.Empty;
            if (!String.IsNullOrEmpty(txt))
            {
                // Quotes are doubled, and [, % and * are bracketed, so the user's text is matched
                // literally inside the LIKE. For example, 50% becomes 50[%].
                txt = txt.Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("*", "[*]");
                // An empty or null search leaves filter as String.Empty at 112, which clears the
                // row filter so every form shows.
                filter = String.Format("FileMangerFormKey like '%{0}%' or FilemangerFormKeyLoc like  '%{0}%' or PlaceForm like '%{0}%' or PlaceFormLoc like '%{0}%'", txt);
            }
            dt.DefaultView.RowFilter = filter;
        }

        /// <summary>
        /// Get Model data
        /// </summary>
        public void GetDatenModul(string fk_Module)
        {
            this.FK_Module = fk_Module;
            DataTable dt = getDataAccessObject(_FilemanagerFormToModul).GetDaten(new string[] { FK_Module });

            // The composite form/module key is set before addDsTable takes the table in, so rows
            // are identified by both columns.
            dt.PrimaryKey = new DataColumn[] { dt.Columns["FK_FilemanagerForm"], dt.Columns["FK_Module"] };
            dt = this.addDsTable(dt, true, true, false);
            // Shows only the links of the module just loaded, even when the table also holds rows
            // of earlier modules.
            dt.DefaultView.RowFilter = "FK_Module = '" + FK_Module + "'";

            if (!DsDaten.Tables.Contains(_FilemanagerFormToModulToST))
            {
                DataTable dtFormToST = this.addDsTable(_FilemanagerFormToModulToST);
                dtFormToST.PrimaryKey = new DataColumn[] { dtFormToST.Columns["FK_FilemanagerFormToModul"], dtFormToST.Columns["FK_ST"] };
            }
        }

        public void FilterFileManagerFormModul(string txt)
        {
            string locFK_Module = this.FK_Module;
            DataTable dt = this.Dt_FilemanagerFormToModul;
            // The module restriction always applies, and the text search is added with "and". With
            // module M and text ab the filter is FK_Module = 'M' and (... like '%ab%' ...).
            string filter = String.Format("FK_Module = '{0}'", locFK_Module);
            if (!String.IsNullOrEmpty(txt))
            {
                txt = txt.Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("*", "[*]");
                filter += String.Format(" and (FilemangerFormKey like '%{0}%' or PlaceForm like '%{0}%')", txt);
            }
            dt.DefaultView.RowFilter = filter;

        }

        /// <summary>
        /// Get Model data
        /// </summary>
        public void GetDatenFiletypes(string FK_FilemanagerForm, bool KeepData = true)
        {
            // An empty id becomes "-1", so the fetch still runs and the view matches nothing. A
            // null id skips the fetch but the filter still runs.
            FK_FilemanagerForm = (FK_FilemanagerForm == string.Empty) ? "-1" : FK_FilemanagerForm;
            string filter = "FK_FilemanagerForm = '" + FK_FilemanagerForm + "'";

            if (!String.IsNullOrEmpty(FK_FilemanagerForm))
            {
                // The fetch goes through KeepData to addDsTable, so the caller decides whether
                // earlier rows are kept.
                DataTable dt = getDataAccessObject(_FilemanagerFormToST).GetDaten(FK_FilemanagerForm);
                dt.PrimaryKey = new DataColumn[] { dt.Columns["FK_FilemanagerForm"], dt.Columns["FK_ST"] };
                this.addDsTable(dt, true, KeepData, false);
            }
            // The table must already exist, either from GetDatenGlobal or from the fetch above,
            // otherwise this line has no table to filter.
            DsDaten.Tables[_FilemanagerFormToST].DefaultView.RowFilter = filter;
        }

        public void FilterFileTypes(string fk_FilemanagerForm, string txt)
        {
            DataTable dt = this.Dt_FilemanagerFormToST;
            // Rebuilds the same form restriction as GetDatenFiletypes, so typing text only narrows
            // the rows of the current form.
            string filter = String.Format("FK_FilemanagerForm = '{0}'", fk_FilemanagerForm);
            if (!String.IsNullOrEmpty(txt))
            {
                txt = txt.Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("*", "[*]");
                filter += String.Format(" and SysFileArtBez like '%{0}%'", txt);
            }
            dt.DefaultView.RowFilter = filter;
        }

        /// <summary>
        /// Get Model data
        /// </summary>
        public void GetDatenFiletypes(string FK_FilemanagerFormToModul, string FK_FilemanagerForm, bool KeepData = true)
        {
            // Like the module id, the form id is put into the filter in quotes; an empty id becomes "-1".
            string filter = " FK_FilemanagerFormToModul = '" + FK_FilemanagerFormToModul + "'"
                + "  and FK_FilemanagerForm='" + (String.IsNullOrEmpty(FK_FilemanagerForm) ? "-1" : FK_FilemanagerForm) + "'";

            // With KeepData false, all cached file types of every link are dropped. The Select
            // check below then finds nothing and loads the data again.
            if (!KeepData)
                DsDaten.Tables[_FilemanagerFormToModulToST].Clear();

            if (!String.IsNullOrEmpty(FK_FilemanagerForm))
            {
                // The data is fetched only when no rows for this link are cached yet, so switching
                // back to a link already loaded costs no database call.
                if (DsDaten.Tables[_FilemanagerFormToModulToST].Select("FK_FilemanagerFormToModul='" + FK_FilemanagerFormToModul + "'").Length == 0)
                {
                    // FK_Module comes from the last GetDatenModul call, not from a parameter.
                    DataTable dt = getDataAccessObject(_FilemanagerFormToModulToST).GetDaten(new string[] { FK_FilemanagerFormToModul, FK_FilemanagerForm, FK_Module });
                    dt.PrimaryKey = new DataColumn[] { dt.Columns["FK_FilemanagerFormToModul"], dt.Columns["FK_ST"] };

                    this.addDsTable(dt, true, KeepData, false);
                }
            }

            DsDaten.Tables[_FilemanagerFormToModulToST].DefaultView.RowFilter = filter;
        }

        public void FilterFileTypesZuModul(string fk_FilemanagerFormToModul, string fk_FilemanagerForm, string txt)
        {
            DataTable dt = this.Dt_FilemanagerFormToModulToST;
            // The empty-to-"-1" substitution matches the one in the three-argument
            // GetDatenFiletypes, so both build the same filter.
            string filter = String.Format("FK_FilemanagerFormToModul = '{0}'  and FK_FilemanagerForm='{1}'", fk_FilemanagerFormToModul, String.IsNullOrEmpty(fk_FilemanagerForm) ? "-1" : fk_FilemanagerForm);
            if (!String.IsNullOrEmpty(txt))
            {
                txt = txt.Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("*", "[*]");
                filter += String.Format(" and SysFileArtBez like '%{0}%'", txt);
            }
            dt.DefaultView.RowFilter = filter;
        }

        /// <summary>
        /// Update data
        /// </summary>
        public void Update()
        {
            try
            {
                BeginnTran();
                // The fixed order saves forms before module links, and each of those before its
                // file-type table. Tables that were never loaded are skipped.
                foreach (string tabelle in new string[] { _FilemanagerForm, _FilemanagerFormToModul, _FilemanagerFormToST, _FilemanagerFormToModulToST })
                {
                    if (DsDaten.Tables.Contains(tabelle))
                    {
                        IDataAccessObject loa = getDataAccessObject(tabelle);
                        loa.Update(DsDaten.Tables[tabelle]);
                    }
                }
                CommitTran();

                // Runs only after the commit, with the last argument 30, so it works on the data
                // just saved.
                this.ExecuteProcedur("eCert_FileManagerDenorm@Reorg", null, (ProzedurParameter[])null, null, 30);
            }
            catch (Exception ex)
            {
                // Any failure in the loop rolls back the whole batch, and the exception is thrown
                // again to the caller.
                RollBackTran();
                throw ex;
            }
        }

        #endregion IDataLib Member
    }
}
