/*
 * Edits which unit types and unit factors belong to a module and saves them. GetDaten loads both
 * tables for the module given as a Guid string. setToModul filters the type table to a module,
 * takes the first visible type and calls setToEinheitArtZuModul, which filters the factor table to
 * that module and type and loads rows the first time a combination is needed. Update writes types
 * then factors in one transaction; the meta DataSet stays empty and is shared through a static
 * field.
 */
using System;
using ValnoVio.eCInterfaces;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib.OptionsFormulare
{
    public class EinheitFaktorZuModul : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        #region constructor
        public EinheitFaktorZuModul()
            : base()
        {
        }
        #endregion

        #region overrides
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();

        }
        #endregion

        #region Properties
        public const string STR_EinheitFaktorZuModul = "EinheitFaktorZuModul";
        public const string STR_EinheitArtZuModul = "EinheitArtZuModul";

        public DataTable DtEinheitFaktorZuModul
        {
            get { return DsDaten.Tables[STR_EinheitFaktorZuModul]; }
        }

        public DataTable DtEinheitArtZuModul
        {
            get { return DsDaten.Tables[STR_EinheitArtZuModul]; }
        }
        #endregion


        #region public methodes
        /// <param name="param">param[0] = PK_FKModul</param>
        public void GetDaten(string[] param)
        {
            // param[0] must be a Guid string; new Guid throws FormatException otherwise.
            getDatenZuModule(new Guid(param[0]));
            mergeMetadatenToDsDaten();
        }

        /// <summary>
        /// Updates daten to the dataBase
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject daoEinheitenArt = getDataAccessObject(STR_EinheitArtZuModul, true);
            IDataAccessLayerBase.IDataAccessObject daoEinheitenFaktor = getDataAccessObject(STR_EinheitFaktorZuModul, true);
            try
            {
                // Types are written before factors, and a failure in either rolls both back before
                // rethrowing.
                BeginnTran();
                daoEinheitenArt.Update(DtEinheitArtZuModul);
                daoEinheitenFaktor.Update(DtEinheitFaktorZuModul);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        public void getDatenZuModule(Guid fk_Module)
        {
            DataTable dtEA = addDsTable(STR_EinheitArtZuModul, new string[] { fk_Module.ToString() });
            DataTable dtEF = addDsTable(STR_EinheitFaktorZuModul, new string[] { fk_Module.ToString() });
        }

        public DataTable setToModul(Guid fk_Module)
        {
            DataTable dt = DtEinheitArtZuModul;
            string f = string.Format("FK_Module = '{0}'", fk_Module);

            // The module's types are loaded only when the table is missing or has no row for this
            // module.
            if (dt == null || dt.Select(f).Length == 0)
            {
                dt = addDsTable(STR_EinheitArtZuModul, STR_EinheitArtZuModul, true, true, new string[1] { fk_Module.ToString() });

            }
            dt.DefaultView.RowFilter = f;

            // -1 is used for a module without type rows and is passed on as is, so the factor
            // table is then loaded and filtered for type -1.
            int fk_EinheitArt = -1;

            // This tests the filtered view, so only this module's rows count.
            if (dt.DefaultView.Count > 0)
            {
                fk_EinheitArt = (int)(dt.DefaultView[0])["FK_EinheitArt"];
            }

            setToEinheitArtZuModul(fk_EinheitArt, fk_Module);

            return dt;

        }

        public DataTable setToEinheitArtZuModul(int fk_EinheitArt, Guid fk_Module)
        {
            DataTable dt = DtEinheitFaktorZuModul;
            string f = string.Format("FK_Module = '{0}' and FK_Einheitart = {1}", fk_Module, fk_EinheitArt);

            // Same on-demand load keyed by module and type; a combination is queried again only
            // while no row for it is present.
            if (dt == null || dt.Select(f).Length == 0)
            {
                dt = addDsTable(STR_EinheitFaktorZuModul, STR_EinheitFaktorZuModul, true, true, new string[2] { fk_Module.ToString(), fk_EinheitArt.ToString() });

            }
            dt.DefaultView.RowFilter = f;


            return dt;

        }

        public string[] getEinheitFaktorZuModulComboString(int pk_EinheitArt, Guid pk_Modul)
        {
            // Builds "FK_EinheitFaktor|Bezeichnung" strings for the module's active factors of the
            // type, for example "3|t" for factor 3 named t.
            DataRow[] rows = DtEinheitFaktorZuModul.Select(string.Format("FK_EinheitArt = {0} and Aktiv = 1 and FK_Module = '{1}'", pk_EinheitArt, pk_Modul.ToString()));
            System.Collections.Generic.List<string> l = new System.Collections.Generic.List<string>(rows.Length);

            for (int i = 0; i < rows.Length; i++)
            {
                l.Add(string.Format("{0}|{1}", rows[i]["FK_EinheitFaktor"], rows[i]["Bezeichnung"]));
            }
            return l.ToArray();
        }
        #endregion
    }
}
