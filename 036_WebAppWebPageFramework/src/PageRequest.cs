/*
 * Identifies a requested page either by a path key taken from the current handler or by a page
 * name, and carries its context and its place in a location chain. SetParentContextParameter
 * writes into the previous location's request context, and Dispose releases the context.
 */
using System;

namespace WebApp.WebPageFramework
{
    [Serializable]
    public class PageRequest : IDisposable
    {
        PageContext context = null;
        PathLocation location;

        string pageName = null;
        Guid pathKey = Guid.Empty;
        DateTime timeCreated = DateTime.Now;

        public PageRequest(String pageName)
        {
            this.pageName = pageName;
        }

        public PageRequest(System.Web.HttpRequest request)
        {
            // The current handler must implement IVController_All or the cast throws; when a key
            // is found, pageName stays null, so ByPageName is false.
            Guid pk = ((WebApp.Interfaces.IVController_All)System.Web.HttpContext.Current.Handler).getPathKeyFromUrl() ?? Guid.Empty;
            if (pk != Guid.Empty)
                this.pathKey = pk;
            else
                this.pageName = request.QueryString["Page"];
        }

        public bool ByPathKey
        {
            get { return !pathKey.Equals(Guid.Empty); }
        }

        public bool ByPageName
        {
            get { return pageName != null; }
        }

        public bool IsValid
        {
            get { return ByPathKey || ByPageName; }
        }

        public Guid PathKey
        {
            get { return pathKey; }
        }

        public String PageName
        {
            get { return pageName; }
        }

        public DateTime Time
        {
            get { return timeCreated; }
        }

        public PathLocation Location
        {
            get { return location; }
            set { location = value; }
        }

        public PageContext Context
        {
            get { return context; }
            set { context = value; }
        }





        public void SetParentContextParameter(String name, Object val)
        {
            if (location == null || location.Previous() == null)
                return;

            // Lets a page pass a value back to the page before it in the chain; that earlier
            // request's Context has to be set.
            location.Previous().Request.Context.ContextParameter.Set(name, val);
        }

        public void Dispose()
        {
            if (context != null)
            {
                // Clearing the field makes a second Dispose a no-op.
                context.Dispose();
                context = null;
            }
        }
    }
}
