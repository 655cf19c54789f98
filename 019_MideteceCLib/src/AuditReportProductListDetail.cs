/*
 * Edits a single product-list detail row fetched by three keys, and creates that row in memory
 * when none exists. While editing, the six harvest-period dates are exposed as month numbers in
 * added Val columns. Update turns those months back into dates, resolves the UnitsUsed text to a
 * unit key and saves the row in one transaction. The metadata supplies unit, measurement-unit,
 * month and currency helper tables, which GetDaten merges into DsDaten for Update to read.
 */
namespace Midetec.eCLib
{
    using ValnoVio.eCInterfaces;
    using System;
    using System.Data;

    public class AuditReportProductListDetail : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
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

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMetaLocal = DsMeta;

            //Dropdowndaten
            dsMetaLocal.Tables.Add(this.GetHilfsDaten("AuditReportSection10_Einheit", StDeletedRow.Show));
            dsMetaLocal.Tables.Add(this.GetHilfsDaten("MeasurementUnit", StDeletedRow.Show));
            // Adds the month helper table and gives it an integer MonthValue column filled from
            // Code. For example, a row whose Code is "3" gets MonthValue 3.
            dsMetaLocal.Tables.Add(this.GetHilfsDatenLeer("Monate", StDeletedRow.Show));
            dsMetaLocal.Tables["hilMonate"].Columns.Add("MonthValue", typeof(int));

            foreach (DataRow item in dsMetaLocal.Tables["hilMonate"].Rows)
            {
                // The placeholder row with Code --- keeps a null MonthValue. Every other Code must
                // parse as an integer, or int.Parse throws.
                if (item["Code"].ToString() != "---")
                    item["MonthValue"] = int.Parse(item["Code"].ToString());
            }

            // The currency table comes from a separately built Waehrung data lib loaded with
            // parameter 1. It is copied because a DataTable that already belongs to one DataSet
            // cannot be added to another.
            var azb = new eCLibBuilder.eCLibBuilder();
            IDataLib dl = azb.Create("Waehrung");
            dl.GetDaten(new string[] { "1" });
            DataTable dtWaehrung = dl.DsDaten.Tables["Waehrung"];
            dsMetaLocal.Tables.Add(dtWaehrung.Copy());

            this.LocObjectStore["AuditReportProductListDetail"].Merge(this.LocObjectStore["VerarbeitungsproduktZuVerarbeiter"]);

