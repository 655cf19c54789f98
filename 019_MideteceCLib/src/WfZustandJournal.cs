using System;
using System.Linq;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class WfZustandJournal : eCDataLib, IDataLib 
    {
        #region Variablen
        public const string _WfZustandJournal = "WfZustandJournal";

        public const string _WfZustand = "WfZustand";

        private static DataSet _dsMeta;
        #endregion
        public WfZustandJournal()
        {
        }

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Meta Daten erzeugen
        /// </summary>
        public override void GetMetaDaten()
        {
            DataSet dsMeta = DsMeta = new DataSet();
        }

        public DataTable DtWfZustandJournal { get { return DsDaten.Tables[_WfZustandJournal]; } }

        #region IDataLib Member

        void IDataLib.GetDaten(string[] param)
        {
        }

        #endregion

        /// <summary>
        /// Daten abrufen
        /// </summary>
        public void GetDaten(Guid fk_WfInstanz)
        {

            // Loaded through the "WfZustand" object, then renamed so the journal table is stored
            // under "WfZustandJournal".
            DataTable dt = getDataAccessObject(BusinessBaseObject.DALName.SqlDAL, _WfZustand).GetDatenSuche(new string[] {fk_WfInstanz.ToString() });
            dt.TableName = _WfZustandJournal;
            dt = addDsTable(FixZustand(dt));
            mergeMetadatenToDsDaten();
        }

        /// <summary>
        /// Die Datatable wird überprüft ob die Spalte "Change" vorhanden ist wenn nicht wird Sie erstellt.
        /// Die Spalte "PK_WfZuStandFixedFrom" wird hinzugefügt falls nicht vorhanden.
        /// Anschliessend wird über die Rows geloppt und sodas bei einer Änderung von 'WfZustand' die vorherige Instance initialzustand mit der letzten des neu geänderten überschrieben wird.
        /// Anschliesend wird die DataTable zurückgegeben.
        /// </summary>
        /// <param name="dt">Die DataTable von 'WfZustand'</param>
        /// <returns>Die gefixte DataTable</returns>
        public static DataTable FixZustand(DataTable dt)
        {
            // A null input is passed back as null.
            if (dt == null) return null;
            if (!dt.Columns.Contains("Change"))
            {
                DataColumn dc = new DataColumn("Change", typeof(Int32));
                // Default 1 fills "Change" for existing rows and for any rows added later.
                dc.DefaultValue = 1;
                dt.Columns.Add(dc);
            }
            if (!dt.Columns.Contains("PK_WfZuStandFixedFrom"))
            {
                DataColumn dc = new DataColumn("PK_WfZuStandFixedFrom", typeof(Guid));
                dt.Columns.Add(dc);
            }
            // Rows ordered by creation time. Each row takes Datum and Schritt from its successor,
            // so with rows A, B, C, A shows B's values, B shows C's, and C is removed.
            DataRow[] drs = dt.Select("", "TimeStampAnl");
            for (int i = 0; i < drs.Length - 1; i++)
            {
                drs[i]["Datum"] = drs[i + 1]["Datum"];
                drs[i]["Schritt"] = drs[i + 1]["Schritt"];
                drs[i]["PK_WfZuStandFixedFrom"] = drs[i + 1]["PK_WfZustand"];
            }
            // The newest row has no successor and is deleted; with one row the result is empty.
            if(drs.Length > 0) drs[drs.Length - 1].Delete();
            // Accepting changes drops the deleted row for good and marks the shifted values as
            // unchanged, so an Update sends none of these edits.
            dt.AcceptChanges();
            return dt;

        }

        /// <summary>
        /// Change Datum for a WfZustand.
        /// </summary>
        public void ChangeWfZuStand(Guid pk_WfZuStand, DateTime datum)
        {
            DataTable dt = DtWfZustandJournal;
            // Rows.Find needs the journal table to have a primary key; an unknown key leaves the
            // table untouched and nothing is saved.
            DataRow dr = dt.Rows.Find(pk_WfZuStand);
            if (dr != null)
            {
                // The row is changed before the save, so after a failed save the new date stays in
                // memory although the transaction was rolled back.
                dr["Datum"] = datum;
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(BusinessBaseObject.DALName.SqlDAL, "ChangeWfZustand", true);
                BeginnTran();
                try
                {
                    // Only this single row is passed to the "ChangeWfZustand" object.
                    dao.Update(new DataRow[] { dr });
                    CommitTran();
                }
                catch
                { 
                    RollBackTran(); 
                    throw;
                }
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(_WfZustandJournal, true);
            try
            {

                BeginnTran();
                dao.Update(DsDaten.Tables[_WfZustandJournal]);
                CommitTran();

            }
            catch
            {
                RollBackTran();
                throw;
            }
        }


    }
}
