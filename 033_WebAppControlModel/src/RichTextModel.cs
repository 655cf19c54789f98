/*
 * A text control for HTML. On postback, whitelisted tags typed with a space after "<" are turned
 * back into real tags. The text is then passed through SanitizeHtml and stored through
 * doValuePostback. Binding reads the attribute column at the current position and sanitizes it the
 * same way, so both incoming and displayed values pass through SanitizeHtml.
 */
using System;
using System.Data;
using IBusinessLayerBase;
using System.Linq;
using Newtonsoft.Json;

namespace WebApp.ControlModel
{
    /// <summary>
    /// Kontrollklasse zum Anzeigen von Text
    /// </summary>
    [Serializable]
    public class RichTextModel : ControlModelBase
    {
        protected override void doProcessPostback(DataSet daten)
        {
            // When there is no posted data, the value and the data set are left unchanged.
            if (WebControl.PostData == null)
            {
                return;
            }
            string text = Midetec.Core.ConvertEx.ToString(WebControl.PostData.getValue());
            if (!string.IsNullOrEmpty(text))
            {
                string[] tagWhiteList = ControlModel.HtmlUtility.GetTagWhitelist();
                for (int i = 0; i < text.Length; i++)
                {
                    // For example, with "< b>x", idx1 is 0 and the next ">" is at 3. The next
                    // space lies after it, so idxmin stays 3 and test is "b". If "b" is on the
                    // whitelist, the space at index 1 is removed, giving "<b>x".
                    int idx1 = text.IndexOf("< ", i);
                    int idx2 = text.IndexOf(">", idx1 + 2);
                    int idx3 = text.IndexOf(" ", idx1 + 2);
                    int idxmin = idx2;
                    if (idx3 > -1 && idx3 < idx2)
                    {
                        idxmin = idx3;
                    }
                    if (idx1 > -1 && idxmin > -1 && idx1 + 2 < idxmin)
                    {
                        string test = text.Substring(idx1 + 2, idxmin - idx1 - 2);
                        // A closing tag such as "< /b" is checked by its name without the slash.
                        if (test.StartsWith("/"))
                        {
                            test = test.Remove(0, 1);
                        }
                        if (tagWhiteList.Contains(test.ToLowerInvariant()))
                        {
                            // Removing the space makes the text one character shorter. The loop
                            // keeps searching forward from position i in the changed text.
                            text = text.Remove(idx1 + 1, 1);
                        }
                    }
                }
            }
            Value = ControlModel.HtmlUtility.SanitizeHtml(text);
            doValuePostback(daten);
        }

        protected override void doDataBind(DataSet daten, DataSet dsMetaDaten)
        {
            if (daten == null || string.IsNullOrEmpty(DataObjekt) || string.IsNullOrEmpty(DataAttribute))
                return;
            if (!daten.Tables.Contains(DataObjekt) || daten.Tables[DataObjekt].DefaultView.Count == 0)
                return;
            DataTable dt = daten.Tables[DataObjekt];
            if (!dt.Columns.Contains(DataAttribute))
                return;

            // The table is recorded as the data source before the value is read from the row at
            // getPosition.
            DataSource = dt;
            int pos = getPosition(dt);

            string val = Midetec.Core.ConvertEx.ToString(dt.DefaultView[pos][DataAttribute]);
            if (val != null)
            {
                val = ControlModel.HtmlUtility.SanitizeHtml(Midetec.Core.ConvertEx.ToString(val));
            }
            Value = val;
        }
    }
}
