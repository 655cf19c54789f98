namespace Midetec.eCLib.PersonTree {
	using System;
	using System.Data;

	using IDataAccessLayerBase;

	using ValnoVio.eCInterfaces;
	using Midetec.Core;

	/// <summary>
	/// dataaccessobject PersonTree für TD_PersonTree
	/// </summary>
	/// <remarks>
	///	Created by MultiTierQuickStart on 06.03.2014
	/// </remarks>
	public class PersonTree : eCDataLib, IDataLib {
		/// <summary>
		/// dataaccessobject PersonTree für TD_PersonTree
		/// </summary>
		public const string _PersonTree							= "PersonTree";

		#region private static fields

		/// <summary>
		/// Static, so every PersonTree instance shares one cached meta DataSet.
		/// </summary>
		private static DataSet	_dsMeta;

		#endregion


		#region abstract methods overriden

		/// <summary>
		/// DataSet used for communication with informix database; defined for caching with static!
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
		}

		#endregion

		public System.Data.DataTable DtPersonTree { get { return DsDaten.Tables[_PersonTree]; } }

		void IDataLib.GetDaten(string[] param) {
		}

		/// <summary>
		/// Passes the key as its string form, the only query parameter.
		/// </summary>
		public void GetDaten(Guid pk_DataAccesObject) {
			var dt = addDsTable(_PersonTree, pk_DataAccesObject.ToString());
		}


		/// <summary>
		/// Saves DtPersonTree in one transaction. On any error it rolls back and rethrows.
		/// </summary>
		public void Update() {
			var dao = getDataAccessObject(_PersonTree, true);
			try {
				BeginnTran();

				dao.Update(DtPersonTree);

				CommitTran();
			} catch {
				RollBackTran();
				throw;
			}
		}
	}
}
