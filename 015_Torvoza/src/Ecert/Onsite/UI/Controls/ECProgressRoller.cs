/*
 * Displays an animated or still GIF in a picture box docked to fill the control, loading it from
 * the assembly's embedded resources. Two fields, the style and the running flag, pick one of four
 * images. ControlType, Start and Stop each update one field and then call RefreshImage, so the
 * image shown always matches the latest call. Each refresh builds a new Bitmap from a resource
 * stream and replaces the picture box's Image.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ecert.Onsite.UI.Controls
{
    /// <summary>
    /// Shows one of four embedded GIFs chosen by style and running state; stopping swaps in the
    /// matching Stopped resource.
    /// </summary>
    public class ECProgressRoller : UserControl
    {
        private System.ComponentModel.IContainer components;

        #region components
        internal System.Windows.Forms.PictureBox pbxAnim;
        #endregion

        /// <summary>
        /// Holds the enum's default value until ControlType is assigned, and RefreshImage reads
        /// this through the ControlType property.
        /// </summary>
        private ControlTypeEnum m_controlType;
        /// <summary>
        /// Only Start sets this to true, and only Stop sets it back to false.
        /// </summary>
        private Boolean m_isRunning;

        public ECProgressRoller()
        {
            InitializeComponent();
            // Needs pbxAnim, so it must follow InitializeComponent; m_isRunning starts false, so
            // the stopped image shows first.
            RefreshImage();
        }

        public ControlTypeEnum ControlType
        {
            get { return m_controlType; }
            set
            { 
                m_controlType = value;
                // Reloads at once, keeping the current running state across a style change.
                RefreshImage();
            }
        }

        /// <summary>
        /// Calling Start while already running still reloads the same running GIF as a new Bitmap.
        /// </summary>
        public void Start()
        {
            m_isRunning = true;
            RefreshImage();
        }

        public void Stop()
        {
            m_isRunning = false;
            RefreshImage();
        }

        /// <summary>
        /// Left empty because the docked picture box already follows the control's size.
        /// </summary>
        private void ECProgressRoller_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// For example, with ControlType set to Filling, calling Start loads ProgressFiller.gif and
        /// a later Stop loads ProgressFillerStopped.gif, while a Running style gives the matching
        /// roller pair.
        /// </summary>
        private void RefreshImage()
        {
            // Any other ControlType value leaves the current image unchanged.
            switch (ControlType)
            {
                case ControlTypeEnum.Running:
                    {
                        if (m_isRunning)
                        {
                            // These names must match the embedded resource names exactly;
                            // otherwise GetManifestResourceStream returns null and no Bitmap can
                            // be built.
                            this.pbxAnim.Image = new Bitmap(typeof(ECProgressRoller).Assembly.GetManifestResourceStream("Torvoza.Onsite.UI.Controls.ProgressRoller.gif"));
                        }
                        else
                        {
                            this.pbxAnim.Image = new Bitmap(typeof(ECProgressRoller).Assembly.GetManifestResourceStream("Torvoza.Onsite.UI.Controls.ProgressRollerStopped.gif"));
                        }
                    }
                    break;
                // Works the same way as the Running branch, with its own pair of resources.
                case ControlTypeEnum.Filling:
                    {
                        if (m_isRunning) 
                        {
                            this.pbxAnim.Image = new Bitmap(typeof(ECProgressRoller).Assembly.GetManifestResourceStream("Torvoza.Onsite.UI.Controls.ProgressFiller.gif"));
                        }
                        else
                        {
                            this.pbxAnim.Image = new Bitmap(typeof(ECProgressRoller).Assembly.GetManifestResourceStream("Torvoza.Onsite.UI.Controls.ProgressFillerStopped.gif"));
                        }
                    }
                    break;
            }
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
        /// The picture box and the control are both 30 by 30, and the docked picture box keeps
        /// filling the control if it is resized.
        /// </summary>
        private void InitializeComponent()
        {
            this.pbxAnim = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbxAnim)).BeginInit();
            this.SuspendLayout();
            // 
            // pbxAnim
            // 
            this.pbxAnim.BackColor = System.Drawing.Color.White;
            this.pbxAnim.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbxAnim.Location = new System.Drawing.Point(0, 0);
            this.pbxAnim.Name = "pbxAnim";
            this.pbxAnim.Size = new System.Drawing.Size(30, 30);
            this.pbxAnim.TabIndex = 1;
            this.pbxAnim.TabStop = false;
            // 
            // ECProgressRoller
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pbxAnim);
            this.Name = "ECProgressRoller";
            this.Size = new System.Drawing.Size(30, 30);
            this.Resize += new System.EventHandler(this.ECProgressRoller_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pbxAnim)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
