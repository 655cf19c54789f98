/*
 * Loads the lookup tables for bulk crop entry: crops of the current season, varieties and a
 * Bergbauernzone helper list. The crop view hides deleted rows and the empty-Guid entry. The
 * variety view starts filtered to FK_Kulturstamm equal to the empty Guid until its filter is
 * replaced. GetDaten only clears data, and Update does nothing.
 */
using ValnoVio.eCInterfaces;
using static Midetec.eCLib.User;
using System;
using System.Data;

namespace Midetec.eCLib.FelderKulturen
{
    /// <summary>
    /// Summary description for FelderKulturenKulturenSammelerfassung.
    /// </summary>
    public class FelderKulturenKulturenSammelerfassung : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so all instances share one meta DataSet.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public FelderKulturenKulturenSammelerfassung()
        {
        }

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            DataTable dt = this.GetAlleKulturen("Kultur", KonzertSaison.Aktuell);
            this.DsMeta.Tables.Add(dt);
            // Guid.Empty is concatenated as 00000000-0000-0000-0000-000000000000, so the
            // placeholder crop with that key is excluded along with deleted rows.
            dt.DefaultView.RowFilter = "Del = 0 and PK_Kulturstamm <> '" + Guid.Empty + "'";

            dt = this.GetAlleSorten("Sorte");
            this.DsMeta.Tables.Add(dt);
            dt.DefaultView.RowFilter = "FK_Kulturstamm = '" + Guid.Empty + "'";

            this.DsMeta.Tables.Add(this.GetHilfsDaten("Bergbauernzone", true, false, StDeletedRow.Show));
        }

        public void GetDaten(string[] param)
        {
            this.DsDaten.Clear();
        }

        public void Update()
        {
        }
    }
}
