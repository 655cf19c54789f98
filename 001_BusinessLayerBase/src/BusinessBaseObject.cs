using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using DataAccessLayerBase;
using IBusinessLayerBase;
using IBusinessLayerBase.Authentication;
using IDataAccessLayerBase;
using Midetec.Core;
using Midetec.ProzedurAdapter.DataLoader;

namespace BusinessLayerBase
{
    /// <summary>
    /// Basis aller Business-Objekte: hält die Daten (Daten/MetaDaten), die Transaktion und das
    /// aktuelle Ticket und liefert die Datenzugriffsobjekte, mit den Werten des Tickets befüllt.
    /// </summary>
    public class BusinessBaseObject
    {
        /// <summary>
        /// Art des Ladens in FillDaten: die Suchvarianten laufen über GetDatenSuche (Prozedur "@SelSuche"),
        /// alle anderen über GetDaten (Prozedur "@Sel").
        /// </summary>
        public enum SearchMethod
        {
            Default = 0, Equal, EQUAL, Equals, EqualTo, Exact, Standard, Fill, FillDaten, GetDaten, GET, GetAll, LoadAll,
            List, Query, Select, First, Fast, Check, Manual, None, AND, OU, ExternFilter, ByIdentifier, Identify, byKey,
            PrimaryKey, ByPrimaryKey, By_PK, ByParentUID, ByData, ByXml, ByRowState, WithParameter, StoredProcedure,
            SpRoutine, WebGrid, eMeldungNr, Paing,
            // Suchvarianten
            Search, SEARCH, search, SelSuche, GetDatenSuche, Normalsuche, ID_Suche, bySearchKey, QBE, Like, LIKE,
            LIKESEARCH, LikeEnd, SearchLike, StartWith, BeginsWith, CompareToStart, SearchFk, SearchParent, SearchRowState
        }

        /// <summary>
        /// Datenlayer bzw. Prozedurpräfix eines Datenzugriffsobjekts (siehe getDataAccessObject(DALName, ...)).
        /// </summary>
        public enum DALName
        {
            eCert = 0, Ecert = eCert, Daten, eCDal, SqlDAL, WebEcert, PositionZuMitarbeiter, FTS, eCCustomized, eCAdm, Public, IBL
        }

        /// <summary>
        /// Prozedurpräfix der generischen Datenzugriffsobjekte ("eCert_{Name}@Sel").
        /// </summary>
        protected const string DefaultNamespace = "eCert";

        private static ITicket _ticket;
        private static PA.ProzedurAdapterSupport _prozedurAdapterSupport;
        private static readonly object lockPA = new object();
        private static readonly BusinessTransactionInfoCache _transactionInfoCache = new BusinessTransactionInfoCache();

        private DataSet _daten;
        private DataSet _metaDaten;
        private BusinessTransaction _trans;

        static BusinessBaseObject()
        {
            // Der Lokalisierungsspeicher wird über den Provider aus IBusinessLayerBase erreicht.
            if (LocObjectStoreProvider.InternalProvider == null)
                LocObjectStoreProvider.InternalProvider = new LocObjectStoreProviderInternal();
        }

        #region Konstruktoren
        public BusinessBaseObject()
        {
            _daten = new DataSet();
            _metaDaten = new DataSet();
        }

        public BusinessBaseObject(string objectName)
            : this()
        {
            _daten.DataSetName = objectName;
        }

        public BusinessBaseObject(string[] objectNames)
            : this(objectNames != null && objectNames.Length > 0 ? objectNames[0] : null)
        {
        }

        public BusinessBaseObject(DataSet daten, string objectName)
            : this(objectName)
        {
            if (daten != null)
                _daten = daten;
        }
        #endregion

