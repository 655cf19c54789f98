/*
 * Holds the runtime state of one wizard. The constructor loads the wizard's items through
 * WizardRTData and chooses a starting item. It then logs the wizard. Navigation works on a
 * depth-first flattening of the items and their CustomItems, produced by getAllItems. An item
 * counts as selectable only when it is Visible, its GUIStatus is Unknown and SkipSelectionToChild
 * is false. Data for each item is loaded lazily and cached per CurrentKey. The input parameters
 * for those loads are read from the WizardParameterBroker by name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using BusinessLayerBase;
using ValnoVio.eCInterfaces.Wizard;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCLib.Wizard
{
    public class WizardRT : BusinessBaseObject
    {
        public WizardLog WizardLog { get; private set; }
        public Dictionary<string, IWizardLogik[]> BusinessLayers { get; private set; }

        public Guid PK_Wizard { get; private set; }
        public Guid FK_Objekt { get; private set; }
        public string Filter1 { get; private set; }
        public bool CustomItemsChecked { get; set; }

        private WizardRTData wizardRTData;
        /// <summary>
        /// AutoSave is filled as a side effect of enumerating CreateWizzardItems, so it is only
        /// meaningful after initialize has run.
        /// </summary>
        public bool isAutoSave => wizardRTData.AutoSave;

        private WizardParameterBroker wizardParameterBroker;

        /// <summary>
        /// Null while no item is current; otherwise this is the cache key used by DatenCurrentItem
        /// and loadDatenCurrentItem.
        /// </summary>
        public string CurrentKey => (CurrentItem == null) ? null : CurrentItem.SortedItemKey;
        public WizardItem CurrentItem { get; private set; }

        public List<WizardItem> AllItems => items;

        private List<WizardItem> items;
        private Dictionary<string, DataSet> wizardItemDataSets;

        public bool CanSave { get; set; }

        public bool CanFinish { get; set; }
        private bool _DoFinish;
        public bool DoFinish
        {
            get { return _DoFinish; }
            set { _DoFinish = value; }
        }

        public DataSet RTDataSet => wizardRTData.Daten;

        public string WizardName => wizardRTData.WizardName;
        public string StyleSheet => wizardRTData.StyleSheet;



        /// <summary>
        /// Returns the cached DataSet for the current item, loading it on first access; a new
        /// CurrentItem gets its own entry and does not reuse another item's data.
        /// </summary>
        public DataSet DatenCurrentItem
        {
            get
            {
                if (!wizardItemDataSets.ContainsKey(CurrentKey)) loadDatenCurrentItem();
                return wizardItemDataSets[CurrentKey];
            }
        }

        /// <summary>
        /// These four keys are recomputed by scanning the item tree on every access, relative to
        /// CurrentItem where applicable.
        /// </summary>
        public string FirstItemKeySorted => firstItem().SortedItemKey;
        public string NextItemKeySorted => findNextItemKey();
        public string PreviousItemKeySorted => findPreviousItemKey();
        public string LastItemKeySorted => lastItem().SortedItemKey;

        public const string WIZARD_STORAGE_KEY = "WIZARD_STORAGE_KEY";
        public const string WIZARD_PARAMETER_KEY = "WIZARD_PARAMETER_KEY";

        public const string WIZARDNAVIGATION = "WizardNavigation";

        public WizardParameterBroker Parameter => wizardParameterBroker;

        /// <summary>
        /// The keys must be assigned before initialize, because initialize loads items with
        /// PK_Wizard and Filter1.
        /// </summary>
        public WizardRT(Guid pk_wizard, Guid fk_Objekt, string filter1)
            : base()
        {
            this.PK_Wizard = pk_wizard;
            this.FK_Objekt = fk_Objekt;
            this.Filter1 = filter1;

            initialize();
        }

        /// <summary>
        /// After a match, repeatedly descends into the first custom child while the found item has
        /// SkipSelectionToChild set and has children, so a container key resolves to the first item
        /// in that chain.
        /// </summary>
        public WizardItem FindItem(string key)
        {
            Debug.Assert(!String.IsNullOrEmpty(key));

            WizardItem element = FindItem(key, items);

            while (element != null && element.SkipSelectionToChild && element.CustomItems.Count > 0)
            {
                element = element.CustomItems[0];
            }

            return element;
        }
        /// <summary>
        /// Depth-first search that matches either SortedItemKey or ItemKey; the first match in
        /// pre-order wins, and null means no match at any level.
        /// </summary>
        WizardItem FindItem(string key, List<WizardItem> itemList)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                WizardItem item = itemList[i];
                if (item.SortedItemKey == key || item.ItemKey == key)
                    return item;

                if (item.HasCustomMenueItems)
                {
                    WizardItem custItem = this.FindItem(key, item.CustomItems);
                    if (custItem != null)
                        return custItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Makes the found item current and logs it only when it differs from CurrentItem; the
        /// found item (or null) is returned either way.
        /// </summary>
        public WizardItem GetNextItem(string key)
        {
            WizardItem item = FindItem(key);
            Debug.Assert(item != null);
            if (item != null && CurrentItem != item)
            {
                CurrentItem = item;
                WizardLog.LogCurrentItem(this);
            }

            return item;
        }

        /// <summary>
        /// First selectable item in pre-order, found by dropping non-selectable entries from the
        /// front of a copied list; null when none qualifies.
        /// </summary>
        private WizardItem firstItem()
        {
            List<WizardItem> temp = new List<WizardItem>(getAllItems(items));
            while (true)
            {
                WizardItem item = temp.FirstOrDefault();

                if (item == null)
                    return null;

                if (item.Visible && item.GUIStatus == WizardItemStatus.Unknown && !item.SkipSelectionToChild)
                    return item;

                temp.Remove(item);
            }

        }
        /// <summary>
        /// Searches forward for the next selectable item and falls back to the given item when none
        /// is found.
        /// </summary>
        private WizardItem nextItem(WizardItem item)
        {
            Debug.Assert(item != null);
            int count = 0;
            WizardItem next = item;
            List<WizardItem> allValues = new List<WizardItem>(getAllItems(items));
            // Limits the forward search. If the item is not last in the flattened list, only the
            // entries after it are checked. With 5 entries and the item at index 1, lastPosition
            // is 3, so indices 2, 3 and 4 are tried. If the item is last, lastPosition is 5 and
            // the search wraps around to 0 through 4.
            int lastPosition = (allValues.IndexOf(item) + 1 < allValues.Count) ? allValues.Count - allValues.IndexOf(item) - 1 : allValues.Count;
            do
            {
                // The modulo wraps from the end of the list back to index 0.
                int nextPos = (allValues.IndexOf(next) + 1) % allValues.Count;
                next = allValues[nextPos];
                count++;
            } while (
                (!next.Visible || next.GUIStatus != WizardItemStatus.Unknown || next.SkipSelectionToChild) &&
                count < lastPosition
                );

            // The loop can also stop on the count limit with a non-selectable entry, so that case
            // is replaced by the starting item.
            if (!next.Visible || next.GUIStatus != WizardItemStatus.Unknown || next.SkipSelectionToChild)
                next = item;

            return next;
        }
        /// <summary>
        /// Walks backward with wrap-around for at most Count steps. For example, index 0 of 5 goes
        /// to index 4. If nothing is selectable, Count steps lead back to the starting item.
        /// </summary>
        private WizardItem previousItem(WizardItem item)
        {
            Debug.Assert(item != null);
            WizardItem previous = item;
            List<WizardItem> allValues = new List<WizardItem>(getAllItems(items));
            int count = 0;
            do
            {
                int previousPos = (allValues.Count + allValues.IndexOf(previous) - 1) % allValues.Count;
                previous = allValues[previousPos];
                count++;
            } while (
                (!previous.Visible || previous.GUIStatus != WizardItemStatus.Unknown || previous.SkipSelectionToChild) &&
                count < allValues.Count
                );


            return previous;
        }
        /// <summary>
        /// Mirror of firstItem: trims non-selectable entries from the end and returns the last
        /// selectable item, or null.
        /// </summary>
        private WizardItem lastItem()
        {
            List<WizardItem> temp = new List<WizardItem>(getAllItems(items));
            while (true)
            {
                WizardItem item = temp.LastOrDefault();

                if (item == null)
                    return null;

                if (item.Visible && item.GUIStatus == WizardItemStatus.Unknown && !item.SkipSelectionToChild)
                    return item;

                temp.Remove(item);
            }
        }

        /// <summary>
        /// Lazy pre-order walk: each item is yielded before its CustomItems, recursively, so
        /// parents always precede their descendants.
        /// </summary>
        public IEnumerable<WizardItem> getAllItems(List<WizardItem> itemList)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                yield return itemList[i];

                foreach (WizardItem it in getAllItems(itemList[i].CustomItems))
                {
                    yield return it;
                }
            }
        }
        /// <summary>
        /// True only when the key names the first selectable item; false when no item is
        /// selectable.
        /// </summary>
        public bool IsFirst(string key)
        {
            foreach (WizardItem it in getAllItems(items))
            {
                if (it.Visible && it.GUIStatus == WizardItemStatus.Unknown && !it.SkipSelectionToChild)
                {
                    return (key == it.SortedItemKey || key == it.ItemKey);
                }
            }

            return false;
        }

        /// <summary>
        /// True when the key is found and no selectable item follows it in pre-order; false when a
        /// selectable item follows or the key is absent. The keyed item's own selectability is not
        /// checked.
        /// </summary>
        public bool IsLast(string key)
        {
            bool expected = false;
            foreach (WizardItem it in getAllItems(items))
            {

                if (expected && it.Visible && it.GUIStatus == WizardItemStatus.Unknown && !it.SkipSelectionToChild)
                {
                    return false;
                }
                if (key == it.SortedItemKey || key == it.ItemKey)
                    expected = true;
            }

            Debug.Assert(expected);
            return expected;
        }

        /// <summary>
        /// Forces a fresh load for the current item, replacing whatever DataSet is cached under
        /// CurrentKey.
        /// </summary>
        public bool ReloadDatenCurrentItem()
        {
            return loadDatenCurrentItem();
        }

        /// <summary>
        /// Swapping in a new dictionary discards every cached item DataSet; each item reloads on
        /// its next DatenCurrentItem access.
        /// </summary>
        public void RemoveAllItemDataSets()
        {
            wizardItemDataSets = new Dictionary<string, DataSet>();
        }


        #region Private Methods

        /// <summary>
        /// The order matters here. Items must exist before nextItem can choose the start.
        /// CurrentItem is assigned directly rather than through GetNextItem, because WizardLog is
        /// only created afterwards.
        /// </summary>
        private void initialize()
        {
            BusinessLayers = new Dictionary<string, IWizardLogik[]>();

            items = new List<WizardItem>();
            wizardItemDataSets = new Dictionary<string, DataSet>();
            wizardParameterBroker = new WizardParameterBroker();

            wizardRTData = new WizardRTData();
            // CreateWizzardItems is an iterator, so AddRange is what actually runs the query and
            // sets WizardName, StyleSheet and AutoSave.
            items.AddRange(wizardRTData.CreateWizzardItems(PK_Wizard, Filter1));
            Debug.Assert((items.Count > 0));

            // Starts the search from the last top-level item. When that item is also last in the
            // flattened list, the search wraps to the beginning and yields the first selectable
            // item.
            CurrentItem = nextItem(items[items.Count - 1]);
            Debug.Assert(CurrentItem != null);

            WizardLog = new WizardLog();
            WizardLog.LogWizard(this, items.ToArray());
        }

        /// <summary>
        /// Reuses the WizardNavigation table in base.Daten, clearing its rows, or builds the
        /// six-column schema when that table does not exist. Rows are added for visible items only.
        /// </summary>
        public DataView BuildNavigationStructure()
        {
            DataTable table = base.Daten.Tables[WIZARDNAVIGATION];

            if (table == null)
            {
                table = new DataTable(WIZARDNAVIGATION);
                table.Columns.Add("ItemKey", typeof(string));
                table.Columns.Add("Sequence", typeof(int));
                table.Columns.Add("Level", typeof(int));
                table.Columns.Add("Uri", typeof(string));
                table.Columns.Add("Title", typeof(string));
                table.Columns.Add("Description", typeof(string));
            }
            else
            {
                table.Clear();
            }

            addItems(table, items, 0);

            table.DefaultView.Sort = "Sequence ASC";
            // Marks the freshly added rows as unchanged, so the table carries no pending Added
            // state.
            table.AcceptChanges();

            return table.DefaultView;
        }

        /// <summary>
        /// The returned offset counts the child rows inserted so far, and later siblings are
        /// shifted by it. Example: parent Sequence 10 with two children gives the children Sequence
        /// 11 and 12, written at 11 and 12. A following sibling with Sequence 20 is written at 22.
        /// Invisible items are skipped together with their subtrees.
        /// </summary>
        private int addItems(DataTable dt, List<WizardItem> items, int add)
        {
            for (int i = 0; i < items.Count; i++)
            {
                WizardItem item = items[i];

                if (item.Visible)
                {
                    addItem(dt, add, item);

                    List<WizardItem> customItems = item.CustomItems;

                    for (int custIdx = 0; custIdx < customItems.Count; custIdx++)
                    {

                        add++;
                        // This overwrites the child's Sequence property itself, so each call
                        // renumbers children relative to their parent.
                        customItems[custIdx].Sequence = item.Sequence + add;
                    }
                    add += addItems(dt, customItems, 0);
                }
            }

            return add;
        }
        /// <summary>
        /// The ItemKey column receives the SortedItemKey, and Sequence is the item's Sequence plus
        /// the current offset.
        /// </summary>
        private void addItem(DataTable dt, int add, WizardItem item)
        {
            DataRow drItem = dt.NewRow();
            drItem["ItemKey"] = item.SortedItemKey;
            drItem["Sequence"] = (item.Sequence + add);
            drItem["Level"] = item.Level;
            drItem["Uri"] = item.Uri;
            drItem["Title"] = item.Title;
            drItem["Description"] = item.Description;

            dt.Rows.Add(drItem);
        }

        private string findNextItemKey()
        {
            return nextItem(CurrentItem).SortedItemKey;
        }

        private string findPreviousItemKey()
        {
            return previousItem(CurrentItem).SortedItemKey;
        }

        /// <summary>
        /// Initializes the current item on first use. For each ItemData entry, it fetches that data
        /// object with the parameters from the broker and merges the results into one DataSet,
        /// which it caches under CurrentKey. It always returns true.
        /// </summary>
        private bool loadDatenCurrentItem()
        {

            if (!CurrentItem.Initialized)
                wizardRTData.InitWizardItem(CurrentItem);

            DataSet dsDaten = new DataSet();
            string itemKey = CurrentItem.ItemKey;
            foreach (var id in CurrentItem.ItemData)
            {
                WizardRTData rtdata = new WizardRTData();


                dsDaten.Merge(rtdata.GetDaten(id.Value.DataObjectName, fillInputParameter(id.Value.ParameterInput), itemKey));
                // Only the first data object receives the item key; every later call gets null.
                itemKey = null;
            }

            wizardItemDataSets[CurrentKey] = dsDaten;
            return true;
        }

        /// <summary>
        /// Parameterarray nach der im Metadatensatz defininierten Reihenfolge 
        /// füllen.
        /// </summary>
        ///        
        private string[] fillInputParameter(SortedDictionary<string, WizardParameterInput> paramInputDef)
        {
            // Collects, in the SortedDictionary's key order, the broker's stored array for each
            // ParameterName, then converts the list with ArrayList.ToArray(typeof(string)); an
            // empty definition gives an empty array.
            System.Collections.ArrayList al = new System.Collections.ArrayList();
            foreach (var wpi in paramInputDef)
                al.Add(wizardParameterBroker.Get(wpi.Value.ParameterName));

            return (string[])al.ToArray(typeof(string));
        }

        #endregion Private Methods
    }

    /// <summary>
    /// Fixed wizard identifiers for comparison with PK_Wizard, parsed once when the class is first
    /// used.
    /// </summary>
    public static class WellKnownWizards
    {
        public static readonly System.Guid SelbstaAuskunft_OTCO = new System.Guid("B562B567-D9C2-4881-9A5F-C96507AC2681");
        public static readonly System.Guid ZertAntrag_PRIBEBEX = new System.Guid("9331A2B8-44B2-4FFD-A012-AD45AC617100");
        public static readonly System.Guid COOP_IA = new System.Guid("C0C0DF96-0A63-48B8-B137-A5C704EAAA38");
        public static readonly System.Guid SelbstaAuskunft_COOP_IA = new System.Guid("59FA3C76-002C-4B7E-96F6-11E8A670DBBA");
    }
}
