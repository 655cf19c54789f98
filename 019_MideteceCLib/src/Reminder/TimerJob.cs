/*
 * Runs a mail reminder job end to end. The job's procedure supplies reminder rows, which can be
 * narrowed to a set of keys. Each row is copied into its own data set together with matching
 * template-key rows and, when the row names a business object, data loaded for that object. The
 * mail is checked for the IgnoreMail flag and a recipient, an optional shortened direct-link URL
 * is built, and the caller's delegate sends it. Error text goes to LastError and is copied back to
 * the reminder row, which is updated when the settings ask for it; progress lines are returned as
 * msg.
 */
using Midetec.eCLib.Allgemein;
using Midetec.eCLib.Allgemein.Logging;
using Midetec.Core.Data;

using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Timers;
using System.Web;

namespace Midetec.eCLib.Reminder
{
    /// <summary>
    /// Implementiert das Jobhandling von Reminder und Mails.
    /// Ist fester Bestandteil von <see cref="TimerManager"/>.
    /// </summary>
    public class TimerJob : BaseTimerJob, ITimerJob
    {
        #region private Member

        private DateTime nextTime = DateTime.MinValue;

        /// <summary>
        /// Hilfsklasse für das Service der Url-Verkürzung
        /// </summary>
        private Allgemein.UrlShortener objUrlShortener = new Allgemein.UrlShortener();
        #endregion

        #region Konstruktoren

        public TimerJob(ReminderSettingsInfo data) : base (data)
        {
        }

        #endregion


        #region Methoden

        /// <summary>
        /// Runs the full job without a key filter and discards the sent-mail count.
        /// </summary>
        public bool doJob(sendMailsDelegate sendMailRow, out string msg)
        {
            int emailSentCount = 0;
            bool success = doJob(sendMailRow, (string) null, (Guid[]) null, out msg, out emailSentCount);
            return success;
        }

        /// <summary>
        /// Reduziert die Menge der ReminderDaten in einer bestimmten Spalte auf die Werte aus keyFilter.
        /// </summary>
        /// <param name="table"></param>
        /// <param name="column"></param>
        /// <param name="keyFilter"></param>
        private void FilterReminderTable(DataTable table, string column, Guid[] keyFilter)
        {
            // Wenn keine Schlüssel angegeben sind, muss nichts getan werden.
            if (keyFilter != null && keyFilter.Length > 0)
            {
                List<Guid> filter = new List<Guid>(keyFilter);

                // Alle Zeilen, deren Schlüssel nicht in der Auswahl enthalten sind, löschen.
                foreach (DataRow row in table.Rows)
                {
                    // The key column is cast to Guid, so a DBNull or non-Guid value throws. Rows
                    // are only marked deleted here; AcceptChanges at the end removes them from the
                    // table.
                    if (!filter.Contains((Guid)row[column]))
                        row.Delete();
                }

                table.AcceptChanges();
            }            
        }

        /// <summary>
        /// Every progress line goes both to the log and to the text that doJob returns in msg.
        /// </summary>
        private void WriteLog(StringBuilder builder, string message)
        {
            builder.AppendLine(message);
            Log.Info(message);
        }

        /// <summary>
        /// Setzt die Struktur zusammen welches benötigt wird um das Vorlagen HTML-Dokument aufzubauen
        /// </summary>
        /// <param name="data"></param>
        private void OrganizeDataSet(DataSet data)
        {
            // Zusammenbau der Table-Förmigen Struktur.
            // Alle neuen Tabellen werden der Struktur angehängt.

            if (!data.Tables[0].Columns.Contains("TableIndex") && !data.Tables[0].Columns.Contains("TableName"))
            {
                // A result without a meta table is rebuilt into the expected layout: a
                // VorlagenMetaTable with one row (0, "Data") at index 0, and a copy of the
                // original first table named "Data" at index 1. Only the first original table is
                // kept in this case.
                DataSet original = data.Copy();

                data.Tables.Clear();

                DataTable tinfo = data.Tables.Add("VorlagenMetaTable");
                tinfo.Columns.Add("TableIndex", typeof(int));
                tinfo.Columns.Add("TableName", typeof(string));
                tinfo.LoadDataRow(new object[] { 0, "Data" }, true);

                DataTable dinfo = original.Tables[0].Copy();
                dinfo.TableName = "Data";

                data.Tables.Add(dinfo);
            }

            // Each meta row names the table at offset TableIndex + 1, so a row (2, "Items")
            // renames Tables[3] to "Items". The table for TableIndex 0 therefore sits at
            // Tables[1], which the callers read as the parameter table.
            foreach (DataRow r in data.Tables[0].Rows)
            {
                DataTable table = data.Tables[(int)r["TableIndex"] + 1];
                table.TableName = r["TableName"].ToString();
            }
        }

