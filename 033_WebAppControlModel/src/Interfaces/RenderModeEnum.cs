namespace WebApp.ControlModel.Interfaces
{
    /// <summary>
    /// Whether a control renders as an input or as a plain label.
    /// </summary>
    public enum RenderModeEnum
    {
        Control = 1,
        Label = 2
    }
}
