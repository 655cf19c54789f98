/*
 * Edits one report together with its attributes and their localized texts. GetDaten loads all
 * three tables and also merges the Sprache lookup from the static meta set into DsDaten.
 * GetDaten_Loc refills only the localized texts, and Update writes all three tables in a single
 * transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class ReportWartung : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        public ReportWartung()
        {
        }
        public override void GetMetaDaten()
        {
        	try
			{
			    DsMeta = new DataSet();
				DsMeta.Tables.Add(GetSprache(new object[]{"Sprache"}));
			}
			catch (Exception err)
			{
				throw err;
			}
        }
        
        public void GetDaten_Loc(string FK_ReportAttribute)
        {

            IDataAccessObject rAttrDAO;
            rAttrDAO = getDataAccessObject("ReportAttributeLoc");
            // GetDaten must have run first: without a ReportAttributeLoc table the indexer returns
            // null and Clear throws. Clearing before the merge keeps rows of a previous attribute
            // from staying alongside the new ones.
            DsDaten.Tables["ReportAttributeLoc"].Clear();
            DsDaten.Merge(rAttrDAO.GetDaten(FK_ReportAttribute));

        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();

            try
            {
                IDataAccessObject reportDAO;
                IDataAccessObject rAttrDAO;
                IDataAccessObject rAttrLocDAO;
                reportDAO = getDataAccessObject("Report");
                rAttrDAO = getDataAccessObject("ReportAttribute");
                rAttrLocDAO = getDataAccessObject("ReportAttributeLoc");

                ds.Tables.Add(reportDAO.GetDaten(param));

                // If the report query returns no row, the attribute query runs with a freshly
                // generated key that matches no stored report. Otherwise the first row's PK_Report
                // is used.
                Guid pk_report = Guid.NewGuid();
                if (ds.Tables["Report"].Rows.Count > 0)
                {
                    pk_report = (Guid)ds.Tables["Report"].Rows[0]["PK_Report"];
                }
                ds.Tables.Add(rAttrDAO.GetDaten(pk_report.ToString()));
                // Called with one null parameter instead of the report key. GetDaten_Loc can later
                // replace these rows for a single attribute.
                ds.Tables.Add(rAttrLocDAO.GetDaten(new string[1]));

                DsDaten.Clear();
                DsDaten.Merge(ds);
                // The meta tables are merged after the data, so DsDaten also carries the Sprache
                // lookup.
                DsDaten.Merge(DsMetaDaten);
                
            }
            catch (Exception err)
            {
                throw err;
            }

        }


        public void Update()        
        {
            IDataAccessObject reportDAO;
            IDataAccessObject attrDAO;
            IDataAccessObject attrLocDAO;
            reportDAO = getDataAccessObject("Report", true);
            attrDAO = getDataAccessObject("ReportAttribute", true);
            attrLocDAO = getDataAccessObject("ReportAttributeLoc", true);

            try
            {
                // A failure in any of the three writes rolls back all of them before the exception
                // is rethrown.
                BeginnTran();

                reportDAO.Update(DsDaten.Tables["Report"]);                
                attrDAO.Update(DsDaten.Tables["ReportAttribute"]);
                attrLocDAO.Update(DsDaten.Tables["ReportAttributeLoc"]);

                CommitTran();
            }
            catch (Exception err)
            {
                RollBackTran();
                throw err;
            }
        }

    }
}
