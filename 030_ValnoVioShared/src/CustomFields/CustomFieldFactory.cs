/*
 * Converts custom field definitions (CustomFieldSet) and their filled-in answers
 * (CustomFieldResultSet) to and from XML text with DataContractSerializer, and derives display
 * strings, MD5 hashes and sample data from them. Definitions and answers are stored as separate
 * texts, and each kind has its own static resolver, which every read, write and hash of that kind
 * uses. The combined DeSerialize overload reads the definition first and then attaches the stored
 * answers, or builds a new answer set when none are stored. DataRow helpers read these texts from
 * columns and write them back, validating the answers before they are stored. A sample-data
 * section builds a field set with configurable counts of each field kind, and a one-row DataTable
 * that holds it in serialized form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using Midetec.Core;
using Midetec.Core.Data;

namespace ValnoVio.Shared.CustomFields
{
    /// <summary>
    /// Has only static members, so it works as a set of helper functions and keeps no per-instance
    /// state; its only state is the two resolver fields below.
    /// </summary>
    public class CustomFieldFactory
    {
        /// <summary>
        /// Every read, write and hash of a CustomFieldSet in this class uses this one instance:
        /// Serialize, DeSerialize and ComputeHash(CustomFieldSet). Types are therefore resolved the
        /// same way on the way out and on the way back in.
        /// </summary>
        static readonly CustomFieldResolver<CustomField> resolver = new CustomFieldResolver<CustomField>();
        /// <summary>
        /// The result-set counterpart of resolver. SerializeResultSet, DeserializeResultSet and
        /// ComputeHash(CustomFieldResultSet) all use it, so stored answer text reads back with the
        /// same type resolution it was written with.
        /// </summary>
        static readonly CustomFieldResolver<CustomFieldResult> resultResolver = new CustomFieldResolver<CustomFieldResult>();

        /// <summary>
        /// Wandelt das CustomFieldObjekt in einen serialisierten String um
        /// </summary>
        /// <param name="fields"></param>
        /// <returns></returns>
        public static string Serialize(CustomFieldSet fields)
        {
            // The MemoryStream gathers the serializer's output bytes, which are then read back as
            // text, so the XML never has to be built as a string first.
            using (MemoryStream stream = new MemoryStream())
            {
                // The serializer takes no extra known types and allows at most 65536 objects in
                // the graph; WriteObject throws on a larger graph. Because
                // preserveObjectReferences is false, an object reached through two references is
                // written out twice rather than linked.
                var serializer = new DataContractSerializer(typeof(CustomFieldSet), null, 65536, false, false, null, resolver);
                serializer.WriteObject(stream, fields);
                // WriteObject leaves the position at the end of the written data. Without
                // rewinding to the start, ReadToEnd would find nothing left and return an empty
                // string.
                stream.Seek(0, SeekOrigin.Begin);
                // StreamReader decodes the UTF-8 bytes that the serializer writes and returns them
                // as one XML string.
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Wandelt einen String (z.B. aus einem _CONTROL) oder einer Datenbank in ein CustomFieldObjekt um
        /// </summary>
        /// <param name="PK_CustomFieldSet">ID of the field set</param>
        /// <param name="stream">Serialized from DB</param>
        /// <param name="fieldSet"></param>
        /// <returns></returns>
        public static bool DeSerialize(Guid PK_CustomFieldSet, string stream, out CustomFieldSet fieldSet)
        {

            // Uses the same settings and resolver as Serialize, so any text that Serialize
            // produced can be read back by this method.
            DataContractSerializer serializer = new DataContractSerializer(typeof(CustomFieldSet), null, 65536, false, false, null, resolver);
            // StringReader rejects a null string, so a null input throws ArgumentNullException
            // here, before the try block below is reached. An empty string instead fails inside
            // ReadObject and ends as a false return.
            using (StringReader stringReader = new StringReader(stream))
            {
                using (XmlReader xmlReader = XmlReader.Create(stringReader))
                {
                    CustomFieldSet set = null;
                    // Malformed XML, or an element type the resolver cannot map, makes ReadObject
                    // throw. The exception is swallowed here, and the failure reaches the caller
                    // only through the false return below.
                    try
                    {
                        set = serializer.ReadObject(xmlReader) as CustomFieldSet;
                    }
                    catch (Exception)
                    {
                        //do nothing
                    }

                    // Reached both after a caught exception and when the root element deserializes
                    // to something other than a CustomFieldSet. Either way the caller gets
                    // CustomFieldSet.Empty instead of a partly read object.
                    if (set == null)
                    {
                        fieldSet = CustomFieldSet.Empty;
                        return false;
                    }
                    
                    fieldSet = set;
                    // The caller's key overwrites whatever id was stored in the XML, so the set
                    // always carries the key of the row it was loaded from.
                    fieldSet.IDCustomFields = PK_CustomFieldSet;

                    // Each field is pointed back at the set it was read into, so code that starts
                    // from a single field can reach its owning set.
                    foreach (var field in fieldSet.Fields)
                    {
                        field.FieldSet = fieldSet;
                    }

                    return true;
                }
            }

        }

        /// <summary>
        /// Wandelt die ResultSet in einen serialisierten Xml-Datenstrom um
        /// </summary>
        public static string SerializeResultSet(CustomFieldResultSet resultSet)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // Same serializer settings as Serialize, but with resultResolver, so answer texts
                // and definition texts each use their own type resolution.
                var serializer = new DataContractSerializer(typeof(CustomFieldResultSet), null, 65536, false, false, null, resultResolver);
                serializer.WriteObject(stream, resultSet);
                // Rewinds to the start before reading, for the same reason as in Serialize:
                // without it the returned text would be empty.
                stream.Seek(0, SeekOrigin.Begin);
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Wandelt eine ResultSet aus einem serialisierten Xml-Datenstrom um
        /// </summary>
        public static bool DeserializeResultSet(Guid idResultSet, string stream, out CustomFieldResultSet resultSet)
        {

            // Unlike DeSerialize, this method catches nothing. Malformed or empty text throws to
            // the caller, and only a root of another type gives a false return with
            // CustomFieldResultSet.Empty.
            DataContractSerializer serializer = new DataContractSerializer(typeof(CustomFieldResultSet), null, 65536, false, false, null, resultResolver);
            using (StringReader stringReader = new StringReader(stream))
            {
                using (XmlReader xmlReader = XmlReader.Create(stringReader))
                {
                    var set = serializer.ReadObject(xmlReader) as CustomFieldResultSet;
                    if (set == null) {
                        resultSet = CustomFieldResultSet.Empty;
                        return false;
                    }

                    // Guid.Empty means keep the id that was stored in the text. Any other value
                    // replaces it. For example, GetCustomFieldSetObject passes Guid.Empty, so the
                    // stored id stays as it is.
                    if (!idResultSet.Equals(Guid.Empty))
                        set.IDCustomFieldResultSet = idResultSet;

                    resultSet = set;
                    return true;
                }
            }
        }

        /// <summary>
        /// Holt das CustomFieldObjekt aus einer Xml-Datenstrom und fügt die Result aus einer seperaten Xml Datenstrom hinzu
        /// </summary>
        public static bool DeSerialize(Guid PK_CustomFieldSet, string fieldSetStream, Guid idResultSet, string resultSetStream, out CustomFieldSet fieldSet)
        {
            // Stays false unless a definition was read and the answers were either created or
            // read.
            var result = false;
            
            // If the definition text fails, fieldSet is CustomFieldSet.Empty and the method
            // returns false without looking at the answer text at all.
            if (DeSerialize(PK_CustomFieldSet, fieldSetStream, out fieldSet))
            {

                CustomFieldResultSet resultSet;

                // Null, empty or whitespace-only answer text counts as no answers yet. A new
                // result set is then built from the just-read definition under idResultSet, and
                // reading the answers is skipped.
                if (string.IsNullOrWhiteSpace(resultSetStream))
                {
                    resultSet = fieldSet.CreateResultSet(idResultSet);
                    result = true;
                }
                else if (DeserializeResultSet(idResultSet, resultSetStream, out resultSet))
                {
                    // Attaches the stored answers to the definition, so that later calls to
                    // GetResultSet on the set work with them.
                    fieldSet.SetResultSet(resultSet);
                    result = true;
                }
            }
            
            // A true result means fieldSet carries a result set, either new or read from text. A
            // false result can still come with a usable definition in fieldSet, as described
            // above.
            return result;
            
        }


        /// <summary>
        /// Builds readable label/value pairs from a stored definition and a stored result set.
        /// Returns null if either one fails to deserialize, so callers must check for null before
        /// they read the result. Keys are the localized labels, and a label that is already used
        /// gets the field name appended.
        /// </summary>
        public static Dictionary<string, string> GetCustomFieldsWithValues(Guid PK_CustomFieldSet, string fieldSetStream, Guid idResultSet, string resultSetStream, out CustomFieldSet fieldSet, string language)
        {
            Dictionary<string, string> res = null;
            
            // Filled by DeserializeResultSet below and used as the lookup source for each field's
            // answer.
            CustomFieldResultSet fsResult;

            // Unlike the combined DeSerialize overload, blank answer text is not replaced by a new
            // result set here. The text goes straight to DeserializeResultSet, which throws on
            // text it cannot parse.
            if (DeSerialize(PK_CustomFieldSet, fieldSetStream, out fieldSet))
            {
                if (DeserializeResultSet(idResultSet, resultSetStream, out fsResult))
                {

                    res = new Dictionary<string, string>();

                    // Walks the fields in definition order, so when two fields share a label, the
                    // first one keeps the plain label as its key.
                    for (int i = 0; i < fieldSet.Fields.Count; i++)
                    {

                        var field = fieldSet.Fields[i];

                        // Line, Break, Matrix and Spacer fields are left out completely and give
                        // no dictionary entry, not even an empty one.
                        if (field.FieldEnum != CustomFieldEnum.Line && field.FieldEnum != CustomFieldEnum.Break && field.FieldEnum != CustomFieldEnum.Matrix && field.FieldEnum != CustomFieldEnum.Spacer)
                        {
                            // The answer is found by the field's IDCustomField, so a field and its
                            // answer are matched by id alone.
                            var value = fsResult.Find(field.IDCustomField);
                            var label = field.Label.GetLocalizedText(language);
                            // Only one suffix is tried. For example, two fields labelled "Color"
                            // and named C1 and C2 give the keys "Color" and "Color (C2)". If
                            // "Color (C2)" is itself already a key, Add below throws
                            // ArgumentException.
                            if (res.ContainsKey(label))
                                label = label + " (" + field.Name + ")";


                            switch (field.FieldEnum)
                            {
                                // A Label field takes no input, so its entry only marks its place
                                // with an empty value.
                                case CustomFieldEnum.Label:
                                    res.Add(label, "");
                                    break;
                                case CustomFieldEnum.Checkbox:
                                    // The answer is first formatted to a string and then parsed.
                                    // "True" and "False" parse in any letter case. Anything else,
                                    // including a null answer (which formats to an empty string),
                                    // leaves selVal false, so the entry reads "False".
                                    bool selVal = false;
                                    bool.TryParse(string.Format("{0}", value.GetResult()), out selVal);
                                    res.Add(label, selVal.ToString());
                                    break;
                                case CustomFieldEnum.Dropdown:
                                    // The unboxing cast requires the stored answer to be a boxed
                                    // int. A value of 0 or less counts as no choice and shows
                                    // "---". For example, with items 1 to 3, a stored 2 shows the
                                    // text of the item with Value 2, and a stored 7 shows "7".
                                    var selectedValue = (int)value.GetResult();
                                    if (selectedValue > 0)
                                    {
                                        // A stored value that matches no item is shown as it is
                                        // stored. The selected item's text is taken in the
                                        // requested language.
                                        var selItem = (field as CustomField_Dropdown).Items.Find(v => v.Value == selectedValue);
                                        // Formatting a string with "{0}" returns the same string,
                                        // so the entry is the item text, or the stored number when
                                        // no item matches.
                                        string selValue = selItem != null ? selItem.Text.GetLocalizedText(language) : selectedValue.ToString();                                        res.Add(label, string.Format("{0}", selValue));
                                    }
                                    else
                                        res.Add(label, "---");
                                    break;
                                case CustomFieldEnum.MultiDropdown:
                                    {
                                        // The answer is read as a comma-separated list of item
                                        // values. Null or an empty string shows "---".
                                        string selValue = string.Format("{0}", value.GetResult());
                                        if (!string.IsNullOrEmpty(selValue))
                                        {

                                            var resultList = new List<string>();

                                            // Each piece is parsed as an int. Surrounding spaces
                                            // are accepted, but an empty or non-numeric piece, as
                                            // in "1,,3", makes int.Parse throw FormatException.
                                            foreach (var selValueInt in selValue.Split(','))
                                            {
                                                var idxResult = int.Parse(selValueInt);
                                                var item = (field as CustomField_MultiDropdown).Items.Find(v => v.Value == idxResult);
                                                // A value with no matching item is shown as it is
                                                // stored.
                                                resultList.Add(item != null ? item.Text.GetLocalizedText(language) : selValueInt);
                                            }

                                            // The texts are joined with a comma and no space. For
                                            // example, a stored "1,3" with items one, two and
                                            // three becomes "one,three".
                                            res.Add(label, string.Join(",", resultList));
                                        }
                                        else
                                            res.Add(label, "---");
                                        break;
                                    }
                                case CustomFieldEnum.Numeric:
                                    {
                                        // The number is formatted with the current culture, so
                                        // 12.5 can appear as "12,5" under a German culture.
                                        string selValue = string.Format("{0}", value.GetResult());
                                        string unit = (field as CustomField_Numeric).UnitText;

                                        if (!string.IsNullOrEmpty(selValue))
                                        {
                                            // The unit text is appended with no space between, so
                                            // 12.5 with the unit "kg" gives "12.5kg". A null unit
                                            // adds nothing.
                                            selValue = selValue + unit;
                                        }
                                        else
                                            selValue = "---";
                                        res.Add(label, string.Format("{0}", selValue));
                                        break;
                                    }
                                case CustomFieldEnum.Date:
                                    {
                                        string selValue = "";
                                        // A non-null answer must be a boxed DateTime. It is shown
                                        // as a short date in the current culture.
                                        var valueDate = value.GetResult();
                                        if (valueDate != null)
                                            selValue = ((DateTime)valueDate).ToShortDateString();
                                        else
                                            selValue = "---";

                                        res.Add(label, selValue);
                                        break;
                                    }
                                case CustomFieldEnum.Time:
                                    {
                                        string selValue = "";
                                        // The TimeSpan's ticks become a DateTime on the first day
                                        // of year 1, so that only the clock time is printed. For
                                        // example, 14:30 shows as "14:30" or "2:30 PM" depending
                                        // on the culture. A span of 25 hours rolls over into the
                                        // next day and shows "01:00", and a negative span makes
                                        // the DateTime constructor throw.
                                        var valueDate = value.GetResult();
                                        if (valueDate != null)
                                            selValue = new DateTime(((TimeSpan)valueDate).Ticks).ToShortTimeString();
                                        else
                                            selValue = "---";

                                        res.Add(label, selValue);
                                        break;
                                    }
                                default:
                                    // All other kinds, such as text inputs and text areas, show
                                    // the formatted answer as it is, or "---" when it formats to
                                    // an empty string.
                                    if (!string.IsNullOrEmpty(string.Format("{0}", value.GetResult())))
                                    {
                                        res.Add(label, string.Format("{0}", value.GetResult()));
                                    }
                                    else
                                        res.Add(label, "---");
                                    break;
                            }



                        }
                    

                    }
                }
            }
            // Null here means that either stored text failed to read, even though fieldSet may
            // already hold a definition.
            return res;
        }
        


        /// <summary>
        /// Gibt den Hasch-Wert zurück, welcher durch die Serialisierung des Objektes entsteht.
        /// (derzeit MD5)
        /// </summary>
        /// <returns>Eine 128Bit Hash-Code als Base64 String</returns>
        public static string ComputeHash(CustomFieldSet fieldSet)
        {
            // Uses the same serializer settings and resolver as Serialize, so the hash covers
            // exactly the bytes that Serialize decodes into its stored text.
            DataContractSerializer serializer = new DataContractSerializer(typeof(CustomFieldSet), null, 65536, false, false, null, resolver);
            using (MemoryStream stream = new MemoryStream())
            {

                // A new hasher is created for each call, so calls running at the same time share
                // no hashing state.
                var hasher = new MD5CryptoServiceProvider();

                serializer.WriteObject(stream, fieldSet);

                // ToArray copies the whole written buffer no matter where the stream's position
                // is, so no rewind is needed here, unlike in Serialize. Any change to a serialized
                // member changes the bytes, and so the hash.
                hasher.ComputeHash(stream.ToArray());

                // Hash holds the 16 bytes computed by the call above. In Base64 this always
                // becomes a 24-character string that ends in "==".
                return Convert.ToBase64String(hasher.Hash);
            }

        }

        /// <summary>
        /// Result-set counterpart of the definition hash: the MD5 of the serialized answers,
        /// returned as Base64. Two result sets that serialize to the same bytes get the same
        /// string.
        /// </summary>
        public static string ComputeHash(CustomFieldResultSet resultSet)
        {
            // This uses resultResolver, so the bytes hashed here match what SerializeResultSet
            // writes.
            DataContractSerializer serializer = new DataContractSerializer(typeof(CustomFieldResultSet), null, 65536, false, false, null, resultResolver);
            using (MemoryStream stream = new MemoryStream())
            {

                var hasher = new MD5CryptoServiceProvider();

                serializer.WriteObject(stream, resultSet);

                // Hashes the whole buffer through ToArray, as in the definition overload, so no
                // rewind is needed.
                hasher.ComputeHash(stream.ToArray());

                return Convert.ToBase64String(hasher.Hash);
            }

        }

        /// <summary>
        /// Erzeugt einen neuen FieldSet anhand der übergebenen Parameter
        /// </summary>
        public static CustomFieldSet CreateFieldSet(Guid PK_CustomFieldSet, string defaultLanguage, Guid idResultSet)
        {
            // Builds an empty definition under the given key, with one language and a new result
            // set. It is the fallback that GetCustomFieldSetObject uses when stored text cannot be
            // read.
            var fs = new CustomFieldSet
            {
                IDCustomFields = PK_CustomFieldSet
            };

            // The language name is stored exactly as passed. GetCustomFieldSetObject upper-cases
            // it first, so "de" arrives here as "DE".
            fs.Languages.Add(new CustomFieldLanguage { Name = defaultLanguage });

            // The new set is given a result set under idResultSet right away, so callers can read
            // answers from it without a separate step.
            fs.CreateResultSet(idResultSet);

            return fs;
        }

        public static CustomFieldSet GetCustomFieldSetObject(DataRow row,  DataRow rowResult, string sprache)
        {
            // A DBNull value turns into an empty string here, so a missing definition is treated
            // the same as an empty one.
            string fieldSetSerialized = row["Definition"].ToString();

            // A null rowResult leads to null answer text, which the combined DeSerialize turns
            // into a new result set.
            string objResultSet = rowResult != null ? rowResult["ResultSet"].ToString() : null;

            CustomFieldSet field = null;
            // With no definition text the method returns null, and no blank set is built.
            // SetCustomFieldsetResultsForSammelauftrag skips such rows.
            if (!string.IsNullOrEmpty(fieldSetSerialized))
            {
                // Guid.Empty keeps whatever result-set id is stored in the answer text. The cast
                // requires the PK_CustomFieldSet column to hold a Guid. Any false result,
                // including stored answers that fail after a good definition, is replaced by a
                // blank set that has one upper-cased language.
                if (!CustomFieldFactory.DeSerialize((Guid)row["PK_CustomFieldSet"], fieldSetSerialized, Guid.Empty, objResultSet, out field))
                    field = CreateFieldSet((Guid)row["PK_CustomFieldSet"], sprache.ToUpper(), Guid.Empty);
                else
                    return field;
            }
            return field;
        }

         //Die Customfieldsets für den Sammelauftrag speichern
        public static void SetCustomFieldsetResultsForSammelauftrag(DataTable dtCustomFieldGroups, string sprache, Guid pkKonZertSammelauftrag)
        {
            // Each row holds one field group. Its answers are (re)validated and written back into
            // the same row, and the row's ids are adjusted first when it is editable.
            foreach (DataRow row in dtCustomFieldGroups.Rows)
            {
                var fkCustomFieldSet = row.FieldI("PK_CustomFieldSet", Guid.Empty);
                var forceNewIDOnSave = row.FieldI("ForceNewIdOnSave", false);
                var ueberschreibbar = row.FieldI("CanEdit", false);
                var customFieldIdentifier = row.FieldI<string>("Name", null);

                // The result-set id currently stored on the row. When the row is not editable this
                // is the only id it ever has.
                var pkCustomFieldGroup = row.FieldI("FK_CustomFieldResultSet", Guid.Empty);
                // Only rows whose CanEdit is true can be given a new result-set id. Rows that
                // cannot be edited keep their stored id, but their answers are still validated and
                // written below.
                if (ueberschreibbar)
                {
                    // A new id is issued when the row asks for one on every save, or when it has
                    // none yet. The group id and FK_Objekt are set together, so the answers are
                    // tied to pkKonZertSammelauftrag.
                    if (forceNewIDOnSave || pkCustomFieldGroup == Guid.Empty)
                    {
                        pkCustomFieldGroup = GuidEx.NewCombGuid();
                        row["FK_CustomFieldResultSet"] = pkCustomFieldGroup;
                        row["FK_Objekt"] = pkKonZertSammelauftrag;
                        // AcceptChanges makes the new values the row's original values, so DataRow
                        // change tracking no longer reports these two columns as pending edits.
                        row.AcceptChanges();
                    }

                }

                // The same row serves as both definition and answer source, so it needs the
                // "Definition", "PK_CustomFieldSet" and "ResultSet" columns.
                var fieldSet = GetCustomFieldSetObject(row, row, sprache);

                // GetCustomFieldSetObject returns null when "Definition" is empty, and such a row
                // is skipped.
                if (fieldSet == null)
                    continue;
                var resultSet = fieldSet.GetResultSet();

                // The validation result is stored on the result set before serializing, so the
                // saved text and the IsValid column agree.
                resultSet.isValid = resultSet.Validate();

                row.SetFieldI("ResultSet", SerializeResultSet(resultSet), false);
                row.SetFieldI("IsValid", resultSet.isValid, false);

            }
            
        }


        #region Create sample data set

        /// <summary>
        /// Builds a sample definition with its result set. Each round adds every configured field
        /// kind in a fixed order: labels, text inputs, lines, text areas, spacers, checkboxes,
        /// breaks, dropdowns, multi-dropdowns, numerics, dates and matrices. The counts come from
        /// options.
        /// </summary>
        public static CustomFieldSet CreateTestData(Guid idFieldSet, Guid idResultSet, TestDataOptions options)
        {

            // Start value of each plain Numeric field.
            const int ZaheineinzigeZahlMitZweiSteilenHinter = 1234567;
            // This value and the next one bound each validated Numeric field to the range from
            // -500 to 500.
            const int ZaheineinzigeZahlMitZweiSteilenHinterMinVal = -500;
            const int ZaheineinzigeZahlMitZweiSteilenHinterMaxVal = 500;

            // This value and the next one bound the number column of the extended matrices to the
            // range from -100 to 100.
            const int GridZaheineinzigeZahlMitZweiSteilenHinterMinVal = -100;
            const int GridZaheineinzigeZahlMitZweiSteilenHinterMaxVal = 100;

            // Null options fall back to the defaults: one round, 5 and 3 matrix rows, and every
            // field count 0. With these defaults the set ends up with no fields at all.
            if (options == null)
                options = new TestDataOptions();

            var ret = new CustomFieldSet
            {
                IDCustomFields = idFieldSet,
                Name = "test"
            };


            // Names and label texts take ret.Fields.Count at the time each field is built, so they
            // stay unique across rounds. For example, two labels and one text input per round give
            // Label0, Label1, Input2, then Label3, Label4, Input5.
            for (int r = 0; r < options.WiederholungenGesamt; r++)
            {
                for (int i = 0; i < options.Labels; i++)
                {
                    // Inside one initializer, Count is read before Add runs, so the number in the
                    // Name and the numbers in the label texts are the same.
                    ret.Fields.Add(new CustomField_Label
                    {
                        IDCustomField = GuidEx.NewCombGuid(),
                        Name = "Label" + ret.Fields.Count,
                        Label = new LocalizableProperty("label for text " + ret.Fields.Count)
                        {
                            Languages = new List<CustomTextLng>
                            {
                                new CustomTextLng {Language = "en-GB", Text = "Label for Text " + ret.Fields.Count},
                                new CustomTextLng {Language = "de-DE", Text = "Bezeichner für Text " + ret.Fields.Count}
                            }
                        }
                    });
                }

                for (int i = 0; i < options.TextInput; i++)
                {
                    ret.Fields.Add(new CustomField_TextInput
                    {
                        IDCustomField = GuidEx.NewCombGuid(),
                        Name = "Input" + ret.Fields.Count,
                        Label = new LocalizableProperty("label for input " + ret.Fields.Count)
                        {
                            Languages = new List<CustomTextLng>
                            {
                                new CustomTextLng {Language = "en-GB", Text = "Label for Input " + ret.Fields.Count},
                                new CustomTextLng {Language = "de-DE", Text = "Bezeichner für Eingabe " + ret.Fields.Count}
                            }
                        },
                        FieldWidth = FieldWidthEnum.Half
                    });
                }

                for (int i = 0; i < options.TextInputExtended; i++)
                {
                    // The validated variant requires input of 5 to 25 characters. Only the Name
                    // prefix and the label texts tell it apart from the plain text inputs.
                    ret.Fields.Add(new CustomField_TextInput
                    {
                        IDCustomField = GuidEx.NewCombGuid(),
                        Name = "InputValidate" + ret.Fields.Count,
                        Required = true,
                        MinLength = 5,
                        MaxLength = 25,
                        FieldWidth = FieldWidthEnum.Half,
                        Label = new LocalizableProperty("label for input Validate " + ret.Fields.Count)
                        {
                            Languages = new List<CustomTextLng>
                            {
                                new CustomTextLng
                                {
                                    Language = "en-GB",
                                    Text =
                                        "Label for Input with validation " +
                                        ret.Fields.Count.ToString()
                                },
                                new CustomTextLng
                                {Language = "de-DE", Text = "Bezeichner für Eingabe mit Validierung " + ret.Fields.Count}
                            }
                        }
                    });
                }

                for (int i = 0; i < options.Lines; i++)
                {
                    // Line, spacer and break fields are given a name only, with no IDCustomField
                    // and no label. They are also the kinds that GetCustomFieldsWithValues leaves
                    // out.
                    ret.Fields.Add(new CustomField_Line
                    {
                        Name = "Line" + ret.Fields.Count
                    });
                }

                for (int i = 0; i < options.Textarea; i++)
                {
                    ret.Fields.Add(new CustomField_TextArea
                    {
                        IDCustomField = GuidEx.NewCombGuid(),
                        Name = "TextArea" + ret.Fields.Count,
                        FieldWidth = FieldWidthEnum.Half,
                        Label = new LocalizableProperty("label for Text area " + ret.Fields.Count)
                        {
                            Languages = new List<CustomTextLng>
                            {
                                new CustomTextLng {Language = "en-GB", Text = "Label for TextArea " + ret.Fields.Count},
                                new CustomTextLng
                                {Language = "de-DE", Text = "Bezeichner für mehrzeilige Eingabe " + ret.Fields.Count}
                            }
                        }
                    });
                }

               
                for (int i = 0; i < options.TextareaExtended; i++)
                {
                    // Same length rules as the validated text input: required, with 5 to 25
                    // characters.
                    ret.Fields.Add(new CustomField_TextArea
                    {
                        IDCustomField = GuidEx.NewCombGuid(),
                        Name = "TextAreaValidate" + ret.Fields.Count,
                        Required = true,
                        MinLength = 5,
                        MaxLength = 25,
                        FieldWidth = FieldWidthEnum.Half,
                        Label =
                            new LocalizableProperty("label for Text area validate " + ret.Fields.Count)
                            {
                                Languages = new List<CustomTextLng>
                                {
                                    new CustomTextLng
                                    {
                                        Language = "en-GB",
                                        Text = "Label for TextArea with validation " + ret.Fields.Count
                                    },
                                    new CustomTextLng
                                    {
                                        Language = "de-DE",
                                        Text =
                                            "Bezeichner für mehrzeilige Eingabe mit Validierung " + ret.Fields.Count
                                    }
                                }
                            }
                    });
                }

                for (int i = 0; i < options.Spacer; i++)
                {
                    ret.Fields.Add(new CustomField_Spacer
                    {
                        Name = "Spacer" + ret.Fields.Count
                    });
                }

                for (int i = 0; i < options.Checkbox; i++)
                {
                    ret.Fields.Add(new CustomField_Checkbox
                    {
                        IDCustomField = GuidEx.NewCombGuid(),
                        Name = "Checkbox" + ret.Fields.Count,
                        Label = new LocalizableProperty("label for Checkbox " + ret.Fields.Count)
                        {
                            Languages = new List<CustomTextLng>
                            {
                                new CustomTextLng {Language = "en-GB", Text = "Label for Checkbox " + ret.Fields.Count},
                                new CustomTextLng
                                {Language = "de-DE", Text = "Bezeichner für Checkbox " + ret.Fields.Count}
                            }
                        }
                    });
                }

                for (int i = 0; i < options.Breaks; i++)
                {
                    ret.Fields.Add(new CustomField_Break
                    {
                        Name = "Break" + ret.Fields.Count
                    });
                }

                for (int i = 0; i < options.DropDowns; i++)
                {
                    // The items use the values 1 to 3, and no item uses 0.
                    // GetCustomFieldsWithValues treats a stored value of 0 or less as no choice
                    // and shows "---".
                    ret.Fields.Add(new CustomField_Dropdown
                    {
                        IDCustomField = GuidEx.NewCombGuid(),
                        Name = "Dropdown" + ret.Fields.Count,
                        FieldWidth = FieldWidthEnum.Quarter,
                        Label = new LocalizableProperty("label for Dropdown " + ret.Fields.Count)
                        {
                            Languages = new List<CustomTextLng>
                            {
                                new CustomTextLng {Language = "en-GB", Text = "Label for Dropdown " + ret.Fields.Count},
                                new CustomTextLng
                                {Language = "de-DE", Text = "Bezeichner für Dropdown " + ret.Fields.Count}
                            }
                        },
                        Items = new CustomListItemCollection
                        {
                            new CustomListItem
                            {
                                Value = 1,
                                Text = new LocalizableProperty("one")
                                {
                                    Languages = new List<CustomTextLng>
                                    {
                                        new CustomTextLng {Language = "en-GB", Text = "one"},
                                        new CustomTextLng {Language = "de-DE", Text = "eins"},
                                    }
                                }
                            },
                            new CustomListItem
                            {
                                Value = 2,
                                Text = new LocalizableProperty("two")
                                {
                                    Languages = new List<CustomTextLng>
                                    {
                                        new CustomTextLng {Language = "en-GB", Text = "two"},
                                        new CustomTextLng {Language = "de-DE", Text = "zwei"},
                                    }
                                }
                            },
                            new CustomListItem
                            {
                                Value = 3,
                                Text = new LocalizableProperty("three")
                                {
                                    Languages = new List<CustomTextLng>
                                    {
                                        new CustomTextLng {Language = "en-GB", Text = "three"},
                                        new CustomTextLng {Language = "de-DE", Text = "drei"},
                                    }
                                }
                            }
                        }
                    });
                }

                
                //a) Required 
                //b) ShowEmptyValue
                for (int i = 0; i < options.DropDownsExtended; i++)
                {
                    // Same three items as the plain dropdown, but marked required and with
                    // ShowEmptyValue set.
                    ret.Fields.Add(new CustomField_Dropdown
                    {
                        IDCustomField = GuidEx.NewCombGuid(),
                        Name = "DropdownValidate" + ret.Fields.Count,
                        FieldWidth = FieldWidthEnum.Quarter,
                        Required = true,
                        ShowEmptyValue = true,
                        Label = new LocalizableProperty("label for Dropdown with validation " + ret.Fields.Count)
                        {
                            Languages = new List<CustomTextLng>
                            {
                                new CustomTextLng {Language = "en-GB", Text = "Label for Dropdown with validation " + ret.Fields.Count},
                                new CustomTextLng
                                {Language = "de-DE", Text = "Bezeichner für Dropdown mit Validierung " + ret.Fields.Count}
                            }
                        },
                        Items = new CustomListItemCollection
                        {
                            new CustomListItem
                            {
                                Value = 1,
                                Text = new LocalizableProperty("one")
                                {
                                    Languages = new List<CustomTextLng>
                                    {
                                        new CustomTextLng {Language = "en-GB", Text = "one"},
                                        new CustomTextLng {Language = "de-DE", Text = "eins"},
                                    }
                                }
                            },
                            new CustomListItem
                            {
                                Value = 2,
                                Text = new LocalizableProperty("two")
                                {
                                    Languages = new List<CustomTextLng>
                                    {
                                        new CustomTextLng {Language = "en-GB", Text = "two"},
                                        new CustomTextLng {Language = "de-DE", Text = "zwei"},
                                    }
                                }
                            },
                            new CustomListItem
                            {
                                Value = 3,
                                Text = new LocalizableProperty("three")
                                {
                                    Languages = new List<CustomTextLng>
                                    {
                                        new CustomTextLng {Language = "en-GB", Text = "three"},
                                        new CustomTextLng {Language = "de-DE", Text = "drei"},
                                    }
                                }
                            }
                        }
                    });
                }

                for (int i = 0; i < options.MultiDropdown; i++)
                {
                    // Unlike the single dropdowns, the item list here begins with an explicit item
                    // of Value 0, whose text is "---" and has no translations.
                    ret.Fields.Add(new CustomField_MultiDropdown
                    {
                        IDCustomField = GuidEx.NewCombGuid(),
                        Name = "MultiDropdown" + ret.Fields.Count,
                        
                        Label = new LocalizableProperty
                        {
                            DefaultText = "Label for MultiDropdown " + ret.Fields.Count,
                            Languages = new List<CustomTextLng>(){
                            new CustomTextLng {Language = "en-GB", Text = "Label for MultiDropdown " + ret.Fields.Count},
                            new CustomTextLng
                            {Language = "de-DE", Text = "Bezeichner für MultiDropdown " + ret.Fields.Count}
                        }},
                        Items = new CustomListItemCollection
                        {
							new CustomListItem
                            {
                                Value = 0,
                                Text = new LocalizableProperty("---")
                            },
                            new CustomListItem
                            {
                                Value = 1,
                                Text = new LocalizableProperty("one")
                                {
                                    Languages = new List<CustomTextLng>
                                    {
                                        new CustomTextLng {Language = "en-GB", Text = "one"},
                                        new CustomTextLng {Language = "de-DE", Text = "eins"},
                                    }
                                }
                            },
                            new CustomListItem
                            {
                                Value = 2,
                                Text = new LocalizableProperty("two")
                                {
                                    Languages = new List<CustomTextLng>
                                    {
                                        new CustomTextLng {Language = "en-GB", Text = "two"},
                                        new CustomTextLng {Language = "de-DE", Text = "zwei"},
                                    }
                                }
                            },
                            new CustomListItem
                            {
                                Value = 3,
                                Text = new LocalizableProperty("three")
                                {
                                    Languages = new List<CustomTextLng>
                                    {
                                        new CustomTextLng {Language = "en-GB", Text = "three"},
                                        new CustomTextLng {Language = "de-DE", Text = "drei"},
                                    }
                                }
                            }
                        }
                    });
                }
            
                                for (int i = 0; i < options.MultiDropdownExtended; i++)
                {
                    // Same items as the plain multi-dropdown, including the Value 0 item, but
                    // marked required.
                    ret.Fields.Add(new CustomField_MultiDropdown
                    {
                        IDCustomField = GuidEx.NewCombGuid(),
                        Name = "MultiDropdownValidation" + ret.Fields.Count,
                        Required = true,
                        Label = new LocalizableProperty
                        {
                            DefaultText = "Label for MultiDropdown with validation " + ret.Fields.Count,
                            Languages = new List<CustomTextLng>(){
                            new CustomTextLng {Language = "en-GB", Text = "Label for MultiDropdown with validation " + ret.Fields.Count},
                            new CustomTextLng
                            {Language = "de-DE", Text = "Bezeichner für MultiDropdown mit Validierung " + ret.Fields.Count}
                        }},
                        Items = new CustomListItemCollection
                        {
							new CustomListItem
                            {
                                Value = 0,
                                Text = new LocalizableProperty("---")
                            },
                            new CustomListItem
                            {
                                Value = 1,
                                Text = new LocalizableProperty("one")
                                {
                                    Languages = new List<CustomTextLng>
                                    {
                                        new CustomTextLng {Language = "en-GB", Text = "one"},
                                        new CustomTextLng {Language = "de-DE", Text = "eins"},
                                    }
                                }
                            },
                            new CustomListItem
                            {
                                Value = 2,
                                Text = new LocalizableProperty("two")
                                {
                                    Languages = new List<CustomTextLng>
                                    {
                                        new CustomTextLng {Language = "en-GB", Text = "two"},
                                        new CustomTextLng {Language = "de-DE", Text = "zwei"},
                                    }
                                }
                            },
                            new CustomListItem
                            {
                                Value = 3,
                                Text = new LocalizableProperty("three")
                                {
                                    Languages = new List<CustomTextLng>
                                    {
                                        new CustomTextLng {Language = "en-GB", Text = "three"},
                                        new CustomTextLng {Language = "de-DE", Text = "drei"},
                                    }
                                }
                            }
                        }
                    });
                }

                for (int i = 0; i < options.Numeric; i++)
                {
                    // Every plain Numeric field starts with the same value and has
                    // HideGroupSeparator set.
                    ret.Fields.Add(new CustomField_Numeric
                    {
                        IDCustomField = GuidEx.NewCombGuid(),
                        Name = "Numeric" + ret.Fields.Count,

                        HideGroupSeparator = true,
                        Value = ZaheineinzigeZahlMitZweiSteilenHinter,

                        Label = new LocalizableProperty
                        {
                            DefaultText = "Label for Numeric " + ret.Fields.Count,
                            Languages = new List<CustomTextLng>{
                            new CustomTextLng {Language = "en-GB", Text = "Label for Numeric Input " + ret.Fields.Count},
                            new CustomTextLng
                            {Language = "de-DE", Text = "Bezeichner für Nummerneingabe " + ret.Fields.Count}
                        }},
                    });
                }

                for (int i = 0; i < options.NumericExtended; i++)
                {
                    // No start value is set. The field is required, allows 3 decimals, and is
                    // bounded to the range from -500 to 500.
                    ret.Fields.Add(new CustomField_Numeric
                    {
                        IDCustomField = GuidEx.NewCombGuid(),
                        Name = "NumericValidated" + ret.Fields.Count,

                        Required = true,
                        MinValue = ZaheineinzigeZahlMitZweiSteilenHinterMinVal,
                        MaxValue = ZaheineinzigeZahlMitZweiSteilenHinterMaxVal,

                        Decimals = 3,

                        Label = new LocalizableProperty
                        {
                            DefaultText = "Label for Numeric Validated " + ret.Fields.Count,
                            Languages = new List<CustomTextLng>{
                            new CustomTextLng {Language = "en-GB", Text = "Label for Numeric Input with Validation " + ret.Fields.Count},
                            new CustomTextLng
                            {Language = "de-DE", Text = "Bezeichner für Nummerneingabe mit Validierung " + ret.Fields.Count}
                        }}
                    });
                }

                for (int i = 0; i < options.DatePicker; i++)
                {
                    ret.Fields.Add(new CustomField_Date
                    {
                        IDCustomField = GuidEx.NewCombGuid(),
                        Name = "Date" + ret.Fields.Count,

                        FieldWidth = FieldWidthEnum.Quarter,

                        Label = new LocalizableProperty
                        {
                            DefaultText = "Label for Date " + ret.Fields.Count,
                            Languages = new List<CustomTextLng>{
                            new CustomTextLng {Language = "en-GB", Text = "Label for Date " + ret.Fields.Count},
                            new CustomTextLng
                            {Language = "de-DE", Text = "Bezeichner für Datum " + ret.Fields.Count}
                        }}
                    });
                }

                // Same as the plain date fields, except that the field is marked required.
                for (int i = 0; i < options.DatePickerExntended; i++)
                {
                    ret.Fields.Add(new CustomField_Date
                    {
                        IDCustomField = GuidEx.NewCombGuid(),
                        Name = "DateValidated" + ret.Fields.Count,

                        FieldWidth = FieldWidthEnum.Quarter,
                        Required = true,

                        Label = new LocalizableProperty
                        {
                            DefaultText = "Label for Date validated " + ret.Fields.Count,
                            Languages = new List<CustomTextLng>{
                            new CustomTextLng {Language = "en-GB", Text = "Label for Date with validation " + ret.Fields.Count},
                            new CustomTextLng
                            {Language = "de-DE", Text = "Bezeichner für Datum mit Validierung " + ret.Fields.Count}
                        }}
                    });
                }

                for (int i = 0; i < options.Grids; i++)
                {
                    // A plain matrix with GridZeilen rows and five columns: checkbox, number with
                    // 2 decimals, date, text input and an optional dropdown.
                    ret.Fields.Add(new CustomField_Matrix
                    {
                        IDCustomField = GuidEx.NewCombGuid(),
                        Name = "Matrix" + ret.Fields.Count,

                        RowCount = options.GridZeilen,

                        Label = new LocalizableProperty
                        {
                            DefaultText = "Label for Matrix " + ret.Fields.Count,
                            Languages = new List<CustomTextLng>{
                            new CustomTextLng {Language = "en-GB", Text = "Label for Matrix " + ret.Fields.Count},
                            new CustomTextLng
                            {Language = "de-DE", Text = "Bezeichner für Matrix " + ret.Fields.Count}
                        }},

                        Columns = new CustomColumnCollection {
                            GetCheckboxColumn("CheckBox", "CheckBox"),
                            GetNumericColumn("Number", "Number", 2),
                            GetDateColumn("Date", "Date"),
                            GetTextInputColumn("TextInput", "TextInput"),
                            GetDropDownColumn("DropDown", "DropDown", false, true, 
                                new CustomListItem
                                {
                                    Value = 1,
                                    Text = new LocalizableProperty("one")
                                    {
                                        Languages = new List<CustomTextLng>
                                        {
                                            new CustomTextLng {Language = "en-GB", Text = "one"},
                                            new CustomTextLng {Language = "de-DE", Text = "eins"},
                                        }
                                    }
                                },
                                new CustomListItem
                                {
                                    Value = 2,
                                    Text = new LocalizableProperty("two")
                                    {
                                        Languages = new List<CustomTextLng>
                                        {
                                            new CustomTextLng {Language = "en-GB", Text = "two"},
                                            new CustomTextLng {Language = "de-DE", Text = "zwei"},
                                        }
                                    }
                                },
                                new CustomListItem
                                {
                                    Value = 3,
                                    Text = new LocalizableProperty("three")
                                    {
                                        Languages = new List<CustomTextLng>
                                        {
                                            new CustomTextLng {Language = "en-GB", Text = "three"},
                                            new CustomTextLng {Language = "de-DE", Text = "drei"},
                                        }
                                    }
                                }
                            )
                        }
                    });
                }

                for (int i = 0; i < options.GridsExtended; i++)
                {
                    // Allows adding rows and starts with GridZeilenExtended rows. Every column is
                    // required. The number column is bounded to the range from -100 to 100, and
                    // the text column takes 5 to 150 characters.
                    ret.Fields.Add(new CustomField_Matrix
                    {
                        IDCustomField = GuidEx.NewCombGuid(),
                        Name = "MatrixAddNew" + ret.Fields.Count,

                        AllowAddRows = true,
                        RowCount = options.GridZeilenExtended,

                        Label = new LocalizableProperty
                        {
                            DefaultText = "Label for Matrix add new " + ret.Fields.Count,
                            Languages = new List<CustomTextLng>{
                            new CustomTextLng {Language = "en-GB", Text = "Label for Matrix with new Rows " + ret.Fields.Count},
                            new CustomTextLng
                            {Language = "de-DE", Text = "Bezeichner für Matrix mit neuen Zeilen" + ret.Fields.Count}
                        }},

                        Columns = new CustomColumnCollection {
                            GetCheckboxColumn("CheckBox", "CheckBox", true),
                            GetNumericColumn("Number", "Number", 2, 0m, true, GridZaheineinzigeZahlMitZweiSteilenHinterMinVal,GridZaheineinzigeZahlMitZweiSteilenHinterMaxVal),
                            GetDateColumn("Date", "Date", DateTime.Today, true),
                            GetTextInputColumn("TextInput", "TextInput", "default text", true, 5, 150),
                            GetDropDownColumn("DropDown", "DropDown", true, true,
                                new CustomListItem
                                {
                                    Value = 1,
                                    Text = new LocalizableProperty("one")
                                    {
                                        Languages = new List<CustomTextLng>
                                        {
                                            new CustomTextLng {Language = "en-GB", Text = "one"},
                                            new CustomTextLng {Language = "de-DE", Text = "eins"},
                                        }
                                    }
                                },
                                new CustomListItem
                                {
                                    Value = 2,
                                    Text = new LocalizableProperty("two")
                                    {
                                        Languages = new List<CustomTextLng>
                                        {
                                            new CustomTextLng {Language = "en-GB", Text = "two"},
                                            new CustomTextLng {Language = "de-DE", Text = "zwei"},
                                        }
                                    }
                                },
                                new CustomListItem
                                {
                                    Value = 3,
                                    Text = new LocalizableProperty("three")
                                    {
                                        Languages = new List<CustomTextLng>
                                        {
                                            new CustomTextLng {Language = "en-GB", Text = "three"},
                                            new CustomTextLng {Language = "de-DE", Text = "drei"},
                                        }
                                    }
                                }
                                )
                        }
                    });
                }
            }

            // The result set is created only after all rounds have run, under idResultSet.
            ret.CreateResultSet(idResultSet);
            return ret;
        }

        /// <summary>
        /// Builds a text-input matrix column. Setting Type first lets col.Template come back as a
        /// CustomField_TextInput, which then receives the required flag and the length limits. If
        /// the template is of another class, the column is returned with name, type and caption
        /// only.
        /// </summary>
        static CustomMatrixColumn GetTextInputColumn(string name, string caption, string defaultValue = null, bool required = false, int? minLength = null, int? maxLength = null)
        {
            var col = new CustomMatrixColumn
            {
                Name = name,
                Type = MatrixColumnType.TextInput,
                Caption = new LocalizableProperty(caption)
            };

            var template = col.Template as CustomField_TextInput;
            if (template != null)
            {
                template.Required = required;
                template.MinLength = minLength;
                template.MaxLength = maxLength;
            }

            return col;
        }

        /// <summary>
        /// Builds a checkbox matrix column, and sets only its name, type and caption.
        /// </summary>
        static CustomMatrixColumn GetCheckboxColumn(string name, string caption, bool? defaultValue = null)
        {
            var col = new CustomMatrixColumn
            {
                Name = name,
                Type = MatrixColumnType.Checkbox,
                Caption = new LocalizableProperty(caption)
            };

            var template = col.Template as CustomField_Checkbox;

            return col;
        }

        /// <summary>
        /// Builds a dropdown matrix column. The required flag, ShowEmptyValue and the items apply
        /// only when the template is a CustomField_Dropdown.
        /// </summary>
        static CustomMatrixColumn GetDropDownColumn(string name, string caption, bool required, bool showEmptyValue,
            params CustomListItem[] cols)
        {
            var col = new CustomMatrixColumn
            {
                Name = name,
                Type = MatrixColumnType.DropDown,
                Caption = new LocalizableProperty(caption)
            };

            var template = col.Template as CustomField_Dropdown;
            if (template != null)
            {
                template.Required = required;
                template.ShowEmptyValue = showEmptyValue;

                // Items are appended after any that the template already holds. A null or empty
                // params array adds nothing.
                if (cols != null && cols.Length > 0)
                    template.Items.AddRange(cols);
            }

            return col;
        }

        /// <summary>
        /// Builds a numeric matrix column and copies every setting onto a CustomField_Numeric
        /// template. A null minimum or maximum leaves that side without a bound, and defaultValue
        /// becomes the template's Value.
        /// </summary>
        static CustomMatrixColumn GetNumericColumn(string name, string caption, int decimals, decimal? defaultValue = null,
            bool required = false, decimal? minValue = null, decimal? maxValue = null)
        {
            var col = new CustomMatrixColumn
            {
                Name = name,
                Type = MatrixColumnType.Numeric,
                Caption = new LocalizableProperty(caption)
            };

            var template = col.Template as CustomField_Numeric;
            if (template != null)
            {
                template.Required = required;
                template.Decimals = decimals;
                template.MinValue = minValue;
                template.MaxValue = maxValue;
                template.Value = defaultValue;
            }

            return col;
        }

        /// <summary>
        /// Builds a date matrix column. Only the required flag is copied onto a CustomField_Date
        /// template.
        /// </summary>
        static CustomMatrixColumn GetDateColumn(string name, string caption, DateTime? defaultValue = null, bool required = false)
        {
            var col = new CustomMatrixColumn
            {
                Name = name,
                Type = MatrixColumnType.Date,
                Caption = new LocalizableProperty(caption)
            };

            var template = col.Template as CustomField_Date;
            if (template != null)
            {
                template.Required = required;
            }

            return col;
        }

        /// <summary>
        /// Same pattern for a time column. Only the required flag is copied onto a CustomField_Time
        /// template.
        /// </summary>
        static CustomMatrixColumn GetTimeColumn(string name, string caption, TimeSpan? defaultValue = null, bool required = false)
        {
            var col = new CustomMatrixColumn
            {
                Name = name,
                Type = MatrixColumnType.Time,
                Caption = new LocalizableProperty(caption)
            };

            var template = col.Template as CustomField_Time;
            if (template != null)
            {
                template.Required = required;
            }

            return col;
        }

        /// <summary>
        /// Sets how many fields of each kind CreateTestData adds per round. It is a data contract,
        /// so it can itself be serialized.
        /// </summary>
        [DataContract]
        public class TestDataOptions
		{
            /// <summary>
            /// The round count and the two matrix row counts get values other than 0. Every field
            /// count starts at 0.
            /// </summary>
            public TestDataOptions()
			{
				WiederholungenGesamt = 1;
				GridZeilen = 5;
				GridZeilenExtended = 3;
			}
			
			/// <summary>
			/// Number of rounds. Each round adds every count again, so 2 rounds with Labels set to
			/// 3 give 6 label fields.
			/// </summary>
			[DataMember]
			public int WiederholungenGesamt { get; set; }
			
			[DataMember]
			public int Labels { get; set; }
			
			[DataMember]
			public int TextInput { get; set; }
			
			[DataMember]
			public int TextInputExtended { get; set; }
			
			[DataMember]
			public int Lines { get; set; }
			
			[DataMember]
			public int Textarea { get; set; }
			
			[DataMember]
			public int TextareaExtended { get; set; }
			
			[DataMember]
			public int Spacer { get; set; }
			
			[DataMember]
			public int Checkbox { get; set; }
			
			[DataMember]
			public int Breaks { get; set; }
			
			[DataMember]
			public int DropDowns { get; set; }
			
			[DataMember]
			public int DropDownsExtended { get; set; }
			
			[DataMember]
			public int MultiDropdown { get; set; }
			
			[DataMember]
			public int MultiDropdownExtended { get; set; }
			
			[DataMember]
			public int Numeric { get; set; }
			
			[DataMember]
			public int NumericExtended { get; set; }
			
			[DataMember]
			public int DatePicker { get; set; }
			
			[DataMember]
			public int DatePickerExntended { get; set; }
			
			[DataMember]
			public int Grids { get; set; }
			
			/// <summary>
			/// RowCount of each plain matrix.
			/// </summary>
			[DataMember]
			public int GridZeilen { get; set; }
			
			[DataMember]
			public int GridsExtended { get; set; }
			
			/// <summary>
			/// RowCount of each extended matrix, which starts with this many rows and lets more be
			/// added.
			/// </summary>
			[DataMember]
			public int GridZeilenExtended { get; set; }
		}

        /// <summary>
        /// Builds a table with one accepted row that holds a sample definition and its answers as
        /// text, in the form that LoadFromDataRow reads back.
        /// </summary>
        public static System.Data.DataTable CreateTestDataTable(string tableName = "CustomFieldTest", TestDataOptions options = null)
        {
            if (options == null)
                options = new TestDataOptions();

            var retTable = new DataTable(tableName);

            // The two ids are created once, and are used both for the row's key columns and for
            // the sample set built below.
            var idFieldSet = GuidEx.NewCombGuid();
            var idResultSet = GuidEx.NewCombGuid();

            retTable.AddColumn("PK_Key", typeof (Guid));
            retTable.AddColumn("FK_FieldSet", typeof(Guid));
            retTable.AddColumn("FieldSet", typeof (string));
            retTable.AddColumn("FK_ResultSet", typeof(Guid));
            retTable.AddColumn("ResultSet", typeof(string));
            retTable.AddColumn("isValid", false);
			
			retTable.AcceptChanges();

            var r = retTable.NewRow();
            var pk = GuidEx.NewCombGuid();
            r["PK_Key"] = pk;
            r["FK_FieldSet"] = idFieldSet;
            r["FK_ResultSet"] = idResultSet;
            r["isValid"] = false;

            // The row is added to the table before any text is written into it, so the write
            // helpers below work on a row that is already part of the table.
            retTable.Rows.Add(r);

            var fs = CreateTestData(idFieldSet, idResultSet, options);

            WriteFieldSetToRow(fs, r, "FK_CustomFieldSet", "FieldSet");
            // Validates the new answers, writes the result to isValid, and stores the serialized
            // answers in ResultSet.
            WriteResultSetToRow(fs.GetResultSet(), r, "FK_ResultSet", "ResultSet", "isValid");

            // Accepting the changes leaves the row unchanged, so it looks like data freshly loaded
            // rather than pending edits.
            retTable.AcceptChanges();

            return retTable;
        }


        /// <summary>
        /// Reads a definition and its answers from the named columns. On success it returns a set
        /// with answers attached, or with a new result set when the answer column is empty.
        /// </summary>
        public static bool LoadFromDataRow(DataRow dr, string idFieldSetCol, string fieldSetCol, string idResultSetCol,
            string resultSetCol, out CustomFieldSet fs)
        {
            var idFieldSet = dr[idFieldSetCol].GuidFromValue();
            var rawFieldSet = dr[fieldSetCol];

            var idResultSet = dr[idResultSetCol].GuidFromValue();
            var rawResultSet = dr[resultSetCol];

            CustomFieldSet _fs = null;

            // An answer column that holds DBNull turns into an empty string through ToString, and
            // the combined DeSerialize then creates a new result set. Answer text that does not
            // parse throws through to the caller.
            if (rawFieldSet.IsNotNull() && DeSerialize(idFieldSet, rawFieldSet.ToString(), idResultSet, rawResultSet.ToString(), out _fs))
            {
                _fs.GetResultSet();
                
                fs = _fs;
                return true;
            }
            // On failure fs is null, unlike DeSerialize, which hands back CustomFieldSet.Empty.
            fs = null;
            return false;
        }

        /// <summary>
        /// Serializes the definition into the text column and always returns true.
        /// </summary>
        public static bool WriteFieldSetToRow(CustomFieldSet field, DataRow dr, string idFieldSetCol, string fieldSetCol)
        {
            var d = Serialize(field);

            dr.SetFieldI(fieldSetCol, d, true);

            return true;
        }

        /// <summary>
        /// Validates the answers and stores them as text. The validity column is written only when
        /// its name is given and the table has that column.
        /// </summary>
        public static bool WriteResultSetToRow(CustomFieldResultSet res, DataRow dr, string idResultSetCol, string resultSetCol, string validCol)
        {
            // When res is null, or the answer column is not named or does not exist, nothing is
            // validated or written and the row stays untouched.
            if (res != null && !string.IsNullOrEmpty(resultSetCol) && dr.Table.Columns.Contains(resultSetCol))
            {
                var valid = res.Validate();

                if (!string.IsNullOrEmpty(validCol) && dr.Table.Columns.Contains(validCol))
                {
                    dr.SetFieldI(validCol, valid, true);
                }

                var d = SerializeResultSet(res);
                // IsCreatedNew is cleared only after the answers have been serialized for this
                // row.
                res.IsCreatedNew = false;

                dr.SetFieldI(resultSetCol, d, true);

                return true;
            }

            
            // False tells the caller that the row was left unchanged.
            return false;
        }
        #endregion Create sample data set

        /// <summary>
        /// Hands the request straight on to CustomFieldDataProvider.DataProvider and returns its
        /// table as it is.
        /// </summary>
        public static DataTable GetStRows(int FK_STart)
        {
           return CustomFieldDataProvider.DataProvider.GetStRows(FK_STart);
            
        }

    }
	
}
