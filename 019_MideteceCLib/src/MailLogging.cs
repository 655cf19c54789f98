/*
 * Reads and writes mail-log tables in two forms: plain MailLogging data, and a set of six tables
 * whose names end in Schema. GetDaten loads one table with parameters. GetDatenSchema loads all
 * six Schema tables without parameters. Both clear the rows of DsDaten first and merge DsMetaDaten
 * last. Update writes the MailLogging and MailAttachmentLogging tables, and UpdateSchema writes
 * each Schema table through the DAO without the suffix, each inside one transaction.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class MailLogging : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        public MailLogging()
        {
        }


        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;
            
            try
            {
                
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Only the MailLogging table is loaded here, so the MailAttachmentLogging lookup in Update
        /// yields null unless that table has been added to DsDaten.
        /// </summary>
        public void GetDaten(string[] param)
        {
            try
            {
                DataSet ds = new DataSet();

                IDataAccessLayerBase.IDataAccessObject daoMailLogging = getDataAccessObject("MailLogging");

                ds.Tables.Add(daoMailLogging.GetDaten(param));
                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Every Schema DAO is called with no parameters, so the filtering of these six tables
        /// depends on the DAOs alone.
        /// </summary>
        public void GetDatenSchema()
        {
            try
            {
                DataSet ds = new DataSet();

                IDataAccessLayerBase.IDataAccessObject daoMailLogging = getDataAccessObject("MailLoggingSchema");
                IDataAccessLayerBase.IDataAccessObject daoMailAttachmentLogging = getDataAccessObject("MailAttachmentLoggingSchema");
                IDataAccessLayerBase.IDataAccessObject daoDocumentLinkLogging = getDataAccessObject("DocumentLinkLoggingSchema");
                IDataAccessLayerBase.IDataAccessObject daoMailLoggingEmpfaenger = getDataAccessObject("MailLoggingEmpfaengerSchema");
                IDataAccessLayerBase.IDataAccessObject daoMailLoggingCC = getDataAccessObject("MailLoggingCCSchema");
                IDataAccessLayerBase.IDataAccessObject daoMailLoggingBCC = getDataAccessObject("MailLoggingBCCSchema");

                // The tables are added to the local set in this order, so merging it brings all
                // six into DsDaten in one step.
                ds.Tables.Add(daoMailLogging.GetDaten());
                ds.Tables.Add(daoMailAttachmentLogging.GetDaten());
                ds.Tables.Add(daoDocumentLinkLogging.GetDaten());
                ds.Tables.Add(daoMailLoggingEmpfaenger.GetDaten());
                ds.Tables.Add(daoMailLoggingCC.GetDaten());
                ds.Tables.Add(daoMailLoggingBCC.GetDaten());


                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The main table and the attachment table are committed together, and an exception in
        /// either rolls both back.
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject daoMailLogging = getDataAccessObject("MailLogging");
                IDataAccessLayerBase.IDataAccessObject daoMailAttachmentLogging = getDataAccessObject("MailAttachmentLogging");

                BeginnTran();
                // Both tables are looked up in DsDaten by name at the moment of the call, after
                // BeginnTran.
                daoMailLogging.Update(DsDaten.Tables["MailLogging"]);
                daoMailAttachmentLogging.Update(DsDaten.Tables["MailAttachmentLogging"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;

            }
        }
        /// <summary>
        /// The table and DAO names differ: for example, the MailLoggingSchema table is written
        /// through the MailLogging DAO. Renaming either side breaks this pairing.
        /// </summary>
        public void UpdateSchema()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject daoMailLogging = getDataAccessObject("MailLogging");
                IDataAccessLayerBase.IDataAccessObject daoMailAttachmentLogging = getDataAccessObject("MailAttachmentLogging");
                IDataAccessLayerBase.IDataAccessObject daoDocumentLinkLogging = getDataAccessObject("DocumentLinkLogging");
                IDataAccessLayerBase.IDataAccessObject daoMailLoggingEmpfaenger = getDataAccessObject("MailLoggingEmpfaenger");
                IDataAccessLayerBase.IDataAccessObject daoMailLoggingCC = getDataAccessObject("MailLoggingCC");
                IDataAccessLayerBase.IDataAccessObject daoMailLoggingBCC = getDataAccessObject("MailLoggingBCC");

                BeginnTran();
                // The six writes run in one transaction; the first exception stops the rest and
                // leads to RollBackTran.
                daoMailLogging.Update(DsDaten.Tables["MailLoggingSchema"]);
                daoMailAttachmentLogging.Update(DsDaten.Tables["MailAttachmentLoggingSchema"]);
                daoDocumentLinkLogging.Update(DsDaten.Tables["DocumentLinkLoggingSchema"]);
                daoMailLoggingEmpfaenger.Update(DsDaten.Tables["MailLoggingEmpfaengerSchema"]);
                daoMailLoggingCC.Update(DsDaten.Tables["MailLoggingCCSchema"]);
                daoMailLoggingBCC.Update(DsDaten.Tables["MailLoggingBCCSchema"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;

            }
        }
    }
}
