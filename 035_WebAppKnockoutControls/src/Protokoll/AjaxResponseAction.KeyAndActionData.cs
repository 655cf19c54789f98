/*
 * Gives the response action two optional serialized strings and orders actions by SortIndex.
 */
using System;
using System.Runtime.Serialization;

namespace WebApp.KnockoutControls.Protokoll
{
    // Adds ActionData, Key and the typed comparison to AjaxResponseAction.cs (ctor, Name, SortIndex default 99).
    public partial class AjaxResponseAction : IComparable<AjaxResponseAction>
    {
        [DataMember(IsRequired = false, Name = "actionData")]
        public String ActionData { get; set; }

        /// <summary>
        /// Because EmitDefaultValue is false, a null Key is left out of the serialized output,
        /// while a null ActionData is still written.
        /// </summary>
        [DataMember(IsRequired = false, Name = "key", EmitDefaultValue = false)]
        public String Key { get; set; }

        #region IComparable<AjaxResponseAction> Members

        /// <summary>
        /// This is an explicit implementation, so it is reached only through an IComparable
        /// reference, such as a default comparer used when sorting.
        /// </summary>
        int IComparable<AjaxResponseAction>.CompareTo(AjaxResponseAction other)
        {
            // Equal SortIndex values compare as 0, so their relative order depends on the sort
            // used.
            return (SortIndex.CompareTo(other.SortIndex));
        }

        #endregion IComparable<AjaxResponseAction> Members
    }
}
