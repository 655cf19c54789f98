/*
 * Exposes three read-only string properties that a filter supplies.
 */
namespace Midetec.eCLib.MetaDatenPoolImplementaion
{
    public interface IFilter
    {
        string ZertifikatsTyp { get; }
        string CodeNummerart { get; }
        string FK_AkkreditierungsArt { get; }
    }
}
