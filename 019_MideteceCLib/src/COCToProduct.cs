/*
 * Loads and saves the products assigned to one COC. GetMetaDaten fetches three lists from
 * ProduktStammEbene for the levels "1" to "3" and names them Product1 to Product3. GetDaten loads
 * the COCToProduct rows and then sets column defaults, so rows added later start filled in. Update
 * saves the rows in a transaction.
 */
using System;
using IDataAccessLayerBase;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	public class COCToProduct : eCDataLib, IDataLib
	{
		/// <summary>
		/// Static, so every instance shares the DataSet stored through _DsMeta.
		/// </summary>
		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{ 
			get
			{ return _dsMeta; }
			set
			{ _dsMeta = value; }
		}

		public DataSet DsHistory = new DataSet();
		
		public COCToProduct()
		{
		}
		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet ds = DsMeta;
			try
			{
                IDataAccessObject dao;
                dao = getDataAccessObject("ProduktStammEbene");
                DataTable dt1 = dao.GetDaten(new string[1] { "1" });
                DataTable dt2 = dao.GetDaten(new string[1] { "2" });
                DataTable dt3 = dao.GetDaten(new string[1] { "3" });
                dt1.TableName = "Product1";
                dt2.TableName = "Product2";
                dt3.TableName = "Product3";
                ds.Tables.Add(dt1);
                ds.Tables.Add(dt2);
                ds.Tables.Add(dt3);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
		
		public void GetDaten(string fk_COCToProduct)
		{
			GetDaten( new string[] { fk_COCToProduct });
		}
		
		public void GetDaten(string[] param)
		{
			DataSet ds = new DataSet();
			try
			{
				IDataAccessObject dao;
				dao = getDataAccessObject("COCToProduct");
				ds.Tables.Add( dao.GetDaten(param) );
				DsDaten.Clear();
				DsDaten.Merge(ds);
				DsDaten.Merge(DsMetaDaten);
				// param[0] serves both as the query key and as the FK default, so it must be a
				// Guid string or SetDefaultValues throws.
				SetDefaultValues(param[0]);
			}
			catch
			{
				throw;
			}
		}

		public void SetDefaultValues(string fk_COC)
		{
			// DefaultValue only affects rows created after this point, such as those from NewRow;
			// loaded rows keep their stored values.
			DsDaten.Tables["COCToProduct"].Columns["FK"].DefaultValue = new System.Guid(fk_COC);
			DsDaten.Tables["COCToProduct"].Columns["FK_Product1"].DefaultValue = System.Guid.Empty;
			DsDaten.Tables["COCToProduct"].Columns["FK_Product2"].DefaultValue = System.Guid.Empty;
			DsDaten.Tables["COCToProduct"].Columns["FK_Product3"].DefaultValue = System.Guid.Empty;
			DsDaten.Tables["COCToProduct"].Columns["Code1"].DefaultValue = "---";
			DsDaten.Tables["COCToProduct"].Columns["Code2"].DefaultValue = "---";
			DsDaten.Tables["COCToProduct"].Columns["Code3"].DefaultValue = "---";
			DsDaten.Tables["COCToProduct"].Columns["Product1"].DefaultValue= "---";
			DsDaten.Tables["COCToProduct"].Columns["Product2"].DefaultValue =  "---";
			DsDaten.Tables["COCToProduct"].Columns["Product3"].DefaultValue= "---";
			DsDaten.Tables["COCToProduct"].Columns["Handelsbezeichnung"].DefaultValue = "";
			DsDaten.Tables["COCToProduct"].Columns["Del"].DefaultValue = 0;
			DsDaten.Tables["COCToProduct"].Columns["RowStateID"].DefaultValue = 0;
			// The timestamp is fixed when the defaults are set, so a row added later gets the load
			// time, not its own creation time.
			DsDaten.Tables["COCToProduct"].Columns["TimeStamp"].DefaultValue = System.DateTime.Now;
			// User.PK_Person must hold a Guid string for this to parse.
			DsDaten.Tables["COCToProduct"].Columns["FK_User"].DefaultValue = new System.Guid(Midetec.eCLib.User.PK_Person);
		}

		public void Update()
		{
			try
			{
				IDataAccessObject dao = getDataAccessObject("COCToProduct", true);
				
				BeginnTran();
				dao.Update(DsDaten.Tables["COCToProduct"]);
				CommitTran();
			}
			catch(Exception ex)
			{
				RollBackTran();
				throw ex;
			}
		}
	}
}
