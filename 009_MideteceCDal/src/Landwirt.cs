/*
 * Maps several database tables to DataTables through stored procedures, with one Dal subclass per
 * table. Each class overrides GetDaten, which clears the shared adapter's select command and
 * points it at a Sel_ procedure. It passes entries of the param array as procedure parameters,
 * fills a new DataTable and names it; all but one class then call SetPK or SetPKConstraints, and
 * CleanUp runs in a finally block. Classes that write data override InitUpdateCommands to point
 * the insert, update and delete commands at Ins_, UP_ or Up_, and Del_ procedures, binding most
 * parameters to same-named row columns. Every method rewrites the adapter's commands in place, so
 * each leaves its settings there for whatever runs next.
 */
namespace Midetec.eCDal
{
    /// <summary>
    /// Reads and writes Tiergruppe rows, filtered by an FK_Landwirt and FK_Konzertsaison pair;
    /// inserts and updates send nineteen row-bound fields plus the User value.
    /// </summary>
    public class Tiergruppe_old : Dal
    {
        public Tiergruppe_old()
        {
        }

        /// <summary>
        /// Rebuilds the adapter's insert, update and delete commands as stored-procedure calls.
        /// Each Add with a source column name ties the parameter to that column, so during an
        /// adapter update the value of that column in the row being saved is copied into the call.
        /// The size 0 leaves the size to be taken from the value itself.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            // Clearing first means a repeat call rebuilds the list instead of appending a second
            // copy of every parameter name to the same command.
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_Tiergruppe";
            // With StoredProcedure, CommandText is taken as a procedure name and parameters are
            // matched by name, so their order in this list does not have to follow the procedure's
            // declaration.
            DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;

