/*
 * Loads inspection orders and their reference data from SQL Server into DataSets through stored
 * procedures, and writes an edited order back inside one transaction. Every method works on the
 * single connection handed to the constructor. Most readers let SqlDataAdapter.Fill open that
 * connection and then close it in a finally block, while the upload opens it once, starts the
 * transaction kept in m_transaction, and routes every adapter through it. Login has to run first,
 * because nearly every other call reads LoginResult.FK_User. On upload, PrepareUpdateRows turns
 * each row's __RowStatus into a DataRowState, and the rows then go to @Ins, @Upd or @Del
 * procedures built by CreateAdapter, or are staged for BulkUpdate.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ValnoVio.CypherLib;
using HashingModeEnum = ValnoVio.CypherLib.HashingModeEnum;
using Midetec.Core;
using ValnoVio.Shared.Checkliste.Erfuellungsgrad;
using Midetec.Core.Data;
using Ecert.Onsite.DataService;
using Ecert.Onsite.Core.Data.Classes;
using System.Security.AccessControl;
using Ecert.Onsite.Core.InspectionOrderService;
using Ecert.Onsite.Core.Data.eCertWeb;
using ValnoVio.Shared.CustomFields;

namespace Ecert.Onsite.Core.Data
{
    /// <summary>
    /// Methods that call Open directly need the shared connection to be closed on entry, because
    /// opening an already open SqlConnection throws. The exceptions are the methods that first
    /// check the connection state (UploadDocumentsEndSetOnline, both CreateAdapter overloads) and
    /// the code that runs inside UploadOrder while its transaction is open.
    /// </summary>
    public class DatabaseInspectionOrderLoader : InspectionOrderLoader
    {
        /// <summary>
        /// Name of the integer column that every uploaded table carries to record the client's own
        /// edit state. PrepareUpdateRows and PrepareFristUpdateRows compare it with EnumRowState
        /// values, and the multi-checkout filters in UploadOrder select the rows whose value is 1,
        /// 2 or 3.
        /// </summary>
        public const string _RowStateColName = "__RowStatus";
        public const string _RowChangedate = "__RowChangedate";
        private string m_connectionString;
        /// <summary>
        /// Every command in this class is created on this one connection. Dispose releases it and
        /// sets the field to null, so no method can be used after Dispose.
        /// </summary>
        private SqlConnection m_connection;
        /// <summary>
        /// Only UploadOrder sets this field: it assigns it when it begins its transaction and
        /// clears it after a rollback. The adapters UploadOrder builds, the commands inside
        /// BulkUpdate and UploadDocumentsEndSetOnline all enlist in the transaction through this
        /// field.
        /// </summary>
        private SqlTransaction m_transaction;

        /// <summary>
        /// Holds the moment the loader was constructed until UpdateTimeStamp replaces it; nothing
        /// in this class reads it except GetTimeStamp.
        /// </summary>
        private DateTime m_timeStamp = DateTime.Now;

        /// <summary>
        /// Sets a five-second connect timeout on the connection object that was passed in, not on a
        /// copy, so the caller's SqlConnection is changed too. Any ConnectTimeout already in the
        /// string is replaced. Assigning ConnectionString throws on an open connection, so the
        /// connection must still be closed when it is handed in.
        /// </summary>
        public DatabaseInspectionOrderLoader(SqlConnection connection)
        {
            // Füge ConnectTimeout=5 hinzu zum speziellen Connectionstring
            var bld = new SqlConnectionStringBuilder(connection.ConnectionString);                      
            bld.ConnectTimeout = 5;    
            connection.ConnectionString = bld.ConnectionString;
            this.m_connectionString = bld.ConnectionString;                        
            this.m_connection = connection;
        }

        public void UpdateTimeStamp()
        {
            this.m_timeStamp = DateTime.Now;
        }

        public DateTime GetTimeStamp()
        {
            return this.m_timeStamp;
        }

        /// <summary>
        /// Reports the session as valid unconditionally; this loader keeps no expiry state of its
        /// own.
        /// </summary>
        public override Boolean IsSessionValid()
        {
            return true;
        }

        /// <summary>
        /// Returns the first result set of the document-parameter procedure for one document and
        /// language. Fill opens the closed connection itself, and the finally closes it, so the
        /// connection ends up closed even when the query fails; the exception still reaches the
        /// caller.
        /// </summary>
        public override DataTable GetDocumentParameter(Guid PK_Document, string language)
        {
            DataSet ds = new DataSet();
            SqlDataAdapter da = new SqlDataAdapter();

            SqlCommand com = m_connection.CreateCommand();
            com.CommandText = "eCert_DocumentParameter@Sel";
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@FK_Document", PK_Document);
            com.Parameters.AddWithValue("@Sprache", language);
            da.SelectCommand = com;

            // Result-set names in the order the procedure returns them. The loop below maps the
            // first name to "Table" and the name at index n (n ≥ 1) to "Table" + n, which are the
            // default names Fill gives unnamed result sets. For example, a second name here would
            // bind to "Table1".
            String[] tables = new String[] { "PrintDocumentDetailParameter" };

            Int32 i = 0;
            foreach (String t in tables)
            {
                if (i == 0)
                    da.TableMappings.Add("Table", t);
                else
                    da.TableMappings.Add("Table" + i.ToString(), t);
                i++;
            }

            try
            {
                da.Fill(ds);
            }
            catch
            {
                throw;
            }
            finally
            {
                m_connection.Close();
            }            
            // Reading position 0 throws if the procedure returned no result set at all. A result
            // set with zero rows still produces an empty table with its columns.
            return ds.Tables[0];
        }        

        /// <summary>
        /// Lists the inspectors visible to the logged-in user in a table named Inspectors. The user
        /// key comes from LoginResult, so Login must have run before this call.
        /// </summary>
        public override DataSet GetInspectors()
        {

            DataSet result = new DataSet();
            SqlDataAdapter da = new SqlDataAdapter();

            SqlCommand com = m_connection.CreateCommand();
            com.CommandText = "eCert_Offline_GetInspectors";
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@FK_User", this.LoginResult.FK_User);
            da.SelectCommand = com;

            String[] tables = new String[] { "Inspectors" };

            Int32 i = 0;
            foreach (String t in tables)
            {
                if (i == 0)
                    da.TableMappings.Add("Table", t);
                else
                    da.TableMappings.Add("Table" + i.ToString(), t);
                i++;
            }
            
            try
            {
                da.Fill(result);
            }
            catch
            {
                throw;
            }
            finally
            {
                m_connection.Close();
            }

            return result;
        }

        /// <summary>
        /// Reads the contact data of one order into four tables. The names must stay in the same
        /// order as the procedure's result sets: the second result set always lands in
        /// KontaktDaten, whatever it contains.
        /// </summary>
        public override DataSet GetPersonContactInfo(Guid PK_KonzertSammelauftrag, string language)
        {
            DataSet result = new DataSet();
            SqlDataAdapter da = new SqlDataAdapter();

            SqlCommand com = m_connection.CreateCommand();
            com.CommandText = "eCert_Offline_PersonContactInfo@Sel"; 
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@PK_KonzertSammelauftrag", PK_KonzertSammelauftrag);
            com.Parameters.AddWithValue("@Sprache", language);
            com.Parameters.AddWithValue("@FK_User", LoginResult.FK_User);
            da.SelectCommand = com;

            // Four names map to "Table" through "Table3"; a fifth result set from the procedure
            // would keep its default name "Table4".
            String[] tables = new String[] { "KontaktInfo", "KontaktDaten", "KontaktPersonInfo", "KontaktPersonDaten" };

            Int32 i = 0;
            foreach (String t in tables)
            {
                if (i == 0)
                    da.TableMappings.Add("Table", t);
                else
                    da.TableMappings.Add("Table" + i.ToString(), t);
                i++;
            }

            try
            {
                da.Fill(result);
            }
            catch
            {
                throw;
            }
            finally
            {
                m_connection.Close();
            }

            return result;
        }

        /// <summary>
        /// Lists the orders assigned to FK_User and sets the Ausgechecked column on the orders that
        /// the web checklist service reports as being edited on the web. The user key is the
        /// argument, not LoginResult. The web check runs inside the same try, so an exception from
        /// the service client also reaches the caller, after the finally has closed the connection.
        /// </summary>
        public override DataSet GetOrders(Guid FK_User, string language)
        {
            DataSet result = new DataSet();
            SqlDataAdapter da = new SqlDataAdapter();

            SqlCommand com = m_connection.CreateCommand();
            com.CommandText = "eCert_Offline_InspectionOrders@Sel";
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@FK_User", FK_User);
            com.Parameters.AddWithValue("@Sprache", language);
            da.SelectCommand = com;
            
            String[] tables = new String[] { "Orders" };
            
            Int32 i = 0;
            foreach (String t in tables)
            {
                if (i == 0)
                    da.TableMappings.Add("Table", t);
                else
                    da.TableMappings.Add("Table" + i.ToString(), t);
                i++;
            }

            try
            {
                da.Fill(result);

                if (result.Tables.Contains("Orders"))
                {
                    DataTable ordersTable = result.Tables["Orders"];

                    // The upload passes an order key to this client constructor; here the order
                    // key is empty and only the user key is given.
                    eCertWebChecklistServiceClient webServiceClient = new eCertWebChecklistServiceClient(Guid.Empty, FK_User);

                    // When the service is missing or not answering, the orders come back without
                    // the Ausgechecked flag instead of failing.
                    if (webServiceClient.ServiceClientExistsAndIsAlive())
                    {
                        var list = webServiceClient.GetKonZertSammelauftragWhereUserIsEditingWeb();
                        if (list.Count > 0)
                        {
                            foreach (Guid pk_konzert in list)
                            {                                
                                // Each returned key selects matching order rows through a string
                                // filter. For example, a key found in two order rows marks both
                                // with Ausgechecked = true, while a key with no matching row
                                // changes nothing.
                                foreach (DataRow row in ordersTable.Select(string.Format("PK_KonZertSammelauftrag = '{0}'", pk_konzert)))                                
                                    row.SetFieldI("Ausgechecked", true); 
                            }
                        }
                    }
                }

            }
            catch
            {
                throw;
            }
            finally
            {
                m_connection.Close();
            }
            return result;
        }
        
        private void RefreshKontrollAuftragFileLinks(Guid orderID, string language)
        {
            using (var cmd = this.m_connection.CreateCommand())
            {
                cmd.Connection.Open();
                cmd.CommandText = "eCert_KontrollAuftragFileLink@Upd";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@FK_KonzertsammelAuftrag", orderID);                
                cmd.Parameters.AddWithValue("@ForceRefresh", true);
                cmd.Parameters.AddWithValue("@Fk_User", this.LoginResult.FK_User);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Asks the file-link procedure to rebuild the file links of one order, with both the force
        /// flag and the onsite flag set. The method opens the shared connection and leaves it open,
        /// so the caller must close it; GetDocuments does this in its finally block.
        /// </summary>
        private void RefreshKontrollAuftragFileLinksOnsite(Guid orderID, string language)
        {
            using (var cmd = this.m_connection.CreateCommand())
            {
                cmd.Connection.Open();
                cmd.CommandText = "eCert_KontrollAuftragFileLink@Upd";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@FK_KonzertsammelAuftrag", orderID);
                cmd.Parameters.AddWithValue("@ForceRefresh", true);
                cmd.Parameters.AddWithValue("@OnsiteRefresh", true);
                cmd.Parameters.AddWithValue("@Fk_User", this.LoginResult.FK_User);

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Refreshes the order's file links first, so the document query that follows reads the
        /// rebuilt links. It then reads the order documents and the web-status lookup. Because the
        /// refresh leaves the connection open, Fill reuses it and keeps it open, and only the
        /// finally closes it.
        /// </summary>
        public override DataSet GetDocuments(Guid orderID, string language)
        {
            DataSet result = new DataSet();
            RefreshKontrollAuftragFileLinksOnsite(orderID, language);
            SqlDataAdapter da = new SqlDataAdapter();

            SqlCommand com = m_connection.CreateCommand();
            com.CommandText = "eCert_Offline_OrderDocuments@Sel";
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@OrderID", orderID);
            com.Parameters.AddWithValue("@Fk_User", this.LoginResult.FK_User);
            com.Parameters.AddWithValue("@Sprache", language);
            da.SelectCommand = com;
            
            // The second result set gets the same table name, STDocumentWebStatus, as in the table
            // list of DownloadOrder_MKII.
            String[] tables = new String[] { "OrderDocuments", "STDocumentWebStatus" };

            Int32 i = 0;
            foreach (String t in tables)
            {
                if (i == 0)
                    da.TableMappings.Add("Table", t);
                else
                    da.TableMappings.Add("Table" + i.ToString(), t);
                i++;
            }

            try
            {
                da.Fill(result);
            }
            catch
            {
                throw;
            }
            finally
            {
                m_connection.Close();
            }
            return result;
        }

        /// <summary>
        /// Reads what a client needs before it can log in: whether foreign login through the web is
        /// enabled, its URL, and the password hashing algorithm. Query errors do not propagate. A
        /// missing row or any exception yields foreign login off, an empty URL, algorithm 1 and a
        /// Message. No user key is sent, because no one is logged in yet.
        /// </summary>
        public override PreLoginSettings GetPreLoginSettings()
        {
            var result = new PreLoginSettings();

            try
            {                
                SqlDataAdapter da = new SqlDataAdapter();

                SqlCommand com = m_connection.CreateCommand();
                com.CommandText = "eCert_Offline_GetPreLoginSettings@Sel";
                com.CommandType = CommandType.StoredProcedure;

                da.SelectCommand = com;
                da.TableMappings.Add("Table", "PreLoginSettings");


                DataSet result2 = new DataSet();
                da.Fill(result2);

                // Algorithm 1 is the fallback whenever the row has no non-empty HashingAlgorithm
                // value.
                result.SettingHashingAlgorithmInt = 1;
                if (result2.Tables.Count > 0 && result2.Tables[0].Rows.Count > 0)
                {
                    DataRow row = result2.Tables[0].Rows[0];
                    result.FremdLoginUseWeb = row.FieldI("FremdLoginEnabled", false);
                    result.FremdLoginWebUrl = row.FieldI("UrlWeb", (string)null);                    

                    // The text is parsed as a member name of HashingAlgorithmEnum, ignoring letter
                    // case, and its integer value is stored. A name that matches no member makes
                    // Enum.Parse throw; the catch then falls back to the defaults and stores the
                    // exception text.
                    var hashingAlgorithm = row.FieldI("HashingAlgorithm", (string)null);
                    if (!string.IsNullOrEmpty(hashingAlgorithm))
                        result.SettingHashingAlgorithmInt = (int)(HashingAlgorithmEnum)Enum.Parse(typeof(HashingAlgorithmEnum), hashingAlgorithm, true);
                }
                else
                {
                    result.FremdLoginWebUrl = "";
                    result.FremdLoginUseWeb = false;
                    result.SettingHashingAlgorithmInt = 1;
                    result.Message = "User not found, or password invalid!";
                }

            }
            catch (Exception ex)
            {
                result.FremdLoginUseWeb = false;
                result.FremdLoginWebUrl = "";
                result.SettingHashingAlgorithmInt = 1;
                result.Message = ex.Message;
            }
            finally
            {
                m_connection.Close();
            }
            return result;
        }

        /// <summary>
        /// Checks the credentials with the login procedure and stores the outcome in LoginResult.
        /// GetInspectors, GetDocuments, UploadOrder and most other calls read the user key from
        /// there, so Login has to run before them. Success needs a returned row whose PwdExpired
        /// lies after today: an expiry date of tomorrow passes, an expiry of today does not. An
        /// expired password is not marked successful and gets no message. Any exception, including
        /// a failed cast of OverrideReleaseMode, ends in Success = false with the exception text.
        /// </summary>
        public override LoginResult Login(String username, String password, HashingModeEnum hashingMode, int hashingAlgorithmInt, Version runtimeVersion, string encryptedLoginAndPassword = null)
        {
            LoginResult result = new LoginResult();
            
            try
            {
                // The password goes to @pwd exactly as it was received; this method does no
                // hashing.
                string passwordHash = password;

                SqlDataAdapter da = new SqlDataAdapter();

                SqlCommand com = m_connection.CreateCommand();
                com.CommandText = "Base_Anmelden@Sel";
                com.CommandType = CommandType.StoredProcedure;
                com.Parameters.AddWithValue("@login", username);
                com.Parameters.AddWithValue("@pwd", passwordHash);
                da.SelectCommand = com;
                da.TableMappings.Add("Table", "UserData");

                DataSet ds = new DataSet();
                da.Fill(ds);

                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables[0].Rows[0];
                    if (Convert.ToDateTime(dr["PwdExpired"]) > DateTime.Today)
                    {
                        result.Success = true;
                        result.OverrideReleaseMode = (Boolean)dr["OverrideReleaseMode"];
                        // PK_Person is converted to a string and parsed back into a Guid, so the
                        // column may hold either a Guid or its string form.
                        result.FK_User = new Guid(dr["PK_Person"].ToString());
                        // The display name is the surname, a space, then the given name; for
                        // example, Nachname "A" and Vorname "B" give "A B".
                        result.Username = ds.Tables[0].Rows[0]["Nachname"].ToString() + " " + ds.Tables[0].Rows[0]["Vorname"].ToString();
                        result.Version = runtimeVersion;
                    }
                }
                else
                {
                    result.Success = false;
                    result.Message = "User not found, or password invalid!";
                }


            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
            }
            // The result is stored even when login failed, so later calls see the failure through
            // LoginResult.Success; UploadOrder checks this flag before it writes anything.
            this.LoginResult = result;
            return result;
        }

        /// <summary>
        /// Tells the server that the logged-in user has finished downloading one order. The method
        /// opens the connection itself, so the connection must be closed on entry. It returns true
        /// whenever the procedure runs; a database error propagates as an exception rather than a
        /// false result.
        /// </summary>
        public override bool DownloadOrderEnd(Guid orderID)
        {
            SqlCommand com = m_connection.CreateCommand();
            com.CommandText = "eCert_Offline_InspectionOrderDataEnd@Sel";
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@FK_KonZertSammelauftrag", orderID);
            com.Parameters.AddWithValue("@FK_User",LoginResult.FK_User);

            m_connection.Open();
            try
            {
                com.ExecuteNonQuery();
            }
            finally
            {
                m_connection.Close();
            }

            return true;
        }

        /// <summary>
        /// Decides whether several users may check out the same order and, if so, whether the web
        /// inspection service can be reached. The result starts as successful, with no web
        /// connection and no multi-checkout. If the settings query fails, including when the scalar
        /// is null and its ToString throws, the method returns at once with Success false and the
        /// error message. Only a value reading "true" in any letter case turns multi-checkout on
        /// and starts the reachability check; any other value returns the defaults.
        /// </summary>
        public override EcertWebInspectionServiceConnectionResult EcertWebInspectionServiceCheckValid(string language)
        {
            EcertWebInspectionServiceConnectionResult result = new EcertWebInspectionServiceConnectionResult { Success = true, EcertWebIsConnected = false, CheckoutAllowedBySeveralUsers = false };
            var onsiteCheckRequired = "";
            try
            {
                SqlCommand com = m_connection.CreateCommand();
                com.CommandText = "eCert_EcertWebInspectionServiceOnsiteCheckRequired@Sel";
                com.CommandType = CommandType.StoredProcedure;
                
                m_connection.Open();
                onsiteCheckRequired = com.ExecuteScalar().ToString();

            }
            catch (Exception ex)
            {
                result.Message = ex.Message;
                result.Success = false;
                return result;
            }
            finally
            {
                m_connection.Close();
            }

            // For example, "True" and "TRUE" both enable the check, while "1" or an empty string
            // leave it off.
            if (!string.IsNullOrEmpty(onsiteCheckRequired) && onsiteCheckRequired.ToLower() == "true")
            {
                result.CheckoutAllowedBySeveralUsers = true; 

                // The probe client is built with empty order and user keys and is used only for
                // the liveness check.
                var clientFake = new eCertWebChecklistServiceClient(Guid.Empty, Guid.Empty);
                var reachable = clientFake.ServiceClientExistsAndIsAlive();

                if (!reachable)
                {
                    // This runs after the finally above has closed the connection, which
                    // GetAttributLocalisierungText needs because it opens the connection itself.
                    // When no translation exists, Message stays unset, but the connected flag
                    // still becomes false.
                    var message = GetAttributLocalisierungText("Onsite", "EcertWebInspectionServiceNotConnected", language);
                    if (!String.IsNullOrEmpty(message))
                        result.Message = message;
                }
                result.EcertWebIsConnected = reachable;
            }
            return result;
        }
        /// <summary>
        /// Returns the localized text of one attribute of one object in the given language. It
        /// returns an empty string when the value is null or empty, or when the lookup fails for
        /// any reason. The method opens and closes the connection itself. If the connection is
        /// already open on entry, Open throws, the catch swallows the error, and the finally closes
        /// the caller's connection.
        /// </summary>
        private string GetAttributLocalisierungText(string objektName, string attributName, string sprache)
        {
            try
            {
                SqlCommand com = m_connection.CreateCommand();
                com.CommandText = "eCert_AttributLocalisierungDenormText@Sel";
                com.CommandType = CommandType.StoredProcedure;

                com.Parameters.AddWithValue("@ObjektName", objektName);
                com.Parameters.AddWithValue("@AttributBezeichnung", attributName); 
                com.Parameters.AddWithValue("@Sprache", sprache);

                this.m_connection.Open();

                var result = com.ExecuteScalar();

                // A DBNull result turns into an empty string through ToString and therefore also
                // ends in the empty-string return below.
                if (result != null && !string.IsNullOrEmpty(result.ToString()))
                {
                    return result.ToString();
                }
            }
            catch
            {
                // just catch, error does not matter in this case
            }
            finally
            {
                m_connection.Close();
            }

            return "";
        }

        /// <summary>
        /// Builds the complete offline copy of one order. Pending custom-field data is saved first.
        /// One procedure call then returns all result sets; they are named, linked by
        /// UpdateRelations, and switched to unspecified time-zone handling before the DataSet is
        /// returned. The read runs in a transaction that is committed only after those steps. Any
        /// failure, including a missing Einstiegsseite row or a constraint error from
        /// UpdateRelations, rolls back and rethrows, with the connection closed.
        /// </summary>
        public override DataSet DownloadOrder_MKII(Guid orderID, string language)
        {
            // Runs before the download query, so any custom-field data this step writes is already
            // stored when the query reads it. It opens and closes the connection through its own
            // calls before the Open below.
            CheckSammelauftragAndSaveCustomFields(orderID, language);
            DataSet result = new DataSet();
            SqlDataAdapter da = new SqlDataAdapter();

            SqlCommand com = m_connection.CreateCommand();
            com.CommandText = "eCert_Offline_InspectionOrderData_MKII@Sel";
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@FK_KonZertSammelauftrag", orderID);
            com.Parameters.AddWithValue("@Sprache", language);
            com.Parameters.AddWithValue("@FK_User", this.LoginResult.FK_User);

            // The command timeout in seconds comes from the CommandTimeoutDownload app setting. A
            // missing or non-numeric value gives 60: "300" yields 300, while "abc" or no entry
            // yields 60. A value of 0 passes through, and SqlCommand treats 0 as no time limit.
            int timeout = 0;
            if (!int.TryParse(System.Configuration.ConfigurationManager.AppSettings["CommandTimeoutDownload"], out timeout))
            {
                timeout = 60;
            }

            com.CommandTimeout = timeout;

            da.SelectCommand = com;

            // Names for the result sets, in the order the procedure returns them: the first result
            // set becomes HeaderData, the second WorkflowInstanz, and so on. Adding or removing a
            // name shifts every later mapping, so this list has to change together with the
            // procedure. UpdateRelations and UploadOrder look tables up by these names.
            String[] tables = new String[] { "HeaderData", "WorkflowInstanz", "WorkflowStatus",
                                            "WorkflowAktion", "WorkflowUebergang",
                                            "Person", "Adresse",
                                            "PersonPersonenDatenLocStammDatenAllLanguages",
                                            "PersonPersonenDatenLocStammDatenLoc",
                                            "PersonPersonenDatenLocAdressen","PersonPersonenDatenLocAdressenAllLanguages",
                                            "PersonPersonenDatenLocAdressenLoc",
                                            "FreieGruppenZuPerson","Verantwortlichkeiten",
                                            "KonZertDienstleistungZuKundeStart","Einstiegsseite",
                                            "KontaktInfo", "KontaktDaten", "KontaktPersonInfo", "KontaktPersonDaten",
                                            "KontrollbegleitungZuEinstiegsseite",
                                            "AuditbegleitungZuEinstiegsseite",
                                            "AllgemeineAngaben",
                                            "Kontrolle","KontrolleCheckListeLeitfaden",
                                            "KontrolleCheckListeLeitfadenDocumente",
                                            "LeitfadenReihungZuCheckliste",
                                            "KontrolleLeitfadenReihung","KontrolleCheckListe",
                                            "KontrolleChecklisteAbhaengigVon","KontrolleCheckListeZuAbweichungMassnahme",
                                            "KontrolleCheckListeZuAbweichungMassnahmeReihung","KontrolleChecklisteUeberpruefungsMethode",
                                            "CheckListeZuKontrollErgebnis",
                                            "KontrolleChecklisteZuAbweichungMassnahmeZuConformationMethod",
                                            "CheckListeZuKontrollErgebnisZuHinweisTexte","CheckListeZuUeberpruefungsMethode",
                                            "CheckListeZuAbweichungZuMassnahmeZuConformationMethod","SanktionsstufenModell",
                                            "SanktionsStufe","SanktionUndFristen",
                                            "STKontrollergebnisse","STZeiteinheiten",
                                            "STKontrollbegleitungen","STConformationMethods",
                                            "STUeberpruefungsmethoden","STWitterungen",
                                            "STAuditbegleitungen","AlleVerantwortlichkeiten",
                                            "Begruendungen","Waehrungen",
                                            "KontrolleErgebnisse","KonZertPrioritaeten", 
                                            "KontrollErgebnisZuKontrolle","KonZertWorkFlowMenu", 
                                            "WorkflowValidators", "KDLWorkflowValidators",
                                            "ValidierungRiskCategoryAuditTypes","ValidierungFilearten",
                                            "Kriterienart",
                                            "COOPKontrollbericht","VerarbeitungsproduktZuVerarbeiter",
                                            "SanktionUndFristenManagement","FristenManagementHist",
                                            "STKontrollbegleitung","STFristart",
                                            "STFMInfo1","STFMInfo2","STFMInfo3",
                                            "FristBezugZeitpunktCmb",
                                            "STFristStatus","STMassnahmenstatus",
                                            "FMSanktionsstufenModell","FMSanktionsStufe",
                                            "Verantwortlichkeit","STErfuellungsnachweisStatus",
                                            "KDLZuFristenManagement","FMKontrollArten","STSystemfileart",
                                            "STDocumentWebStatus","STDokumentpruefstatus",
                                            "STFilemanagerForm","Dokumente","DocumentGruppe",
                                            "FacilityZuPersonZuKZA", "Notizen", "NotizenConfig", "NotizenKategorien",
                                            "STKategorien", "STStatus", "STMemoSubject",
                                            "STPhysicalCoordinationStatus", "STOnsiteDocumentStatus",
                                            "STOnsiteQueuePriority", "STAbweichungKategorie", "IsInEditMemoRolle", "NotizenKategoienDatenrollen",
                                            "KontrollZeitZuEinstiegsSeite", "AuditplanAuditbegleitungPersonen",
                                            "KontrollZeitZuKunde", "STKategorisierungNotizen",
                                            "STNotizenWFStatus", "STNotizenWFStatus2",
                                            "STAllgemeineBetriebsAngaben", "AllgemeineBetriebsAngaben",
                                            "STInspectionRiskRating","Nummerart", "Nummern", "Client",
                                            "PersonCustomFieldGroups","KontrolleChecklisteCustomFieldResultSet",
                                            "KzaProdukte", "KontrolleChecklisteFristCreateOnsite", "STFristenCopyFields",
                                            "KontrolleChecklisteMultiplierItem",
                                            "AlternativerCodeCheckliste", "AlternativerCodeAbweichung", "AlternativerCodeMassnahme",
                                            "AZKontrolleDatum", "AZPersonen", "AZKontrolle", "AZKontrolleAZTemplate",
                                            "AZKontrolleAZ", "AZSperren", "SpesenartSelect", "AZKontrolleSpesenTemplate",
                                            "AZKontrolleSpesen",
                                             "STPaymentMethod", "Anreden", "IxberaReportGruppen", "IxberaReportServices",
                                             "KontrolleScoringTargetScore",
                                             "VerantwortlichkeitenZuKDL"
                                            };

            // Uses the same positional mapping as the other readers: index 0 maps to "Table" and
            // index n to "Table" + n, so HeaderData takes "Table" and WorkflowStatus takes
            // "Table2".
            Int32 i = 0;
            foreach (String t in tables)
            {
                if (i == 0)
                    da.TableMappings.Add("Table", t);
                else
                    da.TableMappings.Add("Table" + i.ToString(), t);
                i++;
            }

            SqlTransaction transaction = null;
            try
            {
                // The connection is opened explicitly because BeginTransaction needs an open
                // connection; Fill then reuses it and leaves it open until the finally.
                m_connection.Open();

                transaction = m_connection.BeginTransaction();
                com.Transaction = transaction;

                da.Fill(result);

                // An order without an Einstiegsseite row aborts the download. If the table itself
                // is missing, reading its Rows throws instead, which leads to the same rollback.
                if (result.Tables["Einstiegsseite"].Rows.Count == 0)
                    throw new Exception("Failed to download order, some data is missing!"); 

                // Relations and keys are added inside the try and before the commit, so a schema
                // or constraint error here also rolls back.
                UpdateRelations(result);

                transaction.Commit();
            }
            catch
            {
                if (transaction != null)
                    transaction.Rollback();

                throw;
            }
            finally
            {
                m_connection.Close();
            }

            RemoveTimezoneForDataSet(result);//sets DateTimeMode of all DateTime Columns of each Table in the dataset to Unspecified
            return result;
        }

        /// <summary>
        /// Changes only columns of type DateTime; columns of other types are left as they are.
        /// DataColumn allows switching from the default UnspecifiedLocal to Unspecified even after
        /// rows are loaded, so this works on filled tables. With Unspecified, a serialized DataSet
        /// carries the values without a local offset, so a receiver in another time zone reads the
        /// same clock time.
        /// </summary>
        public void RemoveTimezoneForDataSet(DataSet dataSet)
        {
            foreach (DataTable t in dataSet.Tables)
            {
                foreach (DataColumn c in t.Columns)
                {
                    if (c.DataType == typeof(DateTime))
                    {
                        c.DateTimeMode = DataSetDateTime.Unspecified;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the in-memory relations and primary keys used on the downloaded order. Adding a
        /// relation this way also creates a unique constraint on the parent column and a
        /// foreign-key constraint on the child column. Duplicate parent keys, or child rows that
        /// point at a missing parent, therefore throw here. After the two fixed relations and the
        /// optional document relation are in place, every relation is set to cascade deletes. The
        /// three tables checked at the end get keys only when present; the other keyed tables are
        /// expected to exist, and a missing one throws.
        /// </summary>
        private void UpdateRelations(DataSet ds)
        {
            // Links each CheckListeZuKontrollErgebnis row through FK_Kontrollergebnis to its entry
            // in STKontrollergebnisse.
            ds.Relations.Add("CheckListeZuKontrollErgebnis_STKontrollergebnis", ds.Tables["STKontrollergebnisse"].Columns["PK_Kontrollergebnis"], ds.Tables["CheckListeZuKontrollErgebnis"].Columns["FK_Kontrollergebnis"]);

            // Document counts are written only when both the guidance table and its document table
            // came back from the procedure.
            if (ds.Tables.Contains("KontrolleCheckListeLeitfaden") && ds.Tables.Contains("KontrolleCheckListeLeitfadenDocumente"))
            {
                ds.Relations.Add("KontrolleCheckListeLeitfaden_KontrolleCheckListeLeitfadenDocumente",
                    ds.Tables["KontrolleCheckListeLeitfaden"].Columns["PK_Tree"],
                    ds.Tables["KontrolleCheckListeLeitfadenDocumente"].Columns["PK_KontrolleCheckliste"]);

                // For each guidance row, counts the document rows whose PK_KontrolleCheckliste
                // equals the row's PK_Tree and writes that count to Dokumente. For example, three
                // matching rows store 3, while zero matches leave the downloaded value untouched.
                foreach (DataRow dr in ds.Tables["KontrolleCheckListeLeitfaden"].Rows)
                {
                    string pk_Tree = dr["PK_Tree"].ToString();
                    var numberOfDocsReferenced = ds.Tables["KontrolleCheckListeLeitfadenDocumente"].Select(" PK_KontrolleCheckliste = '" + pk_Tree + "'").Count();
                    if (numberOfDocsReferenced > 0)
                        dr["Dokumente"] = numberOfDocsReferenced;
                }
            }

            // Links each conformation-method row of a KontrolleChecklisteZuAbweichungMassnahme
            // entry through FK_ConformationMethod to STConformationMethods.PK_ST.
            ds.Relations.Add("KontrolleChecklisteZuAbweichungMassnahmeZuConformationMethod_STConformationMethods", ds.Tables["STConformationMethods"].Columns["PK_ST"],
                ds.Tables["KontrolleChecklisteZuAbweichungMassnahmeZuConformationMethod"].Columns["FK_ConformationMethod"]);

            // With cascading deletes, deleting a parent row in memory, for example an
            // STConformationMethods entry, also deletes the child rows that reference it.
            foreach (DataRelation r in ds.Relations)
                r.ChildKeyConstraint.DeleteRule = Rule.Cascade;

            // setup primary keys
            ds.Tables["KontrolleCheckListe"].PrimaryKey = new DataColumn[] { ds.Tables["KontrolleCheckListe"].Columns["PK_KontrolleCheckliste"] };
            // These primary keys let Rows.Find work on the tables. Setting a key also rejects
            // duplicate values at this point, which throws and rolls back the download.
            ds.Tables["CheckListeZuKontrollErgebnis"].PrimaryKey = new DataColumn[] { ds.Tables["CheckListeZuKontrollErgebnis"].Columns["PK_CheckListeZuKontrollErgebnis"] };
            ds.Tables["Kontrolle"].PrimaryKey = new DataColumn[] { ds.Tables["Kontrolle"].Columns["PK_Kontrolle"] };
            ds.Tables["STKontrollergebnisse"].PrimaryKey = new DataColumn[] { ds.Tables["STKontrollergebnisse"].Columns["PK_Kontrollergebnis"] };
            ds.Tables["SanktionsStufe"].PrimaryKey = new DataColumn[] { ds.Tables["SanktionsStufe"].Columns["PK_SanktionsStufe"] };
            ds.Tables["STZeiteinheiten"].PrimaryKey = new DataColumn[] { ds.Tables["STZeiteinheiten"].Columns["PK_ST"] };
            ds.Tables["STKontrollbegleitungen"].PrimaryKey = new DataColumn[] { ds.Tables["STKontrollbegleitungen"].Columns["PK_ST"] };
            ds.Tables["STConformationMethods"].PrimaryKey = new DataColumn[] { ds.Tables["STConformationMethods"].Columns["PK_ST"] };
            ds.Tables["STUeberpruefungsmethoden"].PrimaryKey = new DataColumn[] { ds.Tables["STUeberpruefungsmethoden"].Columns["PK_ST"] };
            ds.Tables["STWitterungen"].PrimaryKey = new DataColumn[] { ds.Tables["STWitterungen"].Columns["PK_ST"] };
            ds.Tables["STAuditbegleitungen"].PrimaryKey = new DataColumn[] { ds.Tables["STAuditbegleitungen"].Columns["PK_ST"] };
            ds.Tables["AlleVerantwortlichkeiten"].PrimaryKey = new DataColumn[] { ds.Tables["AlleVerantwortlichkeiten"].Columns["PK_Verantwortlichkeit"] };
            ds.Tables["Kriterienart"].PrimaryKey = new DataColumn[] { ds.Tables["Kriterienart"].Columns["PK_Kriterienart"] };
            ds.Tables["COOPKontrollbericht"].PrimaryKey = new DataColumn[] { ds.Tables["COOPKontrollbericht"].Columns["PK"] };

            ds.Tables["Nummerart"].PrimaryKey = new DataColumn[] { ds.Tables["Nummerart"].Columns["PK_Nummerart"] };
            

            ds.Tables["SanktionUndFristenManagement"].PrimaryKey = new DataColumn[] { ds.Tables["SanktionUndFristenManagement"].Columns["PK_Fristenmanagement"] };
            ds.Tables["FristenManagementHist"].PrimaryKey = new DataColumn[] { ds.Tables["FristenManagementHist"].Columns["PK_Fristenmanagement"] };
            ds.Tables["KontrolleChecklisteFristCreateOnsite"].PrimaryKey = new DataColumn[]{ds.Tables["KontrolleChecklisteFristCreateOnsite"].Columns["PK_Kontrolle"]};
            ds.Tables["KontrolleChecklisteMultiplierItem"].PrimaryKey = new DataColumn[] { ds.Tables["KontrolleChecklisteMultiplierItem"].Columns["PK_KontrolleChecklisteMultiplierItem"] };

            ds.Tables["AZKontrolleDatum"].PrimaryKey = new DataColumn[] { ds.Tables["AZKontrolleDatum"].Columns["PK_Unique"] };
            ds.Tables["AZKontrolleAZ"].PrimaryKey = new DataColumn[] { ds.Tables["AZKontrolleAZ"].Columns["PK_AZ"] };
            ds.Tables["AZKontrolleSpesen"].PrimaryKey = new DataColumn[] { ds.Tables["AZKontrolleSpesen"].Columns["PK_AZZuSpesenart"] };
            ds.Tables["AZPersonen"].PrimaryKey = new DataColumn[] { ds.Tables["AZPersonen"].Columns["PK_Person"] };

            
            // Indexing a DataSet with a name it does not contain returns null; the null checks
            // below rely on that.
            DataTable dt = ds.Tables["SanktionsStufeZuLeitfaden"];
            if (dt != null) 
                dt.PrimaryKey = new DataColumn[] { dt.Columns["PK_SanktionsStufeZuLeitfaden"] };

            dt = ds.Tables["SanktionsStufe"];
            if (dt != null)
                dt.PrimaryKey = new DataColumn[] { dt.Columns["PK_SanktionsStufe"] };

            dt = ds.Tables["SanktionsStufenModell"];
            if (dt != null) 
                dt.PrimaryKey = new DataColumn[] { dt.Columns["PK_Sanktionsstufenmodell"] };
        }

        /// <summary>
        /// Supplies no dictionary for any language; callers always receive null.
        /// </summary>
        public override byte[] DownloadSpellCheckDictionary(string language)
        {
            return null;
        }

        public override DataSet DownloadLocalization(string language)
        {
            DataSet ds = new DataSet();

            // To add an object, append its name followed by '|'; the last name has no trailing
            // separator. KontrolleChecklisteUeberpruefungsMethode appears twice in the string.
            string objectFilter = "StandardMethoden|"
            + "ReleaseModeWarning|"
            + "ZendaTixltraGridDivTexte|"
            + "StatusTexte|"
            + "KontrolleCheckListeZuAbweichungMassnahme|"
            + "KontrolleCheckListe|"
            + "KontrolleChecklisteGruppe|"
            + "KontrolleCheckListeZuAbweichungMassnahmeGruppe|"
            + "AbweichungMassnahme|"
            + "KontrolleChecklisteZuAbweichungMassnahmeZuCosannformationMethod|"
            + "KontrolleChecklisteFristen|"
            + "KontrolleChecklisteUeberpruefungsMethode|"
            + "Einstiegsseite|"
            + "KontrollbegleitungZuEinstiegsseite|"
            + "AuditbegleitungZuEinstiegsseite|"
            + "KontrollWorkflow|"
            + "KonZertAuftragStatusWorkFlow|"
            + "SanktionUndFristenManagement|"
            + "KontrollWorkFlowValidation|"
            + "SanktionUndFristenManagementHistFrist|"
            + "SanktionUndFristenManagementWorkflow|"
            + "SanktionUndFristenManagementDetail|"
            + "ChecklistScoring|"
            + "ChecklistScoringDetail|"
            + "ChecklisteAnmerkungEdit|"
            + "SanktionenUndFristenManagementMehrfachStatus|"
            + "SanktionUndFristenManagementReminder|"
            + "SanktionUndFristenManagementFristVerlaengern|"
            + "KontrolleChecklisteUeberpruefungsMethode|"
            + "SourceSafer|"
            + "SourceSaferFiles|"
            + "SourceSafeAddFile|"
            + "SourceSafeEditFile|"
            + "DocumentManager|"
            + "Notizen|"
            + "NotizenKategorien|"
            + "OnsiteDocumentManager|"
            + "IFSRatingSuche|"
            + "KontrollZeitZuEinstiegsSeite|"
            + "KontrollZeitZuKunde|"
            + "AllgemeineBetriebsAngaben|"
            + "NummerWF|"
            + "ErfGradGRASP|"
            + "VerarbeitungsproduktSuche|"
            + "CustomFields|"
            + "SanktionUndFristenManagementClipboard|"
            + "KonzertChecklisteMultiplierItem|"
            + "KontrolleChecklisteMultiplierItem|"
            + "Person|Adresse|Kontakte|KontaktDaten|"
            + "KontaktInfo|KontaktPersonDaten|KontaktPersonInfo|"
            + "Verantwortlichkeiten|"
            + "KonZertDienstleistungZuKundeStart|FreieGruppenZuPerson|"
            + "PersonPersonenDatenLocStammDatenLoc|PersonPersonenDatenLocAdressenLoc|"
            + "PersonPersonenDatenLoc|"
            + "SpesenartSelect|AZKontrolleSpesen|"
            + "AZKontrolleAZ|AZKontrolleDatum|"
            + "AZKontrolle|"
            + "FacilityZuPersonZuKZA|"
            + "AuditplanAuditbegleitungPersonen"; ;


            SqlDataAdapter da = new SqlDataAdapter();

            SqlCommand com = m_connection.CreateCommand();
            com.CommandText = "eCert_Offline_GetLocalizationData@Sel";
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Sprache", language);
            com.Parameters.AddWithValue("@ObjectFilter", objectFilter);
            com.Parameters.AddWithValue("@FK_User", this.LoginResult.FK_User);
            da.SelectCommand = com;
            // The first result set becomes Objects and the second Attributes; the relation below
            // depends on both names.
            da.TableMappings.Add("Table", "Objects");
            da.TableMappings.Add("Table1", "Attributes");
            da.Fill(ds);

            foreach (DataRow dr in ds.Tables["Attributes"].Rows)
            {
                DataRow[] rows = ds.Tables["Objects"].Select("PK_Objekt = " + dr["FK_Objekt"].ToString());
                if (rows.Length == 0)
                    continue;
            }

            // Adding the relation creates a unique constraint on PK_Objekt and a foreign-key
            // constraint on FK_Objekt. An attribute whose object is missing, or a duplicate object
            // key, makes this call throw.
            ds.Relations.Add("Objects_Attributes", ds.Tables["Objects"].Columns["PK_Objekt"], ds.Tables["Attributes"].Columns["FK_Objekt"]);

            return ds;
        }

        /// <summary>
        /// Returns null for every file name; this loader supplies no report bytes.
        /// </summary>
        public override byte[] DownloadReport(String filename)
        {
            return null;
        }

        /// <summary>
        /// Reads the report documents and their parameters. The language is fixed to EN-GB rather
        /// than taken from the caller. There is no finally block: Fill opens the closed connection
        /// and closes it again itself, on errors as well.
        /// </summary>
        public override DataSet DownloadReports()
        {
            DataSet result = new DataSet();
            SqlDataAdapter da = new SqlDataAdapter();

            SqlCommand com = m_connection.CreateCommand();
            com.CommandText = "eCert_Offline_Reports@Sel";
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Sprache", "EN-GB");
            da.SelectCommand = com;
            da.TableMappings.Add("Table", "Document");
            da.TableMappings.Add("Table1", "DocumentParameter");
            da.Fill(result);

            return result;
        }

        /// <summary>
        /// Reads the system settings and the document content types, with the same fixed EN-GB
        /// language and the same reliance on Fill to open and close the connection.
        /// </summary>
        public override DataSet DownloadSystemSettings()
        {
            DataSet result = new DataSet();
            SqlDataAdapter da = new SqlDataAdapter();

            SqlCommand com = m_connection.CreateCommand();
            com.CommandText = "eCert_Offline_SystemSettings@Sel";
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Sprache", "EN-GB");
            da.SelectCommand = com;
            da.TableMappings.Add("Table", "Settings");
            da.TableMappings.Add("Table1", "DocumentContentType");
            
            da.Fill(result);
            
            return result;
        }

        /// <summary>
        /// Folder browsing is not available from this loader; every call throws
        /// NotSupportedException.
        /// </summary>
        public override FolderContentResult GetFolderContent(String folder, String filter, Boolean includeData, Boolean recursive)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Finishes the document part of an upload by running three procedures in a fixed order:
        /// documents, then document groups, then the order-level upload end. All three enlist in
        /// m_transaction, so when UploadOrder calls this method they roll back together with the
        /// rest of the upload. Errors are not thrown but returned in result.Error with Success
        /// false; UploadOrder rethrows them.
        /// </summary>
        public override UploadResult UploadDocumentsEndSetOnline(Guid orderID, Guid FK_User)
        {
            UploadResult result = new UploadResult();
            // The connection is opened and closed only when it was closed on entry. Inside
            // UploadOrder it is already open, so UploadOrder's connection and transaction remain
            // usable afterwards.
            Boolean wasOpen = (m_connection.State == ConnectionState.Open) ? true : false;
            
            try
            {
                if (!wasOpen)
                    m_connection.Open();

                SqlCommand com1 = m_connection.CreateCommand();
                SqlCommand com = m_connection.CreateCommand();
                com.Transaction = m_transaction;
                com.CommandText = "eCert_OfflineDocumenteEnd@Upd";
                com.CommandType = CommandType.StoredProcedure;
                com.Parameters.AddWithValue("@OrderId", orderID);
                com.Parameters.AddWithValue("@FK_User", FK_User);
                // Two user keys travel together: @FK_User is the key passed in, and
                // @FK_UserCheckin is the logged-in user from LoginResult. They differ when
                // UploadOrder passes the inspector taken from the order header.
                com.Parameters.AddWithValue("@FK_UserCheckin", this.LoginResult.FK_User);
                com.ExecuteNonQuery();

                // The document groups are closed after the documents and before the order-level
                // step, using the same order and user keys.
                SqlCommand com2 = m_connection.CreateCommand();
                com2.Transaction = m_transaction;
                com2.CommandText = "eCert_OfflineDocumentGruppeEnd@Upd";
                com2.CommandType = CommandType.StoredProcedure;
                com2.Parameters.AddWithValue("@OrderId", orderID);
                com2.Parameters.AddWithValue("@FK_User", FK_User);
                com2.Parameters.AddWithValue("@FK_UserCheckin", this.LoginResult.FK_User);
                com2.ExecuteNonQuery();

                // The order-level upload end runs last, after both document procedures have
                // succeeded in the same transaction.
                SqlCommand com3 = m_connection.CreateCommand();
                com3.Transaction = m_transaction;
                com3.CommandText = "eCert_Offline_InspectionOrderDataUploadEnd";
                com3.CommandType = CommandType.StoredProcedure;
                com3.Parameters.AddWithValue("@FK_konzertsammelauftrag", orderID);
                com3.Parameters.AddWithValue("@FK_User", FK_User);
                com3.Parameters.AddWithValue("@FK_UserCheckin", this.LoginResult.FK_User);
                com3.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                result.Error = ex;
                result.Success = false;   
            }
            finally
            {
                if (!wasOpen)
                    m_connection.Close(); 
            }
            return result;
        }

        /// <summary>
        /// Not available in this loader; every call throws NotImplementedException.
        /// </summary>
        public override UploadResult UploadOrderEnd(Guid orderID, Boolean isIntermediateCheckin, Boolean isComplete)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Writes an edited order back in a single transaction. It copies the DataSet, marks the
        /// copy unchanged, reads the header flags and starts the upload on the server. It then
        /// sends each table through its own procedures and commits only at the end. Co-auditors
        /// skip the Einstiegsseite tables, Kontrolle, workflow, Erfuellungsgrad, memo, time,
        /// general-data and number writes. Multi-checkout adds merge-conflict handling around the
        /// checklist. Any exception rolls back, clears m_transaction and is rethrown, so on failure
        /// the caller gets the exception rather than the result.
        /// </summary>
        public override UploadResult UploadOrder(Guid orderID, DataSet data, Boolean isIntermediateCheckin, Boolean isComplete)
        {
            UploadResult result = new UploadResult();
            // Refuses to write when the last Login failed, which also means Login must have run
            // before this call.
            if (!LoginResult.Success)
                throw new Exception("Login failed!");

            // All work happens on a copy; the caller's DataSet is only read. AcceptChanges marks
            // every copied row Unchanged, which PrepareUpdateRows depends on, because SetAdded and
            // SetModified work only on Unchanged rows. From here on, the client's intent survives
            // only in the __RowStatus column.
            DataSet ds = data.Copy();
            ds.AcceptChanges();

            Boolean multiCheckout = false;
            Boolean isCoAuditor = false;

            // The order key, user, customer and language come from the first rows of HeaderData
            // and Einstiegsseite, so both tables need at least one row. An empty table throws
            // here, before the connection is opened or any transaction exists.
            Guid pkKonzertSammelauftrag = (Guid)data.Tables["HeaderData"].Rows[0]["PK_KonZertSammelauftrag"];
            

            // Both flags are optional columns; when a column is absent the flag stays false. For
            // example, HeaderData without CheckoutAllowedBySeveralUsers is uploaded as a
            // single-user checkout.
            if (data.Tables["HeaderData"].Columns.Contains("CheckoutAllowedBySeveralUsers"))
                multiCheckout = data.Tables["HeaderData"].Rows[0].FieldI("CheckoutAllowedBySeveralUsers", false);

            if (data.Tables["HeaderData"].Columns.Contains("IsCoAuditor"))
                isCoAuditor = data.Tables["HeaderData"].Rows[0].FieldI("IsCoAuditor", false);

            // FK_KontrollorPerson passes through ToString and is parsed back into a Guid, so the
            // column may hold either a Guid or its string form.
            Guid FK_User = new Guid(data.Tables["HeaderData"].Rows[0]["FK_KontrollorPerson"].ToString());
            Guid FK_Customer = (Guid)data.Tables["Einstiegsseite"].Rows[0]["FK_Kunde"];
            String Sprache = data.Tables["HeaderData"].Rows[0]["Language"].ToString();

            // Built on the working copy. Its Storage is read later for the Erfuellungsgrad
            // recalculation, which therefore sees the same rows that are being uploaded.
            InspectionOrder order = new InspectionOrder(ds);

            Guid pkKonzertSammelauftragCheckout = Guid.Empty;
            // With multi-checkout, the writes are attributed to the logged-in user instead of the
            // inspector from the header. The method also looks up that user's checkout record for
            // this order; an empty key from that lookup skips the lock transfer below.
            if (multiCheckout)
            {
                FK_User = this.LoginResult.FK_User;
                pkKonzertSammelauftragCheckout = GetPkKonzertSammelauftragCheckout(pkKonzertSammelauftrag, FK_User);
            }
             

            try
            {
                // From here on the connection stays open, and every command joins m_transaction
                // until the commit or until the rollback in the catch.
                m_connection.Open();

                m_transaction = m_connection.BeginTransaction();

                // The start procedure runs before any table write, inside the same transaction. It
                // also receives whether this is an intermediate check-in.
                SqlCommand startUpload = m_connection.CreateCommand();
                startUpload.Transaction = m_transaction;
                startUpload.CommandText = "eCert_Offline_InspectionOrderDataUploadStart";
                startUpload.CommandType = CommandType.StoredProcedure;
                startUpload.Parameters.AddWithValue("@FK_konzertsammelauftrag", pkKonzertSammelauftrag);
                startUpload.Parameters.AddWithValue("@Sprache", Sprache);
                startUpload.Parameters.AddWithValue("@FK_User", FK_User);
                startUpload.Parameters.AddWithValue("@isIntermediateCheckin", isIntermediateCheckin);
                startUpload.ExecuteNonQuery();

                // Locks are transferred only for a multi-checkout that found a checkout record for
                // this user.
                if (pkKonzertSammelauftragCheckout != Guid.Empty)
                {
                    var webServiceClient = new eCertWebChecklistServiceClient(pkKonzertSammelauftrag, FK_User);  // first param is sammelauftrag => load lock information only for selected sammelauftrag
                    // Locks are copied only when the service answers; an unreachable service leads
                    // to an upload without them rather than a failure.
                    if (webServiceClient.ServiceClientExistsAndIsAlive())
                    {
                        var locks = webServiceClient.GetKontrolleChecklisteLocks();
                        if (locks != null && locks.Count > 0)
                        {
                            // Lock keys are joined with '|' into one parameter, so three keys A, B
                            // and C become "A|B|C". They are written against this user's checkout
                            // record.
                            string lockPks = string.Join("|", locks);
                            SqlCommand com1 = m_connection.CreateCommand();
                            com1.Transaction = m_transaction;
                            com1.CommandText = "eCert_Offline_KonzertSammelauftragLocks@Ins";
                            com1.CommandType = CommandType.StoredProcedure;
                            com1.Parameters.AddWithValue("@FK_KonZertSammelauftragCheckout", pkKonzertSammelauftragCheckout.ToString());
                            com1.Parameters.AddWithValue("@KontrolleChecklistePks", lockPks);
                            com1.ExecuteNonQuery();
                        }
                    }
                }


                IEnumerable<ParameterMapping> insertMappings = null;
                IEnumerable<ParameterMapping> updateMappings = null;
                IEnumerable<ParameterMapping> deleteMappings = null;
                SqlDataAdapter da;
                // Everything inside this block writes order-level header data and is skipped for a
                // co-auditor.
                if (!isCoAuditor)
                {
                    // Einstiegsseite
                    insertMappings = new[] {
                    new ParameterMapping("@PK_Einstiegsseite", "PK_Einstiegsseite"),
                    new ParameterMapping("@FK_Kontrolle", "FK_Kontrolle"),
                    new ParameterMapping("@FK_Kunde", "FK_Kunde"),
                    new ParameterMapping("@KontrolldatumVon", "KontrolldatumVon"),
                    new ParameterMapping("@KontrolldatumBis", "KontrolldatumBis"),
                    new ParameterMapping("@FK_Kontrollor", "FK_Kontrollor"),
                    new ParameterMapping("@KontrolleAngemeldet", "KontrolleAngemeldet"),
                    new ParameterMapping("@KontrolleUnmoeglich", "KontrolleUnmoeglich"),
                    new ParameterMapping("@KontrolleUnmoeglichGrund", "KontrolleUnmoeglichGrund"),
                    new ParameterMapping("@Anmerkungen", "Anmerkungen"),
                    new ParameterMapping("@KontrolleVonZeit", "KontrolleVonZeit"),
                    new ParameterMapping("@KontrolleBisZeit", "KontrolleBisZeit"),
                    new ParameterMapping("@Witterung", "Witterung"),
                    new ParameterMapping("@Temperatur", "Temperatur"),
                    new ParameterMapping("@TimeStamp", "TimeStamp"),
                    new ParameterMapping("@Del", "Del"),
                    new ParameterMapping("@Empfehlungen", "Empfehlungen"),
                    new ParameterMapping("@Frei1", "Frei1"),   
                    new ParameterMapping("@KontrollKosten", "KontrollKosten"),
                    new ParameterMapping("@UeberDok", "UeberDok"),
                    new ParameterMapping("@Vorbereitung", "Vorbereitung"), 
                    new ParameterMapping("@Check1", "Check1"), 
                    new ParameterMapping("@Check2", "Check2"), 
                    new ParameterMapping("@CompanyBackground", "CompanyBackground"), 
                    new ParameterMapping("@PositiveDevelopments", "PositiveDevelopments"),       
                    new ParameterMapping("@UseKontrollZeitZuEinstiegsSeite", "UseKontrollZeitZuEinstiegsSeite"),                                  
                    new ParameterMapping("@FK_User", "", FK_User)
                };
                    // Insert and update share one mapping set; delete sends only the key and the
                    // user.
                    updateMappings = insertMappings;
                    deleteMappings = new[] {
                    new ParameterMapping("@PK_Einstiegsseite", "PK_Einstiegsseite"),
                    new ParameterMapping("@FK_User", "", FK_User)
                };
                    // Each using block disposes its adapter after Update. The commands run on the
                    // shared connection and transaction, so nothing is committed yet.
                    using (da = CreateAdapter("eCert_Einstiegsseite", insertMappings, updateMappings, deleteMappings, m_transaction))
                        da.Update(PrepareUpdateRows(ds.Tables["Einstiegsseite"]));

                    //KontrollbegleitungZuEinstiegsseite
                    insertMappings = new[] {
                    new ParameterMapping("@PK_KontrollbegleitungZuEinstiegsseite", "PK_KontrollbegleitungZuEinstiegsseite"),
                    new ParameterMapping("@FK_KonZertSammelAuftrag", "", pkKonzertSammelauftrag),
                    new ParameterMapping("@FK_Person", "FK_Person"),
                    new ParameterMapping("@BegleitungName", "BegleitungName"),
                    new ParameterMapping("@FK_Kontrollbegleitung", "FK_Kontrollbegleitung"),
                    new ParameterMapping("@FunktionsName", "FunktionsName"),
                    new ParameterMapping("@FK_User", "", FK_User),
                    new ParameterMapping("@Del", "Del"),
                    new ParameterMapping("@TimeStamp", "TimeStamp"),
                    new ParameterMapping("@isOpeningMeeting", "isOpeningMeeting"),
                    new ParameterMapping("@isSiteInspetion", "isSiteInspetion"),
                    new ParameterMapping("@isProcedureReview", "isProcedureReview"),
                    new ParameterMapping("@isClosingMeeting", "isClosingMeeting")        
                    };

                    // Escort rows take the order key from the header as a fixed
                    // @FK_KonZertSammelAuftrag value instead of reading it from a column.
                    updateMappings = insertMappings;
                    deleteMappings = new[] {
                    new ParameterMapping("@PK_KontrollbegleitungZuEinstiegsseite", "PK_KontrollbegleitungZuEinstiegsseite"),
                    new ParameterMapping("@FK_User", "", FK_User),

                    };
                    using (da = CreateAdapter("eCert_KontrollbegleitungZuEinstiegsseite", insertMappings, updateMappings, deleteMappings, m_transaction))
                        da.Update(PrepareUpdateRows(ds.Tables["KontrollbegleitungZuEinstiegsseite"]));

                    //AuditbegleitungZuEinstiegsseite
                    insertMappings = new[] {
                    new ParameterMapping("@PK_AuditbegleitungZuEinstiegsseite", "PK_AuditbegleitungZuEinstiegsseite"),
                    new ParameterMapping("@FK_KonZertSammelAuftrag", "", pkKonzertSammelauftrag),
                    new ParameterMapping("@FK_Person", "FK_Person"),
                    new ParameterMapping("@BegleitungName", "BegleitungName"),
                    new ParameterMapping("@FK_Auditbegleitung", "FK_Auditbegleitung"),
                    new ParameterMapping("@FunktionsName", "FunktionsName"),
                    new ParameterMapping("@FK_User", "", FK_User),
                    new ParameterMapping("@Del", "Del"),
                    new ParameterMapping("@TimeStamp", "TimeStamp"),
                    new ParameterMapping("@isOpeningMeeting", "isOpeningMeeting"),
                    new ParameterMapping("@isSiteInspetion", "isSiteInspetion"),
                    new ParameterMapping("@isProcedureReview", "isProcedureReview"),       
                    new ParameterMapping("@isCoAuditor", "isCoAuditor"), 
                    new ParameterMapping("@isClosingMeeting", "isClosingMeeting") 
                    };

                    updateMappings = insertMappings;
                    deleteMappings = new[] {
                    new ParameterMapping("@PK_AuditbegleitungZuEinstiegsseite", "PK_AuditbegleitungZuEinstiegsseite"),
                    new ParameterMapping("@FK_User", "", FK_User),

                    };
                    using (da = CreateAdapter("eCert_AuditbegleitungZuEinstiegsseite", insertMappings, updateMappings, deleteMappings, m_transaction))
                        da.Update(PrepareUpdateRows(ds.Tables["AuditbegleitungZuEinstiegsseite"]));

                    // Optional table: skipped when the upload does not contain it.
                    if (ds.Tables["KontrollZeitZuEinstiegsSeite"] != null)
                    {
                        // KontrollZeitZuEinstiegsSeite
                        insertMappings = new[] {
                        new ParameterMapping("@PK_KontrollZeitZuEinstiegsSeite", "PK_KontrollZeitZuEinstiegsSeite"),
                        new ParameterMapping("@FK_KonZertSammelAuftrag", "", pkKonzertSammelauftrag),
                        new ParameterMapping("@Datum", "Datum"),
                        new ParameterMapping("@ZeitVon", "ZeitVon"),
                        new ParameterMapping("@ZeitBis", "ZeitBis"),
                        new ParameterMapping("@Beschreibung", "Beschreibung"),
                        new ParameterMapping("@FK_User", "", FK_User),
                        new ParameterMapping("@TimeStamp", "TimeStamp"),
                        new ParameterMapping("@Auditors", "Auditors"),
                        new ParameterMapping("@Confirmed", "Confirmed"),
                        new ParameterMapping("@AuditorNames", "AuditorNames")
                        };

                        updateMappings = insertMappings;
                        deleteMappings = new[] {
                        new ParameterMapping("@PK_KontrollZeitZuEinstiegsSeite", "PK_KontrollZeitZuEinstiegsSeite"),
                        new ParameterMapping("@FK_User", "", FK_User),

                    };
                        using (da = CreateAdapter("eCert_KontrollZeitZuEinstiegsSeite", insertMappings, updateMappings, deleteMappings, m_transaction))
                            da.Update(PrepareUpdateRows(ds.Tables["KontrollZeitZuEinstiegsSeite"]));
                    }
                }

                // start to sync data
                insertMappings = new[] {
                    new ParameterMapping("@PK_KontrolleCheckListe", "PK_KontrolleCheckListe"),
                    new ParameterMapping("@KOFK_KontrollErgebnis", "KOFK_KontrollErgebnis"),
                    new ParameterMapping("@KOAnmerkung", "KOAnmerkung"),
                    new ParameterMapping("@TimeStamp", "TimeStamp") { Output = true },
                    new ParameterMapping("@ZertFK_KontrollErgebnis", "ZertFK_KontrollErgebnis"),
                    new ParameterMapping("@ZertAnmerkung", "ZertAnmerkung"),
                    new ParameterMapping("@Modus", "Modus"),
                    new ParameterMapping("@KOErfGrad", "KOErfGrad"),
                    new ParameterMapping("@KOVollStaendigErfuellt", "KOVollStaendigErfuellt"),
                    new ParameterMapping("@KOnichtRel", "KOnichtRel"),
                    new ParameterMapping("@KOErfGradKorrektur", "KOErfGradKorrektur"),
                    new ParameterMapping("@ZertErfGrad", "ZertErfGrad"),
                    new ParameterMapping("@ZertVollStaendigErfuellt", "ZertVollStaendigErfuellt"),
                    new ParameterMapping("@ZertnichtRel", "ZertnichtRel"),
                    new ParameterMapping("@ZertErfGradKorrektur", "ZertErfGradKorrektur"),
                    new ParameterMapping("@FK_KCLVorAudit", "FK_KCLVorAudit"),
                    new ParameterMapping("@FK_KCLMaster", "FK_KCLMaster"),
                    new ParameterMapping("@KOBetragBetragsCP", "KOBetragBetragsCP"),
                    new ParameterMapping("@KOFK_WaehrungBetragsCP", "KOFK_WaehrungBetragsCP"),
                    new ParameterMapping("@ZertBetragBetragsCP", "ZertBetragBetragsCP"),
                    new ParameterMapping("@ZertFK_WaehrungBetragsCP", "ZertFK_WaehrungBetragsCP"),
                    new ParameterMapping("@AktivKo", "AktivKo"),
                    new ParameterMapping("@AktivZert", "AktivZert"),
                    new ParameterMapping("@KOComment2", "KOComment2"),
                    new ParameterMapping("@ZertComment2", "ZertComment2"),                    
                    new ParameterMapping("@ValueNumericKo", "ValueNumericKo"),
                    new ParameterMapping("@ValueNumericZert", "ValueNumericZert"),
                    new ParameterMapping("@ValueDateKo", "ValueDateKo"),
                    new ParameterMapping("@ValueDateZert", "ValueDateZert"),
                    new ParameterMapping("@ValueBoolKo", "ValueBoolKo"),
                    new ParameterMapping("@ValueBoolZert", "ValueBoolZert"),
                    new ParameterMapping("@FK_ValueDataTypeKo", "FK_ValueDataTypeKo"),
                    new ParameterMapping("@FK_ValueDataTypeZert", "FK_ValueDataTypeZert"),
                    new ParameterMapping("@multiCheckout", "", multiCheckout),
                    new ParameterMapping("@TimeStamp_ChecklistPoint","TimeStamp_ChecklistPoint"),
                    new ParameterMapping("@FK_User", "", FK_User),
                    new ParameterMapping("@PK_KontrolleCheckListeMergeConflict","PK_KontrolleCheckListeMergeConflict"),  
                    new ParameterMapping("@isMergeConflict","isMergeConflict", false,output:true) 
                }.AsEnumerable();

                // Maps each modified checklist key to the alternative key generated for it during
                // multi-checkout. After the update, an entry keeps its alternative key when the
                // server reported a merge conflict and is set to Guid.Empty otherwise. The child
                // tables below redirect or flag rows only for non-empty values. For example, key K
                // with alternative A stays K→A after a conflict and becomes K→Empty without one.
                Dictionary<Guid, Guid> checklistPkReplacements = new Dictionary<Guid, Guid>();

                // The mappings are passed in the update position, so only the @Upd command carries
                // them. @TimeStamp and @isMergeConflict are input-output parameters, so after each
                // call the adapter writes their returned values back into the row.
                using (da = CreateAdapter("eCert_KontrolleCheckliste",null, insertMappings, null, m_transaction))
                {
                    // The lookup name is KontrolleCheckliste; the DataSet indexer falls back to a
                    // case-insensitive match, which finds KontrolleCheckListe when no exact name
                    // exists.
                    var loadedCheckliste = PrepareUpdateRows(ds.Tables["KontrolleCheckliste"]);
                    // The two added columns give the extra parameters a source: the alternative
                    // key, which stays null outside multi-checkout, and the conflict flag, which
                    // is false until the procedure returns its output.
                    loadedCheckliste.Columns.Add("PK_KontrolleCheckListeMergeConflict", typeof(Guid));
                    var isMergeConflictCol = new DataColumn("isMergeConflict", typeof(bool));
                    isMergeConflictCol.DefaultValue = false;
                    loadedCheckliste.Columns.Add(isMergeConflictCol);


                    if (multiCheckout)
                    {
                        foreach (DataRow row in loadedCheckliste.Rows)
                        {
                            // Only rows that PrepareUpdateRows made Modified get an alternative
                            // key; added and unchanged rows are sent as they are.
                            if (row.RowState == DataRowState.Modified)
                            {
                                // GuidEx.NewCombGuid supplies the alternative key, and the
                                // dictionary pairs it with the row's original checklist key.
                                var pkCheckmarkAlternative = GuidEx.NewCombGuid();
                                row.SetFieldI("PK_KontrolleCheckListeMergeConflict", pkCheckmarkAlternative);
                                checklistPkReplacements.Add(row.FieldI("PK_KontrolleCheckliste", new Guid()), pkCheckmarkAlternative);
                            }                            
                        }
                    }

                    // After Update, each sent row holds the isMergeConflict and TimeStamp values
                    // returned by the procedure.
                    da.Update(loadedCheckliste);

                    if (multiCheckout)
                    {
                        // The keys are copied to an array first, so values can be reassigned
                        // inside the loop without touching a live enumeration.
                        foreach (var pk in checklistPkReplacements.Keys.ToArray())
                        {
                            // Rows.Find requires a primary key on this table. A key that finds no
                            // row keeps its alternative key in the dictionary.
                            var row = loadedCheckliste.Rows.Find(pk);
                            if (row != null)
                            {
                                // A single conflicting row is enough to report MergeConflict for
                                // the whole upload.
                                if (row.FieldI<bool>("isMergeConflict", false))
                                {
                                    result.MergeConflict = true;
                                }
                                else
                                {
                                    checklistPkReplacements[pk] = Guid.Empty;
                                }
                            }
                        }

                        // The dictionary holds both conflicting and non-conflicting entries; only
                        // the non-conflicting ones, now Guid.Empty, are collected and passed to
                        // SendKontrolleChecklisteLocksToAllusers.
                        if (checklistPkReplacements.Count > 0)
                        {
                            var clientSignalR = new eCertWebChecklistServiceClient(pkKonzertSammelauftrag, FK_User);
                            // When the service is unreachable, nothing is sent and the upload
                            // continues.
                            if (clientSignalR.ServiceClientExistsAndIsAlive())
                            {
                                var pksChecklist = new List<Guid>();
                                foreach (var pk in checklistPkReplacements)
                                    if (pk.Value == Guid.Empty)
                                        pksChecklist.Add(pk.Key);

                                if (pksChecklist.Count > 0)
                                    clientSignalR.SendKontrolleChecklisteLocksToAllusers(pksChecklist.ToList());
                                
                            }
                        }
                    }
                }

                // KontrolleChecklisteUeberpruefungsMethode
                insertMappings = new[] {
                    new ParameterMapping("@PK_KontrolleChecklisteUeberpruefungsMethode", "PK_KontrolleChecklisteUeberpruefungsMethode"),
                    new ParameterMapping("@JaNein", "Selected"),
                    new ParameterMapping("@Modus", "", 0),
                    new ParameterMapping("@Anmerkung", "Anmerkung"),
                    new ParameterMapping("@FK_KontrolleCheckListe", "FK_KontrolleCheckliste"),
                    new ParameterMapping("@FK_Ueberpruefungsmethode", "FK_Ueberpruefungsmethode"),
                    new ParameterMapping("@CalledFrom", "", ""),
                    new ParameterMapping("@FK_User", "", FK_User),
                    new ParameterMapping("@multiCheckout", "", multiCheckout)
                }.AsEnumerable();
                // In multi-checkout the verification-method rows get a mergeConflict column and
                // parameter. Rows with status 1, 2 or 3 are flagged when their checklist key has a
                // non-empty alternative: a row under checklist K is flagged when K→A and stays
                // false when K→Empty. Their FK_KontrolleCheckliste is not redirected.
                if (multiCheckout)
                {
                    DataTable kcheckliste = ds.Tables["KontrolleChecklisteUeberpruefungsMethode"];
                    DataColumn newcol = new DataColumn("mergeConflict", typeof(bool));
                    newcol.DefaultValue = false;
                    kcheckliste.Columns.Add(newcol);
                    var mappingList = insertMappings.ToList();
                    mappingList.Add(new ParameterMapping("@mergeConflict", "mergeConflict"));
                    insertMappings = mappingList;
                    foreach (DataRow r in kcheckliste.Select(string.Format("{0} in ({1})", DatabaseInspectionOrderLoader._RowStateColName, "1,2,3")))
                        if (checklistPkReplacements.ContainsKey(r.FieldI<Guid>("FK_KontrolleCheckliste")) && checklistPkReplacements[r.FieldI<Guid>("FK_KontrolleCheckliste")] != Guid.Empty)
                            r["mergeConflict"] = true;
                }
                using (da = CreateAdapter("eCert_KontrolleChecklisteUeberpruefungsMethode", null, insertMappings, null, m_transaction))
                    da.Update(PrepareUpdateRows(ds.Tables["KontrolleChecklisteUeberpruefungsMethode"]));


                // KontrolleCheckListe Zu Abweichung Massnahme - Ready for KDL
                if (ds.Tables["KontrolleCheckListeZuAbweichungMassnahme"].PrimaryKey.Length == 0)
                    ds.Tables["KontrolleCheckListeZuAbweichungMassnahme"].PrimaryKey = new DataColumn[] { ds.Tables["KontrolleCheckListeZuAbweichungMassnahme"].Columns["PK_KontrolleCheckListeZuAbweichungMassnahme"] };

                // In multi-checkout, KontrolleCheckListeZuAbweichungMassnahme rows with status 1,
                // 2 or 3 that hang under a checklist point with a non-empty alternative key are
                // flagged and re-pointed to that key. For example, FK K becomes A when K→A, while
                // rows under a K→Empty entry keep K.
                if (multiCheckout)
                {
                    DataTable abweichungMassnahme = ds.Tables["KontrolleCheckListeZuAbweichungMassnahme"];
                    DataColumn newcol = new DataColumn("mergeConflict", typeof(bool));
                    newcol.DefaultValue = false;
                    abweichungMassnahme.Columns.Add(newcol);
                    foreach (DataRow r in abweichungMassnahme.Select(string.Format("{0} in ({1})", DatabaseInspectionOrderLoader._RowStateColName, "1,2,3")))
                    {
                        foreach (KeyValuePair<Guid, Guid> item in checklistPkReplacements)
                        {
                            if (item.Key == r.FieldI<Guid>("FK_KontrolleCheckliste") && item.Value != Guid.Empty)
                            {
                                r["mergeConflict"] = true;
                                r["FK_KontrolleCheckListe"] = checklistPkReplacements[r.FieldI<Guid>("FK_KontrolleCheckliste")];
                                break;
                            }
                        }
                    }
                }

                // Bulk Update for Abweichungs / Massnahmen Combination
                BulkUpdate(PrepareUpdateRows(ds.Tables["KontrolleCheckListeZuAbweichungMassnahme"], "ID_CheckListeZuAbweichungZuMassnahme is not null"), "KontrolleCheckListeZuAbweichungMassnahme", m_transaction);               



                //KontrolleChecklisteZuAbweichungMassnahmeZuConformationMethod - Ready for KDL
                insertMappings = new[] {
                    new ParameterMapping("@PK_KontrolleChecklisteZuAbweichungMassnahmeZuConformationMethod", "PK_KontrolleChecklisteZuAbweichungMassnahmeZuConformationMethod"),
                    new ParameterMapping("@JaNein", "Selected"),
                    new ParameterMapping("@Modus", "", 0),
                    new ParameterMapping("@Anmerkung", "Anmerkung"),
                    new ParameterMapping("@FK_KontrolleCheckListeZuAbweichungMassnahme", "FK_KontrolleCheckListeZuAbweichungMassnahme"),
                    new ParameterMapping("@FK_ConformationMethod", "FK_ConformationMethod"),
                    new ParameterMapping("@CalledFrom", "CalledFrom"),
                    new ParameterMapping("@FK_User", "", FK_User),
                    new ParameterMapping("@multiCheckout", "", multiCheckout),
                    new ParameterMapping("@FK_KontrolleChecklisteMergeConflict","FK_KontrolleChecklisteMergeConflict"),
                }.AsEnumerable();
                DataTable ZuAbweichungmasnahmeZuconfmeth = ds.Tables["KontrolleChecklisteZuAbweichungMassnahmeZuConformationMethod"];

                // The column is added in every mode, so its mapping always has a source column;
                // outside multi-checkout its value stays null in every row.
                ZuAbweichungmasnahmeZuconfmeth.Columns.Add("FK_KontrolleChecklisteMergeConflict", typeof(Guid));
                if (multiCheckout)
                {
                    DataColumn newcol = new DataColumn("mergeConflict", typeof(bool));
                    newcol.DefaultValue = false;
                    ZuAbweichungmasnahmeZuconfmeth.Columns.Add(newcol);
                    if (!ZuAbweichungmasnahmeZuconfmeth.Columns.Contains("FK_KontrolleChecklisteMergeConflict"))
                        ZuAbweichungmasnahmeZuconfmeth.Columns.Add("FK_KontrolleChecklisteMergeConflict", typeof(Guid));

                    var mappingList = insertMappings.ToList();
                    mappingList.Add(new ParameterMapping("@mergeConflict", "mergeConflict"));
                    insertMappings = mappingList;
                    // Each changed row is checked through its parent
                    // KontrolleCheckListeZuAbweichungMassnahme row, found by key with First, which
                    // throws when no parent matches. When the parent's FK_KontrolleCheckliste is a
                    // dictionary key with a non-empty value, the row is flagged and records that
                    // checklist key.
                    foreach (DataRow r in ZuAbweichungmasnahmeZuconfmeth.Select(string.Format("{0} in ({1})", DatabaseInspectionOrderLoader._RowStateColName, "1,2,3")))
                    {
                        DataRow rToCheck = ds.Tables["KontrolleCheckListeZuAbweichungMassnahme"].Select(string.Format("PK_KontrolleCheckListeZuAbweichungMassnahme = '{0}'", r["FK_KontrolleCheckListeZuAbweichungMassnahme"])).First();
                        if (checklistPkReplacements.ContainsKey(rToCheck.FieldI<Guid>("FK_KontrolleCheckliste")) && checklistPkReplacements[rToCheck.FieldI<Guid>("FK_KontrolleCheckliste")] != Guid.Empty)
                        {
                            r["mergeConflict"] = true;
                            r["FK_KontrolleChecklisteMergeConflict"] = rToCheck.FieldI<Guid>("FK_KontrolleCheckliste");
                        }
                    }
                }

                using (da = CreateAdapter("eCert_KontrolleChecklisteZuAbweichungMassnahmeZuConformationMethod", null, insertMappings, null, m_transaction))
                    da.Update(PrepareUpdateRows(ds.Tables["KontrolleChecklisteZuAbweichungMassnahmeZuConformationMethod"]));


                // KontrolleChecklisteCustomFieldResultSet
                if (ds.Tables["KontrolleChecklisteCustomFieldResultSet"] != null)
                {
                    // Custom-field results per checklist point, sent only when the upload contains
                    // the table. In multi-checkout they are flagged and re-pointed in the same way
                    // as the KontrolleCheckListeZuAbweichungMassnahme rows.
                    insertMappings = new[] {
                        new ParameterMapping("@PK_CustomFieldResultSet", "PK_CustomFieldResultSet"),
                        new ParameterMapping("@FK_CustomFieldSet", "FK_CustomFieldSet"),
                        new ParameterMapping("@FK_KZA", "FK_KZA"),
                        new ParameterMapping("@FK_KontrolleCheckListe", "FK_KontrolleCheckListe"),
                        new ParameterMapping("@FK_ObjektModus", "FK_ObjektModus"),
                        new ParameterMapping("@ResultSet", "ResultSet"),
                        new ParameterMapping("@isValid", "isValid"),
                        new ParameterMapping("@FK_User", "", FK_User),
                        new ParameterMapping("@TimeStamp", "TimeStamp"),
                        new ParameterMapping("@TimeStampSession", "TimeStampSession"),                      
                    }.AsEnumerable();
                    if (multiCheckout)
                    {
                        DataTable dt1 = ds.Tables["KontrolleChecklisteCustomFieldResultSet"];
                        DataColumn newcol = new DataColumn("mergeConflict", typeof(bool));
                        newcol.DefaultValue = false;
                        dt1.Columns.Add(newcol);
                        var mappingList = insertMappings.ToList();
                        mappingList.Add(new ParameterMapping("@mergeConflict", "mergeConflict"));
                        insertMappings = mappingList;
                        foreach (DataRow r in dt1.Select(string.Format("{0} in ({1})", DatabaseInspectionOrderLoader._RowStateColName, "1,2,3")))
                        {
                            foreach (KeyValuePair<Guid, Guid> item in checklistPkReplacements)
                            {
                                if (item.Key == r.FieldI<Guid>("FK_KontrolleCheckliste") && item.Value != Guid.Empty)
                                {
                                    r["mergeConflict"] = true;
                                    r["FK_KontrolleCheckListe"] = checklistPkReplacements[r.FieldI<Guid>("FK_KontrolleCheckliste")];
                                    break;
                                }
                            }
                        }
                    }
                    updateMappings = insertMappings;
                    deleteMappings = null;
                    using (da = CreateAdapter("eCert_KontrolleChecklisteCustomFieldResultSet", insertMappings, updateMappings,deleteMappings, m_transaction))
                        da.Update(PrepareUpdateRows(ds.Tables["KontrolleChecklisteCustomFieldResultSet"]));
                }


                // Deadline rows go through PrepareFristUpdateRows, so a row marked as added that
                // already has an FK_ID is updated instead of inserted, and a row with status
                // Unknown is updated as well. The update set carries CanEditQuestion and
                // ReadyToSubmit, which the insert set lacks; the insert set carries
                // FK_Konzertsaison and NrFrist, which the update set lacks.
                if (ds.Tables.Contains("SanktionUndFristenManagement"))
                {
                    // SanktionUndFristen Table - First insert the new entries
                    updateMappings = new[] {
                        new ParameterMapping("@PK_FristenManagement", "PK_FristenManagement"),
                        new ParameterMapping("@ID_FristenManagement", "ID_FristenManagement"),
                        new ParameterMapping("@FK_KontrollModus", "FK_KontrollModus"),
                        new ParameterMapping("@FK_ID", "FK_ID"),
                        new ParameterMapping("@FK_Art", "FK_Art"),
                        new ParameterMapping("@FK_Fristart", "FK_Fristart"),
                        new ParameterMapping("@FK_Verantwortlichkeit", "FK_Verantwortlichkeit"),
                        new ParameterMapping("@FK_FristStatus", "FK_FristStatus"),
                        new ParameterMapping("@ZertRelevant", "ZertRelevant"),
                        new ParameterMapping("@Erledigt", "Erledigt"),
                        new ParameterMapping("@MaxDatum", "MaxDatum"),
                        new ParameterMapping("@FristVonDatum", "FristVonDatum"),
                        new ParameterMapping("@FK_FristVon", "FK_FristVon"),
                        new ParameterMapping("@Frist", "Frist"),
                        new ParameterMapping("@Zeiteinheit", "Zeiteinheit"),
                        new ParameterMapping("@Anmerkung", "Anmerkung"),
                        new ParameterMapping("@FK_PersonVerantwortlich", "FK_PersonVerantwortlich"),
                        new ParameterMapping("@FK_KonzertSammelauftrag", "FK_KonzertSammelauftrag"),
                        new ParameterMapping("@KontrollPunktText", "KontrollPunktText"),
                        new ParameterMapping("@MassnahmeText", "MassnahmeText"),
                        new ParameterMapping("@AbweichungText", "AbweichungText"),
                        new ParameterMapping("@Mahnstufe", "Mahnstufe"),
                        new ParameterMapping("@FK_Person", "FK_Person"),
                        new ParameterMapping("@FK_Sanktionsstufe", "FK_Sanktionsstufe"),
                        new ParameterMapping("@FK_AnsprechPerson", "FK_AnsprechPerson"),
                        new ParameterMapping("@NaechsteErinnerung", "NaechsteErinnerung"),
                        new ParameterMapping("@ErledigtAm", "ErledigtAm"),
                        new ParameterMapping("@FK_SanktionsstufenModell", "FK_SanktionsstufenModell"),         
                        new ParameterMapping("@FaelligAm", "FaelligAm"),
                        new ParameterMapping("@KOAbgeschlossen", "KOAbgeschlossen"),
                        new ParameterMapping("@ZertAbgeschlossen", "ZertAbgeschlossen"),
                        new ParameterMapping("@AktText", "AktText"),
                        new ParameterMapping("@FristVerantwortlich", "FristVerantwortlich"),
                        new ParameterMapping("@WorkFlow", "WorkFlow"),
                        new ParameterMapping("@FK_MassnahmenStatus", "FK_MassnahmenStatus"),
                        new ParameterMapping("@Erfuellungsmethode", "Erfuellungsmethode"),
                        new ParameterMapping("@RootCauseAnalysis", "RootCauseAnalysis"),
                        new ParameterMapping("@ExtendAnalysis", "ExtendAnalysis"),
                        new ParameterMapping("@ImplementationCheck", "ImplementationCheck"),
                        new ParameterMapping("@FK_MassMaster", "FK_MassMaster"),
                        new ParameterMapping("@CanEditQuestion", "CanEditQuestion"),
                        new ParameterMapping("@MassnahmeBeschreibung","MassnahmeBeschreibung"),
                        new ParameterMapping("@FK_Kontrolle","FK_Kontrolle"),
                        new ParameterMapping("@FK_KonZertDienstleistung","FK_KonZertDienstleistung"),
                        new ParameterMapping("@FK_KontrollArt","FK_KontrollArt"),     
                        new ParameterMapping("@Punkte", "Punkte"),
                        new ParameterMapping("@FK_ErfuellungsnachweisStatus", "FK_ErfuellungsnachweisStatus"),
                        new ParameterMapping("@RelevantFolgeAudit","RelevantFolgeAudit"),  
                        new ParameterMapping("@ReadyToSubmit","ReadyToSubmit"), 
                        new ParameterMapping("@FK_Info1","FK_Info1"), 
                        new ParameterMapping("@FK_Info2","FK_Info2"),
                        new ParameterMapping("@FK_Info3","FK_Info3"),
                        new ParameterMapping("@MassnahmeResponsible", "MassnahmeResponsible"),
                        new ParameterMapping("@ExtendedAnalysisDeadline","ExtendedAnalysisDeadline"),
                        new ParameterMapping("@ExtendedAnalysisResponsible","ExtendedAnalysisResponsible"),
                        new ParameterMapping("@ImplementationCheckDeadline","ImplementationCheckDeadline"),                      
                        new ParameterMapping("@IsOnsite", "", true),
                        new ParameterMapping("@FK_KonzertsammelauftragOnsite", "", pkKonzertSammelauftrag),
                        new ParameterMapping("@FK_User", "", FK_User), 
                        new ParameterMapping("@Sprache", "", Sprache)
                    };

                    insertMappings = new[] {
                        new ParameterMapping("@PK_FristenManagement", "PK_FristenManagement"),
                        new ParameterMapping("@ID_FristenManagement", "ID_FristenManagement"),
                        new ParameterMapping("@FK_KontrollModus", "FK_KontrollModus"),
                        new ParameterMapping("@FK_ID", "FK_ID"),
                        new ParameterMapping("@FK_FristStatus", "FK_FristStatus"),
                        new ParameterMapping("@FK_Art", "FK_Art"),
                        new ParameterMapping("@FK_Fristart", "FK_Fristart"),
                        new ParameterMapping("@FK_Verantwortlichkeit", "FK_Verantwortlichkeit"),
                        new ParameterMapping("@ZertRelevant", "ZertRelevant"),
                        new ParameterMapping("@Erledigt", "Erledigt"),
                        new ParameterMapping("@MaxDatum", "MaxDatum"),
                        new ParameterMapping("@FristVonDatum", "FristVonDatum"),
                        new ParameterMapping("@FK_FristVon", "FK_FristVon"),
                        new ParameterMapping("@Frist", "Frist"),
                        new ParameterMapping("@Zeiteinheit", "Zeiteinheit"),
                        new ParameterMapping("@Anmerkung", "Anmerkung"),
                        new ParameterMapping("@FK_PersonVerantwortlich", "FK_PersonVerantwortlich"),
                        new ParameterMapping("@KontrollPunktText", "KontrollPunktText"),
                        new ParameterMapping("@MassnahmeText", "MassnahmeText"),
                        new ParameterMapping("@AbweichungText", "AbweichungText"),
                        new ParameterMapping("@Mahnstufe", "Mahnstufe"),
                        new ParameterMapping("@FK_Person", "FK_Person"),
                        new ParameterMapping("@FK_Sanktionsstufe", "FK_Sanktionsstufe"),
                        new ParameterMapping("@FK_AnsprechPerson", "FK_AnsprechPerson"),
                        new ParameterMapping("@NaechsteErinnerung", "NaechsteErinnerung"),
                        new ParameterMapping("@ErledigtAm", "ErledigtAm"),
                        new ParameterMapping("@FK_Konzertsammelauftrag", "FK_Konzertsammelauftrag"),
                        new ParameterMapping("@FK_SanktionsstufenModell", "FK_SanktionsstufenModell"),
                        new ParameterMapping("@FK_Konzertsaison", "FK_Konzertsaison"),
                        new ParameterMapping("@FaelligAm", "FaelligAm"),
                        new ParameterMapping("@KOAbgeschlossen", "KOAbgeschlossen"),
                        new ParameterMapping("@ZertAbgeschlossen", "ZertAbgeschlossen"),
                        new ParameterMapping("@AktText", "AktText"),
                        new ParameterMapping("@FristVerantwortlich", "FristVerantwortlich"),
                        new ParameterMapping("@WorkFlow", "WorkFlow"),
                        new ParameterMapping("@NrFrist", "NrFrist"),
                       new ParameterMapping("@FK_MassnahmenStatus", "FK_MassnahmenStatus"),
                        new ParameterMapping("@Erfuellungsmethode", "Erfuellungsmethode"),
                        new ParameterMapping("@RootCauseAnalysis", "RootCauseAnalysis"),
                        new ParameterMapping("@ExtendAnalysis", "ExtendAnalysis"),
                        new ParameterMapping("@ImplementationCheck", "ImplementationCheck"),
                        new ParameterMapping("@FK_MassMaster", "FK_MassMaster"),
                        new ParameterMapping("@MassnahmeBeschreibung","MassnahmeBeschreibung"),
                        new ParameterMapping("@FK_Kontrolle","FK_Kontrolle"),
                        new ParameterMapping("@FK_KonZertDienstleistung","FK_KonZertDienstleistung"),
                        new ParameterMapping("@FK_KontrollArt","FK_KontrollArt"),
                        new ParameterMapping("@Punkte", "Punkte"),
                        new ParameterMapping("@FK_ErfuellungsnachweisStatus", "FK_ErfuellungsnachweisStatus"),
                        new ParameterMapping("@RelevantFolgeAudit","RelevantFolgeAudit"),    
                        new ParameterMapping("@FK_Info1","FK_Info1"), 
                        new ParameterMapping("@FK_Info2","FK_Info2"),
                        new ParameterMapping("@FK_Info3","FK_Info3"),
                        new ParameterMapping("@MassnahmeResponsible", "MassnahmeResponsible"),    
                        new ParameterMapping("@ExtendedAnalysisDeadline","ExtendedAnalysisDeadline"),
                        new ParameterMapping("@ExtendedAnalysisResponsible","ExtendedAnalysisResponsible"),
                        new ParameterMapping("@ImplementationCheckDeadline","ImplementationCheckDeadline"),
                        new ParameterMapping("@IsOnsite", "", true),
                        new ParameterMapping("@FK_KonzertsammelauftragOnsite", "", pkKonzertSammelauftrag),
                        new ParameterMapping("@FK_User", "", FK_User), 
                        new ParameterMapping("@Sprache", "", Sprache)
                    };
                    deleteMappings = new[] {
                        new ParameterMapping("@PK_FristenManagement", "PK_FristenManagement"),
                        new ParameterMapping("@FK_User", "", FK_User)
                    };

                    // The insert set goes to @Ins and the update set to @Upd of the same procedure
                    // family; a deleted row sends only the key and the user.
                    using (da = CreateAdapter("eCert_SanktionUndFristenManagement",
                        insertMappings, updateMappings, deleteMappings, m_transaction))
                    {
                        da.Update(PrepareFristUpdateRows(ds.Tables["SanktionUndFristenManagement"]));
                    }

                }

                // History rows are written through the same procedures as
                // SanktionUndFristenManagement, but via PrepareUpdateRows, so a row with status
                // Added is always inserted, whatever its FK_ID holds.
                if (ds.Tables.Contains("FristenManagementHist"))
                {
                    // FristenManagementHist Table
                    updateMappings = new[] {
                        new ParameterMapping("@PK_FristenManagement", "PK_FristenManagement"),
                        new ParameterMapping("@ID_FristenManagement", "ID_FristenManagement"),
                        new ParameterMapping("@FK_KontrollModus", "FK_KontrollModus"),
                        new ParameterMapping("@FK_ID", "FK_ID"),
                        new ParameterMapping("@FK_Art", "FK_Art"),
                        new ParameterMapping("@FK_Fristart", "FK_Fristart"),
                        new ParameterMapping("@FK_Verantwortlichkeit", "FK_Verantwortlichkeit"),
                        new ParameterMapping("@FK_FristStatus", "FK_FristStatus"),
                        new ParameterMapping("@ZertRelevant", "ZertRelevant"),
                        new ParameterMapping("@Erledigt", "Erledigt"),
                        new ParameterMapping("@MaxDatum", "MaxDatum"),
                        new ParameterMapping("@FristVonDatum", "FristVonDatum"),
                        new ParameterMapping("@FK_FristVon", "FK_FristVon"),
                        new ParameterMapping("@Frist", "Frist"),
                        new ParameterMapping("@Zeiteinheit", "Zeiteinheit"),
                        new ParameterMapping("@Anmerkung", "Anmerkung"),
                        new ParameterMapping("@FK_PersonVerantwortlich", "FK_PersonVerantwortlich"),
                        new ParameterMapping("@FK_KonzertSammelauftrag", "FK_KonzertSammelauftrag"),
                        new ParameterMapping("@KontrollPunktText", "KontrollPunktText"),
                        new ParameterMapping("@MassnahmeText", "MassnahmeText"),
                        new ParameterMapping("@AbweichungText", "AbweichungText"),
                        new ParameterMapping("@Mahnstufe", "Mahnstufe"),
                        new ParameterMapping("@FK_Person", "FK_Person"),
                        new ParameterMapping("@FK_Sanktionsstufe", "FK_Sanktionsstufe"),
                        new ParameterMapping("@FK_AnsprechPerson", "FK_AnsprechPerson"),
                        new ParameterMapping("@NaechsteErinnerung", "NaechsteErinnerung"),
                        new ParameterMapping("@ErledigtAm", "ErledigtAm"),
                        new ParameterMapping("@FK_SanktionsstufenModell", "FK_SanktionsstufenModell"),    
                        new ParameterMapping("@FaelligAm", "FaelligAm"),
                        new ParameterMapping("@KOAbgeschlossen", "KOAbgeschlossen"),
                        new ParameterMapping("@ZertAbgeschlossen", "ZertAbgeschlossen"),
                        new ParameterMapping("@AktText", "AktText"),
                        new ParameterMapping("@FristVerantwortlich", "FristVerantwortlich"),
                        new ParameterMapping("@WorkFlow", "WorkFlow"),
                        new ParameterMapping("@FK_MassnahmenStatus", "FK_MassnahmenStatus"),
                        new ParameterMapping("@Erfuellungsmethode", "Erfuellungsmethode"),
                        new ParameterMapping("@RootCauseAnalysis", "RootCauseAnalysis"),
                        new ParameterMapping("@ExtendAnalysis", "ExtendAnalysis"),
                        new ParameterMapping("@ImplementationCheck", "ImplementationCheck"),
                        new ParameterMapping("@FK_MassMaster", "FK_MassMaster"),
                        new ParameterMapping("@CanEditQuestion", "CanEditQuestion"),
                        new ParameterMapping("@MassnahmeBeschreibung","MassnahmeBeschreibung"),
                        new ParameterMapping("@FK_Kontrolle","FK_Kontrolle"),
                        new ParameterMapping("@FK_KonZertDienstleistung","FK_KonZertDienstleistung"),
                        new ParameterMapping("@FK_KontrollArt","FK_KontrollArt"),
                        new ParameterMapping("@Punkte", "Punkte"),
                        new ParameterMapping("@FK_ErfuellungsnachweisStatus", "FK_ErfuellungsnachweisStatus"),
                        new ParameterMapping("@RelevantFolgeAudit","RelevantFolgeAudit"), 
                        new ParameterMapping("@ReadyToSubmit","ReadyToSubmit"), 
                        new ParameterMapping("@FK_Info1","FK_Info1"), 
                        new ParameterMapping("@FK_Info2","FK_Info2"),
                        new ParameterMapping("@FK_Info3","FK_Info3"),
                        new ParameterMapping("@MassnahmeResponsible", "MassnahmeResponsible"),
                        new ParameterMapping("@ExtendedAnalysisDeadline","ExtendedAnalysisDeadline"),
                        new ParameterMapping("@ExtendedAnalysisResponsible","ExtendedAnalysisResponsible"),
                        new ParameterMapping("@ImplementationCheckDeadline","ImplementationCheckDeadline"),
                        new ParameterMapping("@IsOnsite", "", true),
                        new ParameterMapping("@FK_KonzertsammelauftragOnsite", "", pkKonzertSammelauftrag),
                        new ParameterMapping("@FK_User", "", FK_User), 
                        new ParameterMapping("@Sprache", "", Sprache)
                    };

                    insertMappings = new[] {
                        new ParameterMapping("@PK_FristenManagement", "PK_FristenManagement"),
                        new ParameterMapping("@ID_FristenManagement", "ID_FristenManagement"),
                        new ParameterMapping("@FK_KontrollModus", "FK_KontrollModus"),
                        new ParameterMapping("@FK_ID", "FK_ID"),
                        new ParameterMapping("@FK_FristStatus", "FK_FristStatus"),
                        new ParameterMapping("@FK_Art", "FK_Art"),
                        new ParameterMapping("@FK_Fristart", "FK_Fristart"),
                        new ParameterMapping("@FK_Verantwortlichkeit", "FK_Verantwortlichkeit"),
                        new ParameterMapping("@ZertRelevant", "ZertRelevant"),
                        new ParameterMapping("@Erledigt", "Erledigt"),
                        new ParameterMapping("@MaxDatum", "MaxDatum"),
                        new ParameterMapping("@FristVonDatum", "FristVonDatum"),
                        new ParameterMapping("@FK_FristVon", "FK_FristVon"),
                        new ParameterMapping("@Frist", "Frist"),
                        new ParameterMapping("@Zeiteinheit", "Zeiteinheit"),
                        new ParameterMapping("@Anmerkung", "Anmerkung"),
                        new ParameterMapping("@FK_PersonVerantwortlich", "FK_PersonVerantwortlich"),
                        new ParameterMapping("@KontrollPunktText", "KontrollPunktText"),
                        new ParameterMapping("@MassnahmeText", "MassnahmeText"),
                        new ParameterMapping("@AbweichungText", "AbweichungText"),
                        new ParameterMapping("@Mahnstufe", "Mahnstufe"),
                        new ParameterMapping("@FK_Person", "FK_Person"),
                        new ParameterMapping("@FK_Sanktionsstufe", "FK_Sanktionsstufe"),
                        new ParameterMapping("@FK_AnsprechPerson", "FK_AnsprechPerson"),
                        new ParameterMapping("@NaechsteErinnerung", "NaechsteErinnerung"),
                        new ParameterMapping("@ErledigtAm", "ErledigtAm"),
                        new ParameterMapping("@FK_Konzertsammelauftrag", "FK_Konzertsammelauftrag"),
                        new ParameterMapping("@FK_SanktionsstufenModell", "FK_SanktionsstufenModell"),
                        new ParameterMapping("@FK_Konzertsaison", "FK_Konzertsaison"),
                        new ParameterMapping("@FaelligAm", "FaelligAm"),
                        new ParameterMapping("@KOAbgeschlossen", "KOAbgeschlossen"),
                        new ParameterMapping("@ZertAbgeschlossen", "ZertAbgeschlossen"),
                        new ParameterMapping("@AktText", "AktText"),
                        new ParameterMapping("@FristVerantwortlich", "FristVerantwortlich"),
                        new ParameterMapping("@WorkFlow", "WorkFlow"),
                        new ParameterMapping("@NrFrist", "NrFrist"),
                        new ParameterMapping("@FK_MassnahmenStatus", "FK_MassnahmenStatus"),
                        new ParameterMapping("@Erfuellungsmethode", "Erfuellungsmethode"),
                        new ParameterMapping("@RootCauseAnalysis", "RootCauseAnalysis"),
                        new ParameterMapping("@ExtendAnalysis", "ExtendAnalysis"),
                        new ParameterMapping("@ImplementationCheck", "ImplementationCheck"),
                        new ParameterMapping("@FK_MassMaster", "FK_MassMaster"),
                        new ParameterMapping("@MassnahmeBeschreibung","MassnahmeBeschreibung"),
                        new ParameterMapping("@FK_Kontrolle","FK_Kontrolle"),
                        new ParameterMapping("@FK_KonZertDienstleistung","FK_KonZertDienstleistung"),
                        new ParameterMapping("@FK_KontrollArt","FK_KontrollArt"),
                        new ParameterMapping("@Punkte", "Punkte"),
                        new ParameterMapping("@FK_ErfuellungsnachweisStatus", "FK_ErfuellungsnachweisStatus"),
                        new ParameterMapping("@RelevantFolgeAudit","RelevantFolgeAudit"),      
                        new ParameterMapping("@FK_Info1","FK_Info1"), 
                        new ParameterMapping("@FK_Info2","FK_Info2"),
                        new ParameterMapping("@FK_Info3","FK_Info3"),
                        new ParameterMapping("@MassnahmeResponsible", "MassnahmeResponsible"),
                        new ParameterMapping("@ExtendedAnalysisDeadline","ExtendedAnalysisDeadline"),
                        new ParameterMapping("@ExtendedAnalysisResponsible","ExtendedAnalysisResponsible"),
                        new ParameterMapping("@ImplementationCheckDeadline","ImplementationCheckDeadline"),
                        new ParameterMapping("@IsOnsite", "", true),
                        new ParameterMapping("@FK_KonzertsammelauftragOnsite", "", pkKonzertSammelauftrag),
                        new ParameterMapping("@FK_User", "", FK_User), 
                        new ParameterMapping("@Sprache", "", Sprache)
                    };
                    deleteMappings = new[] {
                        new ParameterMapping("@PK_FristenManagement", "PK_FristenManagement"),
                        new ParameterMapping("@FK_User", "", FK_User)
                    };

                    using (da = CreateAdapter("eCert_SanktionUndFristenManagement",
                        insertMappings, updateMappings,
                        deleteMappings, m_transaction))
                    {
                        da.Update(PrepareUpdateRows(ds.Tables["FristenManagementHist"]));
                    }
                }

                
                // Person-level custom-field groups; insert and update share one mapping set, and
                // @IsOnsite is always sent as true.
                if (ds.Tables["PersonCustomFieldGroups"] != null)
                { 
                    insertMappings = new[] {
                        new ParameterMapping("@PK_CustomFieldSet", "PK_CustomFieldSet"),
                        new ParameterMapping("@FK_CustomFieldResultSet", "FK_CustomFieldResultSet"),
                        new ParameterMapping("@PK_KonZertSammelauftrag", "PK_KonZertSammelauftrag"),
                        new ParameterMapping("@FK_ObjektModus", "FK_ObjektModus"),
                        new ParameterMapping("@FK_Objekt", "FK_Objekt"),                
                        new ParameterMapping("@ResultSet", "ResultSet"),
                        new ParameterMapping("@isValid", "isValid"),
                        new ParameterMapping("@Timestamp", "Timestamp"),
                        new ParameterMapping("@TimestampSession", "TimestampSession"),                        
                        new ParameterMapping("@FK_User", "", FK_User),
                        new ParameterMapping("@IsOnsite", "", true)

                    };
                    updateMappings = insertMappings;

                    using (da = CreateAdapter("eCert_PersonCustomFieldGroups",
                        insertMappings, updateMappings, deleteMappings, m_transaction))
                    {
                        da.Update(PrepareUpdateRows(ds.Tables["PersonCustomFieldGroups"]));
                    }
                }
                
                
                // Kontrolle, workflow, Erfuellungsgrad, memos, inspection times, general data and
                // numbers are written only when the uploader is not a co-auditor.
                if (!isCoAuditor)
                {
                    // Each Kontrolle row goes to the status-workflow procedure through the update
                    // command, with the order and customer keys taken from the header.
                    // FK_InspectionRiskRating feeds both the KO and the ZE risk-rating parameters.
                    insertMappings = new[] {
                        new ParameterMapping("@PK_konzertAuftrag", "FK_KontrollAuftrag"),
                        new ParameterMapping("@PK_Kontrolle", "PK_Kontrolle"),
                        new ParameterMapping("@FK_Konzertsammelauftrag", "", pkKonzertSammelauftrag),
                        new ParameterMapping("@FK_Kunde", "", FK_Customer),
                        new ParameterMapping("@FK_KontrollorErgebniss", "FK_STKontrollorErgebniss"),
                        new ParameterMapping("@FK_KontrollArt1", "FK_KontrollArt"),
                        new ParameterMapping("@KontrollorFertigDatum", "KontrollorFertigDatum"),
                        new ParameterMapping("@KontrollorFertig", "KontrollorFertig"),
                        new ParameterMapping("@FK_ZertifiziererErgebniss", "FK_STZertifiziererErgebniss"),
                        new ParameterMapping("@ZertifizierungFertig", "ZertifizierungFertig"),
                        new ParameterMapping("@ZertifizierungFertigDatum", "ZertifizierungFertigDatum"),
                        new ParameterMapping("@NichtKontrolliert", "NichtKontrolliert"),
                        new ParameterMapping("@Anmerkung", "Anmerkung"),      
                        new ParameterMapping("@ResetLF", "ResetLF"),
                        new ParameterMapping("@Del", "Del"),
                        new ParameterMapping("@InWorkflowAdded", "", 0),
                        new ParameterMapping("@Sprache", "", Sprache),
                        new ParameterMapping("@ChkKDL", "", 0),
                        new ParameterMapping("@FK_KontrollModus", "", 0),
                        new ParameterMapping("@FK_User", "", FK_User),  
                        new ParameterMapping("@IsChildCL", "IsChildCL"),
                        new ParameterMapping("@IsMasterCL", "IsMasterCL"),
                        new ParameterMapping("@FK_KZAMasterCL", "FK_KZAMasterCL"),
                        new ParameterMapping("@FK_Begruendung", "FK_Begruendung"),
                        new ParameterMapping("@FK_InspectionRiskRatingKO", "FK_InspectionRiskRating"),
                        new ParameterMapping("@FK_InspectionRiskRatingZE", "FK_InspectionRiskRating")
                    };
                    // The mapping set again sits in the update position, so the Kontrolle rows are
                    // carried by @Upd.
                    using (da = CreateAdapter("eCert_KonZertAuftragStatusWorkFlow", null, insertMappings, null, m_transaction))
                        da.Update(PrepareUpdateRows(ds.Tables["Kontrolle"]));                    

                    // For workflow steps, @FK_WfZustandFertig and @Korrigiert are input-output, so
                    // the values the procedure returns are written back into the WorkflowInstanz
                    // rows.
                    insertMappings = new[] {
                        new ParameterMapping("@PK_WfInstanz", "PK_WfInstanz"),
                        new ParameterMapping("@FK_Subjekt", "FK_Subjekt"),
                        new ParameterMapping("@FK_Objekt", "FK_Objekt"), 
                        new ParameterMapping("@FK_WfAktionZuWfSchritt", "FK_WfAktionZuWfSchritt"),
                        new ParameterMapping("@FK_WfStatusZuWfSchritt", "FK_WfStatusZuWfSchritt"),     
                        new ParameterMapping("@Anmerkung", "Anmerkung"),
                        new ParameterMapping("@FK_Person", "", null),
                        new ParameterMapping("@JnCopyRolle", "", true), 
                        new ParameterMapping("@FK_WfZustandFertig", "FK_WfZustandFertig", null, true),
                        new ParameterMapping("@TimeStamp", "TimeStamp", null, false),
                        new ParameterMapping("@BuchungsDatum", "BuchungsDatum", null, false),
                        new ParameterMapping("@Korrigiert", "Korrigiert", null, true), 
                        new ParameterMapping("@Sprache", "", Sprache), 
                        new ParameterMapping("@PK_User", "", FK_User),        
                        new ParameterMapping("@checkTimeStamp","checkTimeStamp"),
                        new ParameterMapping("@PK_WfZustandNeu","PK_WfZustandNeu")
                    };

                    using (da = CreateAdapter("eCert_Offline_InspectionOrderWorkflowStep", null, insertMappings, null, m_transaction))
                        da.Update(PrepareUpdateRows(ds.Tables["WorkflowInstanz"]));


                    // The Erfuellungsgrad recalculation runs only for single-user checkouts.
                    // GetErfuellungsGradUpdateInfo returns, for the order's storage, pairs of a
                    // DataSet table name and a procedure-name suffix. Each present table except
                    // the checklist, which was already written above, is pushed through an adapter
                    // whose parameters are derived from the procedures.
                    if (!multiCheckout)
                    {

                        // After the CL Points was added, the Erfuellungsgrad needs to be recalc
                        IErfGradBerechnValues req = order.Storage;
                        IErfuellungsGradCalc[] infos = ErfuellungsGradCalc.GetErfuellungsGradUpdateInfo(req).ToArray();

                        foreach (IErfuellungsGradCalc info in infos)
                        {
                            foreach (Tuple<string, string> tuple in info.DataTables)
                            {
                                // The checklist check ignores letter case, so an entry named
                                // KONTROLLECHECKLISTE is skipped as well.
                                if (!ds.Tables.Contains(tuple.Item1) || tuple.Item1.ToLower() == "kontrollecheckliste")
                                    continue;

                                // This CreateAdapter overload derives parameters from the
                                // procedures and binds each one to the column of the same name.
                                using (da = CreateAdapter("eCert_" + tuple.Item2, m_transaction, FK_User, Sprache))
                                {
                                    // Unchanged rows are forced to Modified, so every row of the
                                    // table reaches the @Upd procedure; rows already added or
                                    // modified keep their state.
                                    foreach (DataRow dr in ds.Tables[tuple.Item1].Rows)
                                    {
                                        if (dr.RowState == DataRowState.Unchanged)
                                            dr.SetModified();
                                    }

                                    da.Update(ds.Tables[tuple.Item1]);
                                }
                            }
                        }
                    }

                    #region memos
                    // Memos are sent only when the upload contains Notizen. Their category links
                    // are then read from NotizenKategorien, which must be present as well.
                    if (ds.Tables.Contains("Notizen"))
                    {
                        insertMappings = new[] {
                            new ParameterMapping("@PK_Notizen", "PK_Notizen"),
                            new ParameterMapping("@FK_Objekt", "", orderID),
                            new ParameterMapping("@FK_Person", "FK_Person"),
                            new ParameterMapping("@Betreff", "Betreff"),
                            new ParameterMapping("@NotizBetreff", "notizbetreff"),
                            new ParameterMapping("@GueltigVon", "GueltigVon"),
                            new ParameterMapping("@GueltigBis", "GueltigBis"),
                            new ParameterMapping("@ReminderAm", "ReminderAm"),
                            new ParameterMapping("@Notiz", "Notiz"),
                            new ParameterMapping("@ErstelltAm", "ErstelltAm"),
                            new ParameterMapping("@FK_NotizenWFStatus", "FK_NotizenWFStatus"),
                            new ParameterMapping("@FK_NotizenWFStatus2", "FK_NotizenWFStatus2"),
                            new ParameterMapping("@FK_User", "", FK_User)
                        };

                        // The update set also carries the row's __RowStatus, __RowChangeDate and
                        // IsEditable values, so the procedure receives the client's own state
                        // alongside the data.
                        updateMappings = new[] {
                            new ParameterMapping("@PK_Notizen", "PK_Notizen"),
                            new ParameterMapping("@FK_Objekt", "", orderID),
                            new ParameterMapping("@FK_Person", "FK_Person"),
                            new ParameterMapping("@Betreff", "Betreff"),
                            new ParameterMapping("@GueltigVon", "GueltigVon"),
                            new ParameterMapping("@GueltigBis", "GueltigBis"),
                            new ParameterMapping("@Notiz", "Notiz"),
                            new ParameterMapping("@ReminderAm", "ReminderAm"),
                            new ParameterMapping("@notizbetreff", "notizbetreff"),
                            new ParameterMapping("@RowStatus", DatabaseInspectionOrderLoader._RowStateColName),
                            new ParameterMapping("@RowChangeDate", "__RowChangeDate"),
                            new ParameterMapping("@FK_NotizenWFStatus", "FK_NotizenWFStatus"),
                            new ParameterMapping("@FK_NotizenWFStatus2", "FK_NotizenWFStatus2"),
                            new ParameterMapping("@IsEditable", "IsEditable"),
                            new ParameterMapping("@FK_User", "", FK_User)
                        };

                        deleteMappings = new[] {
                            new ParameterMapping("@PK_Notizen","PK_Notizen"), 
                            new ParameterMapping("@RowChangeDate","__RowChangeDate"),
                            new ParameterMapping("@FK_User","", FK_User)
                        };

                        using (da = CreateAdapter("eCert_OfflineNotizen", insertMappings, updateMappings, deleteMappings, m_transaction))
                        {
                            // Every editable memo with status Unchanged is promoted to Modified,
                            // so all editable memos reach the update procedure; a non-editable
                            // memo is sent only if the client marked it. For example, an editable
                            // memo with status Unchanged is updated, while a non-editable one with
                            // the same status is skipped.
                            DataRow[] rows = ds.Tables["Notizen"].Select("IsEditable = true");
                            foreach (var row in rows)
                            {
                                int state = row.FieldI<int>(DatabaseInspectionOrderLoader._RowStateColName, 0);
                                if (state == (int)EnumRowState.Unchanged)
                                    row[DatabaseInspectionOrderLoader._RowStateColName] = (int)EnumRowState.Modified;
                            }

                            da.Update(PrepareUpdateRows(ds.Tables["Notizen"]));
                        }

                        insertMappings = new[] {
                            new ParameterMapping("@PK_NotizenKategorie", "PK_NotizenKategorie"),
                            new ParameterMapping("@FK_Notizen", "FK_Notizen"),
                            new ParameterMapping("@FK_Kategorie", "FK_Kategorie"),
                            new ParameterMapping("@FK_User", "", FK_User)
                        };

                        // Category rows have no update mapping; only the insert and delete
                        // commands carry parameters.
                        updateMappings = null;

                        deleteMappings = new[] {
                            new ParameterMapping("@PK_NotizenKategorie","PK_NotizenKategorie")
                        };

                        using (da = CreateAdapter("eCert_OfflineNotizenKategorien", insertMappings, updateMappings, deleteMappings, m_transaction))
                            da.Update(PrepareUpdateRows(ds.Tables["NotizenKategorien"]));
                    }

                    // KontrollZeitZuKunde Table
                    if (ds.Tables["KontrollZeitZuKunde"] != null)
                    {
                        // Inspection time windows per customer; insert and update share one
                        // mapping set.
                        insertMappings = new[] {
                            new ParameterMapping("@PK_KontrollZeitZuKunde", "PK_KontrollZeitZuKunde"),
                            new ParameterMapping("@FK_Kunde", "FK_Kunde"),
                            new ParameterMapping("@DatumVon", "DatumVon"),
                            new ParameterMapping("@DatumBis", "DatumBis"),
                            new ParameterMapping("@UhrzeitVon", "UhrzeitVon"),
                            new ParameterMapping("@UhrzeitBis", "UhrzeitBis"),
                            new ParameterMapping("@Mo", "Mo"),
                            new ParameterMapping("@Di", "Di"),
                            new ParameterMapping("@Mi", "Mi"),
                            new ParameterMapping("@Do", "Do"),
                            new ParameterMapping("@Fr", "Fr"),
                            new ParameterMapping("@Sa", "Sa"),
                            new ParameterMapping("@So", "So"),
                            new ParameterMapping("@Anmerkung", "Anmerkung"),
                            new ParameterMapping("@Del", "Del"),
                            new ParameterMapping("@FK_User", "", FK_User),
                            new ParameterMapping("@TimeStamp", "TimeStamp")
                        };

                        updateMappings = insertMappings;
                        deleteMappings = new[] {
                            new ParameterMapping("@PK_KontrollZeitZuKunde", "PK_KontrollZeitZuKunde"),
                            new ParameterMapping("@FK_User", "", FK_User),
                        };

                        using (da = CreateAdapter("eCert_KontrollZeitZuKunde", insertMappings, updateMappings, deleteMappings, m_transaction))
                            da.Update(PrepareUpdateRows(ds.Tables["KontrollZeitZuKunde"]));
                    }

                    // General operation data of the order, skipped when the table is absent.
                    DataTable dt = ds.Tables["AllgemeineBetriebsAngaben"];
                    if (dt != null)
                    {
                        insertMappings = new[] {
                            new ParameterMapping("@PK_AllgemeineBetriebsAngaben", "PK_AllgemeineBetriebsAngaben"),
                            new ParameterMapping("@FK_KonzertSammelAuftrag", "FK_KonzertSammelAuftrag"),
                            new ParameterMapping("@FK_Anforderung", "FK_Anforderung"),
                            new ParameterMapping("@AngabenText", "AngabenText"),
                            new ParameterMapping("@Del", "Del"),
                            new ParameterMapping("@FK_User", "", FK_User),
                            new ParameterMapping("@TimeStamp", "TimeStamp")
                        };

                        updateMappings = insertMappings;
                        deleteMappings = new[] {
                            new ParameterMapping("@PK_AllgemeineBetriebsAngaben", "PK_AllgemeineBetriebsAngaben"),
                            new ParameterMapping("@FK_User", "", FK_User),
                        };

                        using (da = CreateAdapter("eCert_AllgemeineBetriebsAngaben", insertMappings, updateMappings, deleteMappings, m_transaction))
                            da.Update(PrepareUpdateRows(dt));
                    }

                    // Nummern Table
                    if (ds.Tables["Nummern"] != null)
                    {
                        // @FK_Client is sent with the fixed value -1 for every number row, and the
                        // delete set also carries FK_STChangeType.
                        insertMappings = new[] {
                            new ParameterMapping("@PK_Nummer", "PK_Nummer"),
                            new ParameterMapping("@FK_NummerArt", "FK_NummerArt"),
                            new ParameterMapping("@FK_Person", "FK_Person"),
                            new ParameterMapping("@Vorspann", "Vorspann"),
                            new ParameterMapping("@Nummer", "Nummer"),
                            new ParameterMapping("@Del", "Del"),
                            new ParameterMapping("@FK_Mandant", "FK_Mandant"),
                            new ParameterMapping("@Datum", "Datum"),
                            new ParameterMapping("@Comment", "Comment"),
                            new ParameterMapping("@FK_STChangeType", "FK_STChangeType"),                        
                            new ParameterMapping("@FK_User", "", FK_User),
                            new ParameterMapping("@FK_Client", "", -1),
                            new ParameterMapping("@TimeStamp", "TimeStamp")
                        };

                        updateMappings = insertMappings;
                        deleteMappings = new[] {
                            new ParameterMapping("@PK_Nummer", "PK_Nummer"),                        
                            new ParameterMapping("@FK_STChangeType", "FK_STChangeType"),
                            new ParameterMapping("@FK_User", "", FK_User)
                        };

                        using (da = CreateAdapter("eCert_Nummer", insertMappings, updateMappings, deleteMappings, m_transaction))
                            da.Update(PrepareUpdateRows(ds.Tables["Nummern"]));
                    }

                    #endregion 
                }

                // Documents and their group links are written for every uploader, co-auditors
                // included. Document rows have no delete mapping, and the group step needs a
                // DocumentGruppe table.
                if (ds.Tables.Contains("Dokumente"))
                {
                    // @FK_Document takes its value from PK_Document, and both @FK_User and
                    // @FK_UserCheckin receive the uploading user.
                    insertMappings = new[] {
                        new ParameterMapping("@FK_Document", "PK_Document"),
                        new ParameterMapping("@OrderId", "", orderID),
                        new ParameterMapping("@FK_Objekt", "FK_Objekt"),
                        new ParameterMapping("@FK_Person", "FK_Person"),
                        new ParameterMapping("@Betreff", "Betreff"),
                        new ParameterMapping("@Filename", "Filename"),
                        new ParameterMapping("@Filesize", "Filesize"),
                        new ParameterMapping("@ContentType", "ContentType"),
                        new ParameterMapping("@HashCode", "HashCode"),
                        new ParameterMapping("@Systemfileart", "Systemfileart"),
                        new ParameterMapping("@FilemangerFormKey", "FilemangerFormKey"),
                        new ParameterMapping("@FK_DocumentParent", "FK_DocumentParent"),
                        new ParameterMapping("@Aenderungsdatum", "Aenderungsdatum"),
                        new ParameterMapping("@Betreffdatum", "Betreffdatum"),
                        new ParameterMapping("@EncryptedPK", "EncryptedPK"),
                        new ParameterMapping("@Ersteller", "Ersteller"),
                        new ParameterMapping("@LinkedPerson", "LinkedPerson"),
                        new ParameterMapping("@Anmerkung", "Anmerkung"),
                        new ParameterMapping("@FK_User", "", FK_User),
                        new ParameterMapping("@TimeStamp", "TimeStamp"),
                        //Checkout Information
                        new ParameterMapping("@FK_UserCheckin", "", FK_User),
                        new ParameterMapping("@DocumentWebStatus", "DocumentWebStatus"),
                        new ParameterMapping("@Dokumentpruefstatus", "Dokumentpruefstatus"),
                        new ParameterMapping("@LfdNr", "LfdNr"),
                        new ParameterMapping("@FK_DocumentHistory", "FK_DocumentHistory")
                    };

                    updateMappings = new[] {
                        new ParameterMapping("@FK_Document", "PK_Document"),
                        new ParameterMapping("@OrderId", "", orderID),
                        new ParameterMapping("@FK_Objekt", "FK_Objekt"),
                        new ParameterMapping("@FK_Person", "FK_Person"),
                        new ParameterMapping("@Betreff", "Betreff"),
                        new ParameterMapping("@Filename", "Filename"),
                        new ParameterMapping("@Filesize", "Filesize"),
                        new ParameterMapping("@ContentType", "ContentType"),
                        new ParameterMapping("@HashCode", "HashCode"),
                        new ParameterMapping("@Systemfileart", "Systemfileart"),
                        new ParameterMapping("@FilemangerFormKey", "FilemangerFormKey"),
                        new ParameterMapping("@FK_DocumentParent", "FK_DocumentParent"),
                        new ParameterMapping("@Aenderungsdatum", "Aenderungsdatum"),
                        new ParameterMapping("@Betreffdatum", "Betreffdatum"),
                        new ParameterMapping("@EncryptedPK", "EncryptedPK"),
                        new ParameterMapping("@Ersteller", "Ersteller"),
                        new ParameterMapping("@LinkedPerson", "LinkedPerson"),
                        new ParameterMapping("@Anmerkung", "Anmerkung"),
                        new ParameterMapping("@FK_User", "", FK_User),
                        new ParameterMapping("@TimeStamp", "TimeStamp"),
                        //Checkout Information
                        new ParameterMapping("@FK_UserCheckin", "", FK_User),
                        new ParameterMapping("@DocumentWebStatus", "DocumentWebStatus"),
                        new ParameterMapping("@Dokumentpruefstatus", "Dokumentpruefstatus"),
                        new ParameterMapping("@LfdNr", "LfdNr"),
                        new ParameterMapping("@FK_DocumentHistory", "FK_DocumentHistory")
                    };

                    deleteMappings = null;

                    // Documents are written before their group links, so the groups can refer to
                    // documents already written in this transaction.
                    using (da = CreateAdapter("eCert_OfflineDocumente", insertMappings, updateMappings, deleteMappings, m_transaction))
                        da.Update(PrepareUpdateRows(ds.Tables["Dokumente"]));

                    // Group links read their object key from FK_ObjectKey into @FK_Objekt and use
                    // one mapping set for both insert and update.
                    insertMappings = new[] {
                        new ParameterMapping("@PK_DocumentGruppe", "PK_DocumentGruppe"),
                        new ParameterMapping("@OrderId", "", orderID),
                        new ParameterMapping("@FK_Document", "FK_Document"),
                        new ParameterMapping("@FK_Objekt", "FK_ObjektKey"),
                        new ParameterMapping("@EditDuringWorkflow", "EditDuringWorkflow"),
                        new ParameterMapping("@Link", "Link"),
                        new ParameterMapping("@Source", "Source"),
                        new ParameterMapping("@FK_UserCheckin", "", FK_User)
                    };
                    updateMappings = insertMappings;
                    deleteMappings = null;

                    using (da = CreateAdapter("eCert_OfflineDocumentGruppe", insertMappings, updateMappings, deleteMappings, m_transaction))
                        da.Update(PrepareUpdateRows(ds.Tables["DocumentGruppe"]));
                }

                // FacilityZuPersonZuKZA Table
                if (ds.Tables.Contains("FacilityZuPersonZuKZA"))
                {
                    // Only the update command carries parameters here; the insert and delete
                    // commands get none.
                    insertMappings = new ParameterMapping[] {
                        
                    };
                    updateMappings = new[] {
                        new ParameterMapping("@PK_FacilityZuPersonZuKZA", "PK_FacilityZuPersonZuKZA"),
                        new ParameterMapping("@FK_KonZertSammelauftrag", "", orderID),
                        new ParameterMapping("@FK_FacilityZuPerson", "FK_FacilityZuPerson"),
                        new ParameterMapping("@Vorschlag", "Vorschlag"),
                        new ParameterMapping("@Kontrolliert", "Kontrolliert"),
                        new ParameterMapping("@UpdateFacilityFristenManagement", "UpdateFacilityFristenManagement"),
                        new ParameterMapping("@Timestamp", "Timestamp"),
                        new ParameterMapping("@FK_User", "", FK_User)
                    };
                    deleteMappings = new ParameterMapping[] {
                        
                    };

                    using (da = CreateAdapter("eCert_FacilityZuPersonZuKZA",
                        insertMappings, updateMappings, deleteMappings, m_transaction))
                    {
                        DataRow[] rows = ds.Tables["Notizen"].Select("IsEditable = true");
                        foreach (var row in rows)
                        {
                            int state = row.FieldI<int>(DatabaseInspectionOrderLoader._RowStateColName, 0);
                            if (state == (int)EnumRowState.Unchanged)
                                row[DatabaseInspectionOrderLoader._RowStateColName] = (int)EnumRowState.Modified;
                        }

                        da.Update(PrepareUpdateRows(ds.Tables["FacilityZuPersonZuKZA"]));
                    }
                }

                #region AZ
                // AZKontrolleAZ Table
                if (ds.Tables.Contains("AZKontrolleAZ"))
                {
                    // Time entries: insert and update use the same parameter list, with
                    // @FK_Mandant fixed at -1.
                    updateMappings = new[] {
                        new ParameterMapping("@PK_AZ", "PK_AZ"),
                        new ParameterMapping("@FK_AuftragZuArbeitspaket", "FK_AuftragZuArbeitspaket"),
                        new ParameterMapping("@FK_AuftragZuTaetigkeit", "FK_AuftragZuTaetigkeit"),
                        new ParameterMapping("@FK_ArbeitspaketZuTaetigkeit", "FK_ArbeitspaketZuTaetigkeit"),
                        new ParameterMapping("@FK_PersonMa", "FK_PersonMa"),
                        new ParameterMapping("@FK_Auftrag", "FK_Auftrag"),
                        new ParameterMapping("@Datum", "Datum"),
                        new ParameterMapping("@ZeitVon", "ZeitVon"),
                        new ParameterMapping("@ZeitBis", "ZeitBis"),
                        new ParameterMapping("@ZeitH", "ZeitH"),
                        new ParameterMapping("@ZeitMin", "ZeitMin"),
                        new ParameterMapping("@ZeitHVer", "ZeitHVer"),
                        new ParameterMapping("@ZeitMinVer", "ZeitMinVer"),
                        new ParameterMapping("@Km", "Km"),
                        new ParameterMapping("@Beschreibung", "Beschreibung"),
                        new ParameterMapping("@SpesenKO", "SpesenKO"),
                        new ParameterMapping("@SpesenZE", "SpesenZE"),
                        new ParameterMapping("@Neu", "Neu"),
                        new ParameterMapping("@FK_Mandant", "", -1),
                        new ParameterMapping("@FK_User", "", FK_User),
                    };

                    insertMappings = new[] {
                        new ParameterMapping("@PK_AZ", "PK_AZ"),
                        new ParameterMapping("@FK_AuftragZuArbeitspaket", "FK_AuftragZuArbeitspaket"),
                        new ParameterMapping("@FK_AuftragZuTaetigkeit", "FK_AuftragZuTaetigkeit"),
                        new ParameterMapping("@FK_ArbeitspaketZuTaetigkeit", "FK_ArbeitspaketZuTaetigkeit"),
                        new ParameterMapping("@FK_PersonMa", "FK_PersonMa"),
                        new ParameterMapping("@FK_Auftrag", "FK_Auftrag"),
                        new ParameterMapping("@Datum", "Datum"),
                        new ParameterMapping("@ZeitVon", "ZeitVon"),
                        new ParameterMapping("@ZeitBis", "ZeitBis"),
                        new ParameterMapping("@ZeitH", "ZeitH"),
                        new ParameterMapping("@ZeitMin", "ZeitMin"),
                        new ParameterMapping("@ZeitHVer", "ZeitHVer"),
                        new ParameterMapping("@ZeitMinVer", "ZeitMinVer"),
                        new ParameterMapping("@Km", "Km"),
                        new ParameterMapping("@Beschreibung", "Beschreibung"),
                        new ParameterMapping("@SpesenKO", "SpesenKO"),
                        new ParameterMapping("@SpesenZE", "SpesenZE"),
                        new ParameterMapping("@Neu", "Neu"),
                        new ParameterMapping("@FK_Mandant", "", -1),
                        new ParameterMapping("@FK_User", "", FK_User),
                    };

                    deleteMappings = new[] {
                        new ParameterMapping("@PK_AZ", "PK_AZ"),
                        new ParameterMapping("@FK_User", "", FK_User)
                    };

                    using (da = CreateAdapter("eCert_AZKontrolleAZ", insertMappings, updateMappings, deleteMappings, m_transaction))
                        da.Update(PrepareUpdateRows(ds.Tables["AZKontrolleAZ"]));
                }

                // AZKontrolleSpesen Table
                if (ds.Tables.Contains("AZKontrolleSpesen"))
                {
                    // Expense rows always send EN-GB as @Sprache, independent of the order
                    // language, and the delete set sends the full row as well as the key.
                    insertMappings = new[] {
                        new ParameterMapping("@PK_AZZuSpesenart", "PK_AZZuSpesenart"),
                        new ParameterMapping("@ID_AZZuSpesenart", "ID_AZZuSpesenart"),
                        new ParameterMapping("@FK_AZ", "FK_AZ"),
                        new ParameterMapping("@FK_Person", "FK_Person"),
                        new ParameterMapping("@FK_Auftrag", "FK_Auftrag"),
                        new ParameterMapping("@FK_Spesenart", "FK_Spesenart"),
                        new ParameterMapping("@PreisProEinheit", "PreisProEinheit"),
                        new ParameterMapping("@Einheiten", "Einheiten"),
                        new ParameterMapping("@Anmerkung", "Anmerkung"),
                        new ParameterMapping("@TimeStamp", "TimeStamp"),
                        new ParameterMapping("@FK_User", "", FK_User),
                        new ParameterMapping("@EinheitenVer", "EinheitenVer"),
                        new ParameterMapping("@PreisProEinheitVer", "PreisProEinheitVer"),
                        new ParameterMapping("@FK_Waehrung", "FK_Waehrung"),
                        new ParameterMapping("@TransitionRate", "TransitionRate"),
                        new ParameterMapping("@TotalCurrency", "TotalCurrency"),
                        new ParameterMapping("@ClusteredAudit", "ClusteredAudit"),
                        new ParameterMapping("@ClusteredAoNumbers", "ClusteredAoNumbers"),
                        new ParameterMapping("@Percentage", "Percentage"),
                        new ParameterMapping("@Total", "Total"),
                        new ParameterMapping("@FilesExists", "FilesExists"),
                        new ParameterMapping("@Modus", "Modus"),
                        new ParameterMapping("@Sprache", "", "EN-GB"),
                        new ParameterMapping("@ModusDaten", "ModusDaten"),
                        new ParameterMapping("@FK_ExpensesLevel", "FK_ExpensesLevel"),
                        new ParameterMapping("@FK_PaymentMethod", "FK_PaymentMethod")
                    };

                    updateMappings = new[] {
                        new ParameterMapping("@PK_AZZuSpesenart", "PK_AZZuSpesenart"),
                        new ParameterMapping("@ID_AZZuSpesenart", "ID_AZZuSpesenart"),
                        new ParameterMapping("@FK_AZ", "FK_AZ"),
                        new ParameterMapping("@FK_Person", "FK_Person"),
                        new ParameterMapping("@FK_Auftrag", "FK_Auftrag"),
                        new ParameterMapping("@FK_Spesenart", "FK_Spesenart"),
                        new ParameterMapping("@PreisProEinheit", "PreisProEinheit"),
                        new ParameterMapping("@Einheiten", "Einheiten"),
                        new ParameterMapping("@Anmerkung", "Anmerkung"),
                        new ParameterMapping("@TimeStamp", "TimeStamp"),
                        new ParameterMapping("@FK_User", "", FK_User),
                        new ParameterMapping("@EinheitenVer", "EinheitenVer"),
                        new ParameterMapping("@PreisProEinheitVer", "PreisProEinheitVer"),
                        new ParameterMapping("@FK_Waehrung", "FK_Waehrung"),
                        new ParameterMapping("@TransitionRate", "TransitionRate"),
                        new ParameterMapping("@TotalCurrency", "TotalCurrency"),
                        new ParameterMapping("@ClusteredAudit", "ClusteredAudit"),
                        new ParameterMapping("@ClusteredAoNumbers", "ClusteredAoNumbers"),
                        new ParameterMapping("@Percentage", "Percentage"),
                        new ParameterMapping("@Total", "Total"),
                        new ParameterMapping("@FilesExists", "FilesExists"),
                        new ParameterMapping("@Modus", "Modus"),
                        new ParameterMapping("@Sprache", "", "EN-GB"),
                        new ParameterMapping("@ModusDaten", "ModusDaten"),
                        new ParameterMapping("@FK_ExpensesLevel", "FK_ExpensesLevel"),
                         new ParameterMapping("@FK_PaymentMethod", "FK_PaymentMethod")
                    };

                    deleteMappings = new[] {
                        new ParameterMapping("@PK_AZZuSpesenart", "PK_AZZuSpesenart"),
                        new ParameterMapping("@ID_AZZuSpesenart", "ID_AZZuSpesenart"),
                        new ParameterMapping("@FK_AZ", "FK_AZ"),
                        new ParameterMapping("@FK_Person", "FK_Person"),
                        new ParameterMapping("@FK_Auftrag", "FK_Auftrag"),
                        new ParameterMapping("@FK_Spesenart", "FK_Spesenart"),
                        new ParameterMapping("@PreisProEinheit", "PreisProEinheit"),
                        new ParameterMapping("@Einheiten", "Einheiten"),
                        new ParameterMapping("@Anmerkung", "Anmerkung"),
                        new ParameterMapping("@EinheitenVer", "EinheitenVer"),
                        new ParameterMapping("@PreisProEinheitVer", "PreisProEinheitVer"),
                        new ParameterMapping("@FK_Waehrung", "FK_Waehrung"),
                        new ParameterMapping("@TransitionRate", "TransitionRate"),
                        new ParameterMapping("@TotalCurrency", "TotalCurrency"),
                        new ParameterMapping("@ClusteredAudit", "ClusteredAudit"),
                        new ParameterMapping("@ClusteredAoNumbers", "ClusteredAoNumbers"),
                        new ParameterMapping("@Percentage", "Percentage"),
                        new ParameterMapping("@Total", "Total"),
                        new ParameterMapping("@FilesExists", "FilesExists"),
                        new ParameterMapping("@Modus", "Modus"),
                        new ParameterMapping("@Sprache", "", "EN-GB"),
                        new ParameterMapping("@ModusDaten", "ModusDaten"),
                        new ParameterMapping("@FK_ExpensesLevel", "FK_ExpensesLevel"),
                        new ParameterMapping("@FK_PaymentMethod", "FK_PaymentMethod"),
                        new ParameterMapping("@TimeStamp", "TimeStamp"),
                        new ParameterMapping("@FK_User", "", FK_User)
                    };

                    using (da = CreateAdapter("eCert_AZKontrolleSpesen", insertMappings, updateMappings, deleteMappings, m_transaction))
                        da.Update(PrepareUpdateRows(ds.Tables["AZKontrolleSpesen"]));
                }


                #endregion

                //KontrolleScoringTargetScore
                if (ds.Tables.Contains("KontrolleScoringTargetScore"))
                {
                    // Target scores per checklist point are written for every uploader whenever
                    // the table is present.
                    insertMappings = new[] {
                        new ParameterMapping("@PK_KontrolleScoringTargetScore", "PK_KontrolleScoringTargetScore"),
                        new ParameterMapping("@FK_Kontrolle", "FK_Kontrolle"),
                        new ParameterMapping("@FK_KontrolleCheckliste", "FK_KontrolleCheckliste"),
                        new ParameterMapping("@FK_KOTargetChecklisteZuAbweichung", "FK_KOTargetChecklisteZuAbweichung"),
                        new ParameterMapping("@FK_KOTargetChecklisteZuAbweichungMassnahme", "FK_KOTargetChecklisteZuAbweichungMassnahme"),
                        new ParameterMapping("@FK_KOTargetChecklisteZuKontrollergebnis", "FK_KOTargetChecklisteZuKontrollergebnis"),
                        new ParameterMapping("@CommentCertificationOfficer", "CommentCertificationOfficer"),
                        new ParameterMapping("@TimeStamp","TimeStamp"),
                        new ParameterMapping("@FK_User", "", FK_User)

                    };

                    updateMappings = new[] {
                        new ParameterMapping("@PK_KontrolleScoringTargetScore", "PK_KontrolleScoringTargetScore"),
                        new ParameterMapping("@FK_Kontrolle", "FK_Kontrolle"),
                        new ParameterMapping("@FK_KontrolleCheckliste", "FK_KontrolleCheckliste"),
                        new ParameterMapping("@FK_KOTargetChecklisteZuAbweichung", "FK_KOTargetChecklisteZuAbweichung"),
                        new ParameterMapping("@FK_KOTargetChecklisteZuAbweichungMassnahme", "FK_KOTargetChecklisteZuAbweichungMassnahme"),
                        new ParameterMapping("@FK_KOTargetChecklisteZuKontrollergebnis", "FK_KOTargetChecklisteZuKontrollergebnis"),
                        new ParameterMapping("@CommentCertificationOfficer", "CommentCertificationOfficer"),
                        new ParameterMapping("@TimeStamp","TimeStamp"),
                        new ParameterMapping("@FK_User", "", FK_User)
                    };

                    deleteMappings = new[] {
                        new ParameterMapping("@PK_KontrolleScoringTargetScore", "PK_KontrolleScoringTargetScore"),                                                
                        new ParameterMapping("@FK_User", "", FK_User)
                    };

                    using (da = CreateAdapter("eCert_KontrolleScoringTargetScore", insertMappings, updateMappings, deleteMappings, m_transaction))
                        da.Update(PrepareUpdateRows(ds.Tables["KontrolleScoringTargetScore"]));
                }

                // Only a final, complete check-in finishes the document upload:
                // isIntermediateCheckin false with isComplete true runs this step, and every other
                // combination skips it. It runs before the commit, on the same open connection and
                // transaction, and any error it returns is thrown here so that the whole upload
                // rolls back.
                if (!isIntermediateCheckin && isComplete)
                {
                    var endResult = UploadDocumentsEndSetOnline(orderID, FK_User);
                    if (endResult.Error != null)
                        throw endResult.Error;
                }


                m_transaction.Commit();
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Error = ex;
                // Clearing m_transaction after the rollback leaves no finished transaction in the
                // field for the next command that reads it.
                if (m_transaction != null)
                    m_transaction.Rollback();

                m_transaction = null;
                throw;
            }
            finally
            {
                // Closing is conditional because the failure may have happened before Open
                // succeeded.
                if (m_connection.State == ConnectionState.Open)
                    m_connection.Close();
            }

            return result;
        }

        /// <summary>
        /// Finds one user's checkout record for one order and returns its key. Both keys are sent
        /// in string form. Fill opens and closes the connection, so this runs before UploadOrder
        /// opens it.
        /// </summary>
        private Guid GetPkKonzertSammelauftragCheckout(Guid pkKonZertSammelauftrag, Guid fkUser)
        {
            DataTable result = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter();

            SqlCommand com = m_connection.CreateCommand();
            com.CommandText = "eCert_KonZertSammelauftragCheckout_GetPk@Sel";
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@FK_KonZertSammelauftrag", pkKonZertSammelauftrag.ToString());
            com.Parameters.AddWithValue("@FK_UserCheckout", fkUser.ToString()); 
            da.SelectCommand = com;

            da.Fill(result);

            // An empty Guid is passed to FieldWithCheck as the fallback for row 0.
            return result.FieldWithCheck("PK_KonZertSammelauftragCheckout", 0, new Guid());
        }

        public override PrintReportResult PrintOnlineReport(PrintReportParameters parameters)
        {
            throw new NotImplementedException();
        }

        private void ApplyInspectionServiceFilter(DataTable dt, Guid FK_KZA)
        {
            DataSet ds = new DataSet();
            SqlDataAdapter da = new SqlDataAdapter();

            SqlCommand com = m_connection.CreateCommand();
            com.CommandText = "eCert_PrintDocumenteFilterKZA@Sel";
            com.CommandType = CommandType.StoredProcedure;
            // The order key passed in is the only per-call input of the filter.
            com.Parameters.AddWithValue("@FK_KZA", FK_KZA);
            com.Parameters.AddWithValue("@Art", "K");
            da.SelectCommand = com;

            String[] tables = new String[] { "Documente" };

            Int32 i = 0;
            foreach (String t in tables)
            {
                if (i == 0)
                    da.TableMappings.Add("Table", t);
                else
                    da.TableMappings.Add("Table" + i.ToString(), t);
                i++;
            }

            try
            {
                da.Fill(ds);
            }
            catch
            {
                throw;
            }
            finally
            {
                m_connection.Close();
            }

            DataTable doc = ds.Tables[0];

            // An empty filter result leaves every report in place instead of deleting all of them.
            if (doc.Rows.Count > 0)
            {
                // Select() returns an array snapshot, so deleting rows inside the loop does not
                // disturb the iteration.
                foreach (DataRow row in dt.Select())
                {
                    var drows = doc.Select(string.Format("FK_Document = '{0}'", row["PK_Document"]));
                    if (!drows.Any())
                        row.Delete();
                }
            }
        }

        public override DataSet GetOnlineReports(Guid FK_KZA,Guid FK_User, string language)
        {
            DataSet result = new DataSet();
            SqlDataAdapter da = new SqlDataAdapter();

            SqlCommand com = m_connection.CreateCommand();
            com.CommandText = "eCert_PrintDocumente@Sel";
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@FilemanagerFormsString", "33");
            com.Parameters.AddWithValue("@FK_ClientSel", -1);
            com.Parameters.AddWithValue("@Sprache", language);
            com.Parameters.AddWithValue("@FK_Client", -1);
            com.Parameters.AddWithValue("@FK_User", FK_User);
            da.SelectCommand = com;

            String[] tables = new String[] { "Reports" };

            Int32 i = 0;
            foreach (String t in tables)
            {
                if (i == 0)
                    da.TableMappings.Add("Table", t);
                else
                    da.TableMappings.Add("Table" + i.ToString(), t);
                i++;
            }

            try
            {
                da.Fill(result);
            }
            catch
            {
                throw;
            }
            finally
            {
                m_connection.Close();
            }

            // The filter runs after the finally has closed the connection; its own Fill opens and
            // closes it again.
            ApplyInspectionServiceFilter(result.Tables[0], FK_KZA);
            
            return result;
        }

        private void BulkUpdate(DataTable daten, String Type, SqlTransaction transaction)
        {
            String mainProcedure = null;
            String tablename;
            String Bulk_Tablename;
            // One key per call; every staged row carries it, so the bulk procedure can pick out
            // exactly this batch from the staging table.
            Guid driverUpdateID = Guid.NewGuid();


            // Define Name of the mainstored procedure
            mainProcedure = "eCert_" + Type;

            // Define Name of the bulk table
            tablename = Type;
            Bulk_Tablename = tablename + "_Bulk";


            // Retreive a Table with Nullable Columns Structure
            var c = new SqlCommand(string.Format("Select top 0 * from {0}", Bulk_Tablename), m_connection);
            c.Transaction = transaction;
            SqlDataReader reader = c.ExecuteReader();
            using (DataTable tableBuffer = new DataTable(Bulk_Tablename))
            {
                tableBuffer.Load(reader);

                // Added and modified rows are collected here. Deleted rows are read separately
                // below, because their values exist only in the original row version.
                DataRow[] intoUpdate = daten.Select("", "", DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.ModifiedOriginal);

                // Copy all Data into the Table to use it in a bulk insert
                tableBuffer.BeginLoadData();

                // Only columns present in both the staging table and the local table are copied.
                // Staging columns such as UpdateID or RowState have no local counterpart and are
                // filled separately, and a local column missing from the staging table is never
                // sent.
                List<String> cols = new List<string>();
                for (Int32 i = 0; i < tableBuffer.Columns.Count; i++)
                {
                    var cName = tableBuffer.Columns[i].ColumnName;

                    if (daten.Columns.Contains(cName))
                        cols.Add(cName);
                    
                }
                // The staging table decides whether a batch key and a row-state code are written
                // at all.
                Boolean updateIDInserted = tableBuffer.Columns.Contains("UpdateID");
                Boolean rowstateInserted = tableBuffer.Columns.Contains("RowState");

                for (Int32 i = 0; i < intoUpdate.Length; i++)
                {
                    DataRow newRow = tableBuffer.NewRow();

                    // add all unique identifiers (e.g. PK's)
                    if (updateIDInserted) newRow["UpdateID"] = driverUpdateID;

                    for (Int32 ii = 0; ii < cols.Count; ii++)
                        newRow[cols[ii]] = intoUpdate[i][cols[ii]];

                    // RowState codes are written only if the staging table has that column.
                    if (rowstateInserted)
                    {
                        if (intoUpdate[i].RowState == DataRowState.Modified)
                            newRow["RowState"] = 1; //Modified
                        else 
                            newRow["RowState"] = 0; //Added
                    }

                    tableBuffer.Rows.Add(newRow);
                }

                // Without a RowState column, deleted rows are not staged at all, because the
                // server could not tell them apart from updates.
                if (rowstateInserted)
                {
                    DataRow[] deleted = daten.Select("", "", DataViewRowState.Deleted);
                    for (Int32 i = 0; i < deleted.Length; i++)
                    {
                        DataRow newRow = tableBuffer.NewRow();

                        // add all unique identifiers (e.g. PK's)
                        if (updateIDInserted) newRow["UpdateID"] = driverUpdateID;

                        for (Int32 ii = 0; ii < cols.Count; ii++)
                            newRow[cols[ii]] = deleted[i][cols[ii], DataRowVersion.Original];

                        if (rowstateInserted)
                            newRow["RowState"] = 2; //Deleted

                        tableBuffer.Rows.Add(newRow);
                    }
                }
                    
                tableBuffer.EndLoadData();
                // Accept lokal Changes
                tableBuffer.AcceptChanges();
                // AcceptChanges on daten also removes rows marked deleted, which is why their
                // original values had to be staged before this point. Afterwards the local rows
                // read as Unchanged.
                daten.AcceptChanges(); 
                // With nothing staged, the method returns before writing to the server; only the
                // schema query has run.
                if (tableBuffer.Rows.Count == 0)
                    return;


                // Insert all Data
                using (SqlBulkCopy bulk = new SqlBulkCopy(m_connection, SqlBulkCopyOptions.Default, transaction))
                {
                    // With no column mappings, SqlBulkCopy maps columns by position, and
                    // tableBuffer has the staging table's own layout, so the positions match.
                    bulk.DestinationTableName = Bulk_Tablename;
                    bulk.WriteToServer(tableBuffer);
                }


                // Update Main Table
                SqlDataAdapter da = new SqlDataAdapter();
                SqlCommand updCommand = new SqlCommand();
                da.SelectCommand = updCommand;
                updCommand.Transaction = transaction;
                updCommand.Connection = m_connection;
                updCommand.CommandType = CommandType.StoredProcedure;
                // Parameters are derived from the procedure, so it must declare @UpdateID,
                // @FK_User and @SecondCall; if one is missing, the indexer below throws.
                updCommand.CommandText = mainProcedure + "@BulkUpd";
                SqlCommandBuilder.DeriveParameters(updCommand);
                // This call uses a command timeout of 2000 seconds, independent of the download
                // setting.
                updCommand.CommandTimeout = 2000;
                updCommand.Parameters["@UpdateID"].Value = driverUpdateID;
                updCommand.Parameters["@FK_User"].Value = this.LoginResult.FK_User;
                updCommand.Parameters["@SecondCall"].Value = false;

                // in case of primary key overwrite
                var tableRetrieved = new DataTable();
                using (SqlDataReader readerRetrieve = updCommand.ExecuteReader())
                {
                    tableRetrieved.Load(readerRetrieve);
                }

                // Values are merged back only when the local table has a primary key, the
                // procedure returned rows, and the result has more columns than key columns. For
                // example, a result with PK_X and ID_X against a key of PK_X alone qualifies.
                // Every key column must appear in the result; otherwise nothing is merged.
                if (daten.PrimaryKey.Length > 0 && tableRetrieved.Rows.Count > 0 && tableRetrieved.Columns.Count > daten.PrimaryKey.Length)
                {
                    List<string> pkColumns = new List<string>();
                    List<string> colsToSetValues = new List<string>();
                    bool allPkFound = true;
                    for (int i = 0; i < daten.PrimaryKey.Length; i++)
                    {
                        if (tableRetrieved.Columns.Contains(daten.PrimaryKey[i].ColumnName))
                            pkColumns.Add(daten.PrimaryKey[i].ColumnName);
                        else
                        {
                            allPkFound = false;
                            break;
                        }
                    }

                    if (allPkFound)
                    {                        
                        for (int i = 0; i < tableRetrieved.Columns.Count; i++)
                        {
                            var colName = tableRetrieved.Columns[i].ColumnName;
                            // Collects every result column that also exists locally and is not
                            // part of the key; result columns the local table lacks are ignored.
                            if (daten.Columns.Contains(colName) && !pkColumns.Contains(colName))
                                colsToSetValues.Add(colName);
                        }                        

                        if (colsToSetValues.Count > 0)
                        {                            
                            var objectValues = new Object[pkColumns.Count];
                            
                            foreach (DataRow drRetrieved in tableRetrieved.Rows)
                            {
                                for (int i = 0; i < pkColumns.Count; i++)
                                    objectValues[i] = drRetrieved[pkColumns[i]];
                                
                                // Rows are found by their full key; a result row with no local
                                // match is skipped. For example, a result row with PK_X = K and
                                // ID_X = 7 finds local row K and sets its ID_X to 7.
                                var drLocalTable = daten.Rows.Find(objectValues);
                                if (drLocalTable != null && drLocalTable.RowState != DataRowState.Deleted)
                                {
                                    // Assigning these values marks the local row Modified again
                                    // after the AcceptChanges above.
                                    for (int i = 0; i < colsToSetValues.Count; i++)
                                    {
                                        string columnName = colsToSetValues[i];                                        
                                        Object valueRetrieved = drRetrieved[columnName];

                                        if (drLocalTable[columnName] != valueRetrieved)
                                            drLocalTable[columnName] = valueRetrieved;
                                    }
                                }
                                
                            }
                        }
                    }
                }


            } // end using(DataTable

        }


        /// <summary>
        /// Turns the client's __RowStatus into the DataRowState that SqlDataAdapter.Update acts on:
        /// Added becomes an insert, Modified an update and Deleted a delete. SetAdded and
        /// SetModified work only on rows that are still Unchanged, which is why UploadOrder calls
        /// AcceptChanges first; a row already Added or Modified keeps its state. Any other status,
        /// Unchanged for example, leaves the row alone, so it is not sent. The filter limits which
        /// rows are considered, and an empty filter means all rows.
        /// </summary>
        private DataTable PrepareUpdateRows(DataTable table, String filter = "")
        {
            // I need to prepare the updatecolumn, because this were not set when a new row was added.
            foreach (DataRow dr in table.Select(filter))
            {
                // Select returns an array, so calling Delete inside the loop does not break the
                // iteration. The cast needs an integer in the status column; a DBNull status
                // throws InvalidCastException.
                if ((Int32)dr[_RowStateColName] == (int)EnumRowState.Added && dr.RowState == DataRowState.Unchanged)
                    dr.SetAdded();
                else if ((Int32)dr[_RowStateColName] == (int)EnumRowState.Modified && dr.RowState == DataRowState.Unchanged)
                    dr.SetModified();
                else if ((Int32)dr[_RowStateColName] == (int)EnumRowState.Deleted)
                    dr.Delete();
            }

            return table;
        }

        /// <summary>
        /// Same translation as PrepareUpdateRows, with two differences for deadline rows: an Added
        /// status becomes an update when FK_ID is already set, and an Unknown status is treated as
        /// Modified. For example, status Added with a null FK_ID is inserted, status Added with
        /// FK_ID filled is updated, and status Unknown is updated.
        /// </summary>
        private DataTable PrepareFristUpdateRows(DataTable table)
        {
            // I need to prepare the updatecolumn, because this were not set when a new row was added.
            foreach (DataRow dr in table.Rows)
            {
                // This loop runs over table.Rows directly. After UploadOrder's AcceptChanges, a
                // Deleted status hits a row that is Unchanged, and Delete only marks such a row,
                // so it stays in the collection.
                if ((Int32)dr[_RowStateColName] == (int)EnumRowState.Added && dr.RowState == DataRowState.Unchanged)
                {
                    if(dr.IsNull("FK_ID"))   // only new inserts have no FK_ID set
                        dr.SetAdded();
                    else
                        dr.SetModified();
                }
                else if ((Int32)dr[_RowStateColName] == (int)EnumRowState.Modified && dr.RowState == DataRowState.Unchanged)
                    dr.SetModified();
                else if ((Int32)dr[_RowStateColName] == (int)EnumRowState.Deleted)
                    dr.Delete();
                else if ((Int32)dr[_RowStateColName] == (int)EnumRowState.Unknown)
                    dr.SetModified();
            }

            return table;
        }

        private SqlDataAdapter CreateAdapter(String procedurePattern, SqlTransaction transaction, Guid FK_User, String Sprache)
        {
            SqlDataAdapter da = new SqlDataAdapter();

            da.InsertCommand = new SqlCommand(procedurePattern + "@Ins");
            da.InsertCommand.CommandType = CommandType.StoredProcedure;
            da.InsertCommand.Connection = m_connection;
            da.InsertCommand.Transaction = transaction;

            da.UpdateCommand = new SqlCommand(procedurePattern + "@Upd");
            da.UpdateCommand.CommandType = CommandType.StoredProcedure;
            da.UpdateCommand.Connection = m_connection;
            da.UpdateCommand.Transaction = transaction;

            da.DeleteCommand = new SqlCommand(procedurePattern + "@Del");
            da.DeleteCommand.CommandType = CommandType.StoredProcedure;
            da.DeleteCommand.Connection = m_connection;
            da.DeleteCommand.Transaction = transaction;

            SqlCommand[] coms = new SqlCommand[] { da.InsertCommand, da.UpdateCommand, da.DeleteCommand };
            foreach (SqlCommand com in coms)
            {
                // The connection is opened only for the derivation when it was closed, and closed
                // again afterwards; a connection that was open on entry stays open.
                Boolean connWasClosed = (m_connection != null && m_connection.State == ConnectionState.Closed);
                try
                {
                    if (connWasClosed)
                        m_connection.Open();

                    SqlCommandBuilder.DeriveParameters(com);
                }
                catch
                {
                    // just catching to finish the loop
                }
                finally
                {
                    if (connWasClosed && m_connection != null)
                        m_connection.Close();
                }
                // The return-value parameter is left without a source column.
                foreach (SqlParameter param in com.Parameters)
                {
                    if (param.ParameterName.ToLower() == "@fk_user")
                        param.Value = FK_User;
                    else if (param.ParameterName.ToLower() == "@sprache")
                        param.Value = Sprache;
                    else if (param.Direction != ParameterDirection.ReturnValue)
                        param.SourceColumn = param.ParameterName.Replace("@", "");
                }
            }

            return da;
        }

        private SqlDataAdapter CreateAdapter(String procedurePattern, IEnumerable<ParameterMapping> insertMappings, IEnumerable<ParameterMapping> updateMappings, IEnumerable<ParameterMapping> deleteMappings, SqlTransaction transaction, Guid fkUser = new Guid())
        {
            SqlDataAdapter da = new SqlDataAdapter();

            da.InsertCommand = new SqlCommand(procedurePattern + "@Ins");
            da.InsertCommand.CommandType = CommandType.StoredProcedure;
            da.InsertCommand.Connection = m_connection;
            da.InsertCommand.Transaction = transaction;

            da.UpdateCommand = new SqlCommand(procedurePattern + "@Upd");
            da.UpdateCommand.CommandType = CommandType.StoredProcedure;
            da.UpdateCommand.Connection = m_connection;
            da.UpdateCommand.Transaction = transaction;

            da.DeleteCommand = new SqlCommand(procedurePattern + "@Del");
            da.DeleteCommand.CommandType = CommandType.StoredProcedure;
            da.DeleteCommand.Connection = m_connection;
            da.DeleteCommand.Transaction = transaction;

            // The three lists are handled independently, so the same mapping instances may appear
            // in more than one command when a caller passes one list twice.
            if (insertMappings != null)
            {
                foreach (ParameterMapping pm in insertMappings)
                {
                    SqlParameter param = new SqlParameter();
                    param.ParameterName = pm.Parameter;
                    param.SourceColumn = pm.Column;
                    param.Value = pm.Value;
                    // Size 0, the default for mappings built without a size, lets SqlClient infer
                    // the size from the value.
                    param.Size = pm.Size;
                    param.Direction = pm.Output ? ParameterDirection.InputOutput : ParameterDirection.Input;
                    da.InsertCommand.Parameters.Add(param);
                }
            }

            if (updateMappings != null)
            {
                foreach (ParameterMapping pm in updateMappings)
                {
                    SqlParameter param = new SqlParameter();
                    param.ParameterName = pm.Parameter;
                    param.SourceColumn = pm.Column;
                    param.Value = pm.Value;
                    param.Size = pm.Size;
                    param.Direction = pm.Output ? ParameterDirection.InputOutput : ParameterDirection.Input;
                    da.UpdateCommand.Parameters.Add(param);
                }
            }

            if (deleteMappings != null)
            {
                foreach (ParameterMapping pm in deleteMappings)
                {
                    SqlParameter param = new SqlParameter();
                    param.ParameterName = pm.Parameter;
                    param.SourceColumn = pm.Column;
                    param.Value = pm.Value;
                    param.Size = pm.Size;
                    param.Direction = pm.Output ? ParameterDirection.InputOutput : ParameterDirection.Input;
                    da.DeleteCommand.Parameters.Add(param);
                }
            }

            return da;
        }
        /// <summary>
        /// Describes one stored-procedure parameter for CreateAdapter: its name, the DataTable
        /// column it reads from, a fixed value used when no column is named, whether it is
        /// input-output, and a size. Value starts as DBNull.Value, so a mapping built from only a
        /// name and a column sends database null unless the row supplies a value.
        /// </summary>
        private class ParameterMapping
        {
            public ParameterMapping(String parameterName, String columnName)
            {
                this.Parameter = parameterName;
                this.Column = columnName;
                this.Value = System.DBNull.Value;
            }
            public ParameterMapping(String parameterName, String columnName, Object value) : this(parameterName, columnName)
            {
                this.Value = value;
            }
            /// <summary>
            /// Output makes the parameter input-output, so Update writes the returned value back
            /// into the mapped column.
            /// </summary>
            public ParameterMapping(String parameterName, String columnName, Object value, Boolean output)
                : this(parameterName, columnName)
            {
                this.Value = value;
                this.Output = output;
            }
            public ParameterMapping(String parameterName, String columnName, Object value, Boolean output, Int32 size)
                : this(parameterName, columnName)
            {
                this.Value = value;
                this.Output = output;
                this.Size = size;
            }

            public String Parameter { get; set; }
            public String Column { get; set; }
            public Object Value { get; set; }
            public Boolean Output { get; set; }
            public Int32 Size { get; set; }
        }

        /// <summary>
        /// Disposes the connection and clears the field; any method called afterwards dereferences
        /// a null connection.
        /// </summary>
        public override void Dispose()
        {
            if (m_connection != null)
            {
                this.m_connection.Dispose();
            }
            this.m_connection = null;
        }

        public override byte[] DownloadOperatorSummary(Guid orderId, string language)
        {
            throw new NotImplementedException();
        }
        // localization data for operator service
        public DataSet DownloadOperatorSummaryLocalizationData(string language)
        {
            // Works like DownloadLocalization with a different object list: the names are joined
            // by '|' into @ObjectFilter, the two result sets become Objects and Attributes, and
            // adding the Objects_Attributes relation throws if an attribute points at an unknown
            // object.
            DataSet ds = new DataSet();
        // attributes derived for given objects
            string objectFilter = "Person|" +
                "KonZertDienstleistungZuKunde|" +
                "KonZertAuftragStatusWorkFlow|" +
                "FacilityZuPerson|" +
                "KonZertAuftragStatusSuche|" +
                "ProbeSuche|" +
                "AnalyseAuftragZuProbe|" +
                "Zertifizierung|" +
                "TiergruppeSchnelleingabe|" +
                "FelderKulturenFeldstuecke|" +
                "FelderKulturenFeldStueckZuKDL|" +
                "FelderKulturenFelderSchnellEingabe|" +
                "OperatorSummary|" +
                "AnalyseAuftragZuAnalysisServiceResult";


            SqlDataAdapter da = new SqlDataAdapter();

            SqlCommand com = m_connection.CreateCommand();
            com.CommandText = "eCert_Offline_GetLocalizationData@Sel";
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Sprache", language);
            com.Parameters.AddWithValue("@ObjectFilter", objectFilter);
            com.Parameters.AddWithValue("@FK_User", this.LoginResult.FK_User);
            da.SelectCommand = com;
            da.TableMappings.Add("Table", "Objects");
            da.TableMappings.Add("Table1", "Attributes");
            da.Fill(ds);

            foreach (DataRow dr in ds.Tables["Attributes"].Rows)
            {
                DataRow[] rows = ds.Tables["Objects"].Select("PK_Objekt = " + dr["FK_Objekt"].ToString());
                if (rows.Length == 0)
                    continue;
            }

            ds.Relations.Add("Objects_Attributes", ds.Tables["Objects"].Columns["PK_Objekt"], ds.Tables["Attributes"].Columns["FK_Objekt"]);

            return ds;
        }

        /// <summary>
        /// Reads the operator summary of one order into seven named tables, in the order of the
        /// procedure's result sets.
        /// </summary>
        public DataSet DownloadOperatorSummaryData(Guid orderId, string language)
        {
            DataSet result = new DataSet();
            SqlDataAdapter da = new SqlDataAdapter();

            SqlCommand com = m_connection.CreateCommand();
            com.CommandText = "eCert_Offline_GetOperatorSummary";
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@PK_KOnzertSammelauftrag", orderId);
            com.Parameters.AddWithValue("@Sprache", language);
            com.Parameters.AddWithValue("@FK_User", this.LoginResult.FK_User);
            da.SelectCommand = com;

            String[] tables = new String[] 
            {
                "HomePage",
                "Links",
                "EvaluationStatus",
                "SamplingDate",
                "ProductsClassification",
                "Livestock",
                "FieldsCrops"
            };

            Int32 i = 0;
            foreach (String t in tables)
            {
                if (i == 0)
                    da.TableMappings.Add("Table", t);
                else
                    da.TableMappings.Add("Table" + i.ToString(), t);
                i++;
            }
          
            try
            {
                // Unlike most readers here, this opens the connection explicitly, so the
                // connection must be closed on entry; Fill then keeps it open until the finally
                // closes it.
                m_connection.Open();
                da.Fill(result);
            }
            catch
            {
                throw;
            }
            finally
            {
                m_connection.Close();
            }

            return result;
        }

        /// <summary>
        /// Document transfer is not available in this loader; this member and the next two throw
        /// NotImplementedException.
        /// </summary>
        public override byte[] DownloadDocument(DocumentInfo documentInfo)
        {
            throw new NotImplementedException();
        }

        public override void UploadDocument(DocumentInfo documentInfo, byte[] fileData)
        {
            throw new NotImplementedException();
        }

        public override int DocumentPartLength()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the information for one document. It first queries the search procedure and,
        /// when that returns no row, the onsite documents procedure. The first query runs in a
        /// transaction that is committed right after Fill; the fallback query then runs on the
        /// still-open connection without a transaction. DocumentInfoGenerator builds the result
        /// from whichever table was used. The connection is opened here, so it must be closed on
        /// entry, and the finally closes it.
        /// </summary>
        public override DocumentInfo GetDocumentInformation(Guid documentID, String language)
        {
            DataSet result = new DataSet();
            SqlDataAdapter da = new SqlDataAdapter();

            SqlCommand com = m_connection.CreateCommand();
            com.CommandText = "eCert_SourceSafer@Sel_Suche";
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@PK_Document", documentID);
            com.Parameters.AddWithValue("@Sprache", language);
            com.Parameters.AddWithValue("@FK_User", this.LoginResult.FK_User);
            da.SelectCommand = com;

            DataTable result1 = new DataTable("SourceSafer");
            DocumentInfo resultInfo = null;
            SqlTransaction transaction = null;

            try
            {
                m_connection.Open();

                transaction = m_connection.BeginTransaction();

                com.Transaction = transaction;

                da.Fill(result1);

                transaction.Commit();

                // A document the search does not find falls through to the onsite query; a
                // document found there never reaches it.
                if (result1.Rows.Count == 0)
                {
                    // A new command is created because the fallback calls a different procedure
                    // with its own parameters; assigning it to da.SelectCommand makes the same
                    // adapter fill result2.
                    com = m_connection.CreateCommand();
                    DataTable result2 = new DataTable("SourceSafer");
                    com.CommandText = "eCert_DocumenteOnsite@Sel";
                    com.CommandType = CommandType.StoredProcedure;
                    com.Parameters.AddWithValue("@PK_Document", documentID);
                    com.Parameters.AddWithValue("@Sprache", language);
                    com.Parameters.AddWithValue("@FK_User", this.LoginResult.FK_User);
                    da.SelectCommand = com;
                    da.Fill(result2);

                    DocumentInfoGenerator gen = new DocumentInfoGenerator();
                    resultInfo = gen.Generate(result2);
                }
                else
                {
                    DocumentInfoGenerator gen = new DocumentInfoGenerator();
                    resultInfo = gen.Generate(result1);
                }
                
            }
            catch
            {
                if (transaction != null)
                    transaction.Rollback();
                throw;
            }
            finally
            {
                m_connection.Close();
            }
            return resultInfo;
        }

        /// <summary>
        /// Saves pending custom-field data of an order before it is downloaded. A first query
        /// reports whether unsaved data exists and for which person. If it does not, the method
        /// returns at once. Otherwise it loads the person's custom-field groups for this order,
        /// passes them to CustomFieldFactory.SetCustomFieldsetResultsForSammelauftrag, and writes
        /// them back through an adapter whose parameters are derived from the procedures, with the
        /// logged-in user and the given language filled in.
        /// </summary>
        private void CheckSammelauftragAndSaveCustomFields(Guid pkKonZertSammelauftrag, string sprache)
        {
            var param = new Dictionary<string, object>();
            param["@PK_KonZertSammelauftrag"] = pkKonZertSammelauftrag;
            
            // The query result is read from row 0 only.
            DataTable dtCL = DatabaseHelper.ExecProcedure("eCert_PersonCustomFieldGroupsKzaSaveRequired@Sel", m_connection, param);
            var unsavedDataExist = dtCL.FieldWithCheck("UnsavedDataExist", 0, false);
            var pkPerson = dtCL.FieldWithCheck("FK_Person", 0, default(Guid));
            // FieldWithCheck gets false as its fallback, so a query that returns no row also ends
            // the method here.
            if (!unsavedDataExist)
                return;
            
           
            param = new Dictionary<string, object>();
            param["@PK_Person"] = pkPerson;
            param["@PK_KonZertSammelauftrag"] = pkKonZertSammelauftrag;
            param["@FK_ObjektModus"] = 0;   // must be zero for search and KonZertSammelauftrag
            param["@FK_Objekt"] = pkKonZertSammelauftrag;
            param["@FK_User"] = LoginResult.FK_User;
            param["@Sprache"] = sprache;
            DataTable dtPersonCustomFieldResultSet = DatabaseHelper.ExecProcedure("eCert_PersonCustomFieldGroups@Sel", m_connection, param, "PersonCustomFieldGroups", false);
            
            // append saved changes from webforms
            CustomFieldFactory.SetCustomFieldsetResultsForSammelauftrag(dtPersonCustomFieldResultSet, sprache, pkKonZertSammelauftrag);
            
            // Update decides per row, by RowState, whether @Ins, @Upd or @Del runs; rows that stay
            // Unchanged after the load and the merge are not written. Update opens a closed
            // connection itself and closes it again.
            using (SqlDataAdapter da = this.CreateAdapter("eCert_PersonCustomFieldGroups", m_transaction, this.LoginResult.FK_User, sprache))
            {
                da.Update(dtPersonCustomFieldResultSet);
            }
            
        }
    }

}
