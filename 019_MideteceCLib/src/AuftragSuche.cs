/*
 * Loads the order search result into DsDaten through the base helper addDsTable, using the data
 * access name "AuftragSuche" and the caller's parameters. GetMetaDaten replaces the metadata set
 * with a new, empty DataSet on every call. The static backing field makes that set shared by all
 * instances.
 */
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// ------------------------------------------------------------------------
    /// Klasse: eCLib.AuftragSuche
    /// </summary>
    /// <remarks>
    /// ------------------------------------------------------------------------
    /// DataSets contains tables:
    /// 
    /// 
    /// ------------------------------------------------------------------------
    /// </remarks> 
    public class AuftragSuche : eCDataLib, IDataLib
    {
        #region Variablen
        /// <summary>
        /// Static, so the metadata set is shared by every AuftragSuche instance.
        /// </summary>
        private static DataSet _dsMeta;
        #endregion Variablen

        #region Properties
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }
        #endregion Properties

        #region Constructors
        public AuftragSuche()
            : base() { }
        #endregion Constructors

        #region Functions
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {

            }
            catch (Exception ex)
            {
                throw ex;

            }
        }
        /// <summary>
        /// param is passed through unchanged, and any exception from the query reaches the caller.
        /// </summary>
        public void GetDaten(string[] param)
        {
            try
            {
                addDsTable("AuftragSuche", param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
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
        #endregion Functions
    }
}
