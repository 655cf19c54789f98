/*
 * Loads a person's rows through the "AuflagenZuPersonChooser" data access object, together with
 * the "AuflagenZuPersonZuProdukt" link table, into the shared DsDaten set. Save appends one link
 * row to that loaded link table and writes it in a transaction. GetDaten therefore has to run
 * before Save, because Save looks the link table up by name in DsDaten. The metadata is an empty
 * DataSet. The _DsMeta override is backed by a static field, so one value is shared by every
 * instance of the class.
 */
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// ------------------------------------------------------------------------
    /// Klasse: eCLib.AuflagenZuPersonChooser
    /// </summary>
    /// <remarks>
    /// ------------------------------------------------------------------------
    /// DataSets contains tables:
    /// 
    /// 
    /// ------------------------------------------------------------------------
    /// </remarks>
    public class AuflagenZuPersonChooser : eCDataLib, IDataLib
    {
        // ---> Variablen
        private static DataSet _dsMeta;
        // <--- Variablen

        // ---> Properties
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }
        // <--- Properties

        // ---> Constructors
        public AuflagenZuPersonChooser()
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
        //1 Person.PK_Person
        public void GetDaten(string[] param)
        {
            // Both tables are first collected in a local set, so DsDaten is only cleared once
            // every query has succeeded; a failing query leaves the previous contents untouched.
            DataSet dsAction = new DataSet();

            try
            {
                IDataAccessObject objAccess = getDataAccessObject("AuflagenZuPersonChooser");
                IDataAccessObject objAccessAuflagenPerson = getDataAccessObject("AuflagenZuPersonZuProdukt");

                dsAction.Tables.Add(objAccess.GetDaten(param));
                // The link table is queried with Guid.Empty rather than the caller's param, so its
                // content does not depend on the chosen person; it supplies the table that Save
                // later appends to.
                dsAction.Tables.Add(objAccessAuflagenPerson.GetDaten(new string[] { Guid.Empty.ToString() }));

                // Clear empties the rows of every table already in DsDaten but keeps the tables,
                // and Merge then refills them, so a second call replaces rows rather than adding
                // to them.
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

        }
        public void Save(Guid PK_AuflagenZuPerson, Guid PK_VerarbeitungsproduktZuVerarbeiter)
        {
            IDataAccessObject objAccessAuflagenPerson = getDataAccessObject("AuflagenZuPersonZuProdukt", true);

            // The indexer returns null when GetDaten has not loaded this table yet, and NewRow on
            // that null then throws a NullReferenceException.
            DataTable dtAuflagenPerson = DsDaten.Tables["AuflagenZuPersonZuProdukt"];

            //Create new row
            DataRow dr = dtAuflagenPerson.NewRow();
            // A fresh Guid becomes the key of the new link row, and both foreign keys come
            // straight from the arguments.
            dr["PK_AuflagenZuPersonZuProdukt"] = Guid.NewGuid();
            dr["FK_AuflagenZuPerson"] = PK_AuflagenZuPerson;
            dr["FK_VerarbeitungsproduktZuVerarbeiter"] = PK_VerarbeitungsproduktZuVerarbeiter;
            dr["Del"] = false;
            // The row is added before the transaction starts, so it stays in DsDaten in Added
            // state even when the write below fails and is rolled back.
            dtAuflagenPerson.Rows.Add(dr);

            try
            {
                BeginnTran();

                // The whole link table is handed to Update, including the rows loaded by GetDaten
                // and every row added by earlier Save calls on the same DsDaten.
                objAccessAuflagenPerson.Update(DsDaten.Tables["AuflagenZuPersonZuProdukt"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                // Rolling back before rethrowing ends the open transaction, so no part of the
                // write is committed.
                RollBackTran();
                throw ex;
            }
        }
        // <--- Functions
    }
}
