// Stand-in for the Onsite InspectionOrderService.asmx server: its data folder and sessions.
// Every table is a DataSet XML file with schema; documents and report files are plain files.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace InspectionOrderServiceStub
{
    /// <summary>
    /// A logged-in user, with the order uploads and documents that wait for their end call.
    /// </summary>
    public class Session
    {
        public Guid FK_User;
        public readonly Dictionary<Guid, DataSet> PendingOrders = new Dictionary<Guid, DataSet>();
        public readonly List<Guid> UploadedDocuments = new List<Guid>();
    }

    /// <summary>
    /// The data folder: Users.xml, Inspectors.xml, Orders.xml, Orders\{id}.xml, Documents.xml with
    /// Documents\{id}, Localization\{language}.xml, SpellCheck\{language}.dict, SystemSettings.xml,
    /// Reports\ and OnlineReports.xml with OnlineReports\. All access is serialised by one lock.
    /// </summary>
    public static class Store
    {
        public static readonly object Lock = new object();
        public static string Directory { get; private set; }
        public static readonly Dictionary<Guid, Session> Sessions = new Dictionary<Guid, Session>();

        public static void Open(string directory)
        {
            Directory = directory;
        }

        public static string PathOf(params string[] parts)
        {
            var all = new List<string> { Directory };
            all.AddRange(parts);
            return Path.Combine(all.ToArray());
        }

        public static DataSet Read(params string[] parts)
        {
            var data = new DataSet();
            data.ReadXml(PathOf(parts), XmlReadMode.ReadSchema);
            return data;
        }

        public static void Write(DataSet data, params string[] parts)
        {
            string file = PathOf(parts);
            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(file));
            data.WriteXml(file + ".new", XmlWriteMode.WriteSchema);
            File.Copy(file + ".new", file, true);
            File.Delete(file + ".new");
        }

        /// <summary>
        /// The payload format of the DataSet calls: a zip whose entry is the DataSet XML with its
        /// schema.
        /// </summary>
        public static byte[] ZipDataSet(DataSet data)
        {
            using (var xml = new MemoryStream())
            {
                data.WriteXml(xml, XmlWriteMode.WriteSchema);
                return Zip(string.IsNullOrEmpty(data.DataSetName) ? "Data" : data.DataSetName, xml.ToArray());
            }
        }

        public static DataSet UnzipDataSet(byte[] zipped)
        {
            var data = new DataSet();
            data.ReadXml(new MemoryStream(Unzip(zipped)), XmlReadMode.ReadSchema);
            return data;
        }

        /// <summary>
        /// One entry whose header carries the uncompressed size (the client sizes its buffer by it).
        /// </summary>
        public static byte[] Zip(string name, byte[] content)
        {
            using (var buffer = new MemoryStream())
            {
                using (var zip = new ZipOutputStream(buffer))
                {
                    zip.PutNextEntry(new ZipEntry(name) { Size = content.Length });
                    zip.Write(content, 0, content.Length);
                }
                return buffer.ToArray();
            }
        }

        public static byte[] Unzip(byte[] zipped)
        {
            using (var zip = new ZipInputStream(new MemoryStream(zipped)))
            using (var content = new MemoryStream())
            {
                zip.GetNextEntry();
                zip.CopyTo(content);
                return content.ToArray();
            }
        }

        public static void CopyDirectory(string source, string target)
        {
            System.IO.Directory.CreateDirectory(target);
            foreach (string file in System.IO.Directory.GetFiles(source))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
            foreach (string dir in System.IO.Directory.GetDirectories(source))
                CopyDirectory(dir, Path.Combine(target, Path.GetFileName(dir)));
        }

        /// <summary>
        /// Merges an uploaded order into the stored one. Rows match by the table's PK_ column (else
        /// its first column). Rows marked __RowStatus 3 are deleted, all others are inserted or
        /// replaced; tables the stored order lacks are added whole. The client's change columns
        /// are not stored.
        /// </summary>
        public static void MergeOrder(DataSet stored, DataSet upload)
        {
            foreach (DataTable source in upload.Tables)
            {
                DataTable target = stored.Tables[source.TableName];
                if (target == null)
                {
                    target = source.Clone();
                    stored.Tables.Add(target);
                }
                foreach (DataColumn column in source.Columns)
                    if (!column.ColumnName.StartsWith("__") && !target.Columns.Contains(column.ColumnName))
                        target.Columns.Add(column.ColumnName, column.DataType);
                string key = KeyColumn(source);
                foreach (DataRow row in source.Rows)
                {
                    DataRow existing = null;
                    foreach (DataRow candidate in target.Rows)
                        if (candidate[key].Equals(row[key]))
                            existing = candidate;
                    if (source.Columns.Contains("__RowStatus") && !row.IsNull("__RowStatus") && (int)row["__RowStatus"] == 3)
                    {
                        if (existing != null)
                            target.Rows.Remove(existing);
                        continue;
                    }
                    // A new row is filled before it is added, so a primary key column that
                    // allows no nulls has its value then.
                    DataRow filled = existing ?? target.NewRow();
                    foreach (DataColumn column in source.Columns)
                        if (target.Columns.Contains(column.ColumnName))
                            filled[column.ColumnName] = row[column];
                    if (existing == null)
                        target.Rows.Add(filled);
                }
            }
            foreach (DataTable table in stored.Tables)
                foreach (string name in new[] { "__RowStatus", "__RowChangedate" })
                    if (table.Columns.Contains(name))
                        table.Columns.Remove(name);
            stored.AcceptChanges();
        }

        private static string KeyColumn(DataTable table)
        {
            foreach (DataColumn column in table.Columns)
                if (column.ColumnName.Equals("PK_" + table.TableName, StringComparison.OrdinalIgnoreCase))
                    return column.ColumnName;
            foreach (DataColumn column in table.Columns)
                if (column.ColumnName.StartsWith("PK_", StringComparison.OrdinalIgnoreCase))
                    return column.ColumnName;
            return table.Columns[0].ColumnName;
        }
    }
}
