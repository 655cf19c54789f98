/*
 * A Windows Forms page that shows an inspection order's assigned facilities in a grid where rows
 * cannot be added or deleted and only the "Kontrolliert" column can be made editable. The
 * constructor builds the grid and keeps the order it is given. DataBind calls the base first, then
 * binds the grid to the order's assigned-facilities table, and only then applies the column rules,
 * so those rules run on the freshly bound grid. Localize applies the same localization object that
 * RefreshGrid fetches.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using C1.Win.C1FlexGrid;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    /// <summary>
    /// List
    /// </summary>
    public class AssignedFacilitiesPage : InspectionPageBase
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public AssignedFacilitiesPage(Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder)
        {
            // The grid is created here, but it gets no data until DataBind is called.
            this.InitializeComponent();
            this.inspectionOrder = inspectionOrder;
        }
        #endregion

        #region internal methods
        /// <summary>
        /// Localizes controls on this page.
        /// </summary>
        public override void Localize()
        {
            // Call base
            base.Localize();

            // Get Localization Service
            LocalizedObject gridLocalization = ServiceManager.Current.GetService<ILocalizationService>().GetObject("FacilityZuPersonZuKZA");

            // Localize controls
            LocalizationHelper.Localize(this, gridLocalization);
        }

        /// <summary>
        /// Binds data to this page.
        /// </summary>
        internal override void DataBind(Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder)
        {
            // Call base
            base.DataBind(inspectionOrder);

            // Refresh data source
            this.RefreshDataSource();

            // Refresh grid
            this.RefreshGrid();
        }
        #endregion

        #region private methods
        /// <summary>
        /// Binds the stored order's table, not the order passed to DataBind, and redraws the grid
        /// with its current rows.
        /// </summary>
        private void RefreshDataSource()
        {
            this.grdFacilityZuPersonZuKZA.DataSource = this.inspectionOrder.Storage.Dt_AssignedFacilities;
            this.grdFacilityZuPersonZuKZA.Refresh();
        }

        /// <summary>
        /// Applies the grid rules in a set order: no adding or deleting rows, all columns set to no
        /// editing, key columns and a fixed list of named columns hidden, then "Kontrolliert"
        /// opened for editing when allowed.
        /// </summary>
        private void RefreshGrid()
        {
            // Localize
            LocalizedObject gridLocalization = ServiceManager.Current.GetService<ILocalizationService>().GetObject("FacilityZuPersonZuKZA");

            // Set grid behavior
            this.grdFacilityZuPersonZuKZA.AllowAddNew = false;
            this.grdFacilityZuPersonZuKZA.AllowDelete = false;

            // Set editable
            this.grdFacilityZuPersonZuKZA.SetAllowEdititOfAllColums(null, false);

            // Hide the primary key columns
            this.grdFacilityZuPersonZuKZA.SetKeyColsVisible(false);

            // Hide the key and foreign key columns not beind done automatically for this grid.
            this.grdFacilityZuPersonZuKZA.SetColsVisible(false, new[] { "DatumManuell", "Aktiv", "GroupsActivities", "GroupsCommercial", "DatumVon", "DatumBis", "TimeStamp", "AppearsOnCert", "CertStatus", "Editable", "UpdateFacilityFristenManagement", "Deleted" });

            // Set edit abilities depending upon whether checkout is necessary for editing or not.
            bool allowEdit = !this.inspectionOrder.CheckoutAllowedBySeveralUsers;
            // This runs last, so its setting for this column is the one that stays. For example,
            // if CheckoutAllowedBySeveralUsers is true, allowEdit is false and the column stays
            // read-only.
            this.grdFacilityZuPersonZuKZA.SetColsAllowEdit(allowEdit, new[] { "Kontrolliert" });
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Nothing in this class assigns components, so the null check stops disposal from
            // failing.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region component designer
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.grdFacilityZuPersonZuKZA = new Ecert.Onsite.UI.Controls.ECFlexGrid();
            ((System.ComponentModel.ISupportInitialize)(this.grdFacilityZuPersonZuKZA)).BeginInit();
            this.SuspendLayout();
            // 
            // grdFacilityZuPersonZuKZA
            // 
            this.grdFacilityZuPersonZuKZA.AllowFiltering = true;
            this.grdFacilityZuPersonZuKZA.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Both;
            this.grdFacilityZuPersonZuKZA.ColumnInfo = "10,1,0,0,0,95,Columns:";
            this.grdFacilityZuPersonZuKZA.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdFacilityZuPersonZuKZA.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
            this.grdFacilityZuPersonZuKZA.ExtendLastCol = true;
            this.grdFacilityZuPersonZuKZA.KeyActionTab = C1.Win.C1FlexGrid.KeyActionEnum.MoveAcross;
            this.grdFacilityZuPersonZuKZA.Location = new System.Drawing.Point(0, 0);
            this.grdFacilityZuPersonZuKZA.Name = "grdFacilityZuPersonZuKZA";
            this.grdFacilityZuPersonZuKZA.Rows.DefaultSize = 19;
            this.grdFacilityZuPersonZuKZA.ShowSortPosition = C1.Win.C1FlexGrid.ShowSortPositionEnum.Flat;
            this.grdFacilityZuPersonZuKZA.Size = new System.Drawing.Size(890, 465);
            this.grdFacilityZuPersonZuKZA.TabIndex = 0;
            // 
            // AssignedFacilitiesPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grdFacilityZuPersonZuKZA);
            this.Name = "AssignedFacilitiesPage";
            this.Size = new System.Drawing.Size(890, 465);
            ((System.ComponentModel.ISupportInitialize)(this.grdFacilityZuPersonZuKZA)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region fields
        /// <summary>
        /// Set once in the constructor and read again on every DataBind through RefreshDataSource.
        /// </summary>
        private Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder = null;
        private System.ComponentModel.IContainer components = null;       
        private Ecert.Onsite.UI.Controls.ECFlexGrid grdFacilityZuPersonZuKZA;
        #endregion
    }
}
