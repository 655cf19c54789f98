/*
 * Supplies validation result types and an argument bag for validators. ValidationResults counts as
 * valid only while it holds no results. ValidatorArguments keeps named values and a separate set
 * of optional names, and it resolves reference values against its owning validator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ValnoVio.eCInterfaces.Validation
{
    [ClassInterface(ClassInterfaceType.None)]
    public class ValidationResult : IValidationResult
    {
        #region IValidationResult Members

        public IValidator Source { get; set; }

        public string Message { get; set; }

        public string Description { get; set; }

        public ValidatorSeverity Severity { get; set; }

        public string BubbleText { get; set; }

        #endregion
    }

    [ClassInterface(ClassInterfaceType.None)]
    public class ValidationResults : List<IValidationResult>, IValidationResults
    {
        #region IValidationResults Members

        public bool IsValid
        {
            get { return this.Count == 0; }
        }

        #endregion

        /// <summary>
        /// Explicit implementation that forwards to the inherited List.AddRange.
        /// </summary>
        void IValidationResults.AddRange(IEnumerable<IValidationResult> results)
        {
            this.AddRange(results);
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    public class ValidatorArguments
    {
        private IValidator m_owner;
        private List<string> m_optionalArgs = new List<string>();

        public ValidatorArguments() { }
        public ValidatorArguments(IValidator owner) { m_owner = owner; }
        private Dictionary<string, object> m_Args = new Dictionary<string, object>();

        public int Count { get { return m_Args.Count; } }
        public string[] Keys { get { return m_Args.Keys.ToArray(); } }

        /// <summary>
        /// Removing first keeps each name listed at most once, whatever the order of calls.
        /// </summary>
        public void SetOptional(string name, bool optional)
        {
            m_optionalArgs.Remove(name);
            if (optional)
                m_optionalArgs.Add(name);
        }

        public bool IsOptional(string name)
        {
            return m_optionalArgs.Contains(name);
        }

        /// <summary>
        /// Unknown names throw from the dictionary. A value such as "{ref:fk_objekt}" splits at the
        /// first ':' into t = "ref" and n = "fk_objekt". After upper-casing, REF with FK_OBJEKT
        /// returns the owner's FK_Objekt, REF with ID returns its ID, and any other name returns
        /// null. Braced values with another prefix, and all other values, come back unchanged.
        /// </summary>
        public object Eval(string name)
        {
            object value = m_Args[name];

            if (value == null || value == DBNull.Value)
                return value;

            string strValue = value.ToString();

            // A value starting with '{' must contain ':', or the Substring length goes negative
            // and throws. REF lookups also need the owner passed to the second constructor.
            if (strValue.StartsWith("{"))
            {
                string t = strValue.Substring(1, strValue.IndexOf(":") - 1);
                string n = strValue.Substring(t.Length + 2).Replace("}", "");

                t = t.ToUpper();
                if (t == "REF")
                {
                    t = n.ToUpper();

                    switch (t)
	                {
                        case "FK_OBJEKT":
                            return m_owner.FK_Objekt;
                        case "ID":
                            return m_owner.ID;
                        default:
                            return null;
	                }
                    
                }
            }
            return value;
        }

        /// <summary>
        /// Replaces any existing value stored under the same name.
        /// </summary>
        public void Set(string name, object value)
        {
            if (m_Args.ContainsKey(name))
                m_Args.Remove(name);
            m_Args.Add(name, value);
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    public class ValidatorEventArgs : EventArgs
    {
        public IValidationResults Results { get; set; }
    }

    [ClassInterface(ClassInterfaceType.None)]
    public class ValidatorRef
    {
        public object Identifier { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
    }

    [ClassInterface(ClassInterfaceType.None)]
    public class ValidatorRefCollection : List<ValidatorRef> { }
}
