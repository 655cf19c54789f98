/*
 * Loads order templates together with the mapping rows of the "AuftragType" and "Project" tables.
 * Each table's DefaultView shows only the rows of the template that is currently selected. Update
 * saves both tables in one transaction.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;

namespace Midetec.eCLib
{
    /// <summary>
    /// businesslibrary eCert
    /// </summary>
    public class AuftragsVorlageMantisMapping : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so all instances share one metadata set.
        /// </summary>
        private static System.Data.DataSet _dsMeta;

        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region GetMetaDaten
        public override void GetMetaDaten()
        {
            DsMeta = new System.Data.DataSet();
            var dsD = DsMeta;
        }
        #endregion

        #region GetDaten
        public void GetDaten(string[] param)
        {
            DsDaten.Clear();
            // Loads the template search with no parameters, under the table name "AuftragVorlage".
            DsDaten.Merge(base.FillDatenTable("AuftragSucheVorlage", "AuftragVorlage", (string[])null));

            GetDatenMantisToAuftragVorlage(Guid.Empty);
        }

        /// <summary>
        /// Liefert die Datentabelle für die Mapingzuordnung für einen Auftragvorlage oder für alle
        /// wenn FK_Vorlage = guid.Empty
        /// </summary>
        /// <param name="FK_Vorlage"></param>
        public void GetDatenMantisToAuftragVorlage(Guid FK_Vorlage)
        {
            // Mapping rows are fetched from the database only once per template. If "AuftragType"
            // already holds rows with this FK_AuftragVorlage, only the view filters below change.
            // Merge adds the new rows next to those already loaded for other templates.
            if (!DsDaten.Tables.Contains("AuftragType") || DsDaten.Tables["AuftragType"].Select("FK_AuftragVorlage='" + FK_Vorlage.ToString() + "'").Length == 0)
            {
                DsDaten.Merge(base.FillDatenTable("MantisToAuftragVorlage", "AuftragType", new string[] { FK_Vorlage.ToString(), "AZ Mantis AuftragType" }));
                DsDaten.Merge(base.FillDatenTable("MantisToAuftragVorlage", "Project", new string[] { FK_Vorlage.ToString(), "Project" }));
            }
            // Both views use the same key, so they always show the same template. The tables
            // underneath still hold every template loaded so far, and those are the rows Update
            // writes.
            DsDaten.Tables["AuftragType"].DefaultView.RowFilter = "FK_AuftragVorlage='" + FK_Vorlage.ToString() + "'";
            DsDaten.Tables["Project"].DefaultView.RowFilter = "FK_AuftragVorlage='" + FK_Vorlage.ToString() + "'";

        }

        public void GetMantisBugs()
        {
            if (DsDaten.Tables.Contains("MantisBugs")) DsDaten.Tables["MantisBugs"].Clear();
            IDataAccessLayerBase.IDataAccessObject accObj = getDataAccessObject("MantisBugs");
            DsDaten.Merge(accObj.GetDaten());
        }
        #endregion

        #region Update
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject accObj = getDataAccessObject("MantisToAuftragVorlage", true);
            try
            {
                BeginnTran();
                // Both tables are written through the same access object and committed together,
                // so a failure in either one rolls back both.
                accObj.Update(DsDaten.Tables["AuftragType"]);
                accObj.Update(DsDaten.Tables["Project"]);
                CommitTran();
            }
            catch (System.Exception exp)
            {
                RollBackTran();
                throw exp;
            }
        }
        #endregion
    }
}
