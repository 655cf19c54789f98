/*
 * Typed DataRow for PersonTable exposing Vorname and Nachname as strings over the same-named
 * columns via the row indexer; only a table's row builder can construct it.
 */
using System.Data;

namespace Midetec.eCLib.TypedObjects.DataTables
{
    public class PersonRow : DataRow
    {
        public string Vorname
        {
            get { return (string)this["Vorname"]; }
            set { this["Vorname"] = value; }
        }

        public string Nachname
        {
            get { return (string)this["Nachname"]; }
            set { this["Nachname"] = value; }
        }

        internal PersonRow(DataRowBuilder builder) : base(builder)
        {
        }

    }
}
