/*
 * Tests of the sanction and deadline page of the inspection order form, written as Probe steps
 * that RunProgram runs and whose answer each Fact compares. The probes first give the order's data
 * set the entries table and the lookup lists the new-entry dialog reads. They open a written order
 * from the list and drive the dialog through reflection: list choices are committed as a user's
 * pick would be, and tool bar clicks are raised on the tool strip. The dialog's handler is
 * registered with WhenShown before the click that shows it. Some probes then save, close and
 * reopen the order before answering.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Modules.InspectionOrder;
using Ecert.Onsite.Modules.InspectionOrder.SanctionDeadline;
using Ecert.Onsite.UI;
using Xunit;

namespace Tests.EcertOnsiteModulesInspectionOrder
{
    public partial class OrderFormTests
    {
        internal static partial class Probe
        {
            /// <summary>
            /// Fixed keys, so a test can pick the level and the responsibility in the dialog's
            /// lists and find them again after the reload; the model key ties the levels and the
            /// order's service row together.
            /// </summary>
            private static readonly Guid SanctionModel = new Guid("5a2c3d4e-0000-4000-8000-000000000001"), SanctionLevel = new Guid("5a2c3d4e-0000-4000-8000-000000000002"),
                Responsibility = new Guid("5a2c3d4e-0000-4000-8000-000000000003");

            /// <summary>
            /// The deadline entries of the order and the lookup lists the new-entry dialog offers.
            /// </summary>
            private static void AddSanctionTables(DataSet ds)
            {
                // The entries table has no rows, so the reopened grid can hold only the entry the
                // test makes, and Single() in the probes can rely on that.
                Table(ds, "SanktionUndFristenManagement", "PK_FristenManagement", typeof(Guid), "FK_ID", typeof(Guid), "Erledigt", typeof(bool), "Frist", typeof(int),
                    "Zeiteinheit", typeof(string), "FristVonDatum", typeof(DateTime), "FaelligAm", typeof(DateTime), "MaxDatum", typeof(DateTime), "FK_FristStatus", typeof(int),
                    "FK_SanktionsstufenModell", typeof(Guid), "FK_Sanktionsstufe", typeof(Guid), "FK_KonZertDienstleistung", typeof(Guid), "RelevantFolgeAudit", typeof(bool), "Anmerkung", typeof(string),
                    "FK_Verantwortlichkeit", typeof(Guid), "PersonVerantwortlich", typeof(string));
                // Time units are keyed by their code; "W" is the value the probes choose, and 2 of
                // it gives the 14 days the Sanction test expects.
                DataTable units = Table(ds, "STZeiteinheiten", "PK_ST", typeof(string), "Bezeichnung", typeof(string));
                units.Rows.Add("T", "Tage");
                units.Rows.Add("W", "Wochen");
                DataTable status = Table(ds, "STFristStatus", "PK_ST", typeof(int), "Bezeichnung", typeof(string));
                status.Rows.Add(1026299, "offen");
                status.Rows.Add(1026303, "erledigt");
                Table(ds, "FMSanktionsstufenModell", "PK_SanktionsstufenModell", typeof(Guid), "Modell", typeof(string)).Rows.Add(SanctionModel, "Bio");
                // Two levels share the model; the one with a fresh key lets the reloaded
                // FK_Sanktionsstufe check tell the chosen level from the other one.
                DataTable levels = Table(ds, "FMSanktionsStufe", "PK_SanktionsStufe", typeof(Guid), "Stufe", typeof(string), "FK_SanktionsStufenModell", typeof(Guid));
                levels.Rows.Add(Guid.NewGuid(), "Hinweis", SanctionModel);
                levels.Rows.Add(SanctionLevel, "Abmahnung", SanctionModel);
                // This list is present but has no rows.
                Table(ds, "FristBezugZeitpunktCmb", "FK_WfSchritt", typeof(Guid), "Bezeichnung", typeof(string), "Code", typeof(string), "Reihung", typeof(int));
                // The responsibility row's Name, "B. Leiter", is what the Sanction test expects
                // back in PersonVerantwortlich after picking the Responsibility key.
                Table(ds, "Verantwortlichkeit", "PK_Verantwortlichkeit", typeof(Guid), "Verantwortlichkeit", typeof(string), "FK_PersonVerantwortlich", typeof(Guid), "Name", typeof(string))
                    .Rows.Add(Responsibility, "Betriebsleitung", Guid.NewGuid(), "B. Leiter");
                // The service row copies the service key and the control key of the first
                // Kontrolle row and points at SanctionModel, linking the order to that model.
                DataRow kontrolle = ds.Tables["Kontrolle"].Rows[0];
                Table(ds, "KDLZuFristenManagement", "PK_KDL", typeof(Guid), "Bezeichnung", typeof(string), "FK_KontrollArt", typeof(Guid), "FK_Kontrolle", typeof(Guid), "FK_SanktionsStufenModell", typeof(Guid))
                    .Rows.Add(kontrolle["FK_KonZertDienstleistung"], "Bio", DBNull.Value, kontrolle["PK_Kontrolle"], SanctionModel);
            }

            /// <summary>
            /// A choice in a list of the dialog, committed as a user's pick does.
            /// </summary>
            internal static void Choose(Form dialog, string combo, object value)
            {
                var box = Field<ComboBox>(dialog, combo);
                box.Focus();
                box.SelectedValue = value;
                // Setting SelectedValue does not raise SelectionChangeCommitted, which WinForms
                // raises only on user interaction; invoking the protected
                // OnSelectionChangeCommitted raises it, so the dialog's handlers for a pick run.
                typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
            }

            /// <summary>
            /// The page's "New" button clicked and its dialog worked by <paramref name="fill"/> once it shows.
            /// </summary>
            internal static void NewEntry(SanctionDeadlinePage page, Action<SanctionDeadlineDetailPage> fill)
            {
                // An exception thrown inside the WhenShown callback would not reach this caller,
                // so its text is kept here and thrown again after the click.
                string error = null;
                WhenShown<SanctionDeadlineDetailPage>(dialog =>
                {
                    try
                    {
                        fill(dialog);
                    }
                    catch (Exception ex)
                    {
                        error = ex.ToString();
                        dialog.DialogResult = DialogResult.OK; // closes without the save prompt
                    }
                });
                // A click on a tool bar button reaches the page through its tool bar's ItemClicked.
                var item = Field<ToolStripItem>(page, "tbbSanktionUndFristenManagement_New");
                // item.Owner is the tool strip that holds the button; the protected OnItemClicked
                // raises its ItemClicked event with that item, as a real click would.
                typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(item.Owner, new object[] { new ToolStripItemClickedEventArgs(item) });
                // A failing fill therefore fails the run with the original exception's text, stack
                // trace included.
                if (error != null)
                    throw new Exception(error);
            }

            /// <summary>
            /// A new entry made with the page's "New" button: period, time unit, sanction level, the
            /// responsible party and a note set in its dialog and taken with OK; the order saved and
            /// closed, opened again from the list.
            /// </summary>
            private static void Sanction(HostForm host)
            {
                Guid orderId = WriteOrder();
                InspectionOrderForm form = OpenFromList(host, orderId);
                // The entry is made on the order as it is first opened, before any save.
                NewEntry(Page<SanctionDeadlinePage>(form, "Sanktions u. Fristenmanagement"), dialog =>
                {
                    // A period of 2 with the unit "W" is what makes FaelligAm fall 14 days after
                    // FristVonDatum in the answer.
                    Field<TextBox>(dialog, "txtSanktionUndFristenManagement_Frist").Text = "2";
                    Choose(dialog, "cmbZeitEinheit_Bezeichnung", "W");
                    Choose(dialog, "cmbSanktionsstufe_Stufe", SanctionLevel);
                    Choose(dialog, "cmbVerantwortlichkeit_Verantwortlichkeit", Responsibility);
                    // The note gets focus before its text is set, so the later focus on OK leaves
                    // it as a user's typing would.
                    var note = Field<TextBox>(dialog, "txtSanktionUndFristenManagement_Anmerkung");
                    note.Focus();
                    note.Text = "Etiketten nachdrucken";
                    // Clicking OK moves the focus onto it; its handler is called directly, since a
                    // click would swallow its exception.
                    Field<Button>(dialog, "btnSanktionUndFristenManagement_OK").Focus();
                    // Invoke wraps the handler's exception in a TargetInvocationException;
                    // NewEntry's catch keeps it and rethrows it as text.
                    typeof(SanctionDeadlineDetailPage).GetMethod("btnSanktionUndFristenManagement_OK_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { null, EventArgs.Empty });
                });
                // SaveAndClose reports whether the order was saved and whether it closed; these
                // are the first two values of the answer, both True in the Fact.
                bool closed;
                bool saved = SaveAndClose(form, out closed);

                // The order is opened again from the list, so the grid shows the stored entry
                // rather than the one still in memory.
                form = OpenFromList(host, orderId);
                var grid = Field<Infragistics.Win.UltraWinGrid.UltraGrid>(Page<SanctionDeadlinePage>(form, "Sanktions u. Fristenmanagement"), "grdSanktionen");
                // Single() fails the run unless exactly one entry was stored; ListObject is the
                // entity bound to that row.
                var entry = (SanktionUndFristenManagement)grid.Rows.Single().ListObject;
                // The casts throw if either date is null. With 2 weeks, FaelligAm minus
                // FristVonDatum is 14 days. The level key is compared through Equals on the boxed
                // value.
                Answer(saved, closed, entry.Frist, entry.Zeiteinheit, ((DateTime)entry.FaelligAm - (DateTime)entry.FristVonDatum).Days,
                    SanctionLevel.Equals(entry.FK_Sanktionsstufe), entry.PersonVerantwortlich, entry.Anmerkung);
            }

            /// <summary>
            /// A new entry made with a period of 2 weeks, then "Remove deadlines" on it in the list
            /// (the question answered Yes): its due date, period and unit.
            /// </summary>
            private static void SanctionRemoveDeadline(HostForm host)
            {
                // This probe keeps the one page object throughout and never saves; it reads the
                // entry straight from the grid row.
                var page = Page<SanctionDeadlinePage>(OpenFromList(host, WriteOrder()), "Sanktions u. Fristenmanagement");
                NewEntry(page, dialog =>
                {
                    Field<TextBox>(dialog, "txtSanktionUndFristenManagement_Frist").Text = "2";
                    Choose(dialog, "cmbZeitEinheit_Bezeichnung", "W");
                    // OK is called directly, with no focus moves, because only the period and the
                    // unit matter here.
                    typeof(SanctionDeadlineDetailPage).GetMethod("btnSanktionUndFristenManagement_OK_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { null, EventArgs.Empty });
                });
                var row = Field<Infragistics.Win.UltraWinGrid.UltraGrid>(page, "grdSanktionen").Rows.Single();
                // The row is selected before the tool bar command is raised.
                row.Selected = true;
                // The question is shown from within the click, so code after the click cannot
                // answer it. This is the WinForms timer, which ticks through the message loop the
                // question box runs. Every 50 ms it looks for a visible MessageBoxForm; when it
                // finds one, it stops and sets DialogResult.Yes, which closes the box.
                var timer = new Timer { Interval = 50 };
                timer.Tick += delegate
                {
                    Form question = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                    if (question != null)
                    {
                        timer.Stop();
                        question.DialogResult = DialogResult.Yes;
                    }
                };
                timer.Start();
                var item = Field<ToolStripItem>(page, "tbbSanktionUndFristenManagement_DelFrist");
                typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(item.Owner, new object[] { new ToolStripItemClickedEventArgs(item) });
                // The entry is read straight after the click. "False;;" means it has no due date
                // and shows period and unit as empty.
                var entry = (SanktionUndFristenManagement)row.ListObject;
                Answer(entry.FaelligAm is DateTime, entry.Frist, entry.Zeiteinheit);
            }

            /// <summary>
            /// A period typed and set back to 0 in the new-entry dialog: the due date and its start
            /// as the dialog leaves them.
            /// </summary>
            private static void SanctionNoPeriod(HostForm host)
            {
                InspectionOrderForm form = OpenFromList(host, WriteOrder());
                NewEntry(Page<SanctionDeadlinePage>(form, "Sanktions u. Fristenmanagement"), dialog =>
                {
                    // The period is set to 2 weeks first and then back to 0, so any due date
                    // computed from the first value must be cleared again.
                    var frist = Field<TextBox>(dialog, "txtSanktionUndFristenManagement_Frist");
                    frist.Text = "2";
                    Choose(dialog, "cmbZeitEinheit_Bezeichnung", "W");
                    frist.Text = "0";
                    // The dialog's own entry is read through its field "frist" while the dialog is
                    // still open, before the OK result closes it without the save prompt.
                    var entry = Field<SanktionUndFristenManagement>(dialog, "frist");
                    Answer(entry.Frist, entry.FaelligAm is DateTime, entry.FristVonDatum is DateTime);
                    dialog.DialogResult = DialogResult.OK;
                });
            }
        }

        [Fact]
        public void ANewSanctionDeadlineEntryIsSavedAndOpensWithTheOrder()
        {
            // The due date is two weeks from the start date the dialog filled in.
            Assert.Equal("True;True;2;W;14;True;B. Leiter;Etiketten nachdrucken", RunProgram("Sanction"));
        }

        [Fact]
        public void RemovingTheDeadlinesOfANewEntryLeavesItWithoutADueDate()
        {
            // The empty second and third parts are the period and unit after the removal.
            Assert.Equal("False;;", RunProgram("SanctionRemoveDeadline"));
        }

        [Fact]
        public void APeriodOfNoneLeavesTheNewEntryWithoutADueDate()
        {
            // The answer is the period, then whether a due date is set, then whether a start date
            // is set.
            Assert.Equal("0;False;False", RunProgram("SanctionNoPeriod"));
        }
    }
}
