/*
 * Handles requests to move a certificate holder to a new Kontrollstelle, plus the dashboards
 * around them. Read methods fill named tables in DsDaten through data access objects, and the
 * table properties read those tables back by the same names. Each write method opens a
 * transaction, runs one stored procedure or DAO update, and commits. On any exception it rolls
 * back and rethrows. InsertNewTransfer creates a request in status Requested. DoActualTransfers
 * runs the batch procedure, and TransferCertificateSetReportForReminder links a report document to
 * a transfer.
 */
using System;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{

    public class CocTransfer : eCDataLib, IDataLib
    {

        /// <summary>
        /// Status keys stored in the database; InsertNewTransfer writes Requested through an int
        /// cast, so these values must match the status keys there.
        /// </summary>
        public enum COCTransferStatus
        { Accepted = 3131134, Declined = 3131135, Requested = 3131133 }


        /// <summary>
        /// Holds the inputs for one PDF generation call as settable properties; this class declares
        /// it but never creates one itself.
        /// </summary>
        public class GeneratePDFArgs
        {
            public string filename { get; set; }
            public CocTransfer.CoCTransferPdf CoCTransferKeys{ get; set; }
            public string betreff { get; set; }
            public string vorlage { get; set; }
            public string sprache { get; set; }
            public string fk_Documentvorlage { get; set; }
        }


        /// <summary>
        /// Key set that names one transfer, the acting user, the certificate holder and the output
        /// language.
        /// </summary>
        public class CoCTransferPdf
        {
            public Guid PK_CoCTransfer { get; set; }
            public Guid FK_User { get; set; }
            public Guid FK_PersonCertificateHolder { get; set; }
            public string Sprache { get; set; }
        }


        public const string DataTableCocTransfer = "CocTransfer";

        public const string DataTableCocTransferDashboard = "COCTransferDashboard";

        public const string DataTableCocCertificationDashboard = "COCCertificationDashboard";

        public const int COCTransferStatusStArt = 3131132;

        /// <summary>
        /// Like DtCocTransferDashboard and DtCocTransfer, this finds its table by name in DsDaten
        /// and yields null until the matching load method has run.
        /// </summary>
        public System.Data.DataTable DtCocCertDashboard
        {
            get
            {
                return DsDaten.Tables[DataTableCocCertificationDashboard];
            }
        }

        public System.Data.DataTable DtCocTransferDashboard
        {
            get
            {
                return DsDaten.Tables[DataTableCocTransferDashboard];
            }
        }


        /// <summary>
        /// Liefert alle Zertifikate die an andere CB übertragen werden können
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable GetReadyToTransferData()
        {
            // Runs the COCTransferReadyToTransfer query with no parameters and returns the table
            // that addDsTable hands back.
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("COCTransferReadyToTransfer");
            return addDsTable(dao.GetDaten("COCTransferReadyToTransfer"));
        }


        public System.Data.DataTable DtCocTransfer
        {
            get
            {
                return DsDaten.Tables[DataTableCocTransfer];
            }
        }


        // ------------------------------------------------------------
        public override void GetMetaDaten()
        {
            System.Data.DataSet dsMeta = DsMeta = new System.Data.DataSet();
        }

        // ------------------------------------------------------------
        public void GetDaten(System.Guid PK_COCTransfer)
        {
            IDataAccessLayerBase.ProzedurParameterCollection paraColl = new IDataAccessLayerBase.ProzedurParameterCollection();
            
            paraColl.Add("@PK_COCTransfer", PK_COCTransfer);

            // Loads the one transfer with this key into the CocTransfer table that DtCocTransfer
            // and Update use.
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(DataTableCocTransfer);
            addDsTable(dao.GetDaten(paraColl));
        }


        public void GetDaten(System.Guid? PK_PersonKontrollstelle, bool isKSTAdmin = false)
        {
            IDataAccessLayerBase.ProzedurParameterCollection paraColl = new IDataAccessLayerBase.ProzedurParameterCollection();

            // A null key is passed through unchanged; the flag goes to the procedure as
            // @KontrollstellenAdmin.
            paraColl.Add("@PK_PersonKontrollstelle", PK_PersonKontrollstelle);
            paraColl.Add("@KontrollstellenAdmin", isKSTAdmin);

            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(DataTableCocTransferDashboard);
            addDsTable(dao.GetDaten(paraColl));
        }

        public void GetDatenCocCertDashboard(System.Guid? PK_PersonKontrollstelle, bool isKSTAdmin = false, DateTime dtFrom = new DateTime())
        {
            IDataAccessLayerBase.ProzedurParameterCollection paraColl = new IDataAccessLayerBase.ProzedurParameterCollection();

            paraColl.Add("@PK_PersonKontrollstelle", PK_PersonKontrollstelle);
            paraColl.Add("@KontrollstellenAdmin", isKSTAdmin);
            paraColl.Add("@dtVon", dtFrom);

            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(DataTableCocCertificationDashboard);
            addDsTable(dao.GetDaten(paraColl));
        }


        public void InsertNewTransfer(
            Guid FK_PersonCertificateHolder,
            int FK_Zertifikatstyp,
            Guid FK_PersonKSTneu, Guid FK_PersonKSTalt,
            DateTime ReplyUntil,
            string comment,
            string additionalReminderRecipients)
        {
            try
            {
                // The insert runs in its own transaction: a failure in building parameters or in
                // the procedure rolls it back, and the exception then reaches the caller.
                BeginnTran();
                IDataAccessLayerBase.ProzedurParameterCollection paraColl = new IDataAccessLayerBase.ProzedurParameterCollection();

                // The new transfer key is created here with GuidEx.NewCombGuid and is not
                // returned, so a caller must reload to find the new row.
                paraColl.Add("@PK_COCTransfer", GuidEx.NewCombGuid());
                paraColl.Add("@FK_PersonCertificateHolder", FK_PersonCertificateHolder);
                paraColl.Add("@FK_Zertifikatstyp", FK_Zertifikatstyp);
                paraColl.Add("@FK_PersonKontrollstelleNew", FK_PersonKSTneu);
                paraColl.Add("@FK_PersonKontrollstelleOld", FK_PersonKSTalt);
                paraColl.Add("@ReplyUntil", ReplyUntil);

                paraColl.Add("@RequestComment", comment);
                paraColl.Add("@AdditionalReminderRecipients", additionalReminderRecipients);

                // Every new request starts as Requested; the other statuses are never set by this
                // class.
                paraColl.Add("@FK_CocTransferStatus", (int)COCTransferStatus.Requested);

                ExecuteProcedur("eCert_COCTransfer@Ins", paraColl);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        public void DoActualTransfers()
        {
            try
            {
                BeginnTran();
                IDataAccessLayerBase.ProzedurParameterCollection paraColl = new IDataAccessLayerBase.ProzedurParameterCollection();

                // The whole batch is one procedure call with no parameters inside one transaction,
                // so a failure undoes all of it.
                ExecuteProcedur("eCert_COCTransferDoActualCBTransferTriggerReminder@Sel", paraColl);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        public void SetTransferReportGenFinished(Guid pK_CocTransfer, bool success, string errorMessage, Guid? pk_doc)
        {
            // Passes only the transfer key and document key on, and
            // TransferCertificateSetReportForReminder saves them in its own transaction.
            TransferCertificateSetReportForReminder(pK_CocTransfer, pk_doc);
        }


        public bool TransferAllowed(Guid FK_PersonCertificateHolder, out string personCbOld)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("COCTransferAllowedCheck");

            // Collection-initializer syntax adds the holder key as the single
            // @FK_PersonCertificateHolder parameter.
            var dt = dao.GetDaten(new IDataAccessLayerBase.ProzedurParameterCollection()
            {
                {"@FK_PersonCertificateHolder" , FK_PersonCertificateHolder }
            });
            // The out value is set from PersonCBOld before the TransferAllowed field is read, so
            // it is assigned whenever the method returns normally.
            personCbOld = dt.FieldWithCheck<string>("PersonCBOld");
            return dt.FieldWithCheck<bool>("TransferAllowed");
        }

        public void TransferCertificateSetReportForReminder(Guid PK_CocTransfer, Guid? pk_document)
        {
            try
            {
                BeginnTran();
                IDataAccessLayerBase.ProzedurParameterCollection paraColl = new IDataAccessLayerBase.ProzedurParameterCollection();

                paraColl.Add("@PK_COCTransfer", PK_CocTransfer);
                paraColl.Add("@PK_Document", pk_document);

                ExecuteProcedur("eCert_COCTransferAcceptedReport@Upd", paraColl);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }


        // ------------------------------------------------------------
        public void GetDaten(string[] param)
        {
        }
        // ------------------------------------------------------------
        public void Update()
        {
            // The DAO is fetched before the transaction begins; only the write of DtCocTransfer
            // sits inside it.
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(DataTableCocTransfer, true);
            try
            {
                BeginnTran();

                dao.Update(DtCocTransfer);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
    }
}
