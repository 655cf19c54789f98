/*
 * Loads, creates and saves per-person Exchange synchronisation profiles together with their sync
 * items. GetDaten(Guid,bool) reads one person's profile, can create a default one, decodes the
 * stored Base64 password into PasswordEdit and fetches that profile's items. Update encodes
 * PasswordEdit back into Password and writes both tables in one transaction. LoadAllUserProfiles
 * and CreateProfile work on a separate UserProfiles table. SetActiveProfile filters the loaded
 * profiles by person and sets the default profile key for new item rows.
 */
using System;
using System.Data;
using System.Text;
using ValnoVio.eCInterfaces;

namespace ValnoVio.eCLib.Exchange
{
    public class ExchangeSyncSetting:Midetec.eCLib.eCDataLib,IDataLib
    {
        private static DataSet _dsMeta;

        public ExchangeSyncSetting()
        {    
        }
        protected override DataSet _DsMeta
        {
          get
          {
            return ExchangeSyncSetting._dsMeta;
          }
          set
          {
            ExchangeSyncSetting._dsMeta = value;
          }
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet p_DsMeta = this.DsMeta;
            #region Hilfsdaten
            try
            {
            }
            catch (Exception e)
            {
                throw e;
            }
            #endregion
        }

        public void LoadAllUserProfiles()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("ExchangeSyncSetting");
            DataTable tbl = dao.GetDaten();
            tbl.TableName = "UserProfiles";
            this.DsDaten.Merge(tbl);
        }
        public void CreateProfile(Guid FK_Person, string name)
        {
            // Requires LoadAllUserProfiles first, because the new row takes the UserProfiles
            // table's schema. The values match the defaults GetDaten uses for a new profile, plus
            // the given name.
            DataRow newRow = this.DsDaten.Tables["UserProfiles"].NewRow();
            newRow["PK_ExchangeSyncSetting"] = Guid.NewGuid();
            newRow["FK_Person"] = FK_Person;
            newRow["Enabled"] = false;
            newRow["Name"] = name;
            newRow["SyncInterval"] = 1;
            newRow["Username"] = "";
            newRow["Password"] = "";
            newRow["PasswordEdit"] = "";
            newRow["Domain"] = "";
            this.DsDaten.Tables["UserProfiles"].Rows.Add(newRow);
        }
        public void GetDaten(string[] param)
        {
            throw new NotSupportedException();
        }
        public void SetActiveProfile(Guid FK_Person)
        {
            // Both branches filter the view by person. For Guid.Empty, new items default to the
            // empty key; otherwise they default to the first visible profile's key, which needs at
            // least one loaded profile for that person or the index access throws.
            if (FK_Person == Guid.Empty)
            {
                this.DsDaten.Tables["ExchangeSyncSetting"].DefaultView.RowFilter = "FK_Person = '" + FK_Person.ToString() + "'";
                this.DsDaten.Tables["ExchangeSyncItems"].Columns["FK_ExchangeSyncSetting"].DefaultValue = Guid.Empty;
            }
            else
            {
                this.DsDaten.Tables["ExchangeSyncSetting"].DefaultView.RowFilter = "FK_Person = '" + FK_Person.ToString() + "'";
                this.DsDaten.Tables["ExchangeSyncItems"].Columns["FK_ExchangeSyncSetting"].DefaultValue =
                    DsDaten.Tables["ExchangeSyncSetting"].DefaultView[0]["PK_ExchangeSyncSetting"];
            }
        }
        public bool GetProfileExists(Guid FK_Person)
        {
            // Counts only current rows, so deleted profiles are ignored and added, unsaved ones
            // count.
            return this.DsDaten.Tables["UserProfiles"].Select("FK_Person = '" + FK_Person.ToString() + "'", "", DataViewRowState.CurrentRows).Length > 0;
        }
        public void GetDaten(Guid FK_Person, bool createIfNotExists)
        {
            DataSet dsTmp = new DataSet();
            #region Get Non Static Datas
            try
            {
                IDataAccessLayerBase.IDataAccessObject profileDAO = getDataAccessObject("ExchangeSyncSetting");
                IDataAccessLayerBase.IDataAccessObject itemsDAO = getDataAccessObject("ExchangeSyncItems");

                dsTmp.Tables.Add(profileDAO.GetDaten(new string[] { FK_Person.ToString() }));
                // A created profile gets defaults without a Name. A loaded one has Password
                // decoded from Base64 UTF-8 into PasswordEdit, and AcceptChanges keeps that row
                // from being marked modified.
                if (dsTmp.Tables["ExchangeSyncSetting"].Rows.Count == 0)
                {
                    if (createIfNotExists)
                    {
                        DataRow newRow = dsTmp.Tables["ExchangeSyncSetting"].NewRow();
                        newRow["PK_ExchangeSyncSetting"] = Guid.NewGuid();
                        newRow["FK_Person"] = FK_Person;
                        newRow["Enabled"] = false;
                        newRow["SyncInterval"] = 1;
                        newRow["Username"] = "";
                        newRow["Password"] = "";
                        newRow["PasswordEdit"] = "";
                        newRow["Domain"] = "";
                        dsTmp.Tables["ExchangeSyncSetting"].Rows.Add(newRow);
                    }
                }
                else
                {
                    dsTmp.Tables["ExchangeSyncSetting"].Rows[0]["PasswordEdit"] = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(dsTmp.Tables["ExchangeSyncSetting"].Rows[0]["Password"].ToString()));
                    dsTmp.Tables["ExchangeSyncSetting"].Rows[0].AcceptChanges();
                }
                // Items are fetched only when DsDaten holds no current profile row for this person
                // yet, so repeated calls do not load them again. The parameters are the profile
                // key, "1" and the person key.
                if (dsTmp.Tables["ExchangeSyncSetting"].Rows.Count > 0)
                {
                    if (!this.DsDaten.Tables.Contains("ExchangeSyncSetting") ||
                        this.DsDaten.Tables["ExchangeSyncSetting"].Select("FK_Person = '" + FK_Person.ToString() + "'", "", DataViewRowState.CurrentRows).Length == 0)
                        dsTmp.Tables.Add(itemsDAO.GetDaten(new string[] { dsTmp.Tables["ExchangeSyncSetting"].Rows[0]["PK_ExchangeSyncSetting"].ToString(), "1", FK_Person.ToString() }));
                }
                else
                {
                    // With no profile, the items query runs with a fresh random key and any
                    // returned rows are cleared, leaving an empty ExchangeSyncItems table with its
                    // columns for the merge.
                    dsTmp.Tables.Add(itemsDAO.GetDaten(new string[] { System.Guid.NewGuid().ToString(), "1" }));
                    dsTmp.Tables["ExchangeSyncItems"].Rows.Clear();
                }
                DsDaten.Merge(DsMetaDaten);
                DsDaten.Merge(dsTmp);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            #endregion
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("ExchangeSyncSetting", true);
            IDataAccessLayerBase.IDataAccessObject dao2 = getDataAccessObject("ExchangeSyncItems", true);
            try
            {
                BeginnTran();

                // Only added or modified profiles re-encode PasswordEdit into Password, and this
                // must happen before dao.Update so the encoded value is written. Example:
                // PasswordEdit "abc" becomes "YWJj".
                foreach (DataRow row in this.DsDaten.Tables["ExchangeSyncSetting"].Rows)
                    if (row.RowState == DataRowState.Modified || row.RowState == DataRowState.Added)
                        row["Password"] = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(row["PasswordEdit"].ToString()));
                dao.Update(this.DsDaten.Tables["ExchangeSyncSetting"]);
                dao2.Update(this.DsDaten.Tables["ExchangeSyncItems"]);

                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }
    }
}
