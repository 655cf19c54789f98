/*
 * Turns JSON posted back from the Knockout client into typed serializable control data objects.
 * ReadJson loads one JSON object and reads its "info" member as a KoSerializableInfo. It hands
 * info, the raw object and the serializer to Create, which switches on the control type and calls
 * the matching static factory. Create takes the value from "val" and, for some controls, from
 * extra members such as "time", "tval", "gridData", "dateFrom" and "dateTo". Json.NET's Populate
 * then copies the matching JSON members onto the new instance, and writing is left to the
 * serializer's default handling because CanWrite is false.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;

namespace WebApp.KnockoutControls.KnockoutSerializer
{
    /// <summary>
    /// Accepts any type assignable to IWebAppSerializableData, but the concrete class created comes
    /// from the control type in "info", not from objectType.
    /// </summary>
    public class KoDataJsonConverter : JsonConverter
    {
        /// <summary>
        /// One shared instance, reached through Instance; the converter keeps no per-call state, so
        /// every read can reuse it.
        /// </summary>
        private static readonly KoDataJsonConverter _Instance = new KoDataJsonConverter();
        protected KoDataJsonConverter()
        {
        }

        public static KoDataJsonConverter Instance
        {
            get { return _Instance; }
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override bool CanConvert(Type objectType)
        {
            if (objectType != null && typeof(IWebAppSerializableData).IsAssignableFrom(objectType))
                return true;

            return false;
        }

        public override object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer)
        {
            // A JSON null gives a null object without reading further.
            if (reader.TokenType == JsonToken.Null)
                return null;
            // Load consumes the whole object from the reader, so every later step works on jObject
            // rather than on reader.
            JObject jObject = JObject.Load(reader);
            JToken info = jObject["info"];
            // An object without an "info" member is read as null, and nothing else in it is used.
            if(info != null) 
            {
                // Converting with the passed serializer applies its settings and converters to the
                // info part as well.
                var infoObj = info.ToObject<KoSerializableInfo>(serializer);
                var item = Create(objectType, jObject, infoObj, serializer);
                // jObject has already been read off the original reader, so Populate needs a fresh
                // reader over it; properties present in the JSON are set after the factory ran and
                // so end up with the JSON's value.
                serializer.Populate(jObject.CreateReader(), item);
                return item;
            }
            return null;
        }

        private KoSerializableData Create(Type objectType, JObject jObject, KoSerializableInfo info, JsonSerializer serializer)
        {
            var controlType = info.ControlType;
            var controlID = info.ClientID;
            var val = jObject["val"];
            // valValue stays null when "val" is missing.
            object valValue = null;
            // HasValues is true only for tokens with children such as arrays or objects, so a
            // plain scalar val is taken from its underlying value; the date and numeric cases read val
            // directly instead.
            if (val != null && val.HasValues) 
            {
                valValue = val.Value<object>();
            }
            else if (val is JValue)
            {
                // For a scalar this is the CLR value Json.NET parsed, such as a string, long,
                // double, bool or DateTime, and null for a JSON null.
                valValue = ((JValue)val).Value;
            }

            switch (controlType)
            {
                // Container kinds are built from info alone; "val" is not used for them.
                case ControlViewType.ContainerControl:
                case ControlViewType.ContainerGroup:
                case ControlViewType.ContainerTPL:
                // Panels and tabs write themselves as containers (CreateSerializableData) and are read back as such.
                case ControlViewType.PanelView:
                case ControlViewType.KoTabControl:
                case ControlViewType.KoTabPage:
                    return KoJsonSerializableContainer.CreateContainer(info);
                case ControlViewType.DateTimePicker:
                    {
                        object newDate = null;
                        object newTime = null;
                        // parsedDateTime and parsedTime serve only as out targets; newDate and
                        // newTime stay null unless a value is actually read, so a missing, empty
                        // or unparsable entry gives null rather than MinValue.
                        DateTime parsedDateTime = DateTime.MinValue;
                        DateTime parsedTime = DateTime.MinValue;
                        if (val != null)
                        {
                            string strDateTime = val.ToString();
                            // A Date token is one the reader already recognised as a date; any
                            // other token falls back to DateTime.TryParse on its text, which uses
                            // the current culture.
                            if (val.Type == JTokenType.Date)
                            {
                                parsedDateTime = val.ToObject<DateTime>(serializer);
                                newDate = parsedDateTime;
                            }
                            else if (!String.IsNullOrEmpty(strDateTime) && DateTime.TryParse(strDateTime, out parsedDateTime))
                            {
                                newDate = parsedDateTime;
                            }
                        }

                        // The time part arrives separately in "time" and goes through the same two
                        // paths as "val".
                        var time = jObject["time"];
                        if (time != null)
                        {
                            string strDateTime = time.ToString();
                            if (time.Type == JTokenType.Date)
                            {
                                parsedTime = time.ToObject<DateTime>(serializer);
                                newTime = parsedTime;
                            }
                            else if (!String.IsNullOrEmpty(strDateTime) && DateTime.TryParse(strDateTime, out parsedTime))
                            {
                                newTime = parsedTime;
                            }
                        }
                        return KoJsonSerializableDate.CreateDate(info, newDate, newTime);
                    }
                case ControlViewType.DropDownList:
                    return KoJsonSerializableDrpData.CreateDrp(info, valValue);
                case ControlViewType.LookupList:
                    {
                        // "tval" carries the lookup's text, passed on as a string, or null when it
                        // is absent.
                        var lookUpValue = jObject["tval"];
                        return KoJsonSerializableLookupData.Create(info, valValue, lookUpValue != null ? lookUpValue.ToString() : null);
                    }
                case ControlViewType.GridTable:
                    {
                        var gridData = jObject["gridData"];
                        // The grid rows are passed on as the JSON text of "gridData", not as
                        // parsed objects.
                        return KoJsonSerializableGridData.CreateGrid(info, valValue, gridData != null ? gridData.ToString() : null);
                    }
                case ControlViewType.MultiList:
                    return KoJsonSerializableMultiDrpData.CreateMultiReturn(info, valValue);
                case ControlViewType.DateRange:
                    {
                        var dateFrom = jObject["dateFrom"];
                        var dateTo = jObject["dateTo"];
                        DateTime? newDateFrom = null;
                        DateTime? newDateTo = null;

                        // Only tokens of type Date are taken; a "dateFrom" or "dateTo" that is
                        // missing or was left as a plain string leaves that end null.
                        if (dateFrom != null && dateFrom.Type == JTokenType.Date)
                        {
                            newDateFrom = dateFrom.ToObject<DateTime>(serializer);
                        }
                        if (dateTo != null && dateTo.Type == JTokenType.Date)
                        {
                            newDateTo = dateTo.ToObject<DateTime>(serializer);
                        }

                        return KoJsonSerializableDateRangeData.CreateDateRange(info, newDateFrom, newDateTo);
                    }
                case ControlViewType.CustomManagement:
                    {
                        return KoSerializableCustomFieldSet.CreateCustomField(info);
                    }
                case ControlViewType.SpinEdit:
                    {
                        // valValue is turned into text with the invariant culture and parsed as a
                        // decimal under NumberStyles.Number. A double 3.5 becomes 3.5m, and the
                        // string "1,234.5" becomes 1234.5m.
                        if (val != null)
                        {
                            val.ToString();
                            decimal parsedFloat = 0;
                            // A value that does not parse as a decimal leaves valValue as it was.
                            if (decimal.TryParse(Convert.ToString(valValue, CultureInfo.InvariantCulture), NumberStyles.Number, CultureInfo.InvariantCulture, out parsedFloat))
                            {
                                valValue = parsedFloat;
                            }
                        }
                        return KoJsonSerializableNumericData.CreateNumeric(info, valValue, null, 1);
                    }
                default:
                    // Every other control type becomes a plain value holder around valValue.
                    return KoJsonSerializableValueData.Create(info, valValue);
            }

        }


        public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer)
        {
            // don't implement because create json wiht standard writer this is changed with normale JSON.NET process
            throw new NotFiniteNumberException();
        }
    }
}
