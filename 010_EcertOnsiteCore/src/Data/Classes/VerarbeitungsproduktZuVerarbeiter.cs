/*
 * Wraps one row that links a processing product to a processor. It exposes the Guid key, with
 * Guid.Empty as default, and category, form and type strings, with "" as default.
 */
using System;
using System.Data;

using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class VerarbeitungsproduktZuVerarbeiter : DataRowContainer
    {
        public VerarbeitungsproduktZuVerarbeiter(DataRow row)
            : base(row)
        {
        }

        public Guid ID
        {
            get { return this.GetValue<Guid>("PK_VerarbeitungsproduktZuVerarbeiter", Guid.Empty); }
        }

        public string ProductCategory
        {
            get { return this.GetValue<string>("ProductCategory", ""); }
        }

        public string ProductForm
        {
            get { return this.GetValue<string>("ProductForm", ""); }
        }

        public string ProductType
        {
            get { return this.GetValue<string>("ProductType", ""); }
        }
    }
}
