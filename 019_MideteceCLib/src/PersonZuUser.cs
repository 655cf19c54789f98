/*
 * Loads and saves person-to-user links. GetDaten clears DsDaten and merges whatever the
 * PersonZuUser data access object returns for the given parameters. Update writes the first table
 * of DsDaten back through the same object, without an explicit transaction.
 */
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class PersonZuUser : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        public PersonZuUser() { }

        public override void GetMetaDaten()
        {
            // Im Moment keine Kombos vorhanden!
        }

        public void GetDaten(string[] param)
        {
            DsDaten.Clear();

            var dalPersonZuUser = getDataAccessObject("PersonZuUser");
            DsDaten.Merge(dalPersonZuUser.GetDaten(param));
        }

        public void Update()
        {
            var dalPersonZuUser = getDataAccessObject("PersonZuUser");
            dalPersonZuUser.Update(DsDaten.Tables[0]);
        }
    }
}
