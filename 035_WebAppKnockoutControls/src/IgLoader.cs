/*
 * Holds script, stylesheet and theme settings plus lists of resource and control snippets, and
 * renders the control snippets as one document-ready handler. renderLoader reads only the Controls
 * list; the other members are settings exposed to callers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI;

namespace WebApp.KnockoutControls
{
    /// <summary>
    /// Loader Class for Infragistics Controls, every control use this class to setup JS and CSS files, resources and so on.
    /// </summary>
    public class IgLoader
    {

        private string _scriptPath = "Scripts/plugins/Infragistics/";
        public string ScriptPath
        {
            get { return _scriptPath; }
            set { _scriptPath = value; }
        }

        private string _cssPath = "css/";
        public string CssPath
        {
            get { return _cssPath; }
            set { _cssPath = value; }
        }


        private readonly List<string> _lressources = new List<string>();

        public List<string> Resources
        {
            get { return _lressources; }
        }

        private readonly List<string> _lcontrols = new List<string>();

        public List<string> Controls { get { return _lcontrols; } }

        public string Locale { get; set; }

        public string Regional { get; set; }


        /// <summary>
        /// The default is an object-literal property fragment ending in a comma, not a bare theme
        /// name.
        /// </summary>
        private string _theme = "theme: 'infragistics',";
        public string Theme
        {
            get { return _theme; }
            set { _theme = value; }
        }


        public void renderLoader(StringBuilder sbOut, Page Page)
        {
#pragma warning disable 219
            
            string loader = @"function(){%%REPLACE%%}";
#pragma warning restore 219

#pragma warning disable 219
            // Joins the snippets in insertion order with no separator, so each snippet must end
            // its own statement; for example ["a();", "b();"] yields
            // $j(document).ready(function(){a();b();});
            string controls = _lcontrols.Aggregate(string.Empty, (current, s) => current + s);
#pragma warning restore 219
            loader = loader.Replace("%%REPLACE%%", controls);
            sbOut.Append("$j(document).ready(" + loader + ");");
        }
    }
}
