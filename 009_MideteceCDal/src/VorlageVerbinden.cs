using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    /// <summary>
    /// Lädt die Daten zum Verbinden der Vorlagen-Texte
    /// </summary>
    public class VorlageVerbinden : Dal
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der Dal-Klasse.
        /// </summary>
        public VorlageVerbinden()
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
        /// - param[0] = Filter für das Verbinden der Texte
        /// </param>
        /// <returns>Ein DataTable-Objekt mit Datensätzen</returns>
        public override DataTable GetDaten(string[] param)
        {
            // The returned table is only built here; callers get it filled after the try block,
            // and any exception leaves nothing returned.
            DataTable returnTabelle = new DataTable();

            try
            {
                //Initialisieren der Tabelle Vorlage
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Auswerten";

                // param must hold at least one element; a shorter array throws
                // IndexOutOfRangeException before the query runs.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Text", param[0]);
                
                //Füllen der Tabelle VorlageVerbinden
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, returnTabelle);

                //Tabellennamen vergeben
                returnTabelle.TableName = "VorlageVerbinden";

                SetPK(returnTabelle);
            }
            catch (Exception Fehler)
            {
                // Rethrowing with throw Fehler resets the stack trace to this line, so traces
                // point here rather than into FillData.
                throw Fehler;
            }
            finally
            {
                // CleanUp runs on success and failure alike, so the adapter is released even when
                // the query throws.
                CleanUp();
            }
            return returnTabelle;
        }
      
    }
}
