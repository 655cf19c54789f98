/*
 * Calls Get_NextArtikelNr with one argument and returns the result as a table named
 * hilNextArtikelNr with SetPK applied. The select command is cleared, bound and filled through
 * DataAccessBaseObject, and CleanUp runs in finally.
 */
using System;
using System.Xml.Serialization;
using System.Data;
using DataAccessLayerBase;
using System.Windows.Forms;
using Midetec.Core;
using Midetec.eCDal;


namespace Midetec.eCDal
{
    //*****************************************************
    //Stored Procedures
    //*****************************************************

    public class Get_NextArtikelNr : Dal 
    {

        public Get_NextArtikelNr()
        {
        }
        protected override void InitUpdateCommands()
        {
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();
            try{
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Get_NextArtikelNr";
                // param[0] is bound under the name Eingangsrechnung, written without the @ prefix
                // that the other parameters here use. Only the first entry is read.
                DataAdapter.SelectCommand.Parameters.AddWithValue("Eingangsrechnung", param[0]);


                DataAccessBaseObject.FillData(this.DataAdapter, dt);
                dt.TableName = "hilNextArtikelNr";
                SetPK(dt);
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
    }     
}
