using System.Collections.Generic;

namespace Midetec.eCLib.Allgemein.Logging
{
    /// <summary>
    /// Properties of a log entry (user, language, category …), filled with a collection initialiser
    /// and handed to the logger with the message.
    /// </summary>
    public class LogData : Dictionary<string, object>
    {
        public override string ToString()
        {
            var parts = new List<string>();
            foreach (var kv in this) parts.Add(kv.Key + "=" + kv.Value);
            return string.Join(", ", parts);
        }
    }
}
