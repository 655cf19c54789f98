/*
 * Hosts a WebBrowser that shows an HTML page for editing a custom field set and connects that page
 * to .NET. When the local folder is missing, it unpacks the page, scripts and styles from the
 * assembly's embedded resources, then navigates to the page. Once the page has loaded, a
 * PreviewPageController is built on its document and a PreviewPageClientCallback is set as the
 * script object. The model and localisation settings are then pushed into the page. Callers set
 * FieldSet and the language properties, then use Save, UpdatePreview or Reload, which do nothing
 * until loading has completed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;
using ValnoVio.Shared.CustomFields;

namespace ValnoVio.Shared.Controls.CustomFields
{
  public partial class CustomFieldPreviewControl : UserControl
  {
    private static string PreviewPagePath = "";
    private static string PreviewPageFile = "";

    /// <summary>
    /// Null until BrowserPreview_DocumentCompleted runs; Save and the update methods test it and
    /// return silently before then.
    /// </summary>
    private PreviewPageController previewPageController;
    private PreviewPageClientCallback previewPageCallback;

    /// <summary>
    /// Re-raised from the page callback with this control as sender.
    /// </summary>
    public event EventHandler FieldChanged;


    /// <summary>
    /// Both paths sit under the current user's local application data folder, so every instance
    /// run by that user reuses one unpacked page.
    /// </summary>
    static CustomFieldPreviewControl()
    {
      PreviewPagePath = Path.Combine(Application.LocalUserAppDataPath, "CustomFieldsPreviewPage");
      PreviewPageFile = Path.Combine(PreviewPagePath, "ControlPage.html");
    }


    public CustomFieldPreviewControl()
    {
      InitializeComponent();

      tsbDebug.Visible = false;
      if (SharedControlProperties.IsDebugModeAllowed)
      {
        tsbDebug.Visible = true;
      }

      // DesignMode here is the auto-property declared below, which still holds false while the
      // constructor runs, so the session is created on construction.
      if(!this.DesignMode)
      {
        CreateSession();
      }
    }

    /// <summary>
    /// Hides the inherited DesignMode and is not read from the designer host; its value is passed
    /// to the page together with the model.
    /// </summary>
    public bool DesignMode { get; set; }
    public CustomFieldSet FieldSet { get; set; }
    public string Language { get; set; }
    public string SpracheSystem { get; set; }
    public bool ReadOnly { get; set; }
    public String ValidationText { get; set; }
    public string StandardTexte { get; set; }

    /// <summary>
    /// Pulls the edited values out of the page and writes them into FieldSet's results; does
    /// nothing before the page has loaded.
    /// </summary>
    public void Save()
    {
      if (previewPageController == null)
        return;

      previewPageController.Save(this.FieldSet);
    }

    private void CreateSession()
    {
      string pathName = CustomFieldPreviewControl.PreviewPagePath;
      string resourcePrefix = "ValnoVio.Shared.Controls.CustomFields.ControlFiles";
      //dump all files from the current dll file
      if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
        try
        {
          // Holding Shift while the control is created deletes the unpacked folder so the
          // resources are extracted afresh; a failed delete is ignored and the existing files are
          // reused.
          if (Directory.Exists(pathName))
            Directory.Delete(pathName, true);
        }
        catch { }

      // Extraction happens only when the folder is missing, so changed resources reach the folder
      // only after it is removed, by Shift at creation or by Clear cache.
      if (!Directory.Exists(pathName)) //if not available, create the necessary files
      {
        foreach (string resourceName in typeof(CustomFieldPreviewControl).Assembly.GetManifestResourceNames().Where(n => n.StartsWith(resourcePrefix)))
        {
          // Resource names use dots for folders; these replacements turn known folder prefixes
          // back into paths, e.g. ControlFiles.css.themes.infragistics.images.a.png becomes
          // css\themes\infragistics\images\a.png. The longer infragistics prefix must be replaced
          // before the shorter one, otherwise the result would be
          // css\themes\infragistics\images.a.png. Names matching no prefix, such as
          // ControlPage.html, land directly in the folder.
          string fileName = resourceName.Replace(resourcePrefix + ".", "");
          fileName = fileName.Replace("scripts.", "scripts\\");
          fileName = fileName.Replace("styles.", "styles\\");

          fileName = fileName.Replace("images.webImages.svg.", "images\\webImages\\svg\\");
          fileName = fileName.Replace("styles.", "styles\\");
          fileName = fileName.Replace("css.themes.infragistics.images.", "css\\themes\\infragistics\\images\\");
          fileName = fileName.Replace("css.themes.infragistics.", "css\\themes\\infragistics\\");
          fileName = fileName.Replace("l8n.jquery.", "l8n\\jquery\\");
          fileName = fileName.Replace("l8n.infragistics.", "l8n\\infragistics\\");

          // Creates whatever subfolder the mapped name needs before the file is written.
          var fi = new FileInfo(Path.Combine(pathName, fileName));
          if (!fi.Directory.Exists)
            fi.Directory.Create();

          //copy file into the preview directory
          using (Stream resourceStream = typeof(CustomFieldPreviewControl).Assembly.GetManifestResourceStream(resourceName))
          {
            // The resource is read into one array sized to the stream length and written out,
            // replacing any file of the same name.
            byte[] data = new byte[resourceStream.Length];
            resourceStream.Read(data, 0, data.Length);
            File.WriteAllBytes(fi.FullName, data);
          }
        }
      }
      // Loading continues asynchronously; the rest of the setup happens in
      // BrowserPreview_DocumentCompleted.
      this.BrowserPreview.Navigate(PreviewPageFile);
    }

    private void BrowserPreview_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
    {
      // Each completion builds a fresh controller and callback around the newly loaded document,
      // replacing the earlier ones.
      this.previewPageController = new PreviewPageController(BrowserPreview.Document);

      this.previewPageCallback = new PreviewPageClientCallback();
      this.previewPageCallback.FieldChanged += PreviewPageCallback_FieldChanged;

      //Set the callback object for JS
      this.BrowserPreview.ObjectForScripting = this.previewPageCallback;

      // Runs only after ObjectForScripting is set, so the page can already call back when it
      // receives its model.
      SetInitDataInJavascript(false);
    }

    private void SetInitDataInJavascript(bool debugMode)
    {
      // In debug mode the page file is copied under a name with a timestamp in the pattern
      // yyyy-MM-dd_HH_mm_ss inserted before .html, and the controller writes the init call into
      // that copy instead of the live page.
      string debugFileName = null;
      if (debugMode)
      {
        FileInfo sourceFile = new FileInfo(PreviewPageFile);
        string timeStampStr = DateTime.Now.ToString("yyyy-MM-dd_HH_mm_ss");
        debugFileName = sourceFile.FullName.Replace(".html", "_DEBUG_" + timeStampStr + ".html");
        sourceFile.CopyTo(debugFileName);
      }
      UpdatePreviewAndLocalisation(debugFileName);
    }

    /// <summary>
    /// Relays page edits to subscribers of FieldChanged; nothing happens when there are none.
    /// </summary>
    private void PreviewPageCallback_FieldChanged(object sender, EventArgs e)
    {
      if (this.FieldChanged != null)
        this.FieldChanged(this, e);
    }

    /// <summary>
    /// Sends model, language and formatting together; a non-empty debugFileName naming an existing
    /// file diverts the output to that file.
    /// </summary>
    public void UpdatePreviewAndLocalisation(string debugFileName)
    {
      if (this.previewPageController != null)
      {
        this.previewPageController.UpdatePreviewAndLocalisation(this.FieldSet, this.Language, this.SpracheSystem, this.ReadOnly, this.ValidationText, this.DesignMode, debugFileName, this.StandardTexte);
      }
    }
    /// <summary>
    /// Sends only the model and language, without the formatting settings, to the already
    /// initialised page.
    /// </summary>
    public void UpdatePreview()
    {
      if (this.previewPageController != null)
      {
        this.previewPageController.UpdateModel(this.FieldSet, this.Language, this.SpracheSystem, this.ReadOnly, this.DesignMode);      
      }
    }
    /// <summary>
    /// Makes exactly the same call as UpdatePreview.
    /// </summary>
    public void Reload()
    {
      if (this.previewPageController != null)
      {
        this.previewPageController.UpdateModel(this.FieldSet, this.Language, this.SpracheSystem, this.ReadOnly, this.DesignMode);
      }
    }

    #region private void btnLoadForDebugging_Click(object sender, EventArgs e)
    /// <summary>
    /// After confirmation, re-runs initialisation in debug mode so a standalone copy of the page
    /// with its data can be opened from Explorer.
    /// </summary>
    private void btnLoadForDebugging_Click(object sender, EventArgs e)
    {
      if (MessageBox.Show
      (
        "Do you really want to open the files in Windows Explorer for debugging?",
        "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question
        ) == DialogResult.No
      )
        return;

      this.SetInitDataInJavascript(true);
    }
    #endregion

    #region private void btnClearCache_Click(object sender, EventArgs e)
    private void btnClearCache_Click(object sender, EventArgs e)
    {
      // The parent application data folder, opened at the end so the user can see the result.
      string pathName = Application.LocalUserAppDataPath;
      if (!Directory.Exists(CustomFieldPreviewControl.PreviewPagePath))
        return;

      if (MessageBox.Show
        (
          "Do you really want to delete all custom field template files in the folder" + Environment.NewLine +
          CustomFieldPreviewControl.PreviewPagePath + "?",
          "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question
        ) == DialogResult.No
      )
        return;

      // Removes every extracted file; the folder is rebuilt only when a new control instance runs
      // CreateSession, hence the request to reopen the form.
      if (Directory.Exists(CustomFieldPreviewControl.PreviewPagePath))
        Directory.Delete(CustomFieldPreviewControl.PreviewPagePath, true);

      MessageBox.Show
        (
          "Cache was cleared successfully. You must close and reopen this form.",
          "Info", MessageBoxButtons.OK, MessageBoxIcon.Information
        );

      if (Directory.Exists(pathName))
        System.Diagnostics.Process.Start(pathName);
    }
    #endregion
  }
}
