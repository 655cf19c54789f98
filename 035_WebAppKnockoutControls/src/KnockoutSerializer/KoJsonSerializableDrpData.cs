/*
 * Dropdown value data that also carries the list of options. The client-side constructor, used by
 * the JSON converter, starts with an empty option list. The model constructor copies the model's
 * items and picks a default value when none is set. It also appends an entry for a current value
 * that is not among the options, so the control can still show it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;

namespace WebApp.KnockoutControls.KnockoutSerializer
{
    [DataContract(IsReference = false)]
    public class KoJsonSerializableDrpData : KoJsonSerializableValueData
    {
        protected KoJsonSerializableDrpData(KoSerializableInfo info, object value)
            : base(info, value)
        {
            Options = new List<DropDownListItem>();
        }

        public static KoJsonSerializableDrpData CreateDrp(KoSerializableInfo info, object value)
        {
            return new KoJsonSerializableDrpData(info, value);
        }

        public KoJsonSerializableDrpData(DropDownModel model, IWebAppControlModelView view)
            : base(model, view)
        {
            this.Options = new List<DropDownListItem>(model.GetItems());
            // Only for single value rdo control so we select the first value if no value is set via ViewModel
            if (this.Value == null)
            {
                for (int i = 0; i < Options.Count; i++)
                {
                    if (Options[i].isNullValue)
                    {
                        this.Value = Options[i].Key;
                        break;
                    }
                }
            }
            // When the value is still unset and the model has no data object, the first option's
            // key is used; with no options, Value stays null.
            if (this.Value == null && model.DataObjekt == null)
            {
                foreach (var opt in this.Options)
                {
                    this.Value = opt.Key;
                    break;
                }
            }
            // Keys are compared as strings. With options "A" and "B" and a Value of "C", an item
            // for "C" is appended: the metadata item if one is found, otherwise an item built from
            // the value with the data attribute's text, or "" when there is none.
            if (Options.Count > 0 && Value != null && Value.ToString().Length > 0 && !Options.Any(opt => opt.Key.ToString() == Value.ToString()))
            {
                DropDownListItem item = model.GetUnavailableItemWithoutRowFilterInMetaData(this.Value);
                if(item != null) 
                {
                    Options.Add(item);
                }
                else 
                {
                    string missingItem = model.GetUnavailableItemTextByDataAttributeForMissingValue(this.Value);
                    if(string.IsNullOrEmpty(missingItem)) 
                    {
                        missingItem = "";
                    }
                    Options.Add(new DropDownListItem(this.Value, missingItem, true));
                }           
            }
        }

        /// <summary>
        /// Left out of the JSON only while null; an empty list is still written.
        /// </summary>
        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "options")]
        public List<DropDownListItem> Options { get; protected set; }
    }

}
