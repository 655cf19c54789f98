using System.Data;

namespace WebApp.WebPageFramework
{
    /// <summary>
    /// werte Navigations-Datenbank aus
    /// </summary>
    public class PathResolver
    {
        private NavPath navPath;

        /// <summary>
        /// instanziere PathResolver
        /// </summary>
        public PathResolver()
        {
        }

        /// <summary>
        /// Rufe Resolve mit ohne previous -> um im Navigationstree auf die oberste Ebene zu gelangen
        /// </summary>
        /// <param name="row">NavigationTabelleZeile</param>
        /// <returns>Klasse NavPath</returns>
        public NavPath Resolve(DataRow row)
        {
            Resolve(null, row);
            return navPath;
        }

        private void Resolve(PathLocation previous, DataRow row)
        {
            PathLocation _path = null;
            if (previous == null)
            {
                // oberste Ebene im Navigationstree
                // Klasse NavPath mit Parameter TableRow of Navigation
                _path = navPath = new NavPath(row);
            }
            else
            {
                // weiterleiten des Parameter an Klasse PathLocation
                _path = new PathLocation(previous, row);
            }
            // Children are the rows whose parent is this row's key, sorted by Index_Eintrag. The
            // value is inlined as a filter literal, so a key containing a quote would break the
            // expression.
            DataRow[] childs = row.Table.Select("FK_PageZuContextParent = '" + row["PK_PageZuContext"].ToString() + "'", "Index_Eintrag");
            if (childs != null)
            {
                // Recursion depth follows the tree depth; a cycle in the parent links would
                // recurse without end.
                for (int i = 0; i < childs.Length; i++)
                {
                    Resolve(_path, childs[i]);
                }
            }
        }
    }
}
