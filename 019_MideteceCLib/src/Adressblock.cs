/*
 * Loads and saves the address block data. GetDaten fills DsDaten from the Adressblock and
 * WordSerienbriefData data access objects, using the same parameters for both, and adds the
 * metadata. Update writes the first table of DsDaten back inside a transaction. It works on what
 * GetDaten loaded, so GetDaten has to run first.
 */
using System;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Datenklasse für Dateninhalt Adressblock (ohne Pflichtfelder)
    /// </summary>
    public class Adressblock : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region Declaration

        /// <summary>
        /// Static, so every Adressblock instance shares one metadata set through _DsMeta.
        /// </summary>
        static DataSet _dsMeta;
        ///// <summary>
        /// statische Metadaten für das gesamte Objekt, statische Metadaten des Objekts
        /// </summary>
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        #endregion /// declaration

        #region constructor, destructor
        /// <summary>
        /// Konstruktor
        /// </summary>
        public Adressblock()
        {
        }

        #endregion //constructor, destructor

        #region public Methods
        /// <inheritdoc />
        public override void GetMetaDaten()
        {
            // no hilfsmetadaten at this moment!
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;
        }

        /// <inheritdoc />
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("Adressblock");
                IDataAccessLayerBase.IDataAccessObject daoWord = getDataAccessObject("WordSerienbriefData");

                    // Both tables are read with the same param array. The Adressblock table is
                    // added before the Word data table.
                    ds.Tables.Add(dao.GetDaten(param));

                ds.Tables.Add(daoWord.GetDaten(param));

                // Clear empties the rows of tables already in DsDaten, so rows from an earlier
                // load do not mix with the new ones.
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
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("Adressblock", true);

            try
            {
                BeginnTran();

                // Index 0 is the first table in DsDaten, and GetDaten merges the Adressblock table
                // ahead of the Word data table.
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
