/*
 * Keeps the KulturenFlaechenNutzung table for one Landwirt and KonZertSaison. GetDaten loads it,
 * NewRow adds rows with new keys, and Update writes the table back inside a transaction.
 */
using System;
using System.Data;


namespace Midetec.eCLib.FelderKulturen
{
	public class KulturenFlaechenNutzung : eCDataLib
	{
        private const string DataTableName = "KulturenFlaechenNutzung";
		public KulturenFlaechenNutzung(){}

        public DataTable DtKulturenFlaechenNutzung
        {
            // Returns null while no table of that name is loaded, so NewRow needs GetDaten to have
            // run first.
            get
            {
                return Daten.Tables[DataTableName];
            }
        }


        public void GetDaten(Guid fkLandwirt, Guid fkKonZertSaison)
        {
            FillDaten(DataTableName, new string[] { fkLandwirt.ToString(), fkKonZertSaison.ToString() }, default(BusinessLayerBase.BusinessBaseObject.SearchMethod));
        }


        /// <summary>
        /// Neue Zeile für Landwirt and Kulturflächennutzung macht
        /// </summary>
        /// <param name="fkLandwirt"></param>
        /// <param name="fkKultur"></param>
        /// <returns></returns>
        public Guid NewRow(Guid fkLandwirt, Guid fkKultur, Guid fkKonZertSaison)
        {
            Midetec.eCLib.TypedObjects.DataRows.KulturenFlaechenNutzungRow dataRow = new Midetec.eCLib.TypedObjects.DataRows.KulturenFlaechenNutzungRow(DtKulturenFlaechenNutzung.NewRow());
            // The key is generated in code, so it can be returned to the caller before Update
            // saves the row.
            dataRow.PK_FlaechenNutzung = Midetec.Core.GuidEx.NewCombGuid();
            dataRow.FK_Landwirt = fkLandwirt;
            dataRow.FK_Kultur = fkKultur;
            dataRow.FK_Konzertsaison = fkKonZertSaison;
            DtKulturenFlaechenNutzung.Rows.Add(dataRow.Row);
            return dataRow.PK_FlaechenNutzung;
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dataAccessObject
                = getDataAccessObject(DataTableName, true);
            this.BeginnTran();

            try
            {
                dataAccessObject.Update(DsDaten.Tables[DataTableName]);
                this.CommitTran();
            }
            catch(Exception ex)
            {
                // On failure the transaction is rolled back before the exception is rethrown, so
                // no partial write is committed.
                this.RollBackTran();
                throw ex;
            }
        }
	}
}
