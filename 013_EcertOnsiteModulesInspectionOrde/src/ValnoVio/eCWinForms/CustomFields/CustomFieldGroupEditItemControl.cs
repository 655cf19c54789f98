/*
 * Wraps a docked preview control that shows and edits a custom field group's field set. Group must
 * be assigned before Init, ReadOnly or GetIsValid are used, because each of them reads it. Init
 * binds the cultures, texts and field set to the preview, and ReadOnly later recomputes
 * editability and redraws.
 */
using ValnoVio.Shared.CustomFields;
using Ecert.Onsite.Modules.InspectionOrder.InspectionPages.CustomFields;
using Ecert.Onsite.Core.Services;

namespace ValnoVio.eCWinForms.CustomFields {
    public partial class CustomFieldGroupEditItemControl : System.Windows.Forms.UserControl {

        /// <summary>
        /// Caller's read-only request, which UpdateEditMode combines with the group's CanEdit flag.
        /// </summary>
        private bool isReadOnly = false;

        private CustomFieldGroup group;

        public CustomFieldGroupEditItemControl() {
            this.InitializeComponent();
        }

        public CustomFieldGroup Group {
            get { return group; }
            set { group = value; }
        }

        public bool ReadOnly {
            // Returns the preview's effective state, which is true whenever the group cannot be
            // edited, whatever isReadOnly holds.
            get { return PreviewControl.ReadOnly; }
            set {
                isReadOnly = value;
                UpdatePreview();
            }
        }

        private void UpdateEditMode() {
            // The preview is locked if the group forbids edits or the caller asked for read-only;
            // for example, CanEdit true and isReadOnly false gives an editable preview.
            PreviewControl.ReadOnly = !group.CanEdit || isReadOnly;
        }

        /// <summary>
        /// Initializes the display texts after languages switch (in GUI).
        /// </summary>
        public void Init () {
            // Cultures and texts are assigned before ShowActualResult binds the field set, so the
            // preview renders with them.
            PreviewControl.Language = ServiceManager.Current.GetService<ILocalizationService>().CurrentCultureUI.Name;
            PreviewControl.SpracheSystem = ServiceManager.Current.GetService<ILocalizationService>().CurrentCultureSystem.Name;
            PreviewControl.ValidationText = CustomFieldLocText.GetValidationText();
            PreviewControl.StandardTexte = CustomFieldLocText.GetStandardTexte();
            ShowActualResult();
        }

        private void UpdatePreview() {
            UpdateEditMode();
            PreviewControl.UpdatePreview();
        }

        public bool GetIsValid() {
            // Validity is taken from the group's field set result set rather than from the preview
            // control.
            return group.CustomFieldSet.GetResultSet().Validate();
        }

        public void Save() {
            // Saving is handed entirely to the preview control.
            PreviewControl.Save();
        }

        public void RefreshHistory() {

        }

        private void ShowActualResult() {
            PreviewControl.FieldSet = this.group.CustomFieldSet;
            PreviewControl.ReadOnly = false;
            PreviewControl.UpdatePreview();
        }
    }
}
