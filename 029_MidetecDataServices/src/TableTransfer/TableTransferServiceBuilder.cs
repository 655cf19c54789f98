/*
 * Turns a TableTransferConfiguration, given either as the typed dataset or as its XML text, into
 * the TableTransferServiceItem array of a TableTransferService. Each Configuration row becomes one
 * item with its optional connection, procedure and namespace fields. A connection in the
 * [APP.CONFIG_ form is looked up in the application configuration. Each item also gets a
 * TableDefinition filled from the nested table, column, constraint and property rows. Items is
 * replaced only after every row has been read, and any failure is rethrown as one wrapping
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Xml;
using Midetec.DataServices.TableTransfer;

namespace Midetec.DataServices.TableTransfer
{
    public class TableTransferServiceBuilder : DataServiceBuider
    {
        /// <summary>
        /// o must be an XML string or a TableTransferConfiguration; any other type leaves tcc
        /// empty, so Items becomes an empty array, while a null o throws and is wrapped below.
        /// </summary>
        public override void Build(DataService service, object o)
        {
            try
            {
                // This only checks that the attribute is present on the service's runtime type.
                DataServiceConfigurationAttribute dsattr = DataServiceConfigurationAttribute.GetAttribute(service.GetType());
                if (dsattr == null)
                    throw new Exception("Attribute DataServiceConfigurationAttribute is not set on type " + service.GetType().FullName);

                TableTransferConfiguration tcc = new TableTransferConfiguration();

                if (o.GetType() == typeof(string))
                {
                    // Seems to be a string
                    var doc = new XmlDocument();
                    // The XML is parsed, saved to a memory stream and read back as a dataset;
                    // ReadSchema applies any inline schema in the XML before loading the data.
                    doc.LoadXml(o.ToString());

                    using (var outStream = new MemoryStream())
                    {
                        doc.Save(outStream);
                        // Save leaves the position at the end of the stream, so it must be rewound
                        // or ReadXml would start reading at the end.
                        outStream.Position = 0;
                        tcc.ReadXml(outStream, XmlReadMode.ReadSchema);
                    }
                }
                else if (o.GetType() == typeof(TableTransferConfiguration))
                    tcc = (TableTransferConfiguration)o;

                // A service of any other type throws InvalidCastException here, which is wrapped
                // below.
                var service2 = (TableTransferService)service;

                var newItems = new List<TableTransferServiceItem>();

                foreach (TableTransferConfiguration.ConfigurationRow row in tcc.Configuration.Rows)
                {
                    var item = new TableTransferServiceItem();
                    item.ConfigId = row.ConfigurationID;
                    item.TableDefinition = new TableDefinition();
                    // The list holds the item's reference, so the fields assigned after this still
                    // reach the stored item.
                    newItems.Add(item);

                    // Typed-dataset getters throw StrongTypingException on DBNull, so each
                    // optional column is checked first; unset fields stay null.
                    if (!row.IsConnectionStringNull())
                        item.ConnectionString = row.ConnectionString;

                    if (!row.IsProviderNull())
                        item.Provider = row.Provider;

                    if (!row.IsDestinationTableNameNull())
                        item.DestinationTableName = row.DestinationTableName;

                    if (!row.IsProcedureCheckRowNull())
                        item.ProcedureCheckRow = row.ProcedureCheckRow;

                    if (!row.IsProcedureImportRowNull())
                        item.ProcedureImportRow = row.ProcedureImportRow;

                    if (!row.IsDefaultNamespaceNull())
                        item.DefaultNamespace = row.DefaultNamespace;

                    // Example: "[APP.CONFIG_Main]" loses the prefix and every "]", giving "Main".
                    // If the application configuration has a connection string of that name, its
                    // string and provider replace both fields; otherwise the placeholder text
                    // stays.
                    if (item.ConnectionString != null && item.ConnectionString.StartsWith("[APP.CONFIG"))
                    {
                        var x = item.ConnectionString.Replace("[APP.CONFIG_", "").Replace("]", "");
                        if (System.Configuration.ConfigurationManager.ConnectionStrings[x] != null)
                        {
                            item.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings[x].ConnectionString;
                            item.Provider = System.Configuration.ConfigurationManager.ConnectionStrings[x].ProviderName;
                        }
                    }

                    // Table Definition
                    foreach (var tableRow in row.GetTableDefinitionRows())
                    {
                        // All table definition rows of a configuration merge into the single
                        // TableDefinition created for the item.
                        var tableDef = item.TableDefinition;
                        // Extended Properties
                        foreach (var propertyRow in tableRow.GetTablePropertiesRows())
                        {
                            tableDef.ExtendedProperties.Add(propertyRow.Property, propertyRow.Value);
                        }

                        // Columns
                        foreach (var col in tableRow.GetTableColumnRows())
                        {
                            TableColumn column = new TableColumn();
                            // Name, Type, AllowNull and MaxLen are read without null checks, so
                            // each needs a value or its typed getter throws.
                            column.Name = col.Name;
                            column.Type = col.Type;
                            column.AllowNull = col.AllowNull;
                            column.MaxLen = col.MaxLen;
                            // A missing AllowEdit counts as true; only an explicit false sets it
                            // to false.
                            column.AllowEdit = col.IsAllowEditNull() || col.AllowEdit;

                            tableDef.Columns.Add(column);

                            // Column Constraints
                            foreach (var cc in col.GetColumnConstraintsRows())
                            {
                                // Type.GetType only searches the calling assembly and mscorlib
                                // unless cc.Type is assembly-qualified; an unknown name is
                                // reported as ArgumentException.
                                var type = Type.GetType(cc.Type);

                                if (type == null)
                                    throw new ArgumentException("The type " + cc.Type + " cannot be found!");

                                // The constraint is created through its public parameterless
                                // constructor and then cast, so a type that is not a Constraint
                                // fails with InvalidCastException.
                                Constraint constraint = (Constraint)type.Assembly.CreateInstance(type.FullName);
                                column.Constraints.Add(constraint);
                            }

                            // Column Properties
                            foreach (var propertyRow in col.GetColumnPropertiesRows())
                            {
                                column.ExtendedProperties.Add(propertyRow.Property, propertyRow.Value);
                            }
                        }
                    }
                }

                // Items is assigned only here, so a failure anywhere above leaves the previous
                // Items unchanged.
                service2.Items = newItems.ToArray();
            }
            catch (Exception ex)
            {
                // The original message is added to the text and the original exception is kept as
                // InnerException, for example the ArgumentException from an unknown constraint
                // type.
                throw new Exception("Failed to build TableTransferService! (" + ex.Message + ")", ex);
            }
        }
    }
}
