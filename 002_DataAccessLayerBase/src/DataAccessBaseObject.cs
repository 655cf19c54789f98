using Midetec.Core.Data.SqlClient;
using Midetec.Core.Diagnostics;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.Linq;


namespace DataAccessLayerBase
{
	public class DataAccessBaseObject : IDataAccessLayerBase.IDataAccessObject
	{
		/// <summary>
		/// Parameter mit diesem Präfix erhalten den Settingswert (siehe GetParameterForSproc)
		/// </summary>
		protected const string SETTING_PARAM_PREFIX = "@SS_";

		#region event handling
		/// <summary>
		/// lifecycle event for updating sesson (update data) - 1st step
		/// </summary>
		public event EventHandler<IDataAccessLayerBase.BeginUpdateEventArgs> BeginUpdate;		
		/// <summary>
		/// lifecycle event for updating sesson (update data) - final step
		/// </summary>
		public event EventHandler EndUpdate;		
		/// <summary>
		/// lifecycle event for updating a row in one or more sessions (update data) - dependent on specific row
		/// </summary>
		public event EventHandler<IDataAccessLayerBase.RowUpdatingEventArgs> RowUpdating;		
		/// <summary>
		/// lifecycle event for  updating a row in one or more sessions (update data) - after row update
		/// </summary>
		public event EventHandler<IDataAccessLayerBase.RowUpdatedEventArgs> RowUpdated;
		/// <summary>
		/// event if a message arrives (datenbank connection print)
		/// </summary>
		public event EventHandler<IDataAccessLayerBase.MessageReceivedEventArgs> MessageReceived;
		/// <summary>
		/// event if a message arrives (datenbank connection print)
		/// </summary>
		public static EventHandler<SqlInfoMessageEventArgs> InfoMessage;
		#endregion

		static DataAccessBaseObject()
		{ 
			// Missing or non-numeric settings fall back to these defaults. The values are read
			// once per process, so changing the config later has no effect on new instances.
			if (!int.TryParse(ConfigurationManager.AppSettings["SelectCommandTimeout"], out selCommandTimeoutDefault))
				selCommandTimeoutDefault = 300; //default von SqlCommand ist 10s
			if (!int.TryParse(ConfigurationManager.AppSettings["InsertCommandTimeout"], out insCommandTimeoutDefault))
				insCommandTimeoutDefault = 60; //default von SqlCommand ist 30s
			if (!int.TryParse(ConfigurationManager.AppSettings["UpdateCommandTimeout"], out upCommandTimeoutDefault))
				upCommandTimeoutDefault = 60; //default von SqlCommand ist 30s
			if (!int.TryParse(ConfigurationManager.AppSettings["DeleteCommandTimeout"], out delCommandTimeoutDefault))
				delCommandTimeoutDefault = 60; //default von SqlCommand ist 30s
		}

		private bool _SetPrimaryCol = true;

		/// <summary>
		/// gibt an ob beim laden albeiten ein PK des Tables gesetzt wird über die spaltennamenkonvention
		/// </summary>
		public bool SetPrimaryCol { get { return _SetPrimaryCol; } set { _SetPrimaryCol = value; } }

		#region corne attribute

		private string _ConnectionString = null;

		private IDataAccessLayerBase.ISystemEinstellungen _SysEinstellungen;

		/// <summary>
		/// Default Constructor
		/// </summary>
		public DataAccessBaseObject()
		{
			// -1 marks that no client has been set.
			this.FK_Client = -1;
			this._UpdateBatchSize = 10;
			this.selCommandTimeout = selCommandTimeoutDefault;
			this.insCommandTimeout = insCommandTimeoutDefault;
			this.upCommandTimeout = upCommandTimeoutDefault;
			this.delCommandTimeout = delCommandTimeoutDefault;
		}

		public DataAccessBaseObject(string type, string nameSpace, string connectionString)
			: this()
		{
			this.Namespace = nameSpace;
			this.Type = type;

			if (!string.IsNullOrWhiteSpace(connectionString))
				this._ConnectionString = connectionString;
		}


		#region transaction managements

		/// <summary>
		/// True if this instance is in transaction.
		/// </summary>
		public bool IsInTransaction { get { return trans == null ? false : trans.IsInTransaction; } }

		#endregion


		/// <summary>
		/// Standardwert 10
		/// Gibt an in welchen Zeitabschnitten (wie viele Zeilen übertragen werden) bei Dataadapter.
		/// Update die Daten zum Server gesendet werden.
		/// (also 10 Zeilen sind bei jedem Aufruf incl.)
		/// => Durch Erhöhung der Batchsize kann die Performance des Updates stark gesteigert werden!
		/// </summary>
		public int BatchSize { get { return this._UpdateBatchSize; } set { this._UpdateBatchSize = value; } }
		
		/// <summary>
		/// MissingSchemaAction des DataAdapters beim Laden der Daten (Standardwert Add)
		/// </summary>
		public MissingSchemaAction missingSchemaAction { get { return missingSchemaAction_; } set { missingSchemaAction_ = value; } }

		/// <summary>
		/// SettingsKlasse zugriff für Stored Procedures
		/// <para>& für DataSetIntern</para>
		/// </summary>
		public IDataAccessLayerBase.ISystemEinstellungen SysEinstellungen
		{
			get
			{
				return this._SysEinstellungen;
			}
			set
			{
				// Assigning null is ignored and keeps the previous settings object.
				this._SysEinstellungen = value != null ? value : this._SysEinstellungen;
			}
		}

		/// <summary>
		/// gibt an ob das aktuelle System eine Webclient oder Web-Management/Dispo App (ASP.NET) ist
		/// </summary>
		public bool IsWebApp { get; set; }

		/// <summary>
		/// gibt an ob das aktuelle System eine Client App (ClientOnDemand, etc) ist
		/// </summary>
		public bool IsClientApp { get; set; }

		/// <summary>
		/// gibt an ob das aktuelle System eine Service App (Healthness etc) ist
		/// </summary>
		public bool IsServiceApp { get; set; }

		public virtual string ConnectionString
		{
			// Without a connection string on this instance, the global one is used. Empty or
			// whitespace values are never stored.
			get { return _ConnectionString ?? IDataAccessLayerBase.DBConnectionInfo.ConnectionString; }
			set
			{
				if (!string.IsNullOrWhiteSpace(value))
					this._ConnectionString = value;
			}
		}

