/*
 * Loads a fixed set of 23 NWP tables into one DataSet and then puts their rows into DsDaten. Each
 * table comes from its own data-access object, and every load gets the same param array.
 * GetMetaDaten leaves the metadata as an empty DataSet.
 */
using System;
using System.Data;
using Midetec.Core;
using System.Xml.Serialization;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;


namespace Midetec.eCLib
{
    public class NWPInterface : eCDataLib, IDataLib
    {

        #region Properties
        #region _DsMeta
        /// <summary>
        /// Static, so the metadata reached through _DsMeta is shared by every NWPInterface
        /// instance.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return NWPInterface._dsMeta; }
            set { NWPInterface._dsMeta = value; }
        }
        #endregion
        #endregion

        #region Methods
        #region Constructors
        public NWPInterface()
            : base()
        {

        }
        #endregion        
        #region GetMetaDaten
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet result = DsMeta;
        }
        #endregion
        #region GetDaten

        public void GetDaten(string[] param)
        {

            // Every table is collected in this separate set first. DsDaten is cleared and merged
            // only after every load has succeeded, so a failing load leaves the earlier DsDaten
            // contents as they were.
            DataSet result = new DataSet();
            try
            {
                // Each object receives the identical param array; no table gets parameters of its
                // own.
                IDataAccessObject NWPLandwirt = getDataAccessObject("NWPLandwirt");
                IDataAccessObject NWPPerson = getDataAccessObject("NWPPerson");
                IDataAccessObject NWPAdresse = getDataAccessObject("NWPAdresse");
                IDataAccessObject NWPAlm = getDataAccessObject("NWPAlm");
                IDataAccessObject NWPAlmSoemmerungNeu = getDataAccessObject("NWPAlmSoemmerungNeu");
                IDataAccessObject NWPAlterNativerCodeZuKulturstamm = getDataAccessObject("NWPAlterNativerCodeZuKulturstamm");
                IDataAccessObject NWPAlterNativerCodeZuTierstamm = getDataAccessObject("NWPAlterNativerCodeZuTierstamm");
                IDataAccessObject NWPGruppe = getDataAccessObject("NWPGruppe");
                IDataAccessObject NWPGruppeZuPerson = getDataAccessObject("NWPGruppeZuPerson");
                IDataAccessObject NWPGVEFaktor = getDataAccessObject("NWPGVEFaktor");
                IDataAccessObject NWPKontakte = getDataAccessObject("NWPKontakte");
                IDataAccessObject NWPKonZertSaison = getDataAccessObject("NWPKonZertSaison");
                IDataAccessObject NWPKulturenFlaechenNutzung = getDataAccessObject("NWPKulturenFlaechenNutzung");
                IDataAccessObject NWPKulturstamm = getDataAccessObject("NWPKulturstamm");
                IDataAccessObject NWPKunde = getDataAccessObject("NWPKunde");
                IDataAccessObject NWPNummer = getDataAccessObject("NWPNummer");
                IDataAccessObject NWPNummerArt = getDataAccessObject("NWPNummerArt");
                IDataAccessObject NWPST = getDataAccessObject("NWPST");
                IDataAccessObject NWPSTBundeslaender = getDataAccessObject("NWPSTBundeslaender");
                IDataAccessObject NWPTiergruppe = getDataAccessObject("NWPTiergruppe");
                IDataAccessObject NWPTierstamm = getDataAccessObject("NWPTierstamm");
                IDataAccessObject NWPVerknuepfungsartZuPerson = getDataAccessObject("NWPVerknuepfungsartZuPerson");
                IDataAccessObject NWPVerknuepfungZuPerson = getDataAccessObject("NWPVerknuepfungZuPerson");

                // Tables.Add throws if two loads return tables with the same name, or a table that
                // already belongs to another DataSet. That aborts the whole load before DsDaten is
                // touched.
                result.Tables.Add(NWPLandwirt.GetDaten(param));
                result.Tables.Add(NWPPerson.GetDaten(param));
                result.Tables.Add(NWPAdresse.GetDaten(param));
                result.Tables.Add(NWPAlm.GetDaten(param));
                result.Tables.Add(NWPAlmSoemmerungNeu.GetDaten(param));
                result.Tables.Add(NWPAlterNativerCodeZuKulturstamm.GetDaten(param));
                result.Tables.Add(NWPAlterNativerCodeZuTierstamm.GetDaten(param));
                result.Tables.Add(NWPGruppe.GetDaten(param));
                result.Tables.Add(NWPGruppeZuPerson.GetDaten(param));
                result.Tables.Add(NWPGVEFaktor.GetDaten(param));
                result.Tables.Add(NWPKontakte.GetDaten(param));
                result.Tables.Add(NWPKonZertSaison.GetDaten(param));
                result.Tables.Add(NWPKulturenFlaechenNutzung.GetDaten(param));
                result.Tables.Add(NWPKulturstamm.GetDaten(param));
                result.Tables.Add(NWPKunde.GetDaten(param));
                result.Tables.Add(NWPNummer.GetDaten(param));
                result.Tables.Add(NWPNummerArt.GetDaten(param));
                result.Tables.Add(NWPST.GetDaten(param));
                result.Tables.Add(NWPSTBundeslaender.GetDaten(param));
                result.Tables.Add(NWPTiergruppe.GetDaten(param));
                result.Tables.Add(NWPTierstamm.GetDaten(param));
                result.Tables.Add(NWPVerknuepfungsartZuPerson.GetDaten(param));
                result.Tables.Add(NWPVerknuepfungZuPerson.GetDaten(param));

                // Clear removes the rows but keeps DsDaten's tables and schema. The merge then
                // refills them and creates any table not yet present.
                DsDaten.Clear();
                DsDaten.Merge(result);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #region Update
        public void Update()
        {
            try
            {
                BeginnTran();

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
