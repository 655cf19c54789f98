/*
 * Loads the import/export data for one checklist text. GetDaten queries the CheckListeImportExport
 * and CheckListeZuAbweichungMassnahmeImportExport data access objects, both with the guid in
 * param[0], and puts the two tables into DsDaten. The constructor calls GetMetaDaten, which
 * assigns a new empty DataSet to DsMeta on every construction.
 */
using System;
using System.Xml.Serialization;
using System.Data;
using System.Data.OleDb;
using ValnoVio.eCInterfaces;
using System.Data.SqlClient;

namespace Midetec.eCLib
{
	public class CheckListeImportExport: eCDataLib, IDataLib
	{
		#region Local Objects

		#region Attributes

		#region Public Attributes

		/// <summary>
		/// Static, so the metadata set is shared by all instances and replaced whenever one is
		/// constructed.
		/// </summary>
		private static System.Data.DataSet _dsMeta = null;

		#endregion

		#endregion

		#region Properties
		protected override DataSet _DsMeta
		{
			get{return _dsMeta;}
			set{_dsMeta = value;}
		}
		#endregion
		#endregion
		#region Constructor

		/// <summary>
		/// Standardkonstruktor
		/// </summary>
		public CheckListeImportExport() : base()
		{
			GetMetaDaten();
		}

		#endregion
		#region public Methods

		/// <summary>
		/// Metadaten auslesen
		/// </summary>
		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet lDsMeta = DsMeta;

			try
			{
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Daten eines CheckListeText laden
		/// </summary>
		/// <param name="param">0: Guid der CheckListeTexte</param>
		public void GetDaten( string[] param)
		{
			System.Data.DataSet lDs = new DataSet();
			try
			{

				IDataAccessLayerBase.IDataAccessObject lDaoCheckListeText	= this.getDataAccessObject("CheckListeImportExport");
				IDataAccessLayerBase.IDataAccessObject lDaoAbweichung		= this.getDataAccessObject("CheckListeZuAbweichungMassnahmeImportExport");
				// Only param[0] is forwarded to each query, so further entries are ignored; an
				// empty array throws IndexOutOfRangeException.
				lDs.Tables.Add(lDaoCheckListeText.GetDaten( new String[] {param[0]} ));
				lDs.Tables.Add(lDaoAbweichung.GetDaten( new String[] {param[0]}) );
			
				this.DsDaten.Clear();
				// No metadata merge follows, so DsDaten holds only rows from the two fetched
				// tables.
				this.DsDaten.Merge(lDs);

			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Methode zum Speichern
		/// </summary>
		public void Update()
		{
			try
			{
				this.BeginnTran();
				this.CommitTran();
			}
			catch (Exception e)
			{
				this.RollBackTran();
				throw e;
			}
		}
		#endregion
	}
}
