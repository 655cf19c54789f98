/*
 * Shows inspection services in the upper grid and the scoring details of the active service in the
 * lower grid. Activate recalculates fulfilment grades on the order's storage, binds the upper grid
 * and then calls the row-activation handler itself, so the details match whichever row is active.
 * That handler turns checklist points of one criterion type into ScoreDetailItem rows, adds
 * KO-target results from storage, averages them and writes the average back to the service and its
 * grid cell. Double-clicking a detail row opens a modal dialog over the eligible points; OK
 * rebuilds the details. DataBind must run before Activate, because the handlers read the order
 * stored there.
 */
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using ValnoVio.Shared.Checkliste.Erfuellungsgrad;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using frmChecklistScoringDetail = Ecert.Onsite.Modules.InspectionOrder.InspectionForms.frmChecklistScoringDetail;


namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
	public partial class ScoringPage : InspectionPageBase
	{
		/// <summary>
		/// Set in DataBind; the row-activation and double-click handlers read its Storage and
		/// ChecklistPoints.
		/// </summary>
		private Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder;


		public ScoringPage()
		{
			this.InitializeComponent();
		}

		internal override void DataBind(Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder)
		{
			// Kept locally before the base class receives the same order.
			this.inspectionOrder = inspectionOrder;
			base.DataBind(inspectionOrder);
		}

		

		#region Localization

		/// <summary>
		/// The upper grid gets an extra option for its "Name" column; the detail grid uses its
		/// localization object alone.
		/// </summary>
		public override void Localize()
		{
		    var svcloc = ServiceManager.Current.GetService<ILocalizationService>();
		    var options = new Dictionary<string, string> { { "Name", "Dienstleistung" } };

			var lo = svcloc.GetObject("ChecklistScoring");
            LocalizationHelper.Localize(grdInspectionServices, lo, options);

            options = new Dictionary<string, string>();
            lo = svcloc.GetObject("ChecklistScoringDetail");
            LocalizationHelper.Localize(grdScoringDetails, lo);
        }
		/// <summary>
		/// Only the detail grid is localized here, because the row-activation handler sets a new
		/// data source on it each time it runs.
		/// </summary>
		private void LocalizeDetails()
	    {
	        var svcloc = ServiceManager.Current.GetService<ILocalizationService>();
	        var options = new Dictionary<string, string>();

	        var lo = svcloc.GetObject("ChecklistScoringDetail");
            LocalizationHelper.Localize(grdScoringDetails, lo);
	    }

		#endregion

		internal override void Activate()
		{
			base.Activate();

			// Done on every activation and before binding, so the upper grid shows grades computed
			// from the current storage.
			ErfuellungsGradCalc.BerechneErfuellungsGrad(this.InspectionOrder.Storage);

			grdInspectionServices.DataSource = this.InspectionOrder.Kontrollen;
		    grdInspectionServices.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
		    grdInspectionServices.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;

		    // Every column is disabled, and only Name, ErfGrad and ErfGradKoTarget stay visible.
		    foreach (var column in grdInspectionServices.DisplayLayout.Bands[0].Columns)
		    {
		        column.CellActivation = Activation.Disabled;
                column.Hidden = (column.Key != "Name" && column.Key != "ErfGrad" && column.Key != "ErfGradKoTarget");
		    }
		    // One decimal place, e.g. 7.46 is shown as "7.5".
		    grdInspectionServices.DisplayLayout.Bands[0].Columns["ErfGrad"].Format = "#0.0";
		    grdInspectionServices.DisplayLayout.Bands[0].Columns["ErfGrad"].CellAppearance.TextHAlign = HAlign.Left;
		    grdInspectionServices.DisplayLayout.Bands[0].Columns["ErfGradKoTarget"].Format = "#0.0";
		    grdInspectionServices.DisplayLayout.Bands[0].Columns["ErfGradKoTarget"].CellAppearance.TextHAlign = HAlign.Left;

            grdScoringDetails.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
            grdScoringDetails.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;

			// Fills the detail grid for the row active after binding; with no active row it clears
			// the grid.
			grdInspectionServices_AfterRowActivate(this, EventArgs.Empty);

			Localize();
		}

		/// <summary>
		/// Rebuilds the detail grid for the active service and recalculates that service's
		/// KO-target grade; Activate and the dialog's OK path call it directly.
		/// </summary>
		private void grdInspectionServices_AfterRowActivate(object sender, EventArgs e)
		{
			if (grdInspectionServices.ActiveRow == null)
			{
				grdScoringDetails.DataSource = null;
				return;
			}

			Kontrolle ins = (Kontrolle)grdInspectionServices.ActiveRow.ListObject;
			// Only points with this criterion-type key become detail rows.
			List<ChecklistPoint> lstSelectedItems = ins.GetAllChecklistPoints().FindAll(
				pt => pt.FK_Kriterienart == 3070645);

			List<ScoreDetailItem> scoreItems = new List<ScoreDetailItem>();
		    var dtCheckList = inspectionOrder.Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme;

			foreach (ChecklistPoint pkt in lstSelectedItems)
			{
				var sdi = new ScoreDetailItem();
				sdi.PK_KontrolleCheckliste = pkt.ID;
				sdi.PK_Kontrolle = pkt.IDKontrolle;
				sdi.CodeCheckliste = pkt.Code;
				sdi.KontrollPunktText = pkt.Text;
				// Without a KO result, ErfGrad stays unset and no KO target is looked up.
				if (pkt.ResultKO != null) 
				{
					sdi.ErfGrad = pkt.ResultKO.Value;
					sdi.ErfGradZe = pkt.ResultKO.Value;

					DataRow ddKoTarget = this.InspectionOrder.GetChecklistScoringKOTarget(pkt.ID);
					if (ddKoTarget != null)
					{
                       // Finds the storage row that links this point to the KO-target measure,
                       // ignoring rows whose __RowStatus is 3; only the first match is used.
                       var  ddMassnahmeKoTarget = inspectionOrder.Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme.Select(
						           string.Format("FK_KontrolleCheckliste = '{0}' and FK_ChecklisteZuAbweichungMassnahme = '{1}' and __RowStatus <> 3",
						                         pkt.ID, ddKoTarget["FK_KOTargetChecklisteZuAbweichungMassnahme"])).FirstOrDefault();

						if (ddMassnahmeKoTarget != null)
						{
							AbweichungMassnahme amItem = new AbweichungMassnahme(pkt, ddMassnahmeKoTarget, false);
							sdi.ErfGradKoTarget = amItem.Result.Value;
							sdi.AbweichungTextKoTarget = amItem.AbweichungText;
						}
						// The officer's comment is taken even when no matching measure row was
						// found.
						sdi.CommentCertificationOfficer = ddKoTarget["CommentCertificationOfficer"].ToString();
					}
					// A zero target is turned into null, so the cell stays empty instead of
					// showing the label the value list gives to 0.0.
					if (sdi.ErfGradKoTarget == 0M)
						sdi.ErfGradKoTarget = null;
				}
				if (pkt.Parent != null)
				{
					sdi.Code_Kategorie = pkt.Parent.Code;
					sdi.Kategorie = pkt.Parent.Bezeichnung;
				}
				// With a grandparent, its values are put in front, e.g. code "A" and parent code
				// "B" give "A/B".
				if (pkt.Parent != null && pkt.Parent.Parent != null)
				{
					sdi.Code_Kategorie = pkt.Parent.Parent.Code + @"/" + sdi.Code_Kategorie;
					sdi.Kategorie = pkt.Parent.Parent.Bezeichnung + @"/" + sdi.Kategorie;
				}

				// Only the first current deviation and measure are copied; the break stops after
				// one.
				foreach (var amItem in pkt.LoadCurrentAbweichungMassnahmen(dtCheckList))
				{
					sdi.AbweichungText = amItem.AbweichungText;
					sdi.AbweichungTextZe = amItem.AbweichungText;
					sdi.CodeAbweichung = amItem.AbweichungCode;
					sdi.CodeMassnahme = amItem.MassnahmeCode;
					sdi.MassnahmeText = amItem.MassnahmeText;
					sdi.MassnahmeBeschreibung = amItem.MassnahmeBeschreibung;

					break;
				}

				scoreItems.Add(sdi);
			}
			grdScoringDetails.DataSource = scoreItems;

			var erfGradKoTarget = CalculateErfuellungsGradKoTarget(scoreItems);
			// A null average is stored as 0; SetValue updates the active row's cell to match.
			ins.ErfGradKoTarget = erfGradKoTarget.HasValue ? erfGradKoTarget.Value : 0;
			grdInspectionServices.ActiveRow.Cells["ErfGradKoTarget"].SetValue(ins.ErfGradKoTarget, false);

			foreach (var colItem in grdScoringDetails.DisplayLayout.Bands[0].Columns)
				colItem.CellActivation = Activation.Disabled;

			grdScoringDetails.DisplayLayout.Bands[0].Columns["ErfGrad"].Format = "#0";
			grdScoringDetails.DisplayLayout.Bands[0].Columns["ErfGradZe"].Format = "#0";
			grdScoringDetails.DisplayLayout.Bands[0].Columns["ErfGradKoTarget"].Format = "#0";

			// These code columns are hidden, and the two key columns identify each row.
			grdScoringDetails.SystemHiddenColumns.AddRange(new string[] { 
				"CodeAbweichung", "CodeMassnahme", "MassnahmeText" });
			grdScoringDetails.SetKeyColumns("PK_KontrolleCheckliste", "PK_Kontrolle");
			grdScoringDetails.HideSystemHiddenColums();

		    // The short name of control result 3 labels a grade of 0.0; "N/A" is used when that
		    // result is missing.
		    var stKontrollError = inspectionOrder.GetStKontrollErgebnisse().FirstOrDefault(ke => ke.ID == 3);
		    var textFehler = stKontrollError == null ? "N/A" : stKontrollError.KurzBez;
			ValueList vl1 = null;
			// The list is made once for the grid layout and reused on later calls, so its label
			// keeps the text found when it was first made.
			if (!grdScoringDetails.DisplayLayout.ValueLists.Exists("VL1"))
			{
				vl1 = grdScoringDetails.DisplayLayout.ValueLists.Add("VL1");
				vl1.ValueListItems.Add(0.0M, textFehler);
			}
			else
			{
				vl1 = grdScoringDetails.DisplayLayout.ValueLists["VL1"];
			}
			{
				// Names that are not columns of the band are skipped.
				string[] colorNames ={"ErfGrad", "ErfGradZe", "ErfGradManuell", "ErfGradKoTarget",
				                      "ErfGradZertOverride", "ErfGradConfirmed"};
				foreach (string colName in colorNames)
				{
					if (grdScoringDetails.DisplayLayout.Bands[0].Columns.Exists(colName))
					{
						grdScoringDetails.DisplayLayout.Bands[0].Columns[colName].ValueList = vl1;
					}
				}
			}
            LocalizeDetails();
		}

	    /// <summary>
	    /// Averages one grade per item: the KO target if it is above 0, else ErfGrad if above 0,
	    /// else the item leaves the count. For example, (target 80, grade 50), (no target, grade
	    /// 60) and (no target, grade 0) give 140 / 2 = 70.0. An empty list, or one where every item
	    /// is left out, gives null. The result is rounded to one decimal, midpoints away from zero.
	    /// </summary>
	    public decimal? CalculateErfuellungsGradKoTarget(List<ScoreDetailItem> scoreItems)
		{
			int cnt = scoreItems.Count;
			if (cnt == 0) return null;
			
			decimal sum = 0M;
			foreach (var si in scoreItems)
			{
                var relErfGradKoTarget = si.ErfGradKoTarget.GetValueOrDefault() > 0;
                var relErfGrad = si.ErfGrad.GetValueOrDefault() > 0;
			    if (relErfGradKoTarget) sum += si.ErfGradKoTarget.GetValueOrDefault();
			    else if (relErfGrad) sum += si.ErfGrad.GetValueOrDefault();
			    else cnt--;
            }
			if (cnt > 0)
				return Math.Round((sum / cnt), 1, MidpointRounding.AwayFromZero);
			else
				return null;
		}

		private void grdScoringDetails_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
		{
			if (e.Row.IsDataRow)
			{
				ScoreDetailItem scdi = (ScoreDetailItem)e.Row.ListObject;
				// Rows without a grade above zero do not open the dialog.
				if (scdi.ErfGrad.GetValueOrDefault() == 0M) return;

				// collect all ChecklistPoints
				List<frmChecklistScoringDetail.ChecklistScoringDetailLoad> scoreItems = new List<frmChecklistScoringDetail.ChecklistScoringDetailLoad>();
				// Collects every data row of the grid, not only the clicked one.
				foreach (UltraGridRow rowItem in grdScoringDetails.Rows.GetAllNonGroupByRows())
				{
					if (rowItem.IsDataRow)
					{
						Guid PK_KontrolleCheckliste = (Guid)rowItem.GetCellValue("PK_KontrolleCheckliste");
						Guid FK_Kontrolle = (Guid)rowItem.GetCellValue("PK_Kontrolle");
						string KontrollPunktText = rowItem.GetCellValue("KontrollPunktText").ToString();
						string CodeCheckliste = rowItem.GetCellValue("CodeCheckliste").ToString();
						ChecklistPoint cpt = inspectionOrder.ChecklistPoints.Find(pt => pt.ID == PK_KontrolleCheckliste);

						// Points without a KO result, or whose KO result has ID 3, are left out of
						// the dialog.
						if (cpt.ResultKO == null ||
							cpt.ResultKO.IDKontrollErgebnis == 3)
						{
							// do not display KO=Fehler
							continue;
						}

						string ErfGradManuell = rowItem.GetCellValue("ErfGrad").ToString();
						ScoreDetailItem sdi = (ScoreDetailItem)rowItem.ListObject;

						frmChecklistScoringDetail.ChecklistScoringDetailLoad dit = new frmChecklistScoringDetail.ChecklistScoringDetailLoad();
						dit.FK_Kontrolle = FK_Kontrolle;
						dit.FK_KontrolleCheckliste = PK_KontrolleCheckliste;
						dit.KontrollPunktCode = CodeCheckliste;
						dit.KontrollPunktText = KontrollPunktText;
						dit.ErfGradManuell = ErfGradManuell;
						// Reference equality marks the row that was double-clicked.
						dit.IsInitItem = (sdi == scdi);
						scoreItems.Add(dit);
					}
				}

				// are there any items left?
				if (scoreItems.Any())
				{
					// The dialog opens only when at least one point remains.
					frmChecklistScoringDetail frm = new frmChecklistScoringDetail(this.InspectionOrder, scoreItems);
					if (ServiceManager.Current.GetService<IRuntimeService>().ShowAsModalDialog(frm) == DialogResult.OK)
					{
						// After OK the details are rebuilt and the service's KO-target average is
						// calculated again.
						grdInspectionServices_AfterRowActivate(this, EventArgs.Empty);
					}
				}
			}
		}
	}
}
