/*
 * Supports a report on conditions. GetMetaDaten loads lookup tables, and GetDaten loads work
 * products and report templates plus an empty "AuswertungAuflagenSuche" table. Suchen runs the
 * search procedure and replaces that table's columns and rows with the result. GetSQL returns a
 * stored SQL text by type from an "Auswertungen" metadata table, when that table is present.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BusinessLayerBase;


namespace Midetec.eCLib
{
	/// <summary>
	/// businesslibrary eCert
	/// </summary>
    public class AuswertungAuflagen : eCDataLib, ValnoVio.eCInterfaces.IDataLib
	{
		/// <summary>
		/// Static, so all instances share one metadata set.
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

		#region GetMetaDaten
		public override void GetMetaDaten()
		{
			DsMeta = new System.Data.DataSet();
			System.Data.DataSet dsD = DsMeta;
			try
			{
				dsD.Tables.Add(GetHilfsDaten("AuswertungAuflagenAusgabeArt", StDeletedRow.Show));
				IDataAccessLayerBase.IDataAccessObject accObj = getDataAccessObject("Auswertungen");
				dsD.Tables.Add(accObj.GetDaten(new string[] { "AuswertungAuflagenAusgabeArt" }));
			}
			catch (System.Exception exp)
			{
				throw exp;
			}
		}
		#endregion
		#region GetDaten
		public void GetDaten(string[] param)
		{
			System.Data.DataSet dsD = new System.Data.DataSet();
			try
			{
				IDataAccessLayerBase.IDataAccessObject accObj = getDataAccessObject("AuswertungAuflagenVorlagen"); 
				IDataAccessLayerBase.IDataAccessObject accObjMan = getDataAccessObject("KonCheckWorkProdukte");
				dsD.Tables.Add(accObjMan.GetDaten(param));

				dsD.Tables.Add(accObj.GetDaten());

				// An empty table with this name is added because Suchen clones it and trims its
				// columns, and it expects the table to exist.
				dsD.Tables.Add("AuswertungAuflagenSuche");
				DsDaten.Merge(dsD);
			}
			catch (System.Exception exp)
			{
                throw exp;
			}
		}
		#endregion
		#region Update
		public void Update()
		{
			IDataAccessLayerBase.IDataAccessObject accObj = getDataAccessObject("AuswertungAuflagen", true);
			try
			{				
				BeginnTran();
				accObj.Update(DsDaten.Tables["AuswertungAuflagen"]);
				CommitTran();
			}
			catch(System.Exception exp)
			{
				RollBackTran();
				throw exp;
			}
		}
		#endregion

		#region Suchen
		public void Suchen(IDataAccessLayerBase.ProzedurParameterCollection SQL)
		{
			// @Sprache is added only when the caller has not set it, but @FK_User is added every
			// time.
			if (!SQL.Contains("@Sprache"))SQL.Add("@Sprache", Midetec.eCLib.User.Sprache);
			SQL.Add("@FK_User", Midetec.eCLib.User.PK_Person);

			string tableName = "AuswertungAuflagenSuche";

			DataTable neueDaten = ExecuteProcedur("eCert_AuswertungAuflagenSuche@Sel", tableName, SQL, null , 300);

			//spaltenstruktur aus ergebnistabelle entfernen falls bei dieser auswertung nicht benötigt
			DataTable metaTabelle = DsDaten.Tables[tableName].Clone();
			// The loop runs over a clone, because removing columns from the live table while
			// walking its own Columns collection would fail. Columns the new result lacks are
			// dropped, and Merge adds any columns that exist only in the result, so the table ends
			// up with the columns of this search.
			foreach (DataColumn col in metaTabelle.Columns)
			{
				if (!neueDaten.Columns.Contains(col.Caption))
					DsDaten.Tables[tableName].Columns.Remove(col.Caption);
			}

			if(DsDaten.Tables.Contains(tableName))DsDaten.Tables[tableName].Clear();
			DsDaten.Merge(neueDaten);			

		}
		#endregion

    public string GetSQL(string fk_art)
    {
      // Returns null when the table is missing or when no row has FK_ST equal to fk_art. fk_art is
      // concatenated into the filter, so it must form a valid expression such as a number. If
      // several rows match, only the first row's SQL is returned.
      if (DsMeta.Tables.Contains("Auswertungen"))
      {
        DataRow[] rows = DsMeta.Tables["Auswertungen"].Select("FK_ST = " + fk_art);
        if (rows.Length > 0)
          return rows[0]["SQL"].ToString();
        return null;
      }
      return null;
    }

		#region Constructor
		public AuswertungAuflagen()
		{
		}
		#endregion

	}
}
