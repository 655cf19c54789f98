using System;
using System.Runtime.Serialization;
using WebApp.Interfaces;
using WebApp.Interfaces.Toolbar;

namespace WebApp.KnockoutControls
{
    /// <summary>
    /// Serialized by DataContractSerializer under the short member names given below; those names
    /// must match what the toolbar script reads.
    /// </summary>
    [DataContract]
    public class KoToolbarButton : IComparable<KoToolbarButton>
    {
        private string text;

        /// <summary>
        /// The constructor is the only place that rejects an empty key; the public Key setter
        /// accepts any value afterwards.
        /// </summary>
        public KoToolbarButton(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("key must not be empty");
            }
            Key = key;
            // New buttons start visible and enabled, so callers only set these to hide or disable
            // a button.
            Visible = true;
            Enabled = true;
        }

        [DataMember(IsRequired = true, Name = "key")]
        public string Key { get; set; }

        [DataMember(IsRequired = true, Name = "cmdKey")]
        public PageButtonsEnum CommandKey { get; set; }

        [DataMember(EmitDefaultValue = false, IsRequired = false, Name="cmdVal")]
        public string CommandValue { get; set; }

        [DataMember(EmitDefaultValue = false, IsRequired=false, Name="alt")]
        public string AlternativeImage { get; set; }

        [DataMember(EmitDefaultValue = false, IsRequired=false, Name="css")]
        public string AutoClass
        {
            get
            {
                var larger = string.Empty;
                // Only Large and Mini add a suffix; every other size leaves the class list
                // unchanged.
                switch (Size)
                {
                    case MultiToolbarButtonSize.Large:
                        larger = " it";
                        break;
                    case MultiToolbarButtonSize.Mini:
                        larger = " tx";
                        break;
                }
                // Worked example: Key "save", CssClass "primary", Size Large gives "tbbsave
                // primary it"; any other size gives "tbbsave primary". A null CssClass leaves a
                // double space before the suffix.
                return string.Format("tbb{0} {1}{2}", Key, CssClass, larger);
            }
            // The setter ignores the value on purpose, so deserializing a "css" member never
            // overrides the class computed from Key, CssClass and Size.
            set { }
        }

		/// <summary>
		/// This is managed by the Toolbar, don't serialize to soft coupled interpreter
		/// </summary>
        [IgnoreDataMember]
        public string CssClass { get; set; }

        /// <summary>
        /// This is managed by the toolbar. The button can decide
        /// its Visibility itself. The ToolbarCTRL model in use
        /// then must confirm (or not)
        /// </summary>
        [IgnoreDataMember]
        public bool AllowUiSetVisible { get; set; }
        
        ///<summary>
        /// Text that will be shown next to the required image for this button.
        ///<para/>
        /// If no value it is omitted. A space is always added between image and text
        ///<para/>
        /// Only used when <see cref="IMultiToolbarButton.Location"/> is ImageAndText. This is ignored in the C# code
        /// because it is added in Eclipse.js
        /// No text? <see cref="WebApp.Facade.Localisation.Translator.TranslateToolbarKeyToKoData"/> will add one
        /// </summary>
        [DataMember(EmitDefaultValue = true, IsRequired = false, Name="text")]
        public string Text { get { return text; } set { text = value; if (string.IsNullOrWhiteSpace(text)) { text = string.Empty; } text = text.Trim(); } }

        ///<summary>
        /// HelpText will be <see cref="HelpText"/> and added as shown or else
        /// Eclipse will show one that it creates from <see cref="Text"/>
        /// at runtime. But not if translations are added
        /// later at run time in case user changed language in control panel.
        /// In that case Eclipse will always use the toolbar's translations which
        /// could be redundant here if getting <see cref="Text"/> from translation
        /// at this time and could potentially clash.
        ///<para/>If a button does not want to use the toolbar-wide language translation it
        /// can set HelpText directly
        /// without triggering Translation. But then no languags translation will be done
        /// for this button unless done by the user at run time.
        /// </summary>
        [DataMember(EmitDefaultValue = true, IsRequired = false, Name="help")]
        public string HelpText { get; set; }

        [DataMember(EmitDefaultValue = true, IsRequired = true, Name="enabled")]
        public bool Enabled { get; set; }

        [DataMember(EmitDefaultValue = true, IsRequired = true, Name="visible")]
        public bool Visible { get; set; }


        /// <summary>
        /// Sort is always emitted, even as 0, because it is required.
        /// </summary>
        [DataMember(EmitDefaultValue = true, IsRequired = true, Name = "sort")]
        public int Sort { get; set; }


        [DataMember(EmitDefaultValue=true, IsRequired=false, Name="bhv")]
        public MultiToolbarButtonBehaviour Behaviour { get; set; }

        /// <summary>
        /// With EmitDefaultValue false, the default size is left out of the output entirely, so the
        /// script must treat a missing "tbsize" as that default.
        /// </summary>
        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "tbsize")]
        public MultiToolbarButtonSize Size { get; set; }

        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "tbgroup")]
        public MultiToolbarGroup Group { get; set; }
        

        /// <summary>
        /// <para />An additional data-attribute to be added to the button made in KO.
        /// <para /> should only be one or zero in each button.
        /// <para /> only used for Toolbars designed with KO.
        /// </summary>
        [DataMember(EmitDefaultValue=false, IsRequired = false, Name = "dattr")]
        public string DataAttribute { get; set; }

        /// <summary>
        /// Don't get translations for this button
        /// </summary>
        [IgnoreDataMember]
        public bool NotLocalizable { get; set; }

        /// <summary>
        /// This parameter is read by javascript ToolBar 
        /// and determines the language key in WebApp when combined with
        /// a key for the current object
        /// </summary>
        [DataMember(EmitDefaultValue = false, IsRequired = false, Name="lsbattr")]
        public string LocSecBindObjectAndAttribute { get; set; }

        /// <summary>
        /// False is never emitted, so the script sees "contextm" only when it is true.
        /// </summary>
        [DataMember(EmitDefaultValue = false, IsRequired = false, Name="contextm")]
        public bool AsContextMenu { get; set; }

        /// <summary>
        /// These nullable flags are emitted only when set, letting the script tell "not specified"
        /// apart from false.
        /// </summary>
        [DataMember(EmitDefaultValue = false, IsRequired = false, Name="checkPageValid")]
        public bool? CheckPageValid { get; set; }
        [DataMember(EmitDefaultValue = false, IsRequired = false, Name="checkTrackDirty")]
        public bool? CheckTrackDirty { get; set; }

        /// <summary>
        /// for <see cref="IComparable"/>.
        /// Default implementation
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(KoToolbarButton other)
        {
	        // A null other throws NullReferenceException here rather than sorting first.
	        if(Sort == other.Sort)
	        {
		        // Equal Sort values fall back to Key, so buttons with the same order still sort in
		        // a stable, repeatable order. This uses culture-sensitive string comparison.
		        return Key.CompareTo(other.Key);
	        }
	        return Sort.CompareTo(other.Sort);
        }
    }
}
