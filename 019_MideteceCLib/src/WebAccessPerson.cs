/*
 * Loads web access person data for the given parameters into DsDaten, merged with meta data made
 * of the two helper tables ConformationState and ConformationStatus. The meta data lives in a
 * static field, so all instances share it.
 */
using Midetec.Core;
using System;
using System.Data;

namespace Midetec.eCLib
{
    using ValnoVio.eCInterfaces;
    using IDataAccessLayerBase;

    public class WebAccessPerson: eCDataLib, IDataLib
    {
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region Constructors

        public WebAccessPerson()
        {
            // default
        }

        /// <summary>
        /// The previous meta set is disposed, and the new set is assigned only after both helper
        /// tables have been added to it.
        /// </summary>
        public override void GetMetaDaten()
        {
            // Metadaten Prüfung
            if (DsMeta != null)
                DsMeta.Dispose();

            DataSet dataSet = new DataSet();
            dataSet.Tables.Add(GetHilfsDaten("ConformationState", StDeletedRow.Show));
            dataSet.Tables.Add(GetHilfsDaten("ConformationStatus", StDeletedRow.Show));
            DsMeta = dataSet;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Gets web access person data
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            // Clear drops the rows of an earlier call but keeps the tables, so the merge below
            // does not mix old and new rows.
            DsDaten.Clear();


            IDataAccessObject dao = getDataAccessObject("WebAccessPerson");
            // The parameters are passed unchanged to the query, and the meta tables are merged in
            // after the result.
            DsDaten.Merge(dao.GetDaten(param));
            DsDaten.Merge(DsMetaDaten);

        }



        /// <summary>
        /// Write changes
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessObject dao = getDataAccessObject("WebAccessPerson");
                BeginnTran();
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();

                throw ex;
            }
        }
        #endregion
    }
}
