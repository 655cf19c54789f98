/*
 * Captures the emission figures computed for one target row. The constructor reads the values from
 * a source row, rounds them to the digit count found on the target row and takes the unit from the
 * article table. It then stores itself in a dictionary in the target table's ExtendedProperties,
 * keyed by the Guid in the target row's first column. getSample later looks the object up through
 * the same key, so a sample can only be found after it was constructed for that row.
 */
using Midetec.Core.Data;
using Midetec.Core;
using System;
using System.Collections.Generic;
using System.Data;

namespace ValnoVio.eCLib.CO2
{
    /// <summary>
    /// stellt alle werte einer TD-Zeile dar, die vom Rechner ermittelt werden 
    /// </summary>
    internal class CO2EmissionsSample
    {
        public CO2EmissionsSample(DataRow drSource, DataRow drTarget)
        {
            getEmissions(drSource, drTarget);
        }

        public decimal Co2 { get; set; }
        public decimal CH4 { get; set; }
        public decimal N2O { get; set; }
        public decimal Co2e { get; set; }
        public decimal Co2eTransport { get; set; }
        public decimal Co2eTotal { get; set; }
        public int FKUnit { get; set; }
        public bool LoadFactorRequired { get; set; }

        private void getEmissions(DataRow drSource, DataRow drTarget)
        {
            // 4 is passed as the fallback digit count for the RoundDigitsCO2 column; with 4 digits
            // a source value of 1.23456 becomes 1.2346.
            var roundto = drTarget.FieldI("RoundDigitsCO2", 4);

            Co2 = setValue(drSource, "CO2", roundto);
            CH4 = setValue(drSource, "CH4", roundto);
            N2O = setValue(drSource, "N2O", roundto);
            Co2e = setValue(drSource, "CO2e", roundto);
            Co2eTransport = setValue(drSource, "CO2eTransport", roundto);
            Co2eTotal = setValue(drSource, "CO2eTotal", roundto);

            // A null flag leaves LoadFactorRequired false.
            if (drSource["LoadFactorRequired"] != DBNull.Value)
                LoadFactorRequired = drSource.Field<bool>("LoadFactorRequired");
            DataRow drUnitSource = drSource;
            // Rows outside the article table take the unit from the first article row of the same
            // DataSet, which needs that table to exist and hold a row.
            if (drUnitSource.Table.TableName != CO2Article.DATATABLENAME)
                drUnitSource = drSource.Table.DataSet.Tables[CO2Article.DATATABLENAME].Rows[0];
            // A null unit leaves FKUnit at 0.
            if (drUnitSource["FK_Unit"] != DBNull.Value)
                FKUnit = (int)drUnitSource["FK_Unit"];

            saveRowToTd(drTarget);            
        }

        private decimal setValue(DataRow drSouce, string columnName, int? digits = null)
        {
            if (digits.HasValue)
                return Math.Round(drSouce.FieldI<decimal>(columnName, decimal.Zero), digits.Value);
            else
                return drSouce.FieldI<decimal>(columnName, decimal.Zero);
        }

        /// <summary>
        /// Das Objekt in den Extendedproperties des Datatables zwischenspeichern 
        /// </summary>
        /// <param name="drTarget"></param>
        private void saveRowToTd(DataRow drTarget)
        {
            DataTable dt = drTarget.Table;
            Guid PK = (Guid)drTarget[0];
            Dictionary<Guid, CO2EmissionsSample> keyValues;

            // The dictionary is created on first use, and replaced if the property holds some
            // other type.
            if (dt.ExtendedProperties["___CO2EmissionsSample"] == null || !(dt.ExtendedProperties["___CO2EmissionsSample"] is Dictionary<Guid, CO2EmissionsSample>))
                dt.ExtendedProperties["___CO2EmissionsSample"] = keyValues = new Dictionary<Guid, CO2EmissionsSample>();
            else
                keyValues = (dt.ExtendedProperties["___CO2EmissionsSample"] as Dictionary<Guid, CO2EmissionsSample>);

            // A later sample for the same key overwrites the earlier one.
            keyValues[PK] = this;
        }

        /// <summary>
        /// Abholen des objekts aus der Tabelle anhand PK der Zeile
        /// </summary>
        /// <param name="drTarget"></param>
        /// <returns></returns>
        public static CO2EmissionsSample getSample(DataRow drTarget)
        {
            // Returns null both when the table has no dictionary and when the row's key has no
            // entry.
            if (drTarget.Table.ExtendedProperties["___CO2EmissionsSample"] == null || !(drTarget.Table.ExtendedProperties["___CO2EmissionsSample"] is Dictionary<Guid, CO2EmissionsSample>))
                return null;
            else
            {
                Dictionary<Guid, CO2EmissionsSample> keyValues = (drTarget.Table.ExtendedProperties["___CO2EmissionsSample"] as Dictionary<Guid, CO2EmissionsSample>);
                if(keyValues.ContainsKey((Guid)drTarget[0]))
                    return keyValues[(Guid)drTarget[0]];
                else
                    return null;
            }
        }
    }
}
