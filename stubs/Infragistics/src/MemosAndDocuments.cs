// Stand-in for Infragistics' UltraGrid (Infragistics is not available here): the bands of hierarchical
// data and the image columns. Band 0 is the bound list (the grid's own rows and columns); each child
// list of its items (a relation of a bound table, a list-valued property of bound objects) makes one
// more band, depth first as the grid numbers them, down to MaxBandDepth. The DataGridView shows no
// child rows: a child band holds the child list's columns only. A byte[] field, for which Mono's
// DataGridView makes no column, is shown as an image column, as the UltraGrid shows it.
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public partial class UltraGrid
    {
        // The bands are read before the DataGridView binds, so they are there when InitializeLayout is raised.
        protected override void OnDataSourceChanged(EventArgs e)
        {
            this.DisplayLayout.ReadChildBands();
            AddImageColumns();
            base.OnDataSourceChanged(e);
        }

        protected override void OnDataMemberChanged(EventArgs e)
        {
            this.DisplayLayout.ReadChildBands();
            AddImageColumns();
            base.OnDataMemberChanged(e);
        }

        readonly List<DataGridViewColumn> m_imageColumns = new List<DataGridViewColumn>();

        /// <summary>
        /// One image column for each byte[] field of the bound list (added before the grid binds,
        /// so that it binds the column); those of an earlier list go.
        /// </summary>
        void AddImageColumns()
        {
            foreach (DataGridViewColumn column in m_imageColumns)
                this.Columns.Remove(column);
            m_imageColumns.Clear();
            object list = this.DisplayLayout.BoundList();
            if (list == null)
                return;
            foreach (PropertyDescriptor property in ListBindingHelper.GetListItemProperties(list))
            {
                if (property.PropertyType != typeof(byte[]) || this.Columns.Contains(property.Name))
                    continue;
                DataGridViewImageColumn column = new DataGridViewImageColumn { Name = property.Name, HeaderText = property.DisplayName, DataPropertyName = property.Name, ValueType = typeof(byte[]), CellTemplate = new ImageBytesCell() };
                this.Columns.Add(column);
                m_imageColumns.Add(column);
            }
        }
    }

    /// <summary>
    /// Shows the image the cell's bytes hold; nothing for none or bytes that hold no image.
    /// </summary>
    class ImageBytesCell : DataGridViewImageCell
    {
        static readonly Image s_none = new Bitmap(1, 1);

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter,
            TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            byte[] bytes = value as byte[];
            if (bytes == null || bytes.Length == 0)
                return s_none;
            try
            {
                return Image.FromStream(new MemoryStream(bytes));
            }
            catch (ArgumentException)
            {
                return s_none;
            }
        }
    }

    public partial class UltraGridLayout
    {
        internal void ReadChildBands()
        {
            if (m_bands.Count == 0 || m_bands[0].Grid != m_grid)
                return;
            m_bands.RemoveRange(1, m_bands.Count - 1);
            object list = BoundList();
            if (list != null)
                AddChildBands(list, ListBindingHelper.GetListItemProperties(list), new List<PropertyDescriptor>());
        }

        /// <summary>
        /// The list the grid's source and member name, or null (also for a member the source does
        /// not have yet: the grid reads the list again when the member is set).
        /// </summary>
        internal object BoundList()
        {
            try
            {
                return m_grid.DataSource == null ? null : ListBindingHelper.GetList(m_grid.DataSource, m_grid.DataMember);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        void AddChildBands(object list, PropertyDescriptorCollection properties, List<PropertyDescriptor> path)
        {
            if (this.MaxBandDepth > 0 && path.Count + 1 >= this.MaxBandDepth)
                return;
            foreach (PropertyDescriptor property in properties)
            {
                // A byte[] is an image column, not a list; a child list already on the path would repeat forever.
                if (!typeof(IList).IsAssignableFrom(property.PropertyType) || property.PropertyType.IsArray
                    || path.Exists(p => p.Name == property.Name))
                    continue;
                List<PropertyDescriptor> childPath = new List<PropertyDescriptor>(path) { property };
                PropertyDescriptorCollection childProperties = list is ITypedList
                    ? ((ITypedList)list).GetItemProperties(childPath.ToArray())
                    : TypeDescriptor.GetProperties(ItemType(property.PropertyType));
                UltraGridBand band = new UltraGridBand(null, m_bands.Count);
                foreach (PropertyDescriptor childProperty in childProperties)
                {
                    UltraGridColumn column = new UltraGridColumn(childProperty.Name);
                    column.Header.Caption = childProperty.DisplayName;
                    band.AddDetachedColumn(column);
                }
                m_bands.Add(band);
                AddChildBands(list, childProperties, childPath);
            }
        }

        /// <summary>
        /// The type of a list's items: that of its int indexer (object for an untyped list).
        /// </summary>
        static Type ItemType(Type listType)
        {
            System.Reflection.PropertyInfo indexer = listType.GetProperty("Item", new[] { typeof(int) });
            return indexer == null ? typeof(object) : indexer.PropertyType;
        }
    }
}
