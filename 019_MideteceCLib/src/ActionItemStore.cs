using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// Business Library für die Arbeitsliste der Annahme.
    /// </summary>
    public class ActionItemStore : eCDataLib, IDataLib
    {
        /// <summary>
        /// The meta DataSet is static and shared by every instance.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// ActionItemStore-Objekts anhand der Methodenaufrufe erstellen
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        /// <summary>
        /// default constructor
        /// </summary>
        public ActionItemStore() { }
        /// <summary>
        /// Dataset und Benötigte Tabellen initialisieren
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Stellt eine Anfrage an die Datenbank und lädt die ActionItemStore Daten.
        /// </summary>
        /// <param name="stores">The stores.</param>
        /// <param name="inspections">The inspections.</param>
        /// <param name="dateTime">The date time.</param>
        /// <param name="seasons">The seasons.</param>
        /// <param name="department">The department.</param>
        public void GetDaten(string stores, string inspections, DateTime? dateTime, string  seasons, string department)
        {
            try
            {
                DataSet ds = new DataSet();
                IDataAccessObject dao = getDataAccessObject("GetActionItemStore");
                // With a date, the procedure gets one extra trailing parameter. The date is
                // formatted with the current culture's ToString().
                if (dateTime.HasValue)
                {
                    ds.Tables.Add(dao.GetDaten(new string[] { stores, inspections, dateTime.Value.ToString() }));
                }
                else
                {
                    ds.Tables.Add(dao.GetDaten(new string[] { stores, inspections }));
                }
                // The parameter order for the items procedure differs from the first call: stores,
                // seasons, department, inspections, then the date.
                IDataAccessObject dao2 = getDataAccessObject("GetActionItemStoreItems");
                if (dateTime.HasValue)
                {
                    ds.Tables.Add(dao2.GetDaten(new string[] { stores, seasons, department, inspections, dateTime.Value.ToString() }));
                }
                else
                {
                    ds.Tables.Add(dao2.GetDaten(new string[] {stores, seasons, department, inspections }));
                }
                // Clearing before the merge stops rows from an earlier load from mixing with the
                // new result.
                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Ohne Funktion, Implementierung von IDataLib.
        /// </summary>
        /// <param name="param">The parameters.</param>
        public void GetDaten(string[] param)
        {
            
        }
        /// <summary>
        /// Logik zur erstellung des "ActionItem das mit der Datenbank später synchronisiert wird.
        /// </summary>
        public void Update()
        {
            try
            {
                // The data to write must already be in a table named PostActionItem in DsDaten.
                // UpdateMark and UpdateUnmark likewise each read a table named after their access
                // object.
                IDataAccessObject daoUpdate = getDataAccessObject("PostActionItem");

                BeginnTran();

                daoUpdate.Update(DsDaten.Tables["PostActionItem"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        /// <summary>
        /// Logik zum markieren vom ActionItem.
        /// </summary>
        public void UpdateMark()
        {
            try
            {
                IDataAccessObject daoUpdateMark = getDataAccessObject("PutActionItemMark");

                BeginnTran();

                daoUpdateMark.Update(DsDaten.Tables["PutActionItemMark"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        /// <summary>
        /// Logik zum um Markieren vom ActionItem
        /// </summary>
        public void UpdateUnmark()
        {
            try
            {
                IDataAccessObject daoUpdateUnmark = getDataAccessObject("PutActionItemUnmark");

                BeginnTran();

                daoUpdateUnmark.Update(DsDaten.Tables["PutActionItemUnmark"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
    }
}
