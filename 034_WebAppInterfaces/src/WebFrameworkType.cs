namespace WebApp.Interfaces
{
    /// <summary>
    /// Chooses between the older page framework and Knockout.js rendering; OldFramework is the
    /// default 0.
    /// </summary>
    public enum WebFrameworkType
    {
        OldFramework,
        KnockoutJs,
        // Names used by the grid: the traditional WebForms pages and the Knockout (core) framework.
        WebFormsTraditional = OldFramework,
        Core = KnockoutJs
    }

}
