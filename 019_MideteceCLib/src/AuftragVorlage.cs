/*
 * Handles order templates. GetDaten loads a template and its Auftragnehmer rows by the same param,
 * CheckAuftragVorlageExists runs the existence query for a template name and client and returns
 * the raw result, and Update writes whichever of the expected tables are present in DsDaten in one
 * transaction. GetDaten stages its results in the DataSet it assigns to DsMeta, so the loaded
 * tables also sit in the metadata set until GetMetaDaten replaces it.
 */
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// ------------------------------------------------------------------------
    /// Klasse: eCLib.AuftragVorlage
    /// </summary>
    /// <remarks>
    /// ------------------------------------------------------------------------
    /// DataSets contains tables:
    /// 
    /// 
    /// ------------------------------------------------------------------------
    /// </remarks> 
    public class AuftragVorlage : eCDataLib, IDataLib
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
        public AuftragVorlage()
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
        /// <summary>
        /// Check whether the AuftragVorlage already exists
        /// </summary>
        /// <param name="strAuftragsVorlage"></param>
        /// <param name="FK_Mandant"></param>
        /// <returns></returns>
        public DataTable CheckAuftragVorlageExists(string strAuftragsVorlage, int FK_Mandant)
        {
            DataTable dtTable = new DataTable();

            try
            {
                IDataAccessObject objCheckAuftragVorlageExists = getDataAccessObject("CheckAuftragVorlageExists");

                // The name and the client number are passed as the two string parameters, the
                // number through int.ToString. Interpreting the returned rows is left to the
                // caller.
                dtTable = objCheckAuftragVorlageExists.GetDaten(new string[] { strAuftragsVorlage, FK_Mandant.ToString() });
                // The result is renamed CheckAuftragVorlageExists, whatever name the query gave
                // it.
                dtTable.TableName = "CheckAuftragVorlageExists";
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dtTable;
        }
        public void GetDaten(string[] param)
        {
            // DsMeta is replaced by a new DataSet that also serves as the staging set, so after
            // the call DsMeta holds these two tables as well as DsDaten.
            DsMeta = new DataSet();
            DataSet dsAction = DsMeta;
            try
            {
                IDataAccessObject objAccessAuftragVorlage = getDataAccessObject("AuftragVorlage");
                IDataAccessObject objAccessAuftragnehmerVorlage = getDataAccessObject("AuftragnehmerVorlage");
                // Only the Auftragnehmer access object receives Sprache and User; the template
                // query runs without them.
                objAccessAuftragnehmerVorlage.Sprache = Sprache;
                objAccessAuftragnehmerVorlage.User = User;


                dsAction.Tables.Add(objAccessAuftragVorlage.GetDaten(param));
                dsAction.Tables.Add(objAccessAuftragnehmerVorlage.GetDaten(param));

                // Clear keeps the tables and drops their rows, and Merge refills them from the
                // staged set.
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
            try
            {
                IDataAccessObject objAccessAVORLAGE = getDataAccessObject("AuftragVorlage", true);
                IDataAccessObject objAccessANVORLAGE = getDataAccessObject("AuftragnehmerVorlage", true);

                BeginnTran();

                // Each table is written only if DsDaten contains it. Tables named Auftrag and
                // Auftragnehmer are written through the template access objects, Auftrag through
                // the same object as AuftragVorlage.
                if (DsDaten.Tables.Contains("AuftragVorlage")) objAccessAVORLAGE.Update(DsDaten.Tables["AuftragVorlage"]);
                if (DsDaten.Tables.Contains("Auftrag")) objAccessAVORLAGE.Update(DsDaten.Tables["Auftrag"]);
                if (DsDaten.Tables.Contains("Auftragnehmer")) objAccessANVORLAGE.Update(DsDaten.Tables["Auftragnehmer"]);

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
