/*
 * Holds one SelfAssessment row keyed by the given order id and checks checklist validity for a
 * self-assessment. GetDaten loads the row and, when none exists, adds a blank in-memory row with
 * that key, which Update then writes inside a transaction. The validity methods query named tables
 * through addDsTable, each with the id, the mode as an integer and a null third parameter. The
 * wizard's SaveData calls Update.
 */
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using System;
using System.Data;
using ValnoVio.eCInterfaces.Wizard;
using IDataAccessLayerBase;
namespace Midetec.eCLib.SelfAssessment
{
    public class SelfAssessment : eCDataLib
        , IDataLib
        , IWizardLogik
    {
        #region Konstructoren

        public SelfAssessment()
        { }
        #endregion Konstructoren
        #region static Variables
        /// <summary>
        /// Used both as the table name in the data set and as the data access object name.
        /// </summary>
        public const string _SelfAssessment = "SelfAssessment";
        private static System.Data.DataSet _dsMeta;
        #endregion static Variables
        #region abstract Member
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DataSet dsMeta = DsMeta = new DataSet();
        }
        #endregion abstract Klassenmember

        #region Schnittstelleneigenschaften

        public DataTable Dt_SelfAssessment
        {
            // Null until GetDaten has added the table.
            get { return DsDaten.Tables[_SelfAssessment]; }
        }

        public DataTable DtKontrolleChecklisteValid
        {
            get { return DsDaten.Tables["KontrolleChecklisteValid"]; }
        }


        #endregion Schnittstelleneigenschaften
        #region Schnittstellenfunktionen

        void IDataLib.GetDaten(string[] param)
        {
        }

        public void GetDaten(Guid pk_KonZertSammelAuftrag)
        {
            // When nothing is stored for this id, a new row with PK_SelfAssessment set to the same
            // id and an empty remark is added. It stays in Added state for the next Update.
            DataTable table = addDsTable(_SelfAssessment, new string[] { pk_KonZertSammelAuftrag.ToString()});
            if(table.Rows.Count == 0)
            {
                DataRow newRow = table.NewRow();
                newRow["PK_SelfAssessment"] = pk_KonZertSammelAuftrag;
                newRow["Anmerkung"] = string.Empty;
                table.Rows.Add(newRow);
            }

            mergeMetadatenToDsDaten();
        }

        public void Update()
        {
            // The data access object is fetched before the transaction begins. The transaction
            // covers only the update call.
            IDataAccessObject DAO = getDataAccessObject(_SelfAssessment,true);

            try
            {
                BeginnTran();
                DAO.Update(Dt_SelfAssessment);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Returns false as soon as one check yields rows. The custom-field query runs only when
        /// the first query returns no rows, and true means both came back empty.
        /// </summary>
        public bool IsKontrolleChecklisteValid(
            Guid pk_SelbstAusfkunft
            , ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum modus)
        {
            DataTable dtInvalidItems = addDsTable("KontrolleChecklisteValid", new string[3]{pk_SelbstAusfkunft.ToString(),((int)modus).ToString(), null});
            if (dtInvalidItems.Rows.Count > 0)
                return false;
            DataTable customFieldTable = addDsTable("KontrolleChecklisteCustomFieldsValid", new string[3] { pk_SelbstAusfkunft.ToString(), ((int)modus).ToString(), null });
            if (customFieldTable.Rows.Count > 0)
                return false;
            return true;
        }

        public System.Data.DataTable GetKontrolleChecklisteValid(
            Guid pk_SelbstAusfkunft
            , ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum modus)
        {
            // Same query as the first check in IsKontrolleChecklisteValid, but the rows are
            // returned instead of counted.
            return addDsTable("KontrolleChecklisteValid", new string[3] { pk_SelbstAusfkunft.ToString(), ((int)modus).ToString(), null });
        }

        public System.Data.DataTable GetSchemeSpecificDataValid(
          Guid pk_SelbstAusfkunft
          , ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum modus)
        {
            return addDsTable("SchemeSpecificDataValid", new string[3] { pk_SelbstAusfkunft.ToString(), ((int)modus).ToString(), null });
        }

        void IWizardLogik.LoadData(Guid pk_Wizard, Guid fk_Objekt)
        {
        }

        bool IWizardLogik.SaveData(WizardItem item)
        {
            // Always returns true when Update succeeds. Exceptions pass on to the caller instead
            // of being stored on the item.
            Update();
            return true;
        }
        #endregion Schnittstellenfunktionen
    }
}