		/// <summary>
		/// Die TicketID die beim Login generiert werden kann und nur bis zur gültigkeit dieses Tickets freigegeben wird
		/// </summary>
		public string TicketID { get; set; }
		/// <summary>
		/// aktuelle user pk der von der bll-schicht aus hergereicht wird
		/// c# intern benötigt um user zeitabhängig gewisse daten zu lesen
		/// </summary>
		public string PK_User { get; set; }
		public string Sprache { get; set; }
		public string SpracheUI { get; set; }
		/// <summary>
		/// PK des FK_Clients zu dem dieser Datensatz gehört (Mandant)
		/// </summary>
		public int FK_Client { get; set; }
		
		/// <summary>
		/// wird bei behälter verwendet und enthält den aktuellen Gebäudekontext im FK_Interner TyGebaeude
		/// </summary>
		public string PK_Context { get; set; }

        /// <summary>
        /// Gibt an, ob der Benutzer in der aktuellen Sitzung Systemadministrator ist.
        /// </summary>
        public bool isSysAdmin { get; set; }
		
		private IDataAccessLayerBase.BusinessTransaction trans = null;
		#endregion
		/// <summary>
		/// Wird die trasaction direkt gesetzt wird sie in der session übernommen diese ist dann sofort in der Transaction 
		/// </summary>
		public IDataAccessLayerBase.BusinessTransaction Trans { get { return trans; } set { trans = value; } }
		//Brauchen SqlConnection von Aussen -> Transaction
		/// <summary>
        /// SQL - Verbindung
        /// </summary>
        protected SqlConnection connection = null;
		/// <summary>
        /// SQL - Dataadapter
        /// </summary>
        private SqlDataAdapter dataAdapter = null;		

		private int _UpdateBatchSize = 10;
		private MissingSchemaAction missingSchemaAction_ = MissingSchemaAction.Add;

		private int selCommandTimeout;
		private int insCommandTimeout;
		private int upCommandTimeout;
		private int delCommandTimeout;

		private static int selCommandTimeoutDefault;
		private static int insCommandTimeoutDefault;
		private static int upCommandTimeoutDefault;
		private static int delCommandTimeoutDefault;

		/// <summary>
		/// Timeout für Stored Procedure - In Sekunden
		/// SelectCommand Timeout
		/// <para>Der Wert kann auch im WebConfig/Application Settings eingetragen werden (Wert SelectCommandTimeout).
		/// </para>
		/// <para>0 bedeutet Unendlich</para>
		/// </summary>
		public int SelCommandTimeout
		{
			get
			{
				return selCommandTimeout;
			}
			set
			{
				selCommandTimeout = value;
			}
		}
		
		/// <summary>
		/// Timeout für Stored Procedure - In Sekunden
		/// InsertCommand Timeout
		/// <para>Der Wert kann auch im WebConfig/Application Settings eingetragen werden (Wert InsertCommandTimeout).</para>
		/// <para>0 bedeutet Unendlich</para>
		/// </summary>
		public int InsCommandTimeout
		{
			get
			{
				return insCommandTimeout;
			}
			set
			{
				insCommandTimeout = value;
			}
		}
		
		/// <summary>
		/// Timeout für Stored Procedure - In Sekunden
		/// UpdateCommand Timeout
		/// <para>Der Wert kann auch im WebConfig/Application Settings eingetragen werden (Wert UpdateCommandTimeout).</para>
		/// <para>0 bedeutet Unendlich</para>
		/// </summary>
		public int UpCommandTimeout
		{
			get
			{
				return upCommandTimeout;
			}
			set
			{
				upCommandTimeout = value;
			}
		}
		
		/// <summary>
		/// Timeout für Stored Procedure - In Sekunden
		/// DeleteCommand Timeout
		/// <para>Der Wert kann auch im WebConfig/Application Settings eingetragen werden (Wert DeleteCommandTimeout).</para>
		/// <para>0 bedeutet Unendlich</para>
		/// </summary>
		public int DelCommandTimeout
		{
			get
			{
				return delCommandTimeout;
			}
			set
			{
				delCommandTimeout = value;
			}
		}

		/// <summary>
		/// object namespace
		/// </summary>
		public string Namespace { get; protected set; }
		/// <summary>
		/// object typename
		/// </summary>
		public string Type { get; protected set; }

		protected string BuildSpName(string postFix)
		{
			return BuildSpName(this.Namespace, this.Type, postFix);
		}

		protected string BuildSpName( string preFix, string typ, string postFix)
			{           
				string result;
 
				// For namespace "Ns", type "Kunde" and postfix "BulkUpd" the result is
				// "Ns_Kunde@BulkUpd".
				result = $"{preFix}_{typ}@{postFix}";

				return result;
			}


