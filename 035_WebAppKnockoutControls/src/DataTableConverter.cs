/*
 * Provides two Json.NET converters: one writes a string value verbatim as raw JSON, the other
 * writes a DataTable as an array of row objects limited to chosen columns. The table converter
 * needs NigColumns set before serializing and takes null handling and property naming from the
 * serializer's settings.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Midetec.Core.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace WebApp.KnockoutControls
{
    /// <summary>
    /// Applies to any string-typed value and emits it as a raw JSON token with no quotes or
    /// escaping, so the string must already be valid JSON; for example "42" is written as 42, not
    /// "42".
    /// </summary>
    public class NoValueQuoteConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var s = value as string;
            writer.WriteRawValue(s);
        }

        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new System.NotImplementedException();
        }

        public override bool CanConvert(System.Type objectType)
        {
            return typeof(string).IsAssignableFrom(objectType);
        }
    }

    public class MidetecDataTableConverter : DataTableConverter
    {
        public List<NigColumn> NigColumns { get; set; }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var table = (DataTable)value;
            var dcr = serializer.ContractResolver as DefaultContractResolver;
            writer.WriteStartArray();

            foreach (DataRow row in table.Rows)
            {
                writer.WriteStartObject();
                // A column is written when its ColumnName matches an entry in NigColumns or it
                // belongs to the primary key, so NigColumns must not be null. With
                // NullValueHandling.Ignore, null and DBNull cells are skipped too, so rows can
                // produce objects with different property sets.
                foreach (DataColumn col in from DataColumn index in row.Table.Columns where NigColumns.Find(item => item.ColumnName == index.ColumnName) != null || table.PrimaryKey.Contains(index) 
                                           where serializer.NullValueHandling != NullValueHandling.Ignore || (row[index] != null && row[index] != System.DBNull.Value) select index)
                {
                    writer.WritePropertyName(dcr != null ? dcr.GetResolvedPropertyName(col.ColumnName) : col.ColumnName);
                    serializer.Serialize(writer, row[col]);
                }
                writer.WriteEndObject();
            }
            writer.WriteEndArray();
        }
    }
}
