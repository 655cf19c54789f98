/*
 * Shows a person from an inspection order's dataset read-only, with a browsable address section
 * and grids for contacts, groups, services and responsibilities. The order passed to the
 * constructor supplies the dataset. DataBind binds the controls to it, keeps a CurrencyManager
 * over the "Adresse" table's DefaultView and then locks down the grids. Localize reads cmAddress
 * to fill the address counter, so DataBind must run before it. The two address buttons move
 * cmAddress and then refresh the counter, the region labels and the buttons' enabled state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using ValnoVio.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Ecert.Onsite.UI.Controls;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.DataBinder;
using Ecert.Onsite.Core.Services;

namespace Ecert.Onsite.Modules.InspectionOrder
{
    public partial class PersonInfoForm : OfflineFormBase
    {
        /// <summary>
        /// Source of the DataSetStorage that every method reads. Only the constructor that takes an
        /// order sets it, and DataBind, Localize and the language dialog all use it.
        /// </summary>
        private Ecert.Onsite.Core.Data.Classes.InspectionOrder order;
        /// <summary>
        /// Null until DataBind runs. Its Position and Count drive address browsing, and Position is
        /// -1 when the address view has no rows.
        /// </summary>
        private CurrencyManager cmAddress;

        public PersonInfoForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="PersonInfoForm"/> Klasse.
        /// </summary>
        /// <param name="order">Auftrag.</param>
        public PersonInfoForm(Ecert.Onsite.Core.Data.Classes.InspectionOrder order)
        {
            this.InitializeComponent();
            this.order = order;
            // Runs after InitializeComponent, so these values replace the designer's splitter
            // distance of 142.
            this.midetecSplitContainer3.SplitterDistance = 200;
            this.midetecSplitContainer1.SplitterDistance = 200;
        }

        /// <summary>
        /// Creates the databinding. Binds the datatable to the form. ( Automatically binds the DataView to every control in the form).
        /// </summary>
        public override void DataBind()
        {
            Ecert.Onsite.UI.DataBinder.DataBindingsManager dataBinder = new DataBindingsManager();
            dataBinder.BindForm(this, ((DataSetStorage)this.order.m_DataStorage).Data);

            //Das aktuelle Item berücksichtigt die Filterung
            this.cmAddress = (CurrencyManager)this.BindingContext[((DataSetStorage)this.order.m_DataStorage).Data.Tables["Adresse"].DefaultView];
            // Runs after binding because it looks up grid columns by name, such as "KontaktArt".
            // The designer's column setup defines none of these names.
            this.FormatGrid();
        }

        /// <summary>
        /// Localizes this instance.
        /// </summary>
        public override void Localize()
        {
            ILocalizationService lService = ServiceManager.Current.GetService<ILocalizationService>();
            //Localize formular        
            Dictionary<string, string> dctConstraint = new Dictionary<string, string>();
            // Pairs grid column names with constraint names and hands them to
            // LocalizationHelper.Localize.
            dctConstraint.Add("Verantwortlichkeit", "FK_Verantwortlichkeit");
            dctConstraint.Add("Name", "FK_PersonMitarbeiter");
            dctConstraint.Add("KontaktArt", "FK_ST");
            LocalizationHelper.Localize(this, null, dctConstraint);
            // Reads only row 0 of the "Person" table, so that table must hold at least one row by
            // this point.
            this.lblPerson_StartSeiteFeld1.Text = ((DataSetStorage)this.order.m_DataStorage).Data.Tables["Person"].Rows[0]["NrBezeichnung"].ToString();
            this.txtPerson_StartSeiteFeld1.Text = ((DataSetStorage)this.order.m_DataStorage).Data.Tables["Person"].Rows[0]["Nr"].ToString();
            // Passes the current caption as the second argument alongside the key
            // "PersonContactInfo".
            this.Text = lService.GetObject("Person").GetText("PersonContactInfo", this.Text);
            this.grdKontaktDaten.Cols["KontaktArt"].Visible = true;
            this.grdVerantwortlichkeiten.Cols["Verantwortlichkeit"].Visible = true;

            // Depends on cmAddress, which DataBind sets.
            this.FilllblAdresseVonBis();

            this.chkAdresse_Standard.Enabled = false;
        }

        #region Methods

        private void FormatGrid()
        {
            this.grdFreieGruppenZuPerson.AllowAddNew = false;
            this.grdFreieGruppenZuPerson.AllowDelete = false;
            this.grdFreieGruppenZuPerson.AllowEditing = false;
            // Each of the four grids gets the same treatment: no adding, deleting or editing, key
            // columns hidden where applicable, and every column made non-editable.
            this.grdFreieGruppenZuPerson.SetKeyColsVisible(false);
            this.grdFreieGruppenZuPerson.SetColsVisible(false, "AnzeigePersonTab");
            this.grdFreieGruppenZuPerson.SetAllowEdititOfAllColums(null, false);

            ECFlexGrid grid = this.grdKonZertDienstleistungZuKundeStart;
            grid.AllowAddNew = false;
            grid.AllowDelete = false;
            grid.AllowEditing = false;
            grid.SetKeyColsVisible(false);
            grid.Cols["FK_KonzertDienstleistung"].Visible = true;
            grid.Cols["FK_KonrollVertragsStatus"].Visible = true;
            grid.SetColsVisible(false, "Zertifizierungsstatus");
            grid.SetAllowEdititOfAllColums(null, false);

            grid = this.grdKontaktDaten;
            grid.AllowAddNew = false;
            grid.AllowDelete = false;
            grid.AllowEditing = false;
            grid.SetKeyColsVisible(false);
            grid.SetAllowEdititOfAllColums(null, false);
            grid.SetColsVisible(false, "Hist");
            grid.Cols["Kontakte"].Width = 150;
            grid.Cols["Anmerkung"].Width = 220;
            grid.Cols["Public"].Width = 100;
            grid.Cols["Standard"].Width = 100;
            // Moves the contact type column to index 1, next to the first column.
            grid.Cols["KontaktArt"].Move(1);

            grid = this.grdVerantwortlichkeiten;
            grid.AllowAddNew = false;
            grid.AllowDelete = false;
            grid.AllowEditing = false;
            // Hides every column first, so only the three named below stay visible.
            grid.SetAllColsVisible(false);
            grid.SetColsVisible(true, "Name", "Dienstleistungen", "Verantwortlichkeit");
            grid.SetAllowEdititOfAllColums(null, false);
            grid.Cols["Name"].Width = 250;
            grid.Cols["Verantwortlichkeit"].Width = 250;
        }

        #region Adress Events

        private void btnAdresse_Vor_Click(object sender, EventArgs e)
        {
            // EnableDisableAdressbuttons disables this button on the last address, which keeps the
            // step inside the view.
            this.cmAddress.Position += 1;
            this.FilllblAdresseVonBis();
        }

        private void btnAdresse_Zurueck_Click(object sender, EventArgs e)
        {
            this.cmAddress.Position -= 1;
            this.FilllblAdresseVonBis();
        }

        private void SetAddressLabels()
        {
            // Kreis and Bezirk share one position, and Kanton, Bundesland and State share another.
            // Hiding all five first lets the switch below show at most one label per slot.
            this.lblAdresse_Kreis.Visible = false;
            this.lblAdresse_Bezirk.Visible = false;
            this.lblAdresse_Kanton.Visible = false;
            this.lblAdresse_Bundesland.Visible = false;
            this.lblAdresse_State.Visible = false;

            // A Position of -1 means there is no current address, so all region labels stay
            // hidden.
            if (this.cmAddress.Position < 0)
                return;

            DataRowView currentRow = (DataRowView)this.cmAddress.Current;
            string salesCountry = currentRow["Land"].ToString();
            ILocalizationService lService = ServiceManager.Current.GetService<ILocalizationService>();
            LocalizedObject LocalizedObject = lService.GetObject("Adresse");
            // If the "Adresse" localization object is null, all five labels stay hidden.
            if (LocalizedObject != null)
            {
                // "CH" shows Kreis and Kanton, "DE" shows Kreis and Bundesland, and any other
                // value shows Bezirk and State. Each label is shown only if its localization entry
                // is marked visible.
                switch (salesCountry)
                {
                    case "CH":
                        this.lblAdresse_Kreis.Visible = LocalizedObject["Kreis"].Visible;
                        this.lblAdresse_Kanton.Visible = LocalizedObject["Kanton"].Visible;
                        break;
                    case "DE":
                        this.lblAdresse_Kreis.Visible = LocalizedObject["Kreis"].Visible;
                        this.lblAdresse_Bundesland.Visible = LocalizedObject["Bundesland"].Visible;
                        break;
                    default:
                        this.lblAdresse_Bezirk.Visible = LocalizedObject["Bezirk"].Visible;
                        this.lblAdresse_State.Visible = LocalizedObject["State"].Visible;
                        break;
                }
            }
        }

        private void FilllblAdresseVonBis()
        {
            //Treffer
            int iTreffer = this.cmAddress.Position + 1;
            // With Position 0 of three rows the label reads "1 / 3". With an empty view, Position
            // -1 gives "0 / 0".
            this.lblAdresseVonBis.Text = Convert.ToString(iTreffer) + " / " + this.cmAddress.Count.ToString();
            this.SetAddressLabels();
            this.EnableDisableAdressbuttons();
        }

        private void EnableDisableAdressbuttons()
        {
            // Covers both the first row (0) and an empty view (-1).
            if (this.cmAddress.Position <= 0)
            {
                this.btnAdresse_Zurueck.Enabled = false;
            }
            else
            {
                this.btnAdresse_Zurueck.Enabled = true;
            }

            // In an empty view, Position -1 equals Count - 1, so the forward button is disabled as
            // well.
            if (this.cmAddress.Position == this.cmAddress.Count - 1)
            {
                this.btnAdresse_Vor.Enabled = false;
            }
            else
            {
                this.btnAdresse_Vor.Enabled = true;
            }
        }
        #endregion

        #region Sprachanzeige Events

        private void btnPerson_Loc_Click(object sender, EventArgs e)
        {
            // Opens modally over this form with the same order, and the using block disposes the
            // dialog when it closes.
            using (AdressLocForm form = new AdressLocForm(this.order))
            {
                form.ShowDialog(this);
            }
        }
        #endregion
        #endregion


    }
}