        /// <summary>
        /// Lädt das eCert-Objekt für die angegebene Zeile aus der Datenbank
        /// </summary>
        /// <param name="ts"></param>
        /// <param name="row">Spezifiziert den Datensatz und den Objekttyp</param>
        /// <returns>Datenstruktur für die Vorlagen Auswertung</returns>
        private DataSet LoadRowData(BL_TimerService ts, DataRow row)
        {
            // Parameter für die einzelne PK-Mail und des entsprechenden Events

            string mailPK = row["PK_Mail"].ToString();
            string eventPK = row["PK_NotificationEvent"].ToString();
            // The object key comes from FK_Guid, else from FK_Int, else it stays null; FK_Guid
            // wins when both are set.
            string keyPK = null;

            string objName = row["BusinessObjectName"].ToString();

            // A Sprache column in the row overrides the current user's language for the loaded
            // data.
            string language2Load = User.Sprache;
            if (row.Table.Columns.Contains("Sprache"))
                language2Load = row["Sprache"].ToString();

            // Parameter für das Zusammenstellen des Objekts auf Grundlage der Objekt-Vorgaben
            if (!row.IsNull("FK_Guid"))
                keyPK = row["FK_Guid"].ToString();
            else if (!row.IsNull("FK_Int"))
                keyPK = row["FK_Int"].ToString();

            // The procedure name is built from BusinessObjectName, so a row with object name X
            // calls eCert_X@Sel with the mail, event and key parameters.
            var retDS = ts.ExecuteProcedurDS($"eCert_{objName}@Sel", new IDataAccessLayerBase.ProzedurParameter[] { new IDataAccessLayerBase.ProzedurParameter("@PK_Mails", mailPK), new IDataAccessLayerBase.ProzedurParameter("@FK_NotificationEvents", eventPK), new IDataAccessLayerBase.ProzedurParameter("@FK_IDs", keyPK) }, language2Load);

            OrganizeDataSet(retDS);

            // Attachments are loaded only when the main table has a HasAttachments column and at
            // least one row; the column's value itself is not checked. The first table of the
            // second call is renamed Attachments and merged into the result.
            if (retDS.Tables[1].Columns.Contains("HasAttachments") &&
                retDS.Tables[1].Rows.Count > 0)
            {
                var attachData = ts.ExecuteProcedurDS($"eCert_{objName}Attachments@Sel", new IDataAccessLayerBase.ProzedurParameter[] { new IDataAccessLayerBase.ProzedurParameter("@PK_Mails", mailPK), new IDataAccessLayerBase.ProzedurParameter("@FK_NotificationEvents", eventPK), new IDataAccessLayerBase.ProzedurParameter("@FK_IDs", keyPK) }, language2Load);
                var attachInfo = attachData.Tables[0];
                attachInfo.TableName = "Attachments";
                retDS.Merge(attachInfo);
            }

            return retDS;
        }

        private DataSet CreateMailDataSet(DataRow row)
        {
            // Merging the single row into an empty data set creates a table with the row's schema
            // and a copy of the row. Changes to the mail row therefore do not touch the reminder
            // row.
            DataSet dsrow = new DataSet();
            dsrow.Merge(new DataRow[] { row });

            return dsrow;
        }

        /// <summary>
        /// Fügt einen DataRow in die Struktur eines zweiten DataRow ein
        /// </summary>
        private void MergeMailRow(DataRow rowTarget, DataRow rowSource)
        {
            // Columns missing from the target are added with the source column's type, and every
            // source value overwrites the target value of the same name.
            foreach (DataColumn dc in rowSource.Table.Columns)
            {
                if (!rowTarget.Table.Columns.Contains(dc.ColumnName))
                    rowTarget.Table.Columns.Add(dc.ColumnName, dc.DataType);

                rowTarget[dc.ColumnName] = rowSource[dc.ColumnName];
            }
        }


