/*
 * Loads the versions of a report and, on first use, the tables for versions, their languages,
 * variants, parameters and parameter values. Details for one version or variant are fetched only
 * when not yet cached and are shown through filtered default views. Update writes all five edited
 * tables in one transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
namespace Midetec.eCLib
{
    public class ReportDocumentVersion : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so the meta data is shared by all instances.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region Constructor
        public ReportDocumentVersion()
        {
        }
        #endregion

        #region IDataLib Members
        public override void GetMetaDaten()
        {
            // The meta DataSet is left empty.
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public void GetDaten(string[] param)
        {
            try
            {
                // This table is loaded on every call. The tables below are created only while
                // ReportDocumentVersion is absent, so later calls do not reload them.
                DsDaten.Merge(addDsTable("ReportDocumentVersionenZuReport", param));

                if (!DsDaten.Tables.Contains("ReportDocumentVersion"))
                {
                    // param must hold a non-null first element, which is passed on to
                    // GetReportDocumentVarianten.
                    DsDaten.Merge(GetReportDocumentVarianten(param[0].ToString()));
                    DsDaten.Merge(addDsTable("ReportDocumentVersion"));
                    DsDaten.Merge(addDsTable("ReportDocumentVersionSprachen"));

                    DsDaten.Merge(RegisterAutoSetPK(addDsTable("ReportDocumentVariante")));
                    DsDaten.Merge(RegisterAutoSetPK(addDsTable("ReportDocumentVersionParameter")));
                    DsDaten.Merge(addDsTable("ReportVarianteParameterValues"));

                    // These two bool columns default to false and are added only in the loaded
                    // DataSet. The Contains guard keeps them from being added twice, which would
                    // throw DuplicateNameException.
                    DsDaten.Tables["ReportDocumentVersionParameter"].Columns.Add("merged", typeof(bool));
                    DsDaten.Tables["ReportDocumentVersionParameter"].Columns["merged"].DefaultValue = false;

                    DsDaten.Tables["ReportDocumentVersionParameter"].Columns.Add("delete", typeof(bool));
                    DsDaten.Tables["ReportDocumentVersionParameter"].Columns["delete"].DefaultValue = false;
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }
        public void GetReportDocumentVersionDetails(string PK_ReportDocumentVersion, bool ReSelectVersionTable)
        {
            // A reselect always fetches the version row. Otherwise it is fetched only when
            // Rows.Find, which needs the table's primary key, finds no row. The child tables below
            // are not reloaded once rows for the version exist.
            if (ReSelectVersionTable)
            {
                DsDaten.Merge(addDsTable("ReportDocumentVersion", new string[] { PK_ReportDocumentVersion }));
            }
            else if (DsDaten.Tables["ReportDocumentVersion"].Rows.Find(PK_ReportDocumentVersion) == null)
                DsDaten.Merge(addDsTable("ReportDocumentVersion", "ReportDocumentVersion", true, true, PK_ReportDocumentVersion));
            // Each default view is narrowed to this version, e.g. key K gives
            // FK_ReportDocumentVersion = 'K' for the child tables.
            DsDaten.Tables["ReportDocumentVersion"].DefaultView.RowFilter = "PK_ReportDocumentVersion = '" + PK_ReportDocumentVersion + "'";

            if (DsDaten.Tables["ReportDocumentVersionSprachen"].Select("FK_ReportDocumentVersion = '" + PK_ReportDocumentVersion + "'").Length == 0)
                DsDaten.Merge(addDsTable("ReportDocumentVersionSprachen", "ReportDocumentVersionSprachen", true, true, PK_ReportDocumentVersion));
            DsDaten.Tables["ReportDocumentVersionSprachen"].DefaultView.RowFilter = "FK_ReportDocumentVersion = '" + PK_ReportDocumentVersion + "'";

            if (DsDaten.Tables["ReportDocumentVariante"].Select("FK_ReportDocumentVersion = '" + PK_ReportDocumentVersion + "'").Length == 0)
                DsDaten.Merge(addDsTable("ReportDocumentVariante", "ReportDocumentVariante", true, true, PK_ReportDocumentVersion));
            DsDaten.Tables["ReportDocumentVariante"].DefaultView.RowFilter = "FK_ReportDocumentVersion = '" + PK_ReportDocumentVersion + "'";

            if (DsDaten.Tables["ReportDocumentVersionParameter"].Select("FK_ReportDocumentVersion = '" + PK_ReportDocumentVersion + "'").Length == 0)
                DsDaten.Merge(addDsTable("ReportDocumentVersionParameter", "ReportDocumentVersionParameter", true, true, PK_ReportDocumentVersion));
            DsDaten.Tables["ReportDocumentVersionParameter"].DefaultView.RowFilter = "FK_ReportDocumentVersion = '" + PK_ReportDocumentVersion + "'";
        }
        public void GetReportVarianteDetails(string PK_ReportDocumentVariante, bool reloadFull)
        {
            // reloadFull fetches through the two-argument addDsTable call even when rows for the
            // variant are cached. Otherwise rows are fetched only when none match.
            if (reloadFull)
                DsDaten.Merge(addDsTable("ReportVarianteParameterValues", PK_ReportDocumentVariante));
            else if (DsDaten.Tables["ReportVarianteParameterValues"].Select("FK_ReportDocumentVariante = '" + PK_ReportDocumentVariante + "'").Length == 0)
                DsDaten.Merge(addDsTable("ReportVarianteParameterValues", "ReportVarianteParameterValues", true, true, PK_ReportDocumentVariante));
            DsDaten.Tables["ReportVarianteParameterValues"].DefaultView.RowFilter = "FK_ReportDocumentVariante = '" + PK_ReportDocumentVariante + "'";

        }
        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("ReportDocumentVersion", true);
                IDataAccessLayerBase.IDataAccessObject daoS = getDataAccessObject("ReportDocumentVersionSprachen", true);
                IDataAccessLayerBase.IDataAccessObject daoP = getDataAccessObject("ReportDocumentVersionParameter", true);
                IDataAccessLayerBase.IDataAccessObject daoR = getDataAccessObject("ReportDocumentVariante", true);
                IDataAccessLayerBase.IDataAccessObject daoRV = getDataAccessObject("ReportVarianteParameterValues", true);
                // The data access objects are obtained before the transaction starts. Tables are
                // written in the order version, languages, parameters, variants, parameter values,
                // and any failure rolls all of them back before the exception is rethrown.
                BeginnTran();
                dao.Update(DsDaten.Tables["ReportDocumentVersion"]);
                daoS.Update(DsDaten.Tables["ReportDocumentVersionSprachen"]);
                daoP.Update(DsDaten.Tables["ReportDocumentVersionParameter"]);
                daoR.Update(DsDaten.Tables["ReportDocumentVariante"]);
                daoRV.Update(DsDaten.Tables["ReportVarianteParameterValues"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw (ex);
            }
        }

        #endregion


        public void GetReportDocumentRelatedVarianten(string FK_RelatedVariante)
        {
            // Merged without setting a row filter, unlike the other detail loads.
            DsDaten.Merge(addDsTable("ReportDocumentRelatedVarianten", FK_RelatedVariante));
        }

    }

}
