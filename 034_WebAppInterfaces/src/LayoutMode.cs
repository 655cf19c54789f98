/*
 * Layout choices passed to the IVController_All URL builders, with LayoutNotSet as the last value.
 */
namespace WebApp.Interfaces
{
    public enum LayoutMode
    {
        FormLayout,
        Lookup,
        NoTitleLookup,
        NoLayout,
        LayoutNotSet
    }

}
