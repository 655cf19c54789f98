/*
 * Gives derived data classes one shared toolkit for loading, reshaping and saving data through
 * stored procedures, data access objects and SqlBulkCopy. Every constructor runs IniteCDataLib. It
 * creates the MetaDaten instance behind most queries, lets the virtual GetMetaDaten fill metadata
 * when MetadatenBroker reports none, and copies DsMeta into DsMetaDaten, while the working data of
 * each instance lives in DsDaten. Most lookup tables come back named with a "hil" prefix, often
 * with a placeholder or "all" row at index 0 built from the cached subtype tables DtSTAll and
 * DtSTartAll. State that must outlive one object sits in static fields on the desktop and in the
 * session Ticket in a web app, chosen by ApplicationSettings.IsWebApp. A small auto-clear protocol
 * records when data was last really loaded, and rights and texts are read from LocObjectStore.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Midetec.eCDal;
using IBusinessLayerBase;
using IDataAccessLayerBase;
using Midetec.eCLib.ProzedurAdapter;
using System.Runtime.CompilerServices;
using Midetec.Core;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using Midetec.Core.Data;
using DataAccessLayerBase;
using DocumentManagerBase;

namespace Midetec.eCLib {

    /// <summary>
    /// Diese Klasse stellt die Datenzugriffe auf die Datenbank für die Desktop-, Web- und Mobil-Apps
    /// zur Verfügung.
    /// </summary>
    public abstract class eCDataLib : ECertBaseObject
    {

        /// <summary>
        /// Leere Guid
        /// </summary>
        public readonly string LeerGuid = "00000000-0000-0000-0000-000000000000";

        /// <summary>
        /// Every constructor creates this through IniteCDataLib, and GetHilfsDatenLeer creates it
        /// again if it is still null. All ExecuteProcedur, ExecuteProcedurNonQuery,
        /// ExecuteProcedurScalar and ExecuteCommand wrappers, and most Get lookup helpers, call
        /// into it.
        /// </summary>
        private MetaDaten md;

        /// <summary>
        /// Wird bei Info-Meldungen der Datenbankverbindung ausgelöst
        /// </summary>
        public EventHandler<SqlInfoMessageEventArgs> InfoMessage;

        /// <summary>
        /// Holds the name ADO.NET gives a freshly constructed DataSet, NewDataSet. The DsDaten and
        /// DsMetaDaten getters compare against it to tell an unnamed DataSet from one a caller has
        /// named, and they rename only the unnamed one.
        /// </summary>
        private string EmptyDatasSetName = new DataSet().DataSetName;
        /// <summary>
        /// Name of the data access object that both GetFileManagerFormToST overloads load. The two
        /// overloads differ only in whether a form key is passed to GetDaten.
        /// </summary>
        private string FILEMANAGERFORMTOSTDENORM = "FileManagerFormToSTDenorm";

        #region "Client-/Server-Session"

        /// <summary>
        /// Tabellen, die beim BindigSource.()-Event geleert werden sollen (damit diese beim ClientSessionTimeout
        /// wegen des Leeren-Status auch wirklich angezeigt werden).
        /// </summary>
        public String[] AutoClearDataTables = null;

        /// <summary>
        /// Start mit verwalten der Report-Varianten
        /// </summary>
        public bool UseReportverwaltungNeu
        {
            get
            {
                // Goes through the generic LoadEinstellung, which converts the stored text with
                // Convert.ChangeType. A stored "True" or "true" yields true. A missing, empty or
                // unparsable value falls back to false; for example, "ja" makes ChangeType throw
                // and the catch returns false.
                return LoadEinstellung<bool>("UseReportverwaltungNeu", false);
            }
        }

        /// <summary>
        /// Datum wann zuletzt die Tabellen über die TableAdapter bzw von ASP.NET aus über ObjectDataSource die Daten geladen bzw gebunden wurden
        /// </summary>
        public DateTime? AutoClearLastFillOrBindingExecuted { get; private set; }

        /// <summary>
        ///  Setzt den Autoclear<br />
        ///  1. Bei WinForms wird der Wert immer gesetzt<br />
        ///  2. Bei ASP.NET wird der Wert nur gesetzt wenn das Flag nicht zuvor AutoClearDataIsInvalid gesetzt wurde<br />
        /// </summary>
        /// <param name="dataLoaded"></param>
        public void SetAutoClearLastFillOrBindingExecuted(bool dataLoaded = false)
        {
            // The two branches separate a real load from a mere rebinding. With dataLoaded true
            // the timestamp is renewed and the invalid flag is cleared; with false the timestamp
            // is renewed only while the flag is clear. Trace: DoAutoClearDataTable empties a table
            // and sets the flag. A later rebinding calls this with false and leaves the old
            // timestamp. Only an addDsTable in a web app, which passes true, both stamps and
            // clears the flag.
            if (dataLoaded)
            {
                AutoClearLastFillOrBindingExecuted = DateTime.Now;
                AutoClearDataIsInvalid = false;
            }
            else if (!AutoClearDataIsInvalid)
            {
                AutoClearLastFillOrBindingExecuted = DateTime.Now;
            }
        }

        /// <summary>
        /// Flag das besagt, dass die Daten im Autoclear ungültig sind, d.h. kurz vor SessionTimeout zurückgesetzt wurden.
        /// Wird gesetzt wenn AutoClearTables auserhalb von  AutoClear zurückgesetzt wurde, und unterbindet dann ein erneutes setzen von AutoClearLastFillOrBindingExecuted, damit es nicht zu fehlerhaften AutoClears kommt.
        /// </summary>
        public bool AutoClearDataIsInvalid { get; private set; }

        /// <summary>
        /// Leert die Auto-Clear-Tabellen und setzt das Invalid-Flag
        /// </summary>
        public void DoAutoClearDataTable()
        {
            // Needs both AutoClearDataTables and DsDaten; if either is null nothing happens.
            // Listed names that are not present in DsDaten are skipped silently. Clear removes the
            // rows but keeps the table and its schema, so bound controls stay attached and show an
            // empty table. The invalid flag is raised only when at least one listed table was
            // found and cleared.
            if (AutoClearDataTables != null && DsDaten != null)
            {
                foreach (String tableName in AutoClearDataTables)
                {
                    if (DsDaten.Tables.Contains(tableName))
                    {
                        DsDaten.Tables[tableName].Clear();
                        AutoClearDataIsInvalid = true;
                    }
                }
            }
        }


        #endregion

        #region IsUserKontrollstellenAdminRolle
        /// <summary>
        /// Lazy cache for IsUserKontrollstellenAdminRolle. The Set flag is raised only once a
        /// Ticket exists; until then the getter returns false and retries on the next read. Once
        /// set, the value is kept for the lifetime of this object.
        /// </summary>
        bool _isUserKontrollstellenAdminRolleSet = false;
        bool _isUserKontrollstellenAdminRolle = false;
        public bool IsUserKontrollstellenAdminRolle
        {
            get
            {
                if (!_isUserKontrollstellenAdminRolleSet)
                {
                    // The stored value is read from User.IsUserKontrollstellenAdminRolle; the
                    // Ticket only decides whether the cache may be filled yet.
                    IBusinessLayerBase.Authentication.ITicket ticket = BusinessLayerBase.BusinessBaseObject.Ticket;
                    if (ticket != null)
                    {
                        IBusinessLayerBase.Authentication.IUser user = ticket.User;
                        _isUserKontrollstellenAdminRolle = Midetec.eCLib.User.IsUserKontrollstellenAdminRolle;
                        _isUserKontrollstellenAdminRolleSet = true;
                    }
                }

                return _isUserKontrollstellenAdminRolle;
            }
        }
        #endregion

        #region Konstruktoren

        /// <summary>
        /// Each constructor runs the base constructor first and then IniteCDataLib. So
        /// GetMetaDaten, when it is called there, runs before the body of any derived constructor
        /// and sees only derived fields already set by field initializers.
        /// </summary>
        protected eCDataLib()
        {
            IniteCDataLib();
        }

        protected eCDataLib(string objectName) : base(objectName)
        {
            IniteCDataLib();
        }

        protected eCDataLib(string[] objectName) : base(objectName)
        {
            IniteCDataLib();
        }

        /// <summary>
        /// Initialisiert die MetaDaten und die Werkzeuge
        /// </summary>
        protected void IniteCDataLib()
        {
            // md is created first so that GetMetaDaten, which may run next, can already use the
            // lookup helpers that call md.
            if (md == null)
                md = new MetaDaten(ApplicationSettings.IsWebApp);

            // MetadatenBroker is asked, using this.ToString() (the full type name unless
            // overridden), whether metadata is already present. GetMetaDaten runs only when the
            // broker answers false.
            if (!MetadatenBroker.CheckMetadaten(this.ToString()))
                GetMetaDaten();

            // In a web app the DsMeta getter itself already replaces DsMetaDaten with the DataSet
            // held in the Ticket. On the desktop it returns the virtual _DsMeta, which is null
            // unless a derived class overrides it; in that case DsMetaDaten keeps its current
            // value.
            if (DsMeta != null)
                DsMetaDaten = DsMeta;

            // TB is assigned only after GetMetaDaten has run, so an override of GetMetaDaten that
            // is called during construction still sees TB as null. Each call of IniteCDataLib
            // replaces TB with a new instance.
            TB = new IBusinessLayerBase.Werkzeuge.Werkzeuge();
        }

        /// <summary>
        /// DataSet mit den Daten
        /// </summary>
        public DataSet DsDaten
        {
            get
            {
                // Renaming happens on read: an unnamed DataSet becomes "DsDaten", a named one
                // keeps its name, and null is returned unchanged. The setter stores the value
                // without renaming it.
                if (base.Daten != null && base.Daten.DataSetName == EmptyDatasSetName)
                    base.Daten.DataSetName = "DsDaten";
                return base.Daten;
            }
            set
            {
                base.Daten = value;
            }
        }

        /// <summary>
        /// DataSet mit den MetaDaten
        /// </summary>
        public DataSet DsMetaDaten
        {
            get
            {
                // Same renaming rule as DsDaten, with "DsMetaDaten" as the name; reading the
                // property is what triggers the rename.
                if (base.MetaDaten != null && base.MetaDaten.DataSetName == EmptyDatasSetName)
                    base.MetaDaten.DataSetName = "DsMetaDaten";
                return base.MetaDaten;
            }
            set
            {
                base.MetaDaten = value;
            }
        }

        /// <summary>
        /// Werkzeuge
        /// </summary>
        public IBusinessLayerBase.Werkzeuge.Werkzeuge TB { get; private set; }

        #endregion

        #region Rechte

        public ControlRights GetControlRights(Control control)
        {
            return GetControlRights(control, string.Empty);
        }

        public bool CheckDatenRollenEnabled(DatenKontextEnum dataContext)
        {
            // The context is sent as its numeric value in text; for example, a member with value 3
            // is sent as "3". Enabled is read only when exactly one row comes back, so zero rows
            // or several rows both give false.
            IDataAccessLayerBase.IDataAccessObject objectDatenRollen = getDataAccessObject("GetDatenRollenEnabled");
            DataTable dt = objectDatenRollen.GetDaten(Convert.ToInt32(dataContext).ToString());

            if (dt.Rows.Count == 1)
                return dt.Rows[0].Field<bool>("Enabled");
            else
                return false;
        }

        public Dictionary<Guid, DatenKontext> GetDatenRollen(DatenKontextEnum dataContext)
        {
            // Builds one DatenKontext per returned row, keyed by FK_Objekt. Field<T> with a
            // non-nullable type throws on DBNull, so every non-string column listed must be
            // filled. Dictionary.Add throws ArgumentException if two rows share an FK_Objekt.
            var datenRollen = new Dictionary<Guid, DatenKontext>();
            IDataAccessLayerBase.IDataAccessObject objectDatenRollen = getDataAccessObject("GetDatenrollen");
            DataTable dt = objectDatenRollen.GetDaten(Convert.ToInt32(dataContext).ToString());

            foreach (DataRow row in dt.Rows)
            {
                var kontext = new DatenKontext
                {
                    DatenKontextValue = dataContext,
                    FK_DatenKontext = row.Field<int>("FK_DatenKontext"),
                    FK_ST = row.Field<int>("FK_ST"),
                    DatenKontextName = row.Field<string>("Bezeichnung"),
                    FK_Objekt = row.Field<Guid>("FK_Objekt"),
                    ReadOnly = row.Field<bool>("ReadOnly"),
                    Editable = row.Field<bool>("Editable"),
                    Visible = row.Field<bool>("Visible"),
                    Upload = row.Field<bool>("Upload"),
                    OpenPerson = row.Field<bool>("OpenPerson"),
                    Delete = row.Field<bool>("Delete")
                };
                datenRollen.Add(kontext.FK_Objekt, kontext);
            }
            return datenRollen;
        }

        public Dictionary<int, DatenKontext> GetDatenRollenInt(DatenKontextEnum dataContext)
        {
            // Reads the same GetDatenrollen data and builds the same objects as GetDatenRollen.
            // Only the key differs: here it is FK_ST, so two rows with the same FK_ST make Add
            // throw.
            var datenRollen = new Dictionary<int, DatenKontext>();
            IDataAccessLayerBase.IDataAccessObject objectDatenRollen = getDataAccessObject("GetDatenrollen");
            DataTable dt = objectDatenRollen.GetDaten(Convert.ToInt32(dataContext).ToString());

            foreach (DataRow row in dt.Rows)
            {
                var kontext = new DatenKontext
                {
                    DatenKontextValue = dataContext,
                    FK_DatenKontext = row.Field<int>("FK_DatenKontext"),
                    FK_ST = row.Field<int>("FK_ST"),
                    DatenKontextName = row.Field<string>("Bezeichnung"),
                    FK_Objekt = row.Field<Guid>("FK_Objekt"),
                    ReadOnly = row.Field<bool>("ReadOnly"),
                    Editable = row.Field<bool>("Editable"),
                    Visible = row.Field<bool>("Visible"),
                    Upload = row.Field<bool>("Upload"),
                    OpenPerson = row.Field<bool>("OpenPerson"),
                    Delete = row.Field<bool>("Delete")
                };
                datenRollen.Add(kontext.FK_ST, kontext);
            }
            return datenRollen;
        }

        public ControlRights GetControlRights(Control control, string AddTableTag)
        {
            UINameDecoder decoder = new UINameDecoder(control);
            // The rights table name is "lng" + the decoded table + the tag. For example, a control
            // whose decoded table is Person, with AddTableTag "Edit", reads "lngPersonEdit". A
            // null tag adds nothing, because string concatenation treats null as empty.
            string tableName = "lng" + decoder.Table + Convert.ToString(AddTableTag);
            return new ControlRights(LocObjectStore, tableName, control, null);
        }

        public ControlRights GetControlRights(string MetaDatenTabelle, Control control)
        {
            // The prefix test is case-sensitive: "Person" becomes "lngPerson", "lngPerson" stays
            // as it is, and "LngPerson" would become "lngLngPerson".
            if (!MetaDatenTabelle.StartsWith("lng"))
                MetaDatenTabelle = "lng" + MetaDatenTabelle;
            return new ControlRights(LocObjectStore, MetaDatenTabelle, control, null);
        }

        public ControlRights GetControlRights(string MetaDatenTabelle, string ControlName)
        {
            // Unlike the overloads around it, this one adds no "lng" prefix, so the caller must
            // pass the full rights table name.
            return new ControlRights(LocObjectStore, MetaDatenTabelle, ControlName, null);
        }

        public ControlRights GetControlRights(string MetaDatenTabelle, string ControlName, bool BuildName)
        {
            if (!MetaDatenTabelle.StartsWith("lng"))
                MetaDatenTabelle = "lng" + MetaDatenTabelle;
            return new ControlRights(LocObjectStore, MetaDatenTabelle, ControlName, BuildName, null);
        }

        /// <summary>
        /// The Modus overloads mirror GetControlRights one for one. They differ only in passing
        /// modus instead of null as the last ControlRights argument.
        /// </summary>
        public ControlRights GetControlRightsModus(Control control, string modus)
        {
            return GetControlRightsModus(control, string.Empty, modus);
        }

        public ControlRights GetControlRightsModus(Control control, string AddTableTag, string modus)
        {
            UINameDecoder decoder = new UINameDecoder(control);
            string tableName = "lng" + decoder.Table + Convert.ToString(AddTableTag);
            return new ControlRights(LocObjectStore, tableName, control, modus);
        }

        public ControlRights GetControlRightsModus(string MetaDatenTabelle, Control control, string modus)
        {
            if (!MetaDatenTabelle.StartsWith("lng"))
                MetaDatenTabelle = "lng" + MetaDatenTabelle;
            return new ControlRights(LocObjectStore, MetaDatenTabelle, control, modus);
        }

        public ControlRights GetControlRightsModus(string MetaDatenTabelle, string ControlName, string modus)
        {
            // As in GetControlRights(string, string), the name is passed through without adding
            // the "lng" prefix.
            return new ControlRights(LocObjectStore, MetaDatenTabelle, ControlName, modus);
        }

        public ControlRights GetControlRightsModus(string MetaDatenTabelle, string ControlName, bool BuildName, string modus)
        {
            if (!MetaDatenTabelle.StartsWith("lng"))
                MetaDatenTabelle = "lng" + MetaDatenTabelle;
            return new ControlRights(LocObjectStore, MetaDatenTabelle, ControlName, BuildName, modus);
        }

        #endregion

        #region Allgemeine Datenzugriffe

        /// <summary>
        /// Sendet eine Denormalisierungs-Anforderung für die übergebene Entität
        /// </summary>
        public void DenormRequest(string entityName, object[] values = null, string options = null)
        {
            // Keys are sent as one string joined with ";" from each value's ToString; for example,
            // { 12, "A7" } becomes "12;A7". A null or empty array sends DBNull instead. A null
            // element in values makes v.ToString() throw before the procedure is called. The
            // request carries the current User.PK_Person.
            ProzedurParameter[] param = new ProzedurParameter[]
            {
                new ProzedurParameter("@Entity", entityName),
                new ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person),
                new ProzedurParameter("@Keys", (values == null || values.Length == 0) ? (object)DBNull.Value : string.Join(";", values.Select(v => v.ToString()).ToArray())),
                new ProzedurParameter("@Options", options)
            };
            // Passes a timeout argument of 300 rather than the 30 that the ExecuteProcedur
            // wrappers use. The returned count is discarded.
            ExecuteProcedurNonQuery("eCert_DenormSendRequest", param, 300);
        }

        public DataRowView SelectDataRowView(string pk, string table)
        {
            // Sets RowFilter on the table's shared DefaultView, so the filter stays in place
            // afterwards and every control bound to that view sees only the matching row. The key
            // is the table's first column, compared as a quoted literal: with pk "42" and first
            // column ID the filter reads ID = '42'. Returns the first match or null. A table name
            // missing from DsDaten makes the indexer return null and the call throw.
            DsDaten.Tables[table].DefaultView.RowFilter = DsDaten.Tables[table].Columns[0].ColumnName + " = '" + pk + "'";
            return DsDaten.Tables[table].DefaultView.Count > 0 ? DsDaten.Tables[table].DefaultView[0] : null;
        }

        public string GetFK_Person(string pk, SystemGruppenEnum fk_gruppe)
        {
            // The string key is converted by TB.toGuid and handed to the Guid overload. That
            // overload passes the key on as text, together with the group's integer value.
            return GetFK_Person(TB.toGuid(pk), fk_gruppe);
        }

        public string GetFK_Person(Guid PK, SystemGruppenEnum fk_gruppe)
        {
            return md.GetFK_Person(PK.ToString(), (int)fk_gruppe);
        }

        internal DataTable ObjectHelper(string objectname)
        {
            // Loads all rows of the named data access object without parameters and names the
            // result "hil" + objectname, matching the other lookup tables.
            IDataAccessLayerBase.IDataAccessObject objectHelper = getDataAccessObject(objectname);
            DataTable dt = objectHelper.GetDaten();
            dt.TableName = "hil" + objectname;
            return dt;
        }

        public Guid GetFK_Person(string pk, TabelleEnum FromTable)
        {
            return GetFK_Person(TB.toGuid(pk), FromTable);
        }

        public Guid GetFK_Person(Guid PK, TabelleEnum FromTable)
        {
            Guid fkPerson = Guid.Empty;
            // The data access object name is built from the enum member name; for example,
            // TabelleEnum.Mitarbeiter loads "GetPersonFromMitarbeiter" with PK as text. The result
            // is Guid.Empty unless exactly one row comes back. The table is disposed after
            // reading.
            using (DataTable dt = getDataAccessObject(string.Format("GetPersonFrom{0}", FromTable)).GetDaten(PK.ToString()))
            {
                if (dt != null && dt.Rows.Count == 1)
                    fkPerson = (Guid)dt.Rows[0]["PK_Person"];
            }
            return fkPerson;
        }

        public bool CheckTableData(string primaryKeyCol, string primaryKey, string tabellenName, string whereKlausel, int FK_Client = -1)
        {
            // A new Dal is created for each call and all arguments are passed through; FK_Client
            // defaults to -1 when omitted.
            Dal dal = new Dal();
            bool exists = dal.CheckTableData(primaryKeyCol, primaryKey, tabellenName, whereKlausel, FK_Client);
            return exists;
        }

        public DataSet GetNextNr(string Tabelle, string NrSpalte, string pk_ColumnName = null, int FK_Client = -1)
        {
            DataSet ds;
            // Any exception from Dal.GetNextNr is swallowed and an empty DataSet is returned.
            // Callers therefore have to check for missing tables rather than catch errors.
            try
            {
                Dal dal = new Dal();
                ds = dal.GetNextNr(Tabelle, NrSpalte, pk_ColumnName, FK_Client);
            }
            catch
            {
                ds = new DataSet();
            }
            return ds;
        }

        /// <summary>
        /// Liest eine Systemeinstellung, leere Werte werden als null zurückgegeben
        /// </summary>
        public string LoadEinstellung(string name)
        {
            // An empty stored value is turned into null, so the overload with a fallback treats
            // empty and absent settings alike.
            string value = EinstellungenProModul.SysEinstellungen[name];
            if (value == string.Empty)
                value = null;
            return value;
        }

        public string getRessourceString(string objectName, string ressourceName, string fault)
        {
            // Looks up "Resources." + ressourceName in the named localization object. fault is
            // returned when that key is missing or when its Text is null or empty.
            string text = fault;
            IBusinessLayerBase.ILocObject locObject = LocObjectStore[objectName];
            if (locObject.Contains("Resources." + ressourceName))
            {
                if (!string.IsNullOrEmpty(locObject["Resources." + ressourceName].Text))
                    text = locObject["Resources." + ressourceName].Text;
            }
            return text;
        }

        public T LoadEinstellung<T>(string name, T notFoundRetValue)
        {
            try
            {
                // The fallback is first turned into text and then converted back, so found and
                // missing values take the same path. Example with T=int and notFoundRetValue 5:
                // stored "12" gives 12; a missing value gives "5" and so 5; stored "x" throws in
                // ChangeType and the catch returns 5. A null notFoundRetValue throws on ToString
                // inside the try, and the catch returns null.
                return (T)Convert.ChangeType(LoadEinstellung(name, notFoundRetValue.ToString()), typeof(T));
            }
            catch
            {
                return notFoundRetValue;
            }
        }

        public string LoadEinstellung(string name, string notFoundRetValue)
        {
            return LoadEinstellung(name) ?? notFoundRetValue;
        }

        public void GetTableDsDaten(string table, GetTableEnum getTableEnum, params string[] parmeter)
        {
            // ClearDataSet empties every table but keeps them in DsDaten. ClearTable removes the
            // named table altogether, so later lookups by that name return null. MergeTable leaves
            // DsDaten as it is.
            switch (getTableEnum)
            {
                case GetTableEnum.ClearDataSet:
                    DsDaten.Clear();
                    break;
                case GetTableEnum.ClearTable:
                    if (DsDaten.Tables.Contains(table))
                        DsDaten.Tables.Remove(table);
                    break;
                case GetTableEnum.MergeTable:
                    break;
            }
        }

        public BusinessLayerBase.PA.DataAccessProzedurAdapter getProzedurAdapter(ProzedurAdapterModul modul, ProzedurAdapterKategorie kategorie, ProzedurAdapterAuspraegung auspraegung = ProzedurAdapterAuspraegung.Standard)
        {
            return ProzedurAdapterBuilder.GetProzedurAdapter(modul, kategorie, auspraegung);
        }

        public DataTable addDsTable(string dataAccesObject, params string[] parmeter)
        {
            // Uses the data access object name as the table name. keepObject is !IsWebApp, so the
            // object is kept on the desktop but not in a web app.
            return addDsTable(dataAccesObject, dataAccesObject, !ApplicationSettings.IsWebApp, parmeter);
        }

        public DataTable addDsTable(string dataAccesObject, string tableName, bool keepObject, params string[] parmeter)
        {
            return addDsTable(dataAccesObject, tableName, keepObject, false, parmeter);
        }

        public DataTable addDsTable(string dataAccesObject, string tableName, bool keepObject, bool keepData, params string[] parmeter)
        {
            // When tableName is empty or equal to the object name, the plain GetDaten is used;
            // otherwise the table name goes along as the second GetDaten argument. keepData is
            // forwarded and autoSetPK is fixed to false.
            if (string.IsNullOrEmpty(tableName) || dataAccesObject == tableName)
                return addDsTable(getDataAccessObject(dataAccesObject).GetDaten(parmeter), keepObject, keepData, false);
            else
                return addDsTable(getDataAccessObject(dataAccesObject).GetDaten(parmeter, tableName), keepObject, keepData, false);
        }

        public DataTable addDsTable(DataTable neu)
        {
            return addDsTable(neu, !ApplicationSettings.IsWebApp, false, false);
        }

        public DataTable addDsTable(DataTable neu, bool keepObject, bool keepData, bool autoSetPK = false)
        {
            // The actual merge into DsDaten is done by DataSetExtentions.addDsTable. In a web app
            // that uses auto-clear, every table added here counts as a real load: the timestamp is
            // renewed and AutoClearDataIsInvalid is reset. On the desktop this method leaves the
            // auto-clear state alone.
            DataTable dt = DataSetExtentions.addDsTable(DsDaten, neu, keepObject, keepData, autoSetPK);
            if (ApplicationSettings.IsWebApp && AutoClearDataTables != null)
                SetAutoClearLastFillOrBindingExecuted(true);
            return dt;
        }

        public DataTable DtZertauftragZuKunde
        {
            get
            {
                // DataTableCollection returns null for an unknown name, so this stays null until
                // GetZertAuftragZuKunde has added hilZertAuftragZuKunde to DsDaten.
                return DsDaten.Tables["hilZertAuftragZuKunde"];
            }
        }

        public DataTable GetZertAuftragZuKunde(Guid fk_Kunde, bool isnertEmptyRow, bool setExistOnlyFilter = false, bool includeDeaktivated = false)
        {
            return GetZertAuftragZuKunde(fk_Kunde, isnertEmptyRow, setExistOnlyFilter, includeDeaktivated, null);
        }

        public DataTable GetZertAuftragZuKunde(Guid fk_Kunde, bool isnertEmptyRow, bool setExistOnlyFilter, bool includeDeaktivated, Guid? fk_kza)
        {
            // Parameters go to ZertAuftragZuKundeCmb as text, in this order: the customer key, "1"
            // or "0" for includeDeaktivated, the optional key or null, and the web project.
            // keepObject is true and keepData is false.
            DataTable dt = addDsTable("ZertAuftragZuKundeCmb", "hilZertAuftragZuKunde", true, false,
                fk_Kunde.ToString(), includeDeaktivated ? "1" : "0", !fk_kza.HasValue ? null : fk_kza.ToString(), WebApplicationSettings.WebProject);

            // With a placeholder row, the Exist filter also admits PK_ZertAuftrag = Guid.Empty,
            // because InsertRowForNothingSelected sets every Guid column of that row to
            // Guid.Empty. Without that clause, "Exist = 1" would hide the placeholder just added.
            // Without setExistOnlyFilter the DefaultView filter is left as it was.
            if (isnertEmptyRow)
            {
                InsertRowForNothingSelected(dt);
                if (setExistOnlyFilter)
                    dt.DefaultView.RowFilter = string.Format("Exist = 1 or PK_ZertAuftrag = '{0}'", Guid.Empty);
            }
            else if (setExistOnlyFilter)
                dt.DefaultView.RowFilter = "Exist = 1";

            return dt;
        }

        public DataTable RegisterAutoSetPK(DataTable dt)
        {
            return Midetec.Core.Data.DataTableExtensions.RegisterAutoSetPK(dt);
        }

        public void DeleteRows(DataTable dt, string filter)
        {
            // Rows are selected first and deleted afterwards, so the collection is not changed
            // while it is being searched. Delete marks existing rows as Deleted for a later Update
            // and removes rows still in Added state at once; nothing is written to the database
            // here.
            DataRow[] rows = dt.Select(filter);
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i].Delete();
            }
        }

        protected DataTable GetDataTable(string tableName, bool metaDaten = false)
        {
            // Reads base.Daten directly rather than DsDaten, so the DataSet is not renamed.
            // Returns null when the DataSet or the table is missing.
            DataSet ds = base.Daten;
            if (metaDaten)
                ds = DsMetaDaten;

            if (ds == null || !ds.Tables.Contains(tableName))
                return null;
            else
                return ds.Tables[tableName];
        }

        protected DataRow GetDataRow(string tableName, bool metaDaten = false, int rowIndex = 0)
        {
            DataSet ds = base.Daten;
            if (metaDaten)
                ds = DsMetaDaten;

            // rowIndex + 1 > Count rejects indexes past the end; for example, with 3 rows, index 3
            // gives 4 > 3 and returns null. A negative index passes the check and reaches
            // Rows[rowIndex], which throws.
            if (ds == null || !ds.Tables.Contains(tableName))
                return null;
            else if (rowIndex + 1 > ds.Tables[tableName].Rows.Count)
                return null;
            else
                return ds.Tables[tableName].Rows[rowIndex];
        }

        #endregion

        #region Hilfsdaten DataTable


        /// <summary>
        /// DataTable für SubTypes, Subart for all
        /// </summary>
        private static DataTable _dtSTAll = null;

        /// <summary>
        /// DataTable für SubTypeArt, MetaName for all -> BaseSTArtAll
        /// </summary>
        private static DataTable _dtSTartAll = null;

        /// <summary>
        /// Die Hilfsdaten-Tabelle für die SubType-Objekte
        /// </summary>
        public DataTable DtSTAll
        {
            // Where the cache lives depends on the app type. In a web app it is stored per session
            // under the Ticket key "_dtStAll"; on the desktop it is a static field shared by every
            // instance of every derived class. In a web app a null Ticket makes both getter and
            // setter throw.
            get
            {
                if (ApplicationSettings.IsWebApp)
                    return BusinessLayerBase.BusinessBaseObject.Ticket["_dtStAll"] as System.Data.DataTable;
                else
                    return _dtSTAll;

            }
            set
            {
                if (ApplicationSettings.IsWebApp)
                    BusinessLayerBase.BusinessBaseObject.Ticket["_dtStAll"] = value;
                else
                    _dtSTAll = value;
            }
        }

        /// <summary>
        /// Die Hilfsdaten-Tabelle für die SubTypeArt-Objekte
        /// </summary>
        public DataTable DtSTartAll
        {
            // Same storage rule as DtSTAll, under the Ticket key "_dtSTartAll". GetHilfsDatenTable
            // fills both caches together, but it tests only DtSTAll to decide whether to load.
            get
            {
                if (ApplicationSettings.IsWebApp)
                    return BusinessLayerBase.BusinessBaseObject.Ticket["_dtSTartAll"] as System.Data.DataTable;
                else
                    return _dtSTartAll;
            }
            set
            {
                if (ApplicationSettings.IsWebApp)
                    BusinessLayerBase.BusinessBaseObject.Ticket["_dtSTartAll"] = value;
                else
                    _dtSTartAll = value;
            }
        }


        /// <summary>
        /// Löscht die Hilfsdatentabelle so das beim nächsten Aufruf alle Daten neu geholt werden
        /// </summary>
        public static void RefreshHilfsDaten()
        {
            // Static, so on the desktop it acts on the cache shared by every instance. The desktop
            // tables are cleared, disposed and set to null, and in a web app with a Ticket null is
            // written into the session entries. The next GetHilfsDatenTable call that finds
            // DtSTAll null reloads both tables.
            if (_dtSTAll != null)
            {
                _dtSTAll.Clear();
                _dtSTAll.Dispose();
                _dtSTAll = null;
            }

            if (ApplicationSettings.IsWebApp && BusinessLayerBase.BusinessBaseObject.Ticket != null)
                BusinessLayerBase.BusinessBaseObject.Ticket["_dtStAll"] = null;

            if (_dtSTartAll != null)
            {
                _dtSTartAll.Clear();
                _dtSTartAll.Dispose();
                _dtSTartAll = null;
            }

            if (ApplicationSettings.IsWebApp && BusinessLayerBase.BusinessBaseObject.Ticket != null)
                BusinessLayerBase.BusinessBaseObject.Ticket["_dtStartAll"] = null;
        }

        public static void RefreshLocAll()
        {
        }

        #endregion

        #region ProzedurAdapter

        /// <summary>
        /// This static constructor runs once, before the first instance is created or any static
        /// member is used. So the procedure-adapter loader is registered before any derived data
        /// class can load data.
        /// </summary>
        static eCDataLib()
        {
            ApplicationSettings.InitProzedurAdapterSupport(typeof(ECProzedurAdapterDataLoader));
        }

        #endregion


        public static DataTable FilterTableToTable(DataTable dt, string itemfilter, string dtname = null, string itemsort = null)
        {
            // Rows are chosen with DataTable.Select using the filter and sort. CopyToDataTable
            // throws on an empty sequence, hence the Clone branch, which returns an empty table
            // with the same schema. The result is a detached copy named dtname, or the source name
            // when dtname is empty.
            DataRow[] drList = dt.Select(itemfilter, itemsort);

            DataTable dtret;
            if (drList.Length != 0)
                dtret = System.Data.DataTableExtensions.CopyToDataTable(drList);
            else
                dtret = dt.Clone();

            dtret.TableName = string.IsNullOrEmpty(dtname) ? dt.TableName : dtname;

            return dtret;
        }


        /// <summary>
        /// Bereitet den ServicePrintJob auf das Verarbeiten von Reports vor, übergibt die erstellte SQL-Query
        /// und ruft das Stored Procedure zum Drucken des Report in die Datenbank eckla_local auf.
        /// </summary> 
        public void PreparePrintJobObject(string sql, String printJobId)
        {
            // Builds a one-column, one-row table holding sql in PrintSql and hands it to Update of
            // the PreparePrintJobObject data access object. The table is disposed when Update
            // returns.
            using (DataTable sqlPrintJobTable = new DataTable())
            {
                DataColumn col1 = new DataColumn("PrintSql");
                col1.DataType = System.Type.GetType("System.String");
                sqlPrintJobTable.Columns.Add(col1);
                DataRow newSqlRow = sqlPrintJobTable.NewRow();
                newSqlRow[0] = sql;
                sqlPrintJobTable.Rows.Add(newSqlRow);
                sqlPrintJobTable.AcceptChanges();
                sqlPrintJobTable.Rows[0].BeginEdit();
                sqlPrintJobTable.Rows[0].EndEdit();

                IDataAccessLayerBase.IDataAccessObject objectinsert = getDataAccessObject("PreparePrintJobObject");
                objectinsert.Update(sqlPrintJobTable);
            }
        }

        public int PreparePrintJob(List<Guid> keyList, DataSource dataSource)
        {
            // A new print job id is fetched first, then one row per key is added with that id,
            // leaving Sortierung and FK_Adresse as DBNull. Convert.ToInt32 turns a null scalar
            // into 0 and throws on DBNull. An empty keyList still allocates an id and bulk inserts
            // zero rows.
            int printJobId = Convert.ToInt32(ExecuteProcedurScalar("eCert_GetPrintJobId@Sel"));
            DataTable dtPrintJob = new DataTable();
            dtPrintJob.Columns.Add("PrintJobID", typeof(int));
            dtPrintJob.Columns.Add("PK", typeof(Guid));
            dtPrintJob.Columns.Add("Sortierung", typeof(int));
            dtPrintJob.Columns.Add("FK_Adresse", typeof(Guid));

            keyList.ForEach(key =>
            {
                DataRow dataRow = dtPrintJob.NewRow();
                dataRow["PrintJobID"] = printJobId;
                dataRow["PK"] = key;
                dtPrintJob.Rows.Add(dataRow);
            });

            // SqlBulkCopy maps these four columns by ordinal because no ColumnMappings are set, so
            // the column order here must match the PrintJob table. The returned id is what
            // CleanUpPrintJob takes later.
            BulkInsert(dtPrintJob, "PrintJob", dataSource);
            return printJobId;
        }

        public int PreparePrintJob(List<Guid> keyList)
        {
            // Same as the DataSource overload, but the rows go to PrintJob through the default
            // connection string with triggers off.
            int printJobId = Convert.ToInt32(ExecuteProcedurScalar("eCert_GetPrintJobId@Sel"));
            DataTable dtPrintJob = new DataTable();
            dtPrintJob.Columns.Add("PrintJobID", typeof(int));
            dtPrintJob.Columns.Add("PK", typeof(Guid));
            dtPrintJob.Columns.Add("Sortierung", typeof(int));
            dtPrintJob.Columns.Add("FK_Adresse", typeof(Guid));
            keyList.ForEach(key =>
            {
                DataRow dataRow = dtPrintJob.NewRow();
                dataRow["PrintJobID"] = printJobId;
                dataRow["PK"] = key;
                dtPrintJob.Rows.Add(dataRow);
            });

            BulkInsert(dtPrintJob, "PrintJob", false);
            return printJobId;
        }

        /// <summary>
        /// Bereitet den ServicePrintJob auf das Verarbeiten von Reports vor, übergibt die erstellte SQL-Query
        /// und ruft das Stored Procedure zum Drucken des Report in die Datenbank eckla_local auf.
        /// </summary> 
        public int PreparePrintJob(string sql)
        {
            // PrintJobID starts at 0 and is read back from the same row after Update. The returned
            // id is therefore whatever Update writes into that column, and 0 if nothing is written
            // back.
            using (DataTable sqlPrintJobTable = new DataTable())
            {
                DataColumn col1 = new DataColumn("PrintSql");
                DataColumn col2 = new DataColumn("PrintJobID");
                col1.DataType = System.Type.GetType("System.String");
                col2.DataType = System.Type.GetType("System.Int32");
                sqlPrintJobTable.Columns.Add(col1);
                sqlPrintJobTable.Columns.Add(col2);
                DataRow newSqlRow = sqlPrintJobTable.NewRow();
                newSqlRow[0] = sql;
                newSqlRow[1] = 0;
                sqlPrintJobTable.Rows.Add(newSqlRow);
                sqlPrintJobTable.AcceptChanges();
                sqlPrintJobTable.Rows[0].BeginEdit();
                sqlPrintJobTable.Rows[0].EndEdit();

                IDataAccessLayerBase.IDataAccessObject objectinsert = getDataAccessObject("PreparePrintJob");
                objectinsert.Update(sqlPrintJobTable);

                return Convert.ToInt32(sqlPrintJobTable.Rows[0][1].ToString());
            }
        }

        public void CleanUpPrintJob(Int32 printJobId, Int32 decrementer)
        {
            using (DataTable printTable = new DataTable("PJ"))
            {
                printTable.Columns.Add("printJobId", typeof(Int32));
                printTable.Columns.Add("Decrementer", typeof(Int32));
                DataRow newRow = printTable.NewRow();
                newRow["printJobId"] = printJobId;
                // The decrementer is raised to at least 10: 3 becomes 10, and 25 stays 25.
                if (decrementer < 10)
                    decrementer = 10;
                newRow["Decrementer"] = decrementer;
                printTable.Rows.Add(newRow);
                printTable.AcceptChanges();
                // AcceptChanges followed by Delete leaves the row in Deleted state, with
                // printJobId and Decrementer as its original values. Update of the PrintJob data
                // access object receives it in that state.
                printTable.Rows[0].Delete();
                getDataAccessObject("PrintJob").Update(printTable);
            }
        }

        public void CleanUpPrintJob(Int32 printJobId, Int32 decrementer, DataSource dataSource)
        {
            using (DataTable printTable = new DataTable("PJ"))
            {
                printTable.Columns.Add("printJobId", typeof(Int32));
                printTable.Columns.Add("Decrementer", typeof(Int32));
                DataRow newRow = printTable.NewRow();
                newRow["printJobId"] = printJobId;
                if (decrementer < 10)
                    decrementer = 10;
                newRow["Decrementer"] = decrementer;
                printTable.Rows.Add(newRow);
                printTable.AcceptChanges();
                printTable.Rows[0].Delete();
                // Identical to the overload above, except that the PrintJob data access object is
                // created for dataSource's connection string.
                var dao = GetDataAccessObject(dataSource.ConnectionString, "PrintJob");
                dao.Update(printTable);
            }
        }

        /// <summary>
        /// Prüft ob das Object null ist oder DBNUll
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool IsNull(object obj)
        {
            return obj.IsNull();
        }

        /// <summary>
        /// Prüft ob das Object null ist oder DBNUll, gibt einen optionalen Parameter zurück.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="ReturnValue"></param>
        /// <returns></returns>
        public object IsNull(object obj, object ReturnValue)
        {
            return obj.IsNull() ? ReturnValue : obj;
        }

        /// <summary>
        /// Prüft ob das Object null ist oder DBNUll
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool IsNotNull(object obj)
        {
            return obj.IsNotNull();
        }

        /// <summary>
        /// Prüft ob das Object null ist oder DBNUll, gibt einen optionalen Parameter zurück.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="ReturnValue"></param>
        /// <returns></returns>
        public object IsNotNull(object obj, object ReturnValue)
        {
            return obj.IsNotNull() ? obj : ReturnValue;
        }

        public DataTable InsertRowForNothingSelected(DataTable dt, int pkInt)
        {
            DataRow drinsert = dt.NewRow();

            if (dt == null) throw new ArgumentNullException();

            //Column und Typ durch laufen und die passende Default Werte setzten
            foreach (DataColumn dc in dt.Columns)
            {
                // Sets a default by column type. Strings get "---" when MaxLength is at least 3 or
                // unlimited (-1), otherwise DBNull if allowed, otherwise "-"; a non-nullable
                // string with MaxLength 2 gets "-". DateTime gets the current time, Guid gets
                // Guid.Empty, Boolean gets false and Decimal gets zero. Other types keep their
                // column default.
                switch (dc.DataType.ToString())
                {
                    case "System.String":
                        //Wenn weniger als drei Zeichen in der Spalte ist wird "-" eingefügt.
                        if (dc.MaxLength >= 3 || dc.MaxLength == -1)
                            drinsert[dc.ColumnName] = "---";
                        //Wenn der Wert AllowDBNull= true ist wird null eingefügt
                        else if (dc.AllowDBNull)
                            drinsert[dc.ColumnName] = DBNull.Value;
                        else
                            drinsert[dc.ColumnName] = "-";
                        break;
                    case "System.Int32":
                        // Every Int32 column gets pkInt, not only the key. With the default of -1,
                        // a key column and any other Int32 column, such as a sort order, all read
                        // -1 on the placeholder.
                        drinsert[dc.ColumnName] = pkInt;
                        break;
                    case "System.DateTime":
                        //DatenTime auf jetzt setzen
                        drinsert[dc.ColumnName] = DateTime.Now;
                        break;
                    case "System.Guid":
                        //Pk-Guid auf Leer setzen weil Guid.Empty nicht als Klon ausgeliefert wird.
                        drinsert[dc.ColumnName] = Guid.Empty;
                        break;
                    case "System.Boolean":
                        //PK boolean auf false
                        drinsert[dc.ColumnName] = false;
                        break;
                    case "System.Decimal":
                        drinsert[dc.ColumnName] = decimal.Zero;
                        break;
                    default:
                        break;
                }
            }

            // A ConstraintException, such as a placeholder key that already exists in a keyed
            // table, is swallowed, and the table is returned without the row. Other
            // DataExceptions, such as NoNullAllowedException, are not caught and propagate.
            try
            {
                dt.Rows.InsertAt(drinsert, 0);
            }
            catch (ConstraintException)
            {
            }

            return dt;
        }

        public DataTable InsertRowForNothingSelected(DataTable dt)
        {
            // Most callers get pkInt -1 through this overload; GetHilfsDaten and GetHilfsDatenText
            // pass 0, and GetAlleKonZertDienstleistungen passes 1.
            return InsertRowForNothingSelected(dt, -1);
        }


        #region Hilfsdaten

        /// <summary>
        /// Flag von ECUserControlTableAdapter _IncludeDeleted der upstream nach unten reicht.
        /// </summary>
        public static Boolean IncludeDeletedRows { get; set; }

        //Hilfsfunktion
        private DataTable GetHilfsDatenTable(string language, string objectName, StDeletedRow withoutDeletedRows)
        {
            // The two subtype caches are loaded together on first use. The test is on DtSTAll
            // only, so a missing DtSTartAll on its own does not trigger a reload.
            if (DtSTAll == null)
            {
                DtSTartAll = FillDatenTable("BaseSTArtAll");
                DtSTAll = FillDatenTable("BaseSTAll");
            }

            //getTable 'ST'
            DataTable dtST = DtSTAll.Clone();
            // The result starts as an empty copy of the cache's schema, named objectName, keyed on
            // its first column and tagged with MetaArt = objectName. Callers later rename it "hil"
            // + objectName, but the MetaArt tag keeps the plain name.
            dtST.TableName = objectName;
            dtST.PrimaryKey = new DataColumn[] { dtST.Columns[0] };
            dtST.ExtendedProperties.Add("MetaArt", objectName);

            // The subtype kind is found by Name in DtSTartAll. When no kind matches, the empty
            // keyed table is returned.
            DataRow[] drST = DtSTartAll.Select("Name='" + objectName + "'");

            if (drST.Length != 0)
            {

                String myFilter = "";
                bool delExists = DtSTAll.Columns.Contains("Del");

                // Deleted rows are filtered out only when Hide is requested and the cache has a
                // Del column; with Show they stay in.
                if (withoutDeletedRows == StDeletedRow.Hide & delExists)
                    myFilter += " AND Del = 0";

                DataRow[] rows = null;

                // With a Del column, deleted rows sort after active ones because false sorts
                // before true. Then rows sort by bezeichnung alone when AlphaReihung is true, or
                // by reihung and then bezeichnung. Only the PK_START and AlphaReihung of the first
                // matching kind row are used.
                if (delExists)
                {
                    if ((Boolean)drST[0]["AlphaReihung"])
                        rows = DtSTAll.Select("FK_STArt=" + Convert.ToString(drST[0]["PK_START"]) + myFilter, "del, bezeichnung");
                    else
                        rows = DtSTAll.Select("FK_STArt=" + Convert.ToString(drST[0]["PK_START"]) + myFilter, "del, reihung, bezeichnung");
                }
                else
                {
                    if ((Boolean)drST[0]["AlphaReihung"])
                        rows = DtSTAll.Select("FK_STArt=" + Convert.ToString(drST[0]["PK_START"]) + myFilter, "bezeichnung");
                    else
                        rows = DtSTAll.Select("FK_STArt=" + Convert.ToString(drST[0]["PK_START"]) + myFilter, "reihung, bezeichnung");
                }

                // ImportRow copies each row, with its values and row state, into the new table, so
                // changes to the returned table do not reach the cache.
                foreach (var item in rows)
                    dtST.ImportRow(item);
            }

            return dtST;
        }


        /// <summary>
        /// Looks the column up by ordinal and delegates by name; an index with no matching column
        /// inserts nothing.
        /// </summary>
        public void InsertAllRow(DataTable dt, int colindex)
        {
            foreach (DataColumn eachCol in dt.Columns)
            {
                if (eachCol.Ordinal == colindex)
                {
                    InsertAllRow(dt, eachCol.ColumnName);
                    break;
                }
            }
        }

        /// <summary>
        /// Fügt der übergebenen Tabelle eine Zeile ein für den ComboBox gedacht ist.
        /// </summary>
        /// <param name="dt">Die Tabelle</param>
        public void InsertAllRow(DataTable dt, string colname)
        {

            DataRow drinsert = dt.NewRow();
            string BezString = string.Empty;

            if (dt == null || colname == null) throw new ArgumentNullException();

            //Column und Typ durch laufen und die passende Default Werte setzten
            DataTable Hilfsdaten = GetHilfsDatenTable(Sprache, "Alle", StDeletedRow.Show);

            // The display text is column 1 of the first row of the "Alle" subtype list, so that
            // list must hold at least one row or Rows[0] throws. The text is looked up on every
            // call through the cached subtype tables.
            BezString = Hilfsdaten.Rows[0][1].ToString();

            foreach (DataColumn dc in dt.Columns)
            {
                // The differences from InsertRowForNothingSelected are these. The named column,
                // compared case-insensitively, gets the localized text if it fits its MaxLength.
                // Other string columns get "---" only when MaxLength is 3 or more, so an unlimited
                // (-1) string column falls through to DBNull or "-". Int32 columns all get -1, and
                // Decimal columns keep their default.
                switch (dc.DataType.ToString())
                {
                    case "System.String":
                        //Falls es die Bezeichnungs-Columns sind, ist es okay wenn der Text länge ist
                        if ((dc.ColumnName.ToUpper() == colname.ToUpper()) && (dc.MaxLength == -1 || BezString.Length <= dc.MaxLength))
                            drinsert[dc.ColumnName] = BezString;

                        //Wenn weniger als drei Zeichen in der Spalte ist wird "-" eingefügt.
                        else if (dc.MaxLength >= 3)
                            drinsert[dc.ColumnName] = "---";
                        //Wenn der Wert AllowDBNull= true ist wird null eingefügt
                        else if (dc.AllowDBNull)
                            drinsert[dc.ColumnName] = DBNull.Value;
                        else
                            drinsert[dc.ColumnName] = "-";
                        break;
                    case "System.Int32":
                        drinsert[dc.ColumnName] = -1;
                        break;
                    case "System.DateTime":
                        //DatenTime auf jetzt setzen
                        drinsert[dc.ColumnName] = DateTime.Now;
                        break;
                    case "System.Guid":
                        //Pk-Guid auf Leer setzen weil Guid.Empty nicht als Klon ausgeliefert wird.
                        drinsert[dc.ColumnName] = Guid.Empty;
                        break;
                    case "System.Boolean":
                        //PK boolean auf false
                        drinsert[dc.ColumnName] = false;
                        break;
                    default:
                        break;
                }
            }

            // No ConstraintException is caught here, so a table whose key already holds the
            // placeholder values makes InsertAt throw.
            dt.Rows.InsertAt(drinsert, 0);
        }


        /// <summary>
        /// Fügt der gegebennen Tabelle vorne die Spalte Checked mit dem default Wert false hinzu
        /// </summary>
        /// <param name="dt"></param>
        public void InsertCheckedColumn(DataTable dtSource)
        {
            InsertCheckedColumn(dtSource, "Checked", 0, false);
        }

        /// <summary>
        /// Fügt der gegebennen Tabelle vorne die Spalte Checked mit dem default Wert false hinzu
        /// </summary>
        /// <param name="dt"></param>
        public void InsertCheckedColumn(DataTable dtSource, String ColName)
        {
            InsertCheckedColumn(dtSource, ColName, 0, false);
        }

        /// <summary>
        /// Fügt der gegebennen Tabelle vorne die Spalte Checked mit dem default Wert false hinzu
        /// </summary>
        /// <param name="dt"></param>
        public void InsertCheckedColumn(DataTable dtSource, String ColName, int Ordinal)
        {
            InsertCheckedColumn(dtSource, ColName, Ordinal, false);
        }

        /// <summary>
        /// Fügt der gegebennen Tabelle vorne die Spalte Checked mit dem default Wert false hinzu
        /// </summary>
        /// <param name="dt"></param>
        public void InsertCheckedColumn(DataTable dtSource, String ColName, int Ordinal, bool DefaultValue)
        {

            // The column is added at the end and then moved to Ordinal; existing rows receive
            // DefaultValue when the column is added. A name already present throws
            // DuplicateNameException. An Ordinal outside the column range makes SetOrdinal throw
            // after the column has already been added.
            DataColumn myColumn = new DataColumn(ColName, typeof(System.Boolean));
            myColumn.DefaultValue = DefaultValue;

            dtSource.Columns.Add(myColumn);
            myColumn.SetOrdinal(Ordinal);
        }

        /// <summary>
        /// Update bei allen Rows die Columns mit dem Wert value
        /// </summary>
        /// <param name="dt">Die Tabelle</param>
        /// <param name="ColumnName">Die zu aktualisierende Spalte</param>
        /// <param name="value">der Wert mit der aktualisiert wird</param>
        /// <param name="keepUnchanged">wenn true wird das Rowstate Unchanged behalten</param>
        public bool UpdateColumnValue(DataTable dt, string ColumnName, object value, bool keepUnchanged = true)
        {
            // Returns whether at least one row held a different value. With keepUnchanged, rows
            // that were Unchanged stay Unchanged, so the new value becomes their original value
            // and a later Update does not write it. Added and Modified rows keep their state
            // either way. A missing column returns false without touching any row.
            bool willCauseChange = false;

            if (!dt.Columns.Contains(ColumnName))
                return willCauseChange;

            // Reading dr[ColumnName] on a row in Deleted state throws
            // DeletedRowInaccessibleException, so the table must hold no deleted rows when this
            // runs.
            foreach (DataRow dr in dt.Rows)
            {
                bool restoreUnchanged = dr.RowState == DataRowState.Unchanged;

                if (restoreUnchanged & keepUnchanged)
                    dr.AcceptChanges();

                // object.Equals compares boxed values including their type. For example, an Int32
                // column holding 5 compared with a long 5 counts as different, so the value is
                // written and the method returns true even though the stored number stays the
                // same.
                if (!object.Equals(dr[ColumnName], value))
                {
                    dr[ColumnName] = value;
                    willCauseChange = true;
                }
                // AcceptChanges after the write turns the Modified row back to Unchanged. Rows
                // whose value was already equal were never modified and are left alone.
                if (restoreUnchanged & keepUnchanged)
                    if (dr.RowState == DataRowState.Modified)
                    {
                        dr.AcceptChanges();
                    }
            }
            return willCauseChange;
        }

        #endregion

        #region Hilfsmethoden


        /// <summary>
        /// Diese Überladung erzeugt aus einem einzelnen ProzedurParameter ein Array mit genau einem Element -> und ruft die
        /// gleichnamige Überladung für ein Array von ProzedurParameter auf.
        /// </summary>
        public DataTable ExecuteProcedur(string Name, ProzedurParameter param)
        {
            return ExecuteProcedur(Name, new ProzedurParameter[] { param });
        }

        public DataTable ExecuteProcedur(string Name, string ObjectName, ProzedurParameter param)
        {
            return ExecuteProcedur(Name, ObjectName, new ProzedurParameter[] { param });
        }

        /// <summary>
        /// Führt eine Procedur mit Parameter aus. Gibt eine DataTable mit ausgeführter Procedur zurück.
        /// </summary>
        /// <param name="Name">Name der ausgeführten Procedur</param>
        /// <param name="param">Eigenschaften der Procedur</param>
        /// <returns>Gibt eine DataTable mit ausgeführter Procedur zurück.</returns>
        public DataTable ExecuteProcedur(string Name, params ProzedurParameter[] param)
        {
            // Fills in User.Sprache as the language, a timeout argument of 30 and User.PK_Person,
            // and passes a null object name.
            return md.ExecuteProcedur(Name, (string)null, param, Midetec.eCLib.User.Sprache, 30, Midetec.eCLib.User.PK_Person);
        }

        public DataTable ExecuteProcedur(string Name, string ObjectName = null, ProzedurParameter[] param = null, string Language = null, int commandTimeout = 30)
        {
            // Here Language is only what the caller passes, null by default, whereas the params
            // overload above supplies User.Sprache.
            return md.ExecuteProcedur(Name, ObjectName, param, Language, commandTimeout, Midetec.eCLib.User.PK_Person);
        }


        public DataTable ExecuteProcedur(string Name, ProzedurParameterCollection param)
        {
            return md.ExecuteProcedur(Name, (string)null, param, Midetec.eCLib.User.Sprache, 30, Midetec.eCLib.User.PK_Person);
        }

        public DataTable ExecuteProcedur(string Name, string ObjectName, ProzedurParameterCollection param, string Language = null, int commandTimeout = 30)
        {
            return md.ExecuteProcedur(Name, ObjectName, param, Language, commandTimeout, Midetec.eCLib.User.PK_Person);
        }

        public DataSet ExecuteProcedurDS(string Name, ProzedurParameter[] param, string Language)
        {
            // Runs without a transaction; the overload below passes one through.
            return md.ExecuteProcedurDS(Name, param, Language, null);
        }

        public DataSet ExecuteProcedurDS(string Name, ProzedurParameter[] param, string Language, BusinessTransaction tran)
        {
            return md.ExecuteProcedurDS(Name, param, Language, tran);
        }

        /// <summary>
        /// Diese Prozedur führt die im Namen genannte Prozedur aus und gibt die Anzahl der zurückgegebenen Rows zurück
        /// </summary>
        /// <param name="Name">Name der Prozedur</param>
        /// <param name="param">Array mit Parameter</param>
        /// <returns>Anzahl der zurückgegebenen Records oder -1 bei einem Fehler</returns>
        public int ExecuteProcedurNonQuery(string Name)
        {
            return md.ExecuteProcedurNonQuery(Name);
        }

        /// <summary>
        /// Diese Prozedur führt die im Namen genannte Prozedur aus und gibt die Anzahl der zurückgegebenen Rows zurück
        /// </summary>
        /// <param name="Name">Name der Prozedur</param>
        /// <param name="param">Array mit Parameter</param>
        /// <returns>Anzahl der zurückgegebenen Records oder -1 bei einem Fehler</returns>
        public int ExecuteProcedurNonQuery(string Name, string ObjectName)
        {
            return md.ExecuteProcedurNonQuery(Name, ObjectName);
        }

        /// <summary>
        /// Diese Überladung erzeugt aus einem einzelnen ProzedurParameter ein Array mit genau einem Element -> und ruft die
        /// gleichnamige Überladung für ein Array von ProzedurParameter auf.
        /// </summary>
        public int ExecuteProcedurNonQuery(string Name, ProzedurParameter param)
        {
            return ExecuteProcedurNonQuery(Name, new ProzedurParameter[] { param });
        }

        /// <summary>
        /// Diese Überladung erzeugt aus einem einzelnen ProzedurParameter ein Array mit genau einem Element -> und ruft die
        /// gleichnamige Überladung für ein Array von ProzedurParameter auf.
        /// </summary>
        public int ExecuteProcedurNonQuery(string Name, string ObjectName, ProzedurParameter param)
        {
            return ExecuteProcedurNonQuery(Name, ObjectName, new ProzedurParameter[] { param });
        }

        /// <summary>
        /// Diese Prozedur führt die im Namen genannte Prozedur aus und gibt die Anzahl der zurückgegebenen Rows zurück
        /// </summary>
        /// <param name="Name">Name der Prozedur</param>
        /// <param name="param">Array mit Parameter</param>
        /// <returns>Anzahl der zurückgegebenen Records oder -1 bei einem Fehler</returns>
        public int ExecuteProcedurNonQuery(string Name, ProzedurParameter[] param, int timeOut = 300)
        {
            // timeOut defaults to 300 here, and the ObjectName/Language overload below also passes
            // 300.
            return md.ExecuteProcedurNonQuery(Name, param, timeOut);
        }

        /// <summary>
        /// Diese Prozedur führt die im Namen genannte Prozedur aus und gibt die Anzahl der zurückgegebenen Rows zurück
        /// </summary>
        /// <param name="Name">Name der Prozedur</param>
        /// <param name="param">Array mit Parameter</param>
        /// <returns>Anzahl der zurückgegebenen Records oder -1 bei einem Fehler</returns>
        public int ExecuteProcedurNonQuery(string Name, string ObjectName, ProzedurParameter[] param)
        {
            return md.ExecuteProcedurNonQuery(Name, ObjectName, param);
        }

        /// <summary>
        /// Diese Prozedur führt die im Namen genannte Prozedur aus und gibt die Anzahl der zurückgegebenen Rows zurück
        /// </summary>
        /// <param name="Name">Name der Prozedur</param>
        /// <param name="param">Array mit Parameter</param>
        /// <returns>Anzahl der zurückgegebenen Records oder -1 bei einem Fehler</returns>
        public int ExecuteProcedurNonQuery(string Name, string ObjectName, ProzedurParameter[] param, string Language)
        {
            return md.ExecuteProcedurNonQuery(Name, ObjectName, param, Language, 300);
        }

        public int ExecuteProcedurNonQuery(string Name, ProzedurParameterCollection param)
        {
            return md.ExecuteProcedurNonQuery(Name, param);
        }

        public int ExecuteProcedurNonQuery(string Name, string ObjectName, ProzedurParameterCollection param)
        {
            return md.ExecuteProcedurNonQuery(Name, ObjectName, param);
        }


        public int ExecuteProcedurNonQuery(string Name, string ObjectName, ProzedurParameterCollection param, bool fireInfoMessageEventOnUserErrors)
        {
            // Connection_InfoMessage is attached to md only around this one call, so info messages
            // raised during other overloads never reach InfoMessage.
            // fireInfoMessageEventOnUserErrors is handed to md unchanged.
            md.InfoMessage += Connection_InfoMessage;
            int retval = md.ExecuteProcedurNonQueryWithEvent(Name, ObjectName, param, fireInfoMessageEventOnUserErrors);
            md.InfoMessage -= Connection_InfoMessage;
            return retval;
        }

        private void Connection_InfoMessage(object sender, SqlInfoMessageEventArgs e)
        {
            // Forwards the message with the original sender and arguments; when no delegate is
            // assigned, the message is dropped.
            if (InfoMessage != null)
            {
                InfoMessage(sender, e);
            }
        }

        public int ExecuteProcedurNonQuery(string Name, string ObjectName, ProzedurParameterCollection param, string Language)
        {
            return md.ExecuteProcedurNonQuery(Name, ObjectName, param, Language);
        }


        public object ExecuteProcedurScalar(string Name)
        {
            return md.ExecuteProcedurScalar(Name);
        }

        public object ExecuteProcedurScalar(string Name, string ObjectName)
        {
            return md.ExecuteProcedurScalar(Name, ObjectName);
        }

        /// <summary>
        /// Diese Überladung erzeugt aus einem einzelnen ProzedurParameter ein Array mit genau einem Element -> und ruft die
        /// gleichnamige Überladung für ein Array von ProzedurParameter auf.
        /// </summary>
        public object ExecuteProcedurScalar(string Name, ProzedurParameter param)
        {
            return ExecuteProcedurScalar(Name, new ProzedurParameter[] { param });
        }

        /// <summary>
        /// The only scalar overload that targets a given DataSource rather than the default
        /// connection.
        /// </summary>
        public object ExecuteProcedurScalar(string Name, ProzedurParameter[] param, DataSource dataSource)
        {
            return md.ExecuteProcedurScalar(Name, param, dataSource);
        }



        /// <summary>
        /// Diese Überladung erzeugt aus einem einzelnen ProzedurParameter ein Array mit genau einem Element -> und ruft die
        /// gleichnamige Überladung für ein Array von ProzedurParameter auf.
        /// </summary>
        public object ExecuteProcedurScalar(string Name, string ObjectName, ProzedurParameter param)
        {
            return ExecuteProcedurScalar(Name, ObjectName, new ProzedurParameter[] { param });
        }

        public object ExecuteProcedurScalar(string Name, params ProzedurParameter[] param)
        {
            // Array and params calls land here, as does the single-parameter overload without
            // ObjectName, which wraps its argument into a one-element array.
            return md.ExecuteProcedurScalar(Name, param);
        }

        public object ExecuteProcedurScalar(string Name, string ObjectName, ProzedurParameter[] param)
        {
            return md.ExecuteProcedurScalar(Name, ObjectName, param);
        }

        public object ExecuteProcedurScalar(string Name, string ObjectName, ProzedurParameter[] param, string Language)
        {
            return md.ExecuteProcedurScalar(Name, ObjectName, param, Language);
        }

        public object ExecuteProcedurScalar(string Name, ProzedurParameterCollection param)
        {
            return md.ExecuteProcedurScalar(Name, param);
        }

        public object ExecuteProcedurScalar(string Name, string ObjectName, ProzedurParameterCollection param)
        {
            return md.ExecuteProcedurScalar(Name, ObjectName, param);
        }

        public object ExecuteProcedurScalar(string Name, string ObjectName, ProzedurParameterCollection param, string Language)
        {
            return md.ExecuteProcedurScalar(Name, ObjectName, param, Language);
        }


        public SqlDataReader ExecuteCommandReader(string name, CommandType type, ProzedurParameter[] param, BusinessTransaction transaction = null, int commandTimeout = 30, DataSource datasource = null)
        {
            // Disposing the returned SqlDataReader is the caller's job, as with any reader.
            return md.ExecuteCommandReader(name, type, param, transaction, commandTimeout, datasource);
        }

        public void ExecuteCommandNonQuery(string name, CommandType type, ProzedurParameter[] param, BusinessTransaction transaction = null, int commandTimeout = 30)
        {
            md.ExecuteCommandNonQuery(name, type, param, transaction, commandTimeout);
        }

        #endregion

        #region Hilfsdaten

        /// <summary>
        /// The base returns null and ignores assignments, so on the desktop DsMeta is null unless a
        /// derived class overrides this property with real storage.
        /// </summary>
        protected virtual DataSet _DsMeta
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Hilfsdaten who are mandatory
        /// </summary>
        protected DataSet DsMeta
        {
            get
            {
                // Reading DsMeta in a web app has a side effect: when a Ticket exists, the DataSet
                // stored under "DS_M" + this.ToString() replaces DsMetaDaten before it is
                // returned. Without a Ticket, the current DsMetaDaten is returned as it is.
                if (ApplicationSettings.IsWebApp)
                {
                    if (BusinessLayerBase.BusinessBaseObject.Ticket != null)
                        DsMetaDaten = (DataSet)BusinessLayerBase.BusinessBaseObject.Ticket["DS_M" + this.ToString()];
                    return DsMetaDaten;
                }
                else
                    return _DsMeta;
            }
            set
            {
                // In a web app the value goes to DsMetaDaten and, when a Ticket exists, into the
                // session under the same key, so later reads of DsMeta by this type get it back.
                // On the desktop only _DsMeta receives it.
                if (ApplicationSettings.IsWebApp)
                {
                    DsMetaDaten = value;
                    if (BusinessLayerBase.BusinessBaseObject.Ticket != null)
                        BusinessLayerBase.BusinessBaseObject.Ticket["DS_M" + this.ToString()] = DsMetaDaten;
                }
                else
                {
                    _DsMeta = value;
                }
            }
        }

        /// <summary>Gibt eine DataTable mit allen Menüeinträgen zurück.</summary>
        protected DataTable GetContextMenu(string objectName)
        {
            // PK_User is set on md before each call, so the menu is built for the current
            // User.PK_Person. The result is named "mnu" + objectName.
            md.PK_User = Midetec.eCLib.User.PK_Person;
            DataTable dt = md.GetContextMenu(objectName);
            dt.TableName = "mnu" + objectName;
            return dt;
        }

        #endregion

        #region Language



        /// <summary>
        /// These Attribut readers index LocObjectStore directly with no Contains check, so the key
        /// has to exist. AttributBez and AttributTooltip below check first and return a fallback
        /// instead.
        /// </summary>
        public bool AttributIsEnabledDS(string lngTable, string key)
        {
            return LocObjectStore[lngTable][key].Enabled;
        }

        public bool AttributIsEnabled(DataSet ds, string lngTable, string key)
        {
            return LocObjectStore[lngTable][key].Enabled;
        }

        public bool AttributIsEnabled(string lngTable, string key)
        {
            return LocObjectStore[lngTable][key].Enabled;
        }

        public bool AttributIsEnabled(string lngTable, string objectModus, string key)
        {
            return LocObjectStore[lngTable, objectModus][key].Enabled;
        }

        public bool AttributIsVisible(string lngTable, string key)
        {
            return LocObjectStore[lngTable][key].Visible;
        }

        public bool AttributIsVisible(string lngTable, string objectModus, string key)
        {
            return LocObjectStore[lngTable, objectModus][key].Visible;
        }

        //Nullable Wert -> wird verwendet um z.B. Hilfsdaten aus den MetaDaten auszulesen
        //Hat man einen Resultaten Parameter übergeben, wird dieser nicht überschrieben wenn der Name nicht gefunden wird
        public string AttributBez(string lngTable, string key, string defaultVal = null)
        {
            // Returns defaultVal when the key is absent, so a caller can pass its current text and
            // keep it unchanged.
            if (LocObjectStore[lngTable].Contains(key))
                return LocObjectStore[lngTable][key].Text;
            else
                return defaultVal;
        }

        public string AttributBez(string lngTable, string objectModus, string key, string defaultVal = null)
        {
            if (LocObjectStore[lngTable, objectModus].Contains(key))
                return LocObjectStore[lngTable, objectModus][key].Text;
            else
                return defaultVal;
        }

        public string AttributTooltip(string lngTable, string key, string defaultVal = null)
        {
            if (LocObjectStore[lngTable].Contains(key))
                return LocObjectStore[lngTable][key].ToolTip;
            else
                return defaultVal;
        }

        public DataTable AddLngInfoPortal(string key, bool ignoreExistingsLngs = true)
        {

            var objInfoPortal = LocObjectStore["Infoportal"];

            // Translations of the shared Infoportal object are merged into the object named key,
            // with ignoreExistingsLngs passed on. A null key merges nothing, and the return value
            // is null on every path.
            if (key != null)
            {
                LocObjectStore[key].MergeTranslation(objInfoPortal, ignoreExistingsLngs);
            }
            return null;


        }

        public void AddLanguage(params string[] objectNamen)
        {
            // Works on DsMeta, which on the desktop is null unless _DsMeta is overridden. With
            // null, the called overload returns at once.
            AddLanguage(DsMeta, objectNamen);
        }


        /// <summary>
        /// Fügt zum übergebenen Dataset die Tabellen für die Sprache dazu. 
        /// Dabei werden diese descripitve Resourcen von der gerade geloadeten Metadata verwendet, wenn verfügbar.
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="objectNamen"></param>
        protected DataSet AddLanguage(DataSet ds, params string[] objectNamen)
        {
            return AddLanguage(string.Empty, ds, objectNamen);
        }

        protected DataSet AddLanguage(string tag, DataSet ds, params string[] objectNamen)
        {
            // A null DataSet, tag or name array returns ds unchanged. The lock on ds serializes
            // callers that add tables to the same DataSet instance.
            if (ds == null || tag == null || objectNamen == null) return ds;

            lock (ds)
            {

                // The translation source is loaded by its assembly-qualified type name. transMode
                // is the Ticket's Mode, or null when there is no Ticket.
                IDataAccessLayerBase.IDataAccessObject objectLng = getDataAccessObject("DataAccessLayerBase.Security, DataAccessLayerBase");
                string transMode = null;
                if (BusinessLayerBase.BusinessBaseObject.Ticket != null)
                    transMode = BusinessLayerBase.BusinessBaseObject.Ticket.Mode;

                for (int i = 0; i <= objectNamen.Length - 1; i++)
                {
                    // The target name is "lng" + name + tag, and targets that already exist are
                    // skipped. Example with tag "Edit" and name "Person": if "lngPerson" exists, a
                    // copy of it is merged with the fetched "PersonEdit" rows and stored as
                    // "lngPersonEdit". With an empty tag the target equals "lng" + name, so an
                    // existing table is simply skipped and the merge branch is never reached.
                    string translName = string.Format("lng{0}{1}", objectNamen[i], tag);
                    if (!ds.Tables.Contains(translName))
                    {
                        DataTable tblLng;

                        if (ds.Tables.Contains("lng" + objectNamen[i]))
                        {
                            using (DataTable tbOrig = objectLng.GetDaten(objectNamen[i] + tag, transMode))
                            {
                                tblLng = ds.Tables["lng" + objectNamen[i]].Copy();
                                tblLng.Merge(tbOrig);
                                tblLng.AcceptChanges();
                            }
                        }
                        else
                        {
                            tblLng = objectLng.GetDaten(objectNamen[i] + tag, transMode);
                        }

                        tblLng.TableName = translName;
                        // Bezeichnung becomes the key, so the table must have that column and its
                        // values must be unique. Otherwise setting PrimaryKey throws before the
                        // table is added.
                        tblLng.PrimaryKey = new DataColumn[] { tblLng.Columns["Bezeichnung"] };
                        ds.Tables.Add(tblLng);
                    }
                }
                return ds;
            }
        }





        /// <summary>
        /// Mergt das MetaDaten callback Object in das Object.
        /// Wenn das Object nicht gefüllt ist wird das Object zuvor gefüllt
        /// </summary>
        /// <param name="lngObject">Laufendes Object</param>
        /// <param name="mergeFromObject">Object in dem vorhandene Translation von in lngObject abgelegt sind wie z.b. Labeltexte</param>
        public void CheckLanguage(string lngObject, string mergeFromObject)
        {
            // Does nothing in design mode. Otherwise the localization object lngObject is merged
            // into mergeFromObject. When mergeFromObject is empty, or the two names are equal
            // ignoring case, the lngObject entry is only fetched.
            if (ApplicationSettings.IsDesignMode)
                return;

            if (!string.IsNullOrEmpty(lngObject))
            {
                var sendObject = LocObjectStore[lngObject];

                if (!string.IsNullOrEmpty(mergeFromObject) && !mergeFromObject.Equals(lngObject, StringComparison.InvariantCultureIgnoreCase))
                {
                    LocObjectStore[mergeFromObject].Merge(sendObject);
                }
            }
        }

        #endregion

        #region Permissions

        protected DataTable GetPermission(string objectName)
        {

            // Permissions are loaded for User.PK_Person, and the table is named "per" +
            // objectName.
            DataTable dt = md.GetPermission(objectName, Midetec.eCLib.User.PK_Person);
            dt.TableName = "per" + objectName;
            return dt;
        }

        #endregion

        #region HilfsDaten

        /// <summary>Gibt eine DataTable mit SubTypes zurück. Nutzt die Witzindows Lokailierung anhand Current Culture</summary>
        /// <returns>DataTable</returns>
        protected DataTable GetHilfsDaten(string objectName, StDeletedRow withoutDeletedRows = StDeletedRow.Show)
        {
            // When User.Sprache is null or empty, it is filled from the Ticket and stored back
            // into User.Sprache. Without a Ticket it stays empty.
            if (Midetec.eCLib.User.Sprache == null | Midetec.eCLib.User.Sprache == "")
                if (BusinessLayerBase.BusinessBaseObject.Ticket != null)
                    Midetec.eCLib.User.Sprache = BusinessLayerBase.BusinessBaseObject.Ticket.Sprache;

            DataTable dt = GetHilfsDatenTable(Midetec.eCLib.User.Sprache, objectName, withoutDeletedRows);
            // The table name set inside GetHilfsDatenTable is replaced here by "hil" + objectName.
            dt.TableName = "hil" + objectName;
            return dt;
        }


        public DataTable CreateTableExportJob(Guid JobID)
        {
            // Returns only the schema, no rows. JobID defaults to the passed id. TimeStampAnl's
            // DefaultValue is one fixed DateTime taken now, so every row added later gets that
            // same time. PK_ExportJob and FK_Person stay DBNull unless set.
            DataTable dt_ExJob = new DataTable("ExportJob");

            //PK
            DataColumn newCol = new DataColumn("PK_ExportJob", typeof(System.Guid));
            dt_ExJob.Columns.Add(newCol);

            //JobID
            newCol = new DataColumn("JobID", typeof(System.Guid));
            newCol.DefaultValue = JobID;
            dt_ExJob.Columns.Add(newCol);

            //FK Person
            newCol = new DataColumn("FK_Person", typeof(System.Guid));
            dt_ExJob.Columns.Add(newCol);

            //Datum
            newCol = new DataColumn("TimeStampAnl", typeof(System.DateTime));
            newCol.DefaultValue = DateTime.Now;
            dt_ExJob.Columns.Add(newCol);

            return dt_ExJob;
        }

        /// <summary>
        /// Mit dieser Methode wird eine DataTable in eine Tabelle bulk-inserted
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="tableName"></param>
        public void BulkInsert(DataTable dt, String tableName, Boolean fireTriggers = false)
        {
            // TableLock is always on, and FireTriggers is added only on request; BulkCopyTimeout
            // 360 is in seconds. Without ColumnMappings, SqlBulkCopy maps source to destination
            // columns by ordinal, so dt's column order must match the target table.
            SqlBulkCopyOptions sqlBulkOptions = SqlBulkCopyOptions.TableLock;
            if (fireTriggers) sqlBulkOptions = SqlBulkCopyOptions.TableLock | SqlBulkCopyOptions.FireTriggers;

            var copy = new SqlBulkCopy(IDataAccessLayerBase.DBConnectionInfo.ConnectionString, sqlBulkOptions);
            copy.BulkCopyTimeout = 360;

            copy.DestinationTableName = tableName;
            copy.WriteToServer(dt);
        }

        /// <summary>
        /// Mit dieser Methode wird eine DataTable in eine Tabelle bulk-inserted
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="tableName"></param>
        public void BulkInsert(DataTable dt, String tableName, String database, Boolean fireTriggers = false)
        {
            SqlBulkCopyOptions sqlBulkOptions = SqlBulkCopyOptions.TableLock;
            if (fireTriggers) sqlBulkOptions = SqlBulkCopyOptions.TableLock | SqlBulkCopyOptions.FireTriggers;

            // Only the key half of each entry is compared, lowercased and trimmed, and the key
            // keeps its original spelling. Example: "Data Source=s;Initial Catalog=A;Integrated
            // Security=true" with database "B" becomes "Data Source=s;Initial Catalog=B;Integrated
            // Security=true".
            String sConnectionString = IDataAccessLayerBase.DBConnectionInfo.ConnectionString;


            var connStringArry = sConnectionString.Split(';');
            // Each "initial catalog" or "database" entry is pointed at database. If neither is
            // present, no swap takes place.
            for (int i = 0; i < connStringArry.Length; i++)
            {
                // The key is the part before the first '='.
                var confArry = connStringArry[i].Split('=');
                if (confArry[0].ToLower().Trim() == "initial catalog" || confArry[0].ToLower().Trim() == "database")
                {
                    connStringArry[i] = confArry[0] + "=" + database;
                }
            }
            // Only the catalog entry is changed. All other entries stay as they were.
            sConnectionString = string.Join(";", connStringArry);
            var copy = new SqlBulkCopy(sConnectionString, sqlBulkOptions);
            copy.BulkCopyTimeout = 360;

            copy.DestinationTableName = tableName;
            copy.WriteToServer(dt);
        }

        public void BulkInsert(DataTable dataTable, String tableName, DataSource dataSource, Boolean fireTriggers = false)
        {
            SqlBulkCopyOptions sqlBulkOptions = SqlBulkCopyOptions.TableLock;
            if (fireTriggers)
                sqlBulkOptions = SqlBulkCopyOptions.TableLock | SqlBulkCopyOptions.FireTriggers;

            // Same settings as the other BulkInsert overloads, with the target chosen by
            // dataSource's connection string.
            var copy = new SqlBulkCopy(dataSource.ConnectionString, sqlBulkOptions);
            copy.BulkCopyTimeout = 360;

            copy.DestinationTableName = tableName;
            copy.WriteToServer(dataTable);
        }

        protected DataTable GetHilfsDaten(string objectName, string Sprache, StDeletedRow withoutDeletedRows)
        {
            // An empty Sprache falls back to User.Sprache, which is first filled from the Ticket
            // when it is itself empty.
            if (string.IsNullOrEmpty(Sprache))
            {
                if (Midetec.eCLib.User.Sprache == null | Midetec.eCLib.User.Sprache == "")
                    Midetec.eCLib.User.Sprache = BusinessLayerBase.BusinessBaseObject.Ticket.Sprache;
                Sprache = Midetec.eCLib.User.Sprache;
            }

            DataTable dt = GetHilfsDatenTable(Sprache, objectName, withoutDeletedRows);
            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetHilfsDatenKontrollenStatus(string objectName, bool all)
        {
            DataTable dt = md.GetKontrollenStatus(objectName, Sprache);

            if (all)
            {
                // The optional first row carries PK_STKontrollstatus 0 and "---"; all other
                // columns keep their defaults.
                DataRow drnew = dt.NewRow();
                drnew["PK_STKontrollstatus"] = 0;
                drnew["Bezeichnung"] = "---";
                dt.Rows.InsertAt(drnew, 0);
            }
            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetHilfsDatenText(string objectName)
        {
            return GetHilfsDatenText(objectName, false);
        }

        protected DataTable GetHilfsDatenText(string objectName, bool allRow)
        {
            DataTable dt = md.GetHilfsDatenText(Sprache, objectName);

            // The placeholder uses pkInt 0, so its Int32 columns read 0 rather than -1.
            if (allRow)
            {
                InsertRowForNothingSelected(dt, 0);
            }

            dt.TableName = "hil" + objectName;
            return dt;
        }



        protected DataTable GetKonZertStatusAlle(string objectName)
        {
            DataTable dt = md.GetKonZertStatusAlle(Sprache, objectName);
            dt.TableName = "hil" + objectName;

            return dt;
        }



        protected DataTable GetAlleVerantwortlichen(string objectName, bool addAll)
        {
            DataTable dt = md.GetAlleVerantwortlichen();
            if (addAll)
                // Leerzeile einfügen
                InsertRowForNothingSelected(dt);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleKunden(string objectName, bool addAll)
        {
            DataTable dt = md.GetAlleKunden();
            if (addAll)
                // Leerzeile einfügen
                InsertRowForNothingSelected(dt);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetDuengemittelStamm(string objectName, bool addAll)
        {
            DataTable dt = md.GetAlleDuengemittel(Sprache);
            if (addAll)
                // Leerzeile einfügen
                InsertRowForNothingSelected(dt);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetKonZertSaison(params object[] param)
        {

            // Convention shared by several params lookups. param[0] is the object name used for
            // the "hil" table name. Exactly two arguments add an "all" row with its text in column
            // 2, exactly three add a placeholder row, and any other count adds none. Only the
            // count of extra arguments matters, not their values: ("Saison", true) gives hilSaison
            // with an "all" row. With no arguments, param[0] throws.
            DataTable dt = md.GetKonZertSaisonAlle(Sprache, param[0].ToString(), WebApplicationSettings.WebProject);

            if (param.Length == 2) //Alle
                addRowAll(dt, 2);
            else if (param.Length == 3) // Leerzeile
                InsertRowForNothingSelected(dt);

            dt.TableName = "hil" + param[0].ToString();
            return dt;
        }


        protected DataTable GetKonZertSaison(string TableName, bool IsUsed)
        {
            return GetKonZertSaison(new string[] { TableName }, IsUsed);
        }

        protected DataTable GetKonZertSaison(string[] param, bool IsUsed)
        {
            // The string array is passed as the params object[] itself, so an array holding one
            // name adds no extra row.
            var dtSaison = GetKonZertSaison(param);
            var dtsaisonTmp = (dtSaison.Copy());
            dtsaisonTmp.Clear();
            // When no row is in use, the result stays empty whatever IsUsed asks for. Otherwise
            // only rows whose IsUsed equals the argument are kept: with rows used, unused, used
            // and IsUsed false, only the middle row remains. A DBNull IsUsed makes the cast throw.
            if((dtSaison.Select("IsUsed = true")).Length > 0)
            {
                foreach (DataRow row in dtSaison.Rows)
                {
                    if ((bool)row["IsUsed"] == IsUsed)
                    {
                        dtsaisonTmp.ImportRow(row);
                    }
                }             
            }
            // The key PK_KonzertSaison is set on the filtered copy, which keeps the "hil" table
            // name through Copy.
            dtsaisonTmp.PrimaryKey = new DataColumn[] { dtsaisonTmp.Columns["PK_KonzertSaison"] };
            return dtsaisonTmp;
        }

        protected DataTable GetMeldung(string objectName)
        {
            DataTable dt = md.GetMeldung(Sprache, objectName);

            dt.TableName = "hil" + objectName;
            DataRow row = dt.NewRow();
            return dt;
        }

        protected DataTable GetHilfsDaten(string objectName, bool all, StDeletedRow withoutDeletedRows = StDeletedRow.Show)
        {

            // The placeholder here uses pkInt 0, so its key reads 0.
            DataTable dt = GetHilfsDatenTable(Sprache, objectName, withoutDeletedRows);

            if (all)
            {
                InsertRowForNothingSelected(dt, 0);
            }
            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetHilfsDatenLeer(string objectName, StDeletedRow withoutDeletedRows = StDeletedRow.Show)
        {

            if (md == null)
                md = new MetaDaten(ApplicationSettings.IsWebApp);

            // The data is copied and the table emptied, so the placeholder can be added first and
            // the original rows re-imported behind it in their former order.
            DataTable dt = GetHilfsDatenTable(Sprache, objectName, withoutDeletedRows);

            DataTable dtcopy = dt.Copy();
            dt.Clear();

            DataRow drnew = dt.NewRow();
            drnew[0] = 0;

            // Columns from index 1 on are made nullable and writable so the placeholder may leave
            // them empty. Column 0 keeps its constraints and receives 0. Bezeichnung, Code and
            // Reihung must exist, or the assignments below throw.
            for (int i = 1; i < dt.Columns.Count; i++)
            {
                dt.Columns[i].AllowDBNull = true;
                dt.Columns[i].ReadOnly = false;
            }

            drnew["Bezeichnung"] = "---";
            drnew["Code"] = "---";
            drnew["Reihung"] = -1;
            if (dt.Columns.Contains("Del"))
                drnew["Del"] = 0;

            dt.Rows.Add(drnew);

            // AcceptChanges marks the placeholder Unchanged before the rows are re-imported;
            // ImportRow keeps each imported row's own state.
            dt.AcceptChanges();
            foreach (DataRow drCopy in dtcopy.Rows)
                dt.ImportRow(drCopy);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetHilfsDatenLeer(string objectName, string Sprache, StDeletedRow withoutDeletedRows = StDeletedRow.Show)
        {

            if (md == null)
                md = new MetaDaten(ApplicationSettings.IsWebApp);

            // Same as the overload above, but Reihung is not set and no AcceptChanges runs, so the
            // placeholder stays in Added state.
            DataTable dt = GetHilfsDatenTable(Sprache, objectName, withoutDeletedRows);

            DataTable dtcopy = dt.Copy();
            dt.Clear();

            DataRow drnew = dt.NewRow();
            drnew[0] = 0;

            for (int i = 1; i < dt.Columns.Count; i++)
            {
                dt.Columns[i].AllowDBNull = true;
                dt.Columns[i].ReadOnly = false;
            }

            drnew["Bezeichnung"] = "---";
            drnew["Code"] = "---";
            if (dt.Columns.Contains("Del"))
                drnew["Del"] = 0;

            dt.Rows.Add(drnew);

            foreach (DataRow drCopy in dtcopy.Rows)
                dt.ImportRow(drCopy);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetHilfsDaten(string objectName, bool all, bool nullValue, StDeletedRow withoutDeletedRows = StDeletedRow.Show)
        {

            DataTable dt = GetHilfsDatenTable(Sprache, objectName, withoutDeletedRows);
            dt.TableName = "hil" + objectName;

            if (all)
            {
                // The all row needs PK_ST, Bezeichnung, Code and Del columns. Column 0 is then
                // kept unique and as the key, so a second row with key 0 is rejected.
                DataRow drnew = dt.NewRow();
                drnew["PK_ST"] = 0;
                drnew["Bezeichnung"] = "---";
                drnew["Code"] = "0";
                drnew["Del"] = 0;

                dt.Rows.InsertAt(drnew, 0);
                dt.Columns[0].Unique = true;
                dt.PrimaryKey = new DataColumn[]{
                        dt.Columns[0]
                };
            }

            if (nullValue)
            {
                DataRow drnew = dt.NewRow();
                drnew[0] = DBNull.Value;
                drnew[1] = "---";
                drnew["Del"] = 0;

                dt.Columns[0].AllowDBNull = true;

                // Inserted after the all row, so with both flags set the null row comes first and
                // the all row second.
                dt.Rows.InsertAt(drnew, 0);
            }
            return dt;
        }


        protected DataTable GetAlleAuftragsarten(bool AllRow = false)
        {
            // The client comes from User.FK_Client, and the table is named hilAuftragsArt whatever
            // object name the caller uses.
            return GetAlleAuftragsarten(Midetec.eCLib.User.FK_Client, AllRow);
        }

        protected DataTable GetAlleAuftragsarten(int FK_Client, bool AllRow = false)
        {
            IDataAccessLayerBase.IDataAccessObject objectGetMembership = getDataAccessObject("AuftragsArt");
            DataTable dtmanTypes = objectGetMembership.GetDaten(FK_Client.ToString());
            dtmanTypes.TableName = "hilAuftragsArt";
            if (AllRow) InsertRowForNothingSelected(dtmanTypes);

            return dtmanTypes;
        }

        protected DataTable GetSprache(params object[] param)
        {

            DataTable dt = md.GetSprache();

            if (param.Length == 2) //Alle
                addRowAll(dt, 2);
            else if (param.Length == 3) // Leerzeile
                InsertRowForNothingSelected(dt);

            // Follows the same argument-count convention as GetKonZertSaison, which is also used
            // by GetSpracheDetail, GetLaender, GetBundeslaender, GetNummerArt and the params
            // GetAlleKonZertDienstleistungen.
            dt.TableName = "hil" + param[0].ToString();
            return dt;
        }

        protected DataTable GetSpracheDetail(params object[] param)
        {

            DataTable dt = md.GetSpracheDetail();


            if (param.Length == 2) //Alle
                addRowAll(dt, 2);
            else if (param.Length == 3) // Leerzeile
                InsertRowForNothingSelected(dt);

            dt.TableName = "hil" + param[0];
            return dt;
        }

        protected DataTable GetDemoUser(string objektName)
        {
            DataTable dt = md.GetDemoUser();

            dt.TableName = "hil" + objektName;
            return dt;
        }
        protected DataTable GetZuordnungsart(string objectName)
        {
            DataTable dt = md.GetZuordnungsart(Sprache, objectName);

            dt.TableName = "hil" + objectName;
            return dt;
        }
        protected DataTable GetZuordnungsartLoc(string objectName)
        {
            // ZuordnungsartLoc is loaded with two "0" arguments and named like the other lookups.
            DataTable dt = getDataAccessObject("ZuordnungsartLoc").GetDaten("0", "0");

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetLaender(params object[] param)
        {

            DataTable dt = md.GetLaender();

            if (param.Length == 2) //Alle
                addRowAll(dt, 2);
            else if (param.Length == 3) // Leerzeile
                InsertRowForNothingSelected(dt);

            dt.TableName = "hil" + param[0].ToString();
            // The key is set after any extra row is inserted, so the placeholder's ISOCode must
            // not equal a real one; a duplicate makes the PrimaryKey assignment throw.
            dt.PrimaryKey = new DataColumn[] { dt.Columns["ISOCode"] };
            return dt;
        }

        protected DataTable GetLaenderLandname(string objectName)
        {
            return GetLaenderLandname(objectName, false);
        }

        protected DataTable GetLaenderLandname(string objectName, bool all)
        {
            DataTable dt = md.GetLaenderLandname();
            // The all row puts its text in column 1 here, not column 2.
            if (all)
                addRowAll(dt, 1);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetSuchkriterium(string objectName)
        {

            DataTable dt = md.GetSuchkriterium(Sprache, objectName);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleSprachenLand(string objectName, bool all)
        {

            DataTable dt = md.GetAlleSprachenLand();
            if (all)
                addRowAll(dt, 1);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleSprachen(string objectName)
        {
            return GetAlleSprachen(objectName, false);
        }

        protected DataTable GetAlleSprachen(string objectName, bool all)
        {

            DataTable dt = md.GetAlleSprachen();
            if (all)
                InsertRowForNothingSelected(dt);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleTracecategories(string objectName, bool allRow)
        {
            // Language and user are set on the data access object before GetDaten;
            // GetAlleKostentraeger does the same.
            var dataAccessObject = getDataAccessObject("TraceCategories");
            dataAccessObject.Sprache = Sprache;
            dataAccessObject.User = this.User;
            DataTable dt = dataAccessObject.GetDaten();
            if (allRow) InsertRowForNothingSelected(dt);
            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleKonZertSaisonen(string objectName)
        {
            return GetAlleKonZertSaisonen(objectName, false);
        }

        protected DataTable GetAlleKonZertSaisonen(string objectName, bool all)
        {

            DataTable dt = md.GetAlleKonZertSaisonen(WebApplicationSettings.WebProject);
            if (all)
                InsertRowForNothingSelected(dt);

            dt.TableName = "hil" + objectName;

            // ist wichtig bei Post-Back (asp.net in Updatepanel-Controls), da das Primary Key nur einmal gesetzt werden kann und bei 
            // postbacks von zusätzlichen Controls es zu einer Fehlermeldung kommt.
            if (dt.PrimaryKey.Length == 0)
                dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };

            return dt;
        }

        protected DataTable GetAlleLaender(string objectName, bool insertAllRow)
        {
            DataTable dt = md.GetAlleLaender();

            if (insertAllRow)
                InsertRowForNothingSelected(dt);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleLaender(string objectName)
        {
            return GetAlleLaender(objectName, false);
        }

        protected DataTable GetAlleKostentraeger(string objectName, bool AllRow)
        {
            return GetAlleKostentraeger(objectName, AllRow, -1);
        }

        protected DataTable GetAlleKostentraeger(string objectName, bool AllRow, int FK_Client)
        {

            // FK_Client is sent as text, and the two-argument overload sends "-1".
            IDataAccessLayerBase.IDataAccessObject objectGetMembership = getDataAccessObject("AlleKostentraeger");
            objectGetMembership.Sprache = Sprache;
            objectGetMembership.User = this.User;
            DataTable dt = objectGetMembership.GetDaten(FK_Client.ToString());
            if (AllRow) InsertRowForNothingSelected(dt);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        public DataTable GetFileManagerFormToST()
        {

            IDataAccessLayerBase.IDataAccessObject objectGetMembership = getDataAccessObject(FILEMANAGERFORMTOSTDENORM);
            DataTable dt = objectGetMembership.GetDaten();
            dt.TableName = "hilFileManagerFormToST";

            return dt;
        }

        public DataTable GetFileManagerFormToST(int pk_FilemanagerForm)
        {

            IDataAccessLayerBase.IDataAccessObject objectGetMembership = getDataAccessObject(FILEMANAGERFORMTOSTDENORM);
            DataTable dt = objectGetMembership.GetDaten(pk_FilemanagerForm.ToString());
            dt.TableName = "hilFileManagerFormToST";

            return dt;
        }

        protected DataTable GetAlleLaenderZuAdresse(string objectName)
        {
            DataTable dt = md.GetAlleLaenderZuAdresse();

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleFreieFelderArt(string objectName)
        {
            DataTable dt = md.GetAlleFreieFelderArt(Sprache);

            dt.TableName = "hil" + objectName;
            return dt;
        }
        protected DataTable GetAlleKontrollstellen(string objectName)
        {
            DataTable dt = md.GetAlleKontrollstellen(Midetec.eCLib.User.FK_Client);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleNummernArten(string objectName)
        {
            return GetAlleNummernArten(objectName, false);
        }

        protected DataTable GetAlleNummernArten(string objectName, bool all)
        {
            return GetAlleNummernArten(objectName, all, Midetec.eCLib.User.FK_Client);
        }

        protected DataTable GetAlleNummernArten(string objectName, bool all, int FK_Client)
        {
            DataTable dt = md.GetAlleNummernArten(Sprache, FK_Client);
            if (all)
                addRowAll(dt, 1);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleMasterservices(params object[] param)
        {

            // Loads services with the second argument true and keeps only rows with MasterService
            // = true, in a clone of the schema. The argument-count convention is then applied to
            // the filtered table.
            DataTable dt = md.GetAlleKonZertDienstleistungen(this.Sprache, true, false, Midetec.eCLib.User.PK_Person, false);

            DataTable dtMsLoc = dt.Clone();

            foreach (DataRow drMs in dt.Select("MasterService = true"))
                dtMsLoc.ImportRow(drMs);


            switch (param.Length)
            {
                case 2: //Alle
                    addRowAll(dtMsLoc, 2);
                    break;
                case 3: // Leerzeile
                    InsertRowForNothingSelected(dtMsLoc);
                    break;
            }

            dtMsLoc.TableName = "hil" + param[0];
            return dtMsLoc;
        }


        protected DataTable GetAlleKonZertDienstleistungen(params object[] param)
        {

            // By C# overload resolution, a call such as ("x", true) binds to the typed overloads
            // below. This params version is reached only when an object[] is passed whole or the
            // arguments fit no typed overload.
            DataTable dt = md.GetAlleKonZertDienstleistungen(this.Sprache, false, false, Midetec.eCLib.User.PK_Person, false);

            if (param.Length == 2) //Alle
                addRowAll(dt, 2);
            else if (param.Length == 3) // Leerzeile
                InsertRowForNothingSelected(dt);

            dt.TableName = "hil" + param[0].ToString();
            return dt;
        }

        protected DataTable GetAlleKonZertDienstleistungen(string objectName)
        {
            return GetAlleKonZertDienstleistungen(objectName, false);
        }

        protected DataTable GetAlleKonZertDienstleistungen(string objectName, bool allRow)
        {
            return GetAlleKonZertDienstleistungen(objectName, allRow, false);
        }

        protected DataTable GetAlleKonZertDienstleistungen(string objectName, bool allRow, bool WithMasterService)
        {
            return GetAlleKonZertDienstleistungen(objectName, allRow, WithMasterService, false);
        }

        protected DataTable GetAlleKonZertDienstleistungen(string objectName, bool allRow, bool WithMasterService, bool FilterMandant)
        {
            // These overloads take FK_Client from the Ticket's user, so a Ticket is required; the
            // int overloads let the caller pass the client.
            return GetAlleKonZertDienstleistungen(objectName, allRow, WithMasterService, FilterMandant, false, BusinessLayerBase.BusinessBaseObject.Ticket.User.FK_Client);
        }

        protected DataTable GetAlleKonZertDienstleistungen(string objectName, bool allRow, bool WithMasterService, bool FilterMandant, bool AuchDel)
        {
            return GetAlleKonZertDienstleistungen(objectName, allRow, WithMasterService, FilterMandant, AuchDel, BusinessLayerBase.BusinessBaseObject.Ticket.User.FK_Client);
        }

        protected DataTable GetAlleKonZertDienstleistungen(string objectName, bool allRow, bool WithMasterService, bool FilterMandant, bool AuchDel, bool ConsiderAktivSyssetting)
        {
            return GetAlleKonZertDienstleistungen(objectName, allRow, WithMasterService, FilterMandant, AuchDel, ConsiderAktivSyssetting, BusinessLayerBase.BusinessBaseObject.Ticket.User.FK_Client);
        }

        protected DataTable GetAlleKonZertDienstleistungen(string objectName, bool allRow, bool WithMasterService, bool FilterMandant, bool AuchDel, int FK_Client)
        {
            return GetAlleKonZertDienstleistungen(objectName, allRow, WithMasterService, FilterMandant, AuchDel, false, FK_Client);
        }

        protected DataTable GetAlleKonZertDienstleistungen(string objectName, bool allRow, bool WithMasterService, bool FilterMandant, bool AuchDel, bool ConsiderAktivSyssettin, int FK_Client)
        {
            // The placeholder is built with pkInt 1, so its Int32 columns read 1.
            DataTable dt = md.GetAlleKonZertDienstleistungen(Sprache, WithMasterService, FilterMandant, Midetec.eCLib.User.PK_Person, AuchDel, ConsiderAktivSyssettin, FK_Client);
            if (allRow) InsertRowForNothingSelected(dt, 1);
            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleGruppen(string objectName)
        {

            DataTable dt = md.GetAlleGruppen(Sprache);

            dt.TableName = "hil" + objectName;


            return dt;
        }

        protected DataTable GetAlleSysGruppen(string objectName)
        {

            DataTable dt = md.GetAlleSysGruppen(Sprache);

            dt.TableName = "hil" + objectName;


            return dt;
        }

        protected DataTable GetAlleSysGruppenOhneModul(string objectName)
        {

            DataTable dt = md.GetAlleSysGruppenOhneModul(Sprache);

            dt.TableName = "hil" + objectName;


            return dt;
        }
        /// <summary>
        /// Gibt alle Dokumente der angegebenen Gruppen zurück.
        /// </summary>
        /// <param name="formKey">Formular Gruppe</param>
        protected DataTable GetAlleDokumente(FilemanagerFormKey formKey, bool includeDeleted = false)
        {
            IDataAccessLayerBase.IDataAccessObject objectGetMembership = getDataAccessObject("PrintDocumente");
            // includeDeleted is sent as "True" or "False". The table keeps the name the data
            // access object returns, prefixed with "hil".
            DataTable dt = objectGetMembership.GetDaten(((int)formKey).ToString(), "-1", includeDeleted.ToString());
            dt.TableName = "hil" + dt.TableName;
            return dt;
        }

        protected DataTable GetAlleDokumente(FilemanagerFormKey[] formKey, bool includeDeleted = false)
        {
            // Several form keys are sent as their integer values joined with "-"; for example,
            // keys with values 4 and 7 become "4-7".
            var formKeys = string.Join("-", formKey.Select(f => Convert.ToInt32(f)).ToArray());
            IDataAccessLayerBase.IDataAccessObject objectGetMembership = getDataAccessObject("PrintDocumente");
            DataTable dt = objectGetMembership.GetDaten(formKeys, "-1", includeDeleted.ToString());
            dt.TableName = "hil" + dt.TableName;
            return dt;
        }

        /// <summary>
        /// Fügt der übergebenen Tabelle eine Zeile ein für den ComboBox gedacht ist.
        /// der Wert muß [Resources.KeyAlle] für de mehrsprachige verwendet werden
        /// oder für die Sprach-Neutrale [Resources.KeyAlleSprachNeutral]
        /// </summary>
        /// <param name="dt">Die Tabelle</param>
        public void addRowAll(DataTable dt, Int32 colIndex)
        {
            // Clearing Constraints removes this table's constraints, including its primary key, so
            // the placeholder cannot collide with a real key; the table keeps no key afterwards.
            // The "Alle" lookup may load the subtype caches on first use.
            dt.Constraints.Clear();

            DataRow drinsert = dt.NewRow();
            DataTable Hilfsdaten = GetHilfsDatenTable(Sprache, "Alle", StDeletedRow.Show);

            Int32 i = 0;
            foreach (DataColumn dc in dt.Columns)
            {
                // Only the column at colIndex gets the "---" text. Every other column gets
                // Guid.Empty, DateTime.Now for date columns, or 0, even string columns, which
                // then hold "0".
                if (i == colIndex)
                {
                    //Ev einen guid Wert erzeugen bzw Text, also Resources Wert
                    if (Hilfsdaten.Rows.Count > 0)
                        drinsert[colIndex] = "---";
                    else
                        drinsert[i] = "---";
                }
                else
                {
                    if (dt.Columns[dc.ColumnName].DataType == typeof(Guid))
                        drinsert[i] = Guid.Empty;
                    else if (dt.Columns[dc.ColumnName].DataType == typeof(DateTime))
                        drinsert[i] = DateTime.Now;
                    else
                        drinsert[i] = 0;
                }
                i++;
            }

            // A colIndex at or past the column count leaves every column at its non-text default,
            // with no "---" anywhere.
            dt.Rows.InsertAt(drinsert, 0);
        }

        public void addRowAll(DataTable dt)
        {
            DataRow drinsert = dt.NewRow();

            foreach (DataColumn dc in dt.Columns)
            {
                //Ev einen guid Wert erzeugen bzw Text, also Resources Wert
                string columnDataType = dc.DataType.ToString();
                if (columnDataType == "System.String")
                {
                    // Assigning "---" throws when the column's MaxLength is below 3, and the catch
                    // then stores "-". Unlike the colIndex overload, constraints are kept, so
                    // InsertAt can still fail on a duplicate key.
                    try
                    {
                        drinsert[dc.ColumnName] = "---";
                    }
                    catch //Leider muß man hier auf die MaxWertDerSpalte gehen, da man den Text selber holen muß. Less-Memory-Mode
                    {
                        drinsert[dc.ColumnName] = "-";
                    }
                }

                // Types without a case, such as Decimal, keep their column default. String
                // columns, already set above, pass through the switch untouched.
                switch (columnDataType)
                {
                    case "System.Int32":
                        drinsert[dc.ColumnName] = 0;
                        break;
                    case "System.DateTime":
                        drinsert[dc.ColumnName] = DateTime.Now;
                        break;
                    case "System.Guid":
                        //Pk-Guid auf Leer setzen weil Guid.Empty nicht als Klon ausgeliefert wird.
                        drinsert[dc.ColumnName] = Guid.Empty;
                        break;
                    case "System.Boolean":
                        //PK boolean auf false
                        drinsert[dc.ColumnName] = false;
                        break;
                    default:
                        break;
                }

            }

            dt.Rows.InsertAt(drinsert, 0);
        }



        #region Tabellen für Combos, Grids

        protected DataTable GetAlleKontrollArten(string objectName)
        {
            return GetAlleKontrollArten(objectName, false);
        }

        protected DataTable GetAlleKontrollArten(string objectName, bool all)
        {

            // The "hil" name is passed as the GetDaten argument, and the table is returned under
            // whatever name the data access object gives it.
            DataTable dt = getDataAccessObject("AlleKontrollArten").GetDaten("hil" + objectName);
            if (all)
                InsertRowForNothingSelected(dt);

            return dt;
        }


        protected DataTable GetAlleNummernZuPersonen(string objectName)
        {
            DataTable dt = md.GetAlleNummernZuPersonen();

            dt.TableName = "hil" + objectName;
            return dt;
        }



        protected DataTable GetAlleDuengemittel(string objectName)
        {
            DataTable dt = md.GetAlleDuengemittel(Sprache);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleFuttermittel(string objectName)
        {
            DataTable dt = md.GetAlleFuttermittel(Sprache);

            dt.TableName = "hil" + objectName;
            return dt;
        }


        protected DataTable GetSTPlz(string objectName)
        {
            DataTable dt = md.GetSTPlz();

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAllePersonen(string objectName)
        {
            DataTable dt = md.GetAllePersonen();

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleProdukte(string objectName)
        {

            DataTable dt = md.GetAlleProdukte(Sprache, null, null);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleProdukte(string objectName, bool? zertifikatsGruppe, bool? produktKategorie)
        {

            DataTable dt = md.GetAlleProdukte(Sprache, zertifikatsGruppe, produktKategorie);

            dt.TableName = "hil" + objectName;
            return dt;

        }


        /// <summary>
        /// Gibt eine DataTable mit Verknüpfungsarten zurück. Nutzt die Windows Lokailierung anhand Current Culture
        /// </summary>
        /// <returns>DataTable</returns>
        public DataTable GetAlleVerknuepfungsarten(string objectName)
        {
            return GetAlleVerknuepfungsarten(objectName, true, true);
        }

        public DataTable GetAlleVerknuepfungsarten(string objectName, bool Verknuepfungsart, bool Kategorie, bool VerknuepfungsartAll = false)
        {

            IDataAccessLayerBase.IDataAccessObject objectGetMembership = getDataAccessObject("VerknuepfungsartenAll");
            // The three flags are sent as "1" or "0". The one-argument overload asks for both
            // Verknuepfungsart and Kategorie.
            DataTable dtVerknuepfungsarten = objectGetMembership.GetDaten(Verknuepfungsart ? "1" : "0", Kategorie ? "1" : "0", VerknuepfungsartAll ? "1" : "0");

            dtVerknuepfungsarten.TableName = "hil" + objectName;
            return dtVerknuepfungsarten;
        }


        /// <summary>
        /// Erstellt eine Liste der Monate
        /// </summary>  
        public DataTable getAlleMonate(string objectName, bool addAll)
        {

            DataTable table = new DataTable("hil" + objectName);
            DataColumn pkst = new DataColumn("PK_ST", typeof(Int32));
            table.Columns.Add(pkst);
            DataColumn bez = new DataColumn("Bezeichnung", typeof(string));
            table.Columns.Add(bez);
            DataColumn code = new DataColumn("Code", typeof(string));
            table.Columns.Add(code);
            DataColumn reihung = new DataColumn("Reihung", typeof(Int32));
            table.Columns.Add(reihung);
            DataColumn del = new DataColumn("Del", typeof(Boolean));
            table.Columns.Add(del);
            //Boolean: Aktueller Monat falls enumMonths.Month entspricht
            DataColumn akt = new DataColumn("Aktuell", typeof(Boolean));
            table.Columns.Add(akt);

            // GetInstance(null) yields the current culture's format. It is replaced by the user's
            // SpracheUI culture when the Ticket, the user and the culture name all work; any
            // exception keeps the current culture.
            DateTimeFormatInfo DTformat = DateTimeFormatInfo.GetInstance(null);
            try
            {
                DTformat = DateTimeFormatInfo.GetInstance(new CultureInfo(((IBusinessLayerBase.Authentication.IUserLight)BusinessLayerBase.BusinessBaseObject.Ticket.User).SpracheUI));
            }
            catch { }

            String[] sMonth = DTformat.MonthNames;
            int Monat = DateTime.Now.Month;

            // The placeholder is added before the months, so it is row 0. With pkInt 0 it has
            // PK_ST 0 and Reihung 0, the same Reihung as January, and Aktuell false.
            if (addAll)
                InsertRowForNothingSelected(table, 0);

            // Adds twelve rows: PK_ST 1 to 12, the month name, Code "12" on every row, Reihung 0
            // to 11, Del false, and Aktuell true only for the current month, so in March only
            // PK_ST 3. MonthNames holds a thirteenth entry, which is not used. AcceptChanges then
            // makes all rows Unchanged.
            for (int i = 0; i < 12; i++)
                table.Rows.Add(new object[] { i + 1, sMonth[i], "12", i, false, (i + 1) == Monat });

            table.AcceptChanges();

            return table;
        }

        /// <summary>
        /// Erstellt eine Liste der Wochentage
        /// </summary>  
        public DataTable getAlleWochenTage(string objectName)
        {

            DataTable table = new DataTable("hil" + objectName);
            DataColumn pkst = new DataColumn("PK_ST", typeof(int));
            table.Columns.Add(pkst);
            DataColumn bez = new DataColumn("Bezeichnung", typeof(string));
            table.Columns.Add(bez);

            DateTimeFormatInfo DTformat = DateTimeFormatInfo.GetInstance(null);

            try
            {
                DTformat = DateTimeFormatInfo.GetInstance(new CultureInfo(((IBusinessLayerBase.Authentication.IUserLight)BusinessLayerBase.BusinessBaseObject.Ticket.User).SpracheUI));
            }
            catch { }

            // DayNames starts with Sunday in every culture, so PK_ST 1 is Sunday and 7 is
            // Saturday, whatever the culture's first day of the week.
            String[] DayNames = DTformat.DayNames;

            for (int i = 0; i < DayNames.Length; i++)
                table.Rows.Add(new object[] { i + 1, DayNames[i] });

            table.AcceptChanges();

            return table;
        }

        /// <summary>
        /// Erstellt eine Liste der der letzten xy Jahre
        /// </summary>  
        public DataTable getAnzahlJahre(string objectName, Int32 anzahlJahre)
        {

            DataTable table = new DataTable("hil" + objectName);
            DataColumn pkst = new DataColumn("PK_ST", typeof(Int32));
            table.Columns.Add(pkst);
            DataColumn bez = new DataColumn("Bezeichnung", typeof(string));
            table.Columns.Add(bez);

            table.PrimaryKey = new DataColumn[] { table.Columns["PK_ST"] };

            int CurYear = DateTime.Now.Year;

            // Counts down from the current year Y: with anzahlJahre 3 the rows are Y, Y-1 and Y-2,
            // and zero or a negative count gives an empty table. PK_ST is the key.
            for (int i = CurYear; i > CurYear - anzahlJahre; i--)
                table.Rows.Add(new object[] { i, i.ToString() });

            table.AcceptChanges();

            return table;
        }


        protected DataTable GetAlleRohprodukte(string objectName)
        {
            DataTable dt = md.GetAlleRohprodukte(Sprache);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleSTSorten(string objectName)
        {
            DataTable dt = md.GetAlleSTSorten(Sprache);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleRohprodukteZuKulturstamm(string objectName)
        {
            DataTable dt = md.GetAlleRohprodukteZuKulturstamm(Sprache);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleHaltungssystemZuTierstamm(string objectName)
        {
            DataTable dt = md.GetAlleHaltungssystemZuTierstamm(Sprache);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleRohprodukteZuTierstamm(string objectName)
        {
            DataTable dt = md.GetAlleRohprodukteZuTierstamm(Sprache);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleAlmen(string objectName)
        {

            // The placeholder needs PK_Alm, Bezeichnung and AlmCode, and uses Guid.Empty as its
            // key; other columns keep their defaults.
            DataTable dt = md.GetAlleAlmen(Sprache);
            //Add Empty Row

            DataRow drAlle = dt.NewRow();

            drAlle["PK_Alm"] = new Guid(Guid.Empty.ToString());
            drAlle["Bezeichnung"] = "---";
            drAlle["AlmCode"] = "";

            dt.Rows.InsertAt(drAlle, 0);

            //Add TableName

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleTiere(params object[] param)
        {
            return GetAlleTiere(false, param);
        }

        protected DataTable GetAlleTiere(bool IncludeDeleted, params object[] param)
        {
            DataTable dt = md.GetAlleTiere(Sprache, IncludeDeleted);

            // Two arguments insert the localized all row from the Alle subtype list via
            // InsertAllRow, not addRowAll, so the table's constraints stay in place.
            if (param.Length == 2) //Alle
                InsertAllRow(dt, 2);
            else if (param.Length == 3) // Leerzeile
                InsertRowForNothingSelected(dt);

            dt.TableName = "hil" + param[0].ToString();
            return dt;
        }

        protected DataTable GetAlleLeistungskategorien(string objectName, String fk_Tierstamm, String fk_Landwirt)
        {

            DataTable dt = md.GetAlleLeistungskategorien(fk_Tierstamm, fk_Landwirt);

            dt.TableName = "hil" + objectName;
            return dt;
        }


        /// <summary>
        /// Prüft ob alle ausgewählten Personen zum Mandant gehören.
        /// Dazu wird aus den uebergebenen Personen die betroffene Column überprüft.
        /// </summary>
        /// <param name="fk_Mandnt">Mandant wo die Personen auf Zugehörigkeit geprüft wird</param>
        /// <param name="drPerson">Datarow die aufgelöst werden mit der untergeordneten Column</param>
        /// <param name="colName">Günde PK Column</param>
        /// <returns>Table mit Person Bezeichnung und OK Flag</returns>
        public DataTable CheckPersonZuMandantAll(Int32 fk_Mandnt, DataRow[] drPerson, string colName)
        {

            // Each row's colName value is cast to Guid; DBNull or another type makes the cast
            // throw before the check is sent.
            Guid[] fk_PersonGuids = new Guid[drPerson.Length];
            //Legt des Array mit dem PK für alle ausgewählten Personen
            for (int i = 0; i < fk_PersonGuids.Length; i++)
            {
                // upstream bekommt eine Array von Guids nicht Übergeben daher jeden Wert in eine Array anlegen
                fk_PersonGuids[i] = ((Guid)drPerson[i][colName]);
            }

            return CheckPersonZuMandantAll(fk_Mandnt, fk_PersonGuids);
        }

        public DataTable GetPageZuContextUnterGruppen(int PK_Gruppe, Guid pkPageZuContext = default(Guid))
        {

            var objReadPerson = getDataAccessObject("PersonSucheUnterGruppen");
            // The data access object takes twelve text arguments: PK_Gruppe first and the page
            // context key last, where the default is Guid.Empty.
            DataTable DtDaten = objReadPerson.GetDaten(PK_Gruppe.ToString(), null, null, "0", null, null, "1", null, null, "1", null, pkPageZuContext.ToString());
            DtDaten.TableName = "hilUnterGruppe";

            //einzse row mit PK_Gruppe = 0 muesste geholt und auf den top-level gelegt werden
            var zeroRow = DtDaten.Rows.Find("0");
            // Rows.Find needs a primary key on the returned table. A row with key "0" is moved to
            // the top with "---" and "-"; otherwise a placeholder with pkInt 0 is inserted.
            if (zeroRow != null)
            {
                DtDaten.Rows.Remove(zeroRow);
                zeroRow["PK_Gruppe"] = 0;

                zeroRow["Gruppe"] = "---";
                zeroRow["Code"] = "-";
                DtDaten.Rows.InsertAt(zeroRow, 0);
            }
            else InsertRowForNothingSelected(DtDaten, 0);


            // DsMeta must not be null here. The previous hilUnterGruppe rows are cleared first, so
            // the Merge does not leave rows from an earlier call next to the new ones.
            if (DsMeta.Tables.Contains("hilUnterGruppe")) DsMeta.Tables["hilUnterGruppe"].Clear();
            DsMeta.Merge(DtDaten);

            return DtDaten;
        }

        #endregion

        /// <summary>
        /// Prüft ob alle ausgewählten Personen zum Mandant gehören.
        /// </summary>
        /// <param name="fk_Mandnt"></param>
        /// <param name="fk_Person"></param>
        /// <returns></returns>
        /// <remarks>Gibt eine Tabelle mit verschiedene Spalten zurück
        /// 1. Spalte = Gesamtstatus ob alle Personen OK sind TRUE oder FALSE
        /// 2. Spalte = LoginName oder PersonStammName falls Person nicht vorhanden ist
        /// 3. Spalte = OK Flag für die Person TRUE oder FALSE
        /// </remarks>
        public DataTable CheckPersonZuMandantAll(Int32 fk_Mandnt, Guid[] fk_Person)
        {
            IDataAccessLayerBase.IDataAccessObject objmacthPerson = getDataAccessObject("PersonZuMandantCheckAll");

            return objmacthPerson.GetDaten(fk_Mandnt.ToString(), String.Join("", fk_Person));
        }

        /// <summary>
        /// Gibt die möglichen Varianten für den übergebenen Filetype aka DokumententTyp wieder
        /// </summary>
        /// <param name="FK_SysFileart"></param>
        /// <returns></returns>
        /// <remarks>Gibt eine Tabelle mit verschiedene Spalten zurück PK,ReportBez,.., auch für alles mit Alle auf TRUE oder False </remarks>
        public DataTable GetReportDocumentVarianten(int FK_SysFileart)
        {
            return GetReportDocumentVarianten(FK_SysFileart, false);
        }

        public DataTable GetReportDocumentVarianten(int FK_SysFileart, bool Alle)
        {
            // ReportDocumentVorlagenSuche takes the document key, Alle as "True" or "False", and
            // the file kind. Each overload fills only what it knows and passes null for the rest.
            var objmacthPerson = getDataAccessObject("ReportDocumentVorlagenSuche");

            return objmacthPerson.GetDaten(null, Alle.ToString(), FK_SysFileart.ToString());
        }

        public DataTable GetReportDocumentVarianten(String PK_ReportDocument)
        {
            return GetReportDocumentVarianten(PK_ReportDocument, false);
        }

        public DataTable GetReportDocumentVarianten(String PK_ReportDocument, bool Alle)
        {
            var objmacthPerson = getDataAccessObject("ReportDocumentVorlagenSuche");

            return objmacthPerson.GetDaten(PK_ReportDocument, Alle.ToString(), null);
        }

        public DataTable GetReportDocumentVarianten()
        {
            return GetReportDocumentVarianten(false);
        }

        public DataTable GetReportDocumentVarianten(bool Alle)
        {
            var objmacthPerson = getDataAccessObject("ReportDocumentVorlagenSuche");

            return objmacthPerson.GetDaten(null, Alle.ToString(), null);
        }

        protected DataTable GetAlleMandanten(string objectName, bool mandantenModus = false)
        {
            // mandantenModus restricts the result to User.FK_Client; otherwise -1 is passed.
            DataTable dt = md.GetAlleMandanten(mandantenModus ? Midetec.eCLib.User.FK_Client : -1);
            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleMandanten(string objectName, int fk_Client)
        {
            DataTable dt = md.GetAlleMandanten(fk_Client);
            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleKategorien(string objectName)
        {
            DataTable dt = md.GetAlleKategorien();

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleKulturen(params object[] param)
        {
            // This params lookup uses a different layout. param[1] must be a bool and is cast
            // directly; three arguments add an all row in column 2, four add a placeholder, and
            // two add none.
            DataTable dt = md.GetAlleKulturen(Sprache, (bool)param[1]);

            if (param.Length == 3) // Alle
                addRowAll(dt, 2);
            else if (param.Length.Equals(4)) // Leerzeile
                InsertRowForNothingSelected(dt);

            dt.TableName = "hil" + param[0].ToString();
            return dt;
        }

        protected DataTable GetAlleDuengemittelstamm(params object[] param)
        {
            DataTable dt = md.GetAlleDuengemittelstamm(Sprache);

            dt.TableName = "hil" + param[0].ToString();
            return dt;
        }

        protected DataTable GetAlleSorten(string objectName)
        {
            DataTable dt = md.GetAlleSorten(Sprache);
            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetAlleSaatgutSorten(string objectName)
        {
            DataTable dt = md.GetAlleSaatgutSorten(Sprache);

            dt.TableName = "hil" + objectName;
            return dt;
        }


        protected DataTable GetBezirk(string objectName)
        {
            DataTable dt = md.GetBezirk();

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetBundeslaender(params object[] param)
        {

            DataTable dt = md.GetBundeslaender();


            if (param.Length == 2) //Alle
                addRowAll(dt, 2);
            else if (param.Length == 3) // Leerzeile
                InsertRowForNothingSelected(dt);
            dt.TableName = "hil" + param[0].ToString();

            return dt;
        }

        protected DataTable GetNummerArt(params object[] param)
        {

            // The source table is loaded through FillDatenTable by name and then follows the
            // argument-count convention.
            DataTable dt = FillDatenTable("NummerArt");


            if (param.Length == 2) //Alle
                addRowAll(dt, 2);
            else if (param.Length == 3) // Leerzeile
                InsertRowForNothingSelected(dt);

            dt.TableName = "hil" + param[0].ToString();
            return dt;
        }

        protected DataTable GetNummerArtByNumber(string objectName, bool showUebersetzung, int nummer)
        {

            // objectName is used both as the FillDatenTable source and, prefixed, as the result
            // name. The flag goes as "True" or "False".
            DataTable dt = FillDatenTable(objectName, showUebersetzung.ToString(), nummer.ToString());

            dt.TableName = "hil" + objectName.ToString();
            return dt;
        }

        protected DataTable GetSysGruppeByCode(string code, string objectName)
        {
            DataTable dt = md.GetSysGruppeByCode(Sprache, code);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetGruppen(string fk_GruppenArt, string objectName, bool kontrollRelvant, Int32 fk_Mandant, bool kontrollEinteilungRelevant = false)
        {

            DataTable dt = md.GetGruppen(Sprache, fk_GruppenArt, kontrollRelvant, fk_Mandant, false, kontrollEinteilungRelevant);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetGruppen(string fk_GruppenArt, string objectName, bool kontrollRelvant, bool MandantenModus = false, bool ShowFK_ClientColumn = false)
        {

            // MandantenModus picks User.FK_Client, otherwise -1; the first GetGruppen overload
            // lets the caller pass the client directly.
            DataTable dt = md.GetGruppen(Sprache, fk_GruppenArt, kontrollRelvant, MandantenModus ? Midetec.eCLib.User.FK_Client : -1, ShowFK_ClientColumn, false);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetGruppen(string fk_GruppenArt, string objectName, bool kontrollRelvant, string gruppe)
        {

            DataTable dt = md.GetGruppen(Sprache, fk_GruppenArt, kontrollRelvant, gruppe, false);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetMitarbeiter(string objectName)
        {

            DataTable dt = md.GetMitarbeiter(Midetec.eCLib.User.FK_Client);

            dt.TableName = "hil" + objectName;
            return dt;
        }


        protected DataTable GetAnreden(string objectName, string sprache)
        {
            DataTable dt = md.GetAnreden(sprache, objectName);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        protected DataTable GetControlHilfsDaten(string objectName)
        {

            DataTable dt = md.GetControlHilfsDaten(objectName);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        #region Leitfaden

        protected DataTable GetLeitfadenKonZertDienstleistung(string objectName, bool AllRow = false, bool backOfficeRelevant = false)
        {
            DataTable dt = md.GetLeitfadenKonZertDienstleistung(objectName, backOfficeRelevant);

            dt.TableName = "hil" + objectName;
            // The table is renamed before the placeholder is added. InsertRowForNothingSelected
            // returns the same instance, so the reassignment keeps dt.
            if (AllRow) dt = InsertRowForNothingSelected(dt);

            return dt;
        }

        #endregion

        #region Report

        protected DataTable GetReportCmb(string objectName)
        {
            DataTable dt = md.GetReportCmb(objectName);

            dt.TableName = "hil" + objectName;
            return dt;
        }

        #endregion

        #region Report Table Man

        protected DataTable GetAlleNrKreisArt(int FK_NrKreisArt, bool MandantenModus = false, bool ShowMandant = false)
        {

            DataTable dt = md.GetAlleNrKreisArt(FK_NrKreisArt, MandantenModus ? Midetec.eCLib.User.FK_Client : -1, ShowMandant);
            dt.TableName = "hilAlleNrKreisArt";
            return dt;
        }

        #endregion

        #region "ProdukteSet"

        /// <summary>
        /// Kann null, oder eine bestimmte Art oder auch mehrere sein
        /// Mehrere Arten werden mit "-" aufgedröselt übergeben, bsp "3030697-3030698"
        /// </summary>
        protected DataTable GetAlleSampleProducts()
        {
            return GetAlleSampleProducts(null, null);
        }
        protected DataTable GetAlleSampleProducts(string FK_Art)
        {
            return GetAlleSampleProducts(FK_Art, null);
        }
        protected DataTable GetAlleSampleProductsLibBuilder(string[] Paras)
        {
            // Zero, one or two entries map to the matching overload; any longer array returns
            // null.
            if (Paras == null||Paras.Length==0)
                return GetAlleSampleProducts();
            else if (Paras.Length == 1)
                return GetAlleSampleProducts(Paras[0]);
            else if (Paras.Length == 2)
                return GetAlleSampleProducts(Paras[0], Paras[1]);
            return null;
        }



        protected DataTable GetAlleSampleProducts(string FK_Art, string ObjectName)
        {

            DataTable dt = md.GetAlleSampleProducts(FK_Art, ObjectName, this.Sprache);
            dt.TableName = "hil" + dt.TableName;
            return dt;
        }

        #endregion

        #region "Währungen"

        protected DataTable GetAlleWaehrungen()
        {
            return GetAlleWaehrungen((string)null);
        }

        protected DataTable GetAlleWaehrungen(string ObjectName)
        {

            DataTable dt = md.GetAlleWaehrungen(ObjectName);
            dt.TableName = "hil" + dt.TableName;
            return dt;
        }

        protected DataTable GetAlleWaehrungen(string[] Paras)
        {
            // Only the first entry is used, and further entries are ignored.
            if (Paras == null || Paras.Length == 0)
                return GetAlleWaehrungen((string)null);
            else
                return GetAlleWaehrungen(Paras[0]);
        }

        #endregion

        #region LogEntry

        protected DataTable GetLogEntryDate()
        {
            DataTable dtReturn = md.GetLogEntryDate();
            dtReturn.TableName = "hilLogEntryDate";
            return dtReturn;
        }

        #endregion

        #endregion

        /// <summary>
        /// Vergleich den letzen Stichtag der Schonfrist im übergebenen Jahr mit der übergebenen Produktionsdatum
        /// Wird der Stichtag unterstritten, wird das Referenze Jahr runtergezählt, so lange bis das Zeitstempel
        /// stimmt und das Jahr aktiv ist
        /// </summary> 
        public KonzertSaisonInfo GetSaisonVorJahr(Guid PK_Saison)
        {
            KonzertSaisonInfo SaisonVorJahr = null;
            Guid fk_NextSaison;
            // Guid.Empty is passed as a null FK_Saison rather than as an empty key.
            object fk_Saison = (PK_Saison == Guid.Empty) ? null : (object)PK_Saison;

            DataTable dt = ExecuteProcedur("eCert_GetSaisonVorJahr@Sel", new ProzedurParameter("FK_Saison", fk_Saison));
            // Only the first row's PK_KonZertSaison is used to build the result. No rows, or a
            // null table, give null.
            if (dt != null && dt.Rows.Count > 0)
            {
                fk_NextSaison = (Guid)dt.Rows[0]["PK_KonZertSaison"];
                SaisonVorJahr = new KonzertSaisonInfo(fk_NextSaison);
                dt.TableName = "SaisonVorJahr [" + SaisonVorJahr.Bezeichnung + "]";
            }
            return SaisonVorJahr;
        }
        /// <summary>
        /// Vergleich den letzen Stichtag der Schonfrist im übergebenen Jahr mit der übergebenen Produktionsdatum
        /// Wird der Stichtag unterstritten, wird das Referenze Jahr runtergezählt, so lange bis das Zeitstempel
        /// stimmt und das Jahr aktiv ist
        /// </summary> 
        public KonzertSaisonInfo GetSaisonVorJahr()
        {
            return GetSaisonVorJahr(Guid.Empty);
        }

        public DataRow CopyDataRow(DataRow row)
        {

            DataRow newRow = null;

            // The new row is created from the source row's table but not added to it, and values
            // are copied column by column. A null row, or a row without a table, gives null.
            if (row != null && row.Table != null)
            {
                newRow = row.Table.NewRow();

                foreach (DataColumn col in row.Table.Columns)
                {
                    newRow[col.ColumnName] = row[col.ColumnName];
                }
            }
            return newRow;
        }

        public DataRow CopyDataRow(DataRow RowSource, DataRow RowDestination)
        {
            if (RowSource != null && RowDestination != null)
            {
                // ItemArray copies all values by position, so both rows need compatible column
                // layouts. With either argument null, the destination is returned untouched.
                RowDestination.ItemArray = RowSource.ItemArray;
            }
            return RowDestination;
        }

        protected void AddColumnWithValuesToDataTable(DataTable Table, String ColCaption, Type dataType, object Value, Boolean Readonly, Int32 Position)
        {
            //Gibt die Spalte schon in der Tabelle schon vorhanden oder ist die Tabelle Null, raus...
            if (Table.Columns.Contains(ColCaption))
                return;


            DataColumn col = new DataColumn(ColCaption, dataType);
            if (Value != null)
                col.DefaultValue = Value;
            Table.Columns.Add(col);
            // Position is clamped to the valid range: with 5 columns after the add, 9 becomes 4
            // and -2 becomes 0.
            if (Position < 0)
                Position = 0;
            if (Position >= Table.Columns.Count)
                Position = Table.Columns.Count - 1;
            col.SetOrdinal(Position);
            col.ReadOnly = Readonly;
        }

        protected void AddColumnWithValuesToDataTable(DataTable Table, String ColCaption, Type dataType, object Value = null, Boolean Readonly = false)
        {
            //Gibt die Spalte schon in der Tabelle schon vorhanden oder ist die Tabelle Null, raus...
            if (Table.Columns.Contains(ColCaption))
                return;

            DataColumn col = new DataColumn(ColCaption, dataType);
            if (Value != null)
                col.DefaultValue = Value;
            Table.Columns.Add(col);
            col.ReadOnly = Readonly;
        }
        public DataTable GetMandanten(String tablename)
        {
            DataTable dt;
            IDataAccessLayerBase.IDataAccessObject objAllManTypes = getDataAccessObject("MandantSelect");
            String key = null;
            // In a web app the web project is sent as the key and the second argument is "1"; on
            // the desktop the key is null and the argument is "0". The user key comes from the
            // Ticket, which must exist.
            if (ApplicationSettings.IsWebApp)
            {
                key = WebApplicationSettings.WebProject;
            }

            dt = objAllManTypes.GetDaten(BusinessLayerBase.BusinessBaseObject.Ticket.User.PK_Person, ApplicationSettings.IsWebApp ? "1" : "0", key);
            dt.TableName = "hil" + tablename;

            return dt;
        }

        /// <summary>
        /// Merged Tables of MetaDaten into the target Result DataSet
        /// </summary>
        protected void mergeMetadatenToDsDaten()
        {
            // Runs only in a web app and checks only the first metadata table. The whole
            // DsMetaDaten is merged when DsDaten lacks that table or the table has no rows.
            // Example: with metadata tables hilA and hilB, and hilA already filled in DsDaten,
            // nothing is merged even if hilB is missing there.
            if (ApplicationSettings.IsWebApp)
                if (DsMetaDaten.Tables.Count > 0)
                    if (!DsDaten.Tables.Contains(DsMetaDaten.Tables[0].TableName) || DsDaten.Tables[DsMetaDaten.Tables[0].TableName].Rows.Count == 0)
                        DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Search all entries from searchResult table filtered by filterColumn of metadataTable and set flag for each
        /// searched entry to be used for additional filtering in done search views.
        /// </summary>
        /// <param name="searchResult">result of search with at least metadata entries (e.g. FK_Person, FK_Konzert) which will be searched</param>
        /// <param name="filterColumn">filter column of searchResult (e.g. FK_Person for FK_Person in metadata table), must have same datatype as column in metadata table!</param>
        /// <param name="metadataTablename">table which will be flagged to be searched (e.g. Person, Konzert)</param>
        /// <returns>Number of flagged entrys or -1 if there are errors</returns>
        protected int flagMetadataBySearchResultTable(DataTable searchResult, String filterColumn, String metadataTablename)
        {
            // Returns -1 when the metadata table or the filter column is missing. The metadata
            // table is copied, so DsMetaDaten itself stays unflagged. FlagSR is added if absent,
            // which leaves DBNull in rows that are not matched.
            if (!DsMetaDaten.Tables.Contains(metadataTablename) || !searchResult.Columns.Contains(filterColumn))
                return -1;

            DataTable metaToFlag = DsMetaDaten.Tables[metadataTablename].Copy();
            if (!metaToFlag.Columns.Contains("FlagSR"))
                metaToFlag.Columns.Add("FlagSR", typeof(bool));

            // primary key column of metadata table
            String pkCol = metaToFlag.PrimaryKey.Length == 0 ? metaToFlag.Columns[0].ColumnName : metaToFlag.PrimaryKey[0].ColumnName;

            // joins searchResults and metadataTable: simple quadratic algorithm may be too slow
            // resultRows corresponds to output for Join(), therefore have to use iterator to distinct after performing Join()
            IEnumerable<DataRow> resultRows;
            // The key column is the primary key or, without one, column 0. Guid keys join with
            // Guid.Empty standing in for empty search values; every other key type is read as int
            // with -1, so a key column of another type makes Field<int> throw when the join runs.
            // The join reads searchResult.DefaultView, so a RowFilter on the result limits which
            // rows flag metadata.
            if (metaToFlag.Columns[pkCol].DataType == typeof(Guid))
            {
                resultRows =
                    (from drMeta in metaToFlag.AsEnumerable()
                     join DataRowView drResult in searchResult.DefaultView
                     on drMeta.Field<Guid>(pkCol)                               // primary key from meta data p.e. PK_Konzert
                        equals Midetec.Core.Data.DataTableExtensions.FieldI<Guid>(drResult.Row, filterColumn, Guid.Empty)     // FK_ column from search result p.e. FK_Konzert
                    select drMeta).Distinct();
            }
            else
            {
                resultRows =
                    (from drMeta in metaToFlag.AsEnumerable()
                     join DataRowView drResult in searchResult.DefaultView
                     on drMeta.Field<int>(pkCol)                                // primary key from meta data p.e. PK_Konzert
                        equals Midetec.Core.Data.DataTableExtensions.FieldI<int>(drResult.Row, filterColumn, -1)              // FK_ column from search result p.e. FK_Konzert
                     select drMeta).Distinct();
            }

            // mark all resultsets as searched (FlagSR) so there is no need to search for the keys again
            foreach(var resultRow in resultRows)
                resultRow["FlagSR"] = true;

            // Distinct before the loop keeps each metadata row once, however many search rows
            // match it. After AcceptChanges the flags are no longer pending changes. The copy is
            // stored in DsDaten through addDsTable with keepObject true and keepData false, and
            // the number of rows matching FlagSR=1 is returned.
            metaToFlag.AcceptChanges();
            addDsTable(metaToFlag, true, false);

            return metaToFlag.Select("FlagSR=1").Length;
        }

        /// <summary>
        /// Builds a new flagged metadata table from search result table.
        /// Builds a flagged metadata-table with two columns: PK Column as index and Bez or Code column from metadata to display.
        /// </summary>
        /// <param name="searchResult">Result of search with at least metadata entries (e.g. FK_Person, FK_ShowStatus) which will be searched.
        /// searchResult table must contain following metadata columns: FK_Person, FK_ShowStatus, FK_Zertifikat,FK_Fachbereich,FK_Abteilung,FK_Zertifizierer,FK_Kunde,FK_Verantwortlich,FK_Lleit,FK_Lfo,FK_Lfo_V,FK_Lvg,FK_Lvg_V,FK_Lbar2,FK_Lbar2_V,NL_Traeger,ST_Traeger,FK_Messvertrag,FK_Mandant,FK_STArt</param>
        /// <param name="filterColumn">Filter column of searchResult (e.g. FK_Person for FK_Person in metadata table), must have same datatype as column in metadata table!</param>
        /// <param name="metadataColumn">Metadata column to build table from</param>
        /// <returns>flagged metadata table to add to DataSet or result null if error occurs</returns>
        protected DataTable buildFlaggedMetadataFromSearchResultTable(DataTable searchResult, String filterColumn, String metadataColumn)
        {
            if (!searchResult.Columns.Contains(filterColumn) || !searchResult.Columns.Contains(metadataColumn))
                return null;

            // The table name combines both columns; for example, filterColumn FK_Person and
            // metadataColumn Name give "flag-FK_Person-Name". Returns null when either column is
            // missing from searchResult.
            String tableName = String.Format("flag-{0}-{1}", filterColumn, metadataColumn);
            DataTable newMetaData = new DataTable(tableName);

            // only columns needed: PK for index, Bez = filterColumn -> metadataColumn, FlagSR
            newMetaData.Columns.Add(filterColumn, searchResult.Columns[filterColumn].DataType);
            // When both names are equal, the text column becomes "Bez" + name, so Code and Code
            // give columns Code and BezCode, since a table cannot hold two columns of the same
            // name.
            newMetaData.Columns.Add(filterColumn.Equals(metadataColumn) ? "Bez" + metadataColumn : metadataColumn, typeof(string));
            newMetaData.Columns.Add("FlagSR", typeof(bool));
            
            // Anonymous types compare by value, so Distinct drops repeated pairs, and pairs with
            // empty text are dropped as well. Example: (g1,"A"), (g1,"A"), (g2,"") leave a single
            // row (g1,"A",true). Guid keys default to Guid.Empty, Int32 keys to -1, and all other
            // types are read as string.
            switch (newMetaData.Columns[0].DataType.Name)
            {
                case "Guid":
                    // add distinct data entrys as rows
                    foreach (var dataRow in searchResult.AsEnumerable().Select(r => new { pk = r.FieldI<Guid>(filterColumn, Guid.Empty), bez = r.FieldI<string>(metadataColumn, "") }).Distinct().Where(r => !string.IsNullOrEmpty(r.bez)))
                        newMetaData.Rows.Add(new object[] { dataRow.pk, dataRow.bez, true });
                    break;
                case "Int32":
                    // add distinct data entrys as rows
                    foreach (var dataRow in searchResult.AsEnumerable().Select(r => new { pk = r.FieldI<int>(filterColumn, -1), bez = r.FieldI<string>(metadataColumn, "") }).Distinct().Where(r => !string.IsNullOrEmpty(r.bez)))
                        newMetaData.Rows.Add(new object[] { dataRow.pk, dataRow.bez, true });
                    break;
                default:
                    // add distinct data entrys as rows
                    foreach (var dataRow in searchResult.AsEnumerable().Select(r => new { pk = r.FieldI<string>(filterColumn, ""), bez = r.FieldI<string>(metadataColumn, "") }).Distinct().Where(r => !string.IsNullOrEmpty(r.bez)))
                        newMetaData.Rows.Add(new object[] { dataRow.pk, dataRow.bez, true });
                    break;
            }

            // Rows are accepted before addDsTable, which uses keepObject !IsWebApp, stores the
            // table in DsDaten and, in a web app with auto-clear, counts as a load.
            newMetaData.AcceptChanges();

            addDsTable(newMetaData);

            return newMetaData;
        }

        protected void TriggerInterfaceExportInsert(Guid fk_Objekt, string type, string restServiceRoute)
        {
            // Runs the insert procedure with the default transaction and timeout, adding
            // User.PK_Person as FK_User.
            ExecuteCommandNonQuery(
                "eCert_InterfaceExportTriggerData@Ins", CommandType.StoredProcedure,
                new ProzedurParameter[]
                {
                    new ProzedurParameter("@FK_Objekt", fk_Objekt),
                    new ProzedurParameter("@Type", type),
                    new ProzedurParameter("@RestServiceRoute", restServiceRoute),
                    new ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person)
                });
        }

        /// <summary>
        /// Empty in the base class. IniteCDataLib calls it during construction only when
        /// MetadatenBroker reports no metadata for this type.
        /// </summary>
        public virtual void GetMetaDaten()
        {
        }

        #region DistinctTable

        public static DataTable DistinctTable(DataTable sourceTable, Dictionary<string, string> distinctCols)
        {
            return DistinctTable(sourceTable, distinctCols, null, null, null);
        }

        public static DataTable DistinctTable(DataTable sourceTable, Dictionary<string, string> distinctCols, string newPKCol)
        {
            return DistinctTable(sourceTable, distinctCols, newPKCol, null, null);
        }

        /// <summary>
        /// Erstellt aus der Quelltabelle eine Tabelle mit den angegebenen (umbenannten) Spalten ohne doppelte Zeilen
        /// </summary>
        public static DataTable DistinctTable(DataTable sourceTable, Dictionary<string, string> distinctCols, string newPKCol, string filter, string sortCol)
        {
            // Works on a copy with no primary key, so removing and renaming columns does not touch
            // sourceTable. Columns whose names are not keys of distinctCols are removed, and the
            // rest are renamed to the dictionary values; for example, { FK_Person: PK, Name: Bez }
            // leaves PK and Bez. Duplicate target names make the rename throw.
            DataTable dtCopy = sourceTable.Copy();
            DataTable dtDistinct = null;
            Hashtable seenRows = new Hashtable();

            dtCopy.PrimaryKey = null;

            // Iterates sourceTable's columns while removing from dtCopy, so the loop never changes
            // the collection it walks.
            foreach (DataColumn col in sourceTable.Columns)
            {
                if (!distinctCols.ContainsKey(col.ColumnName))
                    dtCopy.Columns.Remove(col.ColumnName);
                else
                    dtCopy.Columns[col.ColumnName].ColumnName = distinctCols[col.ColumnName];
            }

            dtDistinct = dtCopy.Clone();

            if (sortCol == null)
                sortCol = "";
            if (filter == null)
                filter = "";

            // newPKCol is a name after renaming; rows where it is null are filtered out before any
            // row is taken.
            if (newPKCol != null)
            {
                if (filter == "")
                    filter = newPKCol + " is not null";
                else
                    filter = filter + " and " + newPKCol + " is not null";
            }

            foreach (DataRow row in dtCopy.Select(filter, sortCol))
            {
                // Rows count as duplicates when the hash of their concatenated values matches an
                // earlier one, and the first row in sort order wins.
                int hash = string.Concat(row.ItemArray).GetHashCode();
                if (seenRows.Contains(hash))
                    continue;

                seenRows.Add(hash, true);

                // With newPKCol set, a row whose key value already appears in the result is also
                // skipped, so each key keeps the first row in sort order. LoadDataRow with true
                // adds rows as Unchanged.
                if (newPKCol == null || dtDistinct.Select(newPKCol + "='" + row[newPKCol].ToString() + "'").Length == 0)
                    dtDistinct.LoadDataRow(row.ItemArray, true);
            }

            // The key is set after loading, on the renamed column.
            if (newPKCol != null)
                dtDistinct.PrimaryKey = new DataColumn[] { dtDistinct.Columns[newPKCol] };

            return dtDistinct;
        }

        #endregion

        public enum NrKreisArt
        {
            Admin = 3038866,
            Artikel = 3038867,
            ArtikelEingangsrechnung = 3097226,
            Auftrag = 3038868,
            FeldStueck = 3038869,
            FM = 3038870,
            Gesuch = 3038871,
            InfoportalKontrollor = 3038872,
            Postausgang = 3038873,
            Posteingang = 3038874,
            Vignette = 3038875,
            WBZ = 3038876,
            Zertifikat = 3038877,
            NummerArt = 3054405
        }

        /// <summary>
        /// Hide adds Del = 0 to the subtype filter in GetHilfsDatenTable when the cached table has
        /// a Del column. Show keeps deleted subtypes, sorted after the active ones.
        /// </summary>
        public enum StDeletedRow
        {
            Show = 0,
            Hide = 1
        }

        /// <summary>
        /// GetFK_Person sends the member's integer value, not its name; Alle is 0 and SystemAdmin
        /// is -1.
        /// </summary>
        public enum SystemGruppenEnum
        {
            Alle = 0,
            Alm = 68,
            Betriebsleiter = 3029496,
            BrandBack = 72,
            Brandowner = 3030319,
            CNPKalb = 55040,
            CNPPoulet = 1025232,
            CNpCNpLegehennen = 50002,
            CNpJunghennen = 1026488,
            CNpPorc = 1025228,
            COCMarine = 3029101,
            COCMuliplesite = 3022686,
            COCSites = 3017975,
            CertificateHolder = 3017972,
            CertificateholderWebAccess = 3025386,
            CoopEinkauf = 1025378,
            FMCOC = 3017978,
            Facility = 3034666,
            Fishery = 3029104,
            FishFarm = 3078796,
            Futtermittelhersteller = 92,
            Genossenschaft = 3029493,
            GroupManager = 3017981,
            Hofverarbeiter = 54438,
            Händler = 200808,
            Junghennenlieferanten = 1026772,
            KonformitaetsCheck = 3019669,
            Kongressthema = 3027202,
            Kontrolle = 201357,
            Kontrollor = 66,
            Kontrollstelle = 71,
            Labors = 85,
            Landwirt = 61,
            Lieferant1 = 1030666,
            Lieferant = 70,
            Lohnverarbeiter = 1003774,
            Membership = 3020885,
            Mitarbeiter = 65,
            SonstigeKunden = 55042,
            Midetec_Group = 3133380,
            SystemAdmin = -1,
            Tierarzt = 90,
            TrademarkServiceProvider = 3029415,
            Verarbeiter = 75,
            Vermittler = 89,
            Verwaltung = 1100917,
            Webkunde = 3029207,
            WebkundeMitarbeiter = 3029211,
            Zertifizierer = 67,
            Reviewer = 3066705,
            testgr = 3028316,
            testgruppe = 3024678,
            ZertTrainer = 3060402,
            ZertPrüfer = 3060405,
            ZertTrainingsinstitut = 3060408,
            ZertPrüfungsinstitut = 3060411,
            Donor = 3068330,
            DonorUser = 3071219,
            Juristische_Person = 3095067,
            Multi_Site_Certificate = 3084864,
            CFH_Group_Administrator = 3095071,
            Group_Site = 3063061,
            InspectorEvaluationProduct = 3099902,
            BackOffice = 3111591,
            CertificateBuyer = 3111315,
            ARM_ASMO = 3111304,
            ARM_FAB = 3111306,
            ARM_AO = 3111309,
            ARM_SL = 3111313,
            Exporteur = 3116810,
            Importeur = 3116802,
            Admin_Import_Bescheinigung = 3117636,
            Brotgetreide_Verarbeiter = 3116885,
            Mischfutterhersteller = 3116887,
            Sammelstelle = 3116889,
            Import_anonymisierteSCM = 3117822,
            Systemzertifizierung = 3121438,
            ParentTraderGroup = 3128640,
            ChildTraderGroup = 3128664,
            MscCoCSubcontractor = 3085369,
            FisheryClients = 3070688,
            AscOnly = 3155575,
        }


        /// <summary>
        /// Only the member name is used: GetFK_Person builds "GetPersonFrom" + name, so renaming a
        /// member changes which data access object is loaded.
        /// </summary>
        public enum TabelleEnum
        {
            Kunde = 0,
            Mitarbeiter = 1,
            Verarbeiter = 2
        }

    }
}
