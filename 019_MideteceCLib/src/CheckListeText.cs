/*
 * Holds one checklist text and its language rows, and mirrors the first loaded row's PK and ID in
 * two fields. GetDaten fetches the CheckListeText and ChecklisteTextSprache tables, replaces
 * DsDaten with them, then copies the two keys or resets them to LeerGuid. NeuerCheckListenText
 * adds a row, saves it with Update and reloads by the new guid. GetDatenLoc loads only the text
 * table plus the metadata.
 */
using System;
using System.Xml.Serialization;
using System.Data;
using System.Data.OleDb;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	public class CheckListeText: eCDataLib, IDataLib
	{
		#region Local Objects

		#region Attributes

		#region Private Attributes
		/// <summary>
		/// Set from the first loaded row by GetDaten; the constructor starts it at LeerGuid.
		/// </summary>
		private string _pk_CheckListeText = "";
		private string _id_CheckListeText = "";
		#endregion

		#region Public Attributes
		private static System.Data.DataSet _dsMeta = null;
		#endregion

		#endregion

		#region Properties

		protected override DataSet _DsMeta
		{
			get{return _dsMeta;}
			set{_dsMeta = value;}
		}

		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
		}

		/// <summary>
		/// PK des CheckListeText
		/// </summary>
		public string PK_CheckListeText
		{
			get{return _pk_CheckListeText;}
			set{_pk_CheckListeText = value;}
		}
		/// <summary>
		/// ID des CheckListeText
		/// </summary>
		public string ID_CheckListeText
		{
			get{return _id_CheckListeText;}
			set{_id_CheckListeText = value;}
		}

		#endregion
		#endregion
		#region Constructor

		/// <summary>
		/// Standardkonstruktor
		/// </summary>
		public CheckListeText() : base()
		{
			//Leere Guids erzeugen
			_pk_CheckListeText = LeerGuid;
			_id_CheckListeText = LeerGuid;
		}

		#endregion
		#region public Methods

		/// <summary>
		/// Daten eines CheckListeText laden
		/// </summary>
		/// <param name="param">0: Guid des CheckListeText, 1 (optional): Sprache</param>
		public void GetDaten(params string[] param)
		{
			System.Data.DataSet lDs = new DataSet();
			
			IDataAccessLayerBase.IDataAccessObject lDaoText = this.getDataAccessObject("CheckListeText");
			lDaoText.Sprache = Sprache;
			lDaoText.User = User;
			IDataAccessLayerBase.IDataAccessObject lDaoTextStd = this.getDataAccessObject("ChecklisteTextSprache");
			lDaoTextStd.Sprache = Sprache;
			lDaoTextStd.User = User;
			lDs.Tables.Add(lDaoText.GetDaten( param ));
			lDs.Tables.Add(lDaoTextStd.GetDaten( param ));
			if ( this.DsDaten.Tables.Count > 0) this.DsDaten.Tables[0].Constraints.Clear();
			// Tables.Clear removes the tables themselves, not just their rows, so after the merge
			// the schema comes only from the two freshly fetched tables.
			this.DsDaten.Tables.Clear();
			this.DsDaten.Merge(lDs);
			
			// Pk bzw. Id des CheckListeText holen
			if ( DsDaten.Tables[0].Rows.Count > 0)
			{
				// Only the first row counts. If the query returns no rows, for instance when
				// loaded with LeerGuid, both fields fall back to LeerGuid.
				_pk_CheckListeText	= DsDaten.Tables[0].Rows[0]["PK_CheckListeText"].ToString();
				_id_CheckListeText	= DsDaten.Tables[0].Rows[0]["ID_CheckListeText"].ToString();
			}
			else
			{
				// Leere Guids erzeugen
				_pk_CheckListeText = LeerGuid;
				_id_CheckListeText = LeerGuid;
			}

		}


		/// <summary>
		/// Methode zum Speichern des CheckListeText
		/// </summary>
		public void Update()
		{
			try
			{
				IDataAccessLayerBase.IDataAccessObject lDao = this.getDataAccessObject("CheckListeText", true);
				this.BeginnTran();
				// Tables[0] is the CheckListeText table, which GetDaten and GetDatenLoc add first;
				// the language table is not written.
				lDao.Update(this.DsDaten.Tables[0]);
				this.CommitTran();
			}
			catch 
			{ 
				this.RollBackTran();
				// The bare throw keeps the original stack trace after the rollback.
				throw;
			}
		}

		/// <summary>
		/// Checkliste anlegen
		/// </summary>
		/// <param name="art">Art der Checkliste</param>
		/// <returns>PK_CheckListeText</returns>
		public string NeuerCheckListenText(string art, string spracheLeitfaden)
		{
			// Loads an empty set through GetDaten(LeerGuid) when DsDaten has no tables beyond the
			// metadata ones. For example, 2 tables in DsDaten and 2 in DsMetaDaten gives 0, which
			// triggers the load.
			if (DsDaten.Tables.Count -this.DsMetaDaten.Tables.Count <= 0) this.GetDaten(new string[] {LeerGuid});
			DataTable chklistetext = new DataTable();
			// The three names are checked in turn, and the last one present wins.
			if (DsDaten.Tables["CheckListeText" ] != null) 
			{
				chklistetext = DsDaten.Tables["CheckListeText"];
			}
			if (DsDaten.Tables["CheckListeText1"] != null) 
			{
				chklistetext = DsDaten.Tables["CheckListeText1"];
			}
			if (DsDaten.Tables["CheckListeText2"] != null) 
			{
				chklistetext = DsDaten.Tables["CheckListeText2"];
			}

			if (DsDaten != null) 
				{
					// One new guid is used as both PK and ID. User must parse as a guid, or new
					// Guid throws FormatException.
					string guid = Guid.NewGuid().ToString();
					DataRow lDr = chklistetext.NewRow();
					lDr["PK_CheckListeText"]= new Guid(guid);
					lDr["ID_CheckListeText"]= new Guid(guid);
					lDr["FK_User"]			= new Guid(User);
					lDr["Bezeichnung"] = "Neu";
					lDr["Art"] = art;
					lDr["Sprache"] = spracheLeitfaden;
					chklistetext.Rows.Add(lDr);
					this.Update();
					// Reloading by the new guid refreshes DsDaten and sets both key fields to the
					// created text before the guid is returned.
					this.GetDaten(new string[]{guid});
					return guid;
				}
				else
				{
					return "";
				}
						
		}
		/// <summary>
		/// Daten der CheckListeText-Tabelle ohne file-download
		/// </summary>
		/// <param name="param">0: Guid von CheckListeText</param>
		public void GetDatenLoc( string[] param)
		{
			System.Data.DataSet lDs = new DataSet();
			IDataAccessLayerBase.IDataAccessObject lDao = this.getDataAccessObject("CheckListeText");
			lDao.Sprache = Sprache;
			lDao.User = User;
			lDs.Tables.Add(lDao.GetDaten( param ));
			this.DsDaten.Tables.Clear();
			// Only the CheckListeText table is merged, followed by the metadata. The language
			// table is left out, and the PK and ID fields keep their earlier values.
			this.DsDaten.Merge(lDs.Tables["CheckListeText"]);
			this.DsDaten.Merge(this.DsMetaDaten);
		}

		#endregion
	}
}
