/*
 * Loads rows from the ProjekteZuPerson data access object into DsDaten, replacing earlier rows.
 * The constructor prepares an empty metadata set and hands it to DsMetaDaten.
 */
using System;
using System.Data;
using BusinessLayerBase;
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class ProjekteZuPerson : eCDataLib, IDataLib
    {
       

        
            private static DataSet _dsMeta;
            protected override DataSet _DsMeta
            {
                get { return _dsMeta; }
                set { _dsMeta = value; }
            }

        
        public ProjekteZuPerson()
        {
            // Metadata is built before DsMetaDaten is assigned, so DsMetaDaten receives the new
            // empty set.
            GetMetaDaten();
            DsMetaDaten = DsMeta;
          
        }

        public override void GetMetaDaten()
        {
            DsMeta =  new DataSet();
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
            
            // A fresh DsMeta set serves as the container for the loaded table.
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            
                try
                {
                    IDataAccessLayerBase.IDataAccessObject doProjekteZuPerson = getDataAccessObject("ProjekteZuPerson");
                    ds.Tables.Add(doProjekteZuPerson.GetDaten(param));
                    // Rows in all tables of DsDaten are cleared before merging, so only the
                    // current query's result remains.
                    DsDaten.Clear();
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