		#region generic read and write methods
		/// <summary>
		/// intialisiert den dataadapter
		/// insert / update / delete / select commands mit gleicher
		/// connection und gleichem transaction objekt sind
		/// fallstudie: command = dataadapter.insertcommand;
		/// misserfolg: eine selet function benutzt den dataadapter ohne try-catch-cleanup und die selectcommand
		///             wird nicht mit der connection initialisiert,
		///             die  connection und transaction  wird nicht gelöscht
		///             >> neue datenbankverbindungen für jede command notwendig!
		/// dataadapter = null; misserfolg--> keine gleiche connection im internen state dataadapter
		/// 
		/// </summary>
		protected SqlDataAdapter DataAdapter
		{
			get
			{
				// The adapter, its four commands and the connection are created together once and
				// reused until CleanUp. All four commands share one connection and, if Trans is
				// set, one transaction.
				if (dataAdapter == null)
				{
					if (connection == null)
					{
						//get a connection
						connection = getSqlConnection();
					}
					//set adapter credentials
					dataAdapter = new SqlDataAdapter();
					
					//set credentials for select command
					dataAdapter.SelectCommand = new SqlCommand();
					dataAdapter.SelectCommand.Connection = this.connection;

					//set credentials for insert command
					dataAdapter.InsertCommand = new SqlCommand();
					dataAdapter.InsertCommand.Connection = this.connection;

					//set credentials for update command
					dataAdapter.UpdateCommand = new SqlCommand();
					dataAdapter.UpdateCommand.Connection = this.connection;    

					//set credentials for delete command
					dataAdapter.DeleteCommand = new SqlCommand();
					dataAdapter.DeleteCommand.Connection = this.connection;

					if (this.Trans != null)
					{
						// The transaction is taken from Trans for this specific connection, so
						// commands on another connection would not enlist in it.
						SqlTransaction sqlTrans = (SqlTransaction)this.Trans.getTransaction(connection);
						dataAdapter.SelectCommand.Transaction = sqlTrans;
						dataAdapter.InsertCommand.Transaction = sqlTrans;
						dataAdapter.UpdateCommand.Transaction = sqlTrans;
						dataAdapter.DeleteCommand.Transaction = sqlTrans;
					}
					//command updated row source to output parameter
					this.DataAdapter.InsertCommand.UpdatedRowSource = UpdateRowSource.OutputParameters;
					this.DataAdapter.UpdateCommand.UpdatedRowSource = UpdateRowSource.OutputParameters;
					this.DataAdapter.DeleteCommand.UpdatedRowSource = UpdateRowSource.OutputParameters;

					//set batch size (15)
					this.DataAdapter.UpdateBatchSize = 15;

					//set command type
					dataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
					dataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
					dataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
					dataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

					//Timeout einstellungen in Sekunden
					DataAdapter.SelectCommand.CommandTimeout = this.selCommandTimeout;
					DataAdapter.InsertCommand.CommandTimeout = this.insCommandTimeout;
					DataAdapter.UpdateCommand.CommandTimeout = this.upCommandTimeout;
					DataAdapter.DeleteCommand.CommandTimeout = this.delCommandTimeout;
				}
				return dataAdapter;
			}
		}

        public virtual IEnumerable<SqlParameter> GetParametersName(IDataAccessLayerBase.ParameterCommandType commandType)
		{
			SqlCommand command = null;
			switch (commandType)
			{
			    case IDataAccessLayerBase.ParameterCommandType.Insert:
		                command = DataAdapter.InsertCommand;
						break;
			    case IDataAccessLayerBase.ParameterCommandType.Update:
					command = DataAdapter.UpdateCommand;
					break;
			    case IDataAccessLayerBase.ParameterCommandType.Delete:
					command = DataAdapter.DeleteCommand;
					break;
			    case IDataAccessLayerBase.ParameterCommandType.Select:
					command = DataAdapter.SelectCommand;
					break;
			}

			// An unmatched commandType leaves command null, and this loop then throws a
			// NullReferenceException on first enumeration.
			foreach (var item in command.Parameters)
			{
				yield return (SqlParameter)item;
			}
		}

		/// <summary>
		/// Je nachdem ob aktuell eine Datenbanktransaktion läuft, wird die Verbindung aus der Transaktion oder ganz normal über getSqlConnection() zurückgegeben.
		/// </summary>
		/// <returns></returns>
		protected SqlConnection getSqlConnection()
		{
			SqlConnection con = null;
			// Inside an active transaction the connection comes from the transaction, so every
			// command joins it. Otherwise it comes from the shared connection settings.
			if (this.trans != null && this.trans.IsInTransaction)
				con = (SqlConnection)this.trans.GetDbConnection(ConnectionString);
			else
				con = (SqlConnection)IDataAccessLayerBase.DataAccessSettings.GetDbConnection(this.ConnectionString);
			return con;
		}


		public static void FillData(SqlDataAdapter adapter, DataTable table)
		{
			if (RuntimeTracing.IsEnabled)
			{
				Stopwatch sw = Stopwatch.StartNew();
				try
				{
				    adapter.Fill(table);
				    sw.Stop();
				    RuntimeTracing.TraceDbCall(adapter.SelectCommand, sw.Elapsed, null);
				}
				catch (Exception ex)
				{
				    sw.Stop();
				    RuntimeTracing.TraceDbCall(adapter.SelectCommand, sw.Elapsed, ex);
				    throw;
				}
			}
			else
			{
				adapter.Fill(table);
			}
		}
		private static void Connection_InfoMessage(object sender, SqlInfoMessageEventArgs e)
		{
			if (InfoMessage != null)
			{
				InfoMessage(sender, e);
			}
		}
		public static int ExecCommandNonQuery(SqlCommand command)
		{
			if (RuntimeTracing.IsEnabled)
			{
				Stopwatch sw = Stopwatch.StartNew();
				int i = 0;
				try
				{
				    i = command.ExecuteNonQuery();
				    sw.Stop();
				    RuntimeTracing.TraceDbCall(command, sw.Elapsed, null);
				    return i;
				}
				catch (Exception ex)
				{
				    sw.Stop();
				    RuntimeTracing.TraceDbCall(command, sw.Elapsed, ex);
				    throw;
				}
			}

			return command.ExecuteNonQuery();
		}

		public static int ExecCommandNonQuery(SqlCommand command, bool fireInfoMessageEventOnUserErrors = false)
		{
			if (RuntimeTracing.IsEnabled)
			{
				Stopwatch sw = Stopwatch.StartNew();
				// The handler is attached only while tracing is on, and it is detached in finally
				// so repeated calls do not stack handlers on a pooled connection.
				command.Connection.FireInfoMessageEventOnUserErrors = fireInfoMessageEventOnUserErrors;
				command.Connection.InfoMessage += Connection_InfoMessage;
				int i = 0;
				try
				{
				    i = command.ExecuteNonQuery();
				    sw.Stop();
				    RuntimeTracing.TraceDbCall(command, sw.Elapsed, null);
				    return i;
				}
				catch (Exception ex)
				{
				    sw.Stop();
				    RuntimeTracing.TraceDbCall(command, sw.Elapsed, ex);
				    throw;
				}
				finally
				{
				    command.Connection.InfoMessage -= Connection_InfoMessage;
				}
			}

			return command.ExecuteNonQuery();

		}

		public static SqlDataReader ExecCommandReader(SqlCommand command)
		{
			if (RuntimeTracing.IsEnabled)
			{
				Stopwatch sw = Stopwatch.StartNew();
				SqlDataReader odr = null;
				try
				{
				    odr = command.ExecuteReader();
				    sw.Stop();
				    RuntimeTracing.TraceDbCall(command, sw.Elapsed, null);
				    return odr;
				}
				catch (Exception ex)
				{
				    sw.Stop();
				    RuntimeTracing.TraceDbCall(command, sw.Elapsed, ex);
				    throw;
				}
			}

			return command.ExecuteReader();
		}

