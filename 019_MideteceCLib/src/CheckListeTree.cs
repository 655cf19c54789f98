using System;
using System.Xml.Serialization;
using System.Data;
using System.Data.OleDb;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	public class CheckListeTree: eCDataLib, IDataLib
	{
		private static System.Data.DataSet _dsMeta = null;

		/// <summary>
		/// Art des Treeaufbaux
		/// </summary>
		public enum ChecklisteTreeArt 
		{
			/// <summary>
			/// The integer values are sent to the query as text, so renumbering changes what the
			/// query receives.
			/// </summary>
			GesamtInklMassnahmen = 0,
			NurLeitfaden = 1,
			NurCheckpunkte = 2
		};
		/// <summary>
		/// CLTREE names both the data-access object and the tree table; CLTOP names only the
		/// top-node table.
		/// </summary>
		private const string CLTREE = "CheckListeTree";			
		private const string CLTOP = "CheckListeTop";

		protected override DataSet _DsMeta
		{
			get{return _dsMeta;}
			set{_dsMeta = value;}
		}

		public override void GetMetaDaten()
		{
		}

		/// <summary>
		/// Checklistenbaum
		/// </summary>
		public System.Data.DataTable DtChecklisteTree 
		{ 
			get { return DsDaten.Tables[CLTREE]; }
		}

		/// <summary>
		/// Checklistenbaum Top (inklusive Leitfadendaten)
		/// </summary>
		public System.Data.DataTable DtChecklisteTop 
		{ 
			get { return DsDaten.Tables[CLTOP]; }
		}

		public CheckListeTree() : base()
		{
		}

		/// <summary>
		/// Baum zum Leitfaden aufbauen
		/// </summary>
		/// <param name="fK_Leitfaden">Leitfaden</param>
		/// <param name="lfSprache">Sprache des Leitfadens</param>
		public void GetCLTreeLeitfaden_Checkpunkte (System.Guid fK_Leitfaden, string lfSprache)
		{
		}

		/// <summary>
		/// Daten für den Baum der Checkliste holen
		/// </summary>
		public DataTable GetDaten(Guid fk_Leitfaden, ChecklisteTreeArt art, string lfSprache)
		{
			// Top-Node-Info holen (die eigenschaften des leitfadens)
			this.addDsTable(CLTREE, CLTOP, true, false, new string[] { fk_Leitfaden.ToString(),"1" ,lfSprache});

			// Baum der Checkliste holen

			return this.addDsTable(CLTREE, CLTREE,  true, false, new string[] { fk_Leitfaden.ToString(),((int)art).ToString(),  lfSprache});

		}

		/// <summary>
		/// Methode zum Datenauslesen
		/// </summary>
		/// <param name="param">Parameter falls notwendig</param>
		public void GetDaten( string[] param)
		{
			// Clear removes rows but keeps the tables and their schemas.
			this.DsDaten.Clear();
			
			// Holen des Leitfaden zum Checklistenbaum
			// (nur top)
			IDataAccessLayerBase.IDataAccessObject lDaoTree = this.getDataAccessObject(CLTREE);
			// param[0] is required; "1" fetches only the top level.
			string[] newParam = new string[]{param[0], "1"};
			
			DataTable dt = lDaoTree.GetDaten(newParam);
			// Renamed so the top rows do not merge into the tree table, which has the data-access
			// object's name.
			dt.TableName = CLTOP;
			this.DsDaten.Merge(dt);
			// Holen des Checklistenbaum
			newParam[1] = (param.Length >= 2 ? param[1] : "0" );
			this.DsDaten.Merge(lDaoTree.GetDaten(newParam));
		}

		/// <summary>
		/// Methode zum Speichern
		/// </summary>
		public void Update()
		{
			IDataAccessLayerBase.IDataAccessObject lDao = this.getDataAccessObject("CheckListeTreeSort", true);
			// Saves without a transaction, through a separate sort data-access object.
			lDao.Update(this.DsDaten.Tables[CLTREE]);
		}
	
	}
 
}
