namespace Midetec.eCLib.SCM
{
    /// <summary>
    /// Status colour keys of the supply-chain monitor, as SCMListe.GetStatusColourImage maps them to icons.
    /// </summary>
    public enum EStatusColors
    {
        grey = 3107208
    }
}
