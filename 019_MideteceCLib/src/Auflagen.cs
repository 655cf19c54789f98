/*
 * Loads and saves conditions, their localisations and two copy tables used for copying them to
 * persons and products. Each Get method pulls one table through a named data-access object and
 * merges it into the shared DsDaten. Each matching Update method writes that same table back
 * inside a transaction, so the table must have been loaded into DsDaten by its Get method first.
 * The metadata holds one empty-capable category lookup, renamed for search use.
 */
using System;
using System.Linq;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class Auflagen : eCDataLib, IDataLib 
    {
        #region Variablen

        /// <summary>
        /// Static, so the metadata built by GetMetaDaten is shared by all Auflagen instances.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
	        set { _dsMeta = value; }
        }
        #endregion

        public Auflagen()
        {
        }

        /// <summary>
        /// Meta Daten erzeugen
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            try
            {
                DataTable dt = GetHilfsDatenLeer("AuflagenKategorie", StDeletedRow.Show);
                // The lookup is stored under the name hilAuflagenKategorieSuche rather than its
                // default name.
                dt.TableName = "hilAuflagenKategorieSuche";
                dsMeta.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Daten abrufen
        /// </summary>
        public void GetDaten(string[] param)
        {
            // The result goes into a temporary set first, and DsDaten is cleared only once the
            // query has returned, so a failing query leaves the earlier data in place.
            DataSet dsDaten = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("Auflagen");

                dsDaten.Tables.Add(dao.GetDaten(param));
                DsDaten.Clear();
                DsDaten.Merge(dsDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Datenupdates
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("Auflagen", true);
            try
            {
                // The order is begin, write, commit; any failure rolls back before the exception
                // is rethrown, so nothing from a failed write is kept.
                BeginnTran();
                dao.Update(this.DsDaten.Tables["Auflagen"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Gib eine Datatable mit Daten der Localisierung der 'Auflagen' zurück.
        /// </summary>
        /// <param name="PK_Auflagen"> Ist der Primary Key der 'Auflagen'.</param>
        public void GetLocalisationData(Guid PK_Auflagen)
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("AuflagenLokalisierung");

                DataTable dt = dao.GetDaten(new string[] { PK_Auflagen.ToString() });
                // Only this table is cleared, so the other tables in DsDaten stay. Rows loaded
                // earlier for another key do not mix with the new ones.
                if (DsDaten.Tables.Contains("AuflagenLokalisierung")) DsDaten.Tables["AuflagenLokalisierung"].Clear();
                DsDaten.Merge(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Update Daten für die Localisierung.
        /// </summary>
        public void UpdateLocalisationData(DataTable dtLoc)
        {
           
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("AuflagenLokalisierung", true);
                BeginnTran();
                // Writes the table passed in by the caller, not a table held in DsDaten.
                dao.Update(dtLoc);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Gib eine Datatable mit Daten der AuflagenZuPersonForCopy zurück.
        /// </summary>
        /// <param name="PK_Auflagen"> Ist der Primary Key der 'Auflagen'.</param>
        public void GetAuflagenZuPersonForCopy(Guid PK_Auflagen)
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("AuflagenZuPersonForCopy");

                DataTable dt = dao.GetDaten(new string[] { PK_Auflagen.ToString() });
                if (DsDaten.Tables.Contains("AuflagenZuPersonForCopy")) DsDaten.Tables["AuflagenZuPersonForCopy"].Clear();
                DsDaten.Merge(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Update Daten für AuflagenZuPersonForCopy.
        /// </summary>
        public void UpdateAuflagenZuPersonForCopy()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("AuflagenZuPersonForCopy", true);
                BeginnTran();
              
                // Expects GetAuflagenZuPersonForCopy to have put this table into DsDaten;
                // otherwise the lookup by name returns null.
                dao.Update(this.DsDaten.Tables["AuflagenZuPersonForCopy"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }


        /// <summary>
        /// Gib eine Datatable mit Daten der AuflagenZuPersonZuProduktForCopy zurück.
        /// </summary>
        /// <param name="PK_AuflagenZuPersonZuProduktForCopy"> Ist der Primary Key der 'Auflagen'.</param>
        public void GetAuflagenZuPersonZuProduktForCopy(Guid PK_AuflagenZuPersonZuProduktForCopy)
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("AuflagenZuPersonZuProduktForCopy");

                // The single parameter is the key passed in, turned into its string form.
                DataTable dt = dao.GetDaten(new string[] { PK_AuflagenZuPersonZuProduktForCopy.ToString() });
                if (DsDaten.Tables.Contains("AuflagenZuPersonZuProduktForCopy")) DsDaten.Tables["AuflagenZuPersonZuProduktForCopy"].Clear();
                DsDaten.Merge(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Update Daten für AuflagenZuPersonZuProduktForCopy.
        /// </summary>
        public void UpdateAuflagenZuPersonZuProduktForCopyForCopy()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("AuflagenZuPersonZuProduktForCopy", true);
                BeginnTran();

                // Writes the table loaded by GetAuflagenZuPersonZuProduktForCopy, inside the same
                // begin, commit or rollback pattern as the other updates.
                dao.Update(this.DsDaten.Tables["AuflagenZuPersonZuProduktForCopy"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

    }
}
