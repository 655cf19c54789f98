/*
 * Loads the note configuration for one area together with its category configuration, and saves
 * both. GetDaten clears DsDaten and loads the config rows for the area. It then takes the first
 * row's key, loads the categories for that key if none are cached, and filters both tables'
 * default views to them. Update writes config and categories in one transaction.
 */
using System;
using System.Linq;
using BusinessLayerBase;
using System.Data;
using DataAccessLayerBase;
using IBusinessLayerBase.Authentication;
using eCInterfaces = ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class NotizenConfig : eCDataLib, eCInterfaces.IDataLib
    {
        #region Konstanten
        private const string STR_NotizenConfig = "NotizenConfig";
        private const string STR_NotizenKategorieConfig = "NotizenKategorieConfig";

        /// <summary>
        /// Stored as an int in FK_Area, so Person is sent to the query as "1".
        /// </summary>
        public enum NotizenConfigArea : int
        {
            None = 0,
            Person = 1
        }
        #endregion

        #region getter/Setter für lokale DataTables
        /// <summary>
        /// Static, so all instances of this class share one metadata set.
        /// </summary>
        private static DataSet _dsMeta = null;

        public DataTable DtNotizenConfig { get { return DsDaten.Tables[STR_NotizenConfig]; } }
        public DataTable DtNotizenKategorieConfig { get { return DsDaten.Tables[STR_NotizenKategorieConfig]; } }
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
       #endregion

        #region zentrale Methoden
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            ds.Tables.Add(GetHilfsDaten("KategorisierungNotizen", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDatenLeer("NotizStatus", StDeletedRow.Show));
        }

        void eCInterfaces.IDataLib.GetDaten(string[] param)
        {
        }

        public void GetDaten(NotizenConfigArea area)
        { 
            IDataAccessObject dao1 = getDataAccessObject(STR_NotizenConfig);
            IDataAccessObject dao2 = getDataAccessObject(STR_NotizenKategorieConfig);

            // Clearing first drops rows of any other area and any unsaved edits, so the views
            // below show only freshly loaded data.
            this.DsDaten.Clear();
            this.DsDaten.Merge(dao1.GetDaten(new string[] { ((int)area).ToString() }));
            SetToKategorie(area);
        }

        private void SetToKategorie(NotizenConfigArea area)
        {
            DataRow dr = GetConfigRow(area);
            Guid fk_NotizenConfig = (Guid)dr["PK_NotizenConfig"];
            GetDatenKategorie(fk_NotizenConfig);

            // For area Person the filters read "FK_Area = 1" and "FK_NotizenConfig = '<key>'",
            // where the key is that of the config row.
            DtNotizenConfig.DefaultView.RowFilter = string.Format("FK_Area = {0}", (int)area);
            DtNotizenKategorieConfig.DefaultView.RowFilter = string.Format("FK_NotizenConfig = '{0}'", fk_NotizenConfig);
        }

        public void GetDatenKategorie(Guid FK_NotizenConfig)
        {
            // Categories are queried only when none for this config key are present, so repeated
            // calls reuse the loaded rows.
            if ((DtNotizenKategorieConfig == null) || (DtNotizenKategorieConfig.Select(string.Format("FK_NotizenConfig = '{0}'", FK_NotizenConfig.ToString())).Length == 0))
            {
                IDataAccessObject dao1 = getDataAccessObject(STR_NotizenKategorieConfig);
                DsDaten.Merge(dao1.GetDaten(new string[] { FK_NotizenConfig.ToString() }));
            }
        }

        public DataRow GetConfigRow(NotizenConfigArea area)
        {
            DataRow[] drs = DtNotizenConfig.Select(string.Format("FK_Area = {0}", (int)area));
            // When several rows match, the first one is used. When no config row exists for the
            // area, the array is empty and indexing it throws IndexOutOfRangeException.
            return drs[0];
        }

        public void Update()
        {
            IDataAccessObject dao1 =  getDataAccessObject(STR_NotizenConfig, true);
            IDataAccessObject dao2 = getDataAccessObject(STR_NotizenKategorieConfig, true);
            try
            {
                BeginnTran();
                // Config rows are written before category rows within the same transaction, so
                // both commit or both roll back.
                dao1.Update(DtNotizenConfig);
                dao2.Update(DtNotizenKategorieConfig);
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
