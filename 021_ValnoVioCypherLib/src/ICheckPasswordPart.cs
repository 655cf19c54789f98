/*
 * Defines a four-step strength scale and an interface that scores a password as an int.
 */
namespace ValnoVio.CypherLib
{
    public enum PasswordStrengthEnum
    {
        None = 0,
        Weak = 1,
        Middle = 2,
        Strong = 3,
    }

    public interface ICheckPasswordPart
    {
        int Check(string password);
    }
}
