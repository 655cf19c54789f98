/*
 * Collects scripts, script URLs and style URLs registered during a request in the current Page's
 * Items dictionary, each kind under its own key constant, and hands them back for rendering.
 * Register methods append to a list created on first use, and getters return de-duplicated
 * results. When the current handler is not a Page, registrations are dropped and getters return
 * empty results, except getResteredScripts, which returns null.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Globalization;
using System.Threading;

namespace WebApp.WebPageFramework
{
    /// <summary>
    /// Handles registered scripts to be inserted on a page
    /// </summary>
    public class PageScriptStorage
    {

        #region Session Keys

        public const string SessionRessourceDataScript = "___SessionRessourceDataScript___";
        public const string SessionRegisteredFormScripts = "___SessionRegisteredFormScripts___";
        public const string SessionRegisteredDataStyles = "___SessionRegisteredDataStyles___";
        public const string SessionRegisteredFormStyles = "___SessionRegisteredFormStyles___";
        public const string SessionClientStartupScript = "___SessionClientStartupScript___";

        #endregion



        #region Scripts

        /// <summary>
        /// Registers a script to be inserted in the page
        /// </summary>
        public static void registerRessourceDataScript(string script, params object[] args)
        {
            initScriptStore(script, SessionRessourceDataScript, args);
        }
        /// <summary>
        /// Registers a script to be inserted in the page
        /// </summary>
        public static void registerScript(string script, params object[] args)
        {
            initScriptStore(script, SessionClientStartupScript, args);
        }

        static void initScriptStore(string script, string key, params object[] args)
        {
            // Formatting only when arguments are given and a brace is present keeps scripts with
            // literal braces and no arguments away from string.Format, which would reject them.
            // Example: registerScript("init({0})", 5) stores "init(5);".
            if (args != null && args.Length > 0 && script.IndexOf("{", StringComparison.Ordinal) > -1)
            {
                script = string.Format(script, args);
            }

            // The trailing semicolon makes each stored script a terminated statement.
            if (!script.Trim().EndsWith(";"))
                script += ";";
            if (!script.Trim().EndsWith(";"))
                script += ";";

            Page page = HttpContext.Current.Handler as Page;
            if (page == null)
                return;

            List<string> scripts = page.Items[key] as List<string>;
            if (scripts == null)
                page.Items[key] = scripts = new List<string>();

            scripts.Add(script);
        }

        /// <summary>
        /// Gets callee specified registered scripts storage from the current page's items
        /// </summary>
        /// <param name="key">Scrip container state name</param>
        public static System.Collections.Generic.List<string> getResteredScripts(string key = SessionClientStartupScript)
        {
            System.Web.UI.Page page = HttpContext.Current.Handler as System.Web.UI.Page;
            if (page == null)
                return null;

            var regScripts = page.Items[key] as List<string> ?? new List<string>();
            // Startup scripts are sorted in place with the default string comparer, so their order
            // is alphabetical, not registration order.
            if (key == SessionClientStartupScript)
                regScripts.Sort();
            else
            {
                // For the other keys, two lines are appended. The first holds today's date as
                // year|month|day with invariant digits and no zero padding, plus the current
                // thread culture name. The second holds a fixed date formatted with the current
                // short date pattern. Both go into the stored list when one exists.
                var d = System.DateTime.Today;
                string dstr = String.Format("'{0}|{1}|{2}'", d.Year.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                            d.Month.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                            d.Day.ToString(System.Globalization.CultureInfo.InvariantCulture));
                regScripts.Add(string.Format("DT.compD={0};DT.uCult='{1}';", dstr, Thread.CurrentThread.CurrentCulture));
                regScripts.Add(string.Format("DT.curCult='{0}';", new DateTime(1975, 10, 18).ToString("d")));
            }
            // Distinct drops the repeats that re-registration or repeated calls add, and ToList
            // returns a new list, so callers cannot change the stored one through it.
            return regScripts.Distinct().ToList();
        }

        #endregion

        #region Form Scripts

        public static void registerFormScripts(string url)
        {
            registerFormScripts(new string[] { url });
        }

        public static void registerFormScripts(IEnumerable<string> url)
        {
            registerRessourceUrls(url, SessionRegisteredFormScripts);
        }

        public static System.Collections.Generic.IEnumerable<string> getFormScripts()
        {
            return getFormRessourceUrls(SessionRegisteredFormScripts);
        }

        #endregion

        #region Styles
        public static void registerFormStyles(string url)
        {
            registerFormStyles(new string[] { url });
        }

        public static void registerFormStyles(IEnumerable<string> url)
        {
            registerRessourceUrls(url, SessionRegisteredFormStyles);
        }

        public static void registerRessourceStyles(params string[] url)
        {
            registerRessourceUrls(url, SessionRegisteredDataStyles);
        }

        public static IEnumerable<string> getFormStyles()
        {
            return getFormRessourceUrls(SessionRegisteredFormStyles);
        }

        public static IEnumerable<string> getRessourceStyles()
        {
            return getFormRessourceUrls(SessionRegisteredDataStyles);
        }

        static void registerRessourceUrls(IEnumerable<string> url, string sessionKey)
        {
            // A null sequence is ignored; duplicate URLs are stored as given and only removed when
            // read.
            if (url == null)
                return;
            var page = HttpContext.Current.Handler as System.Web.UI.Page;
            if (page == null)
                return;

            List<string> styles = page.Items[sessionKey] as List<string>;
            if (styles == null)
                page.Items[sessionKey] = styles = new List<string>();

            styles.AddRange(url);
        }

        static IEnumerable<string> getFormRessourceUrls(string key)
        {
            var page = HttpContext.Current.Handler as Page;
            if (page == null)
                return new List<string>();

            // Distinct is deferred, so the stored list is read when the result is enumerated, not
            // when this method returns.
            return (page.Items[key] as List<string> ?? new List<string>()).Distinct();
        }
        #endregion

        #region Utils
        public static string BuildTypeScriptPathFromFullPageName(string fullPageName)
        {
            string path = fullPageName.Replace(".", "/");
            // The fixed prefix is matched case-insensitively and stripped, leaving a leading
            // slash. Example: "A.B.Page" becomes "~A/B/Page.js", while a name made of the prefix
            // followed by ".Pages.X" becomes "~/Pages/X.js".
            if (path.ToLower().StartsWith("ecertweb"))
                path = path.Substring("ecertweb".Length);
            path = "~" + path;

            path = BuildTypeScriptPath(path);

            return path;
        }

        public static string BuildTypeScriptPath(string filePath)
        {
            // Stripping one trailing ".js" before appending it means "a.js" and "a" both yield
            // "a.js".
            if (filePath.EndsWith(".js"))
                filePath = filePath.Substring(0, filePath.Length - 3);
            return String.Format("{0}.js", filePath);
        }

        #endregion
    }
}
