namespace ValnoVio.Shared.Controls.CustomFields
{
  partial class CustomFieldPreviewControl
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      BrowserPreview.DocumentCompleted -= BrowserPreview_DocumentCompleted;
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomFieldPreviewControl));
      this.BrowserPreview = new System.Windows.Forms.WebBrowser();
      this.tsbDebug = new System.Windows.Forms.ToolStrip();
      this.btnLoadForDebugging = new System.Windows.Forms.ToolStripButton();
      this.btnClearCache = new System.Windows.Forms.ToolStripButton();
      this.tsbDebug.SuspendLayout();
      this.SuspendLayout();
      // 
      // BrowserPreview
      // 
      this.BrowserPreview.AllowNavigation = false;
      this.BrowserPreview.AllowWebBrowserDrop = false;
      this.BrowserPreview.Dock = System.Windows.Forms.DockStyle.Fill;
      this.BrowserPreview.IsWebBrowserContextMenuEnabled = false;
      this.BrowserPreview.Location = new System.Drawing.Point(0, 25);
      this.BrowserPreview.MinimumSize = new System.Drawing.Size(20, 20);
      this.BrowserPreview.Name = "BrowserPreview";
      this.BrowserPreview.ScriptErrorsSuppressed = true;
      this.BrowserPreview.Size = new System.Drawing.Size(703, 574);
      this.BrowserPreview.TabIndex = 2;
      this.BrowserPreview.WebBrowserShortcutsEnabled = false;
      this.BrowserPreview.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.BrowserPreview_DocumentCompleted);
      // 
      // tsbDebug
      // 
      this.tsbDebug.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnLoadForDebugging,
            this.btnClearCache});
      this.tsbDebug.Location = new System.Drawing.Point(0, 0);
      this.tsbDebug.Name = "tsbDebug";
      this.tsbDebug.Size = new System.Drawing.Size(703, 25);
      this.tsbDebug.TabIndex = 3;
      this.tsbDebug.Text = "toolStrip1";
      // 
      // btnLoadForDebugging
      // 
      this.btnLoadForDebugging.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
      this.btnLoadForDebugging.Image = ((System.Drawing.Image)(resources.GetObject("btnLoadForDebugging.Image")));
      this.btnLoadForDebugging.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnLoadForDebugging.Name = "btnLoadForDebugging";
      this.btnLoadForDebugging.Size = new System.Drawing.Size(104, 22);
      this.btnLoadForDebugging.Text = "Debug document";
      this.btnLoadForDebugging.Click += new System.EventHandler(this.btnLoadForDebugging_Click);
      // 
      // btnClearCache
      // 
      this.btnClearCache.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
      this.btnClearCache.Image = ((System.Drawing.Image)(resources.GetObject("btnClearCache.Image")));
      this.btnClearCache.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.btnClearCache.Name = "btnClearCache";
      this.btnClearCache.Size = new System.Drawing.Size(72, 22);
      this.btnClearCache.Text = "Clear cache";
      this.btnClearCache.Click += new System.EventHandler(this.btnClearCache_Click);
      // 
      // CustomFieldPreviewControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.BrowserPreview);
      this.Controls.Add(this.tsbDebug);
      this.Name = "CustomFieldPreviewControl";
      this.Size = new System.Drawing.Size(703, 599);
      this.tsbDebug.ResumeLayout(false);
      this.tsbDebug.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.WebBrowser BrowserPreview;
    private System.Windows.Forms.ToolStrip tsbDebug;
    private System.Windows.Forms.ToolStripButton btnLoadForDebugging;
    private System.Windows.Forms.ToolStripButton btnClearCache;
  }
}
