/*
 * Serializable container node for panels, tabs and container controls, built either from client
 * info through CreateContainer or from a model node and view; both constructors set isContainer.
 * SetPageKey stamps one page key on this container and then recurses into each child that is
 * itself a container.
 */
using System;
using WebApp.ControlModel;
using System.Runtime.Serialization;
using WebApp.ControlModel.Interfaces;

namespace WebApp.KnockoutControls.KnockoutSerializer
{
    [DataContract(IsReference = false)]
    public class KoJsonSerializableContainer : KoSerializableData
    {
        protected KoJsonSerializableContainer(KoSerializableInfo info)
            : base(info)
        {
            this.isContainer = true;
        }

        public static KoJsonSerializableContainer CreateContainer(KoSerializableInfo info)
        {
            return new KoJsonSerializableContainer(info);
        }


        public KoJsonSerializableContainer(IWebAppControlModelNode model, IWebAppControlModelView view)
            : base(model, view)
        {
            this.isContainer = true;
        }

        /// <summary>
        /// Written as "pc" and left out of the JSON while null.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "pc")]
        public String PageKey { get; set; }

        public void SetPageKey(string pageKey)
        {

            this.PageKey = pageKey;
            foreach (var child in this.Children.Values)
            {
                // Children that are not containers are skipped, so containers nested below them do
                // not get the key.
                var childContainer = child as KoJsonSerializableContainer;
                if (childContainer != null)
                {
                    childContainer.SetPageKey(pageKey);
                }
            }
        }
    }
}
