/*
 * Sets up the process-wide localization store by hand and checks how localized objects merge, how
 * their texts and rights are looked up, and what the fallbacks give. Kunde takes texts from
 * KundeExtra in two merge steps. It is then looked up by name and mode, the way the program looks
 * it up, and the test checks an attribute that comes from StandardMethoden and one that is
 * unknown.
 */
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using IBusinessLayerBase;
using Xunit;

namespace Tests.BusinessLayerBaseTests
{
    public class LocalizationStoreTests
    {
        [Fact]
        public void MergedObjectsGiveTextsAndRightsWithTheStandardFallbacks()
        {
            BusinessBaseObject.Ticket = new TicketExt("de-DE");
            var store = LocObjectStoreProvider.Instance; // the desktop program's shared store
            // The store is a shared instance, so clearing it first keeps anything that other code
            // has added from changing these results.
            store.Clear();

            var std = store.AddClone("StandardMethoden", "StandardMethoden");
            // Judging by the asserts below, Create's third flag is Visible and its fourth is
            // Enabled. Kunde's Name is created with true and false, and it later reads Visible
            // true and Enabled false.
            std.Add(std.Create("Speichern", "Save", true, true));
            var kunde = store.AddClone("Kunde", "Kunde");
            kunde.Add(kunde.Create("Name", "Name des Kunden", true, false));
            kunde.Add(kunde.Create("<Default>", "", false, true));

            var extra = store.AddClone("KundeExtra", "KundeExtra");
            extra.Add(extra.Create("Name", "Customer name", false, true));
            extra.Add(extra.Create("Ort", "Town", true, true));

            kunde.Merge(extra, false);               // existing attributes stay
            // The lower-case "name" still finds Name, so lookups by attribute ignore case. Kunde's
            // own text is kept, and Ort, which only the extra object has, is added.
            Assert.Equal("Name des Kunden", kunde.GetText("name"));
            Assert.Equal("Town", kunde.GetText("Ort"));
            kunde.MergeTranslation(extra);           // texts only, rights stay
            Assert.Equal("Customer name", kunde.GetText("Name"));
            // Visible stays true even though the extra object's Name was created with false.
            Assert.True(kunde["Name"].Visible);

            // Looked up as the program does: by name and mode (falls back to no mode), rights included.
            var edit = store["Kunde", "edit"];
            Assert.Same(kunde, edit);
            Assert.False(LocObjectStoreProvider.GetLocAttribute("Kunde", "Name").Enabled);
            var speichern = edit.TryGet("Speichern");
            Assert.Equal("Save", speichern.Text);
            // Kunde has no Speichern of its own, so it is found through StandardMethoden and
            // marked as coming from there.
            Assert.True(speichern.FromStandardMethoden);
            var fehlt = edit["Fehlt"];                // unknown: its name, rights of <Default>
            Assert.Equal("Fehlt", fehlt.Text);
            Assert.False(fehlt.Visible);
            // The indexer builds a fallback attribute but does not add it to the object, so TryGet
            // still finds nothing.
            Assert.Null(edit.TryGet("Fehlt"));
        }
    }
}
