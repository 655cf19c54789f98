using System;
using System.Data;

using DataAccessLayerBase;
using ValnoVio.eCInterfaces;
using Midetec.eCDal;
using System.Windows.Forms;

namespace Midetec.eCLib
{
  
    /// <summary>
    /// Datenklasse für die Verwaltung der Menüs und Menüeinträge
    /// </summary>
    public class AdminMenue : eCDataLib, IDataLib
    {
        /// <summary>
        /// The static field backs _DsMeta, so every AdminMenue instance shares one metadata set.
        /// </summary>
        static DataSet _dsMeta;

        /// <summary>
        /// Meta, statische Metadaten des Objekts
        /// </summary>
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public AdminMenue()
        {
        }

        /// <summary>
        /// Get all Meta Data
        /// </summary>
        public override void GetMetaDaten()
        {
            // Menu forms need no lookup tables, so the metadata set is left empty.
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;
        }

        /// <summary>
        /// Get Daten
        /// </summary>
        public void GetDaten(DataSet daten)
        {
            DataSet ds = new DataSet();
            // System admins get a different menu set from the data layer than other users.
            ds = eCDal.AdminMenue.getMenue(eCLib.User.IsSystemAdmin);
            IDataAccessLayerBase.IDataAccessObject dao;
            dao = getDataAccessObject("Page");
            // Adds all pages with no filter, so menu entries can be linked to any page.
            ds.Tables.Add(dao.GetDaten(new string[0]));
            // The caller's DataSet is cleared and refilled, so rows and changes held in it before
            // the call are lost.
            daten.Clear();
            daten.Merge(ds);
            // Metadata is merged last, after the menu and page tables.
            daten.Merge(DsMetaDaten);
        }
        /// <summary>
        /// Liefert die Datentebelle mit MeneuEintragBEz
        /// </summary>
        /// <param name="selectednode"></param>
        /// <returns></returns>
        public DataTable GetDatenBez(TreeNode selectednode)
        {
            return eCDal.AdminMenue.FillMenueEintragBezGrid(selectednode);
        }
        /// <summary>
        /// Liefert die Datentabelle mit MenueEintragGruppe
        /// </summary>
        /// <param name="selectednode"></param>
        /// <returns></returns>
        public DataTable GetDatenGruppen(TreeNode selectednode)
        {
            return eCDal.AdminMenue.FillMenueEintragGruppenGrid(selectednode);
        }
        /// <summary>
        /// Liefert die Datentabelle mit allen Rollen
        /// </summary>
        /// <param name="selectNode"></param>
        /// <returns></returns>
        public DataTable GetAlleDatenRolle(TreeNode selectednode)
        {
            return eCDal.AdminMenue.FillMenueEintragAlleRolleGrid(selectednode);
        }
        /// <summary>
        /// Holt die Daten aus der Datenbank zur Anzeige im Formular, Interface
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            // Replaces the shared metadata with an empty set, so DsDaten ends up holding only
            // metadata and no menu rows.
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;
            DsDaten.Clear();
            DsDaten.Merge(dsMeta);
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Liefert die Datentabelle mit den Daten eines Selektierten Menüeintrags
        /// </summary>
        /// <param name="selectNode">Selektierter MenüEintrag</param>
        /// <returns></returns>
        public DataTable GetDaten(TreeNode selectednode)
        {
            return eCDal.AdminMenue.FillMenueEintragGrid(selectednode);
        }
        /// <summary>
        /// Liefert Primary Key des neune MenueEintrags
        /// </summary>
        /// <param name="selectedNode"></param>
        /// <returns></returns>
        public string AddMeneuEintrag(TreeNode selectedNode)
        {
            return eCDal.AdminMenue.AddMeneuEintrag(selectedNode);
        }
        /// <summary>
        /// Liefert PK des neuen Menüs
        /// </summary>
        /// <param name="selectedNode"></param>
        /// <returns></returns>
        public string AddMeneu(TreeNode selectedNode)
        {
            // The selected node is not passed on; a new menu is created without regard to the
            // selection.
            return eCDal.AdminMenue.AddMenue();
        }


