/*
 * Tests the procedure adapter builder against configuration rows held in memory. RowLoader serves
 * the DataTables a database would hold, AdapterFactory turns the rows into a ProzedurAdapterBase,
 * and Adapter() wires both into a ProzedurAdapterBuilder and sets the procedure texts. Most tests
 * then follow the builder's order of calls: FillParameters maps positional values and the OData
 * filter and sort onto parameters, CheckBedingungMatch decides which conditions hold, and
 * CreateProcedureSQL expands the marked-up procedure text. The other tests cover the OData
 * translation in ProzedurAdapterValues on its own, the key that setPK gives loaded tables, and
 * reading a localisation object again after it failed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Midetec.ProzedurAdapter;
using Midetec.ProzedurAdapter.Builder;
using Midetec.ProzedurAdapter.Cache;
using Midetec.ProzedurAdapter.Config;
using Midetec.ProzedurAdapter.DataLoader;
using Midetec.ProzedurAdapter.Settings;
using Xunit;

namespace Tests.ProzedurAdapterTests
{
    public class ProzedurAdapterBuilderTests
    {
        // Text of eCert_Zertifikat@Sel as Base_GetProcTextXMLEscaped hands it over ("---{x}" already made "<x>").
        const string MainProc = "<proc>create procedure [eCert_Zertifikat@Sel] @FK_User uniqueidentifier, @Sprache nvarchar(5), @Status int = null, @fv_Name nvarchar(100) = null as\n"
            + "select <ad part=\"spalten\">z.*</ad> from Zertifikat z where z.Sprache = @Sprache\n"
            + "<all MitStatus=\"true\"> and z.Status = @Status</all>\n<any Bio=\"true\"> and z.Bio = 1</any>\n<filter />\n<sort />\n{0}</proc>";

        /// <summary>The adapter configuration rows a database would hold; no SQL Server runs here.</summary>
        class RowLoader : IProzedurAdapterDataLoader
        {
            public Guid FK_User { get; set; }
            public string Sprache { get; set; }

            /// <summary>
            /// Column types come from the first row, and a DBNull there gives a string column, so
            /// every call needs at least one row and the first row decides the types.
            /// </summary>
            static DataTable Table(string[] names, params object[][] rows)
            {
                var dt = new DataTable();
                for (int i = 0; i < names.Length; i++)
                    dt.Columns.Add(names[i], rows[0][i] == DBNull.Value ? typeof(string) : rows[0][i].GetType());
                foreach (var r in rows)
                    dt.Rows.Add(r);
                return dt;
            }

            /// <summary>
            /// The condition rows use the same key as FK_ProzedurAdapter, so both conditions belong
            /// to the single adapter row.
            /// </summary>
            static readonly Guid pk = Guid.NewGuid();

            /// <summary>
            /// Adapter() asks for Auspraegung 99, while this row holds 3 with StandardAuspraegung
            /// true.
            /// </summary>
            public DataTable GetProzedurAdapterAll() => Table(
                new[] { "PK_ProzedurAdapter", "FK_DatenModul", "FK_HaupKategorie", "FK_Auspraegung", "Code", "HauptProzedur", "AdapterProzedur", "AdapterProzedurCustom", "StandardAuspraegung", "ParametersSaved" },
                new object[] { pk, 1, 2, 3, "ZA", "Zertifikat", "ZertifikatSpalten", DBNull.Value, true, false });

            public DataTable GetProzedurAdapterBedingungAll() => Table(
                new[] { "PK_ProzedurAdapterBedingung", "FK_ProzedurAdapter", "Code", "Bezeichnung", "IsParameter", "IsSystemSetting", "IsModul", "IsRight", "BedingungKey", "TrueIFValueIsNull", "TrueIFValueIsNotNull", "MatchValue", "MatchValueIsNot", "MatchValueTrueIfContains" },
                new object[] { Guid.NewGuid(), pk, "02", "Bio", false, true, false, false, "Mandant.Bio", false, false, "1", false, false },
                new object[] { Guid.NewGuid(), pk, "01", "MitStatus", true, false, false, false, "@Status", false, true, "", false, false });

            /// <summary>
            /// The module-specific tables return the same rows, so lookups made with a module see
            /// the same configuration as those made without one.
            /// </summary>
            public DataTable GetProzedurAdapterZuModulAll() => GetProzedurAdapterAll();
            public DataTable GetProzedurAdapterBedingungZuModulAll() => GetProzedurAdapterBedingungAll();
            /// <summary>
            /// This is the only system setting, and its value is compared with Bio's MatchValue.
            /// </summary>
            public DataTable GetSystemSettings() => Table(new[] { "Name", "Wert" }, new object[] { "Mandant.Bio", "0" });
            public DataTable GetModuleSettings() => Table(new[] { "PK_Module", "Modul" }, new object[] { Guid.NewGuid(), "Zertifizierung" });
            /// <summary>
            /// Every localisation object reports Bio as visible, whatever objekt is asked for.
            /// </summary>
            public DataTable GetLocObjekt(string objekt) => Table(new[] { "Bezeichnung", "Visible" }, new object[] { "Bio", true });

            public IEnumerable<SqlParameter> GetProcedureParam(string procedureName) => new[]
            {
                new SqlParameter("@RETURN_VALUE", SqlDbType.Int) { Direction = ParameterDirection.ReturnValue },
                new SqlParameter("@FK_User", SqlDbType.UniqueIdentifier),
                new SqlParameter("@Sprache", SqlDbType.NVarChar, 5),
                new SqlParameter("@Status", SqlDbType.Int),
                new SqlParameter("@fv_Name", SqlDbType.NVarChar, 100),
            };

            /// <summary>
            /// Any attempt to reach a database throws with the command text, so the paths these
            /// tests run must get by on the loaded tables.
            /// </summary>
            public void ExecuteCommandNonQuery(string command, CommandType commandType, Dictionary<string, object> parameters) => throw new InvalidOperationException("no database: " + command);
            public SqlDataReader ExecuteReader(string command, CommandType commandType, Dictionary<string, object> parameters) => throw new InvalidOperationException("no database: " + command);
        }

        class AdapterFactory : IProzedurAdapterFactory
        {
            /// <summary>
            /// The name is not passed on, and the connection string points at the loopback address.
            /// </summary>
            public IDataAccessProzedurAdapter Create(IProzedurAdapterBuilder builder, DataRow drAdapter, DataRow[] drBedingungen, string nameSpace, string name)
                => new ProzedurAdapterBase(builder, drAdapter, drBedingungen, nameSpace, "Data Source=127.0.0.1");
        }

        /// <summary>
        /// The builder is handed back through out so that tests can call its steps. Whatever is in
        /// extra replaces {0} at the end of the main procedure, just before &lt;/proc&gt;.
        /// </summary>
        static IDataAccessProzedurAdapter Adapter(out ProzedurAdapterBuilder builder, string extra = "")
        {
            var loader = new RowLoader { Sprache = "de" };
            builder = new ProzedurAdapterBuilder(new ProzedurAdapterDictionaryCache(), loader, new AdapterFactory(), new ProzedurAdapterSettingsProviderBase(loader)) { Sprache = "de" };
            var adapter = builder.GetProzedurAdapterOhneModul(1, 2, 99);
            adapter.PK_User = Guid.NewGuid().ToString();
            // String.Format is safe here only because MainProc holds no braces other than {0}.
            adapter.Config.MainProcedureXml = string.Format(MainProc, extra);
            // Its "spalten" part replaces z.* in the main procedure, as the first test checks.
            adapter.Config.AdapterProzedurXml = "<proc><ad part=\"spalten\">z.PK_Zertifikat, z.Name</ad></proc>";
            return adapter;
        }

        [Fact]
        public void CreateProcedureSqlBuildsTheTargetProcedureFromConfigurationAndODataFilter()
        {
            var adapter = Adapter(out var builder);
            // The filter tolower(Name) eq 'abc' yields fv_name = "abc" and the clause Name =
            // @fv_Name. The sort Name desc becomes the order by.
            var v = builder.CheckBedingungMatch(adapter, builder.FillParameters(adapter, new[] { "5" }, "tolower(Name) eq 'abc'", "Name desc"));

            string sql = builder.CreateProcedureSQL(adapter, v);

            Assert.Equal(5, v.ValueParam["status"]);
            Assert.Equal("abc", v.ValueParam["fv_name"]);
            Assert.Equal("de", v.ValueParam["sprache"]);
            Assert.StartsWith("CDA_ZA_01f", v.TargetProcName);
            Assert.Contains("create procedure [" + v.TargetProcName + "]", sql);
            // The ad part "spalten" from AdapterProzedurXml has replaced the main procedure's z.*.
            Assert.Contains("select z.PK_Zertifikat, z.Name from Zertifikat z", sql);
            // The <all MitStatus> block is kept because a status was given. The <any Bio> block is
            // dropped because Mandant.Bio is 0.
            Assert.Contains(" and z.Status = @Status", sql);
            Assert.DoesNotContain("z.Bio", sql);
            Assert.Contains("Name = @fv_Name order by Name desc", sql);
        }

        // MitStatus matches (a status is given), Bio does not (setting Mandant.Bio is 0).
        [Theory]
        [InlineData("MitStatus=true or Bio=true and Bio=true", true)]
        [InlineData("(Bio=true or Bio=true or MitStatus=true)", true)]
        [InlineData("(MitStatus=true or Bio=true) and Bio=false", true)]
        [InlineData("MitStatus=true &amp;&amp; Bio=false", true)]
        [InlineData("MitStatus=true and Bio=true", false)]
        public void ConditionOperationKeepsOrRemovesItsPart(string operation, bool kept)
        {
            // With MitStatus true and Bio false, the first case is true only if "and" binds
            // tighter than "or": true or (false and false). Read left to right it would be false.
            // The fourth case shows that XML-escaped && works as "and".
            var adapter = Adapter(out var builder, "<condition operation=\"" + operation + "\"> and z.Extra = 1</condition>");
            // With a null filter and sort, only the positional value and the conditions shape the
            // text.
            var v = builder.CheckBedingungMatch(adapter, builder.FillParameters(adapter, new[] { "5" }, null, null));

            Assert.Equal(kept, builder.CreateProcedureSQL(adapter, v).Contains("z.Extra = 1"));
        }

        [Theory]
        [InlineData("indexof(tolower(Name),'abc') ge 0", "|Name like '%' + @fv_Name + '%'")]
        [InlineData("startswith(tolower(Name),'ab') eq false", "|Name not like @fv_Name + '%'")]
        [InlineData("Status gt 3 and tolower(Ort) ne 'x'", "|Ort <> @fv_Ort|Status > @fv_Status")]
        [InlineData("Aktiv eq true", "|Aktiv = @fv_Aktiv")]
        [InlineData("year(Datum) eq 2020 and month(Datum) eq 5", "|Datum between @fv_Datum and DATEADD(DAY, -1, DATEADD(MONTH, 1, @fv_Datum))")]
        [InlineData("year(Datum) eq 2020 and month(Datum) eq 5 and day(Datum) eq 3", "|Datum = @fv_Datum")]
        [InlineData("Punkte eq 3 and day(Datum) eq 3 and month(Datum) eq 5 and year(Datum) eq 2020", "|Datum = @fv_Datum|Punkte = @fv_Punkte")]
        [InlineData("Name;x eq 1", "")]
        public void ODataFilterBecomesParameterisedSql(string filter, string expected)
        {
            // The values are built directly with a null parameter dictionary, so only setOData
            // fills them.
            var v = new ProzedurAdapterValues("eCert_Zertifikat@Sel", null);
            // The sort text contains a semicolon and is rejected, leaving Sort null. In the same
            // way, the filter "Name;x eq 1" produces no clause.
            v.setOData(filter, "Name; drop table x");

            // FullFilter joins its clauses with " and " plus a newline, and turning each join into
            // "|" makes the clauses easy to compare. The expected strings list the clauses in
            // column-name order, not filter order: Status comes before Ort in the filter, but Ort
            // comes first in the result. Year plus month becomes a month range, and year, month
            // and day together become an equality.
            Assert.Equal(expected, v.FullFilter.Replace(" and " + Environment.NewLine, "|"));
            Assert.Null(v.Sort);
        }

        // A condition read from the procedure (ReadBedingungen): with a match value it compares, without it needs a value.
        [Theory]
        [InlineData("", "5", true)]
        [InlineData("", "00000000-0000-0000-0000-000000000000", false)]
        [InlineData("ABC", "abc", true)]
        [InlineData("1", true, true)]
        [InlineData("0", true, false)]
        public void ParameterConditionMatching(string matchValue, object value, bool matching)
        {
            var adapter = Adapter(out var builder);
            adapter.Config.Bedingungen = new[] { new ProzedurAdapterBedingung(true, "X", true, "@Status", matchValue) };

            // Parameter names are looked up in lower case, as ValueParam showed in the first test.
            // "ABC" matches "abc" regardless of case, and "1" matches true while "0" does not.
            var v = builder.CheckBedingungMatch(adapter, new ProzedurAdapterValues("eCert_Zertifikat@Sel", new Dictionary<string, object> { { "status", value } }));

            Assert.Equal(matching, v.Matching.Contains("X"));
        }

        // A loaded PK_ column with unique values becomes the key and counts new rows down from -1; with a value twice it does not.
        [Fact]
        public void LoadedUniquePkColumnBecomesTheKey()
        {
            var adapter = Adapter(out _);
            // setPK is not public, so the test reaches it by reflection.
            var setPK = typeof(ProzedurAdapterBase).GetMethod("setPK", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // Builds a table with the given keys, lets setPK choose the key and returns the table.
            DataTable Loaded(params int[] keys)
            {
                var dt = new DataTable();
                dt.Columns.Add("PK_Zertifikat", typeof(int));
                foreach (var k in keys) dt.Rows.Add(k);
                setPK.Invoke(adapter, new object[] { dt });
                return dt;
            }

            var unique = Loaded(1, 2);
            Assert.Equal(new[] { unique.Columns["PK_Zertifikat"] }, unique.PrimaryKey);
            // A row added without a value gets -1, the first of the keys counted down for new
            // rows.
            Assert.Equal(-1, unique.Rows.Add()["PK_Zertifikat"]);
            // A duplicated value leaves the table without a primary key.
            Assert.Empty(Loaded(1, 1).PrimaryKey);
        }

        // A loc row that cannot be read (Visible is null) leaves the object unknown, so the next call reads it again.
        [Fact]
        public void LocObjectThatFailedToLoadIsReadAgain()
        {
            var settings = new ProzedurAdapterSettingsProviderBase(new LocLoader());

            // On the first read Visible is DBNull, and casting it to bool throws. The second read
            // returns false, which shows the failed object was not cached.
            Assert.Throws<InvalidCastException>(() => settings.GetAttributeVisible("Zertifikat", "Bio"));
            Assert.False(settings.GetAttributeVisible("Zertifikat", "Bio"));
        }

        /// <summary>
        /// Listing the interface again makes GetLocObjekt resolve to the new method below, even
        /// though RowLoader's own method is not virtual.
        /// </summary>
        class LocLoader : RowLoader, IProzedurAdapterDataLoader
        {
            /// <summary>
            /// Counts reads, so only the first one returns an unreadable row.
            /// </summary>
            int calls;

            public new DataTable GetLocObjekt(string objekt)
            {
                var dt = new DataTable();
                dt.Columns.Add("Bezeichnung", typeof(string));
                dt.Columns.Add("Visible", typeof(bool));
                dt.Rows.Add("Bio", calls++ == 0 ? (object)DBNull.Value : false);
                return dt;
            }
        }
    }
}
