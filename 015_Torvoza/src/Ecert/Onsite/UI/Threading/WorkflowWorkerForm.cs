using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ecert.Onsite.Core.Threading;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Ecert.Onsite.Core;
using System.ComponentModel;
using eCert.Resources;

namespace Ecert.Onsite.UI.Threading
{
    /// <summary>
    /// Form used to run a 'long-running' workflow
    /// </summary>
    /// <example>
    /// new WorkflowWorkerForm(myWorker).ShowDialog();
    /// </example>
    public partial class WorkflowWorkerForm : OfflineFormBase
    {
        WorkflowWorker m_worker;

        /// <summary>
        /// Ctor
        /// </summary>
        public WorkflowWorkerForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="worker"></param>
        public WorkflowWorkerForm(WorkflowWorker worker) : this()
        {
            m_worker = worker;
            // The handlers subscribe here and are never removed, so the worker holds a reference
            // to this form for as long as the worker lives.
            worker.Reset += this.worker_Reset;
            worker.Started += this.worker_Started;
            worker.Finished += this.worker_Finished;
            worker.StepStarted += this.worker_StepStarted;
            worker.StepFinished += this.worker_StepFinished;

            // The constructor binds the grid at once, so m_worker must not be null here. The
            // parameterless constructor leaves m_worker unset, and RefreshSteps must not be called
            // on such a form.
            RefreshSteps();
        }


        /// <summary>
        /// Gets or sets if the Start/Cancel and Close buttons are visible.
        /// In the event that these buttons are not visible, the height of teh grid increases to use that space
        /// </summary>
        public Boolean ButtonsVisible
        {
            get
            {
                return btClose.Visible;
            }
            set
            {
                btClose.Visible = value;
                btStart.Visible = value;
                // The grid is 444 px tall in the designer and the buttons sit at y=421. With the
                // buttons shown, 415 leaves room for them; when they are hidden, 444 lets the grid
                // take the space. The checks avoid needless relayouts.
                if (value && grdOperations.Height != 415)
                {
                    grdOperations.Height = 415;
                }
                else if (!value && grdOperations.Height != 444)
                {
                    grdOperations.Height = 444;
                }
            }
        }

        /// <summary>
        /// Refreshes the entire step list. This should be called when the steps are changed by dynamic workflow builders
        /// </summary>
        public void RefreshSteps()
        {
            // Create DataSource
            BindingList<WorkStepUIItem> stepItems = new BindingList<WorkStepUIItem>();

            foreach (WorkflowStep step in m_worker.Steps)
            {
                WorkStepUIItem item = new WorkStepUIItem();
                item.Name = step.Name;
                item.Status = step.Status.ToString();
                item.WorkflowStep = step;

                stepItems.Add(item);
            }

            // Bind items
            grdOperations.DataSource = stepItems;

            // Column keys come from WorkStepUIItem property names. Renaming a property breaks
            // these lookups.
            grdOperations.DisplayLayout.Bands[0].Columns["Name"].Header.VisiblePosition = 0;
            grdOperations.DisplayLayout.Bands[0].Columns["Status"].Header.VisiblePosition = 1;
            grdOperations.DisplayLayout.Bands[0].Columns["Message"].Header.VisiblePosition = 2;

            // Reslayout grid
            grdOperations.DisplayLayout.Bands[0].Columns["Name"].Width = 200;
            grdOperations.DisplayLayout.Bands[0].Columns["Status"].Width = 150;
            grdOperations.DisplayLayout.PerformAutoResizeColumns(false, PerformAutoSizeType.VisibleRows);

            // Set up fields
            foreach (UltraGridColumn col in grdOperations.DisplayLayout.Bands[0].Columns)
                col.CellActivation = Activation.NoEdit;

            // Only these columns are shown, which hides the WorkflowStep reference column and any
            // other column.
            List<String> vis = new List<string>(new string[] { "Name", "Status", "Message" });
            foreach (UltraGridColumn col in grdOperations.DisplayLayout.Bands[0].Columns)
                col.Hidden = !vis.Contains(col.Key);

            // Calling the reset handler directly gives every new row the unknown icon, an empty
            // message and the current status. FindUIItem needs the data source that was just
            // bound.
            worker_Reset(m_worker, EventArgs.Empty);
        }

        void worker_Reset(object sender, EventArgs e)
        {
            // Clean grid
            foreach (WorkflowStep step in m_worker.Steps)
            {
                // This returns null for any step with no row in the bound list, so when the
                // worker's steps change, RefreshSteps must be called before the events fire.
                UltraGridRow row = FindUIItem(step);
                row.Cells["Name"].Appearance.Image = eCert.Resources.ResourceManager.GetImage(eCert.Resources.ResourceRepository.Viewer, eCert.Resources.StandardImage.UnknownRow, eCert.Resources.ImageSize.Small);
                row.Cells["Message"].Value = "";
                row.Cells["Status"].Value = step.Status.ToString();
            }
        }

