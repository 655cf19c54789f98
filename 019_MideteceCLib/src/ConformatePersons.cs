using System;

using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// handelt und verwendet ConformationPersons
    /// </summary>
    public class ConformatePersons
        : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Statisches DataSet für Metadaten der Klasse
        /// </summary>
        private static System.Data.DataSet _dsMeta;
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
        public ConformatePersons()
        {

        }
        /// <summary>
        /// Legt das statische DataSet für die Metadaten der Klasse an
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new System.Data.DataSet();
            System.Data.DataSet ds = DsMeta;
            try
            {

            }
            catch (Exception ex)
            {
                throw ex;
            }            
        }
        /// <summary>
        /// lädt die Daten und die in den Metadaten abgelegten Hilfsdatentabellen in das DataSet und merged diese in
        /// die vorhandenen Metadaten
        /// </summary>
        /// <param name="param">string[] mit den Parametern für den Datenzugriff</param>
        public void GetDaten(string[] param)
        {
            try
            {

                // The table is first fetched into a separate DataSet. DsDaten is only cleared
                // after the fetch returned, so a failing load leaves the previous data in place.
                System.Data.DataSet ds = new System.Data.DataSet();

                // The data access key is "ConformationPersons", not the class name. Update looks
                // the table up under the same name, so the two must stay identical.
                IDataAccessObject DaoConformationPersons = getDataAccessObject("ConformationPersons");

                //DataAccessObject füllt DataTable (Schema aus Metadaten)
                ds.Tables.Add(DaoConformationPersons.GetDaten(param));
                


                //WICHTIG! Tabelle vorm Mergen leeren        
                this.DsDaten.Clear();

                //Merged die Daten
                this.DsDaten.Merge(ds);
                //Merged die Metadaten zu
                this.DsDaten.Merge(DsMetaDaten);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        
        }
        /// <summary>
        /// übergibt in das DataSet enthaltenen Tabellen zum Speichern an die DataAccessLayer
        /// </summary>
        public void Update()
        {
            try 
	        {	        
                // Obtained inside the try, so a failure to get the object also passes through the
                // rollback before it is rethrown.
                IDataAccessObject DaoConformationPersons = getDataAccessObject("ConformationPersons");
                
                this.BeginnTran();
                          
                // The table is looked up by the name the data access object gave it when loading.
                // A mismatch would hand null to Update.
                DaoConformationPersons.Update(this.DsDaten.Tables["ConformationPersons"]);
     
                
                // Commit only after the single table was written. Any exception before this point
                // rolls the transaction back.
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
