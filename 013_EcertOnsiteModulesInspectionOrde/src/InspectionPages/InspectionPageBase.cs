using C1.Win.C1FlexGrid;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using System.Windows.Forms;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
	/// <summary>
	/// Basisklasse für alle Pages in der Inspektionsoberfläche.
	/// </summary>
	public class InspectionPageBase : UserControl, ILocalizationHandler
	{
		/// <summary>
		/// Erzeugt eine neue InspectionPageBase
		/// </summary>
		public InspectionPageBase()
		{
		}

		/// <summary>
		/// Gibt true zurück wenn die Seite eine SideBar-Page besitzt.
		/// </summary>
		public virtual bool HasSideControl
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gibt das zugehörige SideBar-Control zurück.
		/// </summary>
		/// <returns></returns>
		public virtual UserControl GetSideControl()
		{
			return null;
		}

		#region OO Property

		private Ecert.Onsite.Core.Data.Classes.InspectionOrder m_InspectionOrder;

		/// <summary>
		/// Gets the reference of the selectd inspection order
		/// </summary>
		internal Ecert.Onsite.Core.Data.Classes.InspectionOrder InspectionOrder
		{
			get
			{
				return this.m_InspectionOrder;
			}
			set
			{
				this.m_InspectionOrder = value;
			}
		}

		internal InspectionOrderForm OrderForm
		{
			get
			{
				return ParentForm as InspectionOrderForm;
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Method to validate the data on the control
		/// </summary>
		/// <returns></returns>
		internal virtual bool ValidateData()
		{
			return true;
		}

		internal virtual void EndEdit()
		{
			this.EndEdit(this);
		}

		private void EndEdit(ContainerControl container)
		{
            Control currentActiveControl = container.ActiveControl;

            if (currentActiveControl != null)
            {
                // Flexgrid abbrechen
                if (currentActiveControl.Parent != null && currentActiveControl.Parent is C1FlexGrid)
                {
                    C1FlexGrid grid = (C1FlexGrid)currentActiveControl.Parent;

                    if (grid.Editor != null)
                    {
                        grid.FinishEditing();
                    }

                    currentActiveControl = currentActiveControl.Parent;
                }

                // Moving focus to the next control makes the active control commit its pending
                // value through normal validation.
                container.SelectNextControl(currentActiveControl, true, false, true, true);
            }

			// If focus did not move, for example because no other control can take it, the
			// container itself takes focus so the edit still ends.
			if (currentActiveControl == container.ActiveControl)
			{
				container.Focus();
			}
		}

		/// <summary>
		/// Databinding is within override done
		/// </summary>
		/// <param name="inspectionOrder"></param>
		internal virtual void DataBind(Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder)
		{
			m_InspectionOrder = inspectionOrder;
		}

		internal virtual void Activate() { }

		/// <summary>    
		/// Localizes the content of the form.
		/// </summary>
		public virtual void Localize()
		{
			var ls = ServiceManager.Current.GetService<ILocalizationService>();
		}

		/// <summary>
		/// Setzt die Steuerelemente schreibgeschützt, wenn keine Bearbeitung erlaubt ist.
		/// </summary>
		public virtual void SetEditMode()
		{
			SetEditMode(this, this.CanEdit);
		}

		public virtual void RefreshSettings()
		{
		}
		#endregion

		#region Private methods

		protected virtual bool CanEdit
		{
			get
			{
				// When several users may check out the order, a co-auditor gets read-only pages
				// even when the order itself allows editing.
				if (InspectionOrder.CheckoutAllowedBySeveralUsers)
				{
					return this.InspectionOrder.CanEdit && !InspectionOrder.IsCoAuditor;
				}
				else
				{
					return this.InspectionOrder.CanEdit;
				}
			}
		}

		private void SetEditMode(Control control, bool allowEdit)
		{
			// Only locking is done here: with allowEdit true no control is changed, so calling
			// again with true never restores controls that were made read-only.
			if (!allowEdit)
			{
				// Text boxes become read-only instead of disabled, so their text can still be
				// selected and copied.
				if (control is TextBox)
				{
					((TextBox)control).ReadOnly = true;
				}
				else if (control is Button || control is CheckBox || control is DateTimePicker || control is TrackBar || control is ComboBox)
				{
					control.Enabled = false;
				}

				if (control is ECFlexGrid)
				{
					((ECFlexGrid)control).AllowEditing = false;
					((ECFlexGrid)control).AllowAddNew = false;
					((ECFlexGrid)control).AllowDelete = false;
				}

				if (control is ECUltraGrid)
				{
					((ECUltraGrid)control).DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
					((ECUltraGrid)control).DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
					((ECUltraGrid)control).DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
				}
			}

			// The whole control tree is walked, so inputs inside nested panels and user controls
			// are locked as well.
			if (control.HasChildren)
			{
				foreach (Control ctrl in control.Controls)
				{
					SetEditMode(ctrl, allowEdit);
				}
			}
		}
		#endregion
	}
}
