/*
 * Prepares the selection lists for a facility report. GetMetaDaten loads one lookup table with a
 * leading nothing-selected row. GetDaten loads seasons with a check column, plus service, type and
 * activity tables, into DsDaten. Update does nothing.
 */
using System;
using System.Data;
using System.Data.SqlClient;


namespace Midetec.eCLib
{
    /// <summary>
    /// businesslibrary eCert
    /// </summary>
    public class AuswertungFacility : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so all instances share one metadata set.
        /// </summary>
        private static System.Data.DataSet _dsMeta;

        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        #region Constructor
        public AuswertungFacility()
        {
        }
        #endregion

        #region GetMetaDaten
        public override void GetMetaDaten()
        {
            DsMeta = new System.Data.DataSet();
            System.Data.DataSet dsD = DsMeta;
            try
            {
                IDataAccessLayerBase.IDataAccessObject accObj = getDataAccessObject("MasterServiceFormKonzertDienstLeistung");
                System.Data.DataTable dt = accObj.GetDaten(new string[0]);
                // The "hil" prefix is put in front of whatever name the access object returned, so
                // the final table name depends on that result.
                dt.TableName = "hil" + dt.TableName;

                InsertRowForNothingSelected(dt);
                dsD.Tables.Add(dt);                
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
        }
        #endregion

        #region GetDaten
        public void GetDaten(string[] param)
        {
            try
            {
                // The season table arrives named "hilSaison". It gets its check column first and
                // is then renamed to "Saison", which is the name later code looks it up by.
                addDsTable(GetKonZertSaison(new string[] { "Saison" }, true), true, false, false);
                InsertCheckedColumn(DsDaten.Tables["hilSaison"]);
                DsDaten.Tables["hilSaison"].TableName = "Saison";
                addDsTable("AuswertungKontrolldienstleistung", new string[] { "0", "1" });

                // new string[1] and new string[2] pass one and two null parameters respectively.
                addDsTable("FacilityZuPersonZuType", "AuswertungFacilityTypes", true, true, new string[1]);
				addDsTable("FacilityZuPersonZuActivity", "AuswertungFacilityActivities", true, true, new string[2]);
				
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
        }
        #endregion
		#region Update
		public void Update()
		{
		}
		#endregion
	}
}
