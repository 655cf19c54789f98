/*
 * Turns rows of ADO.NET DataTables into the JSON strings that a GoJS diagram model reads. The
 * constructor picks a renderer by graph type. The renderer copies each row into node or link
 * objects, and the matching model serializes those objects into NodeJson and LinkJson. All work
 * happens in the constructor, so both properties are set as soon as the object exists. A tree
 * rendering fills only NodeJson and leaves LinkJson null.
 */
using System;
using System.Linq;
using System.Data;

namespace WebApp.KnockoutControls.Graph
{
    public class GoJsRendering
    {
        public string NodeJson { get; private set; }
        public string LinkJson { get; private set; }

        /// <summary>
        /// Only the GraphLinksModel case reads dtLinks. For any graph type other than the two cases
        /// handled here, both JSON properties stay null.
        /// </summary>
        public GoJsRendering(GoJsGraphType graphType, DataTable dtNodes, DataTable dtLinks = null)
        {
            switch(graphType)
            {
                case GoJsGraphType.GraphLinksModel:
                    RenderGraphLinksModel(dtNodes, dtLinks);
                    break;

                case GoJsGraphType.TreeModel:
                    RenderTreeModel(dtNodes);
                    break;
            }
        }

        
        /// <summary>
        /// Both tables are checked for their required columns before any row is read, so a bad
        /// table throws before either JSON property is set. Optional columns are copied only when
        /// present. Every cell goes through ToString, so a DBNull cell becomes an empty string.
        /// </summary>
        private void RenderGraphLinksModel(DataTable dtNodes, DataTable dtLinks)
        {
            GraphLinksModel glm = new GraphLinksModel();

            if (!dtNodes.Columns.Contains("key") || !dtNodes.Columns.Contains("text"))
            {
                throw new System.Exception("Column key or text not available in DataTable for Entities");

            }

            // With no link table the link check is skipped, and LinkJson ends up as an empty JSON
            // array, "[]".
            if( dtLinks != null)
            if (!dtLinks.Columns.Contains("from") || !dtLinks.Columns.Contains("to"))
            {
                throw new System.Exception("Column from or to not available in DataTable for Links");
            }

            
            foreach (DataRow dr in dtNodes.Rows)
            {
                GoJsNode tnode = new GoJsNode();
                tnode.Key = dr["key"].ToString();
                tnode.Text = dr["text"].ToString();

                if(dtNodes.Columns.Contains("color"))
                    tnode.Color = dr["color"].ToString();

                if(dtNodes.Columns.Contains("image"))
                    tnode.Image = dr["image"].ToString();

                if(dtNodes.Columns.Contains("image2"))
                    tnode.Image2 = dr["image2"].ToString();

                if (dtNodes.Columns.Contains("statusImg2"))
                    tnode.StatusImg2 = dr["statusImg2"].ToString();

                glm.Nodes.Add(tnode);
            }
            NodeJson = glm.getNodeJson();

            if (dtLinks != null)
            {
                foreach (DataRow dr in dtLinks.Rows)
                {
                    GoJsLink link = new GoJsLink();
                    link.From = dr["from"].ToString();
                    link.To = dr["to"].ToString();

                    if (dtLinks.Columns.Contains("linktext1"))
                        link.LinkText1 = dr["linktext1"].ToString();

                    if (dtLinks.Columns.Contains("linktext2"))
                        link.LinkText2 = dr["linktext2"].ToString();

                    glm.Links.Add(link);
                }
            }
            NodeJson = glm.getNodeJson();
            LinkJson = glm.getLinkJson();
        }

        private void RenderTreeModel(DataTable dtNodes)
        {

            TreeModel tm = new TreeModel();

            if (!dtNodes.Columns.Contains("key") || !dtNodes.Columns.Contains("text"))
            {
                throw new System.Exception("Column key or text not available in DataTable for Entities");

            }

            foreach (DataRow dr in dtNodes.Rows)
            {
                GoJsTreeNode tnode = new GoJsTreeNode();
                // Reading the parent cell throws ArgumentException if the table has no parent
                // column. An empty or DBNull parent makes this row a root, which gets no Direction
                // and no Parent.
                if(String.IsNullOrEmpty(dr["parent"].ToString()))
                {
                    tnode.Key = dr["key"].ToString();
                    tnode.Text = dr["text"].ToString();

                    if (dtNodes.Columns.Contains("image"))
                        tnode.Image = dr["image"].ToString();

                    if (dtNodes.Columns.Contains("image2"))
                        tnode.Image2 = dr["image2"].ToString();

                    if (dtNodes.Columns.Contains("statusImg2"))
                        tnode.StatusImg2 = dr["statusImg2"].ToString();
                }
                else
                {
                    tnode.Key = dr["key"].ToString();
                    // bool.Parse accepts only true or false text in any casing. "True" gives
                    // "left", "false" gives "right", and a blank or other cell throws
                    // FormatException.
                    tnode.Direction = bool.Parse(dr["isPredecessor"].ToString()) ? "left" : "right";
                    tnode.Text = dr["text"].ToString();
                    
                    if (dtNodes.Columns.Contains("parent"))
                        tnode.Parent = dr["parent"].ToString();

                    if (dtNodes.Columns.Contains("image"))
                        tnode.Image = dr["image"].ToString();

                    if (dtNodes.Columns.Contains("image2"))
                        tnode.Image2 = dr["image2"].ToString();

                    if (dtNodes.Columns.Contains("statusImg2"))
                        tnode.StatusImg2 = dr["statusImg2"].ToString();
                }
                tm.Nodes.Add(tnode);
            }
            NodeJson = tm.getNodeJson();
        }
    }
}
