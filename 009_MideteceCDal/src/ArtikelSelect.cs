/*
 * Provides a filtered, read-only article query. InitUpdateCommands is empty, so this class sets no
 * text or parameters on the insert, update or delete commands, and GetDaten only fills a new table
 * from Sel_ArtikelSelect, names it, passes it to SetPK and ends with CleanUp.
 */
using System;
using System.Data;

namespace Midetec.eCDal
{
    public class ArtikelSelect : Dal
    {
        public ArtikelSelect() { }

        protected override void InitUpdateCommands(){ }

        public override DataTable GetDaten(string[] param)
        {
            var tbl = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_ArtikelSelect";

                // param needs three elements: filter text at index 0, language at 1 and the
                // inactive flag at 2, each sent as a string.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@filterText", param[0]);
                // The language comes from param[1] here, not from an inherited Sprache member.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Inaktiv", param[2]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, tbl);
                tbl.TableName = "ArtikelSelect";
                SetPK(tbl);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return tbl;
        }
    }
}
