/*
 * Loads and saves two settings tables for services, an evaluation-type table and a statistic-type
 * table, both kept in DsDaten. GetDaten loads the evaluation types and then goes through
 * GetDienstleistungsEinstellungenStatistikArt. That method fetches statistic rows for a service
 * only when none are cached, and it narrows the table's default view to that one service. Update
 * writes both tables in one transaction, so either both are saved or neither is.
 */
using System;
using System.Data;
using BusinessLayerBase;
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;
using DataTable = System.Data.DataTable;

namespace Midetec.eCLib
    {

        public class DienstleistungsEinstellungen : eCDataLib, IDataLib
        {
            /// <summary>
            /// Static, so every instance of this class shares one metadata set, and GetMetaDaten
            /// replaces it for all of them.
            /// </summary>
            private static DataSet _dsMeta;
            protected override DataSet _DsMeta
            {
                get { return _dsMeta; }
                set { _dsMeta = value; }
            }
            public DienstleistungsEinstellungen()
            {

            }


            public override void GetMetaDaten()
            {
                DsMeta = new DataSet();
                DataSet ds = DsMeta;
                try
                {
                    ds.Tables.Add(GetHilfsDatenLeer("ChecklistenBerechungsart", StDeletedRow.Show));
                    // The lookup expects the helper table to come back named with the hil prefix;
                    // the rename then exposes it under the audit evaluation-type name.
                    ds.Tables["hilChecklistenBerechungsart"].TableName = "hilAuswertungsTypInterneAudits";
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            public void GetDaten(string[] param)
            {
                DataSet ds = new DataSet();
                try
                {
                    IDataAccessLayerBase.IDataAccessObject doAuswertungsTyp = getDataAccessObject("DienstleistungsEinstellungenAuswertungsTyp");
                    ds.Tables.Add(doAuswertungsTyp.GetDaten());
                    Guid PK = Guid.Empty;
                    // Called with the empty Guid. Once the statistic table exists, no fetch
                    // happens, and its view is filtered to that key.
                    GetDienstleistungsEinstellungenStatistikArt(PK.ToString());
                    // The statistic table is already in DsDaten at this point; only the evaluation
                    // types are merged here.
                    DsDaten.Merge(ds);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            public void Update()
            {
                IDataAccessLayerBase.IDataAccessObject doAuswertungsTyp = getDataAccessObject("DienstleistungsEinstellungenAuswertungsTyp", true);
                IDataAccessLayerBase.IDataAccessObject doStatistikArt = getDataAccessObject("DienstleistungsEinstellungenStatistikArt", true);
                try
                {
                    BeginnTran();

                    // Evaluation types are written before statistic types, and a failure in either
                    // rolls back both.
                    doAuswertungsTyp.Update(DsDaten.Tables["DienstleistungsEinstellungenAuswertungsTyp"]);
                    doStatistikArt.Update(DsDaten.Tables["DienstleistungsEinstellungenStatistikArt"]);
                    CommitTran();

                }
                catch (Exception ex)
                {
                    RollBackTran();
                    throw ex;
                }
            }

            public void GetDienstleistungsEinstellungenStatistikArt(string PK_KonZertDienstleistung)
            {
                bool Get = true;
                if (DsDaten.Tables.Contains("DienstleistungsEinstellungenStatistikArt"))
                {
                    DataTable dt = DsDaten.Tables["DienstleistungsEinstellungenStatistikArt"];
                    DataRow[] rows = dt.Select("FK_KonZertDienstleistung = '" + PK_KonZertDienstleistung + "'");
                    // The fetch is skipped when rows for this service are cached, or when the key
                    // is the empty Guid and the table exists. For example, a service with two
                    // cached rows is not reloaded, while one with none is.
                    if (rows.Length > 0 || PK_KonZertDienstleistung == Guid.Empty.ToString())
                    {
                        Get = false;
                    }
                }
                if (Get)
                {
                    IDataAccessLayerBase.IDataAccessObject doStatistikArt = getDataAccessObject("DienstleistungsEinstellungenStatistikArt");
                    DataTable dt = doStatistikArt.GetDaten(PK_KonZertDienstleistung);
                    DsDaten.Merge(dt);
                }
                // Runs in every case, so afterwards the default view shows only this service's
                // rows.
                DsDaten.Tables["DienstleistungsEinstellungenStatistikArt"].DefaultView.RowFilter = "FK_KonZertDienstleistung = '" + PK_KonZertDienstleistung + "'";
            }
        }
    }
