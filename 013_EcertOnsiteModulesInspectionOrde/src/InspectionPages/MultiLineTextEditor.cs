using System;
using System.Windows.Forms;
using Ecert.Onsite.UI.Controls;
using C1.Win.C1FlexGrid;
using System.Drawing;


namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    /// <summary>
    /// Attaches to one or more grids and opens a modeless text window for the current string cell
    /// when the activation key is pressed. Only one window exists at a time, and its zoom level
    /// carries over to the next one.
    /// </summary>
    public class MultiLineTextEditor : IDisposable
    {


        #region Declarations

        private RTFTextForm m_editForm;
        private IWin32Window m_owner;

        #endregion Declarations



        #region Properties

        /// <summary>
        /// To support adaptive zoom, we need to keep track of the zoom level the user is using, because they can change it at will.
        /// </summary>
        public float ZoomFactor
        {
            get { return m_ZoomFactor; }
            set { m_ZoomFactor = value; }
        }

        private float m_ZoomFactor = 1f;

        #endregion Properties

        System.Windows.Forms.Keys m_activationKey = System.Windows.Forms.Keys.F7;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiLineTextEditor"/> class.
        /// </summary>
        /// <param name="owner">The parent window. The editors are frequently used with dialog windows,
        /// thus there is the need to specify an owner window.</param>
        /// <param name="grids">The Flex grids to attach to.</param>
        public MultiLineTextEditor(IWin32Window owner, params ECFlexGrid[] grids)
        {
            m_owner = owner;
            for (int i = 0; i < grids.Length; i++)
            {
                grids[i].KeyDown += this.GridKeyDown;
            }
        }

        #endregion Contructor




        #region Events

        public event EventHandler<MultiLineEditAcceptEventArgs> AfterValueAccepted;

        #endregion Events


        #region Event Handlers

        /// <summary>Handles the KeyDown event of the Grids control.
        /// If the F7 key is pressed, the multi-line text editor will show.</summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void GridKeyDown(object sender, KeyEventArgs e)
        {
            ECFlexGrid grid = sender as ECFlexGrid;

            if (e.KeyCode == m_activationKey)
            {

                #region If the row is not fixed and the column type is string
                // Fixed rows are header rows and never open the editor.
                if (grid.Row >= grid.Rows.Fixed)
                {
                    if (grid.Cols[grid.Col].DataType == typeof(String))
                    {

                        // A key press while an editor is already open does nothing. A new window
                        // opens only after the previous one has been closed or disposed.
                        if (m_editForm == null || m_editForm.IsDisposed)
                        {

                            String text = "";
                            if (grid.GetData(grid.Row, grid.Col) != null)
                                text = grid.GetData(grid.Row, grid.Col).ToString();

                            m_editForm = new RTFTextForm
                            {
                                Content = text,
                                Text = grid.Cols[grid.Col].Caption
                            };
                            m_editForm.ZoomFactor = ZoomFactor;

                            // The window is read-only unless both the grid and the column allow
                            // editing.
                            if (grid.AllowEditing)
                                m_editForm.ReadOnly = !grid.Cols[grid.Col].AllowEditing;
                            else m_editForm.ReadOnly = true;

                            // The row, column and grid are captured when the window opens because
                            // the grid's current cell can move while this modeless window is open.
                            // On close, the text goes back to this captured cell.
                            m_editForm.Tag = new object[] { grid.Row, grid.Col, grid };
                            m_editForm.FormClosed += this.EditFormClosed;

                            // The window is shown first and positioned afterwards.
                            m_editForm.Show(m_owner);

                            var r = grid.GetCellRect(grid.Row, grid.Col);
                            // The window sits 20 pixels right of the cell's left edge and 10
                            // pixels above its top, in screen coordinates.
                            var p = grid.PointToScreen(new Point(r.Left + 20, r.Top-10));

                            // Relocate the form so that it stays within the screen height
                            if (p.Y + m_editForm.Height > Screen.PrimaryScreen.Bounds.Height)
                            {
                                // Only the primary screen's height is checked. With a height of
                                // 1080, a window of 400 and p.Y of 900, p.Y becomes 680.
                                p.Y = Screen.PrimaryScreen.Bounds.Height - m_editForm.Height;
                            }

                            m_editForm.Location = p;
                        }
                    }
                }
                #endregion

            }
        }

        /// <summary>Handles the FormClosed event of the RTFEditForm control.</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void EditFormClosed(object sender, FormClosedEventArgs e)
        {
            var form = sender as RTFTextForm;
            if (form != null && form.Tag != null && form.Tag is object[])
            {
                object[] tag = (object[])form.Tag;
                // Clearing the tag makes any later close notification skip the write-back, so the
                // text is applied only once.
                form.Tag = null;
                ECFlexGrid grid = tag[2] as ECFlexGrid;
                
                String content = "";
                if (grid.GetData((int)tag[0], (int)tag[1]) != null)
                    content = grid.GetData((int)tag[0], (int)tag[1]).ToString();

                // Unchanged text writes nothing and raises no event. The zoom level is still kept.
                if (content != form.Content)
                {


                    // For a merged cell, every row in r1..r2 gets the text in the same column, so
                    // the rows stay consistent.
                    CellRange r = grid.GetMergedRange((int)tag[0], (int)tag[1]);

                    for (int i = r.r1; i <= r.r2; i++)
                    {
                        grid.SetData(i, (int)tag[1], form.Content);

                        // Opening and finishing an edit on each row lets the grid run its normal
                        // edit cycle for the written value.
                        grid.StartEditing(i, (int)tag[1]);
                        grid.FinishEditing();


                        // Raised once per written row, with the grid as sender. A three-row merge
                        // raises it three times.
                        if (this.AfterValueAccepted != null)
                        {
                            this.AfterValueAccepted.Invoke(grid, new MultiLineEditAcceptEventArgs(i, (int)tag[1]));
                        }
                    }
                }

                // The next editor opens at whatever zoom the user left this one at.
                this.ZoomFactor = form.ZoomFactor;
            }
        }


        #endregion Events

        public void EnsureEditorClosed(bool saveChanges)
        {
            if (m_editForm != null && !m_editForm.IsDisposed)
            {
                if (!saveChanges)
                {
                    this.ZoomFactor = m_editForm.ZoomFactor;
                    m_editForm.Tag = null;
                }
                m_editForm.Close();
            }

            // Cleared even when the window was already disposed, so the next key press creates a
            // new one.
            m_editForm = null;
        }

        public class MultiLineEditAcceptEventArgs : EventArgs
        {
            private int m_row;
            private int m_col;

            internal MultiLineEditAcceptEventArgs(int row, int col)
            {
                m_row = row;
                m_col = col;
            }

            public int Col
            {
                get { return m_col; }
            }

            public int Row
            {
                get { return m_row; }
            }
        }




        public void Dispose()
        {
            this.EnsureEditorClosed(false); // When disposing we do not want to save.
            m_owner = null;
        }
    }
}
