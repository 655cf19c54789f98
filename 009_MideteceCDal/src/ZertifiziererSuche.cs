using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    /// <summary>
    /// Wird für die Suche nach Zertifizieren verwendet.
    /// </summary>
    public class ZertifiziererSuche : Dal
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der Dal-Klasse.
        /// </summary>
        public ZertifiziererSuche()
        {
        }

        /// <summary>
        /// Aktualisiert die Daten
        /// </summary>
        /// <param name="daten">
        /// Datatable zur Speicherung
        /// </param>
        public override void Update(DataTable daten)
        {
        }

        /// <summary>
        /// Liest von der Datenbank die Daten ein.
        /// </summary>
        /// <param name="param">Es werden nachfolgende Parameter benötigt.
        /// - param[0] = FILTERNAME
        /// - param[1] = FILTERNUMMERNART
        /// - param[2] = FILTERNUMMER
        /// - param[3] = FILTERKONZERTDIENSTLEISTUNG
        /// - param[4] = FILTERKONTROLLART
        /// - param[5] = FILTERSCHWERPUNKT
        /// - param[6] = FILTERGRUPPE
        /// - param[7] = FILTERSTATUS
        /// - param[8] = FILTERSPRACHE
        /// - param[9] = FILTERKONZERTSAISON
        /// - param[10] = FILTEREINGETEILT
        /// - param[11] = FILTERLAND
        /// - param[12] = FILTERBUNDESLAND
        /// - param[13] = FILTERPLZVON
        /// - param[14] = FILTERPLZNACH
        /// - param[15] = KONTROLLSTELLE
        /// - param[41] = CLIENT
        /// </param>
        /// <returns>Ein DataTable-Objekt mit Datensätzen</returns>
        public override DataTable GetDaten(string[] param)
        {
            // Update is overridden with an empty body, so changes to this table are never written
            // back.
            DataTable returnTabelle = new DataTable();

            try
            {

                //*****************
                //erstes Initialisieren der Tabelle
                //*****************
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                // This first command setup is overwritten straight away by the next block before
                // anything runs, so only Sel_ZertifiziererSuche executes.
                DataAdapter.SelectCommand.CommandText = "Sel_ZertifiziererSucheSuche";

                //*****************
                //Füllen der Tabelle
                //*****************

                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_ZertifiziererSuche";

                // Each parameter is taken from a fixed position in param; reordering the array
                // changes which filter gets which value.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Name", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_NummernArt", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Nummer", param[2]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_KonZertDienstleistung", param[3]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_KontrollArt", param[4]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Schwerpunkt", param[5]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Gruppe", param[6]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Status", param[7]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Sprache", param[8]);                 
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_KonZertSaison", param[9]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Eingeteilt", param[10]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Land", param[11]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Bundesland", param[12]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_PlzVon", param[13]);
                // param[14] goes to @Filter_PlzBis, the upper bound of the postal code range begun
                // by param[13].
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_PlzBis", param[14]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_KontrollStelle", param[15]);
                // The client filter is read from param[41], not param[16], so the array must have
                // at least 42 elements or this line throws.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Client", param[41]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, returnTabelle);

                // No primary key is set on this table, unlike the other loaders.
                returnTabelle.TableName = "ZertifiziererSuche";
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
