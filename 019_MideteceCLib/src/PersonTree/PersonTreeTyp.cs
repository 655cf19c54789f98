namespace Midetec.eCLib.PersonTree {
	using System;
	using System.Collections.Generic;
	using System.Data;

	using IDataAccessLayerBase;

	using ValnoVio.eCInterfaces;
	using Midetec.Core;
	using Midetec.Core.Data;

	/// <summary>
	/// dataaccessobject PersonTreeTyp für TD_PersonTreeTyp
	/// dataaccessobject PersonTreeTypSuche für TV_PersonTreeTypSuche
	/// </summary>
	/// <remarks>
	///	Created by MultiTierQuickStart on 06.03.2014
	/// </remarks>
	public class PersonTreeTyp : eCDataLib, IDataLib {
		/// <summary>
		/// dataaccessobject PersonTreeTyp für TD_PersonTreeTyp
		/// </summary>
		public const string _PersonTreeTyp							= "PersonTreeTyp";
		/// <summary>
		/// dataaccessobject PersonTreeTypSuche für TV_PersonTreeTypSuche
		/// </summary>
		public const string _PersonTreeTypSuche						= "PersonTreeTypSuche";

		#region private static fields

		/// <summary>
		/// Static, so every PersonTreeTyp instance shares one cached meta DataSet.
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

		public Guid PK_PersonTreeTyp { get; set; }

		public bool IsNeu { get; set; }

		public System.Data.DataTable DtPersonTreeTyp { get { return DsDaten.Tables[_PersonTreeTyp]; } }

		void IDataLib.GetDaten(string[] param) {
		}


		/// <summary>
		/// Reads and writes the first row only. The table must be loaded and hold a row, and the
		/// cast fails on DBNull.
		/// </summary>
		public int MaxEbenenPredecessor {
			get { return (int)DtPersonTreeTyp.Rows[0]["MaxEbenenPredecessor"]; }
			set { DtPersonTreeTyp.Rows[0]["MaxEbenenPredecessor"] = value; }
		}

		public int MaxEbenenSuccessor {
			get { return (int)DtPersonTreeTyp.Rows[0]["MaxEbenenSuccessor"]; }
			set { DtPersonTreeTyp.Rows[0]["MaxEbenenSuccessor"] =value; }
		}


		public void GetDaten(Guid pk_PersonTreeTyp) {
			// The key is kept even if the query returns no row.
			PK_PersonTreeTyp = pk_PersonTreeTyp;
			var dt = addDsTable(_PersonTreeTyp, pk_PersonTreeTyp.ToString());
		}

		/// <summary>
		/// Appends to the already existing DtPersonTreeTyp. Depths default to 2 predecessor and 1
		/// successor levels, or 0 when that side is unused.
		/// </summary>
		public void NewPersonTreeTyp(Guid pk_PersonTreeTyp, bool usePredecessor, bool useSuccessor, bool useFlatList) {
			var dt = DtPersonTreeTyp;
			dt.AddRow(new Dictionary<string, object>() {
					{"PK_PersonTreeTyp",pk_PersonTreeTyp},
					{"usePredecessor",usePredecessor},
					{"MaxEbenenPredecessor",usePredecessor ? 2 : 0},
					{"useSuccessor",useSuccessor},
					{"MaxEbenenSuccessor",useSuccessor ? 1 : 0},
					{"useFlatList",useFlatList},
					{"Bezeichnung","< new >"},
				});

		}


		public void GetDatenSuche(string bez) {
			// The search text is the only parameter.
			var dt = addDsTable(_PersonTreeTypSuche, bez);
		}

		public void Update() {
			var dao = getDataAccessObject(_PersonTreeTyp, true);
			try {
				BeginnTran();

				dao.Update(DtPersonTreeTyp);
				// Reset only once the update has run without throwing.
				IsNeu = false;
				CommitTran();
			} catch {
				RollBackTran();
				throw;
			}
		}

		public void updateTexte(string bezeichnung, string beschreibung) {
			var dt = DtPersonTreeTyp;
			if((dt != null) && (dt.Rows.Count > 0)) {
				var dr = dt.Rows[0];
				// The two text fields change as one edit. With no table or no row, nothing
				// happens.
				dr.BeginEdit();
				dr["Bezeichnung"] = bezeichnung;
				dr["Beschreibung"] = beschreibung;
				dr.EndEdit();
			}
		}
	}
}