		public static object ExecCommandScalar(SqlCommand command)
		{
			if (RuntimeTracing.IsEnabled)
			{
				Stopwatch sw = Stopwatch.StartNew();
				object obj = null;
				try
				{
				    obj = command.ExecuteScalar();
				    sw.Stop();
				    RuntimeTracing.TraceDbCall(command, sw.Elapsed, null);
				    return obj;
				}
				catch (Exception ex)
				{
				    sw.Stop();
				    RuntimeTracing.TraceDbCall(command, sw.Elapsed, ex);
				    throw;
				}
			}

			return command.ExecuteScalar();
		}

		public static void FillData(SqlDataAdapter adapter, DataSet dataSet)
		{
			if (RuntimeTracing.IsEnabled)
			{
				Stopwatch sw = Stopwatch.StartNew();
				try
				{
				    adapter.Fill(dataSet);
				    sw.Stop();
				    RuntimeTracing.TraceDbCall(adapter.SelectCommand, sw.Elapsed, null);
				}
				catch (Exception ex)
				{
				    sw.Stop();
				    RuntimeTracing.TraceDbCall(adapter.SelectCommand, sw.Elapsed, ex);
				    throw;
				}
			}
			else
			{
				adapter.Fill(dataSet);
			}
		}

		/// <summary>
		/// ADO.NET - DB connection wird hier wieder in den Pool freigegeben
		/// </summary>
		protected void CleanUp()
		{
			CleanUp(this.connection);
			this.connection = null;
		}

		/// <summary>
		/// ADO.NET - DB connection wird hier wieder in den Pool freigegeben
		/// </summary>
		protected void CleanUp(SqlConnection con)
		{
			if (con != null)
			{
				// A connection that belongs to an active transaction is not returned to the
				// broker, because the transaction still needs it. The adapter is dropped in both
				// cases.
				if (!IsInTransaction)
					IDataAccessLayerBase.DataAccessSettings.GetDBConnectionBroker(ConnectionString).freeDbConnection(con);
				if (this.dataAdapter != null)
				{
					dataAdapter.SelectCommand.Transaction = null;
					dataAdapter.InsertCommand.Transaction = null;
					dataAdapter.UpdateCommand.Transaction = null;
					dataAdapter.DeleteCommand.Transaction = null;

					dataAdapter.SelectCommand.Connection = null;
					dataAdapter.InsertCommand.Connection = null;
					dataAdapter.UpdateCommand.Connection = null;
					dataAdapter.DeleteCommand.Connection = null;   
					// Dropping the adapter means the next DataAdapter access builds fresh commands
					// with a new connection and transaction.
					dataAdapter = null;
				}
			}
		}
		#endregion

		public virtual System.Data.DataTable GetInfo(string[] param)
		{
			throw new System.Exception(methodNotImplemented);
		}

		public virtual System.Data.DataTable GetDatenSuche(params string[] param)
		{
			throw new System.Exception(methodNotImplemented);
		}

		public virtual string GetDatenXml(string[] param)
		{
			throw new System.Exception(methodNotImplemented);
		}



		public virtual System.Data.DataTable GetDatenSuche(string[] param, bool loc)
		{
			throw new System.Exception(methodNotImplemented);
		}

		public virtual System.Data.DataTable GetDaten()
		{
			throw new System.Exception(methodNotImplemented);
		}

		/// <summary>
		/// Callers pass one loose string here as the first parameter value (GetDaten(timeout),
		/// GetDaten(objectName)), since a single string binds to this overload rather than to the
		/// params one; it is handed on to GetDaten(string[]).
		/// </summary>
		public virtual System.Data.DataTable GetDaten(string TableName)
		{
			return GetDaten(new string[] { TableName });
		}

		public virtual DataTable GetDaten(params string[] param)
		{
			throw new System.Exception(methodNotImplemented);
		}

		public virtual System.Data.DataTable GetDaten(string[] param, string TableName)
		{
			throw new System.Exception(methodNotImplemented);
		}

		public virtual System.Data.DataTable GetDaten(IDataAccessLayerBase.ProzedurParameter[] param)
		{
			throw new System.Exception(methodNotImplemented);
		}

		public virtual System.Data.DataTable GetDaten(IDataAccessLayerBase.ProzedurParameter[] param, string TableName)
		{
			throw new System.Exception(methodNotImplemented);
		}

		public virtual System.Data.DataTable GetDaten(IDataAccessLayerBase.ProzedurParameterCollection param)
		{
			throw new System.Exception(methodNotImplemented);
		}

		public virtual System.Data.DataTable GetDaten(IDataAccessLayerBase.ProzedurParameterCollection param, string TableName)
		{
			throw new System.Exception(methodNotImplemented);
		}

		protected DataTable GetDaten(string tableName, string procedure, string[] fields, string[] param)
		{
			System.Data.DataTable table = new DataTable();
			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();

				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = procedure;

				DataAdapter.MissingSchemaAction = missingSchemaAction_;

				// Values are matched to fields by index, so param must be at least as long as
				// fields. A null value is sent as DBNull.
				for (int i = 0; i < fields.Length; i++)
					DataAdapter.SelectCommand.Parameters.AddWithValue(fields[i], convert(param[i]));

				DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", this.Sprache);

				DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_User", this.PK_User);
			
				FillData(DataAdapter, table);
				table.TableName = tableName;
				this.setPK(table);
			}
			finally
			{
				// Runs in finally so the connection is released even if the fill fails.
				this.CleanUp();
			}

			return table;
		}

		/// <summary>
		/// Step two - using row by row modification
		/// </summary>
		/// <param name="daten"></param>
		public virtual void Update(DataTable daten)
		{
			try
			{
				InitUpdateCommands();
				InitAdapterEvents(true);
				CalculateUpdateCount(daten);
				OnBeginUpdate();
				// BatchSize is applied after events and commands are set up. Values greater than 1
				// let the adapter send rows in batches.
				DataAdapter.UpdateBatchSize = this._UpdateBatchSize;

				//update data
				DataAdapter.Update(daten);
			}            
			finally
			{
				//trigger end event
				OnEndUpdate();
				//adapter events are no longer necessary

				InitAdapterEvents(false);

				//close connection
				CleanUp();
			}
		}

