/*
 * Looks up two named localized objects through the localization service from
 * ServiceManager.Current and turns each one's attributes into a compact JSON object of name to
 * text. Both public getters use the same helper, and each returns null when the lookup throws or
 * finds no attributes.
 */
using Ecert.Onsite.Core.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages.CustomFields
{
    public class CustomFieldLocText
    {
        public static string GetValidationText()
        {
            try
            {
                var obj = ServiceManager.Current
                    .GetService<ILocalizationService>()
                    .GetObject("ValidationText");

                return SerializeLocObject(obj);
            }
            catch (Exception) { }
            return null;
        }
        public static string GetStandardTexte()
        {
            try
            {
                var obj = ServiceManager.Current
                    .GetService<ILocalizationService>()
                    .GetObject("StandardTexte");

                return SerializeLocObject(obj);
            }
            catch (Exception) { }
            return null;
        }

        static string SerializeLocObject(LocalizedObject locObject)
        {
            var tempDict = new Dictionary<string, string>();

            if (locObject != null && locObject.Attributes != null && locObject.Attributes.Count > 0)
            {
                foreach (var attr in locObject.Attributes)
                {
                    // The key is each attribute's own Name, not the collection key; a duplicate or
                    // null name makes Add throw, and the caller's catch then turns the whole
                    // result into null.
                    tempDict.Add(attr.Value.Name, attr.Value.Text);
                }
            }

            // An empty or missing object yields null rather than "{}".
            if (tempDict.Count > 0)
            {
                var serializer = new JsonSerializer()
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    ObjectCreationHandling = ObjectCreationHandling.Replace,
                    MissingMemberHandling = MissingMemberHandling.Ignore,
                    DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                    DateFormatHandling = DateFormatHandling.MicrosoftDateFormat,
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    StringEscapeHandling = StringEscapeHandling.EscapeHtml
                };
                using (var sw = new StringWriter())
                {
                    using (var writer = new JsonTextWriter(sw)
                    {
                        Formatting = Formatting.None,
                        QuoteChar = (char)34
                    })
                    {
                        // For example, one attribute named "Required" with text "Needed"
                        // serializes to {"Required":"Needed"} with no whitespace.
                        serializer.Serialize(writer, tempDict);
                        return sw.ToString();
                    }
                }
            }
            return null;
        }
    }
}
