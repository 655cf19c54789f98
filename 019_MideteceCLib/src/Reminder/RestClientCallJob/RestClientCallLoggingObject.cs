/*
 * Holds one log entry as settable properties: two Guid keys, a Uri, a user name, an XDocument
 * result and a DateTime.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;
using System.Xml.Linq;
using Midetec.eCLib.Reminder.RestClientCallJob;
using Newtonsoft.Json;

namespace Midetec.eCLib.Reminder.RestClientCallJob
{
    public struct RestClientCallLoggingObject
    {
        public Guid PK_RestClientCallLogging { get; set; }
        public Guid FK_RestImport { get; set; }
        public Uri Url_ { get; set; }
        public string Username { get; set; }
        public XDocument Result { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
