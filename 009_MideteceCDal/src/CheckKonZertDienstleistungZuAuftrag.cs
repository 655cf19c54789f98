/*
 * Runs the read-only check Sel_CheckKonZertDienstleistungZuAuftrag with four positional values and
 * returns its rows as a table named CheckKonZertDienstleistungZuAuftrag. No write commands are
 * configured, and the result gets no SetPK call.
 */
using System;
using System.Data;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    public class CheckKonZertDienstleistungZuAuftrag : Dal
    {
        #region create Methoden

        public CheckKonZertDienstleistungZuAuftrag()
        { }

        #endregion

        #region Basis Methoden

        protected override void InitUpdateCommands()
        {
            // keine Pflege
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_CheckKonZertDienstleistungZuAuftrag";
                // The array needs at least four elements, read in order as @PK,
                // @FK_KonZertDienstLeistung, @Art and @FK_KonZertSaison. All go as strings through
                // AddWithValue, which leaves any conversion to SQL Server.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_KonZertDienstLeistung", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Art", param[2]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_KonZertSaison", param[3]);
                DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.TableName = "CheckKonZertDienstleistungZuAuftrag";
            }
            catch (Exception ex)
            { throw ex; }
            finally
            { CleanUp(); }

            return dt;
        }

        #endregion
  
    }
}
