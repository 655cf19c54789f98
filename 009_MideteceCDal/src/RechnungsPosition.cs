/*
 * Loads the positions of one invoice into a DataTable named RechnungsPosition and binds stored
 * procedures for writing changed rows back. Insert and update bind different column sets. An
 * inserted row supplies its account and quotation references and quotation amounts. An updated row
 * supplies article text, quantities, price, discount, comment and ErlKSt. Apart from the key,
 * TimeStamp and FK_User, the two share no parameter. GetDaten resets the select parameters on each
 * call because the same adapter also holds the write commands.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class RechnungsPosition : Dal
    {
        public RechnungsPosition() { }

        /// <summary>
        /// Clearing first keeps repeated calls from duplicating parameter names. Each Add binds a
        /// parameter to the same-named column of the row the adapter is saving.
        /// </summary>
        protected override void InitUpdateCommands()
        {   // INSERT
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_RechnungsPosition";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.InsertCommand.Parameters.Add("@PK_RechnungsPosition", SqlDbType.UniqueIdentifier, 0, "PK_RechnungsPosition");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Rechnung", SqlDbType.UniqueIdentifier, 0, "FK_Rechnung");
            DataAdapter.InsertCommand.Parameters.Add("@FK_KontoPosition", SqlDbType.UniqueIdentifier, 0, "FK_KontoPosition");

            // The quotation references and values are sent only on insert. The update command has
            // no parameters for them, so changing them on an existing row sends nothing for them
            // to the update procedure.
            DataAdapter.InsertCommand.Parameters.Add("@FK_QuotationBillingItem", SqlDbType.UniqueIdentifier, 0, "FK_QuotationBillingItem");
            DataAdapter.InsertCommand.Parameters.Add("@FK_QuotationBillingItemPreisStaffel", SqlDbType.UniqueIdentifier, 0, "FK_QuotationBillingItemPreisStaffel");

            DataAdapter.InsertCommand.Parameters.Add("@QuotationAmount", SqlDbType.Decimal, 0, "QuotationAmount");
            DataAdapter.InsertCommand.Parameters.Add("@QuotationQuantity", SqlDbType.Decimal, 0, "QuotationQuantity");
            DataAdapter.InsertCommand.Parameters.Add("@QuotationQuantityBasis", SqlDbType.Decimal, 0, "QuotationQuantityBasis");
            DataAdapter.InsertCommand.Parameters.Add("@QuotationDiscount", SqlDbType.Decimal, 0, "QuotationDiscount");
            
            // TimeStamp goes in with the row's value, and the value the procedure returns is
            // written back into the row.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // User is fixed into the parameter at this point and is not read from the row.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

            // UPDATE
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "Up_RechnungsPosition";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_RechnungsPosition", SqlDbType.UniqueIdentifier, 0, "PK_RechnungsPosition");
            // In place of the quotation columns sent on insert, the update sends article number,
            // name, description, quantity, base quantity, price, discount, external comment and
            // ErlKSt.
            DataAdapter.UpdateCommand.Parameters.Add("@ArtikelNummer", SqlDbType.NVarChar, 0, "ArtikelNummer");
            DataAdapter.UpdateCommand.Parameters.Add("@Artikel", SqlDbType.NVarChar, 0, "Artikel");
            DataAdapter.UpdateCommand.Parameters.Add("@Beschreibung", SqlDbType.NVarChar, 0, "Beschreibung");
            DataAdapter.UpdateCommand.Parameters.Add("@Menge", SqlDbType.Decimal, 0, "Menge");
            DataAdapter.UpdateCommand.Parameters.Add("@MengeBasis", SqlDbType.Decimal, 0, "MengeBasis");
            DataAdapter.UpdateCommand.Parameters.Add("@Preis", SqlDbType.Money, 0, "Preis");
            DataAdapter.UpdateCommand.Parameters.Add("@Rabatt", SqlDbType.Decimal, 0, "Rabatt");
            DataAdapter.UpdateCommand.Parameters.Add("@KommentarExtern", SqlDbType.NVarChar, 0, "KommentarExtern");
            DataAdapter.UpdateCommand.Parameters.Add("@ErlKSt", SqlDbType.NVarChar, 0, "ErlKSt");
            
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            
            // DELETE
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_RechnungsPosition";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.DeleteCommand.Parameters.Add("@PK_RechnungsPosition", SqlDbType.UniqueIdentifier, 0, "PK_RechnungsPosition");
            // @DelKonto comes from the deleted row's DelKonto column as an Int, alongside the key
            // and User.
            DataAdapter.DeleteCommand.Parameters.Add("@DelKonto", SqlDbType.Int, 0, "DelKonto");

            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
        }

        /// <summary>
        /// param[0] is the invoice key and is required; param[1] is optional.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            DataTable table = new DataTable();
           
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_RechnungsPosition";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Rechnung", param[0]);
                // @ReSprache is added only when exactly two elements are passed. With one element,
                // or with more than two, the procedure is called without it.
                if (param.Length == 2)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@ReSprache", param[1]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, table);

                table.TableName = "RechnungsPosition";
                SetPK(table);
            }
            catch (Exception ex) { throw ex; }
            finally { CleanUp(); }

            return table;
        }
    }
}
