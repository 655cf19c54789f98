/*
 * Shows contact data from a DataSet in two panes, each with read-only text boxes and a grid. The
 * constructor builds the controls, binds them to the DataSet, collapses the right-hand
 * contact-person pane when its table is empty, then configures both grids. Localize applies four
 * localization objects in turn to the same form. DataBind is empty because binding happens once in
 * the constructor.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;

using Ecert.Onsite.UI;
using Ecert.Onsite.UI.DataBinder;
using Ecert.Onsite.UI.Controls;
using Ecert.Onsite.Core.Services;

using ValnoVio.Shared;

namespace Ecert.Onsite.Modules.InspectionOrder
{
  public partial class ContactInfoForm : OfflineFormBase
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public ContactInfoForm(DataSet ds) : base()
    {
      //
      // Required for Windows form designer support
      //
      InitializeComponent();
      // Binding must follow InitializeComponent so the controls it binds already exist; FormatGrid
      // comes after it and looks up grid columns by name.
      new DataBindingsManager().BindForm(this, ds);

      // The DataSet must contain a KontaktPersonInfo table. When that table has no rows, Panel2 is
      // collapsed and only the left pane shows.
      if (ds.Tables["KontaktPersonInfo"].Rows.Count == 0)
      {
        this.spcMain.Panel2Collapsed = true;
      }

      FormatGrid();
    }

    public override void DataBind()
    {
    } // end of DataBind

    public override void Localize()
    {
      ILocalizationService locServ = ServiceManager.Current.GetService<ILocalizationService>();
      LocalizedObject locObj; Dictionary<string, string> locLookupOverrides;


      locObj = locServ.GetObject("KontaktPersonInfo");
      locLookupOverrides = new Dictionary<string, string>();
      LocalizationHelper.Localize(this, locObj, locLookupOverrides);

      locObj = locServ.GetObject("KontaktInfo");
      locLookupOverrides = new Dictionary<string, string>();
      LocalizationHelper.Localize(this, locObj, locLookupOverrides);

      #region Grid
      locObj = locServ.GetObject("KontaktDaten");
      locLookupOverrides = new Dictionary<string, string>();
      // Only the two grid objects map the KontaktArt column to the lookup name FK_ST; the first
      // two calls pass empty overrides.
      locLookupOverrides.Add("KontaktArt", "FK_ST");
      LocalizationHelper.Localize(this, locObj, locLookupOverrides);

      locObj = locServ.GetObject("KontaktPersonDaten");
      locLookupOverrides = new Dictionary<string, string>();
      locLookupOverrides.Add("KontaktArt", "FK_ST");
      LocalizationHelper.Localize(this, locObj, locLookupOverrides);

      #endregion

    }

    /// <summary>
    /// Applies identical settings to both grids: no adding, editing or deleting, key and
    /// bookkeeping columns hidden, fixed widths.
    /// </summary>
    private void FormatGrid()
    {
      ECFlexGrid grd = this.grdKontaktDaten;
      grd.AllowAddNew = false;
      grd.AllowEditing = false;
      grd.AllowDelete = false;
      grd.SetKeyColsVisible(false);
      grd.SetColsVisible(false
        , "Hist", "Timestamp"
        , "__RowStatus", "__RowChangeDate" );
      // Set after the hiding calls so KontaktArt shows even if one of them hid it, then moved to
      // column index 1.
      grd.Cols["KontaktArt"].Visible = true;
      grd.Cols["Kontakte"].Width = 150;
      grd.Cols["Anmerkung"].Width = 220;
      grd.Cols["Public"].Width = 100;
      grd.Cols["Standard"].Width = 100;
      grd.Cols["KontaktArt"].Move(1);

      grd = this.grdKontaktPersonDaten;
      grd.AllowAddNew = false;
      grd.AllowEditing = false;
      grd.AllowDelete = false;
      grd.SetKeyColsVisible(false);
      grd.SetColsVisible(false
        , "Hist", "Timestamp"
        , "__RowStatus", "__RowChangeDate");
      grd.Cols["KontaktArt"].Visible = true;
      grd.Cols["Kontakte"].Width = 150;
      grd.Cols["Anmerkung"].Width = 220;
      grd.Cols["Public"].Width = 100;
      grd.Cols["Standard"].Width = 100;
      grd.Cols["KontaktArt"].Move(1);

    } // end of FormatGrid

    /// <summary>
    /// The designer creates this button hidden; when shown and clicked it closes the dialog with
    /// OK.
    /// </summary>
    private void btnKontaktInfo_OK_Click(object sender, System.EventArgs e)
    {
      this.DialogResult = DialogResult.OK;
      this.Close();
    }

    /// <summary>
    /// This button is also the form's CancelButton, so pressing Escape closes the dialog the same
    /// way.
    /// </summary>
    private void btnKontaktInfo_Cancel_Click(object sender, System.EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
      this.Close();
    }
  }
}
