/*
 * Loads group rows for a domain configuration in two steps. First the parameters search the
 * ActiveDirectoryAccessConfiguration table, and then the primary key of its first hit is passed to
 * the groups data access object. DsDaten is replaced only when the search finds a row.
 */
#region

using System;
using System.Data;
using IBusinessLayerBase;

#endregion

namespace Midetec.ActiveDirectoryAccessLib
{
    public class ActiveDirectoryAccessGroups : ActiveDirectoryAccessBaseDataLib, IActiveDirectoryAccessLib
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

        public ActiveDirectoryAccessGroups()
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
            var domainconfigPK = GetDatenSuche(param);

            // When no configuration matches, DsDaten keeps its previous contents and is neither
            // cleared nor merged.
            if (domainconfigPK != null)
            {
                var daten = new DataSet();
                var dao = getDataAccessObject("ActiveDirectoryAccessGroups", true);
                daten.Tables.Add(dao.GetDaten(new string[] {domainconfigPK.Value.ToString()}));
                DsDaten.Clear();
                DsDaten.Merge(daten);
                DsDaten.Merge(DsMetaDaten);
            }
        }

        private Guid? GetDatenSuche(string[] param)
        {
            var dao = getDataAccessObject("ActiveDirectoryAccessConfiguration", true);

            var search = dao.GetDatenSuche(param);
            // Only the first row is used when several configurations match. Its key column is read
            // as text and parsed, so a value that is not in GUID format throws FormatException.
            if (search.Rows.Count > 0)
            {
                return new Guid(search.Rows[0]["PK_ActiveDirectoryAccessConfiguration"].ToString());
            }

            return null;
        }

        public void Update()
        {
        }

        #region IActiveDirectoryAccessLib Member

        public void GetDaten<T>(T param)
        {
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
