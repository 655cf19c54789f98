/*
 * Loads a file table and three related tables into DsDaten, and saves the file table and the
 * history table back in one transaction. GetDaten gives each of the four accessors the instance's
 * language and user, sends the same parameters to all of them and replaces the previous contents
 * of DsDaten. GetMetaDaten adds the SystemFileKategorien helper table to the static meta set.
 */
#region NameSpaces
using System;
using System.Data;
using ValnoVio.eCInterfaces;
#endregion

namespace Midetec.eCLib
{
    public class FileManager : eCDataLib, IDataLib
    {
        #region Felder

        #endregion

        #region Properties
        /// <summary>
        /// Static, so one backing meta set is shared by every FileManager.
        /// </summary>
        private static System.Data.DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #endregion
        
        #region Public Sub New()
        public FileManager()
        {
        }
        #endregion

        #region Public Methods

        public override void GetMetaDaten()
        {
            DsMeta = new System.Data.DataSet();
            DataSet dsMeta = DsMeta;
            try
            {

                dsMeta.Tables.Add(GetHilfsDaten("SystemFileKategorien", eCDataLib.StDeletedRow.Show));
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
				IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("FileManager");
                // Each accessor gets Sprache and User before its load call.
                dao.Sprache = this.Sprache;
                dao.User = this.User;
				IDataAccessLayerBase.IDataAccessObject dao2 = getDataAccessObject("FileManagerHistory");
                dao2.Sprache = this.Sprache;
                dao2.User = this.User;
                IDataAccessLayerBase.IDataAccessObject dao3 = getDataAccessObject("FileManagerSystemKategorienInfo");
                dao3.Sprache = this.Sprache;
                dao3.User = this.User;
                IDataAccessLayerBase.IDataAccessObject dao4 = getDataAccessObject("FileManagerLocalDataSet");
                dao4.Sprache = this.Sprache;
                dao4.User = this.User;
                // The history table is loaded last, so tables 0 to 2 keep their order and table 3
                // is the history.
                ds.Tables.Add(dao.GetDaten(param));
                ds.Tables.Add(dao3.GetDaten(param));
                ds.Tables.Add(dao4.GetDaten(param));
                ds.Tables.Add(dao2.GetDaten(param));
                // Clear removes the rows of every existing table, so this load replaces the last
                // one instead of adding to it.
                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            try
            {
                // Only the file table and the history table are written back; tables 1 and 2 are
                // not saved here.
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("FileManager", true);
                IDataAccessLayerBase.IDataAccessObject dao2 = getDataAccessObject("FileManagerHistory", true);
                BeginnTran();
                // Saving relies on table order in DsDaten: index 0 is the file table and index 3
                // goes through the history accessor.
                dao.Update(DsDaten.Tables[0]);
                dao2.Update(DsDaten.Tables[3]);
                // Both saves share one transaction, so if the history save fails the file-table
                // save is rolled back too.
                CommitTran();
            }
            catch(Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        #endregion
    }
}
