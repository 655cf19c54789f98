using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

namespace IDataAccessLayerBase
{
    /// <summary>
    /// Provides parameter storage for the datalayer objects.
    /// </summary>
    public class ProzedurParameter
    {

        #region "Member"

        /// <summary>Stores the members Name value.</summary>
        private string _Name;
        /// <summary>Stores the members Value value.</summary>
        private Object _Value;
        /// <summary>Stores the members DBType value.</summary>
        private SqlDbType? _DBType;
        /// <summary>Stores the members CheckParameterName value.</summary>
        private bool _CheckParameterName;

        #endregion


        #region "Constructors"

        /// <summary>
        /// Initializes a new instance of the <see cref="ProzedurParameter"/> class.
        /// </summary>
        public ProzedurParameter()
        {
            Reset();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProzedurParameter"/> class.
        /// </summary>
        public ProzedurParameter(string Name, object Value)
            : this()
        {
            this.Name = Name;
            this.Value = Value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProzedurParameter"/> class.
        /// </summary>
        public ProzedurParameter(string Name, object Value, bool CheckParameterName)
            : this()
        {
            // CheckParameterName must be set before Name, because the Name setter applies the "@"
            // rule only at assignment. With false, "Id" stays "Id".
            this.CheckParameterName = CheckParameterName;
            this.Name = Name;
            this.Value = Value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProzedurParameter"/> class.
        /// </summary>
        public ProzedurParameter(string Name, object Value, SqlDbType? DBType)
            : this()
        {
            this.DBType = DBType;
            this.Name = Name;
            this.Value = Value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProzedurParameter"/> class.
        /// </summary>
        public ProzedurParameter(string Name, object Value, bool CheckParameterName, SqlDbType? DBType)
            : this()
        {
            this.CheckParameterName = CheckParameterName;
            this.DBType = DBType;
            this.Name = Name;
            this.Value = Value;
        }

        #endregion


        #region "Publics"

        /// <summary>
        /// The Parameter Name
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                // Normalises on every assignment: "Id" becomes "@Id", while "@Id" and an empty
                // name stay as they are. Changing CheckParameterName later does not revisit the
                // stored name.
                CheckParameter();
            }
        }

        /// <summary>
        /// The Parameter Value
        /// </summary>
        public Object Value
        {
            get { return _Value; }
            // Null is stored as DBNull.Value, the ADO.NET marker for a database NULL. After any
            // assignment through this property, Value is never null.
            set { if (value != null) _Value = value; else _Value = DBNull.Value; ; }
        }

        /// <summary>
        /// The Type of the Parameter 
        /// </summary>
        public SqlDbType? DBType
        {
            get { return _DBType; }
            set { _DBType = value; }
        }

        public bool CheckParameterName
        {
            get { return _CheckParameterName; }
            set { _CheckParameterName = value; }
        }


        /// <summary>
		/// Reset all Members to defaultvalues
		/// </summary>
		public void Reset()
        {
            this._Name = String.Empty;
            // Bypasses the Value setter, so a parameter from the parameterless constructor has a
            // null Value until one is assigned.
            this._Value = null;
            this._DBType = null;
            // Prefixing is on by default, so every constructor without the flag prefixes names.
            this._CheckParameterName = true;
        }


        /// <summary>
        /// Returns only the Name, if a DBType is defined it will retournd as well, additionally the Value
        /// </summary>
        public override string ToString()
        {
            String ReturnValue = String.Empty;
            if (_Name != null)
            {
                ReturnValue = _Name;
                if (_DBType != null) ReturnValue = ReturnValue + " " + _DBType.Value.ToString();
                // A DBNull value prints as an empty string, as in "@Id Int = ". " = null" appears
                // only when Value was never assigned.
                if (_Value != null) ReturnValue = ReturnValue + " = " + _Value.ToString();
                else ReturnValue = ReturnValue + " = null";
            }
            else ReturnValue = base.ToString();
            return ReturnValue;
        }

        #endregion


        #region "Private"

        private void CheckParameter()
        {
            if (_CheckParameterName)
                if (_Name != null && _Name != String.Empty)
                    if (!_Name.StartsWith("@"))
                        _Name = "@" + _Name;
        }


        #endregion


        #region "Type casts"

        public static implicit operator System.Collections.DictionaryEntry(ProzedurParameter parameter)
        {
            return new System.Collections.DictionaryEntry(parameter.Name, parameter.Value);
        }

        public static implicit operator ProzedurParameter(System.Collections.DictionaryEntry parameter)
        {
            // Goes through the two-argument constructor, so the key gets the "@" prefix and DBType
            // is null.
            return new ProzedurParameter(parameter.Key.ToString(), parameter.Value);
        }

        #endregion

    } // class ProzedurParameter
} // namespace IDataAccessLayerBase
