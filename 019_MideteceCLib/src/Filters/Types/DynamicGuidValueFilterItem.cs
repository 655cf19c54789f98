using System;
using Midetec.eCLib;

namespace Midetec.eCLib.Filters.Types {
    /// <summary>
    /// Liefert einen DynamischenWert vom Typ Guid
    /// </summary>
    [Filter("FFFC7182-05C2-49C8-9219-AE28E5922878")]
    public class DynamicGuidValueFilterItem : FilterItemBase<Guid?> {

        #region constructor
        public DynamicGuidValueFilterItem(FilterTemplateItem templateItem)
            : base(templateItem) {
        }
        #endregion

        // teste ob es sich um einen GuidString handelt...
        public override void SetDynamicValue (object dynamicValue) {
            Guid guidValue = new Guid ();
            if (dynamicValue == null) Value = null;
            else if ( !Guid.TryParse(dynamicValue.ToString(), out guidValue) ) Value = new Guid ();
            else Value = guidValue;
        }

    }
}
