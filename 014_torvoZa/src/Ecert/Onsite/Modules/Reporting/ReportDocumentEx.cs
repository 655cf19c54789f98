/*
 * Extends the Crystal ReportDocument with parameter filling from a Hashtable. It also adds
 * disposal that detaches this instance's handlers from the AppDomain's DomainUnload and
 * ProcessExit events. Dispose and Dispose(bool) both swallow every exception, so disposal never
 * throws to the caller.
 */
namespace Ecert.Onsite.Modules.Reporting
{
    using System;
    using System.Collections;
    using System.Reflection;

    using CrystalDecisions.CrystalReports.Engine;
    using CrystalDecisions.Shared;

    public sealed class ReportDocumentEx : ReportDocument, IDisposable
    {
        #region Dispose
        /// <summary>
        /// Because the class re-lists IDisposable, this new method is the one called through
        /// IDisposable. Base-typed references still reach the base Dispose.
        /// </summary>
        public new void Dispose()
        {
            try
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
                base.Dispose();
            }
            catch
            {
            }
        }

        public void SetParameters(Hashtable parameter)
        {
            // An unlinked field whose upper-cased name has no "PM-" takes the value of the first
            // entry whose upper-cased key, with or without a leading "@", prefixes the field name.
            // For example, key "orderId" matches "@ORDERID" and also "OrderIdOld". Hashtable order
            // is unspecified, so overlapping keys may match either way.
            foreach (ParameterFieldDefinition paramField in this.DataDefinition.ParameterFields)
            {
                ParameterDiscreteValue discreteValue = new ParameterDiscreteValue();
                ParameterValues currentValues = paramField.CurrentValues;

                //reports parameters
                if (!paramField.IsLinked())
                {
                    foreach (DictionaryEntry de in parameter)
                    {
                        if (paramField.ParameterFieldName.ToUpper().IndexOf("PM-") < 0)
                        {
                            if (paramField.ParameterFieldName.ToUpper().StartsWith(de.Key.ToString().ToUpper())
                                || paramField.ParameterFieldName.ToUpper().StartsWith("@" + de.Key.ToString().ToUpper()))
                            {
                                // Guid values are passed as their string form, and anything else
                                // is passed unchanged.
                                if (de.Value != null && de.Value is Guid)
                                    discreteValue.Value = (parameter[de.Key.ToString()]).ToString();
                                else
                                    discreteValue.Value = parameter[de.Key.ToString()];

                                try
                                {
                                    // The value is applied only if it is not already present. The
                                    // break, also taken on any exception, stops at the first
                                    // matching key for this field.
                                    if (!currentValues.Contains(discreteValue))
                                    {
                                        currentValues.Add(discreteValue);
                                        paramField.ApplyCurrentValues(currentValues);
                                    }
                                    break;
                                }
                                catch
                                {
                                    break;
                                }
                            }
                        }
                    }//Eforeach (DictionaryEntry de in parameter)
                }//Eif (!paramField.IsLinked())
            }//Eforeach (ParameterFieldDefinition paramField in this.DataDefinition.ParameterFields)
        }

        /// <summary>
        /// Reads AppDomain's private _domainUnload and _processExit delegates by reflection and
        /// removes each handler whose Target equals this instance, so the AppDomain no longer
        /// refers to it. An exception here ends Dispose(bool) in its empty catch.
        /// </summary>
        private void CleanGlobalEvents()
        {
            Delegate[] domainUnloadList = ((Delegate)typeof(AppDomain).GetField("_domainUnload", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDomain.CurrentDomain))
                                                           .GetInvocationList();
            for (short i = 0; i < domainUnloadList.Length; i++)
            {
                var del          = domainUnloadList[i];
                if (del.Target != null && del.Target.Equals(this))
                    AppDomain.CurrentDomain.DomainUnload -= (EventHandler)(object)del;
            }

            Delegate[] processExitList = ((Delegate)typeof(AppDomain).GetField("_processExit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDomain.CurrentDomain))
                                                          .GetInvocationList();
            for (short i = 0; i < processExitList.Length; i++)
            {
                var del   = processExitList[i];
                if (del.Target != null && del.Target.Equals(this))
                    AppDomain.CurrentDomain.ProcessExit -= (EventHandler)(object)del;
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // Close runs only for explicit disposal; the event cleanup and base disposal
                    // run in both cases.
                    this.Close();
                }

                this.CleanGlobalEvents();

                base.Dispose(disposing);
            }
            catch
            {
            }
        }

        #endregion
    }
}