        #region Ticket und Einstellungen
        /// <summary>
        /// Das Ticket der laufenden Sitzung. Im Web liegt es in der Session (sonst in den Items der
        /// Anfrage), in allen anderen Anwendungen gilt eines für den ganzen Prozess.
        /// </summary>
        public static ITicket Ticket
        {
            get
            {
                if (ApplicationSettings.IsWebApp && HttpContext.Current != null)
                {
                    var c = HttpContext.Current;
                    string key = WebApplicationSettings.SessionValueKey.Ticket.ToString();
                    ITicket t = c.Session != null ? c.Session[key] as ITicket : null;
                    return t ?? c.Items[key] as ITicket;
                }
                return _ticket;
            }
            set
            {
                if (ApplicationSettings.IsWebApp && HttpContext.Current != null)
                {
                    var c = HttpContext.Current;
                    string key = WebApplicationSettings.SessionValueKey.Ticket.ToString();
                    if (c.Session != null)
                        c.Session[key] = value;
                    c.Items[key] = value;
                    return;
                }
                _ticket = value;
            }
        }

        /// <summary>
        /// Lokalisierungs- und Rechtespeicher (im Web der des Tickets).
        /// </summary>
        public ILocObjectStore LocObjectStore
        {
            get { return LocObjectStoreProvider.Instance; }
        }

        /// <summary>
        /// Cache, Fabrik, Einstellungen und Lader der Prozeduradapter; der Lader ist der in
        /// ApplicationSettings.InitProzedurAdapterSupport angemeldete Typ.
        /// </summary>
        public static PA.ProzedurAdapterSupport ProzedurAdapterSupport
        {
            get
            {
                lock (lockPA)
                {
                    if (_prozedurAdapterSupport == null)
                    {
                        IProzedurAdapterDataLoader loader = null;
                        if (ApplicationSettings.PozedurAdapterLoaderType != null)
                            loader = (IProzedurAdapterDataLoader)Activator.CreateInstance(ApplicationSettings.PozedurAdapterLoaderType);
                        _prozedurAdapterSupport = new PA.ProzedurAdapterSupport(loader);
                    }
                    return _prozedurAdapterSupport;
                }
            }
        }

        /// <summary>
        /// Zählt Beginn, Abschluss und Rollback der Transaktionen (Testunterstützung).
        /// </summary>
        public static BusinessTransactionInfoCache TransactionInfoCache
        {
            get { return _transactionInfoCache; }
        }
        #endregion

        #region Daten
        public DataSet Daten
        {
            get { return _daten; }
            set { _daten = value; }
        }

        public DataSet MetaDaten
        {
            get { return _metaDaten; }
            set { _metaDaten = value; }
        }
        #endregion

        #region Transaktion
        /// <summary>
        /// Die Transaktion dieses Objekts; im Test (ApplicationSettings.IsUnderTest) die des Tests.
        /// </summary>
        public BusinessTransaction Trans
        {
            get
            {
                if (ApplicationSettings.IsUnderTest && ApplicationSettings.TransactionUnderTest != null)
                    return ApplicationSettings.TransactionUnderTest;
                if (_trans == null)
                    _trans = new BusinessTransaction();
                return _trans;
            }
        }

        private bool UsesTestTransaction
        {
            get { return ApplicationSettings.IsUnderTest && ApplicationSettings.TransactionUnderTest != null; }
        }

        protected void BeginnTran()
        {
            BeginnTran(IsolationLevel.ReadCommitted);
        }

        protected void BeginnTran(IsolationLevel isolationLevel)
        {
            TransactionInfoCache.OnBegin();
            // Die Testtransaktion läuft schon oder wird einmal gestartet; sie wird vom Test beendet.
            if (UsesTestTransaction && Trans.IsInTransaction)
                return;
            Trans.BeginnTran(isolationLevel);
        }

        protected void CommitTran()
        {
            TransactionInfoCache.OnCommit();
            if (!UsesTestTransaction)
                Trans.CommitTran();
        }

        protected void RollBackTran()
        {
            TransactionInfoCache.OnRollBack();
            if (!UsesTestTransaction)
                Trans.RollBackTran();
        }
        #endregion

