/*
 * Shows an order's entrance data in a two-column table of labels and fields and lets the inspector
 * write a comment and a recommendation back to the order. The constructor builds the rows once.
 * DataBind fills them from one order and keeps a reference to it, and from then on each change in
 * the two editable boxes sets the matching order property. Both writes happen only while the order
 * reports CanEdit, and both boxes turn read-only when it does not. Localize applies the texts
 * stored under "Einstiegsseite" to the page.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
	/// <summary>
	/// The entrance data of an order ("Einstiegsseite"): the inspected client, the inspection and
	/// its inspector are shown; the inspector's comment and recommendation are written back to
	/// the order's entrance row as they are typed.
	/// </summary>
	public class EntrancePage : UserControl, ILocalizationHandler
	{
		private readonly TableLayoutPanel tblEinstiegsseite = new TableLayoutPanel();
		private readonly MidetecTextBox txtEinstiegsseite_Kunde = new MidetecTextBox();
		private readonly MidetecTextBox txtEinstiegsseite_Adresse = new MidetecTextBox();
		private readonly MidetecTextBox txtEinstiegsseite_KontrollNummer = new MidetecTextBox();
		private readonly MidetecTextBox txtEinstiegsseite_Kontrolleur = new MidetecTextBox();
		private readonly MidetecTextBox txtEinstiegsseite_DatumKontrolle = new MidetecTextBox();
		private readonly MidetecTextBox txtEinstiegsseite_PlanDatum = new MidetecTextBox();
		private readonly CheckBox chkEinstiegsseite_KontrolleAngemeldet = new CheckBox();
		private readonly MidetecTextBox txtEinstiegsseite_Anmerkungen = new MidetecTextBox();
		private readonly MidetecTextBox txtEinstiegsseite_Empfehlungen = new MidetecTextBox();
		private Core.Data.Classes.InspectionOrder inspectionOrder;

		public EntrancePage()
		{
			// Column 0 is fixed at 180 pixels for the labels, and column 1 takes the remaining
			// width.
			tblEinstiegsseite.Dock = DockStyle.Fill;
			tblEinstiegsseite.ColumnCount = 2;
			tblEinstiegsseite.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 180));
			tblEinstiegsseite.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			AddRow("lblEinstiegsseite_Kunde", "Inspected client", txtEinstiegsseite_Kunde);
			AddRow("lblEinstiegsseite_Adresse", "Address", txtEinstiegsseite_Adresse);
			AddRow("lblEinstiegsseite_KontrollNummer", "Inspection no.", txtEinstiegsseite_KontrollNummer);
			AddRow("lblEinstiegsseite_Kontrolleur", "Inspector", txtEinstiegsseite_Kontrolleur);
			AddRow("lblEinstiegsseite_DatumKontrolle", "Inspection date", txtEinstiegsseite_DatumKontrolle);
			AddRow("lblEinstiegsseite_PlanDatum", "Planned date", txtEinstiegsseite_PlanDatum);
			AddRow("lblEinstiegsseite_KontrolleAngemeldet", "Announced", chkEinstiegsseite_KontrolleAngemeldet);
			AddRow("lblEinstiegsseite_Anmerkungen", "Comment", txtEinstiegsseite_Anmerkungen);
			AddRow("lblEinstiegsseite_Empfehlungen", "Recommendation", txtEinstiegsseite_Empfehlungen);

			// These six fields only show order data; the inspector cannot type in them.
			foreach (MidetecTextBox box in new[] { txtEinstiegsseite_Kunde, txtEinstiegsseite_Adresse, txtEinstiegsseite_KontrollNummer,
				txtEinstiegsseite_Kontrolleur, txtEinstiegsseite_DatumKontrolle, txtEinstiegsseite_PlanDatum })
			{
				box.ReadOnly = true;
			}
			chkEinstiegsseite_KontrolleAngemeldet.Enabled = false;
			foreach (MidetecTextBox box in new[] { txtEinstiegsseite_Anmerkungen, txtEinstiegsseite_Empfehlungen })
			{
				box.Multiline = true;
				// The two editable boxes get a fixed height of 120 so that several lines show at
				// once, with vertical scrolling beyond that.
				box.Height = 120;
				box.ScrollBars = ScrollBars.Vertical;
			}
			txtEinstiegsseite_Anmerkungen.TextChanged += delegate
			{
				// The comparison keeps DataBind from writing the same text back: DataBind stores
				// the order first and then sets the box, so the handler finds both texts equal.
				if (inspectionOrder != null && inspectionOrder.CanEdit && inspectionOrder.Anmerkungen != txtEinstiegsseite_Anmerkungen.Text)
					inspectionOrder.Anmerkungen = txtEinstiegsseite_Anmerkungen.Text;
			};
			txtEinstiegsseite_Empfehlungen.TextChanged += delegate
			{
				if (inspectionOrder != null && inspectionOrder.CanEdit && inspectionOrder.Empfehlungen != txtEinstiegsseite_Empfehlungen.Text)
					inspectionOrder.Empfehlungen = txtEinstiegsseite_Empfehlungen.Text;
			};
			this.Controls.Add(tblEinstiegsseite);
		}

		/// <summary>
		/// Puts the label in column 0 and the control in column 1 of the next row. RowCount serves
		/// as that row's index and is raised afterwards, so the first call fills row 0 and the
		/// ninth fills row 8.
		/// </summary>
		private void AddRow(string labelName, string text, Control control)
		{
			Label label = new Label();
			label.Name = labelName;
			label.Text = text;
			label.AutoSize = true;
			label.Margin = new Padding(3, 6, 3, 3);
			// The control's name follows the label's: "lblEinstiegsseite_Kunde" gives
			// "txtEinstiegsseite_Kunde", and the check box gets the prefix chk instead.
			control.Name = labelName.Replace("lbl", control is CheckBox ? "chk" : "txt");
			control.Dock = DockStyle.Fill;
			tblEinstiegsseite.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			tblEinstiegsseite.Controls.Add(label, 0, tblEinstiegsseite.RowCount);
			tblEinstiegsseite.Controls.Add(control, 1, tblEinstiegsseite.RowCount);
			tblEinstiegsseite.RowCount++;
		}

		internal void DataBind(Core.Data.Classes.InspectionOrder inspectionOrder)
		{
			// This must come before the box texts are set, because their TextChanged handlers read
			// this field.
			this.inspectionOrder = inspectionOrder;
			txtEinstiegsseite_Kunde.Text = inspectionOrder.Customer;
			txtEinstiegsseite_Adresse.Text = inspectionOrder.CustomerAddress;
			txtEinstiegsseite_KontrollNummer.Text = inspectionOrder.InspectionNumber;
			txtEinstiegsseite_Kontrolleur.Text = inspectionOrder.InspectorName;
			// DateTime.MinValue stands for no inspection date and is shown as an empty box.
			txtEinstiegsseite_DatumKontrolle.Text = inspectionOrder.DatumKontrolle == DateTime.MinValue ? "" : inspectionOrder.DatumKontrolle.ToShortDateString();
			txtEinstiegsseite_PlanDatum.Text = inspectionOrder.PlannedDate.HasValue ? inspectionOrder.PlannedDate.Value.ToShortDateString() : "";
			chkEinstiegsseite_KontrolleAngemeldet.Checked = inspectionOrder.KontrolleAngemeldet;
			txtEinstiegsseite_Anmerkungen.Text = inspectionOrder.Anmerkungen;
			txtEinstiegsseite_Empfehlungen.Text = inspectionOrder.Empfehlungen;
			// A finished, uploaded or outdated order is shown read-only.
			txtEinstiegsseite_Anmerkungen.ReadOnly = !inspectionOrder.CanEdit;
			txtEinstiegsseite_Empfehlungen.ReadOnly = !inspectionOrder.CanEdit;
		}

		public void Localize()
		{
			LocalizedObject localizedObject = ServiceManager.Current.GetService<ILocalizationService>().GetObject("Einstiegsseite");
			LocalizationHelper.Localize(this, localizedObject);
		}
	}
}
