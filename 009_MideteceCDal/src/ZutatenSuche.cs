using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;
using System.Windows.Forms;

namespace Midetec.eCDal
{
    /// <summary>
    /// Wird für die Suche nach Zutaten verwendet.
    /// </summary>
    public class ZutatenSuche : Dal
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der Dal-Klasse.
        /// </summary>
        public ZutatenSuche()
        {
        }

        /// <summary>
        /// Initialisiert alle Datenbankbefehle zum Einfügen, Aktualisieren und Entfernen.
        /// </summary>
        protected override void InitUpdateCommands()
        {
        }

        /// <summary>
        /// Liest von der Datenbank die Daten ein.
        /// </summary>
        /// <param name="param">Es werden nachfolgende Parameter benötigt.
        /// - param[0] = CODE
        /// - param[1] = "BEZEICHNUNG"
        /// - param[2] = "GUELTIG"
        /// </param>
        /// <returns>Ein DataTable-Objekt mit Datensätzen</returns>
        public override DataTable GetDaten(string[] param)
        {
            DataTable returnTabelle = new DataTable();
 
            try
            {
                //Initialisieren der Tabelle Zutaten
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_ZutatenSuche";

                //-------------------------------------------------------
                // Parameter die Suche
                //-------------------------------------------------------
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
                // The three search values are read by position: code, name, validity.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Code", param[0]);
                // param[1] is passed to @ProduktName even though it is documented as the
                // description filter.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@ProduktName", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Gueltig", param[2]);
               
                //Füllen der Tabelle Zutaten
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, returnTabelle);

                //Tabellenname vergeben
                returnTabelle.TableName = "ZutatenSuche";

                // SetPK runs on the search result after naming it.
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
