using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Web;
using System.Web.UI;
using IBusinessLayerBase;
using IBusinessLayerBase.Authentication;
using Newtonsoft.Json;
using ValnoVio.eCInterfaces.Validation;
using WebApp.ControlModel;
using WebApp.ControlModel.EventArgs;
using WebApp.ControlModel.Interfaces;
using WebApp.Interfaces;
using WebApp.Interfaces.LookUpParam;
using WebApp.Interfaces.Toolbar;
using WebApp.Interfaces.WebExtentions;
using WebApp.KnockoutControls.KnockoutSerializer;
using WebApp.KnockoutControls.Protokoll;

namespace WebApp.WebPageFramework.BaseObjects
{
	/// <summary>
	/// Base page of the Knockout controls: builds the model tree of its controls, writes the initial
	/// model JSON and the registered scripts, reads an AJAX request and dispatches it, and hands out
	/// the ticket and the localisation store. Navigation and user settings belong to the application
	/// and are left to the page deriving from it.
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

		#region left to the application (navigation, user settings)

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
		public abstract Guid? GetPageKey(string pageNameFull);
		public abstract Guid? GetPageKeyCustom(string pageNameShort);
		public abstract Guid? GetPageKeyNearest(string pageNameFull);
		public abstract void dynRespondControl(Control control, string locSecObjectName, bool writeStartUpScripts, params string[] additional);
		public abstract Control loadPageControl(string pageName);
		public abstract string getPageParamQuery();

		public abstract string getControlUserData(string controlID);
		public abstract void setControlUserData(string controlID, string data);
		public abstract void saveControlUserData(string controlID);
		public abstract IBenutzereinstellungenWeb UserData { get; }
		public abstract bool getSettingsPageKey(string settingPage, out Guid pathKey);
		public abstract Guid currentPageKey();
		public abstract Guid currentPathKey();
		public abstract IGridEinstellungenWebObjectStore GetGridEinstellungenWeb();

		#endregion
	}
}
