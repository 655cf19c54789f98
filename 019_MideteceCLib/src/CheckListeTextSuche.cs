// Class collection CheckListeText
using System;
using System.Xml.Serialization;
using System.Data;
using System.Data.OleDb;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	/*=============================================================================
	 *
	 * Class CheckListeTextSuche
	 * .
	 * Diese Klasse ist die Sammelklasse für CheckListeText
	 */

	public class CheckListeTextSuche: eCDataLib, IDataLib
	{
		#region Local Objects

		#region Attributes

		#region Public Attributes

		/// <summary>
		/// Shared by all instances; GetMetaDaten adds no tables to it.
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
		public CheckListeTextSuche() : base()
		{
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
		/// Daten aller CheckListeText auslesen
		/// </summary>
		/// <param name="param">param0: Suchstring</param>
		public void GetDaten(string[] param)
		{
			System.Data.DataSet lDs = new DataSet();
			try
			{
				
				IDataAccessLayerBase.IDataAccessObject lDao = this.getDataAccessObject("CheckListeTextSuche");
				// The language and user are set on the data-access object before the query runs.
				lDao.Sprache = this.Sprache;	//Dies ist das Dokumenten"Fachtext"-Sprache
				lDao.User = User;			//Die Login-ID des Anwenders


				// param[0] is the search string; it is passed on unchanged.
				lDs.Tables.Add(lDao.GetDaten(param));
				
				// Clearing before merging keeps earlier search hits out of the new result.
				this.DsDaten.Clear();
				this.DsDaten.Merge(lDs);

				// Lookup tables are merged in after the search result.
				this.DsDaten.Merge(this.DsMetaDaten);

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
				// Opens and commits a transaction without writing anything.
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
