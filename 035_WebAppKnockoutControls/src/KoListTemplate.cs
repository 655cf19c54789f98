/*
 * Renders a configurable Knockout repeater with optional paging, an empty-state message and raw
 * pre and post markup. Inner tag content is parsed into the template strings and item lists, which
 * feed ModelData. doRender writes an optional edit-mode caption block, then a wrapper div holding
 * the pager(s), the repeater element, the empty indicator and, for template binding, a text/html
 * script block. Every client binding refers to observables on the model object named by
 * ModelData.CompositeKey, such as tplItems, showPager and pageIndex. CreateSerializableData
 * normalises PageSize and passes items, paging and scrolling settings to the JSON list serializer
 * that supplies those observables.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;
using Midetec.Core;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel.Validation;
using WebApp.KnockoutControls.KnockoutSerializer;

namespace WebApp.KnockoutControls
{
    /// <summary>
    /// ParseChildren(true) with PersistChildren(false) makes ASP.NET read the tag's inner markup as
    /// property values, which is how Template, EmptyTemplate, PreTemplate, PostTemplate and the
    /// item lists get their content.
    /// </summary>
    [ToolboxData("<{0}:KoListTemplate runat=server></{0}:KoListTemplate>")]
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class KoListTemplate : KoBaseControl<DictionaryListModel, KoValidator>
    {
        public enum RepeaterElementTypeEnum
        {
            Div,
            Ul,
            Select
        }
        
        /// <summary>
        /// TemplateBinding refers to a separate script template. The two foreach kinds write the
        /// template inline inside the repeater element.
        /// </summary>
        public enum BindingTypeEnum
        {
            TemplateBinding,
            ForeachBinding,
            FastForeachBinding
        }
        public enum PagerPositionEnum
        {
            Top,
            Bottom,
            Both
        }

        private string              template;
        private string              emptytemplate;
        private string              _scrollContainer = "window";

        public KoListTemplate() :
            base(ControlViewType.KnockoutListTemplate)
        {
        }
        
        /// <summary>
        /// There is no initializer, so an unset value is TemplateBinding, the enum's first member.
        /// </summary>
        public BindingTypeEnum BindingType
        { set; get; }
        
        [Category("KoListTemplate")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(KoListTemplate))]
        public KoListTemplateDataItemList TextItems
        {
            get
            {
                return ModelData.TextItems;
            }
        }
        [Category("KoListTemplate")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(KoListTemplate))]
        public KoListTemplateDataItemList DataItems
        {
            get
            {
                return ModelData.DataItems;
            }
        }
        [Category("KoListTemplate")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(KoListTemplate))]
        public KoListTemplateKeyValueListItemList KeyValueListItems
        {
            get
            {
                return ModelData.KeyValueListItems;
            }
        }

        /// <summary>
        /// The enum name itself becomes the tag name, e.g. "Div" or "Ul", in both the begin and end
        /// tag.
        /// </summary>
        [DefaultValue(RepeaterElementTypeEnum.Div)]
        public RepeaterElementTypeEnum RepeaterElementType
        {
            get;
            set;
        }

        [DefaultValue(false)]
        public bool VirtualScrolling
        {
            get
            { return _model.VirtualScrolling; }
            set
            { _model.VirtualScrolling = value; }
        }

                [DefaultValue("window")]
        public string ScrollContainer
        {
            get
            {
                return _scrollContainer;
            }
            set
            {
                // A null, empty or whitespace value falls back to "window", so the serializer is
                // always given a container name.
                if (string.IsNullOrWhiteSpace(value))
                {
                    _scrollContainer = "window";
                    return;
                }
                _scrollContainer = value;
            }
        }
        [DefaultValue(PagerPositionEnum.Top)]
        public PagerPositionEnum PagerPosition
        {
            get;
            set;
        }
        [DefaultValue(false)]
        public bool Paging
        {
            get
            { return _model.Paging; }
            set
            { _model.Paging = value; }
        }
        /// <summary>
        /// Values below 1 are reset to 10 in CreateSerializableData before the data is serialized.
        /// </summary>
        [DefaultValue(10)]
        public int PageSize
        {
            get
            { return _model.PageSize; }
            set
            { _model.PageSize = value; }
        }

        public int? CalculatedMatchCount
        {
            get
            {
                return _model.CalculatedMatchCount;
            }
            set
            {
                _model.CalculatedMatchCount = value;
            }
        }
        [DefaultValue(false)]
        public bool LazyLoading
        {
            get
            { return _model.LazyLoading; }
            set
            { _model.LazyLoading = value; }
        }
        [DefaultValue(false)]
        public bool AutoImport
        {
            get
            { return ModelData.AutoImport; }
            set
            { ModelData.AutoImport = value; }
        }
        [DefaultValue(null)]
        public string RowFilter
        {
            get
            { return ModelData.RowFilter; }
            set
            { ModelData.RowFilter = value; }
        }
        [DefaultValue(null)]
        public string RowSort
        {
            get
            { return ModelData.RowSort; }
            set
            { ModelData.RowSort = value; }
        }

        [Bindable(true)]
        [DefaultValue(null)]
        [Category("KoControls")]
        public string DataItemObjekt
        {
            get
            {
                return ModelData.DataItemObjekt;
            }
            set
            {
                ModelData.DataItemObjekt = value;
            }
        }

        
        /// <summary>
        /// The template markup is written raw, not encoded: inline in the repeater for the foreach
        /// kinds, or inside the script block for TemplateBinding.
        /// </summary>
        [Category("KoListTemplate")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(KoListTemplate))]
        public string Template
        {
            set
            {
                template = value;
            }
            get
            {
                return template;
            }
        }

        /// <summary>
        /// The empty template is written raw inside a div that is shown only while tplItems is
        /// empty. When it is null or empty, an encoded no-records text is shown instead.
        /// </summary>
        [Category("KoListTemplate")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(KoListTemplate))]
        public string EmptyTemplate
        {
            set
            {
                emptytemplate = value;
            }
            get
            {
                return emptytemplate;
            }
        }

        /// <summary>
        /// PreTemplate and PostTemplate are written raw directly before and after the repeater
        /// element, inside any top or bottom pager.
        /// </summary>
        [Category("KoListTemplate")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(KoListTemplate))]
        public string PreTemplate
        {
            set;
            get;
        }
        [Category("KoListTemplate")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(KoListTemplate))]
        public string PostTemplate
        {
            set;
            get;
        }
        protected override void doRender(HtmlTextWriter output)
        {
            // tID is only used on the TemplateBinding path, where it links the binding to the
            // script block.
            string  tID = ClientID + "bdtmplt";
            string  key = ModelData.CompositeKey;

            // In edit mode a caption block precedes the list. It holds one span for the repeater
            // and one for each data item not marked IgnoreLocalisation, each carrying
            // data-editmodeobjekt in the form object|attribute.
            if (IsEditMode)
            {
                output.WriteFullBeginTag("div");
                output.WriteBeginTag("span");
                output.WriteAttribute("data-editmodeobjekt", string.Format("{0}|{1}", _model.LocSecDoneObjekt, _model.LocSecDoneAttribute));
                output.Write(">");
                output.Write(string.Format("Repeater: {0}.{1}", _model.LocSecDoneObjekt, _model.LocSecDoneAttribute));
                output.WriteEndTag("span");
                output.Write("<br/>");
                foreach (DataItem di in ModelData.AllDataItems())
                {
                    if (!di.IgnoreLocalisation)
                    {
                        output.WriteBeginTag("span");
                        // The item's object is resolved by passing the repeater's LocSecDoneObjekt
                        // to getObjekt.
                        output.WriteAttribute("data-editmodeobjekt", string.Format("{0}|{1}", di.getObjekt(_model.LocSecDoneObjekt), di.Attribute));
                        output.Write(">");
                        output.Write(di.getEditmodeText());
                        output.WriteEndTag("span");
                        output.Write("<br/>");
                    }
                }
                output.WriteEndTag("div");
            }
            output.WriteBeginTag("div");
            StringBuilder   sb = GetStandardDataBindings(key, false, false, true);
            output.WriteAttribute("data-bind", sb.ToString());
            output.WriteAttribute("class", Label.Class);
            output.Write(">");
            // The label is looked up and HTML-encoded once, then reused by both pagers.
            string  treffer = HttpUtility.HtmlEncode(IBusinessLayerBase.LocObjectStoreProvider.Instance["StandardMethoden"].GetText("lblTreffer", "Entries:"));
            if (Paging)
            {
                // Top and Both put a pager above the list, and Bottom and Both put one below it.
                // With Both, the two pagers bind to the same observables and stay in step.
                if ((PagerPosition == PagerPositionEnum.Top) || (PagerPosition == PagerPositionEnum.Both))
                {
                    renderPagingHtmlOutput(key, treffer, output);
                }
            }
            if (!string.IsNullOrEmpty(PreTemplate))
            {
                output.Write(PreTemplate);
            }
            output.WriteBeginTag(RepeaterElementType.ToString());
            string  bindingOption = "foreach";
            bool    foreachBinding = false;
            // Under the default TemplateBinding, the option stays "foreach" with foreachBinding
            // false. ForeachBinding keeps "foreach" but switches to inline. FastForeachBinding
            // uses "fastForEach" inline.
            switch (BindingType)
            {
                case BindingTypeEnum.ForeachBinding:
                    foreachBinding = true;
                    break;
                case BindingTypeEnum.FastForeachBinding:
                    bindingOption = "fastForEach";
                    foreachBinding = true;
                    break;
            }
            if (foreachBinding)
            {
                sb = GetForeachBinding(key, "tplItems", bindingOption, false, false, true);
            }
            else
            {
                sb = GetTemplateBinding(key, tID, "tplItems", "foreach", false, false, true);
            }
            // With key "m1" this appends ", event: { scroll: m1.onScroll }". The doubled braces in
            // the format string are escapes.
            if (VirtualScrolling)
            {
                sb.AppendFormat(", event: {{ scroll: {0}.onScroll }}", key);
            }
            output.WriteAttribute("data-bind", sb.ToString());
            WriteCommonHtmlAttributes(output);
            output.Write(">");
            if (foreachBinding)
            {
                output.Write(template);
            }
            output.WriteEndTag(RepeaterElementType.ToString());
            if (!string.IsNullOrEmpty(PostTemplate))
            {
                output.Write(PostTemplate);
            }
            if (Paging)
            {
                if ((PagerPosition == PagerPositionEnum.Bottom) || (PagerPosition == PagerPositionEnum.Both))
                {
                    renderPagingHtmlOutput(key, treffer, output);
                }
            }
            // With key "m1" the indicator binds "visible: m1.tplItems().length == 0".
            if (!string.IsNullOrEmpty(emptytemplate))
            {
                output.Write(@"<div data-bind=""visible: " + key + @".tplItems().length == 0"">" + emptytemplate + @"</div>");
            }
            else
            {
                output.Write(@"<div data-bind=""visible: " + key + @".tplItems().length == 0""><span class=""info"">" + HttpUtility.HtmlEncode(_model.GetNoRecordsText()) + @"</span></div>");
            }
            // For TemplateBinding the template goes into a text/html script block, which the
            // browser does not render. The binding built by GetTemplateBinding names it by tID.
            if (!foreachBinding)
            {
                output.WriteBeginTag("script");
                output.WriteAttribute("type", "text/html");
                output.WriteAttribute("id", tID);
                output.Write(">");
                output.Write(template);
                output.WriteEndTag("script");
            }
            output.WriteEndTag("div");
        }

        /// <summary>
        /// Every control in the pager binds to a function or observable on the client model named
        /// by key: showPager, showCount, the four page commands with their enable flags,
        /// pageDrpItems, pageIndex and pageCount.
        /// </summary>
        private static void renderPagingHtmlOutput(string key, string treffer, HtmlTextWriter output)
        {
            output.WriteBeginTag("div");
            output.WriteAttribute("data-bind", @"visible: " + key + @".showPager() ");
            output.WriteAttribute("class", @"tplPager");
            output.Write(">");
            output.WriteBeginTag("span");
            output.WriteAttribute("class", @"tplText");
            output.Write(">");
            output.Write(treffer);
            output.WriteEndTag("span");
            output.WriteBeginTag("span");
            output.WriteAttribute("class", @"tplText");
            output.WriteAttribute("data-bind", @"text: " + key + @".showCount() ");
            output.Write(">");
            output.WriteEndTag("span");
            output.WriteBeginTag("div");
            output.WriteAttribute("class", @"tplPagerButtons");
            output.Write(">");
            output.Write(@"<input type=""button"" Class=""PagingBtn PagingFirst"" data-bind=""click: " + key + @".firstPage, enable: " + key + @".enableFirstPage"" value=""""/>");
            output.Write(@"<input type=""button"" Class=""PagingBtn PagingPrevious"" data-bind=""click: " + key + @".previousPage, enable: " + key + @".enablePrevPage"" value=""""/>");
            // The drop-down lists pages from pageDrpItems, using txt as the label and val as the
            // value, and is two-way bound to pageIndex. The next span shows "/ " plus pageCount,
            // e.g. "/ 5".
            output.Write(@"<select Class=""PagingDrp"" data-bind=""options: " + key + @".pageDrpItems, optionsText: 'txt',optionsValue: 'val', value: " + key + @".pageIndex """ + "></select>");
            output.Write(@"<span class=""tplPagerText"" data-bind=""text: '/ ' + " + key + @".pageCount()""></span>");
            output.Write(@"<input type=""button"" Class=""PagingBtn PagingNext"" data-bind=""click: " + key + @".nextPage, enable: " + key + @".enableNextPage"" value=""""/>");
            output.Write(@"<input type=""button"" Class=""PagingBtn PagingLast"" data-bind=""click: " + key + @".lastPage, enable: " + key + @".enableLastPage"" value=""""/>");
            output.WriteEndTag("div");
            output.WriteEndTag("div");
        }
        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
        {
            // The reset is written back to the property, so a PageSize of 0 or a negative value
            // stays 10 on the model afterwards, not only in this payload.
            if (PageSize < 1)
                PageSize = 10;
            var itm = ModelData.GetItems();
            // Items, text items, paging settings, the current page index, lazy and virtual
            // scrolling flags, the scroll container, key/value items, data items and the
            // calculated count are passed to the serializer in one call.
            return new KoJsonSerializableListData<Dictionary<string, object>>(_model, this, itm, ModelData.TextItems, Paging, PageSize, _model.PageIndex, LazyLoading, VirtualScrolling, ScrollContainer, ModelData.KeyValueListItems, ModelData.DataItems, _model.CalculatedMatchCount);
        }
    }
}
