/*
 * Runs a staged XML import for one data service and logs its stages to a journal. The constructor
 * loads the import, journal and data-service rows and reads the service's configuration XML. From
 * it, it takes the check and import procedure names plus optional post-import, cleanup and
 * schema-location values. AddAndCheckXmlFile starts a session, parses and stores the file and
 * optionally validates it. CheckRows then runs the check procedure, and ImportRows imports each
 * checked row in its own transaction before running post-import, finish or stop, and cleanup.
 * GetJournalResult turns the journal into an overall Error, Warning or Success, so the calls must
 * follow this order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml;
using System.Xml.Schema;
using Midetec.Core;
using Midetec.Core.Data;
using Midetec.Core.Diagnostics;
using ValnoVio.eCInterfaces;
using Midetec.eCLib;
using IBusinessLayerBase;
using BusinessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib.XmlImport
{
	public class XmlUpload : eCDataLib, IDataLib
	{
		/// <summary>
		/// These values are stored as ints in the import and journal rows, and InsertJournalEntry
		/// looks them up by key in hilXmlImportStatus to get a display name.
		/// </summary>
		public enum XmlImportStatus
		{
			Started = 3128617,
			Uploaded = 3128618,
			StructureCheck = 3128619,
			DataTransformation = 3128620,
			DataVerification = 3128621,
			PrepareImport = 3128622,
			Import = 3128623,
			PostImport = 3128624,
			Cleanup = 3128625,
			Stopped = 3128626,
			Finished = 3129239
		}

		/// <summary>
		/// Stored in FK_XmlImportMessageType; GetJournalResult filters the journal on the Error and
		/// Warning values.
		/// </summary>
		public enum XmlImportMessageType
		{
			Info = 3128750,
			Warning = 3128751,
			Error = 3128752,
			Success = 3128753
		}

		public enum XmlImportType
		{
			Excel = 0,
			UsdaXmlImport = 1
		}
		public enum ServiceBrokerImportStep
		{
			Queue = 3136503,
			InProgress = 3136504,
			Finished = 3136505
		}

		private readonly Guid _fkDataService;
		private readonly string _dataTableXmlCheckRows;
		/// <summary>
		/// Also the name ImportRows uses to read the checked rows from Daten, so CheckRows must
		/// have added that table first.
		/// </summary>
		private readonly string _dataTableXmlImportRows;
		private readonly string _postImportProcedure;
		private readonly string _cleanupProcedure;
		private readonly string _schemaLocationUrl;
		private string _fileName;

		public const string DataTableImport = "XmlImport";
		public const string DataTableDataServices = "DataServices";
		public const string DataTableImportJournal = "XmlImportJournal";
		private static DataSet _dsMeta;

		public XmlDocument XmlDoc { get; set; }

		public XmlUpload(Guid pkDataService)
		{            
            _fkDataService = pkDataService;
			FillDaten(DataTableImport, Guid.NewGuid());
			FillDaten(DataTableImportJournal, Guid.NewGuid().ToString(), Guid.Empty.ToString(), Guid.Empty.ToString());
			// The data-service row loaded here supplies the Configuration XML read next.
			FillDaten(DataTableDataServices, pkDataService);

			//Konfig aus der eCert DB holen
			string configData = DsDaten.Tables[DataTableDataServices].FieldWithCheck<string>("Configuration");
			DataSet xmlDs = UploadExcel.UploadExcel.XmlZuDataSet(configData);

			//Prozedur für die Überprüfung holen
			_dataTableXmlCheckRows = xmlDs.Tables["Configuration"].FieldWithCheck<string>("ProcedureCheckRow");
			_dataTableXmlImportRows = xmlDs.Tables["Configuration"].FieldWithCheck<string>("ProcedureImportRow");

			// Property names are compared in lower case, unknown names are ignored, and a later
			// duplicate overwrites an earlier one. A missing entry leaves its field null, which
			// makes the callers skip that step.
			foreach (DataRow properyRow in xmlDs.Tables["TableProperties"].Rows)
			{
				
				string tableproperyName = properyRow.FieldI<string>("Property");
				if (tableproperyName.ToLower() == "postimportprocedure")
					_postImportProcedure = properyRow.FieldI<string>("Value");
				else if(tableproperyName.ToLower() == "cleanupprocedure")
					_cleanupProcedure = properyRow.FieldI<string>("Value");
				else if (tableproperyName.ToLower() == "xmlschemalocationurl")
					_schemaLocationUrl = properyRow.FieldI<string>("Value");
			}
		}
		protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

		/// <summary>
		/// Erzeugt die Metatable
		/// </summary>
		public override void GetMetaDaten()
		{
			// InsertJournalEntry later looks these tables up as "hilXmlImportStatus" and
			// "hilXmlImportMessageType" by primary key, so this must run before any journal entry
			// is written.
			DataSet dsMeta = DsMeta = new DataSet();

		    DataTable dtXmlImportMessageType = GetHilfsDaten("XmlImportMessageType", StDeletedRow.Show);
		    dsMeta.Tables.Add(dtXmlImportMessageType);


            DataTable dtXmlImportStatus = GetHilfsDaten("XmlImportStatus", StDeletedRow.Show);
            dsMeta.Tables.Add(dtXmlImportStatus);
		}

		/// <summary>
		/// Die Datatable XmlImport
		/// </summary>
		public DataTable DtXmlImport { get { return DsDaten.Tables[DataTableImport]; } }
		public DataTable DtXmlImportJournal { get { return DsDaten.Tables[DataTableImportJournal]; } }

		void IDataLib.GetDaten(string[] param)
		{
		}

		public XmlImportMessageType AddAndCheckXmlFile(Stream xmlDocStrem, string fileName)
		{
			// Must be set before Started, which copies it into the new import row.
			_fileName = fileName;
			//Import beginnen
			ExecuteStep(XmlImportStatus.Started);

			//Xml File aus dem Stream holen
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				// With no resolver, Load does not fetch external DTDs or entities.
				xmlDoc.XmlResolver = null;
				xmlDoc.Load(xmlDocStrem);
				xmlDocStrem.Flush();
				XmlDoc = xmlDoc;
			}
			catch (Exception ex)
			{

				// A parse failure is journaled under Started and returns Error at once, leaving
				// the import row at Started status.
				InsertJournalEntry(XmlImportStatus.Started, XmlImportMessageType.Error, ex);
				return XmlImportMessageType.Error;
			}
			ExecuteStep(XmlImportStatus.Uploaded);

			//Xml Vollständigkeit checken
			if (!string.IsNullOrEmpty(_schemaLocationUrl))
				ExecuteStep(XmlImportStatus.StructureCheck);

			
			// Schema errors are journaled rather than thrown, so they show up here as an Error
			// result.
			XmlImportMessageType result = GetJournalResult();			
			return result;
		}

		/// <summary>
		/// Steps without a branch here (DataTransformation, DataVerification, PrepareImport,
		/// Import) do nothing. Any exception is journaled as an Error under the given step and then
		/// rethrown.
		/// </summary>
		public void ExecuteStep(XmlImportStatus statusStep)
		{
			try
			{
				if (statusStep == XmlImportStatus.Started)
				{
					//Alte Rows löschen
					DtXmlImport.Rows.Clear();
					//Datatable Zeile anfügen
					DataRow dataRow = DtXmlImport.NewRow();
					// Clearing first makes Rows[0] and the FieldWithCheck properties refer to this
					// session's row only.
					dataRow.SetFieldI("PK_XmlImport", GuidEx.NewCombGuid());
					dataRow.SetFieldI("ImportSessionID", GuidEx.NewCombGuid());
					dataRow.SetFieldI("ConfigId", 0);
					dataRow.SetFieldI("FileName", _fileName); 
					dataRow.SetFieldI("XmlData", "");
					dataRow.SetFieldI("Status", (int)XmlImportStatus.Started);
					DtXmlImport.Rows.Add(dataRow);
					// Saved before the journal entry, because InsertJournalEntry reads PkXmlImport
					// and ImportSessionId from this row.
					Update();

					InsertJournalEntry(statusStep, XmlImportMessageType.Success);
				}
				else if (statusStep == XmlImportStatus.StructureCheck)
				{
					try
					{
						// A null target namespace takes the namespace from the schema. Validate
						// with no handler throws on the first validation error, which the catch
						// below journals.
						XmlDoc.Schemas.Add(null, _schemaLocationUrl);
						XmlDoc.Validate(null);
						InsertJournalEntry(statusStep, XmlImportMessageType.Success);
					}
					catch (XmlSchemaValidationException ex)   //schemas  
					{
						// Only validation errors stay here; other failures, such as an unreachable
						// schema, reach the outer catch and are rethrown.
						InsertJournalEntry(statusStep, XmlImportMessageType.Error, ex);
					}
				}
				else if (statusStep == XmlImportStatus.Uploaded)
				{
					// A document without a root element skips this step and writes no journal
					// entry.
					if (XmlDoc.DocumentElement != null)
					{
						DataRow dataRow = DtXmlImport.Rows[0];
						dataRow.SetFieldI("XmlData", XmlDoc.DocumentElement.OuterXml);
						dataRow.SetFieldI("Status", (int)XmlImportStatus.Uploaded);
						// Passing true selects the "XmlImport_WithFile" access object, so XmlData
						// is saved as well.
						Update(true);
						InsertJournalEntry(statusStep, XmlImportMessageType.Success);
					}
				}
				else if (statusStep == XmlImportStatus.PostImport)
				{
					IDataAccessObject objDal = getDataAccessObject(_postImportProcedure, true);
					try
					{
						BeginnTran();
						DataTable dtCheck = objDal.GetDaten(new[] { PkXmlImport.ToString() });
						addDsTable(dtCheck);
						CommitTran();
					}
					catch
					{
						RollBackTran();
						throw;
					}

					// Only for the "IFS" web project: each returned row recalculates the
					// calculation types of its checklist and adds its own Success entry.
					if (WebApplicationSettings.WebProject == "IFS")
					{

						foreach (DataRow dataRow in Daten.Tables[_postImportProcedure].Rows)
						{
							Guid fktabX = dataRow.FieldI<Guid>("FK_KonZertSammelauftrag");
							
							Guid fkKontrolle = dataRow.FieldI<Guid>("FK_Kontrolle");
							bool kontFertig = dataRow.FieldI<bool>("KontFertig");
							KonZertCheckliste check = new KonZertCheckliste(fktabX,
								ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.Raw,
								fkKontrolle, true);
							check.UpdateBerechnungsArten();
							InsertJournalEntry(statusStep, XmlImportMessageType.Success);
						}
					}

				}
				else if (statusStep == XmlImportStatus.Cleanup)
				{
					IDataAccessObject dAL = getDataAccessObject(_cleanupProcedure, true);
					
					try
					{
						BeginnTran();
						DataTable dtCheck = dAL.GetDaten(new[] { PkXmlImport.ToString() });
						addDsTable(dtCheck);
						CommitTran();
						InsertJournalEntry(statusStep, XmlImportMessageType.Info);
					}
					catch
					{
						RollBackTran();
						throw;
					}
				}
				else if (statusStep == XmlImportStatus.Stopped)
				{					
					InsertJournalEntry(XmlImportStatus.Stopped, XmlImportMessageType.Error);
					// The import row is reloaded by key before the status is set, so Rows[0] is
					// the stored row.
					FillDaten(DataTableImport, PkXmlImport);
					DtXmlImport.Rows[0].SetFieldI("Status", (int)XmlImportStatus.Stopped);
					Update();
				}
				else if (statusStep == XmlImportStatus.Finished)
				{
					// The result is computed before this entry is added, so the Finished entry
					// carries the journal's overall type so far.
					XmlImportMessageType messageType = GetJournalResult();
					InsertJournalEntry(XmlImportStatus.Finished, messageType);
					FillDaten(DataTableImport, PkXmlImport);
					DtXmlImport.Rows[0].SetFieldI("Status", (int)XmlImportStatus.Finished);
					Update();
				}
			}
			catch (Exception exception)
			{
				InsertJournalEntry(statusStep, XmlImportMessageType.Error, exception);
				throw;
			}


			
		}

		public Guid ImportSessionId
		{
			// FieldWithCheck on the import table, so this needs the row created by the Started
			// step.
			get { return DtXmlImport.FieldWithCheck<Guid>("ImportSessionID"); }
		}

		public Guid PkXmlImport
		{
			get { return DtXmlImport.FieldWithCheck<Guid>("PK_XmlImport"); }
		}
		
		public XmlImportMessageType CheckRows()
		{
			// The check procedure runs in its own transaction. A failure is journaled under
			// DataTransformation instead of thrown, and finally reloads the journal from storage
			// before it is evaluated.
			XmlImportMessageType result = XmlImportMessageType.Error;
			try
			{
				IDataAccessObject objDal = getDataAccessObject(_dataTableXmlCheckRows, true);
				try
				{
					BeginnTran();
					DataTable dtCheck = objDal.GetDaten(new[] { PkXmlImport.ToString() });
					addDsTable(dtCheck);
					CommitTran();
				}
				catch
				{
					RollBackTran();
					throw;
				}
			}
			catch (Exception exception)
			{

				InsertJournalEntry(XmlImportStatus.DataTransformation, XmlImportMessageType.Error, exception);
			}
			finally
			{

				FillJournal();
			}
			

			// Check if Errors occurred, if yes stop process
			result = GetJournalResult();
			if (result == XmlImportMessageType.Error)
			{
				ExecuteStep(XmlImportStatus.Stopped);
				// As in ImportRows, Cleanup runs only when a cleanup procedure is configured.
				if (!string.IsNullOrEmpty(_cleanupProcedure))
					ExecuteStep(XmlImportStatus.Cleanup);
			}

			return result;
		}
		/// <summary>
		/// Error outranks Warning, which outranks Success; Info and Success entries leave the
		/// result at Success. For example, a journal with one Warning and one Error gives Error,
		/// while one with only Info entries gives Success.
		/// </summary>
		public XmlImportMessageType GetJournalResult()
		{
			//Prüfen ob es Messsage Typen gibt
			XmlImportMessageType result = XmlImportMessageType.Success;
			DataRow[] drJournalError =
				Daten.Tables[DataTableImportJournal].Select(string.Format("FK_XmlImportMessageType={0}",
					(int)XmlImportMessageType.Error));
			DataRow[] drJournalWarning =
				Daten.Tables[DataTableImportJournal].Select(string.Format("FK_XmlImportMessageType={0}",
					(int)XmlImportMessageType.Warning));
			if (drJournalError.Any())
				result = XmlImportMessageType.Error;
			else if (drJournalWarning.Any())
				result = XmlImportMessageType.Warning;
			return result;
		}


		/// <summary>
		/// false reloads the journal for this import and session. true loads
		/// "XmlImportJournalWithHistory" into the same journal table name with an equality search.
		/// </summary>
		private void FillJournal(bool includeHistory = false)
		{
			if (!includeHistory)
			{
				FillDaten(DataTableImportJournal, Guid.Empty.ToString(), PkXmlImport.ToString(),             ImportSessionId.ToString());
			}
			else
			{
				FillDaten("XmlImportJournalWithHistory", new string[] { Guid.Empty.ToString(), PkXmlImport.ToString(), ImportSessionId.ToString() }, SearchMethod.Equal, DataTableImportJournal);
			}
		}

		/// <summary>
		/// Each checked row is sent to the import procedure as a one-row table holding PK_Import
		/// and the data service key, in its own transaction. A failed row rolls back alone, is
		/// journaled as an Error, and the loop goes on.
		/// </summary>
		public XmlImportMessageType ImportRows()
		{
			XmlImportMessageType result = XmlImportMessageType.Error;
			foreach (DataRow dataRow in Daten.Tables[_dataTableXmlCheckRows].Rows)
			{
				// Zeilen einzeln importieren, jeweils eigene Transaktion
				Guid pk = dataRow.FieldI<Guid>("PK_Import");
				string referenceNumber = dataRow.FieldI<string>("ReferenceNumber");
				bool processed = dataRow.FieldI<bool>("Processed");
				bool success = dataRow.FieldI<bool>("Success");


				BeginnTran();
				try
				{
					IDataAccessObject objDal = getDataAccessObject(_dataTableXmlImportRows, true);

					DataTable dtUpd = new DataTable();
					dtUpd.Columns.Add("PK_Import", typeof(Guid));
					dtUpd.Columns.Add("FK_DataService", typeof(Guid));

					DataRow row = dtUpd.NewRow();
					row.SetFieldI("PK_Import", pk);
					row.SetFieldI("FK_DataService", _fkDataService);
					dtUpd.Rows.Add(row);
					// AcceptChanges clears the Added state before SetMod is applied to the table
					// passed to Update.
					dtUpd.AcceptChanges();
					SetMod(dtUpd);
					objDal.Update(dtUpd);
					CommitTran();
					// Success and Processed are set only on the in-memory check rows.
					dataRow.SetField("Success", true);
				}
				catch (Exception exception)
				{
					RollBackTran();
					dataRow.SetField("Success", false);
					InsertJournalEntry(XmlImportStatus.Import, XmlImportMessageType.Error, exception);
				}
				finally
				{
					dataRow.SetField("Processed", true);
				}
			}
			// Refill the Journal
			FillJournal();

			if (!string.IsNullOrEmpty(_postImportProcedure))
			{
				try
				{
					ExecuteStep(XmlImportStatus.PostImport);
				}
				catch (Exception)
				{
					// ExecuteStep has already written the Error journal entry, which stops the import below.
				}
			}
			// Check if Errors occurred, if yes stop process
			result = GetJournalResult();
			// One failed row's Error entry leads to Stopped, and a clean journal leads to
			// Finished. The returned value is the one computed just above, before those entries
			// are written.
			if (result == XmlImportMessageType.Error)
			{
				ExecuteStep(XmlImportStatus.Stopped);
			}
			else
			{			
				ExecuteStep(XmlImportStatus.Finished);
			}
			// Cleanup runs after either outcome when a cleanup procedure is configured.
			if (!string.IsNullOrEmpty(_cleanupProcedure))
				ExecuteStep(XmlImportStatus.Cleanup);
			// The final reload includes history, replacing the session-only journal rows.
			FillJournal(true);
			return result;
		}

		/// <summary>
		/// Builds one journal row and adds display names from the metadata lookups when the keys
		/// exist. It then saves the whole journal table in its own transaction, rethrowing after a
		/// rollback.
		/// </summary>
		private void InsertJournalEntry(XmlImportStatus status, XmlImportMessageType type, Exception ex = null)
		{
			DataRow dataRow = DtXmlImportJournal.NewRow();
			dataRow.SetFieldI("PK_XmlImportJournal", GuidEx.NewCombGuid());
			dataRow.SetFieldI("FK_XmlImport", PkXmlImport);
			dataRow.SetFieldI("ImportSessionID", ImportSessionId);
			dataRow.SetFieldI("Status", (int) status);
			if (DsMeta.Tables["hilXmlImportStatus"].Rows.Find((int) status) != null)
				dataRow.SetFieldI("StatusName", DsMeta.Tables["hilXmlImportStatus"].Rows.Find((int)status).FieldI<string>("Bezeichnung"));
					
			dataRow.SetFieldI("FK_XmlImportMessageType", (int) type);
			if (DsMeta.Tables["hilXmlImportMessageType"].Rows.Find((int)type) != null)
				dataRow.SetFieldI("MessageTypeName", DsMeta.Tables["hilXmlImportMessageType"].Rows.Find((int)type).FieldI<string>("Bezeichnung"));

			if (ex != null)
			{
				// A passed exception forces the type to Error, whatever type the caller gave.
				dataRow.SetFieldI("FK_XmlImportMessageType", (int)XmlImportMessageType.Error);
				dataRow.SetFieldI("StatusText", ex.Message);
				StringWriter stringWriter = new StringWriter();
				// Going through XmlWriter escapes the exception text, so ErrorDetail stays
				// well-formed XML.
				using (XmlWriter writer = XmlWriter.Create(stringWriter))
				{
					writer.WriteStartElement("error");
					writer.WriteElementString("message", ex.ToString());
					writer.WriteEndElement();
				}
				dataRow.SetFieldI("ErrorDetail", stringWriter.ToString());
			}

			DtXmlImportJournal.Rows.Add(dataRow);

			//Journaleintrag speichern
			IDataAccessObject objDal = getDataAccessObject(DataTableImportJournal, true);
			try
			{
				BeginnTran();
				objDal.Update(DtXmlImportJournal);
				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}

		}

		public void Update()
		{
			Update(false);
		}

		public void Update(bool updateFile)
		{
			// Only the Uploaded step passes true; every other save uses the plain "XmlImport"
			// access object.
			string dalName = updateFile ? "XmlImport_WithFile" : XmlUpload.DataTableImport;
			IDataAccessObject objDal = getDataAccessObject(dalName, true);
			try
			{
				BeginnTran();
				objDal.Update(DtXmlImport);
				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}
		}

	}
}
