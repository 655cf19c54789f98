/*
 * Searches the product master. Each GetDaten overload turns its arguments into a string array and
 * passes it to addDsTable under the name "ProduktStammSuche", and DtProduktStammSuche reads that
 * table back from DsDaten. GetProduktStamm queries the same data access object directly and
 * returns its table without placing it in DsDaten. The metadata holds one lookup of search kinds.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.Web.Configuration;
using System.Web;

namespace Midetec.eCLib
{
	public class ProduktStammSuche : eCDataLib, IDataLib
	{
		#region Eigenschaften

		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}
		/// <summary>
		/// Returns null while DsDaten has no table of this name, for example before any search has
		/// run.
		/// </summary>
		public DataTable DtProduktStammSuche
		{
			get { return DsDaten.Tables[_produktStammSuche]; }
		}
		#endregion
		#region Konstruktor

		public ProduktStammSuche()
			: base()
		{
		}
		#endregion
		#region IDataLib Members

		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet ds = DsMeta;
			try
			{
				ds.Tables.Add(GetHilfsDaten("ProduktStammSucheArt", true, eCDataLib.StDeletedRow.Show));
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		#endregion
		#region Konstanten

		public const string _produktStammSuche = "ProduktStammSuche";
		#endregion
		#region Interne Variable
		#endregion
		#region Konstruktor
		#endregion
		#region  Interne Methoden
		#endregion
		#region Methoden
		public void GetDaten(string[] param)
		{
			this.addDsTable(_produktStammSuche, param);
		}
		/// <summary>
		/// Absent Guids become empty strings, and the flag becomes "True" or "False". Example: a
		/// null fk_ZertGruppe gives "" as the fourth parameter, and the default nurWarengruppe
		/// gives "False" as the eighth.
		/// </summary>
		public void GetDaten(string bezeichnung, string codeGes, int art, Guid? fk_ZertGruppe, Guid? fk_ProdGruppe, Guid? fk_Produktstamm, string artV, bool nurWarengruppe = false)
		{
			string[] param = new string[] { bezeichnung,
													  codeGes,
													  art.ToString(),
													  fk_ZertGruppe.HasValue ? fk_ZertGruppe.Value.ToString() : "",
													  fk_ProdGruppe.HasValue ? fk_ProdGruppe.Value.ToString() : "",
													  fk_Produktstamm.HasValue ? fk_Produktstamm.Value.ToString() : "",
													  artV,
													  nurWarengruppe.ToString()};
			this.addDsTable(_produktStammSuche, param);
		}
		/// <summary>
		/// Optional keys are passed on as null rather than "", unlike the Guid overload of
		/// GetDaten.
		/// </summary>
		public DataTable GetProduktStamm(string bezeichnung,
											string codeGes,
											string art,
											string fk_ZertGruppe = null,
											string fk_ProdGruppe = null,
											string fk_Produktstamm = null,
											string artV = null,
											bool nurWarengruppen = false)
		{
			return getDataAccessObject(_produktStammSuche).GetDaten(new string[] { bezeichnung,
																				   codeGes,
																				   art,
																				   fk_ZertGruppe,
																				   fk_ProdGruppe,
																				   fk_Produktstamm,
																				   artV,
																				   nurWarengruppen.ToString() });
		}
		/// <summary>
		/// Makes the same addDsTable call as the five-argument GetDaten overload but discards the
		/// table it returns.
		/// </summary>
		public void GetDatenNoDsClear(string bez, string codes, string typ, string fkzert, string fkkat)
		{
			this.addDsTable(_produktStammSuche, new string[] { bez, codes, typ, fkzert, fkkat });
		}
		public DataTable GetDaten(string bez, string codes, string typ, string fkzert, string fkkat)
		{

			return this.addDsTable(_produktStammSuche, new string[] { bez, codes, typ, fkzert, fkkat });
		}
		public void Update()
		{
			try
			{
				BeginnTran();
				CommitTran();
			}
			catch (Exception ex)
			{
				RollBackTran();
				throw ex;
			}
		}
		#endregion

	}
}
