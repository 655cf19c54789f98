/*
 * Loads and saves discount models and their categories as two tables in one shared dataset.
 * GetDaten registers both tables for automatic primary keys and sets their column defaults. Update
 * writes both tables back inside one transaction.
 */
using System;
using Midetec.eCDal;
using Midetec.eCLib;
using ValnoVio.eCInterfaces;


namespace Midetec.eCLib
{
    /// <summary>
    /// Zuständigkeitsmodelle zur Ermittlung der Prämiennachlässe
    /// </summary>
    public class DiscountModel : eCDataLib, IDataLib
    {
        #region Konstanten

        #endregion //Konstanten

        #region Properties

        #endregion //Properties

        #region Konstruktoren

        public override void GetMetaDaten()
        {
        }
        public void GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Daten aus holen
        /// </summary>
        public void GetDaten()
        {
            var daK = getDataAccessObject("DiscountModel");
            var daKIFS = getDataAccessObject("DiscountModelCategory");
            // Daten holen
            this.RegisterAutoSetPK(
                this.addDsTable("DiscountModel")
                );
            this.RegisterAutoSetPK(
                this.addDsTable("DiscountModelCategory")
                );

            // New rows created after this point start active, and new category rows start at a
            // percentage of 0, so those fields need not be filled in by hand.
            DsDaten.Tables["DiscountModel"].Columns["Aktiv"].DefaultValue = true;
            DsDaten.Tables["DiscountModelCategory"].Columns["Percentage"].DefaultValue = 0;
        }


        #endregion //Konstruktoren

        #region Methoden

        /// <summary>
        /// Speichert Einstellungen
        /// </summary>
        public void Update()
        {
            var daK = getDataAccessObject("DiscountModel", true);
            var daKIFS = getDataAccessObject("DiscountModelCategory", true);

            // update records
            try
            {
                // The model table is written before the category table, and both share one
                // transaction. If either write throws, neither is committed, and the exception is
                // rethrown to the caller after rollback.
                BeginnTran();
                daK.Update(DsDaten.Tables["DiscountModel"]);
                daKIFS.Update(DsDaten.Tables["DiscountModelCategory"]);

                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                // Fehler weitergeben
                throw e;
            }
        }

        #endregion //Methoden
    }
}
