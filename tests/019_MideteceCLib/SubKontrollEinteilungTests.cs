/*
 * Runs the quick create and quick edit jobs and single KontrollEinteilung steps with no reachable
 * database. Each job is expected to throw SqlException, and the test compares the stored-procedure
 * calls that RuntimeTracing recorded while that job ran. Login sets static state that all tests
 * share: design mode off, the connection, a ticket, and the business objects registered with
 * MetadatenBroker. Calls counts the trace first, enables tracing only around the job, and returns
 * only the calls that are new.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using IDataAccessLayerBase;
using Midetec.Core.Diagnostics;
using Midetec.eCLib;
using Midetec.eCLib.InspectionBodyPortal;
using Midetec.eCLib.KontrollEinteilung;
using Xunit;

namespace Tests.ECLibSub
{
    /// <summary>
    /// Quick create and quick edit of inspection orders (inspection-body portal) through the
    /// assignment object KontrollEinteilung. No SQL Server runs here (tests/App.config points at
    /// 127.0.0.1), so each step ends at its first call, which the run-time trace keeps.
    /// </summary>
    public class SubKontrollEinteilungTests
    {
        /// <summary>Logs in; the objects' lookups count as loaded (the broker's own flag).</summary>
        static void Login(params Type[] bos)
        {
            // Registration is skipped when the broker's table already holds the type's full name,
            // so tests that log in with the same type do not add it twice.
            ApplicationSettings.IsDesignMode = false;
            DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection);
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            foreach (Type bo in bos)
                if (!MetadatenBroker._ht.ContainsKey(bo.FullName))
                    MetadatenBroker.AddMetadaten(bo.FullName);
        }

        static string[] Calls(Action job, out SqlException failure)
        {
            // The trace is static and keeps calls from earlier tests, so the count taken here is
            // later skipped.
            int before = RuntimeTracing.GetDbCalls().Count();
            RuntimeTracing.IsEnabled = true;
            try
            {
                failure = Assert.Throws<SqlException>(job);
            }
            finally
            {
                // Tracing is switched off even when Assert.Throws fails because no SqlException or
                // a different exception was thrown.
                RuntimeTracing.IsEnabled = false;
            }
            return RuntimeTracing.GetDbCalls().Skip(before).Select(c => c.SqlCall).ToArray();
        }

        static string[] Calls(Action job)
        {
            SqlException failure;
            return Calls(job, out failure);
        }

        [Fact]
        public void Quick_create_builds_its_assignment_object_without_loading_and_starts_with_the_persons()
        {
            Login(typeof(InspectionOrderQuickCreate), typeof(KontrollEinteilung));
            // The constructor itself reaches the database. Because the first call fails, the
            // person select is the only call traced.
            Assert.Equal(new[] { "exec eCert_InspectionOrderQuickCreatePerson@Sel" },
                Calls(() => new InspectionOrderQuickCreate(new List<Guid> { Guid.NewGuid() })));
        }

        [Fact]
        public void Quick_edit_builds_with_its_assignment_objects_and_loads_the_orders()
        {
            Login(typeof(InspectionOrderQuickEdit), typeof(KontrollEinteilungAuftragsdaten), typeof(KontrollEinteilung));
            // Construction runs outside Calls and must not throw. Only GetData is expected to hit
            // the database, with the order select.
            var edit = new InspectionOrderQuickEdit(new List<Guid> { Guid.NewGuid() });
            Assert.Equal(new[] { "exec eCert_InspectionOrderQuickEdit@Sel" }, Calls(edit.GetData));
        }

        [Fact]
        public void Assignment_steps_of_the_quick_jobs_go_through_checks_last_years_inspector_workflow_fields_and_the_order()
        {
            Login(typeof(KontrollEinteilung), typeof(KontrollEinteilungChecks));
            var ke = new KontrollEinteilung("KE");
            var persons = new DataTable();
            persons.Columns.Add("PK_Person", typeof(Guid));
            persons.Columns.Add("FK_Kunde", typeof(Guid));
            DataRow person = persons.Rows.Add(Guid.NewGuid(), Guid.NewGuid());
            var services = new Dictionary<Guid, string> { { Guid.NewGuid(), "Bio" } };

            Assert.Equal(new[] { "exec eCert_KontrollAuftragsChecks@Sel" },
                Calls(() => ke.BeforeUpdateInspectionorder(person, services, Guid.NewGuid(), Guid.NewGuid())));
            // Each step is expected to fail at its own first select: checks, last year's
            // inspector, and workflow fields.
            Assert.Equal(new[] { "exec eCert_KontrollorVorjahr@Sel" },
                Calls(() => ke.UpdateKOVorjahr(null, 1, Guid.NewGuid(), Guid.NewGuid(), DBNull.Value, DBNull.Value, -1)));
            Assert.Equal(new[] { "exec eCert_WorkflowSchrittZuKontrolldatenSchnellerfassungsFeld@Sel" },
                Calls(() => ke.GetFieldsForWorkflow(InspectionOrderQuickBase.PkWorkflowKonZertSammelauftrag.ToString())));

            // The order goes through the layer's KonZertAuftrag object, which fails on opening.
            SqlException failure;
            // No call is traced here. The failure's stack trace, checked next, shows it came from
            // KonZertAuftrag.GetDaten.
            Assert.Empty(Calls(() => ke.CreateInspectionOrder(DBNull.Value, Guid.NewGuid(), Guid.NewGuid(), Guid.Empty, Guid.NewGuid(),
                Guid.NewGuid(), Guid.NewGuid(), DateTime.MinValue, false, "", 0, false, DateTime.Now), out failure));
            Assert.Contains("Midetec.eCDal.KonZertAuftrag.GetDaten", failure.StackTrace);
        }

        [Fact]
        public void Saving_a_query_with_an_order_without_key_fails_before_its_saved_items_are_cleared()
        {
            Login(typeof(KontrollEinteilungAbfrage));
            var orders = new DataTable();
            orders.Columns.Add("PK_KonzertSammelauftrag", typeof(Guid));
            orders.Rows.Add(Guid.NewGuid());
            orders.Rows.Add(DBNull.Value);
            var abfrage = new KontrollEinteilungAbfrage();

            // The clear would be the first call to the database, which fails here with a SqlException.
            Assert.Throws<InvalidCastException>(() => abfrage.SaveQuery(Guid.NewGuid(), orders.Select()));
        }
    }
}
