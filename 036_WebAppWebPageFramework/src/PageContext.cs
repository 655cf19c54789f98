/*
 * Bundles per-request parameter state for a page, and ContextCreator builds that state the first
 * time a PageRequest needs it. The new context wraps the navigation row of the request's location
 * and shares the navigator's global parameters. Its context parameters are merged from every
 * ancestor location that currently holds a request. Its init parameters come from the direct
 * parent's request parameters, and its merged context parameters are then pushed to the contexts
 * of the parent's other children.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;

namespace WebApp.WebPageFramework
{
    /// <summary>
    /// Definition des Page-Contexts
    /// </summary>
    [Serializable()]
    public class PageContext : DataRowWrapper, IDisposable
    {
        private DataSet pageData;
        private ParameterCollection contextParameter = new ParameterCollection();
        private ParameterCollection requestParameter = new ParameterCollection();
        private ParameterCollection localParameter = new ParameterCollection();
        private ParameterCollection initParameter = new ParameterCollection();
        /// <summary>
        /// Not created here: ContextCreator assigns the navigator's shared collection, so several
        /// contexts can hold the same instance.
        /// </summary>
        private ParameterCollection globalParameter;

        /// <summary>
        /// Instanziere der Parameter aus der Datentabelle
        /// </summary>
        /// <param name="dr">Zeile der Navigationstabelle</param>
        public PageContext(DataRow dr)
            : base(dr)
        {
        }

        /// <summary>
        /// Datentabelle
        /// </summary>
        public DataSet PageData
        {
            get
            {
                return pageData;
            }
        }

        /// <summary>
        /// instanziere atomare Kontextparameterstruktur
        /// </summary>
        public ParameterCollection ContextParameter
        {
            get
            {
                return contextParameter;
            }
        }

        /// <summary>
        /// erstelle Struktur für Requestparameter
        /// </summary>
        public ParameterCollection RequestParameter
        {
            get
            {
                return requestParameter;
            }
        }

        /// <summary>
        /// erstelle Struktur für lokale Parameter
        /// </summary>
        public ParameterCollection LocalParameter
        {
            get
            {
                return localParameter;
            }
        }

        /// <summary>
        /// erstelle Struktur für globale Parameter
        /// </summary>
        public ParameterCollection GlobalParameter
        {
            get
            {
                return globalParameter;
            }
            set
            {
                globalParameter = value;
            }
        }

        /// <summary>
        /// erstelle Struktur für allgemeine Parameter
        /// </summary>
        public ParameterCollection InitParameter
        {
            get
            {
                return initParameter;
            }
        }

        /// <summary>
        /// Only the four owned collections are disposed; GlobalParameter is left alone because
        /// other contexts share it. ParameterCollection.Dispose nulls its hashtable, so any later
        /// Set or Get on these collections throws.
        /// </summary>
        public void Dispose()
        {
            if (pageData != null)
            {
                pageData.Dispose();
                pageData = null;
            }

            this.ContextParameter.Dispose();
            this.RequestParameter.Dispose();
            this.LocalParameter.Dispose();
            this.InitParameter.Dispose();
        }
    }

    /// <summary>
    /// Klasse erstellen der Seiten-Parameter
    /// </summary>
    public class ContextCreator
    {
        /// <summary>
        /// Methode Create
        /// </summary>
        /// <param name="request">Request</param>
        /// <returns>Klasse PageContext</returns>
        public PageContext Create(PageRequest request)
        {
            // A request keeps its first context, so calling Create again returns the same instance
            // and picks up no later changes from ancestors.
            if (request.Context != null)
            {
                return request.Context;
            }

            PathLocation location = request.Location;
            PageContext context = new PageContext(location.GetRow());
            // Path climbs to the top-level NavPath, whose Navigator is set when the tree is built,
            // so every context from one tree shares one global collection.
            context.GlobalParameter = location.Path.Navigator.GlobalParameter;

            if (location.Previous() != null)
            {
                PathLocation temp = location;
                // Ancestors are copied nearest first and CopyTo overwrites, so the farthest
                // ancestor wins a duplicate key. For example, parent X=1 and grandparent X=2 give
                // X=2.
                while (temp.Previous() != null)
                {
                    temp = temp.Previous();

                    if (temp.Request != null)
                    {
                        temp.Request.Context.ContextParameter.CopyTo(context.ContextParameter);
                    }
                }

                // Init parameters come only from the direct parent, not from higher ancestors.
                if (location.Previous().Request != null)
                {
                    //Load init params
                    foreach (System.Collections.DictionaryEntry entry in location.Previous().Request.Context.RequestParameter)
                    {
                        context.InitParameter.Set(entry.Key.ToString(), entry.Value);
                    }

                    // Enumerating a PathLocation yields its children, so this visits the siblings
                    // of location and skips it by Key. Each sibling with a context receives the
                    // merged context parameters, overwriting keys it already has.
                    foreach (PathLocation child in location.Previous())
                    {
                        if (!child.Key.Equals(location.Key))
                        {
                            if (child.Request != null && child.Request.Context != null)
                            {
                                context.ContextParameter.CopyTo(child.Request.Context.ContextParameter);
                            }
                        }
                    }
                }
            }

            // Storing the context on the request is what makes the early return above work on
            // later calls.
            request.Context = context;

            return context;
        }
    }
}
