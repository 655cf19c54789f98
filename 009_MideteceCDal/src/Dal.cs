/*
 * Common base for the data classes in this namespace. It exposes the inherited SqlDataAdapter,
 * sets the user and the language at construction, and after a fill prepares the result columns
 * with defaults and, where possible, a primary key. Subclasses set DataAdapter.SelectCommand in
 * GetDaten and the write commands in InitUpdateCommands, then call SetPK on the filled table.
 * SetPK runs setPK for auto-increment and defaults, then picks a key column. Two helper queries,
 * an existence check and a next-number lookup, use the same adapter.
 */
#region namespaces

using System;
using System.Data;
using System.Data.SqlClient;
using DataAccessLayerBase;

#endregion

namespace Midetec.eCDal
{
    public class Dal : DataAccessLayerBase.DataAccessBaseObject
    {
        /// <summary>
        /// Every query method here overwrites this adapter's SelectCommand parameters, so a call
        /// replaces whatever the previous call set up.
        /// </summary>
        public SqlDataAdapter DataAdapter
        {
            get { return base.DataAdapter; }
        }

        /// <summary>
        /// Both overloads forward param, and in the second overload loc, unchanged to the base
        /// GetDatenSuche.
        /// </summary>
        public virtual DataTable GetAlleDaten(string[] param)
        {
            return GetDatenSuche(param);
        }
        
        public virtual DataTable GetAlleDaten(string[] param,bool loc)
        {
            return GetDatenSuche(param,loc);
        }

        /// <summary>
        /// Both Update overloads pass straight to the base implementation.
        /// </summary>
        public override void Update(DataTable daten)
        {
            base.Update(daten);
        }

        public override void Update(DataRow[] daten)
        {
            base.Update(daten);
        }
        #region properties

        /// <summary>
        /// User maps onto the base PK_User, so both names read and write the same value.
        /// </summary>
        public override string User
        {
            get { return base.PK_User ; }
            set { base.PK_User = value; }
        }
        #endregion properties


        #region Constructors

        /// <summary>
        /// The user becomes Guid.Empty as a string, and the language is the current thread
        /// culture's name, for example de-DE.
        /// </summary>
        public Dal()
            :base()
        {
            User = Guid.Empty.ToString();
            Sprache = System.Threading.Thread.CurrentThread.CurrentCulture.ToString();
        }

        /// <summary>
        /// The parameterless base constructor still runs implicitly; user and language are then
        /// taken from the arguments.
        /// </summary>
        public Dal(string user, string sprache)
        {
            User = user;
            Sprache = sprache;
        }
        #endregion Constructors
        protected override bool UniquePK
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Applies setPK, then sets at most one primary key: an integer first column if it is
        /// already unique, otherwise the first Guid column whose name starts with PK_. Both choices
        /// require the base flag SetPrimaryCol. Exceptions while setting a key, such as from
        /// duplicate or null values, are swallowed, and the table then has no key.
        /// </summary>
        public void SetPKConstraints(DataTable dt)
        {

            setPK(dt);

            string Typ = dt.Columns[0].DataType.ToString();
            if (Typ == "System.Int16" || Typ == "System.Int32" || Typ == "System.Int64")
            {
                try
                {
                    // For example, an Int32 first column marked Unique becomes the key; a
                    // non-unique one is skipped, and the loop below may still choose a PK_ Guid
                    // column.
                    if (SetPrimaryCol && dt.Columns[0].Unique) dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };
                }
                catch {

                }
            }

            for (int n = 0; n < dt.Columns.Count; n++)
            {
                // Every column is made writable, which also undoes the ReadOnly that setPK puts on
                // an integer first column.
                dt.Columns[n].ReadOnly = false;
                try
                {
                    // The PrimaryKey.Length == 0 test means only the first matching PK_ Guid
                    // column is used. The length check keeps Substring from throwing on names
                    // shorter than three characters.
                    if (SetPrimaryCol && dt.PrimaryKey.Length == 0 && dt.Columns[n].DataType == typeof(Guid) && dt.Columns[n].ColumnName.Length >= 3 && dt.Columns[n].ColumnName.Substring(0, 3) == "PK_")
                        dt.PrimaryKey = new DataColumn[] { dt.Columns[n] };

                    }
                catch
                {
                    System.Diagnostics.Debug.WriteLine("error setting PKs " + dt.Columns[n].ColumnName);
                }

            }

