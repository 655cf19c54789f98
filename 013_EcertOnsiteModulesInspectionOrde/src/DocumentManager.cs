using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ecert.Onsite.DocumentBase;
using Ecert.Onsite.UI;

namespace Ecert.Onsite.Modules.InspectionOrder
{
    /// <summary>
    /// The document manager window: lists the documents of the running up- and downloads from
    /// the table of the <see cref="DocumentManagerFormObject"/>, with their status, progress and
    /// errors. The transfers report from their worker threads; the window takes their changes over
    /// on its own thread with a timer. With <see cref="ClosingBehaviour.ClosingTimer"/> it counts
    /// down on a progress bar once every document is ready and then hides itself.
    /// </summary>
    public class DocumentManager : OfflineFormBase
    {
        /// <summary>
        /// Seconds the closing progress bar runs before the window hides.
        /// </summary>
        private const int ClosingSeconds = 5;

        private readonly DocumentManagerFormObject formObject;
        private readonly ClosingBehaviour closingBehaviour;
        private readonly DataGridView grdDocuments = new DataGridView();
        private readonly ProgressBar prgClosing = new ProgressBar();
        private readonly Label lblMessage = new Label();
        private readonly Timer timer = new Timer();

        private volatile bool changed = true;
        private volatile bool timerRequested;
        private volatile string lastError;
        private int closingCountdown = -1;

        public DocumentManager(DocumentManagerFormObject formObject, ClosingBehaviour closingBehaviour)
        {
            this.formObject = formObject;
            this.closingBehaviour = closingBehaviour;

            this.Name = "DocumentManager";
            this.Text = "Document Manager";
            this.ClientSize = new Size(720, 360);

            this.grdDocuments.Name = "grdDocuments";
            this.grdDocuments.Dock = DockStyle.Fill;
            this.grdDocuments.ReadOnly = true;
            this.grdDocuments.AllowUserToAddRows = false;
            this.grdDocuments.AllowUserToDeleteRows = false;
            this.grdDocuments.RowHeadersVisible = false;
            this.grdDocuments.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.grdDocuments.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;

            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Dock = DockStyle.Bottom;
            this.lblMessage.ForeColor = Color.DarkRed;

            this.prgClosing.Name = "prgClosing";
            this.prgClosing.Dock = DockStyle.Bottom;
            this.prgClosing.Maximum = ClosingSeconds;
            this.prgClosing.Visible = false;

            this.Controls.Add(this.grdDocuments);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.prgClosing);

            this.timer.Interval = 1000;
            this.timer.Tick += this.timer_Tick;
            this.Shown += delegate { this.RefreshDocuments(); this.StartTimer(); };
            this.FormClosed += delegate { this.timer.Stop(); this.Isclosed = true; };
        }

        /// <summary>
        /// Set once the window has been closed; the form object then builds a new one.
        /// </summary>
        public bool Isclosed { get; private set; }

        /// <summary>
        /// Called when a document joins the list (from any thread): the list is refreshed and a
        /// running closing countdown stops, as there is work again.
        /// </summary>
        public void SetTimer()
        {
            this.changed = true;
            this.timerRequested = true;
            if (this.IsHandleCreated && !this.IsDisposed)
            {
                try
                {
                    this.BeginInvoke(new Action(this.StartTimer));
                }
                catch (InvalidOperationException)
                {
                    // The window was closed meanwhile; a new one starts its timer when shown.
                }
            }
        }

        private void StartTimer()
        {
            this.closingCountdown = -1;
            this.prgClosing.Visible = false;
            this.timer.Start();
        }

        #region document events
        public void document_DocumentError(object sender, ErrorEventArgs e)
        {
            this.lastError = ((DocumentBase.Document)sender).Name + ": " + e.ErrorMessage;
            this.changed = true;
        }

        public void document_TransferPositionInDocumentChanged(object sender, TransferPositionInDocumentEventArgs e)
        {
            this.changed = true;
        }

        public void document_StatusChanged(object sender, StatusEventArgs e)
        {
            this.changed = true;
        }

        public void document_ReadyChanged(object sender, StatusReadyEventArgs e)
        {
            this.changed = true;
        }
        #endregion

        private void timer_Tick(object sender, EventArgs e)
        {
            if (this.changed)
            {
                this.RefreshDocuments();
            }

            if (this.closingBehaviour != ClosingBehaviour.ClosingTimer || !this.Visible)
            {
                return;
            }

            if (this.closingCountdown < 0)
            {
                // The countdown starts once a document was added and all of them are ready.
                if (this.timerRequested && this.AllReady())
                {
                    this.closingCountdown = 0;
                    this.prgClosing.Value = 0;
                    this.prgClosing.Visible = true;
                }
            }
            else if (++this.closingCountdown >= ClosingSeconds)
            {
                this.timer.Stop();
                this.timerRequested = false;
                this.closingCountdown = -1;
                this.prgClosing.Visible = false;
                this.Hide();
            }
            else
            {
                this.prgClosing.Value = this.closingCountdown;
            }
        }

        /// <summary>
        /// Shows a copy of the form object's table; the transfers write the table from their own
        /// threads, so a copy that fails halfway is taken again on the next tick.
        /// </summary>
        private void RefreshDocuments()
        {
            DataTable documents;
            try
            {
                documents = this.formObject.dataTable.Copy();
            }
            catch (Exception)
            {
                return;
            }
            documents.AcceptChanges();
            this.changed = false;

            int firstRow = this.grdDocuments.FirstDisplayedScrollingRowIndex;
            this.grdDocuments.DataSource = documents;
            if (firstRow > 0 && firstRow < this.grdDocuments.Rows.Count)
            {
                this.grdDocuments.FirstDisplayedScrollingRowIndex = firstRow;
            }
            this.lblMessage.Text = this.lastError;
        }

        private bool AllReady()
        {
            DataTable documents = this.grdDocuments.DataSource as DataTable;
            return documents != null && documents.Rows.Count > 0
                && documents.Rows.Cast<DataRow>().All(row => row["Ready"] is bool && (bool)row["Ready"]);
        }
    }
}
