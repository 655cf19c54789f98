/*
 * Event data carrying one SQL text, which handlers may read or replace.
 */
using System;

namespace Midetec.eCLib.PExport
{
    public class QueryCreatedEventArgs : EventArgs
    {
        public QueryCreatedEventArgs(string sql)
        {
            Sql = sql;
        }

        public string Sql { get; set; }
    }
}
