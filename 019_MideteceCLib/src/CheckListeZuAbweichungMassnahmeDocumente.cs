/*
 * Loads and saves the document rows linked to a checklist's deviations and measures through the
 * data access object of the same name. GetDaten fetches one table with the caller's parameters,
 * clears DsDaten and merges that table followed by the metadata. Update writes DsDaten.Tables[0]
 * back inside a transaction, rolling back and rethrowing on failure.
 */
using System;
using System.Data;
using System.Data.OleDb;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{

	public class CheckListeZuAbweichungMassnahmeDocumente: eCDataLib, IDataLib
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
		public CheckListeZuAbweichungMassnahmeDocumente() : base()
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
		/// Methode zum Datenauslesen
		/// </summary>
		/// <param name="param">Parameter falls notwendig</param>
		public void GetDaten(string[] param)
		{
			System.Data.DataSet lDs = new DataSet();

			try
			{
				IDataAccessLayerBase.IDataAccessObject lDao = this.getDataAccessObject("CheckListeZuAbweichungMassnahmeDocumente");
				// param is passed through unchanged; the data access object decides what its
				// entries mean.
				lDs.Tables.Add(lDao.GetDaten( param ) );

				// Clearing first keeps rows from an earlier load out of the new result, while the
				// tables themselves stay.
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
			IDataAccessLayerBase.IDataAccessObject lDao = this.getDataAccessObject("CheckListeZuAbweichungMassnahmeDocumente", true);

			try
			{
				this.BeginnTran();
				// Relies on the fetched table being first in DsDaten; the metadata tables merged
				// afterward are not saved.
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
