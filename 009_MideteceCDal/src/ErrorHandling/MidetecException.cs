using System;

namespace Midetec.eCDal.ErrorHandling
{
    /// <summary>
    /// Selbst erstelle Exception für Midetec-Fehler
    /// </summary>
    public class MidetecException : Exception
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der MidetecException-Klasse.
        /// </summary>
        public MidetecException()
        {
        }
    }
}
