/*
 * Loads and saves the rows that tie menus, submenus and modules together, caching them in the
 * DsDaten table MenueZuSubMenueZuModule. GetDaten(Guid, DataRow) reads the three menu keys from a
 * row, or uses -1 when no row is given. It then calls the int overload, which reloads only when
 * the table is missing or holds no rows for that module and menu entry. Each call finally narrows
 * the table's default view to that module and entry. Update writes the same table back inside a
 * transaction.
 */
using IDataAccessLayerBase;
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.OptionsFormulare
{
    using System.Linq;

    public class MenueZuSubMenueZuModule : eCDataLib, IDataLib
    {
        public const string _MenueZuSubMenueZuModule = "MenueZuSubMenueZuModule";

        /// <summary>
        /// Static, so all instances share the combo metadata loaded by GetMetaDaten.
        /// </summary>
        private static DataSet _dsMeta;

        public MenueZuSubMenueZuModule()
        {
        }

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
            ds.Tables.Add(getDataAccessObject("MenueZuSubMenueCmb").GetDaten(
                new string[0],
                "hilMenueZuSubMenueCmb"
            ));
        }

        /// <summary>
        /// Valid only after GetMetaDaten has filled the metadata set.
        /// </summary>
        public DataTable HilMenueZuSubMenueCmb
        {
            get { return DsMetaDaten.Tables["hilMenueZuSubMenueCmb"]; }
        }

        public DataTable DtMenueZuSubMenueZuModule
        {
            get { return DsDaten.Tables[_MenueZuSubMenueZuModule]; }
        }

        #region IDataLib Members

        void IDataLib.GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Each of the three values is unboxed straight to int. A DBNull or non-int value in any of
        /// those columns throws here.
        /// </summary>
        public void GetDaten(Guid pk_Modul, DataRow dr)
        {
            int menueEintrag = -1;
            int menueDetails = -1;
            int subMenueEintrag = -1;
            if (dr!=null)
            {
                menueEintrag = (int)dr["PK_MenueEintrag"];
                menueDetails = (int)dr["MenueDetails"];
                subMenueEintrag = (int)dr["SubMenueEintrag"];
            }
            GetDaten(pk_Modul, menueEintrag, menueDetails, subMenueEintrag);
        }

        public void GetDaten(
            Guid fk_Module,
            int fk_MenueEintrag,
            int fk_MenueDetails,
            int fk_MenueVorgDetails)
        {
            // For example, module G and entry 5 give "FK_Module = 'G' and FK_MenueEintrag = 5".
            // The menu details and submenu keys are not part of the filter.
            string filter = string.Format(
                "FK_Module = '{0}' and FK_MenueEintrag = {1}",
                fk_Module,
                fk_MenueEintrag);

            DataTable dt = DtMenueZuSubMenueZuModule;
            // Serves as the cache check: rows already loaded for this module and entry are reused
            // rather than queried again.
            bool load = dt == null
                || dt.Select(filter).Length == 0;

                        
            if (load)
            {
                dt = addDsTable(
                    _MenueZuSubMenueZuModule,
                    _MenueZuSubMenueZuModule,
                    true,
                    true,
                    fk_Module.ToString(),
                    fk_MenueEintrag.ToString(),
                    fk_MenueDetails.ToString(),
                    fk_MenueVorgDetails.ToString()
                );
            }

            // Set even when nothing was reloaded, so bound views always show the pair that was
            // requested last.
            dt.DefaultView.RowFilter = filter;
        }

        public void Update()
        {

            IDataAccessObject daMenueZuSubmenueZuModule = getDataAccessObject(
                _MenueZuSubMenueZuModule, true);

            try
            {
                BeginnTran();

                daMenueZuSubmenueZuModule.Update(DsDaten.Tables[_MenueZuSubMenueZuModule]);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                // A bare throw rethrows the original exception with its stack trace intact, after
                // the rollback has run.
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Returns the table directly and does not add it to DsDaten.
        /// </summary>
        public DataTable GetMenueZuSubMenue(string menueName)
        {
            return getDataAccessObject("InfoPortalSubMenueZuModule").GetDaten(
                menueName
            );
        }
        
        
    }
}
