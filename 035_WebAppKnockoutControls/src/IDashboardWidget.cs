namespace WebApp.KnockoutControls
{
    /// <summary>
    /// Marks a dashboard widget container: a grid inside one sizes itself by the widget's parent.
    /// </summary>
    public interface IDashboardWidget
    {
    }
}
