using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Web;
using System.Web.UI;
using BusinessLayerBase;
using IBusinessLayerBase;
using IBusinessLayerBase.Authentication;
using Midetec.eCLib.GridEinstellungenWeb;
using Newtonsoft.Json;
using ValnoVio.eCInterfaces.Validation;
using WebApp.ControlModel;
using WebApp.ControlModel.EventArgs;
using WebApp.ControlModel.Interfaces;
using WebApp.Interfaces;
using WebApp.Interfaces.LookUpParam;
using WebApp.Interfaces.Toolbar;
using WebApp.Interfaces.WebExtentions;
using WebApp.KnockoutControls;
using WebApp.KnockoutControls.KnockoutSerializer;
using WebApp.KnockoutControls.Protokoll;

namespace WebApp.WebPageFramework.BaseObjects
{
	/// <summary>
	/// Base page of the Knockout controls: builds the model tree of its controls, writes the initial
	/// model JSON and the registered scripts, reads an AJAX request and dispatches it, and hands out
	/// the ticket and the localisation store; resolves the request in the navigation and keeps the
	/// user's settings. URLs, forwarding and history belong to the application and are left to the
	/// page deriving from it.
	/// </summary>
	public abstract class KoBasePage : Page, IVController_All, ILocObjectStoreProviderInternal
	{
		/// <summary>
		/// Root of the model tree; its direct children are the top-level Ko controls of the page.
		/// </summary>
		public ModelContainer Model { get; private set; }

		/// <summary>
		/// The posted AJAX request, null on other requests (read by NigGrid through the master page).
		/// </summary>
		public AjaxRequest AjaxRequest { get; private set; }

		public ITicket Ticket { get; set; }
		public bool IsPageInitRequest { get; set; }
		public bool Restricted { get; set; }
		public int NoLayout { get; set; }
		public bool NoStyle { get; set; }
		public bool IsEditMode { get; set; }
		public bool IsTestMode { get; set; }
		public WebFrameworkType FrameworkType { get; set; }

		public string FormID
		{
			get { return Form == null ? null : Form.ClientID; }
		}

		public IMultiToolbar Toolbar
		{
			get { return findToolbar(this); }
		}

		static IMultiToolbar findToolbar(Control parent)
		{
			foreach (Control c in parent.Controls)
			{
				var tb = c as IMultiToolbar ?? findToolbar(c);
				if (tb != null)
					return tb;
			}
			return null;
		}

		public Dictionary<string, string> QueryParam
		{
			get { return Request.QueryString.AllKeys.Where(k => k != null).ToDictionary(k => k, k => Request.QueryString[k]); }
		}

		public ILocObjectStore GetInstance()
		{
			return Ticket == null ? null : Ticket.LocObjectStoreWeb;
		}

		protected override void OnPreInit(EventArgs e)
		{
			LocObjectStoreProvider.InternalProvider = this;
			base.OnPreInit(e);
		}

		/// <summary>
		/// The model tree is built once the controls exist, so that the page can bind its data on Load.
		/// </summary>
		protected override void OnInitComplete(EventArgs e)
		{
			base.OnInitComplete(e);
			Model = new ModelContainer();
			Model.FetchControlModels(Form ?? (Control)this);
			// The top-level controls are root models (no parent node), as the AJAX response expects them.
			RootNodes = Model.Where(n => n.ParentModelNode == Model).ToList();
			foreach (var node in RootNodes)
				node.ParentModelNode = null;
		}

		protected override void OnLoadComplete(EventArgs e)
		{
			base.OnLoadComplete(e);
			if (Request.IsAjaxRequest() && Request.HttpMethod == "POST")
			{
				if (Request.QueryString["iggrid"] != null)
				{
					answerGridPage(Model.All.Select(n => n.WebControl).OfType<NigGrid>().First(g => g.ID == Request.QueryString["iggrid"]));
					return;
				}
				AjaxRequest = readAjaxRequest();
				var response = new AjaxResponse(Response, AjaxRequest);
				var results = new List<IValidationResults>();
				if (AjaxRequest.PostBackData != null)
					foreach (var node in RootNodes)
					{
						var res = node.SpreadSerializableData(AjaxRequest.PostBackData);
						if (res != null)
							results.Add(res);
					}
				OnAjaxRequest(AjaxRequest, response, results);
			}
			else
				IsPageInitRequest = !IsPostBack;
		}

		/// <summary>
		/// The top-level Ko controls' models.
		/// </summary>
		protected IList<IWebAppControlModelNode> RootNodes { get; private set; }

