using System.Collections.Generic;

namespace Midetec.eCLib
{
    /// <summary>
    /// Keys of one person a batch of certificate documents is printed and sent for (handed to the
    /// report function in alKeys, keyed by FK_Person).
    /// </summary>
    public class PersonKeys
    {
        public string FK_Person { get; set; }

        /// <summary>Objects (e.g. PK_ZertifizierungDruck) the documents belong to.</summary>
        public List<string> FK_Objekt { get; } = new List<string>();

        /// <summary>Outbound-mail entry the documents share.</summary>
        public string FK_Postausgang { get; set; }

        public override string ToString()
        {
            return FK_Person;
        }
    }
}
