/*
 * Loads and saves the single ProduktionsdatenimportVergleich table. GetDaten fetches it into a
 * separate DataSet, empties the existing table only once that fetch has succeeded, and merges the
 * new rows in. Update writes the table back inside a transaction.
 */
using System;

using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// handelt und verwendet den Vergleich des Produktionsdatenimports
    /// </summary>
    public class ProduktionsdatenimportVergleich :
        eCDataLib, ValnoVio.eCInterfaces.IDataLib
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
        public ProduktionsdatenimportVergleich()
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

        public void GetDaten(string[] param)
        {
            // Because the fetch goes into a separate DataSet, an exception from the data access
            // object leaves DsDaten unchanged.
            System.Data.DataSet ds = new System.Data.DataSet();
            try
            {

                IDataAccessObject DaoBenutzergruppe = getDataAccessObject("ProduktionsdatenimportVergleich");
               
                ds.Tables.Add(DaoBenutzergruppe.GetDaten(param));

                // On the first call the table does not exist yet and Merge creates it. On later
                // calls the old rows are removed first so they are not kept beside the new ones.
                if(this.DsDaten.Tables.Contains("ProduktionsdatenimportVergleich"))
                    this.DsDaten.Tables["ProduktionsdatenimportVergleich"].Clear();
                this.DsDaten.Merge(ds);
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
            // Obtained before the try block, so a failure here throws before BeginnTran runs and
            // without RollBackTran being called.
            IDataAccessObject DaoBenutzergruppe = getDataAccessObject("ProduktionsdatenimportVergleich",true);
            
            try
            {
                this.BeginnTran();

                // If GetDaten has not run, the table lookup returns null, and the data access
                // object receives null.
                DaoBenutzergruppe.Update(this.DsDaten.Tables["ProduktionsdatenimportVergleich"]);
                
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
