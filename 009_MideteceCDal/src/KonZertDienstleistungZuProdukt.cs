/*
 * Reads and saves links between one KonZertDienstleistung and entries of the kind named in
 * param[1]. GetDaten turns that label into the numeric value Sel_KonZertDienstleistungZuProdukt
 * expects and names the table after the label. InitUpdateCommands maps only the update command to
 * row columns and points insert and delete at Ins_Dummy and del_dummy.
 */
using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class KonZertDienstleistungZuProdukt : Dal
    {

        public KonZertDienstleistungZuProdukt()
        {

        }

        protected override void InitUpdateCommands()
        {

            // Insert and delete get procedure names but no parameters, so only the update command
            // passes row column values to the database.
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_Dummy";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_KonZertDienstleistungZuProdukt";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_KonZertDienstleistungZuProdukt", SqlDbType.UniqueIdentifier, 0, "PK_KonZertDienstleistungZuProdukt");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_KonZertDienstleistung", SqlDbType.UniqueIdentifier, 0, "FK_KonZertDienstleistung");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Produkt", SqlDbType.UniqueIdentifier, 0, "FK_Produkt");
            DataAdapter.UpdateCommand.Parameters.Add("@JaNein", SqlDbType.Bit, 0, "JaNein");
            DataAdapter.UpdateCommand.Parameters.Add("@TabellenName", SqlDbType.NVarChar, 0, "TabellenName");
            DataAdapter.UpdateCommand.Parameters.Add("@Alle", SqlDbType.Bit, 0, "Alle");
            // @FK_User takes the User value at the moment the commands are built, not a row
            // column, so every saved row sends that same user.
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            // InputOutput sends the row's TimeStamp and copies the value the procedure returns
            // back into that column.
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "del_dummy";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;


        }
        public override DataTable GetDaten(string[] param)
        {
            DataTable DT = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_KonZertDienstleistungZuProdukt";
                // The name is taken before the switch rewrites param[1], so it keeps the label:
                // for "Label" the table is KonZertDienstleistungZuLabel while @Localisierungsart
                // receives "17".
                DT.TableName = "KonZertDienstleistungZu" + param[1];


                // The switch writes into the caller's array, so the caller sees the numeric string
                // afterwards; a value not listed here is sent unchanged.
                switch (param[1])
                {
                    case "Tierstamm":
                        param[1] = "14";
                        break;
                    case "Kulturstamm":
                        param[1] = "3";
                        break;
                    case "ProduktStamm":
                        param[1] = "5";
                        break;
                    case "Label":
                        param[1] = "17";
                        break;
                }

                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_KonZertDienstleistung", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Localisierungsart", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);


                DataAccessBaseObject.FillData(DataAdapter, DT);
                SetPK(DT);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return DT;
        }

    }
}