        /// <summary>
        /// Gets or sets if the worker should be automatically started once the window has been sized.
        /// This is used to display a process window prior to actual form completion.
        /// </summary>
        public Boolean AutoStart { get; set; }

        UltraGridRow FindUIItem(WorkflowStep step)
        {
            BindingList<WorkStepUIItem> dataSource = (BindingList<WorkStepUIItem>)grdOperations.DataSource;
            for (Int32 i = 0; i < dataSource.Count; i++)
            {
                // This is a reference comparison, so only the same step instance that was bound
                // will match.
                if (dataSource[i].WorkflowStep == step)
                {
                    // The row is looked up by list index rather than row position, so it still
                    // matches if the grid reorders its rows.
                    return grdOperations.Rows.GetRowWithListIndex(i);
                }
            }
            return null;
        }

        void worker_StepFinished(object sender, WorkflowStepFinishedEventArgs e)
        {
            // Check if this event is running on the appropriate thread
            if (this.InvokeRequired)
            {
                // Worker events may come from a background thread. Invoke blocks that thread until
                // the grid is updated on the UI thread, so step updates are applied in the order
                // they are raised.
                this.Invoke(new EventHandler<WorkflowStepFinishedEventArgs>(worker_StepFinished), new Object[] { sender, e });
            }
            else
            {
                UltraGridRow row = FindUIItem(e.Step);

                // Set message
                if (e.Error != null)
                {
                    row.Cells["Message"].Value = e.Error.Message;
                    row.Cells["Name"].Appearance.Image = eCert.Resources.ResourceManager.GetImage(eCert.Resources.ResourceRepository.Viewer, eCert.Resources.StandardImage.Warn, eCert.Resources.ImageSize.Small);
                }
                else
                {
                    row.Cells["Message"].Value = "Success.";
                    row.Cells["Name"].Appearance.Image = eCert.Resources.ResourceManager.GetImage(eCert.Resources.ResourceRepository.Viewer, eCert.Resources.StandardImage.Check, eCert.Resources.ImageSize.Small);
                }

                // Set status
                row.Cells["Status"].Value = e.Step.Status.ToString();

            }
        }

        void worker_StepStarted(object sender, WorkflowStepStartEventArgs e)
        {
            // Check if this event is running on the appropriate thread
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler<WorkflowStepStartEventArgs>(worker_StepStarted), new Object[] { sender, e });
            }
            else
            {


                UltraGridRow currentRow = FindUIItem(e.Step);
                grdOperations.ActiveRow = currentRow;
                // GetUIElement returns null when the row is scrolled out of view, and the progress
                // icon is then hidden rather than placed at a stale spot.
                UIElement nameElem = currentRow.Cells["Name"].GetUIElement(grdOperations.ActiveRowScrollRegion);
                if (nameElem != null)
                {
                    // The cell rectangle is in grid client coordinates. The grid turns it into screen
                    // coordinates and then it is passed to PointToClient of this form.
                    ProgressPic.Location = this.PointToClient(grdOperations.PointToScreen(new System.Drawing.Point(
                            nameElem.RectInsideBorders.Left + 1, // Add 1 because the grid has borders of 1px
                            nameElem.RectInsideBorders.Top + 6 // Add extra 6px because of grid header
                        )));
                    ProgressPic.Visible = true;
                }
                else
                {
                    ProgressPic.Visible = false;
                }

                // Set the status
                currentRow.Cells["Status"].Value = e.Step.Status.ToString();

                // Set message
                currentRow.Cells["Message"].Value = "In progress...";
            }
        }

        void worker_Finished(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new EventHandler(worker_Finished), new Object[] { sender, e });
                return;
            }

            // Change the start button
            btStart.Text = "Start";
            // Both buttons are enabled again on finish, including after a cancel.
            btClose.Enabled = true;
            btStart.Enabled = true;
            ProgressPic.Visible = false;
        }

        void worker_Started(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new EventHandler(worker_Started), new Object[] { sender, e });
                return;
            }

            // Change the start button
            btStart.Text = "Cancel";
            btClose.Enabled = false;
        }

        /// <summary>
        /// btClose.Enabled doubles as the running flag: worker_Started disables it and
        /// worker_Finished re-enables it, so the same button starts the job when it is enabled and
        /// cancels it otherwise.
        /// </summary>
        private void btStart_Click(object sender, EventArgs e)
        {
            if (btClose.Enabled)
            {
                // The job is started from here only.
                m_worker.Run(true);
            }
            else
            {
                m_worker.Cancel();
                // The button stays disabled after cancelling until worker_Finished enables it
                // again, so a second cancel cannot be sent while the worker winds down.
                btStart.Enabled = false;
                
            }
        }

        private void WorkflowWorkerForm_Shown(object sender, EventArgs e)
        {
            if (AutoStart)
            {
                // This runs on Shown rather than Load, so the dialog is already visible and laid
                // out before the job starts.
                btStart_Click(sender, e);
            }
        }

        private void btClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
