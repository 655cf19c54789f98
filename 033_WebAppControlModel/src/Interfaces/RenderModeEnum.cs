/*
 * Render modes: the aliases fold onto Control (1) or Label (2), and GenerateDivElement is 3.
 */
namespace WebApp.ControlModel.Interfaces
{
    public enum RenderModeEnum
    {
        Control = 1,
        Label = 2,
        // Names the controls use.
        InputField = Control,
        KO = Control,
        ReadOnly = Label,
        View = Label,
        TEXT = Label,
        GenerateDivElement = 3
    }
}
