/*
 * Holds one row of data as plain settable properties: two Guid keys, code and text strings, and
 * three nullable decimals, with no logic or validation.
 */
using System;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    public class ScoreDetailItem
    {
        /// <summary>
        /// Guid is a value type, so both keys are Guid.Empty until set.
        /// </summary>
        public Guid PK_KontrolleCheckliste { get; set; }
        public Guid PK_Kontrolle { get; set; }
        public string Code_Kategorie { get; set; }
        public string Kategorie { get; set; }
        public string CodeCheckliste { get; set; }
        public string KontrollPunktText { get; set; }
        public string CodeAbweichung { get; set; }
        public string AbweichungText { get; set; }
        /// <summary>
        /// A missing value stays null rather than zero; ErfGradZe and ErfGradKoTarget work the same
        /// way.
        /// </summary>
        public decimal? ErfGrad { get; set; }
        public string AbweichungTextZe { get; set; }
        public decimal? ErfGradZe { get; set; }
        public string CodeMassnahme { get; set; }
        public string MassnahmeText { get; set; }
        public string MassnahmeBeschreibung { get; set; }
        public string AbweichungTextKoTarget { get; set; }
        public decimal? ErfGradKoTarget { get; set; }
        public string CommentCertificationOfficer { get; set; }
    }
}
