using System;
using System.Runtime.Serialization;

namespace WebApp.KnockoutControls.Protokoll
{
    [DataContract(IsReference = false)]
    public class AjaxResponseAction : IComparable<AjaxResponseAction>, IComparable
    {
        public AjaxResponseAction(String name)
        {
            Name = name;
        }

        [DataMember(IsRequired = true, Name = "name")]
        public String Name { get; set; }

        [DataMember(IsRequired = false, Name = "actionData")]
        public String ActionData { get; set; }

        /// <summary>
        /// Omitted from the output when null.
        /// </summary>
        [DataMember(IsRequired = false, Name = "key", EmitDefaultValue = false)]
        public String Key { get; set; }

        /// <summary>
        /// Excluded from serialization, so order is only meaningful server-side before sending.
        /// </summary>
        [IgnoreDataMember]
        public int SortIndex { get; set; }

        #region IComparable<AjaxResponseAction> Members

        int IComparable<AjaxResponseAction>.CompareTo(AjaxResponseAction other)
        {
            // Throws NullReferenceException if other is null.
            return (SortIndex.CompareTo(other.SortIndex));
        }

        int IComparable.CompareTo(object obj)
        {
            // Instances of this type order by SortIndex; other non-null objects fall back to
            // comparing ToString() text, and null sorts first (returns 1).
            if (obj is AjaxResponseAction)
                return ((IComparable<AjaxResponseAction>)this).CompareTo((AjaxResponseAction)obj);
            else if (obj != null)
                return ToString().CompareTo(obj.ToString());
            else
                return 1;
        }

        #endregion IComparable<AjaxResponseAction> Members
    }
}
