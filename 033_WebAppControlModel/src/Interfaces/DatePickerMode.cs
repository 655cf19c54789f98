/*
 * Flags for what a date picker handles: DateTime is Date|Time, 3, and DateTimeButDisplayDateOnly
 * adds bit 4, giving 7; Undefined, 0, carries no EnumMember.
 */
using System;
using System.Runtime.Serialization;

namespace WebApp.ControlModel.Interfaces
{
    [DataContract, Flags]
    public enum DatePickerMode
    {
        Undefined = 0,
        [EnumMember]
        Date = 1,
        [EnumMember]
        Time = 2,
        [EnumMember]
        DateTime = 3,
        [EnumMember]
        DateAndTime = DateTime,
        [EnumMember]
        DateTimeButDisplayDateOnly = 4 | DateTime
    }
}
