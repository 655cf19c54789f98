/*
 * Plain, unvalidated bag of document metadata that Signatur.SignDocument receives alongside the
 * document stream and signature settings.
 */
using System;

namespace ValnoVio.CypherLib.Signatur
{
    public class DocumentInformation
    {
        public string Author { get; set; }
        public DateTime CreationDate { get; set; }
        public string Keywords { get; set; }
        public DateTime ModDate { get; set; }
        public string Subject { get; set; }
        public string Title { get; set; }
    }
}
