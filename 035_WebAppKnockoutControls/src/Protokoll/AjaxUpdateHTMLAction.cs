/*
 * Delivers HTML for a target element plus scripts. The caller supplies the action name, so one
 * type can serve several client handlers; index 10 runs it before model and grid updates in the
 * same response.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WebApp.KnockoutControls.Protokoll
{
    [DataContract(IsReference = false)]
    public class AjaxUpdateHTMLAction : AjaxResponseAction
    {
        public AjaxUpdateHTMLAction(string name, string targetId, string htmlData, List<string> scripts) : base(name)
        {
            TargetId = targetId;
            HtmlData = htmlData;
            SortIndex = 10;
            this.Scripts = scripts;
        }

        [DataMember(Name = "targetId", IsRequired = true)]
        public string TargetId { get; set; }

        [DataMember(Name = "htmlData", IsRequired = true)]
        public string HtmlData { get; set; }

        [DataMember(Name="scripts")]
        public List<string> Scripts { get; set; }
    }
}
