/*
 * Loads and saves checklist document rows through the ChecklisteDocumente data access object,
 * keeping them in the inherited DsDaten set. GetDaten fills DsDaten with the fetched table
 * followed by the metadata tables, and Update writes the first table back inside a transaction, so
 * a load must come before a save.
 */
using System;
using System.Xml.Serialization;
using System.Data;
using System.Data.OleDb;
using ValnoVio.eCInterfaces;
using System.Data.SqlClient;

namespace Midetec.eCLib
{
	public class CheckListeDocument: eCDataLib, IDataLib
	{
		#region Local Objects

		#region Attributes

		#region Public Attributes

		/// <summary>
		/// Static, so one metadata set is shared by every instance of this class.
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
		public CheckListeDocument() : base()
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
		/// Daten der Checklisten-Dokumente auslesen
		/// </summary>
		/// <param name="param">Parameter für die Abfrage</param>
		public void GetDaten(string[] param)
		{
			System.Data.DataSet lDs = new DataSet();
			try
			{
				IDataAccessLayerBase.IDataAccessObject lDao = this.getDataAccessObject("ChecklisteDocumente");
				lDs.Tables.Add(lDao.GetDaten(param));

				// DataSet.Clear empties the rows but keeps the tables, so rows from an earlier
				// load don't survive next to the new ones.
				this.DsDaten.Clear();
				this.DsDaten.Merge(lDs);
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
			IDataAccessLayerBase.IDataAccessObject lDao = this.getDataAccessObject("ChecklisteDocumente", true);

			try
			{
				this.BeginnTran();
				// Relies on the fetched table being first in DsDaten; the metadata tables merged
				// after it are not written.
				lDao.Update(this.DsDaten.Tables[0]);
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