		/// <summary>
		/// Step two - using row by row modification
		/// </summary>
		/// <param name="daten"></param>
		public virtual void Update(DataRow[] daten)
		{
			try
			{
				this.InitUpdateCommands();
				InitAdapterEvents(true);
				CalculateUpdateCount(daten);
				OnBeginUpdate();
				DataAdapter.UpdateBatchSize = this._UpdateBatchSize;

				//update data
				DataAdapter.Update(daten);
			}            
			finally
			{
				//trigger end event
				OnEndUpdate();
				//adapter events are no longer necessary

				InitAdapterEvents(false);

				//close connection
				CleanUp();
			}
		}

		/// <summary>
		/// bulk update
		/// </summary>
		/// <param name="daten"></param>
		public virtual void BulkUpdate(DataTable daten)
		{
			EventHandler<IDataAccessLayerBase.MessageReceivedEventArgs> h = MessageReceived;
			SqlConnection con = getSqlConnection();
			try
			{
				// Expects exactly one primary key column, because rows returned by the merge
				// procedure are matched back through Rows.Find.
				System.Diagnostics.Debug.Assert(daten.PrimaryKey != null && daten.PrimaryKey.Length == 1);

				// One Guid tags every staging row of this call. It is also the only positional
				// argument passed to the BulkUpd procedure, so the procedure can pick out this
				// batch.
				Guid updateID = Guid.NewGuid();

				string tableName = this.Type + "_Bulk";

				if (h != null)
					con.InfoMessage += con_InfoMessage;

				// BulkInsert mit RowState statt generic_Bulk.bit_UpdateChanges
				BulkInsertTable(daten, tableName, updateID, "UpdateID");

				//complete update
				//prepare command
				if (m_updateCount > 0)
				{

					using (SqlDataAdapter da = new SqlDataAdapter())
					{
						SqlCommand cmd = new SqlCommand();
						da.SelectCommand = cmd;
						cmd.Connection = con;

						if (IsInTransaction)
						{
							SqlTransaction sqltrans = (SqlTransaction)trans.getTransaction(con);
							cmd.Transaction = sqltrans;
						}

						cmd.CommandType = CommandType.StoredProcedure;
						cmd.CommandText = BuildSpName("BulkUpd");

						// The parameters are read from the server, so CheckCommandParameters can
						// fill the system parameters and the update id by their names.
						SqlCommandBuilder.DeriveParameters(cmd);
						da.UpdateBatchSize = 1;
						cmd.CommandTimeout = 2000;
						CheckCommandParameters(cmd, new string[] { updateID.ToString() }, false);

						using (DataTable dtRet = new DataTable())
						{
							//run procedure
							FillData(da, dtRet);
							// Original rows become Unchanged first, so the values copied back from
							// the procedure are committed by the second AcceptChanges and do not
							// count as pending edits.
							daten.AcceptChanges();
							//update from proc
							if (daten.PrimaryKey.Length > 0 &&
							    dtRet.Rows.Count > 0 &&
							    dtRet.Columns.Count > daten.PrimaryKey.Length
							)
							{
								//find the pk rows
								var pkCols = new List<string>();
								var updCols = new List<string>();
								bool found = true;
								for (int i = 0; i < daten.PrimaryKey.Length; i++)
								{
									if (dtRet.Columns.Contains(daten.PrimaryKey[i].ColumnName))
										pkCols.Add(daten.PrimaryKey[i].ColumnName);
									else
									{
										found = false;
										break;
									}
								}

								//copy to equal columns in both tables
								if (found)
								{
									for (int i = 0; i < dtRet.Columns.Count; i++)
									{
										string cname = dtRet.Columns[i].ColumnName;
										if (daten.Columns.Contains(cname) &&
										    !pkCols.Contains(cname))
											updCols.Add(cname);
									}

									//update the rows
									if (updCols.Count > 0)
									{
										object[] pk = new object[pkCols.Count];

										//loop through new from proc rows
										foreach (DataRow tabRow in dtRet.Rows)
										{
											//copy pk
											for (int i = 0; i < pkCols.Count; i++)
											{
												pk[i] = tabRow[pkCols[i]];
											}

											//find row in orig table
											DataRow dRow = daten.Rows.Find(pk);
											if (dRow != null && dRow.RowState != DataRowState.Deleted)
											{
												//update common columns in orig table
												for (int i = 0; i < updCols.Count; i++)
												{
													string cname = updCols[i];
													object val = tabRow[cname];

													// This compares object references, so boxed values
													// that are equal still count as different and are
													// reassigned. The result is the same either way.
													if (dRow[cname] != val)
														dRow[cname] = val;
												}
											}
										}
									}

									daten.AcceptChanges();

								}
							}

						}
					}


					
				}
			}
			finally
			{
				if (con != null && h != null)
					con.InfoMessage -= con_InfoMessage;
				OnEndUpdate();
				CleanUp(con);
			}
		}

