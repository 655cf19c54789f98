/*
 * Wraps one row of check results and exposes each column through GetValue with a fixed default. It
 * reads its key from PK_KontrollErgebnis instead of PK_ST, which is why it derives from
 * DataRowContainer and not STObject. The first five properties are virtual, so subclasses can
 * remap them, while the rest are fixed.
 */
using System.Data;

using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class STKontrollErgebnis : DataRowContainer
    {
        public STKontrollErgebnis(DataRow row)
            : base(row)
        {
        }

        public virtual int ID
        {
            get { return this.GetValue<int>("PK_KontrollErgebnis", 0); }
        }

        public virtual int Code
        {
            get { return this.GetValue<int>("Code", 0); }
        }

        public virtual bool YesFlag
        {
            get { return this.GetValue<bool>("JaFlag", false); }
        }

        public virtual bool NoFlag
        {
            get { return this.GetValue<bool>("NeinFlag", false); }
        }

        public virtual string Ergebnis
        {
            get { return this.GetValue<string>("Ergebnis", ""); }
        }

        public string KurzBez
        {
            get { return GetValue<string>("KurzBez", ""); }
        }

        public int ImageIndex
        {
            get { return GetValue<int>("ImageIndex", 0); }
        }


        public string ColName
        {
            get { return GetValue<string>("ColName", ""); }
        }

        public bool Frei
        {
            get { return GetValue<bool>("Frei", false); }
        }

        public bool FristenManagement
        {
            // Unlike the other flags here, this one passes true as its default.
            get { return GetValue<bool>("FristenManagement", true); }
        }

        #region Overrides

        /// <summary>
        /// Returning Ergebnis makes lists and combo boxes show the result text instead of the type
        /// name.
        /// </summary>
        public override string ToString()
        {
            return this.Ergebnis;
        }

        #endregion Overrides
    }
}
