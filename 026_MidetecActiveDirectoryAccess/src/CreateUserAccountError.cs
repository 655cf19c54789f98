/*
 * Short-backed result codes for creating a user account; zero is None.
 */
namespace Midetec.ActiveDirectoryAccess
{
    public enum CreateUserAccountError : short
    {
        None = 0,
        UserExists = 1,
        PasswordCantbeSet = 2,
        UserAttributeNotAvailable = 3
    }
}
