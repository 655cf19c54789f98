/*
 * Loads and saves sanction-level models and their levels as a parent-child pair. GetMetaDaten
 * builds the shared lookup tables, including a time-unit table keyed on its first column. GetDaten
 * adds the model and level tables to DsDaten, links them by a relation and merges the lookups in.
 * Update writes models before levels in one transaction, relying on the table order GetDaten
 * produced.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// SanktionsStufe
    /// </summary>
    public class SanktionsStufe: eCDataLib, IDataLib
    {
        #region Attribute

        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #endregion
        #region Kontruktoren
        public SanktionsStufe()
        {

        }
        #endregion
        #region Metadaten
        public override void GetMetaDaten()
        {
            try
            {
                DsMeta = new DataSet();
                DataSet dsHeader = DsMeta;
                DataTable dt = GetHilfsDatenText("ZeitEinheit", true);
                // A primary key on the first column lets rows be found and merged by key instead
                // of being appended.
                dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };
                dsHeader.Tables.Add(dt);
                dsHeader.Tables.Add(GetHilfsDaten("SanktionsStufenModell", StDeletedRow.Show));
                dsHeader.Tables.Add(GetHilfsDatenLeer("ChecklistenBerechungsart", StDeletedRow.Show));
                dsHeader.Tables.Add(GetHilfsDatenLeer("Farben", StDeletedRow.Show));

                IDataAccessObject daVorlagenZusatzTexteListe = getDataAccessObject("VorlagenZusatzTexteListe", true);
                dsHeader.Tables.Add(daVorlagenZusatzTexteListe.GetDaten());
             
            }
            catch (Exception theException)
            {
                throw theException;
            }
        }
        #endregion
        #region Daten
        public void GetDaten(string[] param)
        {
            try
            {
                IDataAccessObject daSanktionsstufenModell = getDataAccessObject("SanktionsstufenModell", true);
                IDataAccessObject daSanktionsStufe = getDataAccessObject("SanktionsStufe", true);
                DsDaten.Tables.Add(daSanktionsstufenModell.GetDaten());
                DsDaten.Tables.Add(daSanktionsStufe.GetDaten());

                // A value longer than 1000 characters assigned to Anmerkung is rejected with an
                // ArgumentException.
                DsDaten.Tables["SanktionsstufenModell"].Columns["Anmerkung"].MaxLength = 1000;

                // The relation ties each level to its model through PK and FK. By default it also
                // adds a foreign-key constraint, so while constraints are enforced, a level whose
                // FK matches no loaded model cannot be added.
                DsDaten.Relations.Add
                   ("SanktionsstufenModellSanktionsStufe"
                   , DsDaten.Tables["SanktionsstufenModell"].Columns["PK_SanktionsstufenModell"]
                   , DsDaten.Tables["SanktionsStufe"].Columns["FK_SanktionsstufenModell"]
                   );
                // The lookup tables are merged into DsDaten so data and lookups live in one
                // DataSet.
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception theException)
            {
                throw theException;
            }
        }
        #endregion
        #region Update
        public void Update()
        {
            try
            {
                IDataAccessObject daSanktionsstufenModell = getDataAccessObject("SanktionsstufenModell", true);
                IDataAccessObject daSanktionsStufe = getDataAccessObject("SanktionsStufe", true);
                BeginnTran();
                // Tables[0] and Tables[1] are the model and level tables only because GetDaten
                // added them in that order. Models are saved first so new levels can refer to
                // them.
                daSanktionsstufenModell.Update(DsDaten.Tables[0]);
                daSanktionsStufe.Update(DsDaten.Tables[1]);
                CommitTran();
            }
            catch (Exception theException)
            {
                RollBackTran();
                throw theException;
            }
        }
        #endregion
    }
}
