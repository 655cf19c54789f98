/*
 * Holds one quick-edit group with up to two values. A value of the declared type is turned into a
 * Guid: parsed from its string form when Checked, and Guid.Empty when not. Values of any other
 * type are returned unchanged, and null stays null. The stored values can be read only through
 * GetValue1 and GetValue2.
 */
using System;
using Midetec.Core.Data;

namespace Midetec.eCLib.InspectionBodyPortal
{
    public class InspectionOrderQuickEditItem
    {
        public InspectionOrderQuickEditItem(string groupName, Type value1Type)
        {
            GroupName = groupName;
            Value1Type = value1Type;
        }

        public bool Checked { get; set; }
        public string GroupName { get; set; }
        public bool GroupEnabled { get; set; }
        public Type Value1Type { get; set; }
        public Type Value2Type { get; set; }
        public object Value1 { private get; set; }
        public object Value2 { private get; set; }

        public virtual object GetValue1()
        {
            if (Value1 == null)
                return null;

            var type = Value1.GetType();
            if (type == Value1Type)
            {
                // new Guid throws FormatException when the value's string form is not a Guid.
                return Checked ? new Guid(Value1.ToString()) : Guid.Empty;
            }
            else
                return Value1;
        }
        public virtual object GetValue2()
        {
            if (Value2 == null)
                return null;

            var type = Value2.GetType();
            if (type == Value2Type)
            {
                return Checked ? new Guid(Value2.ToString()) : Guid.Empty;
            }
            else
                return Value2;
        }
    }
}
