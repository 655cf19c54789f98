/*
 * Loads the order search templates and their linked Auftragnehmer rows into DsDaten through the
 * base helper addDsTable, and writes both tables back in one transaction. The metadata set holds a
 * single lookup table from GetHilfsDatenLeer and is shared by all instances through the static
 * field.
 */
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// ------------------------------------------------------------------------
    /// Klasse: eCLib.AuftragSucheVorlage
    /// </summary>
    /// <remarks>
    /// ------------------------------------------------------------------------
    /// DataSets contains tables:
    /// 
    /// 
    /// ------------------------------------------------------------------------
    /// </remarks> 
    public class AuftragSucheVorlage : eCDataLib, IDataLib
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
        public AuftragSucheVorlage()
            : base() { }
        #endregion Constructors

        #region Functions
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {
                ds.Tables.Add(GetHilfsDatenLeer("AZ Mantis AuftragType", eCDataLib.StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;

            }
        }
        public void GetDaten(string[] param)
        {
            // The Auftragnehmer link table is loaded without parameters; only the template table
            // is filtered by param.
            addDsTable("AuftragnehmerAuftragSucheVorlage");
            addDsTable("AuftragSucheVorlage", param);
        }
        public void Update()
        {
            try
            {
                IDataAccessObject objAccessAuftragSucheVorlage = getDataAccessObject("AuftragSucheVorlage");
                IDataAccessObject objAccessAuftragnehmerAuftragSucheVorlage = getDataAccessObject("AuftragnehmerAuftragSucheVorlage");

                // The template table is written before its Auftragnehmer links, and a failure in
                // either rolls back both. Both tables are looked up by name, so GetDaten must have
                // loaded them.
                BeginnTran();
                objAccessAuftragSucheVorlage.Update(DsDaten.Tables["AuftragSucheVorlage"]);
                objAccessAuftragnehmerAuftragSucheVorlage.Update(DsDaten.Tables["AuftragnehmerAuftragSucheVorlage"]);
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
