/*
 * Shows the sanction-and-deadline work items of one inspection order in a grid, with a toolbar to
 * create, edit, delete, extend, finish, re-status, remind, copy, paste and pass rows on to
 * checklists. The menu name given to the constructor fixes one of two modes: the plain list from
 * GetSanktionsUndFristenManagement, or the history list from
 * GetSanktionsUndFristenManagementHistory filtered by ID_ChecklistFilter. The mode decides which
 * loader refills the shared list field and which buttons stay visible. DataBind must run before
 * the toolbar handlers, because it stores InspectionOrder, loads the list and binds it to the
 * grid. Localize and the selection handler then enable most buttons from localization flags
 * combined with InspectionOrder.CanEdit. Copy and paste go through a shared in-memory clipboard
 * whose change event is subscribed in the constructor and removed in Dispose, and the font level
 * scales only the grid font.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using Ecert.Onsite.Modules.InspectionOrder.InspectionPages;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Core;

using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using Ecert.Onsite.Modules.InspectionOrder.Classes;
using Ecert.Onsite.Document;
using ValnoVio.eCInterfaces.Controls;
using Infragistics.Win.UltraWinGrid;


namespace Ecert.Onsite.Modules.InspectionOrder.SanctionDeadline
{
    /// <summary>
    /// Inspection page hosting the sanction and deadline grid. IHandleCustomSettings stores
    /// FontLevel between sessions, and IFontSizeChange lets a host step the grid font up and down
    /// within the configured range.
    /// </summary>
    public class SanctionDeadlinePage : InspectionPageBase, IHandleCustomSettings, IFontSizeChange
    {
        #region Konstanten

        /// <summary>
        /// Menu name for the plain list mode. It is also the default of m_MenueName.
        /// </summary>
        public const string _SanktionUndFristenManagement = "SanktionUndFristenManagement";
        /// <summary>
        /// Menu name for the history mode. It is also the localization group that SetToolbarMode
        /// and Reload read for the ApplyToChecklist visibility flag in both modes, and the group
        /// that Localize uses in history mode.
        /// </summary>
        public const string _SanktionUndFristenManagementHistFrist = "SanktionUndFristenManagementHistFrist";

        #endregion

        #region Attribute

        /// <summary>
        /// Compared with the two constants in every mode switch. A value matching neither leaves
        /// the list field as it was in SetToolbarMode and Reload, and Localize keeps the workflow
        /// localization group.
        /// </summary>
        private string m_MenueName = _SanktionUndFristenManagement; //Default Wert

        /// <summary>
        /// List currently behind the grid. Loaders replace it as a whole, while New and
        /// PasteClipboardRows append to it before the grid is rebound.
        /// </summary>
        private List<SanktionUndFristenManagement> SanktionUndFristenManagement;

        /// <summary>
        /// Resolved by the field initializer, which runs before the constructor body, so the
        /// service is available to every method including InitializeComponent-driven events.
        /// </summary>
        private ILocalizationService localizationService = ServiceManager.Current.GetService<ILocalizationService>();

        /// <summary>
        /// Grid font captured before any scaling. setFontLevel always scales from this base, so
        /// repeated steps do not compound rounding.
        /// </summary>
        private Font FontDefault;

        /// <summary>
        /// True shows only active entries. The flag is passed to both loaders and toggled through
        /// SetActiveFilter. Finish and StatusMore reload only while it is true, because completed
        /// rows then have to leave the list.
        /// </summary>
        private bool aktivOnly = true;

        /// <summary>
        /// Gets a value indicating whether the current user is allowed to edit the object bound to this page.
        /// </summary>
        protected override bool CanEdit
        {
            // Reads the bound order, so it is only usable after DataBind has set InspectionOrder.
            get { return InspectionOrder.CanEdit; }
        }

        /// <summary>
        /// Checklist IDs passed to the history loader. It is read at every history reload, so a
        /// change takes effect on the next Reload, SetToolbarMode or filter toggle.
        /// </summary>
        public Guid[] ID_ChecklistFilter { get; set; }

        /// <summary>
        /// Combined with a localization visibility flag for the ApplyToChecklist button. False
        /// keeps the button hidden whatever localization says.
        /// </summary>
        public bool AllowApplyToChecklist { get; set; }

        /// <summary>
        /// Triggered when checklist workflow items are applied to checklist points.
        /// </summary>
        public event EventHandler<ApplyToChecklistEventArgs> ApplyToChecklist;

        #endregion

        #region Konstruktor

        /// <summary>
        /// Sets the mode before anything else reads it. The grid font can only be captured after
        /// InitializeComponent has created the grid. With the defaults 3, 0 and 20, FontLevel
        /// ranges from 0 to 3 and FontProzent from 100 to 160.
        /// </summary>
        public SanctionDeadlinePage(string menueName)
        {
            m_MenueName = menueName;
            InitializeComponent();

            ISystemSettingsService systemSettingsService = ServiceManager.Current.GetService<ISystemSettingsService>();
            FontDefault = grdSanktionen.Font;
            FontMaxLevel = systemSettingsService.GetSetting<int>("FormChangeFontSize.MaxIncrease", 3);
            FontMinLevel = systemSettingsService.GetSetting<int>("FormChangeFontSize.MaxDecrease", 0);
            FontStepInProzent = systemSettingsService.GetSetting<int>("FormChangeFontSize.IncreaseInPercent", 20);
            // Subscribes to a static shared clipboard. Dispose removes the handler, because the
            // static event would otherwise keep this page reachable.
            InMemoryClipboard.SanktionUndFristenManagementClipboard.ClipboardChanged += SanktionUndFristenManagementClipboard_ClipboardChanged;
        }

        #endregion

        /// <summary>
        /// SetToolbarMode refills the list field and the button visibility on every activation.
        /// Binding the list to the grid happens in DataBind, Reload and the toolbar handlers.
        /// </summary>
        internal override void Activate()
        {
            base.Activate();
            SetToolbarMode();
        }

        /// <summary>
        /// Entry point after construction. It stores the order, loads data, configures colours and
        /// strikeout, and only then binds the grid.
        /// </summary>
        internal override void DataBind(Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder)
        {
            // Stored first, because SetToolbarMode and the lookup lambdas built later in
            // formatGrid read InspectionOrder and its Storage.
            InspectionOrder = inspectionOrder;
            //Clipboard changed evt anstossen 
            SanktionUndFristenManagementClipboard_ClipboardChanged(this, EventArgs.Empty);

            //Database Storage is now available (i.e. could not be filled from the constructor).
            SetToolbarMode();

            // Rows grow to fit multi-line text such as remarks and measure descriptions.
            grdSanktionen.AutoSizeRows = true;

            // Cleared first so that repeated DataBind calls do not stack the same colour rule.
            grdSanktionen.Colors.Clear();
            // Colour rule on column Ueberfaellig with red as the row colour. The index 2 and the
            // description target are passed to ColorColDefinition as they stand.
            grdSanktionen.Colors.Add(new ColorColDefinition(2, "Ueberfaellig")
            {
                AnwendenAuf = ColorColDefinition.AnwendenAufEnum.description,
                RowColor = System.Drawing.Color.Red
            });

            var systemSettingsService = ServiceManager.Current.GetService<ISystemSettingsService>();
            // Only the exact lowercase string "true" enables strikeout. "True" or a missing
            // setting, which defaults to empty, leaves it off. formatGrid repeats this check once
            // the Erledigt column is known to exist.
            if ("true" == systemSettingsService.GetSetting<string>("InaktiveAbweichungenDurchstreichen", string.Empty))
            {
                grdSanktionen.StrikeoutCol = "Erledigt";
            }

            // Runs after the colour rules and the strikeout column are set, so that both are taken
            // into account.
            grdSanktionen.CheckForRowColors();

            // Limits the grid to the top band. formatGrid also hides every band from index 1
            // onward.
            grdSanktionen.DisplayLayout.MaxBandDepth = 1;

            // The base binding runs after the grid configuration and before the DataSource is
            // assigned.
            base.DataBind(InspectionOrder);

            // The list was just filled by SetToolbarMode for the current mode.
            grdSanktionen.DataSource = SanktionUndFristenManagement;
            // A double-click on a row opens the detail dialog through openDetail.
            grdSanktionen.DoubleClickRow += grdSanktionen_DoubleClickRow;
        }

        #region Toolbar füllung
        /// <summary>
        /// Loads the list for the current mode and sets button visibility, without rebinding the
        /// grid. Plain mode leaves the visibility of the other buttons to Localize.
        /// </summary>
        private void SetToolbarMode()
        {
            switch (m_MenueName)
            {
                case _SanktionUndFristenManagement:
                    SanktionUndFristenManagement = InspectionOrder.GetSanktionsUndFristenManagement(this.aktivOnly);
                    break;

                case _SanktionUndFristenManagementHistFrist:
                    SanktionUndFristenManagement = InspectionOrder.GetSanktionsUndFristenManagementHistory(this.aktivOnly, ID_ChecklistFilter);
                    // History mode hides every toolbar item except AktiveOnly and Edit. The
                    // following lines then show Copy again and keep Paste hidden.
                    foreach(ToolStripItem item in tooSanktionUndFristenManagement.Items)
                    {
                        if( item != tbbSanktionUndFristenManagement_AktiveOnly && item != tbbSanktionUndFristenManagement_Edit)
                        {
                            item.Visible = false;
                        }               
                    }
                    tbbSanktionUndFristenManagement_Edit.Visible = true;
                    tbbSanktionUndFristenManagement_Copy.Visible = true;
                    tbbSanktionUndFristenManagement_Paste.Visible = false;                    
                    break;
            }

            // Evaluated in both modes, and always against the history localization group. Localize
            // later sets the same property from its own chosen group.
            tbbSanktionUndFristenManagement_ApplyToChecklist.Visible =
                this.AllowApplyToChecklist &&
                this.localizationService.GetObject(_SanktionUndFristenManagementHistFrist).GetVisible(
                    "tbbSanktionUndFristenManagement_ApplyToChecklist");
        }
        #endregion

        /// <summary>
        /// Same loading and visibility rules as SetToolbarMode, but the new list is also bound to
        /// the grid. openDetail calls it after a dialog closes with OK.
        /// </summary>
        public void Reload()
        {
            switch (m_MenueName)
            {
                case _SanktionUndFristenManagement:
                    SanktionUndFristenManagement = InspectionOrder.GetSanktionsUndFristenManagement(this.aktivOnly);
                    grdSanktionen.DataSource = SanktionUndFristenManagement;
                    break;

                case _SanktionUndFristenManagementHistFrist:
                    SanktionUndFristenManagement = InspectionOrder.GetSanktionsUndFristenManagementHistory(this.aktivOnly, ID_ChecklistFilter);
                    grdSanktionen.DataSource = SanktionUndFristenManagement;
                    foreach (ToolStripItem item in tooSanktionUndFristenManagement.Items)
                    {
                        if (item != tbbSanktionUndFristenManagement_AktiveOnly && item != tbbSanktionUndFristenManagement_Edit)
                        {
                            item.Visible = false;
                        }
                    }
                    tbbSanktionUndFristenManagement_Edit.Visible = true;
                    tbbSanktionUndFristenManagement_Copy.Visible = true;
                    tbbSanktionUndFristenManagement_Paste.Visible = false;
                    break;
            }

            tbbSanktionUndFristenManagement_ApplyToChecklist.Visible =
                this.AllowApplyToChecklist &&
                this.localizationService.GetObject(_SanktionUndFristenManagementHistFrist).GetVisible(
                    "tbbSanktionUndFristenManagement_ApplyToChecklist");
        }

        /// <summary>
        /// formatGrid acts on whatever columns the current DataSource produced, and Localize then
        /// applies texts and the button states.
        /// </summary>
        public override void RefreshSettings()
        {
            base.RefreshSettings();
            this.formatGrid();
            Localize();
        }

        #region Implementation of IHandleCustomSettings

        /// <summary>
        /// Loads the custom settings of this controls using <paramref name="setting"/> and handles them internally.
        /// </summary>
        public void LoadCustomSettings(SettingsHolder setting)
        {
            // int.MinValue marks that no level was stored. Only a stored level reaches
            // setFontLevel, so without one the default font stays untouched. The stored value is
            // applied as is, without the CanIncrease or CanDecrease checks.
            if (setting.GetSetting<int>("FontLevel", int.MinValue) != int.MinValue)
            {
               setFontLevel(setting.GetSetting<int>("FontLevel", this.FontLevel));
            }
        }

        /// <summary>
        /// Saves the custom settings of this controls.
        /// </summary>
        public void SaveCustomSettings(SettingsHolder setting)
        {
            // Saves the current level even when it is 0, so a reset to the default size is kept as
            // well.
            setting.SetSetting<int>("FontLevel", this.FontLevel);
        }

        #endregion

        /// <summary>
        /// Paste is enabled only when the workflow localization allows it and the shared clipboard
        /// holds rows. DataBind calls this once directly, so the button state is correct before any
        /// clipboard event fires.
        /// </summary>
        private void SanktionUndFristenManagementClipboard_ClipboardChanged(object sender, EventArgs e)
        {
            tbbSanktionUndFristenManagement_Paste.Enabled = (localizationService.GetObject("SanktionUndFristenManagementWorkflow").GetEnabled(
                "tbbSanktionUndFristenManagement_Paste")) && !InMemoryClipboard.SanktionUndFristenManagementClipboard.IsEmpty;
        }

        #region Farbliche Markierung der Zeilen

        /// <summary>
        /// Rebuilds the whole grid layout: bands, modes, read-only overrides, hidden columns,
        /// lookup lists, date formats, image columns and the filter row.
        /// </summary>
        private void formatGrid()
        {
            var grid = grdSanktionen;
            // Every column in every band starts excluded from the column chooser before SetModes
            // configures the grid.
            ResetColumnChooser();

            // Paired with EndUpdate at the end, so the many layout changes are painted once.
            grid.BeginUpdate();
            // Starts at 1, so only the top band with index 0 remains visible.
            for (int band = 1; band < grdSanktionen.DisplayLayout.Bands.Count; band++)
            {
                grdSanktionen.DisplayLayout.Bands[band].Hidden = true;
            }

            grid.SetModes(ECUltraGrid.GridModes.OnlyPreDefinedAnzeigen | ECUltraGrid.GridModes.ColumnChooser | ECUltraGrid.GridModes.ColumnMover);

            // AllowUpdate False here, plus all cells disabled further down, keeps the grid
            // read-only. Changes go through the dialogs and toolbar handlers.
            grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.Yes;
            grid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;

            grid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            grid.DisplayLayout.GroupByBox.Hidden = false;
            // Replaces the EditAndSelectText click action from the designer, so a click selects
            // the whole row. The toolbar handlers work on those selected rows.
            grid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            grid.DisplayLayout.Bands[0].Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            // Extended selection on band 0 lets bulk actions such as Extend, Finish and StatusMore
            // act on several rows at once.
            grid.DisplayLayout.Bands[0].Override.MaxSelectedRows = -1;

            var systemSettingsService = ServiceManager.Current.GetService<ISystemSettingsService>();
            // Same lowercase "true" rule as in DataBind, applied only when the Erledigt column is
            // present.
            if (grdSanktionen.DisplayLayout.Bands[0].Columns.Exists("Erledigt"))
            {
                if ("true" == systemSettingsService.GetSetting<string>("InaktiveAbweichungenDurchstreichen", string.Empty))
                {
                    grdSanktionen.StrikeoutCol = "Erledigt";
                }

            }

            // "3" is the same StatusIcon value that the image map below shows with the
            // notebook_del icon and that grdSanktionen_AfterSelectChange checks to disable
            // editing.
            if (grid.DisplayLayout.Bands[0].Columns.Exists("StatusIcon"))
            {
                grid.DeletedCol = "StatusIcon";
                grid.DeletedFilter = "3";
            }

            // Link and Dokumente are hidden directly, while the names below are only collected and
            // take effect at HideSystemHiddenColums.
            GridFormator.HideColumns(new[] { "Link", "Dokumente" }, grid.DisplayLayout.Bands[0].Columns);
            grid.SystemHiddenColumns.AddRange(new[] { "VonAbweichung", "AbwLoaded", "_IsReadOnly", 
                                                        "FMSanktionsstufenModell", "FMSanktionsStufe", 
                                                        "PK_FristenManagement", "ID_Fristenmanagement", 
                                                        "FK_KontrollModus", "FK_ID", "FK_Person", "FK_Art", "FK_FristStatus",
                                                        "FK_KonZertDienstleistung", "FK_KontrollArt", "FK_Verantwortlichkeit", 
                                                        "FK_FristVon", "Zeiteinheit", "WorfklowUeberfaellig", "AktText", "AbwKursiv", "MassKursiv",
                                                        "FK_Sanktionsstufe", "FK_SanktionsstufenModell", "FK_PersonVerantwortlich",
                                                        "FK_AnsprechPerson", "FK_Konzertsammelauftrag",
                                                        "FK_Konzertsaison", "FK_Kontrolle", "FK_WFInstanz", "FK_WFSchritt",
                                                        "FK_Aktionskategorie", "FK_MassnahmenStatus", "FK_ErfuellungsnachweisStatus",
                                                        "MassnahmeLocked", "AbweichungLocked",
                                                        "IsMasterCL", "IsChildCL", "FK_MassMaster", "StatusErledigtAm",
                                                        "FK_StatusErlegitDurch", "ErledigtDurch",
                                                        "VerknuepftePerson", "VerknuepfungMasterPerson", "FK_WFSchrittKZA",
                                                        "CanEditQuestion", "AllowUndo", "FK_FristenManagementPending", 
                                                        "isReadOnly", "Documents", "Sanktionsmodell", "RootCauseAnalysis", "ExtendAnalysis",
                                                        "ImplementationCheck", "ParentClusterID_ChecklistenChilds"});

            // These foreign-key columns stay visible because each one is turned into a lookup list
            // below.
            grid.VisibleFKColums.Add("FK_Fristart");
            grid.VisibleFKColums.Add("FK_Info1");
            grid.VisibleFKColums.Add("FK_Info2");
            grid.VisibleFKColums.Add("FK_Info3");
            grid.VisibleFKColums.Add("FK_AbweichungKategorie");

            // The lambda fills the dropdown from a Storage table, using PK_ST as the value and
            // Bezeichnung as the text, sorted by "Reihung, Bezeichnung". SetColumnToList may
            // return null, so the alignment is only set when the column was found.
            var column = grid.SetColumnToList("FristVerantwortlich", () =>
                                    grdSanktionen.fillFromTable(InspectionOrder.Storage.Dt_STKontrollbegleitung,
                                                                "PK_ST", "Bezeichnung", false,
                                                                "Reihung, Bezeichnung"));

            if (column != null)
            {
                column.CellAppearance.TextHAlign = Infragistics.Win.HAlign.Left;
            }

            
            // The remaining lookups also pass "" and 0 to fillFromTable, and their returned
            // columns are not used.
            grid.SetColumnToList("FK_Fristart", () =>
                                    grdSanktionen.fillFromTable(InspectionOrder.Storage.Dt_STFristart,
                                                                "PK_ST", "Bezeichnung", false,
                                                                "Reihung, Bezeichnung", "", 0));

            grid.SetColumnToList("FK_AbweichungKategorie", () =>
                                    grdSanktionen.fillFromTable(InspectionOrder.Storage.Dt_STAbweichungKategorie,
                                                                "PK_ST", "Bezeichnung", false,
                                                                "Reihung, Bezeichnung", "", 0));

            grid.SetColumnToList("FK_Info1", () =>
                                    grdSanktionen.fillFromTable(InspectionOrder.Storage.
                                        Dt_STFMInfo1, "PK_ST", "Bezeichnung", false,
                                                                "Reihung, Bezeichnung", "", 0));
            grid.SetColumnToList("FK_Info2", () => grdSanktionen.fillFromTable(InspectionOrder.Storage.
                                Dt_STFMInfo2, "PK_ST", "Bezeichnung", false,
                                                        "Reihung, Bezeichnung", "", 0));
            grid.SetColumnToList("FK_Info3", () =>
                        grdSanktionen.fillFromTable(InspectionOrder.Storage.
                        Dt_STFMInfo3, "PK_ST", "Bezeichnung", false,
                                                "Reihung, Bezeichnung", "", 0));

            // Each listed column present in band 0 gets the current culture's short date pattern.
            // For example, de-DE shows "dd.MM.yyyy" and en-US shows "M/d/yyyy", so time parts are
            // not displayed. Keys that are missing are skipped.
            foreach (string key in new[] { "ErledigtAm", "FaelligAm", "NaechsteErinnerung", "FertigstellungBis", 
                                            "Anmerkung", "FristVerantwortlich", "FK_Fristart", "KontrollDatum",
                                            "DatumZertifizierung", "MaxDatum", "FristVonDatum", "CreateDate", "ExtendedAnalysisDeadline", 
                                            "ImplementationCheckDeadline", "LastUpdate"})
            {
                if (grdSanktionen.DisplayLayout.Bands[0].Columns.Exists(key))
                {
                    grdSanktionen.DisplayLayout.Bands[0].Columns[key].Format = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern.ToString();
                }                
            }

            // Shows cell values as icons. Begr maps 0 to a red bullet and 1 to a green one, and
            // the last argument 18 is passed to every call in the same way.
            grid.SetImageCol<int, Bitmap>("Begr", new Dictionary<int, Bitmap>() {
                                            {0, eCert.Resources.Common.bullet_red_16x16},
                                            {1, eCert.Resources.Common.bullet_green_16x16}
                                        }, 18);

            grid.SetImageCol<bool, Bitmap>("ParentCluster", new Dictionary<bool, Bitmap>() {
                                            {true, eCert.Resources.Common.cluster_16x16}
                                        }, 18);

            grid.SetImageCol<bool, Bitmap>("WorfklowUeberfaellig", new Dictionary<bool, Bitmap>() {
                                            {true, eCert.Resources.Common.bullet_red_16x16},
                                            {false, eCert.Resources.Common.bullet_green_16x16}
                                        }, 18);

            // Indices 0 and 1 of imlVerknuepft hold link.png and link_PfeilTrans.png, as set in
            // InitializeComponent.
            grid.SetImageCol<int, Image>("Verknuepft", new Dictionary<int, Image>() {
                                            {0, imlVerknuepft.Images[0]},
                                            {1, imlVerknuepft.Images[1]}
                                        }, 18);

            grid.SetImageCol<int, Bitmap>("Dokumente", new Dictionary<int, Bitmap>() {
                                            {1, eCert.Resources.Common.attachment_16x16}
                                        }, 18);

            // The five StatusIcon values 0 to 4 each get their own notebook icon. Value 3 is also
            // the DeletedFilter set above.
            grid.SetImageCol<int, Bitmap>("StatusIcon", new Dictionary<int, Bitmap>() {
                                            {0, eCert.Resources.Common.notebook_pref_16x16},
                                            {1, eCert.Resources.Common.notebook_edit_16x16},
                                            {2, eCert.Resources.Common.notebook_add_16x16},
                                            {3, eCert.Resources.Common.notebook_del_16x16},
                                            {4, eCert.Resources.Common.notebook_trans_16x16}
                                        }, 18);

            // Hides the collected system columns first and then lets the grid hide whatever else
            // it hides automatically.
            grdSanktionen.HideSystemHiddenColums();
            grdSanktionen.AutoHideColumns();

            // Disabling every cell in band 0 blocks in-grid editing, while the row selection used
            // by the toolbar handlers stays possible.
            foreach (UltraGridColumn col in grdSanktionen.DisplayLayout.Bands[0].Columns)
            {
                col.CellActivation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
                col.Header.FixedHeaderIndicator = Infragistics.Win.UltraWinGrid.FixedHeaderIndicator.Button;
            }

            // Turns on the filter row; EndUpdate then paints the finished layout.
            grdSanktionen.ShowFilterRow(true, true);
            grid.EndUpdate();
        }

        /// <summary>
        /// Applies to all bands, including the ones hidden by formatGrid.
        /// </summary>
        private void ResetColumnChooser()
        {
            foreach (var band in grdSanktionen.DisplayLayout.Bands)
            {
                foreach (UltraGridColumn col in band.Columns)
                {
                    col.ExcludeFromColumnChooser = Infragistics.Win.UltraWinGrid.ExcludeFromColumnChooser.True;
                }
            }
        }
        #endregion

        /// <summary>
        /// Picks the localization group for the mode, applies captions through LocalizationHelper,
        /// then sets enabled state, visibility and tooltip for the toolbar buttons.
        /// </summary>
        public override void Localize()
        {

            var sanktionUndFristenManagementWorkflow = localizationService.GetObject("SanktionUndFristenManagementWorkflow");
            switch (m_MenueName)
            {
                case _SanktionUndFristenManagement:
                    break;

                case _SanktionUndFristenManagementHistFrist:
                    var grpLocalization = localizationService.GetObject(_SanktionUndFristenManagementHistFrist);
                    // Copies the KontrollStelle attribute from the workflow group into the shared
                    // history group only when it is missing there, so repeated Localize calls add
                    // it at most once.
                    if (!grpLocalization.Contains("KontrollStelle"))
                    {
                        if (sanktionUndFristenManagementWorkflow.Contains("KontrollStelle"))
                        {
                            grpLocalization.AddAttribute(sanktionUndFristenManagementWorkflow["KontrollStelle"]);
                        }
                    }
                    // From here on, history mode reads every flag and text from the history group
                    // instead of the workflow group.
                    sanktionUndFristenManagementWorkflow = grpLocalization;
                    break;

                default:
                    break;
            }

            // Pairs names that differ between this page's grid or controls and the localization
            // group, and is passed with the group to LocalizationHelper.Localize.
            var columnNames = new Dictionary<string, string>
                {
                    {"Nummer", "NrFrist"},
                    {"Dienstleistung", "KonzertDienstleistung"},
                    {"AnwortKontrollpunkt", "Ergebnis"},
                    {"CodeKategorie", "Code_Kategorie"},
                    {"CheckpointCode", "CodeCheckliste" },
                    {"CheckpointText", "KontrollPunkt_Text"},
                    {"AbweichungCode", "CodeAbweichung" },
                    {"MassnahmeCode", "CodeMassnahme" },
                    {"VerantwortlichMassnahme", "FristVerantwortlich" },
                    {"VerantwortlicheFunktion", "Verantwortlich" },
                    {"FK_Info1", "info1" },
                    {"FK_Info2", "info2" },
                    {"FK_Info3", "info3" },
                    {"FK_Fristart", "fristart" },
                    {"FK_AbweichungKategorie", "Kategorie" },
                    {"Workflowschritt", "WFSchritt" },
                    {"KriterienArt", "Kriterien" },
                    {"ExtendAnalysisGrid", "ExtendAnalysis" },
                };

            LocalizationHelper.Localize(this, sanktionUndFristenManagementWorkflow, columnNames);

            // Buttons that change data need both the localization flag and
            // InspectionOrder.CanEdit. Copy only fills the clipboard, so it needs just its flag.
            // Paste's enabled state is left to the clipboard handler.
            tbbSanktionUndFristenManagement_Extend.Enabled = sanktionUndFristenManagementWorkflow.GetEnabled("tbbSanktionUndFristenManagement_Extend") && InspectionOrder.CanEdit;
            tbbSanktionUndFristenManagement_Edit.Enabled = sanktionUndFristenManagementWorkflow.GetEnabled("tbbSanktionUndFristenManagement_Edit") && InspectionOrder.CanEdit;
            tbbSanktionUndFristenManagement_DelFrist.Enabled = sanktionUndFristenManagementWorkflow.GetEnabled("tbbSanktionUndFristenManagement_DelFrist") && InspectionOrder.CanEdit;
            tbbSanktionUndFristenManagement_Finish.Enabled = sanktionUndFristenManagementWorkflow.GetEnabled("tbbSanktionUndFristenManagement_Finish") && InspectionOrder.CanEdit;
            tbbSanktionUndFristenManagement_Delete.Enabled = sanktionUndFristenManagementWorkflow.GetEnabled("tbbSanktionUndFristenManagement_Delete") && InspectionOrder.CanEdit;
            tbbSanktionUndFristenManagement_New.Enabled = sanktionUndFristenManagementWorkflow.GetEnabled("tbbSanktionUndFristenManagement_New") && InspectionOrder.CanEdit;
            tbbSanktionUndFristenManagement_AktiveOnly.Enabled = sanktionUndFristenManagementWorkflow.GetEnabled("tbbSanktionUndFristenManagement_AktiveOnly") && InspectionOrder.CanEdit;
            tbbSanktionUndFristenManagement_StatusMore.Enabled = sanktionUndFristenManagementWorkflow.GetEnabled("tbbSanktionUndFristenManagement_StatusMore") && InspectionOrder.CanEdit;
            tbbSanktionUndFristenManagement_ReminderOn.Enabled = sanktionUndFristenManagementWorkflow.GetEnabled("tbbSanktionUndFristenManagement_ReminderOn") && InspectionOrder.CanEdit;
            tbbSanktionUndFristenManagement_Copy.Enabled = sanktionUndFristenManagementWorkflow.GetEnabled("tbbSanktionUndFristenManagement_Copy");

            // Visibility comes from the group alone. Edit and DelFrist are not set here, so Edit
            // keeps whatever SetToolbarMode or the designer gave it.
            tbbSanktionUndFristenManagement_Extend.Visible = sanktionUndFristenManagementWorkflow.GetVisible("tbbSanktionUndFristenManagement_Extend");
            tbbSanktionUndFristenManagement_Finish.Visible = sanktionUndFristenManagementWorkflow.GetVisible("tbbSanktionUndFristenManagement_Finish");
            tbbSanktionUndFristenManagement_Delete.Visible = sanktionUndFristenManagementWorkflow.GetVisible("tbbSanktionUndFristenManagement_Delete");
            tbbSanktionUndFristenManagement_New.Visible = sanktionUndFristenManagementWorkflow.GetVisible("tbbSanktionUndFristenManagement_New");
            tbbSanktionUndFristenManagement_AktiveOnly.Visible = sanktionUndFristenManagementWorkflow.GetVisible("tbbSanktionUndFristenManagement_AktiveOnly");
            tbbSanktionUndFristenManagement_StatusMore.Visible = sanktionUndFristenManagementWorkflow.GetVisible("tbbSanktionUndFristenManagement_StatusMore");
            tbbSanktionUndFristenManagement_ReminderOn.Visible = sanktionUndFristenManagementWorkflow.GetVisible("tbbSanktionUndFristenManagement_ReminderOn");
            tbbSanktionUndFristenManagement_Copy.Visible = sanktionUndFristenManagementWorkflow.GetVisible("tbbSanktionUndFristenManagement_Copy");
            tbbSanktionUndFristenManagement_Paste.Visible = sanktionUndFristenManagementWorkflow.GetVisible("tbbSanktionUndFristenManagement_Paste");

            // The second argument is the fallback text when the group has no tooltip entry for the
            // button.
            tbbSanktionUndFristenManagement_Edit.ToolTipText = sanktionUndFristenManagementWorkflow.GetTooltip("tbbSanktionUndFristenManagement_Edit", "Edit");
            tbbSanktionUndFristenManagement_Extend.ToolTipText = sanktionUndFristenManagementWorkflow.GetTooltip("tbbSanktionUndFristenManagement_Extend", "Extend");
            tbbSanktionUndFristenManagement_Finish.ToolTipText = sanktionUndFristenManagementWorkflow.GetTooltip("tbbSanktionUndFristenManagement_Finish", "Finish");
            tbbSanktionUndFristenManagement_Delete.ToolTipText = sanktionUndFristenManagementWorkflow.GetTooltip("tbbSanktionUndFristenManagement_Delete", "Delete");
            tbbSanktionUndFristenManagement_New.ToolTipText = sanktionUndFristenManagementWorkflow.GetTooltip("tbbSanktionUndFristenManagement_New", "New");
            tbbSanktionUndFristenManagement_AktiveOnly.ToolTipText = sanktionUndFristenManagementWorkflow.GetTooltip("tbbSanktionUndFristenManagement_AktiveOnly", "AktiveOnly");
            tbbSanktionUndFristenManagement_StatusMore.ToolTipText = sanktionUndFristenManagementWorkflow.GetTooltip("tbbSanktionUndFristenManagement_StatusMore", "StatusMore");
            tbbSanktionUndFristenManagement_ReminderOn.ToolTipText = sanktionUndFristenManagementWorkflow.GetTooltip("tbbSanktionUndFristenManagement_ReminderOn", "ReminderOn");
            tbbSanktionUndFristenManagement_Copy.ToolTipText = sanktionUndFristenManagementWorkflow.GetTooltip("tbbSanktionUndFristenManagement_Copy", "Copy");
            tbbSanktionUndFristenManagement_Paste.ToolTipText = sanktionUndFristenManagementWorkflow.GetTooltip("tbbSanktionUndFristenManagement_Paste", "Paste");

            // Same gate as in SetToolbarMode, but read from the group chosen for the current mode.
            tbbSanktionUndFristenManagement_ApplyToChecklist.Visible =
                this.AllowApplyToChecklist &&
                sanktionUndFristenManagementWorkflow.GetVisible("tbbSanktionUndFristenManagement_ApplyToChecklist");
        }

        /// <summary>
        /// Dispatches on the clicked item's Name. The selected rows are read once before the switch
        /// and shared by all cases.
        /// </summary>
        private void tooSanktionUndFristenManagement_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            var rows = grdSanktionen.GetSelectedRows();
            switch (e.ClickedItem.Name)
            {
                case "tbbSanktionUndFristenManagement_ApplyToChecklist":
                    if (this.ApplyToChecklist != null)
                    {
                        // Hands the underlying DataRows of the selected items to ApplyToChecklist
                        // subscribers. With no subscriber, nothing happens.
                        var rowsToApplyToChecklist = rows.Select(r => (SanktionUndFristenManagement)r.ListObject).Select(cl => cl.Row).ToArray();
                        this.ApplyToChecklist.Invoke(this, new ApplyToChecklistEventArgs() { Rows = rowsToApplyToChecklist });
                    }
                    break;
                case "tbbSanktionUndFristenManagement_Copy":
                    // Adds the underlying DataRows of every selected item to the shared clipboard.
                    InMemoryClipboard.SanktionUndFristenManagementClipboard.AddRange(rows.Select(r => ((SanktionUndFristenManagement)r.ListObject).Row));
                    break;

                case "tbbSanktionUndFristenManagement_Paste":
                    // The clipboard dialog decides which rows are taken: PasteClipboardRows reads
                    // its selection, and only runs when the dialog returns OK.
                    if (!InMemoryClipboard.SanktionUndFristenManagementClipboard.IsEmpty)
                    {
                        using (var clipboardForm = new frmSanktionUndFristenManagementClipboard())
                        {
                            if (clipboardForm.ShowDialog(this) == DialogResult.OK)
                            {
                                this.PasteClipboardRows();
                            }
                        }
                    }
                    break;
                case "tbbSanktionUndFristenManagement_New":
                    #region tbbSanktionUndFristenManagement_New
                    // The new item is created before the dialog opens, because the detail page
                    // edits an existing object. The page also gets the grid's currently filtered
                    // item list.
                    SanktionUndFristenManagement Neu = SanktionsUndFristenNanagementList.AddNewSanktionUndFristenManagement(InspectionOrder);
                    using (SanctionDeadlineDetailPage dlg = new SanctionDeadlineDetailPage(InspectionOrder, Neu, grdSanktionen.GetFilterdObjectList<SanktionUndFristenManagement>()))
                    {
                        if (ServiceManager.Current.GetService<IRuntimeService>().ShowAsModalDialog(dlg) == DialogResult.Cancel)
                        {
                            // On Cancel the new row is removed again and the handler returns
                            // without reloading.
                            Neu.Row.Delete();
                            return;
                        }

                        // The new item is appended, and then the list is replaced by a fresh load
                        // from the order with the plain loader, which is used in both modes.
                        SanktionUndFristenManagement.Add(Neu);
                        SanktionUndFristenManagement = InspectionOrder.GetSanktionsUndFristenManagement(this.aktivOnly);
                        grdSanktionen.DataSource = SanktionUndFristenManagement;
                    }
                    #endregion
                    break;
                case "tbbSanktionUndFristenManagement_Delete":
                    #region tbbSanktionUndFristenManagement_Delete

                    // Ensures a single prompt per click: the first qualifying row asks, Yes
                    // deletes that row and every later qualifying row without asking again, and No
                    // or Cancel returns before that row is touched.
                    var deleteWOWarning = false;
                    // ToList takes a snapshot, because rows are removed from the grid while the
                    // loop runs.
                    foreach (var row in rows.ToList())
                    {
                        var item = row.ListObject as SanktionUndFristenManagement;
                        if (item != null)
                        {
                            //nur neue dürfen gelöscht werden, da sichergestellt wird das nur Fristen aus der gleichen
                            // Checklist gelöscht werden
                            if (item.FK_ID == null || item.FK_ID == DBNull.Value || (Guid)item.FK_ID == Guid.Empty)
                            {
                                string strMsg = ServiceManager.Current.GetService<ILocalizationService>().GetText(
                                    "StatusTexte",
                                    "DataDelQue01",
                                    "Do you really want to delete the selected orders?");
                                if (!deleteWOWarning)
                                {
                                    if (
                                        MessageBox.Show(strMsg, Application.ProductName, MessageBoxButtons.YesNoCancel,
                                                        MessageBoxIcon.Warning) != DialogResult.Yes)
                                    {
                                        return;
                                    }
                                    deleteWOWarning = true;
                                }
                                // Removes the grid row without the grid's own prompt, then deletes
                                // the DataRow and saves the item.
                                row.Delete(false);
                                item.Row.Delete();
                                item.Save();
                            }
                        }
                    }
                    #endregion
                    break;
                case "tbbSanktionUndFristenManagement_Edit":
                    // Edit works on the active row, not the selection, and does nothing when no
                    // row is active.
                    if (grdSanktionen.ActiveRow == null) break;
                    openDetail(grdSanktionen.ActiveRow.ListObject as SanktionUndFristenManagement);
                    break;
                case"tbbSanktionUndFristenManagement_Extend":
                    #region tbbSanktionUndFristenManagement_Extend
                    if (rows.Count() <= 0)
                        break;

                    // The dialog offers the time units from Dt_STZeiteinheiten and returns an
                    // amount, a unit and an optional maximum date.
                    var frmExtenf = new SanctionDeadlineExtend(InspectionOrder.m_DataStorage.Dt_STZeiteinheiten);
                    if (frmExtenf.ShowDialog() != DialogResult.OK)
                        break;
                    var anzFrist = frmExtenf.Frist;
                    var unit = frmExtenf.Zeiteinheit;
                    var maxDate = frmExtenf.MaxDatum;

                    // Nothing changes when the amount is not positive and no maximum date was
                    // given. With amount 0 and a date set, each due date is still recomputed below
                    // with the unchanged Frist.
                    if (anzFrist <= 0 && maxDate == null)
                        break;

                    foreach (var row in rows)
                    {
                        var item = row.ListObject as SanktionUndFristenManagement;
                        if (item != null)
                        {
                            // A null or non-numeric Frist counts as 0. For example, Frist 10 and
                            // amount 5 give 15, and "" with amount 5 gives 5. UpdateFaelligDatum
                            // then recomputes the due date from maxDate, the new total and the
                            // unit before the item is saved.
                            var befAnz = 0;
                            var intBefAnz = 0;
                            if (Int32.TryParse(Convert.ToString(item.Frist), out intBefAnz))
                            {
                                befAnz = intBefAnz;
                            }
                            var fristSum = befAnz + anzFrist;
                            item.Frist = fristSum;
                            SanktionsUndFristenNanagementList.UpdateFaelligDatum(maxDate, fristSum, unit, item);
                            item.Save();
                        }
                        // Raises InitializeRow again so the grid redraws the row from the changed
                        // item. This also runs for rows whose ListObject is not a
                        // SanktionUndFristenManagement.
                        row.Refresh(RefreshRow.FireInitializeRow);
                    }
                    #endregion
                    break;
                case "tbbSanktionUndFristenManagement_DelFrist":
                    #region tbbSanktionUndFristenManagement_DelFrist
                    // Needs at least one selected row and an explicit Yes, otherwise nothing is
                    // changed.
                    if ((rows.Count() <= 0) || (MessageBox.Show(localizationService.GetObject("SanktionUndFristenManagementWorkflow").GetText("Resources.MSG.RemoveDeadlines", "Do you really want to remove the deadlines?"), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes))
                        break;

                    foreach (var row in rows)
                    {
                        var item = row.ListObject as SanktionUndFristenManagement;
                        // Clears all five deadline fields together, so that no amount, unit or
                        // date is left behind, and saves each item.
                        item.FaelligAm = null;
                        item.MaxDatum = null;
                        item.Frist = null;
                        item.ZeiteinheitLoc = null;
                        item.Zeiteinheit = null;
                        item.Save();
                    }
                    #endregion
                    break;
                case "tbbSanktionUndFristenManagement_Finish":
                    #region tbbSanktionUndFristenManagement_Finish
                    // Becomes true when any row turns completed. For example, with two selected
                    // rows, one open and one done, the first becomes done, the second reopens, and
                    // the list is still reloaded.
                    var filteredOut = false;
                    foreach (var row in rows)
                    {
                        var item = row.ListObject as SanktionUndFristenManagement;
                        // Toggles completion, so finishing a completed row reopens it. AktText "E"
                        // is written in both directions.
                        item.Erledigt = !item.Erledigt;
                        if (item.Erledigt)
                        {
                            filteredOut = true;
                        }
                        item.AktText = "E";
                        item.Save();
                        row.Refresh(RefreshRow.FireInitializeRow);
                    }

                    // A reload is needed only when completed rows have to leave an active-only
                    // list. Otherwise the refreshed rows are enough.
                    if (!filteredOut || !this.aktivOnly) break;
                    SanktionUndFristenManagement = InspectionOrder.GetSanktionsUndFristenManagement(this.aktivOnly);
                    grdSanktionen.DataSource = SanktionUndFristenManagement;
                    
                    #endregion
                    break;
                case"tbbSanktionUndFristenManagement_ReminderOn":
                    #region tbbSanktionUndFristenManagement_ReminderOn
                    if (rows.Count() <= 0)
                        break;

                    // The dialog returns one reminder date, which is written to every selected
                    // item and saved.
                    var frmReminder = new SanctionDeadlineReminder();
                    if (frmReminder.ShowDialog() != DialogResult.OK)
                        break;

                    var reminderOn = frmReminder.ReminderOn;

                    foreach (var row in rows)
                    {
                        var item = row.ListObject as SanktionUndFristenManagement;
                        if (item != null)
                        {
                            item.NaechsteErinnerung = reminderOn;
                            item.Save();                            
                        }
                        row.Refresh(RefreshRow.FireInitializeRow);
                    }
                    #endregion
                    break;
                case"tbbSanktionUndFristenManagement_StatusMore":
                    #region tbbSanktionUndFristenManagement_StatusMore
                    if (rows.Count() <= 0)
                        break;

                    // The dialog offers the statuses from Dt_STFristStatus. Every selected item
                    // gets FK_Status.
                    var frmStatus = new SanctionDeadlineMultiStatus(InspectionOrder.m_DataStorage.Dt_STFristStatus);
                    if (frmStatus.ShowDialog() != DialogResult.OK)
                        break;

                    var sel = frmStatus.FK_Status;
                    var erledigtAm = frmStatus.ErledigtAm;

                    foreach (var row in rows)
                    {
                        var item = row.ListObject as SanktionUndFristenManagement;
                        if (item != null)
                        {
                            // Only when the chosen status is 1026303 are ErledigtAm, Erledigt and
                            // Status also set from the dialog. Any other value changes just
                            // FK_FristStatus.
                            if (sel == 1026303)
                            {
                                item.ErledigtAm = erledigtAm;
                                item.Erledigt = true;
                                item.Status = frmStatus.Status;

                            }
                            item.FK_FristStatus = sel;
                            item.Save();
                        }
                        row.Refresh(RefreshRow.FireInitializeRow);
                    }
                    // Items completed through that status leave an active-only list, so the list
                    // is reloaded only in that case.
                    if ((sel == 1026303) && (aktivOnly))
                    {
                        SanktionUndFristenManagement = InspectionOrder.GetSanktionsUndFristenManagement(this.aktivOnly);
                        grdSanktionen.DataSource = SanktionUndFristenManagement;  
                    }
                    #endregion
                    break;

                case "tbbSanktionUndFristenManagement_AktiveOnly":
                    // SetActiveFilter only flips the flag and the icon, so the mode switch below
                    // does the reload. A menu name that matches neither mode leaves the grid as it
                    // is.
                    SetActiveFilter(!aktivOnly);

                    switch (m_MenueName)
                    {
                        case _SanktionUndFristenManagement:
                            SanktionUndFristenManagement = InspectionOrder.GetSanktionsUndFristenManagement(this.aktivOnly);
                            grdSanktionen.DataSource = SanktionUndFristenManagement;
                            break;

                        case _SanktionUndFristenManagementHistFrist:
                            SanktionUndFristenManagement = InspectionOrder.GetSanktionsUndFristenManagementHistory(this.aktivOnly, 
                                                                                                        ID_ChecklistFilter);
                            grdSanktionen.DataSource = SanktionUndFristenManagement;
                            break;

                        default:
                            break;
                    }
                    break;

            }
        }

        #region ActiveFilter

        /// <summary>
        /// Setzten des aktiv Filters
        /// </summary>
        /// <param name="isActive">setzten/entfernen des Filters</param>
        public void SetActiveFilter(bool isActive)
        {
            // Does not reload; callers must refill the list. element_stop marks that completed
            // entries are shown as well, and element marks active-only.
            aktivOnly = isActive;
            if (!aktivOnly)
                tbbSanktionUndFristenManagement_AktiveOnly.Image = eCert.Resources.Common.element_stop;
            else
                tbbSanktionUndFristenManagement_AktiveOnly.Image = eCert.Resources.Common.element;
        }
        #endregion

        /// <summary>
        /// Creates new items from the rows selected in the clipboard dialog, copying only the field
        /// groups listed in the helper data "STFristenCopyFields".
        /// </summary>
        private void PasteClipboardRows()
        {
            DataRow[] clipboardRows = Ecert.Onsite.Modules.InspectionOrder.Classes.InMemoryClipboard.SanktionUndFristenManagementClipboard.GetSelectedClipboardRows(
                Ecert.Onsite.Modules.InspectionOrder.Classes.InMemoryClipboard.SanktionUndFristenManagementClipboard.ClipboardDataSet.Tables[0]);
            // With no rows selected, nothing is created.
            if (clipboardRows.Length == 0)
            {
                return;
            }

            // See which fields are copied
            List<STEintrag> copyFields = this.InspectionOrder.GetHilfsDaten("STFristenCopyFields");
            List<string> restrictedCopyFields = new List<string> { "pk_fristenmanagement", "id_fristenmanagement", "fk_id", "fk_person", "nr1", "nr2", "kunde", "saison", "fk_konzertsaison", "dokumente" };

            List<string> copyFieldNames = new List<string>();
            foreach (var copyField in copyFields)
            {
                // Each helper-data key adds one field group. Any key not listed throws before a
                // single row is created, so an unknown configuration entry stops the whole paste.
                switch ((int)copyField.PK_ST)
                {
                    // Frist
                    case 3126267:
                        copyFieldNames.AddRange(new string[] { "Frist", "ZeiteinheitLoc", "Zeiteinheit" }); break;
                    
                    // Fällig
                    case 3126268:
                        copyFieldNames.AddRange(new string[] { "FaelligAm" }); break;
                    
                    // Status
                    case 3126269:
                        copyFieldNames.AddRange(new string[] { "FK_FristStatus", "Status" }); break;
                    
                    // Fristenart
                    case 3126270:
                        copyFieldNames.AddRange(new string[] { "FK_Fristart" }); break;
                    
                    // Sanktion
                    case 3126271:
                        copyFieldNames.AddRange(new string[] { "Sanktionsstufe", "Sanktionsmodell", "FK_Sanktionsstufe", "FK_SanktionsstufenModell" }); break;
                    
                    // Abweichung
                    case 3126272:
                        copyFieldNames.AddRange(new string[] { "CodeAbweichung", "AbweichungText", "AbwKursiv" }); break;
                    
                    // Maßnahme
                    case 3126273:
                        copyFieldNames.AddRange(new string[] { "CodeMassnahme", "MassnahmeText", "MassKursiv" }); break;
                    
                    // Erfüllungsmethode
                    case 3126274:
                        copyFieldNames.AddRange(new string[] { "Erfuellungsmethode" }); break;

                    // Anmerkung
                    case 3126275:
                        copyFieldNames.AddRange(new string[] { "Anmerkung" }); break;
                        
                    // Maßnahme Beschreibung
                    case 3126276:
                        copyFieldNames.AddRange(new string[] { "MassnahmeBeschreibung" }); break;

                    // Kriterienart
                    case 3126277:
                        copyFieldNames.AddRange(new string[] { "FK_Info1" }); break;

                    // Kontrollart
                    case 3126278:
                        copyFieldNames.AddRange(new string[] { "FK_Info2" }); break;

                    // Verstoß
                    case 3126279:
                        copyFieldNames.AddRange(new string[] { "FK_Info3" }); break;

                    default:
                        throw new Exception("Unsupported field " + ((int)copyField.PK_ST).ToString());
                }                
            }

            // Each clipboard row becomes one new item added to the order. The grid is rebound once
            // after the loop.
            foreach (DataRow clRow in clipboardRows)
            {
                SanktionUndFristenManagement newSanktionUndFristenManagement = SanktionsUndFristenNanagementList.AddNewSanktionUndFristenManagement(InspectionOrder);

                // Copy attributes
                foreach (string fieldName in copyFieldNames)
                {
                    // A field is copied only if both the new row and the clipboard row have that
                    // column. Missing columns are skipped, not raised as errors.
                    if (newSanktionUndFristenManagement.Row.Table.Columns.Contains(fieldName) && clRow.Table.Columns.Contains(fieldName))
                    {
                        newSanktionUndFristenManagement.Row[fieldName] = clRow[fieldName];
                    }
                }

                // Add to the worklist
                this.SanktionUndFristenManagement.Add(newSanktionUndFristenManagement);                
            }
            grdSanktionen.DataSource = SanktionUndFristenManagement;
        }

        /// <summary>
        /// A null item does nothing. When the order is not editable, the item is flagged read-only
        /// before the dialog opens, and the flag stays on the item afterwards.
        /// </summary>
        private void openDetail(SanktionUndFristenManagement workItem)
        {
            if (workItem != null)
            {
                if (!InspectionOrder.CanEdit)
                {
                    workItem._IsReadOnly = true;
                }
                using (SanctionDeadlineDetailPage dlg = new SanctionDeadlineDetailPage(InspectionOrder, workItem, grdSanktionen.GetFilterdObjectList<SanktionUndFristenManagement>()))
                {
                    ServiceManager.Current.GetService<IRuntimeService>().ShowAsModalDialog(dlg);
                    // Only OK reloads the list, so cancelled edits leave the grid as it is.
                    if (dlg.DialogResult == DialogResult.OK)
                    {
                        Reload();
                    }
                }
            }
        }

        /// <summary>
        /// Double-clicks open the same detail dialog as the Edit button, but for the clicked row.
        /// </summary>
        private void grdSanktionen_DoubleClickRow(object sender, Infragistics.Win.UltraWinGrid.DoubleClickRowEventArgs e)
        {
            openDetail(e.Row.ListObject as SanktionUndFristenManagement);
        }

        #region Implementation of IFontSizeChange

        public event EventHandler<FontSizeChangedEventArgs> FontSizeChagned;

        /// <summary>
        /// The handler is copied into a local first, so a subscriber removed between the null check
        /// and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnFontSizeChagned(FontSizeChangedEventArgs e)
        {
            EventHandler<FontSizeChangedEventArgs> handler = FontSizeChagned;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Starts at 0, which means 100 percent, until LoadCustomSettings or a step changes it.
        /// </summary>
        public int FontLevel { get; private set; }

        public int FontMaxLevel { get; private set; }

        public int FontMinLevel { get; private set; }

        public int FontStepInProzent { get; private set; }

        /// <summary>
        /// Linear percentage. For example, level 2 with a 20 percent step gives 100 + 2 * 20 = 140,
        /// and level 3 gives 160.
        /// </summary>
        public int FontProzent
        {
            get { return 100 + FontLevel * FontStepInProzent; }
        }

        /// <summary>
        /// The maximum level itself is reachable, because the check is strictly less than before
        /// adding 1.
        /// </summary>
        public bool CanIncrease()
        {
            return FontLevel < FontMaxLevel;
        }

        public bool CanDecrease()
        {
            return FontLevel > FontMinLevel;
        }

        /// <summary>
        /// Steps outside the range are ignored without raising the event.
        /// </summary>
        public void IncreaseFont()
        {
            if (CanIncrease())
            {
                setFontLevel(FontLevel + 1);
            }
        } 

        public void DecreaseFont()
        {
            if (CanDecrease())
            {
                setFontLevel(FontLevel - 1);
            }
        }

        #region Hilfsmethoden
        /// <summary>
        /// Sets the level, rebuilds the grid font from FontDefault and notifies listeners.
        /// </summary>
        private void setFontLevel(int fontLevel)
        {
            FontLevel = fontLevel;

            // Scales from the base size and rounds to one decimal through decimal. For example,
            // 8.25 pt at level 1 with a 20 percent step gives 8.25 * 1.2 = 9.9, and at level 3
            // gives 13.2. Family, style and unit are kept.
            Font neuFont = new Font(FontDefault.FontFamily, (float)Math.Round((decimal)(FontDefault.Size * (FontProzent / 100F)), 1), FontDefault.Style, FontDefault.Unit);
            this.grdSanktionen.Font = neuFont;
            
            // The event carries the new percentage and both step flags, so a host can update its
            // own zoom buttons.
            OnFontSizeChagned(new FontSizeChangedEventArgs(this, FontProzent, CanIncrease(), CanDecrease()));
        }        

        #endregion

        #endregion Implementation of IFontSizeChange

        /// <summary>
        /// Re-evaluates the button states after every selection change, from the StatusIcon values
        /// of the selected rows.
        /// </summary>
        private void grdSanktionen_AfterSelectChange(object sender, Infragistics.Win.UltraWinGrid.AfterSelectChangeEventArgs e)
        {
            bool anyRowIsFinish = false;
            foreach (UltraGridRow r in grdSanktionen.GetSelectedRows())
            {
                SanktionUndFristenManagement suem = (SanktionUndFristenManagement)r.ListObject;

                // "3" is the StatusIcon value that formatGrid uses as the deleted filter. One such
                // row in the selection is enough to stop the loop.
                if(Convert.ToString(suem.StatusIcon) == "3")
                {
                    anyRowIsFinish = true;
                    break;
                }
            }

            // While such a row is selected, the editing buttons and New are disabled, whatever
            // localization allows. Copy, Edit and DelFrist are not touched.
            if (anyRowIsFinish)
            {
                tbbSanktionUndFristenManagement_Extend.Enabled = false;
                tbbSanktionUndFristenManagement_Finish.Enabled = false;
                tbbSanktionUndFristenManagement_Delete.Enabled = false;
                tbbSanktionUndFristenManagement_Extend.Enabled = false;
                tbbSanktionUndFristenManagement_StatusMore.Enabled = false;

                tbbSanktionUndFristenManagement_New.Enabled = false;
                tbbSanktionUndFristenManagement_ReminderOn.Enabled = false;
            }
            else
            {
                // Without such a row, each button returns to its localization flag combined with
                // InspectionOrder.CanEdit, the same rule Localize uses.
                tbbSanktionUndFristenManagement_Extend.Enabled = localizationService.GetObject("SanktionUndFristenManagementWorkflow").GetEnabled("tbbSanktionUndFristenManagement_Extend") && InspectionOrder.CanEdit;
                tbbSanktionUndFristenManagement_Finish.Enabled = localizationService.GetObject("SanktionUndFristenManagementWorkflow").GetEnabled("tbbSanktionUndFristenManagement_Finish") && InspectionOrder.CanEdit;
                tbbSanktionUndFristenManagement_Delete.Enabled = localizationService.GetObject("SanktionUndFristenManagementWorkflow").GetEnabled("tbbSanktionUndFristenManagement_Delete") && InspectionOrder.CanEdit;
                tbbSanktionUndFristenManagement_New.Enabled = localizationService.GetObject("SanktionUndFristenManagementWorkflow").GetEnabled("tbbSanktionUndFristenManagement_New") && InspectionOrder.CanEdit;
                tbbSanktionUndFristenManagement_AktiveOnly.Enabled = localizationService.GetObject("SanktionUndFristenManagementWorkflow").GetEnabled("tbbSanktionUndFristenManagement_AktiveOnly") && InspectionOrder.CanEdit;
                tbbSanktionUndFristenManagement_StatusMore.Enabled = localizationService.GetObject("SanktionUndFristenManagementWorkflow").GetEnabled("tbbSanktionUndFristenManagement_StatusMore") && InspectionOrder.CanEdit;
                tbbSanktionUndFristenManagement_ReminderOn.Enabled = localizationService.GetObject("SanktionUndFristenManagementWorkflow").GetEnabled("tbbSanktionUndFristenManagement_ReminderOn") && InspectionOrder.CanEdit;

            }
        }

        /// <summary>
        /// The clipboard handler is removed whether or not disposing is true, because the static
        /// clipboard would otherwise keep calling this page.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            InMemoryClipboard.SanktionUndFristenManagementClipboard.ClipboardChanged -= SanktionUndFristenManagementClipboard_ClipboardChanged;
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Container owning the components created with it in InitializeComponent, such as
        /// imlVerknuepft. Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Builds the grid and the toolbar. ItemClicked and AfterSelectChange are wired here, while
        /// DoubleClickRow is added in DataBind. formatGrid later replaces some of the grid settings
        /// made here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SanctionDeadlinePage));
            this.grdSanktionen = new Ecert.Onsite.UI.Controls.ECUltraGrid();
            this.tooSanktionUndFristenManagement = new System.Windows.Forms.ToolStrip();
            this.tbbSanktionUndFristenManagement_New = new System.Windows.Forms.ToolStripButton();
            this.tbbSanktionUndFristenManagement_Edit = new System.Windows.Forms.ToolStripButton();
            this.tbbSanktionUndFristenManagement_Delete = new System.Windows.Forms.ToolStripButton();
            this.tbbSanktionUndFristenManagement_Extend = new System.Windows.Forms.ToolStripButton();
            this.tbbSanktionUndFristenManagement_DelFrist = new System.Windows.Forms.ToolStripButton();
            this.tbbSanktionUndFristenManagement_Finish = new System.Windows.Forms.ToolStripButton();
            this.tbbSanktionUndFristenManagement_ReminderOn = new System.Windows.Forms.ToolStripButton();
            this.tbbSanktionUndFristenManagement_StatusMore = new System.Windows.Forms.ToolStripButton();
            this.tbbSanktionUndFristenManagement_AktiveOnly = new System.Windows.Forms.ToolStripButton();
            this.tbbSanktionUndFristenManagement_Copy = new System.Windows.Forms.ToolStripButton();
            this.tbbSanktionUndFristenManagement_Paste = new System.Windows.Forms.ToolStripButton();
            this.tbbSanktionUndFristenManagement_ApplyToChecklist = new System.Windows.Forms.ToolStripButton();
            this.imlVerknuepft = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.grdSanktionen)).BeginInit();
            this.tooSanktionUndFristenManagement.SuspendLayout();
            this.SuspendLayout();
            // 
            // grdSanktionen
            // 
            appearance1.BackColor = System.Drawing.Color.White;
            this.grdSanktionen.DisplayLayout.Appearance = appearance1;
            this.grdSanktionen.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            appearance2.BackColor = System.Drawing.Color.White;
            this.grdSanktionen.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.BackColor = System.Drawing.Color.White;
            this.grdSanktionen.DisplayLayout.GroupByBox.PromptAppearance = appearance3;
            this.grdSanktionen.DisplayLayout.MaxColScrollRegions = 1;
            this.grdSanktionen.DisplayLayout.MaxRowScrollRegions = 1;
            this.grdSanktionen.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.Yes;
            this.grdSanktionen.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.grdSanktionen.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this.grdSanktionen.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.grdSanktionen.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.grdSanktionen.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.grdSanktionen.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.ColumnChooserButton;
            this.grdSanktionen.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.grdSanktionen.DisplayLayout.Override.RowSelectorStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            this.grdSanktionen.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.grdSanktionen.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.ExtendedAutoDrag;
            this.grdSanktionen.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.grdSanktionen.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.grdSanktionen.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.grdSanktionen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdSanktionen.Location = new System.Drawing.Point(0, 25);
            this.grdSanktionen.Name = "grdSanktionen";
            this.grdSanktionen.Size = new System.Drawing.Size(979, 398);
            this.grdSanktionen.TabIndex = 0;
            this.grdSanktionen.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.grdSanktionen_AfterSelectChange);
            // 
            // tooSanktionUndFristenManagement
            // 
            this.tooSanktionUndFristenManagement.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbbSanktionUndFristenManagement_New,
            this.tbbSanktionUndFristenManagement_Edit,
            this.tbbSanktionUndFristenManagement_Delete,
            this.tbbSanktionUndFristenManagement_Extend,
            this.tbbSanktionUndFristenManagement_DelFrist,
            this.tbbSanktionUndFristenManagement_Finish,
            this.tbbSanktionUndFristenManagement_ReminderOn,
            this.tbbSanktionUndFristenManagement_StatusMore,
            this.tbbSanktionUndFristenManagement_AktiveOnly,
            this.tbbSanktionUndFristenManagement_Copy,
            this.tbbSanktionUndFristenManagement_Paste,
            this.tbbSanktionUndFristenManagement_ApplyToChecklist});
            this.tooSanktionUndFristenManagement.Location = new System.Drawing.Point(0, 0);
            this.tooSanktionUndFristenManagement.Name = "tooSanktionUndFristenManagement";
            this.tooSanktionUndFristenManagement.Size = new System.Drawing.Size(979, 25);
            this.tooSanktionUndFristenManagement.TabIndex = 1;
            this.tooSanktionUndFristenManagement.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tooSanktionUndFristenManagement_ItemClicked);
            // 
            // tbbSanktionUndFristenManagement_New
            // 
            this.tbbSanktionUndFristenManagement_New.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbSanktionUndFristenManagement_New.Image = ((System.Drawing.Image)(resources.GetObject("tbbSanktionUndFristenManagement_New.Image")));
            this.tbbSanktionUndFristenManagement_New.Name = "tbbSanktionUndFristenManagement_New";
            this.tbbSanktionUndFristenManagement_New.Size = new System.Drawing.Size(23, 22);
            this.tbbSanktionUndFristenManagement_New.Text = "Neu";
            // 
            // tbbSanktionUndFristenManagement_Edit
            // 
            this.tbbSanktionUndFristenManagement_Edit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbSanktionUndFristenManagement_Edit.Image = ((System.Drawing.Image)(resources.GetObject("tbbSanktionUndFristenManagement_Edit.Image")));
            this.tbbSanktionUndFristenManagement_Edit.Name = "tbbSanktionUndFristenManagement_Edit";
            this.tbbSanktionUndFristenManagement_Edit.Size = new System.Drawing.Size(23, 22);
            this.tbbSanktionUndFristenManagement_Edit.Text = "Bearbeiten";
            // 
            // tbbSanktionUndFristenManagement_Delete
            // 
            this.tbbSanktionUndFristenManagement_Delete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbSanktionUndFristenManagement_Delete.Image = ((System.Drawing.Image)(resources.GetObject("tbbSanktionUndFristenManagement_Delete.Image")));
            this.tbbSanktionUndFristenManagement_Delete.Name = "tbbSanktionUndFristenManagement_Delete";
            this.tbbSanktionUndFristenManagement_Delete.Size = new System.Drawing.Size(23, 22);
            this.tbbSanktionUndFristenManagement_Delete.Text = "Löschen";
            this.tbbSanktionUndFristenManagement_Delete.ToolTipText = "Löschen";
            // 
            // tbbSanktionUndFristenManagement_Extend
            // 
            this.tbbSanktionUndFristenManagement_Extend.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbSanktionUndFristenManagement_Extend.Image = ((System.Drawing.Image)(resources.GetObject("tbbSanktionUndFristenManagement_Extend.Image")));
            this.tbbSanktionUndFristenManagement_Extend.Name = "tbbSanktionUndFristenManagement_Extend";
            this.tbbSanktionUndFristenManagement_Extend.Size = new System.Drawing.Size(23, 22);
            this.tbbSanktionUndFristenManagement_Extend.Text = "Extend";
            // 
            // tbbSanktionUndFristenManagement_DelFrist
            // 
            this.tbbSanktionUndFristenManagement_DelFrist.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbSanktionUndFristenManagement_DelFrist.Image = ((System.Drawing.Image)(resources.GetObject("tbbSanktionUndFristenManagement_DelFrist.Image")));
            this.tbbSanktionUndFristenManagement_DelFrist.Name = "tbbSanktionUndFristenManagement_DelFrist";
            this.tbbSanktionUndFristenManagement_DelFrist.Size = new System.Drawing.Size(23, 22);
            this.tbbSanktionUndFristenManagement_DelFrist.Text = "remove deadline date";
            // 
            // tbbSanktionUndFristenManagement_Finish
            // 
            this.tbbSanktionUndFristenManagement_Finish.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbSanktionUndFristenManagement_Finish.Image = ((System.Drawing.Image)(resources.GetObject("tbbSanktionUndFristenManagement_Finish.Image")));
            this.tbbSanktionUndFristenManagement_Finish.Name = "tbbSanktionUndFristenManagement_Finish";
            this.tbbSanktionUndFristenManagement_Finish.Size = new System.Drawing.Size(23, 22);
            this.tbbSanktionUndFristenManagement_Finish.Text = "Finish";
            // 
            // tbbSanktionUndFristenManagement_ReminderOn
            // 
            this.tbbSanktionUndFristenManagement_ReminderOn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbSanktionUndFristenManagement_ReminderOn.Image = ((System.Drawing.Image)(resources.GetObject("tbbSanktionUndFristenManagement_ReminderOn.Image")));
            this.tbbSanktionUndFristenManagement_ReminderOn.Name = "tbbSanktionUndFristenManagement_ReminderOn";
            this.tbbSanktionUndFristenManagement_ReminderOn.Size = new System.Drawing.Size(23, 22);
            this.tbbSanktionUndFristenManagement_ReminderOn.Text = "ReminderOn";
            // 
            // tbbSanktionUndFristenManagement_StatusMore
            // 
            this.tbbSanktionUndFristenManagement_StatusMore.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbSanktionUndFristenManagement_StatusMore.Image = ((System.Drawing.Image)(resources.GetObject("tbbSanktionUndFristenManagement_StatusMore.Image")));
            this.tbbSanktionUndFristenManagement_StatusMore.Name = "tbbSanktionUndFristenManagement_StatusMore";
            this.tbbSanktionUndFristenManagement_StatusMore.Size = new System.Drawing.Size(23, 22);
            this.tbbSanktionUndFristenManagement_StatusMore.Text = "ChangeStatusSelectedItems";
            // 
            // tbbSanktionUndFristenManagement_AktiveOnly
            // 
            this.tbbSanktionUndFristenManagement_AktiveOnly.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbSanktionUndFristenManagement_AktiveOnly.Image = ((System.Drawing.Image)(resources.GetObject("tbbSanktionUndFristenManagement_AktiveOnly.Image")));
            this.tbbSanktionUndFristenManagement_AktiveOnly.Name = "tbbSanktionUndFristenManagement_AktiveOnly";
            this.tbbSanktionUndFristenManagement_AktiveOnly.Size = new System.Drawing.Size(23, 22);
            this.tbbSanktionUndFristenManagement_AktiveOnly.Text = "Aktive/Erledigte Fristen";
            this.tbbSanktionUndFristenManagement_AktiveOnly.ToolTipText = "Aktive/Erledigte Fristen";
            // 
            // tbbSanktionUndFristenManagement_Copy
            // 
            this.tbbSanktionUndFristenManagement_Copy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbSanktionUndFristenManagement_Copy.Image = ((System.Drawing.Image)(resources.GetObject("tbbSanktionUndFristenManagement_Copy.Image")));
            this.tbbSanktionUndFristenManagement_Copy.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbSanktionUndFristenManagement_Copy.Name = "tbbSanktionUndFristenManagement_Copy";
            this.tbbSanktionUndFristenManagement_Copy.Size = new System.Drawing.Size(23, 22);
            this.tbbSanktionUndFristenManagement_Copy.Text = "toolStripButton1";
            // 
            // tbbSanktionUndFristenManagement_Paste
            // 
            this.tbbSanktionUndFristenManagement_Paste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbSanktionUndFristenManagement_Paste.Image = ((System.Drawing.Image)(resources.GetObject("tbbSanktionUndFristenManagement_Paste.Image")));
            this.tbbSanktionUndFristenManagement_Paste.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbSanktionUndFristenManagement_Paste.Name = "tbbSanktionUndFristenManagement_Paste";
            this.tbbSanktionUndFristenManagement_Paste.Size = new System.Drawing.Size(23, 22);
            this.tbbSanktionUndFristenManagement_Paste.Text = "toolStripButton2";
            // 
            // tbbSanktionUndFristenManagement_ApplyToChecklist
            // 
            this.tbbSanktionUndFristenManagement_ApplyToChecklist.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbSanktionUndFristenManagement_ApplyToChecklist.Image = ((System.Drawing.Image)(resources.GetObject("tbbSanktionUndFristenManagement_ApplyToChecklist.Image")));
            this.tbbSanktionUndFristenManagement_ApplyToChecklist.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbSanktionUndFristenManagement_ApplyToChecklist.Name = "tbbSanktionUndFristenManagement_ApplyToChecklist";
            this.tbbSanktionUndFristenManagement_ApplyToChecklist.Size = new System.Drawing.Size(23, 22);
            this.tbbSanktionUndFristenManagement_ApplyToChecklist.Text = "toolStripButton1";
            // 
            // imlVerknuepft
            // 
            this.imlVerknuepft.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlVerknuepft.ImageStream")));
            this.imlVerknuepft.TransparentColor = System.Drawing.Color.Transparent;
            this.imlVerknuepft.Images.SetKeyName(0, "link.png");
            this.imlVerknuepft.Images.SetKeyName(1, "link_PfeilTrans.png");
            // 
            // SanctionDeadlinePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grdSanktionen);
            this.Controls.Add(this.tooSanktionUndFristenManagement);
            this.Name = "SanctionDeadlinePage";
            this.Size = new System.Drawing.Size(979, 423);
            ((System.ComponentModel.ISupportInitialize)(this.grdSanktionen)).EndInit();
            this.tooSanktionUndFristenManagement.ResumeLayout(false);
            this.tooSanktionUndFristenManagement.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Main grid. Its font is the one that setFontLevel scales.
        /// </summary>
        private Ecert.Onsite.UI.Controls.ECUltraGrid grdSanktionen;
        /// <summary>
        /// Toolbar whose ItemClicked event drives every action. SetToolbarMode walks its Items
        /// collection in history mode.
        /// </summary>
        private System.Windows.Forms.ToolStrip tooSanktionUndFristenManagement;
        private System.Windows.Forms.ToolStripButton tbbSanktionUndFristenManagement_New;
        private System.Windows.Forms.ToolStripButton tbbSanktionUndFristenManagement_Edit;
        private System.Windows.Forms.ToolStripButton tbbSanktionUndFristenManagement_Delete;
        private System.Windows.Forms.ToolStripButton tbbSanktionUndFristenManagement_Extend;
        private System.Windows.Forms.ToolStripButton tbbSanktionUndFristenManagement_DelFrist;
        private System.Windows.Forms.ToolStripButton tbbSanktionUndFristenManagement_Finish;
        private System.Windows.Forms.ToolStripButton tbbSanktionUndFristenManagement_ReminderOn;
        private System.Windows.Forms.ToolStripButton tbbSanktionUndFristenManagement_StatusMore;
        private System.Windows.Forms.ToolStripButton tbbSanktionUndFristenManagement_AktiveOnly;
        /// <summary>
        /// Supplies the two link icons for the Verknuepft image column.
        /// </summary>
        private System.Windows.Forms.ImageList imlVerknuepft;
        private System.Windows.Forms.ToolStripButton tbbSanktionUndFristenManagement_Copy;
        private System.Windows.Forms.ToolStripButton tbbSanktionUndFristenManagement_Paste;
        private System.Windows.Forms.ToolStripButton tbbSanktionUndFristenManagement_ApplyToChecklist;

        #endregion
    }
}
