using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    /// <summary>
    /// Liest Daten zu allen Vorlagentypen
    /// </summary>
    public class WordVorlagen : Dal
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der Dal-Klasse.
        /// </summary>
        public WordVorlagen()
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
        /// - param[0] = FK_DocumentType
        /// </param>
        /// <returns>Ein DataTable-Objekt mit Datensätzen</returns>
        public override DataTable GetDaten(string[] param)
        {
            DataTable returnTabelle = new DataTable();

            try
            {
                //Initialisieren der Tabelle WordVorlagen
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_WordVorlagen";

                // Only param[0] is used as the document type filter.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_DocumentType", param[0]);
                
                //Füllen der Tabelle WordVorlagen
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, returnTabelle);

                //Tabellennamen vergeben
                returnTabelle.TableName = "FileManager";

                // SetPK runs last, on the already named table.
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
