/*
 * Builds an inspection in an in-memory DataSet with the tables the checklist code reads. It then
 * drives ChecklistenDaten and its KontrolleNavTreeModel through answering, clearing, locking and
 * resetting checkpoints. An answer is evaluated by EvalChecklisteErgebnisChange, applied by
 * ChecklisteErgebnisChange and written back to the KontrolleCheckListe rows by WriteKCLData, in
 * that order. The last test fills a Windows Forms TreeView twice and checks that the selection
 * survives the refill.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValnoVio.eCInterfaces.Checkliste;
using ValnoVio.Shared;
using ValnoVio.Shared.Checkliste;
using Xunit;

namespace Tests.SharedTests
{
    public class ChecklisteTreeTests
    {
        /// <summary>
        /// Adds a table from a spec of space-separated name:type pairs: g is Guid, b is bool, s is
        /// string, d is decimal, and any other code is int. For example, "PK_Tree:g Sort:i" gives a
        /// Guid and an int column.
        /// </summary>
        private static DataTable Table(DataSet ds, string name, string columns)
        {
            var table = ds.Tables.Add(name);
            foreach (var col in columns.Split(' '))
            {
                var parts = col.Split(':');
                var type = parts[1] == "g" ? typeof(Guid) : parts[1] == "b" ? typeof(bool) : parts[1] == "s" ? typeof(string) : parts[1] == "d" ? typeof(decimal) : typeof(int);
                table.Columns.Add(parts[0], type);
            }
            return table;
        }

        // One inspection: a category with two checkpoints, answers OK (5) / NOK (4), two measures of the first point.
        private class Inspection
        {
            public readonly Guid cp1 = Guid.NewGuid(), cp2 = Guid.NewGuid(), kat = Guid.NewGuid(), kcl1 = Guid.NewGuid();
            /// <summary>
            /// These are the keys of the two result rows below; tests pass them to AllResults to
            /// get a node's result column names.
            /// </summary>
            public const int ok = 5, nok = 4;
            /// <summary>
            /// Kept as fields so tests can read the rows WriteKCLData writes and hand the measures
            /// to the tree.
            /// </summary>
            public readonly DataTable kcl, massn;
            public readonly ChecklistenDaten daten;
            public readonly KontrolleNavTreeModel tree;

            public Inspection()
            {
                Guid auftrag = Guid.NewGuid(), kontrolle = Guid.NewGuid(), kdl = Guid.NewGuid(), lf = Guid.NewGuid();
                Guid clKat = Guid.NewGuid(), cl1 = Guid.NewGuid(), cl2 = Guid.NewGuid();
                Guid kcl2 = Guid.NewGuid(), kclKat = Guid.NewGuid();

                var storage = new InspectionDataSetStorage();
                var ds = storage.Data;
                Table(ds, "HeaderData", "PK_KonZertSammelauftrag:g FK_LeitfadenReihung:g FK_LeitfadenReihungMerge:g").Rows.Add(auftrag, DBNull.Value, DBNull.Value);
                Table(ds, "Kontrolle", "PK_Kontrolle:g FK_KonZertDienstleistung:g NichtKontrolliert:b KontMussMassnSetBegruenden:b KontMussMassnDelBegruenden:b KontMussMassnEditBegruenden:b KontMussAbwEditBegruenden:b")
                    .Rows.Add(kontrolle, kdl, false, false, false, false, false);
                var erg = Table(ds, "STKontrollergebnisse", "PK_KontrollErgebnis:i Code:i ColName:s Ergebnis:s KurzBez:s Imageindex:i");
                erg.Rows.Add(ok, 1, "Erg_OK", "erfüllt", "OK", 1);
                erg.Rows.Add(nok, 2, "Erg_NOK", "nicht erfüllt", "NOK", 2);
                var lfTable = Table(ds, "KontrolleCheckListeLeitfaden", "PK_Tree:g FK_Vorgaenger:g Art:i isMasterCL:b FK_Checkliste:g FK_Kontrolle:g FK_Leitfaden:g Code:s Checkliste_Text:s Sort:i FilterMatch:i EintragIndex:i Comment2:s Dokumente:i");
                // The category hangs below the order from HeaderData and both checkpoints below
                // the category; EintragIndex and Sort put 1.1 before 1.2, the order the subnode
                // assertion expects.
                lfTable.Rows.Add(kat, auftrag, (int)LeitfadenKnotenType.Kategorie, false, clKat, kontrolle, lf, "1", "Hygiene", 1, 0, 0, null, 0);
                lfTable.Rows.Add(cp1, kat, (int)LeitfadenKnotenType.Checkpunkt, false, cl1, kontrolle, lf, "1.1", "Hände gewaschen", 1, 0, 1, null, 0);
                lfTable.Rows.Add(cp2, kat, (int)LeitfadenKnotenType.Checkpunkt, false, cl2, kontrolle, lf, "1.2", "Boden sauber", 2, 0, 2, null, 0);
                kcl = Table(ds, "KontrolleCheckListe", "PK_KontrolleCheckliste:g FK_Checkliste:g FK_Kontrolle:g ZEFK_STKontrollErgebnis:i ZertFK_KontrollErgebnis:g ZertAnmerkung:s");
                // There is one KontrolleCheckListe row per checklist entry, joined through
                // FK_Checkliste; an empty ZEFK_STKontrollErgebnis means no answer is stored yet.
                kcl.Rows.Add(kclKat, clKat, kontrolle, DBNull.Value, DBNull.Value, DBNull.Value);
                kcl.Rows.Add(kcl1, cl1, kontrolle, DBNull.Value, DBNull.Value, DBNull.Value);
                kcl.Rows.Add(kcl2, cl2, kontrolle, DBNull.Value, DBNull.Value, DBNull.Value);
                var antworten = Table(ds, "CheckListeZuKontrollErgebnis", "PK_CheckListeZuKontrollErgebnis:g FK_Checkliste:g FK_KontrollErgebnis:i Standard:b Hinweistext:s Value:d");
                foreach (var cl in new[] { cl1, cl2 })
                {
                    // Each checkpoint offers both answers, with OK marked as standard.
                    antworten.Rows.Add(Guid.NewGuid(), cl, ok, true, null, DBNull.Value);
                    antworten.Rows.Add(Guid.NewGuid(), cl, nok, false, null, DBNull.Value);
                }
                Table(ds, "KontrolleChecklisteAbhaengigVon", "FK_KontrolleCheckliste:g FK_AbhaengigVon:g");
                massn = Table(ds, "KontrolleCheckListeZuAbweichungMassnahme", "PK_KontrolleCheckListeZuAbweichungMassnahme:g FK_KontrolleCheckliste:g FK_Kontrolle:g FK_ChecklisteZuAbweichung:g FK_StKontrollErgebnis:i JaNein:i Frei:b Standard:b Sort:i Abweichung_Text:s Massnahme_Text:s Abweichung_TextOriginal:s Massnahme_TextOriginal:s");
                // Both measures belong to the first point: the first is tied to the NOK answer,
                // the second to OK, so filtering by answer can be seen.
                massn.Rows.Add(Guid.NewGuid(), kcl1, kontrolle, Guid.NewGuid(), nok, 0, false, true, 1, "Hände nicht gewaschen", "Schulung", "Hände nicht gewaschen", "Schulung");
                massn.Rows.Add(Guid.NewGuid(), kcl1, kontrolle, Guid.NewGuid(), ok, 0, false, false, 2, "-", "Lob", "-", "Lob");
                // AcceptChanges makes every row Unchanged, so later RowState checks see only the
                // tests' own edits.
                storage.Data.AcceptChanges();

                var einstellungen = new Dictionary<string, string>();
                daten = new ChecklistenDaten(storage, einstellungen);
                // SetUpNavTree takes the result of InitFilterData, so that call comes first; both
                // share one settings dictionary.
                tree = daten.SetUpNavTree(daten.InitFilterData(), einstellungen);
            }
        }

        [Fact]
        public void ChecklistTreeIsBuiltFromTablesAndAnAnswerShowsItsMeasures()
        {
            var i = new Inspection();
            var (daten, tree, cp1, cp2, kat, kcl1, nok) = (i.daten, i.tree, i.cp1, i.cp2, i.kat, i.kcl1, Inspection.nok);
            var kategorie = tree.Root[0];
            Assert.Equal(kat, kategorie.PK_Tree);
            // getAllSubNodes lists the start node first, so Skip(1) leaves the two checkpoints in
            // order.
            Assert.Equal(new[] { cp1, cp2 }, tree.getAllSubNodes(kategorie, tree.ReturnNodeTrue, false, false).Skip(1).Select(n => n.PK_Tree));
            // GetPK_Tree maps a KontrolleCheckListe key back to its tree node.
            Assert.Equal(cp1, daten.GetPK_Tree(kcl1));

            daten.SetToAbweichungMassnahme(cp1, false);
            string ergCol = tree.AllResults[nok];
            // For an unanswered point the evaluation proposes Set, and the same object is passed
            // on so the change does what was evaluated.
            var frage = daten.EvalChecklisteErgebnisChange(cp1, ergCol);
            Assert.Equal(KontrolleChecklisteChangeQuestions.SetorRemove.Set, frage.Aktion);
            daten.ChecklisteErgebnisChange(cp1, ergCol, frage);
            // WriteKCLData copies the node's answer into the KontrolleCheckListe row checked next.
            tree.WriteKCLData(KontrollModusEnum.Kontrolle, false);

            Assert.Equal(nok, i.kcl.Rows.Find(kcl1)["ZEFK_STKontrollErgebnis"]);
            // After the NOK answer only the measure tied to NOK is shown; the one tied to OK is
            // filtered out.
            var shown = daten.SetToAbweichungMassnahme(cp1, false).DefaultView;
            Assert.Equal(new[] { "Schulung" }, shown.Cast<DataRowView>().Select(r => r["Massnahme_Text"]));

            tree.ReadMassnahmen(i.massn, null);
            // SpreadMassnahmen hands the read measures to the nodes: Massnahmen holds those for
            // the current answer, while AlleMassnahmen holds both.
            tree.SpreadMassnahmen();
            var node = tree.find(cp1);
            Assert.Equal(new[] { "Schulung" }, node.Massnahmen.Select(m => m.Massnahme_Text));
            Assert.Equal(2, node.AlleMassnahmen.Count);
        }

        [Fact]
        public void CategoryShowsAPartAnswerAndClickingTheChosenAnswerAgainOpensThePoint()
        {
            var i = new Inspection();
            string nokCol = i.tree.AllResults[Inspection.nok], okCol = i.tree.AllResults[Inspection.ok];
            i.daten.SetToAbweichungMassnahme(i.cp1, false);
            i.daten.ChecklisteErgebnisChange(i.cp1, nokCol, i.daten.EvalChecklisteErgebnisChange(i.cp1, nokCol));

            var point = i.tree.find(i.cp1).Data;
            // The answered point marks NOK as Ja and OK as Nein; the category, with one of its two
            // points answered NOK, shows Teilweise.
            Assert.Equal((int)ChecklisteCheckBoxState.Ja, point[nokCol]);
            Assert.Equal((int)ChecklisteCheckBoxState.Nein, point[okCol]);
            Assert.Equal((int)ChecklisteCheckBoxState.Teilweise, i.tree.find(i.kat).Data[nokCol]);

            // Choosing the same answer again is evaluated as Remove, which returns the point to
            // open.
            var again = i.daten.EvalChecklisteErgebnisChange(i.cp1, nokCol);
            Assert.Equal(KontrolleChecklisteChangeQuestions.SetorRemove.Remove, again.Aktion);
            i.daten.ChecklisteErgebnisChange(i.cp1, nokCol, again);
            i.tree.WriteKCLData(KontrollModusEnum.Kontrolle, false);
            // An open point (2) is stored as NULL.
            Assert.Equal((int)eFK_StKontrollErgebnis.Offen, i.tree.find(i.cp1).FK_StKontrollErgebnis);
            Assert.True(i.kcl.Rows.Find(i.kcl1).IsNull("ZEFK_STKontrollErgebnis"));
        }

        [Fact]
        public void LockingAPointKeepsItsPendingEditAndLockingAnUneditedPointLeavesItUnchanged()
        {
            var i = new Inspection();
            var edited = i.tree.find(i.cp1);
            // The edit is still pending when the point is locked; the row must stay Modified with
            // the new value, neither rejected nor accepted.
            edited.Data["ValueText"] = "Befund";
            edited.Locked = true;
            Assert.Equal(DataRowState.Modified, edited.Data.RowState);
            Assert.Equal("Befund", edited.Data["ValueText"]);

            var unedited = i.tree.find(i.cp2);
            // The unedited point locks without turning Modified, since AcceptChanges left it
            // Unchanged.
            unedited.Locked = true;
            Assert.True(unedited.Locked);
            Assert.Equal(DataRowState.Unchanged, unedited.Data.RowState);
        }

        [Fact]
        public void DataCanBeResetTwiceInARow()
        {
            var i = new Inspection();
            // A second ResetData on already reset data must not throw, and the tree stays null.
            i.daten.ResetData();
            i.daten.ResetData();
            Assert.Null(i.daten.KontrolleChecklisteTree);
        }

        [Fact]
        public void RefillingTheNavigationTreeKeepsTheSelectedNode()
        {
            // The order with two categories of one point each, as the tree source lists them.
            Guid auftrag = Guid.NewGuid(), kat1 = Guid.NewGuid(), kat2 = Guid.NewGuid();
            // EintragIndex runs 0 to 3 in list order, each category followed by its point;
            // FK_Vorgaenger links points to categories and categories to the order.
            var tree = Table(new DataSet(), "Tree", "PK_Tree:g FK_Vorgaenger:g EintragIndex:i ImageIndex:i KontrolleTree_Caption:s FilterMatch:i ErfGrad:d Leitfaden:s Kriterienart:s Aktiv:b AktivCMWF:b InaktiveAnzeigen:b");
            tree.Rows.Add(kat1, auftrag, 0, 0, "1 Hygiene", 0, DBNull.Value, "Bio", "", true, true, false);
            tree.Rows.Add(Guid.NewGuid(), kat1, 1, 0, "1.1 Hände gewaschen", 0, DBNull.Value, "Bio", "", true, true, false);
            tree.Rows.Add(kat2, auftrag, 2, 0, "2 Lager", 0, DBNull.Value, "Bio", "", true, true, false);
            tree.Rows.Add(Guid.NewGuid(), kat2, 3, 0, "2.1 Boden sauber", 0, DBNull.Value, "Bio", "", true, true, false);
            var view = new ValnoVio.Shared.Checkliste.View.ChecklisteTreeView(new Dictionary<string, string>());
            var filter = new KonZertChecklisteFilterData();
            using (var form = new System.Windows.Forms.Form())
            {
                var nav = new System.Windows.Forms.TreeView();
                form.Controls.Add(nav);
                form.Show();
                // FillTree gets the order key as the root parent and an empty expansion
                // dictionary; the second fill repeats the same inputs.
                view.FillTree(tree, nav, new Dictionary<Guid, bool>(), filter, auftrag);
                // FindNode looks a node up by its PK_Tree key.
                nav.SelectedNode = view.FindNode(kat2);

                view.FillTree(tree, nav, new Dictionary<Guid, bool>(), filter, auftrag);

                // Node names are the PK_Tree keys as strings, so the second category must still be
                // selected after the refill.
                Assert.Equal(kat2.ToString(), nav.SelectedNode.Name);
            }
        }
    }
}
