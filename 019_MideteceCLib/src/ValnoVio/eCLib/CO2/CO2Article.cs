/*
 * Loads, edits, copies and saves one CO2 article together with its country-emission,
 * owner-emission and calculation-method detail tables, all held in the inherited DsDaten data set.
 * GetMetaDaten fills lookup tables such as categories, groups, countries, units, factors, a person
 * list and the default unit into DsMeta, and the loading methods merge metadata into DsDaten.
 * Loading or creating an article sets column defaults on the two emission tables from the article
 * row. Update writes the four tables in one transaction, and Delete and saveAs change rows in
 * memory and then rely on Update to save them.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using Midetec.eCDal;

namespace ValnoVio.eCLib.CO2
{
    public class CO2Article : Midetec.eCLib.eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        public static string DATATABLENAME = "CO2Article";
        public static string DATATABLENAMECountryEmissions = "CO2CountryEmissionsToArticle";
        public static string DATATABLENAMEOwnerEmissions = "CO2OwnerEmissionsToArticle";
        public static string DATATABLENAMECalculationmethod = "CO2CalculationmethodToCO2Article";
        public static string DATATABLENAMEDefaultUnit = "CO2ArticleDefaultUnit";

        public CO2Article()
        {

        }

        public CO2Article(DataSet daten)
            : this()
        {

            this.Daten = daten;
        }

        public override void GetMetaDaten()
        {
            // retDs and DsMeta point to the same new DataSet, so tables added through either one
            // end up in DsMeta.
            DataSet retDs = DsMeta = new DataSet();

            retDs.Tables.Add(GetHilfsDaten("CO2Category", StDeletedRow.Show));
            retDs.Tables.Add(GetHilfsDaten("CO2Group", StDeletedRow.Show));
            retDs.Tables.Add(GetHilfsDaten("CO2SubGroup", StDeletedRow.Show));
            DataTable DsLaender = GetLaender("StLaender");
            // Keying the country table by ISOCode lets its rows be looked up by that code.
            DsLaender.PrimaryKey = new DataColumn[] { DsLaender.Columns["ISOCode"] };
            retDs.Tables.Add(DsLaender);
            IDataAccessLayerBase.IDataAccessObject einAO = getDataAccessObject("EinheitArt");
            IDataAccessLayerBase.IDataAccessObject faktAO = getDataAccessObject("EinheitFaktor");
            retDs.Tables.Add(einAO.GetDatenSuche(new string[0]));
            retDs.Tables.Add(faktAO.GetDatenSuche(new string[0]));
            IDataAccessLayerBase.IDataAccessObject einfAO = getDataAccessObject("PersonZuGruppeCmb");
            retDs.Tables.Add(einfAO.GetDaten(new string[] { null, "75" }));
            // The view hides rows whose Del flag is set, but the table itself keeps them.
            retDs.Tables["PersonZuGruppeCmb"].DefaultView.RowFilter = "Del = 0";
            DsMeta.Tables.Add(this.FillDatenTable(DATATABLENAMEDefaultUnit, (string[])null));

        }

        #region IDataLib Members

        public void GetDaten(string[] param)
        {
            // Only the first parameter is used, and it is converted to the article key.
            getDaten(TB.strToGuid(param[0]));
        }

        private void getDaten(Guid pk)
        {
            FillDaten(DATATABLENAME, pk, BusinessLayerBase.BusinessBaseObject.SearchMethod.byKey);
            FillDaten(DATATABLENAMECountryEmissions, pk, BusinessLayerBase.BusinessBaseObject.SearchMethod.byKey);
            FillDaten(DATATABLENAMEOwnerEmissions, pk, BusinessLayerBase.BusinessBaseObject.SearchMethod.byKey);
            // With an empty key the calculation-method table is not loaded, while the article and
            // emission tables are still filled.
            if (!pk.Equals(Guid.Empty))
                getDatenCalculationMethod(pk);

            setDefaults(pk);
            DsDaten.Merge(DsMetaDaten);
        }

        private void getDatenCalculationMethod(Guid pk)
        {
            FillDaten(DATATABLENAMECalculationmethod, pk, BusinessLayerBase.BusinessBaseObject.SearchMethod.byKey);
        }

        public void getDatenSuche(Guid pkCO2Article, string name, int fkGroup, int fkSubgroup, int fkCategory, Guid countryOfOrigin)
        {
            // The search values are passed as strings in this fixed order: key, name, group,
            // subgroup, category, country of origin.
            FillDaten(DATATABLENAME, new string[] { Midetec.Core.ConvertEx.ToString(pkCO2Article), name, fkGroup.ToString(), fkSubgroup.ToString(), fkCategory.ToString(), Midetec.Core.ConvertEx.ToString(countryOfOrigin) }, BusinessLayerBase.BusinessBaseObject.SearchMethod.bySearchKey);
            DsDaten.Merge(DsMetaDaten);
        }

        public Guid CreateNewArticle()
        {
            Guid newpk = Guid.NewGuid();
            getDaten(newpk);
            DataRow newRow = DsDaten.Tables[DATATABLENAME].NewRow();
            newRow["PK_CO2Artikel"] = newpk;
            DataRow defUnit = this.getDefaultUnit();
            // Every column of the default-unit row is copied into the new row by name, so each of
            // those columns must also exist in the article table.
            foreach(DataColumn col in defUnit.Table.Columns)
                newRow[col.ColumnName] = defUnit[col.ColumnName];
           
            DsDaten.Tables[DATATABLENAME].Rows.Add(newRow);
            // This runs again now that the article row exists, so new emission rows take their
            // foreign key and unit settings from it.
            setDefaults(newpk);
            return newpk;
        }

        public void Update()
        {
            
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(DATATABLENAME, true);
            IDataAccessLayerBase.IDataAccessObject daoCountry = getDataAccessObject(DATATABLENAMECountryEmissions, true);
            IDataAccessLayerBase.IDataAccessObject daoOwner = getDataAccessObject(DATATABLENAMEOwnerEmissions, true);
            IDataAccessLayerBase.IDataAccessObject daoCalculationMethod = getDataAccessObject(DATATABLENAMECalculationmethod, true);

            // The article table is written first and the details after it. Any failure rolls back
            // every write and rethrows the exception.
            this.BeginnTran();
            try
            {
                dao.Update(DsDaten.Tables[DATATABLENAME]);
                daoCountry.Update(DsDaten.Tables[DATATABLENAMECountryEmissions]);
                daoOwner.Update(DsDaten.Tables[DATATABLENAMEOwnerEmissions]);
                daoCalculationMethod.Update(DsDaten.Tables[DATATABLENAMECalculationmethod]);
                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }

        #endregion


        public void Delete()
        {
            setDel(DATATABLENAME);
            setDel(DATATABLENAMECountryEmissions);
            setDel(DATATABLENAMEOwnerEmissions);
            setDel(DATATABLENAMECalculationmethod);
            // The rows are flagged through setDel first, and Update then writes all four tables in
            // one transaction.
            this.Update();
        }
        
        public Guid saveAs()
        {
            Guid newPK = Guid.NewGuid();
            // Only the first article row is copied. Calling AcceptChanges and then SetAdded turns
            // it into an insert under the new key instead of an update of the original record.
            DsDaten.Tables[DATATABLENAME].Rows[0][0] = newPK;
            DsDaten.Tables[DATATABLENAME].Rows[0].AcceptChanges();
            DsDaten.Tables[DATATABLENAME].Rows[0].SetAdded();
            prepareDetailTableForSaveAs(DATATABLENAMECountryEmissions, newPK, true);
            prepareDetailTableForSaveAs(DATATABLENAMEOwnerEmissions, newPK, true);
            prepareDetailTableForSaveAs(DATATABLENAMECalculationmethod, newPK, false);
            this.Update();
            // The name is cleared only after Update has run, so the stored copy keeps the original
            // name.
            DsDaten.Tables[DATATABLENAME].Rows[0]["Name"] = "";
            return newPK;
        }

        /// <summary>
        /// When ins is true, every row is inserted as new. When it is false, rows are reset to
        /// Unchanged and only rows whose checked column is true are marked Modified, so unchecked
        /// rows are not written. A non-bool checked value makes the cast throw.
        /// </summary>
        private void prepareDetailTableForSaveAs(string tableName, Guid newPK, bool ins)
        {
            foreach (DataRow row in DsDaten.Tables[tableName].Rows)
            {
                // Column 0 gets a fresh key so the copied rows do not reuse the original rows'
                // keys.
                row[0] = Guid.NewGuid();
                row["FK_CO2Article"] = newPK;
                row.AcceptChanges();
                if (ins == true)
                    row.SetAdded();
                else if ((bool)row["checked"])
                    row.SetModified();
            }
        }

        private void setDefaults(Guid pk)
        {
            // Defaults are set only when an article row is loaded. Otherwise the emission tables
            // keep their previous defaults.
            if (DsDaten.Tables[DATATABLENAME].Rows.Count > 0)
            {
                DsDaten.Tables[DATATABLENAMECountryEmissions].Columns["FK_CO2Article"].DefaultValue = pk;
                DsDaten.Tables[DATATABLENAMEOwnerEmissions].Columns["FK_CO2Article"].DefaultValue = pk;
                DataRow parentRow = DsDaten.Tables[DATATABLENAME].Rows[0];
                // Each of these four parent values becomes a column default. For example, a new
                // country-emission row starts with the article's FK_Unit.
                string[] defaultFields = new string[] { "FK_Unit", "UnitCO2", "FactorCO2", "RoundDigitsCO2" };
                for (int i = 0; i < defaultFields.Length; i++)
                {
                    DsDaten.Tables[DATATABLENAMECountryEmissions].Columns[defaultFields[i]].DefaultValue = parentRow[defaultFields[i]];
                    DsDaten.Tables[DATATABLENAMEOwnerEmissions].Columns[defaultFields[i]].DefaultValue = parentRow[defaultFields[i]];
                }
            }
        }

        private DataRow getDefaultUnit()
        {
            try
            {
                // The generated name equals DATATABLENAMEDefaultUnit. Any failure, including an
                // empty table at Rows[0], is replaced by a "missing default unit" exception, and
                // the original exception is discarded.
                return FillDatenTable(string.Format("{0}DefaultUnit", DATATABLENAME), (string[])null).Rows[0];
            }
            catch 
            {
                throw new Exception("missing default unit");
            }
        }
    }
}
