/*
 * Provides a read-only query for articles linked to accounts. InitUpdateCommands is empty, so this
 * class adds no save commands, and GetDaten fills a new table from Sel_ArtikelZuKonto, names it,
 * passes it to SetPK and always runs CleanUp.
 */
using System;
using System.Data;

namespace Midetec.eCDal
{
    public class ArtikelZuKonto : Dal
    {
        public ArtikelZuKonto(){ }

        protected override void InitUpdateCommands(){ }

        public override DataTable GetDaten(string[] param)
        {
            var tbl = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_ArtikelZuKonto";

                // param must hold at least one element; param[0] is sent as a string under
                // @FK_ArtikelZuKonto.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_ArtikelZuKonto", param[0]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, tbl);
                tbl.TableName = "ArtikelZuKonto";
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
