using System.Linq.Expressions;

namespace Midetec.ActiveDirectoryAccess.LdapLinqProvider
{
    /// <summary>
    /// The first method.
    /// </summary>
    /// <typeparam name="T">
    /// 
    /// </typeparam>
    public class FirstMethod<T> : IMethod<T>
    {
    }
}
