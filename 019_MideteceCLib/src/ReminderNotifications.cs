/*
 * Loads and saves ReminderSettingsTracesNotified rows through the data access object of the same
 * name. GetDaten replaces the contents of DsDaten with a fresh query result, and Update saves that
 * table in a transaction. The metadata set stays empty.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{

	#region ReminderNotifications (Dll eCLib)
	/// <Remarks>
	/// IDataLib ist ein eCDataLib
	/// </Remarks>
	public class ReminderNotifications : eCDataLib, IDataLib
	{
		#region Member Variablen
		/// <summary>
		/// Static, so all instances share it through the _DsMeta override.
		/// </summary>
		private static DataSet _dsMeta = null;   // Das statische DataSet mit den Metadatzen
		#endregion

		#region Overrides
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}

		public override void GetMetaDaten()
		{
			// No helper tables are needed, so the metadata set is empty.
			DsMeta = new DataSet();
		}
        #endregion

        public void GetDaten(string[] param)
        {
            DataSet dsDaten = new DataSet();
            try
            {
                IDataAccessObject dao = getDataAccessObject("ReminderSettingsTracesNotified");
                // The query fills a separate set first, so DsDaten is only cleared once the query
                // has succeeded.
                dsDaten.Tables.Add(dao.GetDaten(param));

                // Clear removes rows but keeps the tables, and Merge then brings in the new rows.
                DsDaten.Clear();
                DsDaten.Merge(dsDaten);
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
                // On error the transaction is rolled back before the exception is rethrown.
                BeginnTran();

                IDataAccessObject dao = getDataAccessObject("ReminderSettingsTracesNotified", true);
                dao.Update(DsDaten.Tables["ReminderSettingsTracesNotified"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
    }

    #endregion

}