		public void BulkInsertTable(DataTable daten, string tableName, Guid UpdateID, string updateIDColName = "UpdateID", bool fireTriggers = false)
		{
			// Each dot-separated part is bracket-quoted and any inner "]" is doubled, so
			// "dbo.My]Tab" becomes "[dbo].[My]]Tab]". A null name becomes "[]".
			string quotedTableName = string.Join(".", (tableName ?? string.Empty).Split('.').Select(part => "[" + part.Trim('[', ']').Replace("]", "]]") + "]"));
			// "top 0" returns no rows, only the column schema of the target table, which is used
			// to build a matching in-memory table.
			SqlCommand cmd = new SqlCommand(string.Format("Select top 0 * from {0}", quotedTableName), getSqlConnection());
			if (IsInTransaction)
			{
				SqlTransaction sqltrans = (SqlTransaction)trans.getTransaction(getSqlConnection());
				cmd.Transaction = sqltrans;                    
			}
			// Outside a transaction the connection is the reader's own, so closing the reader
			// (Load does) frees it.
			SqlDataReader meta = cmd.ExecuteReader(IsInTransaction ? CommandBehavior.Default : CommandBehavior.CloseConnection);
			using (DataTable tab = new DataTable(tableName))
			{
				tab.Load(meta);
				// With a RowState column, only changed rows are copied and each is tagged 0
				// (added), 1 (modified) or 2 (deleted). Without it, every current row is copied.
				bool hasRs = tab.Columns.Contains("RowState");


				System.Data.DataRow[] dChanged;

				if (hasRs)
					dChanged = daten.Select("", "", DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.ModifiedOriginal);
				else
					dChanged = daten.Select();

				tab.BeginLoadData();
				//select only columns present in both target and dest
				List<string> uCols = new List<string>();

				for (int i = 0; i < tab.Columns.Count; i++)
				{
					string cname = tab.Columns[i].ColumnName;
					if (daten.Columns.Contains(cname))
						uCols.Add(cname);
				}

				//copy rows - inserted rows array
				bool hasUpdID = !string.IsNullOrEmpty(updateIDColName) && tab.Columns.Contains(updateIDColName);

				foreach (DataRow r in dChanged)
				{
					DataRow tabRow = tab.NewRow();
					//fill update id
					if (hasUpdID)
						tabRow[updateIDColName] = UpdateID;

					//fill matching columns
					foreach (string c in uCols)
					{
						//try up convert
						try
						{
							tabRow[c] = r[c];
						}
						catch
						{
							Type dType = tabRow.Table.Columns[c].DataType;
							object dVal = r[c];
							object val = null;
							if (dType == typeof(bool))
							{
								// For bool targets, "false" (any case) or "0" become false, any
								// other non-empty text becomes true, and an empty string becomes
								// DBNull.
								if (!string.IsNullOrEmpty(dVal.ToString()))
								{
									if (dVal.ToString().ToLower() == "false" || dVal.ToString() == "0")
										val = false;
									else
										val = true;
								}
							}
							else
							{
								val = Convert.ChangeType(dVal, dType);
							}
							tabRow[c] = val == null ? DBNull.Value : val;
						}
					}
					if (hasRs)
						tabRow["RowState"] = r.RowState == DataRowState.Modified ? 1 : 0;
					tab.Rows.Add(tabRow);
				}

				//copy rows - deleted
				if (hasRs)
				{
					DataRow[] deletedRows = daten.Select("", "", DataViewRowState.Deleted);

					for (int i = 0; i < deletedRows.Length; i++)
					{
						DataRow tabRow = tab.NewRow();
						//fill update id
						if (hasUpdID)
							tabRow[updateIDColName] = UpdateID;

						//fill matching columns
						foreach (string c in uCols)
							tabRow[c] = deletedRows[i][c, DataRowVersion.Original];

						tabRow["RowState"] = 2;

						//mark for deletion
						tab.Rows.Add(tabRow);
					}
				}
				tab.EndLoadData();
				tab.AcceptChanges();

				// Accepting changes on the source table removes deleted rows and marks the rest
				// Unchanged before the bulk copy runs. If the copy fails, the source no longer
				// shows which rows were pending.
				daten.AcceptChanges();

				// The row count of the staging batch is what BeginUpdate reports, and it decides
				// whether BulkUpdate runs the merge procedure.
				m_updateCount = tab.Rows.Count;
				OnBeginUpdate();
				//write data
				if (m_updateCount > 0)
				{
					// The bulk copy opens its connection from the global connection string rather
					// than from ConnectionString or the transaction, so it runs outside any active
					// transaction.
					using (SqlConnection bcpCon = (SqlConnection)IDataAccessLayerBase.DataAccessSettings.GetDbConnection(IDataAccessLayerBase.DBConnectionInfo.ConnectionString))
					using (SqlBulkCopy bcp = new SqlBulkCopy(bcpCon))
					{
						bcp.DestinationTableName = tableName;
						bcp.BulkCopyTimeout = 900; //15 min
						bcp.WriteToServer(tab);
					}
				}
			}
		}

		/// <summary>
		/// bulk insert
		/// </summary>
		/// <param name="daten"></param>
		public virtual void BulkInsert(DataTable daten, string tableName)
		{

			// The connection comes from getSqlConnection and goes back to the broker outside a
			// transaction.
			SqlConnection con = getSqlConnection();
			try
			{
				SqlBulkCopy bcp = new SqlBulkCopy(con);

				bcp.DestinationTableName = tableName;
				bcp.BulkCopyTimeout = 900; //15 min
				bcp.WriteToServer(daten);
			}
			finally
			{
				CleanUp(con);
			}
		}
		#region update event methods 

		/// <summary>
		/// Initializes the adapter events.
		/// </summary>
		/// <param name="attach">if set to <c>true</c> [attach].</param>
		protected void InitAdapterEvents(bool attach)
		{
			// The DataAdapter getter always creates an adapter, so this check never returns early.
			if (DataAdapter == null)
				return;
			if (attach)
			{
				DataAdapter.RowUpdating += DataAdapter_RowUpdating;
				DataAdapter.RowUpdated += DataAdapter_RowUpdated;
				if (MessageReceived != null)
				{
						connection.InfoMessage += con_InfoMessage;
						connection.FireInfoMessageEventOnUserErrors = true;
				}
			}
			else
			{
				DataAdapter.RowUpdating -= DataAdapter_RowUpdating;
				DataAdapter.RowUpdated -= DataAdapter_RowUpdated;
				// Detaching is allowed even if the handler was never attached. If CleanUp has
				// already cleared connection, this line throws.
				connection.InfoMessage -= con_InfoMessage;
			}
		}


		/// <summary>
		/// Calculates the update count.
		/// </summary>
		/// <param name="table">The table.</param>
		private void CalculateUpdateCount(DataTable table)
		{
			m_updateIndex = 0;
			m_updateCount = 0;

			// Without RowUpdating or RowUpdated subscribers, counting is skipped and the count
			// stays 0.
			if (RowUpdating == null && RowUpdated == null)
				return;

			DataTable changes = table.GetChanges();
			if (changes != null)
				m_updateCount = changes.Rows.Count;
		}

		/// <summary>
		/// Calculates the update count.
		/// </summary>
		/// <param name="rows">The rows.</param>
		private void CalculateUpdateCount(IEnumerable<DataRow> rows)

