/*
 * Tests CustomFieldFactory and the field sets it creates. A form is serialized to XML together
 * with its answers, deserialized again and validated. Text length rules are checked, and a listing
 * of stored answers is built against a definition edited after the answers were saved. Answers
 * live in a result set obtained from the form and are looked up by field id.
 */
using System;
using ValnoVio.Shared.CustomFields;
using Xunit;

namespace Tests.SharedTests
{
    public class CustomFieldTests
    {
        [Fact]
        public void FormRoundTripsAsXmlAndARequiredFieldLeftEmptyFailsValidation()
        {
            var idSet = Guid.NewGuid();
            var form = CustomFieldFactory.CreateFieldSet(idSet, "de", Guid.Empty);
            var name = form.CreateField<CustomField_TextInput>();
            name.Required = true;
            name.Label = new LocalizableProperty("Name");
            form.CreateField<CustomField_Checkbox>();

            string definition = CustomFieldFactory.Serialize(form);
            string results = CustomFieldFactory.SerializeResultSet(form.GetResultSet());

            Assert.True(CustomFieldFactory.DeSerialize(idSet, definition, Guid.Empty, results, out CustomFieldSet loaded));
            Assert.Equal(2, loaded.Fields.Count);
            Assert.True(loaded.Fields[0].Required);
            Assert.Equal("Name", loaded.Fields[0].Label.GetLocalizedText("de"));
            // The reloaded form hashes the same as the original, so the XML round trip keeps
            // everything the hash covers.
            Assert.Equal(CustomFieldFactory.ComputeHash(form), CustomFieldFactory.ComputeHash(loaded));

            var resultSet = loaded.GetResultSet();
            // The required name field has no answer yet, so validation fails until a value is set.
            Assert.False(resultSet.Validate());
            resultSet.Find(loaded.Fields[0].IDCustomField).SetResult("Muster AG");
            Assert.True(resultSet.Validate());

            // XML that is not a field set makes DeSerialize return false and hand back the shared
            // CustomFieldSet.Empty instance rather than null.
            Assert.False(CustomFieldFactory.DeSerialize(idSet, "<kein/>", out CustomFieldSet broken));
            Assert.Same(CustomFieldSet.Empty, broken);
        }

        [Fact]
        public void TextLengthRulesApplyToTheTrimmedText()
        {
            var form = CustomFieldFactory.CreateFieldSet(Guid.NewGuid(), "de", Guid.Empty);
            var code = form.CreateField<CustomField_TextInput>();
            code.MinLength = 2;
            code.MaxLength = 4;
            var results = form.GetResultSet();
            var result = results.Find(code.IDCustomField);

            // With MinLength 2 and MaxLength 4, "  ab  " trims to "ab" (2 characters) and passes.
            // "abcde" has 5 characters and fails, and " " trims to 0 characters and fails.
            result.SetResult("  ab  ");
            Assert.True(results.Validate());
            result.SetResult("abcde");
            Assert.False(results.Validate());
            result.SetResult(" ");
            Assert.False(results.Validate());
        }

        [Fact]
        public void ListingKeepsFieldsWithTheSameLabelAndShowsChoicesNoLongerDefinedAsStored()
        {
            var idSet = Guid.NewGuid();
            var form = CustomFieldFactory.CreateFieldSet(idSet, "de", Guid.Empty);
            var vorname = form.CreateField<CustomField_TextInput>();
            vorname.Label = new LocalizableProperty("Name");
            var nachname = form.CreateField<CustomField_TextInput>();
            nachname.Label = new LocalizableProperty("Name");
            var farbe = form.CreateField<CustomField_Dropdown>();
            farbe.Label = new LocalizableProperty("Farbe");
            var sorten = form.CreateField<CustomField_MultiDropdown>();
            sorten.Label = new LocalizableProperty("Sorten");
            foreach (var list in new[] { farbe.Items, sorten.Items })
            {
                list.Add(new CustomListItem { Value = 1, Text = new LocalizableProperty("eins") });
                list.Add(new CustomListItem { Value = 2, Text = new LocalizableProperty("zwei") });
            }
            var results = form.GetResultSet();
            results.Find(vorname.IDCustomField).SetResult("Anna");
            results.Find(nachname.IDCustomField).SetResult("Muster");
            results.Find(farbe.IDCustomField).SetResult(2);
            results.Find(sorten.IDCustomField).SetResult("1,2");
            string stored = CustomFieldFactory.SerializeResultSet(results);
            // The definition is edited after the answers were stored.
            farbe.Items.RemoveAt(1);
            sorten.Items.RemoveAt(1);

            // The listing uses the edited definition but the answers stored before the edit.
            var listing = CustomFieldFactory.GetCustomFieldsWithValues(idSet, CustomFieldFactory.Serialize(form), Guid.Empty, stored, out CustomFieldSet loaded, "de");

            Assert.Equal("Anna", listing["Name"]);
            // The second field labelled Name is not dropped. Its key gets the field's Name in
            // parentheses.
            Assert.Equal("Muster", listing["Name (" + nachname.Name + ")"]);
            // Choice 2 no longer exists in the Dropdown, so the stored value 2 is shown instead of
            // the text zwei.
            Assert.Equal("2", listing["Farbe"]);
            // In the multi-choice answer "1,2", choice 1 is still defined and shows as eins, while
            // 2 shows as stored.
            Assert.Equal("eins,2", listing["Sorten"]);
        }
    }
}
