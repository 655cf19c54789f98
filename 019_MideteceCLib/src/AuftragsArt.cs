/*
 * Loads order types into DsDaten through the base helper addDsTable and hands the loaded table to
 * the base class's RegisterAutoSetPK. Update writes the first DsDaten table back inside a
 * transaction. The metadata set is empty and shared by all instances.
 */
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{    /// <summary>
     /// ------------------------------------------------------------------------
     /// Klasse: eCLib.AuftragsArt
     /// </summary>
     /// <remarks>
     /// ------------------------------------------------------------------------
     /// DataSets contains tables:
     /// 
     /// 
     /// ------------------------------------------------------------------------
     /// </remarks> 
    public class AuftragsArt : eCDataLib, IDataLib
    {
        #region Variablen
        /// <summary>
        /// Static, so every instance shares one metadata set.
        /// </summary>
        private static DataSet _dsMeta;
        #endregion Variablen

        #region Properties
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }
        #endregion Properties

        #region Constructors
        public AuftragsArt()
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
        public void GetDaten(string[] param)
        {
            try
            {
                // The value addDsTable returns is passed straight to RegisterAutoSetPK, before any
                // edits are made to the loaded rows.
                RegisterAutoSetPK(addDsTable("AuftragsArt", param));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void Update()
        {
            // The access object is fetched outside the try, so a failure here is not followed by a
            // rollback.
            IDataAccessObject objAccess = getDataAccessObject("AuftragsArt", true);

            try
            {
                BeginnTran();

                // Tables[0] assumes the order type table is the first table in DsDaten.
                objAccess.Update(DsDaten.Tables[0]);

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
