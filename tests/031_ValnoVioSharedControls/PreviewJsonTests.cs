/*
 * Tests the JSON model that PreviewPageController builds for a custom field set. The test calls
 * its private static getModelJSON by reflection with language de, culture de-DE, a read-only flag
 * and false. The model is a section with the id cfsSample holding one entry per field, each with
 * its result id, control type, value and label.
 */
using System;
using System.Reflection;
using Newtonsoft.Json.Linq;
using ValnoVio.Shared.Controls.CustomFields;
using ValnoVio.Shared.CustomFields;
using WebApp.ControlModel.Interfaces;
using Xunit;

namespace Tests.SharedControlsTests
{
    public class PreviewJsonTests
    {
        // The JSON the preview control hands to the page's setModelAndLanguage/updateModel (the IE WebBrowser that
        // receives it is not in Mono).
        private static JObject ModelJson(CustomFieldSet form, bool readOnly) =>
            JObject.Parse((string)typeof(PreviewPageController).GetMethod("getModelJSON", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { form, "de", "de-DE", readOnly, false }));

        [Fact]
        public void PreviewModelHoldsEachFieldWithItsValueUnderTheSampleSection()
        {
            var idSet = Guid.NewGuid();
            var form = CustomFieldFactory.CreateFieldSet(idSet, "de", Guid.Empty);
            var name = form.CreateField<CustomField_TextInput>();
            name.Label = new LocalizableProperty("Name");
            form.CreateField<CustomField_Checkbox>();
            // The value is set through a result set fetched from the form before the model is
            // built, and the model shows that value.
            var nameResult = form.GetResultSet().Find(name.IDCustomField);
            nameResult.SetResult("Muster <AG>");

            var json = ModelJson(form, readOnly: true);
            Assert.Equal("cfsSample", (string)json["info"]["id"]);
            Assert.Equal((int)ControlViewType.KoControlSection, (int)json["info"]["typ"]);
            Assert.Equal(idSet, (Guid)json["idFields"]);
            var fields = (JArray)json["fields"];
            Assert.Equal(2, fields.Count);
            // Field ids are the result ids, not the field ids, written as 32 hex digits without
            // hyphens (format N).
            Assert.Equal(nameResult.IDCustomFieldResult.ToString("N"), (string)fields[0]["info"]["id"]);
            Assert.Equal((int)ControlViewType.KoControlText, (int)fields[0]["info"]["typ"]);
            // The value keeps <AG> unescaped inside the JSON string, and txt carries the label in
            // language de.
            Assert.Equal("Muster <AG>", (string)fields[0]["val"]);
            Assert.Equal("Name", (string)fields[0]["txt"]);
        }
    }
}
