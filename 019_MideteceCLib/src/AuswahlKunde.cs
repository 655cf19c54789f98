/*
 * Loads the customer selection through the "AuswahlKunde" data access object into DsDaten,
 * replacing the rows of any earlier load. Update writes the first DsDaten table back inside a
 * transaction. The metadata set is empty and shared by all instances through the static field.
 */
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// ------------------------------------------------------------------------
    /// Klasse: eCLib.AuswahlKunde
    /// </summary>
    /// <remarks>
    /// ------------------------------------------------------------------------
    /// DataSets contains tables:
    /// 
    /// 
    /// ------------------------------------------------------------------------
    /// </remarks> 
    public class AuswahlKunde : eCDataLib, IDataLib
    {
        // ---> Variablen
        private static DataSet _dsMeta;
        // <--- Variablen

        // ---> Properties
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }
        // <--- Properties

        // ---> Constructors
        public AuswahlKunde()
            : base() { }
        // <--- Constructors

        // ---> Functions
        public override void GetMetaDaten()
        {
            // No lookup tables are loaded here, so the metadata set stays empty.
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
            // The result is staged in a local set, so DsDaten keeps its earlier rows if the query
            // fails.
            DataSet dsAction = new DataSet();

            try
            {
                IDataAccessObject objAccess = getDataAccessObject("AuswahlKunde");
                // The access object receives this instance's Sprache and User before it runs the
                // query with the caller's param.
                objAccess.Sprache = Sprache;
                objAccess.User = User;

                dsAction.Tables.Add(objAccess.GetDaten(param));

                // Clear keeps the tables and drops their rows, and Merge refills them, so each
                // call replaces the previous selection.
                DsDaten.Clear();
                DsDaten.Merge(dsAction);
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
            IDataAccessObject objAccess = getDataAccessObject("AuswahlKunde", true);

            try
            {
                BeginnTran();

                // Tables[0] assumes the customer table is the first table in DsDaten, as GetDaten
                // leaves it.
                objAccess.Update(DsDaten.Tables[0]);

                CommitTran();
            }
            catch (Exception ex)
            {
                // The rollback ends the open transaction before the exception is rethrown, so
                // nothing from the failed write is committed.
                RollBackTran();
                throw ex;
            }
        }
        // <--- Functions
    }
}
