/*
 * Derives a DatabaseMode from the database name in the current connection string: a name
 * containing test or demo gives Test, one containing release gives Release, and anything else
 * gives Productiv.
 */
using System;
using System.Text.RegularExpressions;

namespace Ecert.Onsite.Core.Data
{
    public static class DatabaseModeResolver
    {
        public static DatabaseMode GetDatabaseMode()
        {
            string connectionString = string.Empty;
            if(ConnectionReader.CreateInstance().Connection != null)
            {
                connectionString = ConnectionReader.CreateInstance().Connection.ConnectionString;
            }

            // Parts are checked in order and the first match decides; with no connection the
            // string is empty, Split yields one empty part, and the result is Productiv.
            string[] words = connectionString.Split(';');
            foreach (string word in words)
            {
                // The match runs on the whole lowercased part including its key, so Initial
                // Catalog=AppDemo becomes initial catalog=appdemo, which contains demo and yields
                // Test.
                if (Regex.Match(word.ToLower(), "initial catalog").Success || Regex.Match(word.ToLower(), "database").Success)
                {
                    Regex regex = new Regex("test");
                    if (regex.Match(word.ToLower()).Success)
                    {
                        return DatabaseMode.Test;
                    }

                    regex = new Regex("demo");
                    if (regex.Match(word.ToLower()).Success)
                    {
                        return DatabaseMode.Test;
                    }

                    regex = new Regex("release");
                    if (regex.Match(word.ToLower()).Success)
                    {
                        return DatabaseMode.Release;
                    }
                }
            }

            return DatabaseMode.Productiv;
        }
    }
}
