/*
 * Hosts the checklist page of an inspection order: a checklist grid, a deviation/measure grid and
 * docked detail panels for the measure fields. The constructor reads the tablet flag, font-size
 * limits, the column-merge setting and the culture's number separators. InitCheckliste must run
 * once with an order before the page is used. It takes the order's storage and checklist data,
 * loads result images and pane icons, and hooks up navigation events. It also binds both grids and
 * the combo boxes, wires the detail-field handlers, then records the default dock layout before
 * applying a saved one or resetting. EndEdit flushes pending grid and detail edits back into the
 * dataset, and the side-control members hand out the navigation page.
 */
using C1.Win.C1FlexGrid;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using eCert.Resources;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinGrid;
using ValnoVio.eCInterfaces.Controls;
using ValnoVio.Shared;
using ValnoVio.Shared.Checkliste;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ComboBox = System.Windows.Forms.ComboBox;
using ContentAlignment = System.Drawing.ContentAlignment;
using Image = System.Drawing.Image;
using Label = System.Windows.Forms.Label;
using Panel = System.Windows.Forms.Panel;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    public partial class KonZertChecklistPage : InspectionPageBase, IHandleCustomSettings, IFontSizeChange
    {
        /// <summary>
        /// Created in the constructor. Goto forwards to it, GetSideControl returns it, and
        /// InitCheckliste subscribes to its tree, filter, refresh, layout and active-row events.
        /// </summary>
        private ChecklistNavPage cntNav;
        private RTFTextForm m_rtfTextForm;
        private MultiLineTextEditor m_multiLineKontrolleCheckliste;
        /// <summary>
        /// Set from order.Storage in InitCheckliste; the dropdown tables (escorts, sanction models,
        /// sanction levels, time units) are read from it.
        /// </summary>
        ValnoVio.Shared.InspectionDataSetStorage storage;
        /// <summary>
        /// Set from order.ChecklistData in InitCheckliste. EndEdit calls WriteMassnahmeToDS on it,
        /// so it must be assigned before EndEdit runs.
        /// </summary>
        ValnoVio.Shared.Checkliste.ChecklistenDaten objKonZertCheckliste;
        /// <summary>
        /// Starts as ',' and is replaced in the constructor by the first character of the current
        /// culture's decimal separator.
        /// </summary>
        private char decimalSeparator = ',';
        /// <summary>
        /// Starts as a space and is replaced in the constructor by the first character of the
        /// current culture's group separator.
        /// </summary>
        private char groupSeparator = ' ';
        private char minuszeichen = '-';

        /// <summary>
        /// Maps integer image keys to result images. InitCheckliste fills it from imageList1, or
        /// from imageList2 on a tablet. Every key must parse as an int and be unique: int.Parse
        /// throws on text, and Dictionary.Add throws on a repeated key.
        /// </summary>
        private Dictionary<int, System.Drawing.Image> ergImages = new Dictionary<int, System.Drawing.Image>();

        /// <summary>
        /// Maps grid column names to captions. After Localize, InitCheckliste copies each caption
        /// onto the matching column; names with no such column in the checklist grid are skipped.
        /// </summary>
        private Dictionary<string, string> ErgebnisCols = new Dictionary<string, string>();
        private bool aktivCMWF;
        bool abwMassnahmeEnabled;
        bool abwMassnahmeChanging;

        /// <summary>
        /// True when the justification checker requires a reason for deviation edits or measure
        /// edits. When false, InitCheckliste closes the justification pane and hides its panel and
        /// text box.
        /// </summary>
        bool mussBegruenden;

        /// <summary>
        /// Read once in the constructor. It picks the larger image list, shows the navigation
        /// button panel and enables the 34-pixel minimum row height in SetTableHeight.
        /// </summary>
        bool isTablet = false;

        bool m_Abweichung_TextRechteEnabled, m_Massnahme_TextRechteEnabled;

        /// <summary>
        /// The checklist grid's font as set by the designer, captured in the constructor before any
        /// font-level change.
        /// </summary>
        private Font FontDefault;

        /// <summary>
        /// Dock layout XML recorded in InitCheckliste after the panes are iconed and translated,
        /// but before any saved layout is loaded.
        /// </summary>
        private string defaultDockMgrXMLSettings;

        /// <summary>
        /// Saved dock layout. When null or empty, InitCheckliste calls ResetLayout instead of
        /// loading it.
        /// </summary>
        private string dockMgrSettingsXml = null;

        /// <summary>
        /// Read from a setting whose default is "true". The comparison ignores case, so "True"
        /// gives true and any other text, such as "yes", gives false.
        /// </summary>
        private bool doMergeAbweichungsCols = false;

        private CellStyle _cp;
        private CellStyle _cpOdd;
        private CellStyle _cpStyleMerge;
        private CellStyle _cpStyleMergeOdd;
        private CellStyle _OrdnerStyle;
        private CellStyle _GruppeStyle;

        private CellStyle _cp_Dis;
        private CellStyle _cpOdd_Dis;
        private CellStyle _cpStyleMerge_Dis;
        private CellStyle _cpStyleMergeOdd_Dis;
        private CellStyle _OrdnerStyle_Dis;
        private CellStyle _GruppeStyle_Dis;

        #region user control layout

        private System.ComponentModel.IContainer components;
        private ECFlexGrid grdKontrolleCheckliste;
        private AbwMergeFlexGrid grdAbweichungMassnahme;
        private Panel PnlMassnahmenDetail;
        private MidetecTextBox txtKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM;
        private ImageList imageList1;
        private Panel PnlNav;
        private Panel PanelNavButtons;
        private Button btnNavStart;
        private Button btnNavEnd;
        private Button btnNavBack;
        private Button btnNavNext;
        private ImageList imageList2;
        private UltraDockManager DockMgr1;
        private AutoHideControl _ChecklistPageAutoHideControl;
        private UnpinnedTabArea _ChecklistPageUnpinnedTabAreaBottom;
        private UnpinnedTabArea _ChecklistPageUnpinnedTabAreaTop;
        private UnpinnedTabArea _ChecklistPageUnpinnedTabAreaRight;
        private UnpinnedTabArea _ChecklistPageUnpinnedTabAreaLeft;
        private Panel pnlAbweichungMassnahme;
        private Panel pnlKontrolleCheckliste;
        private WindowDockingArea windowDockingArea1;
        private DockableWindow dockableWindow1;
        private DockableWindow dockableWindow2;
        private ToolTip toolTip1;
        private DockableWindow dockableWindow4;
        private DockableWindow dockableWindow5;
        private DockableWindow dockableWindow6;
        private Panel PnlMassnahmenBeschreibung;
        private Panel PnlMassnahmenBegruendung;
        private Panel PnlMassnahmenDokumente;
        private MidetecTextBox txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung;
        private MidetecTextBox txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBegruendung;
        private Button btnKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe;
        private Button btnKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM;
        private Button btnKontrolleCheckListeZuAbweichungMassnahme_Funktion;
        private Button btnKontrolleCheckListeZuAbweichungMassnahme_MaxDatum;
        private Button btnKontrolleCheckListeZuAbweichungMassnahme_Frist;
        private Button btnKontrolleCheckListeZuAbweichungMassnahme_Punkte;
        private Button btnKontrolleCheckListeZuAbweichungMassnahme_Wiederholung;
        private CheckBox chkKontrolleCheckListeZuAbweichungMassnahme_Wiederholung;
        private MidetecComboBox cmbSanktionsStufe_Stufe;
        private NullableDateTimePicker dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum;
        private MidetecComboBox cmbKontrollbegleitung_Bezeichnung;
        private MidetecTextBox txtKontrolleCheckListeZuAbweichungMassnahme_PunkteVon;
        private MidetecTextBox txtKontrolleCheckListeZuAbweichungMassnahme_Punkte;
        private Label lblKontrolleCheckListeZuAbweichungMassnahme_Punkte;
        private Label lblKontrolleCheckListeZuAbweichungMassnahme_MaxDatum;
        private MidetecComboBox cmbZeitEinheit_Bezeichnung;
        private MidetecTextBox txtKontrolleCheckListeZuAbweichungMassnahme_Frist;
        private Label lblKontrolleCheckListeZuAbweichungMassnahme_Frist;
        private WindowDockingArea windowDockingArea4;
        private WindowDockingArea windowDockingArea3;
        private WindowDockingArea windowDockingArea2;
        private WindowDockingArea windowDockingArea6;
        private WindowDockingArea windowDockingArea5;
        private MidetecDateTimePicker grdDatePicker;
        private TableLayoutPanel pnlMassnahmeTableLayout;
        private Panel pnlKontrolleCheckListeZuAbweichungMassnahme_Wiederholung;
        private Panel pnlKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell;
        private MidetecComboBox cmbSanktionsstufenModell_ModellLocOrig;
        private Panel pnlKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe;
        private Panel pnlKontrolleCheckListeZuAbweichungMassnahme_Frist;
        private Panel pnlKontrolleCheckListeZuAbweichungMassnahme_MaxDatum;
        private Panel pnlKontrolleCheckListeZuAbweichungMassnahme_Funktion;
        private Panel pnlKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM;
        private Button btnKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell;
        private Panel pnlKontrolleCheckListeZuAbweichungMassnahme_Punkte;
        private Label lblKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell;
        private Label lblKontrolleCheckListeZuAbweichungMassnahme_Stufe;
        private Label lblKontrolleCheckListeZuAbweichungMassnahme_Funktion;
        private AutoHideControl _KonZertChecklistPageAutoHideControl;
        private UnpinnedTabArea _KonZertChecklistPageUnpinnedTabAreaTop;
        private UnpinnedTabArea _KonZertChecklistPageUnpinnedTabAreaBottom;
        private UnpinnedTabArea _KonZertChecklistPageUnpinnedTabAreaLeft;
        private UnpinnedTabArea _KonZertChecklistPageUnpinnedTabAreaRight;
        private ToolStrip tooKontrolleChecklisteFristen;
        private ToolStripButton tbbKontrolleChecklisteFristen_EditFrist;
        private Panel PnlErfuellungsmethode;
        private MidetecTextBox txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode;
        private Panel pnlErfuellungsmethode_Diff;
        private Button btnKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode;
        private DockableWindow dockableWindow3;
        private WindowDockingArea windowDockingArea7;
        private Panel pnlBeschreibung_Diff;
        private Button btnKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung;
        private ToolStripButton tbbKontrolleChecklisteFristen_NewFrist;
        private ToolStripButton tbbKontrolleChecklisteFristen_PasteFrist;
        private ToolStripButton tbbKontrolleChecklisteFristen_DeleteFrist;

        #endregion

        /// <summary>
        /// Only prepares helpers and settings; no order data is bound until InitCheckliste.
        /// </summary>
        public KonZertChecklistPage()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Created here rather than in InitCheckliste so that Goto and GetSideControl have an
            // instance from construction on.
            cntNav = new ChecklistNavPage();

            // One editor serves both grids; each accepted value raises AfterMultiLineTextChanged.
            m_multiLineKontrolleCheckliste = new MultiLineTextEditor(this, new ECFlexGrid[] { grdKontrolleCheckliste, grdAbweichungMassnahme });
            m_multiLineKontrolleCheckliste.AfterValueAccepted += AfterMultiLineTextChanged;

            isTablet = ServiceManager.Current.GetService<IRuntimeService>().IsTablet;

            Ecert.Onsite.Core.Services.ISystemSettingsService srvc =
            Ecert.Onsite.Core.Services.ServiceManager.Current.GetService<Ecert.Onsite.Core.Services.ISystemSettingsService>();

            FontDefault = grdKontrolleCheckliste.Font;

            // Font-size limits with defaults: at most 3 steps up, 0 steps down, 20 percent per
            // step.
            FontMaxLevel = srvc.GetSetting<int>("FormChangeFontSize.MaxIncrease", 3);
            FontMinLevel = srvc.GetSetting<int>("FormChangeFontSize.MaxDecrease", 0);
            FontStepInProzent = srvc.GetSetting<int>("FormChangeFontSize.IncreaseInPercent", 20);

            doMergeAbweichungsCols = "true".Equals(srvc.GetSetting<string>("KontrolleCheckliste.MergeGrdAbweichungMassnahmeCols", "true"), StringComparison.InvariantCultureIgnoreCase);

            // For example, de-DE yields ',' and en-US yields '.'. A null or empty separator leaves
            // the field default unchanged.
            string sep = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            if (sep != null && sep.Length > 0)
            {
                decimalSeparator = sep[0];
            }
            // For example, de-DE yields '.' and en-US yields ','.
            sep = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator;
            if (sep != null && sep.Length > 0)
            {
                groupSeparator = sep[0];
            }
        }
        /// <summary>
        /// Forwards to the navigation page, which selects the entry with this key.
        /// </summary>
        public void Goto(Guid pk)
        {
            cntNav.GoTo(pk);
        }
        /// <summary>
        /// Order matters here: storage and checklist data first, then images, icons and panes, then
        /// grids, combos and handlers, and finally the layout, font level and initial row
        /// selection.
        /// </summary>
        public void InitCheckliste(Ecert.Onsite.Core.Data.Classes.InspectionOrder order)
        {

            // Both fields are read by almost every later step, so they are assigned first.
            this.storage = order.Storage;
            this.objKonZertCheckliste = order.ChecklistData;

            ImageList ergImList = imageList1;
            if (isTablet)
            {
                ergImList = imageList2;
            }

            // Image keys are numeric strings; for example, key "3" becomes dictionary key 3.
            for (int i = 0; i < ergImList.Images.Count; i++)
            {
                ergImages.Add(int.Parse(ergImList.Images.Keys[i]), ergImList.Images[i]);
            }

            // Shows the navigation button panel only on tablets; it is set again to the same flag
            // further down.
            PnlNav.Visible = ServiceManager.Current.GetService<IRuntimeService>().IsTablet;
            Bitmap bmp = null;
            DockableControlPane dcp, tmpPane;


            #region BooksIcon

            // Each pane gets the same bitmap on its tab and its caption. PaneFromControl returns
            // null for a panel not hosted by the dock manager, and that pane is then skipped.
            bmp = eCert.Resources.Checklist.editreason_16x16;
            dcp = DockMgr1.PaneFromControl(PnlMassnahmenBegruendung);
            if (dcp != null)
            {
                dcp.Settings.TabAppearance.Image = bmp;
                dcp.Settings.CaptionAppearance.Image = bmp;
            }

            bmp = eCert.Resources.Checklist.measuredescription_16x16;
            dcp = DockMgr1.PaneFromControl(PnlMassnahmenBeschreibung);
            if (dcp != null)
            {
                dcp.Settings.TabAppearance.Image = bmp;
                dcp.Settings.CaptionAppearance.Image = bmp;
            }

            bmp = eCert.Resources.Checklist.addattachment_16x16;
            dcp = DockMgr1.PaneFromControl(PnlMassnahmenDokumente);
            if (dcp != null)
            {
                dcp.Settings.TabAppearance.Image = bmp;
                dcp.Settings.CaptionAppearance.Image = bmp;
            }

            bmp = eCert.Resources.Checklist.measuredetail_16x16;
            dcp = DockMgr1.PaneFromControl(PnlMassnahmenDetail);
            if (dcp != null)
            {
                dcp.Settings.TabAppearance.Image = bmp;
                dcp.Settings.CaptionAppearance.Image = bmp;
            }

            bmp = eCert.Resources.Checklist.measuregrid_16x16;
            dcp = DockMgr1.PaneFromControl(pnlAbweichungMassnahme);
            if (dcp != null)
            {
                dcp.Settings.TabAppearance.Image = bmp;
                dcp.Settings.CaptionAppearance.Image = bmp;
            }

            bmp = eCert.Resources.Checklist.note_16x16;
            dcp = DockMgr1.PaneFromControl(PnlErfuellungsmethode);
            if (dcp != null)
            {
                dcp.Settings.TabAppearance.Image = bmp;
                dcp.Settings.CaptionAppearance.Image = bmp;
            }

            #endregion //BooksIcon

            // Called again after a saved layout is loaded; there its return value decides whether
            // the layout is reset.
            TranslateDockPanels();

            // Columns are set up first, then saved grid settings are loaded onto them.
            PrepareGridKontrolleCheckliste();

            SettingsManager.LoadSettings(grdKontrolleCheckliste);

            #region fill default ComboBox-Datasources

            // Subscribed before Initialize, so any event Initialize raises already reaches this
            // page.
            cntNav.BeforeTreeChange += new EventHandler<FilterDataEventArgs>(cntNav_BeforeTreeChange);
            cntNav.AfterTreeFilterChanged += new EventHandler<FilterDataEventArgs>(cntNav_AfterTreeFilterChanged);
            cntNav.RefreshCheckliste += new EventHandler(cntNav_RefreshCheckliste);
            cntNav.ResetWindowLayout += new EventHandler(cntNav_ResetWindowLayout);
            cntNav.AktiveRowsChanged += new EventHandler(cntNav_AktiveRowsChanged);

            cntNav.Initialize(this, objKonZertCheckliste);

            // Called with an empty key array, after which the grid is bound to the default view of
            // the storage's deviation/measure table.
            objKonZertCheckliste.GetKontrolleCheckListeZuAbweichungMassnahme(new Guid[] { });
            grdAbweichungMassnahme.DataSource = objKonZertCheckliste.Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme.DefaultView;

            // Same order as for the checklist grid: format the columns, then load saved settings.
            formatGridAbwMassnahme();

            SettingsManager.LoadSettings(grdAbweichungMassnahme);


            #region Datasources for Dropdown-Controls

            // Escorts and time units use Key/Value pairs from GetSTDataSource. The second argument
            // is true for escorts and false for time units.
            cmbKontrollbegleitung_Bezeichnung.ValueMember = "Key";
            cmbKontrollbegleitung_Bezeichnung.DisplayMember = "Value";
            cmbKontrollbegleitung_Bezeichnung.DataSource = GetSTDataSource(this.storage.Dt_STKontrollbegleitungen, true);

            cmbSanktionsstufenModell_ModellLocOrig.ValueMember = "PK_Sanktionsstufenmodell";
            cmbSanktionsstufenModell_ModellLocOrig.DisplayMember = "Sanktionsstufenmodell";
            cmbSanktionsstufenModell_ModellLocOrig.DataSource = this.storage.Dt_SanktionsstufenModell;

            cmbSanktionsStufe_Stufe.ValueMember = "PK_SanktionsStufe";
            cmbSanktionsStufe_Stufe.DisplayMember = "Stufe";
            // Initially bound to the table's default view; CheckDataSource can later rebind it to
            // another view or replace it with a placeholder.
            cmbSanktionsStufe_Stufe.DataSource = this.storage.Dt_SanktionsStufe.DefaultView;

            cmbZeitEinheit_Bezeichnung.ValueMember = "Key";
            cmbZeitEinheit_Bezeichnung.DisplayMember = "Value";
            cmbZeitEinheit_Bezeichnung.DataSource = GetSTDataSource(this.storage.Dt_STZeiteinheiten, false);

            #endregion

            #endregion Combo-Datasource

            // ErgebnisCols captions are applied after this call, so they override any caption
            // Localize sets on the same column.
            Localize();


            foreach (string s in ErgebnisCols.Keys)
            {
                if (grdKontrolleCheckliste.Cols.Contains(s))
                {
                    grdKontrolleCheckliste.Cols[s].Caption = ErgebnisCols[s];
                }
            }

            if (objKonZertCheckliste.BegrChecker.MussAbwEditBegruenden || objKonZertCheckliste.BegrChecker.MussMassnEditBegruenden)
            {
                mussBegruenden = true;
            }

            // Without a justification requirement, the pane is closed and its panel and text box
            // are hidden, so no reason can be entered.
            tmpPane = DockMgr1.PaneFromControl(PnlMassnahmenBegruendung);
            if (!mussBegruenden && tmpPane != null)
            {
                tmpPane.Close(false);
                PnlMassnahmenBegruendung.Visible = false;
                txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBegruendung.Visible = false;
            }

            // Field handlers are attached only after all data sources are set, so the initial
            // binding does not trigger them.
            cmbKontrollbegleitung_Bezeichnung.SelectionChangeCommitted += new EventHandler(cmbKontrollbegleitung_Bezeichnung_SelectionChangeCommitted);
            chkKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Click += new System.EventHandler(chkAbweichungMassnahme_Wiederholung_Click);
            txtKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Validated += new System.EventHandler(txtAbweichungMassnahme_AnmerkungM_Validated);

            // Points and deadline use both Validating and Validated, so input can be rejected
            // before it is accepted.
            txtKontrolleCheckListeZuAbweichungMassnahme_Punkte.Validating += new CancelEventHandler(txtAbweichungMassnahme_Punkte_Validating);
            txtKontrolleCheckListeZuAbweichungMassnahme_Punkte.Validated += new System.EventHandler(txtAbweichungMassnahme_Punkte_Validated);
            dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Validated += new System.EventHandler(dtpAbweichungMassnahme_MaxDatum_Validated);

            cmbZeitEinheit_Bezeichnung.SelectionChangeCommitted += new System.EventHandler(cmbZeitEinheit_Bezeichnung_SelectionChangeCommitted);

            cmbSanktionsstufenModell_ModellLocOrig.SelectionChangeCommitted += new EventHandler(cmbSanktionsstufenModell_ModellLocOrig_SelectionChangeCommitted);
            cmbSanktionsStufe_Stufe.SelectionChangeCommitted += new EventHandler(cmbSanktionsStufe_Stufe_SelectionChangeCommitted);

            txtKontrolleCheckListeZuAbweichungMassnahme_Frist.Validating += new CancelEventHandler(txtAbweichungMassnahme_Frist_Validating);
            txtKontrolleCheckListeZuAbweichungMassnahme_Frist.Validated += new EventHandler(txtAbweichungMassnahme_Frist_Validated);
            txtKontrolleCheckListeZuAbweichungMassnahme_Frist.KeyDown += new KeyEventHandler(txtAbweichungMassnahme_Frist_KeyDown);

            txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.Validated += new System.EventHandler(txtAbweichungMassnahme_MassnahmeBeschreibung_Validated);
            txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBegruendung.Validated += new System.EventHandler(txtAbweichungMassnahme_KCAmGrund_Validated);

            txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.Validated += new System.EventHandler(TxtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode_Validated);

            // All ten unlock buttons, including description and fulfilment method, share one click
            // handler.
            btnKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.Click += btnKontrolleCheckListeZuAbweichungMassnahmeGruppe_DetailUnlock_Click;
            btnKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Click += btnKontrolleCheckListeZuAbweichungMassnahmeGruppe_DetailUnlock_Click;
            btnKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Click += btnKontrolleCheckListeZuAbweichungMassnahmeGruppe_DetailUnlock_Click;
            btnKontrolleCheckListeZuAbweichungMassnahme_Funktion.Click += btnKontrolleCheckListeZuAbweichungMassnahmeGruppe_DetailUnlock_Click;
            btnKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Click += btnKontrolleCheckListeZuAbweichungMassnahmeGruppe_DetailUnlock_Click;
            btnKontrolleCheckListeZuAbweichungMassnahme_Frist.Click += btnKontrolleCheckListeZuAbweichungMassnahmeGruppe_DetailUnlock_Click;
            btnKontrolleCheckListeZuAbweichungMassnahme_Punkte.Click += btnKontrolleCheckListeZuAbweichungMassnahmeGruppe_DetailUnlock_Click;
            btnKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Click += btnKontrolleCheckListeZuAbweichungMassnahmeGruppe_DetailUnlock_Click;
            btnKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.Click += btnKontrolleCheckListeZuAbweichungMassnahmeGruppe_DetailUnlock_Click;

            btnKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.Click += btnKontrolleCheckListeZuAbweichungMassnahmeGruppe_DetailUnlock_Click;

            PnlNav.Visible = isTablet;

            // SaveAsXML leaves the stream at its end, so the position is reset before the reader
            // reads the whole layout back as a string.
            using (MemoryStream dockMemStream = new MemoryStream())
            {
                DockMgr1.SaveAsXML(dockMemStream);
                dockMemStream.Position = 0;
                using (StreamReader sr = new StreamReader(dockMemStream))
                {
                    defaultDockMgrXMLSettings = sr.ReadToEnd();
                }
            }
            #region apply DockManager-settings
            // A saved layout is written into a memory stream, rewound and loaded. Disposing the
            // writer also closes the stream, so LoadFromXML must run inside the using block.
            if (!string.IsNullOrEmpty(dockMgrSettingsXml))
            {
                try
                {
                    using (MemoryStream dockMemStream = new MemoryStream())
                    {
                        using (StreamWriter sw = new StreamWriter(dockMemStream))
                        {
                            sw.Write(dockMgrSettingsXml);
                            sw.Flush();
                            dockMemStream.Position = 0;
                            DockMgr1.LoadFromXML(dockMemStream);
                        }
                    }
                }
                catch
                {
                }

                // A false result from translating the panels discards the loaded layout through
                // ResetLayout.
                if (!TranslateDockPanels())
                {
                    ResetLayout();
                }
            }
            else
            {
                // With no saved layout, the layout is reset.
                ResetLayout();
            }

            #endregion
            // The current font level is applied after the layout is settled.
            setFontLevel(FontLevel);

            // wenn gleich beim Aufruf der checkliste keine Zeilen in der Kontrollcheckliste sind
            // aber in der Abweichung/Massnahme, dann direkt auf den ersten Eintrag der Abweichungs/Massnahmeliste setzen
            if (grdKontrolleCheckliste.Rows.Count <= grdKontrolleCheckliste.Rows.Fixed
                && grdAbweichungMassnahme.Rows.Count > grdAbweichungMassnahme.Rows.Fixed)
            {
                Guid testGuid = Guid.Empty;
                setToKontrolleCheckliste(testGuid, false, false, true);
            }

            // The check is Count > 0, not Count > Fixed, so row 0 is selected whenever the grid
            // has any row at all.
            if (grdAbweichungMassnahme.Rows.Count > 0)
            {
                grdAbweichungMassnahme.Row = 0;
            }

            // Clears the captions of the eight buttons from allMassnahmeButtons; the description
            // and fulfilment-method buttons are not listed and keep their text.
            foreach (Button btn in allMassnahmeButtons())
            {
                btn.Text = string.Empty;
            }
        }

        /// <summary>
        /// Lazily yields the eight measure-field unlock buttons in a fixed order; each enumeration
        /// yields them again.
        /// </summary>
        private IEnumerable<Button> allMassnahmeButtons()
        {
            yield return btnKontrolleCheckListeZuAbweichungMassnahme_Wiederholung;
            yield return btnKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell;
            yield return btnKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe;
            yield return btnKontrolleCheckListeZuAbweichungMassnahme_Punkte;
            yield return btnKontrolleCheckListeZuAbweichungMassnahme_Frist;
            yield return btnKontrolleCheckListeZuAbweichungMassnahme_Funktion;
            yield return btnKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM;
            yield return btnKontrolleCheckListeZuAbweichungMassnahme_MaxDatum;

        }

        /// <summary>
        /// Base edit end runs first. Moving focus to the checklist grid makes a focused detail
        /// control lose focus, which in WinForms runs its Validating/Validated handlers. Both grids
        /// then finish editing, and only after that is the measure data written to the dataset, so
        /// the write includes those last edits.
        /// </summary>
        internal override void EndEdit()
        {
            base.EndEdit();

            grdKontrolleCheckliste.Focus();
            grdKontrolleCheckliste.FinishEditing();
            grdAbweichungMassnahme.FinishEditing();

            objKonZertCheckliste.WriteMassnahmeToDS();

        }
        /// <summary>
        /// With an empty sanction-level view, the combo is unbound and shows a single "---"
        /// placeholder item. Otherwise the placeholder is removed and the combo is rebound to
        /// dataView. Only dataView is tested for emptiness, not the current data source.
        /// </summary>
        private void CheckDataSource(System.Data.DataView dataView)
        {
            // Emptiness is judged on the incoming view, not on the currently bound source.
            if (dataView != null && dataView.Count == 0)
            {
                // WinForms does not allow the Items collection to be changed while a DataSource is
                // set, so the binding is cleared first.
                cmbSanktionsStufe_Stufe.DataSource = null;
                // Removing before adding keeps exactly one placeholder, even after repeated calls
                // with empty views; Remove does nothing when the item is absent.
                cmbSanktionsStufe_Stufe.Items.Remove("---");
                cmbSanktionsStufe_Stufe.Items.Add("---");
            }
            else
            {
                // A null dataView also takes this branch and ends with an unbound combo without a
                // placeholder.
                cmbSanktionsStufe_Stufe.Items.Remove("---");

                // Value and display members are set before the data source, so the new view is
                // shown with these columns.
                cmbSanktionsStufe_Stufe.ValueMember = "PK_SanktionsStufe";
                cmbSanktionsStufe_Stufe.DisplayMember = "Stufe";
                cmbSanktionsStufe_Stufe.DataSource = dataView;
            }
        }

        /// <summary>
        /// Mirrors CanEdit, which in turn delegates to the inspection order.
        /// </summary>
        bool canWrite
        {
            get
            {
                return this.CanEdit;
            }
        }
        /// <summary>
        /// Only on tablets: every row except index 0 is raised to at least 34 pixels. For example,
        /// a row of 20 becomes 34, and a row of 40 stays 40.
        /// </summary>
        private void SetTableHeight()
        {
            if (isTablet)
            {
                foreach (Row rw in grdKontrolleCheckliste.Rows)
                {
                    if (rw.Index > 0)
                    {
                        if (rw.Height < 34)
                        {
                            rw.Height = 34;
                        }
                    }
                }
            }
        }
        #region Side control

        /// <summary>
        /// Editability is delegated to the inspection order, so this page cannot be editable while
        /// the order is not.
        /// </summary>
        protected override bool CanEdit
        {
            get
            {
                return this.InspectionOrder.CanEdit;
            }
        }

        /// <summary>
        /// The page always provides a side control: the navigation page returned by GetSideControl.
        /// </summary>
        public override bool HasSideControl
        {
            get { return true; }
        }

        /// <summary>
        /// Returns the same navigation instance on every call, the one created in the constructor.
        /// </summary>
        public override UserControl GetSideControl()
        {
            return cntNav;
        }
        #endregion
    }
}
