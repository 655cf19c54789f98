using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Midetec.eCLib.PExport
{
	/// <summary>
	/// Der CSV-Exporter.
	/// </summary>
	public class ExportCSVBase : ExportsBase
	{
		#region ExportCSVOptions Structure

		/// <summary>
		/// Die Optionen des Exporters.
		/// </summary>
		[Serializable]
		public struct ExportCSVOptions
		{
			/// <summary>
			/// Ob die Kopfzeile mit den Spaltennamen geschrieben werden soll oder nicht.
			/// </summary>
			public bool WriteHeadLine;
			/// <summary>
			/// Ob die original Spaltennamen geschrieben werden soll oder die Captions.
			/// </summary>
			public bool WriteOrgColumnNames;
			/// <summary>
			/// Holds the unescaped separator; it is only set through SeperatorDisplay, so a default
			/// struct has a null separator until that property is assigned.
			/// </summary>
			private string seperator;
		    /// <summary>
		    /// Die Trennzeichenzeichenkette welche die Spalten/Zeilen trennt.
		    /// </summary>
		    public string Seperator
		    {
                get { return seperator;  }
		    }
            /// <summary>
            /// Die Trennzeichenzeichenkette welche die Spalten/Zeilen trennt.
            /// </summary>
            public string SeperatorDisplay
            {
                // The display form is escaped, so a tab separator shows as \t and can be typed
                // back in the same way.
                get { return Regex.Escape(seperator); }
                // Unescaping turns typed sequences such as \t into the real character before it is
                // stored.
                set { seperator = Regex.Unescape(value); }
            }
			/// <summary>
			/// Ob die PK-Spalten mit geschrieben werden sollen oder nicht.
			/// </summary>
			public bool WritePK;
			/// <summary>
			/// Das TextEncoding.
			/// </summary>
            public Encoding Encoding;
			/// <summary>
			/// Ob die Optionen benutzt werden sollen oder die Defaultoptionen.
			/// Wenn die Defaultoptionen benutzt werden sollen, wird beim Zuweisen von Optionen diese Option auf false gesetzt.
			/// Damit wird die Option neu init. Wenn auf die Defaultoptionen zurück gegriffen werden soll, muss nichts anderes gemacht werden.
			/// </summary>
			public bool UseOptions;
            /// <summary>
            /// Die Zeichen die um die Textspalten geschrieben werden sollen.
            /// ? -> ?Max?;52
            /// </summary>
            public string TextMarker;
            /// <summary>
            /// Ob jede Zeile gleich viele Spalten haben soll.
            /// (Wird die letzte Spalte ausgefuellt.)
            /// </summary>
            public bool ColumnPadding;
		}
		#endregion

		#region private Members

		/// <summary>
		/// Pairs the rows found for one person with their source table, so that a missing table can
		/// still be padded to its column count.
		/// </summary>
		private struct FoundRowsStatus
		{
			public DataRow[] Rows;
			public DataTable Table;
			public bool RowsFound
			{
				get
				{
					// Null and empty arrays count alike as no rows found.
					return ((Rows == null || Rows.Length == 0) ? false : true);
				}
			}
			public int RowColumsCount
			{
				get
				{
					// -1 marks a missing table; the padding loop then adds no separators.
					return (Table != null) ? Table.Columns.Count : -1;
				}
			}
		}
		#endregion

		#region protected Members
		/// <summary>
		/// Enthaelt alle Zeilen welche spaeter in die Ausgabe geschrieben werden.
		/// </summary>
		protected ArrayList OutputLines = new ArrayList();
		/// <summary>
		/// Enthaelt das Flag ob die Kopfzeile geschrieben werden soll
		/// Dieses wird normalerweise mit true belegt. (Ticket1259)
		/// Bis jetzt ist diese Eigenschaft noch nicht veraenderbar.
		/// </summary>
		protected const bool WriteHeadLine = true;

		/// <summary>
		/// Der CRLF Zeichensatz.
		/// </summary>
		protected readonly string CRLF = Environment.NewLine;
		/// <summary>
		/// Das Trennzeichen.
		/// </summary>
        protected const string Seperator = ";";
		/// <summary>
		/// Die Optionen des Exporters.
		/// </summary>
        protected ExportCSVOptions Options;
		/// <summary>
		/// Das Encoding.
		/// Kann hier Fix angegeben werden, da sich die Speicherung eigentlich nie aendern wird.
		/// </summary>
        protected readonly Encoding Encoding = Encoding.Unicode;
		#endregion

		/// <summary>
		/// Initialisiert einen neuen CSV-Exporter.
		/// </summary>
        public ExportCSVBase()
            : base(1, "CSV", "CSV (*.csv)|*.csv", "csv")
		{
			// The options are filled at construction, so an exporter that never receives
			// SetOptions still has a separator, an encoding and an empty text marker.
			ResetOptions();
		}

		#region ExportsBase Members

		/// <summary>
		/// Startet den Export der Daten.
		/// </summary>
		public override void ExportStart()
		{
            ExportStart(null);
		}

        /// <summary>
        /// Startet den Export der Daten.
        /// </summary>
        /// <param name="stream">Der Stream worein exportiert werden soll.</param>
        public override void ExportStart(Stream stream)
        {
            try
            {
                // MaxSteps is computed before any Step call so that progress events already carry
                // the total.
                if (!Abort) GetMaxSteps();
                Step();
                // The primary key is cleared first, because a column that takes part in the key
                // cannot be removed.
                FlatExportTable.PrimaryKey = null;
                if (FlatExportTable.Columns.Contains("PK_Eindeutig"))
                    FlatExportTable.Columns.Remove(FlatExportTable.Columns["PK_Eindeutig"]);
                Step();
                if (FlatExportTable.Columns.Contains("IDExportJob"))
                    FlatExportTable.Columns.Remove(FlatExportTable.Columns["IDExportJob"]);
                Step();
                if (FlatExportTable.Columns.Contains("PK_PersonJob"))
                    FlatExportTable.Columns.Remove("PK_PersonJob");
                Step();
                if (!Options.WritePK)
                {
                    // The loop runs backwards because removing a column shifts the indexes of the
                    // ones after it.
                    for (int i = FlatExportTable.Columns.Count - 1; i >= 0; i--)
                        if (FlatExportTable.Columns[i].ColumnName.StartsWith("PK"))
                            FlatExportTable.Columns.Remove(FlatExportTable.Columns[i]);
                }
                Step();

                // On abort nothing is written, and no file is created when no stream is given.
                if (!Abort)
                    if (stream == null) 
                        WriteOutput(); 
                    else 
                        WriteOutput(stream);
            }
            catch (Exception EX)
            {
                // Errors are only reported through the event; the cleanup and the completion event
                // below still run.
                raiseExportError(EX, true);
            }
            // Data and properties are released after every run, so Properties and ExportData must
            // be set again before the next export.
            ExportDaten = null;
            properties = null;
            if (OutputLines != null)
                OutputLines.Clear();
            OutputLines = null;
            // Completion is raised on success, on error and on abort alike.
            raiseExportComplete();
        }
        #endregion

        #region ExporterBase Members

        /// <summary>
		/// Setzt die Export-Optionen.
		/// </summary>
		/// <param name="Options">Die Options</param>
		public override void SetOptions(object Options)
		{
			if (Options == null)
				ResetOptions();
			else
			{
				if (Options.GetType() == typeof(ExportCSVOptions))
				{
					// A struct with UseOptions false is ignored and the current options stay,
					// which is how a caller keeps the defaults.
					if (((ExportCSVOptions)Options).UseOptions)
						this.Options = (ExportCSVOptions)Options;
				}
				else if (Options.GetType() == typeof(Hashtable))
				{
					Hashtable OPT = (Hashtable)Options;
					if (OPT.Contains(this.ExportPossibilitieID))
					{
						// Options can be stored per exporter ID in a Hashtable; the cast throws if
						// the entry for this ID is of another type.
						ExportCSVOptions tempOption = (ExportCSVOptions)OPT[this.ExportPossibilitieID];
						if (tempOption.UseOptions)
							this.Options = tempOption;
					}

				}
			}
		}

	    /// <summary>
		/// Liefert die Optionen welche der Exporter im Moment benutzt.
		/// </summary>
		/// <returns>Der ExportOptions</returns>
		public override object GetOptions()
		{
			return Options;
		}
		#endregion

		#region eigene Methoden

		/// <summary>
		/// Generiert die Ausgabe welches mit Formatierung in die Ausgabedatei geschrieben wird.
		/// Es werden die FK_Person Spalten als Masterspalten angenommen. Die Daten welche in anderen
		/// Tabellen (aber mit dem gleichen PersonJob) werden ebenfalls in die Zeile geschrieben.
		/// </summary>
		protected void GenerateOutputLines()
		{
			string Line=string.Empty;
			ArrayList foundRowsByTable = new ArrayList();
			string temp = string.Empty;
			int maxRows = 0;

			OutputLines.Clear();
			// The header skips the first two columns of every table; the data rows below skip
			// internal columns instead, so both must name the same columns.
			if (Options.WriteHeadLine && !Abort)
			{
				if (Options.WritePK) temp += "PK_Person" + Options.Seperator;
				foreach (DataTable dt in ExportData.Tables)
				{
					for (int i = 0; i < dt.Columns.Count; i++)
					{
						if (i < 2) continue;
						if (Options.WriteOrgColumnNames)
							temp += dt.Columns[i].ColumnName + Options.Seperator;
						else
							temp += dt.Columns[i].Caption + Options.Seperator;

					}
				}
				// Trim removes separator characters from both ends, so a leading empty caption is
				// lost as well.
				OutputLines.Add(temp.Trim(Options.Seperator.ToCharArray()));
			}
			if (!Abort)
			{
				// Each person ID produces as many lines as its largest table has matching rows,
				// and IDs with no rows in any table produce none.
				foreach (string ID in properties.FK_Personen)
				{
					if (Abort) break;
					foundRowsByTable.Clear();
					foreach (DataTable dt in ExportData.Tables)
					{
						FoundRowsStatus fStat = new FoundRowsStatus();
						// The ID is inserted into the filter text unescaped, so an ID containing a
						// quote breaks the Select expression.
						fStat.Rows = dt.Select("PK_PersonJob = '" + ID + "'");
						fStat.Table = dt;
						foundRowsByTable.Add(fStat);
						if (Abort) break;
					}
					maxRows = 0;
					foreach (FoundRowsStatus fStat in foundRowsByTable)
					{
						if (fStat.RowsFound && fStat.Rows.Length > maxRows)
							maxRows = fStat.Rows.Length;
					}

					if (maxRows == 0) continue;
					if (Abort) break;
					// For example, with 3 rows in table A and 1 in table B, three lines are
					// written and B fills only the first unless padding is enabled.
					for (int i = 0; i < maxRows; i++)
					{
						if (Options.WritePK)
							temp = ID + Options.Seperator;
						else
							temp = string.Empty;
						foreach (FoundRowsStatus fStat in foundRowsByTable)
						{
							if (fStat.RowsFound && i < fStat.Rows.Length)
							{
								foreach (DataColumn dc in fStat.Table.Columns)
								{
									if (ExporterBase.IsInternColumn(dc)) continue;
									if (Options.TextMarker != null && Options.TextMarker != string.Empty && dc.DataType == typeof (string))
									{
										temp += Options.TextMarker +
                                                       fStat.Rows[i][dc.ColumnName].ToString() +
                                                       Options.TextMarker + Options.Seperator;
									}
									else
									{
										temp += fStat.Rows[i][dc.ColumnName].ToString() +
                                                       Options.Seperator;
									}
								}
							}
                            else if (Options.ColumnPadding && fStat.RowsFound)
                            {
                                // With padding, the last row of the shorter table is repeated
                                // instead of leaving empty fields.
                                var lastRow = fStat.Rows.Length - 1;
                                foreach (DataColumn dc in fStat.Table.Columns)
                                {
                                    if (ExporterBase.IsInternColumn(dc)) continue;
                                    if (Options.TextMarker != null && Options.TextMarker != string.Empty && dc.DataType == typeof(string))
                                    {
                                        temp += Options.TextMarker +
                                                       fStat.Rows[lastRow][dc.ColumnName].ToString() +
                                                       Options.TextMarker + Options.Seperator;
                                    }
                                    else
                                    {
                                        temp += fStat.Rows[lastRow][dc.ColumnName].ToString() +
                                                       Options.Seperator;
                                    }
                                }
                            }
							else
								for (int j = 2;j<fStat.RowColumsCount; j++) temp += Options.Seperator;
							if (Abort)
								break;
						}

						// Drops exactly one trailing character, which assumes a separator one
						// character long.
						temp = temp.Remove(temp.Length - 1, 1);
						OutputLines.Add(temp);
						Step();
					}
				}
			}
			if (foundRowsByTable != null) foundRowsByTable.Clear();
			foundRowsByTable = null;
		}

		/// <summary>
		/// Generate Output if the PK_Spalte is missing i e A9
		/// </summary>
		protected void GenerateOutputLinesStandAlone()
		{
			string tempKeyColumn = string.Empty;
			string tempValuesAndSeperator = string.Empty;

			OutputLines.Clear();
			if (!Abort)
			{
				// eine schleife pro Tabelle
				foreach (DataTable dt in ExportData.Tables)
				{
					if (Abort) break;
					tempKeyColumn = string.Empty;
					if (Options.WritePK)
					{
						foreach (DataColumn dc in dt.Columns)
						{
							if (Abort) break;
							// Takes the first PK_ column that is not PK_Eindeutig; resetting to
							// null after every non-matching column means null stays when no such
							// column exists.
							if (dc.ColumnName.StartsWith("PK_") && dc.ColumnName != "PK_Eindeutig")
							{
								tempKeyColumn = dc.ColumnName;
								break;
							}
							tempKeyColumn = null;
						}
					}
					else
					{
						tempKeyColumn = null;
					}
					// Kopfzeile generieren
					if (Options.WriteHeadLine && !Abort)
					{
						tempValuesAndSeperator = string.Empty;
						if (tempKeyColumn != null) tempValuesAndSeperator += tempKeyColumn + Options.Seperator;
						foreach (DataColumn dc in dt.Columns)
						{
							if (Abort) break;
							if (dc.ColumnName == "PK_Eindeutig")
                                continue;
							if (Options.WriteOrgColumnNames)
								tempValuesAndSeperator += dc.ColumnName + Options.Seperator;
							else
								tempValuesAndSeperator += dc.Caption + Options.Seperator;
						}
						OutputLines.Add(tempValuesAndSeperator.Trim(Options.Seperator.ToCharArray()));
					}
					// Datenzeile generieren
					foreach (DataRow dr in dt.Rows)
					{
						if (Abort) break;
						if (tempKeyColumn != null)
							tempValuesAndSeperator = dr[tempKeyColumn] + Options.Seperator;
						else
							tempValuesAndSeperator = string.Empty;
						foreach (DataColumn dc in dt.Columns)
						{
							if (Abort) break;
							// && binds tighter than ||, so PK_Eindeutig is always skipped and the
							// key column is skipped only when one was chosen.
							if (tempKeyColumn != null && dc.ColumnName == tempKeyColumn || dc.ColumnName == "PK_Eindeutig")
                                continue;
							if (Options.TextMarker != null && Options.TextMarker != string.Empty && dc.DataType == typeof(string))
							{
								tempValuesAndSeperator += Options.TextMarker + dr[dc.ColumnName].ToString() + Options.TextMarker + Options.Seperator;
							}
							else
							{
								tempValuesAndSeperator += dr[dc.ColumnName].ToString() + Options.Seperator;
							}
						}
						// Assumes a separator one character long; a row with no written fields
						// would make Remove throw on the empty string.
						tempValuesAndSeperator = tempValuesAndSeperator.Remove(tempValuesAndSeperator.Length - 1, 1);
						OutputLines.Add(tempValuesAndSeperator);
						Step();
					}
					// An empty line separates the blocks of consecutive tables.
					OutputLines.Add(string.Empty);
				}
			}
		}
		/// <summary>
		/// Schreibt die Ausgabezeilen (OutputLines) in die Ausgabedatei.
		/// Es wir der FullFileName aus den Properties verwendet um die Datei anzugeben.
		/// Dabei wird die Datei ueberschrieben.
		/// </summary>
		protected void WriteOutput()
		{
			// FileMode.Create overwrites an existing file.
			FileStream fs = new FileStream(properties.FullFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            WriteOutput(fs);
			if (Abort)
			{
				// On abort the partly written file is deleted, since Write has already closed the
				// stream through the StreamWriter.
				if (File.Exists(properties.FullFileName)) File.Delete(properties.FullFileName);
			}
		    fs = null;
		}

        /// <summary>
        /// Die Ausgabezeilen (OutputLines) in den Stream schreiben.
        /// </summary>
        /// <param name="stream">Der Stream wo geschrieben werden soll.</param>
        protected void WriteOutput(Stream stream)
        {
            // Writes FlatExportTable directly; OutputLines is not used on this path.
            Write(stream);
        }

        /// <summary>
        /// Schreibt die Daten in das Stream. 
        /// </summary>
        /// <param name="stream">Das Stream.</param>
        protected void Write(Stream stream)
        {
            // Disposing the StreamWriter also closes the caller's stream.
            using (StreamWriter sw = new StreamWriter(stream, Options.Encoding))
            {
                StringBuilder line = new StringBuilder();

                // add the header
                if (Options.WriteHeadLine)
                {
                    foreach (DataColumn dc in this.FlatExportTable.Columns)
                    {
                        line.Append(dc.ColumnName);
                        line.Append(Options.Seperator);
                    }
                    sw.WriteLine(line.ToString().TrimEnd(Options.Seperator.ToCharArray()));
                    Step();
                }
                // now the rows.
                foreach (DataRow dr in this.FlatExportTable.Rows)
                {
                    line.Length = 0;
                    foreach (DataColumn dc in this.FlatExportTable.Columns)
                    {
                        // DBNull becomes an empty field without text markers, so null and an empty
                        // string differ when a marker is set.
                        if ((dr)[dc] == System.DBNull.Value)
                            line.Append(Options.Seperator);
                        else if (dc.DataType == typeof(string))
                        {
                            // Without a marker, a text holding the separator, a quote or a line
                            // break is enclosed in quotes; the marker inside a text is doubled, so
                            // the text stays one field.
                            string text = (dr)[dc].ToString();
                            string marker = Options.TextMarker;
                            if (string.IsNullOrEmpty(marker) && (text.Contains(Options.Seperator) || text.IndexOfAny(new[] { '"', '\r', '\n' }) >= 0))
                                marker = "\"";
                            if (!string.IsNullOrEmpty(marker))
                                text = text.Replace(marker, marker + marker);
                            line.Append(marker + text + marker + Options.Seperator);
                        }
                        else
                            line.Append((dr)[dc] + Options.Seperator);
                    }
                    // TrimEnd also removes trailing empty fields, so rows that end in empty values
                    // get fewer separators than the header.
                    sw.WriteLine(line.ToString().TrimEnd(Options.Seperator.ToCharArray()));
                    Step();
                }
                sw.Flush();
            }
        }

		/// <summary>
		/// Setzt die Optionen auf die Defaultoptionen.
		/// </summary>
		private void ResetOptions()
		{
			Options = new ExportCSVOptions();
			Options.Encoding = Encoding;
			// Goes through the display setter so that the private separator field is set.
			Options.SeperatorDisplay = ";";
			Options.UseOptions = true;
			Options.WriteHeadLine = true;
			Options.WriteOrgColumnNames = false;
			Options.WritePK = false;
			Options.ColumnPadding = false;
            // An empty marker means strings are quoted only where they hold the separator, a quote
            // or a line break.
            Options.TextMarker = string.Empty;
		}
		#endregion
	}
}
