/*
 * Form whose DTFilter table can serve as a filter, with a switchable Apply option and a
 * DataChanged event.
 */
using System;
using System.Data;

namespace ValnoVio.eCInterfaces.SourceSafe
{
    public interface IFormSourceSafe
    {
        bool UseAsFilter
        {
            get;
            set;
        }
        bool ShowApply
        {
            get;
            set;
        }
        DataTable DTFilter
        {
            get;
        }

        event EventHandler DataChanged;
    }
}
