/*
 * Tests TableTransferService. It builds its list of transfer items from an XML configuration, and
 * later uses each item's own provider and connection string to check and import rows. The XML
 * template takes the constraint type name through a format placeholder, so one template serves
 * both the successful build and the build that fails on an unknown type. A failed Build wraps the
 * cause in a plain Exception and leaves the earlier item list in place.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Midetec.DataServices;
using Midetec.DataServices.TableTransfer;
using Xunit;

namespace Tests.DataServicesTests
{
    /// <summary>
    /// An empty Constraint subclass. Its assembly-qualified name is put into the configuration, so
    /// the test can see that Build creates constraint objects from a type name.
    /// </summary>
    public class NotEmptyConstraint : Constraint
    {
    }

    public class TableTransferServiceTests
    {
        /// <summary>
        /// Item 7 carries every field and two columns. Item 8 has only an id and an unusable
        /// connection string. The {0} inside ColumnConstraints is filled in by Build below.
        /// </summary>
        private const string Config =
            "<TableTransferConfiguration>" +
            "<Configuration><ConfigurationID>7</ConfigurationID><Provider>System.Data.SqlClient</Provider>" +
            "<ConnectionString>Data Source=127.0.0.1,1;Connect Timeout=2</ConnectionString>" +
            "<DestinationTableName>Produkt</DestinationTableName><ProcedureCheckRow>eCert_ProduktImport@Check</ProcedureCheckRow>" +
            "<ProcedureImportRow>eCert_ProduktImport@Ins</ProcedureImportRow><DefaultNamespace>urn:produkt</DefaultNamespace>" +
            "<TableDefinition><TableProperties><Property>Caption</Property><Value>Produkte</Value></TableProperties>" +
            "<TableColumn><Name>Nummer</Name><Type>System.String</Type><AllowNull>false</AllowNull><MaxLen>20</MaxLen>" +
            "<ColumnConstraints><Type>{0}</Type></ColumnConstraints>" +
            "<ColumnProperties><Property>Format</Property><Value>0000</Value></ColumnProperties></TableColumn>" +
            "<TableColumn><Name>Menge</Name><Type>System.Int32</Type><AllowNull>true</AllowNull><MaxLen>0</MaxLen><AllowEdit>false</AllowEdit></TableColumn>" +
            "</TableDefinition></Configuration>" +
            "<Configuration><ConfigurationID>8</ConfigurationID><ConnectionString>Bogus=1</ConnectionString></Configuration>" +
            "</TableTransferConfiguration>";

        /// <summary>
        /// Formats the template with the given constraint type name and builds a fresh service from
        /// the result.
        /// </summary>
        private static TableTransferService Build(string constraintType)
        {
            var service = new TableTransferService();
            service.Build(string.Format(Config, constraintType));
            return service;
        }

        [Fact]
        public void BuildReadsItemsColumnsAndProceduresFromTheXml()
        {
            var service = Build(typeof(NotEmptyConstraint).AssemblyQualifiedName);

            Assert.Equal(new[] { 7, 8 }, service.Items.Select(i => i.ConfigId));
            var item = service.Items[0];
            Assert.Equal("Produkt", item.DestinationTableName);
            Assert.Equal("eCert_ProduktImport@Check", item.ProcedureCheckRow);
            Assert.Equal("eCert_ProduktImport@Ins", item.ProcedureImportRow);
            Assert.Equal("urn:produkt", item.DefaultNamespace);
            Assert.Equal("System.Data.SqlClient", item.Provider);
            // TableProperties pairs land in the table definition's ExtendedProperties, keyed by
            // Property with Value as the value. ColumnProperties do the same for each column.
            Assert.Equal("Produkte", item.TableDefinition.ExtendedProperties["Caption"]);

            var columns = item.TableDefinition.Columns;
            Assert.Equal(new[] { "Nummer", "Menge" }, columns.Select(c => c.Name));
            Assert.Equal("System.String", columns[0].Type);
            Assert.False(columns[0].AllowNull);
            Assert.Equal(20, columns[0].MaxLen);
            Assert.IsType<NotEmptyConstraint>(Assert.Single(columns[0].Constraints));
            Assert.Equal("0000", columns[0].ExtendedProperties["Format"]);
            // A missing AllowEdit counts as editable, a given one is kept.
            Assert.True(columns[0].AllowEdit);
            Assert.False(columns[1].AllowEdit);

            // The second configuration has no columns and leaves the optional fields unset.
            Assert.Empty(service.Items[1].TableDefinition.Columns);
            Assert.Null(service.Items[1].ProcedureCheckRow);
        }

        [Fact]
        public void UnknownConstraintTypeFailsTheBuildAndKeepsTheItems()
        {
            var service = Build(typeof(NotEmptyConstraint).AssemblyQualifiedName);
            var items = service.Items;

            // Building again on the same service with a type that cannot be resolved throws a
            // plain Exception. Its message names the service, and its inner exception is an
            // ArgumentException.
            var ex = Assert.Throws<Exception>(() => service.Build(string.Format(Config, "No.Such.Constraint")));

            Assert.StartsWith("Failed to build TableTransferService!", ex.Message);
            Assert.IsType<ArgumentException>(ex.InnerException);
            // The very same list instance is still there, so a failed Build neither replaces nor
            // clears the items from the earlier successful build.
            Assert.Same(items, service.Items);
        }

        [Fact]
        public void CheckRowsConnectsWithTheChosenItemsOwnSettings()
        {
            var service = Build(typeof(NotEmptyConstraint).AssemblyQualifiedName);
            var row = new Midetec.DataServices.DataRow();
            row["Nummer"] = "0001";

            // Item 7 points at a closed port on this machine (no SQL Server here); item 8's
            // connection string is invalid and would throw ArgumentException instead.
            Assert.Throws<SqlException>(() => service.CheckRows(7, new[] { row }, null));
            Assert.Throws<ArgumentException>(() => service.ImportRows(Guid.NewGuid(), 8, new[] { row }, null));
        }
    }
}
