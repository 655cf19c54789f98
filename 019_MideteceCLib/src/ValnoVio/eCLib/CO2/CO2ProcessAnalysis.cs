/*
 * Loads process analysis rows for one functional unit, allocation method and calculation method,
 * next to lookup tables for category, group, subgroup and both method types. GetMetaDaten builds
 * those lookup tables, and getDaten merges them into Daten before filling the analysis table. The
 * IDataLib GetDaten and Update throw NotSupportedException, so callers must use the typed
 * getDaten.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using Midetec.eCDal;

namespace ValnoVio.eCLib.CO2
{
    public class CO2ProcessAnalysis : Midetec.eCLib.eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        public static string DATATABLENAME = "CO2ProcessAnalysis";
        public static string DATATABLENAMEAnalysesTable = "CO2ProcessAnalysisTable";

        public CO2ProcessAnalysis()
        {

        }

        public CO2ProcessAnalysis(DataSet daten)
            : this()
        {

            this.Daten = daten;
        }

        protected override DataSet _DsMeta
        {
            get;
            set;
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            // The three grouping tables come from GetHilfsDatenLeer and the two method tables from
            // GetHilfsDaten; all five pass StDeletedRow.Show.
            DsMeta.Tables.Add(GetHilfsDatenLeer("CO2Category", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("CO2Group", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("CO2SubGroup", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("CO2CalculationMethod", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("CO2AllocationMethod", StDeletedRow.Show));
        }

        #region IDataLib Members

        public void GetDaten(string[] param)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The three keys are passed as strings in the order unit, allocation, calculation and are
        /// looked up by key.
        /// </summary>
        public void getDaten(Guid fkFunctionalUnitStart, int fkAllocationMethod, int fkCalculationMethod)
        {
            base.Daten.Merge(MetaDaten);
            this.FillDaten(DATATABLENAMEAnalysesTable, new string[] { fkFunctionalUnitStart.ToString(), fkAllocationMethod.ToString(), fkCalculationMethod.ToString() }, BusinessLayerBase.BusinessBaseObject.SearchMethod.byKey);
        }

        public void Update()
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