            DataAdapter.InsertCommand.Parameters.Add("@PK_Tiergruppe", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_Tiergruppe");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Landwirt", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Landwirt");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Tier", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Tier");
            DataAdapter.InsertCommand.Parameters.Add("@Anzahl", System.Data.SqlDbType.Int, 0, "Anzahl");
            DataAdapter.InsertCommand.Parameters.Add("@NGesamt", System.Data.SqlDbType.Decimal, 0, "NGesamt");
            DataAdapter.InsertCommand.Parameters.Add("@FutterbedarfInDtTS", System.Data.SqlDbType.Decimal, 0, "FutterbedarfInDtTS");
            DataAdapter.InsertCommand.Parameters.Add("@GVE", System.Data.SqlDbType.Decimal, 0, "GVE");
            DataAdapter.InsertCommand.Parameters.Add("@DGVE", System.Data.SqlDbType.Decimal, 0, "DGVE");
            DataAdapter.InsertCommand.Parameters.Add("@ErfasstAm", System.Data.SqlDbType.DateTime, 0, "ErfasstAm");
            DataAdapter.InsertCommand.Parameters.Add("@FK_ErfasstAmDurch", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_ErfasstAmDurch");
            DataAdapter.InsertCommand.Parameters.Add("@Anmerkung", System.Data.SqlDbType.NVarChar, 0, "Anmerkung");
            DataAdapter.InsertCommand.Parameters.Add("@Del", System.Data.SqlDbType.Bit, 0, "Del");
            // @FK_User is not tied to a column: it carries the User value given here, so every row
            // saved through this command sends the same one, and the rows need no FK_User column.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            // InputOutput sends the row's TimeStamp in and lets the procedure hand a value back
            // through the same parameter, which the adapter can write back into the row.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.Add("@FK_KonzertSaison", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_KonzertSaison");
            DataAdapter.InsertCommand.Parameters.Add("@FK_GVEFaktor", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_GVEFaktor");
            DataAdapter.InsertCommand.Parameters.Add("@Ohrmarke", System.Data.SqlDbType.NVarChar, 0, "Ohrmarke");
            DataAdapter.InsertCommand.Parameters.Add("@Prognose", System.Data.SqlDbType.Decimal, 0, "Prognose");
            DataAdapter.InsertCommand.Parameters.Add("@PrognoseProz", System.Data.SqlDbType.Decimal, 0, "PrognoseProz");
            DataAdapter.InsertCommand.Parameters.Add("@FK_EinheitPrognose", System.Data.SqlDbType.Int, 0, "FK_EinheitPrognose");

            // The update call gets the same parameters as the insert, so both procedures receive
            // the same row fields; a column added to one list reaches only that procedure unless
            // it is added to the other too.
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_Tiergruppe";
            DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;

            DataAdapter.UpdateCommand.Parameters.Add("@PK_Tiergruppe", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_Tiergruppe");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Landwirt", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Landwirt");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Tier", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Tier");
            DataAdapter.UpdateCommand.Parameters.Add("@Anzahl", System.Data.SqlDbType.Int, 0, "Anzahl");
            DataAdapter.UpdateCommand.Parameters.Add("@NGesamt", System.Data.SqlDbType.Decimal, 0, "NGesamt");
            DataAdapter.UpdateCommand.Parameters.Add("@FutterbedarfInDtTS", System.Data.SqlDbType.Decimal, 0, "FutterbedarfInDtTS");
            DataAdapter.UpdateCommand.Parameters.Add("@GVE", System.Data.SqlDbType.Decimal, 0, "GVE");
            DataAdapter.UpdateCommand.Parameters.Add("@DGVE", System.Data.SqlDbType.Decimal, 0, "DGVE");
            DataAdapter.UpdateCommand.Parameters.Add("@ErfasstAm", System.Data.SqlDbType.DateTime, 0, "ErfasstAm");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_ErfasstAmDurch", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_ErfasstAmDurch");
            DataAdapter.UpdateCommand.Parameters.Add("@Anmerkung", System.Data.SqlDbType.NVarChar, 0, "Anmerkung");
            DataAdapter.UpdateCommand.Parameters.Add("@Del", System.Data.SqlDbType.Bit, 0, "Del");
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.Add("@FK_KonzertSaison", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_KonzertSaison");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_GVEFaktor", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_GVEFaktor");
            DataAdapter.UpdateCommand.Parameters.Add("@Ohrmarke", System.Data.SqlDbType.NVarChar, 0, "Ohrmarke");
            DataAdapter.UpdateCommand.Parameters.Add("@Prognose", System.Data.SqlDbType.Decimal, 0, "Prognose");
            DataAdapter.UpdateCommand.Parameters.Add("@PrognoseProz", System.Data.SqlDbType.Decimal, 0, "PrognoseProz");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_EinheitPrognose", System.Data.SqlDbType.Int, 0, "FK_EinheitPrognose");

            // Deletes pass only the row key and the User value; no other row field reaches
            // Del_Tiergruppe.
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_Tiergruppe";
            DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;

            DataAdapter.DeleteCommand.Parameters.Add("@PK_Tiergruppe", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_Tiergruppe");
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
        }

        /// <summary>
        /// Loads the rows for param[0] as FK_Landwirt and param[1] as FK_Konzertsaison into a new
        /// table. param needs at least two entries: with fewer, the index fails inside the try, the
        /// exception is rethrown and CleanUp still runs.
        /// </summary>
        public override System.Data.DataTable GetDaten(string[] param)
        {
            System.Data.DataTable dt = new System.Data.DataTable();

            try
            {
                // The select command belongs to the shared adapter and may hold another query's
                // setup, so its parameters are cleared and its type and text set again before
                // every query.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Tiergruppe";

                // AddWithValue with a string sends the value as text, so each entry has to be in a
                // form the procedure's parameter accepts, otherwise the call fails on the server.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Landwirt", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Konzertsaison", param[1]);

                // FillData gets the adapter and the empty table; the rows land in dt, which
                // reaches the caller only if nothing throws.
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dt);

                dt.TableName = "Tiergruppe";
                // Called after the fill because a new DataTable has no columns of its own until
                // the result is loaded.
                SetPKConstraints(dt);
            }
            catch (System.Exception ex)
            {
                // Passes any failure from parameter setup, the fill or the key setup back to the
                // caller; no table is returned in that case.
                throw ex;
            }
            finally
            {
                // Runs on both paths, after a successful fill or once the exception is caught,
                // before control leaves the method.
                CleanUp();
            }

            return dt;
        }
    }

    /// <summary>
    /// Fetches a summary table for an FK_Landwirt and FK_Konzertsaison pair; this class sets up no
    /// write commands of its own.
    /// </summary>
    public class TiergruppeSchnelleingabeSumme : Dal
    {
        public TiergruppeSchnelleingabeSumme()
        {
        }

        /// <summary>
        /// Empty override: the insert, update and delete commands are left as they are, and only
        /// GetDaten configures the adapter.
        /// </summary>
        protected override void InitUpdateCommands()
        {
        }

        /// <summary>
        /// Needs param[0] and param[1], as in the Tiergruppe query, and returns the result under
        /// the name TiergruppeSchnelleingabeSumme with SetPK applied.
        /// </summary>
        public override System.Data.DataTable GetDaten(string[] param)
        {
            System.Data.DataTable dt = new System.Data.DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_TiergruppeSchnelleingabeSumme";

                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Landwirt", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Konzertsaison", param[1]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dt);

                dt.TableName = "TiergruppeSchnelleingabeSumme";
                SetPK(dt);
            }
            catch (System.Exception ex)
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

    /// <summary>
    /// Reads and writes TreueRabatt rows, each with a Bezeichnung, a number of Jahre and a Rabatt
    /// value.
    /// </summary>
    public class TreueRabatt : Dal
    {
        public TreueRabatt()
        {
        }

        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_TreueRabatt";
            DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;

            DataAdapter.InsertCommand.Parameters.Add("@PK_TreueRabatt", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_TreueRabatt");
            DataAdapter.InsertCommand.Parameters.Add("@Bezeichnung", System.Data.SqlDbType.NVarChar, 0, "Bezeichnung");
            DataAdapter.InsertCommand.Parameters.Add("@Jahre", System.Data.SqlDbType.Int, 0, "Jahre");
            // Rabatt is sent as SqlDbType.Float, a double-precision number, while other classes
            // here use Decimal for their numeric fields.
            DataAdapter.InsertCommand.Parameters.Add("@Rabatt", System.Data.SqlDbType.Float, 0, "Rabatt");
            // InputOutput lets Ins_TreueRabatt return a TimeStamp through this parameter for the
            // adapter to write back into the new row.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.UpdateCommand.Parameters.Clear();
            // The update procedure name is spelled Up_ here, while the other classes use UP_; the
            // CommandText string is what the server looks up.
            DataAdapter.UpdateCommand.CommandText = "Up_TreueRabatt";
            DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;

            DataAdapter.UpdateCommand.Parameters.Add("@PK_TreueRabatt", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_TreueRabatt");
            DataAdapter.UpdateCommand.Parameters.Add("@Bezeichnung", System.Data.SqlDbType.NVarChar, 0, "Bezeichnung");
            DataAdapter.UpdateCommand.Parameters.Add("@Jahre", System.Data.SqlDbType.Int, 0, "Jahre");
            DataAdapter.UpdateCommand.Parameters.Add("@Rabatt", System.Data.SqlDbType.Float, 0, "Rabatt");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_TreueRabatt";
            DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;

            DataAdapter.DeleteCommand.Parameters.Add("@PK_TreueRabatt", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_TreueRabatt");
            // Unlike the other deletes, @FK_User is bound to the row's FK_User column rather than
            // to User, so the value comes from the row being deleted.
            DataAdapter.DeleteCommand.Parameters.Add("@FK_User", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_User");
        }

        /// <summary>
        /// param is never read here, so any array, including null, works; the query returns every
        /// row Sel_TreueRabatt yields.
        /// </summary>
        public override System.Data.DataTable GetDaten(string[] param)
        {
            System.Data.DataTable dt = new System.Data.DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_TreueRabatt";

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dt);

                dt.TableName = "TreueRabatt";
                SetPK(dt);
            }
            catch (System.Exception ex)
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

    /// <summary>
    /// Points the adapter at the UrlaubsPlaner procedures; reading takes no arguments.
    /// </summary>
    public class UrlaubsPlaner : Dal
    {
        public UrlaubsPlaner()
        {
        }

        /// <summary>
        /// The three write commands get procedure names and types only; after Clear their parameter
        /// lists stay empty, so no row values are passed to those procedures.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_UrlaubsPlaner";
            DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_UrlaubsPlaner";
            DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_UrlaubsPlaner";
            DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
        }

        /// <summary>
        /// param is not read, so any array, including null, works; the whole result of
        /// Sel_UrlaubsPlaner is returned.
        /// </summary>
        public override System.Data.DataTable GetDaten(string[] param)
        {
            System.Data.DataTable dt = new System.Data.DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_UrlaubsPlaner";

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dt);

                dt.TableName = "UrlaubsPlaner";
                SetPK(dt);
            }
            catch (System.Exception ex)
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

    /// <summary>
    /// Looks up VerantwortlichePerson rows by FK_Person and FK_Verantwortlichkeit; this class sets
    /// up no write commands of its own.
    /// </summary>
    public class VerantwortlichePerson : Dal
    {
        public VerantwortlichePerson()
        {
        }

        /// <summary>
        /// Empty override: no insert, update or delete setup is done in this class.
        /// </summary>
        protected override void InitUpdateCommands()
        {
        }

        /// <summary>
        /// Needs param[0] as FK_Person and param[1] as FK_Verantwortlichkeit; fewer than two
        /// entries makes the index fail inside the try.
        /// </summary>
        public override System.Data.DataTable GetDaten(string[] param)
        {
            System.Data.DataTable dt = new System.Data.DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_VerantwortlichePerson";

                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Person", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Verantwortlichkeit", param[1]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dt);

                // This is the one class here that calls neither SetPK nor SetPKConstraints, so the
                // returned table gets no key from this method.
                dt.TableName = "VerantwortlichePerson";
            }
            catch (System.Exception ex)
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

    /// <summary>
    /// Reads and writes the recipes of one Verarbeitungsprodukt, including approval fields and a
    /// Del flag.
    /// </summary>
    public class VerarbeitungsproduktRezepturen : Dal
    {
        public VerarbeitungsproduktRezepturen()
        {
        }

        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_VerarbeitungsproduktRezepturen";
            DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;

            DataAdapter.InsertCommand.Parameters.Add("@PK_VerarbeitungsproduktRezepturen", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_VerarbeitungsproduktRezepturen");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Verarbeitungsprodukt", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Verarbeitungsprodukt");
            DataAdapter.InsertCommand.Parameters.Add("@RezeptBezeichnung", System.Data.SqlDbType.NVarChar, 0, "RezeptBezeichnung");
            // Datum and the approval dates use SmallDateTime, which has a narrower range and only
            // minute precision compared with DateTime, so seconds are rounded on the way in.
            DataAdapter.InsertCommand.Parameters.Add("@Datum", System.Data.SqlDbType.SmallDateTime, 0, "Datum");
            DataAdapter.InsertCommand.Parameters.Add("@Aktuell", System.Data.SqlDbType.Bit, 0, "Aktuell");
            // TimeStamp is bound as input only here, so no value comes back through this parameter
            // into the row after an insert.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp");
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            // The approval fields are bound like the rest, so DBNull in these columns reaches the
            // procedure as a SQL NULL.
            DataAdapter.InsertCommand.Parameters.Add("@FreigabeAm", System.Data.SqlDbType.SmallDateTime, 0, "FreigabeAm");
            DataAdapter.InsertCommand.Parameters.Add("@FK_FreigabeDurch", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_FreigabeDurch");
            DataAdapter.InsertCommand.Parameters.Add("@EndeFreigabeAm", System.Data.SqlDbType.SmallDateTime, 0, "EndeFreigabeAm");
            DataAdapter.InsertCommand.Parameters.Add("@FK_EndeFreigabeDurch", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_EndeFreigabeDurch");
            DataAdapter.InsertCommand.Parameters.Add("@Del", System.Data.SqlDbType.Bit, 0, "Del");

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_VerarbeitungsproduktRezepturen";
            DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;

            DataAdapter.UpdateCommand.Parameters.Add("@PK_VerarbeitungsproduktRezepturen", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_VerarbeitungsproduktRezepturen");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Verarbeitungsprodukt", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Verarbeitungsprodukt");
            DataAdapter.UpdateCommand.Parameters.Add("@RezeptBezeichnung", System.Data.SqlDbType.NVarChar, 0, "RezeptBezeichnung");
            DataAdapter.UpdateCommand.Parameters.Add("@Datum", System.Data.SqlDbType.SmallDateTime, 0, "Datum");
            DataAdapter.UpdateCommand.Parameters.Add("@Aktuell", System.Data.SqlDbType.Bit, 0, "Aktuell");
            // As with the insert, TimeStamp goes in only and is not read back after the update.
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp");
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.UpdateCommand.Parameters.Add("@FreigabeAm", System.Data.SqlDbType.SmallDateTime, 0, "FreigabeAm");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_FreigabeDurch", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_FreigabeDurch");
            DataAdapter.UpdateCommand.Parameters.Add("@EndeFreigabeAm", System.Data.SqlDbType.SmallDateTime, 0, "EndeFreigabeAm");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_EndeFreigabeDurch", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_EndeFreigabeDurch");
            DataAdapter.UpdateCommand.Parameters.Add("@Del", System.Data.SqlDbType.Bit, 0, "Del");

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_VerarbeitungsproduktRezepturen";
            DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;

            // Deletes pass the recipe key and the User value.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_VerarbeitungsproduktRezepturen", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_VerarbeitungsproduktRezepturen");
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
        }

        /// <summary>
        /// Needs param[0] as FK_Verarbeitungsprodukt, and returns that product's recipes as a keyed
        /// table with defaults set for new rows.
        /// </summary>
        public override System.Data.DataTable GetDaten(string[] param)
        {
            System.Data.DataTable dt = new System.Data.DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_VerarbeitungsproduktRezepturen";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Verarbeitungsprodukt", param[0]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dt);

                dt.TableName = "VerarbeitungsproduktRezepturen";
                SetPKConstraints(dt);

                // The result must contain these five columns: a missing one makes the indexer
                // return null and this line throw inside the try. Rows created later with NewRow
                // start with DBNull in FK_FreigabeDurch, EndeFreigabeAm and FK_EndeFreigabeDurch
                // and an empty string in the two name columns; FreigabeAm gets no default here.
                dt.Columns["FK_FreigabeDurch"].DefaultValue = System.DBNull.Value;
                dt.Columns["FreigabeDurchName"].DefaultValue = "";
                dt.Columns["EndeFreigabeAm"].DefaultValue = System.DBNull.Value;
                dt.Columns["FK_EndeFreigabeDurch"].DefaultValue = System.DBNull.Value;
                dt.Columns["EndeFreigabeDurchName"].DefaultValue = "";
            }
            catch (System.Exception ex)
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

    /// <summary>
    /// Reads and writes the links between a VerarbeitungsproduktZutaten row and a Markenzeichen
    /// row.
    /// </summary>
    public class VerarbeitungsproduktZutatenMarkenZeichen : Dal
    {
        public VerarbeitungsproduktZutatenMarkenZeichen()
        {
        }

        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_VerarbeitungsproduktZutatenMarkenZeichen";
            DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;

            // Each link row carries its own key plus the two foreign keys it connects.
            DataAdapter.InsertCommand.Parameters.Add("@PK_ZutatenMarkenZeichen", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_ZutatenMarkenZeichen");
            DataAdapter.InsertCommand.Parameters.Add("@FK_VerarbeitungsproduktZutaten", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_VerarbeitungsproduktZutaten");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Markenzeichen", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Markenzeichen");
            // InputOutput lets the procedure return a TimeStamp through this parameter for the
            // adapter to write back into the row.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            // Del is sent with inserts and updates as a bit taken from the row's Del column.
            DataAdapter.InsertCommand.Parameters.Add("@Del", System.Data.SqlDbType.Bit, 0, "Del");

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_VerarbeitungsproduktZutatenMarkenZeichen";
            DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;

            DataAdapter.UpdateCommand.Parameters.Add("@PK_ZutatenMarkenZeichen", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_ZutatenMarkenZeichen");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_VerarbeitungsproduktZutaten", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_VerarbeitungsproduktZutaten");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Markenzeichen", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Markenzeichen");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.UpdateCommand.Parameters.Add("@Del", System.Data.SqlDbType.Bit, 0, "Del");

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_VerarbeitungsproduktZutatenMarkenZeichen";
            DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;

            // Deletes pass only the link key and the User value.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_ZutatenMarkenZeichen", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_ZutatenMarkenZeichen");
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
        }

        /// <summary>
        /// Needs param[0], and filters by the link's own key, so the result is the rows
        /// Sel_VerarbeitungsproduktZutatenMarkenZeichen returns for that single key.
        /// </summary>
        public override System.Data.DataTable GetDaten(string[] param)
        {
            System.Data.DataTable dt = new System.Data.DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_VerarbeitungsproduktZutatenMarkenZeichen";

                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_ZutatenMarkenZeichen", param[0]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dt);

                dt.TableName = "VerarbeitungsproduktZutatenMarkenZeichen";
                SetPK(dt);
            }
            catch (System.Exception ex)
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

    /// <summary>
    /// Reads and writes VerknuepfungsartZuPerson rows with display fields such as Reihung, Expanded
    /// and ShowContextMenu.
    /// </summary>
    public class old_VerknuepfungsartZuPerson : Dal
    {
        public old_VerknuepfungsartZuPerson()
        {
        }

        protected override void InitUpdateCommands()
        {
            // Only clears and rebuilds the three commands' parameters and names; nothing here runs
            // a database call.
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_VerknuepfungsartZuPerson";
            DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;

            DataAdapter.InsertCommand.Parameters.Add("@PK_VerknuepfungsartZuPerson", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_VerknuepfungsartZuPerson");
            DataAdapter.InsertCommand.Parameters.Add("@Bezeichnung", System.Data.SqlDbType.NVarChar, 0, "Bezeichnung");
            DataAdapter.InsertCommand.Parameters.Add("@ShowContextMenu", System.Data.SqlDbType.Bit, 0, "ShowContextMenu");
            DataAdapter.InsertCommand.Parameters.Add("@Reihung", System.Data.SqlDbType.Int, 0, "Reihung");
            DataAdapter.InsertCommand.Parameters.Add("@Expanded", System.Data.SqlDbType.Bit, 0, "Expanded");
            DataAdapter.InsertCommand.Parameters.Add("@WebUser", System.Data.SqlDbType.Bit, 0, "WebUser");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Verknuepfungsgruppe", System.Data.SqlDbType.Int, 0, "FK_Verknuepfungsgruppe");
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_VerknuepfungsartZuPerson";
            DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;

            // The update list has the same fields as the insert in a different order; because
            // stored-procedure parameters are matched by name, the order has no effect on the
            // call.
            DataAdapter.UpdateCommand.Parameters.Add("@PK_VerknuepfungsartZuPerson", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_VerknuepfungsartZuPerson");
            DataAdapter.UpdateCommand.Parameters.Add("@Bezeichnung", System.Data.SqlDbType.NVarChar, 0, "Bezeichnung");
            DataAdapter.UpdateCommand.Parameters.Add("@ShowContextMenu", System.Data.SqlDbType.Bit, 0, "ShowContextMenu");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.UpdateCommand.Parameters.Add("@Reihung", System.Data.SqlDbType.Int, 0, "Reihung");
            DataAdapter.UpdateCommand.Parameters.Add("@Expanded", System.Data.SqlDbType.Bit, 0, "Expanded");
            DataAdapter.UpdateCommand.Parameters.Add("@WebUser", System.Data.SqlDbType.Bit, 0, "WebUser");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Verknuepfungsgruppe", System.Data.SqlDbType.Int, 0, "FK_Verknuepfungsgruppe");

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_VerknuepfungsartZuPerson";
            DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;

            // Deletes pass only the key; unlike the other classes here, no @FK_User parameter is
            // added.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_VerknuepfungsartZuPerson", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_VerknuepfungsartZuPerson");
        }

        /// <summary>
        /// param is not read, so any array, including null, works; every row
        /// Sel_VerknuepfungsartZuPerson returns is loaded.
        /// </summary>
        public override System.Data.DataTable GetDaten(string[] param)
        {
            System.Data.DataTable dt = new System.Data.DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_VerknuepfungsartZuPerson";

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dt);

                dt.TableName = "VerknuepfungsartZuPerson";
                SetPK(dt);
            }
            catch (System.Exception ex)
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

    /// <summary>
    /// Queries Sel_Version with one value and returns the result as a keyed table; this class sets
    /// up no write commands of its own.
    /// </summary>
    public class Version : Dal
    {
        public Version()
        {
        }

        /// <summary>
        /// Empty override: no insert, update or delete setup is done in this class.
        /// </summary>
        protected override void InitUpdateCommands()
        {
        }

        public override System.Data.DataTable GetDaten(string[] param)
        {
            System.Data.DataTable dt = new System.Data.DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Version";
                // param[0] is sent as text to @Version; an empty array makes the index fail inside
                // the try, and the exception is rethrown after CleanUp.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Version", param[0]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dt);

                dt.TableName = "Version";
                SetPK(dt);
            }
            catch (System.Exception ex)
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
