/*
 * Manages a single XML import record. NewDaten adds a row with starting values and GetDaten loads
 * one by key, and Update saves it in a transaction. CheckOtherImportIsRunning asks the data layer
 * whether another import of the same type is running. UpdatePercentage writes progress through a
 * separate access object and swallows its errors. DrXmlImport wraps the first row, so GetDaten or
 * NewDaten must run before it is read.
 */
using System;
using System.Data;
using Midetec.Core;
using Midetec.Core.Data;
using BusinessBaseObject = BusinessLayerBase.BusinessBaseObject;
using Midetec.eCLib.TypedObjects.DataRows;

namespace Midetec.eCLib.XmlImport
{
    public class XmlImport : eCDataLib
    {
        #region "const and enum"

        public const string DataTableName = "XmlImport";

        public enum ServiceBrokerProcessStep
        {
            Queue = 3136503,
            InProgress = 3136504,
            Finished = 3136505
        }

        #endregion


        #region attributes & properties

        public DataTable DtXmlImport
        {
            get { return Daten.Tables[DataTableName]; }
        }

        public XmlImportRow DrXmlImport
        {
            // A new wrapper on each read; with no rows, Rows[0] throws.
            get { return new XmlImportRow(Daten.Tables[DataTableName].Rows[0]); }
        }

        #endregion

        #region Methods

        public void GetDaten(Guid pkXmlImport)
        {
            FillDaten(DataTableName, pkXmlImport,
                BusinessBaseObject.SearchMethod.SEARCH);
        }


        public void NewDaten()
        {
            // Fills the table with a freshly generated key, then adds one new row.
            FillDaten(DataTableName, Guid.NewGuid(),
                BusinessBaseObject.SearchMethod.SEARCH);

            RegisterAutoSetPK(DtXmlImport);

            var dr = DtXmlImport.NewRow();

            DtXmlImport.Rows.Add(dr);

            // The typed wrapper sets the starting values: ConfigId 0, no error, a new comb GUID as
            // session ID, the current user's person key, the current time and empty XML.
            var drData = new XmlImportRow(dr)
            {
                ConfigId = 0,
                Error = false,
                ImportSessionID = GuidEx.NewCombGuid(),
                FK_User = new Guid(BusinessBaseObject.Ticket.User.PK_Person),
                TimestampAnl = DateTime.Now,
                XmlData = ""
            };


        }

        public void Update()
        {
            // The transaction is opened before the try, so the access object and the update both
            // run inside it.
            BeginnTran();
            try
            {
                var daoXmlImport = getDataAccessObject(DataTableName, true);

                daoXmlImport.Update(DtXmlImport);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Prüft, ob bereits ein anderer Prozess mit gleichem Typ.
        /// </summary>
        /// <returns></returns>
        public Boolean CheckOtherImportIsRunning(String importType)
        {
            // The current record's key is passed along with the type.
            var pk = DrXmlImport.PK_XmlImport;

            FillDaten("XmlImport_IsOtherUploadRunning",
                new[] {pk.ToString(), importType},
                BusinessBaseObject.SearchMethod.SEARCH);

            // Reads IsRunning from the first row of the result, with false as the fallback given
            // to FieldWithCheck.
            var retVal =
                Daten.Tables["XmlImport_IsOtherUploadRunning"].FieldWithCheck("IsRunning", 0, false);

            return retVal;
        }

        /// <summary>
        /// Prüft, ob bereits ein anderer Prozess mit gleichem Typ.
        /// </summary>
        /// <returns></returns>
        public Boolean CheckOtherImportIsRunning(XmlUpload.XmlImportType importType)
        {
            // Passes the enum member's name as the type string.
            return CheckOtherImportIsRunning(importType.ToString());
        }

        public void UpdatePercentage()
        {
            try
            {
                // Saves through the "XmlImport_PercentFinished" access object instead of the main
                // one, with no transaction.
                var daoXmlImport = getDataAccessObject(@"XmlImport_PercentFinished", true);

                daoXmlImport.Update(DtXmlImport);
            }
            catch
            {
            }
        }

        #endregion
    }
}
