/*
 * Loads, edits and saves a person's marine scope record, together with its fishery link rows and
 * four option tables (client activity, scope, storage, presentation) that hang off each link row.
 * GetDaten fills DsDaten from seven data access objects and records in FK_Member whether a member
 * was passed. Update reads FK_Member to choose between rebuilding the option tables from _copy
 * snapshots and flagging changed link rows as Member. NewScope historizes a scope, clones it with
 * its live links and options, and for known scopes takes the snapshots that rebuildTable needs.
 * Update therefore needs NewScope to have run before it in that case. Update writes all six tables
 * in one transaction and, for a site scope, updates history rows after the commit.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class COCMarine : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Name of the main scope table in DsDaten; it is also the key for its data access object.
        /// </summary>
        public static string DataTableName = "COCMarine";

        /// <summary>
        /// Static, so every COCMarine instance shares the same metadata set through _DsMeta.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return COCMarine._dsMeta; }
            set { COCMarine._dsMeta = value; }
        }

        /// <summary>
        /// Set by GetDaten from the second parameter. A null value marks a site scope, which
        /// changes both the Update branch and whether history is written.
        /// </summary>
        private string FK_Member = null;

        public COCMarine()
        {
        }

        /// <summary>
        /// Mit dem Constructor wird ein Datenobjekt zugewiesen.
        /// </summary>
        /// <param name="daten"></param>
        public COCMarine(DataSet daten)
            : this()
        {
            this.Daten = daten;
        }

        #region enum rowState
        /// <summary>
        /// Status key values. NewRow writes the active value into FK_Status and NewScope writes the
        /// historized value on the superseded row.
        /// </summary>
        public enum rowState
        {
            active = 3029454,
            deleted = 3029455,
            historized = 3029456

        }
        #endregion

        /// <summary>
        /// laden der benötigten Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            // Builds five lookup tables with deleted entries shown, plus a species search table
            // loaded with no parameters.
            DsMeta = new DataSet();

            DataSet myDs = this.DsMeta;

            myDs.Tables.Add(GetHilfsDaten("COCProductform", StDeletedRow.Show));
            myDs.Tables.Add(GetHilfsDaten("COCMarineActivity", StDeletedRow.Show));
            myDs.Tables.Add(GetHilfsDaten("COCScope", StDeletedRow.Show));
            myDs.Tables.Add(GetHilfsDaten("COCStorage", StDeletedRow.Show));
            myDs.Tables.Add(GetHilfsDaten("COCPresentation", StDeletedRow.Show));

            IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("SorteZuKulturstammWeb");

            myDs.Tables.Add(dao.GetDatenSuche(new string[0]));
        }

        public void GetDaten(string[] param)
        {
            // Defaults to no customer, so no audit column is added.
            this.GetDaten(param, null);
        }

        public void GetDaten(string[] param, string fkKunde)
        {
            // Defaults productHandled to "0".
            this.GetDaten(param, fkKunde, "0");
        }

        public void GetDaten(string[] param, string fkKunde, string productHandled)
        {
            IDataAccessLayerBase.IDataAccessObject dao1 = getDataAccessObject(DataTableName);
            IDataAccessLayerBase.IDataAccessObject dao2 = this.getDataAccessObject("COCMarineToFishery");
            IDataAccessLayerBase.IDataAccessObject dao3 = this.getDataAccessObject("COCClientActivityToFishery");
            IDataAccessLayerBase.IDataAccessObject dao4 = this.getDataAccessObject("COCScopeToFishery");
            IDataAccessLayerBase.IDataAccessObject dao5 = this.getDataAccessObject("COCStorageToFishery");
            IDataAccessLayerBase.IDataAccessObject dao6 = this.getDataAccessObject("COCPresentationToFishery");
            IDataAccessLayerBase.IDataAccessObject dao7 = this.getDataAccessObject("KulturStammSuche");

            // param must hold at least two entries. For example, param {a, b} with the defaults
            // becomes {a, b, "0"}, and that array goes to each of the six scope-related objects.
            string[] paramTab = new string[3] { param[0], param[1], productHandled };

            // Clearing first keeps rows from an earlier load from mixing with the new ones.
            // Metadata is merged last so its lookup tables sit beside the data.
            DsDaten.Clear();
            DsDaten.Merge(dao1.GetDaten(paramTab));
            DsDaten.Merge(dao2.GetDaten(paramTab));
            DsDaten.Merge(dao3.GetDaten(paramTab));
            DsDaten.Merge(dao4.GetDaten(paramTab));
            DsDaten.Merge(dao5.GetDaten(paramTab));
            DsDaten.Merge(dao6.GetDaten(paramTab));
            // The species search gets a fixed filter that does not depend on param.
            DsDaten.Merge(dao7.GetDaten(new string[] { null, null, "0", "0", "0" }));
            DsDaten.Merge(DsMetaDaten);

            // With a customer key, that customer's control orders are merged. Each scope row then
            // gets an Audit text taken from Text2 of the order matched by FK_KonZertSammelauftrag.
            // Rows.Find needs a primary key on the KontrollAuftragWeb table.
            if (fkKunde != null)
            {
                KontrollAuftragWeb kaw = new KontrollAuftragWeb();
                kaw.GetDatenSuche(new string[] { fkKunde, null });
                DsDaten.Merge(kaw.DsDaten.Tables["KontrollAuftragWeb"]);

                // The column is added only once, so reloading does not fail on a duplicate column.
                if (!base.Daten.Tables[DataTableName].Columns.Contains("Audit"))
                    base.Daten.Tables[DataTableName].Columns.Add("Audit", typeof(string));

                foreach (DataRow dr in base.Daten.Tables[DataTableName].Rows)
                {
                    dr["Audit"] = base.StringFromColumn( base.Daten.Tables["KontrollAuftragWeb"].Rows.Find(dr["FK_KonZertSammelauftrag"]), "Text2");
                }
            }

            // A missing or empty second parameter leaves FK_Member null, which Update treats as
            // the site-scope case.
            if (param.Length > 1 && !string.IsNullOrEmpty(param[1]))
                FK_Member = param[1];
            else
                FK_Member = null;
        }

        /// <summary>
        /// Search is a no-op for this type and leaves DsDaten unchanged.
        /// </summary>
        public void GetDatenSuche(string[] param)
        {
            // nothing happend
        }

        /// <summary>
        /// Speichert die Daten im Dataset in der Datenbank bzw löscht die Daten die im Dataset als deleted gekennzeichnet sind
        /// </summary>
        public void Update() 
        {
            try
            {
                // A member is known, or the first scope row has ProductHandled true. The four
                // option tables are then rebuilt from the _copy snapshots that NewScope made.
                // Without those snapshots, rebuildTable has no table to read.
                if (!string.IsNullOrEmpty(this.FK_Member) ||
                    (Daten.Tables[DataTableName].Rows.Count > 0 
                    && (bool)Daten.Tables[DataTableName].Rows[0]["ProductHandled"] ))
                {
                    rebuildTable("COCClientActivityToFishery");
                    rebuildTable("COCScopeToFishery");
                    rebuildTable("COCStorageToFishery");
                    rebuildTable("COCPresentationToFishery");
                }
                else
                {
                    // In the site-scope case, every added or modified link row is marked as a
                    // member.
                    foreach (DataRow dr in Daten.Tables["COCMarineToFishery"].Rows)
                    {
                        // Deleted rows are skipped because ADO.NET throws when a field of a
                        // deleted row is written. Unchanged rows are skipped so that no new
                        // changes are created for them.
                        if (DataRowState.Deleted.Equals(dr.RowState))
                        {
                            continue;
                        }
                        if (DataRowState.Unchanged.Equals(dr.RowState))
                            continue;

                        dr["Member"] = 1;
                    }
                }

                // DataAccessObject vom Factory holen
                IDataAccessLayerBase.IDataAccessObject dao1 = getDataAccessObject(DataTableName, true);
                IDataAccessLayerBase.IDataAccessObject dao2 = getDataAccessObject("COCMarineToFishery", true);
                IDataAccessLayerBase.IDataAccessObject dao3 = getDataAccessObject("COCClientActivityToFishery", true);
                IDataAccessLayerBase.IDataAccessObject dao4 = getDataAccessObject("COCScopeToFishery", true);
                IDataAccessLayerBase.IDataAccessObject dao5 = getDataAccessObject("COCStorageToFishery", true);
                IDataAccessLayerBase.IDataAccessObject dao6 = getDataAccessObject("COCPresentationToFishery", true);

                // Order is parent first: scope, then link rows, then the option rows that
                // reference link rows.
                this.BeginnTran();
                dao1.Update(Daten.Tables[DataTableName]);
                dao2.Update(Daten.Tables["COCMarineToFishery"]);
                dao3.Update(Daten.Tables["COCClientActivityToFishery"]);
                dao4.Update(Daten.Tables["COCScopeToFishery"]);
                dao5.Update(Daten.Tables["COCStorageToFishery"]);
                dao6.Update(Daten.Tables["COCPresentationToFishery"]);
                this.CommitTran();
                
                // Runs only after a successful commit and only for a site scope that is not
                // product handled. It reads the first scope row.
                if (string.IsNullOrEmpty(FK_Member) && !(bool)Daten.Tables[DataTableName].Rows[0]["ProductHandled"])
                {
                    // if site scope
                    writeSiteScopeHistory();
                    writeHandledScopeHistory();
                }

            }
            catch (Exception ex)
            {
                // Rolls back whatever the transaction had written before rethrowing.
                this.RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Loads every member row for the person of the first scope row, sets Upd to 1 on each, and
        /// saves them. If there are none, nothing is written.
        /// </summary>
        private void writeSiteScopeHistory()
        {
            try
            {
                // DataAccessObject vom Factory holen
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("COCMarineMember");
                string fk_Person = Daten.Tables[DataTableName].Rows[0]["FK_Person"].ToString();
                DataTable dtAllMember = dao.GetDaten(new string[] { fk_Person });

                if (dtAllMember.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtAllMember.Rows)
                        dr["Upd"] = 1;
                    dao.Update(dtAllMember);
                }
            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// Only the first returned row is touched, and only when UpdateHistory holds boolean true;
        /// DBNull or false skips the write.
        /// </summary>
        private void writeHandledScopeHistory()
        {
            try
            {
                // DataAccessObject vom Factory holen
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("COCMarineHandled");
                string fk_Person = Daten.Tables[DataTableName].Rows[0]["FK_Person"].ToString();
                DataTable dt = dao.GetDaten(new string[] { fk_Person });
                if (dt.Rows.Count > 0 && true.Equals(dt.Rows[0]["UpdateHistory"]))
                {
                    dt.Rows[0]["Upd"] = 1;
                    dao.Update(dt);
                }
            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// The first column is overwritten with a fresh Guid, and the row starts in active status.
        /// setDefaultColumns then makes link rows created later default FK_COCMarine to this key.
        /// NewScope relies on finding the row by that key.
        /// </summary>
        public Guid NewRow(string pkPerson, int Del)
        {
            DataRow dr = base.newRow(this.DsDaten.Tables[DataTableName]);

            Guid pk = Guid.NewGuid();
            dr[0] = pk;
            dr["FK_Person"] = pkPerson;
            dr["FK_Status"] = 3029454;
            dr["Date"] = DateTime.Now;
            dr["Del"] = Del;
            dr["TimeStamp"] = DateTime.Now;
            dr["TimeStampAnl"] = DateTime.Now;

            this.setDefaultColumns(pk);

            return pk;
        }

        /// <summary>
        /// Clones the scope identified by pkOld into a new row and marks the old row historized. It
        /// copies each link row of the old scope whose del is 0, and for each copied link it also
        /// copies the option rows whose del is 0. Returns the new key.
        /// </summary>
        public Guid NewScope(Guid pkOld)
        {
            DataRow drOld = Daten.Tables[DataTableName].Rows.Find(pkOld);

            // A scope is known when ProductHandled parses as true, or otherwise when FK_Member is
            // not empty. For example, ProductHandled "False" with an empty FK_Member gives false,
            // so no snapshots are taken.
            bool isknown = false;
            if (!Boolean.TryParse(StringFromColumn(drOld,"ProductHandled"), out isknown) || !isknown)
                isknown = !string.IsNullOrEmpty(drOld["FK_Member"].ToString());

            Guid pkNew = NewRow(drOld["FK_Person"].ToString(), 0);
            DataRow drNew = Daten.Tables[DataTableName].Rows.Find(pkNew);
            drNew["Comment"] = drOld["Comment"];
            drNew["FK_Member"] = drOld["FK_Member"];
            drNew["ProductHandled"] = drOld["ProductHandled"];
            // ChangedHandled starts equal to the old ProductHandled value.
            drNew["ChangedHandled"] = drOld["ProductHandled"];
            drOld["FK_Status"] = 3029456;

            foreach (DataRow dr in Daten.Tables["COCMarineToFishery"].Select(string.Format("FK_COCMarine='{0}' and del = 0", pkOld)))
            {
                // Link rows created on this table from now on default Member to true, including
                // ones added after this call.
                Daten.Tables["COCMarineToFishery"].Columns["Member"].DefaultValue = true;

                DataRow dr2 = base.newRow(Daten.Tables["COCMarineToFishery"]);
                // The new link row's key is whatever base.newRow put in the first column. The
                // option rows copied below point to that key.
                Guid newPKCOCMarineToFishery = (Guid)dr2[0];
                dr2["FK_COCMarine"] = pkNew;
                dr2["FK_PersonFishery"] = dr["FK_PersonFishery"];
                dr2["ID"] = dr["ID"];
                dr2["FK_Species"] = dr["FK_Species"];
                dr2["Activity"] = dr["Activity"];
                dr2["Scope"] = dr["Scope"];
                dr2["Storage"] = dr["Storage"];
                dr2["Presentation"] = dr["Presentation"];
                dr2["Comment"] = dr["Comment"];
                dr2["Name"] = dr["Name"];
                dr2["Translated"] = dr["Translated"];
                dr2["Edit"] = dr["Edit"];
                dr2["Member"] = dr["Member"];
                dr2["FK_COCMarineToFishery"] = dr["FK_COCMarineToFishery"];
                dr2["Copy"] = dr["Copy"];
                dr2["FishStatus"] = dr["FishStatus"];
                dr2["SpecStatus"] = dr["SpecStatus"];
                dr2["Handled"] = dr["Handled"];

                // Each option table is copied for the old link key dr[0] and re-pointed at the new
                // link row. Only FK, Visible and UnChecked are carried over.
                foreach (DataRow drCAF in Daten.Tables["COCClientActivityToFishery"].Select(string.Format("FK_COCMarineToFishery='{0}' and del = 0", dr[0])))
                {
                    DataRow drNewCAF = base.newRow(Daten.Tables["COCClientActivityToFishery"]);
                    drNewCAF["FK_COCMarineToFishery"] = newPKCOCMarineToFishery;
                    drNewCAF["FK_ClientActivity"] = drCAF["FK_ClientActivity"];
                    drNewCAF["Visible"] = drCAF["Visible"];
                    drNewCAF["UnChecked"] = drCAF["UnChecked"];
                }

                foreach (DataRow drCSF in Daten.Tables["COCScopeToFishery"].Select(string.Format("FK_COCMarineToFishery='{0}' and del = 0", dr[0])))
                {
                    DataRow drNewCSF = base.newRow(Daten.Tables["COCScopeToFishery"]);
                    drNewCSF["FK_COCMarineToFishery"] = newPKCOCMarineToFishery;
                    drNewCSF["FK_Scope"] = drCSF["FK_Scope"];
                    drNewCSF["Visible"] = drCSF["Visible"];
                    drNewCSF["UnChecked"] = drCSF["UnChecked"];
                }

                foreach (DataRow drCST in Daten.Tables["COCStorageToFishery"].Select(string.Format("FK_COCMarineToFishery='{0}' and del = 0", dr[0])))
                {
                    DataRow drNewCST = base.newRow(Daten.Tables["COCStorageToFishery"]);
                    drNewCST["FK_COCMarineToFishery"] = newPKCOCMarineToFishery;
                    drNewCST["FK_Storage"] = drCST["FK_Storage"];
                    drNewCST["Visible"] = drCST["Visible"];
                    drNewCST["UnChecked"] = drCST["UnChecked"];
                }

                foreach (DataRow drCPT in Daten.Tables["COCPresentationToFishery"].Select(string.Format("FK_COCMarineToFishery='{0}' and del = 0", dr[0])))
                {
                    DataRow drNewCPT = base.newRow(Daten.Tables["COCPresentationToFishery"]);
                    drNewCPT["FK_COCMarineToFishery"] = newPKCOCMarineToFishery;
                    drNewCPT["FK_Presentation"] = drCPT["FK_Presentation"];
                    drNewCPT["Visible"] = drCPT["Visible"];
                    drNewCPT["UnChecked"] = drCPT["UnChecked"];
                }
            }

            setDefaultColumns(pkNew);

            // For known scopes a snapshot of the added option rows is kept in _copy tables for
            // rebuildTable in Update. A later call replaces the earlier snapshot tables.
            if (isknown)
            {
                copyTable("COCClientActivityToFishery");
                copyTable("COCScopeToFishery");
                copyTable("COCStorageToFishery");
                copyTable("COCPresentationToFishery");
            }

            return pkNew;
        }

        /// <summary>
        /// Sets Visible to 1 on every row of the four option tables.
        /// </summary>
        private void reorganizeFromMemberData()
        {
            string[] arrTable = new string[] { "COCClientActivityToFishery", "COCScopeToFishery", "COCStorageToFishery", "COCPresentationToFishery" };

            for (int i = 0; i < arrTable.Length; i++)
            {
                // Tabelle vom Dataset holen
                DataTable dataTable = Daten.Tables[arrTable[i]];

                // Entfernte Rows resetten
                foreach (DataRow drcm in dataTable.Rows)
                    drcm["Visible"] = 1;
            }
        }

        private void setDefaultColumns(Guid pk)
        {
            // New link rows default to the given scope key.
            Daten.Tables["COCMarineToFishery"].Columns["FK_COCMarine"].DefaultValue = pk;
        }

        /// <summary>
        /// Clones the schema into tableName_copy and adds the Added rows. An existing copy is
        /// removed first, because adding a second table with the same name would throw.
        /// </summary>
        private void copyTable(string tableName)
        {
            DataTable source = base.Daten.Tables[tableName];

            DataTable target = source.Clone();
            target.TableName = tableName + "_copy";

            foreach (DataRow dr in source.Rows)
            {
                if (dr.RowState == DataRowState.Added)
                    target.Rows.Add(dr.ItemArray);
            }
            if (base.Daten.Tables.Contains(target.TableName))
                base.Daten.Tables.Remove(target.TableName);
            base.Daten.Tables.Add(target);
        }

        /// <summary>
        /// Rows in the snapshot whose PK_ key is no longer found in the live table are added back
        /// with Unchecked 1 and Visible null. The first loop changes the snapshot row before
        /// copying its values. Rows.Find needs a primary key on the live table.
        /// </summary>
        private void rebuildTable(string tableName)
        {
            DataTable oldData = base.Daten.Tables[tableName];
            DataTable newData = base.Daten.Tables[tableName + "_copy"];

            foreach (DataRow dr in newData.Rows)
            {
                if (oldData.Rows.Find(dr["PK_" + tableName]) == null)
                {
                    dr["Unchecked"] = 1;
                    dr["Visible"] = DBNull.Value;
                    oldData.Rows.Add(dr.ItemArray);
                }
            }

            // On added rows, any positive Visible is reduced to 1. For example, 5 becomes 1, while
            // 0, null or non-numeric values stay as they are.
            foreach (DataRow dr in oldData.Rows)
            {
                int visible = 0;
                if (dr.RowState == DataRowState.Added && dr["Visible"] != DBNull.Value &&
                    int.TryParse(dr["Visible"].ToString(), out visible) && visible > 0)
                    dr["Visible"] = 1;
            }
        }

        /// <summary>
        /// The result is returned as is and is not merged into DsDaten.
        /// </summary>
        public DataTable CheckFisherySpeciesStatus(string pk_fishery, string pk_species)
        {
            IDataAccessLayerBase.IDataAccessObject dao1 = getDataAccessObject("COCMarineFSStatus");
            return dao1.GetDaten(new string[] { pk_fishery, pk_species });
        }

        /// <summary>
        /// Same as the status check, but returns the fishery's species rows without merging them.
        /// </summary>
        public DataTable LoadFisherySpecies(string pk_fishery, string pk_species)
        {
            IDataAccessLayerBase.IDataAccessObject dao1 = getDataAccessObject("COCMarineFisherySpecies");
            return dao1.GetDaten(new string[] { pk_fishery, pk_species });
        }

        public DataTable LoadFarmSpecies(string fkPersonFarm, string fkSpecies)
        {
            IDataAccessLayerBase.IDataAccessObject dao1 = getDataAccessObject(eCLib.ASC.FishFarm.DATATABLENAMESPECIES);
            DataTable species = dao1.GetDaten(new string[] { fkPersonFarm });
            // Only a value that passes IsGuid goes into the Select filter. The first matching
            // species row is flagged Selected, and with no match nothing is flagged.
            if (Midetec.Core.CompareEx.IsGuid(fkSpecies))
            {
                DataRow[] drows = species.Select("FK_Kulturstamm = '" + fkSpecies + "'");
                if(drows.Length>0) drows[0]["Selected"] = true;
            }
            return species;
        }
    }
}
