using System;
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
            var page = KoControlsTests.NewPage();
            var panel = new KoPanel { ID = "pnl" };
            var txt = new KoTextBox { ID = "txtName" };
            var num = new KoNumeric { ID = "numCount" };
            var dtp = new KoDate { ID = "dtpDay" };
            panel.Controls.Add(txt);
            panel.Controls.Add(num);
            panel.Controls.Add(dtp);
            var host = new Control();
            host.Controls.Add(panel);
            foreach (var c in new Control[] { panel, txt, num, dtp }) c.Page = page;
            var root = new ModelContainer();
            ((IWebAppControlModelNode)root).CheckModelViewComposition(host, root).ToList();
            return (panel, txt, num, dtp);
        }

        static string ToJson(IWebAppControlModelNode node, SerializableDataMode mode)
        {
            var data = node.CollectSerializableData(new SerializableDataEventArgs { RequestMode = mode });
            return JsonConvert.SerializeObject(data, KoDataJsonConverter.Instance);
        }

        [Fact]
        public void ModelTreeGoesToJsonAndPostedJsonIsReadBackAndValidated()
        {
            var (panel, txt, num, dtp) = Compose();
            txt.ModelData.Value = "Anna";
            num.ModelData.Value = 3m;

            foreach (var mode in new[] { SerializableDataMode.Full, SerializableDataMode.DirtyOnly })
            {
                var json = JObject.Parse(ToJson(panel.ModelData, mode));
                Assert.Contains("Anna", json.ToString());
                Assert.Contains("txtName", json.ToString());
            }

            // The client posts the tree back with the text emptied and the number changed.
            string posted = ToJson(panel.ModelData, SerializableDataMode.Full).Replace("\"Anna\"", "\"\"").Replace("3.0", "7");
            var postData = JsonConvert.DeserializeObject<IWebAppSerializableData>(posted, KoDataJsonConverter.Instance);
            txt.Validation.Required = true;
            num.Validation.Required = true;
            dtp.Validation.Required = false;
            var results = panel.ModelData.SpreadSerializableData(postData);

            Assert.Equal(7m, Convert.ToDecimal(num.ModelData.Value));
            Assert.Equal("", txt.ModelData.Value);
            // Only the emptied required text is reported.
            Assert.Single(results);
        }
    }
}
