namespace WebApp.WebPageFramework.BaseObjects
{
    /// <summary>
    /// Marks a control that frames one widget on a dashboard page. Controls inside it look past it
    /// to the panel that holds the widget.
    /// </summary>
    public interface IDashboardWidget
    {
    }
}
