/*
 * Collects notification events and their argument rows in two in-memory tables of DsDaten and
 * writes both in one transaction. Add and Delete only stage rows, creating the tables on first use
 * through TryCreateTables; nothing reaches the database until Update runs. Add links each argument
 * row to its event through a freshly generated key. NotificationEventData carries one argument as
 * either a key (Guid or int) or a string value, together with its type name.
 */
using System;
using System.Data;
using System.Linq;
using Midetec.eCLib;
using ValnoVio.eCInterfaces;
namespace ValnoVio.eCLib.Reminder
{
    public class NotificationEvent : eCDataLib, IDataLib
	{
        #region IBusinessLayerBase Members

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
        }

        /// <summary>
        /// zurzeit nicht genutzt
        /// </summary>
        public void GetDaten(string[] args)
        {
        }
        /// <summary>
        /// Both tables are created together inside one branch, so checking for the first table
        /// stands for both within this class. Callers then index the tables by name without null
        /// checks.
        /// </summary>
        private void TryCreateTables()
        {
            if (!DsDaten.Tables.Contains("NotificationEvent"))
            {
                DataTable dtNotificationEvent =  DsDaten.Tables.Add("NotificationEvent");
                dtNotificationEvent.Columns.Add("PK_NotificationEvent", typeof(Guid));
                dtNotificationEvent.Columns.Add("FK_MailZuNotificationEventFrist", typeof(Guid));
                dtNotificationEvent.Columns.Add("NotificationCode", typeof(string));
                dtNotificationEvent.Columns.Add("FK_Person", typeof(Guid));
                dtNotificationEvent.Columns.Add("FK_Objekt", typeof(Guid));
                dtNotificationEvent.Columns.Add("TimeStampValid", typeof(DateTime));
                // hier ist nur das Flag, ob der Event aus der Web.GUI ausgelöst wurde
                dtNotificationEvent.Columns.Add("FromWeb", typeof(bool));


                DataTable dtNotificationEventData = DsDaten.Tables.Add("NotificationEventData");
                dtNotificationEventData.Columns.Add("PK_NotificationEventData" , typeof(Guid));
                dtNotificationEventData.Columns.Add("FK_NotificationEvent" , typeof(Guid));
                dtNotificationEventData.Columns.Add("FK_GUID", typeof(Guid));
                dtNotificationEventData.Columns.Add("FK_Int", typeof(Int32));
                dtNotificationEventData.Columns.Add("Value", typeof(string));
                dtNotificationEventData.Columns.Add("ArgType", typeof(string));
            }
        }

        public void Delete(Guid PK_NotificationEvent, Guid FK_MailZuNotificationEventFrist)
        {
            TryCreateTables();
            DataTable dtNotificationEvent = DsDaten.Tables["NotificationEvent"];
            DataTable dtNotificationEventData = DsDaten.Tables["NotificationEventData"];

            // Only the two key columns are filled; the row is never loaded from the database.
            DataRow rNotificationEvent = dtNotificationEvent.NewRow();
            rNotificationEvent["PK_NotificationEvent"] = PK_NotificationEvent;
            rNotificationEvent["FK_MailZuNotificationEventFrist"] = FK_MailZuNotificationEventFrist;
            dtNotificationEvent.Rows.Add(rNotificationEvent);
            // AcceptChanges marks the new row Unchanged, so the following Delete sets it to
            // Deleted instead of discarding it. It thus stays in the table as a deletion for
            // Update to pass on.
            rNotificationEvent.AcceptChanges();
            rNotificationEvent.Delete();
        }
        /// <summary>
        /// Returns the generated key of the new event. Argument rows are staged in the data table,
        /// each pointing at that key.
        /// </summary>
        public Guid Add(string code, Guid? FK_Objekt, Guid FK_Person, DateTime dtValid, bool isFromWeb, NotificationEventData[] eventData)
        {
            TryCreateTables();
            DataTable dtNotificationEvent = DsDaten.Tables["NotificationEvent"];
            DataTable dtNotificationEventData = DsDaten.Tables["NotificationEventData"];

            DataRow rNotificationEvent = dtNotificationEvent.NewRow();
            rNotificationEvent["PK_NotificationEvent"] = Guid.NewGuid();
            rNotificationEvent["NotificationCode"] = code;
            rNotificationEvent["FK_Person"] = FK_Person;
            // A missing object key is stored as DBNull, since a nullable without a value cannot go
            // into the column directly.
            rNotificationEvent["FK_Objekt"] = FK_Objekt.HasValue ? (object)FK_Objekt.Value : DBNull.Value;
            rNotificationEvent["TimeStampValid"] = dtValid;
            rNotificationEvent["FromWeb"] = isFromWeb;
            if (eventData != null && eventData.Length > 0)
            {
                foreach (NotificationEventData data in eventData)
                {
                    DataRow rNotificationEventData = dtNotificationEventData.NewRow();

                    rNotificationEventData["PK_NotificationEventData"] = Guid.NewGuid();
                    rNotificationEventData["FK_NotificationEvent"] = rNotificationEvent["PK_NotificationEvent"];
                    // FK_GUID and FK_Int are set only when present and otherwise stay DBNull. An
                    // argument made with the string constructor therefore has both empty.
                    if (data.FK_ID.HasValue)
                        rNotificationEventData["FK_GUID"] = data.FK_ID.Value;

                    if(data.FK_Int.HasValue)
                        rNotificationEventData["FK_Int"] = data.FK_Int.Value;
                    
                    rNotificationEventData["Value"] = data.Value;
                    rNotificationEventData["ArgType"] = data.ArgumentType;

                    dtNotificationEventData.Rows.Add(rNotificationEventData);
                }
            }
            // The event row joins its table after its argument rows. No DataRelation links the
            // tables, so this order has no effect in memory.
            dtNotificationEvent.Rows.Add(rNotificationEvent);

            return (Guid)rNotificationEvent["PK_NotificationEvent"];
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject daoNotificationEvent = getDataAccessObject("NotificationEvent",true);
            IDataAccessLayerBase.IDataAccessObject daoNotificationEventData = getDataAccessObject("NotificationEventData", true);
            try
            {
                BeginnTran();
                // Events are written before their argument rows, so each FK_NotificationEvent
                // refers to an event already sent in the same transaction.
                daoNotificationEvent.Update(DsDaten.Tables["NotificationEvent"]);
                daoNotificationEventData.Update(DsDaten.Tables["NotificationEventData"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                // Any failure in either write rolls back both, then the exception goes back to the
                // caller.
                RollBackTran();
                throw ex;
            }
        }
        #endregion
  }
    /// <summary>
    /// Holds one event argument. The key constructor leaves Value null, and the string constructor
    /// leaves both keys null.
    /// </summary>
    public class NotificationEventData
    {
        private Guid? m_FK_ID;
        private int? m_FK_Int;
        private string m_value;
        private string m_argType;

        public NotificationEventData(Guid? FK_ID, int? FK_Int, string argType)
        {
            m_argType = argType;
            m_FK_ID = FK_ID;
            m_FK_Int = FK_Int;
        }

        public NotificationEventData(string value, string argType)
        {
            m_argType = argType;
            m_value = value;
        }
        public Guid? FK_ID
        {
            get { return m_FK_ID; }
        }
        public int? FK_Int
        {
            get { return m_FK_Int; }
        }
        public string Value
        {
            get { return m_value; }
        }
        public string ArgumentType
        {
            get { return m_argType; }
        }
    }
}
