/*
 * Loads and saves a person's login data and checks whether a login name is free. Checklogin
 * returns true only when the check query reports a LoginCount of zero for the given person and
 * login. Update writes the PersonPasswordChange table without opening a transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDAL = global::IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class PersonPasswordChange : eCDataLib, IDataLib
    {
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region class interface

        public PersonPasswordChange()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            // Constraint checking is switched off on the meta data set.
            DsMeta.EnforceConstraints = false;
        }

        public void GetDaten(string[] param)
        {
            // Clearing first means each load replaces the previous rows.
            DsDaten.Clear();
            IDAL.IDataAccessObject dao = getDataAccessObject("PersonPasswordChange");
            DsDaten.Merge(dao.GetDaten(param));
        }

        public bool Checklogin(Guid PK_Person, string login)
        {
            IDAL.IDataAccessObject dao = getDataAccessObject("Checklogin");
            // Only the first row is read; an empty result throws IndexOutOfRangeException at
            // Rows[0].
            DataTable dt = dao.GetDaten(new string[] { PK_Person.ToString(), login });

            // Example: a LoginCount of 0 returns true, and 1 or more returns false.
            if (Convert.ToInt32(dt.Rows[0]["LoginCount"]) == 0)
            {
                return true;
            }

            return false;
        }

        public void Update()
        {
            IDAL.IDataAccessObject dao = getDataAccessObject("PersonPasswordChange");
            try
            {
                dao.Update(DsDaten.Tables["PersonPasswordChange"]);
            }
            catch
            {
                throw;
            }
           }
        #endregion
    }
}
