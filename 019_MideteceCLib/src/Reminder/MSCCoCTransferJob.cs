/*
 * Generates a transfer report for each CoC transfer that is ready, records each result, then
 * triggers the actual transfers. doJob loads the pending rows from CocTransfer and reads one print
 * template. For each row it calls the caller-supplied reportCreationFunction with the template
 * fields and that row's keys. Each row's success and created document reference, or its failure
 * text, goes back through SetTransferReportGenFinished, and a per-row trace is collected into msg.
 * DoActualTransfers runs once after the loop, whatever the individual outcomes.
 */
using Midetec.eCLib.Allgemein.Logging;
using System;
using System.Data;
using ValnoVio.Shared;
using Midetec.Core.Diagnostics;

namespace Midetec.eCLib.Reminder
{
    public class MSCCoCTransferJob : BaseTimerJob
    {
        /// <summary>
        /// Single CocTransfer instance created in the constructor; it is used for loading, for
        /// status updates and for the final transfer call.
        /// </summary>
        CocTransfer objCocTransfer;

        public MSCCoCTransferJob(ReminderSettingsInfo data)
            : base(data)
        {
            objCocTransfer = new CocTransfer();
        }

        /// <summary>
        /// reads in ready-to-transfer CoC data and does:
        /// - reportCreationFunction() for each entry
        /// => creates the report document
        /// - call to objCocTransfer.DoActualTransfers()
        /// => transfers the CoC data
        /// </summary>
        public bool doJob(Func<CocTransfer.GeneratePDFArgs,Guid> reportCreationFunction, out string msg)
        {
            Log.InfoFormat("Start {0}",
                new LogData { { "user", User.PK_Person }, { "sprache", Data.SpracheDefault }, { "kategorie", Data.Bezeichnung } },
                new object[] { Data.Bezeichnung });

            msg = null;

            // If loading fails, the method returns false at once with the exception message in
            // msg; no template is read and nothing is transferred.
            System.Data.DataTable transferJobsTable = null;
            try
            {
                transferJobsTable = objCocTransfer.GetReadyToTransferData();
            }
            catch (Exception ex)
            {
                msg = "Failed to load ReadyToTransferData uploads. " + ex.Message;
                return false;
            }


            PrintDocumente dokumenteDaten = new PrintDocumente();
            // Loads the print document entry for the fixed key shown; only the first returned row
            // is used as the template.
            dokumenteDaten.GetDaten(new[] { 153.ToString() });


            using (dokumenteDaten.DtPrint)
            {
                // Template key, subject, file name, content and language are read once and applied
                // to every transfer row, so all reports share one language.
                if (dokumenteDaten.DtPrint != null && dokumenteDaten.DtPrint.Rows.Count > 0)
                {
                    System.Data.DataRow pRow = dokumenteDaten.DtPrint.Rows[0];
                    string fk_Documentvorlage = pRow["PK_Document"].ToString();
                    string betreff =  Convert.ToString(pRow["DocumentBezeichnung"]);
                    string filename = Convert.ToString(pRow["DocumentName"]);
                    string vorlage = Convert.ToString(pRow["Vorlage"]);
                    string sprache = pRow["Sprache"].ToString();

                    System.Text.StringBuilder sbErrorLog = new System.Text.StringBuilder();
                    using (transferJobsTable)
                    {
                        foreach (DataRow jobRow in transferJobsTable.Rows)
                        {
                            Guid PK_CocTransfer = (Guid)jobRow["PK_CocTransfer"];

                            // A failure in one row is caught and recorded as unsuccessful, with
                            // the full exception text and a null document reference. The loop then
                            // goes on with the next row.
                            try
                            {
                                sbErrorLog.AppendLine("Processing upload " + PK_CocTransfer.ToString());

                                Guid FK_PersonCertificateHolder = (Guid)jobRow["FK_PersonCertificateHolder"];
                                Guid FK_PersonKontrollstelleNew = (Guid)jobRow["FK_PersonKontrollstelleNew"];
                                Guid FK_User = (Guid)jobRow["FK_User"];

                                CocTransfer.CoCTransferPdf transferKeys = new CocTransfer.CoCTransferPdf
                                {
                                    FK_PersonCertificateHolder = FK_PersonCertificateHolder,
                                    FK_User = FK_User,
                                    PK_CoCTransfer = PK_CocTransfer,
                                    Sprache = sprache
                                };

                                // The caller's function builds the report and returns the key of
                                // the created document, which is stored as the row's result.
                                Guid createdDocumentRef = reportCreationFunction(new CocTransfer.GeneratePDFArgs
                                {
                                    CoCTransferKeys = transferKeys,
                                    betreff = betreff,
                                    vorlage = vorlage,
                                    sprache = sprache,
                                    fk_Documentvorlage = fk_Documentvorlage,
                                    filename = filename
                                });

                                sbErrorLog.AppendLine("CocGen done " + PK_CocTransfer.ToString());

                                objCocTransfer.SetTransferReportGenFinished(PK_CocTransfer, true, null, createdDocumentRef);
                            }
                            catch (Exception ex)
                            {
                                objCocTransfer.SetTransferReportGenFinished(PK_CocTransfer, false, ex.ToString(), null);

                                sbErrorLog.AppendLine("CocGen error " + PK_CocTransfer.ToString() + ": " + ex.Message);

                            }
                        }
                    }

                    // This call also runs when no rows were pending.
                    objCocTransfer.DoActualTransfers();

                    // Every processed row adds at least one line, so msg stays null only when no
                    // rows were pending. The method still returns true when individual rows
                    // failed.
                    if (sbErrorLog.Length > 0)
                        msg = sbErrorLog.ToString();
                }
                else
                {
                    // Without a template no rows are processed and DoActualTransfers is not
                    // called.
                    msg = "Failed to load Report template. ";
                    return false;
                }
            }


            return true;
        }
    }
}