            // The table is renamed after being added. Update looks up hilEinheit by this name, so
            // the two must change together.
            dsMetaLocal.Tables["Waehrung"].TableName = "hilWaehrung";
            dsMetaLocal.Tables["hilAuditReportSection10_Einheit"].TableName = "hilEinheit";
        }

        /// <summary>
        /// Only the keyed overload below loads data; this one always throws.
        /// </summary>
        public void GetDaten(string[] param)
        {
            throw new NotSupportedException();
        }

        public void GetDaten(string PK_AuditReportSection10ProductList, string PK_VerarbeitungsproduktZuVerarbeiter, string FK_KonzertSammelauftrag, bool IsNewProduct, bool IsFreeProduct, bool DatenVorhanden, bool canEditProducts)
        {
            // The result is built in a local DataSet and swapped into DsDaten only at the end, so
            // DsDaten stays as it was if the fetch throws.
            DataSet dsLocal = new DataSet();

            var dao = getDataAccessObject("AuditReportProductListDetail", false);
            dsLocal.Tables.Add(
                dao.GetDaten(
                    PK_AuditReportSection10ProductList,
                    PK_VerarbeitungsproduktZuVerarbeiter,
                    FK_KonzertSammelauftrag
                    )
                );

            string[] columnsBase = new string[] { "HarvestPeriodFirstFrom", "HarvestPeriodFirstTo", "HarvestPeriodSecondFrom", "HarvestPeriodSecondTo", "HarvestPeriodThirdFrom", "HarvestPeriodThirdTo" };
            foreach (var column in columnsBase)
            {
                // Each date column gets a nullable int companion with a Val suffix. Only the first
                // row is filled, and that is the row Update saves.
                dsLocal.Tables["AuditReportProductListDetail"].Columns.Add(column + "Val", typeof(int)).AllowDBNull = true;
            }
            if (dsLocal.Tables["AuditReportProductListDetail"].Rows.Count > 0)
            {
                DataRow row = dsLocal.Tables["AuditReportProductListDetail"].Rows[0];
                foreach (var column in columnsBase)
                {
                    string columnVal = column + "Val";
                    // A stored date in March gives a Val of 3; a null date leaves Val null.
                    if (!row.IsNull(column))
                        row[columnVal] = ((DateTime)row[column]).Month;
                }
                // Accepting the row clears the Modified state caused by the Val writes, so a
                // loaded row stays Unchanged for the check below.
                row.AcceptChanges();
            }

            //Wenn nicht existiert,           //hier wird für jedes verarbeiteteProdukt ein neuer Eintrag generiert bei
            if (dsLocal.Tables["AuditReportProductListDetail"].Rows.Count == 0)
            {
                // Both App and also internal Free Products data does not have their PK's assigned
                // because the data for these are hard-coded in the App. So we need the "Product List"
                // to genenrate a PK_AuditReportSection10ProductList and save the data while Standards as Processing Products
                //get the data from BaseData.
                if (string.IsNullOrEmpty(PK_AuditReportSection10ProductList))
                    PK_AuditReportSection10ProductList = Guid.NewGuid().ToString();

                DataRow newRow = dsLocal.Tables["AuditReportProductListDetail"].NewRow();
                newRow["PK_AuditReportSection10ProductList"] = PK_AuditReportSection10ProductList;
                newRow["FK_KonZertSammelauftrag"] = FK_KonzertSammelauftrag;
                dsLocal.Tables["AuditReportProductListDetail"].Rows.Add(newRow);
            }

            // Rows[0] exists here because the branch above creates a row when none was loaded. A
            // loaded, Unchanged row is marked Added when neither DatenVorhanden nor IsNewProduct
            // is set. A row created above is already Added, so the check skips it.
            if (!DatenVorhanden && !IsNewProduct
                && dsLocal.Tables["AuditReportProductListDetail"].Rows[0].RowState == DataRowState.Unchanged)
            {
                dsLocal.Tables["AuditReportProductListDetail"].Rows[0].SetAdded();
            }

            // The old set's rows are cleared and DsDaten now refers to the local set. Update reads
            // hilEinheit from DsDaten, so it depends on this merge.
            DsDaten.Clear();
            DsDaten = dsLocal;
            DsDaten.Merge(DsMetaDaten); //meta daten
        }

        public void Update()
        {
            try
            {
                var daoSave = getDataAccessObject("AuditReportProductListDetail", true);

                string[] columnsBase = new string[] { "HarvestPeriodFirstFrom", "HarvestPeriodFirstTo", "HarvestPeriodSecondFrom", "HarvestPeriodSecondTo", "HarvestPeriodThirdFrom", "HarvestPeriodThirdTo" };
                // Only the first row goes through these conversions. A Val of 3 becomes the first
                // of March of the current year, so the original day and year are not kept. A Val
                // outside 1 to 12 makes the DateTime constructor throw.
                DataRow row = DsDaten.Tables["AuditReportProductListDetail"].Rows[0];
                foreach (var column in columnsBase)
                {
                    string columnVal = column + "Val";
                    if (row.IsNull(columnVal))
                        row[column] = DBNull.Value;
                    else
                        row[column] = new DateTime(DateTime.Now.Year, (int)row[columnVal], 1);
                }

                if (!string.IsNullOrEmpty(row["UnitsUsed"].ToString()))
                {
                    // Quotes are doubled so that a unit text containing an apostrophe stays a
                    // valid filter literal. The first matching unit's PK_ST is used, and no match
                    // clears FK_STValue. An empty UnitsUsed leaves FK_STValue as it was.
                    var einheiten = DsDaten.Tables["hilEinheit"].Select("Bezeichnung = '" + row["UnitsUsed"].ToString().Replace("'", "''") + "'", "", DataViewRowState.CurrentRows);
                    if (einheiten.Length > 0)
                        row["FK_STValue"] = einheiten[0]["PK_ST"];
                    else
                        row["FK_STValue"] = DBNull.Value;
                }

                BeginnTran();
                daoSave.Update(DsDaten.Tables["AuditReportProductListDetail"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
    }
}