        /// <summary>
        /// Aktualisiert die Daten per Update Trigger
        /// </summary>
        public void Update()
        {
            try
            {
                // No update runs between begin and commit, so only the transaction bracket runs
                // here.
                BeginnTran();

                CommitTran();
            }
            catch
            {
                // Rollback before rethrow leaves no open transaction; throw keeps the original
                // stack trace.
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Aktuallisiert die Meneü Menüeintrag Index
        /// </summary>
        /// <param name="selectedNode"></param>
        /// <param name="art"></param>
        public void UpIndexEintrag(TreeNode selectedNode, int art)
        {
            eCDal.AdminMenue.UpIndexEintrag(selectedNode, art);
        }

        /// <summary>
        /// Aktualisiert in der Bezeichnungstabelle die überbenene Menüs
        /// </summary>
        /// <param name="PK_MenueEintraegeLoc"></param>
        /// <param name="FK_MenueEintrag"></param>
        /// <param name="sprache"></param>
        /// <param name="bezeichnung"></param>
        /// <param name="tooltip"></param>
        /// <param name="locked"></param>
        /// <returns></returns>
        public int UpMenueEintragBez(int PK_MenueEintraegeLoc, int FK_MenueEintrag, string sprache, string bezeichnung, string tooltip, bool locked)
        {
            return eCDal.AdminMenue.UpMenueEintragBez(PK_MenueEintraegeLoc, FK_MenueEintrag, sprache, bezeichnung, tooltip, locked);
        }

        /// <summary>
        /// Aktualisiert die bestehenden MenüEinträge in der Datenbank (eCDal)
        /// </summary>
        /// <param name="PK_MenueEintrag"></param>
        /// <param name="Bezeichnung"></param>
        /// <param name="FK_Page"></param>
        /// <param name="Checked"></param>
        /// <param name="Enabled"></param>
        /// <param name="MdiList"></param>
        /// <param name="Shortcut"></param>
        /// <param name="Visible"></param>
        /// <param name="IconIndex"></param>
        /// <param name="showAsExplorerBar"></param>
        /// <param name="showInWeb"></param>
        /// <param name="allowedAsStartPage"></param>
        public void UpMenueEintrag(int PK_MenueEintrag, string Bezeichnung, string FK_Page, bool Checked, bool Enabled, bool MdiList, int Shortcut, bool Visible, int IconIndex, bool showAsExplorerBar, bool showInWeb, bool allowedAsStartPage = false)
        {
            eCDal.AdminMenue.UpMenueEintrag(PK_MenueEintrag, Bezeichnung, FK_Page, Checked, Enabled, MdiList, Shortcut, Visible, IconIndex, showAsExplorerBar, showInWeb, allowedAsStartPage);
        }

        /// <summary>
        /// Aktualisiert die bestehenden MenüEinträge in der Datenbank (eCDal)
        /// </summary>
        /// <param name="selectedNode"></param>
        public void UpMenueEintrag(TreeNode selectedNode)
        {
            eCDal.AdminMenue.UpMenueEintrag(selectedNode);
        }

        /// <summary>
        /// Liefert die MenüEintragZuGruppe
        /// </summary>
        /// <param name="PK_MenueEintrag"></param>
        /// <param name="PK_Gruppe"></param>
        /// <param name="visible"></param>
        /// <param name="enabled"></param>
        public void UpMenueEintragZuGruppe(int PK_MenueEintrag, int PK_Gruppe, bool visible, bool enabled)
        {
            eCDal.AdminMenue.UpMenueEintragZuGruppe(PK_MenueEintrag, PK_Gruppe, visible, enabled);
        }

        /// <summary>
        /// Liefert die Menü Eintrag Zu Rolle
        /// </summary>
        /// <param name="PK_MenueEintrag"></param>
        /// <param name="PK_Rolle"></param>
        /// <param name="visible"></param>
        /// <param name="enabled"></param>
        /// <param name="notSet"></param>
        public void UpMenueEintragZuRolle(int PK_MenueEintrag, string PK_Rolle, bool visible, bool enabled, bool notSet)
        {
            // The current user is passed along with the role flags.
            eCDal.AdminMenue.UpMenueEintragZuRolle(PK_MenueEintrag, PK_Rolle, visible, enabled, notSet, User);
        }


        /// <summary>
        /// Löscht Menüs rekursiv
        /// </summary>
        /// <param name="selectedNode"></param>
        public void DelMenue(TreeNode selectedNode)
        {
            // The whole subtree under the node is deleted, not only the node itself.
            eCDal.AdminMenue.DelMenue(selectedNode);
        }
    }
}
