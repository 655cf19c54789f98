using System;

namespace ValnoVio.eCInterfaces
{
    /// <summary>
    /// Stellt ein Interface zum öffnen von EditForms zur Verfügung.
    /// </summary>
    public interface IBaseForm
    {
        /// <summary>
        /// Property um festzustellen, ob sich das Formular im Update Modus befindet.
        /// </summary>
        bool IsDirty { get; set; }
    }

    /// <summary>
    /// Base Interface für Formen, deren Speichern von aussen ausgelöst werden kann.
    /// </summary>
    public interface IBaseFormSave : IBaseForm
    {
        /// <summary>
        /// Damit kann der Save-Prozess von aussen gestartet werden.
        /// </summary>
        void PerformSaveForm( Boolean Apply );
   }
}
