using System;

using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// handelt und verwendet Mailings
    /// </summary>
    public class Mailing :
        eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Statisches DataSet für Metadaten der Klasse
        /// </summary>
        private static System.Data.DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        public Mailing()
        {

        }
        /// <summary>
        /// Legt das statische DataSet für die Metadaten der Klasse an
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new System.Data.DataSet();
            System.Data.DataSet ds = DsMeta;            
        }

        /// <summary>
        /// DataTable für die RecipientList
        /// </summary>
        public System.Data.DataTable DtMailingRecipientList
        {
            get
            {
                // Each of these properties returns null until GetDaten has loaded the named table.
                return DsDaten.Tables["MailingRecipientList"];
            }
        }

        /// <summary>
        /// DataTable für die Empfaenger
        /// </summary>
        public System.Data.DataTable DtMailingJournalEmpfaenger
        {
            get
            {
                return DsDaten.Tables["MailingJournalEmpfaenger"];
            }
        }

        /// <summary>
        /// DataTable für die CC Empfaenger
        /// </summary>
        public System.Data.DataTable DtMailingJournalCC
        {
            get
            {
                return DsDaten.Tables["MailingJournalCC"];
            }
        }

        /// <summary>
        /// DataTable für die BCC Empfaenger
        /// </summary>
        public System.Data.DataTable DtMailingJournalBCC
        {
            get
            {
                return DsDaten.Tables["MailingJournalBCC"];
            }
        }

        /// <summary>
        /// DataTable für die HauptinformationenMail
        /// </summary>
        public System.Data.DataTable DtMailingJournal
        {
            get
            {
                return DsDaten.Tables["MailingJournal"];
            }
        }

        /// <summary>
        /// The interface's string-array overload is explicitly implemented and always throws.
        /// Callers must use the Guid overload below.
        /// </summary>
        void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Liest die Daten der übergebenen Logging-ID aus
        /// </summary>
        /// <param name="pk_MailLogging">Zu ladende Logging-ID</param>
        /// <param name="includeBody">Soll Body geladen werden?</param>
        public void GetDaten(Guid pk_MailLogging, bool includeBody = true)
        {
            //anzeigewerte der gesendeten mail
            addDsTable("MailingJournal", new string[] { pk_MailLogging.ToString(), null, null, null, null, null, null, null, null, Core.BoolEx.ToBitStr(includeBody) });

            // Attachments and recipient tables are loaded by the logging key alone. The journal
            // row above takes ten parameters, with only the key and the body flag set.
            addDsTable("MailingJournalAttachments", new string[] { pk_MailLogging.ToString() });

            //Empfaenger                                     
            addDsTable("MailingJournalEmpfaenger", new string[] { pk_MailLogging.ToString() });
            addDsTable("MailingJournalCC", new string[] { pk_MailLogging.ToString() });
            // The recipient list additionally takes the current user's person key from the ticket.
            addDsTable("MailingJournalBCC", new string[] { pk_MailLogging.ToString() });
            //für das Mailingjournal: die bei der ausgabe von Mails nötigen Empfängerlisten
            addDsTable("MailingRecipientList", new string[] { pk_MailLogging.ToString(), BusinessLayerBase.BusinessBaseObject.Ticket.User.PK_Person });
            // The metadata is merged last, after all journal tables are present.
            mergeMetadatenToDsDaten();
            
        }



        /// <summary>
        /// übergibt in das DataSet enthaltenen Tabellen zum Speichern an die DataAccessLayer
        /// </summary>
        public void Update()
        {
            IDataAccessObject DaoPostEin = getDataAccessObject("Mailing");

            try
            {
                this.BeginnTran();

                DaoPostEin.Update(this.DsDaten.Tables["Mailing"]);

                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                // A bare throw keeps the original stack trace after the rollback.
                throw;
            }
        }
    }
}
