/*
 * Loads and saves the ConformationPerson table through one data access object. GetDaten clears the
 * rows of DsDaten, merges the fetched table and then DsMetaDaten. Update writes that table between
 * BeginnTran and CommitTran and calls RollBackTran before rethrowing on failure. The meta DataSet
 * sits in a static field shared by all instances and stays empty here.
 */
using System;
using System.Data;

namespace Midetec
{
    namespace eCLib
    {
        public class ConformatedPerson : eCDataLib, ValnoVio.eCInterfaces.IDataLib
        {
            private static DataSet _dsMeta;
            /// <summary>
            /// Static backing field: all ConformatedPerson instances share one meta DataSet.
            /// </summary>
            protected override DataSet _DsMeta
            {
                get { return _dsMeta; }
                set { _dsMeta = value; }
            }


            public ConformatedPerson() { }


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

            public void GetDaten(string[] param)
            {
                try
                {
                    DataSet ds = new DataSet();

                    // The DAO key and the DsDaten table name are both ConformationPerson, so the
                    // same string is used again in Update.
                    IDataAccessLayerBase.IDataAccessObject daoConformatedPerson = getDataAccessObject("ConformationPerson");

                    ds.Tables.Add(daoConformatedPerson.GetDaten(param));
                    DsDaten.Clear();
                    DsDaten.Merge(ds);
                    DsDaten.Merge(DsMetaDaten);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            public void Update()
            {
                try
                {
                    IDataAccessLayerBase.IDataAccessObject daoConformatedPerson = getDataAccessObject("ConformationPerson");

                    // The DAO is fetched before BeginnTran, so a failing lookup is still caught
                    // below and still reaches RollBackTran.
                    BeginnTran();

                    daoConformatedPerson.Update(DsDaten.Tables["ConformationPerson"]);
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
