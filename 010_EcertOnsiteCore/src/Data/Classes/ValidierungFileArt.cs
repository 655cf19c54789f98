/*
 * Wraps one validation row for a file type: its key, its name, a KO flag and an AnzahlKO count.
 * Each value comes from GetValue with default 0, "" or false.
 */
using System.Data;

using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class ValidierungFileArt : DataRowContainer
    {
        public ValidierungFileArt(DataRow row)
            : base(row)
        {
        }

        public int FK_Fileart
        {
            get { return GetValue<int>("FK_Fileart", 0); }
        }

        public string Fileart
        {
            get { return GetValue<string>("Fileart", ""); }
        }

        public bool KO
        {
            get { return GetValue<bool>("KO", false); }
        }

        public int AnzahlKO
        {
            get { return GetValue<int>("AnzahlKO", 0); }
        }
    }
}
