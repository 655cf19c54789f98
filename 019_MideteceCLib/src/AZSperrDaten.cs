/*
 * Immutable, serializable result of Arbeitszeiterfassung.GetAZSperrDaten, which also takes it as
 * input: lock date, effective date, the SperreInWorkflow flag and an exception range from Von to
 * Bis.
 */
using System;

namespace Midetec.eCLib
{
    [Serializable]
    public struct AZSperrDaten
    {
        public readonly DateTime SperrDatum;
        public readonly DateTime SperrDatumWirksam;
        public readonly DateTime SperrExceptDatumVon;
        public readonly DateTime SperrExceptDatumBis;
        public readonly bool SperreInWorkflow;

        /// <summary>
        /// The flag comes third in the arguments, before the exception range, which differs from
        /// the field order.
        /// </summary>
        public AZSperrDaten(DateTime sperrDatum, DateTime sperrDatumWirksam, bool sperreInWorkflow, DateTime sperrExceptVon, DateTime sperrExceptBis)
        {
            this.SperrDatum = sperrDatum;
            this.SperrDatumWirksam = sperrDatumWirksam;
            this.SperreInWorkflow = sperreInWorkflow;
            this.SperrExceptDatumVon = sperrExceptVon;
            this.SperrExceptDatumBis = sperrExceptBis;
        }
    }
}
