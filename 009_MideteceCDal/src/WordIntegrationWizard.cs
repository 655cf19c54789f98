using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    /// <summary>
    /// Lädt die Daten für die Komponente Mitarbeiterverwaltung => Files & Forms => Developer Wizard
    /// </summary>
    public class WordIntegrationWizard : Dal
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der Dal-Klasse.
        /// </summary>
        public WordIntegrationWizard()
        {
        }


        /// <summary>
        /// Initialisiert alle Datenbankbefehle zum EinfuumlgenAktualisieren und Entfernen.
        /// </summary>
        protected override void InitUpdateCommands()
        {
        }

        /// <summary>
        /// Liest von der Datenbank die Daten ein.
        /// </summary>
        /// <param name="param">Es werden nachfolgende Parameter benötigt.
        /// - param[0] = FK_WordIntegrationWizard
        /// </param>
        /// <returns>Ein DataTable-Objekt mit Datensätzen</returns>
        public override DataTable GetDaten(string[] param)
        {
            DataTable returnTabelle = new DataTable();

            try
            {
                //Initialisieren der Tabelle WordIntegrationWizard
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_WordIntegrationWizard";

                // param[0] is passed as a string and must be present, or the array index throws
                // before the query runs.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_WordIntegrationWizard", param[0]);
                
                //Füllen der Tabelle WordIntegrationWizard
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, returnTabelle);

                //Tabellennamen vergeben
                returnTabelle.TableName = "WordIntegrationWizard";

                // SetPK runs after the table name is set, so it works on the final, named table.
                SetPK(returnTabelle);
            }
            catch (Exception Fehler)
            {
                throw Fehler;
            }
            finally
            {
                // The finally block releases the adapter even when the exception is rethrown.
                CleanUp();
            }
            return returnTabelle;
        }
      
    }
}
