using System;
using System.Linq;

using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// handelt und verwendet ConformationDetail-Tabellen
    /// </summary>
    public class ConformationModules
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
        public ConformationModules()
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

                // Both tables are collected in a separate DataSet first. The existing data is only
                // cleared once both loads have returned.
                System.Data.DataSet ds = new System.Data.DataSet();

                // The modules and journal tables are both loaded from the caller's parameter array.
                IDataAccessObject DaoConformationModules = getDataAccessObject("ConformationModulesLogging");
                IDataAccessObject DaoConformationJournal = getDataAccessObject("ConformationJournalLogging");

                //DataAccessObject füllt DataTables (Schema aus Metadaten)
                ds.Tables.Add(DaoConformationModules.GetDaten(param));
                // The journal table is added after the modules table. Its query expects the web
                // project first, which is always "0" here, as in ConformationModulesLogging.
                ds.Tables.Add(DaoConformationJournal.GetDaten(new string[] { "0" }.Concat(param).ToArray()));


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
                IDataAccessObject DaoConformationModules = getDataAccessObject("ConformationModulesLogging");
                IDataAccessObject DaoConformationJournal = getDataAccessObject("ConformationJournalLogging");
                
                // Both tables are written in one transaction, so a failed journal save also undoes
                // the modules save.
                this.BeginnTran();
                          
                // Modules are written before the journal. Keep this order if the journal rows
                // refer to module rows.
                DaoConformationModules.Update(this.DsDaten.Tables["ConformationModulesLogging"]);
                DaoConformationJournal.Update(this.DsDaten.Tables["ConformationJournalLogging"]);
                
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
