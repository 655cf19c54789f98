/*
 * Moves custom field data between .NET objects and the script of a loaded preview page. The model
 * is built from a CustomFieldSet as a tree of Knockout-serialisable objects, serialised with
 * Json.NET and passed to page functions through HtmlDocument.InvokeScript. Save goes the other
 * way, deserialising the page's JSON and writing each value back into the field set's results.
 * Localisation settings taken from .NET cultures travel with the model in the initial call. The
 * calls rely on the page's script functions save, updateModel and setModelAndLanguage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValnoVio.Shared.CustomFields;
using WebApp.KnockoutControls;
using System.Windows.Forms;
using Newtonsoft.Json;
using WebApp.KnockoutControls.KnockoutSerializer;
using WebApp.ControlModel.Interfaces;
using System.Runtime.InteropServices;
using System.Xml;
using System.IO;
using System.Threading;
using System.Web;
using System.Globalization;
using System.Diagnostics;

namespace ValnoVio.Shared.Controls.CustomFields
{

  public class PreviewPageController : IDisposable
  {
    private HtmlDocument document;

    public PreviewPageController(HtmlDocument document)
      : base()
    {
      this.document = document;
    }

    public void Save(CustomFieldSet fieldSet)
    {
      // The page's save function returns its model as a JSON string; it is used only when non-null
      // and containing children after the first character, so an empty or unexpected reply leaves
      // fieldSet untouched.
      string jsonString = (string)document.InvokeScript("save", new object[] { });


      if ((jsonString != null) && (jsonString.IndexOf("children") > 0))
      {
        JsonSerializer s = new JsonSerializer()
        {
          DateTimeZoneHandling = DateTimeZoneHandling.Utc,
          DefaultValueHandling = DefaultValueHandling.Ignore,
          StringEscapeHandling = StringEscapeHandling.EscapeHtml
        };
        // The same converter used when serialising the model, so the JSON reads back into the same
        // types.
        s.Converters.Add(KoDataJsonConverter.Instance);

        using (JsonTextReader r = new JsonTextReader(new StringReader(jsonString)))
        {
          KoSerializableCustomFieldSet data = s.Deserialize<KoSerializableCustomFieldSet>(r);

          foreach (var dataControl in data.Children)
          {
            // Children whose ClientID is not a GUID, or whose GUID has no result in the set, are
            // skipped.
            Guid fieldGuid = Guid.Empty;
            if (Guid.TryParse(dataControl.Value.Info.ClientID, out fieldGuid))
            {
              var f = fieldSet.GetResultSet().FindResult(fieldGuid);
              if (f != null)
              {
                // Date controls always store the extended value; Time controls do so only when the
                // result is a CustomFieldResult_Time, otherwise they store the plain value, as
                // every other type does.
                switch (dataControl.Value.Info.ControlType)
                {
                  case ControlViewType.KoControlSelect:
                  case ControlViewType.KoControlCheckbox:
                  case ControlViewType.KoControlText:
                  case ControlViewType.KoControlTextarea:
                  case ControlViewType.KoControlRadios:
                  case ControlViewType.KoControlMultiText:
                  case ControlViewType.KoControlMultiDate:
                  case ControlViewType.KoControlNumeric:
                  case ControlViewType.KoControlButton:
                  case ControlViewType.KoControlGridText:
                  case ControlViewType.KoControlGridNumeric:
                  case ControlViewType.KoControlGridDate:
                  case ControlViewType.KoControlGridTime:
                    f.SetResult(dataControl.Value.getValue());
                    break;
                  case ControlViewType.KoControlTime: //Time
                    if (f is CustomFieldResult_Time)
                    {
                      f.SetResult(dataControl.Value.getExtendedValue());
                    }
                    else
                    {
                      f.SetResult(dataControl.Value.getValue());
                    }
                    break;
                  case ControlViewType.KoControlDate: //Date
                    f.SetResult(dataControl.Value.getExtendedValue());
                    break;
                  default:
                    f.SetResult(dataControl.Value.getValue());
                    break;
                }
              }
            }
          }
          // Validation runs once after all values are written, even when no child matched.
          fieldSet.GetResultSet().Validate();
        }
      }
    }

    public void UpdateModel(CustomFieldSet fieldSet, string selectedLanguage, string spracheSystem, bool readOnly, bool designMode)
    {
      if (fieldSet == null)
        return;

      string jsonStr = getModelJSON(fieldSet, selectedLanguage, spracheSystem, readOnly, designMode);
      document.InvokeScript("updateModel", new object[] { jsonStr, selectedLanguage });

    }
    private static string getModelJSON(CustomFieldSet fieldSet, string selectedLanguage, string spracheSystem, bool readOnly, bool designMode)
    {
      if (fieldSet == null)
        return null;

      // Root section with the fixed client ID cfsSample; readOnly disables this root rather than
      // each field.
      KoSerializableCustomFieldSet parentControl = KoSerializableCustomFieldSet.CreateCustomField(new KoSerializableInfo() { ClientID = "cfsSample", ControlType = ControlViewType.KoControlSection });
      if (readOnly)
        parentControl.Enabled = false;

      // Fills the root from the field set, using the selected and system languages.
      KoCustomFieldSetData.Generate(parentControl, fieldSet, selectedLanguage, spracheSystem, designMode);
      // Default values are left out and HTML-sensitive characters are escaped, so the JSON can
      // also be embedded in script text, as the debug path does.
      JsonSerializer s = new JsonSerializer()
      {
        DateTimeZoneHandling = DateTimeZoneHandling.Utc,
        DefaultValueHandling = DefaultValueHandling.Ignore,
        StringEscapeHandling = StringEscapeHandling.EscapeHtml,
        Formatting = Newtonsoft.Json.Formatting.Indented
      };
      s.Converters.Add(KoDataJsonConverter.Instance);
      StringBuilder sb = new StringBuilder();
      using (StringWriter w = new StringWriter(sb))
      using (JsonTextWriter jw = new JsonTextWriter(w))
      {
        s.Converters.Add(KoDataJsonConverter.Instance);
        s.Serialize(jw, parentControl);
      }
      return sb.ToString();
    }

    public void UpdatePreviewAndLocalisation(CustomFieldSet fieldSet, string selectedLanguage, string spracheSystem, bool readOnly, string validationStrings, bool designMode, string debugFileName, string standardTexte)
    {
      //try to get the .NET locale
      CultureInfo culturInfo = Thread.CurrentThread.CurrentUICulture;
      // selectedLanguage picks the culture that supplies the language code, while spracheSystem
      // picks the culture whose date and number formats are sent; a name .NET does not recognise
      // is ignored and the thread's culture stays in place.
      CultureInfo culturInfo2 = Thread.CurrentThread.CurrentCulture;

      if (!string.IsNullOrEmpty(selectedLanguage))
      {
        try { culturInfo = new CultureInfo(selectedLanguage); }
        catch { }
      }
      if (!string.IsNullOrEmpty(spracheSystem))
      {
        try { culturInfo2 = new CultureInfo(spracheSystem); }
        catch { }
      }

      string lang = culturInfo.ToString().Trim();
      // JavaScript-encoded so the values survive both InvokeScript and the quoted debug script
      // text.
      string datePattern = HttpUtility.JavaScriptStringEncode(GetJavascriptShortDatePattern(culturInfo2.DateTimeFormat));
      string decimaleSeparator = HttpUtility.JavaScriptStringEncode(culturInfo2.NumberFormat.NumberDecimalSeparator);
      string groupSeparator = HttpUtility.JavaScriptStringEncode(culturInfo2.NumberFormat.NumberGroupSeparator);
      // Two-letter code for the page's localisation files, e.g. de-CH gives de.
      string ddl8n = lang.Substring(0, 2).ToLowerInvariant();

      string igDatePattern = HttpUtility.JavaScriptStringEncode(GetIgGridJavascriptShortDatePattern(culturInfo2.DateTimeFormat));
      string igTimePattern = HttpUtility.JavaScriptStringEncode(culturInfo2.DateTimeFormat.ShortTimePattern);
      string igLongDatePattern = HttpUtility.JavaScriptStringEncode(culturInfo2.DateTimeFormat.LongDatePattern);
      string igLongTimePattern = HttpUtility.JavaScriptStringEncode(culturInfo2.DateTimeFormat.LongTimePattern);

      string modelJSON = getModelJSON(fieldSet, selectedLanguage, spracheSystem, readOnly, designMode);


      // The order is positional and must match the parameters of setModelAndLanguage; InvokeScript
      // takes an object array, hence the copy below.
      List<string> itemList = new List<string>() { modelJSON, lang, ddl8n, decimaleSeparator, groupSeparator, datePattern, validationStrings, igDatePattern, igTimePattern, igLongDatePattern, igLongTimePattern, standardTexte };
      object[] itemList2 = new object[itemList.Count];
      for (int i = 0; i < itemList.Count; i++)
      {
        itemList2[i] = itemList[i];
      }

      if ((!string.IsNullOrEmpty(debugFileName)) && (File.Exists(debugFileName)))
      {
        StringBuilder paramList = new StringBuilder();
        foreach (string arItem in itemList)
        {
          if (paramList.Length > 0)
            paramList.Append(",");
          // Values beginning with { are written as raw JSON and all others are wrapped in single
          // quotes, e.g. setModelAndLanguage({...},'de-CH','de',',',...).
          bool notQuote = arItem.StartsWith("{");
          if (!notQuote)
            paramList.Append("'");
          paramList.Append(arItem);
          if (!notQuote)
            paramList.Append("'");
        }
        string call = "setModelAndLanguage(" + paramList.ToString() + ");";
        call = "<script type='text/javascript'>" + call + "</script>";
        // The call is appended as a script block at the end of the copied file, so opening that
        // file runs the page with this data.
        StreamWriter sw = File.AppendText(debugFileName);
        sw.Write(call);
        sw.Close();

        FileInfo file = new FileInfo(debugFileName);

        // Opens Explorer with the debug file selected; the live document is not updated in this
        // case.
        System.Diagnostics.Process.Start(new ProcessStartInfo("explorer.exe")
        {
          Arguments = "/select, \"" + file.FullName + "\"",
          WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal
        });

        return;
      }

      document.InvokeScript("setModelAndLanguage",
        itemList2
        );
    }

    /// <summary>
    /// Lower-cases month letters and halves year letters, e.g. dd.MM.yyyy becomes dd.mm.yy and
    /// M/d/yyyy becomes m/d/yy.
    /// </summary>
    public static string GetJavascriptShortDatePattern(DateTimeFormatInfo dateTimeFormat)
    {
      return dateTimeFormat.ShortDatePattern.Replace("M", "m").Replace("yy", "y");
    }

    /// <summary>
    /// Returns the .NET short date pattern unchanged.
    /// </summary>
    public static string GetIgGridJavascriptShortDatePattern(DateTimeFormatInfo dateTimeFormat)
    {
      return dateTimeFormat.ShortDatePattern;
    }

    #region IDisposable Members

    /// <summary>
    /// Only drops the document reference; the page itself stays with the browser.
    /// </summary>
    public void Dispose()
    {
      this.document = null;
    }

    #endregion
  }
}
