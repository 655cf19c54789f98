/*
 * Manages pages and their links to system groups. GetDaten loads all pages and the link rows
 * selected by param through addDsTable. GetSystemGruppezuPage fetches one page's links on demand
 * and filters the view to that page. Update saves pages and links in one transaction.
 */
using System;
using System.Linq;
using System.Data;
using Midetec.Core;
using System.Xml.Serialization;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class Page : eCDataLib, IDataLib
    {

        #region Properties
        #region _DsMeta
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return Page._dsMeta; }
            set { Page._dsMeta = value; }
        }
        #endregion
        #endregion

        #region Methods
        #region Constructors
        public Page()
            : base()
        {

        }
        #endregion     
        
        #region GetMetaDaten
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet result = DsMeta;
            try
            {
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
       public void GetDaten(string[] param)
       {
           IDataAccessObject Page_DA = getDataAccessObject("Page");
           IDataAccessObject PageZuSystemGruppe_DA = getDataAccessObject("PageZuSystemGruppe");

           // Pages are loaded without parameters; new page rows default to CountGruppe 0 and Web
           // 1.
           DataTable dt = addDsTable(Page_DA.GetDaten());
           dt.Columns["CountGruppe"].DefaultValue = 0;
           dt.Columns["Web"].DefaultValue = 1;
           RegisterAutoSetPK(dt);

           RegisterAutoSetPK(addDsTable(PageZuSystemGruppe_DA.GetDaten(param)));         
        }

        public void GetSystemGruppezuPage(string fk_Page)
        {
            DataTable dt =DsDaten.Tables["PageZuSystemGruppe"];
            DataRow[] dr = dt.Select("FK_Page = '" + fk_Page + "'");

            // Links are fetched only when none of this page's current rows are loaded and the key
            // differs from the string form of Guid.Empty. The filter is set either way, so the
            // view can show no rows.
            if (dr.Length == 0
                && fk_Page != Guid.Empty.ToString())
            {
                IDataAccessObject PageZuSystemGruppe = getDataAccessObject("PageZuSystemGruppe");
                DataTable newDt = PageZuSystemGruppe.GetDaten(new string[1] { fk_Page });
                DsDaten.Merge(newDt);
            }

            DsDaten.Tables["PageZuSystemGruppe"].DefaultView.RowFilter = "FK_Page = '" + fk_Page + "'";
        }
        #region Update
        public void Update()
        {
            IDataAccessObject Page_DA = getDataAccessObject("Page", true);
            IDataAccessObject pageZuSystemGruppe_DA = getDataAccessObject("PageZuSystemGruppe", true);
            try
            {
                BeginnTran();
                
                // Tables[0] is taken to be the Page table; pages are saved before their links
                // within the same transaction.
                Page_DA.Update(DsDaten.Tables[0]);
                pageZuSystemGruppe_DA.Update(Daten.Tables["PageZuSystemGruppe"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        #endregion
        #endregion
    }
}
