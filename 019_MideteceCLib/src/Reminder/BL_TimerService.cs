
/*
 * Wraps the reminder tables and job procedures behind named data access objects from the eCDataLib
 * base. getJobs and getJobTime read the settings and schedule tables, executeJob and
 * GetKeysForTextTemplate call a job's procedure with its PK and optional object key, and the
 * update methods write rows back. updateJobRowBeginTran opens a transaction that stays open on
 * success, so the caller must end it with commitLastUpdate or rollbackLastUpdate; these three
 * methods share the transaction state held by the base class.
 */
using System;
using System.Data;
using System.Diagnostics;

namespace Midetec.eCLib.Reminder
{
    public class BL_TimerService : eCDataLib
    {
        /// <summary>
        /// Members after DefaultJob take consecutive integers in declaration order, so
        /// FileDownloadMailJob is 1 and MailSystemJob is 2; inserting a member anywhere but the end
        /// renumbers every member after it.
        /// </summary>
        public enum JobType
        {
            DefaultJob = 0,
            FileDownloadMailJob,
            MailSystemJob,
            OrbisSyncJob,
            WebClientJob,
            ClientDataJob,
            XmlFileReaderJob,
            CsvFileReaderJob,
            RestClientCallJob,
            DiagnosticJob,
            TransmissionCall,
            OracleImportJob,
            RestCallJob,
            ExecuteStoredProcedureJob,
            ExcelExportJob,
            RestCallSelectJob,
            CertificateGenJob,
            UsdaCertificationDataImport,
            NonGMOExcelImportJob,
            ServiceExportJob,
            MSCCoCTransferJob,
            SharePointImportJob,
            SAIQuotationGenerateJob,
            RiseInvoiceJob,
            WriteFileToPathJob,
            FibuExportJob,
            LanrirenExportWorkingTimeJob,
        }

        /// <summary>
        /// When the read fails this returns null and puts the exception message in err; on success
        /// err is empty.
        /// </summary>
        public DataTable getJobs(out string err)
        {
            try
            {
                err = String.Empty;
                return getDataAccessObject("ReminderSettings").GetDaten();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                err = ex.Message;
                return null;
            }
        }

        public DataTable getJobTime(out string err)
        {
            try
            {
                err = String.Empty;
                return getDataAccessObject("ReminderSettingTime").GetDaten();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                err = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// The procedure name in ExecProcedure doubles as the data access object name. Guid.Empty
        /// in FK_Objekt is passed as null rather than as text. The command timeout is only
        /// overridden when the settings carry one. Exceptions are not caught here.
        /// </summary>
        public DataTable executeJob(ReminderSettingsInfo info)
        {
            var dao = getDataAccessObject(info.ExecProcedure);
            if (info.Timeout.HasValue) dao.SelCommandTimeout = info.Timeout.Value;
            var dt = dao.GetDaten(
                info.PK_ReminderSettings.ToString(),
                info.FK_Objekt == Guid.Empty ? null : info.FK_Objekt.ToString());

            return dt;
        }

        public DataTable GetKeysForTextTemplate(ReminderSettingsInfo info)
        {
            var dao = getDataAccessObject("TimerServiceMailVorlageData");
            var dt = dao.GetDaten(
                info.PK_ReminderSettings.ToString(),
                info.FK_Objekt == Guid.Empty ? null : info.FK_Objekt.ToString());

            return dt;
        }

        /// <summary>
        /// Stops at the first row that fails and returns false with its failure text.
        /// </summary>
        public bool updateJob(ReminderSettingsInfo info, DataTable dt, out string message)
        {
            // A null table counts as success with an empty message.
            if (dt != null)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (!updateJobRow(dt.Rows[i], info.ExecProcedure, out message))
                        return false;
                }
            }

            message = String.Empty;
            return true;
        }

        /// <summary>
        /// Updates one row through the data access object named by procedure, without opening a
        /// transaction. A failure is reported as false with the exception text instead of being
        /// thrown.
        /// </summary>
        public bool updateJobRow(DataRow dr, string procedure, out string message)
        {
            try
            {
                dr.BeginEdit();
                dr.EndEdit();
                getDataAccessObject(procedure).Update(new[] { dr });
                message = String.Empty;
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// On success the transaction begun here is left open, so the caller can do more work
        /// before deciding, such as sending a mail. On failure it is rolled back here, so the
        /// caller only ends it after a true result.
        /// </summary>
        public bool updateJobRowBeginTran(DataRow dr, string dataAccesObjekt, out string message)
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(dataAccesObjekt);
                BeginnTran();
                dr.BeginEdit();
                dr.EndEdit();
                dao.Update(new[] { dr });

                message = String.Empty;
                return true;
            }
            catch (Exception ex)
            {
                RollBackTran();
                message = ex.Message;
                return false;
            }
        }

        public bool commitLastUpdate(out string message)
        {
            try
            {
                CommitTran();
                message = String.Empty;
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        public bool rollbackLastUpdate(out string message)
        {
            try
            {
                RollBackTran();
                message = String.Empty;
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }
    }
}
