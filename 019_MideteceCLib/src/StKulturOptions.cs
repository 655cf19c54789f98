/*
 * Holds per-module options. GetMetaDaten builds six fixed lookup tables in memory without any
 * database call: hilAnsicht, hilStartTab, hilEinheit, hilAnzKomma, hilKulturenAnsichtEinheit and
 * hilTreeEinheit. GetDaten keeps one StKulturOptions table in DsDaten that collects rows for
 * several modules. It loads a module's row only when none is present, creates a default row when
 * the database has none, and filters the default view to the requested module. Update commits the
 * pending edit, drops rows with no unit name and factor, and saves the table in a transaction.
 */
using System;
using System.Data;


using DataAccessLayerBase;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class StKulturOptions : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region private variables

        static private DataSet _dsMeta = null;
        #endregion

        #region protected methods

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Konstruktor
        /// </summary>
        public StKulturOptions()
            : base()
        {

        }

        /// <summary>
        /// liefert die statischen Metadaten
        /// für Schnellerfassung
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMetaDaten = DsMeta; //jetzt erst holen, weil NewMetaTable darauf zugreift

            try
            {
                #region Hilfstabelle hilAnsicht

                // Each lookup is a two-column table of an integer key and a display text, with
                // keys starting at 0, the same value GetDaten writes into the option columns of a
                // new row.
                DataTable tblAnsicht = new DataTable("hilAnsicht");
                tblAnsicht.Columns.Add("PK_Ansicht", typeof(int));
                tblAnsicht.Columns.Add("Bezeichnung", typeof(string));

                tblAnsicht.Rows.Add(new Object[] { 0, "Kulturen Schnellerfassung" });
                tblAnsicht.Rows.Add(new Object[] { 1, "Flächen Schnellerfassung" });

                dsMetaDaten.Tables.Add(tblAnsicht);
                #endregion

                #region Hilfstabelle hilStartTab

                DataTable tblStartTab = new DataTable("hilStartTab");

                tblStartTab.Columns.Add("PK_StartTab", typeof(int));
                tblStartTab.Columns.Add("Bezeichnung", typeof(string));

                tblStartTab.Rows.Add(new Object[] { 0, "KulturenAnsicht" });
                tblStartTab.Rows.Add(new Object[] { 1, "FelderAnsicht" });
                tblStartTab.Rows.Add(new Object[] { 2, "Felder" });

                dsMetaDaten.Tables.Add(tblStartTab);

                #endregion

                #region Hilfstabelle hilEinheit

                DataTable tblEinheit = new DataTable("hilEinheit");

                tblEinheit.Columns.Add("PK_Einheit", typeof(int));
                tblEinheit.Columns.Add("Bezeichnung", typeof(string));

                // Here the display texts are "1" to "3" while the keys run 0 to 2, so key 0 shows
                // as "1".
                tblEinheit.Rows.Add(new Object[] { 0, "1" });
                tblEinheit.Rows.Add(new Object[] { 1, "2" });
                tblEinheit.Rows.Add(new Object[] { 2, "3" });

                dsMetaDaten.Tables.Add(tblEinheit);

                #endregion

                #region Hilfstabelle hilAnzKomma

                DataTable tblAnzKomma = new DataTable("hilAnzKomma");

                tblAnzKomma.Columns.Add("PK_AnzKomma", typeof(int));
                tblAnzKomma.Columns.Add("Bezeichnung", typeof(string));

                // Keys and texts coincide here: key 3 shows as "3".
                tblAnzKomma.Rows.Add(new Object[] { 0, "0" });
                tblAnzKomma.Rows.Add(new Object[] { 1, "1" });
                tblAnzKomma.Rows.Add(new Object[] { 2, "2" });
                tblAnzKomma.Rows.Add(new Object[] { 3, "3" });
                tblAnzKomma.Rows.Add(new Object[] { 4, "4" });

                dsMetaDaten.Tables.Add(tblAnzKomma);

                #endregion

                #region Hilfstabelle hilKulturenAnsichtEinheit

                DataTable tblTab_Einheit = new DataTable("hilKulturenAnsichtEinheit");

                tblTab_Einheit.Columns.Add("PK", typeof(int));
                tblTab_Einheit.Columns.Add("Bezeichnung", typeof(string));

                tblTab_Einheit.Rows.Add(new Object[] { 0, "1" });
                tblTab_Einheit.Rows.Add(new Object[] { 1, "2" });
                tblTab_Einheit.Rows.Add(new Object[] { 2, "3" });

                dsMetaDaten.Tables.Add(tblTab_Einheit);

                #endregion

                #region Hilfstabelle hilTreeEinheit

                DataTable tblTreeEinheit = new DataTable("hilTreeEinheit");

                tblTreeEinheit.Columns.Add("PK_TreeEinheit", typeof(int));
                tblTreeEinheit.Columns.Add("Bezeichnung", typeof(string));

                tblTreeEinheit.Rows.Add(new Object[] { 0, "1" });
                tblTreeEinheit.Rows.Add(new Object[] { 1, "2" });
                tblTreeEinheit.Rows.Add(new Object[] { 2, "3" });

                dsMetaDaten.Tables.Add(tblTreeEinheit);

                #endregion
            }
            catch (Exception ex)
            {
                //Fehler werden nach oben gereicht. 
                throw ex;
            }
        }

        /// <summary>
        /// Holt die Daten zum übergebenen Parameter
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            try
            {
                #region bestimmte mit dem UserProfil verbundene Benutzeroptionen

                #region Hole die dazugehörige Kultur-DV-Optionen bzw Benutzeroptionen
                DataRow[] drStKulturOptionsPKRows = null;

                // Null on the first call, before any options were loaded, because the table gets
                // this name only when the DAO result is merged.
                DataTable dtKulturOptions = DsDaten.Tables["StKulturOptions"];
                if (dtKulturOptions != null)
                {
                    // Ends a pending edit on the first visible row before selecting, so the values
                    // entered for the module shown so far stay in the table.
                    if (dtKulturOptions.DefaultView != null && dtKulturOptions.DefaultView.Count > 0)
                        dtKulturOptions.DefaultView[0].EndEdit();

                    // Select searches all rows in the table, for every module, not just the
                    // filtered DefaultView.
                    drStKulturOptionsPKRows = dtKulturOptions.Select(string.Format("FK_Module = '{0}'", param[0]));//param[0] ist FK_Module}
                }

                // Loads from the DAO on the first call, or when no row for param[0] is held yet
                // and param[0] is not the empty Guid. Example: with rows for module A loaded,
                // asking for A reuses them, asking for B fetches B, and asking for Guid.Empty
                // fetches nothing. When the table exists, drStKulturOptionsPKRows is never null
                // here, since Select always returns an array.
                if (dtKulturOptions == null || ((drStKulturOptionsPKRows.Length == 0) && (param[0] != System.Guid.Empty.ToString())))
                {
                    IDataAccessLayerBase.IDataAccessObject daoKulturOptions = getDataAccessObject("STKulturOptionsZuModule");
                    DataTable dtStKulturOptioins = daoKulturOptions.GetDaten(param);
                    dtStKulturOptioins.TableName = "StKulturOptions";

                    // When the module has no stored options, a default row is added with a new
                    // key, ModulName "Neu" and every unit, decimal and tab setting at 0, so the
                    // filtered view below has a row for the module.
                    if (dtStKulturOptioins.Rows.Count == 0)
                    {
                        DataRow drStKulturOptions = dtStKulturOptioins.NewRow();
                        drStKulturOptions["PK_KulturOptions"] = System.Guid.NewGuid();
                        drStKulturOptions["FK_Module"] = param[0];
                        drStKulturOptions["ModulName"] = "Neu";
                        drStKulturOptions["Ansicht"] = 0;
                        drStKulturOptions["SaveEinheit1"] = 0;
                        drStKulturOptions["AnzSaveKomma"] = 0;
                        drStKulturOptions["StartTab"] = 0;
                        drStKulturOptions["KulturenAnsichtEinheit1"] = 0;
                        drStKulturOptions["TreeEinheit1"] = 0;
                        drStKulturOptions["TreeEinheit"] = 0;
                        drStKulturOptions["KulturenAnsichtEinheit"] = 0;
                        drStKulturOptions["SaveEinheit"] = 0;
                        dtStKulturOptioins.Rows.Add(drStKulturOptions);
                    }

                    // Merge adds the new module's rows to the existing table, keeping the rows and
                    // edits of modules loaded earlier.
                    DsDaten.Merge(dtStKulturOptioins);
                }

                // Filter setzen
                DsDaten.Tables["StKulturOptions"].DefaultView.RowFilter = string.Format("FK_Module = '{0}'", param[0]);

                #endregion
                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Übernehmen der geänderten Werte
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject KulturOptions = getDataAccessObject("StKulturOptions", true);

            try
            {
                // The pending edit of the visible row is ended first, so it is included in the
                // rows checked and saved below.
                if (DsDaten.Tables["StKulturOptions"].DefaultView != null && DsDaten.Tables["StKulturOptions"].DefaultView.Count > 0)
                    DsDaten.Tables["StKulturOptions"].DefaultView[0].EndEdit();

                BeginnTran();

                // Select("") returns a snapshot array of all rows, so rows can be removed from the
                // table while looping over that array.
                DataRow[] arrLeereMasseinheiten = DsDaten.Tables["StKulturOptions"].Select("");
                foreach (DataRow rowLeerMasseinheit in arrLeereMasseinheiten)
                {
                    // Rows.Remove takes the row out of the table outright rather than marking it
                    // deleted, so a row with both MasseinheitName1 and FaktorMasseinheit1 empty
                    // never reaches the DAO.
                    if (rowLeerMasseinheit["MasseinheitName1"].ToString() == string.Empty && rowLeerMasseinheit["FaktorMasseinheit1"].ToString() == string.Empty)
                        DsDaten.Tables["StKulturOptions"].Rows.Remove(rowLeerMasseinheit);
                }

                KulturOptions.Update(DsDaten.Tables["StKulturOptions"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        #endregion
    }
}
