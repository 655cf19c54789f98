/*
 * Resolves page names into PathLocation entries of a navigation tree held by a Navigator, and
 * binds incoming page requests to those entries. GetOnlySub, GetNextFrom and getNearest prepare a
 * name the same way before building a PageRequest. A leading dot is replaced by the current page's
 * first segment, and anything from an '&' past the first character is cut off. Most lookups fall
 * back to the navigator's root for the request when nothing is found. OnRequest ties the HTTP
 * request of a page to its location and records it in CurrentPageRequest. A Navigator must be
 * supplied through a constructor or Reset before any lookup, since the lookups dereference it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.Caching;
using IBusinessLayerBase;
using System.Data;

namespace WebApp.WebPageFramework
{
    [Serializable]
    public class PageFramework
    {
        /// <summary>
        /// Every lookup is delegated to this navigator; it is replaced only by the constructors and
        /// Reset.
        /// </summary>
        private Navigator _navigator;        

        /// <summary>
        /// Set only by OnRequest, and left unchanged when the incoming request is invalid.
        /// </summary>
        public PageRequest CurrentPageRequest
        {
            get;
            private set;
        }

        private string _sprache;

        /// <summary>
        /// ConfigurationManager.AppSettings yields null when the key is absent, so callers can
        /// receive null.
        /// </summary>
        public static string NutriwebPath
        {
            get { return System.Configuration.ConfigurationManager.AppSettings["NutriwebPath"]; }
        }

        public PageFramework(Navigator navigator)
        {
            Init(navigator);
        }

        public PageFramework(Navigator navigator, string sprache)
        {
            _sprache = sprache;
            Init(navigator);
        }

        private void Init(Navigator navigator)
        {
            _navigator = navigator;
        }

        /// <summary>
        /// Lets one instance be reused with a different navigator and language instead of
        /// constructing a new one.
        /// </summary>
        public void Reset(Navigator navigator, string sprache)
        {
            _sprache = sprache;
            _navigator = navigator;
        }

        /// <summary>
        /// Ermittelt einen Pfad zu einer Seite, wobei Project und Page Abschnitte in der Tabelle Page übergebenen werden in der Form Project.Page.PageNameShort
        /// </summary>
        public PathLocation GetNextCustom(String pageNameShort)
        {
            // Three names are tried in turn. With prefix "eCertWeb", base folder "pages", customer
            // folder "X" and page "Start", they are "eCertWeb.X.Start", then
            // "eCertWeb.pages.Start", then "eCertWeb.pages.X.Start".
            var customerProjectFolder = WebApplicationSettings.CustomerProjectFolder;
            var pagePrefix = WebApplicationSettings.DefaultPagePrefix;
            if (String.IsNullOrEmpty(pagePrefix))
                pagePrefix = "eCertWeb";

            var baseProjectFolder = WebApplicationSettings.BaseProjectFolder;
            if (String.IsNullOrEmpty(baseProjectFolder))
            {
                baseProjectFolder = "pages";
            }

            PathLocation insidePath = null;

            // Calls the navigator directly rather than GetNext, so a miss stays null instead of
            // falling back to a root, and the next name gets its turn.
            if (!String.IsNullOrEmpty(customerProjectFolder))
                insidePath = _navigator.GetNext(new PageRequest(pagePrefix + "." + customerProjectFolder + "." + pageNameShort));

            // GetNext falls back to a root location, so the third name is reached only when that
            // fallback also gives null.
            if (insidePath == null)
                insidePath = GetNext(pagePrefix + "." + baseProjectFolder + "." + pageNameShort);

            return insidePath ??
                   GetNext(String.Format("{0}.{1}.{2}.{3}", pagePrefix, baseProjectFolder, customerProjectFolder, pageNameShort));
        }

        public PathLocation GetOnlySub(PathLocation from, String pageName)
        {            
            if (pageName != null && pageName.StartsWith(".") == true)
            {
                // Keeps the part of the current page name before its first dot, then appends the
                // requested name without its leading dot. If the current name has no dot, IndexOf
                // returns -1 and Substring throws.
                pageName = _navigator.CurrentPath.PageName.Substring(0, _navigator.CurrentPath.PageName.IndexOf(".")) + pageName.Substring(1);
            }

            // "Page&id=5" becomes "Page"; the > 0 test leaves a name that starts with '&'
            // untouched.
            if (pageName != null && pageName.IndexOf("&") > 0)
                pageName = pageName.Substring(0, pageName.IndexOf("&"));
            
            PageRequest request = new PageRequest(pageName);
            
            // Unlike GetNextFrom, there is no root fallback here, so whatever the navigator
            // returns is passed through.
            return _navigator.GetOnlySub(from, request);
        }

        public PathLocation GetNextFrom(PathLocation from, String pageName, bool searchInParentsIfNoChildrenFound = true)
        {
            if (pageName!= null && pageName.StartsWith(".") == true)
            {
                pageName = _navigator.CurrentPath.PageName.Substring(0, _navigator.CurrentPath.PageName.IndexOf(".")) + pageName.Substring(1);
            }

            if(pageName != null && pageName.IndexOf("&") > 0)
                pageName = pageName.Substring(0, pageName.IndexOf("&"));
            PageRequest request = new PageRequest(pageName);
            // When no location is found from the given start, the root matching the request is
            // returned instead.
            return _navigator.GetNextFrom(from, request, searchInParentsIfNoChildrenFound) ?? _navigator.GetRoot(request);
        }

        /// <summary>
        /// Liefert den PathLocation gemäß dem Key!
        /// </summary>
        public PathLocation GetNextByPathKey(Guid pathKey, PathLocation location = null)
        {
            return _navigator.FromKey(pathKey, location);
        }

        public PathLocation GetNext(String pageName)
        {
            return GetNextFrom(null, pageName);
        }
        public PathLocation getFirstChild()
        {
            PathLocation pathK = null;
            // Only the first item yielded is taken and enumeration stops; null is returned when
            // nothing is yielded.
            foreach (var item in _navigator.CurrentPath.nextInTree())
            {
                pathK = item;
                break;
            }
            return pathK;
        }
        public PathLocation getFirstChildWithPersonContextCheckHasDataAndSysGruppe(DataTable dtPageZuContextZuPerson)
        {
            // The first child that passes both checks is returned. Null is returned when there are
            // no children or none passes.
            PathLocation pathK = null;
            foreach (var item in _navigator.CurrentPath.nextInTree())
            {
                pathK = item;
                // The group check passes when the child does not require it, no table is given, or
                // a row with its key exists. The data check passes when not required, no table is
                // given, or no row for that key has HasData = 0.
                if (((pathK.CheckSysGruppe == false) || (dtPageZuContextZuPerson == null) || (dtPageZuContextZuPerson.Select("PK_PageZuContext='" + pathK.Key + "'").Length > 0)) &&
                    ((pathK.CheckHasData == false) || (dtPageZuContextZuPerson == null) || (dtPageZuContextZuPerson.Select("PK_PageZuContext='" + pathK.Key + "' and HasData = 0").Length == 0))                    
                    )
                    return pathK;
            }
            return null;
        } 

        public PathLocation getNearest(String pageName)
        {
            if (pageName != null && pageName.StartsWith(".") == true)
            {
                pageName = _navigator.CurrentPath.PageName.Substring(0, _navigator.CurrentPath.PageName.IndexOf(".")) + pageName.Substring(1);
            }

            if (pageName != null && pageName.IndexOf("&") > 0)
                pageName = pageName.Substring(0, pageName.IndexOf("&"));

            PageRequest request = new PageRequest(pageName);
            // Same name preparation as GetNextFrom, but the navigator's nearest match is used,
            // with the same root fallback.
            PathLocation pathL = _navigator.getNearest(request);
            return pathL ?? _navigator.GetRoot(request);            
        }

        public PathLocation FromKey(Guid path)
        {
            return _navigator.FromKey(path);
        }

        public PathLocation[] GetRoot()
        {
            return _navigator.GetRoot();
        }

        public PathLocation GetRoot(PageRequest request)
        {
            return _navigator.GetRoot(request);
        }

        public PathLocation GetRootFromCurrentLocation()
        {
            return _navigator.GetRootFromCurrentLocation();
        }

        public string GetTreeFromHere(Guid path, Guid? vorgaengerKey)
        {
            StringBuilder strBuild = new StringBuilder();
            PathLocation pl = _navigator.FromKey(path);
            // Appends each location's menu name followed by " | ", skipping the one whose key
            // equals vorgaengerKey, so the result always ends with the separator. Menu names "A"
            // and "B" give "A | B | ", and no locations give an empty string.
            foreach (var pltemp in _navigator.getTreeUp(pl))
            {
                if ((vorgaengerKey.HasValue== false) || (pltemp.Key != vorgaengerKey.Value))
                    strBuild.Append(pltemp.MenuName + " | ");
            }

            return strBuild.ToString();
        }
        public bool GetRootFromCurrentLocation(string rootKey)
        {
            return _navigator.GetRootFromCurrentLocation(rootKey);
        }

        public PageRequest OnRequest(Page page)
        {

            PageRequest request = new PageRequest(page.Request);            

            // Invalid requests return null and leave CurrentPageRequest as it was.
            if (request.IsValid == false)
                return null;

            // The navigator's own resolution comes first; if it finds nothing, the location is
            // looked up by the key carried in the request.
            PathLocation pd = _navigator.OnRequest(request, page) 
                ?? _navigator.FromKey(request.PathKey);

            // A fresh request is linked and has its context created only when no location exists
            // or none is bound yet. Otherwise the request already stored on the location replaces
            // the new one.
            if (pd == null || pd.Request == null)
            {
                SetReferences(pd, request);
                ContextCreator cc = new ContextCreator();
                cc.Create(request);
            }
            else
            {                
                request = pd.Request;
            }

            CurrentPageRequest = request;
            return request;
        }

        private void SetReferences(PathLocation location, PageRequest request)
        {
            // A missing location is replaced by the first root. If there are no roots it stays
            // null and the assignment below throws.
            if (location == null)
            {
                var startLocations = GetRoot();
                if (startLocations.Length > 0)
                    location = startLocations[0];
            }

            // The link is set both ways, so the location and the request each reach the other.
            location.Request = request;
            request.Location = location;
        }
    }
}
