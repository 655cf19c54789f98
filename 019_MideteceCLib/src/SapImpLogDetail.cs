/*
 * Reads import log detail rows through the SapImpLogDetail data access object and merges them into
 * DsDaten.
 */
using System;
using System.Data;
using BusinessLayerBase;
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
    {

        public class SapImpLogDetail : eCDataLib, IDataLib
        {
            /// <summary>
            /// Static, so all instances of this class share one metadata set.
            /// </summary>
            private static DataSet _dsMeta;
            protected override DataSet _DsMeta
            {
                get { return _dsMeta; }
                set { _dsMeta = value; }
            }
            public SapImpLogDetail()
            {

            }


            public override void GetMetaDaten()
            {
                DsMeta = new DataSet();
                DataSet ds = DsMeta;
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
                DataSet ds = new DataSet();
                try
                {
                    IDataAccessLayerBase.IDataAccessObject doPM = getDataAccessObject("SapImpLogDetail");
                    // The caller's parameters are passed unchanged to the data access object.
                    ds.Tables.Add(doPM.GetDaten(param));
                    // DsDaten is not cleared first. Rows from earlier calls stay, and new rows are
                    // merged alongside them, matched on primary key where the table has one.
                    DsDaten.Merge(ds);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            public void Update()
            {

            }
        }
    }
