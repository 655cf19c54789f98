/*
 * Declares the per-page state store: an attribute Hashtable with a string indexer, a bound
 * DataSet, grid selections and last databind options, tab state, lookup parameters, and the record
 * key as both string and Guid. Navigation goes through ensurePageParam and the two goBack
 * overloads, all of which take the IVController_All in use; that controller's BuildUrl and
 * BuildLookupUrl take an IPageDataStorage in turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using WebApp.Interfaces.LookUpParam;

namespace WebApp.Interfaces
{
    public interface IPageDataStorage
    {
        Hashtable Attributes { get; }
        int Counter { get; }
        DataSet DataSource { get; set; }
        /// <summary>
        /// isPopUp defaults to false and pathKeyClosedPopUp to null, so callers may pass only the
        /// controller.
        /// </summary>
        void ensurePageParam(IVController_All vController, Boolean isPopUp = false, Guid? pathKeyClosedPopUp = null);
        T getAttribute<T>(string key);
        string getAttributeString(string key);
        T getBusinessObject<T>(string key) where T : class;
        /// <summary>
        /// Unlike the overload below, this overload takes a leading forceGoBack flag; in both, the
        /// script string is optional.
        /// </summary>
        void goBack(Boolean forceGoBack, IVController_All vController, string additionalScriptForClose = null);
        void goBack(IVController_All vController, string additionalScript = null);
        /// <summary>
        /// Read-only; it maps a string key to waits held by int ID.
        /// </summary>
        Dictionary<string, Dictionary<int, EventWaitHandle>> LongPollingCalls { get; }
        Dictionary<string, ILookUpParameter> LookUpParam { get; set; }
        List<ITabsOnPage> TabsOnPage { get; set; }
        Dictionary<string, List<string>> GridSelectedPKs { get; set; }
        Dictionary<string, object> GridLastDatabindOptions { get; set; }
        bool NewRecord { get; set; }
        string PK { get; set; }
        Guid PKGuid { get; set; }
        void removeAllBuisinessObjects();
        Guid StartPage { get; set; }
        object this[string key] { get; set; }
        int PersonContextIndex { get; }
    }
}
