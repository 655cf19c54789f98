/*
 * Supplies a BugDataCollection through one parameterless call.
 */
namespace ValnoVio.eCInterfaces
{
    public interface IBugDataProvider
    {
        BugDataCollection GetBugData();
    }
}
