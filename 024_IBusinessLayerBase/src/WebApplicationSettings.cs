/*
 * Holds process-wide web settings as static properties, plus a per-session WebProjectInfo.
 * SetWebProjectInfo turns blank inputs into null or fallbacks, builds the info, and can make it
 * the shared Default; it then stores the info through the CurrentWebProject setter. The getter
 * reads it back from the ASP.NET session, then from HttpContext.Items, and otherwise uses Default;
 * the shortcut properties read every field through that getter. Outside a web app, Default alone
 * serves as the current project. A lock-guarded static dictionary keyed by session ID mimics
 * session storage and keeps its entries until RemoveSessionWrapper is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using IDataAccessLayerBase;

namespace IBusinessLayerBase {
	/// <summary>
	/// Tracks settings for a web application.
	/// </summary>
	public static class WebApplicationSettings {

		/// <summary>
		/// Information about the web project for this session.
		/// </summary>
		public class WebProjectInfo {

			/// <summary>
			/// Key of the WebProjectInfo in the session/context.
			/// </summary>
			public const string _WebProjectInfo = "___WebProjectInfo";

			#region Parameter

			#region Dynamische Parameter

			/// <summary>
			/// Default WebProjectInfo
			/// </summary>
			public static WebProjectInfo Default = new WebProjectInfo();

			/// <summary>
			/// Internal setters make these read-only outside this assembly; SetWebProjectInfo fills
			/// them in its object initializer after the constructor runs.
			/// </summary>
			public string Product { get; internal set; }
			public string CustomerLogo { get; internal set; }
			public int CustomerLogoWidth { get; internal set; }
			public string CustomerStylesheet { get; internal set; }
			public string CustomerScript { get; internal set; }
			public string Projekt { get; internal set; }
			public string ProjectStyle { get; internal set; }
			public string ProjectLink { get; internal set; }
			public string ProjectLogo { get; internal set; }
			public int ProjektLogoWidth { get; internal set; }
			public int ProjektLogoHeight { get; internal set; }
			public bool SprachenDefinieren { get; internal set; }
			public bool SprachenGruppieren { get; internal set; }
			public string Sprachen { get; internal set; }

			#endregion

			#region Statische Parameter

			/// <summary>
			/// Readonly, so only a constructor assigns them; changing one means building and
			/// storing a new WebProjectInfo.
			/// </summary>
			public readonly string DataBase;
			public readonly string WebProject;
			public readonly int FK_WebProject;
			public readonly string[] FK_Provider;

			#endregion

			#endregion

			#region Konstruktor

            /// <summary>
            /// Backs the initial Default: every reference field is null and FK_WebProject is -1.
            /// This differs from the 0 that SetWebProjectInfo passes when fk_WebProject is omitted.
            /// </summary>
            private WebProjectInfo() : this(null, null, -1, null)
			{
			}

			internal WebProjectInfo(string dataBase, string webProject, int fk_WebProject, string[] fk_provider)
			{
				DataBase = dataBase;
				FK_WebProject = fk_WebProject;
				WebProject = webProject;
				FK_Provider = fk_provider;
			}

			#endregion
		}
		
		/// <summary>
		/// Immutable banner description; the constructor fixes every field.
		/// </summary>
		public class BannerInfo {
			// width and height are in pixel.
			public readonly int Width;
			public readonly int Height;
			public readonly string ImageB64;
			public readonly string LinkTo;    // If set, it is used as link target for banner
			public readonly string FileType;
			/// <summary>
			/// Shared placeholder with no image, zero width and height, and no link or file type.
			/// </summary>
			public static readonly BannerInfo Empty = new BannerInfo(null, 0, 0, null, null);
	        public BannerInfo(string imageB64, int width, int height, string linkTo, string fileType)
	        {
	            Width = width;
	            Height = height;
	            ImageB64 = imageB64;
	            LinkTo = linkTo;
	            FileType = fileType;
	        }
		}

        /// <summary>
        /// Keys are stored under the enum name, so SessionValueKey.Ticket and the string "Ticket"
        /// address the same entry in the session wrapper.
        /// </summary>
        public enum SessionValueKey
        {
            Ticket,
            DbConnection,
            SessionNameOngoingImports
        }

        public static readonly string LoginPage = "~/Login.aspx";


        /// <summary>
        /// Outer key is the session ID, inner key the value name. The dictionary is static and
        /// shared by all threads, so every read and write below locks on this instance.
        /// </summary>
        private static readonly Dictionary<string,Dictionary<string, object>> sessionWrapper = new Dictionary<string, Dictionary<string, object>>();

	    public static bool FriendlyUrls { get; set; }
		public static string VersionInfo { get; set; }
		public static string VersionInfoQs { get; set; }
		public static string HtmlMetaLanguage { get; set; }
		public static bool UseOldLogin { get; set; }
		public static bool ProjectChooser { get; set; }
		public static bool IsDevEnvironment { get; set; }
		public static string ServiceDbName { get; set; }
		public static bool DisableBrowserWhiteList { get; set; }
		public static int TicketTimeout { get; set; }
		public static bool ShowCookieInfo { get; set; }
		public static string ShowCookieInfoURL { get; set; }
		/// <summary>
		/// The only property here with an initializer; the rest start at null, false or 0.
		/// </summary>
		public static bool ShowDebugAssertMessages { get; set; } = true;
		public static string CustomerProjectFolder { get; set; }
		public static string DefaultPagePrefix { get; set; }
		public static string BaseProjectFolder { get; set; }
		public static System.Web.Hosting.VirtualPathProvider AssemblyResourceProv { get; set; }

		#region CurrentWebProjectInfo Shortcut

		/// <summary>
		/// Each shortcut re-runs the CurrentWebProject lookup, so it reflects the session's project
		/// when one is stored and Default otherwise.
		/// </summary>
		public static string DataBase { get { return CurrentWebProject.DataBase; } }
		public static int FK_WebProject { get { return CurrentWebProject.FK_WebProject; } }
		public static string WebProject { get { return CurrentWebProject.WebProject; } }
		public static string[] FK_Provider { get { return CurrentWebProject.FK_Provider; } }

		public static string Product { get { return CurrentWebProject.Product; } }
		public static string CustomerLogo { get { return CurrentWebProject.CustomerLogo; } }
		public static int CustomerLogoWidth { get { return CurrentWebProject.CustomerLogoWidth; } }
		public static string CustomerStylesheet { get { return CurrentWebProject.CustomerStylesheet; } }
		public static string CustomerScript { get { return CurrentWebProject.CustomerScript; } }
		public static string Projekt { get { return CurrentWebProject.Projekt; } }
		public static string ProjectStyle { get { return CurrentWebProject.ProjectStyle; } }
		public static string ProjectLink { get { return CurrentWebProject.ProjectLink; } }
		public static string ProjectLogo { get { return CurrentWebProject.ProjectLogo; } }
		public static int ProjektLogoWidth { get { return CurrentWebProject.ProjektLogoWidth; } }
		public static int ProjektLogoHeight { get { return CurrentWebProject.ProjektLogoHeight; } }
		public static bool SprachenDefinieren { get { return CurrentWebProject.SprachenDefinieren; } }
		public static bool SprachenGruppieren { get { return CurrentWebProject.SprachenGruppieren; } }
		public static string Sprachen { get { return CurrentWebProject.Sprachen; } }

		#endregion

		/// <summary>
		/// Sets the WebProjectInfo for this session/context.
		/// These parameters are not used to connect to the database, because they are overridden by the provider. See ProviderManager.UsingSpecificProvider 
		/// </summary>
		public static WebProjectInfo SetWebProjectInfo(string webProject, string product, string customerLogo, int customerLogoWidth, string customerStylesheet, string customerScript, string project, string projectStyle, string projectLink, string projectLogo, int projectLogoWidth, int projectLogoHeight, bool sprachenDefinieren, bool sprachenGruppieren, string sprachen, bool setAsDefault, string dataBase = null, int fk_WebProject = 0, string[] fk_Provider = null)
		{
			#region Trim off empty spaces

			// Blank or whitespace-only text becomes null, so later code sees a single empty state;
			// webProject itself is passed through unchanged.
			if (string.IsNullOrWhiteSpace(product))
				product = null;
			if (string.IsNullOrWhiteSpace(customerLogo))
				customerLogo = null;
			if (string.IsNullOrWhiteSpace(customerStylesheet))
				customerStylesheet = null;
			if (string.IsNullOrWhiteSpace(customerScript))
				customerScript = null;
			if (string.IsNullOrWhiteSpace(project))
				project = null;
			if (string.IsNullOrWhiteSpace(projectStyle))
				projectStyle = null;
			// Unlike the other fields, a blank link gets a fixed vendor address instead of null.
			if (string.IsNullOrWhiteSpace(projectLink))
				projectLink = "http://www.vendor.example/";
			if (string.IsNullOrWhiteSpace(projectLogo))
				projectLogo = null;

			if (string.IsNullOrWhiteSpace(dataBase))
				dataBase = null;
			// A blank language list falls back to three culture codes joined by '|'.
			if (string.IsNullOrWhiteSpace(sprachen))
				sprachen = "DE-DE|EN-GB|FR-FR";

			#endregion

			// Projekt takes webProject when project was blank: project "  " turns null above, so
			// Projekt becomes the webProject argument.
			var info = new WebProjectInfo(dataBase, webProject, fk_WebProject, fk_Provider)
			{
				Product = product,
				CustomerLogo = customerLogo,
				CustomerLogoWidth = customerLogoWidth,

				CustomerStylesheet = customerStylesheet,
				CustomerScript = customerScript,
				Projekt = project ?? webProject,
				ProjectStyle = projectStyle,
				ProjectLink = projectLink,
				ProjectLogo = projectLogo,
				ProjektLogoWidth = projectLogoWidth,
				ProjektLogoHeight = projectLogoHeight,
				SprachenDefinieren = sprachenDefinieren,
				SprachenGruppieren = sprachenGruppieren,
				Sprachen = sprachen
			};

			// Replacing the static Default affects every later caller in any session that finds no
			// session or context entry.
			if (setAsDefault)
				WebProjectInfo.Default = info;
			// In a web app this writes the session and HttpContext.Items. Elsewhere the setter
			// overwrites Default, so outside the web the new info becomes the default even when
			// setAsDefault is false.
			CurrentWebProject = info;

			return info;
		}

		/// <summary>
		/// The WebProject settings.
		/// </summary>
		public static WebProjectInfo CurrentWebProject
		{
			get
			{
				// Lookup order is session entry, then HttpContext.Items, then Default; without an
				// HttpContext the result is Default.
				WebProjectInfo currentWebProject = null;

				// if called from windows app (in case of install) Ticket is not used.
				if (ApplicationSettings.IsWebApp)
				{
					HttpContext c = HttpContext.Current;
					if (c != null)
					{
						HttpSessionState s = c.Session;
						if (s != null)
						{
							// The as cast yields null for a missing or differently typed entry,
							// which sends the lookup on to Items.
							currentWebProject = s[WebProjectInfo._WebProjectInfo] as WebProjectInfo;
						}

						if (currentWebProject == null)
						{
							IDictionary d = c.Items;
							if (d.Contains(WebProjectInfo._WebProjectInfo))
							{
								currentWebProject = d[WebProjectInfo._WebProjectInfo] as WebProjectInfo;
								// An info found only in Items is copied into the session, so later
								// lookups in the same session find it there.
								if (currentWebProject != null
										&& s != null)
								{
									// store in session if not already dne
									s[WebProjectInfo._WebProjectInfo] = currentWebProject;
								}
							}
						}
					}
				}
				else
				{
					currentWebProject = WebProjectInfo.Default;
				}

				// Falls back to Default, so callers get the static default project instead of null
				// when nothing is stored.
				return currentWebProject ?? WebProjectInfo.Default;
			}
			// Writes Items as well as the session, so the value is visible in this request even
			// when Session is null.
			private set
			{
				// if called from windows app (in case of install) Ticket is not used.
				if (ApplicationSettings.IsWebApp)
				{
					HttpContext c = System.Web.HttpContext.Current;
					if (c != null)
					{
						HttpSessionState s = c.Session;
						if (s != null)
						{
							s[WebProjectInfo._WebProjectInfo] = value;
						}
						c.Items[WebProjectInfo._WebProjectInfo] = value;
					}
				}
				else
				{
					WebProjectInfo.Default = value;
				}
			}
		}

		public static BannerInfo Banner { get; set; }

		/// <summary>
		/// Simulate session objects for Windows app.
		/// </summary>

		public static void SetSessionKeyValue(string sessionId, SessionValueKey key, object value)
		{
            var sessionKeyName = key.ToString();
            SetSessionKeyValue(sessionId, sessionKeyName, value);
        }

        public static void SetSessionKeyValue(string sessionId, string keyName, object value)
        {
            // Creates the inner dictionary on the first write for a session ID, then adds or
            // overwrites the value; a null session ID or key name makes the Dictionary throw.
            lock (sessionWrapper)
            {
                if (!sessionWrapper.ContainsKey(sessionId))
                {
                    sessionWrapper[sessionId] = new Dictionary<string, object>();
                }
                sessionWrapper[sessionId][keyName] = value;
            }
        }

		// simulate original-like session behaviour

		/// <summary>
		/// Simulate session objects for Windows app.
		/// </summary>
        public static T GetSessionKeyValue<T>(string sessionId, SessionValueKey key)
        {
            return GetSessionKeyValue<T>(sessionId, key.ToString());
        }

        public static T GetSessionKeyValue<T>(string sessionId, string keyName)
        {
            // Returns default(T) when the session ID is unknown, the name is missing, or the
            // stored value is null or DBNull.
            lock (sessionWrapper)
            {
                if (!sessionWrapper.ContainsKey(sessionId))
                {
                    return default(T);
                }

                var values = sessionWrapper[sessionId];
                if (values == null || !values.ContainsKey(keyName))
                {
                    return default(T);
                }


                var row = values[keyName];
                if (row == null || row == DBNull.Value)
                {
                    return default(T);
                }

                // Map guids that return as strings
                if (typeof(T) == typeof(Guid))
                {
                    // When T is Guid, a stored Guid is returned directly. Any other value that
                    // CompareEx.IsGuid accepts is parsed from its ToString() text, and every other
                    // value yields Guid.Empty.
                    if (row is Guid)
                    {
                        return (T)row;
                    }

                    if (Midetec.Core.CompareEx.IsGuid(row))
                    {
                        return (T)(object)new Guid(row.ToString());
                    }

                    return default(T);
                }


                // Plain cast: for value types the stored type must match T, so a stored int read
                // as long throws InvalidCastException.
                return (T)row;
            }
        }

        /// <summary>
        /// Drops all values for the session ID and ignores unknown IDs. Nothing else removes
        /// entries, so they stay in the static dictionary until this runs.
        /// </summary>
        public static void RemoveSessionWrapper(string sessionId)
        {
            lock (sessionWrapper)
            {
                if (sessionWrapper.ContainsKey(sessionId))
                {
                    sessionWrapper.Remove(sessionId);
                }
            }
        }

        /// <summary>
        /// Null until assigned.
        /// </summary>
        public static IHubStorageManager HubStorageManager { get; set; }
	}


}
