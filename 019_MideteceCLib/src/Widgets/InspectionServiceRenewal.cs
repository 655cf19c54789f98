/*
 * Reads a season value for one person. GetDaten(Guid) loads the "InspectionServiceRenewal" table
 * into DsDaten for that person's key. It copies the "KonZertSaison" value of the first row into
 * Season, or an empty string when no row is returned. GetMetaDaten sets an empty metadata set held
 * in a static field, and the IDataLib GetDaten and Update do nothing.
 */
using System;
using System.Data;
using BusinessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.Widgets
{
	public class InspectionServiceRenewal : eCDataLib, IDataLib
	{

        // Definition der Methode (als const um im Aufruf zu verwenden) []
        public const string _DataAccesObject = "InspectionServiceRenewal";

        // Definition der Properties (Für den Data Access []
        public string Season;

        // Declaration Block

        #region DataBlock
        private static DataSet _dsMeta;

		protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

		public override void GetMetaDaten()
		{
			DataSet meta = DsMeta = new DataSet();
		}
        #endregion DataBlock

        #region DataTableShortcut
        public DataTable DtDataAccesObject { get { return DsDaten.Tables[_DataAccesObject]; } }        
        #endregion DataTableShortcut

        // Implementation Bock

        #region GetData
        void IDataLib.GetDaten(string[] param)
		{

		}

		public void GetDaten(Guid pk_Person)
		{
			DataTable dt = addDsTable(_DataAccesObject, new string[] { pk_Person.ToString()});


		    // Only the first row is used. Field<string> yields null for DBNull, so Season can end
		    // up null as well as empty.
		    if (dt.Rows.Count > 0)
		    {		      
                Season = dt.Rows[0].Field<string>("KonZertSaison");
            }
		    else
		        Season = "";


        }
		#endregion GetData

		#region Update
		public  void Update()
		{
        }

        #endregion Update   
    }


}
