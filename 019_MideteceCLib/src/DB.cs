/*
 * A thin pass-through to a data-layer DB object that lists stored procedures, tables, a table's
 * columns and output parameters. Each instance creates its own data-layer object, and every method
 * forwards its arguments and result unchanged.
 */
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using eCDAL = Midetec.eCDal;
using Midetec.eCLib.eCLibBuilder;
using System.Data;

namespace Midetec.eCLib
{
	/// <summary>
	/// Summary description for DB.
	/// </summary>
	public class DB
	{
		private eCDAL.DB db = new Midetec.eCDal.DB();

		public DB()
		{
			
		}

		public System.Data.DataTable GetProcedures()
		{
			return db.GetProcedures();
		}

		public System.Data.DataTable GetTables()
		{
			return db.GetTables();
		}

		

		public void GetColumns(string table,System.Data.DataSet ds)
		{
		    db.GetColumns(table, ds);
		}

		public void GetColumns(string table)
		{
		    db.GetColumns(table);
		}

		public System.Data.DataTable GetOutParam(string table)
		{
			return db.GetOutParam(table);
		}
    }
}
