/*
 * Keeps per-user web UI settings as one string per control ID and page-context pair, held in two
 * tables loaded through a data access layer: the current user's rows, and default rows loaded
 * under the empty Guid as key. The first call to hasData loads both tables through refresh. The
 * indexer and GetRow prefer the user's row and fall back to the default row. SetData changes only
 * the cached table, while Save, Delete and DeleteDefault write one row inside a transaction and
 * then reload. readGridData and saveGridData turn a grid's column layout into and out of an XML
 * string stored as such a row's DATA.
 */
using System;
using System.Data;
using System.Xml;

using IBusinessLayerBase;
using IBusinessLayerBase.Authentication;
using IDataAccessLayerBase;

namespace BusinessLayerBase
{
    public class BenutzereinstellungenWeb : BusinessBaseObject, IBusinessLayerBase.IBenutzereinstellungenWeb
    {
        /// <summary>
        /// The current user's rows. This stays null until refresh succeeds, and hasData uses that
        /// null as its signal to load.
        /// </summary>
        private DataTable dtBenutzereinstellungenWeb;
        /// <summary>
        /// Rows fetched with the empty Guid as user key. They are read through GetRowDefault and
        /// written through DeleteDefault and UpdateDefault.
        /// </summary>
        private DataTable dtBenutzereinstellungenWebDefault;
        
        /// <summary>
        /// Type names in "Namespace.Type, Assembly" form, handed to getDataAccessObject to choose
        /// the data access class.
        /// </summary>
        public const string DAO_BenutzereinstellungenWeb = "DataAccessLayerBase.BenutzereinstellungenWeb, DataAccessLayerBase";
        public const string DAO_BenutzereinstellungenWebDefault = "DataAccessLayerBase.BenutzereinstellungenWebDefault, DataAccessLayerBase";
        /// <summary>
        /// Table name looked up in Daten, and also the name of the table built by readGridData.
        /// </summary>
        public const string OBJEKT = "BenutzereinstellungenWeb";
        /// <summary>
        /// Column names shared by the Select filters and by new rows created in SetData.
        /// </summary>
        public const string ID = "ID";
        public const string FK_PC = "FK_PageZuContext";
        public const string FK_User = "FK_User";
        public const string DATA = "DATA";
        public const string PK = "PK_BenutzereinstellungenWeb";
        #region Constructors=> BenutzereinstellungenWeb()
        public BenutzereinstellungenWeb() : base() { }
        #endregion
        #region Properties

        /// <summary>
        /// Reads the table named OBJEKT from the inherited Daten set, not either of the two tables
        /// that refresh fills.
        /// </summary>
        public DataTable DtBenutzerEinstellungen
        {
            get { return Daten.Tables[OBJEKT]; }
        }
        
