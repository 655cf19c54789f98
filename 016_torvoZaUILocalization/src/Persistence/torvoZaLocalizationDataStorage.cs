/*
 * Reads and writes localization texts in a SQL Server database through ADO.NET. Load runs one
 * parameterized join over objects, attributes and their per-language localizations, and folds each
 * row into the LocalizationDataSet hierarchy of objects, items and language texts, keeping
 * database keys and timestamps in each level's Properties. Save turns such a data set into a
 * three-table DataSet through BuildUpdateDataSet and pushes it through stored procedures inside
 * one transaction, in parent-to-child order. After the commit it writes the returned keys and
 * timestamps back into the object and item instances. The FK_User property supplies the user id
 * sent with every written row.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;

namespace torvoZa.UI.Localization.Persistence
{
    /// <summary>
    /// The connection string is kept for the instance's lifetime; each Load or Save call creates
    /// its own connection from it and disposes that connection when the call ends.
    /// </summary>
    public class torvoZaLocalizationDataStorage : LocalizationDataStorage
    {
        public torvoZaLocalizationDataStorage(string connectionString)
        {
            ConnectionString = connectionString;
        }


        private string ConnectionString
        {
            get;
            set;
        }

        /// <summary>
        /// User id written into the FK_User column of every row that Save sends; when it is left at
        /// Guid.Empty, BuildUpdateDataSet substitutes a fixed id.
        /// </summary>
        public Guid FK_User
        {
            get;
            set;
        }

        #region LocalizationDataStorage Members

        /// <summary>
        /// Each result row is one localization of one attribute of one object, so the same object
        /// and attribute recur across rows and are looked up before being created. Names that match
        /// nothing in the database add no object to the result.
        /// </summary>
        public override LocalizationDataSet Load(string[] objectNames)
        {
            LocalizationDataSet result = new LocalizationDataSet();

            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                // Builds the IN list from one numbered parameter per name. For two names the loop
                // yields "@Objekt0, @Objekt1, ", and the trailing comma and space are cut off
                // below, leaving "@Objekt0, @Objekt1".
                StringBuilder sb = new StringBuilder();

                for (int i = 0; i < objectNames.Length; i++)
                {
                    sb.Append("@Objekt").Append(i).Append(", ");
                }

                if (sb.Length > 0)
                {
                    sb.Remove(sb.Length - 2, 2);
                }

                SqlDataAdapter adpObjects = new SqlDataAdapter();

                adpObjects.SelectCommand = connection.CreateCommand();
                adpObjects.SelectCommand.CommandType = System.Data.CommandType.Text;
                // Only the placeholder list is formatted into the SQL text; the names themselves
                // travel as parameters bound in the next loop, whose numbering must match the
                // numbering used above.
                adpObjects.SelectCommand.CommandText = String.Format(@"SELECT o.PK_Objekt, o.Objekt, o.TimeStamp TimeStampObj, a.PK_Attribut, a.Bezeichnung as Attribut, a.TimeStamp TimeStampAttr, al.PK, al.TimeStamp as TimeStampAttrLoc, al.Sprache, al.Bezeichnung, al.ToolTip FROM Attribute a 
    JOIN Objekt o on o.PK_Objekt = a.FK_Objekt 
    JOIN AttributLocalisierung al on al.FK_Attribut = a.PK_Attribut WHERE o.Objekt in ({0})", sb.ToString());

                for (int i = 0; i < objectNames.Length; i++)
                {
                    adpObjects.SelectCommand.Parameters.AddWithValue("@Objekt" + i, objectNames[i] ?? "");
                }

                using (System.Data.DataSet ds = new System.Data.DataSet())
                {
                    // Fill opens the connection itself when it is closed and closes it again
                    // afterwards, so no explicit Open is needed; the single SELECT lands in
                    // Tables[0].
                    adpObjects.Fill(ds);

                    foreach (System.Data.DataRow r in ds.Tables[0].Rows)
                    {

                        LocalizationObject obj = null;

                        string objectName = r["Objekt"].ToString();
                        // The first row seen for an object creates it and records its database key
                        // and timestamp; later rows for the same name reuse that instance.
                        if (!result.Objects.ContainsKey(objectName))
                        {
                            obj = new LocalizationObject();
                            obj.Name = objectName;
                            obj.Properties.Add("PK_Objekt", r["PK_Objekt"]);
                            obj.Properties.Add("TimeStamp", r["TimeStampObj"]);
                            result.Objects.Add(obj.Name, obj);
                        }
                        else
                        {
                            obj = result.Objects[objectName];
                        }


                        string attributeName = r["Attribut"].ToString();
                        LocalizedDataItem lDataItem = null;

                        // Attributes are grouped per object by their name, with key and timestamp
                        // taken from the first row that introduces them.
                        if (!obj.Items.ContainsKey(attributeName))
                        {
                            lDataItem = new LocalizedDataItem();
                            lDataItem.Name = attributeName;
                            lDataItem.Properties.Add("PK_Attribut", r["PK_Attribut"]);
                            lDataItem.Properties.Add("TimeStamp", r["TimeStampAttr"]);
                            obj.Items.Add(lDataItem.Name, lDataItem);
                        }
                        else
                        {
                            lDataItem = obj.Items[attributeName];
                        }

                        string language = r["Sprache"].ToString();

                        // Texts are keyed by language. Loaded texts are marked as not new, so
                        // BuildUpdateDataSet sends them again only once they are flagged as
                        // changed.
                        if (!lDataItem.Texts.ContainsKey(language))
                        {
                            LocalizedDataItemLangItem lDataItemLi = new LocalizedDataItemLangItem(); ;
                            lDataItemLi.Text = r["Bezeichnung"].ToString();
                            lDataItemLi.Tooltip = r["Tooltip"].ToString();
                            lDataItemLi.Language = language;
                            lDataItemLi.IsNew = false;
                            lDataItemLi.Properties.Add("PK", r["PK"]);
                            lDataItemLi.Properties.Add("TimeStamp", r["TimeStampAttrLoc"]);
                            lDataItem.Texts.Add(language, lDataItemLi);
                        }
                        else
                        {
                            // When a later row carries the same attribute and language, only its
                            // text replaces the stored one; tooltip, key and timestamp keep the
                            // first row's values.
                            lDataItem.Texts[language].Text = r["Bezeichnung"].ToString();
                        }
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// All writes run in one transaction on one explicitly opened connection. Every command is
        /// bound to that transaction, because SqlCommand refuses to execute on a connection with a
        /// pending local transaction unless its Transaction is set.
        /// </summary>
        public override void Save(LocalizationDataSet data)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                connection.Open();

                SqlTransaction transaction = connection.BeginTransaction();
                try
                {
                    // One adapter per table. Objects and attributes have insert and update
                    // procedures; localizations go only through an update procedure, which is why
                    // BuildUpdateDataSet marks every localization row as modified.
                    SqlDataAdapter insUpdAdapterObj = new SqlDataAdapter();
                    SqlDataAdapter insUpdAdapterAttr = new SqlDataAdapter();
                    SqlDataAdapter upAdapterAttrLoc = new SqlDataAdapter();

                    insUpdAdapterObj.InsertCommand = connection.CreateCommand();
                    insUpdAdapterObj.InsertCommand.Transaction = transaction;
                    insUpdAdapterObj.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    insUpdAdapterObj.InsertCommand.CommandText = "Ins_Objekt";
                    // The key is an input-output parameter so the procedure can hand back the key
                    // assigned to a new object. With UpdatedRowSource.Both set below, output
                    // parameters and any returned first row are copied back into the DataRow,
                    // replacing its temporary key.
                    insUpdAdapterObj.InsertCommand.Parameters.Add("@PK_Objekt", System.Data.SqlDbType.Int, -1, "PK_Objekt").Direction = System.Data.ParameterDirection.InputOutput;
                    insUpdAdapterObj.InsertCommand.Parameters.Add("@Objekt", System.Data.SqlDbType.NVarChar, 200, "Objekt");
                    insUpdAdapterObj.InsertCommand.Parameters.Add("@Beschreibung", System.Data.SqlDbType.NVarChar, 2000, "Beschreibung");
                    insUpdAdapterObj.InsertCommand.Parameters.Add("@StandardMethode", System.Data.SqlDbType.Bit, -1, "StandardMethode");
                    // TimeStamp is passed in and read back, so afterwards the row holds the value
                    // the procedure returns.
                    insUpdAdapterObj.InsertCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, -1, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
                    insUpdAdapterObj.InsertCommand.Parameters.Add("@FK_User", System.Data.SqlDbType.UniqueIdentifier, 100, "FK_User");
                    insUpdAdapterObj.InsertCommand.UpdatedRowSource = System.Data.UpdateRowSource.Both;

                    insUpdAdapterObj.UpdateCommand = connection.CreateCommand();
                    insUpdAdapterObj.UpdateCommand.Transaction = transaction;
                    insUpdAdapterObj.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    insUpdAdapterObj.UpdateCommand.CommandText = "Up_Objekt";
                    insUpdAdapterObj.UpdateCommand.Parameters.Add("@PK_Objekt", System.Data.SqlDbType.Int, -1, "PK_Objekt");
                    insUpdAdapterObj.UpdateCommand.Parameters.Add("@Objekt", System.Data.SqlDbType.NVarChar, 200, "Objekt");
                    insUpdAdapterObj.UpdateCommand.Parameters.Add("@Beschreibung", System.Data.SqlDbType.NVarChar, 2000, "Beschreibung");
                    insUpdAdapterObj.UpdateCommand.Parameters.Add("@StandardMethode", System.Data.SqlDbType.Bit, -1, "StandardMethode");
                    insUpdAdapterObj.UpdateCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, -1, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
                    insUpdAdapterObj.UpdateCommand.Parameters.Add("@FK_User", System.Data.SqlDbType.UniqueIdentifier, 100, "FK_User");

                    insUpdAdapterAttr.InsertCommand = connection.CreateCommand();
                    insUpdAdapterAttr.InsertCommand.Transaction = transaction;
                    insUpdAdapterAttr.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    insUpdAdapterAttr.InsertCommand.CommandText = "Ins_Attribute";
                    insUpdAdapterAttr.InsertCommand.Parameters.Add("@PK_Attribut", System.Data.SqlDbType.Int, -1, "PK_Attribut").Direction = System.Data.ParameterDirection.InputOutput;
                    insUpdAdapterAttr.InsertCommand.Parameters.Add("@FK_Objekt", System.Data.SqlDbType.Int, -1, "FK_Objekt");
                    insUpdAdapterAttr.InsertCommand.Parameters.Add("@Bezeichnung", System.Data.SqlDbType.NVarChar, 100, "Bezeichnung");
                    insUpdAdapterAttr.InsertCommand.Parameters.Add("@Art", System.Data.SqlDbType.NVarChar, 100, "Art");
                    insUpdAdapterAttr.InsertCommand.Parameters.Add("@Default", System.Data.SqlDbType.Bit, -1, "Default");
                    // This parameter has no source column; every attribute is written with
                    // VisibleForSysadmin set to true.
                    insUpdAdapterAttr.InsertCommand.Parameters.Add("@VisibleForSysadmin", System.Data.SqlDbType.Bit, -1).Value = true;
                    insUpdAdapterAttr.InsertCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, -1, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
                    insUpdAdapterAttr.InsertCommand.Parameters.Add("@FK_User", System.Data.SqlDbType.UniqueIdentifier, 100, "FK_User");
                    insUpdAdapterAttr.InsertCommand.UpdatedRowSource = System.Data.UpdateRowSource.Both;


                    insUpdAdapterAttr.UpdateCommand = connection.CreateCommand();
                    insUpdAdapterAttr.UpdateCommand.Transaction = transaction;
                    insUpdAdapterAttr.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    insUpdAdapterAttr.UpdateCommand.CommandText = "Up_Attribute";
                    insUpdAdapterAttr.UpdateCommand.Parameters.Add("@PK_Attribut", System.Data.SqlDbType.Int, -1, "PK_Attribut");
                    insUpdAdapterAttr.UpdateCommand.Parameters.Add("@FK_Objekt", System.Data.SqlDbType.Int, -1, "FK_Objekt");
                    insUpdAdapterAttr.UpdateCommand.Parameters.Add("@Bezeichnung", System.Data.SqlDbType.NVarChar, 100, "Bezeichnung");
                    insUpdAdapterAttr.UpdateCommand.Parameters.Add("@Art", System.Data.SqlDbType.NVarChar, 100, "Art");
                    insUpdAdapterAttr.UpdateCommand.Parameters.Add("@Default", System.Data.SqlDbType.Bit, -1, "Default");
                    insUpdAdapterAttr.UpdateCommand.Parameters.Add("@VisibleForSysadmin", System.Data.SqlDbType.Bit, -1).Value = true;
                    insUpdAdapterAttr.UpdateCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, -1, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
                    insUpdAdapterAttr.UpdateCommand.Parameters.Add("@FK_User", System.Data.SqlDbType.UniqueIdentifier, 100, "FK_User");


                    upAdapterAttrLoc.UpdateCommand = connection.CreateCommand();
                    upAdapterAttrLoc.UpdateCommand.Transaction = transaction;
                    upAdapterAttrLoc.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    upAdapterAttrLoc.UpdateCommand.CommandText = "Up_AttributLocalisierung";
                    // PK is 0 for texts that have no database row yet, as set in
                    // BuildUpdateDataSet; FK_Attribut comes from the parent attribute row.
                    upAdapterAttrLoc.UpdateCommand.Parameters.Add("@PK", System.Data.SqlDbType.Int, -1, "PK");
                    upAdapterAttrLoc.UpdateCommand.Parameters.Add("@FK_Attribut", System.Data.SqlDbType.Int, -1, "FK_Attribut");
                    upAdapterAttrLoc.UpdateCommand.Parameters.Add("@Sprache", System.Data.SqlDbType.NVarChar, 100, "Sprache");
                    upAdapterAttrLoc.UpdateCommand.Parameters.Add("@Bezeichnung", System.Data.SqlDbType.NVarChar, 2000, "Bezeichnung");
                    upAdapterAttrLoc.UpdateCommand.Parameters.Add("@ToolTip", System.Data.SqlDbType.NVarChar, 2000, "ToolTip");
                    upAdapterAttrLoc.UpdateCommand.Parameters.Add("@Locked", System.Data.SqlDbType.Bit, -1, "Locked");
                    // Sent as NULL for every localization row; no source column feeds it.
                    upAdapterAttrLoc.UpdateCommand.Parameters.Add("@FK_ModusZuObjekt", System.Data.SqlDbType.UniqueIdentifier, -1).Value = System.DBNull.Value;
                    // Input only here, unlike on the object and attribute commands, so
                    // localization rows get no timestamp back.
                    upAdapterAttrLoc.UpdateCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, -1, "TimeStamp");
                    upAdapterAttrLoc.UpdateCommand.Parameters.Add("@FK_User", System.Data.SqlDbType.UniqueIdentifier, 100, "FK_User");


                    System.Data.DataSet dsUpd = BuildUpdateDataSet(data);
                   
                    // Order matters: objects first, then attributes, then localizations. Inserting
                    // a parent replaces its temporary negative key with the real one, and the
                    // DataSet relations cascade that change into the children's foreign key
                    // columns before the children are sent.
                    insUpdAdapterObj.Update(dsUpd.Tables["Objekt"]);
                    insUpdAdapterAttr.Update(dsUpd.Tables["Attribute"]);
                    upAdapterAttrLoc.Update(dsUpd.Tables["AttributeLoc"]);

                    // The domain instances are only touched after a successful commit, so a failed
                    // save leaves their keys, timestamps and IsNew flags as they were.
                    transaction.Commit();

                    //Adjust PKs
                    foreach (System.Data.DataRow r in dsUpd.Tables["Objekt"].Rows)
                    {
                        ((LocalizationObject)r["__obj"]).IsNew = false;
                        ((LocalizationObject)r["__obj"]).Properties.Clear();
                        ((LocalizationObject)r["__obj"]).Properties.Add("PK_Objekt", r["PK_Objekt"]);
                        ((LocalizationObject)r["__obj"]).Properties.Add("TimeStamp", r["TimeStamp"]);
                    }

                    // Attribute items get the same treatment as objects: their Properties are
                    // replaced by the key and timestamp the row now holds.
                    foreach (System.Data.DataRow r in dsUpd.Tables["Attribute"].Rows)
                    {
                        ((LocalizedDataItem)r["__obj"]).IsNew = false;
                        ((LocalizedDataItem)r["__obj"]).Properties.Clear();
                        ((LocalizedDataItem)r["__obj"]).Properties.Add("PK_Attribut", r["PK_Attribut"]);
                        ((LocalizedDataItem)r["__obj"]).Properties.Add("TimeStamp", r["TimeStamp"]);
                    }
                }
                catch
                {
                    // Any failure is rolled back and the exception is passed on to the caller.
                    transaction.Rollback();
                    connection.Close();
                    throw;
                }
            }
        }

        


        /// <summary>
        /// Builds three related tables whose columns feed the stored procedure parameters, with row
        /// states chosen so the adapters send only what is needed: new objects and items stay
        /// Added, existing ones become Unchanged, and new or changed texts become Modified.
        /// </summary>
        private System.Data.DataSet BuildUpdateDataSet(LocalizationDataSet data) {
            System.Data.DataSet ds = new System.Data.DataSet();

            System.Data.DataTable tblObj = ds.Tables.Add("Objekt");
            System.Data.DataTable tblAttr = ds.Tables.Add("Attribute");
            System.Data.DataTable tblLoc = ds.Tables.Add("AttributeLoc");

            tblObj.Columns.Add("PK_Objekt", typeof(int));
            tblObj.Columns.Add("Objekt", typeof(string));
            tblObj.Columns.Add("Beschreibung", typeof(string));
            tblObj.Columns.Add("StandardMethode", typeof(bool));
            tblObj.Columns.Add("TimeStamp", typeof(DateTime));
            tblObj.Columns.Add("FK_User", typeof(Guid));
            // Hidden column holding the domain instance, so Save can write the returned key and
            // timestamp back to it after the commit.
            tblObj.Columns.Add("__obj", typeof(LocalizationObject));

            tblAttr.Columns.Add("PK_Attribut", typeof(int));
            tblAttr.Columns.Add("FK_Objekt", typeof(int));
            tblAttr.Columns.Add("Bezeichnung", typeof(string));
            tblAttr.Columns.Add("Art", typeof(string));
            tblAttr.Columns.Add("Default", typeof(bool));
            tblAttr.Columns.Add("TimeStamp", typeof(DateTime));
            tblAttr.Columns.Add("FK_User", typeof(Guid));
            tblAttr.Columns.Add("__obj", typeof(LocalizedDataItem));

            tblLoc.Columns.Add("PK", typeof(int));
            tblLoc.Columns.Add("FK_Attribut", typeof(int));
            tblLoc.Columns.Add("Sprache", typeof(string));
            tblLoc.Columns.Add("Bezeichnung", typeof(string));
            tblLoc.Columns.Add("ToolTip", typeof(string));
            tblLoc.Columns.Add("Locked", typeof(bool));
            tblLoc.Columns.Add("TimeStamp", typeof(DateTime));
            tblLoc.Columns.Add("FK_User", typeof(Guid));

            // Rows without a stored key get temporary keys counting down from -1 (-1, -2, -3 ...),
            // which gives child rows a parent key to refer to before the parent is inserted and
            // receives its real key.
            tblObj.Columns["PK_Objekt"].AutoIncrement = true;
            tblObj.Columns["PK_Objekt"].AutoIncrementSeed = -1;
            tblObj.Columns["PK_Objekt"].AutoIncrementStep = -1;

            tblAttr.Columns["PK_Attribut"].AutoIncrement = true;
            tblAttr.Columns["PK_Attribut"].AutoIncrementSeed = -1;
            tblAttr.Columns["PK_Attribut"].AutoIncrementStep = -1;


            // Each relation also creates a foreign key constraint whose default update rule
            // cascades, which carries new parent keys into FK_Objekt and FK_Attribut after the
            // inserts; SetParentRow below fills those columns.
            ds.Relations.Add(tblObj.Columns["PK_Objekt"], tblAttr.Columns["FK_Objekt"]);
            ds.Relations.Add(tblAttr.Columns["PK_Attribut"], tblLoc.Columns["FK_Attribut"]);

            foreach(LocalizationObject o in data.Objects.Values) {
                System.Data.DataRow r = tblObj.NewRow();
                // A stored key overrides the auto-increment value that NewRow assigned.
                if(o.Properties.ContainsKey("PK_Objekt")) 
                    r["PK_Objekt"] = o.Properties["PK_Objekt"];

                r["Objekt"] = o.Name;
                r["Beschreibung"] = o.Name;
                r["StandardMethode"] = false;
                if(o.Properties.ContainsKey("TimeStamp"))
                    r["TimeStamp"] = o.Properties["TimeStamp"];
                // Every row carries the FK_User property, or this fixed user id when it is not set.
                r["FK_User"] = FK_User != Guid.Empty ? FK_User : new Guid("14bf9ff9-6841-433f-b440-7289f4366b23");
                r["__obj"] = o;
                tblObj.Rows.Add(r);

                // AcceptChanges turns the freshly added row into Unchanged, so the adapter skips
                // existing objects and only inserts new ones.
                if(!o.IsNew)
                    r.AcceptChanges();

                foreach(LocalizedDataItem i in o.Items.Values) {
                    // Items without texts are not written at all, not even as attribute rows.
                    if(i.Texts.Count == 0)
                        continue;
                    System.Data.DataRow ri = tblAttr.NewRow();
                    if(i.Properties.ContainsKey("PK_Attribut")) 
                        ri["PK_Attribut"] = i.Properties["PK_Attribut"];
                    // Setting the parent copies the object row's key, real or temporary, into
                    // FK_Objekt.
                    ri.SetParentRow(r);
                    ri["Bezeichnung"] = i.Name;
                    ri["Art"] = "LocAttribut";
                    ri["Default"] = false;
                    ri["FK_User"] = FK_User != Guid.Empty ? FK_User : new Guid("14bf9ff9-6841-433f-b440-7289f4366b23");
                    ri["__obj"] = i;
                    tblAttr.Rows.Add(ri);

                    if(!i.IsNew)
                        ri.AcceptChanges();


                    foreach(LocalizedDataItemLangItem l in i.Texts.Values) {
                        // Texts that are neither new nor changed get no row, so a save without
                        // edited texts sends no localization command.
                        if(l.IsNew || l.IsChanged) {
                            System.Data.DataRow rl = tblLoc.NewRow();
                            if(l.Properties.ContainsKey("PK"))
                                rl["PK"] = l.Properties["PK"];
                            else
                                rl["PK"] = 0;
                            rl.SetParentRow(ri);
                            rl["Sprache"] = l.Language;
                            rl["Bezeichnung"] = l.Text;
                            rl["ToolTip"] = l.Tooltip;
                            rl["Locked"] = false;
                            rl["FK_User"] = FK_User != Guid.Empty ? FK_User : new Guid("14bf9ff9-6841-433f-b440-7289f4366b23");
                            tblLoc.Rows.Add(rl);
                            // SetModified only works on an Unchanged row, so AcceptChanges comes
                            // first; the resulting Modified state routes the row to the
                            // update-only localization adapter, which also receives new texts with
                            // PK 0.
                            rl.AcceptChanges();
                            rl.SetModified();
                        }
                    }
                }
            }

            return ds;
        }

        #endregion
    }
}
