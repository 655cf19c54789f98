/*
 * Returns a temporary password produced by the ActiveDirectoryAccessLib TempPassword class.
 */
namespace Midetec.ActiveDirectoryAccessClient
{
    public class TempPassword
    {
        public string GetTempPassword()
        {
            ActiveDirectoryAccessLib.TempPassword newPassword = new ActiveDirectoryAccessLib.TempPassword();
            return newPassword.GetTempPassword();
        }

    }
}
