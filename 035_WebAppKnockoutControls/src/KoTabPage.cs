/*
 * One tab of a KoTabControl: a container whose div carries its ClientID, which the control's
 * header links target, and whose children render only when IsLoaded is set. KoTabControl.OnInit
 * sets the public flags for lazy loading. Visible also depends on IsLoaded, while ControlVisible
 * reports only the page's own setting.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace WebApp.KnockoutControls
{
    [ToolboxItem(true), ToolboxData("<{0}:KoTabPage runat=server></{0}:KoTabPage>"), ParseChildren(false), PersistChildren(true)]
    public class KoTabPage : KoBaseContainer<ControlModel.ModelContainer, ControlModel.Validation.KoContainerValidator>, INCSSRendering, ControlModel.Interfaces.IWebAppControlModelView
    {
        public KoTabPage()
            : base(ControlModel.Interfaces.ControlViewType.KoTabPage)
        { }

        /// <summary>
        /// Hack!! 
        /// </summary>
        public bool IsLazyLoading = false;
        /// <summary>
        /// Hack!! 
        /// </summary>
        public bool RefreshNextTime = false;
        /// <summary>
        /// Hack!! 
        /// </summary>
        public bool IsLoaded = true;

        /// <summary>
        /// Stored on the model, so KoTabControl's headers show it through their binding or through
        /// renderOneDivHeader.
        /// </summary>
        public String Text
        {
            get
            {
                return ModelData.Text;
            }
            set
            {
                ModelData.Text = value;
            }
        }

        /// <summary>
        /// Checks if Enabled property is changed to propagate this to all child controls
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                if (base.Enabled != value)
                    setEnabled(this, value);
                base.Enabled = value;
            }
        }

        /// <summary>
        /// False for a page not loaded yet, which KoTabControl uses when counting visible pages and
        /// choosing which bodies to render.
        /// </summary>
        public override bool Visible
        {
            get
            {
                return base.Visible && IsLoaded;
            }
            set
            {
                base.Visible = value;
            }
        }

        public override bool ControlVisible
        {
            get
            {
                // Hack: IsLoaded weglassen!
                return base.Visible;
            }
        }

        public void RenderTab(HtmlTextWriter writer)
        {
            doRender(writer);
        }

        protected override void doRender(HtmlTextWriter writer)
        {
            writer.WriteBeginTag("div");
            writer.WriteAttribute("id", ClientID);
            if (!string.IsNullOrEmpty(CssClass))
                writer.WriteAttribute("class", CssClass);

            StringBuilder bindings = new StringBuilder();
            string composite = ModelData.CompositeKey;
            writer.WriteAttribute("data-bind", bindings.ToString());
            // data-loaded="done" marks a div whose content was rendered on the server; an unloaded
            // page gets an empty div without it.
            if (IsLoaded)
                writer.WriteAttribute("data-loaded", "done");
            
            WriteCommonHtmlAttributes(writer);
            writer.Write(">");
            if (IsLoaded)
                this.RenderChildren(writer);
            writer.WriteEndTag("div");
        }

        /// <summary>
        /// Propagates Enabled property through the all child controls.
        /// </summary>
        /// <remarks>
        /// Implementation of recursive logic. 
        /// </remarks>
        private void setEnabled(Control c, bool enabled)
        {
            // Unlike KoTabControl's version, this reaches each WebControl at every depth through
            // plain recursion.
            foreach (Control ic in c.Controls)
            {
                if ((ic as WebControl) != null)
                {
                    (ic as WebControl).Enabled = enabled;
                }
                if (ic.Controls.Count > 0)
                {
                    setEnabled(ic, enabled);
                }
            }
        }

        public override ControlModel.Interfaces.IWebAppSerializableData CreateSerializableData(ControlModel.Interfaces.IWebAppSerializableDataEventArgs eventArgs)
        {
            return new KnockoutSerializer.KoJsonSerializableContainer(_model, this);
        }
    }
}
