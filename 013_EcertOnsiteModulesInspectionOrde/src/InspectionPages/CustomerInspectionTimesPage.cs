/*
 * Edits the customer inspection time windows of an order in a grid bound to the storage table
 * Dt_KontrollZeitZuKunde. DataBind binds the rows, shows only the date range, time range, weekday
 * and note columns, and sets their formats. After an edit, each row's end is kept from falling
 * before its start, for times and for day-month dates separately. EndEdit commits the current row
 * through the binding context, then ends grid editing.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Ecert.Onsite.UI;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Data;
using Midetec.Core;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    public partial class CustomerInspectionTimesPage : InspectionPageBase
    {
        public CustomerInspectionTimesPage()
        {
            InitializeComponent();
        }

        public override void Localize()
        {
            LocalizedObject localizedObject = ServiceManager.Current.GetService<ILocalizationService>().GetObject("KontrollZeitZuKunde");
            LocalizationHelper.Localize(this.grdKontrollZeitZuKunde, localizedObject, null);
        }

        internal override void EndEdit()
        {
            this.BindingContext[this.grdKontrollZeitZuKunde.DataSource].EndCurrentEdit();
            this.grdKontrollZeitZuKunde.FinishEditing(); 
        }

        internal override void DataBind(Core.Data.Classes.InspectionOrder inspectionOrder)
        {
            base.DataBind(inspectionOrder);
            ISystemSettingsService sysS = ServiceManager.Current.GetService<ISystemSettingsService>();

            // Each table row is wrapped as a KontrollZeitZuKunde item, and the grid builds its
            // columns from this list, so the column visibility and formats below must come after
            // it.
            this.grdKontrollZeitZuKunde.DataSource = DataRowContainerBindingList<KontrollZeitZuKunde>.CreateBindinglist<KontrollZeitZuKunde>(inspectionOrder.Storage.Dt_KontrollZeitZuKunde);

            grdKontrollZeitZuKunde.SetKeyColsVisible(false);
            grdKontrollZeitZuKunde.SetColsVisible(false, "__RowStatus", "__RowChangedate", "Del", "Timestamp", "isReadOnly");
            grdKontrollZeitZuKunde.SetColsVisible(true, "DatumVon", "DatumBis", "UhrzeitVon", "UhrzeitBis", "Mo", "Di", "Mi", "Do", "Fr", "Sa", "So", "Anmerkung");

            grdKontrollZeitZuKunde.Cols["UhrzeitVon"].Format = "HH:mm";
            grdKontrollZeitZuKunde.Cols["UhrzeitBis"].Format = "HH:mm";
            // The mask takes four digits with a fixed colon, so typing 0830 gives 08:30, and the
            // values are shown in 24-hour HH:mm.
            grdKontrollZeitZuKunde.Cols["UhrzeitVon"].EditMask = "00:00";
            grdKontrollZeitZuKunde.Cols["UhrzeitBis"].EditMask = "00:00";
            // Date columns show only day and month; the DateFormatddmm setting can replace the
            // default dd.MM.
            string fmt = sysS.GetSetting<string>("DateFormatddmm", "");
            if (!string.IsNullOrEmpty(fmt))
            {
                // If applying the configured format throws, both date columns fall back to dd.MM.
                try
                {
                    grdKontrollZeitZuKunde.Cols["DatumVon"].Format = fmt;

                    grdKontrollZeitZuKunde.Cols["DatumBis"].Format = fmt;
                }
                catch
                {
                    grdKontrollZeitZuKunde.Cols["DatumVon"].Format = "dd.MM";
                    grdKontrollZeitZuKunde.Cols["DatumBis"].Format = "dd.MM";
                }
            }
            else
            {
                grdKontrollZeitZuKunde.Cols["DatumVon"].Format = "dd.MM";
                grdKontrollZeitZuKunde.Cols["DatumBis"].Format = "dd.MM";
            }
        }

        private void grdKontrollZeitZuKunde_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            string colname = grdKontrollZeitZuKunde.Cols[e.Col].Name;
            if (colname  == "UhrzeitVon" || colname == "UhrzeitBis")
            {
                // Nothing is adjusted until both ends of the row are filled.
                if(grdKontrollZeitZuKunde.Rows[e.Row]["UhrzeitVon"].IsNotNull() &&
                    grdKontrollZeitZuKunde.Rows[e.Row]["UhrzeitBis"].IsNotNull())
                {
                    DateTime from = Convert.ToDateTime(grdKontrollZeitZuKunde.Rows[e.Row]["UhrzeitVon"]);
                    DateTime to = Convert.ToDateTime(grdKontrollZeitZuKunde.Rows[e.Row]["UhrzeitBis"]);
                    // Only the time of day is compared, with both values moved to the same date: a
                    // start of 09:30 and an end of 08:00 set the end to 09:30.
                    DateTime fromTime = new DateTime(1900, 1, 1, from.Hour, from.Minute, from.Second);
                    DateTime toTime = new DateTime(1900, 1, 1, to.Hour, to.Minute, to.Second);
                    if (toTime < fromTime)
                    {
                        grdKontrollZeitZuKunde.Rows[e.Row]["UhrzeitBis"] = grdKontrollZeitZuKunde.Rows[e.Row]["UhrzeitVon"];
                    }
                }
            }

            if (colname == "DatumVon" || colname == "DatumBis")
            {
                if (grdKontrollZeitZuKunde.Rows[e.Row]["DatumVon"].IsNotNull() &&
                    grdKontrollZeitZuKunde.Rows[e.Row]["DatumBis"].IsNotNull())
                {
                    DateTime from = Convert.ToDateTime(grdKontrollZeitZuKunde.Rows[e.Row]["DatumVon"]);
                    DateTime to = Convert.ToDateTime(grdKontrollZeitZuKunde.Rows[e.Row]["DatumBis"]);
                    // Only month and day are compared, both placed in the year 2000, which is a
                    // leap year, so 29 February is accepted. A start of 15.06 and an end of 10.03
                    // set DatumBis to 15.06, so a range across the year end becomes a single day.
                    DateTime fromTime = new DateTime(2000, from.Month, from.Day, 0, 0, 0);
                    DateTime toTime = new DateTime(2000, to.Month, to.Day, 0, 0, 0);
                    if (toTime < fromTime)
                    {
                        grdKontrollZeitZuKunde.Rows[e.Row]["DatumBis"] = grdKontrollZeitZuKunde.Rows[e.Row]["DatumVon"];
                    }
                }
            }
        }
    }
}