        /// <summary>
        /// führt den Datenbankaufruf aus, versendet die EMails und aktualisiert den Datenbank-Record
        /// </summary>
        ///<param name="column">If not <see langword="null"/>, the rows are first filtered by <b>column</b> using the <b>keyFilter</b>.</param>
        ///<param name="keyFilter">Key values to filter reminders by using the <b>column</b>. If <b>keyFilter</b> is <see langword="null"/> or
        /// empty, it is ignored.
        ///</param>
        ///<param name="totalMailsSent"></param>
        public bool doJob(sendMailsDelegate sendMailRow, string column, Guid[] keyFilter, out string msg, out int totalMailsSent)
        {
            Log.InfoFormat("Start {0}", new LogData() { {"user", User.PK_Person}, {"sprache", Data.SpracheDefault },{"kategorie", Data.Bezeichnung } }, Data.Bezeichnung);
 
            BL_TimerService ts = new BL_TimerService();

            msg = null;
            var success = true;
            totalMailsSent = 0;
            StringBuilder debugOutput = new StringBuilder();

            using (DataTable dt = ts.executeJob(Data))
            {
                // The template key rows are fetched once and shared by all reminders of this run.
                var templateData = ts.GetKeysForTextTemplate(Data);
                this.WriteLog(debugOutput, $"Procedure executed.");
               
                // A null or empty result is logged as no records received.
                if (dt == null || dt.Rows.Count == 0)
                {
                    this.WriteLog(debugOutput, $"No records received.");
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Without the Mail setting the rows are not filtered, mailed or updated; only
                    // the procedure call takes place.
                    if (Data.Mail)
                    {
                        // With a null or empty keyFilter this leaves all rows in place.
                        FilterReminderTable(dt, column, keyFilter);
                        int count = 0;
                        bool hasVorlagenKategorie = dt.Columns.Contains("FK_VorlagenKategorie");
                        var hasWebProjectUrl = dt.Columns.Contains("WebProjectUrl");

                        // The reminder table gets a LastError column before any row is copied.
                        // Every mail row then has a place to record errors, and the value can be
                        // copied back to the reminder row later.
                        if (!dt.Columns.Contains("LastError"))
                            dt.Columns.Add("LastError", typeof(string));
                        
                        foreach (DataRow rowReminder in dt.Rows)
                        {
                                var sendMail = false;
                                var updateDatabase = true;

                            count++;

                            using (var dsMail = CreateMailDataSet(rowReminder))
                            {
                                // Adds the template key rows whose FK_NotificationEvent matches
                                // this reminder's PK_NotificationEvent; the value is compared as
                                // quoted text in the filter expression.
                                dsMail.Merge(templateData.Select($"FK_NotificationEvent = '{rowReminder["PK_NotificationEvent"]}'"));

                                var dt1 = dsMail.Tables[0];

                                // The reminder's copy is the first row of the first table, and all
                                // mail fields are read from and written to this row.
                                var rowMail = dt1.Rows[0];

                                // Object data is loaded only when the table has
                                // FK_VorlagenKategorie and the row names a business object. A
                                // failure here is stored in LastError. That later stops the mail
                                // from being sent but still lets the row be updated.
                                if (hasVorlagenKategorie && string.IsNullOrEmpty(rowReminder["BusinessObjectName"].ToString()) == false)
                                {
                                    //Vorlagen objektspezifische Daten laden und merge'n
                                    try {
                                        var relatedTableSet = LoadRowData(ts, rowReminder);
                                        var tblParameters = relatedTableSet.Tables[1];
                                        if (tblParameters.Rows.Count == 0) {
                                            WriteLog(debugOutput, "Parameter data was not found in database!");
                                            rowMail["LastError"] = "Parameter data was not found in database!";
                                        } else {
                                            // The object's first parameter row is merged into the
                                            // mail row so its fields become columns of the mail,
                                            // and the whole loaded set is merged into the mail
                                            // data set as well.
                                            MergeMailRow(dt1.Rows[0], relatedTableSet.Tables[1].Rows[0]);
                                            dsMail.Merge(relatedTableSet);
                                        }
                                    } catch (Exception ex) {
                                        this.WriteLog(debugOutput, ex.Message);
                                        rowMail["LastError"] = ex.Message;
                                    }
                                }

                                // wenn das IgnoreMail-Flag gesetzt ist, wird die Mail nicht verarbeitet
                                if (rowMail.Table.Columns.Contains("IgnoreMail") && rowMail.FieldI("IgnoreMail", false) == true) {                                   
                                    this.WriteLog(debugOutput, $"Mail ignored, IgnoreMail Flag was set to true...");
                                    // Skipping the update leaves this reminder row unwritten, the
                                    // same as for a missing address below.
                                    updateDatabase = false;
                                }else  if (string.IsNullOrEmpty(rowMail["An"].ToString())) {
                                    //mail-Adresse fehlt
                                    this.WriteLog(debugOutput, $"{rowMail[0]} has no mail address");
                                    updateDatabase = false;
                                }else {
                                    //Nachricht wird versendet
                                    try {
                                        //**** UrlWithDirectKey ***************
                                        string mlastError = rowMail["LastError"].ToString();
                                        try {
                                            // A direct link is only built when no error is
                                            // recorded yet and WebProjectUrl, JwtRedirectType,
                                            // JwtRedirectKey and UrlWithDirectKey all exist as
                                            // columns.
                                            if (string.IsNullOrEmpty(mlastError) &
                                                 hasWebProjectUrl &&
                                                 rowMail.Table.Columns.Contains("JwtRedirectType") &&
                                                 rowMail.Table.Columns.Contains("JwtRedirectKey") &&
                                                 rowMail.Table.Columns.Contains("UrlWithDirectKey")
                                                 ) {

                                                int redirectType = rowMail.FieldI("JwtRedirectType", 0);
                                                Guid redirectKey = rowMail.FieldI("JwtRedirectKey", Guid.Empty);
                                                string webProjectUrl = rowMail.FieldI<string>("WebProjectUrl", null);

                                                // A type of 0 or less, an empty key or an empty URL
                                                // leaves UrlWithDirectKey untouched without
                                                // recording an error.
                                                if (string.IsNullOrEmpty(webProjectUrl) == false
                                                     && redirectType > 0
                                                     && redirectKey != Guid.Empty
                                                    ) {
                                                    //JWT Token für die URL erstellen
                                                    Core.Web.JwtWebRedirectInfo jwtRedirect = new Core.Web.JwtWebRedirectInfo((Core.Web.JwtWebRedirectInfo.RedirectionType)redirectType, redirectKey);
                                                    string jwtToken = jwtRedirect.GenerateToken();

                                                    string jwtWebUrl = webProjectUrl;
                                                    // A trailing slash is ensured, so a base ending in
                                                    // "app" becomes "app/VController.aspx?directToken="
                                                    // followed by the token before it is shortened.
                                                    if (jwtWebUrl.EndsWith("/") == false)
                                                        jwtWebUrl = jwtWebUrl + "/";

                                                    if (string.IsNullOrEmpty(jwtToken) == false) {
                                                        jwtWebUrl = jwtWebUrl + "VController.aspx?directToken=" + jwtToken;

                                                        //URLShortener-Call
                                                        var jwtShortUrl = objUrlShortener.GenerateShortUrl(jwtWebUrl, Allgemein.UrlShortener.ShortUrlSource.FromLongUrl);
                                                        rowMail.SetFieldI("UrlWithDirectKey", jwtShortUrl, false);
                                                    } else {
                                                        // An empty token is recorded as an error, which
                                                        // keeps the mail from being sent below.
                                                        mlastError = "Error UrlWithDirectKey (Token generation): " + jwtRedirect.ErrorMessage;
                                                    }

                                                }
                                            }

                                        } catch (Exception ex) {
                                            // Errors while building the link carry the full
                                            // exception text, including its stack trace.
                                            mlastError = "Error UrlWithDirectKey: " + ex.ToString();
                                        }

                                        //******** SendMail (normal) ***********
                                        if (string.IsNullOrEmpty(mlastError)) {
                                            // The delegate is called only when no error is
                                            // recorded; otherwise sendMail stays false, and the
                                            // recorded error is logged and stored below.
                                            sendMail = sendMailRow(rowMail, out mlastError);
                                        }

                                        if (sendMail)
                                        {
                                            totalMailsSent += 1;                                           
                                        }
                                        else
                                        {
                                            this.WriteLog(debugOutput, $"Failed to send mail to address {rowMail["An"].ToString()}: {mlastError}");
                                            // A failed send stores its error on the mail row; a
                                            // successful send leaves LastError as it was.
                                            rowMail["LastError"] = mlastError;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        this.WriteLog(debugOutput, $"Exception during sending mail to address {rowMail["An"].ToString()}: {ex.Message}");
                                        rowMail["LastError"] = ex.Message;
                                    }
                                 }

                                // The row is written back after both a successful and a failed
                                // send, carrying its LastError, but only when CallUpdate is set.
                                if (updateDatabase )
                                {
                                    if (Data.CallUpdate)
                                    {
                                        //damit es mit LTR_!!Reminder@Upd klapt, müssen wir den LastError-Wert aus meinem DS kopieren
                                        rowReminder["LastError"] = rowMail["LastError"];

                                        string updMsg = "";
                                        // The update goes through the data access object named by
                                        // ExecProcedure. A failure marks the whole run
                                        // unsuccessful, but processing continues with the next
                                        // row.
                                        if (!ts.updateJobRow(rowReminder, Data.ExecProcedure, out updMsg))
                                        {
                                            if (string.IsNullOrEmpty(updMsg) == false)
                                                WriteLog(debugOutput, msg == null ? updMsg : msg + " " + updMsg);
                                            success = false;
                                        }
                                    }
                                }
                            }
                        }

                        // count includes ignored rows and rows without an address, so it can
                        // exceed the number of mails sent.
                        this.WriteLog(debugOutput, $"{totalMailsSent} mails sent");
                        this.WriteLog(debugOutput, $"{count} Rows processed");
                    }
                }

                // On a normal return msg carries the gathered progress text, whatever the outcome.
                msg = debugOutput.ToString();
            }

            // success is false only when a row update failed; unsent mails do not change it.
            return success;
        }
        #endregion
    }
}
