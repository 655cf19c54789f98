/*
 * Reads the release-quantity and storage rows for a person and season, and writes the release
 * quantities back. GetMetaDaten loads seasons and evaluation lookups into a static DataSet that
 * every instance shares. GetDaten fills DsDaten with the MengenKontoFreigabeMenge and
 * MengenKontoEinlagerungen tables. The typed GetDaten overload sends a MengenkontoMode name as the
 * first search parameter; SetMengenkontoMode derives that mode from the person's group
 * memberships. Suchen refills those two tables by name, so GetDaten must have created them first.
 * The Update methods save MengenKontoFreigabeMenge inside a transaction.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using ValnoVio.eCInterfaces;
using Midetec.ProzedurAdapter;

namespace Midetec.eCLib
{
    public class Mengenkonto : eCDataLib, IDataLib
    {

        /// <summary>
        /// The enum's name, not its numeric value, is sent to the data access as the first search
        /// parameter by the typed GetDaten overload.
        /// </summary>
        public enum MengenkontoMode
        {
            Standard,
            Aufkaeufer,
            Landwirt
        }

        #region Member

        /// <summary>
        /// Static, so the metadata loaded by GetMetaDaten is shared by every Mengenkonto instance
        /// in the process and replaced by each new call.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return Mengenkonto._dsMeta; }
            set { Mengenkonto._dsMeta = value; }
        }

        #endregion

        #region Konstruktors

        #endregion

        #region Methoden

        public Mengenkonto()
        {
        }

        public void GetAuswertungSucheMetaDaten()
        {
        }

        /// <summary>
        /// Holt MetaDaten von DB
        /// </summary>
        public override void GetMetaDaten()
        {
            IDataAccessLayerBase.IDataAccessObject oDao;
            DataTable dtDaten;

            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {
                // Seasons are loaded twice: here with the second argument false under
                // KonzertSaison, and below with the default argument, renamed so both tables can
                // sit in the same DataSet.
                ds.Tables.Add(GetAlleKonZertSaisonen("KonzertSaison", false));
                DataTable dt = GetAlleKonZertSaisonen("KonzertSaison");
                dt.TableName = "hilKonZertSaisonWeb";
                ds.Tables.Add(dt);

                oDao = getDataAccessObject("AuswertungsArt");
                // The numeric key selects which evaluation kinds are returned; the table is
                // renamed so consumers find it under hilMengenkontoAuswertung.
                dtDaten = oDao.GetDaten("3072189");
                dtDaten.TableName = "hilMengenkontoAuswertung";
                ds.Tables.Add(dtDaten);

                oDao = getDataAccessObject("Auswertungen");
                dtDaten = oDao.GetDaten("AuswertungMengenkonto");
                dtDaten.TableName = "hilAuswertungMengenkonto";
                ds.Tables.Add(dtDaten);


            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public MengenkontoMode Mode { get; private set; }

        /// <summary>
        /// Mode starts as Standard and the first group test wins, so a person in both groups
        /// becomes Aufkaeufer. FK_Gruppe goes through Convert.ToInt32, so a DBNull value in that
        /// column throws.
        /// </summary>
        public void SetMengenkontoMode(Guid pkPerson)
        {

            PersonUtility personUtility = new PersonUtility(pkPerson);
            Mode = MengenkontoMode.Standard;
           
            if (personUtility.SysGruppeTable.AsEnumerable().Any(dr => Convert.ToInt32(dr["FK_Gruppe"]) == 3072234))
            {
                Mode = MengenkontoMode.Aufkaeufer;
            }
            else if (personUtility.SysGruppeTable.AsEnumerable().Any(dr => Convert.ToInt32(dr["FK_Gruppe"]) == 61))
            {
                Mode = MengenkontoMode.Landwirt;
            }
        }

        public void GetDaten(MengenkontoMode mengenkontoMode, Guid? pk, Guid fkKonZertSaison)
        {
            // A null pk turns into an empty string through Nullable.ToString, so the search gets
            // "" rather than null. Example: Landwirt, null, season gives { "Landwirt", "", season
            // guid as text }.
            GetDaten(new string[] { Enum.GetName(typeof(MengenkontoMode), mengenkontoMode), pk.ToString(), fkKonZertSaison.ToString() });
        }


        public void GetDaten(string[] param)
        {
            // Both queries fill a separate DataSet first. DsDaten is only cleared and merged after
            // both succeed, so a failing query leaves the previous data in place.
            DataSet dsErgebnis = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject oDao = getDataAccessObject("MengenKontoFreigabeMenge");
                IDataAccessLayerBase.IDataAccessObject oDaoEinlagerung = getDataAccessObject("MengenKontoEinlagerungen");
                
                dsErgebnis.Tables.Add(oDao.GetDatenSuche(param));
                dsErgebnis.Tables.Add(oDaoEinlagerung.GetDatenSuche(param));
                
                // Clear removes rows but keeps table schemas, so the merge lands the new rows in
                // the existing tables.
                DsDaten.Clear();
                DsDaten.Merge(dsErgebnis);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Unlike GetDaten, this clears and refills existing tables by name. If either table is
        /// missing from DsDaten, the indexer returns null and Clear throws.
        /// </summary>
        public void Suchen(string[] param)
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject oDao = getDataAccessObject("MengenKontoFreigabeMenge");
                IDataAccessLayerBase.IDataAccessObject oDaoEinlagerung = getDataAccessObject("MengenKontoEinlagerungen");
                DsDaten.Tables["MengenKontoFreigabeMenge"].Clear();
                DsDaten.Tables["MengenKontoEinlagerungen"].Clear();
                DsDaten.Tables["MengenKontoFreigabeMenge"].Merge(oDao.GetDatenSuche(param));
                DsDaten.Tables["MengenKontoEinlagerungen"].Merge(oDaoEinlagerung.GetDatenSuche(param));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetAuswertungMengenkontoSuche(string[] param)
        {
            IDataAccessLayerBase.IDataAccessObject oDao = getDataAccessObject("AuswertungMengenkontoSuche");
            DataTable dtTemp = oDao.GetDaten(param);

            // An earlier result table of this name is removed first, so the freshly loaded table
            // replaces it instead of sitting beside it.
            if (DsDaten.Tables.Contains("AuswertungMengenkontoSuche"))
                DsDaten.Tables.Remove("AuswertungMengenkontoSuche");

            DsDaten.Tables.Add(dtTemp);

        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject oDao = getDataAccessObject("MengenKontoFreigabeMenge", true);

            try
            {
                // A failure while writing rolls the transaction back before the exception
                // propagates.
                BeginnTran();
                oDao.Update(DsDaten.Tables["MengenKontoFreigabeMenge"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        public void UpdateEditableFields()
        {
            // Same flow as Update, but uses the MengenKontoFreigabeMenge_EditableFields data
            // access object on the same table.
            IDataAccessLayerBase.IDataAccessObject oDao = getDataAccessObject("MengenKontoFreigabeMenge_EditableFields", true);

            try
            {
                BeginnTran();
                oDao.Update(DsDaten.Tables["MengenKontoFreigabeMenge"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        public void UpdateMengenKontoFreigabeMenge(Guid pk_Landwirt, Guid pk_KonZertSaison)
        {
            IDataAccessLayerBase.IDataAccessObject oDao = getDataAccessObject("MengenKontoFreigabeMenge", true);

            // The one-row table holds only the two keys identifying the farmer and season whose
            // release quantity is to be written.
            DataTable dtTemp = new DataTable("MengenKontoFreigabeMenge");
            dtTemp.Columns.Add("FK_PersonLandwirt", typeof(Guid));
            dtTemp.Columns.Add("FK_KonzertSaison", typeof(Guid));

            DataRow drTemp = dtTemp.NewRow();
            drTemp["FK_PersonLandwirt"] = pk_Landwirt;
            drTemp["FK_KonzertSaison"] = pk_KonZertSaison;

            dtTemp.Rows.Add(drTemp);
            // SetModified only works on an Unchanged row, so AcceptChanges comes first. The Added
            // row thus becomes Modified, and the data access Update treats it as an update rather
            // than an insert.
            drTemp.AcceptChanges();
            drTemp.SetModified();

            try
            {
                BeginnTran();
                oDao.Update(dtTemp);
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
