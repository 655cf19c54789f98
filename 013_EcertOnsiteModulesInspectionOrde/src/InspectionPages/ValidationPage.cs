/*
 * Runs order validation on the page's inspection order and lists each finding in a grid, with an
 * error or info icon depending on whether the finding is optional. Validation reruns each time the
 * page is activated and when the Validate button is clicked. Double-clicking a finding asks the
 * order form to jump to the checklist point, group, inspection or custom field set it refers to,
 * chosen by the item's runtime type.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using C1.Win.C1FlexGrid;

using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
	public class ValidationPage : InspectionPageBase
	{
		/// <summary>
		/// Holds the row icons; InitializeComponent keys image 0 as "error" and image 1 as "info",
		/// the keys ValidateOrder looks up.
		/// </summary>
		private System.Windows.Forms.ImageList imgList;

		public ValidationPage()
			: base()
		{
            this.InitializeComponent();
		}

		internal override void Activate()
		{
			// Base activation runs first, then the grid is rebuilt so it reflects the order's
			// current state.
			base.Activate();

			this.ValidateOrder();
		}

        private void btValidate_Click(object sender, EventArgs e)
        {
            this.ValidateOrder();
        }

		public override void Localize()
		{
			ILocalizationService service = ServiceManager.Current.GetService<ILocalizationService>();
			// Without a localization service the designer captions stay as they are.
			if (service == null)
			{
				return;
			}

			// Passed to the localization helper with Category paired to Img, so the Category
			// column is localized under the Img entry.
			System.Collections.Generic.Dictionary<String, String> newColumnCaption = new System.Collections.Generic.Dictionary<String, String>() {
														  {"Category", "Img"}};

			LocalizedObject lo = service.GetObject("KontrollWorkFlowValidation");
			LocalizationHelper.Localize(this.grdValidations, lo, newColumnCaption);
            LocalizationHelper.Localize(this.btnValidate, lo, newColumnCaption);
		}

		private void ValidateOrder()
		{
			ValidationResult result = Validators.ValidateOrder(this.InspectionOrder);

			ILocalizationService service = ServiceManager.Current.GetService<ILocalizationService>();
			LocalizedObject lo = service.GetObject("StatusTexte");
			lo.GetText("KontrolleValidierungFertig", "Validation is fininshed!");
			lo.GetText("KontrolleValidierungHatEintraege", "One or more errors found during validation!");

			// Rebinding rebuilds the grid's rows and columns, so captions, column order and icons
			// are reapplied below on every run.
			this.grdValidations.DataSource = result.Items;

			System.Collections.Generic.Dictionary<String, String> newColumnCaption = new System.Collections.Generic.Dictionary<String, String>() {
														  {"Category", "Img"}};

			lo = service.GetObject("KontrollWorkFlowValidation");
			LocalizationHelper.Localize(this.grdValidations, lo, newColumnCaption);

			// Moving Category to index 0 makes it column 0, the column that AutoSizeCol and
			// SetCellImage address below.
			grdValidations.Cols["Category"].Move(0);
			grdValidations.Cols["Optional"].Visible = false;
			grdValidations.AutoSizeCol(0, 20);

			foreach (Row row in this.grdValidations.Rows)
			{
				// Fixed rows are headers with no bound ValidationItem, so only rows from
				// Rows.Fixed on are cast and given an icon; with one fixed row, row 1 holds the
				// first finding.
				if (row.Index >= this.grdValidations.Rows.Fixed)
				{
					if (((ValidationItem) row.DataSource).Optional)
					{
						this.grdValidations.SetCellImage(row.Index, 0, this.imgList.Images["info"]);
					}
					else
					{
						this.grdValidations.SetCellImage(row.Index, 0, this.imgList.Images["error"]);
					}
				}
			}

			this.grdValidations.Refresh();
			// Lets pending paint messages run so the refreshed grid shows at once.
			Application.DoEvents();
		}

		private void grdValidations_DoubleClick(object sender, EventArgs e)
		{
			// A double-click on a header row has no ValidationItem behind it, so it is ignored.
			if (this.grdValidations.Row < this.grdValidations.Rows.Fixed)
			{
				return;
			}

			ValidationItem item = (ValidationItem) this.grdValidations.Rows[this.grdValidations.Row].DataSource;
			// Item types not matched below leave the order form's selection unchanged.
			if (item is ChecklistPointValidationItem)
			{
				OrderForm.SelectChecklistPoint(((ChecklistPointValidationItem) item).PK_KontrolleCheckliste);
			}
			else if (item is DocumentValidationItem)
			{
				OrderForm.SelectGroup("Dokumente");
			}
			else if (item is KontrolleValidationItem)
			{
				OrderForm.SelectKontrolle(((KontrolleValidationItem) item).Kontrolle.ID);
			}
			else if (item is EinstiegsseiteValidationItem)
			{
				OrderForm.SelectGroup("Einstiegsseite");
			}
			else if (item is SchemeSpecificDataValidationItem)
			{
				OrderForm.SelectCustomFieldSchemeSpecificData(((SchemeSpecificDataValidationItem)item).PK_CustomFieldSet);
			}
		}

		protected override void Dispose(bool disposing)
		{
		    if (disposing)
		    {
		        // The container owns imgList, so disposing it also releases the row icons.
		        this.components?.Dispose();
            }

		    base.Dispose(disposing);
		}

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ValidationPage));
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.grdValidations = new Ecert.Onsite.UI.Controls.ECFlexGrid();
            this.btnValidate = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.grdValidations)).BeginInit();
            this.SuspendLayout();
            // 
            // imgList
            // 
            this.imgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgList.ImageStream")));
            this.imgList.TransparentColor = System.Drawing.Color.Transparent;
            this.imgList.Images.SetKeyName(0, "error");
            this.imgList.Images.SetKeyName(1, "info");
            // 
            // grdValidations
            // 
            this.grdValidations.AllowEditing = false;
            this.grdValidations.AllowFiltering = true;
            this.grdValidations.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Both;
            this.grdValidations.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.grdValidations.ColumnInfo = "10,0,0,0,0,85,Columns:";
            this.grdValidations.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
            this.grdValidations.ExtendLastCol = true;
            this.grdValidations.Location = new System.Drawing.Point(0, 0);
            this.grdValidations.Name = "grdValidations";
            this.grdValidations.Rows.DefaultSize = 17;
            this.grdValidations.Rows.MinSize = 20;
            this.grdValidations.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;
            this.grdValidations.Size = new System.Drawing.Size(850, 357);
            this.grdValidations.StyleInfo = resources.GetString("grdValidations.StyleInfo");
            this.grdValidations.TabIndex = 0;
            this.grdValidations.DoubleClick += new System.EventHandler(this.grdValidations_DoubleClick);
            // 
            // btnValidate
            // 
            this.btnValidate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnValidate.Location = new System.Drawing.Point(3, 363);
            this.btnValidate.Name = "btnValidate";
            this.btnValidate.Size = new System.Drawing.Size(75, 23);
            this.btnValidate.TabIndex = 1;
            this.btnValidate.Text = "Validate";
            this.btnValidate.UseVisualStyleBackColor = true;
            this.btnValidate.Click += new System.EventHandler(this.btValidate_Click);
            // 
            // ValidationPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnValidate);
            this.Controls.Add(this.grdValidations);
            this.Name = "ValidationPage";
            this.Size = new System.Drawing.Size(850, 389);
            ((System.ComponentModel.ISupportInitialize)(this.grdValidations)).EndInit();
            this.ResumeLayout(false);

        }

        #region Designer
        private System.ComponentModel.IContainer components;
        #endregion
        private ECFlexGrid grdValidations;
        private Button btnValidate;
    }
}
