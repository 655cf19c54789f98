/*
 * Writes mail log rows held in the object's Daten dataset back to the database, with one save
 * method per table. Each save fetches a data access object by type name and runs its Update inside
 * a transaction. It commits on success, and on failure it rolls back and rethrows.
 */
using System.Data;
using IDataAccessLayerBase;

namespace BusinessLayerBase
{
    /// <summary>
    /// Protokollierung E-Mail Versendungen
    /// </summary>
    public class MailLog : BusinessBaseObject
    {
        /// <summary>
        /// Erstellen MailLog
        /// </summary>
        public MailLog(string objectName)
            : base(objectName)
        {
        }

        /// <summary>
        /// Erstellen MailLog aus einem bestehenden Datensatz
        /// </summary>
        public MailLog(DataSet daten, string objectName)
            : base(daten, objectName)
        {
        }

        /// <summary>
        /// Speichern MailLog
        /// </summary>
        public void SaveMailLog()
        {
            IDataAccessObject Proz_MailLog = getDataAccessObject("DataAccessLayerNutri.MailLog           , DataAccessLayerNutri", true);
            IDataAccessObject Proz_MailLogAttachment = getDataAccessObject("DataAccessLayerNutri.MailLogAttachment , DataAccessLayerNutri", true);

            BeginnTran();
            try
            {
                // Only rows of the "MailLog" table are written here; attachments are saved
                // separately through SaveMailLogAttachment.
                Proz_MailLog.Update(Daten.Tables["MailLog"]);
                CommitTran();
            }
            catch (System.Exception ex)
            {

                // Rolling back before the rethrow ensures a failed update leaves no open
                // transaction behind.
                RollBackTran();
                throw ex;
            }
        }

        public void SaveMailLogAttachment()
        {
            IDataAccessObject Proz_MailLogAttachment = getDataAccessObject("DataAccessLayerNutri.MailLogAttachment , DataAccessLayerNutri", true);

            BeginnTran();
            try
            {
                Proz_MailLogAttachment.Update(Daten.Tables["MailLogAttachment"]);
                CommitTran();
            }
            catch (System.Exception ex)
            {

                RollBackTran();
                throw ex;
            }
        }
    }
}
