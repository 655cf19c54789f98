/*
 * Turns a markup definition into HTML for the rows and columns of a DataTable. The constructor
 * keeps the inner markup of the bodytemplate element and reads the settings element into a
 * per-builder HtmlTemplateCache. That cache is backed by shared built-in templates. Build fills
 * inherited template settings in place, then expands each data-bind placeholder. Header
 * placeholders are expanded once per visible column, row placeholders once per selected row, and
 * column placeholders once per visible column within each row. Cells are filled through
 * ApplyTemplate and ApplyNode, which replace the {{value}} marker.
 */
using System;
using System.Linq;
using HtmlAgilityPack;
using System.Collections.Generic;
using System.Globalization;
using Midetec.Core;
using System.IO;
using System.Data;

namespace ValnoVio.Shared.Reports
{
    public class HtmlTemplateBuilder
    {
        /// <summary>
        /// Shared fallback cache built once by the static constructor. It holds a String and a
        /// Boolean type template plus a column-less String header template. So every lookup through
        /// a builder's cache ends at some template, because the final fallback for any type is the
        /// String template.
        /// </summary>
        private static HtmlTemplateCache systemTemplates;
        private HtmlTemplateCache cache;
        private string bodyTemplate;

        static HtmlTemplateBuilder()
        {
            // The system cache has no parent, so its own lookups stop here and return null when
            // nothing matches.
            systemTemplates = new HtmlTemplateCache(null);

            systemTemplates.AddTemplate(CreateTemplate(
                @"<template type=""System.String""><span>{{value}}</span></template>"));

            systemTemplates.AddTemplate(CreateTemplate(
                @"<template type=""System.Boolean""><input type=""checkbox"" value=""{{value}}"" /></template>"));

            // This header template has no column, so it is stored under the default header key and
            // serves every column that has no header template of its own.
            systemTemplates.AddHeaderTemplate(CreateTemplate(
                @"<template type=""System.String""><span>{{value}}</span></template>"));
        }

        /// <summary>
        /// Throws if no bodytemplate element exists anywhere in the definition; a missing settings
        /// element is allowed and yields only the built-in templates.
        /// </summary>
        public HtmlTemplateBuilder(string templateDefinition)
        {
            var document = new HtmlDocument();

            try
            {
                document.LoadHtml(templateDefinition);
            }
            catch (Exception e)
            {
                throw new Exception("Failed to parse templateDefinition", e);
            }

            // The XPath searches the whole document, so the first bodytemplate found wins,
            // wherever it is nested.
            var bodyTemplateNode = document.DocumentNode.SelectSingleNode("//bodytemplate");

            if (bodyTemplateNode == null)
            {
                throw new Exception("No body template defined!");
            }

            // Only the inner markup is kept; Build re-parses it on each call, so the parsed body
            // is never reused between builds.
            this.bodyTemplate = bodyTemplateNode.InnerHtml;

            this.cache = BuildCache(document);
        }

        internal HtmlTemplateCache TemplateCache
        {
            get { return this.cache; }
        }

        /// <summary>
        /// Reads maps before templates, so a template can name a map that appears after it in the
        /// settings. Header templates get no maps. A second type or column template with the same
        /// key makes Dictionary.Add throw. A template with neither column nor value must carry a
        /// type, because a null dictionary key throws.
        /// </summary>
        private HtmlTemplateCache BuildCache(HtmlDocument document)
        {
            var cache = new HtmlTemplateCache(systemTemplates);

            var settingsNode = document.DocumentNode.SelectSingleNode("//settings");
            if (settingsNode != null)
            {
                // Only direct children of settings are read, because the XPath has no leading
                // slashes.
                var mapsNodes = settingsNode.SelectNodes("map");
                var maps = new List<ValueMap>();
                if (mapsNodes != null)
                {
                    foreach (var mapNode in mapsNodes)
                    {
                        var map = this.CreateMap(mapNode);
                        maps.Add(map);
                    }
                }

                var templateNodes = settingsNode.SelectNodes("template");
                if (templateNodes != null)
                {
                    foreach (var tNode in templateNodes)
                    {
                        var template = CreateTemplate(tNode, maps);
                        cache.AddTemplate(template);
                    }
                }

                var headerTemplateNodes = settingsNode.SelectNodes("headertemplate");
                if (headerTemplateNodes != null)
                {
                    foreach (var htNode in headerTemplateNodes)
                    {
                        // A null map list means header templates never resolve a map.
                        var template = CreateTemplate(htNode, null);
                        cache.AddHeaderTemplate(template);
                    }
                }
            }
            return cache;
        }

