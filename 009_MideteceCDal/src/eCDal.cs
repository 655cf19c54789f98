using System;
using System.Data; 
using System.Data.SqlClient;
using System.Reflection;

using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCDal
{
	#region Edit_FK_Objekt

	/// <summary>
	/// Represents of a Edit_FK_Objekt Data Access Object used to communicate with the data storage.
	/// </summary>
	public class Edit_FK_Objekt : Dal
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public Edit_FK_Objekt():base()
		{ }

		/// <summary>
		/// Initializes the data access commands.
		/// </summary>
        protected override void InitUpdateCommands()
		{
			// Initialize the insert command.
			DataAdapter.InsertCommand.Parameters.Clear();
			// Parameters are cleared first so that running this setup again does not add the same
			// parameter names a second time.
			DataAdapter.InsertCommand.CommandText = "Ins_Edit_FK_Objekt";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			// A size of 0 lets the provider take the length from each row's value. The fourth
			// argument names the DataRow column the value is read from during an adapter update.
			DataAdapter.InsertCommand.Parameters.Add("@Objekt", SqlDbType.NVarChar, 0, "Objekt");
			DataAdapter.InsertCommand.Parameters.Add("@StandardMethoden", SqlDbType.Int, 0, "StandardMethoden");
			// The user is bound once, as a fixed value, when the commands are set up. Later
			// changes to User do not reach these commands until they are initialized again. A null
			// User gives a parameter without a value, which is not the same as DBNull.Value.
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

            // Initialize the update command.
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_Edit_FK_Objekt";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@Objekt", SqlDbType.NVarChar, 0, "Objekt");
			DataAdapter.UpdateCommand.Parameters.Add("@StandardMethoden", SqlDbType.Int, 0, "StandardMethoden");


			// Initialize the delete command.
			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_Edit_FK_Objekt";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
			// The delete procedure is called with the key column PK_Objekt. Insert and update send
			// Objekt instead.
			DataAdapter.DeleteCommand.Parameters.Add("@PK_Objekt", SqlDbType.NVarChar, 0, "PK_Objekt");
        }

        /// <summary>
        /// Returns a data table using the passed parameters value.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();

            try
            {
                // Initialize the select command.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                DataAdapter.SelectCommand.CommandText = "Sel_Edit_FK_Objekt";
                // param must hold at least one element, otherwise indexing throws
                // IndexOutOfRangeException. AddWithValue sends the string as nvarchar and leaves
                // any conversion to the procedure.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Objekt", param[0]);


                // Fill the data from the repository.
                DataAccessBaseObject.FillData(DataAdapter, dt);

                // Set data table name and PK.
                dt.TableName = "Edit_FK_Objekt";
                // SetPK runs after the fill so that the columns it works on already exist in the
                // table.
                SetPK(dt);
            }
            catch (Exception exc)
            {
                // The error is passed on to the caller, and the finally block still releases the
                // connection.
                throw exc;
            }
            finally
            {
                // Clean up and letting the connection go.
                this.CleanUp();
            }

            // When the procedure returns no rows, the table comes back empty but still named and
            // keyed.
            return dt;
        }
    }
    #endregion

    #region Einheit

    /// <summary>
    /// Represents of a Einheit Data Access Object used to communicate with the data storage.
    /// </summary>
    public class Einheit : Dal
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public Einheit():base()
		{ }

		/// <summary>
		/// Initializes the data access commands.
		/// </summary>
        protected override void InitUpdateCommands()
		{
			// Initialize the insert command.
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_Einheit";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.InsertCommand.Parameters.Add("@PK_Einheit", SqlDbType.UniqueIdentifier, 0, "PK_Einheit");
			DataAdapter.InsertCommand.Parameters.Add("@Einheit", SqlDbType.NVarChar, 0, "Einheit");
     		DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
			// InputOutput sends the row's current TimeStamp and takes back the value the procedure
			// sets. With the adapter's default UpdatedRowSource, that value is written into the
			// row, so the next update carries the new stamp.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;


			// Initialize the update command.
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "Up_Einheit";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@PK_Einheit", SqlDbType.UniqueIdentifier, 0, "PK_Einheit");
			DataAdapter.UpdateCommand.Parameters.Add("@Einheit", SqlDbType.NVarChar, 0, "Einheit");
 			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
			// The returned stamp replaces the row's value after each update. Removing InputOutput
			// would keep the old stamp in the row.
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;


			// Initialize the delete command.
			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_Einheit";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.DeleteCommand.Parameters.Add("@PK_Einheit", SqlDbType.UniqueIdentifier, 0, "PK_Einheit");
			// Deletes also pass the acting user, bound in the same way as for insert.
			DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);

        }

        /// <summary>
        /// Returns a data table using the passed parameters value.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();

            try
            {
                // Initialize the select command.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                // This select takes no arguments, so param is never read and may be empty.
                DataAdapter.SelectCommand.CommandText = "Sel_Einheit";


                // Fill the data from the repository.
                DataAccessBaseObject.FillData(DataAdapter, dt);

                // Set data table name and PK.
                dt.TableName = "Einheit";
                SetPK(dt);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // Clean up and letting the connection go.
                this.CleanUp();
            }

            return dt;
        }
    }
    #endregion

    #region Einzeltier

    /// <summary>
    /// Represents of a Einzeltier Data Access Object used to communicate with the data storage.
    /// </summary>
    public class Einzeltier : Dal
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public Einzeltier():base()
		{ }

		/// <summary>
		/// Initializes the data access commands.
		/// </summary>
        protected override void InitUpdateCommands()
		{
			// Initialize the insert command.
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_Einzeltier";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.InsertCommand.Parameters.Add("@PK_Einzeltier", SqlDbType.UniqueIdentifier, 0, "PK_Einzeltier");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Tiergruppe", SqlDbType.UniqueIdentifier, 0, "FK_Tiergruppe");
			DataAdapter.InsertCommand.Parameters.Add("@Einstelldatum", SqlDbType.DateTime, 0, "Einstelldatum");
			DataAdapter.InsertCommand.Parameters.Add("@ID", SqlDbType.NVarChar, 0, "ID");
			DataAdapter.InsertCommand.Parameters.Add("@Name", SqlDbType.NVarChar, 0, "Name");
			DataAdapter.InsertCommand.Parameters.Add("@Wartezeit", SqlDbType.DateTime, 0, "Wartezeit");
			DataAdapter.InsertCommand.Parameters.Add("@AbgangAm", SqlDbType.DateTime, 0, "AbgangAm");
			DataAdapter.InsertCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
			DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
      		DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;


			// Initialize the update command.
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_Einzeltier";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@PK_Einzeltier", SqlDbType.UniqueIdentifier, 0, "PK_Einzeltier");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Tiergruppe", SqlDbType.UniqueIdentifier, 0, "FK_Tiergruppe");
			DataAdapter.UpdateCommand.Parameters.Add("@Einstelldatum", SqlDbType.DateTime, 0, "Einstelldatum");
			DataAdapter.UpdateCommand.Parameters.Add("@ID", SqlDbType.NVarChar, 0, "ID");
			DataAdapter.UpdateCommand.Parameters.Add("@Name", SqlDbType.NVarChar, 0, "Name");
			DataAdapter.UpdateCommand.Parameters.Add("@Wartezeit", SqlDbType.DateTime, 0, "Wartezeit");
			DataAdapter.UpdateCommand.Parameters.Add("@AbgangAm", SqlDbType.DateTime, 0, "AbgangAm");
			DataAdapter.UpdateCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
			DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
 			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;


			// Initialize the delete command.
			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_Einzeltier";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.DeleteCommand.Parameters.Add("@PK_Einzeltier", SqlDbType.UniqueIdentifier, 0, "PK_Einzeltier");
			DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);

        }

        /// <summary>
        /// Returns a data table using the passed parameters value.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();

            try
            {
                // Initialize the select command.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                DataAdapter.SelectCommand.CommandText = "Sel_Einzeltier";
                // Two entries are required: param[0] is the farmer key and param[1] the season
                // key. Both are sent as strings.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Landwirt", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Konzertsaison", param[1]);


                // Fill the data from the repository.
                DataAccessBaseObject.FillData(DataAdapter, dt);

                // Set data table name and PK.
                dt.TableName = "Einzeltier";
                // This table uses SetPKConstraints instead of SetPK, like ErreichbarkeitZuAlm.
                SetPKConstraints(dt);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // Clean up and letting the connection go.
                this.CleanUp();
            }

            return dt;
        }
    }
    #endregion

    #region Empfaenger

    /// <summary>
    /// Represents of a Empfaenger Data Access Object used to communicate with the data storage.
    /// </summary>
    public class Empfaenger : Dal
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public Empfaenger():base()
		{ }

		/// <summary>
		/// Initializes the data access commands.
		/// </summary>
        protected override void InitUpdateCommands()
		{
			// Initialize the insert command.
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_Empfaenger";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;


			// Initialize the update command.
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_Empfaenger";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;


			// Initialize the delete command.
			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_Empfaenger";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

        }

        /// <summary>
        /// Returns a data table using the passed parameters value.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();

            try
            {
                // Initialize the select command.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                DataAdapter.SelectCommand.CommandText = "Sel_Empfaenger";
                // param[0] is sent as the query key.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Query", param[0]);


                // Fill the data from the repository.
                DataAccessBaseObject.FillData(DataAdapter, dt);

                // Set data table name and PK.
                dt.TableName = "Empfaenger";
                SetPK(dt);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // Clean up and letting the connection go.
                this.CleanUp();
            }

            return dt;
        }
    }
    #endregion

    #region ErreichbarkeitZuAlm

    /// <summary>
    /// Represents of a ErreichbarkeitZuAlm Data Access Object used to communicate with the data storage.
    /// </summary>
    public class ErreichbarkeitZuAlm : Dal
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public ErreichbarkeitZuAlm():base()
		{ }

		/// <summary>
		/// Initializes the data access commands.
		/// </summary>
        protected override void InitUpdateCommands()
		{
			// Initialize the insert command.
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_ErreichbarkeitZuAlm";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.InsertCommand.Parameters.Add("@PK_ErreichbarkeitZuAlm", SqlDbType.UniqueIdentifier, 0, "PK_ErreichbarkeitZuAlm");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Alm", SqlDbType.UniqueIdentifier, 0, "FK_Alm");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Erreichbarkeit", SqlDbType.Int, 0, "FK_Erreichbarkeit");
			DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
      		DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;


			// Initialize the update command.
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_ErreichbarkeitZuAlm";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			// Update sends JaNein rather than the row key, so the row is identified by FK_Alm
			// together with FK_Erreichbarkeit.
			DataAdapter.UpdateCommand.Parameters.Add("@JaNein", SqlDbType.Bit, 0, "JaNein");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Alm", SqlDbType.UniqueIdentifier, 0, "FK_Alm");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Erreichbarkeit", SqlDbType.Int, 0, "FK_Erreichbarkeit");
  			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			// Del is InputOutput, so the value the procedure returns overwrites the row's Del flag
			// after the update.
			DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del").Direction = ParameterDirection.InputOutput;


			// Initialize the delete command.
			DataAdapter.DeleteCommand.Parameters.Clear();
			// The delete command points at a dummy procedure, and it is given no parameters.
			DataAdapter.DeleteCommand.CommandText = "Del_Dummy";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

        }

        /// <summary>
        /// Returns a data table using the passed parameters value.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();

            try
            {
                // Initialize the select command.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                DataAdapter.SelectCommand.CommandText = "Sel_ErreichbarkeitZuAlm";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Alm", param[0]);
                // The current language is added to the select. It comes from the Sprache value
                // that the factory set on this instance.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);


                // Fill the data from the repository.
                DataAccessBaseObject.FillData(DataAdapter, dt);

                // Set data table name and PK.
                dt.TableName = "ErreichbarkeitZuAlm";
                SetPKConstraints(dt);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // Clean up and letting the connection go.
                this.CleanUp();
            }

            return dt;
        }
    }
    #endregion

    #region Etiketten_old

    /// <summary>
    /// Represents of a Etiketten_old Data Access Object used to communicate with the data storage.
    /// </summary>
    public class Etiketten_old : Dal
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public Etiketten_old():base()
		{ }

		/// <summary>
		/// Initializes the data access commands.
		/// </summary>
        protected override void InitUpdateCommands()
		{
			// Initialize the insert command.
			DataAdapter.InsertCommand.Parameters.Clear();
			// Every procedure name in this class uses Etiketten, without the _old suffix of the
			// class name.
			DataAdapter.InsertCommand.CommandText = "Ins_Etiketten";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.InsertCommand.Parameters.Add("@PK_Etiketten", SqlDbType.UniqueIdentifier, 0, "PK_Etiketten");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Verarbeitungsprodukt", SqlDbType.UniqueIdentifier, 0, "FK_Verarbeitungsprodukt");
			DataAdapter.InsertCommand.Parameters.Add("@EtikettBezeichnung", SqlDbType.NVarChar, 0, "EtikettBezeichnung");
			DataAdapter.InsertCommand.Parameters.Add("@Datum", SqlDbType.SmallDateTime, 0, "Datum");
			DataAdapter.InsertCommand.Parameters.Add("@Aktuell", SqlDbType.Bit, 0, "Aktuell");
			// Unlike the other classes, TimeStamp is input only here, so the row's stamp is not
			// refreshed by the insert.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp");
     		DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.InsertCommand.Parameters.Add("@FreigabeAm", SqlDbType.SmallDateTime, 0, "FreigabeAm");
			DataAdapter.InsertCommand.Parameters.Add("@FK_FreigabeDurch", SqlDbType.UniqueIdentifier, 0, "FK_FreigabeDurch");
			DataAdapter.InsertCommand.Parameters.Add("@EndeFreigabeAm", SqlDbType.SmallDateTime, 0, "EndeFreigabeAm");
			DataAdapter.InsertCommand.Parameters.Add("@FK_EndeFreigabeDurch", SqlDbType.UniqueIdentifier, 0, "FK_EndeFreigabeDurch");
			DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");


			// Initialize the update command.
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_Etiketten";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@PK_Etiketten", SqlDbType.UniqueIdentifier, 0, "PK_Etiketten");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Verarbeitungsprodukt", SqlDbType.UniqueIdentifier, 0, "FK_Verarbeitungsprodukt");
			DataAdapter.UpdateCommand.Parameters.Add("@EtikettBezeichnung", SqlDbType.NVarChar, 0, "EtikettBezeichnung");
			DataAdapter.UpdateCommand.Parameters.Add("@Datum", SqlDbType.SmallDateTime, 0, "Datum");
			DataAdapter.UpdateCommand.Parameters.Add("@Aktuell", SqlDbType.Bit, 0, "Aktuell");
			// TimeStamp is input only for the update as well, so the row keeps the value it was
			// filled with.
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp");
 			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.UpdateCommand.Parameters.Add("@FreigabeAm", SqlDbType.SmallDateTime, 0, "FreigabeAm");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_FreigabeDurch", SqlDbType.UniqueIdentifier, 0, "FK_FreigabeDurch");
			DataAdapter.UpdateCommand.Parameters.Add("@EndeFreigabeAm", SqlDbType.SmallDateTime, 0, "EndeFreigabeAm");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_EndeFreigabeDurch", SqlDbType.UniqueIdentifier, 0, "FK_EndeFreigabeDurch");
			DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");


			// Initialize the delete command.
			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_Etiketten";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.DeleteCommand.Parameters.Add("@PK_Etiketten", SqlDbType.UniqueIdentifier, 0, "PK_Etiketten");
			DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);

        }

        /// <summary>
        /// Returns a data table using the passed parameters value.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();

            try
            {
                // Initialize the select command.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                DataAdapter.SelectCommand.CommandText = "Sel_Etiketten";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Verarbeitungsprodukt", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@DatumVon", param[1]);
                // Three entries are required: the product key, then the date from, then the date
                // to, all passed as strings.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@DatumBis", param[2]);



                // Fill the data from the repository.
                DataAccessBaseObject.FillData(DataAdapter, dt);

                // Set data table name and PK.
                dt.TableName = "Etiketten";
                SetPK(dt);
                // New rows start with no end-of-release date rather than a column default. This is
                // set after SetPK, on the column the fill created, and it throws if the procedure
                // returns no EndeFreigabeAm column.
                dt.Columns["EndeFreigabeAm"].DefaultValue = DBNull.Value;
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // Clean up and letting the connection go.
                this.CleanUp();
            }

            return dt;
        }
    }
    #endregion

    #region FachbereichZuMitarbeiter

    /// <summary>
    /// Represents of a FachbereichZuMitarbeiter Data Access Object used to communicate with the data storage.
    /// </summary>
    public class FachbereichZuMitarbeiter : Dal
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public FachbereichZuMitarbeiter():base()
		{ }

		/// <summary>
		/// Initializes the data access commands.
		/// </summary>
        protected override void InitUpdateCommands()
		{
			// Initialize the insert command.
			DataAdapter.InsertCommand.Parameters.Clear();
			// Insert points at a dummy procedure, so assignments are only changed through the
			// JaNein update.
			DataAdapter.InsertCommand.CommandText = "Ins_dummy";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;


			// Initialize the update command.
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_FachbereichZuMitarbeiter";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			// JaNein together with FK_Mitarbeiter and FK_ST tells the procedure which assignment
			// to switch on or off.
			DataAdapter.UpdateCommand.Parameters.Add("@JaNein", SqlDbType.Bit, 0, "JaNein");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Mitarbeiter", SqlDbType.UniqueIdentifier, 0, "FK_Mitarbeiter");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_ST", SqlDbType.Int, 0, "FK_ST");
 			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;


			// Initialize the delete command.
			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_dummy";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

        }

        /// <summary>
        /// Returns a data table using the passed parameters value.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();

            try
            {
                // Initialize the select command.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                DataAdapter.SelectCommand.CommandText = "Sel_FachbereichZuMitarbeiter";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Mitarbeiter", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);


                // Fill the data from the repository.
                DataAccessBaseObject.FillData(DataAdapter, dt);

                // Set data table name and PK.
                dt.TableName = "FachbereichZuMitarbeiter";
                SetPK(dt);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // Clean up and letting the connection go.
                this.CleanUp();
            }

            return dt;
        }
    }
    #endregion

    #region Factory
    /// <summary>
    /// Represents and creates concrete Data Access Objects.
    /// </summary>
    public class Factory : DAOBaseFactory
	{
		#region Variables

        /// <summary>
        /// The concrete factory instance.
        /// </summary>
        private static Factory instance = null;

        /// <summary>
        /// Sets the active user.
        /// </summary>
        public static string User = null;

        /// <summary>
        /// Sets the active language.
        /// </summary>
        public static string Sprache = null;

		#endregion

		#region Constructor

		/// <summary>
		/// Concrete Factory constructor.
		/// </summary>
		private Factory():base()
		{ }
		#endregion

		#region Methods

        /// <summary>
        /// Take care to initialize the Factory !!!
        /// </summary>
        public static void Init()
		{
			// Init must run before the factory's instance is used. A second call keeps the
			// existing instance.
			if (instance == null)
				instance = new Factory();
		}


		/// <summary>
		/// Creates a concrete local DAO instance based on the assembly name.
		/// </summary>
		/// <param name="className"></param>
		/// <returns></returns>
		private static object createLocalInstance(string className)
		{
			// Only types in this assembly are searched, so a class defined elsewhere cannot be
			// created here.
			Assembly assembly  = Assembly.GetExecutingAssembly();
			// CreateInstance looks the name up case-sensitively and needs a public parameterless
			// constructor. It returns null when no type of that name exists.
			return assembly.CreateInstance(className);
		}


        /// <summary>
        /// Creates a concrete DAO instance by class name.
        /// </summary>
        /// <param name="className">Class which has to be created.</param>
        /// <returns>New Object.</returns>
        public static Dal Create(string className)
        {
            // Create a concrete local instance.
            string localClassName = "Midetec.eCDal." + className;
            // className is the short class name, for example "Einheit", and it becomes
            // "Midetec.eCDal.Einheit". An unknown name leaves dal null, so the next line throws
            // NullReferenceException. A type that is not a Dal throws InvalidCastException here.
            Dal dal = (Dal)createLocalInstance(localClassName);
            // User and Sprache are copied when the object is created. Changing the static fields
            // later does not affect instances that already exist.
            dal.User = Factory.User;
            dal.Sprache = Factory.Sprache;
            return dal;
        }

        /// <summary>
        /// Creates a concrete local DAO instance. DAO class must be implemented within the actual DLL.
        /// </summary>
        /// <param name="className">Class which has to be created.</param>
        /// <returns>New Object.</returns>
        protected override object getLocalInstance(string className)
        {
            // The base factory calls this with the full type name, so no namespace prefix is added
            // here, unlike Create.
            return createLocalInstance(className);
        }
		#endregion
	}
	#endregion

    #region FileEigenschaften

    /// <summary>
    /// Represents of a FileEigenschaften Data Access Object used to communicate with the data storage.
    /// </summary>
    public class FileEigenschaften : Dal
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public FileEigenschaften():base()
		{ }

		/// <summary>
		/// Initializes the data access commands.
		/// </summary>
        protected override void InitUpdateCommands()
		{
			// Initialize the insert command.
			DataAdapter.InsertCommand.Parameters.Clear();
			// All three write commands point at dummy procedures and carry no parameters, so this
			// class is used for reading.
			DataAdapter.InsertCommand.CommandText = "Ins_Dummy";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;


			// Initialize the update command.
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "Up_Dummy";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;


			// Initialize the delete command.
			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_Dummy";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

        }

        /// <summary>
        /// Returns a data table using the passed parameters value.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();

            try
            {
                // Initialize the select command.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                DataAdapter.SelectCommand.CommandText = "Sel_FileEigenschaften";
                // param[0] is the document key. The language from the factory is sent with it.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Document", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);


                // Fill the data from the repository.
                DataAccessBaseObject.FillData(DataAdapter, dt);

                // Set data table name and PK.
                dt.TableName = "FileEigenschaften";
                SetPK(dt);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // Clean up and letting the connection go.
                this.CleanUp();
            }

            return dt;
        }
    }
    #endregion

    #region FileEigenschaftenPerson

    /// <summary>
    /// Represents of a FileEigenschaftenPerson Data Access Object used to communicate with the data storage.
    /// </summary>
    public class FileEigenschaftenPerson : Dal
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public FileEigenschaftenPerson():base()
		{ }

		/// <summary>
		/// Initializes the data access commands.
		/// </summary>
        protected override void InitUpdateCommands()
		{
			// Initialize the insert command.
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_FileEigenschaftenPerson";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.InsertCommand.Parameters.Add("@PK_DocumentZuPerson", SqlDbType.UniqueIdentifier, 0, "PK_DocumentZuPerson");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Document", SqlDbType.UniqueIdentifier, 0, "FK_Document");
			DataAdapter.InsertCommand.Parameters.Add("@PK_Person", SqlDbType.UniqueIdentifier, 0, "PK_Person");
			// The procedure parameter @FK_ST takes its value from the column Beziehungsart.
			// Renaming that column breaks both insert and update.
			DataAdapter.InsertCommand.Parameters.Add("@FK_ST", SqlDbType.Int, 0, "Beziehungsart");
      		DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;


			// Initialize the update command.
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_FileEigenschaftenPerson";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			// Update changes only the relation type for an existing link. The document and person
			// keys are not sent.
			DataAdapter.UpdateCommand.Parameters.Add("@PK_DocumentZuPerson", SqlDbType.UniqueIdentifier, 0, "PK_DocumentZuPerson");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_ST", SqlDbType.Int, 0, "Beziehungsart");
 			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;


			// Initialize the delete command.
			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_FileEigenschaftenPerson";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
			// Delete sends only the link key, without the user.
			DataAdapter.DeleteCommand.Parameters.Add("@PK_DocumentZuPerson", SqlDbType.UniqueIdentifier, 0, "PK_DocumentZuPerson");

        }

        /// <summary>
        /// Returns a data table using the passed parameters value.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();

            try
            {
                // Initialize the select command.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                DataAdapter.SelectCommand.CommandText = "Sel_FileEigenschaftenPerson";
                // param[0] is the document key, and it is the only argument sent.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Document", param[0]);


                // Fill the data from the repository.
                DataAccessBaseObject.FillData(DataAdapter, dt);

                // Set data table name and PK.
                dt.TableName = "FileEigenschaftenPerson";
                SetPK(dt);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // Clean up and letting the connection go.
                this.CleanUp();
            }

            return dt;
        }
    }
    #endregion
}
