/*
 * Runs a guideline search into the LeitFadenSuche table of DsDaten, either by one key or by filter
 * and flags, and merges metadata into DsDaten after each search. The interface GetDaten and Update
 * do nothing.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    // CLib-Leitfaden

    public class LeitFadenSuche : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;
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
        public LeitFadenSuche()
        {
        }

        // DtLeitFadenSuche
        public DataTable DtLeitFadenSuche
        {
            get
            {
                // Returns null while DsDaten has no LeitFadenSuche table.
                return DsDaten.Tables["LeitFadenSuche"];
            }
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
        }

        void IDataLib.GetDaten(string[] param)
        {
        }

        public DataTable GetDaten(Guid PK_Leitfaden)
        {
            // Fills six positions: no filter, master and child flags off, no sanction model,
            // skipDataRights on, and the key last.
            DataTable dt = addDsTable("LeitFadenSuche", new string[] { null, "0", "0", null, "1", PK_Leitfaden.ToString() });
            mergeMetadatenToDsDaten();

            return dt;
        }

        public DataTable GetDaten(string filter, bool selMaster, bool selChild, Guid fk_SanktionsstufenModell,bool skipDataRights)
        {
            // Booleans become "1" or "0" and Guid.Empty becomes null for the model. This array has
            // five elements, so no key is passed.
            DataTable dt = addDsTable("LeitFadenSuche", new string[] { filter, selMaster ? "1" : "0", selChild ? "1" : "0", fk_SanktionsstufenModell == Guid.Empty ? null : fk_SanktionsstufenModell.ToString(),skipDataRights ? "1" : "0" });
            mergeMetadatenToDsDaten();

            return dt;
        }

        public void Update()
        {
            
        }
    }
}