        /// <summary>
        /// Fills each template's empty fields from its base, in three passes whose order matters.
        /// Type templates inherit from the system templates. Column templates inherit from the type
        /// template for their type, which was completed in the first pass. Value templates inherit
        /// from the column template for their column, otherwise from the type template. Only empty
        /// fields are filled, so calling this again in later builds changes nothing.
        /// </summary>
        private void DeriveTemplates()
        {
            foreach (var template in this.cache.TypeTemplates)
            {
                var system = systemTemplates.GetTemplate(null, null, template.Type);
                DeriveTemplate(template, system);
            }

            foreach (var template in this.cache.ColumnTemplates)
            {
                var columnBase = this.cache.GetTemplate(null, null, template.Type);
                DeriveTemplate(template, columnBase);
            }

            foreach (var template in this.cache.ValueTemplates)
            {
                var valueBase = this.cache.GetTemplate(null, template.Column, template.Type);
                DeriveTemplate(template, valueBase);
            }
        }

        /// <summary>
        /// Each call re-parses the body and fills the placeholders anew, so one builder can render
        /// several tables. Column visibility comes from the header template even for cells, which
        /// keeps the header and cell counts aligned.
        /// </summary>
        public string Build(HtmlTemplateBuilderArgs args)
        {
            DeriveTemplates();

            var document = new HtmlDocument();
            document.LoadHtml(this.bodyTemplate);

            var columns = args.Table.Columns.OfType<DataColumn>().ToArray();

            if (args.IgnoreColumns != null)
            {
                // Columns are compared by reference, so IgnoreColumns must hold the DataColumn
                // objects of this same table and not copies.
                columns = columns.Where(dc => !args.IgnoreColumns.Any(c => c == dc)).ToArray();
            }

            var headerContainers = document.DocumentNode.SelectNodes("//*[@data-bind='headers']");
            if (headerContainers != null)
            {
                foreach (var headersContainer in headerContainers)
                {
                    foreach (var column in columns)
                    {
                        var headerTemplate = this.cache.GetHeaderTemplate(column.ColumnName);
                        // A column whose header template reports itself not visible gets neither a
                        // header cell nor any data cells.
                        if (headerTemplate.GetIsVisible())
                        {
                            var node = headersContainer.CloneNode(true);
                            node.InnerHtml = headerTemplate.ItemTemplate;
                            // The caption, or the column name, is run through the header template,
                            // so a header template's format or map applies to the caption text.
                            var val = this.ApplyTemplate(headerTemplate, (column.Caption ?? column.ColumnName), args.Culture);

                            ApplyNode(node, val);

                            // Clones are appended at the end of the parent, so any siblings after
                            // the placeholder end up before the generated headers.
                            headersContainer.ParentNode.AppendChild(node);
                        }
                    }
                    // The placeholder itself is removed after its clones are added; with no
                    // visible columns the container simply disappears.
                    headersContainer.ParentNode.ChildNodes.Remove(headersContainer);
                }
            }

            var rowsNode = document.DocumentNode.SelectNodes("//*[@data-bind='rows']");

            if (rowsNode != null)
            {
                foreach (var node in rowsNode)
                {
                    // DataTable.Select with a null or empty filter returns all rows; with no
                    // matching rows the rows placeholder is removed and nothing is rendered.
                    foreach (DataRow dr in args.Table.Select(args.RowFilter))
                    {
                        var newRowNode = node.CloneNode(true);
                        // The attribute is removed so the clone is not matched again as a rows
                        // placeholder when later placeholders are searched.
                        newRowNode.Attributes.Remove("data-bind");
                        node.ParentNode.AppendChild(newRowNode);

                        // The search runs inside the clone, so each row expands its own copy of
                        // the column placeholders.
                        var colls = newRowNode.SelectNodes(".//*[@data-bind='columns']");
                        if (colls != null)
                        {
                            foreach (var coll in colls)
                            {
                                // get template for column
                                foreach (var column in columns)
                                {
                                    var headerTemplate = this.cache.GetHeaderTemplate(column.ColumnName);
                                    if (headerTemplate.GetIsVisible())
                                    {
                                        // Passing the row lets value templates match on this
                                        // cell's content, before column and type templates are
                                        // tried.
                                        var template = this.cache.GetTemplate(dr, column.ColumnName, column.DataType);

                                        var newCollNode = coll.CloneNode(true);

                                        newCollNode.InnerHtml = template.ItemTemplate;

                                        var val = this.ApplyTemplate(template, dr[column], args.Culture);

                                        ApplyNode(newCollNode, val);

                                        coll.ParentNode.AppendChild(newCollNode);
                                    }
                                }

                                // The placeholder within the cloned row is dropped once all its
                                // cell clones are appended.
                                coll.ParentNode.ChildNodes.Remove(coll);
                            }
                        }
                    }

                    // The original row placeholder is removed only after every row has been cloned
                    // from it, since it is the clone source.
                    node.ParentNode.ChildNodes.Remove(node);
                }
            }

            var sb = new System.Text.StringBuilder();
            var writer = new StringWriter(sb);
            document.Save(writer);

            return sb.ToString();
        }

