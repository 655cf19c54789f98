using System;

using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Loads and saves the customer portal status rows of one person. The metadata holds no helper
    /// tables, so only the loaded data and an empty metadata set are merged.
    /// </summary>
    public class KundenPortalMeinStatus
        : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Statisches DataSet für Metadaten der Klasse
        /// </summary>
        private static System.Data.DataSet _dsMeta;
        /// <summary>
        /// Backed by a static field, so every instance of this class shares one metadata DataSet.
        /// </summary>
        protected override System.Data.DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        public KundenPortalMeinStatus()
        {

        }
        /// <summary>
        /// Legt das statische DataSet für die Metadaten der Klasse an
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new System.Data.DataSet();
            System.Data.DataSet ds = DsMeta;
        }
        /// <summary>
        /// Datenladungsobjekt bekommt primärschlüssel der Person übergeben
        /// </summary>
        /// <param name="PK_Person"></param>
        public void GetData(Guid PK_Person)
        {
            // The key is passed in its string form because the data access layer takes all
            // parameters as a string array.
            GetDaten(new string[] { PK_Person.ToString() });
        }
        /// <summary>
        /// lädt die Daten und die in den Metadaten abgelegten Hilfsdatentabellen in das DataSet und merged diese in
        /// die vorhandenen Metadaten
        /// </summary>
        /// <param name="param">string[] mit den Parametern für den Datenzugriff</param>
        public void GetDaten(string[] param)
        {
            //Werden die Daten erneut geladen? Falls Ja: Leeren
            this.DsDaten.Clear();
            //Ruft die Daten ab
            IDataAccessObject daos = getDataAccessObject("KundenPortalMeinStatus");
            //Füllt das DataSet mit Daten
            this.DsDaten.Merge(daos.GetDaten(param));
            //Merged die Metadaten zu
            this.DsDaten.Merge(DsMetaDaten);
        }
        /// <summary>
        /// übergibt in das DataSet enthaltenen Tabellen zum Speichern an die DataAccessLayer
        /// </summary>
        public void Update()
        {
            
            // The data access object is fetched before the transaction starts. The second argument
            // is true here but is left out on the load path.
            IDataAccessLayerBase.IDataAccessObject DaoPostEin = getDataAccessObject("KundenPortalMeinStatus",true);

            try
            {
                // Saving runs inside a transaction so that a failing update rolls back everything
                // written in it. The exception is rethrown after the rollback, so callers still
                // see the failure.
                this.BeginnTran();
                
                DaoPostEin.Update(this.DsDaten.Tables["KundenPortalMeinStatus"]);
                
                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
    }
}
