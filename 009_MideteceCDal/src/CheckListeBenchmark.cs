/*
 * Reads and writes rows that pair an FK_CheckListe with an FK_CheckListeZugeordnet key. GetDaten
 * reads the rows for one FK_CheckListe in the current Sprache. InitUpdateCommands lets new rows be
 * inserted and existing ones deleted by PK_CheckListeBenchmark. The update command points at
 * UP_Dummy with no parameters, so changed rows send no column values.
 */
using System;
using System.Data;
using Midetec.eCDal;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class CheckListeBenchmark : Dal
    {
        #region create Methoden

        public CheckListeBenchmark()
        { }



        #endregion

        #region Basis Methoden

        protected override void InitUpdateCommands()
        {
            #region
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_CheckListeBenchmark";
            DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // Unlike the key in BerichtArt, this key is plain input, so the row must already hold
            // it before the insert, and nothing is written back to it.
            DataAdapter.InsertCommand.Parameters.Add("@PK_CheckListeBenchmark", SqlDbType.UniqueIdentifier, 0, "PK_CheckListeBenchmark");
            // The parameter names differ from the columns they read: @FK_CheckListe1 reads
            // FK_CheckListe, and @FK_CheckListe2 reads FK_CheckListeZugeordnet.
            DataAdapter.InsertCommand.Parameters.Add("@FK_CheckListe1", SqlDbType.UniqueIdentifier, 0, "FK_CheckListe");
            DataAdapter.InsertCommand.Parameters.Add("@FK_CheckListe2", SqlDbType.UniqueIdentifier, 0, "FK_CheckListeZugeordnet");
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", this.User);
            // Only TimeStamp is InputOutput, so it is the one value copied back into the row after
            // the insert.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
            #endregion

            #region
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_Dummy";
            DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
            #endregion

            #region
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_CheckListeBenchmark";
            DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // Delete identifies the row by key alone.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_CheckListeBenchmark", SqlDbType.UniqueIdentifier, 0, "PK_CheckListeBenchmark");
            #endregion
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_CheckListeBenchmark";
                // Only param[0] is read; an empty array throws before the procedure runs.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_CheckListe", param[0]);
                // The language comes from the base Sprache property, not from param.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", base.Sprache);
                DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.TableName = "CheckListeBenchmark";
                SetPK(dt);
                // This replaces whatever primary key SetPK set with the first column alone. The
                // column order returned by Sel_CheckListeBenchmark therefore decides the key, and
                // duplicate values in that column make the assignment throw.
                dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };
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
