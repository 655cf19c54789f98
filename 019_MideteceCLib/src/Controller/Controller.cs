/*
 * Compares the controller types found by reflection in RestService.dll with the controller and
 * controller-method tables in the database, and writes the approved differences back. The GUID id
 * of each controller and method is read from the Roles named argument of its
 * System.Web.Http.AuthorizeAttribute. The order of calls matters: GetDaten creates the
 * ControllerSync and ControllerMethodSync tables. GetControllerSyncData or
 * GetControllerMethodSyncData then fills the listOfControllers or listOfControllerMethods field
 * and adds one status row per finding. After rows are flagged Sync = true,
 * SyncControllerToDatabase or SyncControllerMethodToDatabase applies them to that same field and
 * saves it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Reflection;
 
using Midetec.eCLib;
using Midetec.eCDal;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using DataAccessLayerBase;
using System.Linq.Expressions;

namespace Midetec.eCLib.Controller
{
	/// <summary>
	/// Data layer for controllers and controller methods; everything it loads is merged into the
	/// inherited DsDaten DataSet.
	/// </summary>
	public class Controller : eCDataLib, IDataLib
	{
		/// <summary>
		/// Controller rows loaded with the empty-Guid key by GetControllerSyncData; it stays null
		/// until then, and SyncControllerToDatabase edits and saves this same table.
		/// </summary>
		private DataTable listOfControllers;
		/// <summary>
		/// Method rows loaded by GetControllerMethodSyncData and later edited and saved by
		/// SyncControllerMethodToDatabase, so that call must come first.
		/// </summary>
		private DataTable listOfControllerMethods;

		#region Daten
		/// <summary>
		/// Loads the controllers of one module into DsDaten unless they are already there, narrows
		/// the default view to that module, and creates the two sync tables on the first call.
		/// </summary>
		public void GetDaten(string fk_module)
		{
			DataRow[] drs = null;
			DataTable dt = DsDaten.Tables["Controller"];
			if (dt != null)
				drs = dt.Select("FK_Module = '" + fk_module + "'");
			// Reloads only when the table is missing, or when the module has no rows yet and is
			// not the empty Guid. An empty-Guid module whose table already exists is therefore
			// never reloaded.
			if (dt == null || (drs.Length == 0 && fk_module != Guid.Empty.ToString()))
			{
				IDataAccessObject dal = this.getDataAccessObject("Controller");
				DataTable dtControllerTable = dal.GetDaten(fk_module);
				DsDaten.Merge(dtControllerTable);
			}

			// The filter affects only DefaultView (what bound controls see). The rows of other
			// modules stay in the table and go to Update as well.
			DsDaten.Tables["Controller"].DefaultView.RowFilter = string.Format("FK_Module = '{0}'", fk_module);

			if (!DsDaten.Tables.Contains("ControllerSync"))
			{
				var controllerSyncTable = new DataTable() { TableName = "ControllerSync" };
				controllerSyncTable.Columns.Add("Sync", typeof(bool));
				// CanSync holds the SyncOperation (Insert, Update, Synced or Error) chosen by the
				// check methods; the Sync methods act only on Insert and Update.
				controllerSyncTable.Columns.Add("CanSync", typeof(SyncOperation));
				controllerSyncTable.Columns.Add("ControllerName", typeof(string));
				controllerSyncTable.Columns.Add("FK_Controller", typeof(Guid));
				controllerSyncTable.Columns.Add("SyncResult", typeof(string));
				DsDaten.Tables.Add(controllerSyncTable);
			}

			if (!DsDaten.Tables.Contains("ControllerMethodSync"))
			{
				var controllerMethodSyncTable = new DataTable() { TableName = "ControllerMethodSync" };
				controllerMethodSyncTable.Columns.Add("Sync", typeof(bool));
				controllerMethodSyncTable.Columns.Add("CanSync", typeof(SyncOperation));
				controllerMethodSyncTable.Columns.Add("ControllerName", typeof(string));
				controllerMethodSyncTable.Columns.Add("MethodName", typeof(string));
				controllerMethodSyncTable.Columns.Add("FK_Controller", typeof(Guid));
				controllerMethodSyncTable.Columns.Add("FK_ControllerMethod", typeof(Guid));
				controllerMethodSyncTable.Columns.Add("SyncResult", typeof(string));
				DsDaten.Tables.Add(controllerMethodSyncTable);
			}

		}

		/// <summary>
		/// Same cache-or-load pattern as GetDaten(string), for the method-to-module assignments of
		/// one module.
		/// </summary>
		public void GetDatenControllerMethod(string fk_module)
		{
			DataRow[] drs = null;
			DataTable dt = DsDaten.Tables["ControllerMethodToModule"];
			if (dt != null)
				drs = dt.Select("FK_Module = '" + fk_module + "'");
			if (dt == null || (drs.Length == 0 && fk_module != Guid.Empty.ToString()))
			{
				IDataAccessObject dal = this.getDataAccessObject("ControllerMethodToModule");
				DataTable dtControllerTable = dal.GetDaten(fk_module);
				DsDaten.Merge(dtControllerTable);
			}

			DsDaten.Tables["ControllerMethodToModule"].DefaultView.RowFilter = string.Format("FK_Module = '{0}'", fk_module);

		}

		/// <summary>
		/// Saves every pending change in ControllerMethodToModule, not only the rows visible
		/// through the module filter.
		/// </summary>
		public void UpdateControllerMethod()
		{

			IDataAccessObject dalControllerMethodToModule = this.getDataAccessObject("ControllerMethodToModule", true);

			dalControllerMethodToModule.Update(DsDaten.Tables["ControllerMethodToModule"]);

		}
		public void GetDaten(string[] param)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Update alle geänderten Werte im Dataset in der Datenbank ab
		/// </summary>
		public void Update()
		{
			// The table saved here is the Controller table filled by GetDaten, written through the
			// ControllerToModule data access object.
			IDataAccessObject dal = this.getDataAccessObject("ControllerToModule", true);
			dal.Update(DsDaten.Tables["Controller"]);
		}

		/// <summary>
		/// Applies each ControllerSync row flagged Sync = true to listOfControllers and then saves
		/// that table. GetControllerSyncData must have run first, or the field is null.
		/// </summary>
		public void SyncControllerToDatabase()
		{
			DataRow[] rowsToSync = DsDaten.Tables["ControllerSync"].Select("Sync = true");

			foreach (var rowToSync in rowsToSync)
			{
				DataRow row;
				// Rows marked Synced or Error fall through the switch, so flagging them has no
				// effect.
				switch (rowToSync.Field<SyncOperation>("CanSync"))
				{
					case SyncOperation.Insert:
						row = this.listOfControllers.NewRow();
						row["PK_Controller"] = rowToSync.Field<Guid>("FK_Controller");
						row["ControllerName"] = rowToSync.Field<string>("ControllerName");
						this.listOfControllers.Rows.Add(row);
						break;
					case SyncOperation.Update:
						// First() throws if the id is missing. CheckForController chooses Update
						// only after finding exactly one row with that id.
						row = this.listOfControllers.Select($"PK_Controller = '{rowToSync.Field<Guid>("FK_Controller")}'").First();
						row["ControllerName"] = rowToSync.Field<string>("ControllerName");
						break;
				}

			}
			// The table is saved even when no row was flagged, which writes whatever changes it
			// already holds.
			IDataAccessObject dal = this.getDataAccessObject("Controller", true);

			dal.Update(this.listOfControllers);

			
		}


		/// <summary>
		/// Counterpart of SyncControllerToDatabase for methods; it needs listOfControllerMethods
		/// from GetControllerMethodSyncData.
		/// </summary>
		public void SyncControllerMethodToDatabase()
		{
			DataRow[] rowsToSync = DsDaten.Tables["ControllerMethodSync"].Select("Sync = true");

			foreach (var rowToSync in rowsToSync)
			{
				DataRow row;
				
					switch (rowToSync.Field<SyncOperation>("CanSync"))
					{
						case SyncOperation.Insert:
							row = this.listOfControllerMethods.NewRow();
							row["PK_ControllerMethod"] = rowToSync.Field<Guid>("FK_ControllerMethod");
							row["FK_Controller"] = rowToSync.Field<Guid>("FK_Controller");
							row["MethodName"] = rowToSync.Field<string>("MethodName");
							this.listOfControllerMethods.Rows.Add(row);
							break;
						case SyncOperation.Update:
							// The lookup uses only the method id. That row was matched to the same
							// controller id when the Update status was chosen.
							row = this.listOfControllerMethods.Select($"PK_ControllerMethod = '{rowToSync.Field<Guid>("FK_ControllerMethod")}'").First();
							row["MethodName"] = rowToSync.Field<string>("MethodName");
							break;
					}

				
			}

			IDataAccessObject dal = this.getDataAccessObject("ControllerMethod", true);

			dal.Update(this.listOfControllerMethods);

		}

		/// <summary>
		/// Rebuilds ControllerSync: for every controller type, one row per AuthorizeAttribute,
		/// holding either an error or the result of comparing it with the database.
		/// </summary>
		public void GetControllerSyncData()
		{
			// Needs the table created by GetDaten; old results are dropped so that each run starts
			// fresh.
			DsDaten.Tables["ControllerSync"].Clear();

			var typelist = GetTypesFromAssembly();

			IDataAccessObject dalListOfControllers = this.getDataAccessObject("Controller");

			// Loaded with the empty-Guid key; CheckForController matches against these rows and
			// SyncControllerToDatabase later edits them.
			this.listOfControllers = dalListOfControllers.GetDaten(Guid.Empty.ToString());

			foreach (var t in typelist)
			{
				// Types without this attribute get a single error row and are not checked against
				// the database.
				var attributes = t.CustomAttributes.Where(a => a.AttributeType == typeof(System.Web.Http.AuthorizeAttribute)).ToList();
				if (attributes.Count == 0)
				{
					DataRow row = DsDaten.Tables["ControllerSync"].NewRow();
					row["Sync"] = false;
					row["ControllerName"] = t.Name;
					row["FK_Controller"] = Guid.Empty;
					row["SyncResult"] = string.Format("ERROR: Controller '{0}' has no ID and no AuthorizeAttribute defined", t.Name);
					row["CanSync"] = SyncOperation.Error;
					DsDaten.Tables["ControllerSync"].Rows.Add(row);

					continue;
				}

				foreach (var attribute in attributes)
				{
					// FirstOrDefault on this struct sequence yields a default argument whose
					// TypedValue.Value is null, so a missing Roles argument goes to the error
					// branch below.
					var idArguments = attribute.NamedArguments.Where(arg => arg.MemberName == "Roles").FirstOrDefault();
					SyncOperation status;
					if (idArguments.TypedValue.Value == null)
					{
						DataRow row = DsDaten.Tables["ControllerSync"].NewRow();
						row["Sync"] = false;
						row["ControllerName"] = t.Name;
						row["FK_Controller"] = Guid.Empty;
						row["SyncResult"] = string.Format("ERROR: Controller '{0}' has no ID defined in the AuthorizeAtributte", t.Name);
						row["CanSync"] = SyncOperation.Error;
						DsDaten.Tables["ControllerSync"].Rows.Add(row);
						continue;
					}
					else
					{
						status = SyncOperation.Synced;
						var id = idArguments.TypedValue.Value;
						DataRow row = DsDaten.Tables["ControllerSync"].NewRow();
						row["Sync"] = false;
						row["ControllerName"] = t.Name;
						// A Roles value that is not a Guid is recorded as an error row.
						Guid controllerGuid;
						if (!Guid.TryParse(id.ToString(), out controllerGuid))
						{
							row["FK_Controller"] = Guid.Empty;
							row["SyncResult"] = string.Format("ERROR: Controller '{0}' has no valid ID defined in the AuthorizeAtributte", t.Name);
							row["CanSync"] = SyncOperation.Error;
							DsDaten.Tables["ControllerSync"].Rows.Add(row);
							continue;
						}
						row["FK_Controller"] = controllerGuid;
						// CheckForController returns the message for SyncResult and sets status
						// through the out parameter, which then becomes CanSync.
						row["SyncResult"] = this.CheckForController(controllerGuid, t.Name, this.listOfControllers, out status);
						row["CanSync"] = status;
						DsDaten.Tables["ControllerSync"].Rows.Add(row);
					}
				}
			}
		}

		/// <summary>
		/// Loads RestService.dll and returns every type whose name contains "Controller", including
		/// helper types with that word in their name.
		/// </summary>
		private List<Type> GetTypesFromAssembly()
		{
			// A relative path for LoadFrom is resolved against the process's current directory,
			// not against this library's location.
			var assembly = System.Reflection.Assembly.LoadFrom("RestService.dll");
			Type[] assemblyTypes;
			try
			{
				assemblyTypes = assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				// When some types cannot be loaded, the exception still carries the loadable ones,
				// and the failed entries are null, so the scan goes on with what loaded.
				assemblyTypes = e.Types.Where(t => t != null).ToArray();
			}

			var typelist = assemblyTypes.Where(c => c.Name.Contains("Controller")).ToList();
			return typelist;
		}

		/// <summary>
		/// Decides what syncing a controller would do. If exactly one row has the id, the names
		/// decide: equal gives Synced, different gives Update. If no row has the id, the name
		/// decides: none gives Insert, one gives Error ("ID has changed"), several give Error.
		/// Several rows with the id also give Error.
		/// </summary>
		private string CheckForController(Guid fk_Controller, string controllerName, DataTable listOfControllers, out SyncOperation canSync)
		{
			DataRow[] foundRows = listOfControllers.Select($"PK_Controller = '{fk_Controller}'");
			canSync = SyncOperation.Synced;
			// Example: a type OrderController whose Roles holds a new GUID, while a row named
			// OrderController exists with another id. The id lookup finds 0 rows and the name
			// lookup finds 1, so the result is Error, not Insert.
			if (foundRows.Length == 0)
			{
				foundRows = listOfControllers.Select($"ControllerName = '{controllerName}'");
				if (foundRows.Length == 0)
				{
					canSync = SyncOperation.Insert;
					return "New controller found";
				}
				else if (foundRows.Length > 1)
				{
					canSync = SyncOperation.Error;
					return string.Format("ERROR: Multiple Controller found in database with Name '{0}'", controllerName);
				}
				else
				{
					canSync = SyncOperation.Error;
					return string.Format("Controller '{0}' found in database, ID has changed", controllerName);
				}
			}
			else if (foundRows.Length > 1)
			{
				canSync = SyncOperation.Error;
				return string.Format("ERROR: Multiple Controller found  in database with ID '{0}'", fk_Controller);
			}
			else
			{
				// Name comparison is ordinal and case-sensitive, so a change only in letter case
				// also yields Update.
				string name = foundRows[0].Field<string>("ControllerName");
				if (!name.Equals(controllerName))
				{
					canSync = SyncOperation.Update;
					return string.Format("Controller with ID has a new name '{0}' - Name in database '{1}'", controllerName, name);
				}
				return "OK: Controller ID and Name match Database entry";
			}

		}

		/// <summary>
		/// Rebuilds ControllerMethodSync from the public methods of each controller that has a
		/// valid controller GUID. Controllers without one are skipped here, since the controller
		/// pass already reports them.
		/// </summary>
		public void GetControllerMethodSyncData()
		{
			DsDaten.Tables["ControllerMethodSync"].Clear();

			var typelist = GetTypesFromAssembly();

			IDataAccessObject dalListOfControllerMethods = this.getDataAccessObject("ControllerMethod");

			// Loaded with the empty-Guid key and later edited by SyncControllerMethodToDatabase.
			this.listOfControllerMethods = dalListOfControllerMethods.GetDaten(Guid.Empty.ToString());

			foreach (var t in typelist)
			{
				var attributes = t.CustomAttributes.Where(a => a.AttributeType == typeof(System.Web.Http.AuthorizeAttribute)).ToList();
				if (attributes.Count == 0)
				{
					continue;
				}

				foreach (var attribute in attributes)
				{
					var id = attribute.NamedArguments.Where(arg => arg.MemberName == "Roles").FirstOrDefault();
					if (id.TypedValue.Value == null)
					{
						continue;
					}
					else
					{

						var controllerId = id.TypedValue.Value;
						Guid controllerGuid;
						if (!Guid.TryParse(controllerId.ToString(), out controllerGuid))
							continue;

						// GetMethods returns public instance and static methods, inherited ones
						// included, so only the AuthorizeAttribute check below narrows the list.
						var methods = t.GetMethods().ToList();
						foreach (System.Reflection.MethodInfo method in methods)
						{
							// A method without AuthorizeAttribute produces no row at all. One with
							// several such attributes produces one row per attribute.
							var methodExists = method.CustomAttributes.Where(a => a.AttributeType == typeof(System.Web.Http.AuthorizeAttribute)).ToList();
							foreach (var existingMetod in methodExists)
							{
								var methodId = existingMetod.NamedArguments.Where(arg => arg.MemberName == "Roles").FirstOrDefault();


								if (methodId.TypedValue.Value == null)
								{
									DataRow row = DsDaten.Tables["ControllerMethodSync"].NewRow();
									row["Sync"] = false;
									row["ControllerName"] = t.Name;
									row["MethodName"] = method.Name;
									row["FK_ControllerMethod"] = Guid.Empty;
									row["FK_Controller"] = Guid.Empty;
									row["SyncResult"] = string.Format("ERROR: Method '{0}' has no ID defined in the AuthorizeAtributte", method.Name);
									row["CanSync"] = SyncOperation.Error;
									DsDaten.Tables["ControllerMethodSync"].Rows.Add(row);
									continue;

								}
								else
								{
									var status = SyncOperation.Synced;

									var idTest = methodId.TypedValue.Value;
									var row = DsDaten.Tables["ControllerMethodSync"].NewRow();
									row["Sync"] = false;
									row["ControllerName"] = t.Name;
									row["MethodName"] = method.Name;
									Guid methodGuid;
									if (!Guid.TryParse(idTest.ToString(), out methodGuid))
									{
										row["FK_ControllerMethod"] = Guid.Empty;
										row["FK_Controller"] = Guid.Empty;
										row["SyncResult"] = string.Format("ERROR: Method '{0}' has no valid ID defined in the AuthorizeAtributte", method.Name);
										row["CanSync"] = SyncOperation.Error;
										DsDaten.Tables["ControllerMethodSync"].Rows.Add(row);
										continue;
									}
									row["FK_ControllerMethod"] = methodGuid;
									row["FK_Controller"] = controllerGuid;
									// The method is checked under the id of its declaring
									// controller, so the same method GUID under another controller
									// is treated as not found by id.
									row["SyncResult"] = this.CheckForControllerMethod(controllerGuid, methodGuid, t.Name, method.Name, this.listOfControllerMethods, out status);
									row["CanSync"] = status;
									DsDaten.Tables["ControllerMethodSync"].Rows.Add(row);

								}
							}


						}
					}
				}
			}
		}

		/// <summary>
		/// Same decision table as CheckForController, with every lookup also restricted to the
		/// given controller id.
		/// </summary>
		private string CheckForControllerMethod(Guid fk_Controller, Guid fk_ControllerMethod, string controllerName, string controllerMethodName, DataTable listOfMethods, out SyncOperation canSync)
		{
			
			canSync = SyncOperation.Synced;
			// Example: for method id M and controller id C, this matches only rows with
			// PK_ControllerMethod = M and FK_Controller = C.
			DataRow[] foundRows = listOfMethods.Select($"PK_ControllerMethod = '{fk_ControllerMethod}' and FK_Controller = '{fk_Controller}'");
			if (foundRows.Length == 0)
			{
				foundRows = listOfMethods.Select($"MethodName = '{controllerMethodName}' and FK_Controller = '{fk_Controller}'");
				if (foundRows.Length == 0)
				{
					canSync = SyncOperation.Insert;
					return "New controller method found";
				}
				else if (foundRows.Length > 1)
				{
					canSync = SyncOperation.Error;
					return string.Format("ERROR: Multiple Controller Methods for the same controller found in database with Name '{0}'", controllerMethodName);
				}
				else
				{
					canSync = SyncOperation.Error;
					return string.Format("Controller Method '{0}' for controller '{1}' found in database, ID has changed", controllerMethodName, controllerName);
				}
			}
			else if (foundRows.Length > 1)
			{
				canSync = SyncOperation.Error;
				return string.Format("ERROR: Multiple Controller methods found in database with ID '{0}'", fk_ControllerMethod);
			}
			else
			{
				// When the single matching row has the same name, no status is set here, so
				// canSync stays Synced and control reaches the OK message below.
				string name = foundRows[0].Field<string>("MethodName");
				if (!name.Equals(controllerMethodName))
				{
					canSync = SyncOperation.Update;
					return string.Format("Controller method with ID has a new name '{0}' - Name in database '{1}'", controllerMethodName, name);
				}

			}
			// Reached only from the single-match branch when the names are equal; every other
			// branch has already returned.
			return "OK: Controller method ID and Name match Database entry";
		}

		#endregion Daten


	}
}
