/*
 * Loads and saves the file circulation overview. GetMetaDaten provides the Taetigkeit lookup
 * table. GetDaten reads the Aktenlauf rows with the caller's language and user and merges them
 * with the metadata into DsDaten. Update writes the first table of DsDaten back in a transaction.
 */
using System;
using System.Data;

using DataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    /// <summary>
    /// Datenklasse für die Aktenlauf Übersicht
    /// </summary>
    public class Aktenlauf : eCDataLib, IDataLib
    {
        #region Declaration

        /// <summary>
        /// Static, so all Aktenlauf instances share one metadata set.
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
        public Aktenlauf()
        {
        }

        #endregion 

        #region public Methods
        /// <inheritdoc />
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;
            try
            {
                dsMeta.Tables.Add(GetHilfsDaten("Taetigkeit", StDeletedRow.Show));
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
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("Aktenlauf");
                // Passes this object's language and user to the data access object before the
                // query runs.
                dao.Sprache = Sprache;
                dao.User = User;
                
                ds.Tables.Add(dao.GetDaten(param));
                
                // Makes FK_PersonStandort mandatory on the loaded table, so a row with null there
                // is rejected. If a loaded row already holds null, this assignment throws.
                ds.Tables[0].Columns["FK_PersonStandort"].AllowDBNull = false;
                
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
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("Aktenlauf", true);

                BeginnTran();

                // Only the first table of DsDaten is written back. The metadata tables merged next
                // to it are not saved.
                dao.Update(DsDaten.Tables[0]);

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