        #region Datenzugriffsobjekte
        /// <summary>
        /// Namespace und Assembly der konkreten Datenzugriffsklassen.
        /// </summary>
        protected virtual string DataLayerName
        {
            get { return "DataAccessLayerBase"; }
        }

        protected virtual IDataAccessObject getDataAccessObject(string name)
        {
            return getDataAccessObject(name, false);
        }

        /// <summary>
        /// "Typ, Assembly" wird über die DAOBaseFactory erzeugt; ein einfacher Name sucht die Klasse
        /// {DataLayerName}.{name} und nimmt sonst das generische Objekt ("eCert_{name}@Sel"). Mit
        /// t1 (Transaktion) arbeitet das Objekt in der Transaktion dieses Objekts. Der Name t1 ist
        /// der, den die Aufrufer in 005 nennen (getDataAccessObject(name, t1: true)).
        /// </summary>
        protected virtual IDataAccessObject getDataAccessObject(string name, bool t1)
        {
            return GetDataAccessObject(DBConnectionInfo.ConnectionString, name, t1);
        }

        protected IDataAccessObject GetDataAccessObject(string connectionString, string name, bool t1 = false)
        {
            IDataAccessObject dao = CreateDataAccessObject(connectionString, name, DataLayerName);
            InitDataAccessObject(dao, Ticket);
            if (t1)
                dao.Trans = Trans;
            return dao;
        }

        /// <summary>
        /// Ohne Business-Objekt, z.B. vor der Anmeldung; die Werte des übergebenen Tickets (darf null
        /// sein) werden übernommen.
        /// </summary>
        protected static IDataAccessObject GetDataAccessObject(string connectionString, ITicket ticket, string typeName)
        {
            IDataAccessObject dao = CreateDataAccessObject(connectionString, typeName, "DataAccessLayerBase");
            InitDataAccessObject(dao, ticket);
            return dao;
        }

        protected IDataAccessObject getDataAccessObject(DALName dalName, string name)
        {
            return getDataAccessObject(dalName, name, false);
        }

        /// <summary>
        /// Daten, eCDal und SqlDAL gehen über getDataAccessObject(name); die anderen Namen sind der
        /// Präfix der Prozeduren des generischen Objekts (eCert: "eCert_{name}@Sel").
        /// </summary>
        protected IDataAccessObject getDataAccessObject(DALName dalName, string name, bool t1)
        {
            switch (dalName)
            {
                case DALName.Daten:
                case DALName.eCDal:
                case DALName.SqlDAL:
                    return getDataAccessObject(name, t1);
            }
            // Ecert hat denselben Wert wie eCert; ToString liefert dafür nicht sicher "eCert".
            string nameSpace = dalName == DALName.eCert ? DefaultNamespace : dalName.ToString();
            IDataAccessObject dao = new DataBaseObjectWrapper(DBConnectionInfo.ConnectionString, nameSpace, name);
            InitDataAccessObject(dao, Ticket);
            if (t1)
                dao.Trans = Trans;
            return dao;
        }

        /// <summary>
        /// Datenzugriff über einen Ad-hoc-Prozeduradapter; die Konfiguration steht in der Prozedur
        /// "eCert_{name}@Sel".
        /// </summary>
        protected IDataAccessObject getDataAccessObjectPA(string name)
        {
            var support = ProzedurAdapterSupport;
            var builder = new Midetec.ProzedurAdapter.Builder.ProzedurAdapterBuilder(support.Cache, support.Loader, support.Factory, support.Settings)
            {
                IsClientApp = ApplicationSettings.IsClientApp,
                IsWebApp = ApplicationSettings.IsWebApp,
                IsServiceApp = ApplicationSettings.IsServiceApp,
                Sprache = Ticket != null ? Ticket.User.Sprache : null
            };
            return (IDataAccessObject)builder.GetAdhocAdapter(name);
        }

