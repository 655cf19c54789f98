/*
 * Loads, defaults and saves the COC record of one person. GetMetaDaten fills the shared DsMeta
 * with eight tables from GetHilfsDatenLeer. GetDaten reads the COC table through a data access
 * object, adds a placeholder row when the person has none, and merges the result into DsDaten.
 * Update writes the COC table back inside a transaction. GetDatenHist puts rows from the COCHist
 * data access object into DsMeta under a table name the caller chooses.
 */
using System;
using IDataAccessLayerBase;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class COC : eCDataLib, IDataLib
    {
		/// <summary>
		/// Static, so every COC instance reads and writes the same metadata DataSet through
		/// _DsMeta.
		/// </summary>
		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{ 
			get
			{ return _dsMeta; }
			set
			{ _dsMeta = value; }
		}


		public COC()
		{
        }
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
                ds.Tables.Add(GetHilfsDatenLeer("COCManagement", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("COCClass", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("OwnerShip", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("COCDefinition", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("COCStandard", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("COCActivity", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("COCCreditTreshhold", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("COCExtra", StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

		#region history
		public void GetDaten(string fk_person)
		{
			GetDaten(new string[] { fk_person});
		}
		/// <summary>
		/// The row state travels as a second string parameter, e.g. rowStateID 2 becomes {
		/// fk_person, "2" }.
		/// </summary>
		public void GetDaten(string fk_person, int rowStateID)
		{
			GetDaten(new string[] { fk_person, rowStateID.ToString() });
		}
		public void GetDatenHist(string fk_person, string tableName)
		{
			IDataAccessObject dao = getDataAccessObject("COCHist");
			DataTable neu = dao.GetDaten(new string[] { fk_person});
			neu.TableName = tableName;
			// Clearing a same-named table first means a call for another person does not leave the
			// earlier person's rows in that table.
			if ( DsMeta.Tables.Contains(tableName) ) DsMeta.Tables[tableName].Clear();
			DsMeta.Merge(neu);
		}

		#endregion

        #region daten
        public void GetDaten(string[] param)
        {
            //param[0] = pk_person
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject dao;
                dao = getDataAccessObject("COC");
                ds.Tables.Add(dao.GetDaten(param));
                DataTable dt = ds.Tables[0];
                // With no stored row, a new one is built so the caller always gets at least one
                // COC row; param[0] must parse as a Guid or the Guid constructor throws.
                if (dt.Rows.Count == 0)
                {
                    DataRow dr = dt.NewRow();
                    Guid pk = System.Guid.NewGuid();
                    dr["PK_COC"] = pk;
                    dr["ID_COC"] = pk;  //-> wird als Unique- Schlüssel verwendet, denn die alte Tabelle konnte Redundale Datensätze enthalten
                    dr["FK_Person"] = new System.Guid(param[0]);
                    dr["Code"] = "---";
                    dr["ID"] = "---";
                    dr["FK_Management"] = 0;
                    dr["FK_OwnerShip"] = 0;
                    dr["FK_Class"] = 0;
                    dr["FK_Standard"] = 0;
                    dr["Anmerkung"] = "";
                    dr["Del"] = 0;
                    dr["RowStateID"] = 0;
                    dr["TimeStamp"] = System.DateTime.Now;
                    dr["FK_User"] = new System.Guid(Midetec.eCLib.User.PK_Person);
                    dt.Rows.Add(dr);
                }
                // Clear runs before both merges so rows from an earlier GetDaten call do not mix
                // with the new ones.
                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void Update()
        {
            // The data access object is fetched before the try, so a failure there propagates
            // before any transaction has begun and without a rollback.
            IDataAccessObject dao = getDataAccessObject("COC", true);
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables["COC"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        #endregion
    }
}
