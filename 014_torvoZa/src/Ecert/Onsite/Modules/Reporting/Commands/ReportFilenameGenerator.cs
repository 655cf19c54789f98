using System;
namespace Ecert.Onsite.Modules.Reporting.Commands
{
    /// <summary>
    /// Generiert den Namen für einen zu speichernden Bericht anhand
    /// des übergebenen Textpattern.Mögliche Platzhalter sind:
    /// {Filename}
    /// {Nr1}
    /// {Nr2}
    /// {PersonName}
    /// {InspectionNr}
    /// {Betreff}
    /// {Bezeichnung}
    /// Beispiele:
    /// {Filename}_{Nr1}_{Nr2}_{PersonName} führt bei einem Auftrag für
    /// den Kunden 'Muster', der 'booking_place.rpt' als Auftragsdokument enthält, zu
    /// dem Dateinamen 'booking_place_1234_ABC_Muster.pdf'
    /// Enthält eine eingesetzte Variable keinen Wert, findet das Trennzeichen "_" keine
    /// entsprechende Verwendung, und wird der Filename generiert OHNE den nicht vorhanden Wert
    /// und dem Unterstrich (z.B. "booking_place_ABC_Muster.pdf")
    /// </summary>
    public class ReportFilenameGenerator
    {
        #region private fields...

        private string reportFilename;
        private string nr1;
        private string nr2;
        private string clientName;
        private string inspectionNr;
        private string betreff;

        private readonly string FILENAME = "{Filename}";
        private readonly string NR1 = "{Nr1}";
        private readonly string NR2 = "{Nr2}";
        private readonly string PERSONNAME = "{PersonName}";
        private readonly string INSPECTIONNR = "{InspectionNr}";
        private readonly string BETREFF = "{Betreff}";
        private readonly string BEZEICHNUNG = "{Bezeichnung}";

        #endregion

        #region ctor's

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportFilenameGenerator"/> class.
        /// </summary>
        /// <param name="reportFilename">Dateiname des Berichts.</param>
        public ReportFilenameGenerator(string reportFilename)
        {
            this.reportFilename = reportFilename;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportFilenameGenerator"/> class.
        /// </summary>
        /// <param name="reportFilename">Dateiname des Berichts</param>
        /// <param name="nr1">Name des Teilnehmers mit der Nr. 1.</param>
        /// <param name="nr2">Name des Teilnehmers mit der Nr. 2.</param>
        /// <param name="clientName">Name des Kunden.</param>
        /// <param name="inspectionNr">Auftrags-Nr.</param>
        /// <param name="betreff">Auftragsbetreff</param>
        public ReportFilenameGenerator(string reportFilename, string nr1, string nr2,
                                        string clientName, string inspectionNr, string betreff)
            : this(reportFilename)
        {
            this.nr1 = nr1;
            this.nr2 = nr2;
            this.clientName = clientName;
            this.inspectionNr = inspectionNr;
            this.betreff = betreff;
        }

        #endregion

        /// <summary>
        /// Generiert den Dateinamen auf Basis des übergebenen Textmusters.
        /// </summary>
        /// <param name="pattern">Textmuster für den Dateinamen.</param>
        /// <returns>Dateiname mit eingesetzten Platzhaltern</returns>
        public string GenerateFileName(string pattern)
        {
            // Placeholders are filled first; the second pass only acts if {Filename} is still left
            // in the pattern.
            pattern = this.GenerateDocumentVorlagePart(pattern);
            pattern = this.GenerateFilename(pattern);
            return pattern;
        }

        /// <summary>
        /// An empty value removes its placeholder together with the following "_"; for the
        /// numbers, the person name and the inspection number, a placeholder not followed by "_"
        /// is removed together with the preceding "_".
        /// </summary>
        private string GenerateDocumentVorlagePart(string pattern)
        {
            //filename
            if (string.IsNullOrEmpty(this.reportFilename))
                pattern = pattern.Replace(FILENAME + "_", "");
            else
                pattern = pattern.Replace(FILENAME, this.reportFilename);

            //client ref 1
            if (string.IsNullOrEmpty(this.nr1))
                pattern = pattern.Replace(NR1 + "_", "").Replace("_" + NR1, "").Replace(NR1, "");
            else
                pattern = pattern.Replace(NR1, this.nr1);

            //client ref 2
            if (string.IsNullOrEmpty(this.nr2))
                pattern = pattern.Replace(NR2 + "_", "").Replace("_" + NR2, "").Replace(NR2, "");
            else
                pattern = pattern.Replace(NR2, this.nr2);

            //client name
            if (string.IsNullOrEmpty(this.clientName))
                pattern = pattern.Replace(PERSONNAME + "_", "").Replace("_" + PERSONNAME, "").Replace(PERSONNAME, "");
            else
                pattern = pattern.Replace(PERSONNAME, this.clientName);

            //inspection nr
            if (string.IsNullOrEmpty(this.inspectionNr))
                pattern = pattern.Replace(INSPECTIONNR + "_", "").Replace("_" + INSPECTIONNR, "").Replace(INSPECTIONNR, "");
            else
                pattern = pattern.Replace(INSPECTIONNR, this.inspectionNr);


            // {Betreff} is always replaced, with an empty string when the subject is null, and its
            // separator is kept.
            pattern = pattern.Replace(BETREFF, this.betreff);
            // {Bezeichnung} is always removed, but any "_" next to it stays.
            pattern = pattern.Replace(BEZEICHNUNG, "");

            return pattern;
        }

        /// <summary>
        /// Ersetzt im übergeben Dateinamen das Platzhalterteil <see cref="FILENAME"/> durch
        /// den definierten Dateinamen des Berichtsprofils. 
        /// </summary>
        /// <param name="pattern"></param>
        /// <returns></returns>
        private string GenerateFilename(string pattern)
        {           
            // With an empty report name this leaves {Filename} in place, or removes it when the
            // name is null.
            return  pattern.Replace(FILENAME, this.reportFilename);            
        }
    }
}
