/*
 * Reads the customer groupings of one person and saves them back. GetDaten loads the table, sets
 * defaults so new rows belong to that person, and merges the metadata. Update first deletes rows
 * that have no FK_Person1 and then writes the table in a transaction.
 */
using System;
using System.Linq;
using DataAccessLayerBase;
using BusinessLayerBase;
using System.Data;
using ValnoVio.eCInterfaces;
using IBusinessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class KundenGruppierung : eCDataLib, IDataLib
    {
        #region Konstanten
        public const string _KundenGruppierung = "KundenGruppierung";
        #endregion

        #region getter/Setter für lokale DataTables
        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        #endregion

        #region zentrale Methoden
        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
        }

        public System.Data.DataTable DtKundenGruppierung { get { return this.DsDaten.Tables[_KundenGruppierung]; } }

        void IDataLib.GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Die Kundengruppierungen einer bestimmten Person liefern.
        /// </summary>
        /// <param name="fk_Person"></param>
        /// <param name="showInactive"></param>
        public void GetDaten(Guid fk_Person, bool showInactive)
        {
            // The parameters are the person key and "1" or "0" for showInactive, and their order
            // must match the query.
            DataTable dt = addDsTable(_KundenGruppierung, new string[] { fk_Person.ToString(), (showInactive ? "1" : "0") });
            //Default-Werte hinzufügen
            RegisterAutoSetPK(dt);
            // Rows added afterwards get this person as FK_Person2, so callers only fill in the
            // other side of the grouping.
            dt.Columns["FK_Person2"].DefaultValue = fk_Person;
            // DefaultValue is a fixed value, so every row added later carries the time of this
            // load, not the time it was created.
            if (dt.Columns.Contains("TimeStamp")) dt.Columns["TimeStamp"].DefaultValue = DateTime.Now;
            if (dt.Columns.Contains("Del")) dt.Columns["Del"].DefaultValue = false;
            dt.Columns["Beginn"].DefaultValue = DBNull.Value;
            dt.Columns["Ende"].DefaultValue = DBNull.Value;
            
            mergeMetadatenToDsDaten();
        }
        #endregion

        #region IDataLib Member

        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject(eCLib.KundenGruppierung._KundenGruppierung, true);
            try
            {
                BeginnTran();
                // Rows whose FK_Person1 is null or Guid.Empty are deleted before saving, so
                // incomplete entries are never written. Rows added since the last load simply
                // vanish, while loaded rows become deletes that dao.Update sends to the database.
                DataRow[] dr = DtKundenGruppierung.Select("FK_Person1 is null or FK_Person1 = '" + Guid.Empty + "' ");
                foreach (DataRow d in dr) d.Delete();

                dao.Update(DtKundenGruppierung);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        #endregion

    }
}
