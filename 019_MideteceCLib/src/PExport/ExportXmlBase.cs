/*
 * Writes the tables of ExportData as XML, either to the file at properties.FullFileName or to a
 * stream the caller supplies. ExportStart chooses between two layouts based on
 * properties.StandAlone. One groups rows under a Person element for each key in FK_Personen, and
 * the other writes every row of every table flat. Both layouts share the Options struct, set
 * through SetOptions or ResetOptions, and the Abort flag, which they check between elements; they
 * call Step to report progress. After each run ExportStart clears ExportDaten and properties, so
 * both must be set again before another export.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;

namespace Midetec.eCLib.PExport {
    public class ExportXmlBase : ExportsBase {
        #region Optionen

        /// <summary>
        /// Option set that SetOptions accepts either directly or as a Hashtable entry; it is
        /// adopted only when its UseOptions is true.
        /// </summary>
        [Serializable]
        public struct ExportXMLOptions {
            /// <summary>
            /// Original-Tabellen-Feldernamen schreiben?
            /// </summary>
            public bool WriteOrgColumnNames;

            /// <summary>
            /// Primärschlüssel schreiben
            /// </summary>
            public bool WritePK;

            /// <summary>
            /// Encoding
            /// </summary>
            public Encoding Encoding;

            /// <summary>
            /// DataType schreiben
            /// </summary>
            public bool WriteColumnTypes;

            /// <summary>
            /// When false, SetOptions ignores the struct and keeps the current options.
            /// </summary>
            public bool UseOptions;
        }

        #endregion Optionen

        private const bool WriteColumnTypes = false;
        /// <summary>
        /// Default encoding that ResetOptions copies into Options.Encoding; with Encoding.Unicode
        /// the writer emits UTF-16.
        /// </summary>
        private readonly Encoding Encoding = Encoding.Unicode;
        protected ExportXMLOptions Options;

        /// <summary>
        /// Standard-Konstruktor
        /// </summary>
        public ExportXmlBase()
            : base((int)ExporterBase.ExportMode.Xml, "XML", "XML (*.xml)|*.xml", "xml") {
            // Defaults are set here so that an export started without SetOptions still has an
            // encoding and all flags false.
            ResetOptions();
        }

        public override void ExportStart() {
            // A null stream selects the file-based writers.
            ExportStart(null);
        }

        /// <param name="stream"></param>
        public override void ExportStart(Stream stream) {
            try {
                // Abort is tested again afterwards because the step count is computed before any
                // output is written.
                if (!Abort)
                    GetMaxSteps();

                if (!Abort) {
                    if (stream == null) {
                        if (properties.StandAlone) {
                            WriteOutputStandAlone(); //schreibt in File
                        }
                        else {
                            WriteOutput();    //schreibt in File
                        }
                    }
                    else {
                        if (properties.StandAlone) {
                            // The writer wraps the caller's stream, and its Close at the end of
                            // writing also closes that stream.
                            WriteOutputStandAlone(new XmlTextWriter(stream, Options.Encoding)); //schreibt in Stream
                        }
                        else {
                            WriteOutput(new XmlTextWriter(stream, Options.Encoding));  //schreibt in Stream
                        }
                    }
                }
            }
            catch (Exception exb) {
                // The error is only reported, so the cleanup and raiseExportComplete below still
                // run after a failure.
                raiseExportError(exb, true);
            }

            ExportDaten = null;
            properties = null;

            raiseExportComplete();
        }

        #region Ausgabe (zu FK/Export-Parent), Default

        /// <param name="Writer"></param>
        protected void WriteOutput(XmlTextWriter Writer) {
            Writer.Formatting = Formatting.Indented;
            Writer.WriteStartDocument();

            //Start Export
            Writer.WriteStartElement("Export");

            // Each key produces one Person element, and every table is searched for rows belonging
            // to that key.
            foreach (string PK_Person in properties.FK_Personen) {
                if (Abort)
                    break;

                Writer.WriteStartElement("Person");
                if (Options.WritePK) {
                    Writer.WriteAttributeString("PK_Person", PK_Person);
                }

                foreach (DataTable Table in ExportData.Tables) {
                    if (Abort)
                        break;

                    // Single quotes are doubled for the DataTable.Select filter syntax; the key
                    // O'Brien becomes the filter PK_PersonJob = 'O''Brien'. A null key matches the
                    // empty string.
                    DataRow[] DataRows = Table.Select("PK_PersonJob = '" + (PK_Person ?? string.Empty).Replace("'", "''") + "'");
                    if (DataRows != null && DataRows.Length > 0) {
                        foreach (DataRow Row in DataRows) {
                            //Start Daten
                            Writer.WriteStartElement(XmlConvert.EncodeName(Table.TableName.Trim()));

                            if (Abort)
                                break;
                            foreach (DataColumn Col in Table.Columns) {
                                // Columns that ExporterBase marks as internal are left out of the
                                // XML.
                                if (ExporterBase.IsInternColumn(Col)) continue;

                                if (Abort)
                                    break;

                                //erzeuge Tag + Wert
                                Writer.WriteStartElement(XmlConvert.EncodeName(Col.Caption.Trim()));

                                // Element names come from the trimmed caption, encoded by
                                // XmlConvert; the attribute keeps the raw column name so the
                                // original can be recovered.
                                if (Options.WriteOrgColumnNames)
                                    Writer.WriteAttributeString("Name", Col.ColumnName);
                                if (Options.WriteColumnTypes)
                                    Writer.WriteAttributeString("Type", Col.DataType.Name);

                                // DBNull values are written as empty text, because their ToString
                                // returns an empty string.
                                Writer.WriteString(Row[Col.ColumnName].ToString());

                                Writer.WriteEndElement();
                            }
                            Writer.WriteEndElement();
                        }
                    }
                    // Progress advances once for each table of each person, whether or not rows
                    // matched.
                    Step();
                }
                //Ende Person
                Writer.WriteEndElement();
            }
            //Ende Export
            Writer.WriteEndElement();
            // Close flushes the remaining output and closes the underlying file or stream.
            Writer.Close();
            Writer = null;
        }

        protected void WriteOutput() {
            //Writer laden
            XmlTextWriter Writer = null;
            // The file is created, and any existing file at that path is overwritten.
            Writer = new XmlTextWriter(properties.FullFileName, Options.Encoding);
            WriteOutput(Writer);

            // When the run was cancelled the partly written file is deleted; a stream export
            // deletes no file.
            if (Abort) {
                if (File.Exists(properties.FullFileName))
                    File.Delete(properties.FullFileName);
            }
        }

        #endregion Ausgabe (zu FK/Export-Parent), Default

        #region Ausgabe StandAlone

        /// <param name="Writer"></param>
        protected void WriteOutputStandAlone(XmlTextWriter Writer) {
            Writer.Formatting = Formatting.Indented;
            Writer.WriteStartDocument();

            //Start Export
            Writer.WriteStartElement("Export");

            //erstmal die PK-Spalte suchen und wenn Options.WritePK angezeigt wird, das in den Tag mit aufnehmen
            string PK_ColumnName = string.Empty;
            // Stand-alone layout: no Person grouping, so every row of every table is written.
            foreach (DataTable Table in ExportData.Tables) {
                if (Options.WritePK) {
                    //PrimaryKey suchen
                    foreach (DataColumn Col in Table.Columns) {
                        if (Abort) break;
                        // The first column whose name starts with "PK_", other than PK_Eindeutig,
                        // becomes the key. With columns Name, PK_Kunde, PK_Eindeutig, the Name
                        // column sets null, then PK_Kunde is found and the search stops. The value
                        // is null only if no such column exists.
                        if (Col.ColumnName.StartsWith("PK_") && Col.ColumnName != "PK_Eindeutig") {
                            PK_ColumnName = Col.ColumnName;
                            break;
                        }
                        PK_ColumnName = null;
                    }
                }
                else {
                    // Without WritePK no key attribute is written and the key column is exported
                    // as an ordinary element.
                    PK_ColumnName = null;
                }

                // Each row becomes one element named after the table; the key value, if any, is an
                // attribute named after its column.
                foreach (DataRow Row in Table.Rows) {
                    //Start Daten
                    Writer.WriteStartElement(XmlConvert.EncodeName(Table.TableName.Trim()));

                    //PrimaryKey
                    if (PK_ColumnName != null)
                        Writer.WriteAttributeString(PK_ColumnName, Row[PK_ColumnName].ToString());

                    if (Abort)
                        break;
                    foreach (DataColumn Col in Table.Columns) {
                        // This layout skips only the key column and PK_Eindeutig, rather than
                        // calling ExporterBase.IsInternColumn as WriteOutput does.
                        if ((PK_ColumnName != null && PK_ColumnName == Col.ColumnName) || Col.ColumnName == "PK_Eindeutig")
                            //PK_Spalte nicht doppelt, ebenso nicht die interne Spalte
                            continue;

                        if (Abort)
                            break;

                        //erzeuge Tag + Wert
                        Writer.WriteStartElement(XmlConvert.EncodeName(Col.Caption.Trim()));

                        if (Options.WriteOrgColumnNames)
                            Writer.WriteAttributeString("Name", Col.ColumnName);

                        if (Options.WriteColumnTypes)
                            Writer.WriteAttributeString("Type", Col.DataType.Name);

                        Writer.WriteString(Row[Col.ColumnName].ToString());

                        Writer.WriteEndElement();
                    }
                    Writer.WriteEndElement();
                    // Progress here advances once per row, not once per table.
                    Step();
                }
            }

            //Ende Export
            Writer.WriteEndElement();

            Writer.Close();
            Writer = null;
        }

        protected void WriteOutputStandAlone() {
            //Writer laden
            XmlTextWriter Writer = null;
            Writer = new XmlTextWriter(properties.FullFileName, Options.Encoding);
            WriteOutputStandAlone(Writer);

            // After a cancelled run the partly written file is deleted, as in WriteOutput.
            if (Abort) {
                if (File.Exists(properties.FullFileName))
                    File.Delete(properties.FullFileName);
            }
        }

        #endregion Ausgabe StandAlone

        #region Options

        /// <param name="Options"></param>
        public override void SetOptions(object Options) {
            // Passing null restores the defaults from ResetOptions.
            if (Options == null)
                ResetOptions();
            else {
                // The type is compared exactly, so only an unboxed ExportXMLOptions value or a
                // Hashtable is recognised; any other type is ignored silently.
                if (Options.GetType() == typeof(ExportXMLOptions)) {
                    if (((ExportXMLOptions)Options).UseOptions)
                        this.Options = (ExportXMLOptions)Options;
                }
                else if (Options.GetType() == typeof(Hashtable)) {
                    Hashtable hs = ((Hashtable)Options);
                    // The Hashtable is keyed by this exporter's ExportPossibilitieID; a value of
                    // another type under that key makes the cast throw.
                    if (hs.Contains(ExportPossibilitieID)) {
                        ExportXMLOptions Ops = (ExportXMLOptions)hs[ExportPossibilitieID];
                        if (Ops.UseOptions)
                            this.Options = Ops;
                    }
                }
            }
        }

        /// <returns></returns>
        public override object GetOptions() {
            // The struct is boxed as a copy, so changing the returned object has no effect until
            // it is passed back through SetOptions.
            return Options;
        }

        private void ResetOptions() {
            // UseOptions is true so that the struct returned by GetOptions can be passed back
            // through SetOptions and be accepted.
            Options = new ExportXMLOptions {
                Encoding = Encoding,
                UseOptions = true,
                WriteOrgColumnNames = false,
                WritePK = false,
                WriteColumnTypes = false,
            };
        }

        #endregion Options
    }
}
