/*
 * Holds a tree of named diagnostic entries: a list of plain text items, image items and grid
 * items, each item carrying its own child list. Callers build it with the Add helpers, look
 * entries up by name, and turn it into XML text with Save or back with Load. Save and Load both
 * use an XmlSerializer that is told about the two derived item types, so those round-trip with
 * their extra data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace ValnoVio.eCInterfaces
{
    [ClassInterface(ClassInterfaceType.None)]
    public class BugDataCollection : List<BugDataItem>
    {
        public BugDataCollection() { }

        public ImageBugDataItem AddImage(string name, byte[] image)
        {
            ImageBugDataItem item = new ImageBugDataItem(name) { Image = image };
            this.Add(item);
            return item;
        }

        /// <summary>
        /// Builds the grid first and adds it to the list last. The accessor turns each entry into
        /// one row array, in enumeration order, and a null items sequence yields a grid with
        /// columns but no rows. Row length is not checked against the column count.
        /// </summary>
        public BugDataItem AddGrid<T>(string name, IEnumerable<T> items, string[] columns, Func<T, object[]> accessor)
        {
            GridBugDataItem item = new GridBugDataItem(name, columns);

            if (items != null)
                foreach (T entry in items)
                {
                    object[] o = accessor(entry);

                    item.AddRow(o);
                }

            Add(item);
            return item;

        }

        public BugDataItem Add(string name, string value)
        {
            BugDataItem item = new BugDataItem() { Name = name, Value = value };
            Add(item);

            return item;
        }

        /// <summary>
        /// Returns the first item whose Name matches ignoring case, or null. Items with a null Name
        /// are skipped, and only this level is searched, not Children.
        /// </summary>
        public BugDataItem this[string name]
        {
            get
            {
                BugDataItem item = this.FirstOrDefault(i => (i.Name != null && string.Compare(i.Name, name, true) == 0));


                if (item != null)
                    return item;
                else
                    return null;
            }
        }

        public string Save()
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {

                // The extra types let the serializer write GridBugDataItem and ImageBugDataItem
                // entries held in the base-typed list.
                System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(BugDataCollection), new Type[] { typeof(BugDataItem), typeof(GridBugDataItem), typeof(ImageBugDataItem) });
                ser.Serialize(ms, this);

                // Rewinds so the reader starts at the beginning of the written XML.
                ms.Position = 0;
                using ( System.IO.StreamReader sr = new System.IO.StreamReader(ms))
                {
                    return sr.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Any failure during deserialization, such as malformed XML, yields null rather than an
        /// exception.
        /// </summary>
        public static BugDataCollection Load(string serializedData)
        {
            
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(ms))
                {
                    sw.Write(serializedData);
                    sw.Flush();
                    // The flushed text must be rewound before the serializer reads it.
                    ms.Position = 0;

                    try
                    {
                        System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(BugDataCollection), new Type[] { typeof(BugDataItem), typeof(GridBugDataItem), typeof(ImageBugDataItem) });
                        return (BugDataCollection)ser.Deserialize(ms);
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
                
            }

        }
    }

    public class BugDataItem
    {
        public BugDataItem()
        {
            // Both constructors create an empty child list, so Children is not null on a new item,
            // including derived items that chain to this constructor.
            Children = new BugDataCollection();
        }

        public BugDataItem(string name, bool isGroup)
        {
            Name = name;
            IsGroup = isGroup;
            Children = new BugDataCollection();
        }

        public string Name { get; set; }
        public bool IsGroup { get; set; }
        public string Value { get; set; }
        public BugDataCollection Children { get; set; }
    }

    public class ImageBugDataItem: BugDataItem
    {
        public ImageBugDataItem()
        {
        }

        public ImageBugDataItem(string name) {
            Name = name;
        }

        public byte[] Image { get; set; }
    }

    public class GridBugDataItem : BugDataItem
    {
        private string[] columns;
        private List<object[]> rows = new List<object[]>();

        public GridBugDataItem() { }

        public GridBugDataItem(string name, string[] columns)
        {
            Name = name;
            this.columns = columns;
        }

        public string[] Columns { get { return columns; } set { columns = value; } }
        public List<object[]> Rows { get { return rows; } set { rows = value; } }

        public void AddRow(object[] values)
        {
            rows.Add(values);
        }
    }
}
