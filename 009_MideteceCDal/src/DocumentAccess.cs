/*
 * Wraps a document web-service proxy. Each DocumentAccess creates its own Service instance, and
 * the constructor attaches a SecurityHeader with credentials to it. Every method forwards to that
 * proxy. The write methods rethrow service errors, while GetFileList and ReadFile return null on
 * any failure.
 */
using System;
using System.Data;
using eCDal.ecertdocument;

namespace Midetec.eCDal 
{
    public class DocumentAccess : Dal
    {
        #region Member

        /// <summary>
        /// Created at field initialization, before the constructor body attaches Header to it.
        /// </summary>
        private global::eCDal.ecertdocument.Service docsv = new  global::eCDal.ecertdocument.Service();
        private global::eCDal.ecertdocument.SecurityHeader Header = new global::eCDal.ecertdocument.SecurityHeader();

        /// <summary>
        /// Fills the header and assigns it to SecurityHeaderValue, so every later call through
        /// docsv carries it.
        /// </summary>
        public DocumentAccess()
        {
            Header.UserID     = "doc.service.user";
            Header.Password = "PASSWORD_PLACEHOLDER";
            docsv.SecurityHeaderValue = Header;
        }
        #endregion
        
        
        #region Abstract functions
        
        protected override void InitUpdateCommands()
        {
        }

        /// <summary>
        /// param is ignored. The empty DataSet created first is replaced by the service's file
        /// list, and that list's first table is returned.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            var result = new DataTable();
            var all = new DataSet("FileListTable");
            try
            {
                all = docsv.GetFileList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return all.Tables[0];
        }

        #endregion

        #region public methods

        public void WriteData(byte[] data, string filename)
        {
            try
            {
                 // The string returned by WriteFile is kept only in a local, so callers learn of
                 // problems only through exceptions.
                 string errorReturn = docsv.WriteFile(data, filename);
            }
            catch (Exception ex)
            {
                 throw;
            }
        }

        public void WriteCryptoData(byte[] data, string filename, byte[] _IV, byte[] key)
        {
            try
            {
                // The data, IV and key are passed to the service unchanged.
                string errorReturn = docsv.WriteCryptoFile(data, filename, _IV, key);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public void WriteFileData(string fileName, Int64 fileLength)
        {
            try
            {
                docsv.WriteFileData(fileName, fileLength);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Any exception is swallowed and null is returned, so callers need to check for null
        /// rather than catch.
        /// </summary>
        public String[] GetFileList()
        {
            try
            {
                return docsv.GetFileListName(); 
                
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                return null;
            }
        }

        public byte[] ReadFile(string fileName)
        {
            try
            {
                // As with GetFileList, a failure yields null; a null can also come straight from
                // the service.
                return docsv.ReadFile(fileName);
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                return null;
            }
        }
        #endregion
    }
}
