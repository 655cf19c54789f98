/*
 * Image data with a source and an alt text. Built from client info, it has hasValue false and no
 * Alt. Built from a model, it takes Alt from the model's ToolTip and sets hasValue. Src and Alt
 * are written even when null.
 */
using System;
using WebApp.ControlModel;
using System.Runtime.Serialization;
using WebApp.ControlModel.Interfaces;

namespace WebApp.KnockoutControls.KnockoutSerializer
{
    [DataContract(IsReference = false)]
    public class KoJsonSerializableImageData : KoSerializableData
    {
        protected KoJsonSerializableImageData(KoSerializableInfo info, string src)
            : base(info)
        {
            this.Src = src;
            this.hasValue = false;
        }
        public static KoJsonSerializableImageData Create(KoSerializableInfo info, string src)
        {
            return new KoJsonSerializableImageData(info, src);
        }

        public KoJsonSerializableImageData(IWebAppControlModelNode _model, IWebAppControlModelView view, string src)
            : base(_model, view)
        {
            this.Src = src;
            this.Alt = _model.ToolTip;
            this.hasValue = true;
        }

        [DataMember(Name = "src", EmitDefaultValue = true)]
        public Object Src { get; set; }

        [DataMember(Name = "alt", EmitDefaultValue = true)]
        public Object Alt { get; set; }
    }
}
