/*
 * Manages one Gruppe and its dependent data: localized names, GruppeZuGruppe links, rights,
 * persons, roles, Personenarten, KDL display rows and page contexts. GetDaten checks for the
 * Mandant module, loads seven tables joined to Gruppe by PK_Gruppe, adds GruppeZuKDLAnzeige rows
 * and merges meta data. Insert and Delete prepare rows in DsDaten, and Update and Delete write
 * them inside a transaction, with Update choosing the table order from the RowState of the first
 * Gruppe row. Several methods read Rows[0] of the Gruppe table, so they expect GetDaten or Insert
 * to have run first.
 */
using System;
using System.Data;
using BusinessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    /// <summary>
    /// Klasse Gruppe
    /// </summary>
    public class Gruppe : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        /// <summary>
        /// GetDaten sets this to true when the module check returns exactly one row, and otherwise
        /// leaves it unchanged.
        /// </summary>
        private bool _hasMandant;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        /// <summary>
        /// Returns true wenn das Mandant-Modul vorhanden ist
        /// </summary>
        public bool HasModulMandant
        {
            get { return _hasMandant; }
            private set { _hasMandant = value; }
        }


        public Gruppe()
        {
        }

        /// <summary>
        /// Null while DsDaten has no GruppeZuPageZuContext table, since the indexer returns null
        /// for an unknown name; FilterGruppeZuPageZuContext and Update check for that.
        /// </summary>
        public DataTable DtGruppeZuPageZuContext { get { return this.DsDaten.Tables["GruppeZuPageZuContext"]; } }


        /// <summary>
        /// Load GruppeZuPerson Daten from PK_Person
        /// </summary>
        /// <param name="pk_Person"></param>
        /// <returns></returns>
        public DataTable LoadGruppeZuPerson(Guid pk_Person)
        {
            IDataAccessLayerBase.IDataAccessObject iData;
            // Here the access object is named by an assembly-qualified type string rather than a
            // short name.
            iData = this.getDataAccessObject("DataAccessLayerBase.GruppeZuPerson, DataAccessLayerBase");
            return iData.GetDaten(new string[] { pk_Person.ToString() });
        }

        /// <summary>
        /// Funktion lädt die Hilfstabellen und hängt diese an this.DsMeta
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds;
            ds = DsMeta;

            ds.Tables.Add(GetHilfsDaten("GruppeArt", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("PersonenRechte", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("AnzeigeartWeb", StDeletedRow.Show));
        }


        /// <summary>
        /// This function refreshes dataset "this.DsDaten" and thereby gets new data which depends on the function parameters
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            // Exactly one row for the fixed module id counts as the Mandant module being assigned.
            var dt = base.FillDatenTable("CheckModulZugeordnet", new string[] { "18A4A64C-4B13-4F69-8D35-8060FFC604E9", null });
            if (dt.Rows.Count == 1)
                _hasMandant = true;


            // The temporary set is disposed at the end of the block; DsDaten keeps the rows merged
            // into it.
            using (var ds = new DataSet())
            {
                IDataAccessLayerBase.IDataAccessObject iData1;
                iData1 = this.getDataAccessObject("GruppeLoc");
                iData1.Sprache = this.Sprache;
                iData1.User = this.User;

                IDataAccessLayerBase.IDataAccessObject iData3;
                iData3 = this.getDataAccessObject("GruppeZuGruppeRecht");
                iData3.Sprache = this.Sprache;
                iData3.User = this.User;

                IDataAccessLayerBase.IDataAccessObject iData4;
                iData4 = this.getDataAccessObject("GruppeZuPerson");
                iData4.Sprache = this.Sprache;
                iData4.User = this.User;

                IDataAccessLayerBase.IDataAccessObject iData5;
                iData5 = this.getDataAccessObject("RolleZuGruppe");
                iData5.Sprache = this.Sprache;
                iData5.User = this.User;

                // All seven queries receive the same param array.
                ds.Tables.Add(getDataAccessObject("Gruppe").GetDaten(param));
                ds.Tables.Add(iData1.GetDaten(param));
                ds.Tables.Add(getDataAccessObject("GruppeZuGruppe").GetDaten(param));
                ds.Tables.Add(iData3.GetDaten(param));
                ds.Tables.Add(iData4.GetDaten(param));
                ds.Tables.Add(iData5.GetDaten(param));
                ds.Tables.Add(getDataAccessObject("GruppeZuPersonenart").GetDaten(param));

                // These relations create constraints, so every child FK_Gruppe must exist among
                // the loaded Gruppe rows; GruppeZuPersonenart gets no relation.
                ds.Relations.Add("GruppeGruppeLoc", ds.Tables["Gruppe"].Columns["PK_Gruppe"], ds.Tables["GruppeLoc"].Columns["FK_Gruppe"]);
                ds.Relations.Add("GruppeGruppeZuGruppe", ds.Tables["Gruppe"].Columns["PK_Gruppe"], ds.Tables["GruppeZuGruppe"].Columns["FK_Gruppe"]);
                ds.Relations.Add("GruppeGruppeZuGruppeRecht", ds.Tables["Gruppe"].Columns["PK_Gruppe"], ds.Tables["GruppeZuGruppeRecht"].Columns["FK_Gruppe"]);
                ds.Relations.Add("GruppeGruppeZuPerson", ds.Tables["Gruppe"].Columns["PK_Gruppe"], ds.Tables["GruppeZuPerson"].Columns["FK_Gruppe"]);
                ds.Relations.Add("GruppeRolleZuGruppe", ds.Tables["Gruppe"].Columns["PK_Gruppe"], ds.Tables["RolleZuGruppe"].Columns["FK_Gruppe"]);

                this.DsDaten.Clear();
                this.DsDaten.Merge(ds);
                // param[0] is read as the Gruppe key, so param needs at least one entry. The null
                // PK_ST turns the later select and view filter into FK_ST = ''.
                GetDatenGruppeZuKdlAnzeige(param[0].ToString(), null);
                this.DsDaten.Merge(DsMetaDaten);
            }
        }

        //GruppeZuPageZuContext filter by txt
        public void FilterGruppeZuPageZuContext(string txt)
        {
            var dt = this.DtGruppeZuPageZuContext;
            if (dt != null)
            {
                // Blank or whitespace text removes the filter and shows every row.
                if (string.IsNullOrWhiteSpace(txt))
                {
                    dt.DefaultView.RowFilter = string.Empty;
                }
                else
                {
                    // Single quotes are doubled, and [, * and % are bracketed, so the search text
                    // cannot break the RowFilter expression and is matched literally.
                    dt.DefaultView.RowFilter =
                        string.Format("ParentMenue like '%{0}%' or MenuName like '%{0}%' or PageName like '%{0}%' or PageTitle like '%{0}%'", txt.Replace("'", "''").Replace("[", "[[]").Replace("*", "[*]").Replace("%", "[%]"));
                }
            }
        }

        /// <summary>
        /// Holt vom SP "GruppeZuPageZuContext_Sel" die Page und Menunamen sowie, die ids der PageZuContexts
        /// </summary>
        /// <returns></returns>
        public DataTable GetGruppeZuPageZuContext()
        {
            // Needs a loaded Gruppe row, since Rows[0] throws on an empty Gruppe table. The key is
            // read as an integer, so 42 is passed on as "42".
            var pkGruppe = Convert.ToInt32(this.DsDaten.Tables["Gruppe"].Rows[0]["PK_Gruppe"]);
            return addDsTable("GruppeZuPageZuContext", new string[] { pkGruppe.ToString() });
        }

        /// <summary>
        /// //laden Gruppe variablen (KDL anzeige in AC).... hängt Daten an Tabelle in dsDaten.Tables["GruppeZuKDLAnzeige"]...
        /// </summary>
        /// <param name="PK_Gruppe"></param>
        /// <param name="PK_ST"></param>
        public void GetDatenGruppeZuKdlAnzeige(string PK_Gruppe, string PK_ST)
        {
            IDataAccessLayerBase.IDataAccessObject idataGruppeZuKdlAnzeige;
            idataGruppeZuKdlAnzeige = getDataAccessObject("GruppeZuKDLAnzeige", true);
            // Acts as a cache per FK_ST: rows are fetched only when the table exists without rows
            // for this PK_ST, or the table is added whole when it is missing. With PK_ST "3", the
            // select and the later view filter both read FK_ST = '3'.
            if (DsDaten.Tables.Contains("GruppeZuKDLAnzeige"))
            {
                DataRow[] rows = DsDaten.Tables["GruppeZuKDLAnzeige"].Select("FK_ST = '" + PK_ST + "'");
                if (rows.Length == 0)
                {
                    DsDaten.Tables["GruppeZuKDLAnzeige"].Merge(idataGruppeZuKdlAnzeige.GetDaten(new string[] { PK_Gruppe, PK_ST }));
                }
            }
            else
            {
                DsDaten.Tables.Add(idataGruppeZuKdlAnzeige.GetDaten(new string[] { PK_Gruppe, PK_ST }));
            }
            // The view filter is set only when the table has rows, so an empty table keeps any
            // earlier filter.
            if (this.DsDaten.Tables["GruppeZuKDLAnzeige"].Rows.Count > 0)
                this.DsDaten.Tables["GruppeZuKDLAnzeige"].DefaultView.RowFilter = "FK_ST = '" + PK_ST + "'";
        }
        public void reloadGruppeZuPerson(string fk_Gruppe)
        {
            var iGruppeZuPerson = getDataAccessObject("GruppeZuPerson");
            iGruppeZuPerson.Sprache = this.Sprache;
            iGruppeZuPerson.User = this.User;

            addDsTable(iGruppeZuPerson.GetDaten(new string[] { fk_Gruppe }), true, false, false);
        }
        /// <summary>
        /// Updates mainly dsDaten in "this", during process entity, which might be inserted new
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject iData1 = this.getDataAccessObject("Gruppe", true);
            IDataAccessLayerBase.IDataAccessObject iData2 = this.getDataAccessObject("GruppeLoc", true);
            iData2.Sprache = this.Sprache;
            iData2.User = this.User;

            IDataAccessLayerBase.IDataAccessObject iData3 = this.getDataAccessObject("GruppeZuGruppe", true);

            IDataAccessLayerBase.IDataAccessObject iData4 = this.getDataAccessObject("GruppeZuGruppeRecht", true);
            iData4.Sprache = this.Sprache;
            iData4.User = this.User;

            IDataAccessLayerBase.IDataAccessObject iData5 = this.getDataAccessObject("GruppeZuPerson", true);
            iData5.Sprache = this.Sprache;
            iData5.User = this.User;

            IDataAccessLayerBase.IDataAccessObject iData6 = this.getDataAccessObject("GruppeZuRolle", true);

            IDataAccessLayerBase.IDataAccessObject iData7 = this.getDataAccessObject("GruppeZuKDLAnzeige", true);
            IDataAccessLayerBase.IDataAccessObject iData8 = this.getDataAccessObject("GruppeZuPersonenart", true);
            IDataAccessLayerBase.IDataAccessObject iData9PageZuContext = this.getDataAccessObject("PageZuContextZuSystemGruppe", true);


            // With no Gruppe row, nothing is written and no transaction starts.
            if (DsDaten.Tables["Gruppe"].Rows.Count > 0)
            {
                try
                {
                    this.BeginnTran();

                    // For an existing Gruppe, the dependent tables are written before Gruppe
                    // itself. For a new one, Gruppe is written first so that its row exists before
                    // the rows that point to it. Only the first Gruppe row decides the branch.
                    if (DsDaten.Tables["Gruppe"].Rows[0].RowState != DataRowState.Added)
                    {
                        iData8.Update(DsDaten.Tables["GruppeZuPersonenart"]);
                        iData7.Update(DsDaten.Tables["GruppeZuKDLAnzeige"]);
                        // The GruppeZuRolle access object writes the RolleZuGruppe table.
                        iData6.Update(DsDaten.Tables["RolleZuGruppe"]);
                        iData5.Update(DsDaten.Tables["GruppeZuPerson"]);
                        iData4.Update(DsDaten.Tables["GruppeZuGruppeRecht"]);
                        iData3.Update(DsDaten.Tables["GruppeZuGruppe"]);
                        iData2.Update(DsDaten.Tables["GruppeLoc"]);
                        iData1.Update(DsDaten.Tables["Gruppe"]);

                        // Page contexts are saved only for an existing Gruppe, and only once their
                        // table has been loaded.
                        if (DtGruppeZuPageZuContext != null)
                            iData9PageZuContext.Update(DtGruppeZuPageZuContext);

                    }
                    else
                    {
                        iData1.Update(DsDaten.Tables["Gruppe"]);
                        iData2.Update(DsDaten.Tables["GruppeLoc"]);
                        iData3.Update(DsDaten.Tables["GruppeZuGruppe"]);
                        iData4.Update(DsDaten.Tables["GruppeZuGruppeRecht"]);
                        iData5.Update(DsDaten.Tables["GruppeZuPerson"]);
                        iData6.Update(DsDaten.Tables["RolleZuGruppe"]);
                        iData7.Update(DsDaten.Tables["GruppeZuKDLAnzeige"]);
                        iData8.Update(DsDaten.Tables["GruppeZuPersonenart"]);
                    }

                    this.CommitTran();
                }
                catch
                {
                    this.RollBackTran();
                    // Rethrows after the rollback with the original stack trace.
                    throw;
                }
            }
        }

        /// <summary>
        /// Inserts Gruppe
        /// </summary>
        /// <param name="fk_GruppeVor"></param>
        public void Insert(string fk_GruppeVor)
        {
            // Clear empties every table of DsDaten before the new row is added, and Tables[0] is
            // taken to be the Gruppe table.
            DsDaten.Clear();
            DataRow _row = DsDaten.Tables[0].NewRow();
            _row["Gruppe"] = "";
            _row["System"] = 0;
            _row["Kommentar"] = "";
            _row["FK_User"] = new Guid(User);
            // Takes the first column of the second hilGruppeArt row, so that lookup needs at least
            // two rows.
            _row["FK_ST"] = DsMetaDaten.Tables["hilGruppeArt"].Rows[1][0].ToString();
            _row["FK_GruppeVor"] = fk_GruppeVor;
            _row["ThirdPartyProtalFilter"] = true; 
            DsDaten.Tables[0].Rows.Add(_row);
        }

        public bool Delete()
        {
            bool _isDeleted = false;
            try
            {
                // Select() returns an array, so rows can be marked deleted while looping. They are
                // marked before the transaction begins and stay marked in DsDaten if the save
                // fails.
                foreach (DataRow drGruppe in DsDaten.Tables["Gruppe"].Select()) drGruppe.Delete();
                this.BeginnTran();

                IDataAccessLayerBase.IDataAccessObject dalGruppe = getDataAccessObject("Gruppe", true);
                dalGruppe.Update(DsDaten.Tables["Gruppe"]);

                this.CommitTran();
                _isDeleted = true;
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
            // Only reached after a commit, so the result is true; a failure is rethrown instead of
            // returning false.
            return _isDeleted;
        }
    }
}
