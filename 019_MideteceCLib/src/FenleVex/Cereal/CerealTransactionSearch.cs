/*
 * Searches cereal settlements and checks whether a new settlement of a given type may be created
 * for a person. The metadata DataSet is held in a static field, so all instances share it and each
 * GetMetaDaten call replaces it. IsNewTransactionAllowed relies on GetDatenTransactionAllowed
 * having filled its table first; otherwise it returns false.
 */
using System;
using System.Data;
using System.Linq;
using Midetec.Core.Data;

namespace Midetec.eCLib.FenleVex.Cereal
{
  public class CerealTransactionSearch : eCDataLib
  {
		#region Enumerations

		#endregion

		#region Konstanten

		/// <summary>
		/// Suchergebnis.
		/// </summary>
		public const string SearchDataTableName = "CerealTransactionSearch";

		#endregion

		#region Konstruktoren

		public CerealTransactionSearch()
      : base()
    {
    }

    public CerealTransactionSearch(DataSet ds)
      : base()
    {
      DsDaten = ds;
    }

		#endregion

		#region Metadaten

		private static DataSet _dsMeta;

		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}

		#region Öffentliche Methoden

		public override void GetMetaDaten()
		{
			DataSet dsMeta = DsMeta = new DataSet();

			DataTable dtTransactionType = GetHilfsDaten("CerealTransactionType", StDeletedRow.Show);
			dsMeta.Tables.Add(dtTransactionType);
		}

		#endregion

		#endregion

		#region Geschäftslogik

		#region Öffentliche Methoden

		public bool IsNewTransactionAllowed(CerealTransaction.CerealTransactionType type)
		{
			if(!this.Daten.Tables.Contains("CerealSeasonForNewTransaction"))
				return false;

			// A new settlement is allowed only when exactly one row matches the type; zero matches
			// and several matches both give false.
			if(this.Daten.Tables["CerealSeasonForNewTransaction"].Select(String.Format("FK_CerealTransactionType='{0}'",((int)(type)).ToString())).Count() == 1)
				return true;

			return false;
		}
		#endregion

		#endregion

		#region Daten

		#region Öffentliche Methoden

		public void GetDatenSuche(DateTime? dateFrom, DateTime? dateTo, int fkTransactionType, Guid fkPerson)
		{
			// A null date becomes an empty string. The parameters are passed in the order dates,
			// person, type, which differs from the method's own parameter order.
			FillDaten(SearchDataTableName,  new string[] {dateFrom.ToString(), dateTo.ToString(), fkPerson.ToString(), fkTransactionType.ToString()});
		}

		public void GetDatenTransactionAllowed(Guid fkPerson)
		{
			FillDaten("CerealSeasonForNewTransaction",  new string[] {0.ToString(), fkPerson.ToString()});
		}

    #endregion

    #endregion
  }
}
