using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using Midetec.Core;
using Midetec.Core.Data;

namespace WebApp.WebPageFramework
{
    /// <summary>
    /// Navigations-Tree der Seite
    /// </summary>
    [Serializable()]
    public class Navigator
    {
        private readonly ParameterCollection _globalParameter = new ParameterCollection();
        private readonly NavigatorHistory _history;
        private readonly NavPath _root;
        private PathLocation _currentPath;

        /// <summary>
        /// hole Path-Positionsdaten
        /// </summary>
        public PathLocation CurrentPath
        {
            get
            {
                return _currentPath;
            }
        }

        /// <summary>
        /// instanziere Navigationsdaten aus DataTable
        /// </summary>
        /// <param name="navInfo">hole Navigationsdaten</param>
        public Navigator(DataTable navInfo)
        {
            _root = new NavPath(null);
            _history = new NavigatorHistory();
            Initialize(navInfo);
        }

        /// <summary>
        /// Hole Parameter aus Navigationstree
        /// </summary>
        public ParameterCollection GlobalParameter
        {
            get
            {
                return _globalParameter;
            }
        }

        /// <summary>
        /// durchlaufe Navigationstree mit Event Page_Request
        /// </summary>
        /// <param name="request">PageRequest Methode aus BasePage</param>
        /// <param name="page">Webseite</param>
        /// <returns>Navigationspath</returns>
        public PathLocation OnRequest(PageRequest request, System.Web.UI.Page page)
        {
            // First looks for the request relative to the current location, including ancestors; a
            // null result falls back to a tree-wide lookup by PathKey.
            PathLocation _path = GetNext(request);
            bool postback = page.IsPostBack;

            if (_path == null)
            {
                _path = FromKey(request.PathKey);
                if (_path != null)
                {
                    // A fresh GET discards the stored request state of this node and everything
                    // below it; a postback keeps this node's own request and clears only its
                    // descendants.
                    _path.CleanUp(!postback);
                    PathLocation tmpPath = _path;
                    // Walks down first-child nodes that carry the same PageName, so a chain of
                    // rows for one page resolves to its deepest entry. Example: a.aspx -> a.aspx
                    // -> b.aspx gives the second a.aspx.
                    while (_path.Count > 0)
                    {
                        if (_path.Next(0).PageName == tmpPath.PageName)
                            _path = _path.Next(0);
                        else
                            break;
                    }
                }
            }

            if (!postback)
            {
                // Only non-postback requests go into the history, so postbacks never add duplicate
                // entries.
                _history.Add(request);
            }

            // An unresolved request leaves the current location unchanged, and the caller gets
            // null.
            if (_path != null)
            {
                _currentPath = _path;
            }

            return _path;
        }

        /// <summary>
        /// hole die nächsten Path-Knoten von null oder einen bestimmten
        /// </summary>
        /// <param name="locationFrom">Pathlocation HowTo</param>
        /// <returns>Array von Path-Eigenschaften als Navigation.NavPath</returns>
        public PathLocation[] GetNext(PathLocation locationFrom = null)
        {
            // Order of precedence: the given node, then the current location, then the root level.
            if (locationFrom != null)
            {
                return locationFrom.ToArray();
            }
            else if (_currentPath != null)
            {
                return _currentPath.ToArray();
            }
            else
            {
                return _root.ToArray();
            }
        }

        /// <summary>
        /// Speziellsuche von Unterseiten ausgehend von übergeordnete Seite
        /// </summary>
        /// <param name="locationFrom">Pathlocation HowTo</param>
        /// <param name="targetRequest">Pageetikett</param>
        /// <returns>Navigations-Eigenschaft Name</returns>
        public PathLocation GetOnlySub(PathLocation locationFrom, PageRequest targetRequest)
        {
            // A null start defaults to the current location.
            locationFrom = locationFrom == null ? _currentPath : locationFrom;

            // Wenn es mehrere Equals gibt, locationFrom korrigieren, damit FirstOrDefault auch für den Ausgangspunkt die korrekte Seite findet
            if (locationFrom != null)
            {
                // Swaps the start node for the first root-level node with the same FK_Page,
                // because one page can appear under several contexts.
                foreach (PathLocation location in GetNext((PathLocation)null))
                {
                    if (location.FK_Page == locationFrom.FK_Page)
                    {
                        locationFrom = location;
                        break;
                    }
                }
            }

            var nextPaths = new List<PathLocation>();

            // Returns null when there is no current location, even if a start node was given.
            if (locationFrom != null && _currentPath != null)
            {
                // Depth-first pre-order, so FirstOrDefault returns the match nearest the top of
                // each branch first.
                getAllChilds(locationFrom, nextPaths);
            }

            return nextPaths.FirstOrDefault(location => location.IsEqual(targetRequest));
        }

