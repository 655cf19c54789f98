/*
 * Loads a page control by name and builds a page URL from a Guid key and two flags.
 */
using System;
using System.Web.UI;

namespace WebApp.Interfaces
{
    public interface IPageLoader
    {
        Control loadPageControl(string pageName);
        string getUrl(Guid pageKey, Boolean noLayout, Boolean ensureDataStorage);
    }
}
