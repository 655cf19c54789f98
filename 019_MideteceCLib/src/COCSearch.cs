/*
 * Runs a certificate search through a PA data access object and keeps the result in the
 * CocSearchPA table of DsDaten, which DtCocSearch reads back by name; the string-array GetDaten
 * and Update do nothing.
 */
using System;

using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class CocSearch : eCDataLib, IDataLib
    {


        public static string FkKdlCoc = "7B0B1375-FAB3-46C4-9A00-94465BE99FD6"; 


        // KONZERTATLAS ZERTIFIKATSTYPEN PKs

        public const Int32 PkGroupCertificate = 3017995;

        public const Int32 PkCfoCertificate = 3112830;
        
        public const Int32 PkMultisiteCertificate = 3017993;

        public const Int32 PkSingleCertificate = 3017991;


        public const string DataTableCocSearchPa = "CocSearchPA";

        public CocSearch() 
        {
            // Gives the result table's name to the base class through AutoClearDataTables, the
            // same name DtCocSearch looks up.
            AutoClearDataTables = new String[]{DataTableCocSearchPa};
        }


        public System.Data.DataTable DtCocSearch
        {
            get
            {
                // The string indexer of DataTableCollection returns null for an unknown name, so
                // this is null until GetDaten has loaded a result.
                return DsDaten.Tables[DataTableCocSearchPa];
            }
        }

        // ------------------------------------------------------------

        public override void GetMetaDaten()
        {
            System.Data.DataSet dsMeta = DsMeta = new System.Data.DataSet();
        }

        public void GetDaten(
            IDataAccessLayerBase.ProzedurParameter[] parameters,
            string procedureName)
        {
            // Debug.Assert runs only in DEBUG builds, so in a release build a different procedure
            // name is not checked here.
            System.Diagnostics.Debug.Assert(procedureName == CocSearch.DataTableCocSearchPa, "Richtige Prozedur?");
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObjectPA(procedureName);
            addDsTable(dao.GetDaten(parameters));
        }

        // ------------------------------------------------------------
        public void GetDaten(string[] param)
        {
        }
        // ------------------------------------------------------------
        public void Update()
        {
        }
    }
}