		{
			m_updateIndex = 0;
			m_updateCount = 0;

			if (RowUpdating == null && RowUpdated == null)
				return;

			if (rows == null)
				return;

			foreach (DataRow o in rows)
			{
				if (o.RowState != System.Data.DataRowState.Detached && o.RowState != System.Data.DataRowState.Unchanged)
					m_updateCount++;
			}
		}



		/// <summary>
		/// Occurs the update cycle is beginn.
		/// </summary>
		protected void OnBeginUpdate()
		{
			if (BeginUpdate != null)
				BeginUpdate(this, new IDataAccessLayerBase.BeginUpdateEventArgs(m_updateCount));
		}

		/// <summary>
		/// Occurs the update cycle has ended.
		/// </summary>
		protected void OnEndUpdate()
		{
			if (EndUpdate != null)
				EndUpdate(this, EventArgs.Empty);
		}

		/// <summary>
		/// Occurs the a one row has updated successfully.
		/// </summary>
		/// <param name="args">The <see cref="IDataAccessLayerBase.RowUpdatedEventArgs"/> instance containing the event data.</param>
		protected void OnRowUpdated(IDataAccessLayerBase.RowUpdatedEventArgs args)
		{
			    if (RowUpdated != null)
				    RowUpdated(this, args);
		}

		/// <summary>
		/// Occurs the a row is ready to updating.
		/// </summary>
		/// <param name="args">The <see cref="IDataAccessLayerBase.RowUpdatingEventArgs"/> instance containing the event data.</param>
		protected void OnRowUpdating(IDataAccessLayerBase.RowUpdatingEventArgs args)
		{			
			    if (RowUpdating != null)
				    RowUpdating(this, args);
		}

		/// <summary>
		/// Handles the RowUpdated event of the DataAdapter control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Data.SqlClient.SqlRowUpdatedEventArgs"/> instance containing the event data.</param>
		private void DataAdapter_RowUpdated(object sender, SqlRowUpdatedEventArgs e)
		{
			// RowCount is added so progress is counted in rows even when a batch covers several
			// rows.
			m_updateIndex += e.RowCount;
			IDataAccessLayerBase.RowUpdatedEventArgs args = new IDataAccessLayerBase.RowUpdatedEventArgs(e, m_updateIndex, m_updateCount);
			OnRowUpdated(args);
		}

		/// <summary>
		/// Handles the RowUpdating event of the DataAdapter control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Data.SqlClient.SqlRowUpdatingEventArgs"/> instance containing the event data.</param>
		private void DataAdapter_RowUpdating(object sender, SqlRowUpdatingEventArgs e)
		{
			if (RuntimeTracing.IsEnabled)
			{
				// Logged with a zero duration because the command has not run yet at this point.
				RuntimeTracing.TraceDbCall(e.Command, TimeSpan.Zero, null);
			}

			IDataAccessLayerBase.RowUpdatingEventArgs args = new IDataAccessLayerBase.RowUpdatingEventArgs(e, m_updateIndex, m_updateCount);

			OnRowUpdating(args);
		}

		#endregion

		protected void con_InfoMessage(object sender, SqlInfoMessageEventArgs e)
		{
			IDataAccessLayerBase.MessageReceivedEventArgs args = IDataAccessLayerBase.MessageReceivedEventArgs.CheckPrintMessage(e.Message);
			EventHandler<IDataAccessLayerBase.MessageReceivedEventArgs> h = MessageReceived;

			if (h != null && args != null)
			{
				h(this, args);
			}
		}

		/// <summary>
		/// Initializes the update commands.
		/// </summary>
		protected virtual void InitUpdateCommands()
		{
			// base class should not implement this method
			throw new Exception(methodNotImplemented);;
		}

		protected object convert(object val)
		{
			// ADO.NET does not send a parameter whose value is null, so null is mapped to
			// DBNull.Value.
			if (val == null)
				return DBNull.Value;
			else
				return val;
		}


		/// <summary>
		/// eintrag der einen UNiqueKey per definition als DataColumn.PrimaryKey setzen läßt, der default ist PK_Geschaeft -> true -> DataColumn.PrimaryKey wird auf diese col gelegt
		/// </summary>
		protected virtual bool UniquePK { get { return true; } }


		protected virtual void setPK(DataTable dt)
		{
			foreach (DataColumn col in dt.Columns)
			{
				// Only the first "PK_" column takes the key, because later columns find PrimaryKey
				// already set. Integer PK_ columns count down from -1, so new client-side rows
				// never collide with positive database keys.
				if (col.ColumnName.IndexOf("PK_") == 0 && dt.PrimaryKey.Length == 0)
				{
					//when not set then set always - datarow wont be set by 
					if (SetPrimaryCol && (UniquePK || col.Unique))
						dt.PrimaryKey = new DataColumn[] { col };

					if (col.DataType == typeof(Int16) ||
					    col.DataType == typeof(Int32) ||
					    col.DataType == typeof(Int64))
					{
						col.AutoIncrement = true;
						col.AutoIncrementSeed = -1;
						col.AutoIncrementStep = -1;
						col.ReadOnly = true;
					}
				}
				else if (col.Ordinal == 0 && col.ColumnName.Substring(col.ColumnName.Length - 2, 2) == "ID" && dt.PrimaryKey.Length == 0)
					dt.PrimaryKey = new DataColumn[] { col };
				else if (col.ColumnName == "TimeStamp" && col.DataType == typeof(DateTime))
				{
					col.AllowDBNull = true;
					col.ReadOnly = false;
				}
				else if (col.ColumnName == "Visible" && col.DataType == typeof(Boolean))
				{
					col.AllowDBNull = true;
					col.DefaultValue = true;
					col.ReadOnly = false;
				}
				else if (col.ColumnName == "Del" && col.DataType == typeof(Boolean))
				{
					col.AllowDBNull = true;
					col.DefaultValue = false;
					col.ReadOnly = false;
				}
				else if (col.DataType == typeof(Boolean))
				{
					col.AllowDBNull = true;
					col.DefaultValue = false;
					col.ReadOnly = false;
				}
				else
					col.ReadOnly = false;
			}
		}

