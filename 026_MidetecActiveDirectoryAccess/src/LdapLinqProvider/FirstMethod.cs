using System;
using System.Collections.Generic;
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
        // The provider does not run First; the query operator is recorded only.
        public Expression MethodExpression { get; set; }

        /// <summary>
        /// All four overloads throw NotSupportedException, so any path that calls Process on this
        /// type fails at run time.
        /// </summary>
        public IEnumerable<T> Process()
        {
            throw new NotSupportedException();
        }

        public IEnumerable<T> Process(Expression expression)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<T> Process<TIn>(IEnumerable<TIn> iEnumerable)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<T> Process<TLocalResult>(TLocalResult query)
        {
            throw new NotSupportedException();
        }
    }
}
