using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    /// <summary>
    /// Lädt die Daten zu Mitarbeiter, die für den Aufbau eines MS Word Formulars benötigt werden.
    /// </summary>
    public class WordIntegration : Dal
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der Dal-Klasse.
        /// </summary>
        public WordIntegration()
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
        /// - param[0] = Nachname
        /// </param>
        /// <returns>Ein DataTable-Objekt mit Datensätzen</returns>
        public override DataTable GetDaten(string[] param)
        {
            DataTable returnTabelle = new DataTable();

            try
            {
                //Initialisieren der Tabelle WordIntegration
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_WordIntegration";

                // Only param[0] is read; any further elements are ignored.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@nachname", param[0]);
                
                //Füllen der Tabelle WordIntegration
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, returnTabelle);

                //Tabellennamen vergeben
                returnTabelle.TableName = "WordIntegration";

                // SetPK runs after the table name is set, on the filled table.
                SetPK(returnTabelle);
            }
            catch (Exception Fehler)
            {
                throw Fehler;
            }
            finally
            {
                // CleanUp runs whether or not FillData succeeded.
                CleanUp();
            }
            return returnTabelle;
        }
      
    }
}
