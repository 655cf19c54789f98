/*
 * Loads and saves accreditation data together with the control bodies and their links to
 * certification services. GetMetaDaten supplies two lookup tables. GetDaten fills DsDaten from
 * three data access objects, passes all of them the same parameter array, and adds the metadata.
 * Update writes those three tables back in one transaction. Update finds the tables by the
 * positions that GetDaten creates, so GetDaten must run first.
 */
using System;
using System.Data;

using DataAccessLayerBase;
using ValnoVio.eCInterfaces;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.Shared;

namespace Midetec.eCLib
{
    /// <summary>
    /// Datenklasse für die Akkreditierung
    /// </summary>
    public class Akkreditierung : eCDataLib, IDataLib
    {
        #region Declaration

        /// <summary>
        /// Static, so all Akkreditierung instances share one metadata set.
        /// </summary>
        static DataSet _dsMeta;
        ///// <summary>
        ///// statische Metadaten für das gesamte Objekt, statische Metadaten des Objekts
        ///// </summary>
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        #endregion /// declaration

        #region constructor, destructor
        /// <summary>
        /// Konstruktor
        /// </summary>
        public Akkreditierung()
        {
        }

        #endregion //constructor, destructor

        #region public Methods
        /// <inheritdoc />
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;
            try
            {
                dsMeta.Tables.Add(GetHilfsDaten("AkkreditierungsArt", StDeletedRow.Show));
                dsMeta.Tables.Add(GetHilfsDaten("WZ_KontrollstelleKategorie", true, StDeletedRow.Show));
                // The lookup table is added as hilWZ_KontrollstelleKategorie and renamed here so
                // it can be found as hilKontrollstelleKategorie. The rename must come after the
                // Add.
                dsMeta.Tables["hilWZ_KontrollstelleKategorie"].TableName = "hilKontrollstelleKategorie";
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <inheritdoc />
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject daoAkkred = getDataAccessObject("Akkreditierung");
                IDataAccessLayerBase.IDataAccessObject daoKon = getDataAccessObject("Kontrollstelle");
                IDataAccessLayerBase.IDataAccessObject daoKoKODL = getDataAccessObject("KontrollStelleZuKonZertDienstLeistung");

                // This add order sets the positions that Update relies on: Akkreditierung at index
                // 0, the link table at index 1, and Kontrollstelle after them.
                ds.Tables.Add(daoAkkred.GetDaten(param));
                ds.Tables.Add(daoKoKODL.GetDaten(param));
                ds.Tables.Add(daoKon.GetDaten(param));

                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);

            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <inheritdoc />
        public void Update()
        {

            try
            {
                IDataAccessLayerBase.IDataAccessObject daoAkkred = getDataAccessObject("Akkreditierung", true);
                IDataAccessLayerBase.IDataAccessObject daoKoKodl = getDataAccessObject("KontrollStelleZuKonZertDienstLeistung", true);
                IDataAccessLayerBase.IDataAccessObject daoKon = getDataAccessObject("Kontrollstelle");

                // All three writes share one transaction. If any of them fails, the others are
                // rolled back as well and the exception is thrown again.
                BeginnTran();

                daoAkkred.Update(DsDaten.Tables[0]);
                daoKoKodl.Update(DsDaten.Tables[1]);
                daoKon.Update(DsDaten.Tables["Kontrollstelle"]);

                CommitTran();
            }
            catch (System.Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        #endregion // public Methodes
    }
}