        /// <summary>
        /// InnerHtml already includes the markup of child elements and their attributes, so the
        /// single Replace covers descendants. The loop handles only the node's own attributes.
        /// </summary>
        private void ApplyNode(HtmlNode node, string val)
        {
            // replace {{value}} in node and subnodes
            node.Attributes.Remove("data-bind");
            // The value is HTML-encoded before insertion, so markup inside data shows up as text;
            // a null value becomes empty.
            var encodedVal = HtmlDocument.HtmlEncode(val ?? "");
            node.InnerHtml = node.InnerHtml.Replace("{{value}}", encodedVal);

            foreach (var attr in node.Attributes)
            {
                if (attr.Value.Contains("{{value}}"))
                {
                    attr.Value = attr.Value.Replace("{{value}}", encodedVal);
                }
            }
        }

        /// <summary>
        /// Returns an empty string for values that CompareEx.IsNull reports as null. A set Format
        /// takes priority, and when it is set the map is never consulted. Without a format a map is
        /// applied, and without either the plain ToString result is used.
        /// </summary>
        private string ApplyTemplate(Template template, object value, CultureInfo culture)
        {
            if (CompareEx.IsNull(value))
            {
                return "";
            }

            if (!string.IsNullOrEmpty(template.Format))
            {
                switch (template.Format.ToLower())
                {
                    case "time":
                        // The value must be a DateTime, otherwise the cast throws; the culture's
                        // short time or short date pattern is used.
                        return ((DateTime)value).ToString(culture.DateTimeFormat.ShortTimePattern);
                    case "date":
                        return ((DateTime)value).ToString(culture.DateTimeFormat.ShortDatePattern);

                    default:

                        var f = value as IFormattable;

                        if (f == null)
                        {
                            // Values that are not IFormattable ignore the format string.
                            return value.ToString();
                        }

                        // Other formats use the culture in the args, e.g.
                        // "N2" on 1234.5 gives "1.234,50" under de-DE.
                        return f.ToString(template.Format, culture);
                }
            }

            if (template.Map != null)
            {
                // Non-default items are matched first, comparing Source with the value text
                // ignoring case. Example: a map with src="1" to Yes and a default item No renders
                // 1 as Yes and 2 as No.
                var item = template.Map.Items.FirstOrDefault(i => !i.IsDefault && string.Compare(i.Source, value.ToString(), true) == 0);

                if (item != null)
                {
                    return item.Target;
                }

                item = template.Map.Items.FirstOrDefault(i => i.IsDefault);

                if (item != null)
                {
                    return item.Target;
                }

                // A map with no matching item and no default item makes the whole build throw.
                throw new Exception("no map found for value " + value.ToString());
            }

            return value.ToString();
        }

