/*
 * Loads and saves the ActiveDirectoryAccessConfiguration table. GetDaten and GetDatenSuche fetch a
 * table through the data access object, replace the rows in DsDaten and merge in the metadata,
 * while Update writes the table back inside a transaction. The generic GetDaten overloads turn
 * their arguments into strings and delegate to GetDaten(string[]).
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using IBusinessLayerBase;

#endregion

namespace Midetec.ActiveDirectoryAccessLib
{
    public class ActiveDirectoryAccessConfiguration : ActiveDirectoryAccessBaseDataLib, IActiveDirectoryAccessLib
    {
        private List<DomainElement> domainElements;

        public List<DomainElement> DomainElements
        {
            get { return domainElements; }
            set { domainElements = value; }
        }

        /// <summary>
        /// This field is static, so the non-web metadata is shared by every instance of this class
        /// in the process.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public ActiveDirectoryAccessConfiguration()
        {
        }


        public override void GetMetaDaten()
        {
            // Replaces the metadata with an empty DataSet through DsMeta, so in a web app the
            // Ticket entry is overwritten too.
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

        public void GetDatenSuche(string[] param)
        {
            var daten = new DataSet();
            var dao = getDataAccessObject("ActiveDirectoryAccessConfiguration", true);
            daten.Tables.Add(dao.GetDatenSuche(param));

            // DsDaten must already exist, since Clear is called on it. Clear drops the rows but
            // keeps the schema, and then the new rows and the metadata are merged in.
            DsDaten.Clear();
            DsDaten.Merge(daten);
            DsDaten.Merge(DsMetaDaten);
        }

        public void GetDaten(string[] param)
        {
            var daten = new DataSet();
            var dao = getDataAccessObject("ActiveDirectoryAccessConfiguration", true);
            daten.Tables.Add(dao.GetDaten(param));

            DsDaten.Clear();
            DsDaten.Merge(daten);
            DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {
            var dao = getDataAccessObject("ActiveDirectoryAccessConfiguration", true);
            try
            {
                // If the update throws, the transaction is rolled back and the exception is passed
                // on, so the changes are not committed.
                BeginnTran();
                dao.Update(DsDaten.Tables["ActiveDirectoryAccessConfiguration"]);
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
            // Each argument goes through ToString(), so a null reference argument throws before
            // any data access.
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
