namespace WebApp.KnockoutControls.KnockoutSerializer
{
    /// <summary>
    /// Marks an object that goes to the client as Knockout JSON (e.g. an AJAX response action).
    /// </summary>
    public interface IKoJsonSerializable
    {
    }
}
