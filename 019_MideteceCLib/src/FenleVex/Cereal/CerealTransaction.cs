/*
 * Base class for the cereal transaction kinds. It loads one transaction header row with its type
 * info, creates a new header for a person from the active season, copies detail rows from a
 * previous transaction, and refreshes denormalized header data after saves. Derived classes first
 * call NewTransactionData or GetTransactionData, then fill their own detail tables keyed by
 * PkTransaction. They call UpdateDenormTransaction inside their save transaction. The header
 * accessors only read a value when the transaction table holds exactly one row; otherwise they
 * yield Guid.Empty or 0.
 */
using BusinessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;
using IDataAccessLayerBase;
using System;
using System.Data;
using System.Linq;


namespace Midetec.eCLib.FenleVex.Cereal
{
    public abstract class CerealTransaction : eCDataLib
    {
        public enum CerealTransactionType : int
        {
            Import = 3116585,
            Mahlgetreide = 3116586,
            Mischfutter = 3116587,
            Sammelstelle = 3116588
        }

        public const string DataTableNameTransaction = "CerealTransaction";
        public const string DataTableNameTypeInfo = "CerealTransactionTypeInfo";
        public const string DataTableNameSeasonNewTransaction ="CerealSeasonForNewTransaction";



        /// <summary>
        /// The static field belongs to this abstract class, so all derived classes read and write
        /// the same meta DataSet.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get => CerealTransaction._dsMeta;
            set => CerealTransaction._dsMeta = value;
        }

        public override void GetMetaDaten()
        {
            var ds = DsMeta = new DataSet();
        }



        public Guid PkTransaction => Daten.Tables.Contains(DataTableNameTransaction)&& Daten.Tables[DataTableNameTransaction].Rows.Count==1 ?
            Daten.Tables[DataTableNameTransaction].FieldWithCheck<Guid>("PK_CerealTransaction", 0, Guid.Empty) : Guid.Empty;
        public Guid FkPerson => Daten.Tables.Contains(DataTableNameTransaction)&& Daten.Tables[DataTableNameTransaction].Rows.Count==1 ?
            Daten.Tables[DataTableNameTransaction].FieldWithCheck<Guid>("FK_Person", 0, Guid.Empty) : Guid.Empty;


        public CerealTransactionType TransactionType
        {
            get
            {
                int intType = Daten.Tables.Contains(DataTableNameTransaction) && Daten.Tables[DataTableNameTransaction].Rows.Count == 1 ?
            Daten.Tables[DataTableNameTransaction].FieldWithCheck<int>("FK_CerealTransactionType", 0, 0) : 0;

                // When there is no single header row, the cast yields 0, which matches no named
                // CerealTransactionType member.
                return (CerealTransactionType)intType;
            }
        }
        public Guid FkInstructionDocument
        {

            get 
            {
                // With one type-info row, its FK_Document is used directly. With several rows, the
                // row whose primary key equals the current type's number is looked up;
                // Sammelstelle, for example, looks up key 3116588. Rows.Find needs a primary key
                // on that table. The result is Guid.Empty when the table is missing or empty, or
                // when no row matches.
                if (Daten.Tables.Contains(DataTableNameTypeInfo) && Daten.Tables[DataTableNameTypeInfo].Rows.Count > 0)
                {
                    if (Daten.Tables[DataTableNameTypeInfo].Rows.Count == 1)
                        return Daten.Tables[DataTableNameTypeInfo].FieldWithCheck<Guid>("FK_Document", 0, Guid.Empty);
                    else
                    {
                        int i = Convert.ToInt32(TransactionType);
                        if ((Daten.Tables[DataTableNameTypeInfo].Rows.Find(i)) != null) {
                            return (Daten.Tables[DataTableNameTypeInfo].Rows.Find(i)).FieldI<Guid>("FK_Document");
                        }
                    }
                }
                return Guid.Empty;
            }
        }


        public void GetTransactionData(Guid pkCerealTransaction)
        {
            FillDaten(DataTableNameTransaction, new string[] { pkCerealTransaction.ToString() });
            // Must run after the header load, because the type info is filtered by the
            // TransactionType read from that header; loading it first would use 0.
            FillDaten(DataTableNameTypeInfo, new string[] { ((int)TransactionType).ToString() });
        }

