/*
 * Builds the AJAX reply that refreshes a container panel on the client. FillAjaxResponse renders
 * the container's children to an HTML string and gathers startup scripts from the page's script
 * manager and from PageScriptStorage. It then adds two actions for the container's ClientID: one
 * carries the HTML and scripts, the other has sort index 9999 and no content. A tab page flagged
 * RefreshNextTime also sets the reply hint, and the model data is added only when the caller asks
 * for it.
 */
using System;
using System.Web.UI;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel.Validation;
using WebApp.KnockoutControls.KnockoutSerializer;
using WebApp.KnockoutControls.Protokoll;
using System.Collections.Generic;
using WebApp.WebPageFramework;
using System.Reflection;
using System.Text;
using WebApp.Interfaces;
using System.IO;
using System.Collections;

namespace WebApp.KnockoutControls
{
    public abstract class KoBaseContainer<T, TV> : KoBaseControl<ModelContainer, KoContainerValidator>
        where T : IWebAppControlModelNode, new()
        where TV : KoValidatorBase, new()
    {
        public KoBaseContainer(ControlViewType cvT)
            : base(cvT)
        {
        }


        public void FillAjaxResponse(AjaxResponse res, bool addUpdateModel = false, bool doFinish = false)
        {
            StringBuilder sb = new StringBuilder();

            using (HtmlTextWriter htw = new HtmlTextWriter(new StringWriter(sb)))
            {
                this.RenderChildren(htw);
                htw.Flush();
            }

            KoTabPage tabPageControl = this as KoTabPage;
            if (tabPageControl != null && tabPageControl.RefreshNextTime)
			    res.Hint = "DoRefreshNT";

            List<string> clientStartupScripts = new List<string>();
            // Reads the script manager's non-public instance member _clientStartupScripts by
            // reflection. If that member is absent, is not a field or does not hold an ArrayList,
            // no scripts are taken from it.
            MemberInfo[] members = this.Page.ClientScript.GetType().GetMember("_clientStartupScripts", BindingFlags.NonPublic | BindingFlags.Instance);
            if (members.Length > 0)
            {
                FieldInfo fi = members[0] as FieldInfo;
                if (fi != null)
                {
                    ArrayList p = fi.GetValue(this.Page.ClientScript) as ArrayList;
                    if (p != null)
                    {

                        foreach (var a in p)
                        {
                            // Each entry's Item2 property holds the script text, and null or empty
                            // values are skipped.
                            var x = a.GetType().GetProperty("Item2").GetValue(a, null);
                            if (x != null && !string.IsNullOrEmpty(x.ToString()))
                            {
                                string startupScript = x.ToString();
                                // Wrapper tags are removed so only the script body is sent, e.g.
                                // <script>init();</script> becomes init();. Only these exact tag
                                // spellings are replaced.
                                if (startupScript.ToLower().Contains("<script"))
                                    startupScript = startupScript.Replace("<script type=\"text/javascript\">", "").Replace("</script>", "").Replace("<script>", "");
                                clientStartupScripts.Add(startupScript);
                            }
                        }
                    }
                }
            }

            // Scripts stored under these two keys are appended after the reflected ones, resource
            // data scripts first.
            List<string> a2 = PageScriptStorage.getResteredScripts("___SessionRessourceDataScript___");
            if (a2 != null)
            {
                foreach (var a in a2)
                    clientStartupScripts.Add(a);
            }

            a2 = PageScriptStorage.getResteredScripts("___SessionClientStartupScript___");
            if (a2 != null)
            {
                foreach (var a in a2)
                    clientStartupScripts.Add(a);
            }

            res.AddAction(new AjaxUpdateHTMLAction("updatePanelHtml", this.ClientID, sb.ToString(), clientStartupScripts));
            res.AddAction(new AjaxUpdateHTMLAction("updatePanelHtmlBinding", this.ClientID, null, null) { SortIndex = 9999 });

            if (addUpdateModel)
                res.UpdateModel(this.ModelData, doFinish);
        }
    }
}
