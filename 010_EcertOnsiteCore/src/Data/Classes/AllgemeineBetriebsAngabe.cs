/*
 * Wraps a DataRow from which AngabenText, FK_Anforderung and Del are read. Anforderung, Reihung
 * and Code are plain auto-properties held on the object and are not stored in the row.
 */
using ValnoVio.Shared;

using System.Data;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class AllgemeineBetriebsAngabe : DataRowContainer
    {
        public AllgemeineBetriebsAngabe(DataRow row)
            : base(row)
        {

        }

        public string Anforderung { get; set; }

        public int Reihung { get; set; }

        public string Code { get; set; }

        public string AngabenText
        {
            get { return base.GetValue<string>("AngabenText", ""); }
        }


        public int FkAnforderung
        {
            get { return base.GetValue<int>("FK_Anforderung", 0); }
        }

        public bool Del
        {
            get { return base.GetValue<bool>("Del", false); }
        }

    }
}
