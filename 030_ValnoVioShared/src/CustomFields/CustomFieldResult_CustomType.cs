/*
 * Typed result holders for custom fields, with one subclass of CustomFieldResult per value kind,
 * each tied to a result set and a field through the base constructor. Callers pass a raw value,
 * often a database cell, to SetResult. SetResult turns null or DBNull into a null value, stores an
 * input already of the target type directly, and otherwise parses the input's ToString text. When
 * that text cannot be parsed, SetResult returns false and the earlier value stays in place.
 * GetResult hands back the stored value boxed as object, and the Value property exposes the same
 * field to both serializers under the name "val".
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace ValnoVio.Shared.CustomFields {
    /// <summary>
    /// Result kind that holds no value: it rejects every input, and GetResult is not overridden
    /// here, so it behaves as the base class defines.
    /// </summary>
    [DataContract(Name = "ResultEmpty"), XmlSerializerFormat]
    public class CustomFieldResult_Empty : CustomFieldResult { 
         
        /// <summary>
        /// The parameterless constructor is what XmlSerializer needs to create an instance when
        /// reading XML.
        /// </summary>
        public CustomFieldResult_Empty() : base() { }
        public CustomFieldResult_Empty(CustomFieldResultSet resultSet,
            CustomField customField) : base(resultSet, customField) { }
         
        #region Overridden methods
        
        /// <summary>
        /// Returning false tells the caller the value was not accepted, whatever was passed,
        /// including null.
        /// </summary>
        public override bool SetResult(object result) {
            return false;
        }

        #endregion
    }

    [DataContract(Name = "ResultString"), XmlSerializerFormat]
    public class CustomFieldResult_String : CustomFieldResult { 
        
        /// <summary>
        /// Backing field shared by Value, SetResult and GetResult; null means no result.
        /// </summary>
        private string value;

        public CustomFieldResult_String() : base() { }
        public CustomFieldResult_String(CustomFieldResultSet resultSet,
            CustomField customField) : base(resultSet, customField) { }
        #region Properties
        
        [DataMember(Name = "val", IsRequired = false)]
        [XmlAttribute("val", DataType = "string")]
        public string Value {
            get { return value; }
            set { this.value = value; }
        }
        #endregion
        #region Overridden methods
        public override bool SetResult(object result) {
            // Both a plain null and a database null become a null string, rather than being turned
            // into text.
            if (result == null || result == DBNull.Value) {
                value = null;
            }
            else if (result is string) {
                value = (string)result;
            }
            else {
                // Any other object is kept as its ToString text, so this kind never rejects a
                // value; for example the int 42 becomes "42".
                value = result.ToString();
            }
            return true;
        }

        public override object GetResult() {
            return value;
        }
        #endregion
    }

    [DataContract(Name = "ResultDecimal"), XmlSerializerFormat]
    public class CustomFieldResult_Decimal : CustomFieldResult { 
        
        /// <summary>
        /// Null stands for a missing number, which is kept apart from zero.
        /// </summary>
        private decimal? value;

        public CustomFieldResult_Decimal() : base() { }
        public CustomFieldResult_Decimal(CustomFieldResultSet resultSet,
            CustomField customField) : base(resultSet, customField) { }
        #region Properties
        
        [DataMember(Name = "val", IsRequired = false)]
        [XmlAttribute(AttributeName = "val", DataType = "decimal")]
        public decimal? Value {
            get { return value; }
            set { this.value = value; }
        }
        #endregion
        #region Overridden methods
        public override bool SetResult(object result) {
            if (result == null || result == DBNull.Value) {
                value = null;
            }
            else if (result is decimal) {
                value = (decimal)result;
            }
            else {
                decimal x;
                // Both ToString and TryParse use the current culture here, so a double 1.5 becomes
                // its text and parses back to 1.5m. Text that does not parse returns false and
                // keeps the previous value.
                if (decimal.TryParse(result.ToString(), out x)) {
                    value = x;
                } else {
                    return false;
                }
            }
            return true;
        }

        public override object GetResult() {
            return value;
        }
        #endregion
    }

    [DataContract(Name = "ResultInt"), XmlSerializerFormat]
    public class CustomFieldResult_Int : CustomFieldResult {
        
        private int? value;

        public CustomFieldResult_Int() : base() { }
        public CustomFieldResult_Int(CustomFieldResultSet resultSet,
            CustomField customField) : base(resultSet, customField) { }
        #region Properties
        
        [DataMember(Name = "val", IsRequired = false)]
        [XmlAttribute(AttributeName = "val", DataType = "int")]
        public int? Value {
            get { return value; }
            set { this.value = value; }
        }
        #endregion
        #region Overridden methods
        public override bool SetResult(object result) {
            if (result == null || result == DBNull.Value) {
                value = null;
            }
            else if (result is int) {
                // Only a boxed int takes this cast; a boxed long or short falls through to parsing
                // its text.
                value = (int)result;
            }
            else {
                int x;
                // Parsing rejects fractions and values outside the Int32 range: "12" gives 12,
                // while "12.5" or a long 3000000000 returns false and leaves value unchanged.
                if (int.TryParse(result.ToString(), out x)) {
                    value = x;
                } else {
                    return false;
                }
            }
            return true;
        }

        public override object GetResult() {
            return value;
        }
        #endregion
    }

    [DataContract(Name = "ResultBool"), XmlSerializerFormat]
    public class CustomFieldResult_Bool : CustomFieldResult { 
        
        private bool? value;

        public CustomFieldResult_Bool() : base() { }
        public CustomFieldResult_Bool(CustomFieldResultSet resultSet,
            CustomField customField) : base(resultSet, customField) { }
        #region Properties
        
        [DataMember(Name = "val", IsRequired = false)]
        [XmlAttribute(AttributeName = "val", DataType = "boolean")]
        public bool? Value {
            get { return value; }
            set { this.value = value; }
        }
        #endregion
        #region Overridden methods
        
        public override bool SetResult(object result) {
            if (result == null || result == DBNull.Value) {
                value = null;
            }
            else if (result is bool) {
                value = (bool)result;
            }
            else {
                bool x;
                // bool.TryParse accepts only "True" or "False" in any letter case, so "1", "yes"
                // or an int 1 return false.
                if (bool.TryParse(result.ToString(), out x)) {
                    value = x;
                } else {
                    return false;
                }
            }
            return true;
        }

        public override object GetResult() {
            return value;
        }
        #endregion
    }

    [DataContract(Name = "ResultDate"), XmlSerializerFormat]
    public class CustomFieldResult_Date : CustomFieldResult { 
        
        private DateTime? value;
        
        public CustomFieldResult_Date() : base() { }
        public CustomFieldResult_Date(CustomFieldResultSet resultSet,
            CustomField customField) : base(resultSet, customField) { }
        #region Properties
        
        [DataMember(Name = "val", IsRequired = false)]
        [XmlAttribute(AttributeName = "val", DataType = "dateTime")]
        public DateTime? Value {
            get { return value; }
            set { this.value = value; }
        }
        #endregion
        #region Overridden methods
        public override bool SetResult(object result) {
            if (result == null || result == DBNull.Value) {
                value = null;
            }
            else if (result is DateTime) {
                value = (DateTime)result;
            }
            else {
                DateTime x;
                // The text is read with the current culture's date format, so the same string may
                // give different dates, or fail, depending on the machine's settings.
                if (DateTime.TryParse(result.ToString(), out x)) {
                    value = x;
                } else {
                    return false;
                }
            }
            return true;
        }

        public override object GetResult() {
            return value;
        }
        #endregion
    }
    
    [DataContract(Name = "ResultTime"), XmlSerializerFormat]
    public class CustomFieldResult_Time : CustomFieldResult { 
        
        private TimeSpan? value;
        
        public CustomFieldResult_Time() : base() { }
        public CustomFieldResult_Time(CustomFieldResultSet resultSet,
            CustomField customField) : base(resultSet, customField) { }
        #region Properties
        
        [DataMember(Name = "val", IsRequired = false)]
        [XmlAttribute(AttributeName = "val")]
        public TimeSpan? Value {
            get { return value; }
            set { this.value = value; }
        }
        #endregion
        #region Overridden methods
        
        public override bool SetResult(object result) {
            if (result == null || result == DBNull.Value) {
                value = null;
            }
            else if (result is TimeSpan) {
                value = (TimeSpan)result;
            } else {
                TimeSpan x;
                if ((result is DateTime)) {
                    // A DateTime input keeps only its time of day, so 14:30 on any date becomes
                    // 14:30:00.
                    value = ((DateTime)result).TimeOfDay;
                }
                else if (TimeSpan.TryParse(result.ToString(), out x)) {
                    value = x;
                } else {
                    return false;
                }
            }
            return true;
        }

        public override object GetResult() {
            return value;
        }
        #endregion
    }
    
    /// <summary>
    /// The data contract name "ResultUI" differs from the class name and is what the data contract
    /// serializer writes and expects.
    /// </summary>
    [DataContract(Name = "ResultUI"), XmlSerializerFormat]
    public class CustomFieldResult_Guid : CustomFieldResult {
        
        private Guid? value;

        public CustomFieldResult_Guid() : base() { }
        public CustomFieldResult_Guid(CustomFieldResultSet resultSet,
            CustomField customField) : base(resultSet, customField) { }
        #region Properties
        
        [DataMember(Name = "val", IsRequired = false)]
        [XmlAttribute(AttributeName = "val")]
        public Guid? Value {
            get { return value; }
            set { this.value = value; }
        }
        #endregion
        #region Overridden methods
        
        public override bool SetResult(object result) {
            if (result == null || result == DBNull.Value) {
                value = null;
            }
            else if (result is Guid) {
                value = (Guid)result;
            } else {
                Guid x;
                // Guid.TryParse accepts the standard text forms, such as 32 hex digits with or
                // without hyphens or braces. A byte array's ToString text and any other form fail
                // and return false.
                if (Guid.TryParse(result.ToString(), out x)) {
                    value = x;
                } else {
                    return false;
                }
            }
            return true;
        }

        public override object GetResult() {
            return value;
        }
        #endregion
    }
 
}
