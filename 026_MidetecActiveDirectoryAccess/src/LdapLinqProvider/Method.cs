using System.Linq.Expressions;

namespace Midetec.ActiveDirectoryAccess.LdapLinqProvider
{
    /// <summary>
    /// The contains method.
    /// </summary>
    /// <typeparam name="T">
    /// 
    /// </typeparam>
    public class ContainsMethod<T> : IMethod<T>
    {
        // Field
        private Expression methodExpression;

        public Expression MethodExpression
        {
            get
            {
                return methodExpression;
            }

            set
            {
                methodExpression = value;
            }
        }
    }

    public class EndsWithMethod<T> : IMethod<T>
    {
        // Field
        private Expression methodExpression;

        public Expression MethodExpression
        {
            get
            {
                return methodExpression;
            }

            set
            {
                methodExpression = value;
            }
        }
    }
}
