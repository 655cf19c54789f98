/*
 * Defines a logging contract for a data-warehouse build and a default logger that sends log and
 * error messages to the debug output. It also defines a plain record of assertion data and a
 * resolver that rewrites braced placeholders in SQL-like expressions. The resolver looks up a
 * table, its package and its columns in three DataTables supplied at construction.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Midetec.eCLib.Dwh
{
    /// <summary>
    /// Subclasses receive log lines, errors and named scripts; callers can poll
    /// IsCancellationRequested between build steps.
    /// </summary>
    public  abstract class DwhBuildLogger : IDisposable
    {
        public abstract void WriteLog(string message);

        public abstract void WriteError(string message);

        public abstract void WriteDwhScript(string name, string script);

        public abstract void WriteRawScript(string name, string script);

        /// <summary>
        /// Defaults to false, so a build using a logger that does not override this never stops
        /// early.
        /// </summary>
        public virtual bool IsCancellationRequested {
            get { return false; }
        }
        
        public virtual void Dispose()
        {
        }

    }

    public class DefaultDwhBuildLogger : DwhBuildLogger
    {

        public override void WriteError(string message)
        {
            System.Diagnostics.Debug.WriteLine(message);
        }

        public override void WriteLog(string message)
        {
            System.Diagnostics.Debug.WriteLine(message);
        }

        /// <summary>
        /// Script output is discarded by this logger; only messages reach the debug output.
        /// </summary>
        public override void WriteDwhScript(string name, string script)
        {
        }

        public override void WriteRawScript(string name, string script)
        {
        }

        public override void Dispose()
        {
          
        }

    }

    /// <summary>
    /// Carries values only and has no behavior.
    /// </summary>
    public class DwhAssertionBuildItem {

        public Guid PK_DwhAssertion { get; set; }
        public string Expression { get; set; }
        public string FunctionName { get; set; }
        public string QueryDwh { get; set; }
        public string QueryRaw { get; set; }
    }

    /// <summary>
    /// Holds the package, table and column DataTables as given, so later changes to those tables
    /// affect resolution.
    /// </summary>
    public class DwhExpressionResolver
    {

        System.Data.DataTable DT_DwhTable;
        System.Data.DataTable DT_DwhPackage;
        System.Data.DataTable DT_DwhColumn;

        public DwhExpressionResolver(DataTable DT_DwhPackage, DataTable DT_DwhTable, DataTable DT_DwhColumn)
        {
            this.DT_DwhPackage = DT_DwhPackage;
            this.DT_DwhTable = DT_DwhTable;
            this.DT_DwhColumn = DT_DwhColumn;
        }

        public bool HasPlaceHolder(string expression)
        {
            return r.Matches(expression).Count > 0;
        }

        /// <summary>
        /// Matches braces that contain only letters, digits, spaces and colons, such as {qtable} or
        /// {col:Amount}.
        /// </summary>
        static Regex r = new Regex(@"\{[0-9a-zA-Z :]+\}");
        public string ResolveExpression(Guid PK_DwhTable, string expression)
        {
            
            // Null, empty or brace-free input is returned unchanged without touching the tables.
            if (string.IsNullOrEmpty(expression) || !expression.Contains("{"))
                return expression;

            // Rows.Find needs a primary key on the table, and PK_DwhTable must exist there for the
            // lookups below to work.
            DataRow dwhTable = DT_DwhTable.Rows.Find(PK_DwhTable);
            DataRow dwhPackage = DT_DwhPackage.Rows.Find(dwhTable["FK_DwhPackage"]);

            MatchCollection mc = r.Matches(expression);

            foreach (Match m in mc)
            {
                if (m.Success)
                {
                    string key = m.Value;
                    // Keys are compared case-sensitively, and an unknown key like {Table} stays in
                    // the result as written.
                    if (key == "{table}")
                    {
                        // Replace swaps every occurrence, so a repeated placeholder is fully
                        // resolved on its first match.
                        expression = expression.Replace(key, string.Format("{0}", dwhTable["Tablename"]));
                    }
                    if (key == "{qtable}")
                    {
                        expression = expression.Replace(key, string.Format("[{0}]", dwhTable["Tablename"]));
                    }
                    if (key == "{schema}")
                    {
                        expression = expression.Replace(key, string.Format("{0}", dwhPackage["PackageSchema"]));
                    }
                    if (key == "{qschema}")
                    {
                        expression = expression.Replace(key, string.Format("[{0}]", dwhPackage["PackageSchema"]));
                    }
                    if (key.StartsWith("{col:"))
                    {
                        // For {col:Amount}, Substring(5) gives "Amount}" and removing the brace
                        // gives "Amount".
                        string columnKey = key.Substring(5).Replace("}","");
                        DataRow dwhColumn = DT_DwhColumn.Select(string.Format("FK_DwhTable = '{0}' and ColumnKey = '{1}'", dwhTable["PK_DwhTable"], columnKey)).FirstOrDefault();

                        // If no column row matches, the placeholder is left in the expression.
                        if (dwhColumn != null) expression = expression.Replace(key, string.Format("{0}", dwhColumn["ColumnName"]));
                    }

                    if (key.StartsWith("{qcol:"))
                    {
                        string columnKey = key.Substring(6).Replace("}", "");
                        DataRow dwhColumn = DT_DwhColumn.Select(string.Format("FK_DwhTable = '{0}' and ColumnKey = '{1}'", dwhTable["PK_DwhTable"], columnKey)).FirstOrDefault();

                        if (dwhColumn != null) expression = expression.Replace(key, string.Format("[{0}]", dwhColumn["ColumnName"]));
                    }
                }

            }
            // With schema dwh, table Sales and column Id named SalesId, "{qcol:Id} from
            // {qschema}.{qtable}" becomes "[SalesId] from [dwh].[Sales]".
            return expression;
        }


    }
}
