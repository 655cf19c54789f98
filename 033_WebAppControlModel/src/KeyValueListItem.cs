/*
 * Describes a dropdown's option source: which table columns supply each option's key and display
 * text, how rows are filtered and sorted, and which extra columns ride along through DataItems.
 * DataItemMember packs or unpacks the three column settings as one string, GetItems turns a
 * DataTable into one dictionary per row, and Options runs GetItems over ItemSource for
 * data-contract output. Dispose only drops the ItemSource reference.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.ComponentModel;
using System.Runtime.Serialization;


namespace WebApp.ControlModel
{
    /// <summary>
    /// Dropdown Item
    /// </summary>
    [Serializable]
    [DataContract]
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class KeyValueListItem : DataItem, IDisposable
    {
        #region private
        /// <summary>
        /// Readonly, so callers can change the entries but never replace the list itself.
        /// </summary>
        private readonly KoListTemplateDataItemList _DataItems = new KoListTemplateDataItemList();
        #endregion
        #region ctor
        public KeyValueListItem()
        {
        }
        #endregion

        /// <summary>
        /// <code>&lt;DataItemObjekt&gt;.&lt;ValueMember&gt;,&lt;DisplayMember&gt;</code>
        /// </summary>
        [IgnoreDataMember]
        public string DataItemMember
        {
            // Returns the combined form only when all three parts are set, e.g. Items, Id and Name
            // give "Items.Id,Name"; otherwise null.
            get
            {
                if (string.IsNullOrEmpty(this.DataItemObjekt) == false &&
                    string.IsNullOrEmpty(this.ValueMember) == false &&
                    string.IsNullOrEmpty(this.DisplayMember) == false)
                {
                    return String.Format("{0}.{1},{2}", this.DataItemObjekt, this.ValueMember, this.DisplayMember);
                }
                else return null;
            }
            // Accepts only the shape object.value,display: "Items.Id,Name" splits on '.' into
            // Items and Id,Name, then on ',' into Id and Name. Inputs such as "a.b.c,d" (three
            // parts) or "Items.Id" (no comma) are ignored and leave the three properties as they
            // were; null or empty does nothing.
            set
            {
                if (string.IsNullOrEmpty(value) == false)
                {
                    string[] objarr = value.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    string[] membarr = null;
                    if (objarr.Length > 1)
                    {
                        membarr = objarr[1].Split(",".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
                    }
                    if (objarr.Length == 2 &&
                      membarr != null &&
                      membarr.Length == 2 &&
                      string.IsNullOrEmpty(objarr[0]) == false &&
                      string.IsNullOrEmpty(membarr[0]) == false &&
                      string.IsNullOrEmpty(membarr[1]) == false)
                    {
                        this.DataItemObjekt = objarr[0];
                        this.ValueMember = membarr[0];
                        this.DisplayMember = membarr[1];
                    }
                }
            }
        }

        /// <summary>
        /// Datenobjekt, das Dropdown Items bereitstellt
        /// </summary>
        [IgnoreDataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DataItemObjekt { get; set; }

        /// <summary>
        /// Spaltenname des Datenobjektes DataItemObjekt für das Value Attribut
        /// </summary>
        [IgnoreDataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ValueMember { get; set; }

        /// <summary>
        /// Spaltenname des Datenobjektes DataItemObjekt für den Beschriftungstext
        /// </summary>
        [IgnoreDataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DisplayMember { get; set; }

        /// <summary>
        /// Filterausdruck für die anzuziehenden Items aus dem gefüllten Items-Table
        /// </summary>
        [IgnoreDataMember]
        public string ItemRowFilter { get; set; }

        /// <summary>
        /// Sortierung der anzuziehenden Items aus dem gefüllten Items-Table
        /// </summary>
        [IgnoreDataMember]
        public string ItemSort { get; set; }

        /// <summary>
        /// When true and ItemRowFilter is empty, GetItems ignores the table's DefaultView.RowFilter
        /// and takes every row.
        /// </summary>
        [IgnoreDataMember]
        public bool BindItemsToTable { get; set; }

        [IgnoreDataMember]
        public DataTable ItemSource { get; set; }

        #region Templates
        /// <summary>
        /// Template des Dropdown Items
        /// </summary>
        [Category("KoListTemplate")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(KeyValueListItem))]
        [IgnoreDataMember]
        /* template for dataitems */
        public List<DataItem> DataItems => this._DataItems;
        #endregion

        #region property getter and setter
        /// <summary>
        /// Builds a new list from ItemSource on every read, so later changes to the table show up;
        /// a null ItemSource gives an empty list.
        /// </summary>
        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "options")]
        public List<Dictionary<string, object>> Options
        {
            get
            {
                return new List<Dictionary<string, object>>(GetItems(this.ItemSource));
            }
        }
        #endregion

        /// <summary>
        /// Runs lazily as an iterator, so even the null check happens only when the result is
        /// enumerated. Each row becomes a dictionary with key from ValueMember, val from
        /// DisplayMember, plus one entry per DataItem whose Attribute is a column of the table.
        /// </summary>
        public IEnumerable<Dictionary<string, object>> GetItems(DataTable dtItems)
        {
            if (dtItems == null)
                yield break;

            var rowFilter = string.Empty;
            // Filter precedence: ItemRowFilter first, else the table's DefaultView.RowFilter
            // unless BindItemsToTable is set, else an empty filter that selects all rows.
            if (string.IsNullOrEmpty(this.ItemRowFilter) == false)
                rowFilter = this.ItemRowFilter;
            else if (this.BindItemsToTable == false)
                rowFilter = dtItems.DefaultView.RowFilter;

            // Sort precedence: ItemSort over DefaultView.Sort, falling back to sorting by
            // DisplayMember when both are empty.
            var sort = dtItems.DefaultView.Sort;
            if(string.IsNullOrEmpty(this.ItemSort) == false)
                sort = this.ItemSort;
            if (string.IsNullOrEmpty(sort))
                sort = this.DisplayMember;
            var rows = dtItems.Select(rowFilter, sort);

            var filter = new Dictionary<string,string>();
            for (var i = 0; i < DataItems.Count; i++)
            {
                var dti = DataItems[i];
                // DataItems naming a missing column are skipped; the output key is the Alias, or
                // the Attribute when no alias is set. Two items with the same output key make Add
                // throw.
                if (dtItems.Columns.Contains(dti.Attribute))
                {
                    var att = dti.Alias;
                    if (string.IsNullOrEmpty(att))
                            att = dti.Attribute;
                    filter.Add(att, dti.Attribute);
                }
            }

            for (var i = 0; i < rows.Length; i++)
            {
                var dict = new Dictionary<string, object>();
                dict.Add("key", rows[i][this.ValueMember]);
                dict.Add("val", rows[i][this.DisplayMember]);
                // An extra key equal to "key" or "val" makes Add throw while that row is
                // enumerated.
                foreach (var keyValuePair in filter)
                    dict.Add(keyValuePair.Key, rows[i][keyValuePair.Value]);
                yield return dict;
            }
        }


        public void Dispose()
        {
            this.ItemSource = null;
        }
    }
}
