/*
 * Wraps the data access objects used during document import. One loader fills DsDaten with two
 * tables, three others each fill it from a single object, and matching update methods write rows
 * back. GetDaten only clears rows, but GetDatenCheckFileExists, GetDatenRenameFile and
 * GetDatenFixFileHash call Reset, which drops every table and relation, so each of them discards
 * whatever an earlier call left. The Update methods that read DsDaten.Tables[0] therefore save
 * whichever table the last loader put first, and none of the writes here opens a transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using DataAccessLayerBase;
using Midetec.eCDal;

namespace Midetec.eCLib
{
    public class DocumentImport : eCDataLib, IDataLib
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

        /// <summary>
        /// Created with each instance and used only by GetLfdNr.
        /// </summary>
        Get_LfdNr objGet_LfdNr = new Get_LfdNr();

        public DocumentImport()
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
                IDataAccessObject daoImport = getDataAccessObject("DocumentImport");
                IDataAccessObject daoDataNeu = getDataAccessObject("DocumentImportNeu");                                

                ds.Tables.Add(daoImport.GetDaten(param));
                ds.Tables.Add(daoDataNeu.GetDaten(param));

                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
                
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public  void GetDatenCheckFileExists()
        {
            IDataAccessObject daoCheckFileExist = getDataAccessObject("CheckFileExists");

            // Reset removes the tables themselves, not just their rows, so the table merged next
            // becomes the only one and thus Tables[0].
            DsDaten.Reset();
            DsDaten.Merge(daoCheckFileExist.GetDaten());
        }

        public void GetDatenRenameFile()
        {
            IDataAccessObject daoRenameFile = getDataAccessObject("RenameFile");

            DsDaten.Reset();
            DsDaten.Merge(daoRenameFile.GetDaten());
        }

        public void GetDatenFixFileHash()
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject daoFixFileHash = getDataAccessObject("FixFileHash");
                
                ds.Tables.Add(daoFixFileHash.GetDaten());
                DsDaten.Reset();
                
                DsDaten.Merge(ds);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public string GetLfdNr(string[] param)
        {                        
            DataTable dt = new DataTable();
            try
            {                
                dt = objGet_LfdNr.GetDaten(param);                
                // Returns the first column of the first row. With no rows this throws
                // IndexOutOfRangeException, and a DBNull or non-string value makes the cast throw.
                return (string)dt.Rows[0][0];
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void UpdateFixFileHash()
        {
            IDataAccessObject daoFixFileHash = getDataAccessObject("FixFileHash", true);
            
            try
            {
                // Expects GetDatenFixFileHash to have run just before, since only then is the
                // FixFileHash table at index 0.
                daoFixFileHash.Update(DsDaten.Tables[0]);                
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void Update()
        {
            IDataAccessObject daoImport = getDataAccessObject("DocumentImport");

            // After GetDaten on a set without tables, this is the DocumentImport table; after one
            // of the Reset-based loaders it is that loader's table instead.
            daoImport.Update(DsDaten.Tables[0]);
        }

        public void UpdateFileExists(DataRow[] dr)
        {
            IDataAccessObject daoCheckFileExist = getDataAccessObject("CheckFileExists");

            // Writes only the rows the caller passes in, not a whole table of DsDaten.
            daoCheckFileExist.Update(dr);
        }

        public void UpdateRenameFile(DataRow[] dr)
        {
            IDataAccessObject daoRenameFile = getDataAccessObject("RenameFile");

            daoRenameFile.Update(dr);
        }
        
    }
}
