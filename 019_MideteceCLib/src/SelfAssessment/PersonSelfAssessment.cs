/*
 * Loads one person row set and one address row set for a self-assessment order and row type, and
 * renames them to "Person" and "Adresse". The other members depend on those local names. GetDaten
 * stores the order key and row type so that the wizard's LoadData can reload with them. Update
 * writes both tables in one transaction. CreateAddress appends an address linked to the first
 * person row. SaveData turns Update failures into error state on the wizard item, and Validate
 * checks no rules.
 */
using System;
using BusinessLayerBase;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IBusinessLayerBase.Authentication;
using Midetec.Core;
using System.Data;
using ValnoVio.eCInterfaces.Wizard;
using ValnoVio.eCInterfaces.Validation;
using IDataAccessLayerBase;

namespace Midetec.eCLib.SelfAssessment
{
    public class PersonSelfAssessment : eCDataLib
        , IDataLib
        , IWizardLogik
        , Validation.BusinessLayer.IBusinessObjectValidation
    {
        #region static variables
        /// <summary>
        /// Static, so all instances share the same meta data set with its lookup tables.
        /// </summary>
        private static System.Data.DataSet _dsMeta;
        #endregion static variables

        #region abstract Member
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #endregion abstract Klassenmember

        public override void GetMetaDaten()
        {
            // Adds two lookup tables, from GetLaender and GetBundeslaender, under the names
            // StLaender and Bundesland.
            DsMeta = new DataSet();
            DsMeta.EnforceConstraints = false;
            DataSet dsMeta = DsMeta;
            dsMeta.Tables.Add(this.GetLaender("StLaender"));
            dsMeta.Tables.Add(this.GetBundeslaender("Bundesland"));
        }

        #region CONSTRUCTOR

        public PersonSelfAssessment()
        {
        }
        #endregion CONSTRUCTOR

        /// <summary>
        /// Guid.Empty until GetDaten runs. LoadData reuses this value, so GetDaten must be called
        /// before the wizard loads.
        /// </summary>
        public Guid FK_SelfAssessmentAuftrag { get; private set; }

        public SelfAssessmentRowType RowType { get; private set; }

        #region IDataLib Members

        void IDataLib.GetDaten(string[] param)
        {
        }
        #endregion

        #region Methods
        public void GetDaten(Guid fk_SelfAssessmentAuftrag, SelfAssessmentRowType rowType)
        {
            this.FK_SelfAssessmentAuftrag = fk_SelfAssessmentAuftrag;
            this.RowType = rowType;

            // The row type is passed as its integer value.
            DataTable dt = addDsTable("Person_SelfAssessment",
                   new string[] { 
                    fk_SelfAssessmentAuftrag.ToString()
                    , ((int)rowType).ToString()
                });
            // Renamed because Update and CreateAddress read the table as "Person", while the data
            // access object is still fetched by its query name.
            dt.TableName = "Person";

            DataTable dtAdresse = addDsTable("Adresse_SelfAssessment",
                  new string[] { 
                    fk_SelfAssessmentAuftrag.ToString()
                    , ((int)rowType).ToString()
                });
            dtAdresse.TableName = "Adresse";


            mergeMetadatenToDsDaten();
        }

        public void Update()
        {
            try
            {
                // Both updates share one transaction, so a failure in either rolls back both. The
                // bare throw passes the original exception on.
                BeginnTran();
                IDataAccessObject DAO = getDataAccessObject("Person_SelfAssessment", true);
                DAO.User = this.User;
                DAO.Update(DsDaten.Tables["Person"]);
                IDataAccessObject DAOAdresse = getDataAccessObject("Adresse_SelfAssessment", true);
                DAOAdresse.User = this.User;
                DAOAdresse.Update(DsDaten.Tables["Adresse"]);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Needs GetDaten first and at least one person row, because Rows[0] throws on an empty
        /// table. The new row takes its person key and order key from that first row and is marked
        /// as ModifiedData.
        /// </summary>
        public DataRow CreateAddress()
        {
            DataRow newAdresseRow = DsDaten.Tables["Adresse"].NewRow();
            newAdresseRow["PK_Adresse"] = Guid.NewGuid();
            newAdresseRow["FK_Person"] = DsDaten.Tables["Person"].Rows[0]["PK_Person"];
            newAdresseRow["FK_SelfAssessmentAuftrag"] = DsDaten.Tables["Person"].Rows[0]["FK_SelfAssessmentAuftrag"];
            newAdresseRow["RowType"] = SelfAssessmentRowType.ModifiedData; 
            DsDaten.Tables["Adresse"].Rows.Add(newAdresseRow);
            return newAdresseRow;
        }
        #endregion Methods

        #region IWizardLogik
        public void LoadData(Guid pk_Wizard, Guid fk_Objekt)
        {
            // Ignores both arguments and reloads from the order key and row type stored by the
            // last GetDaten.
            this.GetDaten(this.FK_SelfAssessmentAuftrag, this.RowType);
        }

        /// <summary>
        /// Catches every exception from Update and records its message on the item. The return
        /// value is true only when no error was set.
        /// </summary>
        public bool SaveData(WizardItem item)
        {
            try
            {
                this.Update();
                item.HasError = false;
                item.LastError = null;
            }
            catch (Exception e)
            {
                item.HasError = true;
                item.LastError = e.Message;
            }
            return !item.HasError;
        }
        #endregion IWizardLogik

        #region IBusinessObjectValidation

        /// <summary>
        /// Returns an empty result, so validation always passes.
        /// </summary>
        public IValidationResults Validate(ValidatorArguments args)
        {
            ValidationResults validationResult = new ValidationResults();

            return validationResult;
        }
        #endregion IBusinessObjectValidation
    }
}
