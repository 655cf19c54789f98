using System;
using System.Collections.Generic;

namespace WebApp.Interfaces
{
    /// <summary>
    /// Options describing one grid data-bind request: paging, filtering, sorting and selection. The
    /// nullable members are left null when the caller does not set them.
    /// </summary>
    public interface IPageDataBindOptions
    {
        /// <summary>
        /// Initial Databind ?
        /// </summary>
        bool Init { get; }

        /// <summary>
        /// Für Gateway paging
        /// </summary>
        bool RemotePaging { get; set; }

        /// <summary>
        /// This identifies the grid that these options apply to.
        /// </summary>
        string GridId { get; set; }
  
        /// <summary>
        /// Page
        /// </summary>
        int? Page { get; set; }

        /// <summary>
        /// Anzahl Zeilen für Paging
        /// </summary>
        int? PageSize { get; set; }

        /// <summary>
        /// Mark for deletion or setting of all pks (As Selected)
        /// </summary>
        bool? GettingAllPks { get; set; }

        /// <summary>
        /// This is a nullable flag paired with GettingAllPks. Null means it was not specified.
        /// </summary>
        bool? DeselectOnlyAllPks { get; set; }

        /// <summary>
        /// OData Filter
        /// </summary>
        string oDataFilter { get; set; }
        
        /// <summary>
        /// Data Filter passt zu data.view
        /// filter += "Anrede = '" + oDataFilter.contains["Anrede"] + "'" ;
        /// </summary>
        string DataViewFilter { get; set; }

        /// <summary>
        /// This is a sort expression for a DataView, paired with DataViewFilter.
        /// </summary>
        string DataViewSort { get; set; }

        /// <summary>
        /// List of Primarykeys as String
        /// </summary>
        List<string> SelectedPKs { get; set; }
    }
}
