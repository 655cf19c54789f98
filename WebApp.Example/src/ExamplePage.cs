// The example page: one inspection with its measures, edited in Ko controls on KoBasePage.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using IBusinessLayerBase;
using WebApp.Interfaces;
using WebApp.Interfaces.LookUpParam;
using ValnoVio.eCInterfaces.Validation;
using WebApp.KnockoutControls;
using WebApp.KnockoutControls.Protokoll;
using WebApp.WebPageFramework.BaseObjects;

namespace WebApp.Example
{
    public class ExamplePage : KoBasePage
    {
        protected override void OnPreInit(EventArgs e)
        {
            // A guest's ticket kept in memory: its localisation store holds no texts, so the controls keep their own.
            Ticket = new ExampleTicket("de-DE");
            base.OnPreInit(e);
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // FindControl must return a NigGrid here, or the cast or the Columns call throws. The
            // columns are added after base.OnInit has run.
            var grid = (NigGrid)FindControl("grdMeasures");
            grid.Columns.Add(new NigColumn("Measure", "Name"));
            // The second argument of each column matches a column of the Measure table that OnLoad
            // builds (Name, Points). Points is right-aligned.
            grid.Columns.Add(new NigColumn("Points", "Points", alignment: NigColumn.ColumnAlignment.Right));
            ((KoMultiToolbar)Toolbar).SetToolbarPageButtons(PageButtonsEnum.Speichern, "Example", null);
        }

        /// <summary>
        /// The toolbar's save button posts the page's models with its page button; the answer confirms it.
        /// </summary>
        protected override void OnAjaxRequest(AjaxRequest request, AjaxResponse response, IList<IValidationResults> validationResults)
        {
            // The info appears only for the save button when every validation result is valid. An
            // empty result list also passes, because All is true on no elements. The info is set
            // before the base method handles the response.
            if (request.PageButtonEnum == PageButtonsEnum.Speichern && validationResults.All(r => r.IsValid))
                response.ShowInfo("Saved: " + ((KoTextBox)FindControl("txtName")).Text, "Example", false);
            base.OnAjaxRequest(request, response, validationResults);
        }

        protected override void OnLoad(EventArgs e)
        {
            // Data is built and bound after the base load on every request, postbacks included.
            base.OnLoad(e);
            // The page's data, as the business layer would hand it over.
            var ds = new DataSet();
            var insp = ds.Tables.Add("Inspection");
            insp.Columns.Add("PK_Inspection", typeof(Guid));
            insp.Columns.Add("Name", typeof(string));
            insp.Columns.Add("Points", typeof(decimal));
            insp.Columns.Add("Done", typeof(bool));
            insp.Columns.Add("Due", typeof(DateTime));
            insp.Columns.Add("FK_Farm", typeof(int));
            // FK_Farm 2 refers to the Farm row "River farm" below, with PK_Farm 2.
            insp.Rows.Add(Guid.NewGuid(), "Dairy farm, spring audit", 87m, false, new DateTime(2026, 4, 1), 2);
            var farms = ds.Tables.Add("Farm");
            farms.Columns.Add("PK_Farm", typeof(int));
            farms.Columns.Add("Name", typeof(string));
            farms.Rows.Add(1, "Hill farm");
            farms.Rows.Add(2, "River farm");
            var measures = ds.Tables.Add("Measure");
            measures.Columns.Add("PK_Measure", typeof(Guid));
            measures.Columns.Add("Name", typeof(string));
            measures.Columns.Add("Points", typeof(decimal));
            // The primary key lets rows be looked up by PK_Measure. Keys are new Guids on each
            // load, so a measure's key differs from one request to the next.
            measures.PrimaryKey = new[] { measures.Columns["PK_Measure"] };
            measures.Rows.Add(Guid.NewGuid(), "Clean the milking parlour", 5m);
            measures.Rows.Add(Guid.NewGuid(), "Label the feed store", 3m);
            measures.Rows.Add(Guid.NewGuid(), "Repair the pasture fence", 8m);
            measures.Rows.Add(Guid.NewGuid(), "Record the herd's vaccinations", 6m);
            measures.Rows.Add(Guid.NewGuid(), "Cover the silage clamp", 2m);
            measures.Rows.Add(Guid.NewGuid(), "Test the drinking water", 7m);
            measures.Rows.Add(Guid.NewGuid(), "Sign the cleaning plan", 1m);
            // The whole set, with its three tables, goes to the page model in one call.
            Model.DataBind(ds, null);
        }

        // The example has one page: no URLs to build, no forwarding or history.
        const string OnePage = "The example has a single page.";
        /// <summary>
        /// Every URL-building, redirect and forwarding override throws NotSupportedException with
        /// the same message, so any path that tries to leave the page fails loudly instead of
        /// building a wrong URL.
        /// </summary>
        public override string BuildUrl(Guid path, bool checkDataStorage, bool checkPersonContext, LayoutMode layout) { throw new NotSupportedException(OnePage); }
        public override string BuildUrl(Guid path, IPageDataStorage pds, LayoutMode layout, bool checkPersonContext = false) { throw new NotSupportedException(OnePage); }
        public override string BuildLookupUrl(ILookUpParameter param, bool checkPersonContext, string additionalQuery, IPageDataStorage pds, LayoutMode layout, bool forceNoPopUp = false, bool saveToQueryParam = true) { throw new NotSupportedException(OnePage); }
        /// <summary>
        /// Query-style overrides return neutral values instead of throwing: no lookup parameter,
        /// Guid.Empty, null and an empty query string.
        /// </summary>
        public override ILookUpParameter GetLookupParameter() { return null; }
        public override string Redirect(Guid path, bool isAjaxKoResponse = false) { throw new NotSupportedException(OnePage); }
        public override void ForwardToPage(string currentPageName, string forwardPageName, bool noRequest) { throw new NotSupportedException(OnePage); }
        public override string ForwardToPage(string currentPageName, string forwardPageName, bool noRequest, bool isAjaxKoRequest) { throw new NotSupportedException(OnePage); }
        public override void ForwardToPage(string currentPageName, string forwardPageName) { throw new NotSupportedException(OnePage); }
        public override void BackToLastPage() { throw new NotSupportedException(OnePage); }
        public override Guid GetPreviousPageKey(Guid? notThisOne, bool doPop) { return Guid.Empty; }
        public override string getLastPageName(Guid currenPathKey) { return null; }
        /// <summary>
        /// Dynamically responding with or loading another page control is not supported either.
        /// </summary>
        public override void dynRespondControl(Control control, string locSecObjectName, bool writeStartUpScripts, params string[] additional) { throw new NotSupportedException(OnePage); }
        public override Control loadPageControl(string pageName) { throw new NotSupportedException(OnePage); }
        public override string getPageParamQuery() { return string.Empty; }
    }
}
