/*
 * Serializes the node and link lists that the renderer fills into compact JSON strings, using one
 * shared Json.NET helper. GraphLinksModel holds nodes and links, and TreeModel holds tree nodes
 * only. Callers add items through the getter-only properties and then ask for each list's JSON.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.IO;

namespace WebApp.KnockoutControls.Graph
{
    #region GraphModel

    public abstract class GraphModel
    {
        /// <summary>
        /// Null members are written out, the output is a single line without indentation, and
        /// EscapeHtml writes HTML-sensitive characters such as &lt; &gt; &amp; as unicode escapes.
        /// Only the object passed in is serialized, so getNodeJson yields a bare array like
        /// [{...},{...}], and the nodeList and linkList names play no part.
        /// </summary>
        internal string serializeToJson(object objList)
        {
            JsonSerializer jsonSerializer = new JsonSerializer()
            {
                NullValueHandling = NullValueHandling.Include,
                MissingMemberHandling = MissingMemberHandling.Ignore,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                DefaultValueHandling = DefaultValueHandling.Populate,
                StringEscapeHandling = StringEscapeHandling.EscapeHtml
            };

            StringWriter sw = new StringWriter();

            using (JsonWriter writer = new JsonTextWriter(sw) { Formatting = Formatting.None })
            {
                jsonSerializer.Serialize(writer, objList);
            }

            return sw.ToString();
        }

    }

    #endregion

    #region GraphLinksModel

    public class GraphLinksModel : GraphModel
    {
        /// <summary>
        /// The lists are created once and never replaced, so items added through the getters are
        /// exactly what the JSON methods serialize.
        /// </summary>
        private readonly List<GoJsNode> _nodes = new List<GoJsNode>();
        private readonly List<GoJsLink> _links = new List<GoJsLink>();

        [DataMember(Name = "nodeList")]
        public List<GoJsNode> Nodes
        {
            get
            {
                return _nodes;
            }
        }

        [DataMember(Name = "linkList")]
        public List<GoJsLink> Links
        {
            get
            {
                return _links;
            }
        }

        public string getNodeJson()
        {
            return serializeToJson(Nodes);
        }

        public string getLinkJson()
        {
            return serializeToJson(Links);
        }
    }

    #endregion

    #region TreeModel
    public class TreeModel : GraphModel
    {
        private readonly List<GoJsTreeNode> _nodes = new List<GoJsTreeNode>();

        [DataMember(Name = "nodeList")]
        public List<GoJsTreeNode> Nodes
        {
            get
            {
                return _nodes;
            }
        }


        public string getNodeJson()
        {
            return serializeToJson(Nodes);
        }

    }

    #endregion
}
