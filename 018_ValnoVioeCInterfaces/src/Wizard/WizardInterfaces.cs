/*
 * Models wizard steps loaded from data tables. A WizardItem is read from one row, and InitiaLize
 * then builds its WizardItemData entries from a second table. Each WizardItemData picks its own
 * parameter rows from a third table by foreign key and splits them into input and output
 * parameters. Each level stores its children in SortedDictionary instances keyed by strings built
 * from a number and a name. WizardChangeEventArgs carries the step being left, the step being
 * entered and a Cancel flag that a handler can set.
 */
using System;
using System.Collections.Generic;
using System.Data;

using ValnoVio.eCInterfaces.Validation;
using System.ServiceModel;
using System.Runtime.Serialization;

namespace ValnoVio.eCInterfaces.Wizard
{
    /// <summary>
    /// Arguments of the WizardChanging and the WizardChanged event
    /// </summary>
    public class WizardChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Only the two-argument constructor sets these; the parameterless one leaves both null.
        /// </summary>
        public WizardItem LastItem { get; private set; }
        public WizardItem NextItem { get; private set; }
        public bool Cancel { get; set; }

        public WizardChangeEventArgs()
        {
        }

        public WizardChangeEventArgs(WizardItem lastItem, WizardItem nextItem)
        {
            LastItem = lastItem;
            NextItem = nextItem;
        }
    }

    
    [Serializable]
    [DataContract(Namespace="ValnoVio.eCInterfaces.Wizard")]
    public class WizardItem : IComparable<WizardItem>
    {
        [IgnoreDataMember]
        public SortedDictionary<string, WizardItemData> ItemData { get; private set; }


        [DataMember]
        public bool HasError { get; set; }
        [DataMember]
        public string LastError { get; set; }
        [DataMember]
        public string UpdateError { get; set; } //Error, der in DataSources auftreten kann, wenn wegen Neuberechnung von Mime-Feldern Datenquellen erneut abgefragt werden!

        [IgnoreDataMember]
        public IValidationResults ValidationResult { get; set; }
        [DataMember]
        public Guid PK_WizardItem { get; set; }
        [DataMember]
        public string ItemKey { get; set; }
        /// <summary>
        /// The key is built as text, so sorting by it is textual: Sequence 10 gives "10_x", which
        /// sorts before "2_y".
        /// </summary>
        [IgnoreDataMember]
        public string SortedItemKey { get { return string.Format("{0}_{1}", Sequence, ItemKey); } }
        [DataMember]
        public int Sequence { get; set; }
        [DataMember]
        public int Level { get; set; }
        [DataMember]
        public string Uri { get; set; }
        [DataMember]
        public string Title { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public bool Hidden { get; set; }
        [DataMember]
        public bool HasCustomMenueItems { get; set; }
        [IgnoreDataMember]
        public bool SkipSelectionToChild { get; set; }
        [IgnoreDataMember]
        public bool ExcludeChildKat { get; set; }


        [IgnoreDataMember]
        public List<WizardItem> CustomItems { get; set; }
        /// <summary>
        /// gibt an, dass es sich bei diesem Item um ein Custom-Icon-Item handelt
        /// </summary>
        [IgnoreDataMember]
        public bool IsCustomMenueItems { get; set; }
        /// <summary>
        /// Eltern-Item 
        /// </summary>
        [IgnoreDataMember]
        public WizardItem Parent { get; set; }
        /// <summary>
        /// für ab 1.2.2.0 - "Eigene Sammlungen" - Identifikation des Custom-Items
        /// </summary>
        [IgnoreDataMember]
        public Guid CustomKey { get; set; }


        /// <summary>
        /// Example: Hidden false with Uri "" gives false. A step needs both a non-empty Uri and
        /// Hidden false to be visible.
        /// </summary>
        [IgnoreDataMember]
        public bool Visible { get { return !Hidden && !string.IsNullOrEmpty(Uri); } }
        
       

        /// <summary>
        /// Without DataMember, these two properties and EnableNext are left out by a
        /// DataContractSerializer.
        /// </summary>
        public WizardItemStatus GUIStatus { get; set; }
        public WizardItemValidationStatus GUIValidationStatus { get; set; }


        public bool EnableNext { get; set; }

        [IgnoreDataMember]
        public bool Initialized { get; private set; }
        

        /// <summary>
        /// Each column is cast directly, so the row must hold every column with the exact type and
        /// no DBNull, or the cast throws.
        /// </summary>
        public WizardItem(DataRow dr)
        {
            CustomItems = new List<WizardItem>();
            PK_WizardItem = (Guid)dr["PK_WizardItem"];
            ItemKey = (string)dr["ItemKey"];
            Sequence = (int)dr["Sequence"];
            Level = (int)dr["Level"];
            Uri = (string)dr["Uri"];
            Title = (string)dr["Title"];
            Description = (string)dr["Description"];
            HasCustomMenueItems  = (bool)dr["HasCustomMenueItems"];
            Hidden = (bool)dr["Hidden"];
            ItemData = new SortedDictionary<string, WizardItemData>();
        }

        /// <summary>
        /// Konstruktor für CustomItem
        /// </summary>
        /// <param name="itemKey">Identifier</param>
        public WizardItem(string itemKey)
        {
            // ItemData is not created here, unlike in the DataRow constructor, so it stays null
            // for custom items.
            CustomItems = new List<WizardItem>();
            ItemKey = itemKey;
        }

        /// <summary>
        /// Konstruktor für CustomItem als Child
        /// </summary>
        /// <param name="itemKey">Identifier</param>
        public WizardItem(string itemKey, WizardItem parent)
            : this (itemKey)
        {
            this.IsCustomMenueItems = true;
            this.Parent = parent;
        }

        /// <summary>
        /// Every row of dt_ItemData becomes data for this item, without filtering, so the caller
        /// must pass only this item's rows. Calling again clears the earlier data first. A hidden
        /// item gets no data but is still marked initialized. Rows with the same priority and name
        /// overwrite each other, so the last one wins.
        /// </summary>
        public void InitiaLize(DataTable dt_ItemData, DataTable dt_itemDataParameter)
        {
            if (Initialized)
            {
                ItemData.Clear();
            }

            if(!Hidden)
            {
                foreach (DataRow dr in dt_ItemData.Rows)
                {
                    WizardItemData data = new WizardItemData(dr, dt_itemDataParameter);
                    ItemData[data.GetSortName()] = data;
                }
            }
            Initialized = true;
        }

        public int CompareTo(WizardItem other)
        {
            // Subtraction gives the order: Sequence 3 against 5 returns -2, so this item sorts
            // first.
            return  Sequence - other.Sequence;
        }
    }

    public class WizardItemData : IComparable<WizardItemData>
    {
        public Guid PK_WizardItemData { get; private set; }
        public string DataObjectName { get; private set; }

        public int Priority { get; private set; }
        public bool Preload { get; private set; }
        public bool Prevalidate { get; private set; }

        public SortedDictionary<string, WizardParameterInput> ParameterInput { get; private set; }
        public SortedDictionary<string, WizardParameterOutput> ParameterOutput { get; private set; }

        /// <summary>
        /// Uses the same textual ordering as SortedItemKey: Priority 2 and 10 give "2_A" and
        /// "10_B", and "10_B" sorts first.
        /// </summary>
        public string GetSortName()
        {
            return string.Format("{0}_{1}", Priority, DataObjectName);
        }

        public WizardItemData(DataRow dr, DataTable dt_itemDataParameter)
        {
            PK_WizardItemData = (Guid)dr["PK_WizardItemData"];
            DataObjectName = (string)dr["DataObjectName"];
            Priority = (int)dr["Priority"];
            Preload = (bool)dr["PreLoad"];
            Prevalidate = (bool)dr["PreValidation"];

            var paraInput = new SortedDictionary<string, WizardParameterInput>();
            var paraOutput = new SortedDictionary<string, WizardParameterOutput>();
            //Abfrage der Parameter:
            DataRow[] drParameters = dt_itemDataParameter.Select(string.Format("FK_WizardItemData='{0}'", this.PK_WizardItemData), "ssequence");
            // The rows come from a Select on the parameter table, filtered by this data's key and
            // sorted by ssequence. The bool Input column sends each row to the input map or the
            // output map.
            for (int i = 0; i < drParameters.Length;i++ )
            {
                if ((bool)drParameters[i]["Input"])
                {
                    WizardParameterInput pd = new WizardParameterInput(drParameters[i]);
                    paraInput[pd.GetSortedName()] = pd;
                }
                else
                {
                    WizardParameterOutput pdo = new WizardParameterOutput(drParameters[i]);
                    // Outputs are keyed by name alone, so a repeated name keeps only the later
                    // row, while inputs are keyed by Sequence and name.
                    paraOutput[pdo.ParameterName] = pdo;
                }
            }

            // Both maps are filled locally and assigned at the end, so the properties are set only
            // once the loop completes.
            ParameterInput = paraInput;
            ParameterOutput = paraOutput;
        }


        public int CompareTo(WizardItemData other)
        {
            return this.Priority - other.Priority;
        }
    }

    public class WizardParameter
    {
        public string ParameterName { get; private set; }
        
        /// <summary>
        /// The constructor is protected, so parameters are created only through the input and
        /// output subclasses.
        /// </summary>
        protected WizardParameter(string parameterName)
        {
            this.ParameterName = parameterName;
        }
    }

    public class WizardParameterInput:WizardParameter
    {
        public bool Multiple { get; private set; }
        public bool AllowCreate { get; private set; }
        public int Sequence { get; private set; }

        public WizardParameterInput(DataRow dr) : base ((string) dr["ParameterName"])
        {
            this.Multiple = (bool) dr["Multiple"];
            this.AllowCreate = (bool) dr["AllowCreate"];
            // Reads the same ssequence column that the parameter rows are sorted by.
            this.Sequence = (int)dr["ssequence"];   
        }

        /// <summary>
        /// Gibt den Namen des ParameterInputs zurück
        /// </summary>
        public string GetSortedName()
        {
            // Example: Sequence 1 with ParameterName "Name" gives "1_Name".
            return string.Format("{0}_{1}", Sequence, ParameterName);
        }
    }

    public class WizardParameterOutput:WizardParameter
    {
        public string ColumnName { get; private set; }

        public WizardParameterOutput(DataRow dr) : base ((string) dr["ParameterName"])
        {
            this.ColumnName = (string) dr["ColumnName"];   
        }
    }
}
