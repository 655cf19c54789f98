/*
 * Loads the Kanton rows for one article and land into a DataTable and writes edited rows back
 * through one stored procedure. GetDaten fills and names the table and leaves only the Selected
 * column editable. InitUpdateCommands binds each modified row's key, article, Bundesland, Selected
 * and TimeStamp columns, plus the current User, to InsUp_KantonsbezogeneAbzuege.
 */
using System;
using DataAccessLayerBase;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;


namespace Midetec.eCDal
{
    public class KantonsbezogeneAbzuege : Dal
    {
        #region Constructors
        public KantonsbezogeneAbzuege()
            : base()
        {

        }


        #endregion

        #region Private Methodes

        protected override void InitUpdateCommands()
        {
            // Clearing first lets this run again on the same adapter without adding a second set
            // of the same parameter names.
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "InsUp_KantonsbezogeneAbzuege";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            // The fourth argument names the row column the adapter reads when it runs the command
            // for a modified row.
            DataAdapter.UpdateCommand.Parameters.Add("@PK_ArtikelZuKanton", SqlDbType.UniqueIdentifier, 0, "PK_ArtikelZuKanton");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Artikel", SqlDbType.UniqueIdentifier, 0, "FK_Artikel");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Bundesland", SqlDbType.Int, 0, "FK_Bundesland");
            DataAdapter.UpdateCommand.Parameters.Add("@Selected", SqlDbType.Bit, 0, "Selected");
            // InputOutput lets the procedure hand a TimeStamp back through this parameter, which
            // the adapter can write into the row's column after the call.
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // Unlike the column-bound parameters, this takes the value User has when this method
            // runs and sends that same value for every row.
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
        }
 
        #endregion

        #region Methodes

        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();
            try
            {

                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_KantonsbezogeneAbzuege";
                // param needs at least two entries, article first and land second; a shorter array
                // throws inside the try and is rethrown after CleanUp.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Artikel", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Land", param[1]);
                DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.TableName = "KantonsbezogeneAbzuege";
                // A bound view can then change Selected but not Bundesland; if the result lacks
                // either column, the indexer yields null and setting ReadOnly throws.
                dt.Columns["Bundesland"].ReadOnly = true;
                dt.Columns["Selected"].ReadOnly = false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return dt;
        }





        #endregion

        #region Properties
        #endregion

        #region Events
        #endregion
    }

}
