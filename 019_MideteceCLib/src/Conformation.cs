/*
 * Loads three related tables, Conformation, ConformationJournal and ConformationModules, into
 * DsDaten with the same parameter array. It writes all three back in one transaction. A load
 * clears the rows of DsDaten before merging, so results from an earlier call never stay behind.
 * DsMetaDaten is merged after the data. Update depends on a prior GetDaten having created all
 * three tables under those exact names.
 */
using System;
using System.Data;

namespace Midetec
{
    namespace eCLib
    {
        public class Conformation : eCDataLib, ValnoVio.eCInterfaces.IDataLib
        {
            private static DataSet _dsMeta;
            protected override DataSet _DsMeta
            {
                get { return _dsMeta; }
                set { _dsMeta = value; }
            }


            public Conformation() { }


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
            /// Every DAO gets the same param array, so the three tables are filtered by the same
            /// values.
            /// </summary>
            public void GetDaten(string[] param)
            {
                try
                {
                    DataSet ds = new DataSet();

                    IDataAccessLayerBase.IDataAccessObject daoConformation = getDataAccessObject("Conformation");
                    IDataAccessLayerBase.IDataAccessObject daoConformationJournal = getDataAccessObject("ConformationJournal");
                    IDataAccessLayerBase.IDataAccessObject daoConformationModules = getDataAccessObject("ConformationModules");

                    // The tables go into a local DataSet first and are merged into DsDaten in one
                    // Merge call, after Clear has emptied the old rows.
                    ds.Tables.Add(daoConformation.GetDaten(param));
                    ds.Tables.Add(daoConformationJournal.GetDaten(param));
                    ds.Tables.Add(daoConformationModules.GetDaten(param));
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
            /// All three tables are written between one BeginnTran and one CommitTran, in the order
            /// Conformation, journal, modules. If any Update throws, RollBackTran runs before the
            /// exception is rethrown, so none of the three writes is committed on its own.
            /// </summary>
            public void Update()
            {
                try
                {
                    IDataAccessLayerBase.IDataAccessObject daoConformation = getDataAccessObject("Conformation");
                    IDataAccessLayerBase.IDataAccessObject daoConformationJournal = getDataAccessObject("ConformationJournal");
                    IDataAccessLayerBase.IDataAccessObject daoConformationModules = getDataAccessObject("ConformationModules");

                    BeginnTran();

                    daoConformation.Update(DsDaten.Tables["Conformation"]);
                    daoConformationJournal.Update(DsDaten.Tables["ConformationJournal"]);
                    daoConformationModules.Update(DsDaten.Tables["ConformationModules"]);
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
}
