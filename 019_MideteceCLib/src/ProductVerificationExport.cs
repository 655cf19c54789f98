/*
 * Supplies the from and to lists of years and months for a product verification export, and loads
 * the export rows for the given parameters. Update does nothing.
 */
using System.Data;
using System;

namespace Midetec.eCLib
{
	/// <summary>
	/// businesslibrary eCert
	/// </summary>
    public class ProductVerificationExport : eCDataLib, ValnoVio.eCInterfaces.IDataLib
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

		#region Constructor
		public ProductVerificationExport()
		{
		}
		#endregion

        #region GetMetaDaten
        public override void GetMetaDaten()
        {
            DsMeta = new System.Data.DataSet();

            int aktuellesJahr = DateTime.Now.Year;

            // Liste für Jahr von (letztes Jahr)
            System.Data.DataTable dt = new System.Data.DataTable("hilJahreVon");
            dt.Columns.Add("Key", typeof(int));
            dt.Columns.Add("Bezeichnung", typeof(string));

            dt.PrimaryKey = new System.Data.DataColumn[] {dt.Columns[0]}; // Muss auf KEY zeigen!!
            // Adds six rows: the current year and the five years before it, so a current year Y
            // gives Y down to Y-5. LoadDataRow looks each row up by the primary key and updates a
            // match instead of adding a second row.
            for (int i = 0; i <= 5; i++)
            {
                dt.LoadDataRow(new Object[] {aktuellesJahr - i, (aktuellesJahr - i).ToString()}, true);
            }
            // The "to" list is a separate copy so it does not share rows with the "from" list, and
            // the months below are handled the same way.
            System.Data.DataTable dt2 = dt.Copy();
            dt2.TableName = "hilJahreBis";
            DsMeta.Tables.Add(dt);
            DsMeta.Tables.Add(dt2);

            // Liste für Monate 'hilMonateVon'
            System.Data.DataTable dtMoV = this.GetHilfsDaten("Monate", StDeletedRow.Show);
            dtMoV.TableName = "hilMonateVon";
            System.Data.DataTable dtMoB = dtMoV.Copy();
            dtMoB.TableName = "hilMonateBis";
            DsMeta.Tables.Add(dtMoV);
            DsMeta.Tables.Add(dtMoB);
        }
        #endregion

        #region GetDaten
        public void GetDaten(string[] param)
        {
            addDsTable("ProductVerificationExport", param);
        }
		#endregion
		#region Update
		public void Update()
		{
		}
		#endregion
	}
}
