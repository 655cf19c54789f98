namespace Midetec.eCLib.SCM {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;

	using IDataAccessLayerBase;

	using ValnoVio.eCInterfaces;
	using Midetec.Core;

	/// <summary>
	/// dataaccessobject SCMonitor für TD_SCMonitor
	/// dataaccessobject CertMonitorUser_DiagramData für TD_CertMonitorUser_DiagramData
	/// dataaccessobject CertMonitorUser_DiagramDetailData für TD_CertMonitorUser_DiagramDetailData
	/// dataaccessobject CertMonitorUser_DiagramIntegrityDetailData für TD_CertMonitorUser_DiagramIntegrityDetailData
	/// </summary>
	/// <remarks>
	///	Created by MultiTierQuickStart on 07.09.2015
	/// </remarks>
	public class SCMonitor : eCDataLib, IDataLib {
		/// <summary>
		/// dataaccessobject SCMonitor für TD_SCMonitor
		/// </summary>
		public const string _SCMonitor							= "SCMonitor";
		/// <summary>
		/// dataaccessobject CertMonitorUser_DiagramData für TD_CertMonitorUser_DiagramData
		/// </summary>
		public const string _CertMonitorUser_DiagramData		= "CertMonitorUser_DiagramData";
		/// <summary>
		/// dataaccessobject CertMonitorUser_DiagramDetailData für TD_CertMonitorUser_DiagramDetailData
		/// </summary>
		public const string _CertMonitorUser_DiagramDetailData	= "CertMonitorUser_DiagramDetailData";
		/// <summary>
		/// dataaccessobject CertMonitorUser_DiagramIntegrityDetailData für TD_CertMonitorUser_DiagramIntegrityDetailData
		/// </summary>
		public const string _CertMonitorUser_DiagramIntegrityStatusDetailData	= "CertMonitorUser_DiagramIntegrityDetailData";

		#region private static fields

		/// <summary>
		/// Static, so every SCMonitor instance shares one cached meta DataSet; each class in this
		/// library keeps its own.
		/// </summary>
		private static DataSet	_dsMeta;

		/// <summary>
		/// Extension für KoSampleMonitor.
		/// </summary>
		/// <param name="tableName">
		/// Optionaler Tablename, der anstelle von "TD_SCMonitor" verwendet wird.
		/// </param>
		public SCMonitor(string tableName) {
			// A null or empty name falls back to "SCMonitor". The name is also the key in DsDaten,
			// so DtSCMonitor follows whatever is passed here.
			TableName = string.IsNullOrEmpty(tableName) ? _SCMonitor : tableName;
		}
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
			// Assigns a new meta DataSet on each call, before any tables are added to it.
			DataSet newDs = this.DsMeta = new DataSet();
			// Colour lookup with deleted rows shown. DtFarben reads it under the name "hilFarben".
			newDs.Tables.Add(GetHilfsDaten("Farben", eCDataLib.StDeletedRow.Show));
		}
		#endregion

		/// <summary>
		/// Uses TableName, not _SCMonitor, so it finds the table under the name given to the
		/// constructor.
		/// </summary>
		public System.Data.DataTable DtSCMonitor { get { return DsDaten.Tables[this.TableName]; } }
		public System.Data.DataTable DtCertMonitorUser_DiagramData { get { return DsDaten.Tables[_CertMonitorUser_DiagramData]; } }
		public System.Data.DataTable DtCertMonitorUser_DiagramDetailData { get { return DsDaten.Tables[_CertMonitorUser_DiagramDetailData]; } }

		public System.Data.DataTable DtFarben { get { return DsMetaDaten.Tables["hilFarben"]; } }
		public string TableName { get; private set; }

		/// <summary>
		/// Does nothing; loading goes through the typed overloads.
		/// </summary>
		void IDataLib.GetDaten(string[] param) {
		}


		public void GetDaten(Guid fk_Person, bool isPredecessor) {
			// The data access object is SCMonitor, but the rows land in TableName. Parameters are
			// strings in this order: person key, then predecessor flag as "True" or "False".
			DataTable dt = addDsTable(_SCMonitor, this.TableName, true, false, new string[] { fk_Person.ToString(), isPredecessor.ToString() });
		}



		/// <summary>
		/// Both diagram tables are loaded for the same person. GetDiagramData later looks one of
		/// them up by name.
		/// </summary>
		public void GetDatenDiagramm(Guid fk_Person) {
			addDsTable(_CertMonitorUser_DiagramData, new string[] { fk_Person.ToString() });
			addDsTable(_CertMonitorUser_DiagramDetailData, new string[] { fk_Person.ToString() });
		}


		public void GetIntegrityStatusDatenDiagramm(Guid fk_Person) {
			addDsTable(_CertMonitorUser_DiagramIntegrityStatusDetailData, new string[] { fk_Person.ToString() });
		}

		public class DiagramData {
			public string element { get; set; }
			public List<DiagramDataEntry> data { get; set; }
		}

		public class DiagramDataEntry{
			public int value { get; set; }
			public string label { get; set; }
			public int colourkey { get; set; }
		}


		/// <summary>
		/// Builds one chart figure for the CertMonitorUser key pk from the already loaded table
		/// tableName, ordered by Sort. If tableName was not loaded, dtDiagramm is null and Select
		/// throws.
		/// </summary>
		public DiagramData GetDiagramData(Guid pk,string id, string tableName) {
			DataTable dtData = DtCertMonitorUser_DiagramData;
			DataTable dtDiagramm = DsDaten.Tables[tableName];
			// A Guid formats as hex digits and hyphens only, so quoting it inside the filter
			// holds.
			DataRow[] drData = dtDiagramm.Select(String.Format("PK_CertMonitorUser = '{0}'", pk),"Sort");

			DiagramData ret = new DiagramData() { element = id, data = new List<DiagramDataEntry>() };
			for (int i = 0; i < drData.Length; i++) {
				// Anzahl and FK_Colour must be non-null integers, because Field<int> throws on
				// DBNull.
				ret.data.Add(new DiagramDataEntry() {
					value = drData[i].Field<int>("Anzahl"),
					label = drData[i]["CBez"].ToString(),
					colourkey = drData[i].Field<int>("FK_Colour")
				});
			}
			// With no rows, one entry is returned with value 1, an empty label and a fixed colour
			// key, so the chart always has one segment.
			if (drData.Length == 0) {
				ret.data.Add(new DiagramDataEntry() {
					value = 1,
					label = "",
					colourkey = 0x2f6988
				});
			}
			return ret;
		}

		public void Update() {
		}


	}
}
