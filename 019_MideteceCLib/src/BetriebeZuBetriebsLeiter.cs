/*
 * Loads the farms linked to an operations manager into "BetriebeZuBetriebsLeiter" through the
 * typed GetDaten. That method passes the person id, the kza id and two history flags on as text.
 * The IDataLib GetDaten and Update do nothing, so this class only reads.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class BetriebeZuBetriebsLeiter : eCDataLib, IDataLib
    {
        /// <summary>
        /// Public constant so callers can look the loaded table up in DsDaten by the same name.
        /// </summary>
        public const string DataTableName = "BetriebeZuBetriebsLeiter";

        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            var ds = DsMeta;
        }

        void IDataLib.GetDaten(string[] param)
        {
        }

        public void GetDaten(string fk_person, Guid fk_kza, bool ShowHistBetriebe, bool ShowHistBL)
        {
            // The values are passed to addDsTable as strings in this fixed order, with the bools
            // as "True" or "False".
            addDsTable(
                DataTableName,
                fk_person,
                fk_kza.ToString(),
                ShowHistBetriebe.ToString(),
                ShowHistBL.ToString()
            );
        }

        public void Update()
        {
        }
    }
}