        protected IEnumerable<SqlParameter> GetDataAccessObjectParameters(string name, ParameterCommandType commandType)
        {
            return getDataAccessObject(name).GetParametersName(commandType);
        }

        private static IDataAccessObject CreateDataAccessObject(string connectionString, string name, string dataLayerName)
        {
            if (name.Contains(","))
            {
                Type type = Type.GetType(name.Trim(), false);
                if (type != null)
                    return DAOBaseFactory.Instance.CreateInstance(connectionString, name);

                // Klasse fehlt: generisches Objekt nach Namenskonvention, "DataAccessLayerBase.Security"
                // wird "Base_Security@Sel", "DataAccessLayerNutri.MailLog" wird "Nutri_MailLog@Sel".
                string[] parts = name.Split(',')[0].Trim().Split('.');
                string ns = parts[0].Replace("DataAccessLayer", string.Empty);
                return new DataBaseObjectWrapper(connectionString, ns.Length == 0 ? "Base" : ns, parts[parts.Length - 1]);
            }

            string typeName = string.Format("{0}.{1}, {0}", dataLayerName, name);
            if (Type.GetType(typeName, false) != null)
                return DAOBaseFactory.Instance.CreateInstance(connectionString, typeName);
            return new DataBaseObjectWrapper(connectionString, DefaultNamespace, name);
        }

        /// <summary>
        /// Überträgt Benutzer, Sprache, Mandant, Kontext und Einstellungen des Tickets und die Art der
        /// Anwendung auf das Datenzugriffsobjekt.
        /// </summary>
        private static void InitDataAccessObject(IDataAccessObject dao, ITicket ticket)
        {
            dao.IsWebApp = ApplicationSettings.IsWebApp;
            dao.IsClientApp = ApplicationSettings.IsClientApp;
            dao.IsServiceApp = ApplicationSettings.IsServiceApp;
            if (ticket == null)
                return;
            dao.TicketID = ticket.TicketID;
            dao.Sprache = ticket.Sprache;
            if (ticket.PK_Context != Guid.Empty)
                dao.PK_Context = ticket.PK_Context.ToString();
            if (ticket.User != null)
            {
                dao.PK_User = ticket.User.PK_User;
                dao.SpracheUI = ticket.User.SpracheUI;
                dao.FK_Client = ticket.User.FK_Client;
                dao.isSysAdmin = ticket.User.IsSystemAdmin;
            }
            dao.SysEinstellungen = ticket.SysEinstellungen;
        }
        #endregion

        #region Daten laden
        private static bool IsSuche(SearchMethod sm)
        {
            return sm >= SearchMethod.Search;
        }

        /// <summary>
        /// Lädt über dao (GetDaten, bei den Suchvarianten GetDatenSuche), benennt die Tabelle
        /// (optionalTableName, sonst tableName) und übernimmt sie mit merge in Daten.
        /// </summary>
        protected DataTable FillDaten(IDataAccessObject dao, string tableName, string[] param, bool loc, bool merge, SearchMethod sm, string optionalTableName = null)
        {
            if (param == null)
                param = new string[0];
            DataTable dt = IsSuche(sm) ? dao.GetDatenSuche(param, loc) : dao.GetDaten(param);
            dt.TableName = string.IsNullOrEmpty(optionalTableName) ? tableName : optionalTableName;
            if (!merge)
                return dt;

            if (Daten.Tables.Contains(dt.TableName))
            {
                Daten.Merge(dt);
                return Daten.Tables[dt.TableName];
            }
            Daten.Tables.Add(dt);
            return dt;
        }

        protected DataTable FillDaten(IDataAccessObject dao, string tableName, string[] param, SearchMethod sm = SearchMethod.Default, string optionalTableName = null)
        {
            return FillDaten(dao, tableName, param, false, true, sm, optionalTableName);
        }

        protected DataTable FillDaten(IDataAccessObject dao, string tableName, string param, SearchMethod sm, string optionalTableName = null)
        {
            return FillDaten(dao, tableName, new[] { param }, false, true, sm, optionalTableName);
        }

