/*
 * Declares the page contract: read-only metadata such as title, image, authorisation and Excel
 * support, settable layout, help and read-only settings, and the lifecycle hooks callPageInit,
 * callPagePostBack, callPageDynload and callPageButton. It repeats the three page-key lookups that
 * IVController_All also declares.
 */
using System;

namespace WebApp.Interfaces
{
    public interface IVPage_All
    {
        Boolean Authorised { get; }
        Boolean Authentication { get; }
        string Title { get; }
        string Image { get; }
        string SearchSort { get; }
        string PageName { get; set; }
        string Objekt { get; set; }
        Boolean SupportsXls { get; }

        bool ExistHelp { get; set; }
        int ExistHelpDocument { get; set; }
        Guid HelpDocumentObject { get; set; }

        Boolean CallPageFunctionsOnInit { get; set; }
        Boolean Restricted { get; set; }
        Boolean ClearLayout { get; }
        int NoLayout { get; set; }
        Boolean RenderBaseHref { get; }

        string BuildTitle();
        string GetLocalizedPageTitle();
        void setReadOnly(Boolean isReadOnly);

        void callPageInit();
        /// <summary>
        /// absolutely defaults to false, so a bare call passes false.
        /// </summary>
        void callPagePostBack(Boolean absolutely = false);
        void callPageDynload();
        void callPageButton();

        Guid? GetPageKey(string pageNameFull);
        Guid? GetPageKeyCustom(string pageNameShort);
        Guid? GetPageKeyNearest(string pageNameFull);
    }
}
