/*
 * Serialization request modes numbered 1 to 5; the default value 0 matches no member.
 */
namespace WebApp.ControlModel.EventArgs
{
    public enum SerializableDataMode
    {
        Render = 1,
        AjaxPostLoad = 2,
        Full = 3,
        DirtyOnly = 4,
        UserDefinedData = 5
    }
}
