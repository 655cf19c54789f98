/*
 * Stores templates by how specific they are and resolves the most specific one for a cell or a
 * header. Value templates are checked first, in insertion order, then column templates, then type
 * templates, then the String type template. Each cache can defer to a parent cache for anything it
 * does not have.
 */
using HtmlAgilityPack;
using Midetec.Core;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ValnoVio.Shared.Reports
{
    public class HtmlTemplateCache
    {
        /// <summary>
        /// The parent consulted last; null for the root cache.
        /// </summary>
        private HtmlTemplateCache systemCache;
        private const string DefaultKey = "";

        private Dictionary<Type, Template> typeTemplates = new Dictionary<Type, Template>();
        private Dictionary<string, Template> columnTemplates = new Dictionary<string, Template>();
        /// <summary>
        /// A list rather than a dictionary, because several value templates may share a column; the
        /// first match in insertion order wins.
        /// </summary>
        private List<ValueTemplate> valueTemplates = new List<ValueTemplate>();
        private Dictionary<string, Template> headerTemplates = new Dictionary<string, Template>();

        public HtmlTemplateCache(HtmlTemplateCache systemCache)
        {
            this.systemCache = systemCache;
        }

        public Template[] TypeTemplates
        {
            // ToArray returns a copy, so callers can modify the returned templates while the
            // dictionaries stay unchanged.
            get { return typeTemplates.Values.ToArray(); }
        }

        public Template[] ColumnTemplates
        {
            get { return this.columnTemplates.Values.ToArray(); }
        }

        public ValueTemplate[] ValueTemplates
        {
            get { return this.valueTemplates.ToArray(); }
        }

        public void AddHeaderTemplate(Template template)
        {
            // Header templates without a column share the key used as DefaultKey; a second one for
            // the same key makes Add throw.
            this.headerTemplates.Add(template.Column ?? "", template);
        }

        /// <summary>
        /// Templates with a value go to the value list. Others go to the column dictionary when
        /// they have a column, and to the type dictionary otherwise.
        /// </summary>
        public void AddTemplate(Template template)
        {
            if (template is ValueTemplate)
            {
                this.valueTemplates.Add((ValueTemplate)template);
            }
            else
            {
                if (string.IsNullOrEmpty(template.Column))
                {
                    this.typeTemplates.Add(template.Type, template);
                }
                else
                {
                    this.columnTemplates.Add(template.Column, template);
                }
            }
        }

        /// <summary>
        /// The column name is lowercased to match keys stored by the builder. A header template for
        /// that column comes first, then this cache's default header, then the parent's lookup.
        /// </summary>
        public Template GetHeaderTemplate(string column)
        {
            column = column.ToLower();

            if (this.headerTemplates.ContainsKey(column))
            {
                return this.headerTemplates[column];
            }

            if (this.headerTemplates.ContainsKey(DefaultKey))
            {
                return this.headerTemplates[DefaultKey];
            }

            if (this.systemCache != null)
            {
                return this.systemCache.GetHeaderTemplate(column);
            }

            return null;
        }

        /// <summary>
        /// Row and column name are optional. Without a row, value templates are skipped; without a
        /// column name, column templates are skipped as well.
        /// </summary>
        public Template GetTemplate(DataRow row, string columnName, Type type)
        {
            if (row != null)
            {
                // value teplates
                foreach (var template in this.valueTemplates)
                {
                    if (string.Compare(template.Column, columnName, true) == 0)
                    {
                        // The cell's value is read even when a value column is set, so columnName
                        // must exist in the row's table.
                        var value = row[columnName];
                        if (!string.IsNullOrEmpty(template.ValueColumn))
                        {
                            // A value template whose value column is not in this table is skipped
                            // instead of failing.
                            if (!row.Table.Columns.Contains(template.ValueColumn))
                            {
                                continue;
                            }
                            value = row[template.ValueColumn];
                        }
                        // The match is exact and case-sensitive against the ToString text. A
                        // template with value="1" matches an integer 1 but not the text " 1".
                        if (template.Value == value.ToString())
                        {
                            return template;
                        }
                    }
                }
            }

            if (columnName != null)
            {
                columnName = columnName.ToLower();

                // column templates
                if (this.columnTemplates.ContainsKey(columnName))
                {
                    return this.columnTemplates[columnName];
                }
            }

            // type template
            if (type != null && this.typeTemplates.ContainsKey(type))
            {
                return this.typeTemplates[type];
            }

            // Any type without its own template falls back to the String template before the
            // parent is asked.
            if (this.typeTemplates.ContainsKey(typeof(System.String)))
            {
                return this.typeTemplates[typeof(System.String)];
            }

            if (this.systemCache != null)
            {
                return this.systemCache.GetTemplate(row, columnName, type);
            }

            return null;
        }
    }
}
