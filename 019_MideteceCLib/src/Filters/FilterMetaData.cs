/*
 * Holds one IDataLib business object for a filter, set either through the constructor or later
 * through the property.
 */
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.Filters
{
    public class FilterMetaData
    {
        public FilterMetaData() { }

        public FilterMetaData(IDataLib businessObject)
        {
            this.BusinessObject = businessObject;
        }

        public IDataLib BusinessObject { get; set; }

    }
}
