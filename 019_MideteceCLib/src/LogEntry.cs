/*
 * Loads log entries through the "LogEntry" data access object into DsDaten, together with a
 * metadata set built from GetLogEntryDate. Update saves changes to the first table of DsDaten
 * inside a transaction.
 */
using System;
using System.Data;
using BusinessLayerBase;
using IDataAccessLayerBase;
using System.Windows.Forms;


namespace Midetec.eCLib
{
    public class LogEntry : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so whatever the base class keeps through _DsMeta is shared by every LogEntry
        /// instance rather than held per object.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public LogEntry()
        { }

        /// <summary>
        /// Methode die die Daten der Metadaten Tabellen aus der Datenbank holt.
        /// Die Metadaten Tabellen müssen im DataSet DsMetaDaten gespeichert werden.
        /// </summary>
        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            DataSet ds = this.DsMeta;

            try
            {
                ds.Tables.Add(GetLogEntryDate());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                // LogEntry-Model holen und Daten auslesen
                IDataAccessObject dao = getDataAccessObject("LogEntry");
                ds.Tables.Add(dao.GetDaten(param));
                // DataSet.Clear empties the rows of every table but keeps the tables, so the new
                // rows replace the old ones instead of piling up on top of them.
                this.DsDaten.Clear();
                this.DsDaten.Merge(ds);
                this.DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Update Methode für LogEntry
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("LogEntry", true);

            try
            {
                this.BeginnTran();
                // Tables[0] is the first table DsDaten ever received. When DsDaten starts empty,
                // that is the log table, because GetDaten merges it before the metadata tables.
                dao.Update(this.DsDaten.Tables[0]);
                this.CommitTran();
            }
            catch (Exception ex)
            {
                // A failure in the update or the commit rolls the transaction back before the
                // exception is passed to the caller.
                this.RollBackTran();
                throw ex;
            }
        }
    }
}
