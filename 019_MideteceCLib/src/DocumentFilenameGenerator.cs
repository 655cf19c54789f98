/*
 * Builds document file names from a stored pattern with {Name} placeholders.
 * DocumentFilenameGenerator runs a data procedure, loads the pattern named by a setting and fills
 * placeholders from the first result row, then strips characters that are invalid in file names.
 * ReportFilenameGenerator wraps it: it passes its object key as the procedure parameter, then
 * fills {Betreff} and {Bezeichnung}, and finally {Filename} with the report file name. An empty
 * string from the first step stays empty through all later replacements.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Midetec.eCLib
{
    public class DocumentFilenameGenerator : eCDataLib
    {
        public DocumentFilenameGenerator()
            : base()
        {

        }

        /// <summary>
        /// Generate DocumentFileName berücksichtigt davon SET Einstellungen (SysSetting)
        /// </summary>
        public string GenerateFilenamePattern(string procedureName, string sysSettingName = null, params string[] parameters)
        {
            try
            {
                var dao = this.getDataAccessObject(procedureName);
                var dt = dao.GetDaten(parameters);
                // No result row means there are no values to fill, so no name is produced.
                if (dt.Rows.Count == 0)
                    return string.Empty;

                // An explicit setting name wins; otherwise it must come from the SysSettingName
                // column of the first row, and without that column no pattern can be chosen.
                if (string.IsNullOrEmpty(sysSettingName))
                {
                    if (dt.Columns.Contains("SysSettingName"))
                        sysSettingName = Convert.ToString(dt.Rows[0]["SysSettingName"]);
                    else
                        return string.Empty;
                }

                var filePattern = LoadEinstellung(sysSettingName, "{Filename}");
                // LoadEinstellung gets "{Filename}" as its second argument; a result equal to that
                // value is treated as having no usable pattern, so an empty string is returned.
                if (filePattern == "{Filename}")
                    return string.Empty;

                // Every column of the first row is tried as a placeholder. Example: pattern
                // "{Typ}_{Nr}_{Filename}" with Typ "A1" and Nr empty gives "A1_{Filename}",
                // because an empty value removes its placeholder together with the trailing
                // underscore. An empty value whose placeholder is not followed by "_" leaves the
                // placeholder in place.
                foreach (DataColumn c in dt.Columns)
                {
                    var value = Convert.ToString(dt.Rows[0][c]);

                    if (string.IsNullOrEmpty(value))
                    {
                        filePattern = filePattern.Replace("{" + c.ColumnName + "}_", "");
                    }
                    else
                    {
                        filePattern = filePattern.Replace("{" + c.ColumnName + "}", value);
                    }
                }

                // Braces are not invalid file name characters, so leftover placeholders such as
                // {Filename}, {Betreff} and {Bezeichnung} survive this step for
                // ReportFilenameGenerator to fill.
                var invalids = new String(Path.GetInvalidFileNameChars());
                Regex regex = new Regex(string.Format("[{0}]", Regex.Escape(invalids)));
                filePattern = regex.Replace(filePattern, "");

                return filePattern;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }

    public class ReportFilenameGenerator
    {
        private DocumentFilenameGenerator documentFilenameGenerator;
        private string reportFilename;
        private string bezeichnung;
        private string betreff;
        private string fk_Object;

        private readonly string BETREFF = "{Betreff}";
        private readonly string BEZEICHNUNG = "{Bezeichnung}";

        public ReportFilenameGenerator(DocumentFilenameGenerator documentFilenameGenerator, string reportFilename)
        {
            this.documentFilenameGenerator = documentFilenameGenerator;
            this.reportFilename = reportFilename;
        }

        public ReportFilenameGenerator(DocumentFilenameGenerator documentFilenameGenerator, string reportFilename, string bezeichnung, string betreff, string fk_Object)
            : this(documentFilenameGenerator, reportFilename)
        {
            this.bezeichnung = bezeichnung;
            this.betreff = betreff;
            this.fk_Object = fk_Object;
        }

        public ReportFilenameGenerator(DocumentFilenameGenerator documentFilenameGenerator, string reportFilename, string bezeichnung, string betreff)
            : this(documentFilenameGenerator, reportFilename)
        {
            this.bezeichnung = bezeichnung;
            this.betreff = betreff;
        }

        /// <summary>
        /// Erzeugt den Dateinamen aus dem Muster der Einstellung, Betreff, Bezeichnung und dem Berichtsdateinamen
        /// </summary>
        public string GenerateFileName(string procedureName, string sysSettingName = null)
        {
            // fk_Object is the only procedure parameter; with the four-argument constructor it
            // stays null.
            var fileName = documentFilenameGenerator.GenerateFilenamePattern(procedureName, sysSettingName, new string[] { fk_Object });
            // Subject and title are filled before {Filename}, so a report file name that itself
            // contains those placeholder texts is not replaced again.
            fileName = GenerateDocumentVorlagePart(fileName);
            fileName = GenerateFilename(fileName);
            return fileName;
        }

        private string GenerateDocumentVorlagePart(string pattern)
        {
            if (string.IsNullOrEmpty(betreff))
            {
                pattern = pattern.Replace(BETREFF + "_", "");
            }
            else
            {
                pattern = pattern.Replace(BETREFF, RemoveInvalidFileNameChars(betreff));
            }

            if (string.IsNullOrEmpty(bezeichnung))
            {
                pattern = pattern.Replace(BEZEICHNUNG + "_", "");
            }
            else
            {
                pattern = pattern.Replace(BEZEICHNUNG, RemoveInvalidFileNameChars(bezeichnung));
            }

            return pattern;
        }

        private string GenerateFilename(string pattern)
        {
            return pattern.Replace("{Filename}", reportFilename);
        }

        private static string RemoveInvalidFileNameChars(string value)
        {
            var invalids = Path.GetInvalidFileNameChars();
            return new string(value.Where(ch => !invalids.Contains(ch)).ToArray());
        }
    }
}
