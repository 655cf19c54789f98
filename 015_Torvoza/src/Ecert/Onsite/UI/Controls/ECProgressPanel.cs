/*
 * Shows a dimmed layer over the whole control with a white, bordered box in its centre that holds
 * a text label and an ECProgressRoller animation. The dimmed layer is docked to fill the control,
 * so any resize of the panel reaches it and its Resize handler re-centres the box and the label
 * and places the roller beside the label. Start and Stop only pass through to the roller, and
 * ProgressText reads and writes the label.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ecert.Onsite.UI.Controls
{
    /// <summary>
    /// Dims its whole parent and keeps a white message box centred on it.
    /// </summary>
    public class ECProgressPanel : UserControl
    {
        private System.ComponentModel.IContainer components;
        #region components
        private ECTransparentPanel TransparentPanel;
        private System.Windows.Forms.Panel OverlayPanel;
        private System.Windows.Forms.Label ProgressLabel;
        private ECProgressRoller ProgressRoller;
        #endregion

        public ECProgressPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only switches the roller to its running image; the panel's own visibility is left to the
        /// caller.
        /// </summary>
        public void Start()
        {
            ProgressRoller.Start();
        }
        
        public void Stop()
        {
            ProgressRoller.Stop();
        }

        public string ProgressText
        {
            get { return (ProgressLabel.Text); }
            set 
            { 
                ProgressLabel.Text = value;
                // Repaints now so the new text shows even while the UI thread is busy.
                ProgressLabel.Refresh();
            }
        }

        /// <summary>
        /// Positions the box first, then the label inside the box, then the roller from the label's
        /// final position, so changing this order would place the roller using stale coordinates.
        /// </summary>
        private void TransparentPanel_Resize(object sender, EventArgs e)
        {
            int x = TransparentPanel.Width / 2;
            int y = TransparentPanel.Height / 2;

            // Integer halves; the box is re-centred only when the dimmed layer resizes.
            OverlayPanel.Location = new Point(x - OverlayPanel.Width / 2, y - OverlayPanel.Height / 2);

            x = OverlayPanel.Width / 2;
            y = OverlayPanel.Height / 2;

            ProgressLabel.Location = new Point(x - ProgressLabel.Width / 2, y - ProgressLabel.Height / 2);
            // With the designer sizes the label sits at (147, 33) and the roller at (107, 24), ten
            // pixels to its left.
            ProgressRoller.Location = new Point(ProgressLabel.Left - ProgressRoller.Width - 10, ProgressLabel.Top / 2 + ProgressRoller.Height / 2 - 7);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The locations set here are only starting values, since TransparentPanel_Resize
        /// overwrites them whenever it runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.TransparentPanel = new Ecert.Onsite.UI.Controls.ECTransparentPanel();
            this.OverlayPanel = new System.Windows.Forms.Panel();
            this.ProgressLabel = new System.Windows.Forms.Label();
            this.ProgressRoller = new Ecert.Onsite.UI.Controls.ECProgressRoller();
            this.TransparentPanel.SuspendLayout();
            this.OverlayPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // TransparentPanel
            // 
            this.TransparentPanel.AlphaLevel = 100;
            this.TransparentPanel.Controls.Add(this.OverlayPanel);
            this.TransparentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TransparentPanel.Location = new System.Drawing.Point(0, 0);
            this.TransparentPanel.Name = "TransparentPanel";
            this.TransparentPanel.Size = new System.Drawing.Size(773, 344);
            this.TransparentPanel.TabIndex = 0;
            this.TransparentPanel.Resize += new System.EventHandler(this.TransparentPanel_Resize);
            // 
            // OverlayPanel
            // 
            this.OverlayPanel.BackColor = System.Drawing.Color.White;
            this.OverlayPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.OverlayPanel.Controls.Add(this.ProgressLabel);
            this.OverlayPanel.Controls.Add(this.ProgressRoller);
            this.OverlayPanel.Location = new System.Drawing.Point(196, 142);
            this.OverlayPanel.Name = "OverlayPanel";
            this.OverlayPanel.Size = new System.Drawing.Size(365, 78);
            this.OverlayPanel.TabIndex = 0;
            // 
            // ProgressLabel
            // 
            this.ProgressLabel.AutoSize = true;
            this.ProgressLabel.Location = new System.Drawing.Point(89, 31);
            this.ProgressLabel.Name = "ProgressLabel";
            this.ProgressLabel.Size = new System.Drawing.Size(70, 13);
            this.ProgressLabel.TabIndex = 1;
            this.ProgressLabel.Text = "Please wait...";
            // 
            // ProgressRoller
            // 
            this.ProgressRoller.ControlType = Ecert.Onsite.UI.Controls.ControlTypeEnum.Running;
            this.ProgressRoller.Location = new System.Drawing.Point(40, 22);
            this.ProgressRoller.Name = "ProgressRoller";
            this.ProgressRoller.Size = new System.Drawing.Size(30, 30);
            this.ProgressRoller.TabIndex = 0;
            // 
            // ECProgressPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TransparentPanel);
            this.Name = "ECProgressPanel";
            this.Size = new System.Drawing.Size(773, 344);
            this.TransparentPanel.ResumeLayout(false);
            this.OverlayPanel.ResumeLayout(false);
            this.OverlayPanel.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
