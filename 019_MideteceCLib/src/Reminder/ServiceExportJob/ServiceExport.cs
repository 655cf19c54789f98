/*
 * Reads and saves trigger rows of InterfaceExportTriggerData through a data access object fetched
 * by that name. The parameterless GetDaten fills the shared DsDaten, which
 * DT_InterfaceExportTriggerData exposes. The Guid overload returns a separate table for one
 * trigger, and Update saves whatever table it is given.
 */
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib.Reminder.ServiceExportJob
{
    public class ServiceExport : eCDataLib, IDataLib
    {
        // IDataLib: loads and saves the export trigger rows.
        void IDataLib.GetDaten(string[] param) { GetDaten(); }
        void IDataLib.Update() { Update(DT_InterfaceExportTriggerData); }

        #region DataTables
        /// <summary>
        /// Null until GetDaten has added the table.
        /// </summary>
        public DataTable DT_InterfaceExportTriggerData
        {
            get
            {
                return this.DsDaten.Tables["InterfaceExportTriggerData"];
            }
        }
        #endregion

        /// <summary>
        /// Hier werden die Transferdaten aus der TransferTrigger Tabelle geholt
        /// </summary>
        public void GetDaten()
        {
            // Reset removes all tables first, so adding the table again does not raise a
            // duplicate-name error.
            this.DsDaten.Reset();
            IDataAccessObject daoInterfaceExportTriggerData = this.getDataAccessObject("InterfaceExportTriggerData");
            this.DsDaten.Tables.Add(daoInterfaceExportTriggerData.GetDaten());
        }

        public DataTable GetDaten(Guid pkInterfaceExportTriggerData)
        {
            IDataAccessObject daoInterfaceExportTriggerData = this.getDataAccessObject("InterfaceExportTriggerData");
            return daoInterfaceExportTriggerData.GetDaten(pkInterfaceExportTriggerData.ToString());
        }

        public void Update(DataTable dtRequest)
        {
            IDataAccessObject daoInterfaceExportTriggerData = getDataAccessObject("InterfaceExportTriggerData");
            daoInterfaceExportTriggerData.Update(dtRequest);
        }
    }
}
