/*
 * Reads a person's personalized notification events and their recipients into DsDaten. It lets
 * callers filter both tables to one event type and writes them back in one transaction. The
 * metadata set is static through the _DsMeta override, so all instances share it, and a
 * GetMetaDaten call on one replaces it for every other. GetDaten must run before SetEventType, and
 * GetReminderOwner before GetReminderOwnerRow, because those read tables by name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Midetec.eCLib;
using ValnoVio.eCInterfaces;

namespace ValnoVio.eCLib.Reminder
{
    public class PersonalizedReminder : eCDataLib, IDataLib
    {
        #region Constructor
        /// <summary>
        /// Static, so one DataSet backs DsMeta across all instances of this class.
        /// </summary>
        private static DataSet _dsMeta;
        
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        public PersonalizedReminder()
        {
        }
        #endregion
        /// <summary>
        /// Holt Meta Daten
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DsMeta.Tables.Add(GetHilfsDaten("EinheitGueltigkeitZertifikat", StDeletedRow.Show));

            DsDaten.Merge(DsMeta);
        }
        /// <summary>
        /// Filter setzen
        /// </summary>
        public void SetEventType(int eventType)
        {
            
            // Filters only the DefaultView; the rows stay in the tables and Update still sees all
            // of them. Example: eventType 3 gives the filter "PK_EventType = 3" on events and
            // "FK_EventType = 3" on recipients.
            DsDaten.Tables["PersonalizedNotificationEvent"].DefaultView.RowFilter = "PK_EventType = " + eventType.ToString();
            DsDaten.Tables["PersonalizedNotificationEventEmpfaenger"].DefaultView.RowFilter = "FK_EventType = " + eventType.ToString();
        
        }
        [Obsolete()]
        public void GetDaten(string[] param)
        { }
        /// <summary>
        /// liefert die Datarow der gefundenen Angabe über den Eigentümer
        /// </summary>
        public DataRow GetReminderOwnerRow()
        {
            // Expects GetReminderOwner to have loaded at least one owner row.
            return DsDaten.Tables["PersonalizedNotificationEventOwner"].Rows[0];

        }
        public void GetReminderOwner(Guid FK_Person)
        {
            // Loads once per DsDaten. A later call with another FK_Person leaves the first loaded
            // rows in place.
            if (!DsDaten.Tables.Contains("PersonalizedNotificationEventOwner"))
            {
                IDataAccessLayerBase.IDataAccessObject daoOwner = getDataAccessObject("PersonalizedNotificationEventOwner");
                DsDaten.Merge(daoOwner.GetDaten(new string[] { FK_Person.ToString() }));
            }
        }
        public void GetEventTypes()
        {
            IDataAccessLayerBase.IDataAccessObject daoEventTypes = getDataAccessObject("PersonalizedNotificationEventTypes");
            // Unlike GetDaten, this does not remove an earlier copy of the table first.
            DsDaten.Tables.Add(daoEventTypes.GetDaten());
            DsDaten.Merge(DsMeta);
        }
        /// <summary>
        /// read off in dataset
        /// </summary>
        /// <param name="FK_Person">Person Identifier</param>
        /// <param name="eventIdentifier">Event identifier</param>
        /// <param name="FK_eventType">Identifier from the datarow property "PK_EventType", empty for none</param>
        /// <param name="FK_WorkflowSchritt">Workflow step, empty for none</param>
        public void GetDaten(Guid FK_Person, int eventIdentifier, string FK_eventType, string FK_WorkflowSchritt)
        {
            IDataAccessLayerBase.IDataAccessObject daoPersonalizedNotificationEvent = getDataAccessObject("PersonalizedNotificationEvent");
            IDataAccessLayerBase.IDataAccessObject daoPersonalizedNotificationEventEmpfaenger = getDataAccessObject("PersonalizedNotificationEventEmpfaenger");
            // Empty strings become null, so the data access call receives null for "none" rather
            // than an empty filter.
            if (FK_eventType == "")
                FK_eventType = null;
            if (FK_WorkflowSchritt == "")
                FK_WorkflowSchritt = null;


            // The old tables are dropped so that Merge below fills fresh tables instead of
            // combining old and new rows.
            if (DsDaten.Tables.Contains("PersonalizedNotificationEvent"))
                DsDaten.Tables.Remove("PersonalizedNotificationEvent");
            if (DsDaten.Tables.Contains("PersonalizedNotificationEventEmpfaenger"))
                DsDaten.Tables.Remove("PersonalizedNotificationEventEmpfaenger");


            DsDaten.Merge(daoPersonalizedNotificationEvent.GetDaten(new string[] { 
                FK_Person.ToString(),
                FK_eventType,
                FK_WorkflowSchritt,
                eventIdentifier.ToString()}));

            DsDaten.Merge(daoPersonalizedNotificationEventEmpfaenger.GetDaten(new string[] {                 
                FK_Person.ToString(),
                FK_eventType,
                FK_WorkflowSchritt,
                eventIdentifier.ToString()}));

            DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {
            // Both tables must exist, so GetDaten has to have run before Update.
            IDataAccessLayerBase.IDataAccessObject daoPersonalizedNotificationEvent = getDataAccessObject("PersonalizedNotificationEvent",true);
            IDataAccessLayerBase.IDataAccessObject daoPersonalizedNotificationEventEmpfaenger = getDataAccessObject("PersonalizedNotificationEventEmpfaenger",true);
            try
            {
                BeginnTran();
                daoPersonalizedNotificationEvent.Update(DsDaten.Tables["PersonalizedNotificationEvent"]);
                daoPersonalizedNotificationEventEmpfaenger.Update(DsDaten.Tables["PersonalizedNotificationEventEmpfaenger"]);
                CommitTran();

            }
            catch (Exception ex)
            {
                // A failure in either write rolls back both, then the exception is passed on to
                // the caller.
                RollBackTran();
                throw ex;
            }
        }
    }
}
