/*
 * Prepares the data for a product evaluation. GetMetaDaten starts an empty metadata set and merges
 * the translations of the VerarbeitungsproduktZuVerarbeiter object into the
 * AuswertungProdukteSuche object. GetDaten adds the products and Sorten tables, an empty
 * Rohstoffbezug table, the checked Saison table and ProduktStammZutaten with an extra JaNein
 * column. The metadata set is static and shared by all instances, and Update writes nothing.
 */
using System;
using System.Data;
using System.Security;
using System.Linq;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	/// <summary>
	/// Zusammenfassung für AuswertungProdukte.
	/// </summary>
	public class AuswertungProdukte : eCDataLib,IDataLib 
	{
		
		#region  globale Daten
        private static DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #endregion

		#region "Constructor"

		public AuswertungProdukte() : base()
		{
		}

		#endregion

        public override void GetMetaDaten()
        {
            // Das DataSet MetaDaten neu aufbauen
            DsMeta = new DataSet();
            System.Data.DataSet _DsMeta = DsMeta;

            try
            {
                this.LocObjectStore["AuswertungProdukteSuche"].MergeTranslation(this.LocObjectStore["VerarbeitungsproduktZuVerarbeiter"], true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            try
            {
                IDataAccessObject _IDataAccessObjectProdukte = this.getDataAccessObject("AuswertungProdukteProdukte");
                IDataAccessObject _IDataAccessObjectSorten = this.getDataAccessObject("AuswertungProdukteSorten");

                // Tables.Add throws when DsDaten already holds a table of the same name, so a
                // second call on the same DsDaten fails here.
                this.DsDaten.Tables.Add(_IDataAccessObjectProdukte.GetDaten(param));
                this.DsDaten.Tables.Add(_IDataAccessObjectSorten.GetDaten(param));

                // Built empty with FK_Person as its key and merged, so the table exists in DsDaten
                // even though it has no rows.
                DataTable hilRohstoffbezug = new DataTable("AuswertungProdukteRohstoffbezug");
                hilRohstoffbezug.Columns.Add(new DataColumn("FK_Person", typeof(Guid)));
                hilRohstoffbezug.Columns.Add(new DataColumn("Name", typeof(string)));
                hilRohstoffbezug.PrimaryKey = new DataColumn[] { hilRohstoffbezug.Columns["FK_PersoN"] };
                this.DsDaten.Merge(hilRohstoffbezug);

                // Saison is added once and kept on later calls.
                if (!this.DsDaten.Tables.Contains("Saison"))
                {
                    DataTable tmpdt = this.GetKonZertSaison(new string[] { "Saison" }, true);//"Saison" weil das den implizierten Prozedurparametern entspricht
                    this.InsertCheckedColumn(tmpdt);
                    tmpdt.TableName = "Saison";
                    this.DsDaten.Tables.Add(tmpdt);
                }

                //LoadByProcedure
                this.DsDaten.Merge(addDsTable(ApplicationTables.PRODUKT_STAMM_ZUTATEN));
                // The bool column JaNein is added to the table after the merge, so it exists on
                // the ProduktStammZutaten table held in DsDaten.
                this.AddColumnWithValuesToDataTable(this.DsDaten.Tables[ApplicationTables.PRODUKT_STAMM_ZUTATEN],
                                "JaNein", typeof(bool), 0, false, 1);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


		public void Update()
		{


		}


        private static class ApplicationTables
        {
            public const string PRODUKT_STAMM_ZUTATEN = "ProduktStammZutaten";
        }
    }
}
