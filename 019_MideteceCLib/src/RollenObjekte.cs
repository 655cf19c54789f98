/*
 * Shows role objects with their attributes. Both tables are loaded with the same parameters and
 * tied by a relation, while Update saves only the attribute table.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	public class RollenObjekte : eCDataLib, IDataLib
	{
		private static DataSet _dsMeta;

		protected override DataSet _DsMeta 
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}	
		
		public RollenObjekte()
		{
		}

		public override void GetMetaDaten()
		{
			DataSet       ds;

			try
			{
				DsMeta = new DataSet();
				ds = DsMeta;

				ds.Tables.Add(GetHilfsDaten("RollenObjekte",eCDataLib.StDeletedRow.Show));
			}
			catch (Exception err)
			{
				throw err;
			}
		}

		public void GetDaten(string[] param)
		{
			DataSet ds = new DataSet();

			try
			{
				IDataAccessObject resultSetDAO;
				resultSetDAO = getDataAccessObject("RollenObjekte");
				resultSetDAO.Sprache = Sprache;
				resultSetDAO.User = User;

				ds.Tables.Add(resultSetDAO.GetDaten(param));

				IDataAccessObject rAddr2DAO;
				rAddr2DAO = getDataAccessObject("RollenAttribute");
				rAddr2DAO.Sprache = Sprache;
				rAddr2DAO.User = User;

				ds.Tables.Add(rAddr2DAO.GetDaten(param));

				// Adding the relation creates a unique constraint on PK_Objekt and a foreign key
				// on FK_Objekt. Duplicate object keys, or attributes whose object was not loaded,
				// make it throw before DsDaten is touched.
				ds.Relations.Add("ObjektZuAttributen", ds.Tables["RollenObjekte"].Columns["PK_Objekt"], ds.Tables["RollenAttribute"].Columns["FK_Objekt"]);

				DsDaten.Clear();
				DsDaten.Merge(ds);

			}
			catch (Exception err)
			{
				throw err;
			}

		}

		public void Update()
		{
			try
			{
				IDataAccessObject addrDAO;
				addrDAO = getDataAccessObject("RollenAttribute", true);

				BeginnTran();

				addrDAO.Update(DsDaten.Tables["RollenAttribute"]);

				CommitTran();
			}
			catch (Exception err)
			{
				// A failure rolls back the attribute write and rethrows.
				RollBackTran();
				throw err;
			}
		}
	}
}
