/*
 * Exercises the control model tree that the Knockout controls build under a page. The tests
 * compose controls into a panel, hang it under a host control and run the composition check from a
 * fresh ModelContainer. They then serialize the panel's model to JSON, alter that JSON as a client
 * would, and feed it back through SpreadSerializableData, DataBind and PostBackData. Compose and
 * Bind share this setup, and ToJson pairs CollectSerializableData with KoDataJsonConverter so the
 * same converter can read the posted text back. Other tests cover grid batch post-backs, tree
 * building on a DataTable, bound unit factors and placeholders, and the search for nearest nodes.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tests.WebAppKnockoutControls;
using WebApp.ControlModel;
using WebApp.ControlModel.EventArgs;
using WebApp.ControlModel.Interfaces;
using WebApp.KnockoutControls;
using WebApp.KnockoutControls.KnockoutSerializer;
using Xunit;

namespace Tests.WebAppControlModel
{
    // A process of its own: the pages built here make Mono swap the process's configuration system.
    [Trait("Process", "WebServiceClient")]
    public class ModelTreeTests
    {
        // A panel with a text box, a number and a date, composed into a model tree as the page does.
        static (KoPanel panel, KoTextBox txt, KoNumeric num, KoDate dtp) Compose()
        {
            // All four controls share one page from KoControlsTests.NewPage, which carries an
            // HttpContext with a request and a response.
            var page = KoControlsTests.NewPage();
            var panel = new KoPanel { ID = "pnl" };
            var txt = new KoTextBox { ID = "txtName" };
            var num = new KoNumeric { ID = "numCount" };
            var dtp = new KoDate { ID = "dtpDay" };
            panel.Controls.Add(txt);
            panel.Controls.Add(num);
            panel.Controls.Add(dtp);
            // The panel sits under a plain host control, and the composition check is started from
            // that host.
            var host = new Control();
            host.Controls.Add(panel);
            // Page is set on these four controls one by one; unlike Bind, this does not walk into
            // nested children.
            foreach (var c in new Control[] { panel, txt, num, dtp }) c.Page = page;
            // ToList drains the sequence returned by CheckModelViewComposition, so any deferred
            // steps in it run before the tests touch the controls' ModelData.
            var root = new ModelContainer();
            ((IWebAppControlModelNode)root).CheckModelViewComposition(host, root).ToList();
            return (panel, txt, num, dtp);
        }

        static string ToJson(IWebAppControlModelNode node, SerializableDataMode mode)
        {
            // The request mode decides what CollectSerializableData gathers, and the converter
            // writes it in the form the tests parse and later read back with the same converter.
            var data = node.CollectSerializableData(new SerializableDataEventArgs { RequestMode = mode });
            return JsonConvert.SerializeObject(data, KoDataJsonConverter.Instance);
        }

        [Fact]
        public void ModelTreeGoesToJsonAndPostedJsonIsReadBackAndValidated()
        {
            var (panel, txt, num, dtp) = Compose();
            txt.ModelData.Value = "Anna";
            num.ModelData.Value = 3m;

            // The text was set after composition, so it is expected in both the Full and the
            // DirtyOnly output, along with the text box's ID.
            foreach (var mode in new[] { SerializableDataMode.Full, SerializableDataMode.DirtyOnly })
            {
                var json = JObject.Parse(ToJson(panel.ModelData, mode));
                Assert.Contains("Anna", json.ToString());
                Assert.Contains("txtName", json.ToString());
            }

            // The client posts the tree back with the text emptied and the number changed.
            string posted = ToJson(panel.ModelData, SerializableDataMode.Full).Replace("\"Anna\"", "\"\"").Replace("3.0", "7");
            // The replacements above depend on exact serialized forms: the text as "Anna" and the
            // decimal 3 as 3.0, which become "" and 7.
            var postData = JsonConvert.DeserializeObject<IWebAppSerializableData>(posted, KoDataJsonConverter.Instance);
            // Required flags are set after serializing and before spreading, so validation sees
            // the posted values: an empty required text, a required number of 7, and an empty date
            // that is not required.
            txt.Validation.Required = true;
            num.Validation.Required = true;
            dtp.Validation.Required = false;
            // SpreadSerializableData writes the posted values into the nodes and returns the
            // validation results; exactly one entry is expected.
            var results = panel.ModelData.SpreadSerializableData(postData);

            // Convert.ToDecimal accepts the number whatever numeric type it comes back as.
            Assert.Equal(7m, Convert.ToDecimal(num.ModelData.Value));
            Assert.Equal("", txt.ModelData.Value);
            // Only the emptied required text is reported.
            Assert.Single(results);
        }

        // A panel with the given controls, bound to the data set and composed as the page does.
        static KoPanel Bind(DataSet ds, params Control[] controls)
        {
            var page = KoControlsTests.NewPage();
            var panel = new KoPanel { ID = "pnl" };
            foreach (var c in controls) panel.Controls.Add(c);
            // setPage recurses through children, so controls nested in an inner panel, as in
            // NearestNodesAreFoundOnce, also get the page.
            void setPage(Control c) { c.Page = page; foreach (Control k in c.Controls) setPage(k); }
            setPage(panel);
            var host = new Control();
            host.Controls.Add(panel);
            var root = new ModelContainer();
            ((IWebAppControlModelNode)root).CheckModelViewComposition(host, root).ToList();
            // DataBind receives the whole data set; DataMember values such as Obj.Name name the
            // table and the column. The second argument is passed as null.
            panel.ModelData.DataBind(ds, null);
            return panel;
        }

        [Fact]
        public void PostedValuesEqualToTheStoredOnesLeaveTheRowUnchanged()
        {
            var ds = new DataSet();
            var dt = ds.Tables.Add("Obj");
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("FK_Ort", typeof(Guid));
            dt.Rows.Add("Anna", Guid.NewGuid());
            // AcceptChanges puts the row into the Unchanged state that the final assertion expects
            // it to keep.
            dt.AcceptChanges();
            var panel = Bind(ds, new KoTextBox { ID = "txtName", DataMember = "Obj.Name" }, new KoLookUp { ID = "lkpOrt", DataMember = "Obj.FK_Ort" });

            // The client posts the tree back as it got it: the Guid key comes back as its text.
            var postData = JsonConvert.DeserializeObject<IWebAppSerializableData>(ToJson(panel.ModelData, SerializableDataMode.Full), KoDataJsonConverter.Instance);
            panel.ModelData.SpreadSerializableData(postData);
            // The unedited post is written back into the data set; values equal to the stored
            // ones, including the Guid that arrives as text, must not mark the row as modified.
            panel.ModelData.PostBackData(ds);

            Assert.Equal(DataRowState.Unchanged, dt.Rows[0].RowState);
        }

        [Fact]
        public void APostedMultiSelectionIsWrittenToTheDetailTable()
        {
            var ds = new DataSet();
            var obj = ds.Tables.Add("Obj");
            obj.Columns.Add("PK_Obj", typeof(Guid));
            var pk = Guid.NewGuid();
            obj.Rows.Add(pk);
            var tag = ds.Tables.Add("Tag");
            tag.Columns.Add("PK_Tag", typeof(int));
            tag.Columns.Add("Name", typeof(string));
            // The tags get the keys 1, 2 and 3 from the running row count.
            foreach (var t in new[] { "a", "b", "c" }) tag.Rows.Add(tag.Rows.Count + 1, t);
            var detail = ds.Tables.Add("ObjZuTag");
            detail.Columns.Add("FK_Obj", typeof(Guid));
            detail.Columns.Add("FK_Tag", typeof(int));
            detail.Rows.Add(pk, 1);
            // Both members give a table followed by its columns, all of which are created above;
            // the detail table starts with a link to tag 1.
            var mdd = new KoMultiDropDown { ID = "mddTag", DataItemMember = "Tag.PK_Tag,Name", DetailItemMember = "ObjZuTag.FK_Tag,FK_Obj" };
            var panel = Bind(ds, mdd);

            // The client posts tags 2 and 3 instead of 1; the page binds its data again before it takes the post.
            var posted = JObject.Parse(ToJson(panel.ModelData, SerializableDataMode.Full));
            // The selection is posted as a comma-separated list of tag keys, under children keyed
            // by the control's ClientID.
            posted["children"][mdd.ClientID]["val"] = "2,3";
            panel.ModelData.SpreadSerializableData(JsonConvert.DeserializeObject<IWebAppSerializableData>(posted.ToString(), KoDataJsonConverter.Instance));
            // DataBind runs again between spreading and posting back, and the posted selection is
            // expected to survive it.
            panel.ModelData.DataBind(ds, null);
            panel.ModelData.PostBackData(ds);

            // Only CurrentRows are counted, so a deleted link row for tag 1 is left out; the
            // remaining keys are sorted before they are compared.
            Assert.Equal(new[] { 2, 3 }, detail.Select(null, null, DataViewRowState.CurrentRows).Select(r => (int)r["FK_Tag"]).OrderBy(v => v));
        }

        [Fact]
        public void GridChangesAfterAMissingRowAreStillApplied()
        {
            var ds = new DataSet();
            var dt = ds.Tables.Add("Obj");
            dt.Columns.Add("PK_Obj", typeof(Guid));
            dt.Columns.Add("Name", typeof(string));
            // Rows.Find in the assertions needs this primary key.
            dt.PrimaryKey = new[] { dt.Columns["PK_Obj"] };
            Guid a = Guid.NewGuid(), b = Guid.NewGuid(), gone = Guid.NewGuid();
            dt.Rows.Add(a, "a");
            dt.Rows.Add(b, "b");
            // The grid is neither put on a page nor composed; PostBackData is called directly with
            // the table and a batch text.
            var grid = new NigGrid { ID = "grd", DataMember = "Obj" };

            // A change and a delete of a row another user removed come first in the batch.
            grid.ModelData.PostBackData(dt, "[{type:'cell',rowId:'" + gone + "',col:'Name',value:'x'},{type:'cell',rowId:'" + a + "',col:'Name',value:'a2'},"
                + "{type:'deleterow',rowId:'" + gone + "'},{type:'deleterow',rowId:'" + b + "'}]");

            // The change to a comes after a change to a row that is not in the table and must
            // still land, and b's delete comes after a delete of that same missing row.
            Assert.Equal("a2", dt.Rows.Find(a)["Name"]);
            Assert.Null(dt.Rows.Find(b));
        }

        [Fact]
        public void BuildingATreeLeavesUnchangedRowsUnchanged()
        {
            var dt = new DataTable("Obj");
            dt.Columns.Add("PK_Tree", typeof(Guid));
            dt.Columns.Add("FK_Vorgaenger", typeof(Guid));
            dt.Columns.Add("Ebene", typeof(int));
            Guid a = Guid.NewGuid();
            // The root row has Guid.Empty as its parent key, and the child points to it at level
            // 2.
            dt.Rows.Add(a, Guid.Empty, 1);
            dt.Rows.Add(Guid.NewGuid(), a, 2);
            dt.AcceptChanges();

            // BuildTree must return a result, and per the checks below it may add a TreeNodeType
            // column but must leave every row Unchanged.
            Assert.NotNull(new GridModel { TreeBuildMode = TreeBuildStrategyEnum.MitFKParent }.BuildTree(dt));

            Assert.All(dt.Rows.Cast<DataRow>(), r => Assert.Equal(DataRowState.Unchanged, r.RowState));
            // The root row is expected to get node type 1.
            Assert.Equal(1, dt.Rows[0]["TreeNodeType"]);
        }

        [Fact]
        public void NumberTakesItsUnitFactorFromItsOwnTable()
        {
            var ds = new DataSet();
            ds.Tables.Add("Obj").Columns.Add("Menge", typeof(decimal));
            ds.Tables["Obj"].Rows.Add(2500m);
            ds.Tables.Add("Einheit").Columns.Add("Faktor", typeof(decimal));
            ds.Tables["Einheit"].Rows.Add(1000m);
            // DataEhFaktor points to a column in a different table from DataMember, so binding
            // must read 1000 from Einheit, not 2500 from Obj.
            var num = new KoNumeric { ID = "numMenge", DataMember = "Obj.Menge", DataEhFaktor = "Einheit.Faktor" };
            Bind(ds, num);

            Assert.Equal(1000m, num.EhFaktor);
        }

        [Fact]
        public void PlaceholderIsReadAgainOnTheNextBind()
        {
            var ds = new DataSet();
            ds.Tables.Add("Obj").Columns.Add("Name", typeof(string));
            ds.Tables["Obj"].Rows.Add("Anna");
            ds.Tables.Add("Hint").Columns.Add("Text", typeof(string));
            ds.Tables["Hint"].Rows.Add("Vorname");
            var txt = new KoTextBox { ID = "txtName", DataMember = "Obj.Name", DataPlaceholderText = "Hint.Text" };
            var panel = Bind(ds, txt);
            // After the first bind, the property holds the bound text instead of the column path
            // it was given.
            Assert.Equal("Vorname", txt.DataPlaceholderText);

            ds.Tables["Hint"].Rows[0]["Text"] = "Nachname";
            // Binding again after the hint row changes must pick up the new text.
            panel.ModelData.DataBind(ds, null);
            Assert.Equal("Nachname", txt.DataPlaceholderText);
        }

        [Fact]
        public void NearestNodesAreFoundOnce()
        {
            var txt = new KoTextBox { ID = "txtName" };
            var inner = new KoPanel { ID = "pnlInner" };
            inner.Controls.Add(txt);
            // The tree is pnl holding pnlInner, which holds txtName, with numCount as a sibling of
            // pnlInner.
            Bind(new DataSet(), inner, new KoNumeric { ID = "numCount" });

            // The text box itself, then the sibling of its panel; the panel's branch is not searched again.
            var found = txt.ModelData.FindNearestNodes(n => true, false, true).Select(n => ((Control)n.WebControl).ID);

            // Neither panel appears, even though the predicate accepts every node, and the order
            // is fixed: the text box first, then numCount.
            Assert.Equal(new[] { "txtName", "numCount" }, found);
        }

        [Fact]
        public void APostedNullFieldIsSkipped()
        {
            var (panel, txt, num, dtp) = Compose();
            txt.ModelData.Value = "Anna";
            // The client posts the tree with the name changed and the date field as null.
            var posted = JObject.Parse(ToJson(panel.ModelData, SerializableDataMode.Full).Replace("\"Anna\"", "\"Berta\""));
            // The date entry must exist before it is replaced, so the test nulls an entry that is
            // really there.
            Assert.NotNull(posted["children"][dtp.ClientID]);
            posted["children"][dtp.ClientID] = JValue.CreateNull();
            var postData = JsonConvert.DeserializeObject<IWebAppSerializableData>(posted.ToString(), KoDataJsonConverter.Instance);
            // Spreading must skip the null child and still apply the name change.
            panel.ModelData.SpreadSerializableData(postData);
            Assert.Equal("Berta", txt.ModelData.Value);
        }

        [Fact]
        public void ATreeSetUpWithAnotherNodeTypeColumnGetsThatColumn()
        {
            var dt = new DataTable("Obj");
            dt.Columns.Add("PK_Tree", typeof(Guid));
            dt.Columns.Add("FK_Vorgaenger", typeof(Guid));
            dt.Columns.Add("Ebene", typeof(int));
            // The table holds the default node type column, but the tree is set up with another one.
            dt.Columns.Add("TreeNodeType", typeof(int));

            // Knotentyp is passed last as the node type column name; the call must return true and
            // add that column even though TreeNodeType already exists.
            Assert.True(new TreeVorgaengerBuildStrategy().InitVorgaengerStrategy(dt, "PK_Tree", "FK_Vorgaenger", "Ebene", true, null, null, false, null, "Knotentyp"));

            Assert.True(dt.Columns.Contains("Knotentyp"));
        }
    }
}