        protected DataTable FillDaten(DALName dalName, string objectName, string[] param = null, SearchMethod sm = SearchMethod.Default, string optionalTableName = null)
        {
            return FillDaten(getDataAccessObject(dalName, objectName), objectName, param, false, true, sm, optionalTableName);
        }

        protected DataTable FillDaten(DALName dalName, string objectName, string param, SearchMethod sm, string optionalTableName = null)
        {
            return FillDaten(dalName, objectName, new[] { param }, sm, optionalTableName);
        }

        /// <summary>
        /// Lädt über getDataAccessObject(objectName) mit den Werten der Reihe nach.
        /// </summary>
        protected DataTable FillDaten(string objectName, params string[] param)
        {
            return FillDaten(getDataAccessObject(objectName), objectName, param, false, true, SearchMethod.Default);
        }

        /// <summary>
        /// dalName als Text: ein Name von DALName oder direkt der Prozedurpräfix.
        /// </summary>
        protected DataTable FillDaten(string dalName, string objectName, string[] param)
        {
            return FillDaten(dalName, objectName, param, SearchMethod.Default);
        }

        protected DataTable FillDaten(string dalName, string objectName, string[] param, SearchMethod sm, string optionalTableName = null)
        {
            DALName dal;
            IDataAccessObject dao;
            if (Enum.TryParse(dalName, out dal))
                dao = getDataAccessObject(dal, objectName);
            else
            {
                dao = new DataBaseObjectWrapper(DBConnectionInfo.ConnectionString, dalName, objectName);
                InitDataAccessObject(dao, Ticket);
            }
            return FillDaten(dao, objectName, param, false, true, sm, optionalTableName);
        }

        /// <summary>
        /// Lädt die Tabelle, ohne sie in Daten zu übernehmen.
        /// </summary>
        protected DataTable FillDatenTable(string objectName, params string[] param)
        {
            return getDataAccessObject(objectName).GetDaten(param ?? new string[0]);
        }

        protected DataTable FillDatenTable(string objectName, string tableName, string[] param)
        {
            DataTable dt = FillDatenTable(objectName, param);
            dt.TableName = tableName;
            return dt;
        }

        protected DataTable FillDatenTableSuche(string objectName, string tableName, string[] param)
        {
            DataTable dt = getDataAccessObject(objectName).GetDatenSuche(param ?? new string[0]);
            dt.TableName = tableName;
            return dt;
        }

        protected DataTable FillDatenParam(string objectName, ProzedurParameterCollection param)
        {
            return getDataAccessObject(objectName).GetDaten(param);
        }
        #endregion

        #region Hilfsmethoden Daten
        /// <summary>
        /// Wert der Spalte als Text; leer, wenn Zeile, Spalte oder Wert fehlen.
        /// </summary>
        public string StringFromColumn(DataRow row, string column)
        {
            if (!CheckColumn(row, column))
                return string.Empty;
            return row[column].ToString();
        }

        /// <summary>
        /// Wert der Spalte in der ersten Zeile der Tabelle.
        /// </summary>
        public string StringFromColumn(DataTable table, string column)
        {
            return StringFromColumn(table, column, 0);
        }

        public string StringFromColumn(DataTable table, string column, int position)
        {
            if (table == null || table.Rows.Count <= position)
                return string.Empty;
            return StringFromColumn(table.Rows[position], column);
        }

        /// <summary>
        /// Wert der Spalte in der Tabelle tableName von Daten.
        /// </summary>
        public string StringFromColumn(string tableName, string column)
        {
            return StringFromColumn(tableName, column, 0);
        }

        public string StringFromColumn(string tableName, string column, int position)
        {
            return StringFromColumn(Daten.Tables[tableName], column, position);
        }

