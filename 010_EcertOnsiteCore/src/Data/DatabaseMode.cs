
/*
 * Lists the database modes with fixed integer values 0 to 2, so stored numbers keep their meaning.
 */
using Ecert.Onsite.Core.InspectionOrderService;
using torvoZa.UI.Localization;
using Ecert.Onsite.Core.Hooks;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data
{
    public enum DatabaseMode
    {
        Productiv = 0,
        Release = 1,
        Test = 2
    }
}