            // Set after setPK, this default of 0 for a Del column replaces its type-based default.
            if (dt.Columns.Contains("Del")) dt.Columns["Del"].DefaultValue = 0;
        }


        /// <summary>
        /// Gives a new row a fresh Guid when its table has exactly one key column of type Guid;
        /// integer or composite keys are left alone.
        /// </summary>
        private void NewTableRow(object sender, DataTableNewRowEventArgs e)
        {
            if (e.Row.Table.PrimaryKey.Length == 1 && e.Row.Table.PrimaryKey[0].DataType == typeof(Guid))
            {
                e.Row[e.Row.Table.PrimaryKey[0]] = Guid.NewGuid();
            }
        }

        public void SetPK(DataTable dt)
        {
            SetPKConstraints(dt);
        }

        /// <summary>
        /// Makes an Int16, Int32 or Int64 first column a read-only auto-increment counting down
        /// from -25, so new rows get -25, -26, -27 and so on. Every other column gets a type-based
        /// default: 0 for numbers and Boolean, an empty string for strings, and today's date for
        /// DateTime. Columns of any other type keep no default.
        /// </summary>
        protected override  void setPK(DataTable dt)
        {
            string Typ = dt.Columns[0].DataType.ToString();
            if (Typ == "System.Int16" || Typ == "System.Int32" || Typ == "System.Int64")
            {
                dt.Columns[0].AutoIncrement = true;
                dt.Columns[0].AutoIncrementSeed = -25;
                dt.Columns[0].AutoIncrementStep = -1;
                dt.Columns[0].ReadOnly = true;
            }

            for (int i = 1; i < dt.Columns.Count; i++)
            {
                Typ = dt.Columns[i].DataType.ToString();
                dt.Columns[i].ReadOnly = false;
                switch (Typ)
                {
                    case "System.Int16":
                    case "System.Int64":
                    case "System.Int32":
                    case "System.Boolean":
                    case "System.Decimal":
                    case "System.Double":
                    case "System.Single":
                        // Any exception from setting the default is ignored, and the column is
                        // left without one.
                        try
                        {
                            dt.Columns[i].DefaultValue = 0;
                        }
                        catch
                        {
                        }
                        break;
                    case "System.String":
                        dt.Columns[i].DefaultValue = "";
                        break;
                    case "System.DateTime":
                        // Today is read when setPK runs, not when a row is created, so a table
                        // kept past midnight still defaults to the earlier date.
                        dt.Columns[i].DefaultValue = System.DateTime.Today;
                        break;
                }
            }
        }



        /// <summary>
        /// Runs Sel_CheckExists and turns the first cell of the first row into a bool. The value is
        /// parsed as Int16 and multiplied by -1, so any non-zero value gives true and 0 gives
        /// false; for example, -1 becomes 1 and then true.
        /// </summary>
        public bool CheckTableData(string primaryKeyCol, string primaryKey, string tabellenName, string whereKlausel, int FK_Client)
        {
            DataTable result= new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_CheckExists";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PrimaryKeyCol", primaryKeyCol);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PrimaryKey", primaryKey);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Tabelle", tabellenName);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Where", whereKlausel);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Mandant", FK_Client);
                DataAccessBaseObject.FillData(DataAdapter, result);
                result.TableName = "CheckExists";
            }
            catch
            {
                throw;
            }
            finally
            {
                CleanUp();
            }
            // An empty result throws IndexOutOfRangeException at Rows[0]; CleanUp has already run
            // by then.
            return Convert.ToBoolean(Convert.ToInt16(result.Rows[0].ItemArray[0].ToString())*(-1));
        }

        /// <summary>
        /// Calls Get_NextNr and returns the whole DataSet with its first table renamed hilNextNr.
        /// When omitted, pk_ColumnName is null and FK_Client is -1.
        /// </summary>
        public DataSet GetNextNr(string Tabelle, string NrSpalte,string pk_ColumnName =null, int FK_Client=-1)
        {
            var ds = new DataSet();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Get_NextNr";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Tabelle", Tabelle);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@NrSpalte", NrSpalte);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@ColumnnamePK", pk_ColumnName);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Mandant", FK_Client);
                DataAdapter.Fill(ds);
                // Throws if the procedure returns no result set, because Tables[0] would not
                // exist.
                ds.Tables[0].TableName = "hilNextNr"; 
            }
            catch
            {
                throw;
            }
            finally
            {
                CleanUp();
            }
            return ds;
        }

    }
}
