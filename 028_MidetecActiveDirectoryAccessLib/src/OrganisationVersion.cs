/*
 * Reads the OrganisationVersion table into DsDaten. The base class's IsOnline calls GetDaten with
 * an empty parameter array and checks the single Version row. Loading replaces the existing rows
 * and then merges in the metadata, and the generic overloads turn their arguments into strings and
 * delegate.
 */
#region

using System;
using System.Data;
using IBusinessLayerBase;

#endregion

namespace Midetec.ActiveDirectoryAccessLib
{
    public class OrganisationVersion : ActiveDirectoryAccessBaseDataLib, IActiveDirectoryAccessLib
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

        public OrganisationVersion()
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
            var dao = getDataAccessObject("OrganisationVersion", true);
            daten.Tables.Add(dao.GetDaten(param));

            // DsDaten must be non-null here, since Clear is called on it. The rows are cleared
            // with the schema kept, and then the new rows and the metadata are merged in.
            DsDaten.Clear();
            DsDaten.Merge(daten);
            DsDaten.Merge(DsMetaDaten);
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
