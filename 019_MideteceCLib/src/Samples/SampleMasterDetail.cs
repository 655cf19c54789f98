/*
 * Loads sample master rows and their detail rows for one Items value, storing each in its own
 * table named after the data access object plus the item name, such as "SampleMasterTextBox1".
 * GetDatenByItem expects a single master row and creates one if none exists; GetDatenGridByItem
 * merges the details of every master row into one detail table. Update saves every table in
 * DsDaten whose name starts with either data access object name, in one transaction.
 */
namespace Midetec.eCLib.Samples {
	using System;
	using System.Data;

	using IDataAccessLayerBase;

	using ValnoVio.eCInterfaces;
	using Midetec.Core;
	using Midetec.Core.Data;

	/// <summary>
	/// dataaccessobject SampleMasterDetail für TD_SampleMaster, TD_SampleDetail
	/// </summary>
	/// <remarks>
	///	Created by MultiTierQuickStart on 23.09.2013
	/// </remarks>
	public class SampleMasterDetail : eCDataLib, IDataLib {
		/// <summary>
		/// dataaccessobject SampleMasterDetail für TD_SampleMaster
		/// </summary>
		public const string _dataAccessObject = "SampleMaster";
		/// <summary>
		/// dataaccessobject SampleMasterDetail für TD_SampleDetail
		/// </summary>
		public const string _dataAccessObjectDetail= "SampleDetail";

		/// <summary>
		/// The numeric value is the query parameter and the Item column value, so reordering
		/// members changes which rows load.
		/// </summary>
		public enum Items {
			MultiSelect1,
			DropDown1,
			TextBox1,
			TextArea1,
			GridSearch1,
			GridSearch2,
			GridEdit1,
		}

		#region private static fields

		private static DataSet _dsMeta;

		#endregion
		#region Constructor
		public SampleMasterDetail() : base() { }
		/// <summary>
		/// Reuses an existing DataSet, so tables already in it are also saved by Update.
		/// </summary>
		public SampleMasterDetail(DataSet ds) : base() { 
			this.DsDaten = ds;
		}
		#endregion
		#region abstract methods overriden

		/// <summary>
		/// DataSet used for communication with informix database; defined overriden for caching with static!
		/// </summary>
		protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
		/// <summary>
		/// Loads meta data used for communication with database; defined overriden for caching with static!
		/// </summary>
		/// <remarks>
		/// Meta data may be put in Singleton. Caching for performance increase. 
		/// </remarks>
		public override void GetMetaDaten() {
			DataSet newDs = this.DsMeta = new DataSet();

			newDs.Tables.Add(GetAlleSprachen("Sprache", false));
			newDs.Tables.Add(GetHilfsDaten("Fristart", true, eCDataLib.StDeletedRow.Hide));
			newDs.Tables.Add(GetHilfsDaten("TierGattung", true, eCDataLib.StDeletedRow.Hide));
		}
		#endregion

		#region DataTable-property
		/// <summary>
		/// DateTable für Tabelle "SampleMaster"
		/// </summary>
		public DataTable DtSampleMasterDetail	{ get { return DsDaten.Tables[_dataAccessObject]; } }
		#endregion


		void IDataLib.GetDaten(string[] param) {
		}


		public void GetDatenByItem(Items item) {
			var dtMaster = addDsTable(_dataAccessObject, _dataAccessObject + item, false, null, ((int)item).ToString());

			Guid? pk_SampleMaster=null;
			if(dtMaster.Rows.Count > 0) {
				// Only the first master row is used; further rows are ignored here.
				pk_SampleMaster = dtMaster.Rows[0].FieldI("PK_SampleMaster", Guid.Empty);
			} else {
				// Without a master row, a new key is made and a row added, so the detail query
				// returns no rows for it.
				pk_SampleMaster = GuidEx.NewCombGuid();
				DataRow newRowMaster = this.newRow(dtMaster);
				newRowMaster.SetFieldI("PK_SampleMaster", pk_SampleMaster, false);
				newRowMaster.SetFieldI("Item", (int)item, false);
			}
			var dtDetail = addDsTable(_dataAccessObjectDetail, _dataAccessObjectDetail + item, false, null, pk_SampleMaster.ToString());
			// Detail rows added later get this master key without the caller setting it.
			dtDetail.Columns["FK_SampleMaster"].DefaultValue = pk_SampleMaster;			
		}

		public void GetDatenGridByItem(Items item) {
			var dtMaster = addDsTable(_dataAccessObject, _dataAccessObject + item, false, null, ((int)item).ToString());
			// New grid rows get the current item number by default.
			dtMaster.Columns["Item"].DefaultValue = (int)item;
			bool first = true;

			Guid? pk_SampleMaster = null;
			// With no master rows, no detail table is created and the detail table name stays
			// unresolved in DsDaten.
			foreach(DataRow dataRow in dtMaster.Rows) {
				pk_SampleMaster = dataRow.FieldI("PK_SampleMaster", Guid.Empty);
				if(first) {
					var dtDetail = addDsTable(_dataAccessObjectDetail, _dataAccessObjectDetail + item, false, null, pk_SampleMaster.ToString());
					first = false;
				} else {
					// Each further master's details go to a scratch table and are merged into the
					// first detail table.
					var dtDetailTmp = addDsTable(_dataAccessObjectDetail, "tmp", false, null, pk_SampleMaster.ToString());
					DsDaten.Tables[_dataAccessObjectDetail + item].Merge(dtDetailTmp);
				}
			}
		}


		public void Update() {
			var daoMaster = getDataAccessObject(_dataAccessObject, true);
			var daoDetail = getDataAccessObject(_dataAccessObjectDetail, true);
			try {
				BeginnTran();

				foreach(DataTable dt in DsDaten.Tables) {
					// Tables whose names start with neither prefix are skipped.
					if(dt.TableName.StartsWith(_dataAccessObject))
						daoMaster.Update(dt);
					else if(dt.TableName.StartsWith(_dataAccessObjectDetail))
						daoDetail.Update(dt);
				}

				CommitTran();
			} catch {
				// Any failure in either update rolls back both before rethrowing.
				RollBackTran();
				throw;
			}
		}
	}
}
