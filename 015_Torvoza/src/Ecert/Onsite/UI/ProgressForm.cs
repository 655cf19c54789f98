using System;
using System.Drawing;
using System.Windows.Forms;
using Ecert.Onsite.UI.Controls;

namespace Ecert.Onsite.UI
{
    /// <summary>
    /// Progress window of a long operation: a title, the current step's text and its progress. The
    /// operation may run on another thread; the properties can be set from there. The Cancel button
    /// only asks the operation to stop (Canceled); the operation closes the window.
    /// </summary>
    public class ProgressForm : Form
    {
        private readonly MidetecHeadingLabel lblTitle = new MidetecHeadingLabel();
        private readonly Label lblOperationStep = new Label();
        private readonly ProgressBar pbProgress = new ProgressBar();
        private readonly ProgressBar pbProgressAll = new ProgressBar();
        private readonly Button btnCancel = new Button();

        public ProgressForm()
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ControlBox = false;
            this.ClientSize = new Size(360, 150);
            this.StartPosition = FormStartPosition.Manual;

            lblTitle.Location = new Point(12, 9);
            lblTitle.Size = new Size(336, 20);
            lblOperationStep.Location = new Point(12, 36);
            lblOperationStep.Size = new Size(336, 20);
            pbProgress.Location = new Point(12, 60);
            pbProgress.Size = new Size(336, 18);
            pbProgressAll.Location = new Point(12, 84);
            pbProgressAll.Size = new Size(336, 18);
            pbProgressAll.Visible = false;
            btnCancel.Text = "Cancel";
            btnCancel.Location = new Point(273, 115);
            btnCancel.Size = new Size(75, 23);
            btnCancel.Click += delegate
            {
                this.Canceled = true;
                btnCancel.Enabled = false;
            };

            this.Controls.AddRange(new Control[] { lblTitle, lblOperationStep, pbProgress, pbProgressAll, btnCancel });
            this.CancelButton = btnCancel;
        }

        /// <summary>
        /// Where the window is placed when shown: RightBottom of the screen's working area (the
        /// default), centred on the screen (Center) or on its owner (PARENT), or at Location
        /// (Manual).
        /// </summary>
        public ProgressFormLocation StartupLocation { get; set; }

        public string Title
        {
            get { return lblTitle.Text; }
            set { OnUIThread(() => lblTitle.Text = value); }
        }

        public string OperationStep
        {
            get { return lblOperationStep.Text; }
            set { OnUIThread(() => lblOperationStep.Text = value); }
        }

        /// <summary>
        /// Progress of the current step, 0 to 100.
        /// </summary>
        public int ProgressStep
        {
            get { return pbProgress.Value; }
            set { OnUIThread(() => pbProgress.Value = Math.Max(0, Math.Min(100, value))); }
        }

        /// <summary>
        /// Progress of the whole operation, 0 to 100, shown when ShowProgressAll is on.
        /// </summary>
        public int ProgressAll
        {
            get { return pbProgressAll.Value; }
            set { OnUIThread(() => pbProgressAll.Value = Math.Max(0, Math.Min(100, value))); }
        }

        public bool ShowProgressAll
        {
            get { return pbProgressAll.Visible; }
            set { OnUIThread(() => pbProgressAll.Visible = value); }
        }

        /// <summary>
        /// True once the user asked to stop the operation.
        /// </summary>
        public bool Canceled { get; private set; }

        /// <summary>
        /// Closes the window, whether or not the operation was canceled.
        /// </summary>
        public void ForceClose()
        {
            this.Close();
        }

        private void OnUIThread(Action action)
        {
            if (this.InvokeRequired)
                this.Invoke(action);
            else
                action();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Rectangle area = Screen.FromControl(this.Owner ?? (Control)this).WorkingArea;
            switch (this.StartupLocation)
            {
                case ProgressFormLocation.RightBottom:
                    this.Location = new Point(area.Right - this.Width - 8, area.Bottom - this.Height - 8);
                    break;
                case ProgressFormLocation.Center:
                    this.Location = new Point(area.Left + (area.Width - this.Width) / 2, area.Top + (area.Height - this.Height) / 2);
                    break;
                case ProgressFormLocation.PARENT:
                    if (this.Owner != null)
                        this.Location = new Point(this.Owner.Left + (this.Owner.Width - this.Width) / 2, this.Owner.Top + (this.Owner.Height - this.Height) / 2);
                    break;
            }
        }
    }
}
