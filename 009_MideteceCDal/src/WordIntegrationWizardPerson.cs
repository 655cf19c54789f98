using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    /// <summary>
    /// Lädt die Daten zur Person für die Zuordnung zur Tabelle WordIntegrationWizard (Mitarbeiterverwaltung - Files & Forms - Developer Wizard)
    /// </summary>
    public class WordIntegrationWizardPerson : Dal
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der Dal-Klasse.
        /// </summary>
        public WordIntegrationWizardPerson()
        {
        }


        /// <summary>
        /// Initialisiert alle Datenbankbefehle zum EinfuumlgenAktualisieren und Entfernen.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            // Einfügen
            //-----------------------
            DataAdapter.InsertCommand.Parameters.Clear();
            // These commands get a procedure name but no parameters, so every row is sent without
            // any column values.
            DataAdapter.InsertCommand.CommandText = "Ins_WordIntegrationWizardPerson";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            // Aktualisieren
            //-----------------------
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_WordIntegrationWizardPerson";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;            
            

            // Entfernen
            //-----------------------
            DataAdapter.DeleteCommand.Parameters.Clear();
            // Delete is likewise set up without parameters, so no key from the row reaches the
            // procedure.
            DataAdapter.DeleteCommand.CommandText = "Del_WordIntegrationWizardPerson";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
        }

        /// <summary>
        /// Liest die rows der Tabelle von den Datenbank-Personen ein
        /// </summary>
        /// <param name="param">Es werden nachfolgende Parameter benötigt.
        /// - param[0] = PK_Person
        /// </param>
        /// <returns>Ein DataTable-Objekt mit Datensätzen</returns>
        public override DataTable GetDaten(string[] param)
        {
            DataTable returnTabelle = new DataTable();

            try
            {
                //Initialisieren der Tabelle Person
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_WordIntegrationWizardPerson";

                // The argument is a person key; passing a missing element throws
                // IndexOutOfRangeException.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Person", param[0]);
                
                //Füllen der Tabelle Person
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, returnTabelle);

                //Tabellennamen vergeben
                returnTabelle.TableName = "PersonSuche";

                SetPK(returnTabelle);
            }
            catch (Exception Fehler)
            {
                throw Fehler;
            }
            finally
            {
                CleanUp();
            }
            return returnTabelle;
        }
      
    }
}
