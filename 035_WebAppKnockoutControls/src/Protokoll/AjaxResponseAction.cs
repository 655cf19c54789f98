/*
 * Base type of every client action: a name read on the JavaScript side, plus a SortIndex that is
 * never serialized and only orders actions inside AjaxResponse.
 */
using System;
using System.Runtime.Serialization;
using WebApp.ControlModel;
using WebApp.KnockoutControls.KnockoutSerializer;


namespace WebApp.KnockoutControls.Protokoll
{
    [DataContract(IsReference = false)]
    public partial class AjaxResponseAction : IComparable, IKoJsonSerializable
    {
        public AjaxResponseAction(string name)
        {
            Name = name;
            // 99 is the index for actions that set none of their own, such as a bare
            // "closeDialog".
            SortIndex = 99;
        }
        // Name muss wegen camelCase genau so sein, wie wenn diese Eigenschaft in javascript weiterverwendet wird.
        [DataMember(Name="name", IsRequired=true)]
        public string Name { get; set; }
        
        [IgnoreDataMember]
        public Int32 SortIndex { get; set; }

        /// <summary>
        /// Orders by SortIndex ascending, so 20 comes before 90; comparing with an object of any
        /// other type throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is AjaxResponseAction)
            {
                return SortIndex.CompareTo(((AjaxResponseAction) obj).SortIndex);
            }
            throw new ArgumentException("Object is not an AjaxResponseAction.");
        }
    }
}
