/*
 * Manages the persons attached to a certification application: trainers, or examiners when the
 * object is an exam supervision. They live in one DataTable inside DsDaten. GetDaten loads that
 * table and, in the web app, builds a module grid with one row per person and module, derived from
 * a helper table and each person's ZertAntragZuKDLZuZertSubjekt child rows. Persons are added in
 * memory with AddPerson, completed with AddDetailsToAllAddedPersons and saved with Update.
 * UpdateZertAntragModule writes person inserts and deletions and pushes the grid's JaNein choices
 * back to each subject. For submitted applications, UpdateZertAntragTrainer creates missing Active
 * Directory accounts and writes the outcome into each person row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BusinessLayerBase;
using IBusinessLayerBase.Authentication;
using IDataAccessLayerBase;
using Midetec.ActiveDirectoryAccessClient;
using Midetec.DataServices;
using DataRow = System.Data.DataRow;
using ValnoVio.eCInterfaces;
using ValnoVio.Shared;

namespace Midetec.eCLib.ZertAuftrag
{
    public class ZertAntragZuZertPerson : eCDataLib, IDataLib
	{
        #region Zertifizierungsobjektspezifische Konstanten

        // Konstanten für alle ZertAntragZuKdLZuZertPerson
        public const string _ZertAntragZuZertPerson = "ZertAntragZuZertPerson";
        /// <summary>
        /// Name of the data access object that returns login, domain and the Active Directory flag
        /// for one person key.
        /// </summary>
        public const string _UserLoginDomain = "UserLoginDomain";
        /// <summary>
        /// Name of the module grid table in DsDaten; the helper table it is built from carries the
        /// same name with the prefix "hil".
        /// </summary>
        public const string _ZertAuftragZuKDLZuZertObjektType = "ZertAuftragZuKDLZuZertObjektType";

        // insbesondere ZertAntragZuZertTrainer
        public const string _ZertAntragZuZertTrainer = "ZertAntragZuZertTrainer";

        // insbesondere ZertAntragZuZertPruefer
        public const string _ZertAntragZuZertPruefer = "ZertAntragZuZertPruefer";

        #endregion Zertifizierungsobjektspezifische Konstanten

        #region DataSet

        /// <summary>
        /// Static, so every instance in the process shares one metadata DataSet, and each
        /// GetMetaDaten call replaces it for all of them.
        /// </summary>
        private static DataSet _dsMeta;

        #endregion DataSet

        #region Referenz auf Zertifizierungsantrag

        /// <summary>
        /// Bezug auf Zertifizierungsobjekt
        /// </summary>
        public ZertObjektInfo ZertObjekt { get; private set; }

        #endregion Referenz auf Zertifizierungsantrag
        #region Parameterkonstruktor

        /// <param name="info">ZertObjektInfo</param>
        public ZertAntragZuZertPerson( ZertObjektInfo info )
        {
            ZertObjekt = info;
            // The trainer table is the default; only PruefungsAufsicht objects switch to the
            // examiner table, and every later access reaches the table through PersonTableName.
            string personTableName = _ZertAntragZuZertTrainer;
            if ( info.FK_ZertObjektType == ZertObjektTypen.PruefungsAufsicht ) personTableName = _ZertAntragZuZertPruefer;
            PersonTableName = personTableName;
            CheckLanguage( personTableName, "ZertAntrag" );
        }

        #endregion Parameterkonstruktor
        #region GetMetaDaten

        /// <summary>
        /// Installs an empty DataSet as metadata, stored in the shared static field through
        /// _DsMeta.
        /// </summary>
        public override void GetMetaDaten()
        {
            var metaTabellen = new DataSet();
            DsMeta = metaTabellen;
        }

        /// <summary>
        /// Backs the base class metadata property with the static field, so the base class reads
        /// and writes the shared DataSet.
        /// </summary>
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        #endregion GetMetaDaten

        #region Methods

        #region GetDaten

        public ZertAntragKeys Keys { get; set; }
        
        /// <summary>
        /// Trage alle Tabellen dieser Komponente ein und lade die Daten von DB.
        /// </summary>
        /// <param name="keys">Schlüssel von ZertAntrag, ZertAuftrag und ZertAuftragVersion</param>
        /// <param name="fk_KonZertSammelAuftrag">Fk von KonZertSammelAuftrag</param>
        public void GetDaten( ZertAntragKeys keys, Guid fk_KonZertSammelAuftrag )
        {
            // ZertAntragZuXxxTrainer
            var dtZertAntragZuZertPerson = addDsTable( _ZertAntragZuZertPerson, PersonTableName, true, new[] { keys.FK_ZertAntrag.ToString(), keys.FK_ZertAuftragVersion.ToString(), ZertObjekt.ZertObjektType, ZertObjekt.getFK_ZertObjektType(), fk_KonZertSammelAuftrag == Guid.Empty ? null : fk_KonZertSammelAuftrag.ToString() } );

            // The load above passes null rather than Guid.Empty when there is no collective order.
            // The module grid and the person table's zertifiziert column exist only after
            // LoadZertAntragModule, which runs here only in the web app.
            if ( ApplicationSettings.IsWebApp ) LoadZertAntragModule( keys, fk_KonZertSammelAuftrag );

            mergeMetadatenToDsDaten();
        }

        /// <summary>
        /// Set once in the constructor; it is the key of the person table in DsDaten.
        /// </summary>
        public string PersonTableName { get; private set; }
        /// <summary>
        /// Datentabelle für ZertAntragZuZertPerson ** AUTO CODE **
        /// </summary>
        public DataTable DtZertAntragZuZertPerson { get { return DsDaten.Tables[PersonTableName]; } }

        /// <summary>
        /// Calls through IDataLib with string parameters load nothing; data is loaded only through
        /// the typed GetDaten overload.
        /// </summary>
        void IDataLib.GetDaten( string[] param ) { }

        #endregion GetDaten
        #region AddTrainer

        /// <summary>
        /// Fügt die übergebenen Personen hinzu, sofern sie noch nicht enthalten sind.
        /// </summary>
        /// <param name="keys">Schlüssel von ZertAntrag, ZertAuftrag und ZertAuftragVersion</param>
        /// <param name="fk_PersonColName">Spalte mit dem Fk der Person</param>
        /// <param name="fk_KategorieColName">Spalte mit dem Fk der Personenkategorie</param>
        /// <param name="rows">hinzuzufügende Personen</param>
        public void AddPerson( ZertAntragKeys keys, string fk_PersonColName, string fk_KategorieColName, DataRow[] rows )
        {
            // The person table must already be loaded by GetDaten, or this is null and the Select
            // below fails.
            DataTable dt = DtZertAntragZuZertPerson;
            // A null array adds nothing and raises no error.
            if ( rows != null )
            {
                for ( int i = 0; i < rows.Length; i++ )
                {
                    // The source column must hold a Guid; DBNull makes this cast throw.
                    var pk_Person = ( Guid )rows[i][fk_PersonColName];

                    // Duplicate check on the person key. Select without a state filter skips
                    // deleted rows, so a person whose row was deleted gets a new row.
                    DataRow[] drNeu = dt.Select( string.Format( "FK_ZertPerson = '{0}'", pk_Person.ToString() ) );
                    if ( drNeu.Length == 0 )
                    {
                        DataRow drN = dt.NewRow();

                        // One new Guid fills the primary key, the link key and the ID. Because the
                        // link key is then non-null, AddDetailsToAllAddedPersons leaves these rows
                        // alone.
                        var pk_User = Guid.NewGuid();
                        drN["PK_ZertAntragZuZertAuftragObjekte"] = pk_User;
                        drN["FK_ZertAuftragZuZertPerson"] = pk_User;
                        drN["ID_ZertAuftragZuZertPerson"] = pk_User;
                        drN["FK_ZertAuftrag"] = keys.FK_ZertAuftrag;
                        drN["FK_ZertAuftragVersion"] = keys.FK_ZertAuftragVersion;
                        drN["FK_ZertAntrag"] = keys.FK_ZertAntrag;
                        drN["FK_ZertPerson"] = rows[i][fk_PersonColName];
                        drN["FK_ZertPersonKategorie"] = rows[i][fk_KategorieColName];
                        drN["ZertPersonKategorie"] = ZertObjekt.ZertObjektType;
                        drN["inAntragErstellt"] = true;
                        drN["inAntragAktiv"] = true;
                        // gespeichert false is what UpdateZertAntragModule uses to pick rows to
                        // insert.
                        drN["gespeichert"] = false;
                        // The source rows must also carry Nr1, Vorname and Nachname columns.
                        drN["Nr1"] = rows[i]["Nr1"];
                        drN["Vorname"] = rows[i]["Vorname"];
                        drN["Nachname"] = rows[i]["Nachname"];
                        dt.Rows.Add( drN );
                    }
                }
            }
        }

        #endregion AddTrainer
        #region AddDetailsToAllAddedTrainers
        /// <summary>
        /// Completes rows in the Added state that got a primary key but no link key, using that
        /// primary key as link key and ID and stamping the application keys and default flags.
        /// </summary>
        public void AddDetailsToAllAddedPersons(ZertAntragKeys keys)
        {
            DataTable dt = DtZertAntragZuZertPerson;
           
            foreach (DataRow dr in dt.Rows)
            {
                // Deleted rows cannot be read, so they are filtered first.
                if (dr.RowState != DataRowState.Deleted)
                {
                    // Rows with a link key are complete, as rows from AddPerson are.
                    if (dr["FK_ZertAuftragZuZertPerson"] != DBNull.Value)
                        continue;

                    // Loaded rows that lost their link key are not touched; only new rows get
                    // completed.
                    if (dr.RowState != DataRowState.Added)
                        continue;

                    // The primary key must already be a Guid here, or the cast throws.
                    var pk_User = (Guid)dr["PK_ZertAntragZuZertAuftragObjekte"];
                    dr["FK_ZertAuftragZuZertPerson"] = pk_User;
                        dr["ID_ZertAuftragZuZertPerson"] = pk_User;
                        dr["FK_ZertAuftrag"] = keys.FK_ZertAuftrag;
                        dr["FK_ZertAuftragVersion"] = keys.FK_ZertAuftragVersion;
                        dr["FK_ZertAntrag"] = keys.FK_ZertAntrag;
                        dr["ZertPersonKategorie"] = ZertObjekt.ZertObjektType;
                        dr["inAntragErstellt"] = true;
                        dr["inAntragAktiv"] = true;
                        dr["gespeichert"] = false;
                }
            }
        }
        #endregion AddDetailsToAllAddedTrainers
        #region Modulanzeigen

        public void LoadZertAntragModule(ZertAntragKeys keys, Guid fk_KonZertSammelAuftrag)
        {
            // Loads the helper table of the application's modules. Rows must supply PK_Int and
            // FK_ZertAuftragZuKDL, and UpdateZertAntragModule looks them up by FK_Int with
            // Rows.Find.
            var dtZertAntragModul = addDsTable(_ZertAuftragZuKDLZuZertObjektType, String.Format("hil{0}", _ZertAuftragZuKDLZuZertObjektType), true, new[] { keys.FK_ZertAntrag.ToString(), keys.FK_ZertAuftrag.ToString(), keys.FK_ZertAuftragVersion.ToString(), ZertObjekt.ZertObjektType });
            // Builds a grid table in memory that replaces any table of the same name in DsDaten.
            // Each row links one person to one module, with JaNein as the selection flag and Edit
            // starting at 0.
            var dtZertAntragModulS = new DataTable(_ZertAuftragZuKDLZuZertObjektType);
            dtZertAntragModulS.Columns.Add(String.Format("PK_{0}", _ZertAuftragZuKDLZuZertObjektType), typeof(Guid));
            dtZertAntragModulS.Columns.Add("FK_ZertPerson", typeof(Guid));
            dtZertAntragModulS.Columns.Add("FK_Int", typeof(int));
            dtZertAntragModulS.Columns.Add("FK_ZertAuftragZuKDL", typeof(Guid));
            dtZertAntragModulS.Columns.Add("JaNein", typeof(bool));
            dtZertAntragModulS.Columns.Add("Edit", typeof(bool));
            dtZertAntragModulS.Columns.Add("zertifiziert", typeof(bool));
            dtZertAntragModulS.PrimaryKey = new[] { dtZertAntragModulS.Columns[0] };

            // Both columns are added together, keyed on the first, so repeated loads do not add
            // them twice.
            if ( !DtZertAntragZuZertPerson.Columns.Contains("FK_ZertAuftragZuKDL") )
            {
                DtZertAntragZuZertPerson.Columns.Add( "FK_ZertAuftragZuKDL", typeof ( Guid ) );
                DtZertAntragZuZertPerson.Columns.Add( "zertifiziert", typeof ( bool ) );
            }

            // Select() returns every current row, so each loaded person gets module rows.
            var rows = DtZertAntragZuZertPerson.Select();
            addZertAntragModule(keys, fk_KonZertSammelAuftrag, dtZertAntragModul, dtZertAntragModulS, rows);
            
            // Accepting changes makes the generated grid rows and the new zertifiziert values
            // Unchanged. This also commits any pending adds, edits or deletes in the person table,
            // so Update would no longer see them.
            dtZertAntragModulS.AcceptChanges();
            DtZertAntragZuZertPerson.AcceptChanges();
            // Drops the grid from an earlier load so the new one can be added under the same name.
            if (DsDaten.Tables.Contains(_ZertAuftragZuKDLZuZertObjektType))
                DsDaten.Tables.Remove(_ZertAuftragZuKDLZuZertObjektType);
            DsDaten.Tables.Add(dtZertAntragModulS);
        }

        public void AddZertAntragModule(ZertAntragKeys keys, Guid fk_KonZertSammelAuftrag)
        {
            // Captures the rows in the Added state before saving, so grid rows are built only for
            // persons new since the last load.
            var addedRows = DtZertAntragZuZertPerson.Select("", "", DataViewRowState.Added);
            if (addedRows.Length != 0)
            {
                // The order matters: details first so the keys and link key exist, then Update
                // saves the persons, then grid rows are added using the captured rows, which need
                // FK_ZertAuftragZuZertPerson set.
                AddDetailsToAllAddedPersons(keys);
                Update();
                addZertAntragModule(keys, fk_KonZertSammelAuftrag, DsDaten.Tables[String.Format("hil{0}", _ZertAuftragZuKDLZuZertObjektType)], DsDaten.Tables[_ZertAuftragZuKDLZuZertObjektType], addedRows);
            }
        }

        /// <summary>
        /// For each given person row, adds one grid row per module in dt to dtS and marks the
        /// person certified when any selected module is certified.
        /// </summary>
        private void addZertAntragModule(ZertAntragKeys keys, Guid fk_KonZertSammelAuftrag, DataTable dt, DataTable dtS, DataRow[] rows)
        {
            foreach (var drIndex in rows)
            {
                // Each person row must hold FK_ZertPerson and FK_ZertAuftragZuZertPerson as Guids;
                // the casts throw on DBNull.
                Guid pk_Trainer = (Guid)drIndex["FK_ZertPerson"];

                ZertAntragZuKDLZuZertSubjekt zertAntragZuKDLZuZertSubjekt = new ZertAntragZuKDLZuZertSubjekt(ZertObjekt);
                // Loads this person's subject data, whose child table holds one row per module
                // with JaNein and zertifiziert.
                zertAntragZuKDLZuZertSubjekt.GetDaten(keys, (Guid)drIndex["FK_ZertAuftragZuZertPerson"], pk_Trainer, fk_KonZertSammelAuftrag);

                bool isZertifiziert = false;

                DataTable dtChild = zertAntragZuKDLZuZertSubjekt.DtZertAntragZuKDLZuZertSubjektChild;
                foreach (DataRow dr in dt.Rows)
                {
                    bool zertifiziert = false;
                    DataRow drS;
                    // A module counts as selected only when a child row with the same module key
                    // has JaNein = 1.
                    DataRow[] drChild = dtChild.Select(string.Format("PK_ZertAuftragZuKDL='{0}' and JaNein = 1", dr["FK_ZertAuftragZuKDL"]));
                    if (dtChild != null && drChild.Length != 0)
                    {
                        // TryParse leaves zertifiziert false when the column is empty or not a
                        // boolean.
                        bool.TryParse(StringFromColumn(drChild[0], "zertifiziert"), out zertifiziert);

                        // Values follow the grid column order: new key, person, PK_Int as FK_Int,
                        // module key, JaNein 1, Edit 0, zertifiziert.
                        drS = dtS.Rows.Add( Guid.NewGuid(), pk_Trainer, dr["PK_Int"], dr["FK_ZertAuftragZuKDL"], 1, 0, zertifiziert );
                    }
                    else
                        drS = dtS.Rows.Add( Guid.NewGuid(), pk_Trainer, dr["PK_Int"], dr["FK_ZertAuftragZuKDL"], 0, 0, zertifiziert );

                    // Each grid row is accepted right away, so a freshly built grid holds no
                    // pending changes.
                    drS.AcceptChanges();
                    // OR across modules. With four modules, two of them selected and one of those
                    // certified, the person row gets zertifiziert true; with none certified it
                    // stays false.
                    isZertifiziert |= zertifiziert;
                }
                drIndex["zertifiziert"] = isZertifiziert;
            }
        }

        #endregion Modulanzeigen
        #region Update

        /// <summary>
        /// Saves the person table inside one transaction; on any failure it rolls back and rethrows
        /// the original exception.
        /// </summary>
        public void Update()
        {
            IDataAccessObject daZertAntragZuKdLZuZertPerson = getDataAccessObject(_ZertAntragZuZertPerson, true);
            
            try
            {
                BeginnTran();
                daZertAntragZuKdLZuZertPerson.Update(DtZertAntragZuZertPerson);
                CommitTran();
            }
            catch
            {
                RollBackTran();

                throw;
            }
        }

        /// <summary>
        /// Collects one item per account attempt, so callers can check UpdateOk and list Errors
        /// afterwards.
        /// </summary>
        public class UpdateTrainerInActiveDirectoryResult
        {
            private List<UpdateTrainerInActiveDirectoryResultItem> updateTrainerInActiveDirectoryResults = new List<UpdateTrainerInActiveDirectoryResultItem>();

            public List<UpdateTrainerInActiveDirectoryResultItem> UpdateTrainerInActiveDirectoryResults
            {
                get { return updateTrainerInActiveDirectoryResults; }
            }

            /// <summary>
            /// True when no item has DomainNotReachable, UserCreationFailed or Error. OK and
            /// UserAlreadyExists count as success, and an empty list gives true.
            /// </summary>
            public bool UpdateOk
            {
                get
                {
                    if (UpdateTrainerInActiveDirectoryResults.Where(item => CheckStatus(item.Result, new[] { UpdateTrainerInActiveDirectoryResultEnum.DomainNotReachable, UpdateTrainerInActiveDirectoryResultEnum.UserCreationFailed, UpdateTrainerInActiveDirectoryResultEnum.Error })).Count() == 0)
                        return true;
                    return false;
                }
            }

            public List<UpdateTrainerInActiveDirectoryResultItem> Errors
            {
                get
                {
                    return updateTrainerInActiveDirectoryResults.Where(item => CheckStatus(item.Result, new[] { UpdateTrainerInActiveDirectoryResultEnum.DomainNotReachable, UpdateTrainerInActiveDirectoryResultEnum.UserCreationFailed, UpdateTrainerInActiveDirectoryResultEnum.Error })).ToList();
                }
            }

            /// <summary>
            /// Returns true when item equals any entry of status.
            /// </summary>
            private bool CheckStatus(UpdateTrainerInActiveDirectoryResultEnum item, UpdateTrainerInActiveDirectoryResultEnum[] status)
            {
                bool inStatus = false;

                status.ToList().AsParallel().ForAll(localitem =>
                {
                    if (item == localitem)
                    {
                        inStatus = true;
                    }
                });
                return inStatus;
            }
        }

        /// <summary>
        /// Outcome of one account attempt: login name, domain and result code.
        /// </summary>
        public class UpdateTrainerInActiveDirectoryResultItem
        {
            public string Name { get; set; }
            public string Domain { get; set; }
            public UpdateTrainerInActiveDirectoryResultEnum Result { get; set; }
        }

        public enum UpdateTrainerInActiveDirectoryResultEnum
        {
            OK = 0,
            UserCreationFailed = 1,
            UserAlreadyExists = 2,
            DomainNotReachable = 3,
            Error = 4
        }

        /// <summary>
        /// Column names: CreatedInActiveDirectory, Info and Error are written to person rows;
        /// AuthenticateInActiveDirectory, Login and Domain are read from the UserLoginDomain
        /// result.
        /// </summary>
        const string CREATEDINACTIVEDIRECTORY = "CreatedInActiveDirectory";
        const string AUTHENTICATEINACTIVEDIRECTORY = "AuthenticateInActiveDirectory";
        const string LOGIN = "Login";
        const string DOMAIN = "Domain";
        const string INFO = "Info";
        const string ERROR = "Error";

        /// <summary>
        /// Runs the account creation for every non-deleted person row whose
        /// CreatedInActiveDirectory flag is false.
        /// </summary>
        public UpdateTrainerInActiveDirectoryResult UpdateTrainerInActiveDirectory()
        {
            UpdateTrainerInActiveDirectoryResult updateTrainerInActiveDirectoryResult = new UpdateTrainerInActiveDirectoryResult();
            
            // Field<bool> needs a value in CreatedInActiveDirectory for each non-deleted row;
            // DBNull throws.
            foreach (DataRow dr in DtZertAntragZuZertPerson.AsEnumerable().Where(dr => dr.RowState != DataRowState.Deleted))
            {
                if (!dr.Field<bool>(CREATEDINACTIVEDIRECTORY))
                {
                    UpdateTrainerInActiveDirectoryIntern(updateTrainerInActiveDirectoryResult, dr);
                }
            }
            return updateTrainerInActiveDirectoryResult;
        }

        /// <summary>
        /// Same loop as the parameterless overload, over a table the caller supplies, which needs
        /// the same columns.
        /// </summary>
        public UpdateTrainerInActiveDirectoryResult UpdateTrainerInActiveDirectory(DataTable dataTable)
        {
            UpdateTrainerInActiveDirectoryResult updateTrainerInActiveDirectoryResult = new UpdateTrainerInActiveDirectoryResult();

            foreach (DataRow dr in dataTable.AsEnumerable().Where(dr => dr.RowState != DataRowState.Deleted))
            {
                if (!dr.Field<bool>(CREATEDINACTIVEDIRECTORY))
                {
                    UpdateTrainerInActiveDirectoryIntern(updateTrainerInActiveDirectoryResult, dr);
                }
            }
            return updateTrainerInActiveDirectoryResult;
        }

        private void UpdateTrainerInActiveDirectoryIntern(UpdateTrainerInActiveDirectoryResult updateTrainerInActiveDirectoryResult, DataRow dr)
        {
            Guid pk_person = dr.Field<Guid>("FK_ZertPerson");
            UpdatePersonInActiveDirectoryIntern(updateTrainerInActiveDirectoryResult, dr, pk_person);
        }

        /// <summary>
        /// Reads the person's login settings. It acts only when exactly one row comes back, the
        /// Active Directory flag is true and both login and domain are filled; otherwise it adds no
        /// result item and leaves the row as it is.
        /// </summary>
        private void UpdatePersonInActiveDirectoryIntern(UpdateTrainerInActiveDirectoryResult updateTrainerInActiveDirectoryResult, DataRow dr, Guid pk_person)
        {
            IDataAccessObject daZertAntragZuKDLZuZertPerson = getDataAccessObject(_UserLoginDomain, true);
            var daten = daZertAntragZuKDLZuZertPerson.GetDaten(new[] { pk_person.ToString() });
            if (daten.Rows.Count == 1)
            {
                DataRow drInner = daten.Rows[0];
                bool? checkActiveDirectory = daten.Rows[0].Field<bool?>(AUTHENTICATEINACTIVEDIRECTORY);
                string login = drInner.Field<string>(LOGIN);
                string domain = drInner.Field<string>(DOMAIN);
                if (checkActiveDirectory.HasValue && checkActiveDirectory.Value && !String.IsNullOrEmpty(login) && !String.IsNullOrEmpty(domain))
                {
                    var result = CreateUserInActiveDirectory(pk_person, login, domain);
                    updateTrainerInActiveDirectoryResult.UpdateTrainerInActiveDirectoryResults.Add(result);
                    // Both OK and UserAlreadyExists set the created flag, so a later run skips
                    // those rows; failures leave it false and are retried on the next run.
                    if (result.Result == UpdateTrainerInActiveDirectoryResultEnum.OK)
                    {
                        string procedureName = "eCert_PersonInADCreated@Upd";
                        ExecuteProcedurNonQuery(procedureName, new[] { new ProzedurParameter("@FK_Person", pk_person, true, SqlDbType.UniqueIdentifier), new ProzedurParameter("@Created", true, true, SqlDbType.Bit), new ProzedurParameter("@FK_User", ((IUserLight)BusinessBaseObject.Ticket.User).PK_User, true, SqlDbType.UniqueIdentifier) }, 300);

                        SetCreateInActiveDirectoryItems(dr, true, String.Format("user {0} created in domain {1} ", result.Name, result.Domain), String.Empty);
                    }
                    else if (result.Result == UpdateTrainerInActiveDirectoryResultEnum.UserAlreadyExists)
                    {
                        SetCreateInActiveDirectoryItems(dr, true, String.Format("user {0} already exists in domain {1} ", result.Name, result.Domain), String.Empty);
                    }
                    else
                    {
                        // The error text carries the enum name of the result, for example
                        // "DomainNotReachable".
                        SetCreateInActiveDirectoryItems(dr, false, String.Empty, String.Format("user {0} creation in domain {1} failed with error {2} ", result.Name, result.Domain, Enum.GetName(typeof(UpdateTrainerInActiveDirectoryResultEnum), result.Result)));
                        
                    }
                }
            }
        }

        private void SetCreateInActiveDirectoryItems(DataRow dr, bool createdInActiveDirectory, string infoString, string errorString)
        {
            dr[CREATEDINACTIVEDIRECTORY] = createdInActiveDirectory;
            dr[INFO] = infoString;
            dr[ERROR] = errorString;
        }

        /// <summary>
        /// Returns a result item and does not throw. When the "ActiveDirectory.NotAvailable"
        /// setting is "1", it returns DomainNotReachable without contacting any domain.
        /// </summary>
        private UpdateTrainerInActiveDirectoryResultItem CreateUserInActiveDirectory(Guid pk_person, string login, string domain)
        {
            if (LoadEinstellung("ActiveDirectory.NotAvailable") == "1")
            {
                return new UpdateTrainerInActiveDirectoryResultItem() {Domain = domain, Name = login, Result = UpdateTrainerInActiveDirectoryResultEnum.DomainNotReachable};
            }            

            try
            {
                Midetec.ActiveDirectoryAccessClient.ActiveDirectoryAccessClient activeDirectoryAccessClient = new Midetec.ActiveDirectoryAccessClient.ActiveDirectoryAccessClient(domain);
                // An unreachable domain gives DomainNotReachable; an existing login gives
                // UserAlreadyExists without changes.
                if (activeDirectoryAccessClient.CheckDomain())
                {
                    if (!activeDirectoryAccessClient.CheckDomainForUser(login, false))
                    {
                        ValnoVio.eCInterfaces.DataContracts.User user = new ValnoVio.eCInterfaces.DataContracts.User();
                        user.Domain = domain;
                        // The login is used as display name, login name and SAM account name; the
                        // remaining user data is filled from the person key.
                        user.Name = login;

                        user.Loginname = login;
                        user.SamAccountname = login;
                        DomainUserDataFiller domainUserDataFiller = new DomainUserDataFiller();
                        domainUserDataFiller.Fill(pk_person, user);
                        
                        if (activeDirectoryAccessClient.CreateUserAccount(user))
                        {
                            string procedureName = "eCert_PersonInADCreated@Upd";
                            ExecuteProcedurNonQuery(procedureName, new[] { new ProzedurParameter("@FK_Person", pk_person, true, SqlDbType.UniqueIdentifier), new ProzedurParameter("@Created", true, true, SqlDbType.Bit), new ProzedurParameter("@FK_User", ((IUserLight)BusinessBaseObject.Ticket.User).PK_User, true, SqlDbType.UniqueIdentifier) }, 300);

                            ActiveDirectoryAccessGroups adAccessGroups = new ActiveDirectoryAccessGroups();
                            // After the account is created, the user is added to each group
                            // configured for the domain.
                            foreach (ValnoVio.eCInterfaces.DataContracts.Group group in adAccessGroups.Groups(activeDirectoryAccessClient.Domain))
                            {
                                activeDirectoryAccessClient.UserToGroup(user, group);
                            }
                            return new UpdateTrainerInActiveDirectoryResultItem() { Domain = domain, Name = login, Result = UpdateTrainerInActiveDirectoryResultEnum.OK };
                        }
                        return new UpdateTrainerInActiveDirectoryResultItem() { Domain = domain, Name = login, Result = UpdateTrainerInActiveDirectoryResultEnum.UserCreationFailed };
                    }
                    return new UpdateTrainerInActiveDirectoryResultItem() { Domain = domain, Name = login, Result = UpdateTrainerInActiveDirectoryResultEnum.UserAlreadyExists };
                }
                return new UpdateTrainerInActiveDirectoryResultItem() { Domain = domain, Name = login, Result = UpdateTrainerInActiveDirectoryResultEnum.DomainNotReachable };
            }
            catch (Exception)
            {
                return new UpdateTrainerInActiveDirectoryResultItem() { Domain = domain, Name = login, Result = UpdateTrainerInActiveDirectoryResultEnum.DomainNotReachable };
            }
        }

        /// <summary>
        /// Creates Active Directory accounts only for submitted applications. The outcome is
        /// visible in the person rows' Info, Error and CreatedInActiveDirectory columns.
        /// </summary>
        public void UpdateZertAntragTrainer(ZertAntragKeys keys)
        {
            if (keys.Eingereicht)
            {
                UpdateTrainerInActiveDirectoryResult updateTrainerInActiveDirectoryResult = UpdateTrainerInActiveDirectory(DtZertAntragZuZertPerson);
            }
        }

        public void UpdateZertAntragModule(ZertAntragKeys keys, Guid pk_KonZertSammelAuftrag)
        {
            // ZertAntragZuKDLZuZertObjek-Details
            
            IDataAccessObject daZertAntragZuKDLZuZertPerson = getDataAccessObject(_ZertAntragZuZertPerson, true);
            // Clone copies only the schema. Rows added from ItemArray get the Added state, so the
            // data access object inserts them.
            DataTable tmpT = DtZertAntragZuZertPerson.Clone();
            // Only non-deleted rows with gespeichert false are copied, which means persons not
            // saved yet.
            foreach (DataRow dr in DtZertAntragZuZertPerson.Rows)
                if (!DataRowState.Deleted.Equals(dr.RowState))
                    if (!(bool) dr["gespeichert"]) tmpT.Rows.Add(dr.ItemArray);
            if ( tmpT.Rows.Count > 0 ) daZertAntragZuKDLZuZertPerson.Update( tmpT );

            // Copy keeps row states. All current rows are removed from it by primary key, which
            // leaves only rows in the Deleted state. For example, three rows with one deleted
            // leave one row, which Update then deletes.
            DataTable tmpVK = DtZertAntragZuZertPerson.Copy();
            var removedRows = new List<Guid>();
            foreach (DataRow dr in DtZertAntragZuZertPerson.Rows)
                if (!DataRowState.Deleted.Equals(dr.RowState))
                    removedRows.Add((Guid) dr[dr.Table.PrimaryKey[0].ColumnName]);

            // Removing from the copy detaches the rows instead of marking them deleted, so they
            // send no statement. Find needs the primary key that Copy keeps.
            foreach (Guid guid in removedRows)
                tmpVK.Rows.Remove(tmpVK.Rows.Find(guid));

            if (tmpVK.Rows.Count > 0) daZertAntragZuKDLZuZertPerson.Update(tmpVK);

            // The grid and helper tables must exist, which LoadZertAntragModule ensures.
            var dtS = DsDaten.Tables[_ZertAuftragZuKDLZuZertObjektType];
            var dtData = DsDaten.Tables[string.Format("hil{0}", dtS.TableName)];
            foreach (DataRow drS in dtS.Rows) {
		    // Refreshes each grid row's module key from the helper row with the same PK_Int. A
		    // FK_Int missing from the helper table makes Find return null and the indexer throw.
		    if (!( drS.RowState == DataRowState.Deleted) )
			        drS["FK_ZertAuftragZuKDL"] = dtData.Rows.Find(drS["FK_Int"])["FK_ZertAuftragZuKDL"];
            }

            // Rows that are deleted or have no FK_ZertPerson are skipped; every other row must
            // hold a Guid link key.
            foreach (DataRow dr in DtZertAntragZuZertPerson.Rows) {
            if (DataRowState.Deleted.Equals(dr.RowState) || string.IsNullOrEmpty(StringFromColumn(dr, "FK_ZertPerson")))
                        continue;
                var zertAntragZuKDLZuZertSubjekt =
                    new ZertAntragZuKDLZuZertSubjekt( ZertObjekt );
                zertAntragZuKDLZuZertSubjekt.GetDaten(keys, (Guid) dr["FK_ZertAuftragZuZertPerson"], (Guid) dr["FK_ZertPerson"], pk_KonZertSammelAuftrag);
                // Each child row's JaNein becomes true only when the grid has a row for this
                // module and person with JaNein = 1, and is set false otherwise.
                foreach (DataRow drTain in
                    zertAntragZuKDLZuZertSubjekt.DsDaten.Tables[
                        string.Format("{0}Child", zertAntragZuKDLZuZertSubjekt.SubjektTableName)].Rows)
                    drTain["JaNein"] =
                        dtS.Select(
                            string.Format(
                                "FK_ZertAuftragZuKDL='{0}' and FK_ZertPerson='{1}' and JaNein = 1",
                                drTain["PK_ZertAuftragZuKDL"], dr["FK_ZertPerson"])).Length != 0;

                zertAntragZuKDLZuZertSubjekt.Update();
            }
        }

        #endregion Update

        #endregion Methods
    }
}