        /// <summary>
        /// Get returns the user's DATA, else the default row's, else an empty string if loading
        /// failed or neither table has a row. Set goes through SetData, so a null or empty value
        /// stores nothing and leaves an existing row as it is.
        /// </summary>
        public string this[string controlID, Guid fk_PageZuContext]
        {
            get
            {
                string myData = string.Empty;
                if (hasData())
                {
                    // Passing true lets a layout stored only as a default serve a user who has no
                    // row of their own.
                    DataRow dr = GetRow(controlID, fk_PageZuContext, true);
                    if (dr != null)
                        myData = (string)dr[DATA];
                }
                return myData;
            }
            set
            {
                SetData(controlID, fk_PageZuContext, value);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sets the data of the row for the control, creating the row if none exists
        /// If value is null or empty we'll return null
        /// </summary>
        public DataRow SetData(string controlID, Guid fk_PageZuContext, string value)
        {
            DataRow dr = null;
            // An empty value never clears a stored layout; removing one needs Delete.
            if (hasData() && !string.IsNullOrEmpty(value))
            {
                string sID = string.Empty;
                // Only the user's own row is changed; a layout that exists only as a default row
                // gets a new user row, so the shared default stays as it is and Save finds the row.
                dr = GetRow(controlID, fk_PageZuContext, false);
                if (dr == null)
                {
                    // A new row gets a fresh Guid key and stays Added, so a later Update inserts
                    // it.
                    dr = dtBenutzereinstellungenWeb.NewRow();
                    dr[PK] = Guid.NewGuid();
                    dr[ID] = controlID;
                    dr[FK_PC] = fk_PageZuContext;
                    dr[DATA] = value;
                    dtBenutzereinstellungenWeb.Rows.Add(dr);
                }
                else
                {
                    // If the value is unchanged, the row is returned without touching its state.
                    if (!value.Equals((string)dr[DATA]))
                    {
                        dr[DATA] = value;
                        // AcceptChanges marks a loaded row Unchanged, so the changed layout is no
                        // longer a pending edit; Update later has to force it back to Modified
                        // before writing. A row added since the load stays Added, so it is
                        // inserted.
                        if (dr.RowState != DataRowState.Added)
                            dr.AcceptChanges();
                    }
                }
            }
            // The row is only changed in memory here; Save or Update writes it.
            return dr;
        }
        /// <summary>
        /// refreshes Data 
        /// </summary>
        public bool refresh()
        {
            string ps_Username;
            try
            {
                // Without a ticket, the empty Guid string becomes the user key, so the user load
                // runs the same query as the default load below.
                ps_Username = Ticket == null ? Guid.Empty.ToString() : ((IUserLight)Ticket.User).PK_User;
                DataTable dtTempBenutzereinstellungenWeb = getDataAccessObject(DAO_BenutzereinstellungenWeb).GetDaten(ps_Username);
                DataTable dtTempBenutzereinstellungenWebDefault = getDataAccessObject(DAO_BenutzereinstellungenWeb).GetDaten(Guid.Empty.ToString());

                // The first load keeps the fetched table itself. Later loads Merge into it, which
                // only adds or updates rows, so rows missing from the new result stay cached.
                if (dtBenutzereinstellungenWeb == null)
                    dtBenutzereinstellungenWeb = dtTempBenutzereinstellungenWeb;
                else
                    dtBenutzereinstellungenWeb.Merge(dtTempBenutzereinstellungenWeb);

                if (dtBenutzereinstellungenWebDefault == null)
                    dtBenutzereinstellungenWebDefault = dtTempBenutzereinstellungenWebDefault;
                else
                    dtBenutzereinstellungenWebDefault.Merge(dtTempBenutzereinstellungenWebDefault);

                return true;
            }
            catch (Exception ex)
            {
                // On failure, false is returned. If nothing was loaded yet, the user table stays
                // null, so the next hasData call tries the load again.
                System.Diagnostics.Debug.WriteLine("Errr Loading User Settings");
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
            return false;
        }
        /// <summary>
        /// proofs data if exists
        /// </summary>
        public bool hasData()
        {
            // Loads only on first use. Once the table exists, hasData returns true without
            // reloading.
            if (this.dtBenutzereinstellungenWeb == null)
                return refresh();
            return this.dtBenutzereinstellungenWeb != null;
        }
        /// <summary>
        /// Saves Data in Grid
        /// </summary>
        public void Save(string controlID, Guid fk_PageZuContext)
        {
            // Passing false means a layout that exists only as a default row is never written
            // through Save.
            if (hasData())
            {
                DataRow dr = GetRow(controlID, fk_PageZuContext, false);
                if (dr != null)
                    Update(dr);
            }
        }
        /// <summary>
        /// Deletes Data in Grid
        /// </summary>
        public void Delete(string controlID, Guid fk_PageZuContext)
        {
            // Removes only the user's own row, so afterwards the indexer falls back to the default
            // row if there is one.
            DataRow dr = GetRow(controlID, fk_PageZuContext, false);
            if (dr != null)
            {
                dr.Delete();
                Update(dr);
            }
        }
        /// <summary>
        /// Saves or deletes in DB
        /// </summary>
        /// <param name="dr"></param>
        public void Update(DataRow dr)
        {
            if (dr != null)
            {
                try
                {
                    // The row state is settled before the transaction starts, so the data access
                    // Update sees the row as a pending change.
                    if (dr.RowState == DataRowState.Unchanged)
                    {
                        dr.BeginEdit();
                        dr.EndEdit();
                    }
                    // The transaction covers just this one-row write. Any failure rolls it back
                    // and rethrows, which also skips the refresh below.
                    BeginnTran();

                    this.getDataAccessObject(DAO_BenutzereinstellungenWeb).Update(new[] { dr });
                    CommitTran();
                }
                catch
                {
                    RollBackTran();
                    throw;
                }
            }
            // Runs after a successful write, or when dr is null, and merges fresh data from both
            // loads into the cached tables.
            refresh();
        }
        /// <summary>
        /// Deletes Data in Grid
        /// </summary>
        public void DeleteDefault(string controlID, Guid fk_PageZuContext)
        {
            // Acts on the shared default row, so it changes the layout used by every user who has
            // no row of their own.
            DataRow dr = GetRowDefault(controlID, fk_PageZuContext);
            if (dr != null)
            {
                dr.Delete();
                UpdateDefault(dr);
            }
        }
        /// <summary>
        /// Saves or deletes in DB
        /// </summary>
        /// <param name="dr"></param>
        public void UpdateDefault(DataRow dr)
        {
            if (dr != null)
            {
                try
                {
                    // Same order as Update, but the write goes through the type named by
                    // DAO_BenutzereinstellungenWebDefault.
                    if (dr.RowState == DataRowState.Unchanged)
                    {
                        dr.BeginEdit();
                        dr.EndEdit();
                    }
                    BeginnTran();

                    this.getDataAccessObject(DAO_BenutzereinstellungenWebDefault).Update(new[] { dr });
                    CommitTran();
                }
                catch
                {
                    RollBackTran();
                    throw;
                }
            }
            refresh();
        }
        /// <summary>
        /// returns rows 
        /// first try returns UserData
        /// second try takes Default Data
        /// </summary>
        /// <param name="id"></param>
        public DataRow GetRow(string id, Guid fk_PageZucontext,bool searchDefaultRow = true)
        {
            DataRow dr = null;
            // The filter is built as text. Single quotes are doubled, so an id a'b is matched as
            // 'a''b', and a null id matches an empty ID. If several rows match, only the first is
            // used.
            DataRow[] drN = dtBenutzereinstellungenWeb.Select(string.Format("{0} = '{1}' and {2} = '{3}'", ID, (id ?? string.Empty).Replace("'", "''"), FK_PC, fk_PageZucontext));
            if (drN.Length > 0)
                dr = drN[0];
            else if (searchDefaultRow)
                dr = GetRowDefault(id, fk_PageZucontext);
            return dr;
        }
        /// <summary>
        /// Default Data
        /// </summary>
        /// <param name="id"></param>
        public DataRow GetRowDefault(string id, Guid fk_PageZucontext)
        {
            DataRow dr = null;
            // Same filter on the default table; returns null when nothing matches.
            DataRow[] drN = dtBenutzereinstellungenWebDefault.Select(string.Format("{0} = '{1}' and {2} = '{3}'", ID, (id ?? string.Empty).Replace("'", "''"), FK_PC, fk_PageZucontext));

            if (drN.Length > 0)
                dr = drN[0];

            return dr;
        }
        #endregion Methods
        #region helper Methods <= ND (Nice Design)
        /// <summary>
        /// The XML_ names are the short element and attribute names in the stored XML. The other
        /// names are columns of the table built by readGridData.
        /// </summary>
        public struct ND
        {
            public const string XML_Root        = "ND";
            public const string XML_LNG_OBJEKT  = "lng";
            public const string XML_VISIBLE     = "v";
            public const string XML_REIHUNG     = "i";
            public const string XML_WIDTH       = "w";
            public const string XML_LOCKED      = "lc";
            public const string XML_TITLE       = "t";

            public const string PK              = "PK";
            public const string COL_NAME        = "ColumnName";
            public const string BEZ             = "Bezeichnung";
            public const string VISIBLE         = "isVisible";
            public const string REIHUNG         = "Reihung";
            public const string WIDTH           = "Breite";
            public const string LOCKED          = "Locked";
        }

        /// <summary>
        /// gridRowNumber keeps the caller's value when the attribute is absent, but TryParse sets
        /// it to 0 when the attribute is present and not a number. noFixedHeader is true only for
        /// the exact text "1".
        /// </summary>
        public DataTable readGridData(string controlID, Guid fkPageZuContext, out bool noFixedHeader, ref int gridRowNumber)
        {
            DataTable dt = new DataTable(OBJEKT);
            noFixedHeader = false;
            DataColumn dcPK = new DataColumn(ND.PK, typeof(Guid));
            dt.Columns.Add(dcPK);
            // PK gets a fresh Guid per row only so the table has a key; it is never written to the
            // XML.
            dt.PrimaryKey = new DataColumn[] { dcPK };
            dcPK = new DataColumn(ND.COL_NAME, typeof(string));
            dt.Columns.Add(dcPK);
            dcPK = new DataColumn(ND.VISIBLE, typeof(bool));
            dt.Columns.Add(dcPK);
            dcPK = new DataColumn(ND.BEZ, typeof(string));
            dt.Columns.Add(dcPK);
            dcPK = new DataColumn(ND.WIDTH, typeof(int));
            dt.Columns.Add(dcPK);
            dcPK = new DataColumn(ND.REIHUNG, typeof(int));
            dt.Columns.Add(dcPK);
            dt.Columns.Add(new DataColumn(ND.LOCKED, typeof(bool)));

            // Goes through the indexer, so a default layout is used when the user has none.
            string setting = this[controlID, fkPageZuContext];
            if (!string.IsNullOrEmpty(setting))
            {
                XmlDocument doc = new XmlDocument();
                // Malformed XML makes LoadXml throw, and nothing here catches it.
                doc.LoadXml(setting);
                XmlElement root = doc.DocumentElement;
                DataView dv;
                string langObject;
                DataRow[] visibleRows;
                if (root != null)
                {
                    if (root.HasAttribute("noFixedHeader"))
                        noFixedHeader = root.GetAttribute("noFixedHeader") == "1";
                    if (root.HasAttribute("GridRowNumber"))
                        Int32.TryParse(root.GetAttribute("GridRowNumber"), out gridRowNumber);
                    // Each child element's name becomes the column name. For example, <Name
                    // v="True" i="2" w="120" t="Kunde"/> gives ColumnName Name, isVisible true,
                    // Breite 120 and Reihung 2. A missing or non-numeric w or i becomes 0, while a
                    // missing v gives an empty string that Convert.ToBoolean rejects.
                    foreach (XmlElement colnode in root.ChildNodes)
                    {
                        int iReihung;
                        int iWidth;
                        dt.Rows.Add(
                            Guid.NewGuid(),  // Guid
                            colnode.Name, // Column-Name
                            Convert.ToBoolean(colnode.GetAttribute(ND.XML_VISIBLE)), // isvisible
                            Convert.ToString(colnode.GetAttribute(ND.XML_TITLE)), // Bezeichnung
                            Int32.TryParse(colnode.GetAttribute(ND.XML_WIDTH), out iWidth) ? iWidth : 0, // Breite
                            Int32.TryParse(colnode.GetAttribute(ND.XML_REIHUNG), out iReihung) ? iReihung : 0, // Reihung
                            colnode.HasAttribute(ND.XML_LOCKED) ? Convert.ToBoolean(colnode.GetAttribute(ND.XML_LOCKED)) : false // locked Column
                            );

                    }
                }
                dv = dt.DefaultView;
                // RowFilter is empty here, so Select returns every row in Reihung order. The loops
                // below renumber them from 1: stored orders 5, 2, 9 become 2, 1, 3.
                dv.Sort = ND.REIHUNG;
                langObject = root.GetAttribute (ND.XML_LNG_OBJEKT);
                visibleRows = dt.Select(dv.RowFilter, dv.Sort);
                if (!string.IsNullOrEmpty(langObject))
                {
                    // lng lists localization object names separated by semicolons. The first name
                    // returned by TryGet becomes the base, and each later one is merged into it.
                    // The raw string is kept in ExtendedProperties so that saveGridData writes it
                    // back.
                    string[] langObjects = langObject.Split(new Char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    dt.ExtendedProperties[ND.XML_LNG_OBJEKT] = langObject;
                    ILocObjectStore objs = LocObjectStoreProvider.Instance;
                    ILocObject loc = null;
                    for (int tcCntr = 0; tcCntr < langObjects.Length; tcCntr++)
                    {
                        if (loc == null)
                            loc = objs.TryGet(langObjects[tcCntr]);
                        else
                        {
                            ILocObject cntrLoc = objs.TryGet(langObjects[tcCntr]);
                            loc.MergeTranslation(cntrLoc);
                        }
                    }
                    for (int cnt = 0; cnt < visibleRows.Length; cnt++)
                    {
                        DataRow dr = visibleRows[cnt];
                        visibleRows[cnt][ND.REIHUNG] = cnt + 1;
                        string column = visibleRows[cnt][ND.COL_NAME].ToString();
                        // Lookup order is "controlID.column", then the plain column name. Failing
                        // both, a name with '_' at index 2 is tried without its first three
                        // characters, so "ab_Name" tries "Name". That last lookup only sets the
                        // title and never hides the row.
                        ILocAttribute attribute = loc.TryGet(controlID+"."+column);
                        if (attribute == null) attribute = loc.TryGet(column);
                        if (attribute != null)
                        {

                            visibleRows[cnt][ND.BEZ] = attribute.Text;
                            // A row hidden by its localization is deleted after it has already
                            // been numbered. With three rows and the second hidden, the remaining
                            // rows keep 1 and 3.
                            if (!attribute.Visible)
                                visibleRows[cnt].Delete();
                        }
                        else
                        {
                            if (column.Length > 3 && column[2] == '_')
                                if ((attribute = loc.TryGet(column.Substring(3))) != null)
                                    visibleRows[cnt][ND.BEZ] = attribute.Text;
                        }
                    }
                }
                else
                {
                    for (int cnt = 0; cnt < visibleRows.Length; cnt++)
                        visibleRows[cnt][ND.REIHUNG] = cnt + 1;
                }
            }
            // Commits the renumbering and removes the deleted rows, so the caller gets a table
            // with no pending changes.
            dt.AcceptChanges();
            return dt;
        }

        /// <summary>return all Languagestrings = Bezeichnungen </summary>
        /// <param name="lng">Sprache "DB/ENG"</param>
        DataTable getLngTable(string lng)
        {
            // Keys the result by Bezeichnung so rows can be found by their text; duplicate
            // Bezeichnung values make setting the key throw.
            DataTable myLng = getDataAccessObject("DataAccessLayerBase.Security, DataAccessLayerBase").GetDaten(lng, "ReadOnly");
            myLng.PrimaryKey = new DataColumn[] { myLng.Columns["Bezeichnung"] };
            return myLng;
        }
        /// <summary>
        /// Sets the Sort of the caller's DefaultView and writes rows in Reihung order. Rows deleted
        /// in the table are not in the view, so they are left out of the XML.
        /// </summary>
        public DataRow saveGridData(DataTable dt, string id, Guid fk_PageZuContext, bool noFixedHeader,int gridRowNumber)
        {
            DataView dv = dt.DefaultView;
            dv.Sort = ND.REIHUNG;
            XmlDocument doc = new XmlDocument();
            XmlElement root;
            doc.AppendChild(root = doc.CreateElement(ND.XML_Root));
            root.Attributes.Append(doc.CreateAttribute(ND.XML_LNG_OBJEKT)).Value = (string)dt.ExtendedProperties[ND.XML_LNG_OBJEKT];
            root.Attributes.Append(doc.CreateAttribute("noFixedHeader")).Value = (noFixedHeader ? "1" : "0");
            // A gridRowNumber of zero or below is stored as "0".
            root.Attributes.Append(doc.CreateAttribute("GridRowNumber")).Value = (gridRowNumber > 0 ? gridRowNumber.ToString() : "0");
            XmlElement child;
            for (int i = 0; i < dv.Count; i++)
            {
                // The column name becomes the element name, so it has to be a valid XML name, or
                // CreateElement throws.
                child = doc.CreateElement((string)dv[i][ND.COL_NAME]);
                // Booleans are written as "True" or "False", which Convert.ToBoolean in
                // readGridData reads back.
                child.Attributes.Append(doc.CreateAttribute(ND.XML_VISIBLE)).Value = Convert.ToString(dv[i][ND.VISIBLE]);
                child.Attributes.Append(doc.CreateAttribute(ND.XML_REIHUNG)).Value = Convert.ToString(dv[i][ND.REIHUNG]);
                child.Attributes.Append(doc.CreateAttribute(ND.XML_WIDTH)).Value = Convert.ToString(dv[i][ND.WIDTH]);
                child.Attributes.Append(doc.CreateAttribute(ND.XML_TITLE)).Value = Convert.ToString(dv[i][ND.BEZ]);
                child.Attributes.Append(doc.CreateAttribute(ND.XML_LOCKED)).Value = Convert.ToString(dv[i][ND.LOCKED]);
                root.AppendChild(child);
            }
            // The XML goes through SetData, so it only reaches the cached row; Save has to be
            // called to write it to the database.
            return SetData(id, fk_PageZuContext, doc.InnerXml);
        }
        #endregion helper Methods <= ND (Nice Design)
    }
}
