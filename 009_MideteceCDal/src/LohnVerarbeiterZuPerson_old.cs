/*
 * Reads Sel_LohnVerarbeiterZuPerson into a DataTable named LohnVerarbeiterZuPerson, filtered by a
 * person value and a second filter value, then passes the table to SetPK. InitUpdateCommands adds
 * nothing, so the adapter's write commands are left as they were.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Midetec.Core;

namespace Midetec.eCDal
{
    public class LohnVerarbeiterZuPerson_old : Dal
    {

        #region Construction and Destruction
        /// <summary>
        /// Konstruktor
        /// </summary>
        public LohnVerarbeiterZuPerson_old()
        {
        }

        #endregion

        /// <summary>
        /// Initialisieren der Methoden für INSERT, UPDATE und DELETE und Hinzufügen der nötigen Parameter
        /// </summary>
        protected override void InitUpdateCommands()
        {
		
		}

        /// <summary>
        /// Methode zum Selektieren der Daten aus der Tabelle "LohnVerarbeiterZuPerson"
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
                DataTable DtbTemp = new DataTable();
                try
                {
                    DataAdapter.SelectCommand.Parameters.Clear();
                    DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                    DataAdapter.SelectCommand.CommandText = "Sel_LohnVerarbeiterZuPerson";
                    // GetDaten needs at least two elements. param[0] goes to @FK_Person and
                    // param[1] to @FilterAktiv, both as strings. Further elements are ignored, and
                    // a one-element array throws IndexOutOfRangeException at the next line.
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Person", param[0]);
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@FilterAktiv", param[1]);

                    DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, DtbTemp);
                    DtbTemp.TableName = "LohnVerarbeiterZuPerson";
                    SetPK(DtbTemp);

                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // CleanUp runs after the rethrow path as well as after a successful fill.
                    CleanUp();
                }
                return DtbTemp;
           }
    }
}
