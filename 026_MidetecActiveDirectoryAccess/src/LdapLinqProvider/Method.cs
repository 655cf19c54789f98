/*
 * Holders for the Contains and EndsWith query methods, each keeping whatever expression is
 * assigned to MethodExpression and running nothing itself. All four Process overloads on both
 * classes throw NotSupportedException, so reading back the stored expression is the only use that
 * does not throw.
 */
using System;
using System.Collections.Generic;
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

        /// <summary>
        /// Backed by a plain field with no null check; the getter returns exactly the last value
        /// set, or null if none was.
        /// </summary>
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

        /// <summary>
        /// Every overload throws whatever its argument, before methodExpression is read.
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

    /// <summary>
    /// Matches ContainsMethod member for member; only the class name differs.
    /// </summary>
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
