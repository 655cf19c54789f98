using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.KnockoutControls.KnockoutSerializer;
using WebApp.Interfaces.Toolbar;
using System.ComponentModel;
using System.Web.UI;

namespace WebApp.KnockoutControls
{
    /// <summary>
    ///   KoMainTitle Control for display Main Title.
    ///   Does not need a server side process respectively eventhandler.
    /// </summary>
    [DefaultProperty("Title"), ToolboxData("<{0}:KoMainTitle runat=server></{0}:KoMainTitle>")]
    public class KoMainTitle : KoBaseControl<NoValue, ControlModel.Validation.KoValidator>, ISubHeader
    {
        public KoMainTitle()
            : base(ControlViewType.KoMainTitle)
        {
        }

        public bool PopUpLayout { get; set; }
        public string TitleImg { get; set; }
        public string Title { get; set; }

        /// <summary>
        ///   Is called by PreRender, by this an output is writen to an HtmlTextWriter.
        /// </summary>
        /// <param name="writer">HtmlTextWriter which the Control writes his output to.</param>
        protected override void doRender(HtmlTextWriter writer)
        {
        }
        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
        {
            // The model data is passed to the client as JSON, and the Knockout bindings draw the
            // title from it.
            return new KoJsonSerializableValueData(_model, this);
        }
    }
}
