/*
 * Base class for collectors that turn a root object of type T into a BugDataCollection for a bug
 * report. Subclasses implement GetBugData and can call AddSystemData to add shared runtime
 * details. These are grids of recent SQL calls and log entries, the configured version number and,
 * only when a ticket exists, database, user and role data.
 */
using System;
using System.Data;
using System.Linq;
using Midetec.Core.Diagnostics;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.Allgemein
{
    public abstract class BugDataCollectorBase<T>
    {
        public abstract BugDataCollection GetBugData(T root);

        protected void AddSystemData(BugDataCollection collection)
        {
            //Grids
            var sqlItem = collection.AddGrid("Sql queries", RuntimeTracing.GetDbCalls().Where(c => !c.SqlCall.ToLower().Contains("base_security@sel")).OrderByDescending(c => c.TimeStamp).Take(50), new[] { "Log" }, l => new object[]
                {
                    l.SqlCall
                });
            // Also keeps only the 50 newest log entries.
            var logItem = collection.AddGrid("Logs", RuntimeTracing.GetLogs().OrderByDescending(c => c.TimeStamp).Take(50), new[] { "Text" }, l => new object[]
                {
                    l.Text
                });

            //Simple list items
            collection.Add("Midetec.CustomerVersion", System.Configuration.ConfigurationManager.AppSettings["VersionsNummer"]);

            // Without a ticket every entry below is skipped, because each one reads Ticket or its
            // user.
            if (BusinessLayerBase.BusinessBaseObject.Ticket != null)
            {
                // Only the database name (InitialCatalog) is taken from the connection string.
                collection.Add("Midetec.DatabaseIntern", new System.Data.SqlClient.SqlConnectionStringBuilder(IDataAccessLayerBase.DBConnectionInfo.ConnectionString).InitialCatalog);
                collection.Add("Midetec.Login", BusinessLayerBase.BusinessBaseObject.Ticket.User.UserName);
                collection.Add("Midetec.MultiClient", Midetec.eCLib.User.Client);
                collection.Add("Midetec.Product", Midetec.eCLib.User.ProduktAct);
                collection.Add("KonzertSaison", BusinessLayerBase.BusinessBaseObject.Ticket.User.AktuelleKonzertSaison);
                collection.Add("IsSystemAdmin", BusinessLayerBase.BusinessBaseObject.Ticket.User.IsSystemAdmin.ToString());
                collection.Add("Sprache", BusinessLayerBase.BusinessBaseObject.Ticket.User.Sprache);
                collection.Add("TicketID", BusinessLayerBase.BusinessBaseObject.Ticket.TicketID);

                var rollen = BusinessLayerBase.BusinessBaseObject.Ticket.User.Rollen;

                if (rollen != null)
                {
                    // The empty filter selects every role row, sorted by DatenRolle and then
                    // DokumentRolle, both descending. The PK_Rolle column is filled from FK_Rolle,
                    // and values are turned into strings.
                    collection.AddGrid("Rollen", rollen.Select("", "DatenRolle DESC, DokumentRolle DESC"), new[] { "PK_Rolle", "Rolle", "DokRolle", "DatenRolle" }, r => new object[]
                        {
                        r["FK_Rolle"].ToString(), r["Rolle"].ToString(),r["DokumentRolle"].ToString(),r["DatenRolle"].ToString()
                        });
                }
            }
        }
    }
}
