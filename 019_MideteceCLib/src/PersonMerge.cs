/*
 * Loads person merge data and writes it back within a transaction. GetDaten merges the loaded rows
 * into DsDaten without clearing it first. Update saves only the first table of DsDaten.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using IDAL = global::IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class PersonMerge : eCDataLib, IDataLib
    {
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public PersonMerge()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
        }

        public void GetDaten(string[] param)
        {
            // There is no Clear here, so repeated calls add to or merge with the rows already in
            // DsDaten.
            DsDaten.Merge(FillDatenTable("PersonMerge", param));
        }

        public void Update()
        {
            IDAL.IDataAccessObject dao = getDataAccessObject("PersonMerge", true);

            try
            {
                BeginnTran();
                // Update and insert commands get a timeout of 10 * 60 = 600, set before Update
                // runs.
                dao.UpCommandTimeout = 10 * 60;
                dao.InsCommandTimeout = 10 * 60;
                // Tables[0] is whichever table comes first in DsDaten, so the write depends on the
                // merge table holding that position.
                dao.Update(DsDaten.Tables[0]);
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
