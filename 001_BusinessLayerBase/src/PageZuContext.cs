using System.Data;
using IBusinessLayerBase;
using IDataAccessLayerBase;

namespace BusinessLayerBase
{
    /// <summary>
    /// tblPageZuContext
    /// </summary>
    public class PageZuContext : BusinessBaseObject
    {
        /// <summary>
        /// Erstellen PageZuContext
        /// </summary>
        public PageZuContext(string objectName)
            : base(objectName)
        {
        }

        /// <summary>
        /// Erstellen PageZuContext aus einem bestehenden Datensatz
        /// </summary>
        public PageZuContext(DataSet daten, string objectName)
            : base(daten, objectName)
        {
        }

        /// <summary>
        /// füllt tblPageZuContext in der angegebenen Context
        /// in BL.BaseLayout wird anhang der angegebenen context nach tblPage zugeordnet
        /// </summary>
        public DataTable FillContext(string sprache = null)
        {
            IDataAccessObject page = getDataAccessObject("DataAccessLayerBase.PageZuContext, DataAccessLayerNutri");
            // Reset clears all earlier tables, so the lookup "PageZuContext" below only sees this
            // call's result.
            Daten.Reset();
            DataTable table = null;

            try
            {
                string projectContext = IBusinessLayerBase.WebApplicationSettings.WebProject;
                string sessionId = null;

                if (Ticket != null)
                    sessionId = Ticket.TicketID;

                if (!string.IsNullOrEmpty(projectContext))
                {
                    // An empty language is sent as null, so the language filter is left to the
                    // data access object.
                    string[] param = !string.IsNullOrEmpty(sprache) ? new string[] { projectContext, sprache, sessionId } : new string[] {projectContext, null, sessionId}; 

                    table = page.GetDaten(param);
                    Daten.Tables.Add(table);
                }
            }
            catch
            {
                // wenn nicht gelingt dann holen ganze table
            }

            // This relies on the filtered query returning a table named "PageZuContext"; otherwise
            // the unfiltered query also runs.
            if (!Daten.Tables.Contains("PageZuContext"))
            {
                table = page.GetDaten();
                Daten.Tables.Add(table);
            }

            if (Ticket != null)
                Ticket["PageZuContextDataTable"] = Daten.Tables["PageZuContext"];

            return table;
        }
    }
}
