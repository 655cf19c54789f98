/*
 * Loads concert services per organ for a season, along with a history table, and caches both in
 * DsDaten. Data for a season is fetched only when no rows of that season are loaded yet, and the
 * default view is then filtered to the requested season. The metadata holds only the season list.
 * Update saves the main table in a transaction; the history table is read-only here.
 */
using System;
using System.Linq;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	public class KonzertdienstleistungZuOrgan : eCDataLib, IDataLib
	{
		
        /// <summary>
        /// Static, so every instance of this class shares the season metadata.
        /// </summary>
        private static DataSet _dsMeta;

        protected override System.Data.DataSet _DsMeta
        {
        	get { return KonzertdienstleistungZuOrgan._dsMeta; }
            set { KonzertdienstleistungZuOrgan._dsMeta = value; }
        }

	    #region Contructors

        /// <summary>
		/// Default constructor for MetaData load
		/// </summary>
		
		public KonzertdienstleistungZuOrgan() : base()
		{
        }
        #endregion
        #region MetaData
        
        
        public override void GetMetaDaten()
        {
        	this.DsMeta = new DataSet();
        	DataSet ds = this.DsMeta;
        	  
        	  // The season table is the only metadata this class loads.
        	  ds.Tables.Add(GetKonZertSaison("Saison", true));
            
        	  
        }

        #endregion
        #region Data

        #region Interface Implementation

        //Dummy
        public void GetDaten(string[] param) { }

        /// <summary>
		/// Get the data of the given requirement id
		/// </summary>
		/// <param name="PK_KDL">Requirement id</param>
        public void GetDaten(string PK_KDL, string Art,string PK_Konzertsaison)
        {
            
            // The same season filter serves both as the cache check at 488 and as the view filter
            // at 504.
            string filtereString = "FK_KonzertSaison = '" + PK_Konzertsaison + "'";  
            
            if (DsDaten.Tables.Contains("KonzertdienstleistungZuOrgan"))
            {
                DataRow[] rowFounds = DsDaten.Tables["KonzertdienstleistungZuOrgan"].Select(filtereString);
                // Rows are added only when the season is not cached yet, so switching back to a
                // season already loaded does not query the database again.
                if (rowFounds.Length == 0)
                {
                    this.addDsTable("KonzertdienstleistungZuOrgan",
                                    "KonzertdienstleistungZuOrgan",
                                    true, true,
                                    PK_KDL, Art, PK_Konzertsaison);
                }

            }
            else
            {
                // On the first load the history table is also filled, with a null organ.
                this.addDsTable("KonzertdienstleistungZuOrgan", PK_KDL, Art, PK_Konzertsaison);
                this.LoadHistoryData(null, PK_KDL, PK_Konzertsaison);
            }

            DsDaten.Tables["KonzertdienstleistungZuOrgan"].DefaultView.RowFilter = filtereString;
        }


        /// <summary>
        /// Get the historical data of the given requirement id
        /// </summary>
        /// <param name="FK_KDL">Requirement id</param>
        public void LoadHistoryData(string FK_Organ,string FK_KDL, string FK_Konzertsaison, bool reload = false)
        {
            string filtereString = "FK_Organ = '"+FK_Organ+"' and FK_KonzertSaison = '"+FK_Konzertsaison+"'" ;
            if (!DsDaten.Tables.Contains("KonzertdienstleistungZuOrganHistory"))
            {
                // The first call creates the history table. Later calls load data again only when
                // reload is set or the season has no history rows yet.
                addDsTable("KonzertdienstleistungZuOrganHistory", null, FK_KDL, FK_Konzertsaison);
            }
            else if (reload || DsDaten.Tables["KonzertdienstleistungZuOrganHistory"].Select("FK_KonzertSaison = '" + FK_Konzertsaison + "'").Length == 0)
            {
                addDsTable("KonzertdienstleistungZuOrganHistory", "KonzertdienstleistungZuOrganHistory", true, true, null, FK_KDL, FK_Konzertsaison);
            }

            // The view shows one organ in one season, even though the table can hold several
            // seasons.
            DsDaten.Tables["KonzertdienstleistungZuOrganHistory"].DefaultView.RowFilter = filtereString;
        }


        public void Update()
		{

            try
            {
                // The writer is fetched through the name KontrolldienstleistungZuOrgan, with true
                // as the second argument. It saves only the KonzertdienstleistungZuOrgan table.
                IDataAccessObject loa = this.getDataAccessObject("KontrolldienstleistungZuOrgan", true);
                BeginnTran();
                loa.Update(DsDaten.Tables["KonzertdienstleistungZuOrgan"]);
                CommitTran();

            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        #endregion
        #endregion
			
	}
}
