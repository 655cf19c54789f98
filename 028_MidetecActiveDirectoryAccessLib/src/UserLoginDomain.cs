/*
 * Loads and saves UserLoginDomain rows. GetDaten fetches a table through the data access object,
 * replaces the rows in DsDaten and merges in the metadata. Update writes the UserLoginDomain table
 * of DsDaten back inside a transaction, and the generic overloads turn their arguments into
 * strings and delegate to GetDaten(string[]).
 */
#region

using System;
using System.Data;
using IBusinessLayerBase;

#endregion

namespace Midetec.ActiveDirectoryAccessLib
{
    public class UserLoginDomain : ActiveDirectoryAccessBaseDataLib, IActiveDirectoryAccessLib
    {
        /// <summary>
        /// This field is static, so the non-web metadata is shared by every instance of this class.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public UserLoginDomain()
        {
        }


        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            var ds = DsMeta;
            try
            {
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        public void GetDaten(string[] param)
        {
            var daten = new DataSet();
            var dao = getDataAccessObject("UserLoginDomain", true);
            daten.Tables.Add(dao.GetDaten(param));

            DsDaten.Clear();
            DsDaten.Merge(daten);
            DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {
            var dao = getDataAccessObject("UserLoginDomain", true);
            try
            {
                BeginnTran();
                // The table is looked up by the name UserLoginDomain, so DsDaten should hold a
                // table under that name. On any failure the transaction is rolled back and the
                // exception is rethrown, so nothing is committed.
                dao.Update(DsDaten.Tables["UserLoginDomain"]);
                CommitTran();
            }
            catch (Exception exc)
            {
                RollBackTran();
                throw exc;
            }
        }

        #region IActiveDirectoryAccessLib Member

        public void GetDaten<T>(T param)
        {
            // A null reference argument throws on ToString() before any data access.
            GetDaten(new string[] {param.ToString()});
        }

        public void GetDaten<T1, T2>(T1 param1, T2 param2)
        {
            GetDaten(new string[] {param1.ToString(), param2.ToString()});
        }

        public void GetDaten<T1, T2, T3>(T1 param1, T2 param2, T3 param3)
        {
            GetDaten(new string[] {param1.ToString(), param2.ToString(), param3.ToString()});
        }

        public void GetDaten<T1, T2, T3, T4>(T1 param1, T2 param2, T3 param3, T4 param4)
        {
            GetDaten(new string[] {param1.ToString(), param2.ToString(), param3.ToString(), param4.ToString()});
        }

        #endregion
    }
}
