/*
 * Numeric identifiers for the two GoJS model kinds a graph can use.
 */
namespace WebApp.KnockoutControls.Graph
{
    public enum GoJsGraphType
    {
        GraphLinksModel = 1,
        TreeModel       = 2
    }
}
