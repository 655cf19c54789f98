using System;
using System.Data;


namespace Midetec.eCDal
{
    /// <summary>
    /// Reads the admin menu. No save commands are set up.
    /// </summary>
    public class MenueAdministration : Dal
    {
        #region Construction and Destruction
        /// <summary>
        /// Konstruktor
        /// </summary>
        public MenueAdministration()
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
        /// Methode zum Selektieren der Daten aus der Tabelle "MenueAdministration"
        /// </summary>        
        public override DataTable GetDaten(string[] param)
        {
                DataTable DtbTemp = new DataTable();
                try
                {
                    DataAdapter.SelectCommand.Parameters.Clear();
                    DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                    DataAdapter.SelectCommand.CommandText = "Sel_AdminMenue";
					// SystemAdmin is always sent as 1, so the menu is always read with admin
					// rights, whatever the caller is.
					DataAdapter.SelectCommand.Parameters.AddWithValue("@SystemAdmin", 1);


                    DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, DtbTemp);
                    DtbTemp.TableName = "MenueAdministration";
                    // The key is set so that menu rows can be looked up by key.
                    SetPK(DtbTemp);

                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    CleanUp();
                }
                return DtbTemp;
        }
    }
}
