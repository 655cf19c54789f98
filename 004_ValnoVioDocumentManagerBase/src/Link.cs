/*
 * Pairs a flag telling whether a document is a link with the link text. Both are plain settable
 * values, and nothing ties one to the other.
 */
namespace ValnoVio.DocumentManagerBase
{
    public class Link
    {
        #region members

        bool isLink;
        string documentlink;

        #endregion

        #region properties

        /// <summary>
        /// gibt an, ob das integrierte Dokument ein Link ist
        /// </summary>
        public bool IsLink
        {
            get
            {
                return isLink;
            }
            set
            {
                isLink = value;
            }
        }

        public string DocumentLink
        {
            get
            {
                return documentlink;
            }
            set
            {
                documentlink = value;
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// der eigentliche Konstruktor
        /// </summary>
        public Link()
        {
            // A new instance is not a link and has empty, not null, link text.
            isLink = false;
            documentlink = string.Empty;
        }
        #endregion
    }
}
