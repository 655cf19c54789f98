using System;

using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// handelt und verwendet ConformationDetail-Tabellen
    /// </summary>
    public class ConformationModulesLogging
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
        public ConformationModulesLogging()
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

                // All four tables are fetched before DsDaten is cleared, so a failed fetch leaves
                // the previous data midetec.
                System.Data.DataSet ds = new System.Data.DataSet();

                IDataAccessObject DaoConformationModules = getDataAccessObject("ConformationModulesLogging");
                IDataAccessObject DaoConformationJournal = getDataAccessObject("ConformationJournalLogging");
                IDataAccessObject DaoConformationModulesMitarbeiter = getDataAccessObject("ConformationModulesMitarbeiterLogging");
                IDataAccessObject DaoConformationModulesZugeordneteMitarbeiter = getDataAccessObject("ConformationModulesZugeordneteMitarbeiterLogging");

                //DataAccessObject füllt DataTables (Schema aus Metadaten)
                ds.Tables.Add(DaoConformationModules.GetDaten(param));
                // Only the journal gets a shifted parameter list with "0" in front. The other
                // three tables receive the caller's array unchanged.
                string[] conformationjournalParams = CreateParamsWithWebproject(param);
                ds.Tables.Add(DaoConformationJournal.GetDaten(conformationjournalParams));
                ds.Tables.Add(DaoConformationModulesMitarbeiter.GetDaten(param));
                ds.Tables.Add(DaoConformationModulesZugeordneteMitarbeiter.GetDaten(param));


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
        /// fügt "0" in Parametertabelle an ersten Stelle ein 
        /// Da bei CRM die Webproject-Spalt in der Journal fehlt und immer auf Sapsafety steht
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private static string[] CreateParamsWithWebproject(string[] param)
        {
            // Builds a copy one element longer with "0" first. For example, {"a","b"} becomes
            // {"0","a","b"}, and an empty array gives {"0"}. A null array throws on Length.
            string[] paramsWithEnumID = new string[param.Length + 1];
            paramsWithEnumID[0] = "0";

            for (int i = 0; i < param.Length; i++)
            {
                paramsWithEnumID[i + 1] = param[i];
            }
            return paramsWithEnumID;
        }


        /// <summary>
        /// übergibt in das DataSet enthaltenen Tabellen zum Speichern an die DataAccessLayer
        /// </summary>
        public void Update()
        {
            try 
	        {
                IDataAccessObject DaoConformationModules = getDataAccessObject("ConformationModulesLogging");
                IDataAccessObject DaoConformationJournal = getDataAccessObject("ConformationJournalLogging");
                // Update writes three tables in one transaction. The
                // ConformationModulesMitarbeiterLogging table loaded by GetDaten is read here but
                // not saved.
                IDataAccessObject DaoConformationModuleMitarbeiter = getDataAccessObject("ConformationModulesZugeordneteMitarbeiterLogging");

                this.BeginnTran();
                          
                // Write order is modules, then journal, then assigned employees, all within the
                // same transaction.
                DaoConformationModules.Update(this.DsDaten.Tables["ConformationModulesLogging"]);
                DaoConformationJournal.Update(this.DsDaten.Tables["ConformationJournalLogging"]);
                DaoConformationModuleMitarbeiter.Update(this.DsDaten.Tables["ConformationModulesZugeordneteMitarbeiterLogging"]);
                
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
