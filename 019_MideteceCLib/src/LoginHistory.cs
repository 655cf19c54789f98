/*
 * Loads login history for a filter text, an optional date range and a login type, with a LoginType
 * helper table as metadata. The interface GetDaten and Update have empty bodies.
 */
namespace Midetec.eCLib
{
    using ValnoVio.eCInterfaces;
    using System;
    using System.Data;

    public class LoginHistory : eCDataLib ,IDataLib
    {
        public const string _LoginHistory = "LoginHistory";
        private static DataSet _dsMeta;

        public LoginHistory() : base() { }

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

        public override void GetMetaDaten()
        {
            // The local variable hides the static field of the same name. The helper table goes
            // into the set just assigned to DsMeta.
            DataSet _dsMeta = DsMeta = new DataSet();

            _dsMeta.Tables.Add(GetHilfsDatenLeer("LoginType", StDeletedRow.Show));
        }

        public DataTable DtLoginHistory
        {
            get
            {
                // Returns null until GetDaten has loaded the table, because the DataSet's name
                // lookup returns null for a missing table.
                return DsDaten.Tables[_LoginHistory];
            }
        }

        void IDataLib.GetDaten(string[] param)
        {
        }

        public void GetDaten(string txtFilter, DateTime? datVon, DateTime? datBis, int loginTyp)
        {
            // Missing dates are passed as null, and present dates as ToShortDateString text, which
            // follows the current culture. The login type is passed as its decimal text.
            DataTable dt = addDsTable(_LoginHistory, new string[] { txtFilter, datVon == null ? null : datVon.Value.ToShortDateString(), datBis == null ? null : datBis.Value.ToShortDateString(), loginTyp.ToString() });

            mergeMetadatenToDsDaten();
        }

        public void Update()
        {

        }
    }
}
