/*
 * Runs the Sel_KontrolloreSuche search with filter values supplied by the caller, and returns the
 * result as a table named KontrolloreSuche. No insert, update or delete commands are set up, and
 * no primary key is applied to the result. The only change made to the filled table is that the
 * JaNein column is made writable.
 */
using System;
using System.Data;
using System.Resources;
using DataAccessLayerBase;
using Midetec.eCDal.Properties;

namespace Midetec.eCDal
{
    /// <summary>
    ///     Summary description for KontrolloreSuche.
    /// </summary>
    public class KontrolloreSuche : Dal
    {
        /// <summary>Standardkonstruktor</summary>
        public KontrolloreSuche()
        {
        }

        /// <summary>
        ///     SqlCommands für die UpdateMethode initialisieren
        /// </summary>
        protected override void InitUpdateCommands()
        {
        }

        /// <summary>
        ///     Gibt die gesamten Daten der KontrolloreSuche-Tabelle zurück.
        /// </summary>
        /// <param name="param">eine Liste von Werte</param>
        /// <returns>ein DataTable</returns>
        public override DataTable GetDaten(string[] param)
        {
            var ds = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_KontrolloreSuche";


                // Each filter is read by fixed position: indexes 0 to 17 and 41. The array
                // therefore needs at least 42 entries, and positions 18 to 40 are not read here. A
                // null entry gives a parameter whose Value is null, which SqlClient does not send,
                // so the procedure's own default applies, or the call fails if it has none.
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
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_PlzBis", param[14]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_KontrollStelle", param[15]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Hauptbetreuer", param[16]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Verantwortlichkeit", param[17]);
                // @Filter_Client comes from index 41, well past the other filters, so a shorter
                // array throws IndexOutOfRangeException here.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Client", param[41]);

                DataAccessBaseObject.FillData(DataAdapter, ds);

                ds.TableName = "KontrolloreSuche";
                // Clearing ReadOnly lets callers change JaNein in the returned rows. If the result
                // has no JaNein column, the indexer returns null and this line throws
                // NullReferenceException.
                ds.Columns["JaNein"].ReadOnly = false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // CleanUp runs whether the search succeeds or fails.
                CleanUp();
            }
            return ds;
        }
    }
}
