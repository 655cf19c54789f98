/*
 * Keeps validation definitions in DsDaten as a DataValidation table with two child tables,
 * DataValidationZuParameters and DataValidationZuModul, both linked to it by FK_DataValidation.
 * GetDatenValidationEngine loads only the validation and parameter rows. GetDaten loads all three
 * tables plus the Module helper table. One of them must run before rows are added, because
 * AddParameter relies on the relation they create. AddValidation and AddParameter build new rows
 * in memory, AddPersonSubFormValidation combines them for one object type, and Update writes all
 * three tables inside one transaction.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using IDataAccessLayerBase;
using Midetec.Core;

namespace Midetec.eCLib
{
    /// <summary>
    /// Data-Validation 
    /// </summary>
    public class DataValidation : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {

        #region IDatalib Members
        public DataValidation()
        {
        }

        /// <summary>
        /// Lädt die Metadaten (Nur für Intern)
        /// </summary>
        public override void GetMetaDaten()
        { 
            DataSet dsMetaTemp = DsMetaDaten;

            try
            {
                #region Lookup Tabellen FK

                // hier kommt nichts

                #endregion 
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Lädt die Daten
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            // Loading by a parameter array is not offered here; callers fill DsDaten through
            // GetDaten() or GetDatenValidationEngine() instead.
            throw new System.NotSupportedException();
        }


        /// <summary>
        /// Lädt die Daten für die ValidationEngine
        /// </summary>
        public void GetDatenValidationEngine()
        {

            // DataSet.Clear drops the rows of every table but keeps the tables and relations, so
            // rows from an earlier load are not mixed with the newly merged ones.
            DsDaten.Clear();
            
            IDataAccessLayerBase.IDataAccessObject doaValidation = getDataAccessObject("DataValidation");
            IDataAccessLayerBase.IDataAccessObject doaParameter = getDataAccessObject("DataValidationZuParameters");

            // Both sources are queried with an empty parameter array; on the first load Merge
            // creates the tables in DsDaten, and on later loads it fills the existing ones.
            DsDaten.Merge(doaValidation.GetDatenSuche(new string[0]));
            DsDaten.Merge(doaParameter.GetDatenSuche(new string[0]));

            // The relation is added only if it does not exist yet, so the data can be loaded
            // again on the same instance.
            if (!DsDaten.Relations.Contains("DataValidation_DataValidationZuParameter"))
                DsDaten.Relations.Add("DataValidation_DataValidationZuParameter",
                DsDaten.Tables["DataValidation"].Columns["PK_DataValidation"],
                DsDaten.Tables["DataValidationZuParameters"].Columns["FK_DataValidation"]);

            // A cascading delete rule means that deleting a DataValidation row also deletes its
            // parameter rows in DsDaten, so no child row is left behind without its parent.
            DsDaten.Relations["DataValidation_DataValidationZuParameter"].ChildKeyConstraint.DeleteRule = Rule.Cascade;
        }


        /// <summary>
        /// Lädt die Daten
        /// </summary>
        public void GetDaten()
        {

            DsDaten.Clear();
            
            IDataAccessLayerBase.IDataAccessObject doaValidation = getDataAccessObject("DataValidation");
            IDataAccessLayerBase.IDataAccessObject doaParameter = getDataAccessObject("DataValidationZuParameters");
            IDataAccessLayerBase.IDataAccessObject doaModul = getDataAccessObject("DataValidationZuModul");

            // Unlike GetDatenValidationEngine, this loads the tables through GetDaten and also
            // loads the module assignments, which Update writes back.
            DsDaten.Merge(doaValidation.GetDaten());
            DsDaten.Merge(doaParameter.GetDaten());
            DsDaten.Merge(doaModul.GetDaten());

            if (!DsDaten.Relations.Contains("DataValidation_DataValidationZuParameter"))
                DsDaten.Relations.Add("DataValidation_DataValidationZuParameter",
                DsDaten.Tables["DataValidation"].Columns["PK_DataValidation"],
                DsDaten.Tables["DataValidationZuParameters"].Columns["FK_DataValidation"]);

            DsDaten.Relations["DataValidation_DataValidationZuParameter"].ChildKeyConstraint.DeleteRule = Rule.Cascade;

            //spez
            if (!DsDaten.Relations.Contains("DataValidation_DataValidationZuModul"))
                DsDaten.Relations.Add("DataValidation_DataValidationZuModul",
                DsDaten.Tables["DataValidation"].Columns["PK_DataValidation"],
                DsDaten.Tables["DataValidationZuModul"].Columns["FK_DataValidation"]);

            // Module assignments are deleted together with their DataValidation row, in the same
            // way as the parameters.
            DsDaten.Relations["DataValidation_DataValidationZuModul"].ChildKeyConstraint.DeleteRule = Rule.Cascade;



            //spez. Hilfstabelle
            addDsTable("Module");

            // RegisterAutoSetPK receives the table objects, so it can only be called after the
            // merges have created all three tables.
            RegisterAutoSetPK(DsDaten.Tables["DataValidation"]);
            RegisterAutoSetPK(DsDaten.Tables["DataValidationZuParameters"]);
            RegisterAutoSetPK(DsDaten.Tables["DataValidationZuModul"]);
        }


        /// <summary>
        /// Datenbank-Update
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject doaValidation = getDataAccessObject("DataValidation", true);
            IDataAccessLayerBase.IDataAccessObject doaParameter = getDataAccessObject("DataValidationZuParameters", true);
            IDataAccessLayerBase.IDataAccessObject doaModul = getDataAccessObject("DataValidationZuModul", true);

            try
            {
                BeginnTran();

                // The parent table is written first, followed by the two child tables whose rows
                // point to it through FK_DataValidation.
                doaValidation.Update(ValidationTable);
                doaParameter.Update(ValidationParameterTable);
                doaModul.Update(ValidationModulTable);

                CommitTran();
            }
            catch(Exception ex)
            {
                // A failure in any of the three writes rolls back the transaction opened by
                // BeginnTran before the exception is passed on to the caller.
                RollBackTran();
                throw ex;
            }   
        }

        /// <summary>
        /// Returns null until a load has created the DataValidation table in DsDaten.
        /// </summary>
        public DataTable ValidationTable
        {
            get
            {
                return DsDaten.Tables["DataValidation"];
            }
        }

        public DataTable ValidationParameterTable
        {
            get
            {
                return DsDaten.Tables["DataValidationZuParameters"];
            }
        }

        /// <summary>
        /// Only the parameterless GetDaten loads this table; after GetDatenValidationEngine alone
        /// it is either missing or left empty by Clear.
        /// </summary>
        public DataTable ValidationModulTable
        {
            get
            {
                return DsDaten.Tables["DataValidationZuModul"];
            }
        }


        /// <summary>
        /// The object key, name and type are set only when FK_Objekt is not Guid.Empty; otherwise
        /// the row is added with those columns untouched. The returned row is meant to be passed as
        /// parent to AddParameter.
        /// </summary>
        public DataRow AddValidation(Guid FK_Objekt, string objectName, ValidationObjectType objektTyp)
        {
            DataRow rowValidation = ValidationTable.NewRow();

            if (FK_Objekt != Guid.Empty)
            {
                rowValidation["FK_Objekt"] = FK_Objekt;
                rowValidation["Objektname"] = objectName;
                rowValidation["Objekttyp"] = (int)objektTyp;
            }

            ValidationTable.Rows.Add(rowValidation);

            return rowValidation;
        }

        public void AddPersonSubFormValidation(Guid FK_PersonSubForm, string name)
        {
            // Both parameters are marked as required and get no usage text; only the second one
            // has a preset value.
            DataRow rowValidation = AddValidation(FK_PersonSubForm, name, ValidationObjectType.PersonSubForm);

            AddParameter(rowValidation, "@PK_Person", null, null, true);
            AddParameter(rowValidation, "@PK_PersonSubFormValidierung", "{REF:ID}", null, true);
        }

        /// <summary>
        /// rowValidation must be a row of ValidationTable, and the relation created by one of the
        /// load methods must already exist so that SetParentRow can link the two rows.
        /// </summary>
        public DataRow AddParameter(DataRow rowValidation, string name, string value, string usage, bool required)
        {
            DataRow rowParameter = ValidationParameterTable.NewRow();

            // SetParentRow copies the parent's PK_DataValidation into FK_DataValidation through
            // the relation between the two tables, before the new row is added to its table.
            rowParameter.SetParentRow(rowValidation);
            rowParameter["ParameterName"] = name;
            rowParameter["ParameterValue"] = value;
            rowParameter["ParameterUsage"] = usage;
            rowParameter["Required"] = required;

            ValidationParameterTable.Rows.Add(rowParameter);

            return rowParameter;
        }

        #endregion

    }
}
