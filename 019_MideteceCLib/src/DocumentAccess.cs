/*
 * Reads and writes document files. GetDaten loads the DocumentAccess table into DsDaten together
 * with the meta set. WriteData, WriteFileData, GetFileList and Readfile each create a fresh
 * data-layer DocumentAccess object, forward the call to it, and leave DsDaten untouched.
 */
using System;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using eCDAL = Midetec.eCDal;
using Midetec.eCLib.eCLibBuilder;
using System.Data;


namespace Midetec.eCLib
{
	/// <summary>
	/// Document Access Library
	/// </summary>
	public class DocumentAccess : eCDataLib, IDataLib
    {
		private static System.Data.DataSet _dsMeta = null;
        /// <summary>
        /// Backed by the static field, so every instance shares one meta DataSet.
        /// </summary>
        protected override System.Data.DataSet _DsMeta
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

        public DocumentAccess() { }

        public override void GetMetaDaten()
        {
            base.DsMeta = new System.Data.DataSet();
            System.Data.DataSet ds = base.DsMeta;
            try
            {

            }
            catch (System.Exception exc)
            {
                throw exc;
            }

        }

        public void GetDaten(string[] param)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            try
            {

				IDataAccessObject cmd = getDataAccessObject("DocumentAccess");
				System.Data.DataTable tb = new System.Data.DataTable("FileTable");
				// The Copy replaces the named empty table, so the table takes the name the query
				// gives it. Copying also detaches it from any set the data layer used.
				tb = cmd.GetDaten(param).Copy();
				ds.Tables.Add(tb);
				// Clearing first discards rows from an earlier load before the new table and the
				// meta set are merged.
				DsDaten.Clear();
				DsDaten.Merge(ds);
				DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception exc)
            {
                throw exc;
            }

        }

        public void Update()
        {

			try
			{
				BeginnTran();

				CommitTran();

			}
			catch (System.Exception exc)
			{
				RollBackTran();
				throw exc;
			}
        }

		/// <summary>
		/// Each call creates its own data-layer object, so no state is kept between file
		/// operations.
		/// </summary>
		public void WriteData(byte[] data, string filename)
		{
			eCDAL.DocumentAccess dao = new eCDAL.DocumentAccess();
			dao.WriteData(data, filename);
		}

        public void WriteCryptoData(byte[] data, string filename, byte[] _IV, byte[] key)
        {
            IDataAccessObject cmd = getDataAccessObject("DocumentAccess");
        }

		public void WriteFileData(string fileName, long fileLength)
		{
			eCDAL.DocumentAccess dao = new eCDAL.DocumentAccess();
			dao.WriteFileData(fileName, fileLength);
		}


		/// <summary>
		/// The file list comes straight from the data layer.
		/// </summary>
		public string[] GetFileList()
		{
			eCDAL.DocumentAccess dao = new eCDAL.DocumentAccess();
			return dao.GetFileList();
		}

        /// <summary>
        /// Returns the file contents exactly as the data layer delivers them.
        /// </summary>
        public byte[] Readfile(string fileName)
        {
            eCDAL.DocumentAccess dao = new eCDAL.DocumentAccess();
            return dao.ReadFile(fileName);
        }
    }
}
