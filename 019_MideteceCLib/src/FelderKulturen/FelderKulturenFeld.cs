/*
 * Builds the lookup tables for a field-plot form: countries, federal states and three helper
 * lists. Three of those helper tables are cloned under second names, so a second set of bound
 * controls gets independent copies. Loading data only clears DsDaten, and Update does nothing.
 */
using System.Data;
using ValnoVio.eCInterfaces;


namespace Midetec.eCLib.FelderKulturen
{
	public class FelderKulturenFeld : eCDataLib, IDataLib
	{
		/// <summary>
		/// Static, so every instance of this class shares one meta DataSet; the _DsMeta override
		/// points the base class's storage at it.
		/// </summary>
		private static DataSet _dsMeta;

		protected override DataSet _DsMeta
		{
			get{return _dsMeta;}
			set{_dsMeta = value;}
		}

		public FelderKulturenFeld()
		{
		}

		public override void GetMetaDaten()
		{
			this.DsMeta = new DataSet();

			this.DsMeta.Tables.Add( this.GetLaender("StLaender"));
			this.DsMeta.Tables.Add( this.GetBundeslaender("Bundesland"));
			this.DsMeta.Tables.Add( this.GetHilfsDatenLeer("FelderKulturenParcelCompliance", StDeletedRow.Show));
			this.DsMeta.Tables.Add( this.GetHilfsDatenLeer("FeldstueckNutzungsArt", StDeletedRow.Show));
			this.DsMeta.Tables.Add( this.GetHilfsDatenLeer("FeldstueckRechtsverhaeltnis", StDeletedRow.Show));

			this.DsMeta.Tables["hilBundesland"].DefaultView.RowFilter = "FK_ISOCode ='--'";

			// Copy duplicates both schema and rows, so the renamed table can be filtered on its
			// own. The rename is required before adding it, because a DataSet rejects a second
			// table with the same name.
			DataTable dt= this.DsMeta.Tables["hilFelderKulturenParcelCompliance"].Copy();
			dt.TableName = "hilFeldstueckZuKdlDetailParcelCompliance";
			this.DsMeta.Tables.Add(dt);

			dt = this.DsMeta.Tables["hilFeldstueckNutzungsArt"].Copy();
			dt.TableName = "hilFeldstueckZuKdlDetailNutzungsArt";
			this.DsMeta.Tables.Add(dt);

			dt = this.DsMeta.Tables["hilFeldstueckRechtsverhaeltnis"].Copy();
			dt.TableName = "hilFeldstueckZuKdlDetailRechtsverhaeltnis";
			this.DsMeta.Tables.Add(dt);
		}

		public void GetDaten(string[] param)
		{
			this.DsDaten.Clear();
		}

		public void	Update()
		{
		}
	}
}
