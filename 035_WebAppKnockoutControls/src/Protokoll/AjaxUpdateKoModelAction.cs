/*
 * Carries a Knockout model update: serializable data plus the id of its container. Index 20 orders
 * it before grid updates (21, 22); AjaxResponse.UpdateModel fills it with dirty values only.
 */
using System.Runtime.Serialization;
using WebApp.ControlModel.Interfaces;

namespace WebApp.KnockoutControls.Protokoll
{
    [DataContract(IsReference = false)]
    public class AjaxUpdateKoModelAction : AjaxResponseAction
    {
        public AjaxUpdateKoModelAction(string containerId, IWebAppSerializableData koData)
            : base("updateModel")
        {
            ContainerID = containerId;
            KoData = koData;
            SortIndex = 20;
        }

        [DataMember(Name = "containerID", IsRequired = true)]
        public string ContainerID { get; set; }

        [DataMember(Name = "koData", IsRequired = true)]
        public IWebAppSerializableData KoData { get; set; }
    }
}
