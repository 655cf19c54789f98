/*
 * Plain data shapes for GoJS diagram nodes, tree nodes and links, with JsonProperty names matching
 * the keys the diagram model reads.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace WebApp.KnockoutControls.Graph
{
    public class GoJsNode
    {
        [JsonProperty(PropertyName = "key")]
        public String Key { get; set; }

        [JsonProperty(PropertyName = "text")]
        public String Text { get; set; }

        /// <summary>
        /// DefaultValue only tells Json.NET the default and does not initialize the property, so
        /// Color is null until set.
        /// </summary>
        [DefaultValue("transparent")]
        [JsonProperty(PropertyName = "color")]
        public String Color { get; set; }

        [DefaultValue(null)]
        [JsonProperty(PropertyName = "image")]
        public String Image { get; set; }

        [DefaultValue(null)]
        [JsonProperty(PropertyName = "image2")]
        public String Image2 { get; set; }


        [DefaultValue(null)]
        [JsonProperty(PropertyName = "statusImg2")]
        public String StatusImg2 { get; set; }
    }

    public class GoJsTreeNode : GoJsNode
    {
        /// <summary>
        /// Parent holds the key of another node, which is how the tree is built.
        /// </summary>
        [JsonProperty(PropertyName = "parent")]
        public String Parent { get; set; }

        [JsonProperty(PropertyName = "dir")]
        public String Direction { get; set; }
    }

    public class GoJsLink
    {
        /// <summary>
        /// From and To hold node keys.
        /// </summary>
        [JsonProperty(PropertyName = "from")]
        public String From { get; set; }

        [JsonProperty(PropertyName = "to")]
        public String To { get; set; }

        [DefaultValue(null)]
        [JsonProperty(PropertyName = "linktext1")]
        public String LinkText1 { get; set; }

        [DefaultValue(null)]
        [JsonProperty(PropertyName = "linktext2")]
        public String LinkText2 { get; set; }
    } 
}
