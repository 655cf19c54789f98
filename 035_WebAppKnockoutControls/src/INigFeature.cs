/*
 * Contract for a feature that is identified only by its name.
 */
namespace WebApp.KnockoutControls
{
    public interface INigFeature
    {
        string Name { get; }
    }
}
