/*
 * Holds a metadata name together with a flag, and has no logic of its own.
 */
namespace Midetec.eCLib
{
    public class MetadatenContainer
    {
        private string metadaten;
        public string Metadaten
        {
            get { return metadaten; }
            set { metadaten = value; }
        }
        /// <summary>
        /// Stays false until a caller sets it.
        /// </summary>
        private bool aktuell = false;
        public bool Aktuell
        {
            get { return aktuell; }
            set { aktuell = value; }
        }

        public MetadatenContainer()
        {
        }
    }
}