        private void getAllChilds(PathLocation nd, List<PathLocation> nextPaths)
        {
            foreach (var ndNext in GetNext(nd))
            {
                nextPaths.Add(ndNext);
                getAllChilds(ndNext, nextPaths);
            }
        }

        /// <summary>
        /// Nächsten Pfad-Knoten holen
        /// </summary>
        /// <param name="locationFrom">Pathlocation HowTo</param>
        /// <param name="targetRequest">Pageetikett</param>
        /// <param name="searchInParentsIfNoChildrenFound">Suche widerholen wenn nicht gefunden</param>
        /// <returns>PathLocation</returns>
        /// <remarks>die Suche wiederholt sich durch den letzten Parameter "searchInParentsIfNoChildrenFound"</remarks>
        public PathLocation GetNextFrom(PathLocation locationFrom, PageRequest targetRequest, bool searchInParentsIfNoChildrenFound = true)
        {
            // A null start defaults to the current location.
            locationFrom = locationFrom == null ? _currentPath : locationFrom;

            // Wenn es mehrere Equals gibt, locationFrom korrigieren, damit FirstOrDefault auch für den Ausgangspunkt die korrekte Seite findet
            if (locationFrom != null)
            {
                // Swaps the start node for the first root-level node with the same FK_Page, so the
                // lookup starts from one fixed entry for the page.
                foreach (PathLocation location in GetNext((PathLocation)null))
                {
                    if (location.FK_Page == locationFrom.FK_Page)
                    {
                        locationFrom = location;
                        break;
                    }
                }
            }

            PathLocation[] next = null;
            // Searches the children only when the start differs from the current location;
            // otherwise, or with no current location, the root level is searched.
            if (locationFrom != null && _currentPath != null && locationFrom.Key != _currentPath.Key)
                next = GetNext(locationFrom);

            if (next == null)
                next = GetNext((PathLocation)null);

            PathLocation result = next.FirstOrDefault(location => location.IsEqual(targetRequest));

            // If the requested page was not found, check all previous nodes of the current location
            if (result == null && locationFrom != null && locationFrom.Previous() != null && searchInParentsIfNoChildrenFound)
            {
                // Siblings: the children of the start's parent.
                foreach (PathLocation location in locationFrom.Previous())
                {
                    if (location.IsEqual(targetRequest))
                    {
                        result = location;
                        break;
                    }
                }
            }

            // Then walks up the ancestor chain, so a target found higher up resolves to that
            // ancestor.
            if (result == null && locationFrom != null && locationFrom.Previous() != null)
            {
                var location = locationFrom.Previous();
                while (location != null)
                {
                    if (location.IsEqual(targetRequest))
                    {
                        result = location;
                        break;
                    }

                    location = location.Previous();
                }
            }

            if (result != null)
            {
                PathLocation _return = result;
                // Moves down to the deepest entry of a same-PageName first-child chain, as in
                // OnRequest.
                while (result.Count > 0)
                {
                    if (result.Next(0).PageName == _return.PageName)
                        result = result.Next(0);
                    else
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Nächsten Known-Pfad holen nach Aufruf eines Requests
        /// </summary>
        /// <param name="request">Pageetikett</param>
        /// <returns>Navigations-Eigenschaft Name</returns>
        public PathLocation GetNext(PageRequest request)
        {
            return GetNextFrom(_currentPath, request);
        }

        public PathLocation getNearest(PageRequest request)
        {
            // Wenn es mehrere Equals gibt, _currentPath korrigieren, damit FirstOrDefault auch für den Ausgangspunkt die korrekte Seite findet
            if (_currentPath != null)
            {
                // This permanently changes _currentPath to the first root-level node with the same
                // FK_Page, not just for this call.
                foreach (var path in GetNext((PathLocation)null))
                {
                    if (path.FK_Page == _currentPath.FK_Page)
                    {
                        _currentPath = path;
                        break;
                    }
                }
            }

            // Search order is root level, then siblings, then each ancestor and its other
            // subtrees, then the remaining root subtrees.
            var result = GetNext((PathLocation)null).FirstOrDefault(location => location.IsEqual(request));

            if (result == null
                && _currentPath != null
                && _currentPath.Previous() != null)
            {
                foreach (var location in _currentPath.Previous())
                {
                    if (location.IsEqual(request))
                    {
                        result = location;
                        break;
                    }
                }
            }

            if (result == null
                && _currentPath != null
                && _currentPath.Previous() != null)
            {
                PathLocation root;

                var last = _currentPath;
                var location = last.Previous();

                while (location != null)
                {
                    if (location.IsEqual(request))
                    {
                        result = location;
                        break;
                    }

                    var searchingInCurrentParent = false;
                    // nextInTree skips the branch just searched (last), so no subtree is visited
                    // twice as the search climbs.
                    foreach (var loc in location.nextInTree(last))
                    {
                        if (loc.IsEqual(request))
                        {
                            result = loc;
                            searchingInCurrentParent = true;
                            break;
                        }
                    }

                    if (searchingInCurrentParent)
                        break;

                    last = location;
                    location = last.Previous();
                }

                if (result == null)
                {
                    var roots = GetRoot();
                    foreach (var rootLoc in roots)
                    {
                        root = rootLoc;
                        // Reference comparison; skips the root branch the upward walk ended in,
                        // because it has already been searched.
                        if ((object)last != (object)root)
                        {
                            if (root.IsEqual(request))
                            {
                                result = root;
                                break;
                            }

                            var searchingInCurrentRoot = false;
                            foreach (var loc in root.nextInTree(last))
                            {
                                if (loc.IsEqual(request))
                                {
                                    result = loc;
                                    searchingInCurrentRoot = true;
                                    break;
                                }
                            }
                            if (searchingInCurrentRoot)
                                break;
                        }
                    }
                }
            }

            if (result != null)
            {
                PathLocation tmpPath = result;
                while (result.Count > 0)
                {
                    if (result.Next(0).PageName == tmpPath.PageName)
                        result = result.Next(0);
                    else
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Neuer Navigation-Path
        /// </summary>
        /// <returns>Navigations-Eigenschaft Name</returns>
        public PathLocation[] GetRoot()
        {
            return _root.ToArray();
        }

        /// <summary>
        /// Navigation-Path holen
        /// </summary>
        /// <param name="request">Pageetikett</param>
        /// <returns>Navigations-Eigenschaft Name</returns>
        public PathLocation GetRoot(PageRequest request)
        {
            return this.GetRoot().FirstOrDefault(location => location.IsEqual(request));
        }

        /// <summary>
        /// Navigation-Path anhand aktuellem Pfad-Knoten holen
        /// diese Funktion findet die Root FK_Page auf der aktuellen Seite
        /// </summary>
        /// <returns>Root FK_Page</returns>
        public PathLocation GetRootFromCurrentLocation()
        {
            if (_currentPath != null)
            {
                PathLocation localCurrentPath = _currentPath;

                while (localCurrentPath.Previous() != null)
                {
                    localCurrentPath = localCurrentPath.Previous();
                }

                return localCurrentPath;
            }

            return null;
        }

        /// <summary>
        /// get path root from given location to first level
        /// </summary>
        /// <param name="location">Pathlocation HowTo</param>
        /// <returns>Array von Path-Eigenschaften als Navigation.NavPath</returns>
        public PathLocation[] getTreeUp(PathLocation location)
        {
            var result = new List<PathLocation>();
            PathLocation localLocation = location;

            while (localLocation.Previous() != null)
            {
                localLocation = localLocation.Previous();
                result.Add(localLocation);
            }

            PathLocation[] res = result.ToArray();
            // Ancestors are collected from the nearest upward and then reversed, so index 0 is the
            // top level. The location itself is not included.
            Array.Reverse(res); // invert Array with first Level at the beginning => just for backwards compatibility

            return res;
        }


        /// <summary>
        /// Navigation-Path anhand von aktuellem Pfad-Knoten holen
        /// </summary>
        /// <param name="rootKey">Guidca.</param>
        /// <returns>bool</returns>
        public bool GetRootFromCurrentLocation(string rootKey)
        {
            if (_currentPath != null)
            {
                PathLocation localCurrentPath = _currentPath;
                // Checks only the ancestors, not the current node itself. rootKey can match either
                // PageKey or the Guid's string form.
                while (localCurrentPath.Previous() != null)
                {
                    localCurrentPath = localCurrentPath.Previous();

                    if (localCurrentPath.PageKey == rootKey || localCurrentPath.Key.ToString() == rootKey)
                        return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Auslesen von Navigationsdaten der SQL-Tabelle tblPageZuContext unter der Bedingung (Reihenfolge) NavigationPath-Zeilen
        /// </summary>
        /// <param name="pathKey">path als guid</param>
        /// <returns>PathLocation</returns>
        internal PathLocation FromKey(Guid pathKey)
        {
            return FromKey(_root, pathKey);
        }

        /// <summary>
        /// Auslesen von Navigationsdaten der SQL-Tabelle tblPageZuContext unter der Bedingung (Reihenfolge) NavigationPath-Zeilen
        /// </summary>
        /// <param name="pathKey">path als guid</param>
        /// <param name="location">location als PathLocation</param>
        /// <returns>PathLocation</returns>
        internal PathLocation FromKey(Guid pathKey, PathLocation location)
        {
            location = location == null ? _root : location;
            return FromKey(location, pathKey);
        }

        /// <summary>
        /// Return the current navigator path for request.
        /// </summary>
        /// <param name="location">Current element</param>
        /// <param name="pathKey">Path guid</param>
        /// <returns>Navigation request path</returns>
        private PathLocation FromKey(PathLocation location, Guid pathKey)
        {
            // Depth-first search over the whole tree; the first node whose Key equals pathKey
            // wins.
            foreach (PathLocation l in location)
            {
                if (l.Key.Equals(pathKey))
                    return l;

                PathLocation result = FromKey(l, pathKey);
                if (result != null)
                    return result;
            }

            return null;
        }

        /// <summary>
        /// Build the navigation tree from the root rows (FK_PageZuContextParent IS NULL, ordered by Index_Eintrag)
        /// </summary>
        /// <param name="navInfo">SQL-table with NavigationPath-rows</param>
        private void Initialize(DataTable navInfo)
        {
            // Top-level rows are those with no parent, taken in Index_Eintrag order; this sets the
            // order of the root-level children.
            DataRow[] roots = navInfo.Select("FK_PageZuContextParent IS NULL", "Index_Eintrag");

            var resolver = new PathResolver();

            foreach (DataRow root in roots)
            {
                NavPath n = resolver.Resolve(root);
                // Only root nodes get the Navigator; deeper nodes reach it through Path, which
                // climbs to the root NavPath.
                n.Navigator = this;
                _root.AddNext(n);
            }
        }
    }

    /// <summary>
    /// Historie des Navigationstree
    /// </summary>
    [Serializable()]
    public class NavigatorHistory
    {
        private readonly ArrayList _requests = new ArrayList();

        /// <summary>
        /// löschen der Historie
        /// </summary>
        public void Clear()
        {
            _requests.Clear();
        }

        /// <summary>
        /// Pageetikett hinzufügen
        /// </summary>
        /// <param name="request">Request</param>
        public void Add(PageRequest request)
        {
            _requests.Add(request);
        }

        /// <summary>
        /// Pageetikett holen
        /// </summary>
        /// <param name="index">Indexnummer</param>
        public PageRequest this[int index]
        {
            get
            {
                return (PageRequest)_requests[index];
            }
        }

        /// <summary>
        /// Pageetiketten suchen
        /// </summary>
        /// <param name="request">Request</param>
        /// <returns>PageRequest Array</returns>
        public PageRequest[] Find(PageRequest request)
        {
            ArrayList list = new ArrayList();

            if (_requests.Count > 0)
            {
                // Newest first: the result lists matching requests from the latest to the oldest.
                for (int i = _requests.Count - 1; i >= 0; i--)
                {
                    if (this[i].PathKey.Equals(request.PathKey))
                        list.Add(this[i]);
                }
            }

            return (PageRequest[])list.ToArray(typeof(PageRequest));
        }

        /// <summary>
        /// ermitteln der Indexnummer
        /// </summary>
        /// <param name="request">Request</param>
        /// <returns>int i.e. 1</returns>
        public int IndexOf(PageRequest request)
        {
            return _requests.IndexOf(request);
        }
    }

    /// <summary>
    /// initialisiere Navigationspath
    /// </summary>
    [Serializable()]
    public class NavPath : PathLocation
    {
        private Navigator navigator;

        /// <summary>
        /// PathLocation-Methode an NavPath übergeben
        /// </summary>
        /// <param name="row">SQL-table with NavigationPath-rows</param>
        public NavPath(DataRow row)
            : base(null, row)
        {
        }

        /// <summary>
        /// erstelle Instanz von Navigator
        /// </summary>
        public Navigator Navigator
        {
            get
            {
                return navigator;
            }
            set
            {
                navigator = value;
            }
        }
    }

    /// <summary>
    /// ermittle Navigationspfad Eigenschaft
    /// </summary>
    [Serializable()]
    public class PathLocation : DataRowWrapper, IEnumerable<PathLocation>
    {
        /// <summary>
        /// Previous - Holen des Vorgängerpfad
        /// </summary>
        protected PathLocation previous;
        /// <summary>
        /// next - Holen des Nachfolgerpfad
        /// </summary>
        protected readonly List<PathLocation> next = new List<PathLocation>();
        private PageRequest request;

        private string _MenuName;

        /// <summary>
        /// ermittle Navigationspfade
        /// </summary>
        /// <param name="previous"> Vorgänger Pfad</param>
        /// <param name="row">Navigationstabelle-(SQL Zeile)</param>
        public PathLocation(PathLocation previous, DataRow row)
            : base(row)
        {
            this.previous = previous;
            // Linking to the parent inside the constructor means the children keep the order in
            // which they are built.
            if (previous != null)
                previous.AddNext(this);

            init(row);
        }

        private void init(DataRow row)
        {
            // A null row (the root container) leaves every property at its default value.
            if (row == null)
                return;

            Key = ConvertEx.GuidFromValue(row["PK_PageZuContext"]);
            IsMenu = (bool)row["IsMenu"];
            KeyRedirect = ConvertEx.GuidFromValue(row["FK_PageZuContextRedirect"]);
            // Optional columns are tested with Columns.Contains; the other columns must exist and
            // be non-null, or the casts throw.
            ShowParentMenu = row.Table.Columns.Contains("ShowParentMenu") && (bool)row["ShowParentMenu"];
            IsPopup = (bool)row["IsPopup"];
            IsAssistant = (bool)row["IsAssistant"];
            NoLayout = (int)row["NoLayout"];
            ExistHelp = (bool)row["existHelp"];
            ExistHelpDocument = row.Table.Columns.Contains("existHelpDocument") ? (int)row["existHelpDocument"] : 0;
            HelpDocumentObject = row.Table.Columns.Contains("HelpDocumentObject") ? ConvertEx.GuidFromValue(row["HelpDocumentObject"]) : Guid.Empty;
            Restricted = (bool)row["restricted"];
            PageName = row["PageName"].ToString();
            _MenuName = row["MenuName"].ToString();
            Infotext = row["Infotext"].ToString();
            MenuNameLocOriginal = row["MenuNameLocOriginal"].ToString();
            Visible = (bool)row["Visible"];
            Enabled = (bool)row["Enabled"];
            CheckSysGruppe = !(row["SysGruppe"] == DBNull.Value) && (bool)row["SysGruppe"];
            CheckGruppe = !(row["CheckGruppe"] == DBNull.Value) && (bool)row["CheckGruppe"];
            CountGruppe = (row["CountGruppe"] == DBNull.Value) ? 0 : (int)row["CountGruppe"];
            PageKey = (row["PageKey"] == DBNull.Value) ? null : (string)row["PageKey"];
            Nutriweb = (bool)row["Nutriweb"];
            FaktorReihung = row.FieldI<int?>("FaktorReihung");
            CheckHasData = row.FieldI<bool>("CheckHasData");
            HasCustomFieldFeedbackForm = row.FieldI<bool>("HasFeedbackData");
            FileManagerFormKey = row.FieldI<int>("FK_FilemanagerForm");
            FK_Page = ConvertEx.GuidFromValue(row["FK_Page"]);

            HelpLinkUrl = string.Format("{0}", row["ExternalLink"]);
            HelpLinkIconCss = string.Format("{0}", row["ExternalLinkIconClass"]);
            CreateAuthToken = row.FieldI<bool>("CreateAuthToken");
        }

        /// <summary>
        /// hole Vorlagerpfad
        /// </summary>
        /// <returns>Navigation.NavPath i.e. redact_antrag_liste.aspx</returns>
        public PathLocation Previous()
        {
            return previous;
        }

        /// <summary>
        /// hole Nachfolgerpfad
        /// </summary>
        /// <param name="index">Index i.e. 1, 2 0..n </param>
        /// <returns>Navigation.NavPath i.e. redact_antrag_show.aspx</returns>
        public PathLocation Next(int index)
        {
            return next[index];
        }

        /// <summary>
        /// hole Nachfolgerpfad
        /// </summary>
        /// <returns>Navigation.NavPath i.e. redact_antrag_show.aspx</returns>
        public PathLocation[] ToArray()
        {
            return next.ToArray();
        }

        /// <summary>
        /// hole aktuellen Pfad
        /// </summary>
        /// <returns>Navigation.NavPath i.e. redact_antrag_show.aspx</returns>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(PageName))
                return PageName;

            return base.ToString();
        }

        /// <summary>
        /// UI - IsMenu
        /// </summary>
        public bool IsMenu
        {
            get; private set;
        }

        /// <summary>
        /// UI - ShowParentMenu
        /// </summary>
        public bool ShowParentMenu
        {
            get; private set;
        }

        /// <summary>
        /// UI - IsPopup
        /// </summary>
        public bool IsPopup
        {
            get; private set;
        }

        /// <summary>
        /// UI - IsAssistant
        /// </summary>
        public bool IsAssistant
        {
            get; private set;
        }

        /// <summary>
        /// UI - NoLayout
        /// </summary>
        public int NoLayout
        {
            get; private set;
        }

        /// <summary>
        /// UI - existHelp
        /// </summary>
        public bool ExistHelp
        {
            get; private set;
        }
        public int ExistHelpDocument
        {
            get; private set;
        }

        public Guid HelpDocumentObject
        {
            get; private set;
        }

        /// <summary>
        /// UI
        /// </summary>
        public bool Restricted
        {
            get; private set;
        }

        /// <summary>
        /// UI - PageName aus der NavigationsTabelle
        /// </summary>
        public string PageName
        {
            get; private set;
        }

        /// <summary>
        /// UI - customMenuName
        /// </summary>
        public string CustomMenuName
        {
            get; set;
        }


        /// <summary>
        /// UI
        /// </summary>
        public string HelpLinkUrl { get; set; }
        public bool CreateAuthToken { get; set; }
        public string HelpLinkIconCss { get; set; }

        /// <summary>
        /// UI - MenuName
        /// </summary>
        public string MenuName { get { return string.IsNullOrEmpty(CustomMenuName) ? _MenuName : this.CustomMenuName; } }
        /// <summary>
        /// UI - Infotext
        /// </summary>
        public string Infotext { get; private set; }
        /// <summary>
        /// UI - MenuNameLocOriginal
        /// </summary>        
        public string MenuNameLocOriginal { get; private set; }
        /// <summary>
        /// UI - Visible
        /// </summary>
        public bool Visible { get; private set; }
        /// <summary>
        /// UI - Enabled
        /// </summary>
        public bool Enabled { get; private set; }
        /// <summary>
        /// UI - SysGroupe
        /// </summary>
        public bool CheckSysGruppe { get; private set; }
        /// <summary>
        /// UI - Checkgruppe
        /// </summary>   
        public bool CheckGruppe { get; private set; }
        /// <summary>
        /// UI - CountGruppe
        /// </summary>
        public int CountGruppe { get; private set; }
        /// <summary>
        /// UI - PageKey
        /// </summary>
        public string PageKey { get; private set; }

        /// <summary>
        ///  UI - Nutriweb: ein Eintrag, ob der Navigationspunkt im NutriwebProjekt ebenfalls vorhanden sein soll
        /// </summary>
        public bool Nutriweb { get; private set; }

        /// <summary>
        /// UI - FaktorReihung
        /// </summary>
        public int? FaktorReihung { get; private set; }

        /// <summary>
        /// UI - CheckHasData
        /// </summary>
        public bool CheckHasData { get; private set; }

        /// <summary>
        /// UI - HasFeedbackData
        /// </summary>
        public bool HasCustomFieldFeedbackForm { get; private set; }

        /// <summary>
        /// Prüfung ob PageKey nicht null ist und übereinstimmt
        /// </summary>
        /// <param name="key">PageKey into DB</param>
        /// <returns>true or false</returns>
        public bool HasPageKey(string key)
        {
            // key is placed into the pattern without escaping, so regex metacharacters in it
            // change the match. \b allows a match as a whole word inside a list such as "a,b".
            return PageKey != null && Regex.IsMatch(PageKey, @"\b" + key + @"\b", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// FK_Filemanagerform
        /// </summary>
        public int FileManagerFormKey { get; private set; }

        public Guid FK_Page { get; private set; }

        /// <summary>
        /// Neueintrag zu PageZuContext Struktur, bei einer Umleitung wird keine Seite aufgerufen, sondern das über FK_PageZuContextRedirect angegebene PageZuContext
        /// </summary>
        public Guid KeyRedirect { get; private set; }
        // In the hierarchy, how deep is the current element, if depth is 0 it's root, 1 first level, ...

        public int Depth
        {
            get
            {
                // Counts the parent links: a top-level entry has Depth 1, because it hangs under
                // the root container.
                PathLocation _current = Previous();
                int i = 0;
                while (_current != null)
                {
                    i++;
                    _current = _current.Previous();
                }
                return i;
            }
        }

        /// <summary>
        /// How many nodes available under the current element
        /// </summary>
        public int Count
        {
            get { return next.Count; }
        }

        /// <summary>
        /// ID of the path (primary key from the DB)
        /// PK_PageZuContext
        /// </summary>
        public Guid Key
        {
            get; private set;
        }

        public PageRequest Request
        {
            get { return request; }
            set { request = value; }
        }

        /// <summary>
        /// Compare the key of another request against the key of this path. If the key match the current page
        /// corresponds with the requested page.
        /// </summary>
        /// <returns>boolean</returns>
        public bool IsEqual(PageRequest requ)
        {
            // Compares by Guid when the request carries a path key, otherwise by page name,
            // ignoring case.
            return (requ.ByPathKey) ? Key.Equals(requ.PathKey) : string.Compare(this.PageName, requ.PageName, true) == 0;
        }

        // Check if the current element contains the requested element in the tree
        public PathLocation Contains(PageRequest request)
        {
            // Looks at direct children only.
            return next.FirstOrDefault(t => t.Key.Equals(request.PathKey));
        }

        public void CleanUp(bool includeOwn)
        {
            CleanUp(this, includeOwn);
        }

        /// <summary>
        /// Descendants are always cleared; includeOwn only decides whether this node's own request
        /// is cleared.
        /// </summary>
        private void CleanUp(PathLocation location, bool includeOwn)
        {
            if (location.Request != null && includeOwn)
            {
                location.Request.Dispose();
                location.Request = null;
            }

            foreach (PathLocation path in location)
            {
                CleanUp(path, true);
            }
        }

        /// <summary>
        /// Add a Node as child to the current element
        /// </summary>
        public void AddNext(PathLocation location)
        {
            next.Add(location);
        }

        /// <summary>
        /// Checks if one of the child elements is of type IsMenu
        /// </summary>
        public bool HasSubmenu
        {
            get
            {
                for (int i = 0; i < next.Count; i++)
                {
                    if (next[i].IsMenu && next[i].Visible)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// return navigation path by location
        /// </summary>
        public NavPath Path
        {
            get
            {
                PathLocation _current = this;
                while (_current.Previous() != null)
                {
                    _current = _current.Previous();
                }

                // The topmost ancestor is the root container built as a NavPath, so Navigator is
                // null there; only top-level nodes have it set.
                return (NavPath)_current;
            }
        }

        /// <summary>
        ///  returns the data row of the current element
        /// </summary>
        public DataRow GetRow()
        {
            return Row;
        }

        /// <summary>
        /// Yields all descendants in pre-order except the whole subtree of skip, which is compared
        /// by reference.
        /// </summary>
        public IEnumerable<PathLocation> nextInTree(PathLocation skip = null)
        {
            foreach (var n in next)
            {
                if ((object)n != (object)skip)
                {
                    yield return n;
                    foreach (PathLocation loc in nextInTreeRec(n))
                    {
                        yield return loc;
                    }
                }
            }
        }

        private IEnumerable<PathLocation> nextInTreeRec(PathLocation loc)
        {
            for (int i = 0; i < loc.next.Count; i++)
            {
                yield return loc.next[i];

                foreach (PathLocation x in nextInTreeRec(loc.next[i]))
                {
                    yield return x;
                }
            }
        }

        IEnumerator<PathLocation> IEnumerable<PathLocation>.GetEnumerator()
        {
            for (int i = 0; i < next.Count; i++)
            {
                yield return next[i];
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            for (int i = 0; i < next.Count; i++)
            {
                yield return next[i];
            }
        }
    }
}
