/*
 * Holds the expression of a StartsWith call for the IMethod<T> contract. The translation itself
 * happens in LdapExpressionProcessor, which turns x.Name.StartsWith("Jo") into Name=Jo*.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Midetec.ActiveDirectoryAccess.LdapLinqProvider
{
    /// <summary>
    /// Implements a startswith method.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class StartsWithMethod<T> : IMethod<T>
    {
        /// <summary>
        /// This field backs MethodExpression and stays null until a value is assigned.
        /// </summary>
        private Expression methodExpression;

        public IEnumerable<T> Process()
        {
            throw new NotImplementedException();
        }

        public IEnumerable<T> Process(Expression expression)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// gets/sets the method expression.
        /// </summary>
        public Expression MethodExpression
        {
            get
            {
                return this.methodExpression;
            }


            set
            {
                this.methodExpression = value;
            }
        }

        public IEnumerable<T> Process<TIn>(IEnumerable<TIn> iEnumerable)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<T> Process<TResult>(TResult query)
        {
            throw new NotImplementedException();
        }
    }
}