		/// <summary>
		/// A NigGrid with remote paging asks the page's URL plus "iggrid=" its ID for one page of rows:
		/// page index and size under the paging feature's url keys, sort and filter as OData's
		/// "$orderby" and "$filter". The grid's JSON of that page is the whole answer.
		/// </summary>
		void answerGridPage(NigGrid grid)
		{
			int pageSize = Request["PageSize"] == null ? grid.PagingPageSize : int.Parse(Request["PageSize"]);
			Dictionary<string, NigFeatureFiltering.NigFilteringTypeWithExpression> filteringExpression = null;
			string filter = string.IsNullOrEmpty(Request["$filter"]) ? "" : NigGrid.GetRemotePagingDataViewFilter(Request["$filter"], out filteringExpression, grid);
			var options = new NigGrid.GetDataSourceOptions(true, Convert.ToInt32(Request["Page"]) * pageSize, pageSize, Request["$orderby"] ?? "", filter, filteringExpression: filteringExpression);
			Response.ContentType = "application/json";
			Response.Write(grid.getDataSourceJSON(options));
			Response.End();
		}

		AjaxRequest readAjaxRequest()
		{
			var serializer = new JsonSerializer
			{
				DateTimeZoneHandling = DateTimeZoneHandling.Utc,
				DefaultValueHandling = DefaultValueHandling.Ignore,
				StringEscapeHandling = StringEscapeHandling.EscapeHtml
			};
			serializer.Converters.Add(KoDataJsonConverter.Instance);
			Request.InputStream.Position = 0;
			using (var json = new JsonTextReader(new StreamReader(Request.InputStream, Request.ContentEncoding ?? Encoding.UTF8)))
				return serializer.Deserialize<AjaxRequest>(json);
		}

		/// <summary>
		/// Handles a posted AJAX request after its data has been read into the models. The default
		/// reports invalid input as an error and otherwise sends the changed models back.
		/// </summary>
		protected virtual void OnAjaxRequest(AjaxRequest request, AjaxResponse response, IList<IValidationResults> validationResults)
		{
			var invalid = validationResults.Where(r => !r.IsValid).ToList();
			if (invalid.Count > 0)
			{
				response.SendErrorAndEnd(string.Join("<br/>", invalid.SelectMany(r => r).Select(r => r.Message)), false);
				return;
			}
			foreach (var node in RootNodes)
				response.UpdateModel(node, false);
			response.SendOkAndEnd();
		}

		/// <summary>
		/// Writes, at the end of the form, the initial model JSON of each top-level control
		/// (a JSON script element "vm" + ClientID) and the scripts and styles registered for this request.
		/// Controls register scripts while they render (toolbar, grid), so this is written by the form's
		/// last control, after the others have rendered.
		/// </summary>
		protected override void OnPreRenderComplete(EventArgs e)
		{
			base.OnPreRenderComplete(e);
			if (AjaxRequest != null)
				return;
			var scripts = new Control();
			scripts.SetRenderMethodDelegate((writer, c) => writer.Write(pageScripts()));
			(Form ?? (Control)this).Controls.Add(scripts);
		}

		string pageScripts()
		{
			var sb = new StringBuilder();
			foreach (var url in PageScriptStorage.getFormStyles())
				sb.AppendFormat("<link rel=\"stylesheet\" href=\"{0}\" />", HttpUtility.HtmlAttributeEncode(url)).AppendLine();
			foreach (var url in PageScriptStorage.getFormScripts())
				sb.AppendFormat("<script src=\"{0}\"></script>", HttpUtility.HtmlAttributeEncode(url)).AppendLine();
			foreach (var node in RootNodes)
			{
				var data = node.CollectSerializableData(new SerializableDataEventArgs { RequestMode = SerializableDataMode.Full });
				if (data == null)
					continue;
				string json = JsonConvert.SerializeObject(data, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml, Converters = { KoDataJsonConverter.Instance } });
				sb.AppendFormat("<script type=\"application/json\" id=\"vm{0}\">{1}</script>", node.WebControl.ClientID, json).AppendLine();
			}
			sb.Append("<script>").Append(string.Join(Environment.NewLine, getAllClientScripts().Cast<string>())).AppendLine("</script>");
			return sb.ToString();
		}

