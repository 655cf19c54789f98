/*
 * Exception type with a public DataRow field and an ErrorMessage property that always returns the
 * same fixed text.
 */
#region Import

using System;
using System.Data.SqlClient;
using System.Data;

#endregion Import

namespace Midetec.eCDal
{
	public class DalException : Exception
	{
		public DataRow dr;
		
		public DalException(DataRow dr, string Fehler)
		{
		}

		public string ErrorMessage
		{
			get {return "Fehlertext";}
		}
	}
}
