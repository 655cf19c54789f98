/*
 * Read-only check against Sel_CheckKulturkategorien. Four positional string values go in, and the
 * rows come back as a table named CheckKulturkategorien with SetPK applied. No write commands are
 * set up.
 */
using System;
using System.Data;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    public class CheckKulturkategorien : Dal
    {
        #region create Methoden

        public CheckKulturkategorien()
        { }

        #endregion

        #region Basis Methoden

        protected override void InitUpdateCommands()
        {
            // keine Pflege vorhanden
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_CheckKulturkategorien";
                // param needs four elements, in order @PK, @PK_Person, @Art and @Fk_Konzertsaison.
                // CheckKundenGruppen takes the same shape, except that its second value is named
                // @FK_Person.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Person", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Art", param[2]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Fk_Konzertsaison", param[3]);
                DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.TableName = "CheckKulturkategorien";
                SetPK(dt);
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
