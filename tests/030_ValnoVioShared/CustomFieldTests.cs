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
            Assert.Equal(CustomFieldFactory.ComputeHash(form), CustomFieldFactory.ComputeHash(loaded));

            var resultSet = loaded.GetResultSet();
            Assert.False(resultSet.Validate());
            resultSet.Find(loaded.Fields[0].IDCustomField).SetResult("Muster AG");
            Assert.True(resultSet.Validate());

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

            result.SetResult("  ab  ");
            Assert.True(results.Validate());
            result.SetResult("abcde");
            Assert.False(results.Validate());
            result.SetResult(" ");
            Assert.False(results.Validate());
        }
    }
}
