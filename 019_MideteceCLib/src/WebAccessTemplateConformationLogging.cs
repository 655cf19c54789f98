/*
 * Reads conformation data for web projects. GetDaten fills DsDaten with the conformation logging
 * table, the module assignments of the web project and the meta data. GetLoggingDaten and
 * GetUserLoggingDaten add journal detail tables to the data set, while the three other getters
 * return their tables directly without storing them. The meta data, two helper tables, is held in
 * a static field shared by all instances.
 */
using Midetec.Core;
using System;
using System.Data;

namespace Midetec.eCLib
{
    using ValnoVio.eCInterfaces;
    using IDataAccessLayerBase;

    public class WebAccessTemplateConformationLogging : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance of this class shares one meta data set.
        /// </summary>
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region Constructors

        public WebAccessTemplateConformationLogging()
        {
            // default
        }

        /// <summary>
        /// The previous meta set is disposed, and the new one is assigned only after both helper
        /// tables were added.
        /// </summary>
        public override void GetMetaDaten()
        {
            // Metadaten Prüfung
            if (DsMeta != null)
                DsMeta.Dispose();

            DataSet dataSet = new DataSet();
            dataSet.Tables.Add(GetHilfsDaten("ConformationState", StDeletedRow.Show));
            dataSet.Tables.Add(GetHilfsDaten("ConformationStatus", StDeletedRow.Show));
            DsMeta = dataSet;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Gets Webprojects
        /// </summary>
        /// <param name="param"></param>
        public DataTable GetWebprojekte(string[] param)
        {
            // The result goes straight to the caller; nothing is stored in DsDaten.
            IDataAccessObject dao = getDataAccessObject("WebAccessTemplatePerson");
            return dao.GetDaten(param);
        }

        /// <summary>
        /// Get ConformationStatusCheck
        /// </summary>
        public DataTable GetConformationStatusCheck(string[] param)
        {
            // Like GetWebprojekte, the parameters are passed on unchanged and the table is
            // returned without being stored.
            IDataAccessObject dao = getDataAccessObject("ConformationStatusCheck");
            return dao.GetDaten(param);
        }

        /// <summary>
        /// Get ConformationModulesStatusCheck
        /// </summary>
        public DataTable GetConformationModuleStatusCheck(string[] param)
        {
            IDataAccessObject dao = getDataAccessObject("ConformationModulesStatusCheck");
            return dao.GetDaten(param);
        }

        /// <summary>
        /// Gets Webprojects
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            // Clear first, so rows from an earlier call are not mixed with the new ones; the same
            // parameters go to both queries.
            DsDaten.Clear();


            IDataAccessObject webprojektDataDao = getDataAccessObject("WebAccessTemplateConformationLogging");
            IDataAccessObject moduleDaten = getDataAccessObject("WebAccessTemplateWebprojectZuModule");
          
            DsDaten.Merge(webprojektDataDao.GetDaten(param));
            DsDaten.Merge(moduleDaten.GetDaten(param));


            // Meta data is merged last, after the project and module tables.
            DsDaten.Merge(DsMetaDaten);

        }

        public void GetLoggingDaten(string[] param)
        {
            IDataAccessObject journalLoggingDetailsDao = getDataAccessObject("ConformationJournalLoggingDetails");
            IDataAccessObject conformationModulesJournalDetailsDao = getDataAccessObject("ConformationModulesJournalDetails");

            // Unlike GetDaten, this does not clear DsDaten first, so the journal tables are added
            // next to whatever is already loaded; both use the same addDsTable flags.
            addDsTable(journalLoggingDetailsDao.GetDaten(param), true, false, false);
            addDsTable(conformationModulesJournalDetailsDao.GetDaten(param), true, false, false);
        }
        public void GetUserLoggingDaten (string[] param)
        {
            IDataAccessObject loggingUserDao = getDataAccessObject("ConformationJournalLoggingDetailsUsers");

            // Adds the user journal table in the same way, without clearing DsDaten.
            addDsTable(loggingUserDao.GetDaten(param), true, false, false);
        }

        /// <summary>
        /// Write changes
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessObject dao = getDataAccessObject("WebAccessTemplateWebprojectZuModule");
                BeginnTran();
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();

                throw ex;
            }
        }
        #endregion
    }
}