        /// <summary>
        /// Denormalisierte Einträge AnlVon, AnlAm, von CEreal Transaction werden nach Mutationen aufdatitert
        /// 
        /// </summary>
        public void UpdateDenormTransaction()
        {
            // Builds a one-row table that carries only the current PkTransaction and hands it to
            // the CerealTransactionDenorm data access object. AcceptChanges clears the row's Added
            // state before SetMod is applied and the update runs.
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("PK_CerealTransaction", typeof(Guid)));
            DataRow dr = dt.NewRow();
            dr.SetFieldI("PK_CerealTransaction", PkTransaction);
            dt.Rows.Add(dr);
            dt.AcceptChanges();
            SetMod(dt);
            IDataAccessObject dao = getDataAccessObject("CerealTransactionDenorm", true);
            dao.Update(dt);
        }

        /// <summary>
        /// copiert alle Daten in Table auf neue Zeile, setzt PK und FK_CerealTransaction
        /// </summary>
        /// <param name="fkPreviousTransaction"></param>
        /// <param name="tableName"></param>
        protected void FillNewFromPreviousData(Guid fkPreviousTransaction, string tableName)
        {
            // Loads the previous transaction's rows and turns each one into an insert.
            // DataRow.SetAdded throws unless the row is Unchanged.
            FillDaten(tableName, new string[] { fkPreviousTransaction.ToString() });
            foreach (DataRow row in Daten.Tables[tableName].Rows)
            {
                row.SetAdded();
                // The key column name is built from the table name; for example,
                // CerealTransactionImportLine gets a new comb Guid in
                // PK_CerealTransactionImportLine.
                row.SetFieldI("PK_" + tableName, GuidEx.NewCombGuid(), false);
                // Points each copied row at PkTransaction, so the new header must already be the
                // table's single row.
                row.SetFieldI("FK_CerealTransaction", PkTransaction, false);
            }
        }

        protected void NewTransactionData(Guid fkPerson, CerealTransactionType cerealtransactionType)
        {
            int fk_CerealtransactionType = (int)cerealtransactionType;            

            FillDaten(CerealTransaction.DataTableNameTypeInfo, new string[] { fk_CerealtransactionType.ToString() });
            FillDaten(DataTableNameSeasonNewTransaction, new string[] { fk_CerealtransactionType.ToString(),fkPerson.ToString() });

            // Exactly one active season row for this type and person is required; zero or several
            // rows throw.
            if (Daten.Tables[DataTableNameSeasonNewTransaction].Rows.Count != 1)
            {
                throw new Exception("No active season found for TransactionType " + cerealtransactionType.ToString());
            }

            string cyclename = Daten.Tables[DataTableNameSeasonNewTransaction].FieldWithCheck<string>("CycleName", 0, null);
            string seasonname = Daten.Tables[DataTableNameSeasonNewTransaction].FieldWithCheck<string>("SeasonName", 0, null);
            int cyclenumber = Daten.Tables[DataTableNameSeasonNewTransaction].FieldWithCheck<int>("CycleNumber", 0, 0);
            Guid fk_Season = Daten.Tables[DataTableNameSeasonNewTransaction].FieldWithCheck<Guid>("PK_CerealSeason", 0, Guid.Empty);
            string infoText = Daten.Tables[DataTableNameSeasonNewTransaction].FieldWithCheck<string>("InfoText", 0, null);
            Guid fk_Pretransaction = Daten.Tables[DataTableNameSeasonNewTransaction].FieldWithCheck<Guid>("FK_PreviousCerealTransaction", 0, Guid.Empty);



            // Loads the transaction table for Guid.Empty so the new row can be built on its
            // schema. This also reloads type info using the TransactionType of this table.
            GetTransactionData(Guid.Empty);

            //Logic for newPerson Transaction 
            DataTable dtTransaction = Daten.Tables[DataTableNameTransaction];
           
            // The header copies season, cycle, cycle number and info text from the season row.
            // Both time stamps are set to now, the booking date to today, both user fields to the
            // current user, and the sums start at 0.
            DataRow drTransaction = dtTransaction.NewRow();
            drTransaction["PK_CerealTransaction"] = GuidEx.NewCombGuid();
            drTransaction["FK_Person"] = fkPerson;
            drTransaction["TimeStamp"] = drTransaction["TimeStampAnl"] = DateTime.Now;
            drTransaction["BookingDate"] = System.DateTime.Today;
            drTransaction["FK_User"] = drTransaction["FK_UserAnl"] = new Guid(Midetec.eCLib.User.PK_Person);
            drTransaction["Del"] = 0;
            drTransaction["SumWeight"] = drTransaction["SumPrice"] = 0;


            drTransaction["FK_CerealTransactionType"] = fk_CerealtransactionType;

            drTransaction["FK_CerealSeason"] = fk_Season;
            drTransaction["CycleNumber"] = cyclenumber;
            drTransaction["CycleName"] = cyclename;
            drTransaction["SeasonName"] = seasonname;
            drTransaction["InfoText"] = infoText;
            drTransaction["TransactionID"] = "";
            // FK_PreviousCerealTransaction is set only when the season names one; the derived
            // NewData methods read it to decide whether to copy previous detail rows.
            if (fk_Pretransaction != Guid.Empty)
                drTransaction["FK_PreviousCerealTransaction"] = fk_Pretransaction;
            // After this, the row-based accessors see the new header only if it is the table's
            // single row.
            dtTransaction.Rows.Add(drTransaction);

        }
    }

    
}
