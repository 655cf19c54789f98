/*
 * Read-only wrapper over a DataRow that exposes the Anforderung and AngabenText columns as
 * strings, each with an empty string as its default.
 */
using ValnoVio.Shared;

using System.Data;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class AllgemeineAngabe : DataRowContainer
    {
        public AllgemeineAngabe(DataRow row)
            : base(row)
        {

        }

        public string Anforderung
        {
            get { return base.GetValue<string>("Anforderung", ""); }
        }

        public string AngabenText
        {
            get { return base.GetValue<string>("AngabenText", ""); }
        }
    }
}
