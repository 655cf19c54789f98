/*
 * Builds and edits per-person access rights to the methods of one controller. GetDaten(Guid) makes
 * sure ControllerMethod and ControllerMethodToPerson are in DsDaten. GetAccessTable turns them
 * into an AccessTable with one row per person and one boolean column per method. SetUserRights
 * changes or adds link rows in memory, and Update saves ControllerMethodToPerson.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Midetec.Core;
using Midetec.eCLib;
using Midetec.eCDal;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using DataAccessLayerBase;

namespace Midetec.eCLib.Controller
{
    /// <summary>
    /// RestServiceController
    /// </summary>
    public class RestServiceUserManagement : eCDataLib, IDataLib
    {

        #region Daten
        /// <summary>
        /// Merges the ModuleControllers data into DsDaten on every call, without a cache check.
        /// </summary>
        public void GetDaten()
        {
            IDataAccessObject dal = this.getDataAccessObject("ModuleControllers");
            DsDaten.Merge(dal.GetDaten());
        }
        /// <summary>
        /// Makes sure both tables that GetAccessTable and SetUserRights read are in DsDaten. Each
        /// is loaded only if it is missing, or if it has no rows for this controller and the
        /// controller is not the empty Guid.
        /// </summary>
        public void GetDaten(Guid pk_controller)
        {
            DataRow[] drs = null;
            DataTable dt = DsDaten.Tables["ControllerMethod"];
            if (dt != null)
                drs = dt.Select("FK_Controller = '" + pk_controller + "'");
            if (dt == null || (drs.Length == 0 && pk_controller != Guid.Empty))
            {
                IDataAccessObject dal = this.getDataAccessObject("ControllerMethod");
                // Method rows are requested with the empty-Guid key rather than the controller id;
                // GetAccessTable filters them by FK_Controller afterwards.
                DataTable dtCreditMemoLevel = dal.GetDaten(Guid.Empty.ToString());
                DsDaten.Merge(dtCreditMemoLevel);
            }

            DataRow[] df = null;
            DataTable dtx = DsDaten.Tables["ControllerMethodToPerson"];
            if (dtx != null)
                df = dtx.Select("FK_Controller = '" + pk_controller + "'");
            if (dtx == null || (df.Length == 0 && pk_controller != Guid.Empty))
            {
                IDataAccessObject dal = this.getDataAccessObject("ControllerMethodToPerson");
                DataTable dtCreditMemoLevel = dal.GetDaten(pk_controller.ToString());
                DsDaten.Merge(dtCreditMemoLevel);
            }
        }
        /// <summary>
        /// Builds the AccessTable for one controller and merges it into DsDaten. Example: methods
        /// Get and Post, and one link row for person P on Post with AllowAccess true. The result is
        /// one row for P with Get pre-filled with 0 and Post set to true.
        /// </summary>
        public void GetAccessTable (Guid pk_controller)
        {
            DataTable dt;
            // On the first call the new table is not yet in DsDaten; the Merge at the end adds it.
            if (!DsDaten.Tables.Contains("AccessTable"))
            {
                dt = new DataTable() { TableName = "AccessTable" };
                dt.Columns.Add("Name", typeof(string));
                dt.Columns.Add("FK_Person", typeof(Guid));
                dt.Columns.Add("FK_Controller", typeof(Guid));
            }
            else
            {
                DsDaten.Tables["AccessTable"].Clear();
                dt = DsDaten.Tables["AccessTable"];
            }

            GetDaten(pk_controller);
            // Drops any column named after a loaded method, so that columns from a previously
            // shown controller do not stay on the reused table.
            foreach (DataRow methodRow in DsDaten.Tables["ControllerMethod"].Rows)
            {
                if (dt.Columns.Contains(methodRow.Field<string>("MethodName")))
                    dt.Columns.Remove(methodRow.Field<string>("MethodName"));
            }

            foreach (DataRow methodRow in DsDaten.Tables["ControllerMethod"].Select($"FK_Controller = '{pk_controller}'"))
            {
                dt.Columns.Add(methodRow.Field<string>("MethodName"), typeof(Boolean));
            }

            // Each link row either creates the person's row or reuses it, then sets the cell of
            // its method; several links for the same person fill the same row.
            foreach (DataRow methodToPerson in DsDaten.Tables["ControllerMethodToPerson"].Select($"FK_Controller = '{pk_controller}'"))
            {
                Guid fk_person = methodToPerson.Field<Guid>("FK_Person");
                DataRow[] rows = dt.Select($"FK_Person = '{fk_person}'");

                if (rows.Length == 0)
                {

                    DataRow rowNew = dt.NewRow();
                    rowNew["Name"] = methodToPerson.Field<string>("Name");
                    rowNew["FK_Person"] = methodToPerson.Field<Guid>("FK_Person");
                    rowNew["FK_Controller"] = methodToPerson.Field<Guid>("FK_Controller");

                    // Every method column is pre-filled, so methods without a link row for this
                    // person still hold a value.
                    foreach (DataRow methodRow in DsDaten.Tables["ControllerMethod"].Select($"FK_Controller = '{pk_controller}'"))
                    {
                        rowNew[methodRow.Field<string>("MethodName")] = 0;
                    }
                    dt.Rows.Add(rowNew);
                }

                var fk_controllerMethod = methodToPerson.Field<Guid>("FK_ControllerMethod");
                // Indexing [0] needs the linked method to be present in the loaded
                // ControllerMethod rows.
                var row = DsDaten.Tables["ControllerMethod"].Select($"PK_ControllerMethod = '{fk_controllerMethod}'")[0];
                var mName = row.Field<string>("MethodName");
                dt.Select($"FK_Person = '{fk_person}'").First()[mName] = methodToPerson.Field<bool>("AllowAccess");


            }

            DsDaten.Merge(dt);
            // The filter keeps the view to this controller's rows in case the merge leaves rows of
            // others in the table.
            DsDaten.Tables["AccessTable"].DefaultView.RowFilter = $"FK_Controller = '{pk_controller}'";
        }

        /// <summary>
        /// Changes the access flag of one person for one method in memory, adding the link row if
        /// there is none. Nothing reaches the database until Update.
        /// </summary>
        public void SetUserRights(Guid fk_person, Guid fk_controller, string methodName, bool allow, string userName)
        {
            // The method is found by name within the controller; [0] needs GetDaten to have loaded
            // that method.
            Guid fk_controllerMethod = DsDaten.Tables["ControllerMethod"].Select($"MethodName = '{methodName}' and FK_Controller = '{fk_controller}'")[0].Field<Guid>("PK_ControllerMethod");
            DataRow[] foundRows = DsDaten.Tables["ControllerMethodToPerson"].Select($"FK_ControllerMethod = '{fk_controllerMethod}' and FK_Person = '{fk_person}'");
            if(foundRows.Length == 0)
            {
                DataRow rowNew = DsDaten.Tables["ControllerMethodToPerson"].NewRow();
                // New link rows get their key here from GuidEx.NewCombGuid.
                rowNew["PK_ControllerMethodToPerson"] = GuidEx.NewCombGuid();
                rowNew["FK_Controller"] = fk_controller;
                rowNew["FK_ControllerMethod"] = fk_controllerMethod;
                rowNew["FK_Person"] = fk_person;
                rowNew["Name"] = userName;
                rowNew["AllowAccess"] = allow;
                DsDaten.Tables["ControllerMethodToPerson"].Rows.Add(rowNew);
            }
            else
            {
                foundRows[0]["AllowAccess"] = allow;
            }
        }
        #endregion Daten
        #region IDataLib Members

        public void GetDaten(string[] param)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Update alle geänderten Werte im Dataset in der Datenbank ab
        /// </summary>
        public void Update()
        {
            // Writes every pending change in ControllerMethodToPerson, including rows added or
            // changed by SetUserRights.
            IDataAccessObject dal = this.getDataAccessObject("ControllerMethodToPerson", true);
            dal.Update(DsDaten.Tables["ControllerMethodToPerson"]);
        }

        #endregion

    }
}