		/// <summary>
		/// An AJAX request is answered with JSON only, also where Response.End does not abort the request.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			if (AjaxRequest == null)
				base.Render(writer);
		}

		public virtual void ShowError(Exception ex)
		{
			if (Request.IsAjaxRequest())
				new AjaxResponse(Response, AjaxRequest).SendErrorAndEnd(ex.Message, false);
			ExceptionDispatchInfo.Capture(ex).Throw();
		}

		public ArrayList getStartupScripts()
		{
			return new ArrayList(PageScriptStorage.getResteredScripts() ?? new List<string>());
		}

		public ArrayList getAllClientScripts()
		{
			var all = new ArrayList(PageScriptStorage.getResteredScripts(PageScriptStorage.SessionRessourceDataScript) ?? new List<string>());
			all.AddRange(getStartupScripts());
			return all;
		}

		public Guid? getPathKeyFromUrl()
		{
			Guid key;
			return Guid.TryParse(Request.QueryString["path"], out key) ? key : (Guid?)null;
		}

		#region navigation (036's PageFramework over the navigation table) and user settings (001, 019)

		/// <summary>
		/// The user's page navigation, kept in the ticket (as the grid settings store keeps itself there),
		/// built from the navigation table the ticket holds (PageZuContext.FillContext leaves it there) or
		/// loads it. Menus read it by reflection. Without a ticket there is none.
		/// </summary>
		public PageFramework Framework
		{
			get
			{
				if (Ticket == null)
					return null;
				var framework = Ticket[typeof(PageFramework).Name] as PageFramework;
				if (framework == null)
				{
					var navigation = Ticket["PageZuContextDataTable"] as DataTable ?? new PageZuContext("PageZuContext").FillContext(Ticket.Sprache);
					Ticket[typeof(PageFramework).Name] = framework = new PageFramework(new Navigator(navigation), Ticket.Sprache);
				}
				return framework;
			}
		}

		/// <summary>
		/// Resolves the request (?path= / ?Page=) to its place in the navigation and hands the page the
		/// parameters the previous page left for it (OnPageInit).
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			if (Framework != null)
				new PageInitializer(Framework.OnRequest(this)).Initialize(this);
		}

		PathLocation currentLocation()
		{
			var request = Framework == null ? null : Framework.CurrentPageRequest;
			return request == null ? null : request.Location;
		}

		public Guid currentPathKey()
		{
			var location = currentLocation();
			return location == null ? Guid.Empty : location.Key;
		}

		public Guid currentPageKey()
		{
			var location = currentLocation();
			return location == null ? Guid.Empty : location.FK_Page;
		}

		public Guid? GetPageKey(string pageNameFull) { return keyOf(Framework.GetNext(pageNameFull)); }
		public Guid? GetPageKeyCustom(string pageNameShort) { return keyOf(Framework.GetNextCustom(pageNameShort)); }
		public Guid? GetPageKeyNearest(string pageNameFull) { return keyOf(Framework.getNearest(pageNameFull)); }

		static Guid? keyOf(PathLocation location)
		{
			return location == null ? (Guid?)null : location.Key;
		}

		/// <summary>
		/// The settings page (a short page name) is looked up as the custom pages are.
		/// </summary>
		public bool getSettingsPageKey(string settingPage, out Guid pathKey)
		{
			var key = GetPageKeyCustom(settingPage);
			pathKey = key ?? Guid.Empty;
			return key.HasValue;
		}

		/// <summary>
		/// The user's stored control data, per control and page context (path key); kept in the ticket,
		/// as the grid settings store is, so data set in one request can be saved in a later one.
		/// </summary>
		public IBenutzereinstellungenWeb UserData
		{
			get
			{
				string key = typeof(BenutzereinstellungenWeb).Name;
				if (Ticket[key] == null)
					Ticket[key] = new BenutzereinstellungenWeb();
				return (IBenutzereinstellungenWeb)Ticket[key];
			}
		}

		public string getControlUserData(string controlID) { return UserData[controlID, currentPathKey()]; }
		public void setControlUserData(string controlID, string data) { UserData[controlID, currentPathKey()] = data; }
		public void saveControlUserData(string controlID) { UserData.Save(controlID, currentPathKey()); }

		public IGridEinstellungenWebObjectStore GetGridEinstellungenWeb()
		{
			return GridEinstellungenWebObjectStore.GetInstance();
		}

		#endregion

		#region left to the application (URLs, forwarding, history, lookups, page controls)

		public abstract string BuildUrl(Guid path, bool checkDataStorage, bool checkPersonContext, LayoutMode layout);
		public abstract string BuildUrl(Guid path, IPageDataStorage pds, LayoutMode layout, bool checkPersonContext = false);
		public abstract string BuildLookupUrl(ILookUpParameter param, bool checkPersonContext, string additionalQuery, IPageDataStorage pds, LayoutMode layout, bool forceNoPopUp = false, bool saveToQueryParam = true);
		public abstract ILookUpParameter GetLookupParameter();
		public abstract string Redirect(Guid path, bool isAjaxKoResponse = false);
		public abstract void ForwardToPage(string currentPageName, string forwardPageName, bool noRequest);
		public abstract string ForwardToPage(string currentPageName, string forwardPageName, bool noRequest, bool isAjaxKoRequest);
		public abstract void ForwardToPage(string currentPageName, string forwardPageName);
		public abstract void BackToLastPage();
		public abstract Guid GetPreviousPageKey(Guid? notThisOne, bool doPop);
		public abstract string getLastPageName(Guid currenPathKey);
		public abstract void dynRespondControl(Control control, string locSecObjectName, bool writeStartUpScripts, params string[] additional);
		public abstract Control loadPageControl(string pageName);
		public abstract string getPageParamQuery();

		#endregion
	}
}
