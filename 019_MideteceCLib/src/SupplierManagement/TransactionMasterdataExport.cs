/*
 * Builds a metadata set of lookup tables (scopes, units, claim states, gear types, crop master,
 * regions) for a transaction master-data export. Each table gets a string ExportId column copied
 * from a chosen key column, and every table name ends in "Exp". GetDaten then hands that same set
 * out as DsDaten.
 */
using System;
using System.Linq;
using System.Data;
using Midetec.Core;
using Midetec.Core.Data;
using Midetec.eCLib.SCM;
using Midetec.eCLib.ProzedurAdapter;
using BusinessLayerBase;
using DataAccessLayerBase;
using ValnoVio.DocumentManager;
using DocumentManagerBase;
using ValnoVio.DocumentManagerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.SupplierManagement
{
    public class TransactionMasterdataExport : eCDataLib
    {
        /// <summary>
        /// Static, so every instance shares the metadata set.
        /// </summary>
        private static DataSet _dsMeta;

        public TransactionMasterdataExport() { }

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Legt die Tabelle für Metadaten an
        /// </summary>
        /// Metadaten: Nur ID im Datenfeld, das vom Benutzer nicht beinflusst werden kann
        public override void GetMetaDaten()
        {
            DataSet dsMetaData = this.DsMeta = new DataSet();

            #region ST-Tabellen

            // Deleted scope entries are hidden, while the other lookups below keep deleted rows.
            // Scopes are identified by PK_ST.
            DataTable dtScope = GetHilfsDaten("COCScope", StDeletedRow.Hide);
            addExportId(dtScope, "PK_ST");
            dsMetaData.Tables.Add(dtScope);

            #endregion
            #region Unit

            // Einheiten hinzufügen
            IDataAccessLayerBase.IDataAccessObject cmgUnit = getDataAccessObject("EinheitFaktorCmb");
            cmgUnit.Sprache = Sprache;
            DataTable dtUnit = cmgUnit.GetDaten("2");
            // Units are identified by their short name.
            addExportId(dtUnit, "BezeichnungKurz");
            dsMetaData.Tables.Add(dtUnit);

            #endregion
            #region Claim-Stati

            DataTable dtClaimStatus = GetHilfsDaten("ClaimStatusMSC", StDeletedRow.Show);
            addExportId(dtClaimStatus, "Code");
            dsMetaData.Tables.Add(dtClaimStatus);

            #endregion
            #region MSC-Fanggerätetypen

            DataTable dtGearType = GetHilfsDaten("FisheryGearType", StDeletedRow.Show);
            addExportId(dtGearType, "PK_ST");
            dsMetaData.Tables.Add(dtGearType);

            #endregion
            #region Kulturstamm

            IDataAccessLayerBase.IDataAccessObject cmgKulturStamm = getDataAccessObject("SupplierManagementKulturStammSuche");
            cmgKulturStamm.Sprache = Sprache;
            cmgKulturStamm.User = User;
            DataTable dtKulturStamm = cmgKulturStamm.GetDaten(new string[] { null, null, "0", "0", "0" });
            // Renamed before the "Exp" suffix is appended below.
            dtKulturStamm.TableName = "KulturStammSuche";
            addExportId(dtKulturStamm, "Code");
            dsMetaData.Tables.Add(dtKulturStamm);

            #endregion
            #region Region

            DataTable dtRegion = GetHilfsDaten("FisheryRegion", StDeletedRow.Show);
            addExportId(dtRegion, "Code");
            dsMetaData.Tables.Add(dtRegion);

            #endregion

            // The suffix is appended only where it is missing, so names already ending in "Exp"
            // stay as they are.
            foreach (DataTable dt in dsMetaData.Tables)
            {
                if (!dt.TableName.EndsWith("Exp")) dt.TableName += "Exp";
            }
        }

        /// <summary>
        /// Does nothing if ExportId already exists. Otherwise it adds the column and gives each row
        /// the value of columnName.
        /// </summary>
        private void addExportId(DataTable dt, string columnName)
        {
            // ExportId exists. Do nothing
            if (dt.Columns.Contains("ExportId")) return;

            AddColumnWithValuesToDataTable(dt, "ExportId", typeof(String));
            foreach (DataRow dr in dt.Rows)
            {
                if (dr[columnName] != null) dr.SetField<string>("ExportId", dr[columnName].ToString());
                dr["ExportId"] = dr[columnName];
            }
        }

        #region Laden
        public void GetDaten()
        {
            // The data set handed out is the metadata set itself.
            DsDaten = DsMeta;
        }
        #endregion
   }
}
