/*
 * Tests HostForm set up as the program starts it: StartHost creates the form, gives it a profile,
 * registers it and shows it, and the helpers walk its control tree to reach the menus and bars.
 * One test checks the menu, toolbar and status bar of the shown host. The other clicks Exit,
 * checks that the host is gone and that DocumentTaskSerializerLocking's flag is set, and then
 * resets the flag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ecert.Onsite.Core.Configuration;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.DocumentBase;
using Ecert.Onsite.UI;
using Xunit;

namespace Tests.OnsiteUI
{
    public class HostFormTests
    {
        static HostForm StartHost()
        {
            // As the program starts it: host, profile, registered as the runtime service, shown.
            var host = new HostForm();
            host.InitializeProfile(new ApplicationProfileElement { Name = "Test", InspectionOrderUrl = "http://127.0.0.1:5380/InspectionOrderService.asmx" });
            ServiceManager.Current.AddService<IRuntimeService>(host);
            host.Show();
            // DoEvents lets the show and layout messages run before the tests read Visible and the
            // menus.
            Application.DoEvents();
            return host;
        }

        /// <summary>
        /// Searches depth-first through all descendants, and a match's own children are searched
        /// too, so controls nested in panels or other matches are found.
        /// </summary>
        static IEnumerable<T> Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T)
                    yield return (T)child;
                foreach (T found in Find<T>(child))
                    yield return found;
            }
        }

        static ToolStripMenuItem ProgramMenu(HostForm host)
        {
            MenuStrip menu = Find<MenuStrip>(host).Single();
            // Single throws if the menu strip has no item named Program, or more than one.
            return menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Name == "Program");
        }

        [Fact]
        public void ShownHostHasItsProgramMenuToolbarAndStatusBar()
        {
            using (HostForm host = StartHost())
            {
                Assert.True(host.Visible);
                ToolStripMenuItem program = ProgramMenu(host);
                Assert.True(program.Visible);
                Assert.Equal(new[] { "Save", "Options", "Exit" }, program.DropDownItems.OfType<ToolStripMenuItem>().Select(i => i.Text).ToArray());
                Assert.True(host.MainToolbar.Visible);
                Assert.Contains(host.MainToolbar.Items.Cast<ToolStripItem>(), i => i.Name == "tsbSave");
                Assert.Contains(Find<StatusStrip>(host).Single().Items.Cast<ToolStripItem>(), i => i.Name == "StatusLabel");
                Assert.True(host.IsMdiContainer);
            }
        }

        [Fact]
        public void ExitInTheProgramMenuClosesTheHostAndLocksDocumentTaskWriting()
        {
            HostForm host = StartHost();
            try
            {
                ProgramMenu(host).DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "Exit").PerformClick();
                Application.DoEvents();
                // Either outcome counts, because a closed form may be disposed or only hidden.
                Assert.True(host.IsDisposed || !host.Visible);
                Assert.True(DocumentTaskSerializerLocking.UploadDownloadLocked);
            }
            finally
            {
                // The lock is a static flag that outlives this test, so it is reset even when the
                // assertions fail.
                DocumentTaskSerializerLocking.UploadDownloadLocked = false;
                host.Dispose();
            }
        }
    }
}
