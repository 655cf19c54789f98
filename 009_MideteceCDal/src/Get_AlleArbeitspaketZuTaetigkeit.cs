/*
 * Loads every row that Sel_AlleArbeitspaketZuTaetigkeit returns into a new table named
 * hilArbeitspaketZuTaetigkeit and passes it to SetPK before returning it. No parameters are sent
 * and param is not read. CleanUp runs after the fill whether or not it throws, and no write
 * procedures are set up here.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCDal
{
    public class Get_AlleArbeitspaketZuTaetigkeit : Dal
    {
        #region eigene Methoden

        public Get_AlleArbeitspaketZuTaetigkeit()
            : base()
        {
        }

        protected override void InitUpdateCommands()
        {
        }

        #endregion

        #region overrides

        public override DataTable GetDaten(string[] param)
        {
            DataTable dtDaten = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_AlleArbeitspaketZuTaetigkeit";

                DataAccessBaseObject.FillData(DataAdapter, dtDaten);
                dtDaten.TableName = "hilArbeitspaketZuTaetigkeit";
                // SetPK runs only when FillData returned normally, so a failed fill never reaches
                // it.
                SetPK(dtDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return dtDaten;
        }

        #endregion
    }
}