		private void NewTableRow(object sender, DataTableNewRowEventArgs e)
		{
			if (e.Row.Table.PrimaryKey.Length == 1 &&
			    e.Row.Table.PrimaryKey[0].DataType == typeof(Guid)
			)
			{
				// Gives new rows with a single Guid key a fresh Guid, so adding them does not
				// violate the key.
				e.Row[e.Row.Table.PrimaryKey[0]] = Guid.NewGuid();
			}
		}

		protected void setID(DataTable dt)
		{
			foreach (DataColumn col in dt.Columns)
			{
				// The same two-character length rule applies here. A column name shorter than two
				// characters throws.
				if (col.Ordinal == 0 && col.ColumnName.Substring(col.ColumnName.Length - 2, 2) == "ID")
					dt.PrimaryKey = new DataColumn[] { col };
				if (col.ColumnName == "TimeStamp" && col.DataType == typeof(DateTime))
					col.DefaultValue = DateTime.Now;
			}
		}

		/// <summary>
		/// Login! 
		/// </summary>
		public virtual string User
		{
			get
			{
				throw new Exception("Nutri - eCert compatibility Exception!");
			}

			set
			{
			}
		}

		protected const string methodNotImplemented = "Diese Methode wurde noch nicht implementiert!";

		protected void CheckCommandParameters(SqlCommand cmd, string[] args, bool loc)
		{
			//fill parmeter server even if more supplied
			int iPos = 0;

			if (args == null)
				args = new string[0];

			foreach (SqlParameter param in cmd.Parameters)
			{
				object o;
				// System parameters are filled from instance state and do not consume a positional
				// argument. Only the remaining non-special parameters take args in order. For
				// parameters (@Sprache, @x, @y) and args {"a"}, @x gets "a" and @y gets a
				// converted null.
				if (getSpecialParamValue(loc, param, out o))
					param.Value = o;
				else if (!IsSpecialParam(param))
					param.Value = SafeConvertValue(param, iPos < args.Length ? args[iPos++] : null);
			}
		}

		protected bool getSpecialParamValue(bool loc, SqlParameter param, out object value)
		{
			bool b = true;
			if (IsParamSprache(param))
				value = this.Sprache;
			else if (IsParamSpracheUI(param))
				value = this.SpracheUI;
			else if (IsParamUser(param) || IsParamUserID(param))
				value = SafeConvertValue(param, this.PK_User);
			else if (IsParamClient(param))
				value = this.FK_Client;
			else if (IsParamLoc(param))
				value = SafeConvertValue(param, convert(loc));
			else if (IsParamContext(param))
				value = SafeConvertValue(param, this.PK_Context);
			else if (isParamSetting(param))
			{
				// Strips the "@SS_" prefix and lower-cases with a fixed German culture, so
				// "@SS_MaxRows" looks up the setting key "maxrows" no matter which culture the
				// thread runs under.
				var sparam = param.ParameterName.Replace(SETTING_PARAM_PREFIX, string.Empty).ToLower(new System.Globalization.CultureInfo("DE-DE"));
				value = SafeConvertValue(param, this.SysEinstellungen[sparam]);
			}
			else if (isParamWeb(param))
			{
				value = this.IsWebApp;
			}
			else if (isParamSysadmin(param))
			{
				value = this.isSysAdmin;
			}
			else
			{
				value = DBNull.Value;
				b = false;
			}
			return b;
		}

		protected object SafeConvertValue(SqlParameter param, object dataValue)
		{
			return Midetec.Core.Data.SqlClient.SqlParameterUtils.SafeConvertValue(param.SqlDbType, dataValue);
		}


		protected object SafeConvertValue(SqlDbType type, object dataValue)
		{
			return Midetec.Core.Data.SqlClient.SqlParameterUtils.SafeConvertValue(type, dataValue);
		}

		private int m_updateCount;
		private int m_updateIndex;

		/// <summary>
		/// prüft ob der Parameter ein Systemparameter ist
		/// </summary>
		/// <param name="param"></param>
		/// <returns></returns>
		protected bool IsSpecialParam(SqlParameter param)
		{
			// The return-value parameter is excluded so that positional arguments never shift onto
			// it.
			return (param.Direction == ParameterDirection.ReturnValue
			        || IsParamSprache(param)
			        || IsParamSpracheUI(param)
			        || IsParamUser(param)
			        || IsParamUserID(param)
			        || IsParamLoc(param)
			        || IsParamContext(param)
			        || isParamSetting(param)
			        || isParamWeb(param)
			        || isParamSysadmin(param)
			       );
		}
		protected bool IsParamUserID(SqlParameter param)
		{
			return (param.ParameterName == "@UserID");
		}

		protected bool IsParamSprache(SqlParameter param)
		{
			return (param.ParameterName == "@Sprache");
		}

		protected bool IsParamSpracheUI(SqlParameter param)
		{
			return (param.ParameterName == "@SpracheUI");
		}

		protected bool IsParamUser(SqlParameter param)
		{
			// @PK_User and @FK_User count as system parameters only while PK_User is set. With
			// PK_User null they fall through to positional arguments.
			return (this.PK_User != null &&
			        (param.ParameterName == "@PK_User" ||
			         param.ParameterName.ToLower() == "@fk_user"
			        )
			       );
		}
		protected bool IsParamLoc(SqlParameter param)
		{
			return param.ParameterName == "@Loc";
		}
		protected bool IsParamContext(SqlParameter param)
		{
			return param.ParameterName == "@PK_Context";
		}

		protected bool IsParamClient(SqlParameter param)
		{
			// Matched case-insensitively, unlike most other names here, which must match exactly.
			// @FK_Client is not listed in IsSpecialParam, but getSpecialParamValue catches it
			// first.
			return "@FK_Client".Equals(param.ParameterName, StringComparison.InvariantCultureIgnoreCase);
		}

		protected bool isParamWeb(SqlParameter param)
		{
			return "@isWeb".Equals(param.ParameterName, StringComparison.InvariantCultureIgnoreCase);
		}

        protected bool isParamSysadmin(SqlParameter param)
        {
            return "@isSysAdmin".Equals(param.ParameterName, StringComparison.InvariantCultureIgnoreCase);
        }

		protected bool isParamSetting(SqlParameter param)
		{
			return param.ParameterName.StartsWith(SETTING_PARAM_PREFIX);
		}
	}
}
