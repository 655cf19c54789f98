/*
 * Loads and saves FileUpload records through a data access object and hands uploaded streams to
 * the document manager. GetDaten(Guid) must run before DtFileUpload or Update, since both read the
 * FileUpload table from DsDaten.
 */
using System;
using System.IO;
using System.Data;

using ValnoVio.eCInterfaces;
using ValnoVio.DocumentManager;
using ValnoVio.DocumentManagerBase;
using IDataAccessLayerBase;
using DocumentManagerBase;

namespace Midetec.eCLib
{
    public class FileUpload:eCDataLib, IDataLib
    {
        public const string _FileUpload = "FileUpload";

        /// <summary>
        /// Static, so every FileUpload instance shares one metadata set through _DsMeta.
        /// </summary>
        private static DataSet _dsMeta;

        /// <summary>
        /// Irgendeine static DataSet
        /// </summary>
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
        /// kein weitere Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            System.Data.DataSet dataSet = DsMeta = new System.Data.DataSet();
        }


        public DataTable DtFileUpload
        {
            get
            {
                // Returns null until GetDaten(Guid) has added the table, because the
                // DataTableCollection indexer yields null for an unknown name.
                return DsDaten.Tables[FileUpload._FileUpload];
            }
        }

        void IDataLib.GetDaten(string[] param)
        {
            
        }

        public void GetDaten(Guid pk_FileUpload)
        {
            DataTable FileUpload = addDsTable(_FileUpload, pk_FileUpload.ToString());
        }

        /// <summary>
        /// Writes changes of the loaded table in a transaction, rolling back and rethrowing on any
        /// exception.
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject(_FileUpload, true);

            try
            {
                BeginnTran();
                dao.Update(DtFileUpload);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }


        /// <summary>
        /// Passes the stream to DocumentManager.Transfer in stream mode, using fileName as both
        /// path and name and the current time. It then converts the document's PK to a Guid through
        /// its string form, which throws if that text is not a Guid.
        /// </summary>
        public Guid insertStream(Stream stream,string streamTyp,string fileName, Guid PK_Person, Guid[] FKObjekt, int fk_SystemFileArt, FilemanagerFormKey FormKey)
        {
            ValnoVio.DocumentManager.DocumentManager documentManager = new ValnoVio.DocumentManager.DocumentManager();
            ValnoVio.DocumentManagerBase.TransferArt transferArt = ValnoVio.DocumentManagerBase.TransferArt.Stream;

            string filePath = fileName;
            Stream dataStream = stream;

            var doc = documentManager.Transfer<ValnoVio.DocumentManagerBase.Document>(transferArt, filePath, dataStream, PK_Person, null, FKObjekt, fk_SystemFileArt, fileName, DateTime.Now, string.Empty, null, null, FormKey);
            return Guid.Parse(doc.PK.ToString());
        }

    }
}
