/*
 * Declares the page controller contract, which extends IUserSettingProvider. It carries the
 * ticket, the mode and layout flags and the framework type, and it builds URLs for pages and
 * lookups, redirects and forwards between pages, resolves page keys from names, and hands out
 * startup and client scripts. URL builders take a Guid path and a LayoutMode; the overload taking
 * an IPageDataStorage and the lookup builder tie URLs to a page store, whose own navigation
 * methods take this controller back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using IBusinessLayerBase;
using IBusinessLayerBase.Authentication;
using WebApp.Interfaces.LookUpParam;
using WebApp.Interfaces.Toolbar;

namespace WebApp.Interfaces
{
    public interface IVController_All : IUserSettingProvider
    {
        ITicket Ticket { get; set; }
        Boolean IsPageInitRequest { get; set; }
        /// <summary>
        /// Read-only here, although IMultiToolbar itself lets Visible be set.
        /// </summary>
        IMultiToolbar Toolbar { get; }
        Boolean Restricted { get; set; }

        int NoLayout { get; set; }
        Boolean NoStyle { get; set; }

        Boolean IsEditMode { get; set; }
        Boolean IsTestMode { get; set; }
        WebFrameworkType FrameworkType { get; set; }
        string FormID { get; }

        void ShowError(Exception ex);

        /// <summary>
        /// This overload takes a checkDataStorage flag, while the next one takes the store itself
        /// and defaults checkPersonContext to false.
        /// </summary>
        string BuildUrl(Guid path, bool checkDataStorage, bool checkPersonContext, LayoutMode layout);

        string BuildUrl(Guid path, IPageDataStorage pds, LayoutMode layout, bool checkPersonContext = false);

        /// <summary>
        /// forceNoPopUp defaults to false and saveToQueryParam to true.
        /// </summary>
        string BuildLookupUrl(ILookUpParameter param, Boolean checkPersonContext, string additionalQuery, IPageDataStorage pds, LayoutMode layout, Boolean forceNoPopUp = false, Boolean saveToQueryParam = true);
        ILookUpParameter GetLookupParameter();

        string Redirect(Guid path, bool isAjaxKoResponse = false);

        #region QueryParam
        Dictionary<string, string> QueryParam { get; }

        #endregion

        void ForwardToPage(string currentPageName, string forwardPageName, Boolean noRequest);
        /// <summary>
        /// This is the only ForwardToPage overload that returns a string, and it adds an
        /// isAjaxKoRequest flag.
        /// </summary>
        string ForwardToPage(string currentPageName, string forwardPageName, Boolean noRequest, bool isAjaxKoRequest);
        void ForwardToPage(string currentPageName, string forwardPageName);
        void BackToLastPage();

        /// <summary>
        /// Takes a nullable notThisOne key and a doPop flag, and returns a non-nullable Guid.
        /// </summary>
        Guid GetPreviousPageKey(Guid? notThisOne, bool doPop);
        string getLastPageName(Guid currenPathKey);

        /// <summary>
        /// The three lookups return Guid?, so callers must handle a null result.
        /// </summary>
        Guid? GetPageKey(string pageNameFull);
        Guid? GetPageKeyCustom(string pageNameShort);
        Guid? GetPageKeyNearest(string pageNameFull);

        void dynRespondControl(Control control, string locSecObjectName, bool writeStartUpScripts, params string[] additional);

        Control loadPageControl(string pageName);

        ArrayList getStartupScripts();
        ArrayList getAllClientScripts();

        Guid? getPathKeyFromUrl();
        string getPageParamQuery();
    }
}