        /// <summary>
        /// Used only for the built-in templates; the snippet must contain a template element.
        /// </summary>
        private static Template CreateTemplate(string html)
        {
            var document = new HtmlDocument();
            document.LoadHtml(html);
            var element = document.DocumentNode.SelectSingleNode("//template");
            return CreateTemplate(element, null);
        }

        /// <summary>
        /// Copies format, visibility, map and item markup from the base into each field the
        /// template leaves unset; fields the template sets itself are kept.
        /// </summary>
        private static void DeriveTemplate(Template template, Template deriveFrom)
        {
            if (string.IsNullOrEmpty(template.Format))
            {
                template.Format = deriveFrom.Format;
            }

            if (!template.Visible.HasValue)
            {
                template.Visible = deriveFrom.Visible;
            }

            if (template.Map == null)
            {
                template.Map = deriveFrom.Map;
            }

            if (string.IsNullOrEmpty(template.ItemTemplate))
            {
                template.ItemTemplate = deriveFrom.ItemTemplate;
            }
        }

        /// <summary>
        /// A value attribute makes a ValueTemplate, which GetTemplate matches against cell content.
        /// The column name is lowercased so that it agrees with the lowercased lookups in the
        /// cache.
        /// </summary>
        private static Template CreateTemplate(HtmlNode element, List<ValueMap> maps = null)
        {
            var value = GetAttributeValue(element, "value", null);
            var valueColumn = GetAttributeValue(element, "valuecolumn", null);

            Template template = null;

            if (value == null)
            {
                template = new Template();
            }
            else
            {
                template = new ValueTemplate();
                ((ValueTemplate)template).Value = value;
                ((ValueTemplate)template).ValueColumn = valueColumn;
            }

            var column = GetAttributeValue(element, "column", null);

            if (column != null)
            {
                template.Column = column.ToLower();
            }

            template.Type = GetTypeValue(element, "type");
            template.ItemTemplate = element.InnerHtml;
            template.Format = GetAttributeValue(element, "format", null);

            var strVisible = GetAttributeValue(element, "visible", null);
            if (!string.IsNullOrEmpty(strVisible))
            {
                // bool.Parse accepts only true or false, ignoring case, and throws on any other
                // text.
                template.Visible = bool.Parse(strVisible);
            }

            if (maps != null)
            {
                var mapName = GetAttributeValue(element, "map", null);
                if (!string.IsNullOrEmpty(mapName))
                {
                    // A named map is found ignoring case; if no map has that name, Map stays null
                    // and may later be inherited from the base template.
                    template.Map = maps.FirstOrDefault(m => string.Compare(m.Name, mapName, true) == 0);
                }
                else
                {
                    // check, if there is a map for this type with no 
                    template.Map = maps.FirstOrDefault(m => m.Name == null && m.Type == template.Type);
                }
            }
            return template;
        }

        /// <summary>
        /// Each val child becomes one item, whose target is its inner text. A default attribute
        /// that is missing counts as false, and any value other than true or false throws.
        /// </summary>
        private ValueMap CreateMap(HtmlNode element)
        {
            var map = new ValueMap();

            map.Name = GetAttributeValue(element, "name", null);
            map.Type = GetTypeValue(element, "type");

            var valNodes = element.SelectNodes("val");

            if (valNodes != null)
            {
                foreach (var valNode in valNodes)
                {
                    var item = new ValueMapItem();
                    item.Source = GetAttributeValue(valNode, "src", null);
                    item.Target = valNode.InnerText;
                    item.IsDefault = bool.Parse(GetAttributeValue(valNode, "default", "false"));

                    map.Items.Add(item);
                }
            }

            return map;
        }

        /// <summary>
        /// Returns null when the attribute is absent and throws when the name cannot be resolved.
        /// Type.GetType resolves short names only for types in the core library or the calling
        /// assembly; other types need an assembly-qualified name.
        /// </summary>
        private static Type GetTypeValue(HtmlNode element, string name)
        {
            var strType = GetAttributeValue(element, name, null);
            Type t = null;
            if (strType != null)
            {
                t = Type.GetType(strType);
                if (t == null)
                {
                    throw new Exception("Type not found " + strType);
                }
            }
            return t;
        }

        private static string GetAttributeValue(HtmlNode element, string name, string defaultValue)
        {
            return element.GetAttributeValue(name, defaultValue);
        }
    }
}
