/*
 * Loads the totals for an order from the "AuftragGesamtWerte" data access object into DsDaten
 * through the base helper addDsTable, and writes the first DsDaten table back inside a
 * transaction. The metadata set is replaced by an empty DataSet.
 */
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// ------------------------------------------------------------------------
    /// Klasse: eCLib.Auftrag
    /// </summary>
    /// <remarks>
    /// ------------------------------------------------------------------------
    /// 
    /// Spread Gesamt (kumminiert) Daten pro Auftrag
    /// 
    /// 
    /// 
    /// ------------------------------------------------------------------------
    /// </remarks> 
    public class AuftragGesamtWerte : eCDataLib, IDataLib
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
        public AuftragGesamtWerte()
            : base() { }
        #endregion Constructors

        #region Functions
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
        }
        public void GetDaten(string[] param)
        {
            IDataAccessObject objAccess = getDataAccessObject("AuftragGesamtWerte");
            objAccess.Sprache = Sprache;
            objAccess.User = User;

            // The access object receives this instance's Sprache and User before it runs the query
            // with the caller's param.
            addDsTable(objAccess.GetDaten(param));
        }
        public void Update()
        {
            IDataAccessObject objAccess = getDataAccessObject("AuftragGesamtWerte", true);

            try
            {
                BeginnTran();

                // Tables[0] is the first table in DsDaten, so this assumes the totals table is the
                // first table loaded into it.
                objAccess.Update(DsDaten.Tables[0]);

                CommitTran();
            }
            catch
            {
                // The bare throw rethrows the original exception after the rollback has ended the
                // transaction.
                RollBackTran();
                throw;
            }
        }
        #endregion Functions
    }
}