        /// <summary>
        /// Mit nullWhenEmpty kommt statt des leeren Texts null zurück.
        /// </summary>
        public string StringFromColumn(string tableName, string column, bool nullWhenEmpty)
        {
            string value = StringFromColumn(tableName, column);
            return nullWhenEmpty && value.Length == 0 ? null : value;
        }

        /// <summary>
        /// Die Spalte gibt es und sie hat einen Wert (nicht DBNull).
        /// </summary>
        public bool CheckColumn(DataRow row, string column)
        {
            if (row == null || column == null || row.RowState == DataRowState.Deleted)
                return false;
            return row.Table.Columns.Contains(column) && row[column] != DBNull.Value;
        }

        public bool CheckColumn(DataTable table, string column)
        {
            return CheckColumn(table, column, 0);
        }

        public bool CheckColumn(DataTable table, string column, int position)
        {
            return table != null && table.Rows.Count > position && CheckColumn(table.Rows[position], column);
        }

        public bool CheckColumn(string tableName, string column)
        {
            return CheckColumn(tableName, column, 0);
        }

        public bool CheckColumn(string tableName, string column, int position)
        {
            return CheckColumn(Daten.Tables[tableName], column, position);
        }

        /// <summary>
        /// Neue Zeile, bei einem Guid-Schlüssel mit neuem Schlüssel, der Tabelle hinzugefügt.
        /// </summary>
        protected DataRow newRow(DataTable table)
        {
            DataRow row = table.NewRow();
            if (table.PrimaryKey.Length == 1 && table.PrimaryKey[0].DataType == typeof(Guid) && row[table.PrimaryKey[0]] == DBNull.Value)
                row[table.PrimaryKey[0]] = GuidEx.NewCombGuid();
            table.Rows.Add(row);
            return row;
        }

        /// <summary>
        /// Markiert die unveränderten Zeilen als geändert, damit Update sie schreibt.
        /// </summary>
        protected void SetMod(DataTable table)
        {
            foreach (DataRow row in table.Rows)
                if (row.RowState == DataRowState.Unchanged)
                    row.SetModified();
        }

        /// <summary>
        /// Markiert die unveränderten Zeilen als neu, damit Update sie einfügt.
        /// </summary>
        protected void SetAdd(DataTable table)
        {
            foreach (DataRow row in table.Rows)
                if (row.RowState == DataRowState.Unchanged)
                    row.SetAdded();
        }

        /// <summary>
        /// Markiert alle Zeilen als gelöscht (neue Zeilen fallen weg).
        /// </summary>
        protected void setDel(DataTable table)
        {
            foreach (DataRow row in table.Select())
                row.Delete();
        }

        protected void setDel(string tableName)
        {
            setDel(Daten.Tables[tableName]);
        }

        /// <summary>
        /// Beziehung zwischen zwei Tabellen von Daten, benannt "{parent}_{child}".
        /// </summary>
        protected DataRelation addRelation(string parentTable, string parentColumn, string childTable, string childColumn, bool createConstraints = false)
        {
            return addRelation(Daten.Tables[parentTable], parentColumn, Daten.Tables[childTable], childColumn, createConstraints);
        }

        protected DataRelation addRelation(DataTable parentTable, string parentColumn, DataTable childTable, string childColumn, bool createConstraints = false)
        {
            string name = parentTable.TableName + "_" + childTable.TableName;
            if (Daten.Relations.Contains(name))
                return Daten.Relations[name];
            return Daten.Relations.Add(name, parentTable.Columns[parentColumn], childTable.Columns[childColumn], createConstraints);
        }

        /// <summary>
        /// Werteliste als XML für einen Prozedurparameter: &lt;r&gt;&lt;i v="..."/&gt;...&lt;/r&gt;.
        /// </summary>
        protected string buildStandardXML<T>(IEnumerable<T> values)
        {
            var root = new XElement("r");
            if (values != null)
                foreach (T value in values)
                    root.Add(new XElement("i", new XAttribute("v", Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture))));
            return root.ToString(SaveOptions.DisableFormatting);
        }
        #endregion
    }
}
