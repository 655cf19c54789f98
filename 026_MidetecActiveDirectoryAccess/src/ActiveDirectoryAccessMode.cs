/*
 * Two access modes: Local, valued zero, and Service, valued one.
 */
namespace Midetec.ActiveDirectoryAccess
{
    public enum ActiveDirectoryAccessMode
    {
        Local = 0,
        Service = 1
    }
}
