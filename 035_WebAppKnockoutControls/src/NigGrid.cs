/*
 * Holds the public and private state of a server-side grid web control built on KoBaseControl with
 * a GridModel and a KoValidator. Most properties are plain flags and settings, while Type,
 * RowFilter, SortExpression, DataMember, LocSecMember and DataSource write through to the shared
 * _model, so the control and its model keep one copy of those values. Selection is kept in an
 * IPageDataStorage taken from the page Ticket under the dtstrg query-string value and keyed by the
 * model's CompositeKey, and it is read back as one pipe-joined string. DataMember must be set
 * before DataSource, because the DataSource setter binds only when the model's DataObjekt is
 * already set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Midetec.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel.Validation;
using WebApp.Interfaces;
using WebApp.Interfaces.WebExtentions;

namespace WebApp.KnockoutControls
{
    [ToolboxData("<{0}:NigGrid runat=server></{0}:NigGrid>")]  
    [ParseChildren(true)] // Muss einschalten da sonst auch die user option '13' nicht geht! PersistChildren ist mit true nicht angegeben daher come ControlBuilder. ChildrenAsProperties (intern)
    [PersistChildren(false)]
    public partial class NigGrid : KoBaseControl<WebApp.ControlModel.GridModel, WebApp.ControlModel.Validation.KoValidator>, WebApp.Interfaces.INControl
    {

        /// <summary>
        /// Hiding-feature object created with each grid instance at declaration.
        /// </summary>
        private NigFeatureHiding nfHiding = new NigFeatureHiding();  

        #region Constructor
        /// <summary>
        /// Passes JSAndHTML as the view type to the base control and sets the starting values: row
        /// deletion off, user settings and Excel export on, and automatic requests for row adding
        /// off. These assignments decide what a new grid starts with; the DefaultValue attributes
        /// only steer designer serialization.
        /// </summary>
        public NigGrid()
            : base(WebApp.ControlModel.Interfaces.ControlViewType.JSAndHTML)
        {
            this.EditingEnableDeleteRow = false;
            this.UseUserSettings = true; //eCert default 
            this.ExportExcel = true; //eCert default    
            this.AutoRequestForRowAdding = AutoPostBackValue.False;
        }
        #endregion


        #region Public Properties

        /// <summary>
        /// Backed by _renderAs, which starts as RenderType.Grid, so a grid that never sets this
        /// property renders as a grid.
        /// </summary>
        [Bindable(true)]
        [Category("Sonstiges")]
        [DefaultValue(RenderType.Grid)]
        [Description("RenderType (Excel, Grid oder All)")]
        public RenderType RenderAs
        {
            get {
                return _renderAs;
            }
            set {
                _renderAs = value;
            }
        }



        /// <summary>
        /// Hides the base Model with the typed GridModel and returns the same _model instance that
        /// Type, RowFilter, SortExpression and the data properties write into, so changes made
        /// through either path are seen by both.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [PersistenceMode(PersistenceMode.Attribute)]
        [TemplateContainer(typeof(NigGrid))]
        public new WebApp.ControlModel.GridModel Model
        {
            get 
            {
                return this._model;
            }
        }


        /// <summary>
        /// Plain auto property with no logic here; it starts false unless set in markup or code.
        /// </summary>
        [Bindable(true)]
        [DefaultValue(false), Category("NigGrid"), Description("Render fixed header without fixed height.")]
        public bool ForceFixedHeader
        {
            get;
            set;
        }

        [Bindable(true)]
        [DefaultValue(false), Category("KoControls"), Description("render all cols status disabled")]
        public bool DisableAllColumns
        {
            get;
            set;
        }

        [Bindable(true)]
        [DefaultValue(false), Category("KoControls"), Description("bei Remote Paging, Sorting, Filtering wird RPO in PDS gespeichert und bei erneutem PageInit wiedergerhestellt")]
        public bool DisableLastRemotePagingOptionsFromPds
        {
            get;
            set;
        }
            
            
            
        [Bindable(true)]
        [DefaultValue(null), Category("KoControls"), Description("name for the edit image coumn")]
        public string RowEditColumn
        {
            get;
            set;
        }
         
        /// <summary>
        /// The AutoRequest settings below are plain values with no logic here; the bool flags start
        /// false, and AutoRequestForRowAdding is an AutoPostBackValue that the constructor sets to
        /// False.
        /// </summary>
        [Bindable(true)]
        [DefaultValue(false), Category("KoControls")]
        public bool AutoRequestAfterCellClicked
        {
            set;
            get;
        }


        [Bindable(true)]
        [DefaultValue(false), Category("KoControls")]
        public bool AutoRequestSilent
        {
            get;
            set;
        }

        [Bindable(true)]
        [DefaultValue(false), Category("KoControls")]
        public bool AutoRequestSynchron
        {
            get;
            set;
        }

        [Bindable(true)]
        [DefaultValue(false), Category("KoControls"), Description("fires pagefunction loeschen")]
        public bool AutoRequestAfterDelete
        {
            set;
            get;
        }

        [Bindable(true)]
        [DefaultValue(false), Category("KoControls"), Description("fires pagefunction loeschen")]
        public bool AutoRequestAfterAddRow
        {
            set;
            get;
        }


        [Bindable(true)]
        [DefaultValue(false), Category("KoControls"), Description("fires pagefunction loeschen")]
        public WebApp.ControlModel.Interfaces.AutoPostBackValue AutoRequestForRowAdding
        {
            set;
            get;
        }


         

        [Bindable(true)]
        [DefaultValue(false), Category("KoControls"), Description("fires pagefunction loeschen")]
        public bool AutoRequestAfterEditCellEnded
        {
            set;
            get;
        }
        
        [Bindable(true)]
        [DefaultValue(false), Category("KoControls")]
        public bool AutoRequestWithPostData
        {
            set;
            get;
        }

        [Bindable(true)]
        [DefaultValue(false), Category("KoControls")]
        public bool EnableContextMenue
        {
            get;
            set;
        }

        [Bindable(true)]
        [DefaultValue(false), Category("KoControls")]
        public bool SelectionAllowDeselectDisabledRows
        {
            get;
            set;
        }
        
        /// <summary>
        /// Stored on the model rather than on the control, so the value follows _model;
        /// MinHeightGridScrollContainer reads it to choose its edit-grid fallback.
        /// </summary>
        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(GridModel.GridType.RowSelect), Description("Anzeige oder Edit Grid.")]
        public GridModel.GridType Type
        {
            get
            {
                return this._model.Type;
            }
            set 
            {
                this._model.Type = value;
            }

        }


        /// <summary>
        /// Hidden from designer serialization because the value lives in page data storage and in
        /// the model, not in markup. Reading it is not a plain lookup: it may run
        /// processPostBackSearch and may clear the stored selection.
        /// </summary>
        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedItem
        {
            get
            {
                // pds stays null when the query string has no dtstrg text, and the null check
                // further down then makes the getter return null.
                IPageDataStorage pds = null;
                // The test looks for the text anywhere in the whole query string, not only as a
                // key name.
                if (Page.Request.QueryString.ToString().Contains("dtstrg"))
                {
                    pds = (Page as IVController_All).Ticket[Page.Request.QueryString["dtstrg"]] as IPageDataStorage;
                }


                // Taken together, the two branches call processPostBackSearch whenever the request
                // has post data, and also for remote paging on an Ajax request without post data;
                // pds may still be null when it is passed in.
                if ((!PagingRemote && hasPostData))
                {
                    processPostBackSearch(pds);
                }
                else
                {
                    if (PagingRemote)
                    {
                        if (hasPostData || Page.Request.IsAjaxRequest())
                        {
                            processPostBackSearch(pds);
                        }
                    }
                }

                // A value comes back only when this grid's CompositeKey has an entry in storage; a
                // grid without stored keys reads as null.
                if (pds != null && pds.GridSelectedPKs != null && pds.GridSelectedPKs.ContainsKey(_model.CompositeKey))
                {
                    // Null entries are dropped and duplicates removed before joining. Example:
                    // stored ["a", null, "a", "b"] gives "a|b".
                    var result = pds.GridSelectedPKs[_model.CompositeKey].FindAll(key => key != null).Distinct();
                    var pk = String.Join("|", result.ToArray());
                    // An empty join, such as a list holding only nulls, is reported as null, so
                    // callers need only one null check.
                    if (pk == "")
                    {
                        pk = null;
                    }
                    // On a page-init request, a stored selection that no longer matches the
                    // model's SelectedItem is discarded: the stored list is emptied, the model is
                    // cleared and null is returned. A matching selection survives the init.
                    if ((Page as IVController_All).IsPageInitRequest && pk != _model.SelectedItem)
                    {
                        pds.GridSelectedPKs[_model.CompositeKey].Clear();
                        _model.SelectedItem = null;
                        pk = null;
                    }
                    return pk;
                }

                return null;
            }
            set
            {
                // Unlike the getter, the setter does not check the query string first. If no
                // storage is found, neither the storage nor the model is changed.
                IPageDataStorage pds = (Page as IVController_All).Ticket[Page.Request.QueryString["dtstrg"]] as IPageDataStorage;
                if (pds != null)
                {
                    if (pds.GridSelectedPKs == null)
                    {
                        pds.GridSelectedPKs = new Dictionary<string, List<string>>();
                    }
                    // With a null CompositeKey nothing is stored, but the model's SelectedItem is
                    // still set below.
                    if (_model.CompositeKey != null)
                    {
                        // A pipe-separated value replaces the stored list with its non-empty
                        // parts. Example: "a||b" stores ["a", "b"].
                        if (value != null && value.Contains("|"))
                        {
                            pds.GridSelectedPKs[_model.CompositeKey] = new List<string>();
                            foreach (string item in value.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                            {
                                pds.GridSelectedPKs[_model.CompositeKey].Add(item);
                            }
                        }
                        else
                        {
                            // A value without a pipe, including null, becomes a one-element list;
                            // a stored null is filtered out again by the getter, which then
                            // returns null.
                            pds.GridSelectedPKs[_model.CompositeKey] = new List<string>() { value };
                        }

                    }


                    // The model keeps the raw string as given, so "a||b" stays unchanged there
                    // while storage holds the split parts.
                    this._model.SelectedItem = value;
                }
            }
        }

        /// <summary>
        /// Built from the SelectedItem getter on each access, so each read may run
        /// processPostBackSearch again.
        /// </summary>
        public IEnumerable<String> SelectedItems
        {
            get
            {
                var result = this.SelectedItem;
                if (String.IsNullOrEmpty(result))
                {
                    // A null or empty selection gives an empty array, never null.
                    return new string[] {};
                }
                else
                {
                    // Empty segments are dropped, so "a||b" yields two items.
                    return result.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CustomDeleteMessage { get; set; }

        /// <summary>
        /// Replaces this grid's stored selection with the given values, each turned into a string
        /// with ToString, and sets the model's SelectedItem to the same values joined by pipes.
        /// Nothing happens for null input, missing storage or a null CompositeKey; unlike the
        /// SelectedItem setter, the model is left unchanged in that last case. The values are
        /// enumerated twice, once for each step.
        /// </summary>
        public void setSelectedItems<T>(IEnumerable<T> values)
        {

            if (values != null)
            {
                IPageDataStorage pds = (Page as IVController_All).Ticket[Page.Request.QueryString["dtstrg"]] as IPageDataStorage;
                if (pds != null)
                {
                    if (pds.GridSelectedPKs == null)
                    {
                        pds.GridSelectedPKs = new Dictionary<string, List<string>>();
                    }
                    if (_model.CompositeKey != null)
                    {
                        pds.GridSelectedPKs[_model.CompositeKey] = new List<string>();
                        foreach (var item in values)
                        {
                            pds.GridSelectedPKs[_model.CompositeKey].Add(item.ToString());
                        }
                        // An empty sequence stores an empty list and sets SelectedItem to an empty
                        // string.
                        this._model.SelectedItem = String.Join("|", values);
                    }
                }
            }

        }

        /// <summary>
        /// Passes the whole SelectedItem string to ConvertEx.GuidFromString; that string is
        /// pipe-joined when more than one key is selected, so SelectedItemsGuid is the path for
        /// several keys.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Guid SelectedItemGuid
        {
            get
            {
                return ConvertEx.GuidFromString(this.SelectedItem);
            }
        }
        /// <summary>
        /// SelectedItemsGuid
        /// </summary>
        public List<Guid> SelectedItemsGuidList
        {
            // Materializes SelectedItemsGuid into a new list, so the selection is read once, at
            // this call.
            get
            {
                return this.SelectedItemsGuid.ToList();
            }
        }
        /// <summary>
        /// SelectedItemsGuid
        /// </summary>
        public IEnumerable<Guid> SelectedItemsGuid
        {
            // Lazy iterator: SelectedItems, and with it the SelectedItem getter, runs only when
            // enumeration starts, and it runs again on each new enumeration.
            get
            {
                var values = this.SelectedItems;
                foreach (var item in values)
                {
                    yield return Midetec.Core.ConvertEx.GuidFromString(item);
                }
            }
        }
        

        /// <summary>
        /// Maps an empty DataObjekt on the model to null, so callers see either a real name or
        /// null.
        /// </summary>
        public override string DataMember
        {
            get
            {
                if (String.IsNullOrEmpty(this._model.DataObjekt))
                {

                    return null;
                }
                else
                {
                    return this._model.DataObjekt;
                }
            }
            set
            {
                // A null or empty value clears DataObjekt and leaves LocObjekt as it was.
                if (String.IsNullOrEmpty(value))
                {
                    String.IsNullOrEmpty(this._model.DataObjekt);   
                    this._model.DataObjekt = null;   
                }
                else
                {
                    // LocObjekt follows DataObjekt while it is unset or still equal to it, and
                    // keeps its own value once it has been set separately. The comparison needs
                    // the old DataObjekt, which is why it comes before the assignment. Example:
                    // with DataObjekt "A" and LocObjekt "A", setting "B" makes both "B"; with
                    // LocObjekt "X", only DataObjekt becomes "B".
                    if (  String.IsNullOrEmpty(this._model.LocObjekt)
                       || this._model.LocObjekt == this._model.DataObjekt  ) {
                            this._model.LocObjekt = value; 
                    }
                    this._model.DataObjekt = value;    
                }
            }
        }

        /// <summary>
        /// Hides the base member of the same name with an auto property on this control.
        /// </summary>
        [Bindable(true),
        Category("Sonstiges.BenutzereinstellungenWeb"),
        DefaultValue(null)]
        public new string[] LocSecMemberToMerge
        {
            get;
            set;
        }

        /// <summary>
        /// Returns "Objekt.Attribute" built from the model's LocObjekt and LocAttribute, or only
        /// LocObjekt when no attribute is set. It returns null when LocObjekt is empty, whatever
        /// LocAttribute holds.
        /// </summary>
        public override string LocSecMember
        {
            get
            {
                if (!String.IsNullOrEmpty(this._model.LocObjekt))
                {
                    if (String.IsNullOrEmpty(this._model.LocAttribute))
                    {
                        return this._model.LocObjekt;
                    }
                    else
                    {
                        return String.Format("{0}.{1}", this._model.LocObjekt, this._model.LocAttribute); 
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // A null or empty value clears both parts.
                if (String.IsNullOrEmpty(value))
                {
                    String.IsNullOrEmpty(this._model.LocAttribute);
                    this._model.LocObjekt = null;
                    this._model.LocAttribute = null;
                }
                else
                {
                    // Splits on dots with empty parts removed. "Orders.Status" sets both parts;
                    // "Orders" or "Orders." sets only LocObjekt and keeps the previous
                    // LocAttribute; three or more parts change nothing.
                    String[] locsec = value.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (locsec.Length == 2)
                    {
                        this._model.LocObjekt = locsec[0];
                        this._model.LocAttribute = locsec[1];
                    }
                    else if (locsec.Length == 1)
                    {
                        this._model.LocObjekt = locsec[0];
                    }
                }
            }
        }


        /// DataSource
        [Bindable(true),
        Category("NigGrid"),
        DefaultValue(null),
        Description("DataSet der DataSource, wird normalerweise über VPage gesetzt."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public DataSet DataSource
        {
            // Returns the data set held on the model; the control keeps no copy of its own.
            get
            {
                return this._model.GridModelDataSet;
            }
            set
            {
                // Assigning null is ignored, so the previous data set stays in place.
                if (value == null)
                {
                    return;
                }
                this._model.GridModelDataSet = value;

                // Binding runs only when DataObjekt is already set, so DataMember must be assigned
                // before DataSource; in the other order the data set is stored but not bound.
                if (!String.IsNullOrEmpty(this._model.DataObjekt))
                {
                    // The same data set is passed as both arguments of the model's DataBind.
                    this._model.DataBind(value, value);     
                     
                    // ViewDataBind on the control runs only when the model has no WebControl
                    // attached.
                    if (this._model.WebControl == null)
                    {
                        this.ViewDataBind(value, value);
                    }

                    var dt = this._model.DataSource;
                }
            }
        }



        [Bindable(true),
        Category("NigGrid"),
        DefaultValue(null),
        Description("Ein Rowfilter in SQL Syntax kann angegeben werden. Es werden nur Zeilen angezeigt, auf die der Filter zutrifft")
        ]
        public string RowFilter
        {
            // RowFilter and SortExpression pass straight through to the model, which holds the
            // only copy of each.
            get
            {
                return this._model.RowFilter;
            }
            set
            {
                this._model.RowFilter = value;
            }
        }


        [Bindable(true),
        Category("NigGrid"),
        DefaultValue(null),
        Description("Eine Default-Sortierung in SQL Syntax kann angegeben werden.")
        ]
        public String SortExpression
        {
            get
            {
                return this._model.SortExpression;
            }
            set
            {
                this._model.SortExpression = value;
            }
        }

        [Bindable(true),
        Category("Sonstiges"),
        DefaultValue(AutoImportEnum.None),
        Description("Komplette DataView wird gerendert.")
        ]
        public AutoImportEnum AutoImportColumns
        {
            get;
            set;
        }

        [Bindable(true),
        Category("Sonstiges"),
        DefaultValue(null),
        Description("Spaltenname, in dem die Enabled-Bool der gesamten Row steht. Default Value: 'Enabled' . Funktioniert nicht, wenn RowEnabledCondition angegeben ist.")
        ]
        public string RowEnabledColumn
        {
            get;
            set;
        }

        [Bindable(true),
        Category("Sonstiges"),
        DefaultValue(null),
        Description("Es wird die RowEnabledColumn mit RowFilterCondition erstellt. RowEnabledColumn darf also nicht im Dt sein; sollte RowEnabledColumn im Dt sein, wird sie gelöscht und eine neue mit condition erstellt.")
        ]
        public string RowEnabledCondition
        {
            get;
            set;
        }

        [Bindable(true),
        Category("Sonstiges"),
        DefaultValue(null),
        Description("Spaltenname, in dem die DeletingAllowed-Bool der gesamten Row steht. Default Value: 'DeletingAllowed' . Funktioniert nicht, wenn RowDeletingAllowedColumn angegeben ist.")
        ]
        public string RowDeletingAllowedColumn
        {
            get;
            set;
        }

        [Bindable(true),
        Category("Sonstiges"),
        DefaultValue(null),
        Description("Es wird die RowDeletingAllowedColumn mit RowDeletingAllowedCondition erstellt. RowDeletingAllowedColumn darf also nicht im Dt sein; sollte RowDeletingAllowedColumn im Dt sein, wird sie gelöscht und eine neue mit condition erstellt.")
        ]
        public string RowDeletingAllowedCondition
        {
            get;
            set;
        }


        [Bindable(true),
        Category("Sonstiges"),
        DefaultValue(null),
        Description("alle _ im Spaltennamen werden ersetzt. Form: 'x,y,z' und Caption '1_2_3_4' => '1x2y3z4'")
        ]
        public string AutoImportColumnsRenamePattern
        {
            get;
            set;
        }


        /// <summary>
        /// Persisted as an inner property, so columns are declared as nested markup inside the grid
        /// tag, and ParseChildren(true) turns that markup into property content. The list is
        /// readonly and has no setter, so callers add to it rather than replace it.
        /// </summary>
        [Category("NigGrid")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(NigGrid))]
        public NigGrid.NigColumnList Columns
        {
            get {
                return _columns;
            }
        }
                     

        /// <summary>
        /// Readonly list with no setter: names are added to it, and the same list instance lasts as
        /// long as the control, as does AutoInvisColumns below.
        /// </summary>
        [Bindable(true),
        Category("Sonstiges"),
        Description("Spaltennamen, die 'Hidden' gerendert werden sollen in einer Liste")]
        [TemplateContainer(typeof(NigGrid))]
        public List<string> AutoHiddenColumns
        {
            get
            {
                return _autoHiddenColumns;
            }

        }

        /// <summary>
        /// Returns the one NigSettings instance created with the control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [PersistenceMode(PersistenceMode.Attribute)]
        [TemplateContainer(typeof(NigGrid))]
        public NigSettings Settings
        {
            get
            {
                return settings;
            }
        }

        [Bindable(true),
        Category("Sonstiges"),
        Description("Spaltennamen, die ausgeblendet werden sollen, in einer Liste")]
        public List<string> AutoInvisColumns
        {
            get
            {
                return _autoInvisColumns;
            }
        }

        /// <summary>
        /// Backed by _UseUserSettings, which the constructor sets to true.
        /// </summary>
        public bool UseUserSettings
        {
            get
            { 
                return _UseUserSettings; 
            }

            set
            {
                _UseUserSettings = value;
            }
        }

        [Bindable(true),
        DefaultValue(true),
        Category("Sonstiges"),
        Description("Wenn true wird der Button für Excel Export angezeigt")
        ]
        public bool ExportExcel
        {
            get;
            set;
        }

        [Bindable(true),
        DefaultValue(true),
        Category("Sonstiges"),
        Description("1. Zeile mit 'Export aus eCert von User am <>' weg")
        ]
        public bool ExportExcelNoHeaderTextRow
        {
            get;
            set;
        }

        [Bindable(true),
        DefaultValue(true),
        Category("Sonstiges"),
        Description("Wenn true, werden die Änderungen der RowHistory oben angezeigt... RowStateID 0 muss ganz oben in DataSource sein")
        ]
        public bool RowHistoryCssActive
        {
            get;
            set;
        }


        [Bindable(true), DefaultValue(GridButtonsTarget.FirstPanel), Description("Gibt an ob und wo das Grid Buttons hinzufügen soll")]
        public GridButtonsTarget GridButtonTarget
        {
            get;
            set;
        }

        [Bindable(true), DefaultValue(null), Description("die ID eines KoPanel Controls, wo das Grid die Buttons einfügen soll")]
        public string GridButtonPanelID
        {
            get;
            set;
        }

       
        [Bindable(true), Category("Sonstiges"), DefaultValue(""), Description("Theme (für Abweichungen und Maßnhamen - oldStyle - verwendet")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Theme
        {
            get;
            set;
        }

        /// <summary>
        /// Reads and writes settings.EnableHoverStyles, so this value and the Settings object share
        /// one state.
        /// </summary>
        [Bindable(true), Category("NigGrid"), DefaultValue(true), Description("Bei Mouseover wird Zeile markiert, implizit true.")]
        public bool EnableHoverStyles
        {
            get
            {
                return settings.EnableHoverStyles;
            }
            set
            {
                settings.EnableHoverStyles = value;
            }
        }

        /// <summary>
        /// Nullable so that null stands for no configured width.
        /// </summary>
        [Bindable(true), Category("NigGrid"), DefaultValue(null), Description("Default Spalten Breite. Implizit 100px von Infragistics gesetzt. Spaltenbreite notwendig damit horizontales Grid Scrollen greift.")]
        public Unit? DefaultColumnsWidth
        {
            get;
            set;
        }

        [Bindable(true), Category("NigGrid"), DefaultValue(null), Description("mindest Höhe auf den Grid Scrollcontainer. Wird manuell gemacht, Seiteneffektegefahr! :)")]
        public int? MinHeightGridScrollContainer
        {
            // A stored value of zero or less reads as null. Null passes that test; for an EditGrid
            // it is replaced by 150 and stored, so later reads return 150 even if Type changes
            // afterwards. Examples: 0 gives null, null on an EditGrid gives 150, null on other
            // grid types gives null, and 300 gives 300.
            get
            {
                if(this._minHeightScrollContainer <= 0){
                    return null;
                }
                if( this.Type == GridModel.GridType.EditGrid && !this._minHeightScrollContainer.HasValue ) {
                    this._minHeightScrollContainer = 150;
                }
                return this._minHeightScrollContainer; 
            }
            set
            {
                _minHeightScrollContainer = value;
            }
        }

        [Bindable(true), Category("NigGrid"), DefaultValue(true), Description("Letzte Spalte auf Restbreite. Implizit true.")]
        public bool AutoFitLastColumn
        {
            // Forced to false while Grouping is on without MultiColumnHeaders, whatever was set;
            // otherwise it returns _autofitlastcolumn, which starts true.
            get
            {
                if (Grouping && !MultiColumnHeaders)
                {
                    return false;
                }
                return _autofitlastcolumn;
            }
            set
            {
                _autofitlastcolumn = value;
            }
        }

        [Bindable(true), Category("NigGrid"), DefaultValue(false), Description("Spaltenbreite per Drag and Drop ändern. Implizit false.")]
        public bool Resizing
        {
            get;
            set;
        }

        [Bindable(true), Category("NigGrid"), DefaultValue(false), Description("Resize the column to the size of the longest currently visible cell value. Implizit false.")]
        public bool ResizingAllowDoubleClickToResize
        {
            get;
            set;
        }

        [Bindable(true), Category("NigGrid"), DefaultValue(null), Description("The width in pixels of the resizing handle which is position at the right side of each resizeable column header. Implizit 5.")]
        public int? ResizingHandleTreshold
        {
            get;
            set;
        }

        [Bindable(true), Category("NigGrid"), DefaultValue(null), Description("igEdit: Zeigt Fertig|Abbrechen an. Implizit true.")]
        public bool? EditingShowDoneCancelButtons
        {
            get;
            set;
        }

        [Bindable(true), Category("NigGrid"), DefaultValue(false), Description("igEdit: Ganz oben 'Neue Zeile hinzufügen'. Implizit false.")]
        public bool EditingEnableAddRow
        {
            get;
            set;
        }

        [Bindable(true), Category("NigGrid"), DefaultValue(false), Description("igEdit: Soll bei EditGrid nicht in der Toolbar sein.")]
        public bool EditingEnableAddRowNotAsToolbarbutton
        {
            get;
            set;
        }

        [Bindable(true), Category("NigGrid"), DefaultValue(true), Description("igEdit: Zeile löschen. Implizit false, muss aber igEdit sein.")]
        public bool EditingEnableDeleteRow
        {
            get;
            set;
        }

        [Bindable(true), Category("NigGrid"), Description("wenn true wird das grid nicht durchgegangen um die ig-editing-cell auf editierbare Zellen zu legen.")]
        public bool EditingDisableShowCellIsEditable
        {
            get;
            set;
        }

        [Bindable(true), Category("NigGrid"), DefaultValue(NigFeatureUpdating.EditModeEnum.cell), Description("igEdit: Cell oder Row. Implizit cell.")]
        public NigFeatureUpdating.EditModeEnum EditingMode
        {
            get;
            set;
        }

        [Bindable(true), Category("NigGrid"), DefaultValue(false), Description("Clientseitige Filter in der Tabellenkopfzeile, implizit false.")]
        public bool Filtering
        {
            get;
            set;
        }

        [Bindable(true), Category("NigGrid"), DefaultValue(false), Description("Single == direkt im Kopf, Advanced == mit Modalfenster, implizit single.")]
        public NigFeatureFiltering.FilteringMode FilteringMode
        {
            get;
            set;
        }

        #endregion


        #region Private Feilder
        /// <summary>
        /// The designer attributes sit on the private backing field of UseUserSettings; the public
        /// property itself carries none.
        /// </summary>
        [Bindable(true),
        DefaultValue(true),
        Category("Sonstiges"),
        Description("Wenn true werden User-Grideinstellungen geladen und gespeichert")]
        private bool _UseUserSettings;
        /// <summary>
        /// Null until set; MinHeightGridScrollContainer reads it and may fill it in.
        /// </summary>
        private int? _minHeightScrollContainer;
        private RenderType _renderAs = RenderType.Grid;
        /// <summary>
        /// Readonly backing collections: each is created once per control and exposed through
        /// getter-only properties, so their contents change but the instances do not.
        /// </summary>
        private readonly NigColumnList _columns = new NigColumnList();
        private readonly List<string> _autoHiddenColumns = new List<string>();
        private readonly NigSettings settings = new NigSettings();
        private readonly List<string> _autoInvisColumns = new List<string>();
        /// <summary>
        /// Private working collections, created empty with each control.
        /// </summary>
        private readonly List<string> _tempColumns = new List<string>();
        private bool _autofitlastcolumn = true;
        /// <summary>
        /// Starting values for paging and virtualization; the nullable counts start at 0, not at
        /// null.
        /// </summary>
        private string _DBPagingTotalCountColumn = "PagingTotalCount";
        private VirtualizationModeEnum _VirtualizationMode = VirtualizationModeEnum.Continuous;
        private int? _pagingPageCountLimit = 0;
        private readonly Dictionary<string, string> _editModeKeys = new Dictionary<string, string>();
        #endregion


        #region Feature Properties

        #region Paging

        /// <summary>
        /// The designer attributes here are placed on a private field; the page size starts at 10.
        /// </summary>
        [Bindable(true), Category("NigGrid"), DefaultValue(10), Description("Paging Page Size")]
        private int _pagingPageSize = 10;
        private bool? _pagingShowPageSizeDropDown = false;
        private int? _pagingVisiblePageCount = 0;

        #endregion
        #region Updating

        /// <summary>
        /// Parsed from the string "26px" when the control is created. The width field below starts
        /// as Unit.Empty, so an unset width can be told apart from this default.
        /// </summary>
        private Unit _selectionRowSelectorColumnWidthDefault = new Unit("26px");

        private Unit _selectionRowSelectorColumnWidth = Unit.Empty;
        

        /// <summary>
        /// Serverseitige Löschfunktion name
        /// </summary>
        
        private string _rowDeletingFunction = "Nig.rowDeleting";


        #endregion

        #endregion


        #region Language Labels

        /// <summary>
        /// German default label texts, held per control instance as plain fields.
        /// </summary>
        private string _lbltreffer = "Treffer:";
        private string _lblDelMsg = "Möchten Sie diese Zeile wirklich löschen?";
        private string _lblRequired = "Erforderliche Information - bitte geben Sie zumindest eine Zeile an.";
        private string _lbladdRowLabel = "Neue Zeile einfügen";
        private string _lbladdRowTooltip = "Mit einem Klick eine neue Zeile hinzufügen";
        private string _lbldone = "Fertig";
        private string _lblcancel = "Abbrechen";
        private string _lbldeleteRowTooltip = "Zeile löschen";
        
        #endregion

                        
        private string _sprache;

        #region ImageUrl

        private bool _userEditingColumnSettingsAllowed;

        /// <summary>
        /// Per-instance flags; each starts false for a new control.
        /// </summary>
        private bool _addedSettingsButtonToPanelLocalToolbar = false;
        private bool _addedDeletingButtonToPanelLocalToolbar = false;
        private bool _addedAddButtonToPanelLocalToolbar = false;

        /// <summary>
        /// Public constant holding a relative image path for the settings icon.
        /// </summary>
        public const string UsrsettingsImg = "images/2013/icon/settings16.png";

        private const string _CssCol = "CssPostFix";

        #endregion


        #region Kleinvieh

        /// <summary>
        /// Script call text kept as a constant string; its argument is used exactly as written.
        /// </summary>
        private const string SearchPostBackCommand = "__NPostBack(20);";

        private Boolean _loadComboRes = false;

        private Boolean _selectionEnableCheckboxes = false;

        #endregion

        #region RowSelectColumn


        const string _selectionOnRowSelected = " Nig.rowSelectionChanged ";

        #endregion // RowSelectColumn


        #region FeatureProperties for Updating/Deleting/Adding

        /// <summary>
        /// Fixed column names for the delete and add columns.
        /// </summary>
        private const string ColumnNameDelColumn = "_Del";
        private const string ColumnNameAddColumn = "_Add";

        #endregion


        #region Settings

        /// <summary>
        /// Both start null and stay unset until assigned.
        /// </summary>
        private string _stateHeaderImgUrl;
        private string _stateHeaderOnClick;

        #endregion
    }


}
