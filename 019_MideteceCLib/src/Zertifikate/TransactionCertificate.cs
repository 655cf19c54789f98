/*
 * Handles one TCDruck print record and its child tables, chosen by Modus: "ARM" loads and writes
 * supplier sales-transaction links, any other value the KDL and raw-product links. GetDaten and
 * Update test Modus separately, so it has to hold the same value across both calls. Languages,
 * templates and units sit in a static metadata DataSet shared by all instances.
 */
using ValnoVio.eCInterfaces;
using System;
using IDataAccessLayerBase;
using BusinessLayerBase;
using System.Data;
using ValnoVio.Shared;
using System.Linq;
using System.Windows.Forms;
using GemBox.Spreadsheet;

namespace Midetec.eCLib.Zertifikate
{
    /// <summary>
    /// Summary description for TransactionCertificate.
    /// </summary>
    public class TransactionCertificate : eCDataLib, IDataLib
    {
        #region Members

        private static DataSet _dsMeta;

        #endregion

        override protected DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        /// <summary>
        /// Modus set to "ARM" creates an ARM Certificate, otherwise a Transactional Certificate
        /// </summary>
        public string Modus { get; set; }

        /// <summary>
        /// The comparison is exact: "arm" is neither ARM nor default, and "" is not default either.
        /// </summary>
        public bool IsDefault { get { return Modus == null; } }

        public bool IsARMCertificate { get { return Modus == "ARM"; } }

        /// <summary>
        /// Reads Finish from the first TCDruck row, so GetDaten must have loaded at least one row;
        /// a DBNull value makes Convert.ToBoolean throw InvalidCastException.
        /// </summary>
        public bool IsFinished { get { return Convert.ToBoolean(DsDaten.Tables["TCDruck"].Rows[0]["Finish"]); } }

        #region MetaDaten
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet ds = DsMeta;

            try
            {
                ds.Tables.Add(GetSprache("VorlageSprache"));
                // Needs DsMeta already assigned, since GetTCDocumentVorlagen reads it; the
                // template table is merged into DsMeta there rather than added here.
                GetTCDocumentVorlagen(new string[] { }, "", null);

                ds.Tables.Add(GetHilfsDatenLeer("Einheit", eCDataLib.StDeletedRow.Show));
            }
            catch (Exception e)
            {
                throw e;
            }

        }
        #endregion

		#region Daten holen
		public void GetDaten(string[] param)
        {
            addDsTable("TCDruck", param);

            if (IsARMCertificate)
            {
                // The ARM link table is added once; later GetDaten calls keep the rows already
                // loaded.
                if (!DsDaten.Tables.Contains("TCDruckZuSupplierManagementSalesTransaction"))
                {
                    addDsTable("TCDruckZuSupplierManagementSalesTransaction", new[] { param[0] });
                }
            }
            else
            {
                RegisterAutoSetPK(addDsTable("TCDruckZuRawProduct", new[] { param[0] }));
                // param[0] is the TCDruck key; new raw-product rows link to it, and a row without
                // FK_Rohprodukt is rejected with NoNullAllowedException.
                DsDaten.Tables["TCDruckZuRawProduct"].Columns["FK_TCDruck"].DefaultValue = param[0];
                DsDaten.Tables["TCDruckZuRawProduct"].Columns["FK_Rohprodukt"].AllowDBNull = false;
            }
        }

		/// <summary>
		/// Update writes TCDruckZuKDL in non-ARM mode, so this runs before Update there; the season
		/// argument may stay null.
		/// </summary>
		public void GetTCDruckZuKDL(string PK_TCDruck, string FK_Person, string FK_Konzertsaison = null)
        {
            addDsTable("TCDruckZuKDL", new string[] { PK_TCDruck, FK_Person, FK_Konzertsaison });
        }
        #endregion

        #region Update
        /// <summary>
        /// The header is written before its child tables, all in one transaction; on error it rolls
        /// back and rethrows.
        /// </summary>
        public void Update()
        {
            try
            {
                BeginnTran();

                IDataAccessObject daoTransactionCertificateKopf = getDataAccessObject("TCDruck", true);
                daoTransactionCertificateKopf.Update(DsDaten.Tables["TCDruck"]);

                if (IsARMCertificate)
                {
                    IDataAccessObject daoTransactionCertificateSupplier = getDataAccessObject("TCDruckZuSupplierManagementSalesTransaction", true);
                    daoTransactionCertificateSupplier.Update(DsDaten.Tables["TCDruckZuSupplierManagementSalesTransaction"]);
                }
                else
                {
                    IDataAccessObject daoTransactionCertificatePosition = getDataAccessObject("TCDruckZuKDL", true);
                    daoTransactionCertificatePosition.Update(DsDaten.Tables["TCDruckZuKDL"]);

                    IDataAccessObject daoTransactionCertificateRawProduct = getDataAccessObject("TCDruckZuRawProduct", true);
                    daoTransactionCertificateRawProduct.Update(DsDaten.Tables["TCDruckZuRawProduct"]);
                }

                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }
        #endregion
        #region GetDocumentVorlagen

        public void GetTCDocumentVorlagen(string[] KDLs, string Sprache, string modus)
        {
            if (DsMeta.Tables.Contains("hilTCDruckVorlagen"))
                DsMeta.Tables["hilTCDruckVorlagen"].Clear();

            IDataAccessObject daoTCDocumentVorlagen = getDataAccessObject("TCDruckVorlagen");

            // KDL ids are joined with '|', e.g. {"a","b"} becomes "a|b"; the empty list from
            // GetMetaDaten gives "".
            DataTable dt = daoTCDocumentVorlagen.GetDaten(new string[] { String.Join("|", KDLs), Sprache, modus });
            dt.TableName = "hil" + dt.TableName;
            InsertRowForNothingSelected(dt);

            // Merging into the cleared table keeps the same DataTable instance in DsMeta across
            // reloads; the first load adds the table instead.
            if (DsMeta.Tables.Contains("hilTCDruckVorlagen"))
                DsMeta.Tables["hilTCDruckVorlagen"].Merge(dt);
            else
                DsMeta.Merge(dt);
        }

		#endregion

	}
}
