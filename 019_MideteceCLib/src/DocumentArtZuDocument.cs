/*
 * Loads document-type data for one parameter set into DsDaten and saves the link table back.
 * GetDaten pulls three tables from data access objects with the same parameters and joins them by
 * two relations keyed on DocumentArt.PK_ST. It then clears the rows of DsDaten and merges in the
 * new tables and the metadata. Update writes one table inside a transaction. GetMetaDaten builds a
 * metadata set with no tables, held in a static field that all instances share.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using DataAccessLayerBase;

namespace Midetec.eCLib
{    
    public class DocumentArtZuDocument : eCDataLib, IDataLib
    {
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }
        
        public DocumentArtZuDocument()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsmeta = DsMeta;
            try
            {
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public  void GetDaten(string[] param)
        {          
            DataSet ds = new DataSet();
            try
            {            
                IDataAccessObject dao = getDataAccessObject("DocumentArtZuDocument");
                IDataAccessObject daoDocumentArt = getDataAccessObject("DocumentArt");
                IDataAccessObject daoDocumentArtParameter = getDataAccessObject("DocumentArtParameter");

                ds.Tables.Add(dao.GetDaten(param));
                ds.Tables.Add(daoDocumentArt.GetDaten(param));
                ds.Tables.Add(daoDocumentArtParameter.GetDaten(param));
                // Both relations make DocumentArt the parent. Because they are created with
                // constraints, PK_ST must be unique and every non-null Systemfileart in the two
                // child tables must match a PK_ST, otherwise Add throws.
                ds.Relations.Add("DocumentArtZuParameter", ds.Tables["DocumentArt"].Columns["PK_ST"], ds.Tables["DocumentArtParameter"].Columns["Systemfileart"]);
                ds.Relations.Add("DocumentArtZuDocument", ds.Tables["DocumentArt"].Columns["PK_ST"], ds.Tables["DocumentArtZuDocument"].Columns["Systemfileart"]);

                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
                
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("DocumentArtZuDocument",true);
            try
            {
                BeginnTran();
                // Only the table at index 0 is saved. On a first load into a set without tables,
                // that is the DocumentArtZuDocument table.
                dao.Update(DsDaten.Tables[0]);
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }
    }
}
