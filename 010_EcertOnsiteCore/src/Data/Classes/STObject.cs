/*
 * Serves as the shared base for row-backed ST lookup entries: ID reads PK_ST as an int with
 * default 0, and Name reads Bezeichnung with default "". Both are virtual, so subclasses can
 * redirect them.
 */
using System.Data;

using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
    public abstract class STObject : DataRowContainer
    {
        protected STObject(DataRow row)
            : base(row)
        {

        }

        public virtual int ID
        {
            get { return GetValue<int>("PK_ST", 0); }
        }

        public virtual string Name
        {
            get { return GetValue<string>("Bezeichnung", ""); }
        }
    }
}
