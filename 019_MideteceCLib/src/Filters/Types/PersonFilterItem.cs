/*
 * Filter item holding a single Guid value, with no behavior beyond its base class.
 */
using System;

namespace Midetec.eCLib.Filters.Types
{
    [Filter("DC9F13B4-2D2A-414C-BE84-F820DB46C7F3")]
    public class PersonFilterItem : FilterItemBase<Guid>
    {
        public PersonFilterItem(FilterTemplateItem templateItem) : base(templateItem)
        {

        }
    }
}
