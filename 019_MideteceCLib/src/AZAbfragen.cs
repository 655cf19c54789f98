/*
 * Loads the "AZAbfragen" rows into DsDaten and keeps a copy of them in the shared metadata set
 * under the name "hilAZAbfragen". Update writes the "AZAbfragen" table back inside a transaction
 * and rolls back on failure. GetMetaDaten replaces the metadata set with an empty one, so the next
 * GetDaten call builds the copy table again.
 */
using System.Data;
using System;

namespace Midetec.eCLib
{
	/// <summary>
	/// businesslibrary eCert
	/// </summary>
    public class AZAbfragen : eCDataLib, ValnoVio.eCInterfaces.IDataLib
	{
		/// <summary>
		/// Static, so every instance of this class reads and writes the same metadata set through
		/// _DsMeta.
		/// </summary>
		private static System.Data.DataSet _dsMeta;
		protected override System.Data.DataSet _DsMeta
		{
			get
			{
				return _dsMeta;
			}
			set
			{
				_dsMeta = value;
			}
		}

		#region Constructor
		public AZAbfragen()
		{
		}
		#endregion

		#region GetMetaDaten
		public override void GetMetaDaten()
		{
			DsMeta = new System.Data.DataSet();
			System.Data.DataSet dsD = DsMeta;
			try
			{
			}
			catch(System.Exception exp)
			{
				throw exp;
			}
		} 
		#endregion
		#region GetDaten
		public void GetDaten(string[] param)
		{
			try
			{
				addDsTable("AZAbfragen", "AZAbfragen", true, false, param);

				
				// On the first call a copy of the loaded table is added and renamed to
				// "hilAZAbfragen". On later calls that copy is emptied and the fresh rows are
				// merged into it, so the table object held in DsMeta stays the same.
				if(!DsMeta.Tables.Contains("hilAZAbfragen"))
				{
					DsMeta.Tables.Add(DsDaten.Tables["AZAbfragen"].Copy());
					DsMeta.Tables["AZAbfragen"].TableName = "hilAZAbfragen";
				}
				else
				{
					DsMeta.Tables["hilAZAbfragen"].Clear();
					DsMeta.Tables["hilAZAbfragen"].Merge(DsDaten.Tables["AZAbfragen"].Copy());
				}
			}
			catch (System.Exception exp)
			{
                throw exp;
			}
		}

		public void GetDatenAbfragenHilfsdaten()
		{
		}
		#endregion

		#region Update
		public void Update()
		{
			try
			{
			BeginnTran();
			IDataAccessLayerBase.IDataAccessObject accObj = getDataAccessObject("AZAbfragen");
			accObj.Update(DsDaten.Tables["AZAbfragen"]);
			CommitTran();
			}
			catch(System.Exception exp)
			{
				RollBackTran();
				throw exp;
			}
		}
		#endregion
	}
}
