using System;
using System.Data;

using DataAccessLayerBase;
using ValnoVio.eCInterfaces;
using BusinessLayerBase;

namespace Midetec.eCLib
{
  
    /// <summary>
    /// Datenklasse für die AdressblockPerson
    /// </summary>
    public class AdressblockPerson : eCDataLib, IDataLib
    {
        /// <summary>
        /// Shared by all AdressblockPerson instances through _DsMeta.
        /// </summary>
        static DataSet _dsMeta;

        /// <summary>
        /// Meta, statische Metadaten des Objekts
        /// </summary>
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        #region constructor, destructor

        /// <summary>
        /// Konstruktor
        /// </summary>
        public AdressblockPerson()
        {
        }

        #endregion      //constructor, destructor

        #region public Methods

        /// <summary>
        /// Get all Meta Data
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;
        }

        /// <summary>
        /// Diese Methode ruft eine Datenbankmethode auf
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {

            // Old rows are dropped before the new data is merged. No metadata is merged here,
            // unlike in the sibling classes.
            DsDaten.Clear();
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("AdressBlockPerson");
            DsDaten.Merge(dao.GetDaten(param));
        }

        /// <summary>
        /// Update durch einen Datenbanktrigger
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("AdressBlockPerson", true);
            try
            {
                BeginnTran();
                
                // Assumes the first table in DsDaten is the one loaded in GetDaten. The commit and
                // rollback are handled by the database trigger chain and this transaction.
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
